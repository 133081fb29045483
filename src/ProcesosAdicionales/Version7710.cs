/*
 * Runs the 7710 upgrade steps against the current exercise's management database and the shared
 * common database, depending on the action the installer passes to _Execute. _Execute stores the
 * group info and the action first, because the database-name properties and
 * ActualizarCampoSmallprof read that state. Each action builds a map from label to method name.
 * Execute resolves each method by reflection and invokes it in turn, logging a progress line per
 * step and turning a false return into a caught error.
 */
using System;
using System.Collections.Generic;
using Instalador.Clases;


namespace Instalador.ProcesosAdicionales
{
    public class Version7710 : ProcesoAdicionalBase
    {
        /// <summary>
        /// Null until _Execute assigns it; both database-name properties dereference it, so reading
        /// them before _Execute throws NullReferenceException.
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

        public override string _Descripcion => "Procesos actualización versión 7710";

        public override bool _EjecutarSiempre => false;

        public override TipoProcesoAdicional _TipoProceso => TipoProcesoAdicional.PostProceso;

        /// <summary>
        /// Addon is not in this list; its branch in _Execute does nothing and returns true.
        /// </summary>
        public override List<AccionProcesoAdicional> _AccionProcesoAdicional =>
            new List<AccionProcesoAdicional> { AccionProcesoAdicional.Comunes, AccionProcesoAdicional.Gestion };

        public override bool _Execute(InfoGrupo toInfoGrupo, AccionProcesoAdicional toAction)
        {
            _oInfoGrupo = toInfoGrupo;
            _oAction = toAction;
            bool lbReturn = false;

            // Any action other than these three leaves lbReturn false.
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

            // The key is only the label shown after 'Proceso actualizacion' in progress messages,
            // hence the leading space. The value must name a parameterless non-public instance
            // method for Execute to find it.
            var ldicProcesos = new Dictionary<string, string>
            {
                { " tabla modulos", nameof(ActualizarCampoSmallprof) }
            };

            // The result of Execute is returned, so this step reports failure when a sub-step
            // failed.
            lbReturn = Execute(ldicProcesos);

            return lbReturn;
        }

        private bool ExecuteProcesosGestion()
        {
            bool lbReturn = true;

            // The three steps run in the dictionary's enumeration order. A failing step does not
            // stop the later ones; it only makes Execute return false.
            var ldicProcesos = new Dictionary<string, string>
            {
                { " del porcentaje retención", nameof(ActualizarRetencion) },
                { " tabla programs", nameof(ActualizarCampoSmallprof) },
                { " campo logo", nameof(ActualizarCampoLogo) }
            };

            lbReturn = Execute(ldicProcesos);

            return lbReturn;
        }

        private bool ExecuteProcesosAddon()
        {
            bool lbReturn = true;

            return lbReturn;
        }

        /// <summary>
        /// Each step is looked up with NonPublic | Instance, which covers both the private methods
        /// and the protected internal ActualizarRetencion.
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
                    // Equals compares the boxed result, so only a bool false return matches; true
                    // or void results pass. The thrown message is DB.Error_Message, so the catch
                    // logs the database's last error. Exceptions raised inside the step arrive
                    // wrapped in TargetInvocationException, and that wrapper's Message is what
                    // gets logged.
                    if (loProceso != null && Equals(loProceso.Invoke(this, null), false))
                        throw new InvalidOperationException(DB.Error_Message);
                    NotificarProgreso($"   El subproceso 'Proceso actualizacion {ldicProc.Key}' se ha ejecutado correctamente.");
                }
                catch (Exception loErr)
                {
                    // One failed step clears the result, but the loop keeps running the remaining
                    // steps.
                    lbRetorno = false;
                    NotificarProgreso($"(ERROR)    Se ha producido un error en el subproceso 'Proceso actualización {ldicProc.Key}'." + Environment.NewLine + $"{loErr.Message}");
                }
            }
            return lbRetorno;
        }


        /// <summary>
        /// Copies the withholding percentage from tipo_ret into document rows that still have
        /// PORCEN_RET 0. It sends one SQL batch for the sales tables and one for the purchase
        /// tables.
        /// </summary>
        protected internal bool ActualizarRetencion()
        {
            string lcSql = string.Empty;
            // The step runs only when the current exercise is first or second in _dicEjer;
            // otherwise it is skipped and counts as successful.
            if (!NumeroEjercicio(2))
            {
                return true;
            }

            var ltAlias = new List<string>();
            ltAlias.Add("C_ALBVEN");
            ltAlias.Add("C_PRESUV");
            ltAlias.Add("C_PEDIVE");
            ltAlias.Add("C_ALBDEP");

            foreach (var lnAlias in ltAlias)
            {
                // Each pass appends one UPDATE ... FROM for a sales table. A row changes only when
                // its customer has a non-empty TIPO_RET whose RETENCION is above zero, and
                // existing non-zero percentages are never overwritten. Example: a C_ALBVEN row
                // with PORCEN_RET 0, for a customer whose type has RETENCION 15, ends with
                // PORCEN_RET 15.
                lcSql += $@"update  [{_cDataBaseGestionDestino}].[dbo].[{lnAlias}] SET PORCEN_RET = ret.RETENCION " + Environment.NewLine +
                         $@" FROM [{_cDataBaseGestionDestino}].[dbo].[{lnAlias}] alb " + Environment.NewLine +
                         $@" left join [{_cDataBaseGestionDestino}].[dbo].[clientes] cli on alb.CLIENTE = cli.CODIGO " + Environment.NewLine +
                         $@" inner join [{_cDataBaseGestionDestino}].[dbo].tipo_ret ret on cli.TIPO_RET = ret.CODIGO " + Environment.NewLine +
                         $@" where cli.TIPO_RET != '' and alb.PORCEN_RET = 0 and ret.retencion > 0; " + Environment.NewLine;
            }

            // A failed batch is only reported as progress text. The method still returns true at
            // the end, so Execute logs the step as completed.
            if (!DB.SQLExec(lcSql))
            {
                NotificarProgreso($"(ERROR)    Se ha producido un error en el subproceso 'ActualizarRetencion en ventas'." + Environment.NewLine +
                                $@"{DB.Error_Message}");
            }

            lcSql = "";
            var ltAlias2 = new List<string>();
            ltAlias2.Add("C_ALBCOM");
            ltAlias2.Add("C_PRECOM");
            ltAlias2.Add("C_PEDICO");
            ltAlias2.Add("C_DEPCOM");

            foreach (var lnAlias in ltAlias2)
            {
                // The same statement is built for the purchase tables, joined to proveed through
                // PROVEEDOR. These statements are separated only by their trailing semicolons.
                lcSql += $@"update  [{_cDataBaseGestionDestino}].[dbo].[{lnAlias}] SET PORCEN_RET = ret.RETENCION " + Environment.NewLine +
                         $@" FROM [{_cDataBaseGestionDestino}].[dbo].[{lnAlias}] alb " + Environment.NewLine +
                         $@" left join [{_cDataBaseGestionDestino}].[dbo].[proveed] pro on alb.PROVEEDOR = pro.CODIGO " + Environment.NewLine +
                         $@" inner join [{_cDataBaseGestionDestino}].[dbo].tipo_ret ret on pro.TIPO_RET = ret.CODIGO " + Environment.NewLine +
                         $@" where pro.TIPO_RET != '' and alb.PORCEN_RET = 0 and ret.retencion > 0; ";
            }
            if (!DB.SQLExec(lcSql))
            {
                NotificarProgreso($"(ERROR)    Se ha producido un error en el subproceso 'ActualizarRetencion en compras'." + Environment.NewLine +
                                $@"{DB.Error_Message}");
            }
            return true;
        }

        /// <summary>
        /// Returns whether the current database's 1-based position in _dicEjer's enumeration order
        /// is between 1 and tnPosicion. Example: with three entries and the current one third,
        /// lnPosicion reaches 3, 3 &lt;= 2 fails, and the result is false. If no entry matches,
        /// lnPosicion ends at the entry count, so with two or fewer entries the result is still
        /// true. An empty collection gives 0 and false.
        /// </summary>
        private bool NumeroEjercicio(int tnPosicion)
        {
            int lnPosicion = 0;
            foreach (var ldicEjer in _oInfoGrupo._dicEjer)
            {
                lnPosicion++;
                if (string.Compare(ldicEjer.Value._bd, _cDataBaseGestionDestino, true) == 0)
                {
                    break; // Salir del bucle cuando se encuentre el valor deseado
                }
            }
            if (lnPosicion > 0 && lnPosicion <= tnPosicion)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both actions share this method, and it branches on _oAction, so it must run after
        /// _Execute sets that field. Comunes marks the AMORTIZA and INFORAUT modules and Gestion
        /// marks the 'Amortizaciones' program, both with smallprof 10 and solucion 1.
        /// </summary>
        private bool ActualizarCampoSmallprof()
        {
            string lcSql = string.Empty;
            switch (_oAction)
            {
                case AccionProcesoAdicional.Comunes:
                    lcSql = $"UPDATE {DB.SQLDatabaseReal(_cDataBaseComunesDestino, "MODULOS")}" + Environment.NewLine +
                        $" SET smallprof = 10, solucion = 1 WHERE nombre='AMORTIZA' or nombre='INFORAUT';";
                    break;
                case AccionProcesoAdicional.Gestion:
                    lcSql += Environment.NewLine + $"UPDATE {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "PROGRAMS")}" + Environment.NewLine +
                        $" SET smallprof = 10, solucion = 1 WHERE nombre='Amortizaciones';";
                    break;
                default: break;
            }
            // lcSql is empty only when the action is neither Comunes nor Gestion; that case counts
            // as success without touching the database.
            if (string.IsNullOrWhiteSpace(lcSql))
            {
                return true;
            }
            else
            {
                return UpdateRows(lcSql);
            }
        }

        /// <summary>
        /// The affected-row count is read and discarded, so the result is only SQLExec's success
        /// flag.
        /// </summary>
        private bool UpdateRows(string tcSql)
        {
            int lnRows = 0;
            return (DB.SQLExec(tcSql, out lnRows));
        }

        /// <summary>
        /// Neither UPDATE has a WHERE clause, so every row of EMPRESA and ENTIDAD gets logo set to
        /// whatever DB.SQLString(null) renders.
        /// </summary>
        private bool ActualizarCampoLogo()
        {
            string lcSql = $" UPDATE {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "EMPRESA")}" + Environment.NewLine +
                $" SET logo = {DB.SQLString(null)};" + Environment.NewLine +
                $" UPDATE {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "ENTIDAD")}" + Environment.NewLine +
                $" SET logo = {DB.SQLString(null)}";

            if (string.IsNullOrWhiteSpace(lcSql))
            {
                return true;
            }
            else
            {
                return UpdateRows(lcSql);
            }
        }
    }
}
