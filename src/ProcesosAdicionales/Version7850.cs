/*
 * Runs the post-installation updates for version 7850. _Execute chooses one of three lists of
 * subprocesses by the action it receives: common database, management database or add-on. Each
 * list maps a progress label to the name of a private method. Execute finds that method by
 * reflection, asks _EjecutarMetodo whether it should run, invokes it and reports progress through
 * NotificarProgreso. The subprocesses send SQL through DB to databases resolved from the InfoGrupo
 * that _Execute stores, so each of them depends on _Execute having set it first. Whether the
 * services module is installed is looked up once and cached in two fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Text;
using Instalador.Clases;

namespace Instalador.ProcesosAdicionales
{
    public class Version7850 : ProcesoAdicionalBase
    {
        /// <summary>
        /// Set by _Execute on each call. The two destination database properties below read through
        /// it, so they cannot be used before _Execute has run.
        /// </summary>
        InfoGrupo _oInfoGrupo;
        string _cDataBaseGestionDestino { get { return _oInfoGrupo._EjercicioActual._bd; } }
        string _cDataBaseComunesDestino { get { return _oInfoGrupo._ComunesInfo._bd; } }

        /// <summary>
        /// Filled only as a side effect of InstalacionConServicios when it finds the services
        /// module row; otherwise it stays empty.
        /// </summary>
        string bdServices = string.Empty;
        /// <summary>
        /// Null means the lookup has not run yet. After the first read of either property below it
        /// holds the lookup result, so the MODULOS query runs at most once per instance.
        /// </summary>
        bool? servicesInstalados = null;
        /// <summary>
        /// Reading this property triggers the lookup first, so bdServices is already populated when
        /// it is returned.
        /// </summary>
        private string _bdServices { get { if (servicesInstalados == null) servicesInstalados = InstalacionConServicios(); return bdServices; } }
        private bool _servicesInstalados { get { if (servicesInstalados == null) servicesInstalados = InstalacionConServicios(); return (bool)servicesInstalados; } }


        #region Constructor, Propiedades Heredadas 


        public override string _Descripcion { get { return "Procesos actualización versión 7850"; } }

        /// <summary>
        /// Se ejecuta siempre independiente de la versión
        /// </summary>
        public override bool _EjecutarSiempre { get { return false; } }

        public override TipoProcesoAdicional _TipoProceso { get { return TipoProcesoAdicional.PostProceso; } }

        /// <summary>
        /// Builds a new list on each read, holding the three actions that the switch in _Execute
        /// handles.
        /// </summary>
        public override List<AccionProcesoAdicional> _AccionProcesoAdicional { get { return new List<AccionProcesoAdicional>() { AccionProcesoAdicional.Gestion, AccionProcesoAdicional.Comunes, AccionProcesoAdicional.Addon }; } }

        public Version7850()
        {
            // _nVersion travels inside ProcesoParams to _EjecutarMetodo for every subprocess that
            // Execute considers.
            _nVersion = 7850;
        }

        #endregion


        #region Funciones públicas

        /// <summary>
        /// Stores the group and the action before dispatching, because the subprocesses and the
        /// database-name properties read them from the fields. Any action other than the three
        /// handled ones returns false.
        /// </summary>
        public override bool _Execute(InfoGrupo toInfoGrupo, AccionProcesoAdicional toAction)
        {
            _oInfoGrupo = toInfoGrupo;
            _oAction = toAction;

            bool bResultado = false;
            switch (_oAction)
            {
                case AccionProcesoAdicional.Comunes:
                    bResultado = ExecuteProcesosComunes();
                    break;
                case AccionProcesoAdicional.Gestion:
                    bResultado = ExecuteProcesosGestion();
                    break;
                case AccionProcesoAdicional.Addon:
                    bResultado = ExecuteProcesosAddon();
                    break;
            }

            return bResultado;
        }

        #endregion


        #region Funciones privadas


        #region Procesos

        private bool ExecuteProcesosComunes()
        {
            bool bResultado = true;

            // Each key is the text appended to the progress messages. Each value must be the exact
            // name of a private instance method, because Execute looks the method up by that
            // string.
            Dictionary<string, string> dicProcesos = new Dictionary<string, string>()
            {
                { " de actualizar escritorios personalizados", "CheckDesktops" },
                { " de crear nuevos campos en GRUPOSEMP", "NuevosCamposTablaGRUPOSEMP" },
                { " de actualizar fecha documento en historico de series en servicios", "FechaDocumentoHistSeriesServicios" },
                { " de copiar las noticias por usuario en todos los grupos de empresa", "UpdateUserNews" },
                { " de actualizar tabla CONFIG", "UpdateTableConfig" }
            };

            bResultado = Execute(dicProcesos);

            return bResultado;
        }

        private bool ExecuteProcesosGestion()
        {
            bool bResultado = true;

            // For the management database this version runs a single subprocess.
            Dictionary<string, string> dicProcesos = new Dictionary<string, string>
            {
                { " de revisión de plantillas de documentos", "RevisarCamposGESTION_D_PLANTLIN" }
            };

            bResultado = Execute(dicProcesos);

            return bResultado;
        }

        private bool ExecuteProcesosAddon()
        {
            bool bResultado = true;

            Dictionary<string, string> dicProcesos = new Dictionary<string, string>();
            // This subprocess returns bool, so Execute turns a false result from it into a
            // reported error.
            dicProcesos.Add(" de revisión de campos nuevos en FACTUCERT!ANFACTUVEN", "RevisarCamposANFACTUVEN_FACTUCERT");

            bResultado = Execute(dicProcesos);

            return bResultado;
        }
        /// <summary>
        /// Runs each entry only if _EjecutarMetodo approves it. Every entry has its own try/catch,
        /// so an exception in one subprocess is reported and the next one still runs. An exception
        /// or a false result sets the result to false. A name with no matching method is skipped
        /// by the null-conditional call but is still reported as executed.
        /// </summary>
        private bool Execute(Dictionary<string, string> toDictProcesos)
        {
            bool _bResultado = true;
            Type type = this.GetType();

            foreach (KeyValuePair<string, string> item in toDictProcesos)
            {
                try
                {
                    // ProcesoParams carries this instance, the method name, the version and the
                    // group, so _EjecutarMetodo can decide for each subprocess whether it must
                    // run.
                    if (_EjecutarMetodo(new ProcesoParams(this, item.Value, _nVersion, _oInfoGrupo)))
                    {
                        // Invoke is called with null arguments, so each subprocess must be a
                        // private instance method without parameters.
                        var method = type.GetMethod(item.Value, BindingFlags.NonPublic | BindingFlags.Instance);
                        // Invoke returns null for void methods, so false.Equals is true only when
                        // a bool method returns false. That case is thrown with the last DB error
                        // so that the catch below reports it like any other failure.
                        if (false.Equals(method?.Invoke(this, null)))
                        {
                            throw new InvalidOperationException(DB.Error_Message);
                        }
                        NotificarProgreso("   El subproceso 'Proceso actualizacion " + item.Key + "' se ha ejecutado correctamente.");
                    }
                    else
                    {
                        NotificarProgreso("   El subproceso 'Proceso actualizacion " + item.Key + "' no es necesario ejecutarlo.");
                    }
                }
                catch (Exception ex)
                {
                    _bResultado = false;
                    NotificarProgreso("(ERROR)    Se ha producido un error en el subproceso 'Proceso actualización " + item.Key + "'." + Environment.NewLine + ex.Message);
                }
            }

            return _bResultado;
        }

        #endregion

        #region Updates COMUNES


        /// <summary>
        /// Adds five TEXT columns to GRUPOSEMP in the fixed database ZALLAVIASYS. Each column is
        /// added only when _SQLExisteCampo reports it missing, so a rerun leaves existing columns
        /// alone. Each ALTER declares NOT NULL with a named default of an empty string, which lets
        /// SQL Server add the column to a table that already has rows. A failure is only reported
        /// through NotificarProgreso and the remaining columns are still attempted. Because the
        /// method returns void, Execute does not see the failure.
        /// </summary>
        private void NuevosCamposTablaGRUPOSEMP()
        {
            string cError = string.Empty;

            if (!DB._SQLExisteCampo("GRUPOSEMP", "ZALLAVIASYS", "SN_ACCID"))
            {
                if (!DB.SQLExec(" ALTER TABLE [ZALLAVIASYS].[dbo].[gruposemp]   ADD SN_ACCID TEXT NOT NULL CONSTRAINT  [df__zallaviasys__gruposemp__sn_accid]  DEFAULT ('')"))
                {
                    NotificarProgreso("(ERROR)    Se ha producido un error al crear el campo SN_ACCID en GRUPOSEMP " + Environment.NewLine + DB.Error_Message);
                }
            }

            if (!DB._SQLExisteCampo("GRUPOSEMP", "ZALLAVIASYS", "SN_ORGID"))
            {
                if (!DB.SQLExec(" ALTER TABLE [ZALLAVIASYS].[dbo].[gruposemp]   ADD SN_ORGID TEXT NOT NULL CONSTRAINT  [df__zallaviasys__gruposemp__sn_orgid]  DEFAULT ('')"))
                {
                    NotificarProgreso("(ERROR)    Se ha producido un error al crear el campo SN_ORGID en GRUPOSEMP " + Environment.NewLine + DB.Error_Message);
                }
            }

            if (!DB._SQLExisteCampo("GRUPOSEMP", "ZALLAVIASYS", "SN_USERID"))
            {
                if (!DB.SQLExec(" ALTER TABLE [ZALLAVIASYS].[dbo].[gruposemp]   ADD SN_USERID TEXT NOT NULL CONSTRAINT  [df__zallaviasys__gruposemp__sn_userid]  DEFAULT ('')"))
                {
                    NotificarProgreso("(ERROR)    Se ha producido un error al crear el campo SN_USERID en GRUPOSEMP " + Environment.NewLine + DB.Error_Message);
                }
            }

            if (!DB._SQLExisteCampo("GRUPOSEMP", "ZALLAVIASYS", "PRDSUSID"))
            {
                if (!DB.SQLExec(" ALTER TABLE [ZALLAVIASYS].[dbo].[gruposemp]   ADD PRDSUSID TEXT NOT NULL CONSTRAINT  [df__zallaviasys__gruposemp__prdsusid]  DEFAULT ('')"))
                {
                    NotificarProgreso("(ERROR)    Se ha producido un error al crear el campo PRDSUSID en GRUPOSEMP " + Environment.NewLine + DB.Error_Message);
                }
            }

            if (!DB._SQLExisteCampo("GRUPOSEMP", "ZALLAVIASYS", "COMPANYID"))
            {
                if (!DB.SQLExec(" ALTER TABLE [ZALLAVIASYS].[dbo].[gruposemp]   ADD COMPANYID TEXT NOT NULL CONSTRAINT  [df__zallaviasys__gruposemp__companyid]  DEFAULT ('')"))
                {
                    NotificarProgreso("(ERROR)    Se ha producido un error al crear el campo COMPANYID en GRUPOSEMP " + Environment.NewLine + DB.Error_Message);
                }
            }
        }

        /// <summary>
        /// Rewrites a menu path inside the DESKTOP text of USRDESKTOP rows with ID 1000 or higher
        /// in the common destination database. Rows below 1000 are left as they are.
        /// </summary>
        private void CheckDesktops()
        {
            // The doubled backslash makes the C# value contain a literal backslash followed by
            // u0026, so REPLACE matches that exact sequence as it is stored in DESKTOP.
            string cDesktop = "A\\u0026sientos/Entrada de asientos";
            string cDesktopNuevo = "A\\u0026sientos/Asientos contables";

            // REPLACE in SQL Server does not accept text or ntext arguments, so DESKTOP is cast to
            // varchar(max) and the whole result is written back. Matching rows that lack the old
            // path are rewritten with the same content.
            if (!DB.SQLExec("UPDATE " + DB.SQLDatabaseReal(this._cDataBaseComunesDestino, "USRDESKTOP") + @" 
                              SET [DESKTOP] = REPLACE(cast(DESKTOP as varchar(max)), '" + cDesktop + "', '" + cDesktopNuevo + @"')   
                              where ID >= 1000"))
            {
                NotificarProgreso("(ERROR)    Se ha producido un error en el subproceso 'CheckDesktops'." + Environment.NewLine + DB.Error_Message);
            }
        }


        #endregion

        #region Updates GESTION

        /// <summary>
        /// Sets CALCULARD to true wherever CALCULAR is true in the D_PLANTLIN table of the
        /// _EjercicioActual management database.
        /// </summary>
        private void RevisarCamposGESTION_D_PLANTLIN()
        {
            //Si se actualiza des de una versión anterior
            if (Functions._GetVersionPart(Params._versionInstalacion, 1) < 7850)
            {
                if (!DB.SQLExec("UPDATE " + DB.SQLDatabaseReal(this._cDataBaseGestionDestino, "D_PLANTLIN") + @" 
                              SET CALCULARD = Cast(1 as bit)  
                              WHERE CALCULAR = Cast(1 as bit) "))
                {
                    NotificarProgreso("(ERROR)    Se ha producido un error en el subproceso 'RevisarCamposGESTION_D_PLANTLIN'." + Environment.NewLine + DB.Error_Message);
                }
            }
        }

        #endregion

        #region Updates FACTUCERT

        /// <summary>
        /// Copies SISTEMA, TERRITORIO, TIPO_CERT and TERMINAL from each matching FCFACTUVEN row
        /// into ANFACTUVEN in the factucert add-on database. It returns true without changes when
        /// the add-on is absent, when the four columns are missing or when any row already holds a
        /// non-default value. It returns false when one of the two initial queries fails, or when
        /// the last statement run in the loop fails.
        /// </summary>
        bool RevisarCamposANFACTUVEN_FACTUCERT()
        {
            //Detenmos la ejecución del proceso si no está instalado el addon
            if (!_oInfoGrupo._dicAddons.ContainsKey("factucert")) return true;

            bool bRes = false;
            string cErrorPrincipal = "(ERROR)    Se ha producido un error en el subproceso 'RevisarCampoFACTUMAS_FACTUCERT'";
            // The ContainsKey check above guarantees this indexer finds the add-on entry.
            string cDbFactucert = _oInfoGrupo._dicAddons["factucert"]._bd;

            StringBuilder sb = new StringBuilder();
            StringBuilder sbUpdate = new StringBuilder();

            //Detectar si en la tabla ANFACTUVEN existen los 4 nuevos campos
            //Verificar la existencia de las columnas
            if (!DB._SQLExisteCampo("ANFACTUVEN", cDbFactucert, "SISTEMA") || !DB._SQLExisteCampo("ANFACTUVEN", cDbFactucert, "TERRITORIO") || !DB._SQLExisteCampo("ANFACTUVEN", cDbFactucert, "TIPO_CERT") || !DB._SQLExisteCampo("ANFACTUVEN", cDbFactucert, "TERMINAL"))
            {
                NotificarProgreso(cErrorPrincipal + " no se han detectado los campos necesarios en la tabla ANFACTUVEN para poder ejecutar el proceso." + Environment.NewLine + DB.Error_Message);
                return true;
            }

            /*Detectar la existencia de valores mayores que 0 en cualquiera de los campos.
             * En cualquiera de los campos de ANFACTUVEN, detectando valores, en alguno puede durar mucho la consulta
             * de ahí que se hace por campos
             * Este control sólo sirve para actualizaciones desde versiones anteriores a la 5010.000. Si ya
             * se han detectado valores en los campos no tiene sentido seguir con el proceso. 
             * Si es la primera vez que se actualiza desde una versión anterior a la 5010.000 tampoco encontrará
             * valores, con lo cual se podrá continuar con el proceso*/

            sb.Append($@"
                        SELECT SISTEMA, TERRITORIO, TIPO_CERT, TERMINAL FROM {DB.SQLDatabaseReal(cDbFactucert, "ANFACTUVEN")}
                        WHERE SISTEMA!=0 OR TERRITORIO!=0 OR TIPO_CERT!=0 OR TERMINAL!=''");

            // Any row with a non-zero number or a non-empty TERMINAL is taken as proof that the
            // copy has already run.
            DataTable dtSistema = new DataTable();
            bRes = DB.SQLExec(sb.ToString(), ref dtSistema, 0, false);

            if (!bRes)
            {
                NotificarProgreso(cErrorPrincipal + " en la consulta que detecta si ya se ha ejecutado el proceso con anterioridad." + Environment.NewLine + DB.Error_Message);
                return false;
            }

            //Si ya hay registros se da por actualizado el house keeping
            if (dtSistema.Rows.Count > 0)
            {
                dtSistema = null;
                return true;
            }

            //Obtener los datos a actualizar
            sb.Clear();
            // Only rows whose three key columns are all non-empty are loaded. The ORDER BY fixes
            // the order in which the per-row lookups and updates run.
            sb.Append($@"
                        SELECT EMPRESA, EJERCICIO, FACTURA FROM {DB.SQLDatabaseReal(cDbFactucert, "ANFACTUVEN")}
                        WHERE EMPRESA!='' AND EJERCICIO!='' AND FACTURA!=''
                        ORDER BY EJERCICIO, EMPRESA, FACTURA");
            DataTable dtFactuven = new DataTable();
            bRes = DB.SQLExec(sb.ToString(), ref dtFactuven, 0, false);

            if (!bRes)
            {
                dtFactuven = null;
                NotificarProgreso(cErrorPrincipal + " en la consulta que obtiene los registros de ANFACTUVEN a actualizar." + Environment.NewLine + DB.Error_Message);
                return false;
            }

            //Actualizar todos los nuevos campos a 0 no es necesario porque ya tienen el valor de 0 por defecto

            //Recorerer la lista y realizar updates para completar la información
            DataTable dtFcfactuven = new DataTable();
            // These variables are reused on every iteration. The four copied values are only used
            // right after being reassigned from a found FCFACTUVEN row.
            string cEmpresa = string.Empty;
            string cEjercicio = string.Empty;
            string cFactura = string.Empty;
            int nSistema = 0;
            int nTerritorio = 0;
            int nTipoCert = 0;
            string cTerminal = string.Empty;
            foreach (DataRow row in dtFactuven.Rows)
            {
                // DataRow resolves column names without regard to letter case, so these lower-case
                // names match the upper-case SELECT list.
                cEmpresa = Convert.ToString(row["empresa"]);
                cEjercicio = Convert.ToString(row["ejercicio"]);
                cFactura = Convert.ToString(row["factura"]);

                sbUpdate.Clear();
                // ANFACTUVEN.FACTURA is matched against FCFACTUVEN.NUMERO. Each key has its single
                // quotes doubled for the SQL literal, so a FACTURA of A'1 is sent as 'A''1'.
                sbUpdate.Append($@"
                        SELECT EMPRESA, EJERCICIO, NUMERO, SISTEMA, TERRITORIO, TIPO_CERT, TERMINAL FROM {DB.SQLDatabaseReal(cDbFactucert, "FCFACTUVEN")}
                        WHERE EMPRESA='{cEmpresa.Replace("'", "''")}' AND EJERCICIO='{cEjercicio.Replace("'", "''")}' AND NUMERO='{cFactura.Replace("'", "''")}'");
                // A failed lookup is reported and the loop moves on to the next row.
                bRes = DB.SQLExec(sbUpdate.ToString(), ref dtFcfactuven, 0, false);

                if (!bRes)
                {
                    NotificarProgreso(cErrorPrincipal + " en la consulta que obtiene el registro de FCFACTUVEN." + Environment.NewLine + DB.Error_Message);
                }
                else if (dtFcfactuven.Rows.Count > 0)
                {
                    // Only the first matching FCFACTUVEN row is used. When nothing matches, the
                    // ANFACTUVEN row keeps its current values.
                    nSistema = Convert.ToInt32(dtFcfactuven.Rows[0]["sistema"]);
                    nTerritorio = Convert.ToInt32(dtFcfactuven.Rows[0]["territorio"]);
                    nTipoCert = Convert.ToInt32(dtFcfactuven.Rows[0]["tipo_cert"]);
                    cTerminal = Convert.ToString(dtFcfactuven.Rows[0]["terminal"]);

                    sbUpdate.Clear();
                    // The three integers go into the SQL as unquoted numbers, while TERMINAL and
                    // the keys are quoted with their single quotes doubled.
                    sbUpdate.Append(string.Format(@"
                        UPDATE {0}
                        SET SISTEMA={1}, TERRITORIO={2}, TIPO_CERT={3}, TERMINAL='{4}' 
                        WHERE EMPRESA='{5}' AND EJERCICIO='{6}' AND FACTURA='{7}'", DB.SQLDatabaseReal(cDbFactucert, "ANFACTUVEN"), nSistema, nTerritorio, nTipoCert, cTerminal.Replace("'", "''"), cEmpresa.Replace("'", "''"), cEjercicio.Replace("'", "''"), cFactura.Replace("'", "''")));
                    bRes = DB.SQLExec(sbUpdate.ToString());

                    if (!bRes)
                    {
                        NotificarProgreso(cErrorPrincipal + " en la sentencia update que actualiza el registro de ANFACTUVEN." + Environment.NewLine + DB.Error_Message);
                    }
                }
            }

            dtFactuven = null;
            dtFcfactuven = null;
            // bRes holds the result of the last SQLExec call. With no rows to process it is still
            // true from the load query, and an earlier failed row does not change it once a later
            // statement succeeds.
            return bRes;
        }

        #endregion

        /// <summary>
        /// Reads the first MODULOS row, in the database that DB.SQLDatabase resolves for COMUNES,
        /// where SERVICES is active and installed. When such a row exists, it stores NOM_CONEX in
        /// bdServices and returns true. A failed query or no matching row returns false and leaves
        /// bdServices unchanged.
        /// </summary>
        private bool InstalacionConServicios()
        {
            string cSql = "SELECT TOP (1) * FROM " + Instalador.Clases.DB.SQLDatabase("COMUNES", "MODULOS") +
                " WHERE NOMBRE = 'SERVICES' AND ACTIVO = 1 AND INSTALADO = 1 ";
            DataTable dt = new DataTable();
            if (Instalador.Clases.DB.SQLExec(cSql, ref dt, 0, false) && dt.Rows.Count > 0)
            {
                bdServices = Convert.ToString(dt.Rows[0]["NOM_CONEX"]);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Actualizar la fecha de documento a los históricos de series en servicios, si la misma tiene un valor = NULL
        /// </summary>
        void FechaDocumentoHistSeriesServicios()
        {
            // The && chain runs the UPDATE only when the services module is installed with a
            // non-blank database name, and reports an error only when that UPDATE returns false.
            // Only HISSERIE rows with a null FECHADOC are filled. Each takes FECHA from the
            // C_SERVICIOS row with the same EMPRESA and SERIE and with NUMERO + LETRA equal to
            // HISSERIE.NUMERO, limited to HISSERIE rows whose DOCUMENTO equals the value
            // DB.SQLString builds from SERVICE.
            if (_servicesInstalados && !string.IsNullOrWhiteSpace(this._bdServices) &&
                !DB.SQLExec("UPDATE " + DB.SQLDatabaseReal(this._cDataBaseComunesDestino, "HISSERIE") + @" 
                                    SET FECHADOC=C_SERVICIOS.FECHA 
                                    FROM " + DB.SQLDatabaseReal(this._bdServices, "C_SERVICIOS") + @" 
                                    WHERE HISSERIE.FECHADOC is null and HISSERIE.EMPRESA=C_SERVICIOS.EMPRESA AND HISSERIE.SERIE=C_SERVICIOS.SERIE AND HISSERIE.NUMERO=C_SERVICIOS.NUMERO + C_SERVICIOS.LETRA AND HISSERIE.DOCUMENTO=" + DB.SQLString("SERVICE", 0, ' ', false) + " "))
            {
                NotificarProgreso("(ERROR)    Se ha producido un error en el subproceso 'FechaDocumentoHistSeriesServicios'." + Environment.NewLine + DB.Error_Message);
            }
        }

        /// <summary>
        ///  Para todas las bd de comunes de todos los grupos, coger el que esté mas actualizado por la tabla USRHELP, modified y copiar las 3 tablas noticias (por usuario) al resto de bd.
        /// </summary>
        void UpdateUserNews()
        {
            // The copy is performed only from the principal common database, as judged by
            // _EsComunesPripal.
            if (!this._EsComunesPripal(this._cDataBaseComunesDestino)) { return; }
            if (Params._GruposDetalle.Count <= 1) { return; } //No hay nada que migrar

            // UpdateUserNewsGetGroup picks the common database whose USRHELP holds the most recent
            // modified value.
            string cNewsFromOtherComunes = UpdateUserNewsGetGroup();
            if (string.IsNullOrEmpty(cNewsFromOtherComunes)) { return; } //No hay ninguna base de datos ya actualizada, no hacemos nada.

            // For each other group, CONFNOT is copied first and then the usrnotrem and usrhelp
            // rows are replaced. A failure in one step is reported and the following steps still
            // run.
            foreach (GrupoDetalle item in Params._GruposDetalle)
            {
                if (item._comunes == cNewsFromOtherComunes) { continue; } //El origen, no nos interesa.

                // The UPDATE joins destination and source usuarios on CODIGO, so only users
                // present in both databases receive the source CONFNOT value.
                if (!DB.SQLExec(@"
                                update " + DB.SQLDatabaseReal(item._comunes, "usuarios") + @" set confnot = origen.confnot 
                                       from " + DB.SQLDatabaseReal(item._comunes, "usuarios") + @" destino 
                                       inner join " + DB.SQLDatabaseReal(cNewsFromOtherComunes, "usuarios") + @" origen on destino.codigo = origen.codigo")) { NotificarProgreso("(ERROR)    Se ha producido un error en el subproceso 'UpdateUserNews' al actualizar la tabla 'usuarios' en " + item._comunes + "." + Environment.NewLine + DB.Error_Message); }
                UpdateUserNewsTable(cNewsFromOtherComunes, item._comunes, "usrnotrem");
                UpdateUserNewsTable(cNewsFromOtherComunes, item._comunes, "usrhelp");
            }
        }

        /// <summary>
        /// Replaces one table's rows for users that exist in both databases: it deletes them from
        /// the destination, then inserts the source rows. The column list comes from
        /// _GetFielsTable, with GUID_ID passed as the column to leave out.
        /// </summary>
        private void UpdateUserNewsTable(string tcComunesOrigen, string tcComunesDestino, string tcTabla)
        {
            List<string> lstNoColumns = new List<string> { "GUID_ID" };
            List<Columna> lstColumnsDestino = new List<Columna>();
            string cColumnsDestino = string.Empty;
            _GetFielsTable(tcComunesOrigen, tcComunesDestino, tcTabla, lstNoColumns, ref lstColumnsDestino, ref cColumnsDestino); //Obtiene las columnas existentes en destino.

            // When the column list is blank, both the delete and the insert are skipped.
            if (!string.IsNullOrWhiteSpace(cColumnsDestino))
            {
                // The delete and the insert use the same user filter. Destination rows of users
                // missing from the source are kept, and the rows of shared users end up as they
                // are in the source.
                string cWhere = @" where usuario in
                                        (select origen.codigo from " + DB.SQLDatabaseReal(tcComunesOrigen, "usuarios") + @" origen
                                                inner join " + DB.SQLDatabaseReal(tcComunesDestino, "usuarios") + @" destino on origen.CODIGO = destino.codigo)";
                if (!DB.SQLExec(@"
                                delete from " + DB.SQLDatabaseReal(tcComunesDestino, tcTabla) + @" 
                                " + cWhere))
                {
                    NotificarProgreso("(ERROR)    Se ha producido un error en el subproceso 'UpdateUserNews' al eliminar los registros de la tabla '" + tcTabla + "' en " + tcComunesDestino + "." + Environment.NewLine + DB.Error_Message);
                }

                // The insert runs whether or not the delete succeeded, and each statement reports
                // its own error.
                if (!DB.SQLExec(@"
                         insert into " + DB.SQLDatabaseReal(tcComunesDestino, tcTabla) + @" (" + cColumnsDestino + @") 
                         select " + cColumnsDestino + @" from " + DB.SQLDatabaseReal(tcComunesOrigen, tcTabla) + @" 
                         " + cWhere))
                {
                    NotificarProgreso("(ERROR)    Se ha producido un error en el subproceso 'UpdateUserNews' al insertar los registros de la tabla '" + tcTabla + "' en " + tcComunesDestino + "." + Environment.NewLine + DB.Error_Message);
                }
            }
        }

        /// <summary>
        /// Retorna la bd origen del último que se ha guardado noticias.
        /// </summary>
        /// <returns></returns>
        string UpdateUserNewsGetGroup()
        {
            // Starting at DateTime.MinValue with a strict greater-than means that a tie keeps the
            // first group in Params._GruposDetalle order. A database with no USRHELP rows is never
            // chosen. For example, if group A's newest date is later than group B's, A is
            // returned.
            DateTime dFecha = DateTime.MinValue;
            string cComunesRetorno = string.Empty;
            foreach (GrupoDetalle item in Params._GruposDetalle)
            {
                string cSql = "SELECT TOP 1 modified FROM " + DB.SQLDatabaseReal(item._comunes, "USRHELP") + " order by modified desc";
                DataTable dt = new DataTable();
                DB.SQLExec(cSql, ref dt, 0, false);
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        DateTime dCampo = Convert.ToDateTime(dt.Rows[0]["modified"]);
                        if (dCampo > dFecha)
                        {
                            dFecha = dCampo;
                            cComunesRetorno = item._comunes;
                        }
                    }
                }
            }
            return cComunesRetorno;
        }

        /// <summary>
        /// Eliminar de la tabla CONFIG en COMUNES si existe registro en CONFIG de TRANSAC con parámetros:
        ///                               clave CUENTAS
        ///                               bd COMUNES
        ///                               nombre  TRANSAC
        /// </summary>
        void UpdateTableConfig()
        {
            // The CONFIG rows are deleted only when the TRANSAC table does not exist in the common
            // destination database.
            if (!DB._SQLExisteTabla("TRANSAC", _cDataBaseComunesDestino))
            {
                List<DB.QueryParams> lstParams = new List<DB.QueryParams>();
                // The values are upper case and each column is compared through UPPER, so stored
                // values match in any letter case.
                lstParams.Add(new DB.QueryParams("@clave", "CUENTAS", SqlDbType.NVarChar));
                lstParams.Add(new DB.QueryParams("@db", "COMUNES", SqlDbType.NVarChar));
                lstParams.Add(new DB.QueryParams("@fichero", "TRANSAC", SqlDbType.NVarChar));

                string cSQlQuery = @"DELETE FROM " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "CONFIG") + @" 
                                  WHERE UPPER(clave)   = @clave and 
                                        UPPER(db)      = @db and 
                                        UPPER(fichero) = @fichero";
                _EjecutarConsultaParams(cSQlQuery.ToString(), "Error al eliminiar de la tabla CONFIG", lstParams);
            }
        }

        #endregion
    }
}
