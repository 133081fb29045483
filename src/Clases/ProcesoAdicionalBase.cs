/*
 * Base class for the additional update processes. Each subclass supplies its type, the actions it
 * applies to, a description, whether it always runs, and the _Execute body. This class holds the
 * shared state (name, version, checksum, order, groups) and the SQL helpers. The helpers build SQL
 * text, run it through DB, report failures through NotificarError or NotificarProgreso and return
 * false rather than throwing. _EjecutarMetodo decides whether a named step of a given process
 * should run, and _EjercicioPosicion and _NumeroEjercicio test where a management database sits in
 * the group's ordered list of exercises.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Instalador.Interfaces;
using static Instalador.Clases.VerificarGrupos;

namespace Instalador.Clases
{
    public abstract class ProcesoAdicionalBase : VerificarBase, IProcesoAdicional
    {
        protected AccionProcesoAdicional _oAction = AccionProcesoAdicional.Manual;
        /// <summary>
        /// Defaults to true, so progress information is shown unless a caller turns it off through
        /// _MostrarInfoProceso.
        /// </summary>
        private bool _lMostraInfoProceso = true;

        private string _cNombre;

        private string _cVersion;

        private string _cCheckSum;

        protected int _nVersion;

        private List<Grupo> _oGrupos;

        public List<Grupo> _Grupos
        {
            get { return _oGrupos; }
            set { _oGrupos = value; }
        }



        public abstract TipoProcesoAdicional _TipoProceso { get; }

        public abstract List<AccionProcesoAdicional> _AccionProcesoAdicional { get; }
        public string _Nombre
        {
            get { return _cNombre; }
            set { _cNombre = value; }
        }

        public abstract string _Descripcion { get; }


        public string _Version
        {
            get { return _cVersion; }
            set { _cVersion = value; }
        }


        public string _CheckSum
        {
            get { return _cCheckSum; }
            set { _cCheckSum = value; }
        }

        /// <summary>
        /// Main work of the process for one group; the action tells the subclass which stage is
        /// being run.
        /// </summary>
        public abstract bool _Execute(InfoGrupo toInfoGrupo, AccionProcesoAdicional toAction);

        /// <summary>
        /// The default final step does nothing and reports success; subclasses override it when
        /// they need work after the main run.
        /// </summary>
        public virtual bool _ExecuteProcesFinal(InfoGrupo toInfoGrupo, AccionProcesoAdicional toAction)
        {
            return true;
        }

        public bool _MostrarInfoProceso
        {
            get { return _lMostraInfoProceso; }
            set { _lMostraInfoProceso = value; }
        }
        public abstract bool _EjecutarSiempre { get; }

        private short _nOrden;
        public virtual short _Orden
        {
            get { return _nOrden; }
            set { _nOrden = value; }
        }

        private bool _lProcesoFinal;
        public virtual bool _ProcesoFinal { get { return _lProcesoFinal; } }

        /// <summary>
        /// Takes the field list of the first group whose shared databases include this group's one
        /// and returns the length for the key, or 0 when no field matches. The key is compared
        /// upper-cased, so tcKeyLen must be passed in upper case. If no group matches,
        /// 0 is returned.
        /// </summary>
        protected internal int _GetLongitud(InfoGrupo toInfoGrupo, string tcKeyLen)
        {
            // Only the first group whose comunes list contains the group's comunes database is
            // searched, so a later group with the same database is ignored even if the first lacks
            // the key. _Grupos must be assigned first, because LINQ throws on a null source.
            return _Grupos
                .Where(loGrupo => loGrupo._Comunes.Contains(toInfoGrupo._ComunesInfo._bd))
                .Take(1)
                .SelectMany(loGrupo => loGrupo._Campos)
                .Where(loCampo => loCampo._KeyLen.ToUpper() == tcKeyLen)
                .Select(loCampo => loCampo._Longitud)
                .FirstOrDefault();
        }

        /// <summary>
        /// Sets the option found by tnCodigo, or by tcVariable when that is not blank, to tlValor
        /// for every company in the management database. All old rows for that option are deleted
        /// and one row per company is inserted, in a single SQL batch. Example: companies 01 and 02
        /// with tlValor true give one DELETE and two INSERTs whose ESTADO comes from DB.SQLTrue().
        /// </summary>
        protected bool _ActivarOpcflag(string tcDataBaseGestion, string tcDataBaseComunes, Int32 tnCodigo, string tcVariable, bool tlValor)
        {
            // Consultar el código de la opción de configuración.
            Int32 lnOpcflag = ObtenerOpcflag(tcDataBaseComunes, tnCodigo, tcVariable);
            // 0 is what ObtenerOpcflag returns when no row matches, so here it means the option
            // does not exist.
            if (lnOpcflag == 0)
            {
                NotificarError(string.Format("ERROR No se ha encontrado el opcflag para activar ( {0} {1} )", tnCodigo, tcVariable));
                return false;
            }

            DataTable ldtEmpresa = new DataTable();

            string lcSql;

            // CONSULTAR EMPRESAS (tabla de empresas de gestión).
            lcSql = "SELECT codigo FROM " + DB.SQLDatabaseReal(tcDataBaseGestion, "empresa") + " ";
            DB.SQLExec(lcSql, ref ldtEmpresa);

            if (ldtEmpresa == null || ldtEmpresa.Rows.Count == 0)
            {
                NotificarError("ERROR No se ha encontrado empresas para activar opcflag. " + Environment.NewLine + DB.Error_Message + ".");
                return false;
            }

            // Eliminar datos de la activación anterior ...
            lcSql = "DELETE FROM " + DB.SQLDatabaseReal(tcDataBaseComunes, "OPCEMP") + "   " +
                    "WHERE TIPO_OPC = " + DB.SQLString(lnOpcflag) + " ;";

            // Por cada empresa se inserta la opción de configuración.
            foreach (DataRow ldrEmpresa in ldtEmpresa.Rows)
            {
                // lcSql already holds the DELETE, so each INSERT is appended after it and the
                // whole text runs as one batch.
                lcSql += "INSERT INTO  " + DB.SQLDatabaseReal(tcDataBaseComunes, "OPCEMP") + " (EMPRESA, TIPO_OPC, ESTADO) " +
                         "VALUES (" + DB.SQLString(System.Convert.ToString(ldrEmpresa["codigo"])) + " , " +
                                     DB.SQLString(lnOpcflag) + " , " +
                                     (tlValor ? DB.SQLTrue() : DB.SQLFalse()) + " ); ";
            }

            // The company table is disposed whether the batch succeeded or not, and the batch
            // result is what the method returns.
            bool lSucces = DB.SQLExec(lcSql);
            if (!lSucces)
            {
                NotificarError(string.Format("ERROR Se ha producido un error al activar opcflag ( {0} ) {1}.", lnOpcflag, Environment.NewLine + DB.Error_Message));
            }

            Functions._DisposeDatatable(ldtEmpresa);
            return lSucces;
        }


        /// <summary>
        /// Changes the collation of one column to Modern_Spanish_CS_AI while keeping its length and
        /// nullability. ldtColumns must hold column metadata rows (table_name, column_name,
        /// COLLATION_NAME, CHARACTER_MAXIMUM_LENGTH, IS_NULLABLE, COLUMN_DEFAULT), and
        /// ldtValoresDef must hold the default constraints from ObtenerValoresDefecto. Returns true
        /// without running any SQL when the column is not listed or already has that collation.
        /// </summary>
        protected internal bool ActualizarCollationColumn(DataTable ldtColumns, DataTable ldtValoresDef, string tcTabla, string tcColumn, string tcBd)
        {
            String lcSql = "";
            System.Data.DataRow ldrCol = ldtColumns.Select("table_name='" + tcTabla + "' and column_name='" + tcColumn + "'").FirstOrDefault();
            if (ldrCol == null)
            {
                return true;
            }

            // The name is trimmed and compared case-insensitively, so a stored name in any case
            // counts as already converted.
            if (Convert.ToString(ldrCol["COLLATION_NAME"]).Trim().ToLower() == "modern_spanish_cs_ai")
            {
                return true;
            }

            String lcCollation = "Modern_Spanish_CS_AI";

            // The default is re-created under this generated name, not under its old one; see
            // DefinicionConstraint.
            String lcConstraint = DefinicionConstraint(tcBd, tcTabla, tcColumn);

            String lcLongitud = Convert.ToString(ldrCol["CHARACTER_MAXIMUM_LENGTH"]);
            String lcNulo = Convert.ToString(ldrCol["IS_NULLABLE"]);
            lcNulo = lcNulo.ToLower() == "yes" ? " NULL " : " NOT NULL";
            String lcDefault = Convert.ToString(ldrCol["COLUMN_DEFAULT"]).Trim().ToLower();

            lcSql = "";

            // The existing default constraint is dropped first and re-added at the end of the same
            // batch, so no default is bound to the column while it is altered.
            String lcDefConstraintName = ObtenerConstraint(ldtValoresDef, tcTabla, tcColumn);
            if (!string.IsNullOrWhiteSpace(lcDefConstraintName))
            {
                lcSql = "ALTER TABLE [" + tcBd + "].[dbo].[" + tcTabla + "]  DROP CONSTRAINT [" + lcDefConstraintName + "];" + Environment.NewLine;
            }

            // The new type is always char of the listed length. Example: a nullable column of
            // length 10 becomes char(10) COLLATE Modern_Spanish_CS_AI NULL.
            lcSql += "ALTER TABLE [" + tcBd + "].[dbo].[" + tcTabla + "] ALTER COLUMN " +
                   tcColumn + " char(" + lcLongitud + ") COLLATE " + lcCollation + " " + lcNulo + ";" + Environment.NewLine;

            // The default, when there is one, is put back from COLUMN_DEFAULT. That text keeps its own parentheses and
            // is wrapped in one more pair.
            if (!string.IsNullOrWhiteSpace(lcDefault))
            {
                lcSql += "ALTER TABLE [" + tcBd + "].[dbo].[" + tcTabla + "]    ADD CONSTRAINT " + lcConstraint +
                        "  DEFAULT (" + lcDefault + ") FOR [" + tcColumn + "]";
            }

            // Drop, alter and re-add run in one SQLExec call; a failure is reported as progress
            // text, not through NotificarError.
            bool res = DB.SQLExec(lcSql);
            if (!res)
            {
                NotificarProgreso("(ERROR)    Se ha producido un error en el subproceso 'ActualizarCollation'." + Environment.NewLine + DB.Error_Message);
            }

            return res;
        }

        /// <summary>
        /// Returns the default constraint name for the table and column, or an empty string when
        /// ldtValoresDef has no matching row.
        /// </summary>
        protected internal string ObtenerConstraint(DataTable ldtValoresDef, string tcTabla, string tcColumn)
        {
            System.Data.DataRow ldrValorDef = ldtValoresDef.Select("tabla='" + tcTabla + "' and campo='" + tcColumn + "'").FirstOrDefault();
            if (ldrValorDef == null)
            {
                return "";
            }

            return Convert.ToString(ldrValorDef["constr_nombre"]);
        }
        /// <summary>
        /// Never returns null: when the DB call fails or gives no table, an empty DataTable is
        /// returned, so Select calls on it simply find nothing.
        /// </summary>
        protected internal DataTable ObtenerValoresDefecto(String tcBd, String tcBdOrigen = "")
        {
            DataTable ldtValoresDef = new DataTable();
            if (!DB._DbValoresDefectoCampos(tcBd, tcBdOrigen, ref ldtValoresDef) || ldtValoresDef == null)
            {
                return new DataTable();
            }

            return ldtValoresDef;
        }

        /// <summary>
        /// Builds the default constraint name from database, table and column, lower-casing only
        /// the column. Example: BD1, clientes and NOMBRE give [df__BD1__clientes__nombre].
        /// </summary>
        protected internal string DefinicionConstraint(string tcBd, string tcTabla, string tcCampo)
        {
            return "[df__" + tcBd + "__" + tcTabla + "__" + tcCampo.ToLower() + "]";
        }

        /// <summary>
        /// Adds one row to ACTUA with a free code, the given type, the current local time, the
        /// executed text and the comment.
        /// </summary>
        protected internal bool InsertarActua(string tcDataBaseComunes, string tcEjecutar, string tcComment, Int32 tnTipo)
        {
            string lcSql = "";

            // The code comes from ObtenerCodigoActua, which falls back to 000 when it finds no
            // free code or cannot read the table.
            string lcId = ObtenerCodigoActua(tcDataBaseComunes);

            lcSql += "INSERT INTO  " + DB.SQLDatabaseReal(tcDataBaseComunes, "ACTUA") + " (codigo, tipo, fecha, proced, comentario) " +
                     "VALUES (" + DB.SQLString(lcId) + " , " +
                     DB.SQLString(tnTipo) + " , " + DB.SQLString(DateTime.Now) + " , " + DB.SQLString(tcEjecutar) + " , " + DB.SQLString(tcComment) + " ); ";

            bool llExito = DB.SQLExec(lcSql);
            if (!llExito)
            {
                NotificarError("ERROR No se ha podido añadir registro en la tabla 'ACTUA'. " + Environment.NewLine + DB.Error_Message + ".");
            }

            return llExito;

        }

        /// <summary>
        /// Case-insensitive comparison with the main comunes database. If no group detail row is
        /// marked main, _ObtenerComunesPripal gives null and the result is false for any non-null
        /// tcComunes.
        /// </summary>
        protected internal bool _EsComunesPripal(string tcComunes)
        {
            return String.Compare(_ObtenerComunesPripal(), tcComunes, true) == 0;
        }

        /// <summary>
        /// Takes the comunes of the first group detail row whose _pripal is exactly "Si", or null
        /// when there is none.
        /// </summary>
        protected internal string _ObtenerComunesPripal()
        {
               return  Params._GruposDetalle.AsEnumerable().Where(row => row._pripal == "Si").Select(b => b._comunes).FirstOrDefault();
        }

        /// <summary>
        /// Returns true when the group's current exercise database is among the first tnPosicion
        /// entries of _dicEjer, in the dictionary's enumeration order.
        /// </summary>
        protected bool _EjercicioPosicion(InfoGrupo toInfoGrupo, int tnPosicion)
        {
            int lnNum = 0;
            string lcDBGestion = toInfoGrupo._EjercicioActual._bd;

            // lnNum ends as the 1-based position of the match; with no match the loop runs to the
            // end and lnNum equals the entry count. Example: entries A, B, C with B current give
            // 2, so tnPosicion 2 returns true and 1 returns false.
            foreach (KeyValuePair<string, InfoBd> kvEjer in toInfoGrupo._dicEjer)
            {
                lnNum += 1;
                if (String.Compare(kvEjer.Value._bd, lcDBGestion, true) == 0)
                {
                    break;
                }
            }

            // An empty dictionary leaves lnNum at 0, which always returns false.
            if (lnNum > 0 && lnNum <= tnPosicion)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs the SQL and, on failure, reports tcMsg plus the DB error with an (ERROR) prefix;
        /// the caller decides what to do with the returned flag.
        /// </summary>
        protected bool _EjecutarConsulta(String lcSql, String tcMsg)
        {
            Boolean res = DB.SQLExec(lcSql);
            if (!res)
            {
                NotificarProgreso("(ERROR)    " + tcMsg + " " + DB.Error_Message);
            }

            return res;
        }

        /// <summary>
        /// Same as _EjecutarConsulta, but the values travel as query parameters through
        /// DB.SQLExecParams.
        /// </summary>
        protected bool _EjecutarConsultaParams(String lcSql, String tcMsg, List<DB.QueryParams> parameters)
        {
            Boolean res = DB.SQLExecParams(lcSql, parameters);
            if (!res)
            {
                NotificarProgreso("(ERROR)    " + tcMsg + " " + DB.Error_Message);
            }

            return res;
        }

        /// <summary>
        /// Copies the listed tables from the source database to the destination, then registers the
        /// copied tables in the destination through VerificarTablas. Returns true on every path
        /// that completes.
        /// </summary>
        protected bool _CopiarTablaContenido(InfoBd loInfoBd, string tcBdOrigen, string tcBdDestino, List<String> lstTablas)
        {
            GestionCopiadoTablas leCopiaDatos = new GestionCopiadoTablas(loInfoBd);

            leCopiaDatos._CopiarContenidoTablas(tcBdOrigen, tcBdDestino, lstTablas, false);
            List<Tabla> lCopyTablas = leCopiaDatos._ListaTablas;
            // The list is passed by reference so RevisarListaTablasCopiadas can replace or trim it
            // before it is registered.
            this.RevisarListaTablasCopiadas(leCopiaDatos, ref lCopyTablas);

            VerificarTablas loVerificarTablas = new VerificarTablas();
            loVerificarTablas._UpdateSageSYSTabla(tcBdDestino, lCopyTablas);

            leCopiaDatos = null;

            return true;
        }

        /// <summary>
        /// Looks up the option code in OPCFLAG, by numeric code when tcVariable is blank and by
        /// variable name otherwise. Returns 0 when the query gives no row.
        /// </summary>
        private Int32 ObtenerOpcflag(string tcDataBaseComunes, int tnCodigo, string tcVariable)
        {
            int lnOpcflag = 0;

            // CONSULTAR OPCFLAG
            DataTable ldtOpcflag = new DataTable();
            string lcWhere = string.IsNullOrWhiteSpace(tcVariable) ? " codigo = " + tnCodigo.ToString() + " " :
                                                                 " variable = " + DB.SQLString(tcVariable);

            DB.SQLExec("SELECT codigo FROM " + DB.SQLDatabaseReal(tcDataBaseComunes, "OPCFLAG") +
                       " where " + lcWhere + " ",
                       ref ldtOpcflag);

            if (ldtOpcflag != null && ldtOpcflag.Rows.Count > 0)
            {
                // Only the first row is used when several match.
                lnOpcflag = System.Convert.ToInt16(ldtOpcflag.Rows[0]["codigo"]);
            }

            Functions._DisposeDatatable(ldtOpcflag);
            return lnOpcflag;
        }

        /// <summary>
        /// Este método determinará el código identificativo de un registro de la tabla de ACTUA.
        /// </summary>
        private string ObtenerCodigoActua(string tcDataBaseComunes)
        {
            DataTable ldtActua = new DataTable();
            string lcCopde = "000";
            string lcCopde2 = string.Empty;

            if (DB.SQLExec("SELECT distinct codigo from " + DB.SQLDatabaseReal(tcDataBaseComunes, "ACTUA") +
                    " where ISNUMERIC(codigo) = 1 ",
                    ref ldtActua))
            {
                if (ldtActua != null && ldtActua.Rows.Count > 0)
                {
                    // Tries codes 001 to 999 in order and keeps the first one with no matching row
                    // in ACTUA. If the query fails, finds no numeric codes, or all 999 are taken,
                    // the code stays 000. Example: existing 001 and 002 give 003.
                    for (int i = 1; i < 1000; i++)
                    {
                        // Pads i to three digits, so 7 becomes 007 and 42 becomes 042.
                        lcCopde2 = new String('0', 3 - i.ToString().Trim().Length) + i.ToString();
                        if (ldtActua.Select("codigo = " + lcCopde2).Count() == 0)
                        {
                            lcCopde = lcCopde2;
                            break;
                        }
                    }
                }
            }

            return lcCopde;
        }

        

        /// <summary>
        /// Decides whether a named method of a process should run. A missing process or method name
        /// returns true, and so does any process and method pair other than the single one checked
        /// here.
        /// </summary>
        protected internal bool _EjecutarMetodo(ProcesoAdicionalBase toProceso, string tcNombreMetodo, int tnVersion, InfoGrupo toInfoGrupo)
        {
            if (toProceso == null || String.IsNullOrWhiteSpace(tcNombreMetodo))
            {
                return true;
            }

            // For this pair the method runs when the first Functions check is true, or when
            // tnVersion is positive and Functions._IsVersionLower accepts it; otherwise it is
            // skipped.
            if (toProceso._Nombre == "Version7690" && tcNombreMetodo == "ActualizarTipoTiposIGIC")
            {

                if(Functions._IsDTSZallavia())
                {
                    return true;
                }

                if (tnVersion > 0 && Functions._IsVersionLower( tnVersion))
                {
                    return true;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Same decision, with its inputs taken from a ProcesoParams. A null object, a null process
        /// or a blank method name returns true, and only the Version7840 process is checked
        /// further.
        /// </summary>
        protected internal bool _EjecutarMetodo(ProcesoParams toProcesoParams)
        {
            if (toProcesoParams == null || toProcesoParams.Proceso == null || String.IsNullOrWhiteSpace(toProcesoParams.NombreMetodo))
            {
                return true;
            }

            bool llResult = true;

            if (toProcesoParams.Proceso._Nombre == "Version7840")
            {
                llResult = EjecutarMetodoVers7840(toProcesoParams);
            }

            return llResult;
        }

        /// <summary>
        /// Only one method name is gated here. It runs when the first Functions check is true, or
        /// when NumVersion is positive and Functions._IsVersionCDUpper accepts it; any other method
        /// name returns true.
        /// </summary>
        private bool EjecutarMetodoVers7840(ProcesoParams toProcesoParams)
        {
            if (toProcesoParams.NombreMetodo == "DiscontinuarComunidadSage")
            {
                if (Functions._IsDTSZallavia())
                {
                    return true;
                }

                if (toProcesoParams.NumVersion > 0 && Functions._IsVersionCDUpper(toProcesoParams.NumVersion))
                {
                    return true;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the list of columns to copy from tcTabla: each source column that is not in
        /// tlsFieldsInternos and, when a destination is given, also exists there. The names are
        /// appended to tcColumnas in brackets, comma-separated, after any text it already holds.
        /// Returns false when a schema query fails or no column qualifies.
        /// </summary>
        protected internal bool _GetFielsTable(string tcBdOrigen, string tcBdDestino, string tcTabla, List<string> tlsFieldsInternos, ref List<Columna> tlsColumnas, ref string tcColumnas)
        {
            bool llok = false;
            List<String> lsColumnasIntercambio = new List<String>();
            tlsColumnas = new List<Columna>();      //Creamos objetos de tipo Columna para saber si es un campo virtula.
            DataTable ldtColumnas = new DataTable();
            DataTable ldtColumnasEw07 = new DataTable();

            // The filter 1 = 0 returns no rows, only the column schema.
            if (!DB.SQLExec("select * from " + DB.SQLDatabaseReal(tcBdOrigen, tcTabla) + " where 1 = 0 ", ref ldtColumnas, 0, false))
            {
                return llok;
            }

            if (!string.IsNullOrWhiteSpace(tcBdDestino) && !DB.SQLExec("select * from " + DB.SQLDatabaseReal(tcBdDestino, tcTabla) + " where 1 = 0 ", ref ldtColumnasEw07, 0, false))
            {
                return llok;
            }

            foreach (DataColumn ldcColumnasTable in ldtColumnas.Columns)
            {
                if (tlsFieldsInternos.Contains(ldcColumnasTable.ColumnName))
                {
                    continue;
                }

                // Without a destination this table has no columns, so the destination filter is
                // skipped. Example: source A, B, C with B internal and a destination holding A and
                // C gives [A], [C].
                if (ldtColumnasEw07.Columns.Count > 0 && !ldtColumnasEw07.Columns.Contains(ldcColumnasTable.ColumnName))
                {
                    continue;
                }

                lsColumnasIntercambio.Add(ldcColumnasTable.ColumnName);
                tlsColumnas.Add(new Columna(ldcColumnasTable.ColumnName, false));

                tcColumnas = String.IsNullOrWhiteSpace(tcColumnas) ? "[" + ldcColumnasTable.ColumnName + "]" : tcColumnas + ", [" + ldcColumnasTable.ColumnName + "]";
            }

            Functions._DisposeDatatable(ldtColumnas);
            Functions._DisposeDatatable(ldtColumnasEw07);
            return lsColumnasIntercambio.Count > 0;
        }

        /// <summary>
        /// Same position test as _EjercicioPosicion, but for any management database given by name;
        /// a blank name, a null group or a missing exercise dictionary returns false.
        /// </summary>
        protected bool _NumeroEjercicio(InfoGrupo toInfoGrupo, String tcDBGestion, int tnPosicion)
        {
            int lnNum = 0;
            if (string.IsNullOrWhiteSpace(tcDBGestion) || toInfoGrupo == null || toInfoGrupo._dicEjer == null)
            {
                return false;
            }

            foreach (KeyValuePair<string, InfoBd> kvEjer in toInfoGrupo._dicEjer)
            {
                lnNum += 1;
                if (String.Compare(kvEjer.Value._bd, tcDBGestion, true) == 0)
                {
                    break;
                }
            }

            if (lnNum > 0 && lnNum <= tnPosicion)
            {
                return true;
            }

            return false;
        }

    }
}
