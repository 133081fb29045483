using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Instalador.Clases;

namespace Instalador.ClasesInstalar
{
    /// <summary>
    /// Base de los pasos de instalación: carpetas del soporte, nombres, creación y restauración de las bases de datos del grupo.
    /// Un paquete de bases de datos es un zip con las copias (.bak) y su copia.ini ([CONFIG] y una línea alias=base de datos),
    /// como el que genera Demo.
    /// </summary>
    public class InstalarBase : VerificarBase
    {
        public const string _FicheroCopia = "copia.ini";

        /// <summary>
        /// Base de datos de un add-on: su nombre seguido del sufijo del grupo de empresas.
        /// </summary>
        protected string _ObtenerNombreBdAddon(string tcAddon, string tcSufijo)
        {
            return (tcAddon ?? "").Trim().ToUpper() + (tcSufijo ?? "").Trim();
        }

        /// <summary>
        /// Crea la base de datos vacía con la intercalación de las bases de datos del producto.
        /// </summary>
        protected bool _CrearBaseDatos(string tcAddon, string tcBd)
        {
            if (!DB.SQLExec("CREATE DATABASE [" + tcBd.Replace("]", "]]") + "] COLLATE " + DB._CollationSqlBd))
            {
                NotificarError("No se ha podido crear la base de datos " + tcBd + " del add-on " + tcAddon + " (" + DB.Error_Message + ").");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Comprueba que ZALLAVIASYS tiene la tabla ACCESOGRUP; si falta, lo deja en el log.
        /// </summary>
        public bool _RevisarTablaAccesogrup()
        {
            if (DB._SQLExisteTabla("ACCESOGRUP", "ZALLAVIASYS"))
            {
                return true;
            }
            NotificarProgreso("No existe la tabla ACCESOGRUP en ZALLAVIASYS.", true);
            return false;
        }

        /// <summary>
        /// Copia una carpeta con todo su contenido.
        /// </summary>
        protected bool _CopiarCarpeta(string tcOrigen, string tcDestino)
        {
            if (!Directory.Exists(tcOrigen))
            {
                NotificarError("No existe la carpeta " + tcOrigen + " en el soporte de instalación.");
                return false;
            }
            foreach (string lcFichero in Directory.GetFiles(tcOrigen, "*", SearchOption.AllDirectories))
            {
                if (!Functions._CopyFile(lcFichero, Path.Combine(tcDestino, lcFichero.Substring(tcOrigen.Length).TrimStart('\\', '/'))))
                {
                    NotificarError(Functions._MsgError);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Primer código de grupo libre ("0001" si no hay ninguno): el de la primera COMUnnnn que no existe.
        /// </summary>
        protected string _SiguienteGrupo()
        {
            List<string> loBds = DB._listaBaseDatos;
            return Enumerable.Range(1, 9999).Select(x => x.ToString("0000")).First(x => !loBds.Contains("COMU" + x, StringComparer.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Nombre en el grupo de una base de datos del paquete: COMUNES, GESTION (ejercicio y grupo), ZALLAVIASYS, o la de un add-on.
        /// </summary>
        public string _NombreBdGrupo(string tcAlias, string tcGrupo, string tcEjercicio)
        {
            switch (tcAlias.Trim().ToUpper())
            {
                case "COMUNES": return "COMU" + tcGrupo;
                case "GESTION": return tcEjercicio + tcGrupo;
                case "ZALLAVIASYS": return "ZALLAVIASYS";
                default: return _ObtenerNombreBdAddon(tcAlias, tcGrupo);
            }
        }

        /// <summary>
        /// Alias y base de datos de cada línea alias=valor del copia.ini.
        /// </summary>
        public static Dictionary<string, string> _LeerCopiaIni(string tcFichero)
        {
            return File.ReadAllLines(tcFichero).Select(x => x.Split(new[] { '=' }, 2)).Where(x => x.Length == 2)
                       .ToDictionary(x => x[0].Trim().ToUpper(), x => x[1].Trim());
        }

        /// <summary>
        /// Restaura las copias de un paquete con el nombre que da tfNombre a cada alias (null: no se restaura).
        /// tdicBds recibe alias y base de datos restaurada, y EJERCICIO el ejercicio del paquete; tdicOriginales, alias y
        /// nombre de la base de datos en el paquete.
        /// </summary>
        protected bool _RestaurarCopias(string tcZip, Func<string, string> tfNombre, Dictionary<string, string> tdicBds, Dictionary<string, string> tdicOriginales = null)
        {
            if (!File.Exists(tcZip))
            {
                NotificarError("No existe el paquete de bases de datos " + tcZip + ".");
                return false;
            }
            string lcTemporal = Functions._CreateFolderTemp(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            if (!Functions._Decompress_IC(lcTemporal, tcZip, lcTemporal) || !File.Exists(Path.Combine(lcTemporal, _FicheroCopia)))
            {
                NotificarError("No se ha podido descomprimir el paquete de bases de datos " + tcZip + " (" + Functions._MsgError + ").");
                return false;
            }
            Dictionary<string, string> loCopia = _LeerCopiaIni(Path.Combine(lcTemporal, _FicheroCopia));
            tdicBds["EJERCICIO"] = loCopia.TryGetValue("EJERCICIO", out string lcEjer) ? lcEjer : DateTime.Today.Year.ToString();
            string lcRutaData = DB._SQLRutaData();
            bool llOk = true;
            foreach (KeyValuePair<string, string> loBd in loCopia.Where(x => x.Key != "EJERCICIO"))
            {
                string lcNueva = tfNombre(loBd.Key);
                if (lcNueva == null)
                {
                    continue;
                }
                NotificarProgreso("Restaurando la base de datos " + lcNueva + " ...");
                llOk = Restaurar(Path.Combine(lcTemporal, loBd.Value + ".bak"), lcNueva, lcRutaData);
                if (!llOk)
                {
                    break;
                }
                tdicBds[loBd.Key] = lcNueva;
                if (tdicOriginales != null)
                {
                    tdicOriginales[loBd.Key] = loBd.Value;
                }
            }
            Functions._EliminarCarpeta(lcTemporal);
            return llOk;
        }

        /// <summary>
        /// Restaura las bases de datos de un paquete como un grupo de empresas nuevo y lo registra en ZALLAVIASYS.GRUPOSEMP.
        /// ZALLAVIASYS sólo se restaura si el servidor no la tiene.
        /// </summary>
        protected bool _RestaurarPaquete(string tcZip, string tcGrupo, string tcNombreGrupo, Dictionary<string, string> tdicBds)
        {
            if (!_RestaurarCopias(tcZip, x => x == "ZALLAVIASYS" && DB._SQLDatabaseExist(x) ? null : _NombreBdGrupo(x, tcGrupo, tdicBds["EJERCICIO"]), tdicBds))
            {
                return false;
            }

            string lcComunes = tdicBds.TryGetValue("COMUNES", out string lcCom) ? lcCom : "COMU" + tcGrupo;
            List<DB.QueryParams> loParams = new List<DB.QueryParams>
            {
                new DB.QueryParams("@codigo", tcGrupo, SqlDbType.VarChar),
                new DB.QueryParams("@nombre", tcNombreGrupo, SqlDbType.VarChar),
                new DB.QueryParams("@any", tdicBds["EJERCICIO"], SqlDbType.VarChar),
                new DB.QueryParams("@gestion", tdicBds.TryGetValue("GESTION", out string lcGes) ? lcGes : "", SqlDbType.VarChar)
            };
            string lcGrupos = DB.SQLDatabaseReal("ZALLAVIASYS", "GRUPOSEMP");
            bool llOk = DB.SQLExecParams("delete from " + lcGrupos + " where codigo = @codigo; " +
                                         "insert into " + lcGrupos + " (codigo, nombre, pripal, codpripal) values (@codigo, @nombre, 0, @codigo); " +
                                         "update " + DB.SQLDatabaseReal(lcComunes, "ejercici") + " set conexion = @gestion where [any] = @any", loParams);
            foreach (KeyValuePair<string, string> loModulo in tdicBds.Where(x => !new[] { "COMUNES", "GESTION", "ZALLAVIASYS", "EJERCICIO" }.Contains(x.Key)))
            {
                llOk = llOk && DB.SQLExecParams("update " + DB.SQLDatabaseReal(lcComunes, "modulos") + " set tablas = @tablas where upper(nombre) = @nombre",
                    new List<DB.QueryParams> { new DB.QueryParams("@tablas", loModulo.Value, SqlDbType.VarChar), new DB.QueryParams("@nombre", loModulo.Key, SqlDbType.VarChar) });
            }
            if (!llOk)
            {
                NotificarError("No se ha podido registrar el grupo de empresas " + tcGrupo + " (" + DB.Error_Message + ").");
            }
            return llOk;
        }

        /// <summary>
        /// RESTORE de la copia con sus ficheros movidos a la carpeta de datos del servidor.
        /// </summary>
        private bool Restaurar(string tcBak, string tcBd, string tcRutaData)
        {
            DataTable ldtFicheros = new DataTable();
            List<DB.QueryParams> loParams = new List<DB.QueryParams> { new DB.QueryParams("@bak", tcBak, SqlDbType.NVarChar) };
            if (!DB.SQLExecParams("restore filelistonly from disk = @bak", ref ldtFicheros, loParams))
            {
                NotificarError("No se ha podido leer la copia " + tcBak + " (" + DB.Error_Message + ").");
                return false;
            }
            string lcMove = "";
            int i = 0;
            foreach (DataRow loFichero in ldtFicheros.Rows)
            {
                string lcExt = Convert.ToString(loFichero["Type"]).Trim().ToUpper() == "L" ? "_log.ldf" : (i == 0 ? ".mdf" : "_" + i + ".ndf");
                loParams.Add(new DB.QueryParams("@l" + i, Convert.ToString(loFichero["LogicalName"]), SqlDbType.NVarChar));
                loParams.Add(new DB.QueryParams("@f" + i, tcRutaData + tcBd + lcExt, SqlDbType.NVarChar));
                lcMove += ", move @l" + i + " to @f" + i;
                i++;
            }
            Functions._DisposeDatatable(ldtFicheros);
            if (!DB.SQLExecParams("restore database [" + tcBd.Replace("]", "]]") + "] from disk = @bak with replace" + lcMove, loParams))
            {
                NotificarError("No se ha podido restaurar la base de datos " + tcBd + " (" + DB.Error_Message + ").");
                return false;
            }
            return true;
        }
    }
}
