namespace Instalador.ProcesosAdicionales
{
    #region Using.

    using Instalador.Clases;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Reflection;

    #endregion Using.

    /// <summary>
    /// Procesos de actualización de la versión 7.7.4.0
    /// </summary>
    public class Version7740 : ProcesoAdicionalBase
    {
        #region Variables

        /// <summary>
        /// Información del grupo
        /// </summary>
        private InfoGrupo _oInfoGrupo;

        /// <summary>
        /// Obtiene la base de datos de gestión de destino
        /// </summary>
        private string _cDataBaseGestionDestino
        {
            get { return _oInfoGrupo._EjercicioActual._bd; }
        }

        /// <summary>
        /// Obtiene la base de datos de comunes
        /// </summary>
        private string _cDataBaseComunesDestino
        {
            get { return _oInfoGrupo._ComunesInfo._bd; }
        }

        #endregion Variables

        #region _Indirect.

        /// <summary>
        /// Obtiene la descripción del proceso adicional
        /// </summary>
        public override string _Descripcion
        {
            get { return "Procesos actualización versión 7740"; }
        }

        /// <summary>
        /// Especifica si el proceso debe ejecutarse siempre o no
        /// </summary>
        public override bool _EjecutarSiempre
        {
            get { return false; }
        }

        /// <summary>
        /// Especifica el momento de ejecución
        /// </summary>
        public override TipoProcesoAdicional _TipoProceso
        {
            get { return TipoProcesoAdicional.PostProceso; }
        }

        /// <summary>
        /// Indicamos sobre qué objetos debe realizarse el proceso de adicionales
        /// </summary>
        public override List<AccionProcesoAdicional> _AccionProcesoAdicional
        {
            // The installer calls this process once for each of these targets, and _Execute
            // dispatches each call to its own group of steps.
            get { return new List<AccionProcesoAdicional>() { AccionProcesoAdicional.Gestion, AccionProcesoAdicional.Comunes, AccionProcesoAdicional.Addon }; }
        }

        #endregion Indirect

        #region Version7740

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        public Version7740()
        { }

        #endregion Version7740

        #region _Execute.

        /// <summary>
        /// Proceso adicional para actualizar la versión 7.7.4.0
        /// </summary>
        /// <param name="toInfoGrupo">InfoGrupo: Parámetro con la información del grupo</param>
        /// <param name="toAction">enum AccionProcesoAdicional: Tipo de demonio para recuperar la variable</param>
        /// <returns>Si se ha realizado el proceso adicional</returns>
        public override bool _Execute(InfoGrupo toInfoGrupo, AccionProcesoAdicional toAction)
        {
            _oInfoGrupo = toInfoGrupo;
            _oAction = toAction;
            bool oResult = false;

            // An action outside the three handled cases leaves the result false.
            switch (_oAction)
            {
                case AccionProcesoAdicional.Comunes:
                    oResult = ExecuteProcesosComunes();
                    break;
                case AccionProcesoAdicional.Gestion:
                    oResult = ExecuteProcesosGestion();
                    break;
                case AccionProcesoAdicional.Addon:
                    oResult = ExecuteProcesosAddon();
                    break;
            }

            return oResult;
        }

        #endregion _Execute.

        #region Privates área procesos

        /// <summary>
        /// Ejecutar comunes
        /// </summary>
        /// <returns>Si ha salido bien</returns>
        private bool ExecuteProcesosComunes()
        {
            bool result = true;
            var _dicProcesos = new Dictionary<string, string>();
            _dicProcesos.Add(" de comprobación de utilización de Sage Contacts y Sage Capture", "ComprobarUtilizacionContactsCapture");
            result = Execute(_dicProcesos);
            return result;
        }

        /// <summary>
        /// Ejecutar gestion
        /// </summary>
        /// <returns>Si ha salido bien</returns>
        private bool ExecuteProcesosGestion()
        {
            bool result = true;
            var _dicProcesos = new Dictionary<string, string>();
            _dicProcesos.Add(" de proveedores", "ActualizarProveedoresModelo349");
            result = Execute(_dicProcesos);
            return result;
        }

        /// <summary>
        /// Ejecutar adicional
        /// </summary>
        /// <returns>Si ha salido bien</returns>
        private bool ExecuteProcesosAddon()
        {
            bool result = true;
            var _dicProcesos = new Dictionary<string, string>();
            _dicProcesos.Add(" de actualizar la tabla TABRELNET", "ActualizarTablaTABRELNET");
            result = Execute(_dicProcesos);
            return result;
        }

        /// <summary>
        /// Ejecutar métodos privados
        /// </summary>
        /// <param name="toDictProcesos">Métodos a ejecutar</param>
        /// <returns>Si sale bien o no</returns>
        private bool Execute(Dictionary<string, string> toDictProcesos)
        {
            bool result = true;
            Type _thisType = this.GetType();

            foreach (KeyValuePair<string, string> _aux in toDictProcesos)
            {
                try
                {
                    // The lookup is by name and covers only non-public instance members, so the
                    // protected internal and private step methods are found. A name that matches
                    // no method invokes nothing and is still reported as run correctly.
                    MethodInfo _method = _thisType.GetMethod(_aux.Value, BindingFlags.NonPublic | BindingFlags.Instance);
                    // A step that returns false fails as an exception does.
                    if (false.Equals(_method?.Invoke(this, null)))
                    {
                        throw new InvalidOperationException(DB.Error_Message);
                    }
                    NotificarProgreso("   El subproceso 'Proceso actualizacion " + _aux.Key + "' se ha ejecutado correctamente.");
                }
                catch (Exception ex)
                {
                    result = false;
                    NotificarProgreso("(ERROR)    Se ha producido un error en el subproceso 'Proceso actualización " + _aux.Key + "'." + Environment.NewLine + ex.Message);
                }
            }

            return result;
        }

        #endregion Privates área procesos

        #region Actualiza comunes

        /// <summary>
        /// Comprueba si está activo Sage Contacts o Sage Capture
        /// </summary>
        /// <returns>Siempre devuelve true</returns>
        protected internal bool ComprobarUtilizacionContactsCapture()
        {
            _ComprobarOverdriveContactsCapture();
            return true;
        }
        #endregion

        #region Actualiza addon

        /// <summary>
        /// Actualizar TABRELNET en addon
        /// </summary>
        /// <returns>Si sale bien o no</returns>
        protected internal bool ActualizarTablaTABRELNET()
        {
            DataTable _dataTable = new DataTable();
            string cQuery = string.Empty;

            // Comprobamos si el cliente tiene la EmailOffline.. sino fuera asi no hace lo que tiene que hacer
            if (!_oInfoGrupo._dicAddons.ContainsKey("offline"))
            {   
                return true;
            }

            string _ctable = "TABRELNET";
            string _cDatabase = _oInfoGrupo._dicAddons["offline"]._bd;

            // Comprobamos si existe el campo ULTFECENV y si existe la tabla TABRELNET hemos de borrar el el campo ant
            if (DB._SQLExisteCampo(_ctable, _cDatabase, "ULTFECENV"))
            {
                // SQL Server will not drop a column while a default constraint is bound to it, so
                // the constraint names are read first and dropped in the same batch before the
                // column.
                cQuery = " select i.name from [" + _cDatabase + "].sys.default_constraints i " + Environment.NewLine +
                         " INNER JOIN [" + _cDatabase + "].sys.columns c ON c.default_object_id = i.object_id AND c.name = 'ULTFECENV' " + Environment.NewLine +
                         " INNER JOIN [" + _cDatabase + "].sys.tables t ON t.object_id = i.parent_object_id AND t.name = 'TABRELNET' " + Environment.NewLine;
                DB.SQLExec(cQuery, ref _dataTable, 0);
                // If no default constraint is bound to ULTFECENV, only the column is dropped.
                cQuery = string.Empty;
                foreach (DataRow _row in _dataTable.Rows)
                {
                    // Constraint names come from sys.default_constraints, and the surrounding
                    // spaces are trimmed before they are put into the ALTER statement.
                    cQuery += " ALTER TABLE [" + _cDatabase + "].[dbo].[" + _ctable + "] DROP CONSTRAINT " + _row.Field<string>("name").Trim() + ";";
                }
                // The constraint drop and the column drop go in one batch, so the column drop
                // follows its constraint drop.
                cQuery += " ALTER TABLE [" + _cDatabase + "].[dbo].[" + _ctable + "] DROP COLUMN ULTFECENV ";

                // A failing batch is only reported through progress. The method still returns
                // true.
                if (!DB.SQLExec(cQuery))
                {
                    NotificarProgreso("(ERROR)    Se ha producido un error en el subproceso 'ActualizarTablaTABRELNET' revisando columnas'." + Environment.NewLine + DB.Error_Message);
                }
            }

            return true;
        }

        #endregion Actualiza addon

        #region Métodos de Apoyo

        /// <summary>
        /// Método de comprobación si utiliza Sage Contacts y Sage Capture
        /// </summary>
        private void _ComprobarOverdriveContactsCapture()
        {
            DataTable _dataTable = new DataTable();
            string cQuery = string.Empty;
            string cDatabase = string.Empty;
            
            NotificarProgreso("Entrando Proceso");
            bool _lOverdrive = false;
            // Primero miramos el campo contact en la tabla Empresa (por si el que lo utiliza no fuera comunes pripal)
            foreach (KeyValuePair<string, InfoBd> _party in _oInfoGrupo._dicEjer)
            {
                cDatabase = _party.Value._bd;
                DB.SQLExec("SELECT * FROM " + DB.SQLDatabaseReal(cDatabase, "EMPRESA") + " WHERE contact = 1", ref _dataTable, 0);
                if ((_dataTable == null || _dataTable.Rows.Count == 0))
                {
                    // The fallback reads the capture variable from the destination common
                    // database. Only a stored value of ".T." after trimming marks the add-on as
                    // used.
                    cQuery = "SELECT valor FROM " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "VARIABLE") + " WHERE LOWER(variable) = " + DB.SQLString("wl_sagecapture");
                    DB.SQLExec(cQuery, ref _dataTable, 0);
                    if ((_dataTable == null || _dataTable.Rows.Count == 0 || (_dataTable != null && _dataTable.Rows.Count > 0 && Convert.ToString(_dataTable.Rows[0]["valor"]).Trim() != ".T.")))
                    {
                        // Neither marker was found for this exercise, so the search moves on to
                        // the next one.
                        continue;
                    }
                    else
                    {
                        _lOverdrive = true;
                        // One positive match is enough, so the remaining exercises are not
                        // queried.
                        break;
                    }
                }
                else
                {
                    _lOverdrive = true;
                    break;
                }
            }

            if (_lOverdrive)
            {
                // The flag is written to the main common database, which can differ from the
                // destination common database read above.
                string _cComunesPrpal = _ObtenerComunesPripal();
                // 'L' with '.T.' follows the logical-variable format that the capture variable is
                // compared against above.
                DB.SQLExec("INSERT INTO " + DB.SQLDatabaseReal(_cComunesPrpal, "VARIABLE") + " (tipo, valor, variable) " +
                                  "VALUES ('L', '.T.', 'wl_usingcontacts')");
            }
        }

        /// <summary>
        /// Actualizar proveedores a new modelo 349
        /// </summary>
        /// <returns>Si ha ido bien o no</returns>
        private bool ActualizarProveedoresModelo349()
        {
            bool _result = true;
            string cQuery = string.Empty;

            // Every supplier that files model 349 gets excluir349 cleared. Suppliers with mod349
            // false are left as they are.
            cQuery = "UPDATE " + DB.SQLDatabaseReal(_cDataBaseGestionDestino, "PROVEED") + Environment.NewLine +
                            " SET excluir349 = " + DB.SQLFalse() + Environment.NewLine +
                            " WHERE mod349 = " + DB.SQLTrue();
            // The result of the update is not checked, and the method returns true.
            DB.SQLExec(cQuery);

            return _result;
        }

        #endregion Métodos de apoyo
    }
}
