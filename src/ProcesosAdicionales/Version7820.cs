/*
 * Applies a fixed set of data and schema corrections to the common and per-year management
 * databases as an installer post-process. `_Execute` and `_ExecuteProcesFinal` store the group
 * info and action, then branch on the action. For the common and management actions, `Execute`
 * takes a table of progress labels mapped to private method names and calls each method by
 * reflection, logging success or failure. The step methods build T-SQL text, run it through
 * `DB.SQLExec` and report through `NotificarProgreso`. Database names come from the stored
 * `InfoGrupo`, so the entry points must store it before any step runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Instalador.Clases;
using System.Reflection;

namespace Instalador.ProcesosAdicionales
{
    /// <summary>
    /// The class declares the common, management and add-on actions but does real work only for the
    /// first two; every final-phase branch and the add-on branch return true without touching data.
    /// </summary>
    public class Version7820 : ProcesoAdicionalBase
    {
        /// <summary>
        /// Set on each call to `_Execute` or `_ExecuteProcesFinal`; the two database-name
        /// properties dereference it, so reading them earlier throws.
        /// </summary>
        private InfoGrupo _oInfoGrupo;
        /// <summary>
        /// Name of the current fiscal-year management database; the steps pass it as the target
        /// database for tables such as art_ultcos, PROGRAMS and C_TRANS.
        /// </summary>
        private string _cDataBaseGestionDestino { get { return _oInfoGrupo._EjercicioActual._bd; } }
        /// <summary>
        /// Name of the common database; the steps pass it as the target database for tables such as
        /// plefact_c, plefact_d, MODULOS, SOCIAL365 and OPCEMP.
        /// </summary>
        private string _cDataBaseComunesDestino { get { return _oInfoGrupo._ComunesInfo._bd; } }
        public override string _Descripcion { get { return "Procesos actualización versión 7820"; } }
        public override bool _EjecutarSiempre { get { return false; } }
        /// <summary>
        /// Together with `_ExecuteProcesFinal`, this marks the class as having a final phase, but
        /// that phase returns true for every action.
        /// </summary>
        public override bool _ProcesoFinal { get { return true; } }
        public override TipoProcesoAdicional _TipoProceso { get { return TipoProcesoAdicional.PostProceso; } }
        /// <summary>
        /// A new list is built on each read, so changes a caller makes to it do not persist.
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

        /// <summary>
        /// Starts from false, so an action outside the three handled cases reports failure; each
        /// handled case returns the combined result of its steps.
        /// </summary>
        public override bool _Execute(InfoGrupo toInfoGrupo, AccionProcesoAdicional toAction)
        {
            _oInfoGrupo = toInfoGrupo;
            _oAction = toAction;
            bool llOk = false;

            switch (_oAction)
            {
                case AccionProcesoAdicional.Comunes:
                    llOk = ExecuteProcesosComunes();
                    break;
                case AccionProcesoAdicional.Gestion:
                    llOk = ExecuteProcesosGestion();
                    break;
                case AccionProcesoAdicional.Addon:
                    llOk = ExecuteProcesosAddon();
                    break;
                default:
                    break;
            }

            return llOk;
        }

        /// <summary>
        /// Starts from true, so every action, including add-on and unknown ones, succeeds here
        /// because both final methods only return true.
        /// </summary>
        public override bool _ExecuteProcesFinal(InfoGrupo toInfoGrupo, AccionProcesoAdicional toAction)
        {
            _oInfoGrupo = toInfoGrupo;
            _oAction = toAction;
            bool llOk = true;

            switch (_oAction)
            {
                case AccionProcesoAdicional.Comunes:
                    llOk = ExecuteProcesosComunesFinal();
                    break;
                case AccionProcesoAdicional.Gestion:
                    llOk = ExecuteProcesosGestionFinal();
                    break;
                case AccionProcesoAdicional.Addon:
                    break;
                default:
                    break;
            }

            return llOk;
        }
     
        /// <summary>
        /// Runs the common-database steps; the keys are label fragments that `Execute` inserts into
        /// its progress messages.
        /// </summary>
        private bool ExecuteProcesosComunes()
        {
            bool llOk = true;
            // Each value must exactly match the name of a parameterless private instance method of
            // this class, because `Execute` finds the method by reflection; a misspelled name is
            // reported as missing and is not counted as a failure.
            Dictionary<string, string> diHilosAEjecutar = new Dictionary<string, string>() {
                {" de actualización de plantillas Factura Electrónica", "ActualizarPlantillasFacturaElectronica" },
                {" de actualización del nombre del add-on Mi Asesoría en tabla MODULOS", "ActualizarNombreAddon" },
                {" de actualización de la información de la tabla SOCIAL365", "RevisarTablaSocial365" },
                {" de revisión del campo MAYUS de las tablas IVACJRESII, IVACJSOSII", "RevisarCampoMayusComunesSII" }
            };

            llOk = Execute(diHilosAEjecutar);

            return llOk;
        }

        private bool ExecuteProcesosGestionFinal()
        {
            return true;
        }

        private bool ExecuteProcesosComunesFinal()
        {
            return true;
        }

        /// <summary>
        /// Runs the management-database steps in the same way as the common steps, through the
        /// label-to-method table.
        /// </summary>
        private bool ExecuteProcesosGestion()
        {
            bool llOk = true;
            // Same contract as the common table: each value names a private, parameterless,
            // bool-returning method found by reflection at run time.
            Dictionary<string, string> diHilosAEjecutar = new Dictionary<string, string>() {
                {" de revisión del campo ALMACEN de la tabla ART_ULTCOS","RevisarCampoAlmacen_Art_Ultcos" },
                {" de actualización del nombre del add-on Mi Asesoría en tabla PROGRAMS", "ActualizarNombreAddonPrograms" },
                {" de actualización del coste unitario de los albaranes de transformación", "ActualizarCosteUnitarioTrans" },
                {" de actualización del operario de los albaranes de transformación", "ActualizarOperarioTrans" },
                {" de revisión del campo MAYUS de las tablas IVAREPSII, IVASOPSII, IVAEXESII", "RevisarCampoMayusGestionSII" }
             };

            llOk = Execute(diHilosAEjecutar);

            return llOk;
        }

        private bool ExecuteProcesosAddon()
        {
            return true;
        }

        /// <summary>
        /// Runs each listed step and returns false if any step threw or returned false, but keeps
        /// going so that later steps still run. A step whose method cannot be found is only
        /// reported through `NotificarError`, and `llOk` is left as it was.
        /// </summary>
        private bool Execute(Dictionary<string, string> toDictProcesos)
        {
            bool llOk = true;
            Type thisType = this.GetType();

            foreach (var item in toDictProcesos)
            {
                try
                {
                    // If more than one private instance method has this name, `GetMethod` throws
                    // `AmbiguousMatchException`; the catch below logs it as a failed step.
                    var foundMethod = thisType.GetMethod(item.Value, BindingFlags.NonPublic | BindingFlags.Instance);
                    // A step that returns false fails as an exception does.
                    if (false.Equals(foundMethod?.Invoke(this, null)))
                    {
                        // Converts a false result into the shared catch path, so the logged text
                        // comes from `DB.Error_Message` as it stands after the step. Exceptions
                        // raised inside the invoked method reach the catch wrapped in
                        // `TargetInvocationException`, whose own message is generic.
                        throw new InvalidOperationException(DB.Error_Message);
                    }

                    // Reached with a null method only because `foundMethod?.Invoke` yields null,
                    // and `false.Equals(null)` is false; the method is therefore reported as
                    // missing instead of failed.
                    if (foundMethod == null)
                    {
                        NotificarError("El método " + item.Value + " no existe en " + _Descripcion);
                        continue;
                    }

                    NotificarProgreso("   El subproceso 'Proceso actualizacion " + item.Key + "' se ha ejecutado correctamente.");
                }
                catch (Exception ex)
                {
                    // One failed step marks the whole batch as failed, but the loop continues with
                    // the next entry.
                    llOk = false;
                    NotificarProgreso("(ERROR)    Se ha producido un error en el subproceso 'Proceso actualización " + item.Key + "'." + Environment.NewLine + ex.Message);
                }
            }

            return llOk;
        }

        /// <summary>
        /// For every template in plefact_c that belongs to a company, finds the base template of
        /// the same `tipo` with a blank company. It copies the descriptions of the matching detail
        /// lines from the base template and, for types 3 and 4, inserts the detail lines the
        /// company template is missing. All statements are collected into one batch and run in a
        /// single call.
        /// </summary>
        private bool ActualizarPlantillasFacturaElectronica()
        {
            bool llOk = false;
            string lcWhereCondition = string.Empty;
            StringBuilder lcSql = new StringBuilder();
            DataTable loTa = new DataTable();

            // The result of this query is kept in `llOk`, so when rows exist but no statement is
            // generated, the method returns the query's success.
            llOk = DB.SQLExec("SELECT * from  " + DB.SQLDatabaseReal(_cDataBaseComunesDestino,"plefact_c"), ref loTa);
            // With no templates there is nothing to align; this returns success without running
            // any update.
            if (loTa == null || loTa.Rows.Count == 0)
            {
                Functions._DisposeDatatable(loTa);
                return true;
            }

            foreach (DataRow loRow in loTa.Rows)
            {
                // Templates with a blank company are the base templates, so only company-specific
                // templates are updated.
                if (!string.IsNullOrWhiteSpace(Convert.ToString(loRow["empresa"])))
                {
                    string lcCodigo = Convert.ToString(loRow["codigo"]);
                    string lcEmpresa = Convert.ToString(loRow["empresa"]);
                    int lnTipo = Convert.ToInt16(loRow["tipo"]);
                    // Finds the first base template of the same `tipo`. For example, a company
                    // template of type 3 takes the code of the blank-company type-3 row; if no
                    // such row exists, `t` is null and the template is skipped.
                    var t = loTa.AsEnumerable()
                            .Where(x => x.Field<int>("tipo") == lnTipo && string.IsNullOrWhiteSpace(x.Field<string>("empresa")))
                            .Select(y => y.Field<string>("codigo"))
                            .FirstOrDefault();

                    if (!string.IsNullOrWhiteSpace(t))
                    {
                        // Detail rows are matched on LINEA, ORDENXML, CAMPOXML and PADREXML, so
                        // only lines that already exist in both templates get the base
                        // `descripcio` and `descpadre`.
                        lcSql.Append(@"
                                    UPDATE a 
                                    SET a.descripcio = b.descripcio, a.descpadre = b.descpadre 
                                    FROM " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "plefact_d") + @" AS a
                                    INNER JOIN " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "plefact_d") + @" AS b 
                                        ON a.LINEA = b.LINEA AND a.ORDENXML = b.ORDENXML AND a.CAMPOXML = b.CAMPOXML AND a.PADREXML = b.PADREXML and 
                                           b.empresa='' and b.codigo = " + DB.SQLString(t) + @" 
                                    WHERE a.codigo=" + DB.SQLString(lcCodigo) + @" and a.empresa = " + DB.SQLString(lcEmpresa));

                        if(lnTipo == 3)
                        {
                            List<int> laLineasInsert = new List<int>();
                            laLineasInsert.Add(241);
                            laLineasInsert.Add(242);
                            laLineasInsert.Add(243);
                            laLineasInsert.Add(244);
                            laLineasInsert.Add(245);

                            // Each line is inserted only if the company template lacks it, and it
                            // is copied from the base template with the company and code replaced.
                            // Running the step again therefore adds nothing twice, and a line that
                            // the base template also lacks is not created.
                            foreach (int item in laLineasInsert)
                            {
                                lcSql.Append("IF NOT EXISTS(SELECT * FROM " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "plefact_d") + @"
                                                     WHERE codigo=" + DB.SQLString(lcCodigo) + @" and empresa = " + DB.SQLString(lcEmpresa) + @" and linea = " + DB.SQLString(item) + @")
                                       INSERT INTO " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "plefact_d") + @" 
                                        (empresa, codigo, linea, ordenxml, campoxml, padrexml, modif, descripcio, descpadre)  
                                        SELECT " + DB.SQLString(lcEmpresa) + @" as empresa, " + DB.SQLString(lcCodigo) + @" as codigo, b.linea, 
                                               b.ordenxml, b.campoxml, b.padrexml, b.modif, b.descripcio, b.descpadre
                                        FROM " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "plefact_d") + @" AS b
                                        WHERE b.codigo=" + DB.SQLString(t) + @" and b.empresa = '' and b.linea =  " + DB.SQLString(item));
                            }
                        }else if(lnTipo == 4)
                        {
                            // Same guarded copy as the type 3 branch, but with the type 4 line
                            // numbers.
                            List<int> laLineasInsert = new List<int>();
                            laLineasInsert.Add(247);
                            laLineasInsert.Add(248);
                            laLineasInsert.Add(249);
                            laLineasInsert.Add(250);
                            laLineasInsert.Add(251);
                            laLineasInsert.Add(252);

                            foreach (int item in laLineasInsert)
                            {
                                lcSql.Append("IF NOT EXISTS(SELECT * FROM " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "plefact_d") + @"
                                                     WHERE codigo=" + DB.SQLString(lcCodigo) + @" and empresa = " + DB.SQLString(lcEmpresa) + @" and linea = " + DB.SQLString(item) + @")
                                       INSERT INTO " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "plefact_d") + @" 
                                              (empresa, codigo, linea, ordenxml, campoxml, padrexml, modif, descripcio, descpadre)  
                                        SELECT " + DB.SQLString(lcEmpresa) + @" as empresa, " + DB.SQLString(lcCodigo) + @" as codigo, b.linea, 
                                               b.ordenxml, b.campoxml, b.padrexml, b.modif, b.descripcio, b.descpadre
                                        FROM " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "plefact_d") + @" AS b
                                        WHERE b.codigo=" + DB.SQLString(t) + @" and b.empresa = '' and b.linea =  " + DB.SQLString(item));
                            }
                        }
                    }
                }
            }

            // Statements are only appended for templates that have a matching base template, so an
            // empty builder means no template needed changes and no SQL is sent.
            if (!string.IsNullOrWhiteSpace(lcSql.ToString()))
            {
                llOk = DB.SQLExec(lcSql.ToString());
                if (llOk)
                {
                    NotificarProgreso("Se ha actualizado el detalle de las plantillas de Factura electrónica de la tabla 'plefact_d'.");
                }
                else
                {
                    NotificarProgreso("(ERROR)    Se ha producido un error al actualizar el detalle de las plantillas de Factura electrónica de la tabla 'plefact_d'.");
                }
            }

            // The DataTable is released on both the normal path and the early-return path above.
            Functions._DisposeDatatable(loTa);
            return llOk;
        }

        /// <summary>
        /// Rebuilds the ALMACEN column of art_ultcos as a non-null char(2) and recreates the index
        /// `primary2`, the clustered primary key on ARTICULO, ALMACEN, TALLA and COLOR, and a
        /// default of '' on the column. Failures are reported through progress messages, but the
        /// method always returns true, so `Execute` counts this step as successful.
        /// </summary>
        private bool RevisarCampoAlmacen_Art_Ultcos()
        {
            bool llOk = true;
            string lcSql = string.Empty;

            // The rebuild runs only when the CODIGO column of the ALMACEN table is 2 bytes long,
            // so the new column width matches the warehouse code length.
            if (ComprobacionPrevia())
            {
                // The current primary key name is read before anything is dropped, so the
                // constraint can be recreated with the same name; if no key exists, a generated
                // name is used.
                string lcPK = DefinicioPrimaryKey(_cDataBaseGestionDestino.ToLower(), "art_ultcos", "artalmtalcol");
                // The default constraint name is read before it is dropped for the same reason, so
                // the default is re-added under that name.
                string lcConstraint = DefinicioConstraint(_cDataBaseGestionDestino.ToLower(), "art_ultcos", "almacen");

                // SQL Server will not alter a column that an index, primary key or default
                // constraint depends on, so these three objects are dropped first, each only if it
                // exists.
                if (ExisteIndex(_cDataBaseGestionDestino.ToLower(), "art_ultcos", "primary2"))
                {
                    lcSql = " DROP INDEX [primary2] ON [" + _cDataBaseGestionDestino.ToLower() + "].dbo.[art_ultcos]";
                    // Each step is joined with `&&`, so after the first failure every later
                    // statement is skipped instead of being run on a half-altered table.
                    llOk = llOk && DB.SQLExec(lcSql);
                }

                if (ExistePrimaryKey(_cDataBaseGestionDestino.ToLower(), lcPK))
                {
                    lcSql = " ALTER TABLE [" + _cDataBaseGestionDestino.ToLower() + "].dbo.[art_ultcos] DROP CONSTRAINT " + lcPK + " WITH (ONLINE = OFF)";
                    llOk = llOk && DB.SQLExec(lcSql);
                }

                if (ExisteConstraint(_cDataBaseGestionDestino.ToLower(), lcConstraint))
                {
                    lcSql = " ALTER TABLE [" + _cDataBaseGestionDestino.ToLower() + "].dbo.[art_ultcos] DROP CONSTRAINT " + lcConstraint;
                    llOk = llOk && DB.SQLExec(lcSql);
                }

                // Converting to NOT NULL fails if any row still holds a null ALMACEN; `llOk` then
                // turns false and the index, key and default are not recreated.
                lcSql = " ALTER TABLE [" + _cDataBaseGestionDestino.ToLower() + "].dbo.[art_ultcos] ALTER COLUMN ALMACEN char(2) COLLATE Modern_Spanish_CS_AI NOT NULL";
                llOk = llOk && DB.SQLExec(lcSql);

                // The index is placed on a specific named filegroup, which must exist in the
                // target database for this statement to succeed.
                lcSql = " CREATE NONCLUSTERED INDEX [primary2] ON [" + _cDataBaseGestionDestino.ToLower() + "].[dbo].[art_ultcos] " + Environment.NewLine +
                        " ( " + Environment.NewLine +
                        " [ARTICULO] ASC, " + Environment.NewLine +
                        " [ALMACEN] ASC, " + Environment.NewLine +
                        " [TALLA] ASC, " + Environment.NewLine +
                        " [COLOR] ASC " + Environment.NewLine +
                        " ) " + Environment.NewLine +
                        " WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [zallaviai]";
                llOk = llOk && DB.SQLExec(lcSql);

                // The primary key is recreated clustered on the same four columns as the index
                // above.
                lcSql = " ALTER TABLE [" + _cDataBaseGestionDestino.ToLower() + "].[dbo].[art_ultcos] ADD CONSTRAINT " + lcPK + " PRIMARY KEY CLUSTERED " + Environment.NewLine +
                        " ( " + Environment.NewLine +
                        " [ARTICULO] ASC, " + Environment.NewLine +
                        " [ALMACEN] ASC, " + Environment.NewLine +
                        " [TALLA] ASC, " + Environment.NewLine +
                        " [COLOR] ASC " + Environment.NewLine +
                        " ) " + Environment.NewLine +
                        " WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]";
                llOk = llOk && DB.SQLExec(lcSql);

                // The default of empty text is what lets inserts that omit ALMACEN satisfy the new
                // NOT NULL rule.
                lcSql = " ALTER TABLE [" + _cDataBaseGestionDestino.ToLower() + "].dbo.[art_ultcos] ADD CONSTRAINT " + lcConstraint + " DEFAULT('') FOR [ALMACEN]";
                llOk = llOk && DB.SQLExec(lcSql);

                // The first failing statement's error is in `DB.Error_Message` because every later
                // statement was skipped.
                if (!llOk)
                {
                    NotificarProgreso("(ERROR)    Se ha producido un error en el subproceso 'RevisarCampoAlmacen_Art_Ultcos' revisando columnas'." + Environment.NewLine + DB.Error_Message);
                }

            }
            return true;
        }

        /// <summary>
        /// Runs both common-database corrections; their return values are ignored, so this step
        /// always succeeds.
        /// </summary>
        private bool RevisarCampoMayusComunesSII()
        {
            RevisarCampoMayusIVACJRESII();
            RevisarCampoMayusIVACJSOSII();
            return true;
        }

        /// <summary>
        /// Finds history rows whose invoice number equals the source invoice number when case and
        /// surrounding spaces are ignored. The source number must contain a lowercase letter and
        /// the trimmed values must differ. Each such history row is rewritten with the source
        /// number and `mayus` is set to 1. Only a failed select returns false.
        /// </summary>
        private bool RevisarCampoMayusIVACJRESII()
        {
            bool llOk = true;
            int lnAfectados = 0;
            string lcFacturaCorrecta = "";
            string lcMensajeError = "(ERROR)    Se ha producido un error en el subproceso 'RevisarCampoMayusComunesSII'";
            DataTable loTabla = new DataTable();
            StringBuilder lcSql = new StringBuilder();
            StringBuilder lcBloque = new StringBuilder();

            // `Latin1_General_BIN` makes the LIKE test case-sensitive, so only source numbers
            // holding at least one lowercase letter a to z are selected, whatever the database's
            // default collation.
            lcSql.Append(@"
                SELECT i.empresa, i.factura as numfra, i.cuenta, ih.factura as histfra
                FROM  " + DB.SQLDatabase("comunes", "ivacjresii") + @" ih
                    INNER JOIN " + DB.SQLDatabase("comunes", "ivacjreper") + @" i ON ih.EMPRESA = i.EMPRESA AND upper(ltrim(rtrim(ih.FACTURA))) = upper(ltrim(rtrim(i.FACTURA))) AND ih.CUENTA = i.CUENTA
                WHERE i.SIIESTADO > 0 AND i.SIITIPENV > 0
                  AND i.FACTURA COLLATE Latin1_General_BIN LIKE '%[a-z]%'
                  AND ltrim(rtrim(ih.FACTURA)) != ltrim(rtrim(i.FACTURA))
                GROUP by i.empresa, i.factura, i.cuenta, ih.factura
            ");

            // The builder was just filled, so this test is always true and the query always runs.
            if (lcSql.Length > 0)
            {
                llOk = DB.SQLExec(lcSql.ToString(), ref loTabla);
            }

            if (!llOk)
            {
                NotificarProgreso(lcMensajeError + " en la consulta a IVACJREPER." + Environment.NewLine + DB.Error_Message);
                return false;
            }

            // No mismatching rows means no updates and no message.
            if (loTabla != null && loTabla.Rows.Count > 0)
            {
                foreach (DataRow loRow in loTabla.Rows)
                {
                    // The number is trimmed and then right-aligned to 75 characters; for example,
                    // "ab12" becomes 71 spaces followed by "ab12".
                    lcFacturaCorrecta = Convert.ToString(loRow["numfra"]).Trim().PadLeft(75);
                    // Each update targets one history row by company, the history invoice number
                    // as stored, and account; all updates go in one batch whose affected-row total
                    // is reported below.
                    lcBloque.Append(@"
                        UPDATE " + DB.SQLDatabase("comunes", "ivacjresii") + @"
                        SET mayus = 1, 
                            factura = " + DB.SQLString(lcFacturaCorrecta) + @"
                        WHERE empresa = " + DB.SQLString(loRow["empresa"]) + @" and
                              factura = " + DB.SQLString(loRow["histfra"]) + @" and
                              cuenta = " + DB.SQLString(loRow["cuenta"]) + @" 
                    ; ");
                }

                if (lcBloque.Length > 0)
                {
                    llOk = DB.SQLExec(lcBloque.ToString(), out lnAfectados);
                }

                if (!llOk)
                {
                    NotificarProgreso(lcMensajeError + " en los updates a IVACJRESII." + Environment.NewLine + DB.Error_Message);
                }
                else if (lnAfectados > 0)
                {
                    NotificarProgreso("Se han actualizado " + lnAfectados.ToString() + " registros en la tabla IVACJRESII.");
                }
            }

            // Update failures are only reported, and the method still returns true.
            return true;
        }

        /// <summary>
        /// Same correction as the method above, applied to ivacjsosii using the invoice numbers of
        /// ivacjsopor.
        /// </summary>
        private bool RevisarCampoMayusIVACJSOSII()
        {
            bool llOk = true;
            int lnAfectados = 0;
            string lcFacturaCorrecta = "";
            string lcMensajeError = "(ERROR)    Se ha producido un error en el subproceso 'RevisarCampoMayusComunesSII'";
            DataTable loTabla = new DataTable();
            StringBuilder lcSql = new StringBuilder();
            StringBuilder lcBloque = new StringBuilder();

            lcSql.Append(@"
                SELECT i.empresa, i.factura as numfra, i.cuenta, ih.factura as histfra
                FROM  " + DB.SQLDatabase("comunes", "ivacjsosii") + @" ih
                    INNER JOIN " + DB.SQLDatabase("comunes", "ivacjsopor") + @" i ON ih.EMPRESA = i.EMPRESA AND upper(ltrim(rtrim(ih.FACTURA))) = upper(ltrim(rtrim(i.FACTURA))) AND ih.CUENTA = i.CUENTA
                WHERE i.SIIESTADO > 0 AND i.SIITIPENV > 0
                  AND i.FACTURA COLLATE Latin1_General_BIN LIKE '%[a-z]%'
                  AND ltrim(rtrim(ih.FACTURA)) != ltrim(rtrim(i.FACTURA))
                GROUP by i.empresa, i.factura, i.cuenta, ih.factura
            ");

            if (lcSql.Length > 0)
            {
                llOk = DB.SQLExec(lcSql.ToString(), ref loTabla);
            }

            if (!llOk)
            {
                NotificarProgreso(lcMensajeError + " en la consulta a IVACJSOPOR." + Environment.NewLine + DB.Error_Message);
                return false;
            }

            if (loTabla != null && loTabla.Rows.Count > 0)
            {
                foreach (DataRow loRow in loTabla.Rows)
                {
                    lcFacturaCorrecta = Convert.ToString(loRow["numfra"]).Trim().PadLeft(75);
                    lcBloque.Append(@"
                        UPDATE " + DB.SQLDatabase("comunes", "ivacjsosii") + @"
                        SET mayus = 1, 
                            factura = " + DB.SQLString(lcFacturaCorrecta) + @"
                        WHERE empresa = " + DB.SQLString(loRow["empresa"]) + @" and
                              factura = " + DB.SQLString(loRow["histfra"]) + @" and
                              cuenta = " + DB.SQLString(loRow["cuenta"]) + @" 
                    ; ");
                }

                if (lcBloque.Length > 0)
                {
                    llOk = DB.SQLExec(lcBloque.ToString(), out lnAfectados);
                }

                if (!llOk)
                {
                    NotificarProgreso(lcMensajeError + " en los updates a IVACJSOSII." + Environment.NewLine + DB.Error_Message);

                }
                else if (lnAfectados > 0)
                {
                    NotificarProgreso("Se han actualizado " + lnAfectados.ToString() + " registros en la tabla IVACJSOSII.");
                }
            }

            return true;
        }

        /// <summary>
        /// Runs the three management-database corrections; their results are ignored, so this step
        /// always succeeds.
        /// </summary>
        private bool RevisarCampoMayusGestionSII()
        {
            RevisarCampoMayusIVAREPSII();
            RevisarCampoMayusIVASOPSII();
            RevisarCampoMayusIVAEXESII();
            return true;
        }

        /// <summary>
        /// Same correction as the common versions, but the source table ivareper keeps the number
        /// in NUMFRA. Unlike the others, this one returns the update result, although its caller
        /// ignores it.
        /// </summary>
        private bool RevisarCampoMayusIVAREPSII()
        {
            bool llOk = true;
            int lnAfectados = 0;
            string lcFacturaCorrecta = "";
            string lcMensajeError = "(ERROR)    Se ha producido un error en el subproceso 'RevisarCampoMayusGestionSII'";
            DataTable loTabla = new DataTable();
            StringBuilder lcSql = new StringBuilder();
            StringBuilder lcBloque = new StringBuilder();

            lcSql.Append(@"
                SELECT i.empresa, i.numfra, i.cuenta, ih.factura as histfra
                FROM  " + DB.SQLDatabase("gestion", "ivarepsii") + @" ih
                    INNER JOIN " + DB.SQLDatabase("gestion", "ivareper") + @" i ON ih.EMPRESA = i.EMPRESA AND upper(ltrim(rtrim(ih.FACTURA))) = upper(ltrim(rtrim(i.NUMFRA))) AND ih.CUENTA = i.CUENTA
                WHERE i.SIIESTADO > 0 AND i.SIITIPENV > 0
                  AND i.NUMFRA COLLATE Latin1_General_BIN LIKE '%[a-z]%'
                  AND ltrim(rtrim(ih.FACTURA)) != ltrim(rtrim(i.NUMFRA))
                GROUP by i.empresa, i.numfra, i.cuenta, ih.factura
            ");

            if (lcSql.Length > 0)
            {
                llOk = DB.SQLExec(lcSql.ToString(), ref loTabla);
            }

            if (!llOk)
            {
                NotificarProgreso(lcMensajeError + " en la consulta a IVAREPER." + Environment.NewLine + DB.Error_Message);
                return false;
            }

            if (loTabla != null && loTabla.Rows.Count > 0)
            {
                foreach (DataRow loRow in loTabla.Rows)
                {
                    lcFacturaCorrecta = Convert.ToString(loRow["numfra"]).Trim().PadLeft(75);
                    lcBloque.Append(@"
                        UPDATE " + DB.SQLDatabase("gestion", "ivarepsii") + @"
                        SET mayus = 1, 
                            factura = " + DB.SQLString(lcFacturaCorrecta) + @"
                        WHERE empresa = " + DB.SQLString(loRow["empresa"]) + @" and
                              factura = " + DB.SQLString(loRow["histfra"]) + @" and
                              cuenta = " + DB.SQLString(loRow["cuenta"]) + @" 
                    ; ");
                }

                if (lcBloque.Length > 0)
                {
                    llOk = DB.SQLExec(lcBloque.ToString(), out lnAfectados);
                }

                if (!llOk)
                {
                    NotificarProgreso(lcMensajeError + " en los updates a IVAREPSII." + Environment.NewLine + DB.Error_Message);
                }
                else if (lnAfectados > 0)
                {
                    NotificarProgreso("Se han actualizado " + lnAfectados.ToString() + " registros en la tabla IVAREPSII.");
                }
            }

            return llOk;
        }

        /// <summary>
        /// Same correction, applied to ivasopsii using NUMFRA from ivasopor; only a failed select
        /// returns false.
        /// </summary>
        private bool RevisarCampoMayusIVASOPSII()
        {
            bool llOk = true;
            int lnAfectados = 0;
            string lcFacturaCorrecta = "";
            string lcMensajeError = "(ERROR)    Se ha producido un error en el subproceso 'RevisarCampoMayusGestionSII'";
            DataTable loTabla = new DataTable();
            StringBuilder lcSql = new StringBuilder();
            StringBuilder lcBloque = new StringBuilder();

            lcSql.Append(@"
                SELECT i.empresa, i.numfra, i.cuenta, ih.factura as histfra
                FROM  " + DB.SQLDatabase("gestion", "ivasopsii") + @" ih
                    INNER JOIN " + DB.SQLDatabase("gestion", "ivasopor") + @" i ON ih.EMPRESA = i.EMPRESA AND upper(ltrim(rtrim(ih.FACTURA))) = upper(ltrim(rtrim(i.NUMFRA))) AND ih.CUENTA = i.CUENTA
                WHERE i.SIIESTADO > 0 AND i.SIITIPENV > 0
                  AND i.NUMFRA COLLATE Latin1_General_BIN LIKE '%[a-z]%'
                  AND ltrim(rtrim(ih.FACTURA)) != ltrim(rtrim(i.NUMFRA))
                GROUP by i.empresa, i.numfra, i.cuenta, ih.factura
            ");

            if (lcSql.Length > 0)
            {
                llOk = DB.SQLExec(lcSql.ToString(), ref loTabla);
            }

            if (!llOk)
            {
                NotificarProgreso(lcMensajeError + " en la consulta a IVASOPOR." + Environment.NewLine + DB.Error_Message);
                return false;
            }

            if (loTabla != null && loTabla.Rows.Count > 0)
            {
                foreach (DataRow loRow in loTabla.Rows)
                {
                    lcFacturaCorrecta = Convert.ToString(loRow["numfra"]).Trim().PadLeft(75);
                    lcBloque.Append(@"
                        UPDATE " + DB.SQLDatabase("gestion", "ivasopsii") + @"
                        SET mayus = 1, 
                            factura = " + DB.SQLString(lcFacturaCorrecta) + @"
                        WHERE empresa = " + DB.SQLString(loRow["empresa"]) + @" and
                              factura = " + DB.SQLString(loRow["histfra"]) + @" and
                              cuenta = " + DB.SQLString(loRow["cuenta"]) + @" 
                    ; ");
                }

                if (lcBloque.Length > 0)
                {
                    llOk = DB.SQLExec(lcBloque.ToString(), out lnAfectados);
                }

                if (!llOk)
                {
                    NotificarProgreso(lcMensajeError + " en los updates a IVASOPSII." + Environment.NewLine + DB.Error_Message);
                }
                else if (lnAfectados > 0)
                {
                    NotificarProgreso("Se han actualizado " + lnAfectados.ToString() + " registros en la tabla IVASOPSII.");
                }
            }

            return true;
        }

        /// <summary>
        /// Same correction, applied to ivaexesii using FACTURA from iva_exen, aliased as `numfra`
        /// so the update loop reads the same column name.
        /// </summary>
        private bool RevisarCampoMayusIVAEXESII()
        {
            bool llOk = true;
            int lnAfectados = 0;
            string lcFacturaCorrecta = "";
            string lcMensajeError = "(ERROR)    Se ha producido un error en el subproceso 'RevisarCampoMayusGestionSII'";
            DataTable loTabla = new DataTable();
            StringBuilder lcSql = new StringBuilder();
            StringBuilder lcBloque = new StringBuilder();

            lcSql.Append(@"
                SELECT i.empresa, i.factura as numfra, i.cuenta, ih.factura as histfra
                FROM  " + DB.SQLDatabase("gestion", "ivaexesii") + @" ih
                    INNER JOIN " + DB.SQLDatabase("gestion", "iva_exen") + @" i ON ih.EMPRESA = i.EMPRESA AND upper(ltrim(rtrim(ih.FACTURA))) = upper(ltrim(rtrim(i.FACTURA))) AND ih.CUENTA = i.CUENTA
                WHERE i.SIIESTADO > 0 AND i.SIITIPENV > 0
                  AND i.FACTURA COLLATE Latin1_General_BIN LIKE '%[a-z]%'
                  AND ltrim(rtrim(ih.FACTURA)) != ltrim(rtrim(i.FACTURA))
                GROUP by i.empresa, i.factura, i.cuenta, ih.factura
            ");

            if (lcSql.Length > 0)
            {
                llOk = DB.SQLExec(lcSql.ToString(), ref loTabla);
            }

            if (!llOk)
            {
                NotificarProgreso(lcMensajeError + " en la consulta a IVA_EXEN." + Environment.NewLine + DB.Error_Message);
                return false;
            }

            if (loTabla != null && loTabla.Rows.Count > 0)
            {
                foreach (DataRow loRow in loTabla.Rows)
                {
                    lcFacturaCorrecta = Convert.ToString(loRow["numfra"]).Trim().PadLeft(75);
                    lcBloque.Append(@"
                        UPDATE " + DB.SQLDatabase("gestion", "ivaexesii") + @"
                        SET mayus = 1, 
                            factura = " + DB.SQLString(lcFacturaCorrecta) + @"
                        WHERE empresa = " + DB.SQLString(loRow["empresa"]) + @" and
                              factura = " + DB.SQLString(loRow["histfra"]) + @" and
                              cuenta = " + DB.SQLString(loRow["cuenta"]) + @" 
                    ; ");
                }

                if (lcBloque.Length > 0)
                {
                    llOk = DB.SQLExec(lcBloque.ToString(), out lnAfectados);
                }

                if (!llOk)
                {
                    NotificarProgreso(lcMensajeError + " en los updates a IVAEXESII." + Environment.NewLine + DB.Error_Message);
                }
                else if (lnAfectados > 0)
                {
                    NotificarProgreso("Se han actualizado " + lnAfectados.ToString() + " registros en la tabla IVAEXESII.");
                }
            }

            return true;
        }

        /// <summary>
        /// Cleans the SOCIAL365 rows with a blank company that hold a user or password: type 101
        /// rows are deleted and types 102, 103 and 106 get new URLs.
        /// </summary>
        private bool RevisarTablaSocial365()
        {
            bool llOk = true;
            llOk = DB.SQLExec("DELETE FROM "+ DB.SQLDatabaseReal(_cDataBaseComunesDestino, "SOCIAL365") + @" WHERE empresa = '' AND tipo = 101 AND (password!='' OR usuario!='')");
            // `SQLExec` is called before `&& llOk`, so all three statements run even if an earlier
            // one failed; the result is true only if all three succeeded.
            llOk = DB.SQLExec("UPDATE " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "SOCIAL365") + " SET url = 'https://es-kb.sage.com/portal/ss/?tabid=3&searchaliases=custom_es_cincuenta' WHERE empresa = '' AND (tipo = 102 OR tipo = 106) AND (password!='' OR usuario!='')") && llOk;
            llOk = DB.SQLExec("UPDATE " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "SOCIAL365") + " SET url = 'https://communityhub.sage.com/es/sage-50/' WHERE empresa = '' AND tipo = 103 AND (password!='' OR usuario!='')") && llOk;
            return llOk;
        }

        /// <summary>
        /// Checks in the management database's system catalog that column CODIGO of table ALMACEN
        /// has `max_length` 2 bytes; a missing table or column gives false.
        /// </summary>
        private bool ComprobacionPrevia()
        {
            string lcSql = string.Empty;
            DataTable loPa = new DataTable();
            DB.SQLExec(" select i.max_length from [" + _cDataBaseGestionDestino.ToLower() + "].sys.columns i " +
                        " INNER JOIN [" + _cDataBaseGestionDestino.ToLower() + "].sys.tables t ON t.object_id = i.object_id AND t.name = 'ALMACEN' AND i.name = 'CODIGO' ", ref loPa);

            // Only the first row is checked, since a table name and column name identify at most
            // one column in `sys.columns`.
            return loPa.Rows.Count > 0 && Convert.ToInt32(loPa.Rows[0]["max_length"]) == 2;
        }
        /// <summary>
        /// Returns the name of the default constraint on the given column of the given table, or a
        /// generated bracketed name when none exists.
        /// </summary>
        private string DefinicioConstraint(string tcBd, string tcTabla, string tcCampo)
        {
            string lcSql = string.Empty;
            DataTable loPa = new DataTable();
            DB.SQLExec(" select i.name from [" + tcBd + "].sys.default_constraints i " +
                        " INNER JOIN [" + tcBd + "].sys.columns c ON c.default_object_id = i.object_id AND c.name = '" + tcCampo + "' " +
                        " INNER JOIN [" + tcBd + "].sys.tables t ON t.object_id = i.parent_object_id AND t.name = '" + tcTabla + "' ", ref loPa);

            if (loPa.Rows.Count > 0)
            {
                return loPa.Rows[0]["name"].ToString();
            }

            // Fallback example: database "gestion", table "art_ultcos" and column "almacen" give
            // "[df__gestion__art_ultcos__almacen]".
            return "[df__" + tcBd + "__" + tcTabla + "__" + tcCampo.ToLower() + "]";
        }

        /// <summary>
        /// Returns the name of the table's primary key; `tcCampo` is used only to build the
        /// fallback name, for example "[pk__gestion__art_ultcos__artalmtalcol]".
        /// </summary>
        private string DefinicioPrimaryKey(string tcBd, string tcTabla, string tcCampo)
        {
            string lcSql = string.Empty;
            DataTable loPa = new DataTable();
            DB.SQLExec(" select i.name from [" + tcBd + "].sys.objects i " +
                        " INNER JOIN [" + tcBd + "].sys.tables t ON t.object_id = i.parent_object_id AND t.name = '" + tcTabla + "' " +
                        " where i.type = 'PK' ", ref loPa);

            if (loPa.Rows.Count > 0)
            {
                return loPa.Rows[0]["name"].ToString();
            }

            return "[pk__" + tcBd + "__" + tcTabla + "__" + tcCampo.ToLower() + "]";
        }

        /// <summary>
        /// Looks up a primary key by name across the whole database, not limited to one table; the
        /// name is passed as a string literal.
        /// </summary>
        private bool ExistePrimaryKey(string tcBd, string tcIndex)
        {
            string lcSql = string.Empty;
            DataTable loPa = new DataTable();
            DB.SQLExec(" select i.name from [" + tcBd + "].sys.objects i " +
                        " where i.type = 'PK' and i.name = " + DB.SQLString(tcIndex), ref loPa);

            return loPa.Rows.Count > 0;
        }

        /// <summary>
        /// Looks up a default constraint by name across the whole database.
        /// </summary>
        private bool ExisteConstraint(string tcBd, string tcConstraint)
        {
            string lcSql = string.Empty;
            DataTable loPa = new DataTable();
            DB.SQLExec(" select i.name from [" + tcBd + "].sys.default_constraints i " +
                        " where i.name = " + DB.SQLString(tcConstraint), ref loPa);

            return loPa.Rows.Count > 0;
        }

        /// <summary>
        /// True when an index of the given name exists on an object of the given name in the given
        /// database.
        /// </summary>
        private bool ExisteIndex(string tcBd, string tcTable, string tcIndex)
        {
            string lcSql = string.Empty;
            DataTable loPa = new DataTable();
            DB.SQLExec(" select i.name from [" + tcBd + "].sys.indexes i " +
                        " INNER JOIN [" + tcBd + "].sys.objects t ON t.object_id = i.object_id AND t.name = '" + tcTable + "' " +
                        " where i.name = " + DB.SQLString(tcIndex), ref loPa);

            return loPa.Rows.Count > 0;
        }

        /// <summary>
        /// Sets `nombre2` in MODULOS to the add-on's new name for rows whose name, uppercased, is
        /// 'PORTALCLI'; a message is logged only when rows changed.
        /// </summary>
        private bool ActualizarNombreAddon()
        {
            bool llOk = false;
            string lcSql = string.Empty;
            string lcAddon = "Mi Asesoría";
            int lnAfectados = 0;

            llOk = DB.SQLExec(@"UPDATE " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "MODULOS") + @" 
                                       SET nombre2 = " + DB.SQLString(lcAddon) + @"
                                       WHERE UPPER(nombre) = 'PORTALCLI'", out lnAfectados);

            if (!llOk)
            {
                NotificarProgreso("(ERROR)    Se ha producido un error al actualizar el nombre del add-on " + lcAddon + " en la tabla MODULOS. (" + DB.Error_Message + ")");
            }
            else if (lnAfectados > 0)
            {
                NotificarProgreso("Se ha actualizado el nombre del add-on " + lcAddon + " en la tabla MODULOS.");
            }
            return llOk;
        }

        /// <summary>
        /// Renames the add-on in the management PROGRAMS table, matching the old name regardless of
        /// case through LOWER.
        /// </summary>
        private bool ActualizarNombreAddonPrograms()
        {
            bool llOk = false;
            string lcSql = string.Empty;
            string lcAddon = "Mi Asesoría";
            int lnAfectados = 0;

            llOk = DB.SQLExec(@"UPDATE " + DB.SQLDatabaseReal(_cDataBaseGestionDestino, "PROGRAMS") + @" 
                                       SET nombre = " + DB.SQLString(lcAddon) + @"
                                       WHERE LOWER(nombre) = 'portal del cliente'", out lnAfectados);

            if (!llOk)
            {
                NotificarProgreso("(ERROR)    Se ha producido un error al actualizar el nombre del add-on " + lcAddon + " en la tabla PROGRAMS. (" + DB.Error_Message + ")");
            }
            else if (lnAfectados > 0)
            {
                NotificarProgreso("Se ha actualizado el nombre del add-on " + lcAddon + " en la tabla PROGRAMS.");
            }
            return llOk;
        }

        /// <summary>
        /// Fills zero unit costs on transformation delivery lines (C_TRANS) with the article's
        /// COST_ULT1; lines whose article code has no match in `articulo` keep 0.
        /// </summary>
        private bool ActualizarCosteUnitarioTrans()
        {
            string lcSql = string.Empty;
            int lnAfectados = 0;
            bool llOk = DB.SQLExec(@"UPDATE " + DB.SQLDatabaseReal(_cDataBaseGestionDestino, "C_TRANS") + @" 
                                       SET costeunit = b.COST_ULT1
                                       FROM " + DB.SQLDatabaseReal(_cDataBaseGestionDestino, "C_TRANS") + @" A 
                                       INNER JOIN " + DB.SQLDatabaseReal(_cDataBaseGestionDestino, "articulo") + @" b ON A.ARTICULO = B.CODIGO
                                       WHERE a.costeunit = 0 ", out lnAfectados);

            if (!llOk)
            {
                NotificarProgreso("(ERROR)    Se ha producido un error al actualizar el coste unitario de los albaranes de transformación. (" + DB.Error_Message + ")");
                return llOk;
            }
            else if (lnAfectados > 0)
            {
                NotificarProgreso("Se ha actualizado el coste unitario de los albaranes de transformación.");
            }
            return llOk;
        }

        /// <summary>
        /// For each company whose option 10500 is enabled in OPCEMP, fills the blank operator on
        /// that company's C_TRANS rows. It uses the company's default operator from CODIGOS or,
        /// when that is blank, the lowest code in OPERARIO.
        /// </summary>
        private bool ActualizarOperarioTrans()
        {
            bool llOk = true;
            string lcSql = string.Empty;
            string lcOperario = string.Empty;
            DataTable loDatos = new DataTable();
            DataTable loCodigo = new DataTable();
            // The results of these selects are not checked; the loop works on whatever rows the
            // DataTable holds.
            DB.SQLExec("SELECT EMPRESA, ESTADO FROM " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "OPCEMP") + " WHERE TIPO_OPC = 10500", ref loDatos);
            foreach (DataRow loRow in loDatos.Rows)
            {
                // `estado` must convert to a boolean; companies with the option off are skipped.
                if (Convert.ToBoolean(loRow["estado"]) == true)
                {
                    DB.SQLExec("SELECT OPERARIO AS CODIGO FROM " + DB.SQLDatabaseReal(_cDataBaseGestionDestino, "CODIGOS") + " WHERE EMPRESA = " + DB.SQLString(loRow["empresa"]) + " ", ref loCodigo);
                    if(loCodigo.Rows.Count > 0)
                    {
                        lcOperario = loCodigo.Rows[0]["CODIGO"].ToString();
                    }

                    if (string.IsNullOrWhiteSpace(lcOperario))
                    {
                        // ORDER BY CODIGO with the first row taken means the fallback is the
                        // lowest operator code.
                        DB.SQLExec("SELECT CODIGO FROM " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "OPERARIO") + " ORDER BY CODIGO ", ref loCodigo); if (loCodigo.Rows.Count > 0) { lcOperario = loCodigo.Rows[0]["CODIGO"].ToString(); }
                    }

                    // Only rows with an empty operator are changed, so existing assignments are
                    // kept; the update runs before `&& llOk` so every company is processed even
                    // after a failure.
                    llOk = DB.SQLExec(@"UPDATE " + DB.SQLDatabaseReal(_cDataBaseGestionDestino, "C_TRANS") + @" 
                                       SET operario = " + DB.SQLString(lcOperario) + @"
                                       WHERE operario = '' AND empresa = " + DB.SQLString(loRow["empresa"]) + @" ") && llOk;
                }
            }

            if (!llOk)
            {
                NotificarProgreso("(ERROR)    Se ha producido un error al actualizar el coste unitario de los albaranes de transformación. (" + DB.Error_Message + ")");
            }
            return llOk;
        }
    }
}
