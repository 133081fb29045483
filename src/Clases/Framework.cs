/*
 * Checks whether .NET Framework 4.8 is present on this machine and, if it is not, downloads its
 * web installer into a temporary folder, runs it silently and waits for it to finish. The outcome
 * is kept in _Status and _MsgError. Callers are expected to call _CheckFramework first and then
 * _PresentarMensaje, which shows the message that _CheckFramework left behind. Progress goes
 * either to a ProcessBar window this class creates or, when _BarraAsistente is true, to
 * NotificarProgreso.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Instalador.Clases
{
    public class Framework : ClasesInstalar.InstalarBase
    {
        /// <summary>
        /// Pendiente is the starting state. Instalado, Reiniciar and Error are set by the detection
        /// and install steps and are then read back by _CheckFramework and _PresentarMensaje.
        /// </summary>
        public enum FrameworkStatus
        {
            Pendiente,
            Instalado,
            Reiniciar,
            Error
        }
        /// <summary>
        /// This value persists between calls on the same instance. Once it is Reiniciar or Error, a
        /// later _CheckFramework returns false without retrying.
        /// </summary>
        private FrameworkStatus _Status;
        private ProcessBar _ProcessBar;
        /// <summary>
        /// When true, no ProcessBar is created, so each _ProcessBar?.Close() below does nothing.
        /// </summary>
        public bool _BarraAsistente = false;

        public string _FileLog   { get => _cFileLog; set => _cFileLog = value; }
        // Variables de clase
        private string _Framework = "Framework48";
        private string _FrameworkFile = "ndp48-web.exe";
        /// <summary>
        /// Starts as %TEMP%\Sage50Install\Framework and is replaced in _CheckFramework by whatever
        /// _CreateFolderTemp returns.
        /// </summary>
        private string _FolderTmp = string.Empty;
        /// <summary>
        /// This is the full path of the downloaded installer. Descargar resets it to empty before
        /// each download, and _PresentarMensaje only offers a manual install when it names an
        /// existing file.
        /// </summary>
        private string _FileFtp = string.Empty;
        private string _cFileLog = string.Empty;
        private string _FrameworkTexto = ".NET Framework 4.8";
        public string _MsgError = string.Empty;

        public Framework()
        {
            _MsgError = string.Empty;
            _Status = FrameworkStatus.Pendiente;
            _FolderTmp = Path.Combine(Path.GetTempPath(), "Sage50Install", "Framework");
        }

        /// <summary>
        /// Returns true when Framework 4.8 is already installed or when an install succeeds and a
        /// second registry check confirms it. It returns false when a restart is pending, on any
        /// error, or when a previous call on this instance ended in Reiniciar or Error.
        /// </summary>
        public bool _CheckFramework()
        {
            InstaladoFramework();
            if (_Status == FrameworkStatus.Instalado)
                return true;

            if (_Status == FrameworkStatus.Reiniciar || _Status == FrameworkStatus.Error)
                return false;

            // The tlInicia flag on this first call creates the progress display. The calls that
            // follow only update it.
            BarraAsistente("Instalación de " + _FrameworkTexto, 0, true);
            BarraAsistente("Descargando " + _FrameworkTexto + "...", 10);
            _FolderTmp = Functions._CreateFolderTemp(_FolderTmp);
            // A log file is only created when the caller has not already assigned one through
            // _FileLog.
            if (string.IsNullOrWhiteSpace(_FileLog))
                _FileLog = Functions._GetFileLog(_FolderTmp, "Framework");

            BarraAsistente("Descargando " + _FrameworkTexto + "...", 20);
            if (!Descargar())
            {
                _ProcessBar?.Close();
                return false;
            }

            bool llOk = true;
            BarraAsistente("Instalando " + _FrameworkTexto + "...", 60);
            // The install runs on a separate task, but Wait blocks the calling thread until the
            // installer process exits. llOk is therefore read only after the task has written it.
            Task Principal = new Task(() =>
            {
                llOk = InstallFrameWork48();
            });
            Principal.Start();
            Principal.Wait();

            // The install method has already set _Status to Reiniciar or Error and filled
            // _MsgError here. A pending restart also returns false.
            if (!llOk)
            {
                _ProcessBar?.Close();
                return false;
            }
                
            BarraAsistente("Instalando " + _FrameworkTexto + "...", 99);
            BarraAsistente("Instalación finalizada " + _FrameworkTexto, 100);

            // Exit code 0 alone is not trusted. If the detection check still fails afterwards, the
            // run is reported as an error.
            if (!InstaladoFramework())
            {
                llOk = false;
                _Status = FrameworkStatus.Error;
                _MsgError = "No se puede continuar si tener instalado " + _FrameworkTexto + ".";
            }

            _ProcessBar?.Close();
            return llOk;
        }

        /// <summary>
        /// Shows nothing when the state is Pendiente or Instalado. For Error, if the downloaded
        /// installer is still on disk, the user is asked whether to launch it by hand with no
        /// arguments.
        /// </summary>
        public void _PresentarMensaje()
        {
            if (_Status == FrameworkStatus.Reiniciar)
            {
                Functions._MessageBox(_MsgError, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (_Status == FrameworkStatus.Error)
            {
                if (!string.IsNullOrWhiteSpace(_FileFtp) && File.Exists(_FileFtp))
                {
                    if (Functions._MessageBox(_MsgError + Environment.NewLine + Environment.NewLine + "¿Desea ejecutar manualmente la instalación de " + _FrameworkTexto + "?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                    {
                        Functions._LaunchInstal(_FileFtp, "");
                    }
                }
                else
                {
                    Functions._MessageBox(_MsgError, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// This method only ever moves _Status to Instalado. When the framework is missing, it
        /// returns false and leaves the current status untouched.
        /// </summary>
        private bool InstaladoFramework()
        {
            if (Functions._GetFrameworkInstalled(_Framework))
            {
                _Status = FrameworkStatus.Instalado;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Fetches _FrameworkFile from the remote "Librerias/Framework" location into _FolderTmp.
        /// On failure it sets Error, prefixes the downloader's message with the product text and
        /// logs it.
        /// </summary>
        private bool Descargar()
        {
            Download tDown = new Download();

            _FileFtp = "";

            Functions._SaveLog(_FileLog, "Descargar fichero instalación " + _FrameworkTexto);
            if (!tDown._DownloadFile("Librerias/Framework", _FrameworkFile, _FolderTmp, ref _FileFtp))
            {
                _MsgError = "Instalación de " + _FrameworkTexto + " " + tDown._MsgError;
                _Status = FrameworkStatus.Error;
                Functions._SaveLog(_FileLog, tDown._MsgError);
                return false;
            }
            Functions._SaveLog(_FileLog, "Se ha descargado el fichero correctamente.");
            return true;
        }

        /// <summary>
        /// With the default tbActiveMode false, the installer runs hidden with "/norestart /q".
        /// With true, it runs with its own visible UI and no arguments.
        /// </summary>
        private bool InstallFrameWork48(bool tbActiveMode = false)
        {
            _MsgError = string.Empty;

            Functions._SaveLog(_FileLog, "Iniciar proceso de instalación " + _FrameworkTexto);
            try
            {
                if (File.Exists(_FileFtp))
                {
                    Process tProcess = null;
                    FileInfo fInfo = new FileInfo(_FileFtp);
                    if (fInfo.Exists)
                    {
                        tProcess = new Process();
                        tProcess.StartInfo.FileName = fInfo.FullName;
                        tProcess.StartInfo.WorkingDirectory = fInfo.DirectoryName;
                        if (!tbActiveMode)
                        {
                            // Si hay incidencia saca mensaje...
                            tProcess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                            tProcess.EnableRaisingEvents = false;
                            tProcess.StartInfo.UseShellExecute = false;
                            tProcess.StartInfo.RedirectStandardError = true;
                            tProcess.ErrorDataReceived += new DataReceivedEventHandler(Proc_ErrorDataReceived);
                            // Because of /norestart, the installer leaves any required reboot to
                            // the user and reports it through its exit code.
                            tProcess.StartInfo.Arguments = "/norestart /q";
                        }

                        tProcess.Start();
                        tProcess.WaitForExit();
                        _MsgError = "";
                        // Exit codes 0, 1641 and 3010 leave _MsgError empty. Every other code sets
                        // a detail text, which the block below turns into Error.
                        switch (tProcess.ExitCode)
                        {
                            case 0:
                                _Status = FrameworkStatus.Instalado;
                                break;
                            case 1641:
                            case 3010:
                                _Status = FrameworkStatus.Reiniciar;
                                break;
                            case 5100:
                                _MsgError = "El equipo del usuario no cumple los requisitos del sistema.";
                                break;
                            case 1602:
                                _MsgError = "El usuario canceló la instalación.";
                                break;
                            case 1603:
                                _MsgError = "Error irrecuperable durante la instalación.";
                                break;
                            default:
                                _MsgError = "No se ha podido instalar el " + _FrameworkTexto + " .";
                                break;
                        }

                        // Wraps the detail into a longer message. For example, exit code 1602
                        // becomes the generic incident sentence followed by a new line and
                        // "Mensaje: El usuario canceló la instalación.".
                        if (!string.IsNullOrEmpty(_MsgError))
                        {
                            _Status = FrameworkStatus.Error;
                            _MsgError = "Se ha producido una incidencia durante la instalación de " + _FrameworkTexto + "." + (!string.IsNullOrWhiteSpace(_MsgError) ? Environment.NewLine + "Mensaje: " + _MsgError : "");
                        }
                    }
                }
                else
                {
                    _MsgError = "No se ha encontrado el fichero de instalación (" + _FrameworkFile + ") del " + _FrameworkTexto + ".";
                    _Status = FrameworkStatus.Error;
                }
            }
            catch (Exception e)
            {
                _MsgError = "Se ha producido una incidencia durante la instalación del " + _FrameworkTexto + "  (" + e.Message + ").";
                _Status = FrameworkStatus.Error;
            }

            // Only Instalado returns true. Reiniciar replaces the message with a restart notice,
            // and Error appends a line saying the product needs the framework.
            if (_Status == FrameworkStatus.Instalado)
            {
                Functions._SaveLog(_FileLog, "Se ha instalado correctamente " + _FrameworkTexto);
                return true;
            }
            else if (_Status == FrameworkStatus.Reiniciar)
            {
                _MsgError = "Se ha instalado correctamente " + _FrameworkTexto + " y es necesario reiniciar el ordenador." + Environment.NewLine + Environment.NewLine + "Para continuar la " + Texto("instalación") + " de " + Params._NombreProducto + " es necesario tener instalado " + _FrameworkTexto + ".";
                Functions._SaveLog(_FileLog, _MsgError);
            }
            else if (_Status == FrameworkStatus.Error)
            {
                _MsgError += Environment.NewLine + " Para continuar la " + Texto("instalación") + " de " + Params._NombreProducto + " es necesario tener instalado " + _FrameworkTexto + ".";
                Functions._SaveLog(_FileLog, _MsgError, true);
            }
            return false;
        }

        /// <summary>
        /// Replaces _MsgError with the last line the installer wrote to standard error.
        /// </summary>
        private void Proc_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            // Tratar el posible error...
            _MsgError = e.Data;
        }

        /// <summary>
        /// Only the word "instalación" is changed, and only when the running assembly is not the
        /// install one. It becomes "actualización" for Privolia and "migración" for any other
        /// update type. Any other input is returned as is.
        /// </summary>
        private string Texto(string tcTexto)
        {
            if (tcTexto == "instalación")
            {
                if(Params._AssemblyTipo != Params._AssemblyInstall)
                {
                    if (Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Privolia)
                        tcTexto = "actualización";
                    else
                        tcTexto = "migración";
                }
            }

            return tcTexto;
        }

        /// <summary>
        /// With tlInicia true, this starts a new progress display. Otherwise it updates the
        /// existing one to tnTpc percent, with 100 passed as the maximum on the NotificarProgreso
        /// path.
        /// </summary>
        private void BarraAsistente(string tcTexto, int tnTpc = 0, bool tlInicia = false)
        {
            if (tlInicia)
            {
                if (_BarraAsistente)
                    NotificarProgreso(tcTexto);
                else
                {
                    _ProcessBar = new ProcessBar(true, tcTexto);
                    _ProcessBar?.InitGauge(10, 100, tcTexto);
                }
            }
            else
            {
                if (_BarraAsistente)
                    NotificarProgreso(tcTexto, false, tnTpc, true, 100);
                else
                    _ProcessBar?.UpdateGauge(tnTpc, tcTexto);
            }
        }
    }
}
