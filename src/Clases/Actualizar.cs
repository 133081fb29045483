/*
 * Runs an update as a fixed chain of steps over shared static state in Params, logging every step
 * and stopping at the first step that returns false. _Actualizar hands the chain to Ejecutar,
 * which catches exceptions, fills _MsgError, stores the result and sets _ExisteError. Each step
 * goes through Paso, which logs the step text and advances the worker's progress before the step
 * runs. _CargarInformacion must succeed first, because it fills Params._GruposDetalle and the
 * installed version that later steps read. Database work turns each company group into an
 * InfoGrupo and copies changed tables from restored reference databases. Versioned extra processes
 * are found by reflection and filtered by the installed and package versions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Instalador.ClasesInstalar;
using Instalador.Interfaces;

namespace Instalador.Clases
{
    /// <summary>
    /// Motor de la actualización (y de la migración): carga los grupos de empresas, obtiene el paquete, hace la copia de
    /// seguridad, revisa los grupos, actualiza ficheros, bases de datos y add-ons, ejecuta los procesos de versión
    /// y deja el resultado en _ExisteError, _MsgError y el log.
    /// </summary>
    public class Actualizar : InstalarBase
    {
        /// <summary>
        /// Progress divisor. _Actualizar starts 11 steps, so the bar reaches at most 91 before
        /// Ejecutar reports 100: step 1 gives 1*100/12 = 8, step 6 gives 50 and step 11 gives 91.
        /// </summary>
        private const int _nPasos = 12;
        /// <summary>
        /// Set by each _Actualizar call. When it is null, progress reports are skipped but the step
        /// count still advances.
        /// </summary>
        private BackgroundWorker _oWorker;
        /// <summary>
        /// Count of steps started in the current run. Ejecutar resets it to 0, so a second run
        /// restarts the bar.
        /// </summary>
        private int _nPaso;
        private string _cTextStep = "";

        /// <summary>
        /// Set by Ejecutar when a run starts and cleared after the result has been saved and
        /// logged.
        /// </summary>
        public bool _EnProceso { get; set; }
        public bool _ExisteError { get; set; }
        /// <summary>
        /// True when Params._ViaActualizacion is Cloud, as decided in the constructor.
        /// </summary>
        public bool _ActuaDesdePrograma { get; set; }
        public bool _InstalarServiciosServ { get; set; }
        /// <summary>
        /// Holds the message of the latest Fallo call. Ejecutar fills it from the last incidence
        /// only when a step failed and left it blank.
        /// </summary>
        public string _MsgError { get; set; } = "";
        public string _logFile { get; set; } = "";

        /// <summary>
        /// Texto del paso en curso; cada paso nuevo va al log y avanza la barra.
        /// </summary>
        public string _TextStep
        {
            get => _cTextStep;
            set
            {
                _cTextStep = value;
                // The step text is logged before the step runs, so the last step line in the log
                // names the step that failed.
                Functions._SaveLog(_logFile, value);
                // The count increments even without a worker. Math.Min keeps the percentage at or
                // below 100 if more steps than _nPasos are started.
                _oWorker?.ReportProgress(Math.Min(100, ++_nPaso * 100 / _nPasos));
            }
        }

        public Actualizar()
        {
            // Reuses the log file already in Params, so several instances in one run write to one
            // file. A new file under Params._RutaLogs is created, and published back, only when
            // none is set.
            _logFile = string.IsNullOrWhiteSpace(Params._LogFile) ? Functions._GetFileLog(Params._RutaLogs, "Actualizar") : Params._LogFile;
            Params._LogFile = _logFile;
            _ActuaDesdePrograma = Params._ViaActualizacion == eViaActualizacion.Cloud;
            // Every progress and error event raised on this instance is also written to the log,
            // with errors flagged as such.
            _Progreso += x => Functions._SaveLog(_logFile, x._Progreso, x._Error);
            _Error += x => Functions._SaveLog(_logFile, x.Message, true);
        }

        /// <summary>
        /// Conecta con el servidor del terminal y carga las versiones y los grupos de empresas. Sin conexión el motivo queda
        /// en main_s50._ErrorString.
        /// </summary>
        public bool _CargarInformacion()
        {
            // Cleared first, so a message left by an earlier attempt is not mistaken for this one.
            main_s50._ErrorString = "";
            bool llConectado = Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Zallavia
                ? main_s50._Connect_Zallavia(Params._Rutaterminal, Params._Rutaservidor)
                : main_s50._Connect_Privolia(Params._Rutaterminal);
            if (!llConectado)
            {
                // Keeps the connection routine's own message when it set one; otherwise it builds
                // a generic message that includes the terminal path.
                main_s50._ErrorString = string.IsNullOrWhiteSpace(main_s50._ErrorString) ? "No se ha podido conectar con el servidor desde " + Params._Rutaterminal + "." : main_s50._ErrorString;
                Functions._SaveLog(_logFile, main_s50._ErrorString, true);
                return false;
            }

            // The executable whose file version becomes the installed version depends on the
            // application type.
            string lcPrograma = Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Zallavia ? Params._NombreProductoEw.ToLower() + ".exe" : Params._NombreSage50Exe;
            Params._versionInstalacion = Functions._GetFileVersion(Path.Combine(Params._Rutaterminal, lcPrograma));
            // For a local source the package version is read here. For a download, ObtenerPaquete
            // reads it after unpacking.
            if (Params._Origen == TipoOrigen.Local)
            {
                Params._versionCd = Functions._GetFileVersion(Path.Combine(Params._Rutainstall, "terminal", Params._NombreSage50Exe));
            }

            // Fills Params._GruposDetalle. A null or empty result fails the load, because the
            // backup, database and process steps iterate over those groups.
            new GruposDetalle()._ObtenerGruposDetalle();
            if (Params._GruposDetalle == null || Params._GruposDetalle.Count == 0)
            {
                main_s50._ErrorString = "No se han encontrado grupos de empresa.";
                return false;
            }
            return true;
        }

        public bool _Actualizar(BackgroundWorker toWorker)
        {
            // The steps are joined with &&, so they run in order and the first one returning false
            // skips all that follow. A step that fails without setting _MsgError gets a message
            // from Ejecutar.
            _oWorker = toWorker;
            return Ejecutar(() =>
                Paso("Conectando con el servidor ...", () => _CargarInformacion() || Fallo(main_s50._ErrorString))
                && Paso("Obteniendo los ficheros de la " + Params._AssemblyTipoTexto + " ...", ObtenerPaquete)
                && Paso("Avisando del inicio de la " + Params._AssemblyTipoTexto + " ...", () => { Params._GestionNotificaciones._AddNotificacionInicio(); return true; })
                && Paso("Copia de seguridad ...", CopiaSeguridad)
                && Paso("Revisando los grupos de empresa ...", RevisarGrupos)
                && Paso("Procesos previos ...", () => _EjecutarProcesos(TipoProcesoAdicional.PreProceso))
                && Paso("Actualizando ficheros y librerías ...", ActualizarFicheros)
                && Paso("Actualizando bases de datos ...", ActualizarBasesDatos)
                && Paso("Procesos de la versión ...", () => _EjecutarProcesos(TipoProcesoAdicional.PostProceso))
                && Paso("Actualizando add-ons ...", ActualizarAddons)
                && Paso("Procesos finales ...", ProcesosFinales));
        }

        /// <summary>
        /// Primer paso de una instalación muy antigua: actualiza desde la instalación base de la ruta local (la 50.7800).
        /// </summary>
        public bool _Actualizar7800(BackgroundWorker toWorker, string tcRutaLocal)
        {
            // Changes the shared Params, so the origin and install path stay pointed at the local
            // base after this run.
            Params._Origen = TipoOrigen.Local;
            Params._Rutainstall = tcRutaLocal;
            Functions._SaveLog(_logFile, "Actualización previa desde la instalación base de " + tcRutaLocal);
            return _Actualizar(toWorker);
        }

        public bool _OpenApplication()
        {
            string lcPrograma = Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Zallavia ? Params._NombreProductoEw.ToLower() + ".exe" : Params._NombreSage50Exe;
            return Functions._ExecuteAplication(Params._Rutaterminal, lcPrograma);
        }

        private bool Ejecutar(Func<bool> toPasos)
        {
            // Any exception thrown by a step becomes an ordinary failure through Fallo, so callers
            // get false instead of an exception.
            _EnProceso = true;
            _MsgError = "";
            _nPaso = 0;
            bool llOk;
            try
            {
                llOk = toPasos();
            }
            catch (Exception loEx)
            {
                llOk = Fallo(loEx.Message);
            }
            if (!llOk && string.IsNullOrWhiteSpace(_MsgError))
            {
                // A step that failed without a message takes the last recorded incidence, or a
                // generic text when there is none.
                _MsgError = _Incidencias.LastOrDefault()?._Mensaje ?? "Se ha producido un error en la " + Params._AssemblyTipoTexto + ".";
            }
            // The result is stored and logged for success and failure alike, and then the bar is
            // forced to 100.
            Params._GestionResultados._GuardarResultado(llOk);
            Functions._SaveLog(_logFile, llOk ? "Finalizada la " + Params._AssemblyTipoTexto + "." : "La " + Params._AssemblyTipoTexto + " no ha terminado: " + _MsgError, !llOk);
            _ExisteError = !llOk;
            _EnProceso = false;
            _oWorker?.ReportProgress(100);
            return llOk;
        }

        private bool Paso(string tcTexto, Func<bool> toPaso)
        {
            // Setting the step text logs it and advances progress. The step then runs and its
            // result goes straight back into the && chain.
            _TextStep = tcTexto;
            return toPaso();
        }

        private bool Fallo(string tcMensaje)
        {
            // Returns false in every case, so it can end an expression such as ok || Fallo(msg),
            // and the message is recorded only when ok is false.
            _MsgError = tcMensaje;
            NotificarError(tcMensaje);
            return false;
        }

        private bool ObtenerPaquete()
        {
            if (Params._Origen == TipoOrigen.Local)
            {
                // A local source is only checked to be a valid package folder; nothing is copied.
                return Functions._EsRutaCd(Params._Rutainstall) || Fallo("La ruta origen no es una ruta válida.");
            }
            // A download goes to a temp folder named after the update executable and is unpacked
            // into its cd subfolder, which must then pass the same folder check. Failure of any of
            // the three gives one download error.
            string lcTemporal = Functions._CreateFolderTemp(Path.Combine(Path.GetTempPath(), Params._NombreActualizaExe));
            string lcZip = "";
            DownloadFiles loDescarga = new DownloadFiles();
            ReenviarEventos(loDescarga);
            string lcCarpetaCd = Path.Combine(lcTemporal, "cd");
            if (!loDescarga._DownloadCd(Params._NombreSage50Zip, lcTemporal, ref lcZip) || !loDescarga._DecompressCd(lcCarpetaCd, lcZip, lcTemporal) || !Functions._EsRutaCd(lcCarpetaCd))
            {
                return Fallo("No se ha podido descargar la actualización.");
            }
            // Later steps read the package from Params._Rutainstall, so it is repointed to the
            // unpacked folder.
            Params._Rutainstall = lcCarpetaCd;
            Params._versionCd = Functions._GetFileVersion(Path.Combine(lcCarpetaCd, "terminal", Params._NombreSage50Exe));
            return true;
        }

        private bool CopiaSeguridad()
        {
            // When backups are disabled, the step succeeds at once.
            if (!Params._CopiaSeguridad)
            {
                NotificarProgreso("Sin copia de seguridad.");
                return true;
            }
            foreach (GrupoDetalle loGrupo in Params._GruposDetalle)
            {
                // A new GestionAssembly is used for each group. The first group that cannot
                // connect, load or back up stops the update, and backups already made for earlier
                // groups stay in place.
                GestionAssembly loCopia = new GestionAssembly();
                loCopia.Inicializar(Path.Combine(Params._Rutaservidor, "librerias"), Params._Rutaservidor, Params._Rutaterminal);
                if (!loCopia.ConnectarGrupo(loGrupo._comunes, loGrupo._empresa) || !loCopia.CargarGrupo(loGrupo._codigo) || !loCopia.CopiaSeguridad())
                {
                    return Fallo("No se ha podido hacer la copia de seguridad del grupo " + loGrupo._codigo + " (" + loCopia._MsgError + ").");
                }
            }
            return true;
        }

        /// <summary>
        /// Holds the result of RevisarGrupos and is given to every extra process as _Grupos; it
        /// stays empty until that step runs.
        /// </summary>
        private List<VerificarGrupos.Grupo> _lstGrupos = new List<VerificarGrupos.Grupo>();

        private bool RevisarGrupos()
        {
            // A null result becomes an empty list, so processes never receive null. This step
            // cannot fail.
            _lstGrupos = new VerificarGrupos()._Grupos() ?? new List<VerificarGrupos.Grupo>();
            return true;
        }

        private bool ActualizarFicheros()
        {
            UpdateRelease loRelease = new UpdateRelease(Params._Rutainstall, Params._Rutaservidor, Params._Rutaterminal);
            ReenviarEventos(loRelease);
            return loRelease._Execute() || Fallo("No se han podido actualizar los ficheros del servidor.");
        }

        /// <summary>
        /// Restaura las bases de datos de referencia del paquete (datos\backup.zip) y copia a cada base de datos de cada grupo
        /// el contenido de las tablas que han cambiado respecto a su referencia según ZALLAVIASYS.acttables; las tablas
        /// copiadas quedan registradas allí.
        /// </summary>
        private bool ActualizarBasesDatos()
        {
            Dictionary<string, string> loReferencias = new Dictionary<string, string>();
            Dictionary<string, string> loOriginales = new Dictionary<string, string>();
            // Both dictionaries are keyed by the aliases looked up below: COMUNES, GESTION or an
            // add-on alias in upper case. loReferencias gives the database to copy from, and
            // loOriginales gives the name passed to _TablasCambiadas. A failed restore ends the
            // step without a message of its own.
            if (!_RestaurarCopias(Path.Combine(Params._Rutainstall, "datos", "backup.zip"), x => x + "_ACT", loReferencias, loOriginales))
            {
                return false;
            }
            // When no restored registry database exists, the server's own ZALLAVIASYS serves as
            // the reference registry.
            string lcSysReferencia = loReferencias.TryGetValue("ZALLAVIASYS", out string lcSys) ? lcSys : "ZALLAVIASYS";
            foreach (InfoGrupo loGrupo in Params._GruposDetalle.Select(_InfoGrupo))
            {
                // Each group yields its COMUNES database first, then every exercise from oldest to
                // newest, then every add-on.
                foreach (InfoBd loBd in new[] { loGrupo._ComunesInfo }.Concat(loGrupo._dicEjer.Values).Concat(loGrupo._dicAddons.Values))
                {
                    // All exercises map to the GESTION alias, so every exercise is compared with,
                    // and copied from, the same reference.
                    string lcAlias = loBd._tipo == TipoBd.Comunes ? "COMUNES" : loBd._tipo == TipoBd.Ejercicio ? "GESTION" : loBd._alias.ToUpper();
                    if (!loReferencias.TryGetValue(lcAlias, out string lcOrigen))
                    {
                        // A database whose alias has no restored reference is left untouched.
                        continue;
                    }
                    loBd._bdOrigen = lcOrigen;
                    loBd._listTablasCambios = _TablasCambiadas(lcSysReferencia, loOriginales[lcAlias], loBd._bd);
                    new VerificarTablas()._UpdateSageSYSTabla(loBd._bd, _CopiarTablasCambiadas(loBd, lcOrigen, loGrupo));
                }
            }
            // Restored references are dropped only after all groups are done, except the one keyed
            // EJERCICIO, which is kept.
            foreach (string lcReferencia in loReferencias.Where(x => x.Key != "EJERCICIO").Select(x => x.Value))
            {
                DB.SQLExec("drop database [" + lcReferencia + "]");
            }
            return true;
        }

        /// <summary>
        /// Copia a toBd el contenido de sus tablas cambiadas: la primera pasada las de su lista y la pasada final las suyas,
        /// cada una con su GestionCopiadoTablas. Devuelve las que una pasada ha elegido y copiado sin incidencia.
        /// </summary>
        public List<Tabla> _CopiarTablasCambiadas(InfoBd toBd, string tcOrigen, InfoGrupo toGrupo)
        {
            // Only tables whose contenido flag is set go to the first copier; tables whose only
            // changes are to structure or indexes are not passed to it.
            GestionCopiadoTablas loCopia = new GestionCopiadoTablas(toBd, tcOrigen, toBd._listTablasCambios.Where(x => x._Contenido).ToList(), toGrupo);
            GestionCopiadoTablas loFinales = new GestionCopiadoTablas(toBd, tcOrigen, null, toGrupo);
            ReenviarEventos(loCopia);
            ReenviarEventos(loFinales);
            // The list is taken before copying. A table counts as copied only when its lower-case
            // name appears in the list, so entries must be lower case to match.
            List<string> loLista = loCopia._ObtenerListaTablas();
            loCopia._CopiarContenidoTablas();
            loFinales._CopiarContenidoTablasFinales();
            List<Tabla> loCopiadas = loCopia._ListaTablas.Where(x => loLista.Contains(x._Tabla.ToLower())).ToList();
            List<Tabla> loCopiadasFinales = loFinales._ListaTablas;
            RevisarListaTablasCopiadas(loCopia, ref loCopiadas);
            RevisarListaTablasCopiadas(loFinales, ref loCopiadasFinales);
            return loCopiadas.Concat(loCopiadasFinales).ToList();
        }

        /// <summary>
        /// Tablas de la referencia (en la acttables de tcSysReferencia, la ZALLAVIASYS del paquete) cuya estructura, índices o
        /// contenido no son los registrados para la base de datos en la ZALLAVIASYS del servidor.
        /// </summary>
        public static List<Tabla> _TablasCambiadas(string tcSysReferencia, string tcReferencia, string tcBd)
        {
            // The server-side registry that the query compares with the reference registry.
            string lcActTables = DB.SQLDatabaseReal("ZALLAVIASYS", "acttables");
            // Left join on table name and target database, compared case-insensitively. A
            // reference table with no registry row for the target gets every flag set and nueva =
            // 1. A table that does have a row is returned only if estructura, indices or contenido
            // differ, and only the differing flags are 1. For example, a table whose contenido
            // differs while the other two columns match comes back with contenido = 1 and the
            // others 0. The new_ columns carry the reference values.
            string lcSql = "select a.tabla, @destino as dbreal, " +
                           "cast(case when b.tabla is null or a.estructura <> b.estructura then 1 else 0 end as bit) as estructura, " +
                           "cast(case when b.tabla is null or a.indices <> b.indices then 1 else 0 end as bit) as indices, " +
                           "cast(case when b.tabla is null or a.contenido <> b.contenido then 1 else 0 end as bit) as contenido, " +
                           "cast(case when b.tabla is null then 1 else 0 end as bit) as nueva, " +
                           "a.estructura as new_estructura, a.indices as new_indices, a.contenido as new_contenido, a.modified as new_modified " +
                           "from " + DB.SQLDatabaseReal(tcSysReferencia, "acttables") + " a left join " + lcActTables + " b on a.tabla = b.tabla and upper(b.dbreal) = upper(@destino) " +
                           "where upper(a.dbreal) = upper(@referencia) and (b.tabla is null or a.estructura <> b.estructura or a.indices <> b.indices or a.contenido <> b.contenido)";
            DataTable ldt = new DataTable();
            DB.SQLExecParams(lcSql, ref ldt, new List<DB.QueryParams> { new DB.QueryParams("@destino", tcBd, SqlDbType.VarChar), new DB.QueryParams("@referencia", tcReferencia, SqlDbType.VarChar) });
            List<Tabla> loTablas = ldt.AsEnumerable().Select(x => new Tabla(x)).ToList();
            Functions._DisposeDatatable(ldt);
            return loTablas;
        }

        private bool ActualizarAddons()
        {
            // No result from _InstalarAddons is checked, so this step never stops the update.
            InstalarAddonsDirecto loAddons = new InstalarAddonsDirecto();
            ReenviarEventos(loAddons);
            loAddons._InstalarAddons();
            return true;
        }

        private bool ProcesosFinales()
        {
            Params._GestionProcesos._Execute();
            // The notification choice is saved as an integer variable in the main COMUNES database
            // unless it is NoAceptado.
            if (Params._Notificaciones != eTipoNotificaciones.NoAceptado)
            {
                DB._SaveDbVariable(Params._VariableNotificaciones, Convert.ToString((int)Params._Notificaciones), "I", Params._ComunesPripal);
            }
            Params._GestionNotificaciones._EliminarNotificaciones();
            // The SQL password is checked before it is changed. The step reports success in every
            // case.
            Params._GestionSqlServerPass._CheckPasswordSql();
            Params._GestionSqlServerPass._ChangePasswordSql();
            return true;
        }

        /// <summary>
        /// Un grupo de empresas con sus bases de datos: COMUNES, una por ejercicio (de más antiguo a más reciente) y una por add-on.
        /// </summary>
        public static InfoGrupo _InfoGrupo(GrupoDetalle toGrupo)
        {
            // Local builder, so every database of the group carries the group's COMUNES name.
            InfoBd Bd(string tcBd, string tcAlias, TipoBd teTipo) => new InfoBd { _bd = tcBd, _alias = tcAlias, _tipo = teTipo, _bdComunes = toGrupo._comunes };
            InfoGrupo loGrupo = new InfoGrupo { _codigoGrupo = toGrupo._codigo, _ComunesInfo = Bd(toGrupo._comunes, "comunes", TipoBd.Comunes) };
            // Exercises are sorted by year, so the dictionary fills oldest first and a repeated
            // year overwrites the earlier entry. A null exercise table gives no exercises.
            foreach (DataRow loEjercicio in (toGrupo._ejercicios ?? new DataTable()).AsEnumerable().OrderBy(x => Convert.ToInt32(x["any"])))
            {
                loGrupo._dicEjer[Convert.ToString(loEjercicio["any"]).Trim()] = Bd(Convert.ToString(loEjercicio["conexion"]).Trim(), "gestion", TipoBd.Ejercicio);
            }
            // After the sorted fill this is the newest exercise, or null when the group has none.
            loGrupo._EjercicioActual = loGrupo._dicEjer.Values.LastOrDefault();
            foreach (KeyValuePair<string, string> loAddon in toGrupo._addons ?? new Dictionary<string, string>())
            {
                // Keys are lower-cased, so aliases that differ only in case collapse into one
                // entry, while the stored alias keeps its original case.
                loGrupo._dicAddons[loAddon.Key.ToLower()] = Bd(loAddon.Value, loAddon.Key, TipoBd.Addon);
            }
            return loGrupo;
        }

        /// <summary>
        /// Los procesos adicionales de este programa que tocan en esta actualización, en orden: los que se ejecutan siempre, los que
        /// no son de una versión y los de una versión posterior a la instalada y no posterior a la del paquete; los de la migración
        /// sólo al migrar.
        /// </summary>
        public static List<IProcesoAdicional> _ProcesosAdicionales(TipoProcesoAdicional teTipo)
        {
            // Both versions become numbers, so each process's trailing-digit version can be
            // compared with them.
            long lnInstalada = Functions._NumeroVersion(Params._versionInstalacion);
            long lnPaquete = Functions._NumeroVersion(Params._versionCd);
            // Scans this assembly for concrete IProcesoAdicional types that have a parameterless
            // constructor. Types derived from ProcesoDTSPostBase are included only when
            // Functions._IsDTSZallavia() is true.
            return typeof(Actualizar).Assembly.GetTypes()
                .Where(x => typeof(IProcesoAdicional).IsAssignableFrom(x) && !x.IsAbstract && x.GetConstructor(Type.EmptyTypes) != null)
                .Where(x => !typeof(ProcesoDTSPostBase).IsAssignableFrom(x) || Functions._IsDTSZallavia())
                .Select(x =>
                {
                    // Every candidate is instantiated before the filter on process type, so
                    // constructors of processes of the other type also run. The version is the
                    // trailing digits of the type name: a name ending in 123 gets 123, and a name
                    // without trailing digits gets an empty version.
                    IProcesoAdicional loProceso = (IProcesoAdicional)Activator.CreateInstance(x);
                    loProceso._Nombre = x.Name;
                    loProceso._Version = Regex.Match(x.Name, @"\d+$").Value;
                    loProceso._Orden = 0;
                    return loProceso;
                })
                .Where(x => x._TipoProceso == teTipo)
                .Where(x => x._EjecutarSiempre || !int.TryParse(x._Version, out int lnVersion) || (lnInstalada < lnVersion && lnVersion <= lnPaquete))
                .OrderBy(x => x._Orden).ThenBy(x => int.TryParse(x._Version, out int lnVersion) ? lnVersion : 0).ThenBy(x => x._Nombre)
                .ToList();
        }

        /// <summary>
        /// Cada proceso, en cada grupo, para cada acción que declara: Comunes una vez, Gestion por ejercicio y Addon una vez si el
        /// grupo tiene add-ons (cada proceso elige en _dicAddons los suyos).
        /// </summary>
        public bool _EjecutarProcesos(TipoProcesoAdicional teTipo)
        {
            bool llOk = true;
            // Groups are built from Params once and shared by every process, so an
            // _EjercicioActual changed by one process is what the next one sees.
            List<InfoGrupo> loGrupos = (Params._GruposDetalle ?? new List<GrupoDetalle>()).Select(_InfoGrupo).ToList();
            foreach (IProcesoAdicional loProceso in _ProcesosAdicionales(teTipo))
            {
                loProceso._Grupos = _lstGrupos;
                if (loProceso is VerificarBase loPaso)
                {
                    ReenviarEventos(loPaso);
                }
                NotificarProgreso("Proceso " + loProceso._Nombre + ": " + loProceso._Descripcion);
                foreach (InfoGrupo loGrupo in loGrupos)
                {
                    foreach (AccionProcesoAdicional leAccion in loProceso._AccionProcesoAdicional)
                    {
                        // Gestion runs once per exercise, Addon once with only the first add-on
                        // database, and any other action once with COMUNES. A group without
                        // add-ons gets no per-database Addon run.
                        IEnumerable<InfoBd> loBds = leAccion == AccionProcesoAdicional.Gestion ? loGrupo._dicEjer.Values
                                                  : leAccion == AccionProcesoAdicional.Addon ? loGrupo._dicAddons.Values.Take(1)
                                                  : (IEnumerable<InfoBd>)new[] { loGrupo._ComunesInfo };
                        foreach (InfoBd loBd in loBds.ToList())
                        {
                            if (leAccion == AccionProcesoAdicional.Gestion)
                            {
                                // Before each exercise run, the group's current exercise is
                                // pointed at it, so after the loop it rests on the newest.
                                loGrupo._EjercicioActual = loBd;
                            }
                            // The call comes before && llOk, so every process keeps running after
                            // an earlier failure; only the overall flag records the failure.
                            llOk = loProceso._Execute(loGrupo, leAccion) && llOk;
                        }
                        if (loProceso._ProcesoFinal)
                        {
                            // The final hook runs once per group and action, even when that action
                            // had no databases to visit.
                            llOk = loProceso._ExecuteProcesFinal(loGrupo, leAccion) && llOk;
                        }
                    }
                }
            }
            // One failure anywhere makes the whole step fail, with a generic message that points
            // to the log.
            return llOk || Fallo("Algún proceso de la versión no ha terminado correctamente; consulte el log.");
        }
    }
}
