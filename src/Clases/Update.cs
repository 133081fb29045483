using Instalador.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace Instalador.Clases
{
    /// <summary>
    /// <para>Comprobación de update. Este objeto debe contener:</para>
    /// <para>- Virtuales para modificaciones personalizadas</para>
    /// <para>- Properties para formar la declaración del objeto Update. Se puede admitir propiedades en vez de virtuales</para>
    /// <para>- Estructura estándar del programa que actualiza el exe instalador</para>
    /// <para>- Contendrá el código para actualizar el exe instalador desde el FTP.</para>
    /// <para>El resto de configuración de update será llamada desde el programa que lo implemente</para>
    /// </summary>
    public class Update
    {
        string _LaunchExe = string.Empty;
        protected string _FolderFtp = string.Empty;
        private string _FolderTmp = string.Empty;
        protected string _logFile = string.Empty;
        private string[] _args;
        private ProcessBar _ProcessBar = new ProcessBar(false, "");

        /// <summary>Descripción de la actualización para saber el motivo en caso de error</summary>
        public virtual string _Descripcion { get { return _cDescripcion; } set { _cDescripcion = value; } }
        private string _cDescripcion = "";

        /// <summary>Ruta del ftp desde donde descargar las actualizaciones <para>(por defecto <c>"librerias//instalar//"</c>)</para></summary>
        public virtual string _RutaFtp { get { return _cRutaFtp; } set { _cRutaFtp = value; } }
        /// <summary>
        /// Prepended to the folder name with plain concatenation, so it must end with a separator.
        /// </summary>
        private string _cRutaFtp = "librerias//instalar//";

        /// <summary>Fichero a descargar desde el ftp <para>(por defecto vacío)</para></summary>
        public virtual string _FileFtp { get { return _cFileFtp; } set { _cFileFtp = value; } }
        private string _cFileFtp = "";

        /// <summary>Valor de par que buscar en los ficheros <see cref="Params._FileInterno"/> o <see cref="Params._FileConfigIni"/> para conocer a que carpeta del ftp iremos a buscar <para>(no tiene valor por defecto, se informará conforme la implementación)</para></summary>
        public virtual string _EtiquetaConfig { get { return _cEtiquetaConfig; } set { _cEtiquetaConfig = value; } }
        private string _cEtiquetaConfig = "";

        /// <summary>Carpeta local donde crear la copia del exe instalador <para>(no tiene valor por defecto, se informará conforme la implementación)</para></summary>
        public virtual string _FolderLocal { get { return _cFolderLocal; } set { _cFolderLocal = value; } }
        private string _cFolderLocal = "";

        /// <summary>Nombre del proceso que lanzará en el temp, se borrarán los ya creados, por lo que hay que tener cuidado ya que un proceso puede estar en ejecución y esta función podría inducir a errores <para>(no tiene valor por defecto, se informará conforme la implementación)</para></summary>
        public virtual string _FolderProcesTemp { get { return _cFolderProcesTemp; } set { _cFolderProcesTemp = value; } }
        private string _cFolderProcesTemp = "";

        /// <summary>Se comprobará la alianza para mirar únicamente ficheros del ftp con esa alianza <para>(por defecto "<c>true</c>")</para></summary>
        public virtual bool _CheckAlianzas { get { return _cCheckAlianzas; } set { _cCheckAlianzas = value; } }
        private bool _cCheckAlianzas = true;

        public virtual string _FileVersionFTP { get { return _cFileVersionFTP; } set { _cFileVersionFTP = value; } }
        /// <summary>
        /// Downloaded into _FolderTmp, read, then deleted before and after each check.
        /// </summary>
        private string _cFileVersionFTP = "version.txt";

        /// <summary>
        /// Runs twice. In the default AppDomain it frees the executable file and re-executes itself
        /// in a shadow-copied child domain. In that child domain it does the real check and update.
        /// </summary>
        public bool CheckUpdate(string[] args)
        {
            // Crea la carpeta temporal de trabajo
            CreateFolder();

            // Obtenemos el nombre del fichero log a crear
            _logFile = Functions._GetFileLog(_FolderTmp, "update");

            /*************************************************/
            // Actualización del exe instalador
            /*************************************************/
            _args = args;

            // Si no hay internet, no realiza la actualización
            if (!Functions._InternetOk("https://www.google.com"))
            {
                // Without connectivity nothing is renamed, downloaded or logged beyond choosing
                // the log file name.
                return false;
            }

            try
            {
                //Si se lanza la actualización.exe sólo nos servirá para hacer comprobaciones, nunca actualizaremos nada.
                if (AppDomain.CurrentDomain.IsDefaultAppDomain())
                {
                    #region Actualización del propio actualizador

                    string tcLoc = System.Reflection.Assembly.GetExecutingAssembly().Location;
                    string lcFolder = Path.GetDirectoryName(tcLoc);
                    string lcNameFile = Path.GetFileName(tcLoc);

                    // Ruta donde se creará los ficheros ejecutados
                    string lcExeCopia = Path.Combine(_FolderTmp, _FolderLocal);

                    //Borrar los ficheros temporales que pueda haber ya creados
                    if (Directory.Exists(lcExeCopia))
                    {
                        // Eliminar los exe creados en el temporal
                        foreach (string lcFileName in Directory.EnumerateFiles(lcExeCopia, string.Format("{0}_*{1}", Path.GetFileNameWithoutExtension(lcNameFile), Path.GetExtension(lcNameFile))))
                        {
                            // The pattern name_*.ext matches only timestamped copies from earlier
                            // runs. A copy still held by another running process makes Delete
                            // throw, which ends the whole check through the catch below.
                            File.Delete(Path.Combine(lcExeCopia, lcFileName));
                        }
                    }
                    else
                    {
                        Directory.CreateDirectory(lcExeCopia);

                        // Carpeta oculta. No borrar, esta línea se usa para ocultar la carpeta del temporal
                        DirectoryInfo dirInfo = new DirectoryInfo(lcExeCopia);
                        // The hidden attribute is set only when the folder is first created.
                        dirInfo.Attributes |= FileAttributes.Hidden;
                    }

                    //Nuevo nombre con fecha del fichero ejecutable
                    string lcNewNameFile = string.Format("{0}_{1:yyyyMMddHHmmss}{2}", Path.GetFileNameWithoutExtension(lcNameFile), DateTime.Now, Path.GetExtension(lcNameFile));
                    string lcExeNewName = Path.Combine(_FolderTmp, _FolderLocal, lcNewNameFile);

                    // Moving frees the original name so the copy below can recreate it; the image
                    // already loaded stays under the timestamped name.
                    File.Move(tcLoc, lcExeNewName);

                    //Copiar el exe de nuevo al directorio lcFolder con el nombre inicial
                    File.Copy(lcExeNewName, tcLoc);
                    AppDomainSetup ads = new AppDomainSetup();
                    ads.ApplicationName = lcNameFile;
                    // Shadow copying makes the child domain load a copy, so the file at tcLoc is
                    // not locked and can be overwritten by UpdateExe.
                    ads.ShadowCopyFiles = true.ToString().ToLowerInvariant();
                    AppDomain ad = AppDomain.CreateDomain(ads.ApplicationName, AppDomain.CurrentDomain.Evidence, ads);
                    // Re-enters this program's entry point with the same args. Inside the child
                    // IsDefaultAppDomain is false, so the else branch runs.
                    ad.ExecuteAssembly(ads.ApplicationName, args);
                    AppDomain.Unload(ad);

                    #endregion

                    // True means the child domain ran and was unloaded, whatever UpdateExe
                    // returned inside it.
                    return true;
                }
                else
                {
                    // Reached only inside the child domain created above.
                    Params.CargarDatos();
                    return UpdateExe();
                }
            }
            catch (Exception ex)
            {
                // Any exception from either branch ends up here, including index errors from short
                // version strings.
                Functions._SaveLog(_logFile, "Error en la ejecución: " + ex.Message, false, true);
            }

            return false;
        }

        private bool UpdateExe()
        {
            // Ruta del ejecutable instalador del directorio actual
            string lcCurrent = Directory.GetCurrentDirectory();
            string lcFolder = Functions._GetFolderName();

            // Nombre del ejecutable instalador
            string lcExeName = Functions._GetEjecutableName(true);

            // Obtenemos la versión del ejecutable instalador
            string lcVersionExe = Functions._GetFileVersion(Path.Combine(lcFolder, lcExeName));

            // Obtenemos último identificador de emprsa seleccionado
            string tcIdEmpresa = string.Empty;
            // With the check disabled or the lookup failing, the id stays empty and the FTP folder
            // gets no alliance suffix.
            if (_CheckAlianzas && !Functions._GetIdAlliance(Path.Combine(lcFolder, lcExeName), ref tcIdEmpresa))
            {
                tcIdEmpresa = string.Empty;
            }

            // Separamos los números de la versión
            string[] taVersion = new string[0];

            // Guardamos la versión en el log
            Functions._SaveLog(_logFile, "Versión ejecutable: " + lcVersionExe, false, true);

            // Si no se ha podido obtener los números de versión, no se ejecutará la actualización
            if (!ParsearVersion(lcVersionExe, ref taVersion))
            {
                Functions._SaveLog(_logFile, "No se ha podido obtener el número de versión.", false, true);
                return false;
            }

            // The base implementation always returns true; overrides may refuse.
            if (!GetFolderFTP(tcIdEmpresa, taVersion))
            {
                Functions._SaveLog(_logFile, "No se ha podido obtener la carpeta del FTP.", false, true);
                return false;
            }

            if (!ExistUpdate(taVersion))
            {
                Functions._SaveLog(_logFile, "No existe versión nueva del " + _Descripcion.ToLower() + ".", false, true);
                return false;
            }

            //Descargar la actualización
            if (!DownloadUpdate())
            {
                Functions._SaveLog(_logFile, "No hay ficheros que actualizar.", false, true);
                return false;
            }

            // At this point _FileFtp holds the local path of the downloaded executable.
            if (!File.Exists(_FileFtp))
            {
                Functions._SaveLog(_logFile, "No existe fichero de actualización.", false, true);
                return false;
            }

            //Sustituir el ejecutable instalador
            _LaunchExe = Path.Combine(Directory.GetCurrentDirectory(), lcExeName);
            // Overwrites the executable in the current working directory; the copy is possible
            // because this process runs from a shadow copy.
            Functions._CopyFile(_FileFtp, _LaunchExe, true, false);

            //Ejecutar el instalador
            Functions._SaveLog(_logFile, "Ejecutar fichero: " + _LaunchExe, false, true);
            // Blocks until the relaunched installer exits.
            LaunchProgram();

            return true;
        }

        /// <summary>
        /// Chequea si existe la versión más actualizada y establecer <see cref="_FileFtp"/> con la dirección completa
        /// </summary>
        private bool ExistUpdate(string[] taVersion)
        {
            #region Obtener versión del FTP

            // Instanciamos la clase Download
            Download dwmFTP = new Download();
            string rFileFtp = "";

            //Obtener la versión del FTP
            Functions._EliminarFichero(Path.Combine(_FolderTmp, _FileVersionFTP));
            Functions._SaveLog(_logFile, "Fichero para obtener la versión: " + _FileVersionFTP, false, true);
            if (!dwmFTP._DownloadFile(_FolderFtp, _FileVersionFTP, _FolderTmp, ref rFileFtp))
            {
                Functions._SaveLog(_logFile, "No existe fichero de la versión en el FTP.", false, true);
                return false;
            }

            //Fichero con el texto de la versión
            string lcVersionFtp = Functions._ReadFile(rFileFtp);
            Functions._EliminarFichero(Path.Combine(_FolderTmp, _FileVersionFTP));
            if (string.IsNullOrWhiteSpace(lcVersionFtp))
            {
                Functions._SaveLog(_logFile, "La versión del fichero FTP es incorrecto.", false, true);
                return false;
            }

            Functions._SaveLog(_logFile, "Versión fichero FTP: " + lcVersionFtp, false, true);
            string[] taVersionFTP = new string[0];

            if (!ParsearTexto(lcVersionFtp, ref taVersionFTP))
            {
                Functions._SaveLog(_logFile, "No se ha podido obtener la versión.", false, true);
                return false;
            }

            #endregion

            // Compara la versión del ejecutable con las versión del fichero de comprobación del FTP
            if (CompareVersion(taVersion, taVersionFTP) == false)
            {
                return false;
            }

            Functions._SaveLog(_logFile, "Existe versión nueva.", false, true);

            return true;
        }

        /// <summary>
        /// Descarga la actualización
        /// </summary>
        private bool DownloadUpdate()
        {
            Download dwmFTP = new Download();

            //Obtener el nombre del exe a descargar
            string lcFileName = Functions._GetEjecutableName(true);
            // First looks for a file with the running executable's name in the FTP folder.
            double ldFileSize = dwmFTP._FileFtpSize(_FolderFtp, lcFileName);
            Functions._SaveLog(_logFile, "Descargar fichero: " + lcFileName + ", tamaño: " + ldFileSize.ToString(), false, true);

            // buscar fichero base si no se ha descargado uno específico primero
            if (ldFileSize <= 0 && _FileFtp != _GetFileBase())
            {
                lcFileName = _GetFileBase();
                ldFileSize = dwmFTP._FileFtpSize(_FolderFtp, lcFileName);
                Functions._SaveLog(_logFile, "Descargar fichero: " + lcFileName + ", tamaño: " + ldFileSize.ToString(), false, true);
            }

            if (ldFileSize <= 0)
            {
                return false;
            }

            // Cleared so a failed download leaves no earlier path behind.
            _FileFtp = string.Empty;
            string lcRutaLocalExe = string.Empty;

            //Descargar el exe
            Functions._SaveLog(_logFile, "Descargar fichero: " + lcFileName, false, true);
            dwmFTP._Download_Progress_Even_Async += new Download._Donwload_Progress_Handler(LoDown__Download_Progress);
            if (!dwmFTP._DownloadFileAsync(_FolderFtp, lcFileName, _FolderTmp, ref lcRutaLocalExe))
            {
                Functions._SaveLog(_logFile, "Error descargar fichero: " + lcFileName + " (" + dwmFTP._MsgError + ")", false, true);
                return false;
            }

            _FileFtp = lcRutaLocalExe;

            return true;
        }

        /// <summary>
        /// Ejecuta el instalador con nuevos parámetros
        /// </summary>
        private bool LaunchProgram()
        {
            Process process = null;
            if (File.Exists(_LaunchExe))
            {
                process = new Process();

                process.EnableRaisingEvents = false;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.FileName = this._LaunchExe;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Maximized;
                // Each non-blank arg is appended after a pipe, e.g. args {"a","b"} gives
                // "noupdate|a|b". The "noupdate" prefix marks the launch as coming from this
                // update.
                process.StartInfo.Arguments = "noupdate" + DefineParams();
                // Escapes double quotes so JSON in args[0] reaches the child process with its
                // quotes intact.
                process.StartInfo.Arguments = process.StartInfo.Arguments.Replace("\"", "\\\"");
                process.Start();
                process.WaitForExit();
            }
            return true;
        }

        private bool CreateFolder()
        {
            // Crea la carpeta en el Temp del sistema operativo
            string rFolderTemp = Path.Combine(Path.GetTempPath(), _FolderProcesTemp);
            // An empty result makes this return false; CheckUpdate ignores that and continues with
            // an empty _FolderTmp.
            _FolderTmp = Functions._CreateFolderTemp(rFolderTemp);
            if (string.IsNullOrEmpty(_FolderTmp))
            {
                return false;
            }
            return true;
        }

        private void LoDown__Download_Progress(DownloadProgressChangedEventArgs evento)
        {
            try
            {
                // The percentage is shown on a 0 to 100 scale.
                _ProcessBar.InitGauge(evento.ProgressPercentage, 100, "Descargando actualización");
            }
            catch (Exception ex)
            {
                // Progress display errors are shown but do not stop the download.
                Functions._MessageBox(ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
        }

        private bool ParsearVersion(string lcVersion, ref string[] taVersion)
        {
            taVersion = new string[0];
            if (!ParsearTexto(lcVersion, ref taVersion))
            {
                Functions._SaveLog(_logFile, "No se ha podido obtener la versión.", false, true);
                return false;
            }
            return true;
        }

        /// <param name="tcVersion">Texto de la versión</param>
        /// <param name="taVersion">Array de números de la versión</param>
        private bool ParsearTexto(string tcVersion, ref string[] taVersion)
        {
            try
            {
                taVersion = tcVersion.Split('.');
            }
            catch (Exception ex)
            {
                Functions._SaveLog(_logFile, "Se ha producido un error al tratar el texto " + tcVersion + " (" + ex.Message + ").", false, true);
                return false;
            }
            return true;
        }

        private bool CompareVersion(string[] taVersion, string[] taVersionFTP)
        {
            if (IsNumeracionDiferente(taVersion, taVersionFTP) ||
                ConvertNumero(taVersion[0]) < ConvertNumero(taVersionFTP[0]) ||
                (ConvertNumero(taVersion[0]) == ConvertNumero(taVersionFTP[0]) && ConvertNumero(taVersion[1]) < ConvertNumero(taVersionFTP[1])) ||
                (ConvertNumero(taVersion[0]) == ConvertNumero(taVersionFTP[0]) && ConvertNumero(taVersion[1]) == ConvertNumero(taVersionFTP[1]) && ConvertNumero(taVersion[2]) < ConvertNumero(taVersionFTP[2])) ||
                (ConvertNumero(taVersion[0]) == ConvertNumero(taVersionFTP[0]) && ConvertNumero(taVersion[1]) == ConvertNumero(taVersionFTP[1]) && ConvertNumero(taVersion[2]) == ConvertNumero(taVersionFTP[2]) && ConvertNumero(taVersion[3]) < ConvertNumero(taVersionFTP[3])))
            {
                return true;
            }
            return false;
        }

        private bool IsNumeracionDiferente(string[] taVersion, string[] taVersionFTP)
        {
            string lcOrigenAnio = taVersion[0];
            string lcNuevoAnio = taVersionFTP[0];

            // Index 0 always exists after Split. Example: "1905" against "2001" returns true, so
            // the FTP build counts as newer without comparing the remaining parts.
            if (!string.IsNullOrWhiteSpace(lcOrigenAnio) && lcOrigenAnio.Length > 1 &&
                !string.IsNullOrWhiteSpace(lcNuevoAnio) && lcNuevoAnio.Length > 1 &&
                lcOrigenAnio.Substring(0, 2) != lcNuevoAnio.Substring(0, 2) &&
                lcNuevoAnio.Substring(0, 2) == "20"
                )
            {
                return true;
            }

            return false;
        }

        private int ConvertNumero(string lcVersion)
        {
            int lcReturn = 0;
            // Non-numeric or empty parts count as 0.
            int.TryParse(lcVersion, out lcReturn);
            return lcReturn;
        }

        private string DefineParams()
        {
            string lcReturn = string.Empty;

            // A null _args throws here; ObtenerRutaTerminal is the only place that guards against
            // null.
            if (_args.Count() == 0)
            {
                return "";
            }

            foreach (string str in _args)
            {
                if (!string.IsNullOrWhiteSpace(str))
                {
                    lcReturn += "|" + str;
                }
            }

            return lcReturn;
        }

        protected virtual bool GetFolderFTP(string tcIdEmp, string[] taVersion)
        {
            tcIdEmp = string.IsNullOrWhiteSpace(tcIdEmp) ? "" : "//" + tcIdEmp;
            string lcNameFolder = GetFolderFTPFile();
            // taVersion needs at least two parts when no config value is found.
            _FolderFtp = !string.IsNullOrWhiteSpace(lcNameFolder) ? lcNameFolder.Trim().ToLower() : taVersion[1] + tcIdEmp;
            // The log shows the folder before the _RutaFtp prefix is added.
            Functions._SaveLog(_logFile, "Carpeta FTP: " + _FolderFtp, false, true);
            _FolderFtp = _RutaFtp + _FolderFtp;

            return true;
        }

        /// <summary>
        /// Devuelve el fichero base del ftp: "<c>Params._NombreInstalarExe + &quot;base.exe&quot;</c>"
        /// </summary>
        protected virtual string _GetFileBase()
        {
            return Params._NombreInstalarExe + "base.exe";
        }

        /// <summary>
        /// Search order: _FileInterno in the current directory, then _FileConfigIni there, then
        /// _FileConfigIni in the terminal path taken from args[0]. The first non-empty value wins.
        /// </summary>
        private string GetFolderFTPFile()
        {
            string lcPathCurrent = Directory.GetCurrentDirectory();
            string lcFolder = GetLabelFile(lcPathCurrent, Params._FileInterno);
            if (!string.IsNullOrEmpty(lcFolder))
            {
                return lcFolder;
            }

            lcFolder = GetLabelFile(lcPathCurrent, Params._FileConfigIni);
            if (!string.IsNullOrEmpty(lcFolder))
            {
                return lcFolder;
            }

            string tcRuta = ObtenerRutaTerminal();
            if (!string.IsNullOrWhiteSpace(tcRuta))
            {
                lcFolder = GetLabelFile(tcRuta, Params._FileConfigIni);
            }

            return lcFolder;
        }

        /// <summary>
        /// Obtiene el valor de una etiqueta de un fichero de configuración componiendo la ruta tcRuta + tcFile y buscando la etiqueta <see cref="_EtiquetaConfig"/>
        /// </summary>
        private string GetLabelFile(string tcRuta, string tcFile)
        {
            string lcValor = Functions.LeerConfigIni(_EtiquetaConfig, tcRuta, tcFile);
            if (string.IsNullOrEmpty(lcValor))
            {
                // Falls back to the "[entorno]" label when _EtiquetaConfig has no value.
                lcValor = Functions.LeerConfigIni("[entorno]", tcRuta, tcFile);
            }
            return lcValor;
        }

        /// <summary>
        /// Obtiene la ruta de la terminal de la configuración que hay en args
        /// </summary>
        private string ObtenerRutaTerminal()
        {
            Dictionary<string, object> jsonConfigExtra = null;
            string lcRutaTerminal = "";

            //Sin configuración no podemos saber a que foder del ftp tenemos que ir a descargarnos
            if (_args == null || _args.Length == 0)
            {
                return "";
            }

            //Obtenemos la configuración
            string tcConfiguracion = _args[0].ToString().Trim();

            try
            {
                jsonConfigExtra = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(tcConfiguracion);
                if (jsonConfigExtra != null && jsonConfigExtra.ContainsKey("Rutaterminal"))
                {
                    lcRutaTerminal = Convert.ToString(jsonConfigExtra["Rutaterminal"]);
                }
            }
            catch (Exception ex)
            {
                // Parse errors are swallowed, and the method then returns an empty path.
                string lcMensaje = ex.Message;
            }

            return lcRutaTerminal;
        }
    }
}
