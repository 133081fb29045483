/*
 * Aligns the rows of the shared MODULOS table with the add-on definitions that GestionAddon loads,
 * as the 7720 common-database upgrade step. _Execute stores the group info and the action; Comunes
 * then runs RevisarAddonsBase through Execute's reflection lookup, while Gestion and Addon do
 * nothing and return true. RevisarAddonsBase reads MODULOS and matches each row to an add-on by
 * name. UpdateAddon appends an UPDATE for the differing fields to one shared string, and that
 * batch runs once at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Instalador.Clases;
using System.Reflection;

namespace Instalador.ProcesosAdicionales
{
    public class Version7720 : ProcesoAdicionalBase
    {
        /// <summary>
        /// Null until _Execute assigns it; _cDataBaseComunesDestino dereferences it, so
        /// RevisarAddonsBase cannot run before _Execute.
        /// </summary>
        private InfoGrupo _oInfoGrupo = null;

        private string _cDataBaseGestionDestino
        {
            get
            {
                return _oInfoGrupo._EjercicioActual._bd;
            }
        }

        private string _cDataBaseComunesDestino
        {
            get
            {
                return _oInfoGrupo._ComunesInfo._bd;
            }
        }

        public override string _Descripcion => "Procesos actualización versión 7720";

        public override bool _EjecutarSiempre => false;

        public override TipoProcesoAdicional _TipoProceso => TipoProcesoAdicional.PostProceso;

        public override List<AccionProcesoAdicional> _AccionProcesoAdicional =>
            new List<AccionProcesoAdicional> { AccionProcesoAdicional.Comunes };

        public override bool _Execute(InfoGrupo toInfoGrupo, AccionProcesoAdicional toAction)
        {
            _oInfoGrupo = toInfoGrupo;
            _oAction = toAction;
            bool lbReturn = false;

            switch (_oAction)
            {
                case AccionProcesoAdicional.Comunes: lbReturn = ExecuteProcesosComunes(); break;
                case AccionProcesoAdicional.Gestion: lbReturn = ExecuteProcesosGestion(); break;
                case AccionProcesoAdicional.Addon: lbReturn = ExecuteProcesosAddon(); break;
                default: break;
            }

            return lbReturn;
        }

        private bool ExecuteProcesosComunes()
        {
            bool lbReturn = true;

            var ldicProcesos = new Dictionary<string, string>
            {
                { " tabla modulos", nameof(RevisarAddonsBase) }
            };

            // The step reports failure if RevisarAddonsBase throws.
            lbReturn = Execute(ldicProcesos);

            return lbReturn;
        }

        private bool ExecuteProcesosGestion()
        {
            bool lbReturn = true;

            return lbReturn;
        }

        private bool ExecuteProcesosAddon()
        {
            bool lbReturn = true;

            return lbReturn;
        }

        /// <summary>
        /// The invoked method's return value is ignored. A step counts as failed only when Invoke
        /// throws, and the logged Message is then the TargetInvocationException wrapper's.
        /// </summary>
        private bool Execute(Dictionary<string, string> toDictProcesos)
        {
            bool lbRetorno = true;
            var loType = this.GetType();
            foreach (var ldicProc in toDictProcesos)
            {
                try
                {
                    var loProceso = loType.GetMethod(ldicProc.Value, (System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance));
                    if (loProceso != null)
                        loProceso.Invoke(this, null);
                    NotificarProgreso($"   El subproceso 'Proceso actualizacion {ldicProc.Key}' se ha ejecutado correctamente.");
                }
                catch (Exception loErr)
                {
                    lbRetorno = false;
                    NotificarProgreso($"(ERROR)    Se ha producido un error en el subproceso 'Proceso actualización {ldicProc.Key}'." + Environment.NewLine + $"{loErr.Message}");
                }
            }
            return lbRetorno;
        }

        /// <summary>
        /// Revisa la lista de Addons de base
        /// </summary>
        private void RevisarAddonsBase()
        {
            var loGestionAddon = new GestionAddon();
            loGestionAddon._CargarAddons();//busca los de base, para tenerlo.
            // With no add-on definitions nothing is compared, and MODULOS is left untouched.
            if (loGestionAddon._Addons == null || loGestionAddon._Addons.Count == 0)
            {
                return;
            }

            var ldtModulo = new DataTable();
            // Reads every module row with the columns UpdateAddon compares. An empty result ends
            // the step after disposing the table.
            DB.SQLExec("SELECT nombre,clase,libreria,solucion,smallprof,tipo,base from " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "MODULOS"), ref ldtModulo, 0, false);
            if (ldtModulo == null || ldtModulo.Rows.Count == 0)
            {
                Functions._DisposeDatatable(ldtModulo);
                return;
            }

            string lcSqlUpdate = "";
            foreach (System.Data.DataRow ldrMod in ldtModulo.Rows)
            {
                string lcModulo = Convert.ToString(ldrMod["nombre"]).ToUpper().Trim();
                // The name is uppercased and trimmed, and SERVEIS is looked up as the add-on
                // SERVEIS2. The UPDATE still targets NOMBRE 'SERVEIS', because lcModulo is passed
                // on. Name matching is case-insensitive and takes the first match.
                string lcNomMod = lcModulo == "SERVEIS"? "SERVEIS2" : lcModulo;//un caso especial por imprevisto
                var loAddonMod = loGestionAddon._Addons.AsEnumerable().Where(x => string.Compare(x.Nombre, lcNomMod, true) == 0).FirstOrDefault();

                if (loAddonMod != null)
                {
                    UpdateAddon(lcModulo, loAddonMod, ldrMod, ref lcSqlUpdate);
                }
            }

            // All row updates go in one batch. A database error is only passed to NotificarError
            // and is not thrown, so Execute still logs the step as completed.
            if (!string.IsNullOrWhiteSpace(lcSqlUpdate))
            {
                if (!DB.SQLExec(lcSqlUpdate))
                {
                    NotificarError("ERROR Se ha producido un error al actualizar la tabla 'MODULOS'. " + Environment.NewLine +
                    DB.Error_Message + ".");
                }
            }

            Functions._DisposeDatatable(ldtModulo);
        }

        /// <summary>
        /// Builds a SET list from only the fields where the add-on definition differs from the row.
        /// It then appends one UPDATE for that module to tcSqlUpdate, which the caller owns and
        /// executes.
        /// </summary>
        private void UpdateAddon(string tcModulo, ClassAddon loAddonMod, System.Data.DataRow ldRow, ref string tcSqlUpdate)
        {
            string lcFields = string.Empty;

            // TIPO is written only when the definition gives a positive value that differs from
            // the row. A NULL tipo makes Convert.ToInt16 throw, which ends RevisarAddonsBase and
            // marks the step failed in Execute.
            if (loAddonMod.Tipo > 0 && Convert.ToInt16(ldRow["tipo"]) != loAddonMod.Tipo)
            {
                lcFields += ", TIPO =  " + DB.SQLString(loAddonMod.Tipo) + " ";
            }
            // BASE is only ever set to true here, never cleared.
            if (loAddonMod.Base && Convert.ToBoolean(ldRow["base"]) != true)
            {
                lcFields += ", BASE =  " + DB.SQLTrue() + " ";
            }
            // Clase and Libreria are compared trimmed and case-insensitively. A NULL column reads
            // as an empty string through Convert.ToString, so any non-blank definition replaces
            // it.
            if (!string.IsNullOrWhiteSpace(loAddonMod.Clase))
            {
                if (string.Compare(Convert.ToString(ldRow["clase"]).Trim(), loAddonMod.Clase, true) != 0)
                {
                    lcFields += ", CLASE =  " + DB.SQLString(loAddonMod.Clase) + " ";
                }
            }
            if (!string.IsNullOrWhiteSpace(loAddonMod.Libreria))
            {
                if (string.Compare(Convert.ToString(ldRow["libreria"]).Trim(), loAddonMod.Libreria, true) != 0)
                {
                    lcFields += ", LIBRERIA =  " + DB.SQLString(loAddonMod.Libreria) + " ";
                }
            }

            // Every fragment starts with ', ', so dropping the first character leaves a valid
            // list. Example: differing TIPO and CLASE give ', TIPO = ... , CLASE = ... ', which
            // becomes ' TIPO = ... , CLASE = ... '.
            lcFields = lcFields.StartsWith(",") ? lcFields.Substring(1) : lcFields;

            if (!string.IsNullOrWhiteSpace(lcFields))
            {
                tcSqlUpdate += $@"
                                UPDATE {DB.SQLDatabaseReal(_cDataBaseComunesDestino, "MODULOS")} 
                                        SET {lcFields} 
                                WHERE NOMBRE = {DB.SQLString(tcModulo)}; " + Environment.NewLine;
            }
        }

    }
}
