/*
 * Runs the version 7840 post-process steps for one group and one action at a time. _Execute stores
 * the group info and action, then dispatches on the action; only Comunes does work, while Gestion
 * and Addon return true. For Comunes, a dictionary maps a progress-message fragment to a private
 * method name. Execute asks _EjecutarMetodo whether each step should run, calls it through
 * reflection and reports progress. The group info must be set by _Execute first, because both
 * database-name properties read from it.
 */
using Instalador.Clases;
using static Instalador.Clases.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Instalador.ProcesosAdicionales
{
    public class Version7840 : ProcesoAdicionalBase
    {
        /// <summary>
        /// Set on each _Execute call; until then the two database-name properties below would throw
        /// NullReferenceException.
        /// </summary>
        private InfoGrupo _oInfoGrupo;
        private string _cDataBaseGestionDestino { get { return _oInfoGrupo._EjercicioActual._bd; } }
        private string _cDataBaseComunesDestino { get { return _oInfoGrupo._ComunesInfo._bd; } }
        public override string _Descripcion { get { return "Procesos actualización versión 7840"; } }
        public override bool _EjecutarSiempre { get { return false; } }
        public override TipoProcesoAdicional _TipoProceso { get { return TipoProcesoAdicional.PostProceso; } }
        /// <summary>
        /// Builds a new list on every read, naming the three actions that _Execute has a branch
        /// for.
        /// </summary>
        public override List<AccionProcesoAdicional> _AccionProcesoAdicional { get { return new List<AccionProcesoAdicional>() { AccionProcesoAdicional.Gestion, AccionProcesoAdicional.Comunes, AccionProcesoAdicional.Addon }; } }
        public Version7840() { _nVersion = 7840; }
        public override bool _Execute(InfoGrupo toInfoGrupo, AccionProcesoAdicional toAction)
        {
            _oInfoGrupo = toInfoGrupo;
            _oAction = toAction;

            bool ok = false;

            // Any other action value matches no case, so ok stays false and the call reports
            // failure.
            switch (_oAction)
            {
                case AccionProcesoAdicional.Comunes:
                    ok = ExecuteProcesosComunes();
                    break;
                case AccionProcesoAdicional.Gestion:
                    ok = ExecuteProcesosGestion();
                    break;
                case AccionProcesoAdicional.Addon:
                    ok = ExecuteProcesosAddon();
                    break;
            }

            return ok;
        }
        #region Comunes
        private bool ExecuteProcesosComunes()
        {
            bool ok = true;

            // Each key is appended after "Proceso actualizacion" in the progress text; each value
            // must be the exact name of a private instance method that returns bool. Add throws on
            // a duplicate key.
            Dictionary<string, string> dictProcesos = new Dictionary<string, string>();

            dictProcesos.Add(" de discontinuar CyriNia", "DiscontinuarCyriNia");
            dictProcesos.Add(" de eliminar ecommerce y preventa", "EliminarModulosSDI");

            ok = Execute(dictProcesos);

            return ok;
        }
        #endregion

        #region Gestion
        /// <summary>
        /// No steps are defined here, so the Gestion action always succeeds.
        /// </summary>
        private bool ExecuteProcesosGestion()
        {
            bool ok = true;

            return ok;
        }
        #endregion

        #region Addon
        /// <summary>
        /// No steps are defined here, so the Addon action always succeeds.
        /// </summary>
        private bool ExecuteProcesosAddon()
        {
            bool ok = true;

            return ok;
        }
        #endregion

        #region Globales
        private bool Execute(Dictionary<string, string> toDictProcesos)
        {
            // A failed step clears ok, but the loop still runs the remaining steps; the result is
            // true only if every step succeeded or was skipped.
            bool ok = true;
            var vType = this.GetType();

            foreach (var vKVP in toDictProcesos)
            {
                try
                {
                    ProcesoParams oProcesoParam = new ProcesoParams(this, vKVP.Value, _nVersion, _oInfoGrupo);
                    if (_EjecutarMetodo(oProcesoParam))
                    {
                        // Only private instance methods are found; if no method has the stored
                        // name, the null-conditional skips the call and the success message is
                        // still reported. A step that returns false fails as an exception does.
                        if (false.Equals(vType.GetMethod(vKVP.Value, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.Invoke(this, null)))
                        {
                            // The message text is read from shared DB state rather than built
                            // here; the catch below reports it with the step's key.
                            throw new InvalidOperationException(DB.Error_Message);
                        }
                        NotificarProgreso("   El subproceso 'Proceso actualizacion " + vKVP.Key + "' se ha ejecutado correctamente.");
                    }
                    else
                    {
                        NotificarProgreso("   El subproceso 'Proceso actualizacion " + vKVP.Key + "' no es necesario ejecutarlo.");
                    }
                }
                catch (Exception ex)
                {
                    // One failure marks the whole call as failed without stopping later steps.
                    ok = false;
                    NotificarProgreso("(ERROR)    Se ha producido un error en el subproceso 'Proceso actualización " + vKVP.Key + "'." + Environment.NewLine + ex.Message);
                }
            }

            return ok;
        }
        #endregion

        #region Funciones propias de esta versión
        /// <summary>
        /// Deletes MAYORIST rows from PRGS and MODULOS in the common database, then COMUNIDAD rows
        /// from MENUS and PROGRAMS in every database listed in _dicEjer. Because UPPER is applied
        /// to the column, any letter case of the stored value matches.
        /// </summary>
        private bool DiscontinuarCyriNia()
        {
            string cSql = string.Empty;
            string cCadena = string.Empty;
            List<Instalador.Clases.DB.QueryParams> lstParams = new List<Instalador.Clases.DB.QueryParams>();
            // The same parameter list serves both statements on the common database.
            lstParams.Add(new Instalador.Clases.DB.QueryParams("@Modulo", "MAYORIST", SqlDbType.NVarChar));

            //Borramos de PRGS en COMUNES
            cSql = "DELETE " +
                   "FROM " +
                   SQLDatabaseReal(_cDataBaseComunesDestino, "PRGS") + " " +
                   "WHERE UPPER(modulo) = @Modulo;";
            _EjecutarConsultaParams(cSql.ToString(), "Error al eliminiar de la tabla PRGS", lstParams);

            //Borramos de modulos en COMUNES
            cSql = "DELETE " +
                   "FROM " +
                   SQLDatabaseReal(_cDataBaseComunesDestino, "MODULOS") + " " +
                   "WHERE UPPER(nombre) = @Modulo;";
            _EjecutarConsultaParams(cSql.ToString(), "Error al eliminiar de la tabla MODULOS", lstParams);

            // A fresh list holds the second value, so the common-database parameter is left
            // unchanged.
            lstParams = new List<Instalador.Clases.DB.QueryParams>();
            lstParams.Add(new Instalador.Clases.DB.QueryParams("@Modulo", "COMUNIDAD", SqlDbType.NVarChar));

            foreach (var vKPV in _oInfoGrupo._dicEjer)
            {
                // The name is trimmed before it is passed to SQLDatabaseReal to build the table
                // reference.
                cCadena = vKPV.Value._bd.Trim();

                cSql = "DELETE " +
                       "FROM " +
                       SQLDatabaseReal(cCadena, "MENUS") + " " +
                       "WHERE UPPER(modulo) = @Modulo;";
                _EjecutarConsultaParams(cSql.ToString(), "Error al eliminiar de la tabla MENUS", lstParams);

                cSql = "DELETE " +
                       "FROM " +
                       SQLDatabaseReal(cCadena, "PROGRAMS") + " " +
                       "WHERE UPPER(nombre) = @Modulo;";
                _EjecutarConsultaParams(cSql.ToString(), "Error al eliminiar de la tabla PROGRAMS", lstParams);
            }

            // Returns true whatever the query helper returns, so Execute counts this step as
            // failed only if an exception escapes it.
            return true;
        }

        private bool EliminarModulosSDI()
        {
            DataTable dtModulos = new DataTable();
            // Reads the ECOMMERCE and PREVENTA rows so that each module's name and nom_conex value
            // are available before the row is deleted.
            SQLExec("SELECT * " +
                    "FROM " + SQLDatabaseReal(_cDataBaseComunesDestino, "MODULOS") + " " +
                    "WHERE nombre = " + SQLString("ECOMMERCE", 0, ' ', false) + " OR nombre = " + SQLString("PREVENTA", 0, ' ', false), ref dtModulos);
            // If neither module exists, nothing is done and the step still succeeds.
            if (dtModulos != null && dtModulos.Rows.Count > 0)
            {
                foreach (DataRow vFilaRow in dtModulos.Rows)
                {
                    string cAddon = Convert.ToString(vFilaRow["nombre"]).Trim();
                    string cModuleName = Convert.ToString(vFilaRow["nom_conex"]).Trim();

                    SQLExec("DELETE FROM " + SQLDatabaseReal(_cDataBaseComunesDestino, "MODULOS") +
                        " WHERE nombre = " + SQLString(vFilaRow["nombre"]));

                    // The nom_conex value, not the module name, goes to DB._DBRemove, together
                    // with a new connection built from DB.Conexion.
                    DB._DBRemove(new SqlConnection(DB.Conexion), Convert.ToString(cModuleName).Trim());

                    foreach (GrupoDetalle oGrupoDetalle in Params._GruposDetalle)
                    {
                        // Only groups that share this common database and list the lowercased
                        // addon in both dictionaries are changed. For example, a group holding 3
                        // addons that include "ecommerce" ends with 2.
                        if (oGrupoDetalle._comunes == _cDataBaseComunesDestino && oGrupoDetalle._dicAddons.ContainsKey(cAddon.ToLower()) && oGrupoDetalle._addons.ContainsKey(cAddon.ToLower()))
                        {
                            oGrupoDetalle._dicAddons.Remove(cAddon.ToLower());
                            oGrupoDetalle._addons.Remove(cAddon.ToLower());

                            // Decremented only when both entries were removed, so the count stays
                            // in step with the dictionaries.
                            oGrupoDetalle._numaddons--;
                        }
                    }
                }
            }

            // Returns true even when no rows matched.
            return true;
        }
        #endregion
    }
}
