/*
 * Runs a one-time set of data updates on a group's common database and its current-year management
 * database: it maps country values to known codes, copies a GUID between company tables, fills a
 * date column and adds or renames accounting accounts. _Execute stores the group and the requested
 * action, then picks a dictionary that maps a log description to the name of a private method.
 * Execute calls each named method by reflection and reports every step through NotificarProgreso.
 * The database-name properties read _oInfoGrupo, which only _Execute assigns, so every update
 * method depends on _Execute having run first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Instalador.Clases;

namespace Instalador.ProcesosAdicionales
{
    public class Version7760 : ProcesoAdicionalBase
    {

        /// <summary>
        /// Set on each _Execute call and read by every update method, through the two database-name
        /// properties or directly.
        /// </summary>
        private InfoGrupo _oInfoGrupo = null;

        /// <summary>
        /// Resolves on each read, so it throws a NullReferenceException if read before _Execute has
        /// assigned _oInfoGrupo.
        /// </summary>
        private string _cDataBaseGestionDestino { get => _oInfoGrupo._EjercicioActual._bd; }
        private string _cDataBaseComunesDestino { get => _oInfoGrupo._ComunesInfo._bd; }

        public override string _Descripcion
        {
            get { return "Procesos actualización versión 7760"; }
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
        /// Builds a new list on each read, so callers can change the returned list without
        /// affecting later reads.
        /// </summary>
        public override List<AccionProcesoAdicional> _AccionProcesoAdicional
        {
            get
            {
                return new List<AccionProcesoAdicional> { AccionProcesoAdicional.Gestion, AccionProcesoAdicional.Comunes, AccionProcesoAdicional.Addon };
            }
        }

        /// <summary>
        /// Only Comunes and Gestion do work. Addon has no steps, and any other action returns false
        /// without touching a database.
        /// </summary>
        public override bool _Execute(InfoGrupo toInfoGrupo, AccionProcesoAdicional toAction)
        {
            // Both fields are stored before the switch so that the methods reached through
            // reflection see the current group and action.
            _oInfoGrupo = toInfoGrupo;
            _oAction = toAction;
            bool lbReturn = false;
            switch (_oAction)
            {
                case AccionProcesoAdicional.Comunes: lbReturn = ExecuteProcesosComunes(); break;
                case AccionProcesoAdicional.Gestion: lbReturn = ExecuteProcesosGestion(); break;
                case AccionProcesoAdicional.Addon: lbReturn = ExecuteProcesosAddon(); break;
            }

            return lbReturn;
        }

        private bool ExecuteProcesosComunes()
        {
            bool lbReturn = true;
            // Each key is a fragment of the log text and each value must exactly match the name of
            // a non-public instance method of this class, because Execute finds the method by that
            // string.
            Dictionary<string, string> dic = new Dictionary<string, string>()
            {
                { " de centros administrativos de clientes","ActualizarCCAACLI"},
                { " de centros administrativos de factura","ActualizarCCAAFAC" },
                { " de actualización campo GUID_ID en tabla EMPRESA","ActualizarEmpresaGuidId" }
            };

            lbReturn = Execute(dic);

            return lbReturn;
        }

        private bool ExecuteProcesosGestion()
        {
            bool lbReturn = true;

            // Entries are added one by one, and a repeated key would make Add throw before any
            // process runs.
            Dictionary<string, string> dicProcesosGestion = new Dictionary<string, string>();

            dicProcesosGestion.Add(" de actualización tabla D_ALBCOM. Campo Garantia", "ActualizarTablaD_ALBCOM");
            dicProcesosGestion.Add(" de actualización tabla NIVEL4. Nuevas cuentas a nivel 4", "InsertarCuentasNivel4");
            dicProcesosGestion.Add(" de actualización tabla NIVEL4. Modificación cuenta de situación de cuentas a nivel 4", "ActualizarCuentasNivel4");
            dicProcesosGestion.Add(" de actualización tabla NIVEL4. Modificación nombre de cuentas a nivel 4", "ActualizarNombresNivel4");
            dicProcesosGestion.Add(" de actualización tabla NIVEL3. Modificación nombre de cuentas a nivel 3", "ActualizarNombresNivel3");
            lbReturn = Execute(dicProcesosGestion);

            return lbReturn;
        }

        private bool ExecuteProcesosAddon()
        {
            bool lbReturn = true;

            // Left empty, so Execute runs no step and returns its initial true.
            Dictionary<string, string> dicProcesosAddon = new Dictionary<string, string>();
            lbReturn = Execute(dicProcesosAddon);

            return lbReturn;
        }

        #region Procesos

        /// <summary>
        /// Returns false when a sub-process throws or returns false.
        /// </summary>
        private bool Execute(Dictionary<string, string> toDictProcesos)
        {
            // Stays true unless some step fails, and a failure never stops the loop, so later
            // steps still run after an earlier one fails.
            bool llResult = true;
            Type type = this.GetType();
            foreach (KeyValuePair<string, string> definicion in toDictProcesos)
            {
                try
                {
                    // BindingFlags.NonPublic also finds protected internal members, which is why
                    // ActualizarTablaD_ALBCOM can be reached by name even though it is not
                    // private.
                    MethodInfo method = type.GetMethod(definicion.Value, BindingFlags.Instance | BindingFlags.NonPublic);
                    // Only a result equal to false is treated as failure. It is turned into an
                    // exception so that it shares the catch block's logging and result handling
                    // with real exceptions.
                    if (false.Equals(method?.Invoke(this, null)))
                    {
                        throw new InvalidOperationException(DB.Error_Message);
                    }

                    NotificarProgreso($"   El subproceso 'Proceso actualizacion {definicion.Key}' se ha ejecutado correctamente.");
                }
                catch (Exception exception)
                {
                    llResult = false;
                    // Logs the step's description and the exception message, then continues with
                    // the next entry.
                    NotificarProgreso($"(ERROR)    Se ha producido un error en el subproceso 'Proceso actualización {definicion.Key}'." + Environment.NewLine + exception.Message);
                }
            }
            return llResult;
        }

        private bool ActualizarCCAACLI()
        {
            return ActualizarCentrosAdministrativos("CCAACLI");
        }

        private bool ActualizarCCAAFAC()
        {
            return ActualizarCentrosAdministrativos("CCAAFAC");
        }

        /// <summary>
        /// Fixes rows whose pais value is not a known PAISES.codigo. If the value matches some
        /// country's iso2, it is replaced with that country's codigo. If it matches none, coalesce
        /// writes back the old value, so the row is unchanged. Rows with an empty pais are skipped.
        /// </summary>
        private bool ActualizarCentrosAdministrativos(string tcTabla)
        {            
            System.Text.StringBuilder oBuilder = new System.Text.StringBuilder();
            oBuilder.Append($@"                        
                        UPDATE {DB.SQLDatabase(_cDataBaseComunesDestino, tcTabla)} 
                        SET pais = coalesce((SELECT p.codigo  
                                             FROM {DB.SQLDatabase(_cDataBaseComunesDestino, "PAISES")} p
                                             WHERE p.iso2 = pais
                                            ),pais)
                        WHERE pais!='' and pais NOT IN (SELECT codigo FROM {DB.SQLDatabase(_cDataBaseComunesDestino, "PAISES")})
                        ;");

            // The builder always holds the statement at this point, so the result is whatever
            // SQLExec returns.
            return oBuilder.Length == 0 || DB.SQLExec(oBuilder.ToString());
        }

        protected internal bool ActualizarTablaD_ALBCOM()
        {
            return ActualizarTablaD_ALBCOM_Private(_cDataBaseGestionDestino);
        }

        private bool ActualizarTablaD_ALBCOM_Private(string tcDatabaseGestion)
        {

            // Only lines whose garantia is still NULL take the date of their header. A header
            // matches on the three keys empresa, proveedor and numero, so running this again
            // leaves already-filled lines unchanged.
            bool llReturn = DB.SQLExec($@"UPDATE d  SET d.garantia = c.fecha  FROM {DB.SQLDatabaseReal(tcDatabaseGestion, "D_ALBCOM")} AS d  INNER JOIN {DB.SQLDatabaseReal(tcDatabaseGestion, "C_ALBCOM")} AS c ON d.empresa = c.empresa AND d.proveedor = c.proveedor AND d.numero = c.numero  WHERE d.garantia IS NULL");

            if (!llReturn)
            {
                NotificarProgreso($"(ERROR)    Se ha producido un error en el subproceso 'ActualizarTablaD_ALBCOM'." + Environment.NewLine + DB.Error_Message);
            }

            return llReturn;
        }

        private bool InsertarCuentasNivel4()
        {
            // Holds the outcome of the most recent lookup, and that is combined with the insert
            // result when an insert runs.
            bool llReturn = true;
            DataTable ldtSource = new DataTable();
            List<Cuenta> listaCuentas = new List<Cuenta>();
            listaCuentas.Add(new Cuenta() { codigo = "5936", nombre = "Deterioro de valor de participaciones a corto plazo en otras empresas", ctasitua = "A13" });
            listaCuentas.Add(new Cuenta() { codigo = "2936", nombre = "Deterioro de valor de participaciones a largo plazo en otras empresas", ctasitua = "A05" });
            listaCuentas.Add(new Cuenta() { codigo = "6634", nombre = "Pérdidas de otros instrumentos financieros", ctasitua = "" });
            listaCuentas.Add(new Cuenta() { codigo = "7634", nombre = "Beneficios de otros instrumentos financiero", ctasitua = "" });

            NotificarProgreso($"Entrando insertar cuentas a nivel 4");
            foreach (Cuenta cuenta in listaCuentas)
            {
                // Reuses one table for every lookup. Clearing it first makes Rows.Count reflect
                // only the current account's lookup.
                ldtSource.Clear();
                llReturn = DB.SQLExec($@"SELECT cta.codigo 
                           FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "NIVEL4")} cta
                           WHERE cta.codigo = {DB.SQLString(cuenta.codigo)}", ref ldtSource);

                // Inserts only when the lookup succeeded and found no row with that codigo, so an
                // account that already exists is never duplicated or overwritten.
                if (llReturn && ldtSource.Rows.Count == 0)
                {
                    var llResult = DB.SQLExec($@"INSERT INTO {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "NIVEL4")} (codigo, nombre, ctasitua)
                                     VALUES ({DB.SQLString(cuenta.codigo)}, {DB.SQLString(cuenta.nombre)}, {DB.SQLString(cuenta.ctasitua)})");
                    if (!llResult)
                    {
                        NotificarProgreso($"(ERROR)    Se ha producido un error en el subproceso 'InsertarCuentasNivel4'." + Environment.NewLine + DB.Error_Message);
                    }
                    // Joins the insert outcome into llReturn so that a failed insert makes this
                    // account's result false.
                    llReturn &= llResult;
                }
            }

            // Frees the shared table once, after the loop, because the loop reused it for every
            // lookup.
            Functions._DisposeDatatable(ldtSource);

            NotificarProgreso($"Finalizando insertar cuentas a nivel 4");
            return llReturn;
        }

        private bool ActualizarCuentasNivel4()
        {
            NotificarProgreso($"Entrando actualizar cuentas a nivel 4");
            // Each update also checks the old ctasitua. An account moves only while it still holds
            // that value, for example 2935 moves from A04 to A05 but stays put if it has since
            // been given some other value.
            if (!DB.SQLExec($@"UPDATE {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "NIVEL4")} SET ctasitua = 'A05'
                       WHERE codigo = '2935' and ctasitua = 'A04' "))
            {
                // A failure of this first update is only logged. The method's return value comes
                // from the second update alone.
                NotificarProgreso($"(ERROR)    Se ha producido un error en el subproceso 'ActualizarCuentasNivel4'." + Environment.NewLine + DB.Error_Message);
            }

            var llReturn = DB.SQLExec($@"UPDATE {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "NIVEL4")} SET ctasitua = 'A13'
                       WHERE codigo = '5935' and ctasitua = 'A12' ");

            if (!llReturn)
            {
                NotificarProgreso($"(ERROR)    Se ha producido un error en el subproceso 'ActualizarCuentasNivel4'." + Environment.NewLine + DB.Error_Message);
            }

            NotificarProgreso($"Finalizando actualizar cuentas a nivel 4");
            return llReturn;
        }
        private bool ActualizarNombresNivel4()
        {
            NotificarProgreso($"Entrando actualizar nombres de cuentas a nivel 4");

            List<Cuenta> listaCuentas = new List<Cuenta>();
            // nombre is the new name and nombreOriginal is the name the account must still have
            // for ActualizarNombre to change it.
            listaCuentas.Add(new Cuenta() { codigo = "1330", nombre = "Ajustes por val.en act.finan. a valor razonable con cambios en el patrimonio neto", nombreOriginal = "Ajustes por val.en act.finan.disp.para la venta" });
            listaCuentas.Add(new Cuenta() { codigo = "8000", nombre = "Pérd.en activos financ. a valor razonable con cambios en el patrimonio neto", nombreOriginal = "Pérdidas en activos financieros disponib.para vent" });
            listaCuentas.Add(new Cuenta() { codigo = "8020", nombre = "Transf.de Ben.en act.financ. a valor razonable con cambios en el patrimonio neto", nombreOriginal = "Transf.de ben.en act.finan.disponibles para venta" });
            listaCuentas.Add(new Cuenta() { codigo = "9000", nombre = "Ben.en act.financ. a valor razonable con cambios en el patrimonio neto", nombreOriginal = "Ben.activos financieros disponibles para la venta" });
            listaCuentas.Add(new Cuenta() { codigo = "9020", nombre = "Transf.de pérd.de act.financ a valor razonable con cambios en el patrimonio neto", nombreOriginal = "Transf.pérd.activos finan.disponibles para la vent" });
            var llReturn = ActualizarNombre(listaCuentas, "NIVEL4");

            NotificarProgreso($"Finalizando actualizar nombres de cuentas a nivel 4");
            return llReturn;
        }

        private bool ActualizarNombresNivel3()
        {
            NotificarProgreso($"Entrando actualizar nombres de cuentas a nivel 3");

            List<Cuenta> listaCuentas = new List<Cuenta>();
            // These use three-digit codes in NIVEL3 and have the same new names as the four-digit
            // NIVEL4 accounts in ActualizarNombresNivel4.
            listaCuentas.Add(new Cuenta() { codigo = "133", nombre = "Ajustes por val.en act.finan. a valor razonable con cambios en el patrimonio neto", nombreOriginal = "Ajus. por valora.en act financ.dispon.para venta" });
            listaCuentas.Add(new Cuenta() { codigo = "800", nombre = "Pérd.en activos financ. a valor razonable con cambios en el patrimonio neto", nombreOriginal = "Pérd.en activos financ.disponibles para la venta" });
            listaCuentas.Add(new Cuenta() { codigo = "802", nombre = "Transf.de Ben.en act.financ. a valor razonable con cambios en el patrimonio neto", nombreOriginal = "Transf.de Ben.en act.financ.dispon.para la venta" });
            listaCuentas.Add(new Cuenta() { codigo = "900", nombre = "Ben.en act.financ. a valor razonable con cambios en el patrimonio neto", nombreOriginal = "Ben.en act.financ.dispon.para la venta" });
            listaCuentas.Add(new Cuenta() { codigo = "902", nombre = "Transf.de pérd.de act.financ a valor razonable con cambios en el patrimonio neto", nombreOriginal = "Transf.de pérd.de act.financ.dispon.para la venta" });
            var llReturn = ActualizarNombre(listaCuentas, "NIVEL3");

            NotificarProgreso($"Finalizando actualizar nombres de cuentas a nivel 3");
            return llReturn;
        }

        /// <summary>
        /// Renames each account only while its name still equals nombreOriginal, so a name changed
        /// by hand is left alone. Each failure is logged, but the return value is the outcome of
        /// the last update, and an empty list returns false.
        /// </summary>
        private bool ActualizarNombre(List<Cuenta> listaCuentas, string tabla)
        {
            bool llReturn = false;

            foreach (Cuenta cuenta in listaCuentas)
            {
                // Codes and names pass through DB.SQLString, while the table name passes through
                // DB.SQLDatabaseReal.
                llReturn = DB.SQLExec($@"UPDATE {DB.SQLDatabaseReal(_cDataBaseGestionDestino, tabla)} SET nombre = {DB.SQLString(cuenta.nombre)}
                           WHERE codigo = {DB.SQLString(cuenta.codigo)} AND nombre = {DB.SQLString(cuenta.nombreOriginal)}");

                if (!llReturn)
                {
                    NotificarProgreso($"(ERROR)    Se ha producido un error en el subproceso 'ActualizarNombre'." + Environment.NewLine + DB.Error_Message);
                }
            }

            return llReturn;
        }

        private bool ActualizarEmpresaGuidId()
        {
            string source = string.Empty;
            string target = string.Empty; 
            // Needs at least two entries in _dicEjer. With zero or one entry nothing runs and the
            // method still returns true.
            if (_oInfoGrupo._dicEjer.Count > 1)
            {
                // Takes the first and second entries in the dictionary's enumeration order. Each
                // closing bracket is doubled so that the name stays a single identifier inside the
                // square brackets added below.
                source = _oInfoGrupo._dicEjer.ElementAt(0).Value._bd?.Replace("]", "]]");
                target = _oInfoGrupo._dicEjer.ElementAt(1).Value._bd?.Replace("]", "]]");

                // Copies guid_id into the first database's empresa table from the second
                // database's empresa rows with the same codigo. Companies with no match keep their
                // value.
                if (!DB.SQLExec(@"
                               UPDATE ["+source+"].dbo.empresa set guid_id = b.guid_id from ["+source+"].dbo.empresa a\r\n"+
                               @"INNER JOIN [" + target + "].dbo.empresa b on a.codigo = b.codigo"))
                {
                    NotificarProgreso($"(ERROR)    Se ha producido un error en el subproceso 'ActualizarEmpresaGuidId'." + Environment.NewLine + DB.Error_Message);
                }

            }
            // Returns true even when the update fails, so Execute never marks this step as failed
            // and any error appears only in the progress log.
            return true;
        }

        #endregion
    }
}
