/*
 * Wraps the WinForms WebBrowser so that script errors are suppressed and new windows are refused.
 * At construction it checks the browser emulation mode through WebBrowserEmulator and sets it if
 * it is missing. When a URL is given, navigation goes through a BackgroundWorker whose work step
 * only marks success, and the actual Navigate runs in RunWorkerCompleted. Errors from the
 * emulation check or the navigation are kept in _Mensaje_Error instead of being thrown, and
 * Dispose first moves the page to about:blank.
 */
using System;
using System.Windows.Forms;
using Instalador.Clases;
using System.ComponentModel;

namespace Instalador.UserControls
{
    public class UserWebBrowser : WebBrowser
    {
        private BackgroundWorker _oBackgroundWorker;
        private bool _lBackgroundWorker = true;
        private bool _lNavigateOk = false;

        private string _cUrl = string.Empty;
        private string _cMensajeError = string.Empty;
        /// <summary>
        /// Holds the last error text from the emulation check or the navigation; an empty string
        /// means none was recorded.
        /// </summary>
        public string _Mensaje_Error
        {
            get { return _cMensajeError; }
            set { _cMensajeError = value; }
        }

        public UserWebBrowser() : this("")
        {
        }
        /// <summary>
        /// This constructor wires the handlers and the emulation check. new UserWebBrowser()
        /// binds to the parameterless overload, which delegates here.
        /// </summary>
        public UserWebBrowser(string tcUrl="")
        {
            _cUrl = tcUrl;
            this.ScriptErrorsSuppressed = true;
            this.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(WebBrowser_DocumentCompleted);
            this.NewWindow += new System.ComponentModel.CancelEventHandler(UserWebBrowserModelo_NewWindow);

            RevisarEmulacionWebBrowser();
            if (!string.IsNullOrWhiteSpace(_cUrl))
            {
                Navigate();
            }
        }

        /// <summary>
        /// Cancelling NewWindow stops any link or script from opening a separate browser window.
        /// </summary>
        private void UserWebBrowserModelo_NewWindow(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Returns true when emulation is already set or was set now. On failure the emulator's
        /// message is copied, or a fixed text is used when it has none. The constructor ignores
        /// this result, so the outcome is visible only through _Mensaje_Error.
        /// </summary>
        private bool RevisarEmulacionWebBrowser()
        {
            bool lResultado = true;
            try
            {
                using (WebBrowserEmulator emulator = new WebBrowserEmulator())
                {
                    if (!emulator._IsBrowserEmulation())
                    {
                        lResultado=emulator._SetBrowserEmulationVersion();
                        if (!lResultado)
                        {
                            if (String.IsNullOrWhiteSpace(emulator._Mensaje_Error))
                            {
                                this._Mensaje_Error = "No se ha podido registrar el webbrowser con la compatibilidad de Internet Explorer 11.";
                            }
                            else
                            {
                                this._Mensaje_Error = emulator._Mensaje_Error;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this._Mensaje_Error = "No se ha podido registrar el webbrowser con la compatibilidad de Internet Explorer 11." + Environment.NewLine + ex.Message;
                lResultado = false;
            }
            return lResultado;
        }

        /// <summary>
        /// The worker path defers the navigation to _RunWorkerCompleted. BackgroundWorker raises
        /// that event on the starting thread when a WinForms synchronization context is current
        /// there, so this.Navigate runs on the UI thread.
        /// </summary>
        private void Navigate()
        {
            if (_lBackgroundWorker == true)
            {
                _oBackgroundWorker = new BackgroundWorker();
                _oBackgroundWorker.WorkerSupportsCancellation = true;
                _oBackgroundWorker.WorkerReportsProgress = false;
                _oBackgroundWorker.DoWork += new DoWorkEventHandler(_ExecuteRunWorker);
                _oBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_RunWorkerCompleted);
                _oBackgroundWorker.RunWorkerAsync();
            }
            else
            {
                this.Navigate(new Uri(_cUrl));
                _lNavigateOk = true;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread and only records success; no page work happens here.
        /// </summary>
        private void _ExecuteRunWorker(object sender, DoWorkEventArgs e)
        {
            oResultado oResultado = new oResultado();

            try
            {
                oResultado._Ok = true;
            }
            catch (System.Exception ex)
            {
                _cMensajeError = "No se ha podido cargar." + Environment.NewLine + ex.Message;
                oResultado._Ok = false;
            }

            e.Result = oResultado;
        }
        /// <summary>
        /// Navigates only when the worker was neither cancelled nor faulted and reported success. A
        /// Navigate exception is stored in the error message and leaves _lNavigateOk false; for a
        /// cancelled or faulted worker, _lNavigateOk is left unchanged.
        /// </summary>
        private void _RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!e.Cancelled && e.Error == null)
            {
                oResultado oResultado = ((oResultado)e.Result);
                if (oResultado._Ok)
                {
                    try
                    {
                        this.Navigate(_cUrl);
                    }
                    catch (System.Exception ex)
                    {
                        _cMensajeError = "No se ha podido cargar." + Environment.NewLine + ex.Message;
                        oResultado._Ok = false;
                    }
                }
                _lNavigateOk = oResultado._Ok;
            }
        }

        /// <summary>
        /// Loading about:blank before base disposal clears the current page. Any exception from
        /// that navigation is swallowed, so base.Dispose still runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.IsDisposed && !this.Disposing)
            {
                try
                {
                    this.Navigate("about:blank");
                }
                catch (System.Exception)
                {

                }

            }
            base.Dispose(disposing);
        }

        private void WebBrowser_DocumentCompleted(Object sender,
         WebBrowserDocumentCompletedEventArgs e)
        {
        }


        /// <summary>
        /// Carries the worker outcome through e.Result. Because it is a struct, the cast in
        /// _RunWorkerCompleted makes a local copy, and changing _Ok there affects only that copy.
        /// </summary>
        private struct oResultado
        {
            private bool _lOk;

            public bool _Ok
            {
                get { return _lOk; }
                set
                {
                    _lOk = value;
                }
            }
        }
    }
}
