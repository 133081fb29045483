/*
 * Runs a product installation on a BackgroundWorker and reports progress and results while it
 * goes. Start chooses one of two paths. The addon path hands the work to one helper. The
 * application path runs a fixed chain of checks and install steps joined with &&, so the first
 * step that returns false skips all later steps; ProcesosFinales then runs in every case. Steps
 * share state through the static Params values and through the folder fields _FolderTmp, _FolderCd
 * and _FolderInstall. Helper installers are wired in by ClaseEventos. Their progress feeds
 * _TextStep, whose setter advances a step counter and reports a percentage to the worker. The last
 * error message is kept in _MsgError and copied into a result XML file.
 */
using Instalador.ClasesInstalar;
using Instalador.Servicios;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace Instalador.Clases
{
    /// <summary>
    /// One instance holds the state of one run. The folder fields are filled step by step, so each
    /// step depends on the steps before it having run.
    /// </summary>
    public class Instalar
    {
        #region "Propiedades"

        private string _FileExe = "";
        private string _FileCd = "";
        private string _FolderCd = "";
        private string _FolderTmp = "";
        private string _FolderInstall = "";
        /// <summary>
        /// Name of the marker file looked for inside the temp folder. Its age decides in CheckFiles
        /// whether an earlier extraction is reused. ProcesosFinales deletes it after a failed run,
        /// which forces a fresh download next time.
        /// </summary>
        private readonly string _FileConfig = "config.xml";
        /// <summary>
        /// Result file rewritten by _CrearFicheroResultado with step text, percentage, status and
        /// error, and read back by ActualizarBarraInstal. CreateLogFile deletes it at the start of
        /// each run so an old result is never read.
        /// </summary>
        private readonly string _resultFile = @"c:\ProgramData\Sage\Sage50c\instalar.xml";
        /// <summary>
        /// Starts from Params._Sabor. GetFileCd later overwrites it with the flavour enum's integer
        /// as a string, the form that NombreEmpresa switches on.
        /// </summary>
        private string _TipoSabor = Params._Sabor;
        /// <summary>
        /// Stays true unless CheckFiles or CheckPathCd find usable installation files. In that case
        /// the download and decompress steps are skipped.
        /// </summary>
        private bool _DownLoad = true;
        /// <summary>
        /// Number of extracted subfolders that EventoIntervalo treats as 100 percent when it
        /// estimates decompression progress.
        /// </summary>
        private readonly int _TotalFolders = 170;
        BackgroundWorker _oWorkerInstal;
        /// <summary>
        /// Denominator for the progress percentage. It is set per path: 26 for the application and
        /// 1 for addons.
        /// </summary>
        private int _TotalSteps;
        /// <summary>
        /// Incremented by every non-empty assignment to _TextStep, so it counts status messages,
        /// not calls to the step methods.
        /// </summary>
        private int _StepActual;
        /// <summary>
        /// Snapshot of the progress state as [text, step, total], written by GuardarProgreso and
        /// read by position in RestaurarProgreso.
        /// </summary>
        List<object> _lstProgreso = new List<object>();
        /// <summary>
        /// Set only when InstalarSqlserver actually installs SQL Server. It stays null when an
        /// existing instance is used, which is why ConfigurarSqlserver checks it before configuring
        /// memory.
        /// </summary>
        private Sqlserver _oSqlServer;
        /// <summary>
        /// Holds the most recent error message. Every ShowMessageError call overwrites it, so it
        /// ends up holding the last failure, not the first.
        /// </summary>
        public string _MsgError = "";

        #endregion

        #region "Métodos"

        /// <summary>
        /// Marks the instance as busy and forces a full update type before either install path
        /// runs. It returns that path's success flag.
        /// </summary>
        public bool Start(BackgroundWorker toWorker)
        {
            bool llOk = false;

            _Instalando = true;
            _StepActual = 0;
            Params._TipoActualizacion = TipoActualizacion.Total;

            _oWorkerInstal = toWorker;

            // Any mode other than Addon, including Terminal, takes the full application path.
            if (Params._Modo != Functions.OpcionInstal.Addon)
            {
                // Aplicación
                llOk = InstalarAplicacion();
            }
            else
            {
                // Addons
                llOk = InstalarAddon();
            }

            _Instalando = false;

            return llOk;
        }

        /// <summary>
        /// Launches the installed program from the folder chosen by GetRutaInstall. It returns
        /// false if the installation has not reached that step yet.
        /// </summary>
        public bool OpenApplication()
        {
            string tcRutaPrograma;

            if (string.IsNullOrEmpty(_FolderInstall)) return false;

            tcRutaPrograma = _FolderInstall;

            // Outside Terminal mode, _FolderInstall is a root that holds both the server and
            // terminal subfolders, so the executable is looked up in the terminal subfolder. In
            // Terminal mode, _FolderInstall already is the terminal folder.
            if (Params._Modo != Functions.OpcionInstal.Terminal)
            {
                tcRutaPrograma = Path.Combine(_FolderInstall, Params._Carpetaterminal);
            }

            string tcAplicacion = Path.Combine(tcRutaPrograma, "privolia.exe");

            return Functions._ExecuteAplication(tcRutaPrograma, tcAplicacion);

        }

        #region "Instalar aplicación"

        #region "InstalarAplicacion"

        /// <summary>
        /// Application install chain. The order matters. The temp folder must exist before the log
        /// file is created. GetRutaCd must set _FolderCd before GetRutaInstall copies it into
        /// Params._Rutainstall. SQL Server must be installed and configured before the server and
        /// terminal steps connect to it.
        /// </summary>
        private bool InstalarAplicacion()
        {
            bool llOk = true;
            bool tlExiste = false;

            // Fixed step count used only to scale the progress bar. Because each _TextStep
            // assignment counts as a step, the bar can reach the 100 percent cap before the last
            // step.
            _TotalSteps = 26;

            // tlExiste records whether the temp folder existed before this run. CheckFiles uses it
            // to decide whether earlier files can be reused.
            llOk = CreateFolder(ref tlExiste);

            llOk = llOk && CreateLogFile();

            llOk = llOk && CheckUser();

            llOk = llOk && Requisits();

            llOk = llOk && CheckFramework();

            llOk = llOk && CheckPrograms();

            llOk = llOk && CheckFiles(tlExiste);

            // Download and extraction run only when no local installation media and no recent
            // extraction were found.
            if (_DownLoad && llOk)
            {
                llOk = llOk && DownloadZip();

                llOk = llOk && DownloadCd();

                llOk = llOk && DecompressCd();
            }

            llOk = llOk && GetRutaCd();

            llOk = llOk && GetRutaInstall();

            llOk = llOk && InstalarSqlserver();

            llOk = llOk && ConfigurarSqlserver();

            llOk = llOk && InstalarServer();

            llOk = llOk && InstalarTerminal();

            llOk = llOk && InstalarServidorDemo();

            llOk = llOk && UpdateRelease();

            llOk = llOk && InstalarAfter();

            llOk = llOk && InstalarServicios();

            llOk = llOk && InstalarSqlNativeClient();

            llOk = llOk && LiveUpdate();

            // Runs whether or not the chain succeeded. It writes the final result file and cleans
            // up after a failure.
            ProcesosFinales(llOk);

            _ExisteError = !llOk;

            return llOk;
        }

        #endregion

        #region "InstalarAddon"

        /// <summary>
        /// Addon path. Only the temp folder and log are prepared, then one helper does the work.
        /// The outcome comes only from _InstalarAddons, since llOk is overwritten by that call.
        /// </summary>
        private bool InstalarAddon()
        {
            bool llOk = true;

            // With a total of 1 step, the first status message already reports 100 percent,
            // because 1*100/1 = 100.
            _TotalSteps = 1;

            CreateFolder(ref llOk);

            // The log folder is set after CreateFolder, so CreateFolder's attempt to create it
            // does not happen on this path. CreateLogFile then places the log under the server
            // path's LOGS folder.
            Params._RutaLogs = Path.Combine(Params._Rutaservidor, "LOGS");

            CreateLogFile();

            InstalarAddonsDirecto loInstaladoraddons = new InstalarAddonsDirecto();
            ClaseEventos(loInstaladoraddons);

            llOk = loInstaladoraddons._InstalarAddons();
            _ExisteError = !llOk;
            if (!llOk)
            {
                // Uses the message of the last incident the helper recorded. If there are no
                // incidents, it keeps whatever _MsgError already held.
                _MsgError = loInstaladoraddons._Incidencias.LastOrDefault()?._Mensaje ?? _MsgError;
            }
            _TextStep = "Proceso finalizado" + (!llOk ? " con incidencias" : "");
            Functions._SaveLog(_logFile, _TextStep);
            // The result file gets status "0" on success and "1" on failure, with progress fixed
            // at "100".
            Functions._CrearFicheroResultado(_resultFile, _TextStep, "100", llOk ? "0" : "1", _MsgError);
            return llOk;
        }

        #endregion

        #region "InstalarServer"

        /// <summary>
        /// Installs the server part, which Terminal mode skips. The progress state is saved and
        /// restored around it because the helper's many progress messages each advance _StepActual.
        /// Restoring puts the main counter back near where it was.
        /// </summary>
        private bool InstalarServer()
        {
            if (Params._Modo == Functions.OpcionInstal.Terminal) return true;

            GuardarProgreso();

            InstalarServer loServer = new InstalarServer();
            ClaseEventos(loServer);
            bool llOk = loServer._InstalServer();

            RestaurarProgreso();

            return llOk;
        }

        #endregion

        #region "InstalarTerminal"

        /// <summary>
        /// Runs in every mode, Terminal included, unlike the server, SQL Server and demo steps.
        /// </summary>
        private bool InstalarTerminal()
        {
            InstalarTerminal loTerminal = new InstalarTerminal();
            ClaseEventos(loTerminal);

            return loTerminal._InstalarTerminal();
        }

        #endregion

        #region "InstalarServidorDemo"

        /// <summary>
        /// Runs only when a demo company was requested and the mode is not Terminal. After
        /// installing, it checks that the application at the terminal path accepts a connection.
        /// </summary>
        private bool InstalarServidorDemo()
        {
            if (!Params._EmpresaDemo) return true;
            if (Params._Modo == Functions.OpcionInstal.Terminal) return true;

            InstalarServerDemo loServer = new InstalarServerDemo();
            ClaseEventos(loServer);

            if (!loServer._InstalServerDemo())
            {
                return false;
            }

            return main_s50._Connect_Privolia(Params._Rutaterminal, "", "");
        }

        #endregion

        #region "Funciones"

        /// <summary>
        /// Subscribes this class's handlers to a helper's error and progress events. Helper errors
        /// then reach ShowMessageError and the log, and helper progress reaches the log and the
        /// progress bar.
        /// </summary>
        private void ClaseEventos(VerificarBase loClase)
        {
            loClase._Error += _Verificarbase__Error;
            loClase._Progreso += _Verificarbase__ProgresoLog;
        }

        /// <summary>
        /// Stops the chain when the minimum requirements check fails, with the checker's own
        /// message in _MsgError.
        /// </summary>
        private bool Requisits()
        {
            _TextStep = "Comprobando requisitos mínimos ...";
            Functions._SaveLog(_logFile, _TextStep);

            MinRequirementsConsulta loMin = new MinRequirementsConsulta();
            if (!loMin._CheckRequisits())
            {
                ShowMessageError(loMin._MsgError);
                return false;
            }


            return true;
        }

        /// <summary>
        /// Makes sure .NET 3.5 and 4.8 are present. If 3.5 is missing, it is enabled as a Windows
        /// feature. Even after a successful enable, the 4.8 check still runs.
        /// </summary>
        private bool CheckFramework()
        {
            bool llActivated = false;
            bool llInstaled = false;

            _TextStep = "Comprobando .NET Framework ...";
            Functions._SaveLog(_logFile, _TextStep);

            if (Functions._CheckFramework("v3.5"))
            {
                Functions._SaveLog(_logFile, ".NET Framework 3.5 está instalado");
            }
            else
            {
                _TextStep = "Instalando .NET Framework versión 3.5  ...";
                Functions._SaveLog(_logFile, _TextStep);

                llActivated = ActivarFramework("NetFx3");
            }

            // The 4.8 check runs before the restart test, so a needed 4.8 install happens in this
            // same run.
            llInstaled = CheckFrameworkVersion();

            // llActivated is true only when the feature was enabled and Windows asked for a
            // restart. The step then fails on purpose so the user restarts and runs the installer
            // again. A failed enable returns false, so the result then rests on the 4.8 check
            // alone.
            if (llActivated)
            {
                _MsgError = "Se ha instalado .NET Framework versión 3.5. Es necesario reiniciar el ordenador y volver a ejecutar el proceso de instalación.";
                return false;
            }

            return llInstaled;
        }

        /// <summary>
        /// Downloads and installs 4.8 if it is missing. The step fails with a fixed message when
        /// 4.8 is still absent afterwards.
        /// </summary>
        private bool CheckFrameworkVersion()
        {
            if (InstalarFramework("Framework48", "ndp48-web.exe"))
            {
                Functions._SaveLog(_logFile, ".NET Framework 4.8 está instalado");
                return true;
            }

            string tcMensaje = "No se ha podido instalar .NET Framework para continuar la instalación.";
            ShowMessageError(tcMensaje);
            return false;
        }

        /// <summary>
        /// Uses the SQL Server helper only for its ability to enable Windows features. Its status
        /// messages are routed into _TextStep. The return value means "restart needed", not
        /// "succeeded".
        /// </summary>
        private bool ActivarFramework(string tcCar)
        {
            bool lcRestart = false;

            Sqlserver loSqlServer = new Sqlserver(_oWorkerInstal)
            {
                _logFile = _logFile,
                _RutaCd = _FolderCd
            };
            loSqlServer._Mostrar_Progreso_Async += LoSql__Mostrar_Progreso_Async;

            if (!loSqlServer._ActivarCaracteristicaWindows(tcCar, out lcRestart, true))
            {
                ShowMessageError(loSqlServer._MsgError);
                return false;
            }

            return lcRestart;
        }

        /// <summary>
        /// A Data-Tier Application Framework component found installed is uninstalled through its
        /// MSI product code. If a second lookup still finds it, installation cannot continue.
        /// </summary>
        private bool CheckPrograms()
        {
            string tcName = string.Empty;
            string tcTag = string.Empty;

            _TextStep = "Comprobando SQLSERVER ...";
            Functions._SaveLog(_logFile, "Comprobando Microsoft SQL Server");

            if (Functions._GetProgramInstalled("Microsoft SQL Server Data-Tier Application Framework", ref tcName, ref tcTag))
            {
                Functions._SaveLog(_logFile, "Revisando componente Microsoft SQL Server");
                Functions._UninstallMSI(tcTag);

                if (Functions._GetProgramInstalled("Microsoft SQL Server Data-Tier Application Framework", ref tcName, ref tcTag))
                {
                    string tcMensaje = "No se ha podido desinstalar el componente 'Microsoft SQL Server Data-Tier Application Framework (x86) - es-ES'" + Environment.NewLine +
                        "Para poder realizar la instalación debería desinstalar este componente y reiniciar el ordenador. Puede hacerlo desde el apartado 'Agregar o quitar programas' de Windows.";
                    ShowMessageError(tcMensaje);

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Decides whether the download can be skipped. If local media are found, or a recent
        /// extraction exists in the temp folder, _DownLoad becomes false. If the temp folder holds
        /// stale content, it is wiped while the log text is kept.
        /// </summary>
        private bool CheckFiles(bool tlExiste)
        {
            string tcNombre = string.Empty;

            _TextStep = "Comprobando instalaciones anteriores ...";

            bool llElimina = false;

            // Called only to refresh _TipoSabor from the detected flavour. The returned file name
            // is ignored here.
            GetFileCd(ref tcNombre);
            // In a normal install, the flavour from Params wins over the one GetFileCd just
            // computed. Otherwise, the computed flavour is pushed back into Params.
            if (Functions._GetTypeInstal() == Functions.TipoInstal.Normal)
            {
                _TipoSabor = Params._Sabor;
            }
            else
            {
                Params._Sabor = _TipoSabor;
            }

            if (CheckPathCd())
            {
                return true;
            }

            // A temp folder created by this run has nothing to reuse, so the download goes ahead.
            if (!tlExiste)
                return true;

            string tcfile_Config = Path.Combine(_FolderTmp, _FileConfig);

            if (!File.Exists(tcfile_Config))
            {
                llElimina = true;
            }
            else
            {
                DateTime ldHora = File.GetLastWriteTime(tcfile_Config);

                // For example, a config.xml last written 3 hours ago gives 3 > 2, so the folder is
                // wiped. One written 90 minutes ago (1.5 hours) is reused.
                if ((DateTime.Now - ldHora).TotalHours > 2)
                {
                    llElimina = true;
                }
            }

            if (llElimina)
            {
                // The log is read before the folder is deleted, because by default the log file
                // lives inside that folder. The text is then written back to the same _logFile
                // path once the folder has been recreated.
                string tcLog = Functions._ReadFile(_logFile);

                Functions._EliminarCarpeta(_FolderTmp);

                bool exist = false;
                CreateFolder(ref exist);

                if (!string.IsNullOrWhiteSpace(tcLog))
                {
                    // Trailing line breaks are removed so that rewriting the content does not
                    // leave blank lines before the next entry.
                    tcLog = tcLog.TrimEnd('\n');
                    tcLog = tcLog.TrimEnd('\r');

                    Functions._SaveLog(_logFile, tcLog, false, false);
                }
            }
            else
            {
                _DownLoad = false;
                // Reuses the Sage50c subfolder that DecompressCd extracts into, so GetRutaCd looks
                // there.
                _FolderCd = Path.Combine(_FolderTmp, "Sage50c");
                Functions._SaveLog(_logFile, "El proceso no volverá a descargar la instalación");
            }


            return true;
        }

        /// <summary>
        /// Looks for installation media in the folder set by the [rutacd] entry of the internal
        /// config. If that entry is blank, it uses the current directory. When _EsRutaCd accepts
        /// the folder, files are installed from it directly and nothing is downloaded.
        /// </summary>
        private bool CheckPathCd()
        {
            string tcDirCd = Functions.LeerConfigIni("[rutacd]", "", Params._FileInterno);
            tcDirCd = string.IsNullOrWhiteSpace(tcDirCd) ? Environment.CurrentDirectory : tcDirCd;

            if (!Functions._EsRutaCd(tcDirCd))
            {
                return false;
            }

            _DownLoad = false;
            _FolderCd = tcDirCd;
            return true;
        }

        /// <summary>
        /// Fails the chain when the process lacks administrator rights.
        /// </summary>
        private bool CheckUser()
        {
            _TextStep = "Verificando permisos de usuario ...";

            Functions._SaveLog(_logFile, _TextStep);

            if (!Functions.IsAdministrator())
            {
                ShowMessageError("Para realizar la instalación es necesario credenciales de administrador");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates the Sage50Install folder under the user's temp path. The ref flag reports
        /// whether the folder already existed before this call. An empty path from
        /// _CreateFolderTemp means creation failed, with the reason in Functions._MsgError.
        /// </summary>
        private bool CreateFolder(ref bool tlExiste)
        {
            string tcFolder = Path.Combine(Path.GetTempPath(), "Sage50Install");

            tlExiste = Directory.Exists(tcFolder);

            _FolderTmp = Functions._CreateFolderTemp(tcFolder);

            if (string.IsNullOrEmpty(_FolderTmp))
            {
                ShowMessageError(Functions._MsgError);
                return false;
            }

            if (!Directory.Exists(_FolderTmp))
            {
                ShowMessageError("No existe la carpeta temporal");
                return false;
            }

            // The custom log folder is created if possible. If it still does not exist, it is
            // cleared, so CreateLogFile falls back to the temp folder.
            if (!string.IsNullOrWhiteSpace(Params._RutaLogs))
            {
                if (!Directory.Exists(Params._RutaLogs))
                {
                    Functions._CreateFolderTemp(Params._RutaLogs);
                }

                if (!Directory.Exists(Params._RutaLogs))
                {
                    Params._RutaLogs = "";
                }
            }

            return true;
        }

        /// <summary>
        /// Chooses the log file, in the custom log folder if one is set and otherwise in the temp
        /// folder, and publishes it through Params._LogFile for other classes. It writes the
        /// opening lines. Both calls in this class use the default empty tcLog, so the first branch
        /// is the one taken.
        /// </summary>
        private bool CreateLogFile(string tcLog = "")
        {
            string tcFolder = _FolderTmp;
            _logFile = Functions._GetFileLog(!string.IsNullOrWhiteSpace(Params._RutaLogs) ? Params._RutaLogs : tcFolder);
            Params._LogFile = _logFile;

            _FileExe = Functions._GetEjecutableName();

            if (string.IsNullOrWhiteSpace(tcLog))
            {
                Functions._SaveLog(_logFile, "Nombre del fichero ejecutable " + _FileExe);
            }
            else
            {
                Functions._SaveLog(_logFile, tcLog + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " : Nombre del fichero ejecutable " + _FileExe, false, false);
            }

            Functions._SaveLog(_logFile, "Carpeta temporal de descarga " + _FolderTmp);

            // Ensures the folder of _resultFile exists, then deletes any result left by a previous
            // run.
            Functions._CreateFolderTemp(@"C:\ProgramData\Sage\Sage50c\");

            Functions._EliminarFichero(_resultFile);

            return true;
        }

        /// <summary>
        /// Fetches a single library from the remote "Librerias" folder into the temp folder. A
        /// failed download stops the chain.
        /// </summary>
        private bool DownloadZip()
        {
            _TextStep = "Descargando librerías adicionales ...";

            Functions._SaveLog(_logFile, _TextStep);

            Download loDown = new Download();

            string tcZip = "ICSharpCode.SharpZipLib.dll";
            string tcDestino = "";

            if (!loDown._DownloadFile("Librerias", tcZip, _FolderTmp, ref tcDestino))
            {
                ShowMessageError(loDown._MsgError);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Downloads the installation archive from the remote folder named by [ftpcarpeta].
        /// Download progress events update the bar. _FileCd receives the local path, and the file
        /// size is then checked against the remote one to catch incomplete downloads.
        /// </summary>
        private bool DownloadCd()
        {
            _TextStep = "Descargando ficheros de instalación ...";
            Functions._SaveLog(_logFile, _TextStep);

            Download loDown = new Download();
            loDown._Download_Progress_Even_Async += LoDown__Download_Progress_Even_Async;

            string tcNombre = "";
            string tcFtpArchivo = GetFileCd(ref tcNombre);
            Functions._SaveLog(_logFile, "Se instalará la versión " + tcNombre);

            string tcSage = Functions.LeerConfigIni("[ftpcarpeta]", "", Params._FileInterno);
            _FileCd = "";

            if (!loDown._DownloadFileAsync(tcSage, tcFtpArchivo, _FolderTmp, ref _FileCd))
            {
                ShowMessageError(loDown._MsgError);
                return false;
            }

            if (!loDown._CheckFileSize(tcSage, tcFtpArchivo, _FileCd))
            {
                ShowMessageError(loDown._MsgError);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Always returns Params._NombreSage50Zip, whatever the flavour. As a side effect it sets
        /// tcNombre to the flavour's description, used only for the log, and _TipoSabor to its
        /// integer value. A flavour of No is treated as Premium.
        /// </summary>
        private string GetFileCd(ref string tcNombre)
        {
            string tcFtpArchivo = Params._NombreSage50Zip;

            Functions.OpcionSabor _oSabor = Functions._GetSaborInstal();
            _oSabor = _oSabor == Functions.OpcionSabor.No ? Functions.OpcionSabor.Premium : _oSabor;

            tcNombre = Functions._GetEnumDescription(_oSabor);
            _TipoSabor = Convert.ToString((int)_oSabor);

            return tcFtpArchivo;
        }

        /// <summary>
        /// Extracts the archive into the Sage50c subfolder of the temp folder. A one-second timer
        /// estimates progress from the growing folder count while the blocking call runs. The timer
        /// is disabled on both the failure and success paths so it stops reporting.
        /// </summary>
        private bool DecompressCd()
        {
            _TextStep = "Descomprimiendo ficheros de instalación ...";

            Functions._SaveLog(_logFile, _TextStep);

            System.Timers.Timer _oTimerDecompress = new System.Timers.Timer() { Interval = 1000 };
            _oTimerDecompress.Elapsed += EventoIntervalo;
            _oTimerDecompress.Enabled = true;

            // Set before extraction starts because EventoIntervalo counts the folders under
            // _FolderCd.
            _FolderCd = Path.Combine(_FolderTmp, "Sage50c");

            if (!Functions._Decompress_IC(_FolderTmp, _FileCd, _FolderCd))
            {
                ShowMessageError(Functions._MsgError);
                _oTimerDecompress.Enabled = false;
                return false;
            }

            _oTimerDecompress.Enabled = false;

            _TextStep = "Descomprimiendo ficheros de instalación (100 %) ...";
            _oWorkerInstal.ReportProgress(100);

            return true;
        }

        /// <summary>
        /// Finds the folder that directly holds the installer executable: first _FolderCd itself,
        /// then its first immediate subfolder that holds it. _FolderCd is moved there, and the
        /// product version is read from the terminal executable for the log.
        /// </summary>
        private bool GetRutaCd()
        {
            _TextStep = "Comprobando ficheros de instalación ...";

            Functions._SaveLog(_logFile, _TextStep);

            if (string.IsNullOrEmpty(_FolderCd))
            {
                ShowMessageError("El directorio de instalación es incorrecto.");
                return false;
            }

            if (!Directory.Exists(_FolderCd))
            {
                ShowMessageError("No existe directorio de instalación.");
                return false;
            }

            bool llExisteIni = false;
            if (File.Exists(Path.Combine(_FolderCd, Params._FicheroInstalarExe)))
            {
                llExisteIni = true;
            }

            if (!llExisteIni)
            {
                DirectoryInfo lodir = new DirectoryInfo(_FolderCd);

                foreach (string lcDir in Directory.GetDirectories(lodir.FullName))
                {
                    // Directory.GetDirectories returns full paths, and Path.Combine with a rooted
                    // second argument returns that argument. Both combines therefore resolve to
                    // lcDir itself.
                    if (File.Exists(Path.Combine(_FolderCd, Path.Combine(lcDir, Params._FicheroInstalarExe))))
                    {
                        _FolderCd = Path.Combine(_FolderCd, lcDir);
                        llExisteIni = true;
                        break;
                    }
                }
            }

            if (llExisteIni)
            {
                Params._versionCd = Functions._GetFileVersion(Path.Combine(_FolderCd, "terminal\\" + Params._NombreSage50Exe));

                Functions._SaveLog(_logFile, "Versión: " + Params._versionCd);
                return true;
            }

            ShowMessageError("No se ha encontrado el fichero '" + Params._FicheroInstalarExe + "' para iniciar la instalación");
            return false;
        }

        /// <summary>
        /// Chooses an install folder that is missing or empty, so an existing installation is never
        /// overwritten. It then derives the server and terminal paths and makes Params._Rutainstall
        /// point at the media folder.
        /// </summary>
        private bool GetRutaInstall()
        {
            _TextStep = "Generando directorio de instalación ...";
            Functions._SaveLog(_logFile, _TextStep);

            //Comprobar directorio instalación

            string tcRutaInstal = Params._Modo == Functions.OpcionInstal.Terminal ? Params._Rutaterminal : Params._Rutainstall;

            tcRutaInstal = Functions._AddRemoveBar(tcRutaInstal);

            string tcNewInstal = tcRutaInstal;
            _FolderInstall = "";

            // Tries the base path, then base_1 up to base_99, for 100 candidates in total. For
            // example, if C:\X has files and C:\X_1 does not exist, C:\X_1 is chosen. An existing
            // but empty folder is accepted too.
            for (int liIdx = 1; liIdx <= 100; liIdx++)
            {
                if (!Directory.Exists(tcNewInstal))
                {
                    _FolderInstall = tcNewInstal;
                    break;
                }

                DirectoryInfo Folder = new DirectoryInfo(tcNewInstal);

                FileInfo[] lofiles = Folder.GetFiles("*.*");
                DirectoryInfo[] lodir = Folder.GetDirectories();

                if (lofiles.Count() == 0 && lodir.Count() == 0)
                {
                    _FolderInstall = tcNewInstal;
                    break;
                }

                tcNewInstal = tcRutaInstal + "_" + liIdx.ToString();
            }

            if (string.IsNullOrEmpty(_FolderInstall))
            {
                ShowMessageError("No se ha podido obtener una ruta de instalación.");
                return false;
            }

            _FolderInstall = Functions._AddRemoveBar(_FolderInstall, true);

            if (Params._Modo == Functions.OpcionInstal.Terminal)
            {
                Params._Rutaterminal = _FolderInstall;
            }
            else
            {
                Params._Rutaservidor = Path.Combine(_FolderInstall, Params._Carpetaservidor);
                Params._Rutaterminal = Path.Combine(_FolderInstall, Params._Carpetaterminal);
            }

            // From this point on, Params._Rutainstall means the installation media folder, not the
            // target. ConfigurarSqlserver and InstalarSqlNativeClient read it in that sense.
            Params._Rutainstall = _FolderCd;

            // A failure here goes to the error handler for the log and _MsgError, but the step
            // still returns true.
            if (!Functions._Powershell(Params._Rutainstall))
            {
                _Verificarbase__Error(new Exception("Se ha producido un error al desbloquear los ficheros (" + Functions._MsgError + ")"));
            }


            return true;
        }

        #endregion

        #region "InstalarServidor"

        /// <summary>
        /// Decides where the SQL instance credentials come from. Terminal mode skips this step
        /// entirely. An advanced, non-trial install assumes the user supplies the instance. An
        /// instance and password in the internal config are used as they are. Only otherwise is SQL
        /// Server installed, and its resulting credentials copied into Params.
        /// </summary>
        private bool InstalarSqlserver()
        {
            if (Params._Modo == Functions.OpcionInstal.Terminal) return true;

            var llTrial = Functions._EsInstalacionTrial();
            string tcInstance = Functions.LeerConfigIni("[sqlinstancia]", "", Params._FileInterno);
            string tcPassword = Functions.LeerConfigIni("[sqlpassword]", "", Params._FileInterno);

            // In that skipped case, Params._SqlInstancia and _SqlPassword keep whatever values
            // they already had for ConfigurarSqlserver.
            if (!llTrial && Params._Modo == Functions.OpcionInstal.Avanzado)
            {
                return true;
            }

            if (!string.IsNullOrEmpty(tcInstance) && !string.IsNullOrEmpty(tcPassword))
            {
                Params._SqlInstancia = tcInstance;
                Params._SqlPassword = tcPassword;
                return true;
            }

            _TextStep = "Instalación SQLSERVER";

            _oSqlServer = new Sqlserver();
            Functions._VersionSqlserverSO(ref _oSqlServer);

            _oSqlServer._logFile = _logFile;
            _oSqlServer._RutaCd = _FolderCd;
            _oSqlServer._Mostrar_Progreso_Async += LoSql__Mostrar_Progreso_Async;

            if (!_oSqlServer._Instal(_oWorkerInstal))
            {
                ShowMessageError(_oSqlServer._MsgError);
                return false;
            }

            Params._SqlInstancia = _oSqlServer._Params._SqlInstancia;
            Params._SqlPassword = _oSqlServer._Params._SqlPassword;

            return true;
        }

        /// <summary>
        /// Prepares the SQL instance for the application. It copies the UDF library into both
        /// system folders, connects as sa to master, creates the Privolia login with the same
        /// password, and applies the configuration. Memory is configured only when this run
        /// installed SQL Server and the helper asked for it.
        /// </summary>
        private bool ConfigurarSqlserver()
        {
            if (Params._Modo == Functions.OpcionInstal.Terminal) return true;

            _TextStep = "Configurando SQLSERVER ...";

            Functions._SaveLog(_logFile, _TextStep);

            string tcFileDll = "ewinsqlserverudf.dll";

            //Copiamos al c:\windows\system32
            string tcOrigen = Path.Combine(Params._Rutainstall, @"librerias", tcFileDll);
            string tcDestino = Path.Combine(Environment.SystemDirectory, tcFileDll);

            // Neither copy result is checked, so the step goes on to connect whatever the copies
            // did.
            Functions._CopyFile(tcOrigen, tcDestino);

            //Copiamos al c:\windows\SysWOW64
            tcDestino = Path.Combine(@"C:\Windows\SysWOW64", tcFileDll);

            Functions._CopyFile(tcOrigen, tcDestino);

            if (!DB.SQLConnect(Params._SqlInstancia, "sa", Params._SqlPassword, "", "master"))
            {
                ShowMessageError("No se ha podido conectar al servidor de datos (" + DB.Error_Message + ")");
                return false;
            }

            if (!DB._CrearUsuarioSql("Privolia", Params._SqlPassword))
            {
                ShowMessageError("No se ha podido crear el usuario 'Privolia' (" + DB.Error_Message + ")");
                return false;
            }

            if (!DB._ConfigurarSql(tcFileDll))
            {
                ShowMessageError("No se ha podido configurar SQLSERVER (" + DB.Error_Message + ")");
                return false;
            }

            if (_oSqlServer != null && _oSqlServer._ConfigurarMemoria)
            {
                if (!DB._ConfigurarMemoriaSql(_oSqlServer._ObtenerMemoriaSql()))
                {
                    ShowMessageError("No se ha podido configurar la memória de SQLSERVER (" + DB.Error_Message + ")");
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region "UpdateRelease"

        /// <summary>
        /// Skipped in Terminal mode. It applies updates from the media folder to the server and
        /// terminal folders. The helper's outcome is not inspected, so this step always returns
        /// true.
        /// </summary>
        private bool UpdateRelease()
        {
            if (Params._Modo == Functions.OpcionInstal.Terminal) return true;

            _TextStep = "Comprobando actualizaciones ...";
            Functions._SaveLog(_logFile, _TextStep);

            UpdateRelease loInstall = new UpdateRelease(_FolderCd, Path.Combine(_FolderInstall, Params._Carpetaservidor), Path.Combine(_FolderInstall, Params._Carpetaterminal));
            loInstall._Execute();

            return true;
        }

        #endregion

        #region "InstalarAfter"

        /// <summary>
        /// Runs only when alliance info was supplied. For each company group it stores the
        /// encrypted alliance JSON as the PARTNER variable and adds one SOCIAL365 access row per
        /// entry. A failed connection or missing groups are only logged, and the step still returns
        /// true.
        /// </summary>
        private bool InstalarAfter()
        {
            string tcUsuario = string.Empty;
            string tcClave = string.Empty;

            if (Params._AllianceInfo == null) return true;

            Criptografia.Criptografia _oCry = new Criptografia.Criptografia();
            string tcClaveSimetrica = Criptografia.Criptografia._GenerateDefaultKey(Params._Licencia, "#WCURL").ToLower();

            _TextStep = "Finalizando instalación " + Params._NombreProducto + " ...";


            if (!main_s50._Connect_Privolia(Path.Combine(_FolderInstall, Params._Carpetaterminal), "", ""))
            {
                string tcError = !string.IsNullOrWhiteSpace(main_s50._ErrorString) ? " (" + main_s50._ErrorString + ")" : "";

                Functions._SaveLog(_logFile, "No se ha podido conectar a la aplicación" + tcError + ".");
            }
            else
            {
                string name;
                string key;
                List<string> lstCompanys;

                if (DB._Obtener_Numero_Grupos(out name, out key, out lstCompanys) == 0)
                {
                    string tcMensaje = !string.IsNullOrWhiteSpace(DB.Error_Message) ? " (" + DB.Error_Message + ")" : "";

                    Functions._SaveLog(_logFile, "No se han encontrado grupos de empresa" + tcMensaje + ".");
                }
                else
                {
                    string tcPartner = string.Empty;
                    if (!string.IsNullOrEmpty(Params._AllianceJson))
                        tcPartner = _oCry.EncriptaSimetricaAES(Params._AllianceJson);

                    foreach (string tcEmpresa in lstCompanys)
                    {
                        Functions._SaveLog(_logFile, "Actualizando grupo de empresa " + tcEmpresa + ".");

                        // Each group's common data lives in a database named "COMU" plus the group
                        // code returned by _Obtener_Numero_Grupos.
                        string tcDatabase = "COMU" + tcEmpresa;

                        if (!string.IsNullOrEmpty(tcPartner))
                            DB._SaveDbVariable("PARTNER", tcPartner, "C", tcDatabase);

                        DataTable loDatosLoca = new DataTable();
                        // Reads the highest tipo among rows with an empty empresa. A failed query
                        // or a NULL result leaves liTipo at 0.
                        string tcSql = "select max(tipo) as tipo from " + DB.SQLDatabase(tcDatabase, "SOCIAL365") + " where empresa=''";
                        bool llExec = DB.SQLExec(tcSql, ref loDatosLoca);

                        int liTipo = 0;

                        if (llExec)
                        {
                            if (loDatosLoca.Rows.Count > 0 && loDatosLoca.Rows[0]["tipo"] != DBNull.Value)
                            {
                                liTipo = Convert.ToInt32(loDatosLoca.Rows[0]["tipo"]);
                            }
                        }

                        // New rows are numbered after the larger of the current maximum and 200.
                        // For example, a maximum of 205 gives 206 and 207 for two entries, while a
                        // maximum of 0 or 150 gives 201 and 202.
                        int liTipoDefecto = liTipo >= 200 ? liTipo : 200;

                        liTipo = liTipoDefecto;
                        foreach (AccesoAJson loDatos in Params._AllianceInfo.accesoa)
                        {
                            liTipo++;
                            tcUsuario = loDatos.usuario;
                            tcClave = loDatos.password;

                            // Each insert's result is ignored. A failed row does not stop the
                            // remaining rows or groups.
                            DB.SQLExec("insert into " + DB.SQLDatabase(tcDatabase, "SOCIAL365") + " (empresa, password, tipo, url, usuario, opcionmnu, pers) VALUES(" + DB.SQLString("") + "," + DB.SQLString(tcClave) + "," + DB.SQLString(liTipo) + ", " + DB.SQLString(loDatos.urlaccesoa) + ", " + DB.SQLString(tcUsuario) + ", " + DB.SQLString(loDatos.opcionmnu) + ", " + DB.SQLTrue() + ")");
                        }
                    }
                }
            }

            return true;
        }

        #endregion

        #region "Instalar servicios"

        /// <summary>
        /// Installs the service components and updates system data through one helper, then removes
        /// temporary library files. Progress is saved and restored around the helper's messages,
        /// and the step always returns true.
        /// </summary>
        private bool InstalarServicios()
        {
            _TextStep = "Instalando servicios ...";
            Functions._SaveLog(_logFile, _TextStep);

            GuardarProgreso();

            VerificarInstalables loInstalador = new VerificarInstalables(Params._TipoActualizacion);
            ClaseEventos(loInstalador);

            loInstalador._Instalar();
            loInstalador._UpdateSageSYS();

            Functions._EliminarTemporalesLibrerias();

            RestaurarProgreso();

            return true;
        }

        /// <summary>
        /// Installs every SQL Native Client package for the machine's bitness, in list order. Each
        /// package is taken from the media's librerias folder or downloaded. A failed install only
        /// sets _MsgError, so the step always returns true.
        /// </summary>
        private bool InstalarSqlNativeClient()
        {
            _TextStep = "Instalando Sql Native Client ...";
            Functions._SaveLog(_logFile, _TextStep);

            string tcFileInstall = string.Empty;
            string tcRutaInstall = Path.Combine(Params._Rutainstall, "librerias");

            string tcCommands = " /qb /norestart /qn";
            string tcInput = string.Empty;

            List<string> List = null;

            if (Functions._GetWindows64bits())
            {
                List = new List<string>() { "sqlnclient12_x64.msi", "sqlnclient11_x64.msi", "sqlncli_x64.msi" };
            }
            else
            {
                List = new List<string>() { "sqlnclient12_x86.msi", "sqlnclient11_x86.msi", "sqlncli2005.msi" };
            }

            foreach(string tcFile in List)
            {
                tcFileInstall = string.Empty;

                if (CheckSqlNativeClient(tcRutaInstall, tcFile, ref tcFileInstall))
                {
                    tcInput = tcCommands;

                    // The two newer package families need their license property accepted on the
                    // command line for a silent install. The 2005-era packages get only the base
                    // switches.
                    if (tcFile.StartsWith("sqlnclient11"))
                    {
                        tcInput += "  IACCEPTMSODBCSQLLICENSETERMS=YES";
                    }

                    if (tcFile.StartsWith("sqlnclient12"))
                    {
                        tcInput += "  IACCEPTSQLNCLILICENSETERMS=YES";
                    }

                    if (!Functions._Execute(tcFileInstall, tcFile, tcInput))
                    {
                        ShowMessageError(Functions._MsgError);
                    }
                }
            }


            return true;
        }

        /// <summary>
        /// Returns true and sets tcRutaInstall to the folder holding tcFile. The local media copy
        /// is preferred. Otherwise the file is downloaded from the remote "sqlserver" folder into
        /// the temp folder.
        /// </summary>
        private bool CheckSqlNativeClient(string tcRuta, string tcFile, ref string tcRutaInstall)
        {
            if (File.Exists(Path.Combine(tcRuta, tcFile)))
            {
                tcRutaInstall = tcRuta;
                return true;
            }

            Download loDown = new Download();

            string tcDestino = "";

            if (!loDown._DownloadFile("sqlserver", tcFile, _FolderTmp, ref tcDestino))
            {
                ShowMessageError(loDown._MsgError);
                return false;
            }

            if (!string.IsNullOrWhiteSpace(tcDestino) && File.Exists(tcDestino))
            {
                tcRutaInstall = Path.GetDirectoryName(tcDestino);
                return true;
            }


            return false;
        }


        #endregion

        #region "LiveUpdate"

        /// <summary>
        /// Runs the Live Update helper. Its own result is not checked, so this step always returns
        /// true.
        /// </summary>
        private bool LiveUpdate()
        {
            _TextStep = "Revisando servicio Live Update ...";
            Functions._SaveLog(_logFile, _TextStep);

            LiveUpdate loInstaladorLive = new LiveUpdate();
            ClaseEventos(loInstaladorLive);

            loInstaladorLive._Instalar();

            return true;
        }

        #endregion

        #region "Finalizar instalación"

        /// <summary>
        /// Always writes the final result file. After a failure it deletes config.xml, so the next
        /// run treats the temp folder as stale, and logs the error. After success it runs the
        /// registered process manager, records the installation, updates licensed data and stores
        /// the notification setting.
        /// </summary>
        private bool ProcesosFinales(bool tlOk)
        {
            _TextStep = "Finalizando instalación " + Params._NombreProducto + " ...";

            Functions._SaveLog(_logFile, _TextStep);

            if (!tlOk)
            {
                Functions._EliminarFichero(Path.Combine(_FolderTmp, _FileConfig));

                if (!string.IsNullOrEmpty(_MsgError))
                {
                    Functions._SaveLog(_logFile, _MsgError, true);
                }
            }

            if (tlOk)
            {
                Params._GestionProcesos._Execute();

                string tcRutaservidor = Path.Combine(_FolderInstall, Params._Carpetaservidor);
                string tcRutaterminal = Path.Combine(_FolderInstall, Params._Carpetaterminal);

                if (Params._Modo != Functions.OpcionInstal.Terminal)
                {
                    Functions._CreateLastInstallation(tcRutaservidor, tcRutaterminal, Params._Instalar._BdComunes);
                }

                if (!string.IsNullOrWhiteSpace(Params._Licencia))
                {
                    if (!main_s50._ActualizarDatos(tcRutaterminal, Params._Instalar._BdComunes, Params._Instalar._Empresa))
                    {
                        Functions._SaveLog(_logFile, "Se ha producido una incidencia en los procesos finales (" + main_s50._ErrorString + ") .");
                    }
                }

                GuardarNotificaciones();
            }

            // Puts the counter one step short of the total so the next _TextStep assignment
            // reports exactly 100 percent. With 26 steps, 25 becomes 26, and 26*100/26 = 100.
            _StepActual = _TotalSteps - 1;
            _TextStep = "Proceso finalizado" + (!tlOk ? " con incidencias" : "");
            Functions._SaveLog(_logFile, _TextStep);

            Functions._CrearFicheroResultado(_resultFile, _TextStep, "100", tlOk ? "0" : "1", _MsgError);

            return true;
        }

        /// <summary>
        /// Stores the notification choice in the common database, except in Terminal mode. If the
        /// user did not accept, an existing value is left alone, and "1" is written only when the
        /// variable does not exist yet.
        /// </summary>
        private void GuardarNotificaciones()
        {
            object tvalue = "";

            if (Params._Modo != Functions.OpcionInstal.Terminal)
            {
                if (Params._Notificaciones != eTipoNotificaciones.NoAceptado)
                {
                    DB._SaveDbVariable(Params._VariableNotificaciones, Convert.ToString((int)Params._Notificaciones), "I", Params._Instalar._BdComunes);
                }
                else
                {
                    if (!DB._GetDbVariable(Params._VariableNotificaciones, ref tvalue, Params._Instalar._BdComunes))
                        DB._SaveDbVariable(Params._VariableNotificaciones, "1", "I", Params._Instalar._BdComunes);
                }
            }
        }

        #endregion

        #endregion

        #endregion

        #region "Clase Barra de Progreso"

        /// <summary>
        /// Called from the _TextStep setter. It advances one step and reports step*100/total, so 13
        /// of 26 gives 50. The result is capped at 100 because messages can outnumber the planned
        /// steps. In automatic mode it also mirrors the progress into the result file with an empty
        /// status.
        /// </summary>
        private void ActualizarBarraProgreso()
        {
            if (_oWorkerInstal != null && _TotalSteps > 0)
            {
                _StepActual++;

                int liPorcentaje = _StepActual * 100 / _TotalSteps;
                if (liPorcentaje > 100) liPorcentaje = 100;

                _oWorkerInstal.ReportProgress(liPorcentaje);

                if (Params._Automatic)
                {
                    Functions._CrearFicheroResultado(_resultFile, _TextStep, liPorcentaje.ToString(), "", "");
                }
            }
        }

        /// <summary>
        /// Sets the bar from the proceso and porcentage labels in the result file. Nothing is
        /// reported if either label is missing, and a non-numeric percentage makes Convert.ToInt16
        /// throw.
        /// </summary>
        private void ActualizarBarraInstal()
        {
            string tcLeer = string.Empty;
            string tcProceso = string.Empty;
            string tcPorcentage = string.Empty;

            tcLeer = Functions._ReadFile(_resultFile);

            if (string.IsNullOrEmpty(tcLeer)) return;

            tcProceso = Functions._GetFileLabel(tcLeer, "proceso");
            tcPorcentage = Functions._GetFileLabel(tcLeer, "porcentage");

            if (!string.IsNullOrEmpty(tcProceso) && !string.IsNullOrEmpty(tcPorcentage))
            {
                _TextStep = tcProceso;
                _oWorkerInstal.ReportProgress(Convert.ToInt16(tcPorcentage));
            }
        }


        #endregion

        #region "Clase Errores y Avisos"

        /// <summary>
        /// A dialog appears only while a debugger is attached. Otherwise the message is only stored
        /// for the log and the result file.
        /// </summary>
        private void ShowMessageError(string tcMessage)
        {
            if (Debugger.IsAttached) Functions._MessageBox(tcMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            _MsgError = tcMessage;
        }

        #endregion

        #region "Clase Proceso"

        /// <summary>
        /// Handler for helper errors. It records the message as the current error and writes it to
        /// the log flagged as an error.
        /// </summary>
        private void _Verificarbase__Error(Exception exception)
        {
            ShowMessageError(exception.Message.ToString());
            Functions._SaveLog(_logFile, exception.Message, true);
        }

        private void _Verificarbase__Progreso(ProgresoEventArgs progreso)
        {
            Functions._SaveLog(_logFile, progreso._Progreso, progreso._Error);
        }

        /// <summary>
        /// A helper's progress event can go to the log, to the bar, to both or to neither,
        /// depending on its two flags.
        /// </summary>
        private void _Verificarbase__ProgresoLog(ProgresoEventArgs progreso)
        {
            if (progreso._GuardarLog)
            {
                _Verificarbase__Progreso(progreso);
            }

            if (progreso._MostrarBarra)
            {
                _Verificarbase__ProgresoBarra(progreso);
            }
        }

        /// <summary>
        /// Setting _TextStep already reports the step-based percentage. The helper's own percentage
        /// is then reported right after it and replaces it. ReportProgress throws if the worker was
        /// not set to report progress, and that exception is discarded here.
        /// </summary>
        private void _Verificarbase__ProgresoBarra(ProgresoEventArgs progreso)
        {
            try
            {
                _TextStep = progreso._Progreso;
                _oWorkerInstal.ReportProgress(progreso._Porcentaje);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Shows the download percentage in both the text and the bar. Any exception from reporting
        /// is discarded, as in the other progress handlers.
        /// </summary>
        private void LoDown__Download_Progress_Even_Async(DownloadProgressChangedEventArgs evento)
        {
            try
            {
                _TextStep = "Descargando ficheros de instalación (" + evento.ProgressPercentage.ToString() + " %) ...";
                _oWorkerInstal.ReportProgress(evento.ProgressPercentage);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Runs on the timer's thread-pool thread while extraction is in progress. It counts all
        /// subfolders extracted so far, capped at _TotalFolders. For example, 85 folders give
        /// 85*100/170 = 50 percent. A folder that does not exist yet makes the count 0.
        /// </summary>
        private void EventoIntervalo(object source, System.Timers.ElapsedEventArgs evento)
        {
            int liTotal = 0;

            try
            {
                liTotal = Directory.GetDirectories(_FolderCd, "*", System.IO.SearchOption.AllDirectories).Length;
            }
            catch (Exception)
            {
                liTotal = 0;
            }

            liTotal = liTotal > _TotalFolders ? _TotalFolders : liTotal;
            int porcentage = liTotal * 100 / _TotalFolders;

            _TextStep = " Preparando estructuras (" + porcentage.ToString() + " %) ...";
            _oWorkerInstal.ReportProgress(porcentage);
        }

        /// <summary>
        /// Only updates the status text, which still advances the step counter through the setter.
        /// </summary>
        private void LoSql__Mostrar_Progreso_Async(string tmensaje)
        {
            _TextStep = tmensaje;
        }

        #endregion

        #region "Framework Funciones"


        /// <summary>
        /// Returns true at once if the framework is already present. Otherwise it downloads the
        /// installer into a Framework subfolder of the temp folder and runs it silently without a
        /// reboot. Success is decided only by checking again afterwards.
        /// </summary>
        private bool InstalarFramework(string tcProgram, string tcFile)
        {
            if (Functions._GetFrameworkInstalled(tcProgram))
            {
                return true;
            }

            Functions._CreateFolderTemp(Path.Combine(_FolderTmp, "Framework"));

            Download loDown = new Download();

            string tcDestino = "";

            if (!loDown._DownloadFile("Librerias/Framework", tcFile, Path.Combine(_FolderTmp, "Framework"), ref tcDestino))
            {
                return false;
            }

            if (!Functions._LaunchInstal(tcDestino, "/norestart /q"))
            {
                return false;
            }

            if (Functions._GetFrameworkInstalled(tcProgram))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region "Funciones comunes"

        /// <summary>
        /// Builds the display name from the licence's first two characters when a licence exists,
        /// and from _TipoSabor otherwise. An unknown code falls through to the plain product name.
        /// </summary>
        private string NombreEmpresa()
        {
            if (!string.IsNullOrWhiteSpace(Params._Licencia))
            {
                // Substring(0, 2) requires a licence of at least two characters.
                string tcCode = Params._Licencia.Substring(0, 2).ToUpper();

                switch (tcCode)
                {
                    case "SZ":
                        return Params._NombreProducto + " Premium";
                    case "SW":
                        return Params._NombreProducto + " Standard";
                    case "SV":
                        return Params._NombreProducto + " Essential";
                    case "SY":
                        return Params._NombreProducto + " Asesor Contable";
                }
            }
            else
            {
                switch (_TipoSabor)
                {
                    case "1":
                        return Params._NombreProducto + " Premium";
                    case "2":
                        return Params._NombreProducto + " Standard";
                    case "3":
                        return Params._NombreProducto + " Essential";
                    case "4":
                        return Params._NombreProducto + " Asesor Contable";
                }
            }

            return Params._NombreProducto;
        }

        /// <summary>
        /// The order of the three entries is fixed, because RestaurarProgreso reads them back by
        /// index.
        /// </summary>
        private void GuardarProgreso()
        {
            _lstProgreso = new List<object>();

            try
            {
                _lstProgreso.Add(_TextStep);
                _lstProgreso.Add(_StepActual);
                _lstProgreso.Add(_TotalSteps);
            }
            catch
            {
            }

        }

        /// <summary>
        /// _TextStep is restored last. Its setter advances the counter once more, so the step ends
        /// one above the saved value, unless the saved text is empty and ignored.
        /// </summary>
        private void RestaurarProgreso()
        {
            if (_lstProgreso == null) return;

            try
            {
                _StepActual = Convert.ToInt32(_lstProgreso[1]);
                _TotalSteps = Convert.ToInt32(_lstProgreso[2]);
                _TextStep = Convert.ToString(_lstProgreso[0]);
            }
            catch
            {
            }
        }

        private string _cTextStep = "";
        /// <summary>
        /// Null or empty text is ignored and does not count as a step. Any other value counts, even
        /// one repeated.
        /// </summary>
        public string _TextStep
        {
            get { return _cTextStep; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _cTextStep = value;
                    ActualizarBarraProgreso();
                }
            }
        }

        /// <summary>
        /// Set at the end of either install path to the opposite of its result.
        /// </summary>
        public bool _ExisteError;
        /// <summary>
        /// True only while Start is running.
        /// </summary>
        public bool _Instalando;
        /// <summary>
        /// Filled in by CreateLogFile. Before that it is empty, and helpers that write logs receive
        /// it.
        /// </summary>
        public string _logFile = "";
        public string _FileExeVersion = string.Empty;

        #endregion

    }
}
