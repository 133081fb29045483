/*
 * Runs the post-update steps for version 7870 on one group's Comunes and Gestión databases, plus
 * an empty Addon step. `_Execute` stores the group and action, then dispatches. The Comunes and
 * Gestión branches map a progress description to the name of a private method, and `Execute` calls
 * each one by reflection when `_EjecutarMetodo` allows it. Outcomes are reported through
 * `NotificarProgreso` and combined into one boolean. The database-name properties read
 * `_oInfoGrupo`, so every step depends on `_Execute` having assigned it first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Instalador.Clases;
using System.Data;
using System.Reflection;

namespace Instalador.ProcesosAdicionales
{
    public class Version7870 : ProcesoAdicionalBase
    {
        private InfoGrupo _oInfoGrupo;

        /// <summary>
        /// Resolves through _oInfoGrupo, which stays null until _Execute assigns it, so these names
        /// are only usable during an _Execute call.
        /// </summary>
        private string _cDataBaseGestionDestino { get { return _oInfoGrupo._EjercicioActual._bd; } }
        private string _cDataBaseComunesDestino { get { return _oInfoGrupo._ComunesInfo._bd; } }


        public override string _Descripcion
        {
            get { return "Procesos actualización versión 7870"; }
        }

        public override bool _EjecutarSiempre
        {
            get { return false; }
        }

        public override TipoProcesoAdicional _TipoProceso
        {
            get { return TipoProcesoAdicional.PostProceso; }
        }

        public override List<AccionProcesoAdicional> _AccionProcesoAdicional
        {
            get { return new List<AccionProcesoAdicional> { AccionProcesoAdicional.Gestion, AccionProcesoAdicional.Comunes, AccionProcesoAdicional.Addon }; }
        }

        public Version7870() : base()
        {
            // Passed into ProcesoParams for every sub-process, together with the method name and
            // the group.
            _nVersion = 7870;
        }

        public override bool _Execute(InfoGrupo toInfoGrupo, AccionProcesoAdicional toAction)
        {
            _oInfoGrupo = toInfoGrupo;
            _oAction = toAction;

            bool lbOk = false;

            // An action outside the three handled cases leaves lbOk false, so the call reports
            // failure.
            switch (_oAction)
            {
                case AccionProcesoAdicional.Comunes: lbOk = ExecuteProcesosComunes(); break;
                case AccionProcesoAdicional.Gestion: lbOk = ExecuteProcesosGestion(); break;
                case AccionProcesoAdicional.Addon: lbOk = ExecuteProcesosAddon(); break;
            }
            return lbOk;
        }

        private bool ExecuteProcesosComunes()
        {
            bool lbOk = true;
            // key=descricpión proceso, value metodo a ejecutar
            Dictionary<string, string> dicProcesos = new Dictionary<string, string> {
                                                                                        { " de actualización de las opciones especiales", "ActualizaOpcionesEspeciales"}
                                                                                    };
            lbOk = Execute(dicProcesos);

            return lbOk;
        }

        private bool ExecuteProcesosGestion()
        {
            bool lbOk = true;

            // key=descricpión proceso, value metodo a ejecutar
            Dictionary<string, string> dicProcesos = new Dictionary<string, string>();
            dicProcesos.Add(" de revisión de códigos postales", "RevisarCodigosPostales");
            dicProcesos.Add(" de revisión de conirpf de congasing 13", "RevisarConIRPF13");
            
            lbOk = Execute(dicProcesos);

            return lbOk;
        }

        private bool ExecuteProcesosAddon()
        {
            bool lbOk = true;

            // Nada
            return lbOk;
        }

        private bool Execute(Dictionary<string, string> toDictProcesos)
        {
            bool lbOk = true;
            // Runtime type used to look up each sub-process by name. A name that matches no
            // private instance method makes the null-conditional Invoke yield null, which the
            // check below treats as success.
            Type type = this.GetType();
            foreach (KeyValuePair<string, string> proceso in toDictProcesos)
            {
                try
                {
                    // When _EjecutarMetodo returns false, the sub-process is only reported as not
                    // needed and lbOk is not changed.
                    if (_EjecutarMetodo(new ProcesoParams(this, proceso.Value, _nVersion, _oInfoGrupo)))
                    {
                        // A false result from the invoked method, or an exception, counts as
                        // failure here.
                        object loResultado = type.GetMethod(proceso.Value, BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(this, null); 
                        // Only a boxed false fails; null, true or a non-bool result falls through
                        // to the success message.
                        if (loResultado is bool && !(bool)loResultado)
                        {
                            lbOk = false;
                            NotificarProgreso("(ERROR)    Se ha producido un error en el subproceso 'Proceso actualización " + proceso.Key + "'.");
                        }
                        else
                        {
                            NotificarProgreso("   El subproceso 'Proceso actualizacion " + proceso.Key + "' se ha ejecutado correctamente.");
                        }
                    }
                    else
                    {
                        NotificarProgreso("   El subproceso 'Proceso actualizacion " + proceso.Key + "' no es necesario ejecutarlo.");
                    }
                    
                }
                catch (Exception ex)
                {
                    // One failing sub-process does not stop the loop, but it makes the whole call
                    // return false. Exceptions thrown inside the invoked method reach here wrapped
                    // in TargetInvocationException, whose Message is the wrapper's own text.
                    lbOk = false;
                    NotificarProgreso("(ERROR)    Se ha producido un error en el subproceso 'Proceso actualización " + proceso.Key + "'." + Environment.NewLine + ex.Message);
                }
            }
            return lbOk;
        }

        private bool ActualizaOpcionesEspeciales()
        {
            // Adds option 0090 for every user who has option 0069 but no 0090 yet, copying the
            // 0069 value. Users are matched with RTRIM, so trailing spaces are ignored. For
            // example, a user with 0069 = 'S' and no 0090 gains a 0090 row with 'S'. Users who
            // already have 0090 are filtered out, so a second run inserts nothing.
            bool lb = DB.SQLExec("INSERT INTO " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "opcespus") + " (usuario, opcesp, valor)\r\n" +
                               "SELECT DISTINCT RTRIM(opcu.usuario), '0090', op69.valor\r\n" +
                               "FROM " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "opcespus") + " opcu\r\n" +
                               "JOIN " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "opcespus") + " op69\r\n" +
                               "     ON RTRIM(op69.usuario) = RTRIM(opcu.usuario)\r\n" +
                               "     AND op69.opcesp = '0069'\r\n" +
                               "LEFT JOIN " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "opcespus") + " op90\r\n" +
                               "     ON RTRIM(op90.usuario) = RTRIM(opcu.usuario)\r\n" +
                               "     AND op90.opcesp = '0090'\r\n" +
                               "WHERE op90.usuario IS NULL");
            
            // A failed insert is only reported; the rename below still runs.
            if (!lb)
            {
                NotificarProgreso("(ERROR)    Se ha producido un error en el subproceso 'ActualizaOpcionesEspeciales'." + Environment.NewLine + DB.Error_Message);
            }

            lb = DB.SQLExec("UPDATE " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "opcesp") + "\r\n" +
                       "SET NOMBRE = 'Permitir la impresión no encriptada del número de cuenta bancaria en REMESAS'\r\n" +
                       "WHERE codigo = '0084'");
            
            if (!lb)
            {
                NotificarProgreso("(ERROR)    Se ha producido un error en el subproceso 'ActualizaOpcionesEspeciales'." + Environment.NewLine + DB.Error_Message);
            }

            // Returns true whatever either statement did, so Execute lists it as successful and
            // failures show only in the progress messages above.
            return true;
        }

        private bool RevisarConIRPF13()
        {
            int lnEjercicio;
            try
            {
                // The year is the first four characters of the Gestión database name. A shorter or
                // non-numeric name throws, and the step is skipped with a message but still
                // returns true.
                lnEjercicio = Convert.ToInt32(_oInfoGrupo._EjercicioActual._bd.Substring(0, 4));
            }
            catch
            {
                NotificarProgreso("No se pudo determinar el ejercicio actual para el proceso RevisarConIRPF13");
                return true;
            }

            if (lnEjercicio < 2024)
            {
                NotificarProgreso("Proceso RevisarConIRPF13 omitido: solo se aplica en ejercicios 2024 o superiores");
                return true;
            }

            DataTable loTemp = new DataTable();
            // Registros faltantes G45
            DB.SQLExec("select conirpf from " + DB.SQLDatabaseReal(_cDataBaseGestionDestino, "CONIRPF") + " \r\n" +
                              "where conirpf = 'G45' and congasing = '13'", ref loTemp);

            // Inserts only when the lookup returned no rows. A null table skips the insert, and
            // SQLExec results are not checked here.
            if (loTemp != null && loTemp.Rows.Count == 0)
            {
                DB.SQLExec("insert into " + DB.SQLDatabaseReal(_cDataBaseGestionDestino, "CONIRPF") + " \r\n" +
                              "(conirpf, congasing, nombre, regbase50) \r\n" +
                              "values ('G45', '13', 'Seguridad social del titular de la actividad', 1)");
            }

            // A fresh table keeps the G45 rows from hiding a missing G46.
            loTemp = new DataTable();
            // Registros faltantes G46
            DB.SQLExec("select conirpf from " + DB.SQLDatabaseReal(_cDataBaseGestionDestino, "CONIRPF") + " \r\n" +
                              "where conirpf = 'G46' and congasing = '13'", ref loTemp);

            if (loTemp != null && loTemp.Rows.Count == 0)
            {
                DB.SQLExec("insert into " + DB.SQLDatabaseReal(_cDataBaseGestionDestino, "CONIRPF") + " \r\n" +
                              "(conirpf, congasing, nombre, regbase50) \r\n" +
                              "values ('G46', '13', 'Aportaciones a mutualidades alternativas del titular de la actividad', 1)");
            }

            return true;
        }

        private bool RevisarCodigosPostales()
        {
            // When the check fails, the step ends early and is counted as successful.
            if (!_NumeroEjercicio(_oInfoGrupo, _cDataBaseGestionDestino, 2)) { return true; }
            DataTable loTemp = new DataTable();

            bool resultado = DB.SQLExec("select codigo from " + DB.SQLDatabaseReal(_cDataBaseGestionDestino, "CODPOS") + " \r\n" +
                              "where linea = '00001' and \r\n" +
                              "      codigo in \r\n" +
                              "          (select codigo from " + DB.SQLDatabaseReal(_cDataBaseGestionDestino, "CODPOS") + " \r\n" +
                              "           group by codigo having COUNT(*) = 1) \r\n" +
                              "order by codigo", ref loTemp);

            // Only a failed query makes this step return false; the error goes to the log file,
            // not the progress messages.
            if (loTemp == null || resultado == false)
            {
                Functions._SaveLog(Params._LogFile, "Se ha producido un error al consultar los códigos postales " + DB.Error_Message);
                return false;
            }

            // Field<string> gives null for a NULL codigo, and Trim then throws, which Execute
            // catches as a sub-process error.
            List<string> lnLista = loTemp.AsEnumerable().Select(x => x.Field<string>("codigo").Trim()).ToList<string>();
            Functions._DisposeDatatable(loTemp);

            string lcCadena = string.Empty;
            // Counts the codes in the current batch and flushes once the count exceeds 100, so
            // batches hold 101 codes. For example, 250 codes run as updates of 101, 101 and 48;
            // quotes are doubled before being embedded.
            int j = 0;
            foreach (string item in lnLista)
            {
                lcCadena += (string.IsNullOrWhiteSpace(lcCadena) ? "" : ", ") + "'" + item.Replace("'", "''") + "'";
                j++;
                if (j > 100)
                {
                    RevisarCodigosPostalesUpdate(lcCadena);
                    j = 0; lcCadena = string.Empty;
                }
            }
            // Flushes the remainder, which is empty when there are no codes or an exact multiple
            // of 101. Batch results are not checked, so the step returns true.
            RevisarCodigosPostalesUpdate(lcCadena);

            return true;
        }

        private bool RevisarCodigosPostalesUpdate(string tcCodigos)
        {
            // An empty list would produce invalid SQL `in ()`, so it returns true without touching
            // the database.
            if (string.IsNullOrWhiteSpace(tcCodigos)){ return true; }
            bool resultado = DB.SQLExec("update " + DB.SQLDatabaseReal(_cDataBaseGestionDestino, "CODPOS") + " \r\n" +
                            "set linea = '00000' \r\n" +
                            "where codigo in (" + tcCodigos + ") and linea = '00001';");
            if (resultado == false)
            {
                Functions._SaveLog(Params._LogFile, "Se ha producido un error al modificar los códigos postales " + DB.Error_Message);
            }
            return resultado;
        }
    }
}
