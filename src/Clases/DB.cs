/*
 * Wraps one shared SQL Server connection and at most one transaction, both held in static fields
 * that every command in the class uses. SQLConnect or ConectarUsuarioSA opens the connection
 * through Abrir, which swaps in a new connection only after it has opened. Comando builds each
 * command on that connection and enlists any transaction begun with SQLBegin until SQLCommit or
 * SQLRollback. Execution goes through Ejecutar, which turns exceptions into a false result, puts
 * the message in Error_Message and writes a line to the SQL log, so callers check booleans rather
 * than catch. The remaining methods build T-SQL text, read schema and server data, keep variables
 * in a COMUNES table and run server administration commands.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Instalador.Clases
{
    /// <summary>
    /// Acceso a SQL Server: una conexión actual, ayudas para escribir T-SQL, consultas del esquema,
    /// la tabla VARIABLE de COMUNES y la administración del servidor. El texto del último fallo queda en Error_Message.
    /// </summary>
    public static class DB
    {
        /// <summary>
        /// One row of _ObtenerProcesosBlock: the blocked session id, its login, the blocking
        /// session id and the program name, all as text.
        /// </summary>
        public class ProcessBlock
        {
            public string Spid { get; set; }
            public string Login { get; set; }
            public string Blkby { get; set; }
            public string Programname { get; set; }
        }

        /// <summary>
        /// Una fila de la tabla MODULOS (un add-on del grupo de empresas).
        /// </summary>
        public class _ModuloSchema
        {
            public string _Nombre { get; set; }
            public string _Nombre2 { get; set; }
            public string _Nom_Conex { get; set; }
            public bool _Instalado { get; set; }
            public bool _Visible { get; set; }
            public bool _Activo { get; set; }
            public int _Solucion { get; set; }
            public int _Smallprof { get; set; }
            public string _Libreria { get; set; }
            public string _Clase { get; set; }
            public int _Tipo { get; set; }
            public string _Libreria_modulo { get; set; }

            public _ModuloSchema(string tcNombre, string tcNombre2, string tcNomConex, bool tlInstalado, bool tlVisible, bool tlActivo,
                                 int tnSolucion, int tnSmallprof, string tcLibreria, string tcClase, int tnTipo, string tcLibreriaModulo)
            {
                _Nombre = tcNombre;
                _Nombre2 = tcNombre2;
                _Nom_Conex = tcNomConex;
                _Instalado = tlInstalado;
                _Visible = tlVisible;
                _Activo = tlActivo;
                _Solucion = tnSolucion;
                _Smallprof = tnSmallprof;
                _Libreria = tcLibreria;
                _Clase = tcClase;
                _Tipo = tnTipo;
                _Libreria_modulo = tcLibreriaModulo;
            }
        }

        /// <summary>
        /// A parameter for the *Params methods. Comando sends a null Value as DBNull.
        /// </summary>
        public class QueryParams
        {
            public string NameParam { get; set; }
            public object Value { get; set; }
            public SqlDbType Type { get; set; }

            public QueryParams(string tcName, object toValue, SqlDbType teType)
            {
                NameParam = tcName;
                Value = toValue;
                Type = teType;
            }
        }

        public class InfoBaseDatos
        {
            public string _Collation { get; set; }
        }

        /// <summary>
        /// Cleared at the start of each execution through Ejecutar, so it holds only the latest
        /// failure's text.
        /// </summary>
        public static string Error_Message = "";
        /// <summary>
        /// Filled by SQLConnect: DbComunes with the COMUNES name given, and DbGestion and
        /// Ejercicio_EW with the newest exercise found there. SQLDatabase resolves the comunes and
        /// gestion aliases through them.
        /// </summary>
        public static string DbComunes = "";
        public static string DbGestion = "";
        public static string Ejercicio_EW = "";
        public static string Conexion = "";
        /// <summary>
        /// Major version taken from the server version string, for example 15 from a string
        /// beginning 15. It is 0 when the first part does not parse.
        /// </summary>
        public static int VersionSQLServer = 0;
        public static string _CollationSql = "Modern_Spanish_CI_AS";
        public static string _CollationSqlBd = "Modern_Spanish_CI_AS";
        public static string _CollationSqlCampos = "COLLATE DATABASE_DEFAULT";

        /// <summary>
        /// Shared by every method of the class. Abrir replaces the connection and forgets the
        /// transaction.
        /// </summary>
        private static SqlConnection _oConexion;
        private static SqlTransaction _oTransaccion;
        /// <summary>
        /// Builder of the last opened connection string, kept so ConectarUsuarioSA can reuse its
        /// server and database and DatosConexionActual can return its credentials.
        /// </summary>
        private static SqlConnectionStringBuilder _oDatosConexion;
        /// <summary>
        /// Default command timeout in seconds, used when a call passes 0. SQLConnect replaces it
        /// after a successful open.
        /// </summary>
        private static int _nTimeOut = 1800;

        #region Conexión
        /// <summary>
        /// Cadena de conexión de los argumentos de SQLConnect.
        /// </summary>
        public static string _CadenaConexion(string tcServer, string tcUser, string tcPassword, string tcDatabase, int tnPort, string tcApp, bool tlWindowsAuth)
        {
            // A port above 0 is appended as server,port, for example host,1433. An empty database
            // falls back to master, and user and password are set only for SQL authentication.
            SqlConnectionStringBuilder loCadena = new SqlConnectionStringBuilder
            {
                DataSource = tnPort > 0 ? tcServer + "," + tnPort : tcServer,
                InitialCatalog = string.IsNullOrWhiteSpace(tcDatabase) ? "master" : tcDatabase,
                ApplicationName = tcApp,
                ConnectTimeout = 15,
                IntegratedSecurity = tlWindowsAuth
            };
            if (!tlWindowsAuth)
            {
                loCadena.UserID = tcUser;
                loCadena.Password = tcPassword;
            }
            return loCadena.ConnectionString;
        }

        /// <summary>
        /// Abre la conexión actual. COMUNES queda en DbComunes y, si se indica, su último ejercicio en Ejercicio_EW y DbGestion.
        /// </summary>
        public static bool SQLConnect(string tcServer, string tcUser, string tcPassword, string tcComunes, string tcDatabase,
                                      int tnPort = 0, string tcMotor = "sqlserver", string tcApp = "zallavia", int tnTimeOut = 1800, bool tlWindowsAuth = false)
        {
            Error_Message = "";
            // Only the engine name sqlserver is accepted, in any letter case.
            if (!string.Equals(tcMotor, "sqlserver", StringComparison.OrdinalIgnoreCase))
            {
                Error_Message = "Motor de base de datos no soportado: " + tcMotor;
                return false;
            }
            // On failure, the previous connection, timeout and database names stay as they were.
            if (!Abrir(_CadenaConexion(tcServer, tcUser, tcPassword, tcDatabase, tnPort, tcApp, tlWindowsAuth)))
            {
                return false;
            }
            _nTimeOut = tnTimeOut;
            DbComunes = tcComunes ?? "";
            // The exercise fields are reset, so a COMUNES without an exercise table, or with an
            // empty one, leaves them blank.
            Ejercicio_EW = "";
            DbGestion = "";
            if (!string.IsNullOrWhiteSpace(DbComunes) && _SQLExisteTabla("ejercici", DbComunes))
            {
                DataTable ldt = new DataTable();
                // The row with the highest [any] is the newest exercise and supplies both its year
                // and its database.
                if (SQLExec("select top 1 [any], conexion from " + SQLDatabaseReal(DbComunes, "ejercici") + " order by [any] desc", ref ldt) && ldt.Rows.Count > 0)
                {
                    Ejercicio_EW = Convert.ToString(ldt.Rows[0]["any"]).Trim();
                    DbGestion = Convert.ToString(ldt.Rows[0]["conexion"]).Trim();
                }
                Functions._DisposeDatatable(ldt);
            }
            return true;
        }

        private static bool Abrir(string tcCadena)
        {
            try
            {
                // The new connection opens before the old one is disposed, so a failed attempt
                // keeps the current connection usable. On success, any open transaction of the old
                // connection is dropped along with it.
                SqlConnection loConexion = new SqlConnection(tcCadena);
                loConexion.Open();
                _oConexion?.Dispose();
                _oConexion = loConexion;
                _oTransaccion = null;
                _oDatosConexion = new SqlConnectionStringBuilder(tcCadena);
                Conexion = tcCadena;
                int.TryParse((loConexion.ServerVersion ?? "").Split('.')[0], out VersionSQLServer);
                return true;
            }
            catch (Exception loEx)
            {
                Error_Message = loEx.Message;
                return false;
            }
        }

        /// <summary>
        /// Vuelve a abrir la conexión al mismo servidor con otro usuario de SQL Server.
        /// </summary>
        public static bool ConectarUsuarioSA(string tcUser, string tcPassword)
        {
            if (_oDatosConexion == null)
            {
                Error_Message = "No hay ninguna conexión abierta.";
                return false;
            }
            // Keeps the server, database and other options of the current string and switches to
            // SQL authentication with the given login.
            SqlConnectionStringBuilder loCadena = new SqlConnectionStringBuilder(_oDatosConexion.ConnectionString)
            {
                IntegratedSecurity = false,
                UserID = tcUser,
                Password = tcPassword
            };
            return Abrir(loCadena.ConnectionString);
        }

        public static void DatosConexionActual(out string tcUser, out string tcPassword)
        {
            // Returns the credentials of the last opened string. Both are empty when no string was
            // opened, and the user is empty with Windows authentication.
            tcUser = _oDatosConexion?.UserID ?? "";
            tcPassword = _oDatosConexion?.Password ?? "";
        }

        public static void SQLBegin()
        {
            // Only one transaction at a time: a second SQLBegin while one is open is ignored, and
            // so is a call made without a connection.
            if (_oConexion != null && _oTransaccion == null)
            {
                _oTransaccion = _oConexion.BeginTransaction();
            }
        }

        public static void SQLCommit()
        {
            // With no transaction, commit and rollback do nothing. The field is cleared so the
            // next SQLBegin can start a new transaction.
            _oTransaccion?.Commit();
            _oTransaccion = null;
        }

        public static void SQLRollback()
        {
            _oTransaccion?.Rollback();
            _oTransaccion = null;
        }
        #endregion

        #region Ejecución
        private static void ComprobarConexion()
        {
            if (_oConexion == null || _oConexion.State != ConnectionState.Open)
            {
                // Throws instead of returning false. Every caller runs inside Ejecutar, which
                // turns the exception into false and an Error_Message.
                throw new InvalidOperationException("No hay conexión con el servidor SQL.");
            }
        }

        private static SqlCommand Comando(string tcSql, int tnTimeOut, List<QueryParams> toParams = null)
        {
            ComprobarConexion();
            // A timeout of 0 or less means the default _nTimeOut. The command joins the current
            // transaction when there is one, which SqlClient requires for commands on a connection
            // with an open local transaction.
            SqlCommand loCmd = new SqlCommand(tcSql, _oConexion, _oTransaccion) { CommandTimeout = tnTimeOut > 0 ? tnTimeOut : _nTimeOut };
            foreach (QueryParams loParam in toParams ?? new List<QueryParams>())
            {
                loCmd.Parameters.Add(loParam.NameParam, loParam.Type).Value = loParam.Value ?? DBNull.Value;
            }
            return loCmd;
        }

        public static bool SQLExec(string tcSql)
        {
            // The affected-row count is discarded.
            return SQLExec(tcSql, out int lnAfectados);
        }

        public static bool SQLExec(string tcSql, out int tnAfectados)
        {
            return NoConsulta(tcSql, null, out tnAfectados);
        }

        public static bool SQLExec(string tcSql, ref DataTable tdtResult, int tnTimeOut = 0, bool tlMensaje = false)
        {
            bool llOk = Consulta(tcSql, ref tdtResult, tnTimeOut, null);
            // With tlMensaje set, a failure is also shown to the user in an error message box.
            if (!llOk && tlMensaje)
            {
                Functions._MessageBox(Error_Message, "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            return llOk;
        }

        public static bool SQLExecParams(string tcSql, List<QueryParams> toParams)
        {
            return NoConsulta(tcSql, toParams, out int lnAfectados);
        }

        public static bool SQLExecParams(string tcSql, ref DataTable tdtResult, List<QueryParams> toParams)
        {
            return Consulta(tcSql, ref tdtResult, 0, toParams);
        }

        private static bool NoConsulta(string tcSql, List<QueryParams> toParams, out int tnAfectados)
        {
            return Ejecutar(() => { using (SqlCommand loCmd = Comando(tcSql, 0, toParams)) { return loCmd.ExecuteNonQuery(); } }, out tnAfectados);
        }

        /// <summary>
        /// Llena la tabla (una nueva si no se da) con el resultado de la consulta.
        /// </summary>
        private static bool Consulta(string tcSql, ref DataTable tdtResult, int tnTimeOut, List<QueryParams> toParams)
        {
            // A supplied table is reused: its rows are cleared before filling but its columns
            // stay, and the same object is handed back even after a failure.
            DataTable ldt = tdtResult ?? new DataTable();
            bool llOk = Ejecutar(() => { using (SqlCommand loCmd = Comando(tcSql, tnTimeOut, toParams)) { ldt.Clear(); return new SqlDataAdapter(loCmd).Fill(ldt); } }, out int lnFilas);
            tdtResult = ldt;
            return llOk;
        }

        /// <summary>
        /// Volcado de la tabla en la tabla destino ([bd].dbo.[tabla]) con SqlBulkCopy.
        /// </summary>
        public static bool _SQLVolcadoMasivo(DataTable tdtDatos, string tcTablaDestino, int tnTimeOut)
        {
            return Ejecutar(() =>
            {
                ComprobarConexion();
                // A tnTimeOut of 0 means no time limit for SqlBulkCopy. The rows join the current
                // transaction, and the source row count is the result.
                using (SqlBulkCopy loBulk = new SqlBulkCopy(_oConexion, SqlBulkCopyOptions.Default, _oTransaccion) { DestinationTableName = tcTablaDestino, BulkCopyTimeout = tnTimeOut })
                {
                    foreach (DataColumn loCol in tdtDatos.Columns)
                    {
                        // Columns are mapped by name, so the destination needs a column with each
                        // source column's name.
                        loBulk.ColumnMappings.Add(loCol.ColumnName, loCol.ColumnName);
                    }
                    loBulk.WriteToServer(tdtDatos);
                    return tdtDatos.Rows.Count;
                }
            }, out int lnFilas);
        }

        private static bool Ejecutar(Func<int> toAccion, out int tnResultado)
        {
            tnResultado = 0;
            try
            {
                // Cleared before the action, so a success after a failure leaves the message
                // empty.
                Error_Message = "";
                tnResultado = toAccion();
                return true;
            }
            catch (Exception loEx)
            {
                Registrar_Error(loEx);
                return false;
            }
        }

        /// <summary>
        /// Deja el error en Error_Message y en el log de errores de SQL.
        /// </summary>
        public static void Registrar_Error(Exception toEx)
        {
            Error_Message = toEx.Message;
            // Written to Params._LogFileSql, not to the update log.
            Functions._SaveLog(Params._LogFileSql, toEx.Message, true);
        }
        #endregion

        #region Texto T-SQL
        /// <summary>
        /// [bd].dbo.[tabla] de un alias ("comunes", "gestion") o del nombre de una base de datos.
        /// </summary>
        public static string SQLDatabase(string tcAlias, string tcTabla)
        {
            string lcAlias = (tcAlias ?? "").Trim();
            // Aliases are compared after trimming and ignoring case. For example, gestion with
            // DbGestion set to X gives [X].dbo.[tabla], and any other text is used as the database
            // name.
            string lcBd = string.Equals(lcAlias, "comunes", StringComparison.OrdinalIgnoreCase) ? DbComunes
                        : string.Equals(lcAlias, "gestion", StringComparison.OrdinalIgnoreCase) ? DbGestion
                        : lcAlias;
            return SQLDatabaseReal(lcBd, tcTabla);
        }

        public static string SQLDatabaseReal(string tcBd, string tcTabla)
        {
            // Null parts become empty names, and both names are trimmed.
            return "[" + (tcBd ?? "").Trim() + "].dbo.[" + (tcTabla ?? "").Trim() + "]";
        }

        /// <summary>
        /// Literal T-SQL de un valor: cadenas entre comillas (las comillas se doblan), números con punto decimal,
        /// lógicos como 1/0 y fechas como 'yyyyMMdd HH:mm:ss'.
        /// </summary>
        public static string SQLString(object toValor)
        {
            // The DateTime case must stay ahead of IFormattable, since dates are also IFormattable
            // and would otherwise be written in the invariant general format. For example, it's
            // becomes 'it''s', 1.5m becomes 1.5, true becomes 1 and null becomes NULL.
            switch (toValor)
            {
                case null:
                case DBNull _:
                    return "NULL";
                case bool llValor:
                    return llValor ? SQLTrue() : SQLFalse();
                case DateTime ldValor:
                    return "'" + ldValor.ToString("yyyyMMdd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                case string lcValor:
                    return "'" + lcValor.Replace("'", "''") + "'";
                case IFormattable loNumero:
                    return loNumero.ToString(null, CultureInfo.InvariantCulture);
                default:
                    // Any other type uses ToString, quoted with inner quotes doubled.
                    return "'" + toValor.ToString().Replace("'", "''") + "'";
            }
        }

        /// <summary>
        /// Como SQLString, con la cadena recortada (tlTrim) y ajustada a la longitud con el carácter de relleno (tnLongitud > 0).
        /// </summary>
        public static string SQLString(object toValor, int tnLongitud, char tcRelleno, bool tlTrim)
        {
            // Non-string values ignore length, padding and trim.
            if (!(toValor is string lcValor))
            {
                return SQLString(toValor);
            }
            lcValor = tlTrim ? lcValor.Trim() : lcValor;
            if (tnLongitud > 0)
            {
                // Longer strings are cut and shorter ones padded on the right. With length 4 and
                // fill '0', ab gives 'ab00' and abcdef gives 'abcd'; trimming happens before this.
                lcValor = lcValor.Length > tnLongitud ? lcValor.Substring(0, tnLongitud) : lcValor.PadRight(tnLongitud, tcRelleno);
            }
            return SQLString(lcValor);
        }

        public static string SQLTrue()
        {
            return "1";
        }

        public static string SQLFalse()
        {
            return "0";
        }

        public static string SQLIif(string tcCondicion, string tcTrue, string tcFalse)
        {
            return "CASE WHEN " + tcCondicion + " THEN " + tcTrue + " ELSE " + tcFalse + " END";
        }

        public static string SQLNvl(string tcExpresion, string tcDefecto)
        {
            return "ISNULL(" + tcExpresion + ", " + tcDefecto + ")";
        }

        public static string SQLAlltrim(string tcExpresion)
        {
            return "LTRIM(RTRIM(" + tcExpresion + "))";
        }

        public static DateTime SQLGetDateTime()
        {
            DataTable ldt = new DataTable();
            // If the query fails, the local clock is used instead of the server's.
            DateTime ldFecha = SQLExec("select getdate() as fecha", ref ldt) && ldt.Rows.Count > 0 ? Convert.ToDateTime(ldt.Rows[0]["fecha"]) : DateTime.Now;
            Functions._DisposeDatatable(ldt);
            return ldFecha;
        }
        #endregion

        #region Esquema y servidor
        private static object Escalar(string tcSql, List<QueryParams> toParams = null)
        {
            DataTable ldt = new DataTable();
            // Returns the first column of the first row. A failed query, no rows and SQL NULL all
            // give null, so the existence checks below report false on errors too.
            object loValor = SQLExecParams(tcSql, ref ldt, toParams ?? new List<QueryParams>()) && ldt.Rows.Count > 0 ? ldt.Rows[0][0] : null;
            Functions._DisposeDatatable(ldt);
            return loValor == DBNull.Value ? null : loValor;
        }

        private static List<QueryParams> Parametros(params object[] taValores)
        {
            // Named @p0, @p1 and so on in argument order, all typed NVarChar.
            return taValores.Select((x, i) => new QueryParams("@p" + i, x, SqlDbType.NVarChar)).ToList();
        }

        private static string InfoSchema(string tcBd, string tcVista)
        {
            return "[" + (tcBd ?? "").Trim() + "].INFORMATION_SCHEMA." + tcVista;
        }

        public static bool _SQLExisteCampo(string tcTabla, string tcBd, string tcCampo)
        {
            return Escalar("select 1 from " + InfoSchema(tcBd, "COLUMNS") + " where TABLE_NAME = @p0 and COLUMN_NAME = @p1", Parametros(tcTabla, tcCampo)) != null;
        }

        public static bool _SQLExisteTabla(string tcTabla, string tcBd)
        {
            return Escalar("select 1 from " + InfoSchema(tcBd, "TABLES") + " where TABLE_NAME = @p0", Parametros(tcTabla)) != null;
        }

        public static bool _SQLDatabaseExist(string tcBd)
        {
            return Escalar("select 1 from sys.databases where name = @p0", Parametros((tcBd ?? "").Trim())) != null;
        }

        /// <summary>
        /// Carpeta de los ficheros de datos del servidor.
        /// </summary>
        public static string _SQLRutaData()
        {
            // type = 0 picks a data file of master, and its folder is taken as the server's data
            // folder. Separators are converted to the platform's for Path and then back to
            // backslashes.
            string lcFichero = Convert.ToString(Escalar("select top 1 physical_name from sys.master_files where database_id = db_id('master') and type = 0"));
            return string.IsNullOrEmpty(lcFichero) ? "" : Functions._AddBS(Path.GetDirectoryName(lcFichero.Replace('\\', Path.DirectorySeparatorChar)).Replace(Path.DirectorySeparatorChar, '\\'));
        }

        public static string _GetCollation()
        {
            return Convert.ToString(Escalar("select convert(nvarchar(128), serverproperty('Collation'))"));
        }

        public static List<string> _listaBaseDatos
        {
            get
            {
                DataTable ldt = new DataTable();
                // The property queries the server on every read, and a failed query gives an empty
                // list.
                SQLExec("select name from sys.databases", ref ldt);
                List<string> loLista = ldt.AsEnumerable().Select(x => Convert.ToString(x["name"])).ToList();
                Functions._DisposeDatatable(ldt);
                return loLista;
            }
        }

        public static Dictionary<string, InfoBaseDatos> _listaBaseDatosInfo
        {
            get
            {
                DataTable ldt = new DataTable();
                SQLExec("select name, collation_name from sys.databases", ref ldt);
                // Keys compare ignoring case, so lookups by database name need not match its case.
                Dictionary<string, InfoBaseDatos> loLista = ldt.AsEnumerable().ToDictionary(x => Convert.ToString(x["name"]), x => new InfoBaseDatos { _Collation = Convert.ToString(x["collation_name"]) }, StringComparer.OrdinalIgnoreCase);
                Functions._DisposeDatatable(ldt);
                return loLista;
            }
        }

        /// <summary>
        /// Columnas de texto (Bd, Tabla, Campo, Collation) cuya intercalación no es la de su base de datos.
        /// </summary>
        public static DataTable _GetInfoCollationsError(List<string> tlstBds, bool tlSoloError)
        {
            DataTable ldtResult = new DataTable();
            foreach (string lcBd in tlstBds)
            {
                DataTable ldt = new DataTable();
                // With tlSoloError false, every text column is returned, not only mismatches.
                string lcSql = "select @p0 as Bd, TABLE_NAME as Tabla, COLUMN_NAME as Campo, COLLATION_NAME as Collation from " +
                               InfoSchema(lcBd, "COLUMNS") + " where COLLATION_NAME is not null" +
                               (tlSoloError ? " and COLLATION_NAME <> convert(nvarchar(128), databasepropertyex(@p0, 'Collation'))" : "");
                // A database whose query fails is skipped without stopping the loop. Merge adds
                // each result's rows to one table, whose schema comes from the first successful
                // result.
                if (SQLExecParams(lcSql, ref ldt, Parametros(lcBd)))
                {
                    ldtResult.Merge(ldt);
                }
            }
            return ldtResult;
        }

        /// <summary>
        /// Un dato de INFORMATION_SCHEMA.COLUMNS (por ejemplo CHARACTER_MAXIMUM_LENGTH) de una columna.
        /// </summary>
        public static string _GetInfoColumn(string tcBd, string tcTabla, string tcCampo, string tcInfo)
        {
            // The requested column name is bracketed with closing brackets removed. The value
            // comes back as text, empty when the column is not found.
            return Convert.ToString(Escalar("select [" + tcInfo.Replace("]", "") + "] from " + InfoSchema(tcBd, "COLUMNS") +
                                            " where TABLE_NAME = @p0 and COLUMN_NAME = @p1", Parametros(tcTabla, tcCampo)));
        }

        /// <summary>
        /// Valores por defecto de las columnas (tabla, campo, definicion) de la base de datos origen, o de la base de datos si no hay origen.
        /// </summary>
        public static bool _DbValoresDefectoCampos(string tcBd, string tcBdOrigen, ref DataTable tdtValores)
        {
            // Defaults are read from the origin database when one is given, otherwise from tcBd
            // itself.
            string lcBd = string.IsNullOrWhiteSpace(tcBdOrigen) ? tcBd : tcBdOrigen;
            return SQLExec("select t.name as tabla, c.name as campo, d.definition as definicion from [" + lcBd + "].sys.default_constraints d " +
                           "inner join [" + lcBd + "].sys.tables t on t.object_id = d.parent_object_id " +
                           "inner join [" + lcBd + "].sys.columns c on c.object_id = d.parent_object_id and c.column_id = d.parent_column_id", ref tdtValores);
        }

        /// <summary>
        /// Grupos de empresas de ZALLAVIASYS.GRUPOSEMP: cuántos hay, el nombre y código del primero y los códigos de todos.
        /// </summary>
        public static int _Obtener_Numero_Grupos(out string tcName, out string tcKey, out List<string> tlstCompanys)
        {
            tcName = "";
            tcKey = "";
            tlstCompanys = new List<string>();
            DataTable ldt = new DataTable();
            // On failure it returns 0 with empty outputs. Rows are ordered by codigo, so the
            // returned code and name belong to the lowest code.
            if (!SQLExec("select codigo, nombre from " + SQLDatabaseReal("ZALLAVIASYS", "GRUPOSEMP") + " order by codigo", ref ldt))
            {
                return 0;
            }
            tlstCompanys = ldt.AsEnumerable().Select(x => Convert.ToString(x["codigo"]).Trim()).ToList();
            if (ldt.Rows.Count > 0)
            {
                tcKey = tlstCompanys[0];
                tcName = Convert.ToString(ldt.Rows[0]["nombre"]).Trim();
            }
            Functions._DisposeDatatable(ldt);
            return tlstCompanys.Count;
        }
        #endregion

        #region Tabla VARIABLE de COMUNES (variable, tipo, valor)
        public static bool _GetDbVariable(string tcVariable, ref object toValor, string tcBdComunes)
        {
            DataTable ldt = new DataTable();
            // Variable names match ignoring case. When the variable is not found or the query
            // fails, toValor keeps its value and false is returned.
            bool llOk = SQLExecParams("select tipo, valor from " + SQLDatabaseReal(tcBdComunes, "VARIABLE") + " where upper(variable) = upper(@p0)", ref ldt, Parametros(tcVariable)) && ldt.Rows.Count > 0;
            if (llOk)
            {
                string lcValor = Convert.ToString(ldt.Rows[0]["valor"]).Trim();
                switch (Convert.ToString(ldt.Rows[0]["tipo"]).Trim().ToUpper())
                {
                    case "I": toValor = int.TryParse(lcValor, out int lnValor) ? lnValor : 0; break;
                    case "L": toValor = lcValor == "1" || lcValor.ToUpper() == ".T." || lcValor.ToLower() == "true"; break;
                    default: toValor = lcValor; break;
                }
            }
            Functions._DisposeDatatable(ldt);
            return llOk;
        }

        public static bool _SaveDbVariable(string tcVariable, object toValor, string tcTipo, string tcBdComunes)
        {
            // Booleans are stored as 1 or 0 and other values in invariant culture, so 2.5 is
            // stored as 2.5 whatever the local decimal separator.
            string lcValor = toValor is bool llValor ? (llValor ? "1" : "0") : Convert.ToString(toValor, CultureInfo.InvariantCulture);
            string lcTabla = SQLDatabaseReal(tcBdComunes, "VARIABLE");
            // Updates when the variable exists and inserts otherwise, so saving twice keeps one
            // row.
            return SQLExecParams("if exists (select 1 from " + lcTabla + " where upper(variable) = upper(@p0)) " +
                                 "update " + lcTabla + " set tipo = @p1, valor = @p2 where upper(variable) = upper(@p0) " +
                                 "else insert into " + lcTabla + " (variable, tipo, valor) values (@p0, @p1, @p2)", Parametros(tcVariable, tcTipo, lcValor));
        }

        public static bool _DeleteDbVariable(string tcVariable, string tcBdComunes)
        {
            return SQLExecParams("delete from " + SQLDatabaseReal(tcBdComunes, "VARIABLE") + " where upper(variable) = upper(@p0)", Parametros(tcVariable));
        }

        /// <summary>
        /// La aceptación del contrato de licencia queda en la variable EULA_ACEPTADA de COMUNES.
        /// </summary>
        public static bool _GetEulaAceptada(string tcBdComunes)
        {
            object loValor = null;
            return _GetDbVariable("EULA_ACEPTADA", ref loValor, tcBdComunes) && Convert.ToString(loValor).Trim() != "" && Convert.ToString(loValor).Trim() != "0" && !false.Equals(loValor);
        }
        #endregion

        #region Administración del servidor
        /// <summary>
        /// Crea (o cambia la contraseña de) el inicio de sesión de SQL Server con permisos de administrador.
        /// </summary>
        public static bool _CrearUsuarioSql(string tcUsuario, string tcPassword)
        {
            // The login name is bracket-quoted with ] doubled. The password travels as a parameter
            // and is quoted with quotename inside the dynamic statement.
            string lcUsuario = "[" + tcUsuario.Replace("]", "]]") + "]";
            // An existing login only gets its password changed. A new one is created with password
            // policy checks off, and in both cases the login is added to the sysadmin role.
            return SQLExecParams("declare @sql nvarchar(max) = case when exists (select 1 from sys.server_principals where name = @p0) " +
                                 "then N'alter login " + lcUsuario + " with password = ' + quotename(@p1, '''') " +
                                 "else N'create login " + lcUsuario + " with password = ' + quotename(@p1, '''') + N', check_policy = off' end; exec (@sql); " +
                                 "exec sp_addsrvrolemember @p0, 'sysadmin';", Parametros(tcUsuario, tcPassword));
        }

        /// <summary>
        /// Configuración tras instalar: CLR activo y el ensamblado de funciones del producto registrado en master.
        /// </summary>
        public static bool _ConfigurarSql(string tcFileDll)
        {
            // CLR is enabled first. When the assembly file is not given or missing, the method
            // still succeeds with only that change.
            if (!SQLExec("exec sp_configure 'show advanced options', 1; reconfigure; exec sp_configure 'clr enabled', 1; reconfigure;"))
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(tcFileDll) || !File.Exists(tcFileDll))
            {
                return true;
            }
            string lcNombre = Path.GetFileNameWithoutExtension(tcFileDll);
            // The assembly is created in master only if no assembly of that name exists there, so
            // repeated calls do nothing.
            return SQLExecParams("if not exists (select 1 from master.sys.assemblies where name = @p0) " +
                                 "begin declare @sql nvarchar(max) = N'create assembly ' + quotename(@p0) + N' from ' + quotename(@p1, '''') + N' with permission_set = unsafe'; exec master.sys.sp_executesql @sql; end",
                                 Parametros(lcNombre, tcFileDll));
        }

        public static bool _ConfigurarMemoriaSql(int tnMemoria)
        {
            // The value is in megabytes and is passed as an int parameter.
            return SQLExecParams("exec sp_configure 'show advanced options', 1; reconfigure; exec sp_configure 'max server memory (MB)', @p0; reconfigure;",
                                 new List<QueryParams> { new QueryParams("@p0", tnMemoria, SqlDbType.Int) });
        }

        public static bool _Crear_Tabla_FWork()
        {
            // Returns false without creating anything when the database does not exist.
            if (!_SQLDatabaseExist("ZALLAVIASYS"))
            {
                return false;
            }
            // Creates the table only when it is absent, so the call can be repeated.
            return SQLExec("if object_id('" + SQLDatabaseReal("ZALLAVIASYS", "FWORK") + "') is null create table " + SQLDatabaseReal("ZALLAVIASYS", "FWORK") +
                           " (TERMINAL char(50) not null default '', VALOR int not null default 0)");
        }

        public static void _DBRemove(SqlConnection toConexion, string tcBd)
        {
            try
            {
                // Opens the given connection if needed. This method disposes it in every case, so
                // callers must not reuse it.
                if (toConexion.State != ConnectionState.Open)
                {
                    toConexion.Open();
                }
                string lcBd = "[" + tcBd.Replace("]", "]]") + "]";
                // Single-user mode rolls back and disconnects other sessions before the drop, and
                // nothing happens when the database does not exist. Errors are logged, not thrown.
                using (SqlCommand loCmd = new SqlCommand("if db_id(@p0) is not null begin alter database " + lcBd + " set single_user with rollback immediate; drop database " + lcBd + "; end", toConexion))
                {
                    loCmd.Parameters.AddWithValue("@p0", tcBd);
                    loCmd.ExecuteNonQuery();
                }
            }
            catch (Exception loEx)
            {
                Registrar_Error(loEx);
            }
            finally
            {
                toConexion.Dispose();
            }
        }

        /// <summary>
        /// Sesiones bloqueadas y quién las bloquea.
        /// </summary>
        public static bool _ObtenerProcesosBlock(ref List<ProcessBlock> tlstProcesos)
        {
            DataTable ldt = new DataTable();
            // Lists only requests currently blocked by another session. On failure, the caller's
            // list is unchanged.
            if (!SQLExec("select cast(r.session_id as varchar(10)) as spid, s.login_name, cast(r.blocking_session_id as varchar(10)) as blkby, s.program_name " +
                         "from sys.dm_exec_requests r inner join sys.dm_exec_sessions s on s.session_id = r.session_id where r.blocking_session_id <> 0", ref ldt))
            {
                return false;
            }
            tlstProcesos = ldt.AsEnumerable().Select(x => new ProcessBlock
            {
                Spid = Convert.ToString(x["spid"]),
                Login = Convert.ToString(x["login_name"]),
                Blkby = Convert.ToString(x["blkby"]),
                Programname = Convert.ToString(x["program_name"])
            }).ToList();
            Functions._DisposeDatatable(ldt);
            return true;
        }

        public static bool _GestionProcesosBlock(List<string> tlstSpids)
        {
            bool llOk = true;
            foreach (string lcSpid in tlstSpids)
            {
                // Ids that are not whole numbers are skipped. A failed kill does not stop the
                // others but makes the result false.
                if (int.TryParse(lcSpid.Trim(), out int lnSpid))
                {
                    llOk = SQLExec("kill " + lnSpid) && llOk;
                }
            }
            return llOk;
        }
        #endregion
    }
}
