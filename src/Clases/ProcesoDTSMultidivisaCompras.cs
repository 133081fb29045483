/*
 * Converts the purchasing data of one management database to multi-currency amounts during
 * installation. _Execute stores the group information first, because every other step reads the
 * management and common database names through it. It then runs the steps in a fixed order:
 * document totals, pending proposals and expenses, accounting entry lines, supplier article costs,
 * supplier and discount defaults, and finally an option flag, which is set only for the first
 * configured exercise. Most steps are SQL UPDATE batches against tables resolved by
 * DB.SQLDatabaseReal. A failing step is reported through NotificarError and does not stop the
 * steps after it. Two steps also write to the log file any documents or suppliers whose recc flag
 * is set and whose currency is not '000'.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Criptografia;

namespace Instalador.Clases
{
    /// <summary>
    /// Proceso para la conversión de la multidivisa en compras
    /// </summary>
    public class ProcesoDTSMultidivisaCompras : ProcesoDTSPostBase
    {
        /// <summary>
        /// Informacion de grupo a realizar el proceso adicional
        /// </summary>
        private InfoGrupo _oInfoGrupo;

        /// <summary>
        /// Nombre de la base de datos de gestión en la que estamos trabajando
        /// </summary>
        private string _cDataBaseGestion
        {
            // Reads through _oInfoGrupo, so it only works after _Execute has assigned the group;
            // calling any conversion method before that raises a null reference.
            get { return _oInfoGrupo._EjercicioActual._bd; }
        }

        /// <summary>
        /// Nombre de la base de datos de comunes en la que estamos trabajando
        /// </summary>
        private string _cDataBaseComunes
        {
            // Also depends on _oInfoGrupo being set. Only ConversionDivisaOpcflag uses it, passing
            // it together with the management database when activating the option flag.
            get { return _oInfoGrupo._ComunesInfo._bd; }
        }


        /// <summary>
        /// Inicializa una nueva instacia de la classe ProcesoDTSMultidivisaCompras
        /// </summary>
        public ProcesoDTSMultidivisaCompras() {}

        /// <summary>
        /// Tipo del proceso adicional
        /// </summary>
        public override TipoProcesoAdicional _TipoProceso
        {
            // Marks this class as work that runs after the main installation and not before it.
            get { return TipoProcesoAdicional.PostProceso; }
        }

        /// <summary>
        /// Acciones que tiene que realizar el proceso adicional
        /// </summary>
        public override List<AccionProcesoAdicional> _AccionProcesoAdicional
        {
            // Only the management action is listed, so the installer is expected to call _Execute
            // with AccionProcesoAdicional.Gestion.
            get { return new List<AccionProcesoAdicional>() { AccionProcesoAdicional.Gestion }; }
        }

        /// <summary>
        /// Descripcion del proceso adicional
        /// </summary>
        public override string _Descripcion
        {
            get { return "Conversión de la multidivisa en compras"; }
        }

        /// <summary>
        /// Ejecutar el proceso siempre, no esperar a que se reinicie el instalador
        /// </summary>
        public override bool _EjecutarSiempre
        {
            // Because this is true, every step below runs on each installation. The guards in the
            // SQL (cambio not zero, retdiv = 0, moneda = '') decide which rows change on a
            // repeated run.
            get { return true; }
        }

        /// <summary>
        /// Ejecución del proceso adicional
        /// </summary>
        /// <param name="toInfoGrupo">Información del grupo</param>
        /// <param name="toAction">Acción de procedimiento en el que estamos</param>
        public override bool _Execute(InfoGrupo toInfoGrupo, AccionProcesoAdicional toAction)
        {
            // Nothing reassigns this value, and the step results are discarded, so the method
            // returns true even when a step fails; failures show up only through NotificarError
            // and the log.
            bool lbReturn = true;

            // Must come first, because every helper resolves its table names through this field.
            _oInfoGrupo = toInfoGrupo;
            ConversionDocumentos();

            // Conversion de pendientes

            ConversionDocumentosPropuestaCompra();
            ConversionDocumentosGastosCompra();

            // Accounting lines are converted separately from documents because their rate comes
            // from ASIENTOS.cambio, not from the document header.
            ConversionAsientosDivisa();

            

            // REFERPRO costs are recomputed row by row in C# here, since the discount chain and
            // currency decimals do not fit a single UPDATE.
            ConversionReferpro();

            ConversionProveedAdaptar();

            ConversionDivisaCompras();
            // NumeroEjercicio(1) is true when the current management database is the first entry
            // of _dicEjer, so the shared option flag is only activated once per group.
            if (NumeroEjercicio(1))
            {
                ConversionDivisaOpcflag();
            }

            return lbReturn;
        }


        /// <summary>
        /// Recomputes the foreign-currency total of each purchase document table and then logs
        /// C_ALBCOM rows that have recc = 1 and a currency other than '000'. The returned value
        /// reflects the SELECT, not the UPDATE.
        /// </summary>
        private bool ConversionDocumentos()
        {
            bool lbReturn = true;
            string lcSql = "";
            // Ejecutar las conversiones en documentos de compra
            List<String> laTabla = new List<string>();
            laTabla.Add("C_PRECOM");
            laTabla.Add("C_PEDICO");
            laTabla.Add("C_DEPCOM");
            laTabla.Add("C_ALBCOM");
            foreach (var lcTabla in laTabla)
            {
                // Divides the document total by the exchange rate, for example TOTALDOC 120 with
                // CAMBIO 1.2 gives TOTALDIV 100. The CAMBIO != 0 filter keeps rows without a rate
                // out of a division by zero.
                lcSql += "update " + DB.SQLDatabaseReal(_cDataBaseGestion, lcTabla) + " SET TOTALDIV = TOTALDOC / CAMBIO WHERE CAMBIO != 0";
            }
            // All four table statements are sent to DB.SQLExec in a single call.
            lbReturn = DB.SQLExec(lcSql);
            if (!lbReturn)
            {
                NotificarError("ERROR Se ha producido un error en la actualización de los documentos. " + Environment.NewLine + DB.Error_Message + ".");
            }

            //Comprobar Documentos Criterio Caja 
            DataTable loDataTable = new DataTable();
            // Lists delivery notes under the recc flag in a currency other than '000'. These are
            // only reported and are not converted further.
            lcSql = "SELECT empresa,numero,proveedor " + Environment.NewLine +
                 " FROM " + DB.SQLDatabaseReal(_cDataBaseGestion, "C_ALBCOM") + " " + Environment.NewLine +
                 " WHERE recc=1 and divisa!='000'";

            lbReturn = DB.SQLExec(lcSql, ref loDataTable);
            if (lbReturn && loDataTable != null && loDataTable.Rows.Count > 0)
            {
                // The heading line is written only before the first matching row, so an empty
                // result writes nothing to the log.
                bool lbPrimeraVez = true;
                foreach (DataRow ltRow in loDataTable.Rows)
                {

                    if (lbPrimeraVez)
                    {
                        Functions._SaveLog(Params._LogFile, "Documentos de la tabla C_ALBCOM acogidos a criterio de caja y con moneda diferente de Euro:", false, true, eTiposAviso.Aviso);
                    }

                    Functions._SaveLog(Params._LogFile, "Empresa: " + Convert.ToString(ltRow["empresa"]) + ", Número: " + Convert.ToString(ltRow["numero"]) + ", Proveedor: " + Convert.ToString(ltRow["proveedor"]), false, true, eTiposAviso.SinAviso);
                    lbPrimeraVez = false;
                }

            }
            // Disposed on every path, including when the query failed or returned no rows.
            Functions._DisposeDatatable(loDataTable);

            return lbReturn;
        }

        private bool ConversionDocumentosPropuestaCompra()
        {
            bool lbReturn = true;
            string lcSql = "";
            // Impotes para la divisa en órdenes de compras pendientes
            lcSql = "UPDATE " + DB.SQLDatabaseReal(_cDataBaseGestion, "C_PRECOM") + " SET IMPDIVISA = TOTALPROP * CAMBIO WHERE DIVISA = '000'";
            lbReturn = DB.SQLExec(lcSql);
            if (!lbReturn)
            {
                NotificarError("ERROR Se ha producido un error en la actualización tabla 'C_PRECOM'. " + Environment.NewLine + DB.Error_Message + ".");
            }

            return lbReturn;
        }
        /// <summary>
        /// Converts pending expense amounts in REP_GAS and GAS_ALB using the rate of the matching
        /// C_ALBCOM row. Only the GAS_ALB result is returned; a REP_GAS failure is reported but
        /// does not change the return value.
        /// </summary>
        private bool ConversionDocumentosGastosCompra()
        {

            bool lbReturn = true;
            // Impotes para la divisa en gastos pendientes de factura
            if (!DB.SQLExec("UPDATE " + DB.SQLDatabaseReal(_cDataBaseGestion, "REP_GAS") + "         set GASTODIV = repgas.gasto / albcom.cambio " +
                                    " from " + DB.SQLDatabaseReal(_cDataBaseGestion, "REP_GAS") + " repgas " +
                                  " INNER JOIN " + DB.SQLDatabaseReal(_cDataBaseGestion, "C_ALBCOM") + " albcom " +
                                      "on repgas.empresa + repgas.PROVEEDOR + ltrim(rtrim(repgas.factura)) = albcom.empresa + albcom.PROVEEDOR + ltrim(rtrim(albcom.numero)) " +
                                " WHERE tipo=0 AND albcom.cambio != 0" +
                        "; UPDATE " + DB.SQLDatabaseReal(_cDataBaseGestion, "REP_GAS") + "         set GASTODIV = repgas.gasto / albcom.cambio " +
                                    " from " + DB.SQLDatabaseReal(_cDataBaseGestion, "REP_GAS") + " repgas " +
                                  " INNER JOIN " + DB.SQLDatabaseReal(_cDataBaseGestion, "C_ALBCOM") + " albcom " +
                                      "on repgas.empresa + repgas.PROVEEDOR + ltrim(rtrim(repgas.factura)) = albcom.empresa + albcom.PROVEEDOR + ltrim(rtrim(albcom.factura)) " +
                                " WHERE tipo=1 AND albcom.cambio != 0"))
            {
                NotificarError("ERROR Se ha producido un error en la actualización tabla 'REP_GAS'. " + Environment.NewLine + DB.Error_Message + ".");
            }

            // This is the same pair of statements as REP_GAS, using importe in place of gasto. For
            // example, importe 30 with cambio 1.5 gives IMPORTEDIV 20.
            lbReturn = DB.SQLExec("UPDATE " + DB.SQLDatabaseReal(_cDataBaseGestion, "GAS_ALB") + "         set IMPORTEDIV = gas.importe / albcom.cambio " +
                                    " from " + DB.SQLDatabaseReal(_cDataBaseGestion, "GAS_ALB") + " gas " +
                                  " INNER JOIN " + DB.SQLDatabaseReal(_cDataBaseGestion, "C_ALBCOM") + " albcom " +
                                      "on gas.empresa + gas.PROVEEDOR + ltrim(rtrim(gas.factura)) = albcom.empresa + albcom.PROVEEDOR + ltrim(rtrim(albcom.numero)) " +
                                " WHERE tipo=0 AND albcom.cambio != 0" +
                        "; UPDATE " + DB.SQLDatabaseReal(_cDataBaseGestion, "GAS_ALB") + "         set IMPORTEDIV = gas.importe / albcom.cambio " +
                                    " from " + DB.SQLDatabaseReal(_cDataBaseGestion, "GAS_ALB") + " gas " +
                                  " INNER JOIN " + DB.SQLDatabaseReal(_cDataBaseGestion, "C_ALBCOM") + " albcom " +
                                      "on gas.empresa + gas.PROVEEDOR + ltrim(rtrim(gas.factura)) = albcom.empresa + albcom.PROVEEDOR + ltrim(rtrim(albcom.factura)) " +
                                " WHERE tipo=1 AND albcom.cambio != 0");
            if (!lbReturn)
            {
                NotificarError("ERROR Se ha producido un error en la actualización tabla 'GAS_ALB'. " + Environment.NewLine + DB.Error_Message + ".");
            }

            return lbReturn;
        }

        /// <summary>
        /// Fills the foreign-currency columns of accounting lines from the rate of their ASIENTOS
        /// entry, joined on asi. Only the OTRASIEN result is returned.
        /// </summary>
        private bool ConversionAsientosDivisa()
        {
            bool lbReturn = true;
            // Impotes para la divisa en asientos contables
            if (!DB.SQLExec(@"
                     UPDATE " + DB.SQLDatabaseReal(_cDataBaseGestion, "RETREPER") + @" 
                          set retreper.retdiv = retreper.retencio * (1 / asientos.cambio) , retreper.basediv = retreper.base * (1 / asientos.cambio) 
                          from " + DB.SQLDatabaseReal(_cDataBaseGestion, "RETREPER") + @" retreper 
                          INNER JOIN " + DB.SQLDatabaseReal(_cDataBaseGestion, "ASIENTOS") + @" asientos 
                            on retreper.asi = asientos.ASI 
                          WHERE retreper.retdiv = 0 and asientos.cambio <> 0"))
            {
                NotificarError("ERROR Se ha producido un error en la actualización tabla 'RETREPER'. " + Environment.NewLine + DB.Error_Message + ".");
            }

            // This also copies the entry currency into otrasien.divisa. Rows are selected by
            // debediv = 0 alone, so a line whose debit in currency is zero but whose credit is
            // already converted is recalculated on each run.
            lbReturn = DB.SQLExec(@"
                      UPDATE " + DB.SQLDatabaseReal(_cDataBaseGestion, "OTRASIEN") + @" 
                        set divisa = asientos.divisa, otrasien.debediv = otrasien.debe * (1 / asientos.cambio), otrasien.haberdiv = otrasien.haber * (1 / asientos.cambio) 
                        from " + DB.SQLDatabaseReal(_cDataBaseGestion, "OTRASIEN") + @" otrasien 
                        INNER JOIN " + DB.SQLDatabaseReal(_cDataBaseGestion, "ASIENTOS") + @" asientos 
                            on otrasien.asi = asientos.ASI 
                        WHERE otrasien.debediv = 0 and asientos.cambio <> 0");
            if (!lbReturn)
            {
                NotificarError("ERROR Se ha producido un error en la actualización tabla 'OTRASIEN'. " + Environment.NewLine + DB.Error_Message + ".");
            }

            return lbReturn;
        }

        /// <summary>
        /// For every REFERPRO row with fecha_ult, computes the net cost after discounts and
        /// expense, takes the latest COTIZA rate for its currency dated on or before fecha_ult, and
        /// writes coste, cambio and c_base back in batched UPDATE statements. A row that throws is
        /// reported and skipped without stopping the loop.
        /// </summary>
        private bool ConversionReferpro()
        {
            bool lbReturn = true;
            decimal tnCosteCalculado = 0;
            decimal tnTipoCambio = 0;
            decimal tnCosteBase = 0;
            int tnDecimales = 0;

            Dictionary<string, int> lobjMonedas = new Dictionary<string, int>();
            StringBuilder sqlActualizacionReferpro = new StringBuilder();





            DataTable loDatatable = new DataTable();
            // Sorted newest first. The per-row lookup below sorts again by date, so the lookup
            // does not rely on this order.
            lbReturn = DB.SQLExec("SELECT * FROM " + DB.SQLDatabaseReal(_cDataBaseGestion, "COTIZA") + " " + Environment.NewLine +
                                  " ORDER BY FECHA DESC", ref loDatatable);
            bool hasCotizaciones = loDatatable != null && loDatatable.Rows.Count > 0;

            DataTable loDatatableReferpro = new DataTable();
            lbReturn = DB.SQLExec("SELECT * FROM " + DB.SQLDatabaseReal(_cDataBaseGestion, "REFERPRO") + " where fecha_ult is not null", ref loDatatableReferpro);
            // With no candidate rows there is nothing to update, so the method returns before
            // reading MONEDA.
            if (loDatatableReferpro == null || loDatatableReferpro.Rows.Count == 0)
            {
                return true;
            }
            DataTable loDtMonedas = new DataTable();
            lbReturn = DB.SQLExec("SELECT codigo, decimales FROM " + DB.SQLDatabaseReal(_cDataBaseGestion, "MONEDA") + " ", ref loDtMonedas);

            // Convertir DataTable a Diccionario usando AsEnumerable
            if (loDtMonedas != null && loDtMonedas.Rows.Count > 0)
            {
                // Keys are upper-cased and trimmed. Two MONEDA codes that become equal this way
                // make ToDictionary throw, and this call sits outside the per-row try block.
                lobjMonedas = loDtMonedas.AsEnumerable().ToDictionary<DataRow, string, int>(
                    row => Convert.ToString(row["codigo"]).ToUpper().Trim(),
                    row => Convert.ToInt16(row["decimales"])
                );

                Functions._DisposeDatatable(loDtMonedas);
            }


            // Counts the statements in the current batch; it is reset to zero after each flush.
            int i = 0;

            foreach (DataRow loRowReferpro in loDatatableReferpro.Rows)
            {
                tnCosteCalculado = 0;
                tnTipoCambio = 0;
                tnCosteBase = 0;
                // The default of 2 decimals is used when ObtenerDecimales finds no entry for the
                // currency.
                tnDecimales = 2;
                try
                {
                    // A NULL MONEDA is treated as '000' for the rate and decimals lookup. The
                    // WHERE clause below still uses the raw column value.
                    string lcMoneda = DBNull.Value.Equals(loRowReferpro["MONEDA"]) ? "000" : Convert.ToString(loRowReferpro["MONEDA"]);
                    DateTime lcFechaUlt = DBNull.Value.Equals(loRowReferpro["fecha_ult"]) ? DateTime.MinValue : Convert.ToDateTime(loRowReferpro["fecha_ult"]);
                    decimal lcPrecioCompra = DBNull.Value.Equals(loRowReferpro["PCOMPRA"]) ? 0 : Convert.ToDecimal(loRowReferpro["PCOMPRA"]);
                    decimal lnDto1 = DBNull.Value.Equals(loRowReferpro["DTO1"]) ? 0 : Convert.ToDecimal(loRowReferpro["DTO1"]);
                    decimal lnDto2 = DBNull.Value.Equals(loRowReferpro["DTO2"]) ? 0 : Convert.ToDecimal(loRowReferpro["DTO2"]);
                    decimal lnDto3 = DBNull.Value.Equals(loRowReferpro["DTO3"]) ? 0 : Convert.ToDecimal(loRowReferpro["DTO3"]);
                    decimal lnDto4 = DBNull.Value.Equals(loRowReferpro["DTO4"]) ? 0 : Convert.ToDecimal(loRowReferpro["DTO4"]);
                    decimal lnDto5 = DBNull.Value.Equals(loRowReferpro["DTO5"]) ? 0 : Convert.ToDecimal(loRowReferpro["DTO5"]);
                    decimal lnDto6 = DBNull.Value.Equals(loRowReferpro["DTO6"]) ? 0 : Convert.ToDecimal(loRowReferpro["DTO6"]);
                    decimal lnDto7 = DBNull.Value.Equals(loRowReferpro["DTO7"]) ? 0 : Convert.ToDecimal(loRowReferpro["DTO7"]);
                    decimal lnGasto = DBNull.Value.Equals(loRowReferpro["GASTO"]) ? 0 : Convert.ToDecimal(loRowReferpro["GASTO"]);
                    // Discounts are applied in sequence, and the expense is added after them. For
                    // example, PCOMPRA 100 with DTO1 10 and DTO2 5 gives 100 × 0.9 × 0.95 = 85.5,
                    // and adding GASTO 2 gives 87.5.
                    tnCosteCalculado = lcPrecioCompra * ((1 - lnDto1 / 100) *
                                        (1 - lnDto2 / 100) *
                                        (1 - lnDto3 / 100) *
                                        (1 - lnDto4 / 100) *
                                        (1 - lnDto5 / 100) *
                                        (1 - lnDto6 / 100) *
                                        (1 - lnDto7 / 100)) + lnGasto;

                    if (hasCotizaciones)
                    {
                        // Picks the most recent rate for this currency dated on or before
                        // fecha_ult. When none exists, FirstOrDefault yields 0.
                        tnTipoCambio = loDatatable.AsEnumerable().Where(r => r.Field<string>("codigo") == lcMoneda && r.Field<DateTime>("fecha") <= lcFechaUlt).OrderByDescending(p => p.Field<DateTime>("fecha")).Select(s => s.Field<decimal>("cotiza")).FirstOrDefault();
                    }

                    // A rate of 0 leaves c_base at 0 while coste is still written. With rate 1.2,
                    // the cost 87.5 becomes c_base 105.
                    if (tnTipoCambio != 0)
                    {
                        tnCosteBase = tnCosteCalculado * tnTipoCambio;
                    }
                    // The currency decimals are applied to both coste and c_base; the rate itself
                    // is stored unrounded.
                    tnDecimales = ObtenerDecimales(lcMoneda, lobjMonedas);
                    // Each statement targets one row by its full key: PROVEEDOR, ARTICULO, TALLA,
                    // COLOR and MONEDA. Every value is passed through DB.SQLString.
                    sqlActualizacionReferpro.Append(@"
                            UPDATE " + DB.SQLDatabaseReal(_cDataBaseGestion, "REFERPRO") + @" 
                                set coste = " + DB.SQLString(Round(tnCosteCalculado, tnDecimales)) + @", 
                                    cambio = " + DB.SQLString(tnTipoCambio) + @", 
                                    c_base = " + DB.SQLString(Round(tnCosteBase, tnDecimales)) + @" 
                                where PROVEEDOR = " + DB.SQLString(Convert.ToString(loRowReferpro["PROVEEDOR"])) + @"  AND 
                                	ARTICULO  = " + DB.SQLString(Convert.ToString(loRowReferpro["ARTICULO"])) + @" AND 
                                     	TALLA  = " + DB.SQLString(Convert.ToString(loRowReferpro["TALLA"])) + @" AND 
                                     	COLOR  = " + DB.SQLString(Convert.ToString(loRowReferpro["COLOR"])) + @" AND 
                                        MONEDA    = " + DB.SQLString(Convert.ToString(loRowReferpro["MONEDA"])) + @" ; " + Environment.NewLine);
                    // Flushes the batch after roughly five thousand statements to keep each SQL
                    // call bounded. The statements appended so far are sent together, and the
                    // builder is emptied for the next batch.
                    if (i > 5000)
                    {
                        EjecutarSql(sqlActualizacionReferpro.ToString(), "REFERPRO");
                        i = 0;
                        sqlActualizacionReferpro.Clear();
                    }


                    i++;
                }
                catch (Exception ex)
                {
                    lbReturn = false;
                    NotificarError("ERROR Se ha producido un error en la conversión de un registro de la tabla 'REFERPRO'. " + Environment.NewLine + ex.Message + ".");
                }
            }
            // Sends whatever remains after the last full batch, or the whole set when there were
            // fewer rows than one batch.
            if (!string.IsNullOrWhiteSpace(sqlActualizacionReferpro.ToString()))
            {
                EjecutarSql(sqlActualizacionReferpro.ToString(), "REFERPRO");

            }
            sqlActualizacionReferpro.Clear();


            Functions._DisposeDatatable(loDatatable);
            Functions._DisposeDatatable(loDatatableReferpro);

            return lbReturn;
        }


        /// <summary>
        /// Rounds half away from zero, so 2.345 to two digits gives 2.35, where the default
        /// banker's rounding would give 2.34.
        /// </summary>
        private decimal Round(decimal tnNumero, int tnDigitos)
        {
            return Math.Round(tnNumero, tnDigitos, MidpointRounding.AwayFromZero);
        }
        /// <summary>
        /// The lookup is exact, while the dictionary keys are upper-cased and trimmed. A code that
        /// differs only in case or padding therefore falls back to 2 decimals, like an unknown
        /// code.
        /// </summary>
        private int ObtenerDecimales(string tcMoneda, Dictionary<string, int> dicMonedas)
        {
            int lnDecimales = 0;

            if (!dicMonedas.TryGetValue(tcMoneda, out lnDecimales))
            {
                lnDecimales = 2;
            }
            return lnDecimales;
        }
        /// <summary>
        /// Fills empty supplier language fields with '000', but only when the related table
        /// contains a '000' code. Both statements run in one call, and the method always returns
        /// true.
        /// </summary>
        private bool ConversionProveedAdaptar()
        {
            string lcSql = "";
            bool lbReturn = true;
            DataTable loDataTable = new DataTable();
            if (ExisteRegistro("IDIOMA"))
            {
                lcSql = @"
                       UPDATE  " + DB.SQLDatabaseReal(_cDataBaseGestion, "PROVEED") + @" 
                       SET idioma_imp = '000'
                       WHERE idioma_imp = ''; ";
            }
            if (ExisteRegistro("MONEDA"))
            {
                lcSql = lcSql + @"
                       UPDATE  " + DB.SQLDatabaseReal(_cDataBaseGestion, "PROVEED") + @" 
                       SET idioma = '000'
                       WHERE idioma = ''; ";
            }

            // When neither table has a '000' code, nothing is executed.
            if (!string.IsNullOrWhiteSpace(lcSql))
            {
                EjecutarSql(lcSql, "PROVEED");

            }
            return lbReturn;
        }

        /// <summary>
        /// Returns true only when the query succeeds and the given table holds a row with codigo
        /// '000'. A failed query counts as not found.
        /// </summary>
        private bool ExisteRegistro(string tcTabla)
        {
            string lcSql = string.Empty;




            DataTable loDatatable = new DataTable();
            bool lbReturn = DB.SQLExec(@"
                       SELECT codigo FROM " + DB.SQLDatabaseReal(_cDataBaseGestion, tcTabla) + @" 
                       WHERE codigo = '000'", ref loDatatable) && loDatatable != null && loDatatable.Rows.Count > 0;

            Functions._DisposeDatatable(loDatatable);

            return lbReturn;


        }

        /// <summary>
        /// Shared executor for the batch steps. It reports a failure with the table name and does
        /// not return a result, so callers cannot tell whether it succeeded.
        /// </summary>
        private void EjecutarSql(string tcSql, string tcTabla)
        {
            if (!DB.SQLExec(tcSql))
            {
                NotificarError("ERROR Se ha producido un error en la actualización de la tabla " + tcTabla + ". " + Environment.NewLine + DB.Error_Message + ".");
            }
        }
        /// <summary>
        /// Gives discount rows with an empty currency the code '000', then logs suppliers flagged
        /// in recc or recc2 whose idioma is neither empty nor '000'. The returned value comes from
        /// the SELECT.
        /// </summary>
        private bool ConversionDivisaCompras()
        {
            bool lbReturn = true;
            lbReturn = DB.SQLExec("UPDATE " + DB.SQLDatabaseReal(_cDataBaseGestion, "DESC_PRO") + " SET moneda = '000' where moneda=''");
            if (!lbReturn)
            {
                NotificarError("ERROR Se ha producido un error en la actualización tabla 'DESC_PRO'. " + Environment.NewLine + DB.Error_Message + ".");
            }
            //Comprobar proveedores acogidos a criterio de caja
            DataTable loDataTable = new DataTable();
            lbReturn = DB.SQLExec("SELECT codigo,nombre " + Environment.NewLine +
                                  " FROM " + DB.SQLDatabaseReal(_cDataBaseGestion, "PROVEED") + " " + Environment.NewLine +
                                  " WHERE (recc = 1 or recc2 = 1) AND idioma != '' and idioma != '000'", ref loDataTable);
            if (lbReturn && loDataTable != null && loDataTable.Rows.Count > 0)
            {
                bool lbPrimeraVez = true;
                foreach (DataRow ltRow in loDataTable.Rows)
                {

                    if (lbPrimeraVez)
                    {
                        // Written once as a heading before the first listed supplier, using the
                        // warning level. The supplier lines that follow use the no-warning level.
                        Functions._SaveLog(Params._LogFile, "Lista de proveedores acogidos a criterio de caja y con moneda diferente de Euro:", false, true, eTiposAviso.Aviso);
                    }

                    Functions._SaveLog(Params._LogFile, "Cógido: " + Convert.ToString(ltRow["codigo"]) + ", Proveedor: " + Convert.ToString(ltRow["nombre"]), false, true, eTiposAviso.SinAviso);
                    lbPrimeraVez = false;
                }

            }
  
            Functions._DisposeDatatable(loDataTable);
            return lbReturn;
        }
        /// <summary>
        /// If any FLAGS row has DIVISA = 1, activates the WL_DIVISACOMPRA option for this
        /// management and common database pair. The return value only reflects whether the SELECT
        /// ran.
        /// </summary>
        private bool ConversionDivisaOpcflag()
        {
            bool lbReturn = true;
            //Activar la divisa en compras si está activa la multidivisa
            DataTable loDataTable = new DataTable();
            lbReturn = DB.SQLExec("SELECT * FROM " + DB.SQLDatabaseReal(_cDataBaseGestion, "FLAGS") + " WHERE DIVISA = 1", ref loDataTable);
            if (loDataTable != null && loDataTable.Rows.Count > 0)
            {
                _ActivarOpcflag(_cDataBaseGestion, _cDataBaseComunes, 0, "WL_DIVISACOMPRA", true);



            }

            Functions._DisposeDatatable(loDataTable);

            return lbReturn;
        }



        /// <summary>
        /// Obtiene si el ejerciio de gestión en el que estamos es el primero, segundo... que tiene el usuario configurado
        /// </summary>
        /// <param name="tnPosicion">Posición del ejercio que vamos a comparar, si la te piden la primera vez te pediran el 1</param>
        /// <returns>Verdadero si se trata del ejercio especificado segun la posición</returns>
        private bool NumeroEjercicio(int tnPosicion)
        {
            // Ends as the 1-based position of the current management database in _dicEjer, using
            // case-insensitive name comparison. When no entry matches, it ends as the entry count.
            int lnIndice = 0;
            foreach (KeyValuePair<string, InfoBd> loInfo in _oInfoGrupo._dicEjer)
            {
                lnIndice++;

                // Comprobar si es el ejercicios de gestión activo
                if (string.Compare(loInfo.Value._bd, _cDataBaseGestion, true) == 0)
                {
                    break;
                }
            }

            // For example, with three exercises where the current one is second, lnIndice is 2, so
            // NumeroEjercicio(1) is false and NumeroEjercicio(2) is true. An empty collection
            // leaves lnIndice at 0 and returns false.
            if (lnIndice > 0 && lnIndice <= tnPosicion)
            {
                return true;
            }

            return false;
        }


    }
}
