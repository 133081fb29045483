/*
 * Runs the data updates for version 7790 after installation, for three targets: the shared Comunes
 * database, the per-year Gestion database and the offline add-on. _Execute stores the group and
 * action, then picks one of three name-to-method tables. It passes that table to Execute, which
 * finds each private step by reflection, invokes it and sends progress or error messages. Most
 * steps first query for data that a finished run would leave and return early when they find it,
 * so running them again changes nothing. The steps build their SQL as text through DB helpers and
 * read the Gestion and Comunes database names from _oInfoGrupo.
 */
#region Using...
using Criptografia;
using Instalador.Clases;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

#endregion

namespace Instalador.ProcesosAdicionales
{
    /// <summary>
    /// Has no constructor arguments or setup. Every call to _Execute replaces the shared state that
    /// all the step methods read.
    /// </summary>
    public class Version7790 : ProcesoAdicionalBase
    {
        #region Propiedades

        /// <summary>
        /// Set at the start of each _Execute call. All database names below are read from it, so no
        /// step may run before _Execute has assigned it.
        /// </summary>
        private InfoGrupo _oInfoGrupo;
        #region BdDestino

        /// <summary>
        /// Database of the current exercise. If _EjercicioActual is null, reading this property
        /// throws a NullReferenceException, which is why ActivacionAutoAddonComunicados resolves
        /// its Gestion database by its own route.
        /// </summary>
        private string _cDataBaseGestionDestino
        {
            get { return _oInfoGrupo._EjercicioActual._bd; }
        }

        /// <summary>
        /// Database of the group's Comunes data. Steps use it for USUARIOS, opcemp, ejercici,
        /// CONFIG and other group-wide tables.
        /// </summary>
        private string _cDataBaseComunesDestino
        {
            get { return _oInfoGrupo._ComunesInfo._bd; }
        }

        #endregion

        /// <summary>
        /// Fixed text. Execute also adds it to the message when a dictionary names a method that
        /// does not exist.
        /// </summary>
        public override string _Descripcion
        {
            get { return "Procesos actualización versión 7790"; }
        }

        public override bool _EjecutarSiempre
        {
            get { return false; }
        }

        public override TipoProcesoAdicional _TipoProceso
        {
            get { return TipoProcesoAdicional.PostProceso; }
        }

        /// <summary>
        /// Builds a new list on every read. It holds the same three actions that the switch in
        /// _Execute handles.
        /// </summary>
        public override List<AccionProcesoAdicional> _AccionProcesoAdicional
        {
            get
            {
                return new List<AccionProcesoAdicional>()
                {
                    AccionProcesoAdicional.Gestion,
                    AccionProcesoAdicional.Comunes,
                    AccionProcesoAdicional.Addon
                };
            }
        }
        #endregion

        #region Metodos

        /// <summary>
        /// Entry point. Returns the combined result of every step run for the requested action, and
        /// false for any action value not in the switch.
        /// </summary>
        public override bool _Execute(InfoGrupo toInfoGrupo, AccionProcesoAdicional toAction)
        {
            // Both fields must be set before dispatch, because the step methods take no parameters
            // and read the group and action only from these fields.
            _oInfoGrupo = toInfoGrupo;
            _oAction = toAction;

            bool lbReturn = false;

            // Each case builds its own dictionary of steps, so one action never runs the steps of
            // another.
            switch (_oAction)
            {
                case AccionProcesoAdicional.Comunes:
                    lbReturn = ExecuteProcesosComunes();
                    break;
                case AccionProcesoAdicional.Gestion:
                    lbReturn = ExecuteProcesosGestion();
                    break;
                case AccionProcesoAdicional.Addon:
                    lbReturn = ExecuteProcesosAddon();
                    break;
            }

            return lbReturn;

        }

        #region Procesos por bbdd

        /// <summary>
        /// Comunes steps. Each key is the text shown in progress messages and each value is the
        /// exact name of a private method in this class.
        /// </summary>
        private bool ExecuteProcesosComunes()
        {
            bool lbReturn = true;

            // Keys must be unique, because a duplicate key makes the collection initializer throw
            // an ArgumentException before any step runs.
            var loDictionary = new Dictionary<string, string>
            {
                { " de actualización de configuración SMTP de copias de seguridad", "ActualizarBackupConfig" },
                { " de actualización del cambio nomenclatura formas de cobro/pago RECC", "ActualizarFormasCobro" },
                { " de activación automática de addon virtual de comunicados", "ActivacionAutoAddonComunicados" },
                { " de revisar escritorio Servicios Conectados","RevisarEscritorio" },
            };

            lbReturn = Execute(loDictionary);

            return lbReturn;
        }

        /// <summary>
        /// Gestion steps for the current exercise's database. They rewrite EOS, ALB_FPAG, C_COMUNI
        /// and PLTCOMU data.
        /// </summary>
        private bool ExecuteProcesosGestion()
        {
            bool lbReturn = true;

            var loDictionary = new Dictionary<string, string>
            {
                { "de actualización de nuevos campos FECHA, FECHA_ASI, FECHAOPER en tabla EOS de GESTION", "ActualizarNuevosCamposFechaEos" },
                { "de actualización de nuevos campos LIQUIDACIO, EJER_LIQ, LIQ_OP, EJERLIQ_OP en tabla EOS de GESTION", "ActualizarNuevosCamposLiquidacionEos" },
                { "de actualización de nuevo campo LINEA en GESTION!ALB_FPAG", "ActualizarLineaAlbFpag" },
                { "de actualización de nuevo campo NOMBRE en GESTION!C_COMUNI", "ActualizarNombreComunica" },
                { "de actualización de nuevo campo OBSERVACIONES en GESTION!C_COMUNI", "ActualizarObservacionesComunica" },
                { "de actualización de nuevo campo TIPO_PLAN en GESTION!PLTCOMU", "ActualizarTipoPlantillaPltComu" },
                { "de actualización de nuevo campo TIPO_PLAN en GESTION!C_COMUNI", "ActualizarTipoPlantillaCComuni" },
                { "de actualización de nuevo campo DESTTARIOS en GESTION!PLTCOMU", "ActualizarTipoDestPlantilla" },
                { "de actualización de campo existente IMP_CDEST en GESTION!C_COMUNI", "ActualizarImpCDestComunica" },
            };

            lbReturn = Execute(loDictionary);

            return lbReturn;
        }

        /// <summary>
        /// Add-on step. It has a single entry, which copies the SUPERVISOR SMTP settings to the
        /// offline add-on when that add-on has a database.
        /// </summary>
        private bool ExecuteProcesosAddon()
        {
            bool lbReturn = true;

            var loDictionary = new Dictionary<string, string>
            {
                { " de importación de configuración SMTP de Usuario SUPERVISOR a OFFLINE", "ActualizarOfflineConfigSmtp" },
            };

            lbReturn = Execute(loDictionary);

            return lbReturn;
        }

        #endregion

        #region Procesos

        /// <summary>
        /// Runs the steps in the order the dictionary enumerates them. One failing step does not
        /// stop the rest, but the overall result becomes false and stays false.
        /// </summary>
        private bool Execute(Dictionary<string, string> toDictProcesos)
        {
            bool lbReturn = true;
            // GetType returns the runtime type, so the reflection lookup finds the private methods
            // declared in this class.
            Type loType = this.GetType();

            foreach (KeyValuePair<string, string> loValue in toDictProcesos)
            {
                try
                {
                    // Methods are looked up by name among private instance members, so each
                    // dictionary value must match a method name exactly. A missing method is only
                    // reported and does not turn the result to false. A step that returns false
                    // fails as an exception does.
                    MethodInfo loMethod = loType.GetMethod(loValue.Value, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    // The null-conditional skips Invoke when no method was found, and
                    // false.Equals(null) is false, so a missing method never reaches the throw. A
                    // step that returns false throws here, with DB.Error_Message as its text, and
                    // lands in the catch. An exception thrown inside a step arrives wrapped in a
                    // TargetInvocationException, whose Message is sent to NotificarProgreso.
                    if (false.Equals(loMethod?.Invoke(this, null)))
                    {
                        throw new InvalidOperationException(DB.Error_Message);
                    }

                    // This check comes after the invoke, so it only decides which message to send
                    // once the step has finished or was not found.
                    if (loMethod == null)
                    {
                        NotificarError("El método " + loValue.Value + " no existe en " + _Descripcion);
                    }
                    else
                    {
                        NotificarProgreso("   El subproceso 'Proceso actualizacion " + loValue.Key + "' se ha ejecutado correctamente.");
                    }
                    
                }
                catch (Exception ex)
                {
                    // Any failure of one step sets this, but the loop goes on to the next entry.
                    lbReturn = false;
                    NotificarProgreso("(ERROR)    Se ha producido un error en el subproceso " +
                                       "'Proceso actualización " + loValue.Key + "'." +
                                       Environment.NewLine + ex.Message);
                }
            }

            return lbReturn;
        }

        /// <summary>
        /// Fills the EOS date columns FECHA_ASI, FECHAOPER and FECHA from the entry, invoice and
        /// exemption tables. Returns true in every path, so failures inside it only come out as
        /// exceptions.
        /// </summary>
        private bool ActualizarNuevosCamposFechaEos()
        {
            DataTable loDatatable = new DataTable();
            StringBuilder loSql = new StringBuilder();

            // Guard query. An EOS row with either date already set means the step ran before.
            loSql.Append($"SELECT FECHAOPER, FECHA FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "EOS")} " +
                                        $"WHERE FECHAOPER IS NOT NULL or FECHA IS NOT NULL");
            DB.SQLExec(loSql.ToString(), ref loDatatable, 0, false);

            // After DB.SQLExec, a null table or any row in it makes the step return before any
            // update runs. An empty, non-null table lets it go on.
            if(loDatatable == null || loDatatable.Rows.Count > 0)
            {
                Functions._DisposeDatatable(loDatatable);

                return true;
            }

            loSql.Clear();
            // First update: copies each entry's asientos.fecha into fecha_asi. It must run before
            // the two fallback updates further down, because they read fecha_asi.
            loSql.Append($"update e set " +
                                $"e.fecha_asi=a.fecha " +
                                $"from {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "eos")} e inner join " +
                                $"{DB.SQLDatabaseReal(_cDataBaseGestionDestino, "asientos")} a on e.empresa=a.empresa and e.asi=a.asi");

            DB.SQLExec(loSql.ToString());

            loSql.Clear();
            // For tipo=0 rows with both an invoice and a supplier, this groups matches in ivasopor
            // and iva_exen tipo 1 by company, invoice, supplier and entry. It takes the MAX of
            // each date built through DB.SQLNvl and writes them to the matching EOS rows, whatever
            // those rows already hold.
            loSql.Append($"update e1 set " +
                                $"e1.fechaoper = tmp.fechaoper, " +
                                $"e1.fecha = tmp.fecha " +
                                $"from {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "eos")} e1 inner join " +
                                $"(select e.empresa, e.factura, a.proveedor as cuenta, e.asi, " +
                                $"MAX({DB.SQLNvl("ivasop.fechaoper", DB.SQLNvl("ivaex.fechaoper", "null"))}) as fechaoper, " +
                                $"MAX({DB.SQLNvl("ivasop.fecha", DB.SQLNvl("ivaex.fecha", "null"))}) as fecha " +
                                $"FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "eos")} e inner join " +
                                $"{DB.SQLDatabaseReal(_cDataBaseGestionDestino, "asientos")} a on e.empresa=a.empresa and e.asi=a.asi and e.tipo=0 and a.factura!=\' \' and a.proveedor!=\' \' " +
                                $"left join {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "ivasopor")} ivasop on a.empresa=ivasop.empresa and a.factura=ivasop.numfra and a.proveedor=ivasop.cuenta " +
                                $"left join {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "iva_exen")} ivaex on a.empresa=ivaex.empresa and a.factura=ivaex.factura and a.proveedor=ivaex.cuenta and ivaex.tipo=1 " +
                                $"where e.tipo=0 and a.factura!=\' \' and a.proveedor!=\' \' and (ivasop.numfra is not null or ivaex.factura is not null) "+
                                $"group by e.empresa, e.factura, a.proveedor, e.asi) tmp " +
                                $"on e1.empresa=tmp.empresa and e1.factura=tmp.factura and e1.asi=tmp.asi and e1.tipo=0 and e1.factura!=\' \'");

            DB.SQLExec(loSql.ToString());

            loSql.Clear();
            // Fallback for tipo=0 invoice rows that still have a null FECHAOPER or FECHA after the
            // previous update. Each column is rebuilt through DB.SQLNvl from its own value and
            // fecha_asi. Rows whose fecha_asi is null are left as they are.
            loSql.Append($"update e set " +
                                $"e.fechaoper = {DB.SQLNvl("e.fechaoper", "e.fecha_asi")}, " +
                                $"e.fecha = {DB.SQLNvl("e.fecha", "e.fecha_asi")} " +
                                $"from {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "eos")} e " +
                                $"where e.tipo=0 and e.factura!=\' \' and (e.fechaoper is null or e.fecha is null) " +
                                $"and e.fecha_asi is not null");

            DB.SQLExec(loSql.ToString());

            loSql.Clear();
            // Same idea for tipo=1 rows, but it uses ivareper and iva_exen tipo 2. ivareper is
            // matched only on the first ten characters of the entry's invoice, so a factura of
            // "ABCDEFGHIJKL" looks for numfra "ABCDEFGHIJ".
            loSql.Append($"update e1 set " +
                                $"e1.fechaoper = tmp.fechaoper, " +
                                $"e1.fecha = tmp.fecha " +
                                $"from {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "eos")} e1 inner join " +
                                $"(select e.empresa, e.factura, e.asi, " +
                                $"MAX({DB.SQLNvl("ivarep.fechaoper", DB.SQLNvl("ivaex.fechaoper", "null"))}) as fechaoper, " +
                                $"MAX({DB.SQLNvl("ivarep.fecha", DB.SQLNvl("ivaex.fecha", "null"))}) as fecha " +
                                $"FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "eos")} e inner join " +
                                $"{DB.SQLDatabaseReal(_cDataBaseGestionDestino, "asientos")} a on e.empresa=a.empresa and e.asi=a.asi and e.tipo=1 and a.factura!=\' \' " +
                                $"left join {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "ivareper")} ivarep on ivarep.empresa=a.empresa and ivarep.numfra=left(a.factura,10) " +
                                $"left join {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "iva_exen")} ivaex on a.empresa=ivaex.empresa and a.factura=ivaex.factura and ivaex.tipo=2 " +
                                $"where e.tipo=1 and a.factura!=\' \'  and (ivarep.numfra is not null or ivaex.factura is not null) " +
                                $"group by e.empresa, e.factura, e.asi) tmp " +
                                $"on e1.empresa=tmp.empresa and e1.factura=tmp.factura and e1.asi=tmp.asi and e1.tipo=1 and e1.factura!=\' \'");

            DB.SQLExec(loSql.ToString());

            loSql.Clear();
            // Fallback for tipo=1 rows that are still missing a date after the ivareper update. It
            // follows the same rule as the tipo=0 fallback.
            loSql.Append($"update e set " +
                                $"e.fechaoper = {DB.SQLNvl("e.fechaoper", "e.fecha_asi")}, " +
                                $"e.fecha = {DB.SQLNvl("e.fecha", "e.fecha_asi")} " +
                                $"from {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "eos")} e " +
                                $"where e.tipo=1 and e.factura!=\' \' and (e.fechaoper is null or e.fecha is null) " +
                                $"and e.fecha_asi is not null");

            DB.SQLExec(loSql.ToString());

            // The results of the DB.SQLExec calls above are not checked, so this step reports
            // success once its guard has passed.
            return true;
        }


        /// <summary>
        /// Fills the liquidation columns of EOS in two parts. Invoice rows take their values from
        /// the VAT tables. Rows without an invoice are then given the first settled VAT period
        /// whose end date covers their entry date.
        /// </summary>
        private bool ActualizarNuevosCamposLiquidacionEos()
        {
            DataTable loDatatable = new DataTable();
            StringBuilder loSql = new StringBuilder();

            // Guard query. Any EOS row whose LIQUIDACIO or LIQ_OP is non-zero means the step ran
            // before, and the method returns true at once.
            loSql.Append($"SELECT LIQUIDACIO, LIQ_OP FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "EOS")} " +
                                        $"WHERE LIQUIDACIO != 0 OR LIQ_OP != 0");
            DB.SQLExec(loSql.ToString(), ref loDatatable, 0, false);

            if (loDatatable == null || loDatatable.Rows.Count > 0)
            {
                Functions._DisposeDatatable(loDatatable);

                return true;
            }

            loSql.Clear();
            // For tipo=0 invoice rows still at LIQUIDACIO=0 and LIQ_OP=0, this takes the MAX of
            // each liquidation column from ivasopor or iva_exen tipo 1. Only matches with at least
            // one non-zero liquidation value count, so rows with no such source keep their zeros.
            loSql.Append($"update e1 set " +
                                $"e1.liquidacio = tmp.liquidacio, " +
                                $"e1.ejer_liq = tmp.ejer_liq , " +
                                $"e1.liq_op = tmp.liq_op , " +
                                $"e1.ejerliq_op = tmp.ejerliq_op " +
                                $"from {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "eos")} e1 inner join " +
                                $"(select e.empresa, e.factura, a.proveedor as cuenta, e.asi, " +
                                $"MAX({DB.SQLNvl("ivasop.liquidacio", DB.SQLNvl("ivaex.liquidacio", "0"))}) as liquidacio," +
                                $"MAX({DB.SQLNvl("ivasop.ejer_liq", DB.SQLNvl("ivaex.ejer_liq", "0"))}) as ejer_liq," +
                                $"MAX({DB.SQLNvl("ivasop.liq_op", DB.SQLNvl("ivaex.liq_op", "0"))}) as liq_op," +
                                $"MAX({DB.SQLNvl("ivasop.ejerliq_op", DB.SQLNvl("ivaex.ejerliq_op", "0"))}) as ejerliq_op " +
                                $"FROM { DB.SQLDatabaseReal(_cDataBaseGestionDestino, "eos")} e inner join " +
                                $"{DB.SQLDatabaseReal( _cDataBaseGestionDestino, "asientos")} a on e.empresa=a.empresa and e.asi=a.asi and e.tipo=0 and e.factura!=' ' and e.liquidacio=0 and e.liq_op=0 " +
                                $"left join { DB.SQLDatabaseReal(_cDataBaseGestionDestino, "ivasopor")} ivasop on a.empresa=ivasop.empresa and a.factura=ivasop.numfra and a.proveedor=ivasop.cuenta " +
                                $"left join { DB.SQLDatabaseReal(_cDataBaseGestionDestino, "iva_exen")} ivaex on a.empresa=ivaex.empresa and a.factura=ivaex.factura and a.proveedor=ivaex.cuenta and ivaex.tipo=1 " +
                                $"where e.tipo=0 and e.factura!=' ' and e.liquidacio=0 and e.liq_op=0  " +
                                $"and (ivasop.numfra is not null or ivaex.factura is not null) " +
                                $"and (ivasop.liquidacio!=0 or ivasop.liq_op!=0 or ivaex.liquidacio!=0 or ivaex.liq_op!=0) " +
                                $"group by e.empresa, e.factura, a.proveedor, e.asi) tmp " +
                                $"on e1.empresa=tmp.empresa and e1.factura=tmp.factura and e1.asi=tmp.asi and e1.tipo=0 and e1.factura!=' ' " +
                                $"and e1.liquidacio=0 and e1.liq_op=0");

            DB.SQLExec(loSql.ToString());

            loSql.Clear();
            // Same update for tipo=1 rows. It reads ivareper, matched on the first ten characters
            // of the invoice, together with iva_exen tipo 2.
            loSql.Append($"update e1 set " +
                                $"e1.liquidacio = tmp.liquidacio, " +
                                $"e1.ejer_liq = tmp.ejer_liq , " +
                                $"e1.liq_op = tmp.liq_op , " +
                                $"e1.ejerliq_op = tmp.ejerliq_op " +
                                $"from {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "eos")} e1 inner join " +
                                $"\r\n                            (select e.empresa, e.factura, e.asi," +
                                $"MAX({DB.SQLNvl("ivarep.liquidacio", DB.SQLNvl("ivaex.liquidacio", "0"))}) as liquidacio," +
                                $"MAX({DB.SQLNvl("ivarep.ejer_liq", DB.SQLNvl("ivaex.ejer_liq", "0"))}) as ejer_liq," +
                                $"MAX({DB.SQLNvl("ivarep.liq_op", DB.SQLNvl("ivaex.liq_op", "0"))}) as liq_op," +
                                $"MAX({DB.SQLNvl("ivarep.ejerliq_op", DB.SQLNvl("ivaex.ejerliq_op", "0"))}) as ejerliq_op  " +
                                $"FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "eos")} e inner join " +
                                $"{DB.SQLDatabaseReal(_cDataBaseGestionDestino, "asientos")} a on e.empresa=a.empresa and e.asi=a.asi and e.tipo=1 and e.factura!=' ' and e.liquidacio=0 and e.liq_op=0 " +
                                $"left join {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "ivareper")} ivarep on ivarep.empresa=a.empresa and ivarep.numfra=left(a.factura,10) " +
                                $"left join {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "iva_exen")} ivaex on a.empresa=ivaex.empresa and a.factura=ivaex.factura and ivaex.tipo=2 " +
                                $"where e.tipo=1 and e.factura!=' ' and e.liquidacio=0 and e.liq_op=0  " +
                                $"and (ivarep.numfra is not null or ivaex.factura is not null) " +
                                $"and (ivarep.liquidacio!=0 or ivarep.liq_op!=0 or ivaex.liquidacio!=0 or ivaex.liq_op!=0) " +
                                $"group by e.empresa, e.factura, e.asi) tmp " +
                                $"on e1.empresa=tmp.empresa and e1.factura=tmp.factura and e1.asi=tmp.asi and e1.tipo=1 and " +
                                $"e1.factura!=' ' and e1.liquidacio=0 and e1.liq_op=0");

            DB.SQLExec(loSql.ToString());

            DataTable loDatatableEmpGestion = new DataTable();

            DataTable loDatatiCol = new DataTable();
            bool lbEjercicioPartido = false;
            string lcEmpresa = string.Empty;
            // The exercise year is the first four characters of the Gestion database name: a name
            // that starts with 2024 gives 2024. If those characters are not digits,
            // Convert.ToInt32 throws and Execute counts the step as failed.
            int lnEjercicio = Convert.ToInt32(_cDataBaseGestionDestino.Trim().Substring(0, 4));

            loSql.Clear();
            // Only companies of TIPO='Normal' are processed. The loop below runs once for each row
            // returned here.
            loSql.Append($"SELECT CODIGO FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "EMPRESA")} WHERE TIPO='Normal'");

            DB.SQLExec(loSql.ToString(), ref loDatatableEmpGestion, 0, false);

            foreach (var lvEmpresa in loDatatableEmpGestion.Rows)
            {
                lcEmpresa = Convert.ToString(((DataRow)lvEmpresa)["codigo"]);

                loSql.Clear();
                loSql.Append($"SELECT ESTADO FROM {DB.SQLDatabaseReal(_cDataBaseComunesDestino, "opcemp")} WHERE EMPRESA={DB.SQLString(lcEmpresa)} AND TIPO_OPC=9008");

                DB.SQLExec(loSql.ToString(), ref loDatatiCol, 0, false);

                // The split-year flag is the estado of the first opcemp row with TIPO_OPC=9008 for
                // this company. It is false when no such row exists.
                lbEjercicioPartido = loDatatiCol.Rows.Count > 0 ? Convert.ToBoolean(loDatatiCol.Rows[0]["estado"]) : false;

                //Esta tabla contendrá uno o más Periodos de Iva para la empresa.
                DataTable loDataPeriodosIva = periodosIva(lcEmpresa, lnEjercicio, lbEjercicioPartido);
                

                int lnPeriodo = 0;
                DateTime ldReper = new DateTime();
                DateTime ldSopor = new DateTime();
                string lcSentencia = string.Empty;

                //Se recorren los periodos ordenados de forma ascendente por Periodo
                foreach (DataRow lrPeriodosIva in loDataPeriodosIva.Rows)
                {

                    // Periods arrive in ascending order. Every UPDATE below only touches rows
                    // still at LIQUIDACIO=0 and LIQ_OP=0, so the first period whose date reaches a
                    // row claims it. With periods 1 (ending 31 March) and 2 (ending 30 June), a
                    // row dated 10 February gets 1 and is then skipped by period 2. A row dated 15
                    // May gets 2. A period numbered 0 would leave its rows at zero, so a later
                    // period could still claim them.
                    lnPeriodo = Convert.ToInt32(lrPeriodosIva["periodo"]);
                    ldReper = Convert.ToDateTime(lrPeriodosIva["reper"]);
                    ldSopor = Convert.ToDateTime(lrPeriodosIva["sopor"]);

                    // Both liquidation columns get the same period number. The exercise columns
                    // are added only in split-year mode, with the year taken from the database
                    // name.
                    lcSentencia = string.Format("SET LIQUIDACIO={0}, LIQ_OP={1} ", lnPeriodo, lnPeriodo);

                    if (lbEjercicioPartido)
                    {
                        lcSentencia += string.Format(", EJER_LIQ={0}, EJERLIQ_OP={1} ", lnEjercicio, lnEjercicio);
                    }

                    loSql.Clear();
                    // Rows of tipo=0 without an invoice are compared against the period's sopor
                    // date.
                    loSql.Append($"UPDATE {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "eos")} \r\n" +
                                    $"                                {lcSentencia}\r\n" +
                                    $"                                WHERE EMPRESA={DB.SQLString(lcEmpresa)} AND TIPO=0 AND FACTURA=' ' AND LIQUIDACIO=0 AND LIQ_OP=0 \r\n" +
                                    $"                                AND FECHA_ASI<={DB.SQLString(ldSopor)}");
    
                    DB.SQLExec(loSql.ToString());

                    loSql.Clear();
                    // Rows of tipo=1 without an invoice are compared against the period's reper
                    // date instead.
                    loSql.Append($"UPDATE {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "eos")} \r\n" +
                                    $"                                {lcSentencia}\r\n" +
                                    $"                                WHERE EMPRESA={DB.SQLString(lcEmpresa)} AND TIPO=1 AND FACTURA=' ' AND LIQUIDACIO=0 AND LIQ_OP=0 \r\n" +
                                    $"                                AND FECHA_ASI<={DB.SQLString(ldReper)}");
                    DB.SQLExec(loSql.ToString());
                }
                // The periods table is created anew for each company by periodosIva, so it is
                // passed to Functions._DisposeDatatable inside the company loop.
                Functions._DisposeDatatable(loDataPeriodosIva);
            }

            return true;
        }


        /// <summary>
        /// Obtiene los periodos de iva por empresa recibida por parámetro
        /// </summary>
        /// <param name="tcEmpresa">Empresa a consultar</param>
        /// <param name="tnEjercicio">Ejercicio</param>
        /// <param name="tlEjercicioPartido">Indica si se trata de Ejercicio partido</param>
        /// <returns>Retorna los datos de los periodos de Iva</returns>
        private DataTable periodosIva(string tcEmpresa, int tnEjercicio, bool tlEjercicioPartido)
        {
            DataTable loDataPeriodosIva = new DataTable();
            StringBuilder loSql = new StringBuilder();
            // Without split years, the periods come from data_iva in the Gestion database joined
            // to llis_per, and only those with liquidado true are kept. The year parameter is not
            // used in this branch.
            if(!tlEjercicioPartido)
            {
                loSql.Append($"SELECT d.empresa, d.periodo, d.reper, d.sopor, ll.liquidado \r\n" +
                                $"                                FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "data_iva")} d\r\n" +
                                $"                                INNER JOIN {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "llis_per")} ll \r\n" +
                                $"                                on d.empresa=ll.empresa and d.periodo=ll.periodo \r\n" +
                                $"                                WHERE d.EMPRESA={DB.SQLString(tcEmpresa)} and ll.liquidado={DB.SQLTrue()}  \r\n" +
                                $"                                ORDER BY d.periodo");

                DB.SQLExec(loSql.ToString(), ref loDataPeriodosIva, 0, false);
            }
            else
            {
                // With split years, the periods come from data_iv2 in the Comunes database,
                // filtered by company and exercise year. Both branches return the columns periodo,
                // reper and sopor that the caller reads.
                loSql.Append(string.Format("SELECT d.empresa, d.periodo, d.reper, d.sopor, d.liquidado \r\n" +
                                "                                FROM {0} d\r\n" +
                                "                                WHERE d.EMPRESA={1} and d.EJERCICIO={2} and d.liquidado={3} \r\n" +
                                "                                ORDER BY d.periodo", DB.SQLDatabaseReal(_cDataBaseComunesDestino, "data_iv2"),
                                DB.SQLString(tcEmpresa), tnEjercicio, DB.SQLTrue()));

                DB.SQLExec(loSql.ToString(), ref loDataPeriodosIva, 0, false);
            }

            return loDataPeriodosIva;
        }

        /// <summary>
        /// Numbers the LINEA column of ALB_FPAG within each delivery note, counting from 1 in GIRO
        /// order.
        /// </summary>
        private bool ActualizarLineaAlbFpag()
        {
            DataTable loDatatableContAlbFpag = new DataTable();
            DataTable loDatatableDatosAlbFpag = new DataTable();
            StringBuilder loSql = new StringBuilder();

            //Consultamos la tabla de pagos de albaranes para saber si tenemos alguna línea ya con datos
            //Si tenemos alguna línea con datos significa que el proceso de actualización se ha ejecutado correctamente con anterioridad
            //Por tanto no es necesario ejecutarlo de nuevo
            loSql.Append($"SELECT EMPRESA, NUMERO, LETRA, GIRO, LINEA FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "ALB_FPAG")} " +
                                        $"WHERE LINEA!=0");
            DB.SQLExec(loSql.ToString(), ref loDatatableContAlbFpag, 0, false);

            // A null table or any row with LINEA!=0 counts as already done. A table with rows but
            // only zeros in LINEA goes on to renumbering.
            if (loDatatableContAlbFpag == null || loDatatableContAlbFpag.Rows.Count > 0)
            {
                Functions._DisposeDatatable(loDatatableContAlbFpag);

                return true;
            }
            //Consultamos los datos de la tabla de pagos de albaranes para poder actualizar lo que no estuviera actualizado
            loSql.Clear();
            // The ORDER BY is what makes the counting below correct, since consecutive rows of the
            // same company, number and letter form one group. Rows with a blank EMPRESA or NUMERO
            // are never numbered.
            loSql.Append($"SELECT EMPRESA, NUMERO, LETRA, GIRO FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "ALB_FPAG")} " +
                                        $"WHERE EMPRESA!=\' \' AND NUMERO!=\' \'  " +
                                        $"ORDER BY EMPRESA, NUMERO, LETRA, GIRO");

            DB.SQLExec(loSql.ToString(), ref loDatatableDatosAlbFpag, 0, false);

            // When no rows qualify, the method returns at once and the guard table is never passed
            // to Functions._DisposeDatatable.
            if (loDatatableDatosAlbFpag.Rows.Count == 0)
            {
                return true;
            }

            // These fields hold the key of the previous row. They start empty, so the first row
            // always opens a new group.
            string lcEmpresaAnterior = "";
            string lcNumeroAnterior = "";
            string lcLetraAnterior = "";
            int lnContador = 0;
            int lnGiro = 0;

            //Se actualiza la columna de la nueva línea de la tabla ALB_FPAG
            foreach (DataRow dtrow in loDatatableDatosAlbFpag.Rows)
            {
                // A change in any of the three key columns restarts the counter. Rows
                // (01,A1,X,giro 1), (01,A1,X,giro 2) and (01,A2,X,giro 1) get LINEA 1, 2 and 1.
                if (System.Convert.ToString(dtrow["empresa"]) != lcEmpresaAnterior ||
                    System.Convert.ToString(dtrow["numero"]) != lcNumeroAnterior ||
                    System.Convert.ToString(dtrow["letra"]) != lcLetraAnterior)
                {
                    lcEmpresaAnterior = System.Convert.ToString(dtrow["empresa"]);
                    lcNumeroAnterior = System.Convert.ToString(dtrow["numero"]);
                    lcLetraAnterior = System.Convert.ToString(dtrow["letra"]);
                    lnContador = 1;
                }
                else
                {
                    lnContador++;
                }

                // GIRO is used only to pick the single row to update and does not affect the
                // numbering itself.
                lnGiro = Convert.ToInt32(dtrow["giro"]);

                loSql.Clear();
                // Issues one UPDATE per row, keyed by company, number, letter and giro, with the
                // counter value worked out above.
                loSql.Append(string.Format("UPDATE {0} \r\n" +
                                "                                SET LINEA = {1} \r\n" +
                                "                                WHERE EMPRESA={2} and \r\n" +
                                "                                NUMERO={3} and \r\n" +
                                "                                LETRA={4} and \r\n" +
                                "                                GIRO={5}", DB.SQLDatabaseReal(_cDataBaseGestionDestino, "ALB_FPAG"),
                                lnContador, DB.SQLString(lcEmpresaAnterior), DB.SQLString(lcNumeroAnterior),
                                DB.SQLString(lcLetraAnterior), lnGiro));

                DB.SQLExec(loSql.ToString());
            }

            Functions._DisposeDatatable(loDatatableContAlbFpag);
            Functions._DisposeDatatable(loDatatableDatosAlbFpag);

            return true;
        }

        /// <summary>
        /// Copies ASUNTO into NOMBRE in C_COMUNI, but only while no row has a NOMBRE yet.
        /// </summary>
        private bool ActualizarNombreComunica()
        {
            DataTable loDatatableContComunica = new DataTable();
            StringBuilder loSql = new StringBuilder();

            //Consultamos la tabla de asuntos de comunicados para saber si tenemos algun NOMBRE informado
            //Si lo tenemos significa que el proceso de actualización se ha ejecutado correctamente con anterioridad
            //Por tanto no es necesario ejecutarlo de nuevo
            loSql.Append($"SELECT CODIGO, NOMBRE FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "C_COMUNI")} " +
                                        $"WHERE NOMBRE!=\'\'");
            DB.SQLExec(loSql.ToString(), ref loDatatableContComunica, 0, false);

            if (loDatatableContComunica == null || loDatatableContComunica.Rows.Count > 0)
            {
                Functions._DisposeDatatable(loDatatableContComunica);

                return true;
            }

            //Se actualiza la columna NOMBRE de la tabla C_COMUNI con lo que había en la columna ASUNTO
            loSql.Clear();
            // Only rows with an empty NOMBRE are changed. Rows the guard found filled would have
            // made the method return earlier.
            loSql.Append($"UPDATE {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "C_COMUNI")} " +
                                        $"SET NOMBRE=ASUNTO " +
                                        $"WHERE NOMBRE=\'\'");

            DB.SQLExec(loSql.ToString());

            Functions._DisposeDatatable(loDatatableContComunica);

            return true;
        }

        /// <summary>
        /// Turns RTF text stored in C_COMUNI.OBSERVACIO into plain text and keeps paragraph breaks
        /// as line breaks. All updates are sent in a single DB.SQLExec call, whose result becomes
        /// the step's result.
        /// </summary>
        private bool ActualizarObservacionesComunica()
        {
            DataTable loDatatable = new DataTable();
            StringBuilder loSql = new StringBuilder();
            // A single Windows Forms RichTextBox is reused for every row to convert the RTF to
            // text.
            RichTextBox loRichTxtBox = new RichTextBox();

            // In the interpolated string, {{ yields one brace and \\ one backslash, so the SQL
            // pattern is '{\rtf%'. Only values that start like RTF are selected.
            string lcCommand = $"SELECT EMPRESA, CODIGO, OBSERVACIO FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "C_COMUNI")} WHERE SUBSTRING(OBSERVACIO, 0, 10) <> '' AND SUBSTRING(OBSERVACIO, 0, 10)  LIKE '{{\\rtf%'";
            if (DB.SQLExec(lcCommand, ref loDatatable, 0, false) && loDatatable?.Rows.Count > 0)
            {
                // The loop only runs when DB.SQLExec returned true and the table has rows.
                // Otherwise loSql stays empty and the method returns true.
                loDatatable?.Rows?.Cast<DataRow>().ToList().ForEach(f =>
                {
                    try
                    {
                        string lcOldRtf = Convert.ToString(f["OBSERVACIO"]);

                        // \pard is replaced before \par because \par is a prefix of \pard. In the
                        // other order, \pard would become the marker followed by a stray "d".
                        lcOldRtf = lcOldRtf.Replace(@"\pard", "@SALTO@");
                        lcOldRtf = lcOldRtf.Replace(@"\par", "@SALTO@");

                        // Text that is not valid RTF makes this assignment throw. The empty catch
                        // then skips the row, so its OBSERVACIO is left unchanged.
                        loRichTxtBox.Rtf = lcOldRtf;

                        lcOldRtf = loRichTxtBox.Text.Replace("@SALTO@", Environment.NewLine);

                        // Statements end with ';' and pile up in loSql, so every converted row
                        // goes out in the one batch after the loop.
                        loSql.Append($"UPDATE {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "C_COMUNI")} SET OBSERVACIO ={DB.SQLString(lcOldRtf)} WHERE EMPRESA={DB.SQLString(f["EMPRESA"])} AND CODIGO={DB.SQLString(f["CODIGO"])};");
                    }
                    catch { }
                });

                Functions._DisposeDatatable(loDatatable);

            }

            // The batch is sent only when at least one row was converted. The Boolean from
            // DB.SQLExec decides whether Execute counts the step as failed.
            if (loSql.Length > 0)
            {
                return DB.SQLExec(loSql.ToString());
            }

            return true;
        }

        /// <summary>
        /// Rewrites C_COMUNI.IMP_CDEST for DESTTARIOS=5 rows into a brace-delimited text that holds
        /// clave, email and address fields.
        /// </summary>
        private bool ActualizarImpCDestComunica()
        {
            DataTable loDatatableContComunica = new DataTable();
            StringBuilder loSql = new StringBuilder();

            // SQL LIKE patterns that match any text containing an opening or a closing brace. The
            // guard uses them to spot values already rewritten.
            string lcLike = "\'%{%\'";
            string lcLike2 = "\'%}%\'";

            //Consultamos los datos de comunicados que contengan lo valores{} para saber si alguna ya esta actualizado
            //Si lo tenemos informado dentro de { } significa que el proceso de actualización se ha ejecutado correctamente con anterioridad
            //Por tanto no es necesario ejecutarlo de nuevo
            loSql.Append($"SELECT CODIGO, NOMBRE, DESTTARIOS, IMP_CCLIBR, IMP_CDEST FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "C_COMUNI")} " +
                                        $"WHERE DESTTARIOS=5 AND IMP_CDEST LIKE {lcLike} OR " +
                                        $"IMP_CDEST LIKE {lcLike2}");

            // AND binds tighter than OR, so the guard matches DESTTARIOS=5 rows containing '{', or
            // any row containing '}'. Either kind of row, or a null table, makes the step return
            // at once.
            DB.SQLExec(loSql.ToString(), ref loDatatableContComunica, 0, false);

            if (loDatatableContComunica == null || loDatatableContComunica.Rows.Count > 0)
            {
                Functions._DisposeDatatable(loDatatableContComunica);

                return true;
            }

            DataTable loDatatableDatosComunica = new DataTable();
            //Consultamos los datos de comunicados que tengan IMP_CDEST e IMP_CCLIBR informados
            loSql.Clear();
            // Only DESTTARIOS=5 rows with both IMP_CDEST and IMP_CCLIBR non-empty are candidates
            // for the rewrite.
            loSql.Append($"SELECT EMPRESA, CODIGO, NOMBRE, TIPO_ENVIO, DESTTARIOS, IMP_CCLIBR, IMP_CDEST FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "C_COMUNI")} " +
                                        $"WHERE DESTTARIOS=5 AND IMP_CDEST!='' AND IMP_CCLIBR!=''");

            DB.SQLExec(loSql.ToString(), ref loDatatableDatosComunica, 0, false);

            string lcCliente = "";
            string lcEmail = "";
            string lcMultiDest1 = "";
            string lcCodigo = "";
            string lcEmpresa = "";
            int lnNumEmails = 0;
            int lnTipoEnvio = 0;

            //Se recorren los datos de la tabla obtenida en la consulta anterior para poder actualizar IMP_CDEST 
            //con el nuevo formato.
            foreach (DataRow dtrow in loDatatableDatosComunica.Rows)
            {
                lcEmpresa = Convert.ToString(dtrow["empresa"]);
                lcCodigo = Convert.ToString(dtrow["codigo"]);
                lnTipoEnvio = Convert.ToInt32(dtrow["tipo_envio"]);
                // Each field value gets the suffix " @@ -1" after trimming. For example,
                // imp_cclibr "C001" becomes "C001 @@ -1".
                lcCliente = Convert.ToString(dtrow["imp_cclibr"]).Trim() + " @@ -1";
                lcEmail = Convert.ToString(dtrow["imp_cdest"]).Trim() + " @@ -1";
                // Counts the commas in the suffixed email text. The suffix has no comma, so the
                // count equals the number of commas in IMP_CDEST.
                lnNumEmails = lcEmail.Count(f => f == ',');


                if (lnTipoEnvio == 2 && lnNumEmails == 0)
                {
                    lcMultiDest1 = "{ " +
                        "\"clave\": " + "\"" + lcCliente + "\"" + "," +
                        "\"email\": " + "\"" + lcEmail + "\"" + "," +
                        "\"direccion\": " + "\"\"" + "," +
                        "\"poblacion\": " + "\"\"" + "," +
                        "\"provincia\": " + "\"\"" + "," +
                        "\"cpostal\": " + "\"\"" + " }";

                }
                else if (lnTipoEnvio == 3 && lnNumEmails > 2)
                {
                    // TIPO_ENVIO 3 needs at least three commas. "Calle 1, 28001, Madrid, Madrid"
                    // splits into direccion, cpostal, poblacion and provincia, in that order, and
                    // each part gets the suffix.
                    string[] lcEnvio = Convert.ToString(dtrow["imp_cdest"]).Trim().Split(',');

                    string lcDireccion = lcEnvio.Length > 0 ? lcEnvio[0].Trim() + " @@ -1" : "";
                    string lcCpostal = lcEnvio.Length > 1 ? lcEnvio[1].Trim() + " @@ -1" : "";
                    string lcPoblacion = lcEnvio.Length > 2 ? lcEnvio[2].Trim() + " @@ -1" : "";
                    string lcProvincia = lcEnvio.Length > 3 ? lcEnvio[3].Trim() + " @@ -1" : "";

                    lcMultiDest1 = "{ " +
                        "\"clave\": " + "\"" + lcCliente + "\"" + "," +
                        "\"email\": " + "\"" + "\"" + "," +
                        "\"direccion\": " + "\"" + lcDireccion + "\"" + "," +
                        "\"poblacion\": " + "\""+ lcPoblacion+ "\""  + "," +
                        "\"provincia\": " + "\""+ lcProvincia+ "\""  + "," +
                        "\"cpostal\": " + "\"" + lcCpostal + "\"" + " } ";
                }
                else
                {
                    // Any other combination, such as TIPO_ENVIO 2 with commas or TIPO_ENVIO 3 with
                    // fewer than three commas, leaves the row untouched.
                    continue;
                }

                loSql.Clear();
                // Each rewritten row is updated by company and code, and the new text goes through
                // DB.SQLString.
                loSql.Append($"UPDATE {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "C_COMUNI")} " +
                                    $"SET IMP_CDEST={DB.SQLString(lcMultiDest1)} " +
                                    $"WHERE EMPRESA={DB.SQLString(lcEmpresa)} AND CODIGO={DB.SQLString(lcCodigo)}");
                DB.SQLExec(loSql.ToString());
            }

            Functions._DisposeDatatable(loDatatableContComunica);
            Functions._DisposeDatatable(loDatatableDatosComunica);

            return true;
        }

        /// <summary>
        /// Sets PLTCOMU.TIPO_PLAN from fixed lists of template codes, mapping them to 1, 2 or 3. It
        /// runs only when every TIPO_PLAN is still 0.
        /// </summary>
        private bool ActualizarTipoPlantillaPltComu()
        {
            DataTable loDatatableContPltComu = new DataTable();
            StringBuilder loSql = new StringBuilder();

            //Consultamos la tabla de plantillas de comunicados para saber si tenemos algun TIPO_PLAN informado
            //Si lo tenemos significa que el proceso de actualización se ha ejecutado correctamente con anterioridad
            //Por tanto no es necesario ejecutarlo de nuevo
            loSql.Append($"SELECT CODIGO, NOMBRE, TIPO_PLAN FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "PLTCOMU")} " +
                                        $"WHERE TIPO_PLAN!=0");
            DB.SQLExec(loSql.ToString(), ref loDatatableContPltComu, 0, false);

            if (loDatatableContPltComu == null || loDatatableContPltComu.Rows.Count > 0)
            {
                Functions._DisposeDatatable(loDatatableContPltComu);

                return true;
            }

            //Se actualiza el tipo de plantilla 1
            loSql.Clear();
            // The codes set to 1, to 2 and to 3 do not overlap, so the order of these three
            // updates does not change the result.
            loSql.Append($"UPDATE {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "PLTCOMU")} " +
                                        $"SET TIPO_PLAN=1  " +
                                        $"WHERE CODIGO=\'900002\' OR CODIGO=\'900003\' OR CODIGO=\'900004\' OR " +
                                        $"CODIGO=\'900005\' OR CODIGO=\'900006\' OR CODIGO=\'900007\' OR CODIGO=\'900012\' OR " +
                                        $"CODIGO=\'900013\' OR CODIGO=\'900014\' OR CODIGO=\'900015\'");

            DB.SQLExec(loSql.ToString());

            //Se actualiza el tipo de plantilla 2
            loSql.Clear();
            loSql.Append($"UPDATE {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "PLTCOMU")} " +
                                        $"SET TIPO_PLAN=2  " +
                                        $"WHERE CODIGO='900008' OR CODIGO='900009' OR CODIGO='900010' OR CODIGO='900011'");
            DB.SQLExec(loSql.ToString());

            //Se actualiza el resto RGPD
            loSql.Clear();
            loSql.Append($"UPDATE {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "PLTCOMU")} " +
                                        $"SET TIPO_PLAN=3  " +
                                        $"WHERE CODIGO=\'RGPD01\' OR CODIGO=\'RGPD02\' OR CODIGO=\'RGPD03\' OR CODIGO=\'RGPD04\'");

            DB.SQLExec(loSql.ToString());

            Functions._DisposeDatatable(loDatatableContPltComu);

            return true;
        }

        /// <summary>
        /// Applies the same code-to-TIPO_PLAN mapping to C_COMUNI by its PLANTILLA column, using
        /// the same three groups as ActualizarTipoPlantillaPltComu.
        /// </summary>
        private bool ActualizarTipoPlantillaCComuni()
        {
            DataTable loDatatableContComunica = new DataTable();
            StringBuilder loSql = new StringBuilder();

            //Consultamos la tabla de Comunicados c_comuni con TIPO_PLAN!=0;
            //si hay alguno sabemos que el proceso anterior ha finalizado correctamente
            //por tanto no es necesario ejecutarlo otra vez
            loSql.Append($"SELECT CODIGO, NOMBRE, TIPO_PLAN, PLANTILLA FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "C_COMUNI")} " +
                                        $"WHERE TIPO_PLAN!=0");
            DB.SQLExec(loSql.ToString(), ref loDatatableContComunica, 0, false);

            if (loDatatableContComunica == null || loDatatableContComunica.Rows.Count > 0)
            {
                Functions._DisposeDatatable(loDatatableContComunica);

                return true;
            }

            //Se actualiza el tipo de plantilla 1
            loSql.Clear();
            // Rows whose PLANTILLA is not in any of the three lists keep TIPO_PLAN 0.
            loSql.Append($"UPDATE {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "C_COMUNI")} " +
                                        $"SET TIPO_PLAN=1  " +
                                        $"WHERE PLANTILLA='900002' OR PLANTILLA='900003' OR PLANTILLA='900004' OR " +
                                        $"PLANTILLA='900005' OR PLANTILLA='900006' OR PLANTILLA='900007' OR PLANTILLA='900012' OR " +
                                        $"PLANTILLA='900013' OR PLANTILLA='900014' OR PLANTILLA='900015'");

            DB.SQLExec(loSql.ToString());

            //Se actualiza el tipo de plantilla 2
            loSql.Clear();
            loSql.Append($"UPDATE {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "C_COMUNI")} " +
                                        $"SET TIPO_PLAN=2  " +
                                        $"WHERE PLANTILLA='900008' OR PLANTILLA='900009' OR PLANTILLA='900010' OR PLANTILLA='900011'");
            DB.SQLExec(loSql.ToString());

            //Se actualiza el resto RGPD
            loSql.Clear();
            loSql.Append($"UPDATE {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "C_COMUNI")} " +
                                        $"SET TIPO_PLAN=3  " +
                                        $"WHERE PLANTILLA='RGPD01' OR PLANTILLA='RGPD02' OR PLANTILLA='RGPD03' OR PLANTILLA='RGPD04'");

            DB.SQLExec(loSql.ToString());

            Functions._DisposeDatatable(loDatatableContComunica);

            return true;
        }

        /// <summary>
        /// Sets PLTCOMU.DESTTARIOS for every template. Templates outside the fixed list take a
        /// value from how C_COMUNI uses them, and the fixed-list templates all get 5.
        /// </summary>
        private bool ActualizarTipoDestPlantilla()
        {
            DataTable loDatatableContPltComu = new DataTable();
            StringBuilder loSql = new StringBuilder();

            //Consultamos la tabla de plantillas de comunicados para saber si alguna plantilla ya esta actualizada
            //Si tenemos algún DESTTARIOS>1 es que el proceso de actualización se ha ejecutado correctamente con anterioridad
            //Por tanto no es necesario ejecutarlo de nuevo
            loSql.Append($"SELECT CODIGO, NOMBRE, DESTTARIOS FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "PLTCOMU")}  " +
                                        $"WHERE DESTTARIOS>1");
            DB.SQLExec(loSql.ToString(), ref loDatatableContPltComu, 0, false);

            if (loDatatableContPltComu == null || loDatatableContPltComu.Rows.Count > 0)
            {
                Functions._DisposeDatatable(loDatatableContPltComu);

                return true;
            }

            DataTable loDatatableDestPltComu = new DataTable();
            //Consultamos cuántas veces aparece cada DESTTARIOS por plantilla no predefinida en los comunicados
            loSql.Clear();
            // Groups C_COMUNI by template and DESTTARIOS>1, leaving out blank and fixed-list
            // templates, and counts the uses of each pair.
            loSql.Append($"SELECT PLANTILLA, DESTTARIOS, COUNT(*) AS VECES FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "C_COMUNI")}  " +
                                        $"WHERE DESTTARIOS>1 AND PLANTILLA!=\'\' AND " +
                                        $"PLANTILLA!=\'900000\' and PLANTILLA!=\'900001\' and PLANTILLA!=\'900002\' and " +
                                        $"PLANTILLA!=\'900003\' and PLANTILLA !=\'900004\' and PLANTILLA!=\'900005\' and " +
                                        $"PLANTILLA!=\'900006\' and PLANTILLA !=\'900007\' and PLANTILLA!=\'900008\' and " +
                                        $"PLANTILLA!=\'900009\' and PLANTILLA !=\'900010\' and PLANTILLA!=\'900011\' and " +
                                        $"PLANTILLA!=\'900012\' and PLANTILLA !=\'900013\' and PLANTILLA!=\'900014\' and " +
                                        $"PLANTILLA!=\'900015\' and PLANTILLA !=\'RGPD01\' and PLANTILLA!=\'RGPD02\' and " +
                                        $"PLANTILLA!=\'RGPD03\' and PLANTILLA !=\'RGPD04\'     " +
                                        $"GROUP BY PLANTILLA, DESTTARIOS " +
                                        $"ORDER BY PLANTILLA ASC, VECES DESC, DESTTARIOS ASC");

            DB.SQLExec(loSql.ToString(), ref loDatatableDestPltComu, 0, false);

            DataTable loDatatableCodigo = new DataTable();

            loSql.Clear();
            // Lists the PLTCOMU templates outside the same fixed list. Every one of them gets an
            // UPDATE in the loop below.
            loSql.Append($"SELECT CODIGO FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "PLTCOMU")} " +
                                        $"where codigo!=\'900000\' and codigo !=\'900001\' and codigo!=\'900002\' and " +
                                        $"codigo!=\'900003\' and codigo !=\'900004\' and codigo!=\'900005\' and " +
                                        $"codigo!=\'900006\' and codigo !=\'900007\' and codigo!=\'900008\' and " +
                                        $"codigo!=\'900009\' and codigo !=\'900010\' and codigo!=\'900011\' and " +
                                        $"codigo!=\'900012\' and codigo !=\'900013\' and codigo!=\'900014\' and " +
                                        $"codigo!=\'900015\' and codigo !=\'RGPD01\' and codigo!=\'RGPD02\' and " +
                                        $"codigo!=\'RGPD03\' and codigo !=\'RGPD04\'    " +
                                        $"order by codigo");

            DB.SQLExec(loSql.ToString(), ref loDatatableCodigo, 0, false);

            string lcPlantilla = "";
            int lnDestinatarios = 1;
            //Se recorren los datos de la tabla obtenida en la consulta anterior (Códigos de las plantilla que no son predefinidas)
            //para poder actualizar el campo DESTTARIOS con el formato establecido en la nueva versión del proceso.
            foreach (DataRow lrCodigo in loDatatableCodigo.Rows)
            {
                lnDestinatarios = 1;
                lcPlantilla = Convert.ToString(lrCodigo["codigo"]);

                // The filter expression for DataTable.Select is built with DB.SQLString, and it
                // picks the grouped rows of this template.
                DataRow[] lrArray = loDatatableDestPltComu.Select("plantilla=" + DB.SQLString(lcPlantilla));

                // A template takes a DESTTARIOS value only when all its uses share a single value.
                // P1 used twice with 3 gives 3. P2 used with both 2 and 3 gives 1. An unused P3
                // gives 1.
                if (lrArray.Count() == 1)
                {
                    lnDestinatarios = Convert.ToInt32(lrArray[0]["desttarios"]);
                }
                else
                {
                    lnDestinatarios = 1;
                }

                loSql.Clear();
                loSql.Append(string.Format("UPDATE {0}  \r\n" +
                                "                                SET DESTTARIOS={1} \r\n" +
                                "                                WHERE CODIGO={2}", DB.SQLDatabaseReal(_cDataBaseGestionDestino, "PLTCOMU"),
                                lnDestinatarios, DB.SQLString(lcPlantilla)));

                DB.SQLExec(loSql.ToString());
            }

            //Se actualiza las plantillas predefinidas
            var loDictPltPredefinidas = new Dictionary<string, int>
            {
                {"900000",5 }, {"900001",5 }, {"900002",5 }, {"900003",5 }, {"900004", 5}, {"900005",5 },
                {"900006",5 }, {"900007",5 }, {"900008",5 }, {"900009",5 }, {"900010", 5}, {"900011",5 },
                {"900012",5 }, {"900013",5 }, {"900014",5 }, {"900015",5 }, {"RGPD01", 5}, {"RGPD02",5 },
                {"RGPD03",5 }, {"RGPD04",5 }
            };

            // Each of the twenty fixed-list templates gets its own UPDATE setting DESTTARIOS to 5,
            // whether or not the template exists.
            foreach (KeyValuePair<string, int> dict in loDictPltPredefinidas)
            {
                lcPlantilla = dict.Key;
                lnDestinatarios = dict.Value;

                loSql.Clear();
                loSql.Append(string.Format("UPDATE {0}  \r\n" +
                                "                                SET DESTTARIOS={1} \r\n" +
                                "                                WHERE CODIGO={2}", DB.SQLDatabaseReal(_cDataBaseGestionDestino, "PLTCOMU"),
                                lnDestinatarios, DB.SQLString(lcPlantilla)));

                DB.SQLExec(loSql.ToString());
            }


            Functions._DisposeDatatable(loDatatableContPltComu);
            Functions._DisposeDatatable(loDatatableDestPltComu);
            Functions._DisposeDatatable(loDatatableCodigo);


            return true;
        }

        /// <summary>
        /// Copies the SUPERVISOR user's SMTP settings into the group's backup configuration. This
        /// is done only when copia or copiatodos is set for the group. Returns true even when the
        /// copy fails.
        /// </summary>
        private bool ActualizarBackupConfig()
        {
            string lcCodigoGrupo = _oInfoGrupo._codigoGrupo;
            // The group code read here selects the GRUPOSEMP row, both in the query and in the
            // final UPDATE.
            Criptografia.Criptografia oCifrado = new Criptografia.Criptografia();

            DataTable loDatatableUsuarios = new DataTable();
            DataTable loDatatableGruposEmp = new DataTable();
            // Reads the SMTP columns of the SUPERVISOR user. When there is no such row, nothing
            // else happens and the step still reports success.
            DB.SQLExec($"SELECT mail, smtp, usermail, clavemail, smtpport, cifradossl, nombremail, firma FROM " +
                $"{DB.SQLDatabaseReal(_cDataBaseComunesDestino, "USUARIOS")} WHERE codigo = " +
                $"{DB.SQLString("SUPERVISOR")}", ref loDatatableUsuarios, 0, false);

            if (loDatatableUsuarios != null && loDatatableUsuarios.Rows.Count > 0)
            {
                string lcClaveLlave = "<AES_KEY_PLACEHOLDER>";
                // The stored clavemail is passed to DesencriptaSimetricaAES with the key in
                // lcClaveLlave.
                string lcClaveMail = oCifrado.DesencriptaSimetricaAES(Convert.ToString(loDatatableUsuarios.Rows[0]["clavemail"]).Trim(), lcClaveLlave);

                // If the decrypted text is blank but the stored value is not, the stored text is
                // used as it is.
                if (string.IsNullOrWhiteSpace(lcClaveMail) && !string.IsNullOrWhiteSpace(Convert.ToString(loDatatableUsuarios.Rows[0]["clavemail"]).Trim()))
                {
                    lcClaveMail = Convert.ToString(loDatatableUsuarios.Rows[0]["clavemail"]).Trim();
                }

                // Reads bck_cfg and the two copy flags from GRUPOSEMP in the database named
                // ZALLAVIASYS, for this group's code.
                DB.SQLExec($"SELECT bck_cfg, copia, copiatodos FROM " +
                    $"{DB.SQLDatabaseReal("ZALLAVIASYS", "GRUPOSEMP")} WHERE codigo = " +
                    $"{DB.SQLString(lcCodigoGrupo)}", ref loDatatableGruposEmp, 0, false);
                if (loDatatableGruposEmp != null && loDatatableGruposEmp.Rows.Count > 0)
                {

                    // Nothing is changed unless at least one of the two copy flags is true.
                    if (Convert.ToBoolean(loDatatableGruposEmp.Rows[0]["copia"]) ||
                        Convert.ToBoolean(loDatatableGruposEmp.Rows[0]["copiatodos"]))
                    {

                        try
                        {
                            // bck_cfg must hold XML for BackupConfig. Blank or malformed text
                            // makes the deserializer throw, and the catch below handles it.
                            var loBackupConf = _DeserializeBackupConfig(Convert.ToString(loDatatableGruposEmp.Rows[0]["bck_cfg"]).Trim());

                            //Carga Config SMTP
                            loBackupConf._ConfigSmtp.EmailFrom = Convert.ToString(loDatatableUsuarios.Rows[0]["mail"]).Trim();
                            // Every SMTP field is overwritten with the SUPERVISOR user's values,
                            // while the other backup settings keep what was stored. A null
                            // smtpport or cifradossl makes Convert throw, and the catch handles
                            // it.
                            loBackupConf._ConfigSmtp.NombreMail = Convert.ToString(loDatatableUsuarios.Rows[0]["nombremail"]).Trim();
                            loBackupConf._ConfigSmtp.Smtp = Convert.ToString(loDatatableUsuarios.Rows[0]["smtp"]).Trim();
                            loBackupConf._ConfigSmtp.UserMail = Convert.ToString(loDatatableUsuarios.Rows[0]["usermail"]).Trim();
                            loBackupConf._ConfigSmtp.ClaveMail = lcClaveMail;
                            loBackupConf._ConfigSmtp.Port = Convert.ToInt32(loDatatableUsuarios.Rows[0]["smtpport"]);
                            loBackupConf._ConfigSmtp.CifradoSSL = Convert.ToBoolean(loDatatableUsuarios.Rows[0]["cifradossl"]);
                            // Authentication is forced to true only when a user name exists.
                            // Otherwise the value read from the stored XML stays.
                            if (!string.IsNullOrWhiteSpace(loBackupConf._ConfigSmtp.UserMail)) loBackupConf._ConfigSmtp.RequiereAutenticacion = true;
                            loBackupConf._ConfigSmtp.Firma = Convert.ToString(loDatatableUsuarios.Rows[0]["firma"]).Trim();

                            // A signature file name makes the matching file in the SUPERVISOR mail
                            // folder be copied into the "copias" folder.
                            if (!string.IsNullOrWhiteSpace(loBackupConf._ConfigSmtp.Firma))
                            {
                                CopiarFicheroFirma(loBackupConf._ConfigSmtp.Firma, "copias");
                            }

                            // Because ClaveMail is marked XmlIgnore, only ClaveMailCrypt, the
                            // value set through ClaveMail, goes into the XML.
                            var loBackupConfSerialize = _SerializeBackupConfig(loBackupConf);

                            DB.SQLExec($"UPDATE {DB.SQLDatabaseReal("ZALLAVIASYS", "GRUPOSEMP")} SET " +
                                $"bck_cfg = {DB.SQLString(loBackupConfSerialize)} WHERE codigo ={DB.SQLString(lcCodigoGrupo)}");
                        }
                        catch (Exception ex)
                        {
                            // Errors here go to DB.Registrar_Error and are not rethrown. Execute
                            // therefore reports this step as successful even when the
                            // configuration was not saved.
                            DB.Registrar_Error(ex);
                        }

                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Copies a signature file from &lt;server&gt;\email\SUPERVISOR to
        /// &lt;server&gt;\email\&lt;folder&gt; and overwrites any file already there. A rooted file
        /// name makes Path.Combine drop the earlier parts.
        /// </summary>
        private void CopiarFicheroFirma(string tcNombreFichero, string tcCarpeta)
        {
            string lcRutaServidor = Params._Rutaservidor;

            // The base path is Params._Rutaservidor. Both source and destination sit under its
            // email subfolder.
            string lcRutaOrigen = Path.Combine(
                lcRutaServidor,
                @"email\SUPERVISOR",
                tcNombreFichero
            );

            string lcRutaDestino = Path.Combine(
                lcRutaServidor,
                $@"email\{tcCarpeta}"
            );

            // The destination folder is created outside the try, so a failure to create it
            // propagates to the caller.
            if (!Directory.Exists(lcRutaDestino))
            {
                Directory.CreateDirectory(lcRutaDestino);
            }

            try
            {
                // The third argument true allows overwriting. A missing source file or a failed
                // copy goes to DB.Registrar_Error, and the caller goes on.
                File.Copy(
                    lcRutaOrigen,
                    Path.Combine(lcRutaDestino, tcNombreFichero),
                    true
                );
            }
            catch (Exception ex)
            {
                DB.Registrar_Error(ex);
            }
        }

        /// <summary>
        /// Turns the XML text from GRUPOSEMP.bck_cfg into a BackupConfig object. XmlSerializer
        /// throws an InvalidOperationException on text it cannot read.
        /// </summary>
        private BackupConfig _DeserializeBackupConfig(string tcBackupConfig)
        {
            BackupConfig boBackupConfig = null;
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(BackupConfig));
            using (TextReader reader = new StringReader(tcBackupConfig))
            {
                // The using block closes the StringReader whether or not deserialization throws.
                boBackupConfig = (BackupConfig)xmlSerializer.Deserialize(reader);
            }
            return boBackupConfig;
        }

        /// <summary>
        /// Serializes the object back to XML with a serializer built for its runtime type. It is
        /// the inverse of _DeserializeBackupConfig.
        /// </summary>
        private string _SerializeBackupConfig(BackupConfig toBackupConfig)
        {
            var lcReturn = string.Empty;
            XmlSerializer xmlSerializer = new XmlSerializer(toBackupConfig.GetType());
            using (StringWriter textWriter = new StringWriter())
            {
                xmlSerializer.Serialize(textWriter, toBackupConfig);
                lcReturn = textWriter.ToString();
            }
            return lcReturn;
        }

        /// <summary>
        /// Builds an SmtpConfig from the SUPERVISOR user, serializes it to JSON and stores it in
        /// the offline add-on's CFGOFFLINE table.
        /// </summary>
        private bool ActualizarOfflineConfigSmtp()
        {

            // Without an "offline" entry in _dicAddons, or with a blank database name, there is
            // nothing to update and the step succeeds.
            if (!_oInfoGrupo._dicAddons.ContainsKey("offline") || string.IsNullOrWhiteSpace(_oInfoGrupo._dicAddons["offline"]._bd))
            {
                return true;
            }

            Criptografia.Criptografia oCifrado = new Criptografia.Criptografia();
            DataTable loDatatableUsuarios = new DataTable();
            DB.SQLExec($"SELECT mail, smtp, usermail, clavemail, smtpport, cifradossl, nombremail, firma FROM " +
                $"{DB.SQLDatabaseReal(_cDataBaseComunesDestino, "USUARIOS")} WHERE codigo = " +
                $"{DB.SQLString("SUPERVISOR")}", ref loDatatableUsuarios, 0, false);

            if (loDatatableUsuarios != null && loDatatableUsuarios.Rows.Count > 0)
            {
                string lcClaveLlave = "<AES_KEY_PLACEHOLDER>";
                // The password is handled the same way as in ActualizarBackupConfig: decrypted
                // with the same key, and kept as stored text when decryption gives a blank result.
                string lcClaveMail = oCifrado.DesencriptaSimetricaAES(Convert.ToString(loDatatableUsuarios.Rows[0]["clavemail"]).Trim(), lcClaveLlave);

                if (string.IsNullOrWhiteSpace(lcClaveMail) && !string.IsNullOrWhiteSpace(Convert.ToString(loDatatableUsuarios.Rows[0]["clavemail"]).Trim()))
                {
                    lcClaveMail = Convert.ToString(loDatatableUsuarios.Rows[0]["clavemail"]).Trim();
                }

                // A new SmtpConfig starts from its defaults: port 587, SSL on and authentication
                // on. Each field is then replaced from the user row.
                var loSmtpOfflineCfg = new SmtpConfig();
                loSmtpOfflineCfg.EmailFrom = Convert.ToString(loDatatableUsuarios.Rows[0]["mail"]).Trim();
                loSmtpOfflineCfg.NombreMail = Convert.ToString(loDatatableUsuarios.Rows[0]["nombremail"]).Trim();
                loSmtpOfflineCfg.Smtp = Convert.ToString(loDatatableUsuarios.Rows[0]["smtp"]).Trim();
                loSmtpOfflineCfg.UserMail = Convert.ToString(loDatatableUsuarios.Rows[0]["usermail"]).Trim();
                loSmtpOfflineCfg.ClaveMail = lcClaveMail;
                loSmtpOfflineCfg.Port = Convert.ToInt32(loDatatableUsuarios.Rows[0]["smtpport"]);
                loSmtpOfflineCfg.CifradoSSL = Convert.ToBoolean(loDatatableUsuarios.Rows[0]["cifradossl"]);
                // RequiereAutenticacion is only ever set to true here. With no user name it keeps
                // the default, which is also true.
                if (!string.IsNullOrWhiteSpace(loSmtpOfflineCfg.UserMail)) loSmtpOfflineCfg.RequiereAutenticacion = true;
                loSmtpOfflineCfg.Firma = Convert.ToString(loDatatableUsuarios.Rows[0]["firma"]).Trim();

                if (!string.IsNullOrWhiteSpace(loSmtpOfflineCfg.Firma))
                {
                    CopiarFicheroFirma(loSmtpOfflineCfg.Firma, "offline");
                }

                // Json.NET writes the public fields, while ClaveMail carries JsonIgnore. The
                // password therefore only goes out as ClaveMailCrypt, and the private cipher field
                // is left out.
                var lcSmtpOfflineCfg = JsonConvert.SerializeObject(loSmtpOfflineCfg);

                GuardarConfigSMTP(lcSmtpOfflineCfg);

            }

            return true;
        }

        /// <summary>
        /// Writes the JSON text into CFGOFFLINE.smtpconf. The existing rows decide whether it
        /// updates or inserts.
        /// </summary>
        private void GuardarConfigSMTP(string tcConfig)
        {
            DataTable loDatatableConfigOff = new DataTable();
            DB.SQLExec("SELECT smtpconf FROM " + DB.SQLDatabaseReal(_oInfoGrupo._dicAddons["offline"]._bd, "CFGOFFLINE"), ref loDatatableConfigOff, 0, false);

            // When the table has any row, only rows whose termws equals DB.SQLString("") are
            // updated. An empty table gets one new row with that termws.
            if (loDatatableConfigOff != null && loDatatableConfigOff.Rows.Count > 0)
            {
                DB.SQLExec("UPDATE " + DB.SQLDatabaseReal(_oInfoGrupo._dicAddons["offline"]._bd, "CFGOFFLINE") +
                                " SET smtpconf = " + DB.SQLString(tcConfig) + " WHERE termws = " + DB.SQLString(""));
            }
            else
            {
                DB.SQLExec("INSERT INTO " + DB.SQLDatabaseReal(_oInfoGrupo._dicAddons["offline"]._bd, "CFGOFFLINE") +
                            " (termws, smtpconf) VALUES (" + DB.SQLString("") + ", " + DB.SQLString(tcConfig) + ")");

            }
        }

        /// <summary>
        /// Renames the payment key codes in the Comunes tables IVACJREPER and IVACJSOPOR: C to 01,
        /// T to 02 and D to 05. O becomes 03 when its trimmed lowercase name is 'devengo a 31/12'
        /// and 04 otherwise.
        /// </summary>
        private bool ActualizarFormasCobro()
        {
            var loArrayRECC = new List<string>();
            loArrayRECC.Add("IVACJREPER");
            loArrayRECC.Add("IVACJSOPOR");

            foreach (var lcTable in loArrayRECC)
            {
                // The five UPDATEs go in one batch per table. None of the new codes matches an old
                // code in a WHERE clause, so the updates do not chain, and a second run finds
                // nothing left to change.
                if (!DB.SQLExec($@"
                     UPDATE {DB.SQLDatabaseReal(_cDataBaseComunesDestino, lcTable)} 
                         SET CLAVEPAGO = '01'
                         WHERE CLAVEPAGO = 'C';
                     UPDATE {DB.SQLDatabaseReal(_cDataBaseComunesDestino, lcTable)} 
                         SET CLAVEPAGO = '02'
                         WHERE CLAVEPAGO = 'T';
                     UPDATE {DB.SQLDatabaseReal(_cDataBaseComunesDestino, lcTable)} 
                         SET CLAVEPAGO = '05'
                         WHERE CLAVEPAGO = 'D';
                     UPDATE {DB.SQLDatabaseReal(_cDataBaseComunesDestino, lcTable)} 
                         SET CLAVEPAGO = '03'
                         WHERE CLAVEPAGO = 'O' and {DB.SQLAlltrim("lower(NOMCLAVEPG)")} = 'devengo a 31/12';
                     UPDATE {DB.SQLDatabaseReal(_cDataBaseComunesDestino, lcTable)} 
                         SET CLAVEPAGO = '04'
                         WHERE CLAVEPAGO = 'O' and {DB.SQLAlltrim("lower(NOMCLAVEPG)")} != 'devengo a 31/12';
                    "))
                {
                    // A failed batch is only reported through NotificarProgreso. The loop goes on,
                    // and the step still returns true.
                    NotificarProgreso("(ERROR)    Se ha producido un error al actualizar formas de cobro en la tabla " + lcTable + " " + DB.Error_Message);
                }
            }

            // Always returns true, so errors in this step never make Execute record a failure.
            return true;
        }

        /// <summary>
        /// Sets option 10600 in opcemp for every Normal company, then adds a 'Comunicados' entry to
        /// PROGRAMS in each exercise database that has none.
        /// </summary>
        private bool ActivacionAutoAddonComunicados()
        {

            // Skipped when Functions._GetVersionPart returns 7790 or more for
            // Params._versionInstalacion with part 1.
            if (Functions._GetVersionPart(Params._versionInstalacion, 1) >= 7790)
            {
                return true;
            }

            StringBuilder loSql = new StringBuilder();
            /*
             * Este proceso se lanza tantas bases de datos como ejercicios haya por empresa.
             * Una vez obtenemos la lista de empresas activamos el WL_COMUNICADOS para cada una de ellas (opcemp)
             */
            DataTable loDatatableEmpGestion = new DataTable();
            string lcBdgestion = "";

            // Without a current exercise, the first entry of _dicEjer is used. First throws
            // InvalidOperationException when that dictionary is empty.
            if (_oInfoGrupo._EjercicioActual == null)
            {
                var temp = _oInfoGrupo._dicEjer.First();
                lcBdgestion = temp.Value._bd;
            }
            else
            {
                lcBdgestion = _oInfoGrupo._EjercicioActual._bd;
            }

            // The company list comes from this database's EMPRESA table, and each code is used for
            // the opcemp row below.
            loSql.Append($"SELECT CODIGO, NOMBRE FROM {DB.SQLDatabaseReal(lcBdgestion, "EMPRESA")}\r\n" +
                $"                            WHERE TIPO='Normal'");
            DB.SQLExec(loSql.ToString(), ref loDatatableEmpGestion, 0, false);

            string lcEmpresa = string.Empty;

            foreach (var lvEmpresa in loDatatableEmpGestion.Rows)
            {
                lcEmpresa = Convert.ToString(((DataRow)lvEmpresa)["codigo"]);

                loSql.Clear();
                // The IF NOT EXISTS ... ELSE batch inserts a row with ESTADO 1 or sets ESTADO to 1
                // on the existing one. Each company ends up with exactly one 10600 row set to 1,
                // provided it had at most one before.
                loSql.Append($"IF NOT EXISTS " +
                                $"(SELECT empresa FROM {DB.SQLDatabaseReal(_cDataBaseComunesDestino, "opcemp")}   " +
                                $"WHERE EMPRESA={DB.SQLString(lcEmpresa)} AND TIPO_OPC=10600)\r\n" +
                                $"                                    INSERT INTO {DB.SQLDatabaseReal(_cDataBaseComunesDestino, "opcemp")} \r\n" +
                                $"                                    (EMPRESA,TIPO_OPC,ESTADO) VALUES ({DB.SQLString(lcEmpresa)}, 10600, Cast(1 as bit))  " +
                                $"ELSE\r\n" +
                                $"                                    UPDATE {DB.SQLDatabaseReal(_cDataBaseComunesDestino, "opcemp")} \r\n" +
                                $"                                    SET ESTADO=Cast(1 as bit) \r\n" +
                                $"                                    WHERE EMPRESA={DB.SQLString(lcEmpresa)} AND TIPO_OPC=10600");

                if (!DB.SQLExec(loSql.ToString()))
                {
                    NotificarProgreso("(ERROR)    Se ha producido un error al actualizar el opcflag wl_comunicados en la tabla COMUNES!OPCEMP " + DB.Error_Message);
                }
            }

            //Ahora el addonflag
            /*
             * Puede que solo tengamos una base de datos o varias.
             * Se consulta el campo conexion de EJERCICI para revisar el programa en cada una de ellas.
             */
            DataTable loDatatableEjer = new DataTable();
            loSql.Clear();
            // Each exercise row gives, in its conexion column, the database whose PROGRAMS table
            // is checked. Rows are taken in order of the [any] column.
            loSql.Append($"select conexion from { DB.SQLDatabaseReal(_cDataBaseComunesDestino, "ejercici")} \r\n" +
                             $"order by [any]");
            DB.SQLExec(loSql.ToString(), ref loDatatableEjer, 0, false);

            string lcConexion = "";
            DataTable loDatatablePrograms = new DataTable();

            foreach (var lvConexion in loDatatableEjer.Rows)
            {
                // Reset clears both columns and rows of the shared table, so the query for one
                // database does not see results left from the previous one.
                lcConexion = Convert.ToString(((DataRow)lvConexion)["conexion"]).Trim();

                //Comprobamos si existe el programa
                loDatatablePrograms.Reset();
                loSql.Clear();
                loSql.Append($"select * from {DB.SQLDatabaseReal(lcConexion, "PROGRAMS")} WHERE UPPER(NOMBRE)='COMUNICADOS'");
                DB.SQLExec(loSql.ToString(), ref loDatatablePrograms, 0, false);

                // The menu entry is only added when no program named COMUNICADOS exists in any
                // letter case, so a second run adds nothing.
                if (loDatatablePrograms.Rows.Count == 0)
                {
                    DB.SQLExec($"select max(numero) as max from {DB.SQLDatabaseReal(lcConexion, "PROGRAMS")}", ref loDatatablePrograms, 0, false);

                    // The new number is one past the highest numero in PROGRAMS. With a maximum of
                    // 57, the entry gets 58 both in numero and inside the command text.
                    Int64 lnNumeroSiguiente = Convert.ToInt64(loDatatablePrograms.Rows[0]["max"]) + 1;

                    // Doubled single quotes inside the SQL literal turn into single quotes in the
                    // stored command. The menu call text therefore keeps its quoted arguments.
                    DB.SQLExec($"INSERT INTO {DB.SQLDatabaseReal(lcConexion, "PROGRAMS")} " +
                            $"(Nombre,Comando,numero,Exe,Solucion,Smallprof) VALUES " +
                            $"('Comunicados'," +
                            $"'FPRINCIPAL.MMENU.CANVIARMENUS({lnNumeroSiguiente.ToString().Trim()},''COMUNICADOS'',''COMUNICADOS'',''COMUNICADOS.hlp'')'," +
                            $"{lnNumeroSiguiente.ToString().Trim()},''," +
                            $"1," +
                            $"10)");

                }
            }

            Functions._DisposeDatatable(loDatatableEmpGestion);
            Functions._DisposeDatatable(loDatatableEjer);
            Functions._DisposeDatatable(loDatatablePrograms);

            return true;

        }

        /// <summary>
        /// Deletes the CONFIG rows in Comunes whose CLAVE is CUENTAS, DB is GESTION and FICHERO is
        /// CONTLF_CUE. Returns true whatever DB.SQLExec reports.
        /// </summary>
        private bool EliminacionRegConfig()
        {
            StringBuilder loSql = new StringBuilder();
            loSql.Append($@"DELETE FROM {DB.SQLDatabaseReal(_cDataBaseComunesDestino, "CONFIG")} 
                            WHERE CLAVE={DB.SQLString("CUENTAS")} AND DB={DB.SQLString("GESTION")} AND FICHERO={DB.SQLString("CONTLF_CUE")}");
            DB.SQLExec(loSql.ToString());
            return true;
        }

        /// <summary>
        /// Moves users' last-used desktop from 3 to 4 in USRDESKACC, unless some row is already at
        /// 4.
        /// </summary>
        private bool RevisarEscritorio()
        {
            var lcSelectComando = string.Empty;
            

                lcSelectComando = $@"select desktop from {DB.SQLDatabaseReal(_cDataBaseComunesDestino, "USRDESKACC")} 
                       where desktop = 4";

            DataTable loDataTable = new DataTable();
            // A true here needs DB.SQLExec to have returned true and the table to hold at least
            // one row with desktop 4. A failed query counts as "not found", so the update still
            // runs.
            var llExistsSc = DB.SQLExec(lcSelectComando, ref loDataTable, 0, false) && loDataTable != null && loDataTable.Rows.Count > 0;

            Functions._DisposeDatatable(loDataTable);

            // An existing desktop 4 row counts as already done, and no row is changed.
            if (llExistsSc) return true;

            // Only rows with desktop 3 and ultimo set to DB.SQLTrue() move to 4.
            var llRete = DB.SQLExec($@"update {DB.SQLDatabaseReal(_cDataBaseComunesDestino, "USRDESKACC")} 
                       set desktop = 4
                       where desktop = 3 and ultimo = {DB.SQLTrue()}");

            if (!llRete)
            {
                NotificarProgreso("(ERROR)    Se ha producido un error al cambiar escritorio " + DB.Error_Message);
            }

            // Unlike most steps, this one passes on the update's result. A false gives the error
            // message above, and then Execute throws with DB.Error_Message and counts the step as
            // failed.
            return llRete;
        }

        #endregion

        #endregion

        #region Clases

        /// <summary>
        /// SMTP settings as stored in the backup XML and the offline JSON. Public fields are
        /// serialized, and the password is kept only in its encrypted form, ClaveMailCrypt.
        /// </summary>
        public class SmtpConfig
        {
            /// <summary>
            /// Private, so neither XmlSerializer nor Json.NET writes it. Every instance creates its
            /// own Criptografia object.
            /// </summary>
            private Criptografia.Criptografia _oCifrado = new Criptografia.Criptografia();
            public string EmailFrom = string.Empty;
            public string NombreMail = string.Empty;
            public string UserMail = string.Empty;
            public string ClaveMailCrypt = string.Empty;

            /// <summary>
            /// Both serializers skip this property, so the settings are stored only through
            /// ClaveMailCrypt.
            /// </summary>
            [XmlIgnore]
            [JsonIgnore]
            public string ClaveMail
            {
                // Reading decrypts ClaveMailCrypt with the one-argument overload and removes
                // trailing whitespace. Writing stores the result of EncriptaSimetricaAES on the
                // given value.
                get => _oCifrado.DesencriptaSimetricaAES(ClaveMailCrypt).TrimEnd();
                set => ClaveMailCrypt = _oCifrado.EncriptaSimetricaAES(value);
            }

            public string Smtp = string.Empty;
            /// <summary>
            /// These defaults stay when a field is not assigned or is missing from the serialized
            /// data.
            /// </summary>
            public int Port = 587;
            public bool CifradoSSL = true;
            public bool RequiereAutenticacion = true;
            public string Firma = string.Empty;
        }

        /// <summary>
        /// Backup settings held as XML in GRUPOSEMP.bck_cfg. ActualizarBackupConfig changes only
        /// _ConfigSmtp and writes the rest back as it was read.
        /// </summary>
        public class BackupConfig
        {
            /// <summary>
            /// Each value has a Description attribute with its display text. _Cloud stores the
            /// number, not the enum.
            /// </summary>
            public enum TipoCloud
            {
                [Description("Local")]
                Local = 1,
                [Description("Local + Cloud")]
                LocalCloud = 2
            }

            /// <summary>
            /// XmlSerializer needs a public parameterless constructor to build the object during
            /// deserialization.
            /// </summary>
            public BackupConfig()
            {

            }

            public bool _Reports;
            public bool _Fotos;
            public bool _DocsExp;
            public bool _Efactura;
            public string _Hora;
            /// <summary>
            /// Defaults to 1, the value of TipoCloud.Local.
            /// </summary>
            public int _Cloud = (int)TipoCloud.Local;
            public string _Ruta = string.Empty;
            public string _EmailTo = string.Empty;
            public string _EmailCc = string.Empty;
            public string _Ejercici = string.Empty;
            public int _Copias = 1;
            /// <summary>
            /// Starts empty. _CheckDiasSemana fills it when a caller needs the full list.
            /// </summary>
            public List<bool> _DiasSemana = new List<bool>();
            /// <summary>
            /// A fresh SmtpConfig by default, so an XML text without this element still gives a
            /// non-null object for the updates in ActualizarBackupConfig.
            /// </summary>
            public SmtpConfig _ConfigSmtp = new SmtpConfig();
            public bool _EnvioNotificaciones = true;

            /// <summary>
            /// When the list is empty, it is replaced with seven false entries. A list that already
            /// has entries, of any length, stays as it is.
            /// </summary>
            public void _CheckDiasSemana()
            {
                if (_DiasSemana.Count == 0)
                {
                    _DiasSemana = new List<bool>() { false, false, false, false, false, false, false };
                }
            }
        }

        #endregion
    }



}
