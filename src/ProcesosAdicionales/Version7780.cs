/*
 * Runs the post-install update steps tied to version 7780 against the databases described by an
 * InfoGrupo. _Execute stores the group and action, then routes Comunes, Gestion or Addon to a
 * builder that pairs a progress description with the name of a private step method. Execute finds
 * each name by reflection and invokes it; a false result or an exception is reported and the loop
 * moves on to the next step. The Comunes steps give grouped companies a shared identifier, rename
 * a tax type description and review AccesoGrup. The Gestion step fills blank accounts in mod347i,
 * and Addon has no steps.
 */
using Instalador.Clases;
using Instalador.ClasesInstalar;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Instalador.ProcesosAdicionales
{
    public class Version7780 : ProcesoAdicionalBase
    {

        #region Variables
        /// <summary>
        /// Set by _Execute before any step runs. Both database-name properties read through it, so
        /// using them before _Execute throws a NullReferenceException.
        /// </summary>
        private InfoGrupo _oInfoGrupo = null;

        /// <summary>
        /// Database of the stored group's current exercise, targeted by the Gestion step.
        /// </summary>
        private string _cDataBaseGestionDestino
        {
            get
            {
                return _oInfoGrupo._EjercicioActual._bd;
            }
        }

        /// <summary>
        /// Database of the group's common data (_ComunesInfo), targeted by the Comunes steps.
        /// </summary>
        private string _cDataBaseComunesDestino
        {
            get
            {
                return _oInfoGrupo._ComunesInfo._bd;
            }
        }

        /// <summary>
        /// Descripción al mostrar información en pantalla
        /// </summary>
        public override string _Descripcion
        {
            get
            {
                return "Procesos actualización versión 7780";
            }
        }

        /// <summary>
        /// Marcador por si el proceso se ha de ejecutar siempre,
        /// aunque se hayan pasado todos los procesos de actualización
        /// </summary>
        public override bool _EjecutarSiempre
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// El tipo de proceso este caso post instalacion
        /// </summary>
        public override TipoProcesoAdicional _TipoProceso
        {
            get
            {
                return TipoProcesoAdicional.PostProceso;
            }
        }

        /// <summary>
        /// Las acciones para las que va a ejecutar el proceso de actualizacion
        /// </summary>
        public override List<AccionProcesoAdicional> _AccionProcesoAdicional
        {
            get
            {
                // A new list is built on every read, so a caller that changes it does not change
                // what the process declares.
                return new List<AccionProcesoAdicional>
                {
                     AccionProcesoAdicional.Gestion,
                     AccionProcesoAdicional.Comunes,
                     AccionProcesoAdicional.Addon
                };
            }
        }
        #endregion

        #region Clases
        /// <summary>
        /// Used only by RevisarAccesoGrup.
        /// </summary>
        InstalarBase _oInstalarBase = new InstalarBase();
        #endregion

        #region Metodos publicos

        /// <summary>
        /// The step methods take no parameters and read the group and action from fields, so both
        /// must be stored before dispatching. An action other than the three handled cases leaves
        /// the result false.
        /// </summary>
        public override bool _Execute(InfoGrupo toInfoGrupo, AccionProcesoAdicional toAction)
        {
            _oInfoGrupo = toInfoGrupo;
            _oAction = toAction;

            bool lbReturn = false;

            switch (_oAction)
            {
                case AccionProcesoAdicional.Comunes:
                    lbReturn = this.ExecuteProcesosComunes();
                    break;

                case AccionProcesoAdicional.Gestion:
                    lbReturn = this.ExecuteProcesosGestion();
                    break;

                case AccionProcesoAdicional.Addon:
                    lbReturn = this.ExecuteProcesosAddon();
                    break;
            }

            return lbReturn;
        }
        #endregion

        #region Metodos privados
        private bool ExecuteProcesosComunes()
        {
            bool lbReturn = true;

            Dictionary<string, string> loDictProcesos = new Dictionary<string, string>();
            // Keys are only the text shown in progress messages. Values are method names resolved
            // by Execute, and nameof keeps them matching the private methods when these are
            // renamed.
            loDictProcesos.Add(" de identificación de grupos de empresa por instalación", nameof(ActualizarGruposemp));
            loDictProcesos.Add(" de actualización de tipo de iva", nameof(this.ActualizarTiposImp));
            loDictProcesos.Add(" de revisión de tabla AccesoGrup", nameof(this.RevisarAccesoGrup));

            lbReturn = this.Execute(loDictProcesos);

            return lbReturn;
        }

        private bool ExecuteProcesosGestion()
        {
            bool lbReturn = true;

            // When _EjercicioPosicion(_oInfoGrupo, 2) is false, this database gets no Gestion work
            // and the action counts as done.
            if (!_EjercicioPosicion(_oInfoGrupo, 2))
            {
                return true;
            }

            Dictionary<string, string> loDictProcesos = new Dictionary<string, string>();
            loDictProcesos.Add("de actualización de la tabla MOD347I", nameof(ActualizarTablaMod347i));

            lbReturn = this.Execute(loDictProcesos);

            return lbReturn;
        }

        private bool ExecuteProcesosAddon()
        {
            bool lbReturn = true;

            Dictionary<string, string> loDictProcesos = new Dictionary<string, string>();

            // With an empty dictionary Execute loops over nothing and returns true.
            lbReturn = this.Execute(loDictProcesos);

            return lbReturn;
        }

        private bool Execute(Dictionary<string, string> toDictProcesos)
        {
            bool lbOK = true;

            Type oType = this.GetType();

            foreach (KeyValuePair<string, string> loProcess in toDictProcesos)
            {
                try
                {
                    // Steps are private instance methods, so NonPublic | Instance is required for
                    // the lookup, and they are invoked without arguments.
                    MethodInfo oMethodInfo = oType.GetMethod(loProcess.Value, BindingFlags.NonPublic | BindingFlags.Instance);
                    // Only a boxed false counts as failure. It is turned into an exception
                    // carrying DB.Error_Message so that the same catch reports it, and any other
                    // result is reported as done.
                    if (false.Equals(oMethodInfo?.Invoke(this, null)))
                    {
                        throw new InvalidOperationException(DB.Error_Message);
                    }
                    NotificarProgreso($"   El subproceso 'Proceso actualizacion {loProcess.Key}' se ha ejecutado correctamente.");
                }
                catch (Exception ex)
                {
                    // A failed step marks the whole run false, but the loop continues, so later
                    // steps still run.
                    lbOK = false;
                    NotificarProgreso($"(ERROR)    Se ha producido un error en el subproceso 'Proceso actualización {loProcess.Key}'.{ Environment.NewLine}" + ex.Message);
                }
            }
            return lbOK;
        }

        /// <summary>
        /// GRUPOSEMP
        /// </summary>
        /// <returns></returns>
        private bool ActualizarGruposemp()
        {
            bool lbReturn = true;
            string lcProceso = string.Empty;

            // Without the gruposemp table in ZALLAVIASYS there is nothing to tag.
            if (!DB._SQLExisteTabla("gruposemp", "zallaviasys"))
            {
                return true;
            }

            // Adding the NOT NULL column with a newid() default gives every existing row its own
            // generated identifier. The next block then makes that identifier the same across each
            // group.
            if (!DB._SQLExisteCampo("GRUPOSEMP", "ZALLAVIASYS", "IDSAGE50"))
            {
                lbReturn = DB.SQLExec($" ALTER TABLE [ZALLAVIASYS].[dbo].[gruposemp]   ADD IDSAGE50 CHAR(50) NOT NULL CONSTRAINT  [df__zallaviasys__gruposemp__idsage50]  DEFAULT (newid())");

                if (!lbReturn)
                {
                    NotificarProgreso($"(ERROR)    Se ha producido un error al crear el campo idsage50 en GRUPOSEMP {Environment.NewLine}{DB.Error_Message}");
                }
            }

            if (lbReturn)
            {
                DataTable loTab = new DataTable();

                // Self-join where B is any row flagged PRIPAL = 1 and A is the row whose CODIGO
                // equals B's CODPRIPAL. Each result pairs a principal code with the IDSAGE50 of
                // the principal's own row.
                DB.SQLExec($" SELECT B.CODPRIPAL, A.IDSAGE50 " +
                           $" FROM [ZALLAVIASYS].[dbo].[gruposemp] A " +
                           $" INNER JOIN [ZALLAVIASYS].[dbo].[gruposemp] B ON A.CODIGO = B.CODPRIPAL AND B.PRIPAL = 1 ", ref loTab);

                // Every row sharing that CODPRIPAL takes the principal's identifier. For example,
                // all rows with CODPRIPAL 'G1' get the IDSAGE50 of the row whose CODIGO is 'G1'. A
                // code appearing in several results is rewritten with the same value each time.
                foreach (DataRow loRow in loTab.Rows)
                {
                    DB.SQLExec($" UPDATE [ZALLAVIASYS].[dbo].[gruposemp]" +
                               $" SET IDSAGE50 = {DB.SQLString(loRow["IDSAGE50"])}" +
                               $" WHERE CODPRIPAL = {DB.SQLString(loRow["CODPRIPAL"])}");
                }
            }

            // A failure to create the column is only reported through NotificarProgreso. The
            // method returns true in every case, so Execute never marks this step as failed.
            return true;
        }

        private bool ActualizarTiposImp()
        {
            string lcProceso = string.Empty;
            // The WHERE still requires the old description, so once the row is changed it no
            // longer matches and running the step again changes nothing.
            return DB.SQLExec(
                "UPDATE " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "tiposimp") + @" 
                       SET 
                       descrip = 'Reducido' 
                       where tipo = 0 AND porc_imp = 5 AND descrip = 'Super reducido' "
                    );
        }

        private bool RevisarAccesoGrup()
        {
            // The step returns true regardless of what _RevisarTablaAccesogrup does.
            _oInstalarBase._RevisarTablaAccesogrup();
            return true;
        }

        /// <summary>
        /// Actualizar campos de cuentas a la tabla MOD347I
        /// </summary>
        private bool ActualizarTablaMod347i()
        {
            bool lbReturn = false;

            // Fills blank accounts of tipo 'R' rows from ivareper, matching on company and on
            // invoice number with both sides trimmed, so ' 12' matches '12 '.
            lbReturn = DB.SQLExec(
                "UPDATE " + DB.SQLDatabaseReal(_cDataBaseGestionDestino, "mod347i") +
                $@" set cuenta = reper.CUENTA
                                from {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "mod347i")} mod
                             INNER JOIN {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "ivareper")} reper on mod.EMPRESA = reper.EMPRESA and rtrim(ltrim(mod.NUMFRA)) = rtrim(ltrim(reper.NUMFRA))
                             WHERE mod.cuenta = '' and mod.tipo='R' "
                                                       );

            // A failure here is only logged as a warning, and the second update still runs.
            if (lbReturn == false)
            {
                Functions._SaveLog(Params._LogFile, $"Se ha producido al actualizar la tabla mod347i de la base de dados {_cDataBaseGestionDestino} ({DB.Error_Message})", false, true, eTiposAviso.Aviso);

            }

            // Runs after the ivareper update, so it reaches only rows whose cuenta is still ''. It
            // takes the account from iva_exen entries with tipo 2, matched on FACTURA.
            lbReturn = DB.SQLExec(
                    "UPDATE " + DB.SQLDatabaseReal(_cDataBaseGestionDestino, "mod347i") +
                    $@" set cuenta = exen.CUENTA
                         from {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "mod347i")} mod
                       INNER JOIN {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "iva_exen")} exen on mod.EMPRESA = exen.EMPRESA and rtrim(ltrim(mod.NUMFRA)) = rtrim(ltrim(exen.FACTURA)) and exen.tipo = 2
                              WHERE mod.cuenta = '' and mod.tipo='R' "
                                                          );

            if (lbReturn == false)
            {
                Functions._SaveLog(Params._LogFile, $"Se ha producido al actualizar la tabla mod347i de la base de dados {_cDataBaseGestionDestino} ({DB.Error_Message})", false, true, eTiposAviso.Aviso);

            }

            // The returned value comes from the second update only.
            return lbReturn;
        }

        #endregion

    }

}
