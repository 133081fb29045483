/*
 * Builds a demo package from a live installation. It connects using the command-line arguments and
 * backs up the common database, the current exercise database and every add-on database into a
 * backup folder under the temp path. It then writes copia.ini, which maps aliases to database
 * names, and zips the folder. _CrearDemo runs these steps in a fixed order and stops at the first
 * one that returns false, and PresentarMensaje reports each failure. CrearBackup fills _dicBds as
 * each copy succeeds and CrearFicheroConfig reads it, so the config lists the EJERCICIO entry plus
 * only the databases actually backed up.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Instalador.Clases
{
    /// <summary>
    /// Clase para crear los ficheros de la demo
    /// </summary>
    public class Demo
    {
        #region Atributos
        private string _logFile = "";
        private string _RutaTerm = "";
        private string _Comunes = "";
        /// <summary>
        /// Working folder under the system temp path. It is kept between runs and also holds the
        /// log, the downloaded zip library and the default zip file.
        /// </summary>
        private string _RutaTmp = "";
        /// <summary>
        /// Subfolder that is emptied on each run and later compressed as a whole.
        /// </summary>
        private string _RutaBackup = "";
        private string _RutaSql = "";
        /// <summary>
        /// Optional zip target from the third argument; when empty, Compress uses backup.zip in
        /// _RutaTmp.
        /// </summary>
        private string _FileZip = "";
        /// <summary>
        /// Alias to database name. Dictionary.Add throws if an alias repeats, for example an add-on
        /// whose name equals COMUNES or GESTION.
        /// </summary>
        private Dictionary<string, string> _dicBds = new Dictionary<string, string>();
        private string[] _params;
        #endregion

        /// <summary>
        /// Crear la demo
        /// </summary>
        /// <param name="args">Parámetros obtenidos por línea de comandos</param>
        public void _CrearDemo(string[] args)
        {
            _params = args;
            CrearFicherosDemo();
        }

        /// <summary>
        /// Generar los ficheros zip con la configuración para crear la demo
        /// </summary>
        private void CrearFicherosDemo()
        {
            CreateLogFile();

            if (!Validar())
                return;

            // This entry holds the exercise code, not a database name. It is added before any
            // backup, so copia.ini always includes it.
            _dicBds.Add("EJERCICIO", DB.Ejercicio_EW);
            if (!CrearComunes())
                return;
            if (!CrearEjercicio())
                return;
            if (!CrearAddons())
                return;
            if (!CrearFicheroConfig())
                return;
            if (!CrearFicheroZip())
                return;

            Functions._SaveLog(_logFile, "Proceso finalizado correctamente.", false, true, eTiposAviso.SinAviso);
        }

        /// <summary>
        /// Crear el fichero LOG del proceso
        /// </summary>
        /// <param name="tcLog">Fichero log</param>
        /// <returns></returns>
        private bool CreateLogFile(string tcLog = "")
        {
            // Deletes and recreates the backup subfolder so that .bak files from an earlier run
            // are not zipped. The log name joins the date as yyyyMMdd with the long time string
            // minus colons; that time format follows the current culture.
            _RutaTmp = Path.Combine(Path.GetTempPath(), "Sage50demo");
            Functions._CreateFolderTemp(_RutaTmp);
            _RutaBackup = Path.Combine(_RutaTmp, "backup");
            Functions._EliminarCarpeta(_RutaBackup);
            Functions._CreateFolderTemp(_RutaBackup);

            string lcDate = string.Empty;
            string lcTime = string.Empty;
            lcDate = DateTime.Now.Date.ToString("yyyyMMdd");
            lcTime = DateTime.Now.ToLongTimeString().Replace(":", "");
            _logFile = System.IO.Path.Combine(_RutaTmp, "ProcesDemo_" + lcDate + "_" + lcTime + ".txt");
            return true;
        }

        /// <summary>
        /// Validar los parámetros de la aplicación
        /// </summary>
        /// <returns></returns>
        private bool Validar()
        {
            Functions._SaveLog(_logFile, "Inicio proceso demo", false, true, eTiposAviso.SinAviso);

            // An empty array passes this check with blank paths and is then stopped by the failed
            // connection below.
            if (_params == null)
            {
                PresentarMensaje("No existen parámetros", true);
                return false;
            }

            // Arguments are positional: terminal path, common data, and an optional zip file path.
            if (_params.Length > 0)
            {
                _RutaTerm = _params[0];
                Functions._SaveLog(_logFile, "Parámetro 1: " + _RutaTerm, false, true, eTiposAviso.SinAviso);
            }
            if (_params.Length > 1)
            {
                _Comunes = _params[1];
                Functions._SaveLog(_logFile, "Parámetro 2: " + _Comunes, false, true, eTiposAviso.SinAviso);
            }

            if (_params.Length > 2)
            {
                _FileZip = _params[2];
                Functions._SaveLog(_logFile, "Parámetro 2: " + _FileZip, false, true, eTiposAviso.SinAviso);
            }

            // All later DB calls rely on this connection.
            if (!main_s50._Connect_Privolia(_RutaTerm, _Comunes, ""))
            {
                PresentarMensaje("No se ha podido conectar a Sage 50 " + main_s50._ErrorString, true);
                return false;
            }
            _RutaSql = DB._SQLRutaData();

            return true;
        }

        /// <summary>
        /// Crear backup de las comunes
        /// </summary>
        /// <returns></returns>
        private bool CrearComunes()
        {
            Functions._SaveLog(_logFile, "Crear copia de COMUNES", false, true, eTiposAviso.SinAviso);
            // These statements change the live common database before it is copied, so the backup
            // contains the changes. Their results are not checked, so the backup runs even if they
            // fail.
            DB.SQLExec("delete from " + DB.SQLDatabase(DB.DbComunes, "actua"));
            DB.SQLExec("delete from " + DB.SQLDatabase(DB.DbComunes, "variable") + " where variable = 'ASIS_EMPRESA'");
            DB.SQLExec("UPDATE " + DB.SQLDatabase(DB.DbComunes, "codcom") + " SET version = '', version_tm = ''");

            return CrearBackup("COMUNES", DB.DbComunes, _RutaBackup);            
        }

        /// <summary>
        /// Crear backup del ejercicio
        /// </summary>
        /// <returns></returns>
        private bool CrearEjercicio()
        {
            Functions._SaveLog(_logFile, "Crear copia de GESTION", false, true, eTiposAviso.SinAviso);

            DataTable ldt = new DataTable();
            // Finds the database name in the conexion column for the current exercise. A missing
            // row, a failed query or a blank name returns false.
            if (DB.SQLExec("select conexion from " + DB.SQLDatabase(DB.DbComunes, "ejercici") + " where [any] = " + DB.SQLString(DB.Ejercicio_EW, 0, ' ', false), ref ldt, 0, false) && ldt != null && ldt.Rows.Count > 0)
            {                
                string lcBD = Convert.ToString(ldt.Rows[0]["conexion"]);
                Functions._DisposeDatatable(ldt);
                if (!string.IsNullOrWhiteSpace(lcBD))
                {
                    // The result of CrearBackup is returned, so a failed backup stops the demo.
                    return CrearBackup("GESTION", lcBD, _RutaBackup);
                }
            }
            return false;
        }

        /// <summary>
        /// Crear backup de los addons
        /// </summary>
        /// <returns></returns>
        private bool CrearAddons()
        {
            Functions._SaveLog(_logFile, "Crear copia de los ADD-ONS", false, true, eTiposAviso.SinAviso);
            bool llResul = false;
            DataTable ldt = new DataTable();
            // An empty modulos table means there are no add-ons to back up and is not a failure.
            llResul = DB.SQLExec("select * from " + DB.SQLDatabase(DB.DbComunes, "modulos"), ref ldt, 0, false);
            if (!llResul || ldt == null)
                return false;

            // Because of the && short-circuit, once one backup fails the later modules are not
            // backed up. For example, with three modules and the second failing, the third is
            // skipped and false is returned.
            foreach (DataRow dr in ldt.Rows)
            {
                string lcNombre = Convert.ToString(dr["nombre"]);
                string lcBd = Convert.ToString(dr["tablas"]);
                llResul = llResul && CrearBackup(lcNombre, lcBd, _RutaBackup);
            }
            Functions._DisposeDatatable(ldt);
            return llResul;            
        }

        /// <summary>
        /// Crear fichero del backup
        /// </summary>
        /// <param name="tcAlias">Alias de la base de datos</param>
        /// <param name="tcNombreBd">Nombre de la base de datos</param>
        /// <param name="tcCarpetaBackup">Ruta para salvar el backup</param>
        /// <returns></returns>
        private bool CrearBackup(string tcAlias, string tcNombreBd, string tcCarpetaBackup)
        {
            Functions._SaveLog(_logFile, "Crear copia de seguridad de " + tcNombreBd, false, true, eTiposAviso.SinAviso);
            tcNombreBd = tcNombreBd.Trim();
            
            if (string.IsNullOrWhiteSpace(tcNombreBd))
            {
                PresentarMensaje("El nombre de la base de datos no es correcto.", true);
                return false;
            }

            // The name is escaped differently for the two places it appears. Closing brackets are
            // doubled for the [ ] identifier and single quotes are doubled for the N'...'
            // literals. For example, a]b becomes [a]]b], and o'x becomes N'...\o''x.bak'.
            string lcNombreSql = tcNombreBd.Replace("]", "]]");
            string lcTextoSql = tcNombreBd.Replace("'", "''");
            string lcCarpetaSql = (tcCarpetaBackup ?? string.Empty).Replace("'", "''");

            // The disk path is resolved by the SQL Server service, so the backup folder must be
            // reachable from that server. INIT overwrites existing backup sets in the file, and
            // STATS = 10 reports progress every 10 percent.
            if (!DB.SQLExec("BACKUP DATABASE [" + lcNombreSql + "] TO  DISK = N'" + lcCarpetaSql + @"\" + lcTextoSql + ".bak' WITH NOFORMAT, INIT, NAME = N'" + lcTextoSql + "-Completa Base de datos Copia de seguridad', SKIP, NOREWIND, NOUNLOAD,  STATS = 10 "))
            {
                PresentarMensaje("No se ha podido crear el backup de la base de datos " + tcNombreBd + " " + DB.Error_Message, true);
                return false;
            }

            // The alias is recorded only after a successful backup.
            _dicBds.Add(tcAlias, tcNombreBd);
            return true;
        }

        /// <summary>
        /// Crear fichero de configuración
        /// </summary>
        /// <returns></returns>
        private bool CrearFicheroConfig()
        {
            Functions._SaveLog(_logFile, "Crear fichero copia.ini", false, true, eTiposAviso.SinAviso);
            if(_dicBds == null ||_dicBds.Count == 0)
            {
                PresentarMensaje("No existen base de datos para añadir al fichero de configuración.", true);
                return false;
            }

            // The file is placed inside the backup folder so that it ends up in the zip.
            string lcFicheroConfig = Path.Combine(_RutaBackup, "copia.ini");
            Functions._EliminarFichero(_RutaBackup);

            Functions._SaveLog(lcFicheroConfig, "[CONFIG]", false, false, eTiposAviso.SinAviso);
            Functions._SaveLog(_logFile, "Añadir etiqueta CONFIG", false, true, eTiposAviso.SinAviso);
            // Each entry becomes one line under [CONFIG], such as COMUNES=<common database name>.
            foreach (var item in _dicBds)
            {
                string lcItemText = item.Key.Trim() + @"=" + item.Value.Trim();

                Functions._SaveLog(_logFile, "Añadir etiqueta " + lcItemText, false, true, eTiposAviso.SinAviso);
                Functions._SaveLog(lcFicheroConfig, lcItemText, false, false, eTiposAviso.SinAviso);
            }

            return true;
        }

        /// <summary>
        /// Crear fichero .ZIP para la demo
        /// </summary>
        /// <returns></returns>
        private bool CrearFicheroZip()
        {
            Functions._SaveLog(_logFile, "Crear fichero Zip", false, true, eTiposAviso.SinAviso);
            // The library is first looked for in the folder given by Functions._GetFolderName(),
            // then in the temp folder, and only then downloaded.
            string lcFileDll = Path.Combine(Functions._GetFolderName(), "ICSharpCode.SharpZipLib.dll");
            if (!File.Exists(lcFileDll))
            {
                lcFileDll = Path.Combine(_RutaTmp, @"ICSharpCode.SharpZipLib.dll");
                if (!File.Exists(lcFileDll))
                {
                    DownloadFiles loDown = new DownloadFiles();
                    // After a download, lcFileDll already points to the temp folder, where
                    // _DownloadZip is expected to place the library.
                    if (!loDown._DownloadZip(_RutaTmp))
                    {
                        PresentarMensaje("No se ha podido descargar la libreria para comprimir.", true);
                        return false;
                    }
                }
            }

            if (!Compress(lcFileDll))
            {
                PresentarMensaje("No se ha podido comprimir la carpeta.", true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Comprimir carpeta para la demo
        /// </summary>
        /// <param name="tcFileDll">Fichero de descarga necesario para comprimir</param>
        /// <returns></returns>
        private bool Compress(string tcFileDll)
        {
            Functions._SaveLog(_logFile, "Comprimir fichero Zip", false, true, eTiposAviso.SinAviso);
            string lcFolderZip = string.IsNullOrWhiteSpace(_FileZip) ? Path.Combine(_RutaTmp, "backup.zip") : _FileZip;

            Functions._SaveLog(_logFile, "Fichero zip:" + lcFolderZip, false, true, eTiposAviso.SinAviso);
                                    
            // The old file is removed so that the File.Exists check at the end reflects only this
            // run.
            Functions._EliminarFichero(lcFolderZip);

            // The library is loaded by reflection, so the project does not reference it at compile
            // time. If loading returns null, nothing is compressed and the result depends only on
            // whether the file exists.
            Assembly loAssembly = Functions._LoadAssembly(tcFileDll);
            if (loAssembly != null)
            {
                try
                {
                    Type loType  = loAssembly.GetType("ICSharpCode.SharpZipLib.Zip.FastZip");
                    object loInstance = loType.GetConstructor(new Type[] { }).Invoke(null); // Devuelve instancia para invocar métodos de operación
                    Type type1 = Type.GetType("System.String");
                    Type type2 = Type.GetType("System.Boolean");

                    // Calls FastZip.CreateZip(zipFileName, sourceDirectory, recurse, fileFilter)
                    // with recursion on and an empty filter, so the whole backup folder goes into
                    // the zip.
                    loType.GetMethod("CreateZip", new Type[] { type1, type1, type2, type1 }).Invoke(loInstance, new object[] { lcFolderZip, _RutaBackup, true, "" });
                }
                catch (Exception e)
                {
                    PresentarMensaje("Error al comprimir archivo " + e.Message + ".", true);
                    return false;
                }
            }

            return File.Exists(lcFolderZip);
        }

        /// <summary>
        /// Presentar un mensaje en el programa
        /// </summary>
        /// <param name="tcMsg">Mensaje</param>
        /// <param name="tlError">Indica si es un error</param>
        private void PresentarMensaje(string tcMsg, bool tlError = false)
        {
            // The message box appears only under a debugger, so unattended runs are never held up
            // by a dialog; every message is logged.
            if (Debugger.IsAttached)
                Functions._MessageBox(tcMsg, "Proceso demo", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            
            Functions._SaveLog(_logFile, tcMsg, tlError, true, eTiposAviso.SinAviso);
        }
    }
}
