/*
 * Works out which company groups can be updated together. It first takes the list of shared
 * databases, either from the GRUPOSEMP table or from Params._GruposDetalle depending on the
 * application type, and keeps only databases that exist. It then fills each group's field widths
 * from its config table and from the INFORMATION_SCHEMA columns of its databases. Groups whose
 * width lists hash the same, and whose tables do not differ, are merged into one. Problems are
 * collected in _Incidencias instead of being thrown, so callers read that list after _Grupos.
 * _VerificarGruposBaseDatos is a separate check that warns about databases with an unexpected
 * owner.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Instalador.ClasesInstalar;
using System.Web.Script.Serialization;

namespace Instalador.Clases
{
    public class VerificarGrupos
    {
        private List<CampoLongitud> _lstLongitudes;
        /// <summary>
        /// Loaded lazily through ClassLongitud. Because an empty list counts as not loaded, a
        /// source that yields no entries is reloaded on every access.
        /// </summary>
        private List<CampoLongitud> _Longitudes
        {
            get
            {
                if (_lstLongitudes == null || _lstLongitudes.Count == 0)
                {
                    ClassLongitud loLong = new ClassLongitud(); loLong._CargarLongitudes();
                    _lstLongitudes = loLong._Longitudes;
                }

                return _lstLongitudes;
            }
        }

        /// <summary>
        /// Must be set before _Grupos runs and must be exactly 8 characters. Characters 4 to 7 are
        /// the principal code, so "COMU0001" gives "0001", which matches the "COMU" + code names
        /// built by ConexionComunes.
        /// </summary>
        public string _ComunesPripal      = "";
		public List<Incidencia> _Incidencias = new List<Incidencia>();

        public VerificarGrupos()
        {
        }

        ~VerificarGrupos()
        {
            _Incidencias?.Clear();
        }

		#region Clase Campo
		/// <summary>
		/// One row of field-width data. Negative _Longitud values are sentinels that
		/// ExisteErroresAnchos reports: -1 means the length was not an integer, and -2 means the
		/// principal flag could not be parsed.
		/// </summary>
		public class Campo
		{
			public int _Longitud;
			public bool _Principal;
			public string _DBAlias = "";
			public string _Tabla = "";
			public string _NombreCampo = "";
			public string _KeyLen = "";

			public Campo()
			{
			}

			/// <summary>
			/// Builds the synthetic entry that RevisarLongitudes adds for a length key. It is
			/// always principal and has no alias, table or column.
			/// </summary>
			public Campo(string tcKey, int tnLong)
			{
				_DBAlias = "";
				_Tabla = "";
				_NombreCampo = "";
				_Longitud = tnLong;
				_KeyLen = tcKey;
				_Principal = true;
			}

			public Campo(DataRow tdrCampo)
			{
                var loLongitud = 0;
                bool lbPrincipal;

                _DBAlias = Convert.ToString(tdrCampo["dbalias"]).TrimEnd();
                _Tabla = Convert.ToString(tdrCampo["tabla"]).TrimEnd();
                _NombreCampo = Convert.ToString(tdrCampo["nombrecampo"]).TrimEnd();
                // A null CHARACTER_MAXIMUM_LENGTH (non-character columns) turns into an empty
                // string, fails TryParse and becomes -1. SQL Server's own -1 for max-size types
                // also comes through as -1.
                if (Int32.TryParse(tdrCampo["longitud"].ToString(), out loLongitud))
                {
                    _Longitud = Convert.ToInt16(tdrCampo["longitud"]);
                }
                else
                {
                    _Longitud = -1;
                }
                // The "LEN_" prefix makes these keys comparable with the keys RevisarLongitudes
                // builds from CampoLongitud.Clave.
                _KeyLen = "LEN_" + Convert.ToString(tdrCampo["clave"]).TrimEnd();
                if (Boolean.TryParse(tdrCampo["principal"].ToString(), out lbPrincipal))
                {
                    _Principal = Convert.ToBoolean(tdrCampo["principal"]);
                }
                else
                {
                    // This overwrites a length that was read successfully, and _Principal is left
                    // false.
                    _Longitud = -2;
                }
			}
		}
		#endregion
		#region Clase Grupo
		/// <summary>
		/// A set of shared databases treated as one unit. _Comunes[0] is the database whose widths
		/// fill _Campos, and later members are appended by AgruparGruposMismosAnchos.
		/// </summary>
		public class Grupo
		{
            /// <summary>
            /// SHA1 of the JSON-serialized _Campos, computed on first read and then cached. Changes
            /// to _Campos after that first read are not reflected, and the same fields in a
            /// different order give a different key.
            /// </summary>
            public string _ClaveAgrupacion
            {
                get
                {
                    if (string.IsNullOrEmpty(_cClaveAgrupacion))
                        ClaveAgrupacion();

                    return _cClaveAgrupacion;
                }
            }
            string _cClaveAgrupacion = string.Empty;

			public List<string> _Comunes = new List<string>();
			public List<Campo> _Campos = new List<Campo>();
			public Dictionary<string, string> _Bds = new Dictionary<string, string>();
			public List<GrupoTabla> _BdsTablas = new List<GrupoTabla>();

			public Grupo()
			{
			}

			public Grupo(string tcCodigoComunes)
			{
				_Comunes.Add(tcCodigoComunes);
			}

            private void ClaveAgrupacion()
            {
                if (string.IsNullOrWhiteSpace(_cClaveAgrupacion))
                {
                    JavaScriptSerializer loSerializer = new JavaScriptSerializer();
                    var lcDatos = loSerializer.Serialize(this._Campos);
                    _cClaveAgrupacion = Functions._SHA1(lcDatos);
                }
            }
		}

		/// <summary>
		/// Pairs a database name with a list of its tables.
		/// </summary>
		public class GrupoTabla
		{
			public string _bd = string.Empty;
			public List<Tabla> _lstTablas = new List<Tabla>();

			public GrupoTabla()
			{
			}

			public GrupoTabla(string tcBd, List<Tabla> lstTablas)
			{
				_bd = tcBd;
				_lstTablas = lstTablas;
			}
		}
		#endregion

		/// <summary>
		/// Clears incidents from any earlier run. It returns null when _ComunesPripal is invalid or
		/// when the GRUPOSEMP query returns no rows, and an empty list when no database in the
		/// other source exists. Widths must be filled before grouping, because the grouping key is
		/// hashed from them.
		/// </summary>
		public List<Grupo> _Grupos()
		{
			_Incidencias.Clear();

            if (!ValidarComunesPrincipal())
            {
                return null;
            }

            List<Grupo> lstGrupos = ConsultarGruposGeneral();
            if (lstGrupos != null && lstGrupos.Count > 0)
            {
                // Buscar anchos de cada grupo
                BuscarAnchosGrupo(lstGrupos);

                // Agrupar grupos (mismos anchos)
                lstGrupos = AgruparGruposMismosAnchos(lstGrupos);
            }

            return lstGrupos;
        }

        #region VerificarGruposBaseDatos
        /// <summary>
        /// Runs only for one application type and does nothing when every listed database has the
        /// expected owner. For ["a","b","c"] the message lists "A, B y c": the names before the
        /// last are uppercased and joined with commas, and the last is appended as-is.
        /// </summary>
        public void _VerificarGruposBaseDatos()
        {
            if (Params._TipoAplicacionActualizacion != TipoAplicacionActualizacion.Privolia)
                return;

            List<string> loLstBds = ObtenerBdOwner();
            if (loLstBds == null || loLstBds.Count == 0)
                return;

            string lcAviso = string.Empty;
            if (loLstBds.Count == 1)
            {
                lcAviso = "El owner de la base de datos " + loLstBds.First().ToUpper();
            }
            else
            {
                var lcLastBdName = loLstBds.Last();
                foreach (var loBd in loLstBds)
                {
                    if (loBd == lcLastBdName)
                        break;

                    lcAviso += (!string.IsNullOrWhiteSpace(lcAviso) ? ", " : "") + loBd.ToUpper();
                }
                lcAviso = "El owner de las bases de datos " + lcAviso + " y " + lcLastBdName;
            }

            lcAviso += " no es correcto. " + Environment.NewLine + Environment.NewLine + "Revíselo para el correcto funcionamiento de la aplicación.";

            // The dialog appears only in interactive runs, but the warning is logged in both
            // modes.
            if (!Params._Automatic)
            {
                Functions._MessageBox(lcAviso, "Comprobación bases de datos", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            Functions._SaveLog(Params._LogFile, lcAviso, false, true, eTiposAviso.Aviso);
        }

        /// <summary>
        /// Builds a SQL IN list from the conexion column of the first exercise row of each group,
        /// so every group needs at least one row there. The values are lowercased, trimmed and have
        /// quotes doubled, so "Emp1" and "O'X" give "( 'emp1', 'o''x')". It returns the matching
        /// databases whose owner login differs from the one in the query, ordered by name.
        /// </summary>
        private List<string> ObtenerBdOwner()
        {
            List<string> loLstBdOwner = new List<string>();
            var lcBds = string.Empty;
            foreach (var loGrupo in Params._GruposDetalle)
            {
                lcBds += string.IsNullOrWhiteSpace(lcBds) ? " " : ", ";
                lcBds += "'" + Convert.ToString(loGrupo._ejercicios.Rows[0]["conexion"]).ToLower().Trim().Replace("'", "''") + "'";
            }

            if (string.IsNullOrWhiteSpace(lcBds))
                return loLstBdOwner;

            lcBds = "(" + lcBds + ")";

            var ldtDatosBd = new DataTable();
            DB.SQLExec(@"
                             SELECT name FROM sys.databases 
                             WHERE LOWER(NAME) in " + lcBds + @" and LOWER(suser_sname( owner_sid ))!='privolia' order by name ", ref ldtDatosBd);
            if (ldtDatosBd != null && ldtDatosBd.Rows.Count > 0)
            {
                loLstBdOwner = ldtDatosBd.AsEnumerable().Select(x => x.Field<string>("name")).ToList();
            }

            Functions._DisposeDatatable(ldtDatosBd);

            return loLstBdOwner;
        }

        #endregion


        /// <summary>
        /// Picks the group source by application type. Only ConsultarGrupos can return null.
        /// </summary>
        List<Grupo> ConsultarGruposGeneral()
        {
            if (Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Privolia)
            {
                return ConsultarGrupos();
            }
            else
            {
                return ConsultarGruposEW();
            }
        }


        /// <summary>
        /// Reads the GRUPOSEMP rows whose codpripal equals characters 4 to 7 of _ComunesPripal,
        /// ordered by code. With no rows it records an incident and returns null.
        /// </summary>
        List<Grupo> ConsultarGrupos()
        {
            DataTable ldtEmpresas = new DataTable();
            List<Grupo> lstGrupos = null;
            string lcCodPripal = _ComunesPripal.Substring(4, 4);

            DB.SQLExec(@"SELECT codigo, nombre, pripal, codpripal " + Environment.NewLine +
                       @" FROM " + DB.SQLDatabase("ZALLAVIASYS", "GRUPOSEMP") + Environment.NewLine +
                       @" WHERE codpripal = " + DB.SQLString(lcCodPripal) + Environment.NewLine +
                       @" ORDER BY codigo", ref ldtEmpresas);
            if (ldtEmpresas != null && ldtEmpresas.Rows.Count > 0)
            {
                lstGrupos = GruposExistentes(ldtEmpresas);
            }
            else
            {
                _Incidencias.Add(new Incidencia("No se ha podido consultar los grupos de empresa." + Environment.NewLine + DB.Error_Message));
            }
            Functions._DisposeDatatable(ldtEmpresas);

            return lstGrupos;
        }

        /// <summary>
        /// Seeds each group with the _comunes value of its detail entry, but only when the database
        /// "COMU" + _codigo exists. The incident also records the case where none of them exist.
        /// </summary>
        List<Grupo> ConsultarGruposEW()
        {
            List<Grupo> lstGrupos = new List<Grupo>();

            if (Params._GruposDetalle == null)
            {
                _Incidencias.Add(new Incidencia("No se ha podido consultar los grupos de empresa." + Environment.NewLine + DB.Error_Message));
                return lstGrupos;
            }

            foreach (var loGrupoDetalle in Params._GruposDetalle)
            {
                if (ExisteDatabase(loGrupoDetalle._codigo))
                {
                    lstGrupos.Add(new Grupo(loGrupoDetalle._comunes));
                }
            }

            if (lstGrupos.Count == 0)
            {
                _Incidencias.Add(new Incidencia("No se ha podido consultar los grupos de empresa." + Environment.NewLine + DB.Error_Message));
            }

            return lstGrupos;
        }

        /// <summary>
        /// Keeps only rows whose "COMU" + codigo database exists, and seeds each group with that
        /// database name.
        /// </summary>
        List<Grupo> GruposExistentes(DataTable tdtGruposEmp)
        {
            List<Grupo> lstGrupos = new List<Grupo>();

            tdtGruposEmp.AsEnumerable()
                            .Where(row => ExisteDatabase(Convert.ToString(row["codigo"])))
                            .ToList()
                            .ForEach(row =>
                            {
                                lstGrupos.Add(new Grupo(ConexionComunes(Convert.ToString(row["codigo"]))));
                            });

            return lstGrupos;
        }

        /// <summary>
        /// Fills _Campos for every group. A group whose query fails keeps an empty list and gets an
        /// incident, but it is not removed.
        /// </summary>
        private void BuscarAnchosGrupo(List<Grupo> tlstGrupos)
        {
            tlstGrupos.AsEnumerable().ToList()
                      .ForEach(gru =>
                      {
                          ConsultarAnchosGrupo(gru);
                      });
        }

        /// <summary>
        /// First-fit merge. Each group is compared only with the first kept group that has the same
        /// key. If their tables differ it becomes a new kept group, even if a later kept group with
        /// the same key would have matched. For example, with A, B and C sharing a key and B
        /// differing from A, C is still compared only against A. Groups with empty _Campos all
        /// serialize to the same key.
        /// </summary>
        List<Grupo> AgruparGruposMismosAnchos(List<Grupo> tlstGrupos)
        {
            List<Grupo> lstGruposSinRepetidos = new List<Grupo>();
            foreach (Grupo loGrupo in tlstGrupos)
            {
                string lcBdComunes = loGrupo._Comunes[0];
                List<Grupo> loBuscarAnchoIgual = lstGruposSinRepetidos.AsEnumerable().Where(g => g._ClaveAgrupacion == loGrupo._ClaveAgrupacion).ToList();
                if (loBuscarAnchoIgual != null && loBuscarAnchoIgual.Count > 0 && !ExisteDiferenciasTablas(loBuscarAnchoIgual[0], loGrupo))
                {
                    loBuscarAnchoIgual[0]._Comunes.Add(lcBdComunes);
                }
                else
                {
                    lstGruposSinRepetidos.Add(loGrupo);
                }
            }
            return lstGruposSinRepetidos;
        }

        /// <summary>
        /// Under a total update, table differences are ignored, so the hash alone decides the
        /// merge. Otherwise it compares the shared databases first, then the default-exercise
        /// connections taken from the first exercise row of each group, matched case-insensitively
        /// by _comunes.
        /// </summary>
        bool ExisteDiferenciasTablas(Grupo toGrupoOrigen, Grupo toGrupoDestino)
        {
            if(Params._TipoActualizacion == TipoActualizacion.Total)
            {
                return false;
            }

            string lcComunesOrigen = toGrupoOrigen._Comunes[0].ToUpper();
            string lcComunesDestino = toGrupoDestino._Comunes[0].ToUpper();

            if (ExisteDiferenciasTablasSql(lcComunesOrigen, lcComunesDestino))
            {
                return true;
            }

            var loConexionOrigen = Params._GruposDetalle.AsEnumerable().Where(x => x._comunes.ToUpper() == lcComunesOrigen).Select(y => y._ejercicios.Rows[0]["conexion"].ToString()).FirstOrDefault();
            var loConexionDestini = Params._GruposDetalle.AsEnumerable().Where(x => x._comunes.ToUpper() == lcComunesDestino).Select(y => y._ejercicios.Rows[0]["conexion"].ToString()).FirstOrDefault();
            if (!string.IsNullOrWhiteSpace(loConexionOrigen) && !string.IsNullOrWhiteSpace(loConexionDestini) && ExisteDiferenciasTablasSql(loConexionOrigen.Trim(), loConexionDestini.Trim()))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when some table of the origin database is missing from the destination in
        /// acttables, or differs in ESTRUCTURA, INDICES or CONTENIDO. Only one direction is
        /// checked: tables that exist only in the destination are not detected. The ToUpper call
        /// uppercases the quoted literal so it matches upper(dbreal).
        /// </summary>
        bool ExisteDiferenciasTablasSql(string tcBdOrigen, string tcBdDestino)
        {
            var lcSql = @"select a.tabla from " + DB.SQLDatabase("ZALLAVIASYS", "acttables") + @" a
                              left join " + DB.SQLDatabase("ZALLAVIASYS", "acttables") + @" b on a.tabla = b.tabla and upper(b.dbreal) = " + DB.SQLString(tcBdDestino).ToUpper() + @"
                              WHERE upper(a.dbreal) = " + DB.SQLString(tcBdOrigen).ToUpper() + @" and 
                                    (b.tabla is null or a.ESTRUCTURA != b.ESTRUCTURA or a.INDICES != b.INDICES or a.CONTENIDO != b.CONTENIDO)";

            DataTable dt = new DataTable();
            DB.SQLExec(lcSql, ref dt);
            bool lbResultado = dt != null && dt.Rows.Count > 0;
            Functions._DisposeDatatable(dt);

            return lbResultado;
        }

        /// <summary>
        /// Writes to the database as a side effect. If no exercise is marked default, it marks the
        /// ones covering today; if there are still none, it marks those with the highest [any].
        /// Both updates can mark several rows, and the first connection found is returned.
        /// </summary>
        string ObtenerEjercicioPredeterminado(string tcComunes)
        {
            if (string.IsNullOrWhiteSpace(ConexionEjercicioPredeterminado(tcComunes)))
            {
                ActivarEjercicioPredeterminado(tcComunes);
                if (string.IsNullOrWhiteSpace(ConexionEjercicioPredeterminado(tcComunes)))
                {
                    ActivarEjercicioPredeterminadoUltimo(tcComunes);
                }
            }

            return ConexionEjercicioPredeterminado(tcComunes);
        }

        /// <summary>
        /// Returns the trailing-trimmed conexion of the first default exercise, or an empty string
        /// when there is none.
        /// </summary>
        string ConexionEjercicioPredeterminado(string tcComunes)
        {
            string lcConexion = string.Empty;
            DataTable ldtDatosEjercProd = new DataTable();
            DB.SQLExec(@"SELECT conexion " + Environment.NewLine +
                       @" FROM " + DB.SQLDatabaseReal(tcComunes, "ejercici") + Environment.NewLine +
                       @" WHERE predet = " + DB.SQLTrue(), ref ldtDatosEjercProd);

            if (ldtDatosEjercProd != null && ldtDatosEjercProd.Rows.Count > 0)
            {
                lcConexion = Convert.ToString(ldtDatosEjercProd.Rows[0]["conexion"]).TrimEnd();
            }
            Functions._DisposeDatatable(ldtDatosEjercProd);

            return lcConexion;
        }

        void ActivarEjercicioPredeterminado(string tcComunes)
        {
            var params_q = new List<DB.QueryParams>();
            // Today's server date is reduced to its short date string, so the range test compares
            // against the date without a time of day.
            params_q.Add(new DB.QueryParams("@fecha", DB.SQLGetDateTime().ToShortDateString(), SqlDbType.DateTime));

            DB.SQLExecParams(@"update " + DB.SQLDatabaseReal(tcComunes, "ejercici") + " set predet = " + DB.SQLTrue() + @"
                              WHERE periodoini <= @fecha and periodofin >= @fecha", params_q);
        }

        void ActivarEjercicioPredeterminadoUltimo(string tcComunes)
        {
            var params_q = new List<DB.QueryParams>();
            DB.SQLExecParams(@"update " + DB.SQLDatabaseReal(tcComunes, "ejercici") + " set predet = " + DB.SQLTrue() + @"
                                WHERE [any] = 
                                    (SELECT TOP 1 [any]
                                    FROM " + DB.SQLDatabaseReal(tcComunes, "ejercici") + @"
                                    order by [any] desc)", params_q);
        }

        /// <summary>
        /// Without a default exercise connection the group is left with no fields. The query takes
        /// COMUNES-alias fields from the shared database's columns and GESTION-alias fields from
        /// the default exercise database's columns. Names are matched case- and
        /// accent-insensitively, and a ']' is doubled inside the brackets.
        /// </summary>
        void ConsultarAnchosGrupo(Grupo toGrupo)
        {
            string lcBdComunes = toGrupo._Comunes[0].ToLower();
            DataTable ldtAncho = new DataTable();

            string lcConexionEjercPred = ObtenerEjercicioPredeterminado(lcBdComunes);
            if (string.IsNullOrWhiteSpace(lcConexionEjercPred))
            {
                _Incidencias.Add(new Incidencia("No existe un ejercicio predeterminado para el COMUNES: " + lcBdComunes + "."));
                return;
            }

            DB.SQLExec(@"SELECT c.clave, c.db AS dbalias, LOWER(c.fichero) AS tabla, c.nombre AS nombrecampo, c.principal AS principal, a.CHARACTER_MAXIMUM_LENGTH AS longitud " + Environment.NewLine +
                       @" FROM " + DB.SQLDatabaseReal(lcBdComunes, "config") + " c " + Environment.NewLine +
                       @" INNER JOIN [" + lcBdComunes.Replace("]", "]]") + @"].INFORMATION_SCHEMA.COLUMNS a on a.TABLE_NAME collate Modern_Spanish_CI_AI = c.fichero and a.COLUMN_NAME collate Modern_Spanish_CI_AI = c.nombre " + Environment.NewLine +
                       @" WHERE c.db = " + DB.SQLString("COMUNES") + Environment.NewLine +
                       @" UNION ALL SELECT c.clave, c.db AS dbalias, LOWER(c.fichero) AS tabla, c.nombre AS nombrecampo, c.principal AS principal, a.CHARACTER_MAXIMUM_LENGTH AS longitud " + Environment.NewLine +
                       @" FROM " + DB.SQLDatabaseReal(lcBdComunes, "config") + " c " + Environment.NewLine +
                       @" INNER JOIN [" + lcConexionEjercPred.Replace("]", "]]") + @"].INFORMATION_SCHEMA.COLUMNS a on a.TABLE_NAME collate Modern_Spanish_CI_AI = c.fichero and a.COLUMN_NAME collate Modern_Spanish_CI_AI = c.nombre " + Environment.NewLine +
                       @" WHERE c.db = " + DB.SQLString("GESTION"), ref ldtAncho);

            if (ldtAncho != null && ldtAncho.Rows.Count > 0)
            {
                ldtAncho.AsEnumerable().ToList()
                            .ForEach(row =>
                            {
                                toGrupo._Campos.Add(new Campo(row));
                            });

                // Synthetic minimum-width entries are added only when every field read correctly.
                // A group with bad widths keeps only its raw rows.
                if (!ExisteErroresAnchos(toGrupo, lcBdComunes))
                {
                    RevisarLongitudes(toGrupo);
                }
            }
            else
            {
                _Incidencias.Add(new Incidencia("No se ha podido consultar el ancho de los campos del COMUNES: " + lcBdComunes + "."));
            }
            Functions._DisposeDatatable(ldtAncho);
        }

        /// <summary>
        /// Records one incident per field with a negative width, choosing the wording from the
        /// sentinel value. It returns true if any such field exists.
        /// </summary>
        bool ExisteErroresAnchos(Grupo toGrupo, string tcComunes)
        {
            string lcAviso = string.Empty;
            bool lbExisteErroresAnchos = false;

            List<Campo> loListCampos = toGrupo._Campos.Where(x => x._Longitud < 0).Select(y => y).ToList();
            if (loListCampos != null && loListCampos.Any())
            {
                foreach (Campo loCampo in loListCampos)
                {
                    lcAviso = "En la base de datos " + tcComunes + ", el campo " + loCampo._NombreCampo.ToUpper() + " de la tabla " + loCampo._Tabla.ToUpper();
                    if (loCampo._Longitud == -1)
                    {
                        lcAviso += " tiene una longitud incorrecta o el tipo de campo es incorrecto.";
                    }
                    else
                    {
                        lcAviso += " tiene un valor incorrecto en el campo PRINCIPAL de la tabla CONFIG de la base de datos COMUNES.";
                    }
                    _Incidencias.Add(new Incidencia(lcAviso));
                    lbExisteErroresAnchos = true;
                }
            }

            return lbExisteErroresAnchos;
        }

        /// <summary>
        /// Variant for an add-on database: it reads only principal fields, from that database's own
        /// columns, and does not check the sentinel widths before RevisarLongitudes.
        /// </summary>
        public void ConsultarAnchosAddon(Grupo toGrupo, string tcBdAddon)
        {
            DataTable ldtAncho = new DataTable();

            DB.SQLExec(@"SELECT c.clave, c.db AS dbalias, LOWER(c.fichero) AS tabla, c.nombre AS nombrecampo, c.principal AS principal, a.CHARACTER_MAXIMUM_LENGTH AS longitud " + Environment.NewLine +
                       @"FROM " + DB.SQLDatabaseReal(tcBdAddon, "config") + " c " + Environment.NewLine +
                       @"INNER JOIN [" + (tcBdAddon ?? string.Empty).Replace("]", "]]") + @"].INFORMATION_SCHEMA.COLUMNS a on a.TABLE_NAME collate Modern_Spanish_CI_AI = c.fichero and a.COLUMN_NAME collate Modern_Spanish_CI_AI = c.nombre " + Environment.NewLine +
                       @"WHERE c.principal = " + DB.SQLTrue(), ref ldtAncho);

            if (ldtAncho != null && ldtAncho.Rows.Count > 0)
            {
                ldtAncho.AsEnumerable().ToList()
                            .ForEach(row =>
                            {
                                toGrupo._Campos.Add(new Campo(row));
                            });

                RevisarLongitudes(toGrupo);
            }
            else
            {
                _Incidencias.Add(new Incidencia("No se ha podido consultar el ancho de los campos del ADD-ON: " + tcBdAddon + "."));
            }
            Functions._DisposeDatatable(ldtAncho);
        }

        /// <summary>
        /// For each configured length key with no principal field in the group, it adds a principal
        /// entry using the smallest width found for that key, or the configured Len when none is
        /// found. For example, non-principal LEN_X fields of 10 and 8 add ("LEN_X", 8). Keys are
        /// compared case-insensitively, and a real minimum of 0 also falls back to Len, because
        /// FirstOrDefault yields 0 on an empty list.
        /// </summary>
        public void RevisarLongitudes(Grupo toGrupo)
        {
            if (_Longitudes is null)
                return;

            foreach (CampoLongitud loLongitud in _Longitudes)
            {
                string lcClave = "LEN_" + loLongitud.Clave;
                if (toGrupo._Campos.Where(x => string.Compare(x._KeyLen, lcClave, true) == 0 && x._Principal).AsEnumerable().Count() == 0)
                {
                    int lnLongMin = toGrupo._Campos.Where(x => string.Compare(x._KeyLen, lcClave, true) == 0)
                                          .AsEnumerable()
                                          .OrderBy(y => y._Longitud)
                                          .Select(z => z._Longitud)
                                          .FirstOrDefault();
                    lnLongMin = lnLongMin == 0 ? loLongitud.Len : lnLongMin;

                    toGrupo._Campos.Add(new Campo(lcClave, lnLongMin));
                }
            }
        }

        /// <summary>
        /// Checks for the database named "COMU" + code.
        /// </summary>
        bool ExisteDatabase(string tcCodigoComunes)
        {
            return DB._SQLDatabaseExist(ConexionComunes(tcCodigoComunes));
        }

        string ConexionComunes(string tcCodigoComunes)
        {
            return "COMU" + tcCodigoComunes;
        }

        /// <summary>
        /// Valida que esté cargada la conexión del comunes principal
        /// </summary>
        bool ValidarComunesPrincipal()
        {
            // A blank value is rejected here, before ConsultarGrupos would read characters 4 to 7.
            if (string.IsNullOrWhiteSpace(_ComunesPripal))
            {
                _Incidencias.Add(new Incidencia("Es necesario indicar la conexión del comunes principal." + Environment.NewLine + DB.Error_Message));
                return false;
            }

            // Exactly 8 characters is required, so Substring(4, 4) in ConsultarGrupos always has
            // four characters to take.
            if (_ComunesPripal.Length != 8)
            {
                _Incidencias.Add(new Incidencia("Ancho no válido para la conexión del comunes principal." + Environment.NewLine + DB.Error_Message));
                return false;
            }

            return true;
        }
    }
}
