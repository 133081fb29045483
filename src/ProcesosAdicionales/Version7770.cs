/*
 * Runs the one-time update steps for one version against a group's management, common and add-on
 * databases. _Execute stores the group and the requested target, then picks that target's table of
 * step names. Execute calls each named private method by reflection, reports progress for each
 * step and carries on after a failure. The steps fill in missing instalment split percentages,
 * copy SEPA and e-invoice template texts and MODIF values from the default (empty company)
 * templates into company copies, renumber two tpv tables, and delete or set configuration rows.
 * Every step reads its database names through _oInfoGrupo, so _Execute must set it before any step
 * runs.
 */
using Instalador.Clases;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Instalador.ProcesosAdicionales
{
    /// <summary>
    /// REALIZA PROCESOS ADICIONALES DE LA VERSION 7770
    /// </summary>
    public class Version7770 : ProcesoAdicionalBase
    {
        #region Private Variables.
        /// <summary>
        /// Set by _Execute on each call and read by the two database-name properties and by the
        /// add-on lookups; it stays null until _Execute has run.
        /// </summary>
        private InfoGrupo _oInfoGrupo;
        private string _cDataBaseGestionDestino
        {
            // Database name taken from _EjercicioActual; the split-percentage steps for customers,
            // suppliers, accounts and delivery notes read and write here.
            get { return this._oInfoGrupo._EjercicioActual._bd; }
        }
        private string _cDataBaseComunesDestino
        {
            // Database name taken from _ComunesInfo; used by the payment-method split, SEPA,
            // e-invoice, help-variable and CONFIG steps.
            get { return this._oInfoGrupo._ComunesInfo._bd; }
        }
        #endregion

        #region Base Procesos Adicionales
        /// <summary>
        /// Obtiene la descripción del proceso.
        /// </summary>
        public override string _Descripcion
        {
            get { return "Procesos actualización versión 7770"; }
        }
        /// <summary>
        /// Obtiene si el proceso se tiene que ejecutar siempre o solo cuando hay un cambio en la versión.
        /// </summary>
        public override bool _EjecutarSiempre
        {
            get
            {
                //Los procesos que estan en esta clase se ejecutaran una sola vez (versión la clase que este heredando de Cliente).
                return false;
            }
        }
        /// <summary>
        /// Obtiene el tipo de proceso que es (PreProceso o PostProceso).
        /// </summary>
        public override TipoProcesoAdicional _TipoProceso
        {
            get { return TipoProcesoAdicional.PostProceso; }
        }
        /// <summary>
        ///  Obtiene las bases de datos en las que se ejecutara el proceso adicional (Gestión, Comunes, Tpv).
        /// </summary>
        public override List<AccionProcesoAdicional> _AccionProcesoAdicional
        {
            // A new list is built on each read. _Execute handles exactly these three values and
            // returns false for any other.
            get { return new List<AccionProcesoAdicional>() { AccionProcesoAdicional.Gestion, AccionProcesoAdicional.Comunes, AccionProcesoAdicional.Addon }; }
        }
        /// <summary>
        ///  Ejecuta el proceso indicado.
        /// </summary>
        /// <param name="toInfoGrupo">Informacíon del grupo actual con los procesos a realizar.</param>
        /// <param name="toAction">Acción que realizara el proceso adicional (Gestión, Comunes, Tpv)</param>
        /// <returns></returns>
        public override bool _Execute(InfoGrupo toInfoGrupo, AccionProcesoAdicional toAction)
        {
            // Stored before dispatch because every step reads the group from this field rather
            // than from a parameter.
            this._oInfoGrupo = toInfoGrupo;
            this._oAction = toAction;

            // Starts false, so an action outside the three handled cases reports failure.
            bool lbCorrecto = false;
            switch (this._oAction)
            {
                case AccionProcesoAdicional.Comunes:
                    lbCorrecto = this.ExecuteProcesosComunes();
                    break;
                case AccionProcesoAdicional.Gestion:
                    lbCorrecto = this.ExecuteProcesosGestion();
                    break;
                case AccionProcesoAdicional.Addon:
                    lbCorrecto = this.ExecuteProcesosAddon();
                    break;
                default:
                    break;
            }

            return lbCorrecto;
        }

        /// <summary>
        /// EXECUTA TODOS LOS PROCESOS DESTINADOS A LA BBDD DE COMUNES
        /// </summary>
        /// <returns>Verdadero si todos se han ejecutado sin error</returns>
        private bool ExecuteProcesosComunes()
        {
            bool lbCorrecto = true;

            // Each key is the wording placed after 'Proceso actualización' in progress messages.
            // Each value must equal the name of a private, parameterless instance method that
            // returns bool, because Execute finds the method by that name.
            Dictionary<string, string> ldicProcesos = new Dictionary<string, string> {
                {" de actualización de % reparto en giros de las formas de pago", "ActualizarPrcRepartoGirosFormaPagoComunes" },
                {" de actualización de plantillas SEPA", "ActualizarPlantillasSepa" },
                {" de actualización de plantillas Factura Electrónica", "ActualizarPlantillasFacturaElectronica" },
                {" de actualización variable Ayuda", "ActualizarVariableAyuda" },
                {" de actualización de reposiciones", "ActualizarReposiciones" },
                {" de actualización de retiros", "ActualizarRetiros" },
                {" de limpieza de tabla CONFIG", "ActualizarConfig" },
            };

            lbCorrecto = this.Execute(ldicProcesos);

            return lbCorrecto;
        }

        /// <summary>
        /// EXECUTA TODOS LOS PROCESOS DESTINADOS A LA BBDD DE GESTIÓN
        /// </summary>
        /// <returns>Verdadero si todos se han ejecutado sin error</returns>
        private bool ExecuteProcesosGestion()
        {
            bool lbCorrecto = true;

            // Only the two split-percentage steps run against the management database.
            Dictionary<string, string> ldicProcesos = new Dictionary<string, string> {
                {" de actualización de % reparto en giros de clientes y proveedores", "ActualizarPrcRepartoGiroCliPro" },
                {" de actualización de % reparto en giros de albaranes de venta y en albaranes de compra", "ActualizarPrcRepartoGirosAlbaranes" }
            };

            lbCorrecto = this.Execute(ldicProcesos);

            return lbCorrecto;
        }

        /// <summary>
        /// EXECUTA TODOS LOS PROCESOS DESTINADOS A LA BBDD DEL tpv (ADDON)
        /// </summary>
        /// <returns>Verdadero si todos se han ejecutado sin error</returns>
        private bool ExecuteProcesosAddon()
        {
            bool lbCorrecto = true;

            // The single step works on the offline add-on database, which it looks up in
            // _dicAddons.
            Dictionary<string, string> ldicProcesos = new Dictionary<string, string> {
                {" de limpieza de tabla CONFIG de OFFLINE", "ActualizarConfigOffline" },
            };

            lbCorrecto = this.Execute(ldicProcesos);

            return lbCorrecto;
        }

        /// <summary>
        /// EJECUTA LOS PROCESOS INDICADOS POR PARAMETRO.
        /// </summary>
        /// <param name="toDictProcesos">Procesos</param>
        /// <returns></returns>
        private bool Execute(Dictionary<string, string> toDictProcesos)
        {
            bool lbCorrecto = true;

            // Methods are looked up on the runtime type of this instance.
            Type loType = this.GetType();
            foreach (KeyValuePair<string, string> loPros in toDictProcesos)
            {
                try
                {
                    // The lookup is by exact name among non-public instance methods. A misspelt
                    // dictionary value gives null, and the next line turns that into a logged
                    // failure rather than an exception. An overloaded name such as _Round would
                    // make GetMethod throw AmbiguousMatchException, which the catch below handles.
                    MethodInfo loMethod = loType.GetMethod(loPros.Value, BindingFlags.Instance | BindingFlags.NonPublic);

                    // Método sin parámetros
                    bool lbResultado = loMethod != null && (bool)loMethod.Invoke(this, null);
                    // A false return and a missing method are reported the same way. The loop
                    // carries on, so one failing step does not stop the rest, but the overall
                    // result stays false.
                    if (!lbResultado)
                    {
                        lbCorrecto = false;
                        // continue skips the success message for this entry.
                        this.NotificarProgreso($"(ERROR)    Se ha producido un error en el subproceso 'Proceso actualización {loPros.Key}'.");
                        continue;
                    }
                    this.NotificarProgreso($"   El subproceso 'Proceso actualizacion {loPros.Key}' se ha ejecutado correctamente.");
                }
                catch (Exception ex)
                {
                    // Exceptions thrown inside the invoked method arrive wrapped in
                    // TargetInvocationException, so ex.Message is the wrapper's text. An
                    // InvalidCastException also lands here if the method does not return bool.
                    lbCorrecto = false;
                    this.NotificarProgreso($"(ERROR)    Se ha producido un error en el subproceso 'Proceso actualización {loPros.Key}'.{Environment.NewLine}{ex.Message}");
                }
            }

            // True only if every entry was found, ran without throwing and returned true.
            return lbCorrecto;
        }
        #endregion

        #region PROCESOS DE GESTION

        /// <summary>
        /// SI EN LAS TABLAS DE CLIENTE, PROVEEDOR Y CUENTAS NO HAY % REPARTO CALCULA LOS VALORES EN FUNCIÓN DEL NºGIROS
        /// </summary>
        /// <returns></returns>
        private bool ActualizarPrcRepartoGiroCliPro()
        {
            // Three independent passes. Each call returns true on every path, so this step can
            // only fail through an exception.
            this.actualizarPrcRepartoGiros("CLIENTES");
            this.actualizarPrcRepartoGiros("PROVEED");
            this.actualizarPrcRepartoGiros("CUENTAS");
            
            return true;
        }

        /// <summary>
        /// SI EN LAS TABLAS DE ALBAQRANES DE VENTA I COMPRA NO HAY % REPARTO CALCULA LOS VALORES EN FUNCIÓN DEL NºGIROS
        /// </summary>
        /// <returns></returns>
        private bool ActualizarPrcRepartoGirosAlbaranes()
        {
            // Sales notes use ALB_FPAG and purchase notes use ALB_FPA2. The return values of both
            // calls are ignored.
            this.actualizarPrcRepartoGirosAlbaranes("ALBAVEN");
            this.actualizarPrcRepartoGirosAlbaranes("ALBACOM");
            
            return true;
        }
        #endregion

        #region PROCESOS DE COMUNES

        /// <summary>
        /// SI EN LA TABLAS DE FORMAS DE PAGO NO HAY % REPARTO CALCULA LOS VALORES EN FUNCIÓN DEL NºGIROS
        /// </summary>
        /// <returns></returns>
        private bool ActualizarPrcRepartoGirosFormaPagoComunes()
        {
            // Payment-method instalments live in the common database, so this pass is a separate
            // step in the common list.
            this.actualizarPrcRepartoGiros("FPAG");


            return true;
        }

        /// <summary>
        /// CALCULA EL PORCENTAJE DE REPARTO EN FUNCIÓN DEL Nº GIROS.
        /// </summary>
        /// <param name="tcNombre"></param>
        /// <returns></returns>
        private bool actualizarPrcRepartoGiros(string tcNombre)
        {
            // The table and key column are chosen from the name: CUENTAS gives GIRO_CUE/CUENTA,
            // CLIENTES gives GIRO_CLI/CLIENTE and FPAG gives FPAG_GIR/FPAG. Any other name, such
            // as PROVEED, falls through to GIRO_PRO/PROVEEDOR.
            string lcTableGiros = tcNombre == "CUENTAS" ? "GIRO_CUE" : tcNombre == "CLIENTES" ? "GIRO_CLI" : tcNombre == "FPAG" ? "FPAG_GIR" : "GIRO_PRO";
            string lcFieldCodigo = tcNombre == "CUENTAS" ? "CUENTA" : tcNombre == "CLIENTES" ? "CLIENTE" : tcNombre == "FPAG" ? "FPAG" : "PROVEEDOR";
            // Only FPAG reads from the common database; every other name uses the management
            // database.
            string lcBaseGiros = tcNombre == "FPAG" ? this._cDataBaseComunesDestino : this._cDataBaseGestionDestino;

            DataTable ldtMaestro = new DataTable();
            DataTable ldtGiros = new DataTable();
            DataTable ldtGirosOrder = new DataTable();

            StringBuilder lcSqlCommand = new StringBuilder();
            // Probe query that only checks whether any instalment already has a non-zero
            // percentage.
            lcSqlCommand.Append(@"
                        
                        SELECT " + lcFieldCodigo + ", GIRO, PRCREPARTO FROM " + DB.SQLDatabaseReal(lcBaseGiros, lcTableGiros) + @" 
                        WHERE PRCREPARTO != 0");

            DB.SQLExec(lcSqlCommand.ToString(), ref ldtMaestro);

            // Sino hay nada mal 
            if (ldtMaestro == null || ldtMaestro.Rows.Count > 0)
            {
                // A single non-zero PRCREPARTO anywhere in the table marks the whole table as
                // done, so none of its rows are touched. A null result also ends the step with
                // true.
                return true;
            }

            lcSqlCommand.Clear();
            // Counts the instalments for each code, leaving out rows with an empty code. These
            // counts decide the split.
            lcSqlCommand.Append(@"
                        
                        SELECT " + lcFieldCodigo + @" as codigo, COUNT(*) as numgiros FROM " + DB.SQLDatabaseReal(lcBaseGiros, lcTableGiros) + @" 
                        WHERE " + lcFieldCodigo + @" != '' 
                        GROUP BY " + lcFieldCodigo);

            DB.SQLExec(lcSqlCommand.ToString(), ref ldtGiros);

            // Si no hay giros, fuera                        
            if (ldtGiros.Rows.Count == 0)
            {
                // There is nothing to split, and the step still counts as successful.
                return true;
            }

            StringBuilder lcSqlGirosCommand = new StringBuilder();
            // Loads all instalment lines ordered by code and LINEA, so the highest LINEA of each
            // code is visited last and takes the remainder.
            lcSqlGirosCommand.Append(@"
                        
                    SELECT " + lcFieldCodigo + @" as codigo, LINEA, GIRO FROM " + DB.SQLDatabaseReal(lcBaseGiros, lcTableGiros) + @" 
                    WHERE " + lcFieldCodigo + @" != '' 
                    ORDER BY CODIGO, LINEA");

            DB.SQLExec(lcSqlGirosCommand.ToString(), ref ldtGirosOrder);

            string lcCodigo = "";
            int lnNumGiros = 0;

            StringBuilder lcSqlUpdateCommand = new StringBuilder();

            // One pass per code. Percentages are computed in decimal, so shares such as 33.33
            // carry no binary fraction error.
            foreach (DataRow ldrGrupo in ldtGiros.Rows)
            {
                // Nº DE GIROS O VENCIMIENTOS QUE TIENE
                lcCodigo = Convert.ToString(ldrGrupo["codigo"]);
                // numgiros comes from COUNT over a GROUP BY, so it is at least 1 and the division
                // that follows never divides by zero.
                lnNumGiros = Convert.ToInt32(ldrGrupo["numgiros"]);

                decimal lnPrcReparto = Decimal.Zero;
                decimal lnPrcRepartoFinal = Decimal.Zero;
                decimal lnAcumTotal = Decimal.Zero;
                int lnContador = 0;
                int lnLinea = 0;

                // TOMARE EL VALOR QUE CORRESPONDE A CADA GIRO, El último se coge el 100 - anteriores para que dé el 100 exacto
                lnPrcReparto = this._Round((100 / Convert.ToDecimal(lnNumGiros)), 2);


                // Worked example with 3 instalments: 100/3 rounds to 33.33, the first two rows get
                // 33.33 each (66.66 accumulated) and the last gets 100 − 66.66 = 33.34, giving
                // exactly 100. With 7 instalments, six rows get 14.29 (85.74) and the last gets
                // 14.26. Rows are filtered in memory from ldtGirosOrder on the codigo alias.
                foreach (DataRow ldrGirosItem in ldtGirosOrder.Select("codigo = '" + lcCodigo + "'"))
                {
                    lnLinea = Convert.ToInt32(ldrGirosItem["linea"]);
                    lnContador++;

                    // Every row before the last gets the rounded equal share, and the row whose
                    // counter reaches the group count gets the remainder. The count and the
                    // filtered rows come from the same table and the same empty-code filter, so
                    // the last filtered row is the one that reaches it.
                    if (lnContador < lnNumGiros)
                    {
                        lnPrcRepartoFinal = lnPrcReparto;
                        lnAcumTotal += lnPrcReparto;
                    }
                    else
                    {
                        lnPrcRepartoFinal = this._Round((100 - lnAcumTotal), 2);
                    }

                    // Tomo cada línea de giros y le asigno el valor calculado.
                    lcSqlUpdateCommand.Clear();
                    // One UPDATE per instalment line, keyed by code and LINEA. The percentage and
                    // the code both go through DB.SQLString.
                    lcSqlUpdateCommand.Append(string.Format(@"UPDATE {0} 
                                     SET PRCREPARTO = {1} 
                                     WHERE {2} = {3} AND LINEA={4}"
                        , DB.SQLDatabaseReal(lcBaseGiros, lcTableGiros)
                        , DB.SQLString(lnPrcRepartoFinal)
                        , lcFieldCodigo
                        , DB.SQLString(lcCodigo)
                        , lnLinea));

                    DB.SQLExec(lcSqlUpdateCommand.ToString());
                }

            }

            Functions._DisposeDatatable(ldtMaestro);
            Functions._DisposeDatatable(ldtGiros);
            Functions._DisposeDatatable(ldtGirosOrder);

            return true;
        }

        /// <summary>
        /// Ajusto el valor devuelto por un cálculo en función de los decimales indicados
        /// </summary>
        /// <param name="tnNumero">Número a redondear</param>
        /// <param name="tnDigitos">Cantidad de decimales</param>
        /// <returns>El importe redondeado </returns>
        private double _Round(double tnNumero, int tnDigitos)
        {
            // Same rounding rule as the decimal overload, applied to a double.
            return Math.Round(tnNumero, tnDigitos, MidpointRounding.AwayFromZero);
        }

         /// <summary>
        /// Ajusto el valor devuelto por un cálculo en función de los decimales indicados
        /// </summary>
        /// <param name="tnNumero">Número a redondear</param>
        /// <param name="tnDigitos">Cantidad de decimales</param>
        /// <returns>El importe redondeado </returns>
        private decimal _Round(decimal tnNumero, int tnDigitos)
        {
            // MidpointRounding.AwayFromZero turns 2.345m into 2.35 and 0.125m into 0.13, where
            // Math.Round's default to-even mode would give 2.34 and 0.12.
            return Math.Round(tnNumero, tnDigitos, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// CALCULA EL PORCENTAJE DE REPARTO DEL ALBARAN EN FUNCIÓN DEL NºGIROS.
        /// </summary>
        /// <param name="tcNombre"></param>
        /// <returns></returns>
        private bool actualizarPrcRepartoGirosAlbaranes(string tcNombre)
        {
            // ALBAVEN selects the sales table ALB_FPAG, keyed by EMPRESA, NUMERO and LETRA. Any
            // other name selects ALB_FPA2, keyed by EMPRESA, PROVEEDOR and NUMERO.
            string lcTableGiros = tcNombre == "ALBAVEN" ? "ALB_FPAG" : "ALB_FPA2";
            string lcBaseGiros = this._cDataBaseGestionDestino;
            string lcFiltroGiros = tcNombre == "ALBAVEN" ? "EMPRESA, NUMERO, LETRA" : "EMPRESA, PROVEEDOR, NUMERO";

            DataTable ldtMaestro = new DataTable();
            DataTable ldtGiros = new DataTable();
            DataTable ldtGirosOrder = new DataTable();

            StringBuilder lcSqlCommand = new StringBuilder();
            lcSqlCommand.Append(@"
                        
                        SELECT GIRO, PRCREPARTO FROM " + DB.SQLDatabaseReal(lcBaseGiros, lcTableGiros) + @" 
                        WHERE PRCREPARTO != 0");

            // This is the same all-or-nothing probe as for the master tables: any non-zero
            // PRCREPARTO in the table skips it entirely.
            DB.SQLExec(lcSqlCommand.ToString(), ref ldtMaestro);

            // Sino hay nada mal 
            if (ldtMaestro == null || ldtMaestro.Rows.Count > 0)
            {
                return true;
            }

            lcSqlCommand.Clear();
            // Counts the instalments of each delivery note, leaving out rows with an empty EMPRESA
            // or NUMERO.
            lcSqlCommand.Append(@"
                        
                        SELECT " + lcFiltroGiros + @", COUNT(*) as numgiros FROM " + DB.SQLDatabaseReal(lcBaseGiros, lcTableGiros) + @" 
                        WHERE EMPRESA!='' AND NUMERO!=''  
                        GROUP BY " + lcFiltroGiros);

            DB.SQLExec(lcSqlCommand.ToString(), ref ldtGiros);

            // Si no hay giros, fuera                        
            if (ldtGiros.Rows.Count == 0)
            {
                return true;
            }

            StringBuilder lcSqlGirosCommand = new StringBuilder();
            // Ordered by the key columns and then GIRO, so the highest GIRO of each note receives
            // the remainder.
            lcSqlGirosCommand.Append(@"
                        
                    SELECT " + lcFiltroGiros + @", GIRO FROM " + DB.SQLDatabaseReal(lcBaseGiros, lcTableGiros) + @" 
                    WHERE  EMPRESA!='' AND NUMERO!=''   
                    ORDER BY " + lcFiltroGiros + @", GIRO");

            DB.SQLExec(lcSqlGirosCommand.ToString(), ref ldtGirosOrder);

            string lcCodigo = "";
            int lnNumGiros = 0;

            StringBuilder lcSqlUpdateCommand = new StringBuilder();

            foreach (DataRow ldrGrupo in ldtGiros.Rows)
            {
                // Nº DE GIROS O VENCIMIENTOS QUE TIENE
                if (tcNombre == "ALBAVEN")
                {
                    // The same condition string serves as the DataTable.Select filter and, further
                    // down, as the SQL WHERE clause. Doubling single quotes escapes them in both
                    // syntaxes. For empresa 01, numero 5 and letra A it reads empresa = '01' and
                    // numero = '5' and letra = 'A'.
                    lcCodigo = "empresa = '" + Convert.ToString(ldrGrupo["empresa"]).Replace("'", "''") + "' and numero = '" + Convert.ToString(ldrGrupo["numero"]).Replace("'", "''") + "' and letra = '" + Convert.ToString(ldrGrupo["letra"]).Replace("'", "''") + "'";
                }
                else
                {
                    lcCodigo = "empresa = '" + Convert.ToString(ldrGrupo["empresa"]).Replace("'", "''") + "' and proveedor = '" + Convert.ToString(ldrGrupo["proveedor"]).Replace("'", "''") + "' and numero = '" + Convert.ToString(ldrGrupo["numero"]).Replace("'", "''") + "'";
                }

                // As a GROUP BY count this is at least 1, so the share computed from it is always
                // defined.
                lnNumGiros = Convert.ToInt32(ldrGrupo["numgiros"]);

                decimal lnPrcReparto = Decimal.Zero;
                decimal lnPrcRepartoFinal = Decimal.Zero;
                decimal lnAcumTotal = Decimal.Zero;
                int lnContador = 0;
                int lnGiro = 0;

                // TOMARE EL VALOR QUE CORRESPONDE A CADA GIRO, El último se coge el 100 - anteriores para que dé el 100 exacto
                lnPrcReparto = this._Round((100 / Convert.ToDecimal(lnNumGiros)), 2);


                // Applies the same equal-share-plus-remainder rule as the master tables, but the
                // row is identified by GIRO instead of LINEA.
                foreach (DataRow ldrGirosItem in ldtGirosOrder.Select(lcCodigo))
                {
                    lnGiro = Convert.ToInt32(ldrGirosItem["giro"]);
                    lnContador++;

                    if (lnContador < lnNumGiros)
                    {
                        lnPrcRepartoFinal = lnPrcReparto;
                        lnAcumTotal += lnPrcReparto;
                    }
                    else
                    {
                        lnPrcRepartoFinal = this._Round((100 - lnAcumTotal), 2);
                    }

                    // Tomo cada línea de giros y le asigno el valor calculado.
                    lcSqlUpdateCommand.Clear();

                    // The note filter plus the GIRO number identify one instalment row of one
                    // note.
                    lcSqlUpdateCommand.Append(string.Format(@"UPDATE {0} 
                                     SET PRCREPARTO = {1} 
                                     WHERE {2} AND GIRO={3}"
                        , DB.SQLDatabaseReal(lcBaseGiros, lcTableGiros)
                        , DB.SQLString(lnPrcRepartoFinal)
                        , lcCodigo
                        , lnGiro));

                    DB.SQLExec(lcSqlUpdateCommand.ToString());

                }

            }

            Functions._DisposeDatatable(ldtMaestro);
            Functions._DisposeDatatable(ldtGiros);
            Functions._DisposeDatatable(ldtGirosOrder);

            return true;
        }
        #endregion

        #region Generales
        /// <summary>
        /// Informa les plantilles de SEPA amb les dades del .zip
        /// </summary>
        /// <returns></returns>
        private bool ActualizarPlantillasSepa()
        {
            StringBuilder lcSql = new StringBuilder();
            bool lbOk = false;
            int lnTipoPlant = 0;
            int lnLinea = 0;
            string lcCampo = string.Empty;
            string lcBloque = string.Empty;
            string lcDescripcio = string.Empty;
            string lcPadreXml = string.Empty;

            DataTable ldtDades = new DataTable();

            // Comprovació de que ja hi ha dades informades.
            lcSql.Clear();
            // Collects the bloque, descripcio and padrexml of each template line from the rows
            // flagged regbase50 true. It does this only for template types that still have company
            // rows (empresa not empty, regbase50 false) with an empty descripcio. Ordering by
            // tipoplant lets the loop batch the updates by type.
            lcSql.Append(@"SELECT codigo, linea, tipoplant, campo, MAX(descripcio) AS descripcio, MAX(padrexml) AS padrexml, MAX(bloque) AS bloque
                            FROM " + DB.SQLDatabaseReal(this._cDataBaseComunesDestino, "plsepa_d") + @" 
                            WHERE regbase50 = " + DB.SQLTrue() + @" 
                            AND tipoplant IN (SELECT tipoplant FROM " + DB.SQLDatabaseReal(this._cDataBaseComunesDestino, "plsepa_d") + " WHERE empresa!='' AND regbase50 = " + DB.SQLFalse() + @" AND descripcio = '')
                            GROUP BY codigo, linea, tipoplant, campo 
                            ORDER BY tipoplant");

            // lbOk records only this query. The later updates and the two MODIF steps report
            // through progress messages and never change the returned value.
            lbOk = DB.SQLExec(lcSql.ToString(), ref ldtDades);
            if (!lbOk)
            {
                this.NotificarProgreso("(ERROR)    Se ha producido un error al consultar el detalle de las plantillas de SEPA de la tabla 'plsepa_d'.");
            }

            if (lbOk && ldtDades.Rows.Count > 0)
            {
                lcSql.Clear();
                foreach (DataRow ldrRow in ldtDades.Rows)
                {
                    // A change of tipoplant sends the statements gathered for the previous type as
                    // one batch. lnTipoPlant starts at 0, so the first row sends nothing because
                    // the buffer is still empty.
                    if (Convert.ToInt16(ldrRow["tipoplant"]) != lnTipoPlant)
                    {
                        if (!string.IsNullOrWhiteSpace(lcSql.ToString()))
                        {
                            this.ActualizarDetallePlantillaSepa(lcSql.ToString(), lnTipoPlant);
                        }
                        lcSql.Clear();
                    }

                    lnTipoPlant = Convert.ToInt16(ldrRow["tipoplant"]);
                    lnLinea = Convert.ToInt16(ldrRow["linea"]);
                    lcCampo = Convert.ToString(ldrRow["campo"]);
                    lcBloque = Convert.ToString(ldrRow["bloque"]);
                    lcDescripcio = Convert.ToString(ldrRow["descripcio"]);
                    lcPadreXml = Convert.ToString(ldrRow["padrexml"]);

                    // Fills company rows of the same type, line and field that still lack a
                    // descripcio. Base rows that differ only in codigo produce several statements
                    // for the same target. Because each statement requires descripcio = '', the
                    // first one in the batch that writes a non-empty text fills the row, and the
                    // others then match nothing.
                    lcSql.Append(@"UPDATE " + DB.SQLDatabaseReal(this._cDataBaseComunesDestino, "plsepa_d") + @" 
                                     SET bloque = " + DB.SQLString(lcBloque) + @" , 
                                         descripcio = " + DB.SQLString(lcDescripcio) + @" ,
                                         padrexml = " + DB.SQLString(lcPadreXml) + @"
                                     WHERE empresa!='' AND regbase50 = " + DB.SQLFalse() + " AND descripcio = '' " +
                                        "AND tipoplant = " + DB.SQLString(lnTipoPlant) + " AND linea = " + DB.SQLString(lnLinea) +
                                        " AND campo = " + DB.SQLString(lcCampo) + "   AND regbase50 = " + DB.SQLFalse() + " AND descripcio = '' ");
                }

                // The last type is never followed by a change of tipoplant, so its batch is sent
                // here.
                if (!string.IsNullOrWhiteSpace(lcSql.ToString()))
                {
                    this.ActualizarDetallePlantillaSepa(lcSql.ToString(), lnTipoPlant);
                }

            }

            // Ara informem el camp modif de les dades de les empreses
            this.ActualizarDetallePlantillaSepaModif();

            //Ara informem el camp modif i camps en blanc del detall per als usuaris
            this.ActualizarDetallePlantillaSepaModifUsuario();

            return lbOk;
        }

        /// <summary>
        /// Actualitza les línies de detall de les plantilles de SEPA amb la informació de vertit del programa
        /// </summary>
        /// <param name="tcSql"></param>
        /// <returns></returns>
        private bool ActualizarDetallePlantillaSepa(string tcSql, int tnTipoPlant)
        {
            int lnAffectedRecords = 0;

            // The whole batch for one template type runs in one call, and the affected count is
            // the total over its statements.
            bool lbOk = DB.SQLExec(tcSql.ToString(), out lnAffectedRecords);

            if (lbOk)
            {
                // Zero rows changed still counts as success; it is only reported with different
                // wording.
                if (lnAffectedRecords == 0)
                {
                    this.NotificarProgreso(string.Format("Se ha revisado el detalle de las plantillas de SEPA de la tabla 'plsepa_d' del tipo de plantilla {0}.", tnTipoPlant));
                    return lbOk;
                }

                // Adds 's' to 'registro' when more than one row changed.
                this.NotificarProgreso(string.Format("Se ha actualizado {0} registro{1} del detalle de las plantillas de SEPA de la tabla 'plsepa_d' del tipo de plantilla {2}.", lnAffectedRecords, (lnAffectedRecords > 1 ? "s" : ""), tnTipoPlant));
            }
            else
            {
                this.NotificarProgreso(string.Format("(ERROR)    Se ha producido un error al actualizar el detalle de las plantillas de SEPA de la tabla 'plsepa_d' del tipo de plantilla {0}.", tnTipoPlant));
            }
            return lbOk;
        }

        /// <summary>
        /// Posa els camps modif de cada línia de detall de plantilles de SEPA segons el que contigui les empreses en blanc
        /// </summary>
        /// <returns></returns>
        private bool ActualizarDetallePlantillaSepaModif()
        {
            int lnAffectedRecords = 0;

            // Copies MODIF from each default detail row (empty empresa) to every company row with
            // the same codigo and linea. Company templates whose codigo has no default counterpart
            // are not reached here and are handled by ActualizarDetallePlantillaSepaModifUsuario.
            bool lbOk = DB.SQLExec(@"
                            UPDATE " + DB.SQLDatabaseReal(this._cDataBaseComunesDestino, "plsepa_d") + " set modif = b.modif from " + DB.SQLDatabaseReal(this._cDataBaseComunesDestino, "plsepa_d") + @"  a
                            inner join
                            (select codigo, linea, modif from " + DB.SQLDatabaseReal(this._cDataBaseComunesDestino, "plsepa_d") + @" where empresa='') as b
                            on a.CODIGO = b.CODIGO and a.LINEA = b.linea
                            where a.empresa!=''", out lnAffectedRecords);

            if (lbOk)
            {
                this.NotificarProgreso("Se ha revisado el campo MODIF de las plantillas de SEPA de la tabla 'plsepa_d'.");
            }
            else
            {
                this.NotificarProgreso("(ERROR)    Se ha producido un error al actualizar el camp MODIF de las plantillas de SEPA de la tabla 'plsepa_d'.");
            }

            return lbOk;
        }

        /// <summary>
        /// Posa els camps modif de cada línia de detall de plantilles de SEPA segons el que contigui les empreses en blanc
        /// de tots els usuaris
        /// </summary>
        /// <returns></returns>
        private bool ActualizarDetallePlantillaSepaModifUsuario()
        {
            bool lbOk = true;
            int lnAffectedRecords = 0;

            string lcCodigoPrm = string.Empty;
            string lcEmpresaPrm = string.Empty;

            int lnTipoPlant = 0;
            string lcNewCodigo = string.Empty;

            DataTable ldtCodigos = new DataTable();
            // Selects company template headers whose codigo does not exist among the default
            // headers. These cannot be joined by codigo, so they need a default of the same type
            // instead.
            DB.SQLExec("select empresa, codigo, tipoplant from " + DB.SQLDatabaseReal(this._cDataBaseComunesDestino, "plsepa_c") + @"
                              where empresa !='' and codigo not in (select codigo from " + DB.SQLDatabaseReal(this._cDataBaseComunesDestino, "plsepa_c") + " where empresa='')", ref ldtCodigos);
            if (ldtCodigos == null || ldtCodigos.Rows.Count == 0)
            {
                Functions._DisposeDatatable(ldtCodigos);
                return true;
            }

            DataTable ldtDefecto = new DataTable();
            // Default headers supply, for each tipoplant, the codigo to copy MODIF from.
            DB.SQLExec("select codigo, tipoplant from " + DB.SQLDatabaseReal(this._cDataBaseComunesDestino, "plsepa_c") + " where empresa=''", ref ldtDefecto);

            if (ldtDefecto == null || ldtDefecto.Rows.Count == 0)
            {
                Functions._DisposeDatatable(ldtCodigos);
                Functions._DisposeDatatable(ldtDefecto);
                return true;
            }

            foreach (DataRow lrModifDetall in ldtCodigos.Rows)
            {
                lcEmpresaPrm = Convert.ToString(lrModifDetall["empresa"]);
                lcCodigoPrm = Convert.ToString(lrModifDetall["codigo"]);
                lnTipoPlant = Convert.ToInt32(lrModifDetall["tipoplant"]);

                // Takes the first default header with the same tipoplant. If several exist, which
                // one is taken depends on the row order the query returned.
                lcNewCodigo = ldtDefecto.AsEnumerable()
                             .Where(x => x.Field<int>("tipoplant") == lnTipoPlant)
                             .Select(y => y.Field<string>("codigo")).FirstOrDefault();

                // When no default of that type exists, the company template is skipped without a
                // message.
                if (!string.IsNullOrWhiteSpace(lcNewCodigo))
                {
                    // The join is on linea only, because the two templates have different codigo
                    // values.
                    lbOk = DB.SQLExec(@"
                            UPDATE " + DB.SQLDatabaseReal(this._cDataBaseComunesDestino, "plsepa_d") + " set modif = b.modif " +
                                              "from " + DB.SQLDatabaseReal(this._cDataBaseComunesDestino, "plsepa_d") + @"  a
                            inner join
                            (select codigo, linea, modif from " + DB.SQLDatabaseReal(this._cDataBaseComunesDestino, "plsepa_d") + @" 
                                where empresa='' and codigo=" + DB.SQLString(lcNewCodigo) + " ) as b" +
                                @" on a.LINEA = b.linea
                            where a.empresa=" + DB.SQLString(lcEmpresaPrm) + " and a.codigo=" + DB.SQLString(lcCodigoPrm), out lnAffectedRecords);

                    if (lbOk)
                    {
                        this.NotificarProgreso("Se ha revisado el campo MODIF de las plantillas de SEPA de la tabla 'plsepa_d', código " + lcCodigoPrm + ".");
                    }
                    else
                    {
                        this.NotificarProgreso("(ERROR)    Se ha producido un error al actualizar el camp MODIF de las plantillas de SEPA de la tabla 'plsepa_d', código " + lcCodigoPrm + ".");
                    }
                }

            }

            Functions._DisposeDatatable(ldtCodigos);
            Functions._DisposeDatatable(ldtDefecto);

            // Holds the outcome of the last update that ran, or true if none ran.
            return lbOk;
        }

        /// <summary>
        /// Informa les plantilles de factura electrònica amb les dades del .zip
        /// </summary>
        /// <returns></returns>
        private bool ActualizarPlantillasFacturaElectronica()
        {
            string lcBbddComunes = this._cDataBaseComunesDestino;
            bool lbOk = false;
            DataTable ldtDades = new DataTable();
            string lcEmpresa = String.Empty;
            int lnTipo;
            StringBuilder lcSql = new StringBuilder();


            // Reads every e-invoice template header from the common database, both the defaults
            // (empty empresa) and the per-company copies.
            lbOk = DB.SQLExec(@" SELECT * from  " + DB.SQLDatabaseReal(lcBbddComunes, "plefact_c") + ""
                                , ref ldtDades, 0, false);

            // No headers means nothing to do, which is reported as success.
            if (ldtDades == null || ldtDades.Rows.Count == 0)
            {
                Functions._DisposeDatatable(ldtDades);
                return true;
            }

            foreach (DataRow lrCapsalera in ldtDades.Rows)
            {
                // Default headers are used only as sources and are never updated.
                if (string.IsNullOrWhiteSpace(Convert.ToString(lrCapsalera["empresa"])))
                {
                    continue;
                }

                string lcCodigo = Convert.ToString(lrCapsalera["codigo"]);
                string lcEmpresaPrm = Convert.ToString(lrCapsalera["empresa"]);
                lnTipo = Convert.ToInt16(lrCapsalera["tipo"]);
                // Picks the first default header of the same tipo as the source of descriptions.
                string lcNewCodigo = ldtDades.AsEnumerable()
                    .Where(x => x.Field<int>("tipo") == lnTipo && string.IsNullOrWhiteSpace(x.Field<string>("empresa")))
                    .Select(y => y.Field<string>("codigo")).FirstOrDefault();

                    // Company headers whose tipo has no default are skipped.
                    if (string.IsNullOrWhiteSpace(lcNewCodigo))
                    {
                        continue;
                    }

                // Copies descripcio from the default detail line that matches on LINEA, ORDENXML,
                // CAMPOXML and PADREXML and has non-empty text. Only company detail lines whose
                // descripcio is still empty are written, so texts already present are kept.
                lcSql.Append(@"
                                    UPDATE a 
                                    SET a.descripcio = b.descripcio 
                                    FROM " + DB.SQLDatabaseReal(lcBbddComunes, "plefact_d") + @" AS a
                                    INNER JOIN " + DB.SQLDatabaseReal(lcBbddComunes, "plefact_d") + @" AS b 
                                        ON a.LINEA = b.LINEA AND a.ORDENXML = b.ORDENXML AND a.CAMPOXML = b.CAMPOXML AND a.PADREXML = b.PADREXML and 
                                           b.empresa='' and b.codigo = " + DB.SQLString(lcNewCodigo) + " and b.DESCRIPCIO<>'' " +
                              @"    WHERE a.codigo=" + DB.SQLString(lcCodigo) + " and a.empresa = " +
                              DB.SQLString(lcEmpresaPrm) + " and a.descripcio = ''");

            }

            // All statements go to the database in one batch. When none were built, the returned
            // value is the outcome of the header query.
            if (!string.IsNullOrWhiteSpace(lcSql.ToString()))
            {
                lbOk = DB.SQLExec(lcSql.ToString());
                if (lbOk)
                {
                    this.NotificarProgreso("Se ha actualizado el detalle de las plantillas de Factura electrónica de la tabla 'plefact_d'.");
                }
                else
                {
                    this.NotificarProgreso("(ERROR)    Se ha producido un error al actualizar el detalle de las plantillas de Factura electrónica de la tabla 'plefact_d'.");
                }
            }


            Functions._DisposeDatatable(ldtDades);
            return lbOk;
        }

        /// <summary>
        /// Actualiza el valor de la variable de ayuda en la bbdd de comunes
        /// </summary>
        /// <returns></returns>
        private bool ActualizarVariableAyuda()
        {
            string lcBbddComunes = this._cDataBaseComunesDestino;
            string lcSql = string.Empty;
            // Sets the WC_AYUDA variable to Params._UrlAyuda; upper() lets the name match in any
            // letter case. The step returns the database call's result with no progress message.
            lcSql = @"UPDATE " + DB.SQLDatabaseReal(lcBbddComunes, "variable") + @" 
                       SET 
                       valor = " + DB.SQLString(Params._UrlAyuda) + @" 
                       where upper(variable) = 'WC_AYUDA'";

            return DB.SQLExec(lcSql);
        }

        /// <summary>
        /// Actualiza las líneas (porque no hay un autonumérico) de la tabla reposi del tpv. Lo hace con el addon tpv, que es el que comparte la tabla reposición
        /// </summary>
        /// <returns></returns>
        private bool ActualizarReposiciones()
        {
            // If there is no tpv add-on, or it has no database name, the step is skipped and
            // counts as success.
            if (!this._oInfoGrupo._dicAddons.ContainsKey("tpv")
                || string.IsNullOrWhiteSpace(this._oInfoGrupo._dicAddons["tpv"]._bd))
            {
                return true;
            }

            string lcBbddTpv = this._oInfoGrupo._dicAddons["tpv"]._bd;
            bool lbOk = false;
            string lcSql = string.Empty;

            // The first pass negates every line number, so the new numbers 1, 2, 3… written next
            // cannot collide with a row that still holds its old positive number.
            lcSql = @"UPDATE " + DB.SQLDatabaseReal(lcBbddTpv, "REPOSI") + @"
                         SET linea = (linea * -1)";

            lbOk = DB.SQLExec(lcSql);

            // The second pass runs only if the negation succeeded. ROW_NUMBER restarts at 1 for
            // each empresa, caja and fecha. The join on all listed columns, including the now
            // negative linea, pairs each row with its new number. Because the ORDER BY sees
            // negated values, among rows with the same moneda and operario the one with the higher
            // old line gets the lower new number.
            if (lbOk)
            {
                // Este proceso es un poco peculiar, ya que necesitamos una PK para hacer el Update de los datos.
                lcSql = @" UPDATE REP
                        SET REP.linea = REP_B.new_linea
                        FROM " + DB.SQLDatabaseReal(lcBbddTpv, "REPOSI") + @" AS REP,
		                ( SELECT empresa, caja, moneda, operario, fecha, linea, arqueo,
                                 ROW_NUMBER() OVER(PARTITION BY empresa, caja, fecha ORDER BY empresa, caja, moneda, operario, fecha, linea) AS new_linea
                        FROM " + DB.SQLDatabaseReal(lcBbddTpv, "REPOSI") + @"
		                ) AS REP_B
                        WHERE REP.empresa = REP_B.empresa AND
                              REP.caja = REP_B.caja AND
                              REP.moneda = REP_B.moneda AND
                              REP.operario = REP_B.operario AND
                              REP.fecha = REP_B.fecha AND
                              REP.linea = REP_B.linea AND
                              REP.arqueo = REP_B.arqueo ";

                lbOk = DB.SQLExec(lcSql);

                // If this pass fails, the lines keep the negated values from the first pass.
                // DB.Error_Message is appended to the progress text.
                if (!lbOk)
                {
                    this.NotificarProgreso("(ERROR)    Se ha producido un error en el subproceso 'ActualizarReposiciones'." + Environment.NewLine + DB.Error_Message);
                }
            }

            return lbOk;
        }

        /// <summary>
        /// Actualiza las líneas (porque no hay un autonumérico) de la tabla COB_PAGO del tpv. Lo hace con el addon tpv, que es el que comparte la tabla retiros
        /// </summary>
        /// <returns></returns>
        private bool ActualizarRetiros()
        {
            // If there is no tpv add-on, or it has no database name, the step is skipped and
            // counts as success.
            if (!this._oInfoGrupo._dicAddons.ContainsKey("tpv")
                || string.IsNullOrWhiteSpace(this._oInfoGrupo._dicAddons["tpv"]._bd))
            {
                return true;
            }

            string lcBbddTpv = this._oInfoGrupo._dicAddons["tpv"]._bd;
            bool lbOk = false;
            string lcSql = string.Empty;

            // Same two-pass renumbering as ActualizarReposiciones, applied to COB_PAGO and without
            // the moneda column in partitioning or ordering.
            lcSql = @"UPDATE " + DB.SQLDatabaseReal(lcBbddTpv, "COB_PAGO") + @"
                         SET linea = (linea * -1)";

            lbOk = DB.SQLExec(lcSql);

            if (lbOk)
            {
                // Este proceso es un poco peculiar, ya que necesitamos una PK para hacer el Update de los datos.
                lcSql = @" UPDATE RET
                        SET RET.linea = RET_B.new_linea
                        FROM " + DB.SQLDatabaseReal(lcBbddTpv, "COB_PAGO") + @" AS RET,
		                ( SELECT empresa, caja, operario, fecha, linea, arqueo,
                                 ROW_NUMBER() OVER(PARTITION BY empresa, caja, fecha ORDER BY empresa, caja, operario, fecha, linea) AS new_linea
                        FROM " + DB.SQLDatabaseReal(lcBbddTpv, "COB_PAGO") + @"
		                ) AS RET_B
                        WHERE RET.empresa = RET_B.empresa AND
                              RET.caja = RET_B.caja AND
                              RET.operario = RET_B.operario AND
                              RET.fecha = RET_B.fecha AND
                              RET.linea = RET_B.linea AND
                              RET.arqueo = RET_B.arqueo ";

                lbOk = DB.SQLExec(lcSql);
            }

            // Unlike the REPOSI step, this message is also sent when the negation itself fails.
            if (!lbOk)
            {
                this.NotificarProgreso("(ERROR)    Se ha producido un error en el subproceso 'ActualizarRetiros'." + Environment.NewLine + DB.Error_Message);
            }

            return lbOk;
        }

        /// <summary>
        /// Actualiza la tabla CONFIG de OFFLINE (eliminando CTRL_RUTA)
        /// </summary>
        /// <returns></returns>
        private bool ActualizarConfigOffline()
        {
            // Skipped, with success, when no offline add-on or no database name for it is
            // registered.
            if (!this._oInfoGrupo._dicAddons.ContainsKey("offline")
                || string.IsNullOrWhiteSpace(this._oInfoGrupo._dicAddons["offline"]._bd))
            {
                return true;
            }

            string lcBbddTpv = this._oInfoGrupo._dicAddons["offline"]._bd;
            bool lbOk = false;
            string lcSql = string.Empty;

            // Removes every CONFIG row whose fichero is CTRL_RUTA or whose clave is RUTAS. The
            // step returns true whatever the delete reports.
            lcSql = @"DELETE FROM " + DB.SQLDatabaseReal(lcBbddTpv, "CONFIG") + @" WHERE fichero = " + DB.SQLString("CTRL_RUTA") + @" OR clave = " + DB.SQLString("RUTAS");

            lbOk = DB.SQLExec(lcSql);

            return true;
        }

        /// <summary>
        /// Actualiza la tabla CONFIG de comunes
        /// </summary>
        /// <returns></returns>
        private bool ActualizarConfig()
        {
            // lcBbddGestion holds the common database name here.
            string lcBbddGestion = this._cDataBaseComunesDestino;
            string lcSql = string.Empty;

            // Deletes only the CONFIG rows that match all three values CUENTAS, ASIDEFIN and
            // CONTRAPAR; other rows of that fichero stay.
            lcSql = @"DELETE FROM " + DB.SQLDatabaseReal(lcBbddGestion, "CONFIG") + @"  WHERE CLAVE = " + DB.SQLString("CUENTAS") + " AND FICHERO = " + DB.SQLString("ASIDEFIN") + " " +
                      "AND NOMBRE = " + DB.SQLString("CONTRAPAR") + " ";

            return DB.SQLExec(lcSql);
        }
        #endregion
    }
}
