/*
 * Runs a step-by-step wizard: pages registered with AddPagina become, on Load, a column of step
 * indicators and one tab each, and each page's control is created from its type name the first
 * time it is shown. Siguiente passes the active page to _SaveWizardPage, or to _FinishWizard on
 * the last page, on a BackgroundWorker while the UI thread pumps messages, and advances only if
 * that call succeeds. Every navigation path shares _ListaPaginas and the clamped active index, and
 * tabs are added in list order so a tab's index is also the page index. Subclasses plug in through
 * the virtual hooks.
 */
using Instalador.Clases;
using Instalador.UserControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Instalador.Forms {
    public partial class FormWizard : Form {

        /// <summary>
        /// Tells _RevisarControles which navigation action is calling and whether it is at its
        /// start or its end, and for Siguiente whether the save step failed or succeeded.
        /// </summary>
        public enum eOrigenRevisarControles {
            AnteriorInicio,
            AnteriorFin,
            SiguienteInicio,
            SiguienteFinFail,
            SiguienteFinOk,
            FinalizarInicio,
            FinalizarFinFail,
            FinalizarFinOk
        }

        /// <summary>
        /// Names the navigation button that _RevisarEstadoControl should change.
        /// </summary>
        public enum eControlesRevisar {
            BotonAnterior,
            BotonSiguiente,
            BotonCancelar,
        }

        /// <summary>
        /// Each member's name is passed as the property name to set by reflection in
        /// _RevisarEstadoControl, so its spelling must match a settable Button property.
        /// </summary>
        public enum eControlesRevisarPropiedades {
            Enabled,
            Visible,
            Text,
            _Tooltip,
            ForeColor,
            BackColor
        }

        /// <summary>
        /// Win32 message that turns window redrawing off or on, sent by _LockScreen.
        /// </summary>
        private const int WM_SETREDRAW = 11;
        /// <summary>
        /// Pages in navigation order; filled by AddPagina before Load, trimmed by _Load to the step
        /// limit, and indexed by the active page number.
        /// </summary>
        public List<PaginaPasoWizard> _ListaPaginas = new List<PaginaPasoWizard> { };
        /// <summary>
        /// Backing field for the active index; assign through _nPaginaActiva so the value is
        /// clamped.
        /// </summary>
        private int nPaginaActiva;
        /// <summary>
        /// Result of the last save or finish run, written on the worker thread and read by
        /// ewBtSiguiente_Click after the worker stops; false keeps the wizard on the current page.
        /// </summary>
        private bool lEjecucionOk = false;
        private string _cTitulo = "";
        private const int CP_NOCLOSE_BUTTON = 0x200;
        private string _cCaption = "Asistente";
        private string _cLlamarUrl = "";
        private string _cLlamarProcesoTexto = "¿Dudas en la instalación?";
        private string _cLlamarTexto = "Te llamamos";
        private string _cLlamarIcono = "";
        private string _cUrlMarketing = "";
        private string _cTextoUrlGuia = "";
        private string _cUrlGuia = "";
        private string _cUrlRequisitos = "";

        /// <summary>
        /// Replaced by a new worker on every Siguiente or Cancelar click; that same instance is
        /// handed to the save, cancel and finish hooks for progress reports.
        /// </summary>
        protected internal BackgroundWorker _BackgroundWorker = new BackgroundWorker();
        protected internal ProgressBar _ProgressBar = new ProgressBar();
        /// <summary>
        /// Makes the _Shown hook run only on the first Shown event.
        /// </summary>
        private bool lShownEjec = false;
        /// <summary>
        /// When set, the form closes as soon as a Siguiente worker completes, whatever page it is
        /// on.
        /// </summary>
        private bool _lFinish = false;

        /// <summary>
        /// The designer build must come first, because ConstructorPrivado restyles controls that
        /// InitializeComponent creates.
        /// </summary>
        public FormWizard() {
            InitializeComponent();
            ConstructorPrivado();
        }

        /// <summary>
        /// Clamps every assignment to 0..Count-1, so the forward and backward scans can overshoot
        /// by one without leaving the list: with 5 pages, 5 becomes 4 and -1 becomes 0. With an
        /// empty list the second check turns 0 into -1.
        /// </summary>
        int _nPaginaActiva {
            get { return nPaginaActiva; }
            set {
                if (value < 0) { value = 0; }
                if (_ListaPaginas != null) {
                    if (value > _ListaPaginas.Count - 1) { value = _ListaPaginas.Count - 1; }
                }
                nPaginaActiva = value;
            }
        }

        /// <summary>
        /// P/Invoke to user32 SendMessage, declared with a bool wParam so _LockScreen can pass the
        /// redraw flag directly.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, Int32 wMsg, bool wParam, Int32 lParam);

        /// <summary>
        /// Applies runtime styling on top of the designer layout: a green primary Siguiente, grey
        /// borderless Cancelar and Anterior, the title image, and Anterior disabled because the
        /// wizard starts on its first page.
        /// </summary>
        private void ConstructorPrivado() {
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            this.MaximizeBox = false;

            pictureLogo.Visible = false;

            ewPictureTitulo.Image = Properties.Resources.sage_50;

            ewBtAnterior.Enabled = false;

            ewBtSiguiente.FlatStyle = FlatStyle.Flat;
            ewBtSiguiente.BackColor = Color.FromArgb(65, 169, 64);
            ewBtSiguiente.ForeColor = Color.FromArgb(255, 255, 255);
            ewBtSiguiente.FlatAppearance.BorderSize = 0;
            ewBtCancelar.FlatStyle = FlatStyle.Flat;
            ewBtCancelar.BackColor = Color.FromArgb(224, 224, 224);
            ewBtCancelar.FlatAppearance.BorderSize = 0;
            ewBtAnterior.FlatStyle = FlatStyle.Flat;
            ewBtAnterior.BackColor = Color.FromArgb(224, 224, 224);
            ewBtAnterior.FlatAppearance.BorderSize = 0;
        }

        /// <summary>
        /// Returns the licence text as markup with each style block swapped for the embedded
        /// stylesheet. ClassEula._GetEula is called first; if Params._Eula is still null afterwards
        /// it is filled from the embedded web and RTF resources, and a blank web text there also
        /// falls back to the embedded one.
        /// </summary>
        public string GetEula() {
            string lcEula = Properties.Resources.contrato_web;
            string lcRtf = Properties.Resources.contrato_rtf;
            ClassEula leu = new ClassEula();

            leu._GetEula();
            if (Params._Eula == null) {
                Params._Eula = new Eula();
                Params._Eula.eula = lcEula;
                Params._Eula.eulartf = lcRtf;
            }
            if (Params._Eula != null) {
                if (!string.IsNullOrWhiteSpace(Params._Eula.eula)) {
                    lcEula = Params._Eula.eula;
                }
            }

            // Non-greedy with Singleline, so each style block spanning several lines is replaced
            // on its own rather than everything from the first opening tag to the last closing
            // tag.
            string lcPatronStyle = "<style.*?>(.|\n)*?</style>";
            string lcStyle = Properties.Resources.contrato_style;
            lcEula = Regex.Replace(lcEula, lcPatronStyle, lcStyle, RegexOptions.IgnoreCase | RegexOptions.Singleline);

            return lcEula;
        }

        public string _Titulo {
            get {
                return _cTitulo;
            }
            set {
                _cTitulo = value;
                ewLabelTitulo.Text = value;
            }
        }

        public string _Caption {
            get {
                return _cCaption;
            }
            set {
                _cCaption = value;
                this.Text = value;
            }
        }

        public int _PaginaActiva {
            get { return nPaginaActiva; }
        }

        /// <summary>
        /// These write-only switches show or hide side and footer panels; _Load also turns the
        /// description panel on when any page has a long description.
        /// </summary>
        public bool _VerDescripcionLarga {
            set {
                ewPanelDescripcion.Visible = value;
            }
        }

        public bool _VerTelefonoLlamar {
            set {
                ewPanelTelLlamar.Visible = value;
            }
        }

        public bool _VerTelefonoAyuda {
            set {
                ewPanelTelefonoAyuda.Visible = value;
            }
        }

        public string _LlamarUrl {
            get {
                return _cLlamarUrl;
            }
            set {
                _cLlamarUrl = value;
            }
        }

        /// <summary>
        /// Both halves of the call-back label are kept in fields so either setter can rebuild it as
        /// two lines, process text above and call text below.
        /// </summary>
        public string _LlamarProcesoTexto {
            get {
                return _cLlamarProcesoTexto;
            }
            set {
                _cLlamarProcesoTexto = value;
                lblLlamar.Text = _cLlamarProcesoTexto + Environment.NewLine + _cLlamarTexto;
            }
        }

        public string _LlamarTexto {
            get {
                return _cLlamarTexto;
            }
            set {
                _cLlamarTexto = value;
                lblLlamar.Text = _cLlamarProcesoTexto + Environment.NewLine + _cLlamarTexto;
            }
        }

        /// <summary>
        /// A remote icon is only requested when both connectivity checks pass; otherwise the
        /// designer's embedded phone image stays. The catch restores that embedded image if
        /// starting the load throws.
        /// </summary>
        public string _LlamarIcono {
            get {
                return _cLlamarIcono;
            }
            set {
                _cLlamarIcono = value;
                if (!string.IsNullOrWhiteSpace(_cLlamarIcono)) {
                    if (Functions._InternetOk("https://www.google.com") && Functions._InternetOk2("https://www.google.com")) {
                        try {
                            pictureBox1.LoadAsync(_cLlamarIcono);
                        } catch {
                            pictureBox1.Image = Properties.Resources.Phone_32x32white;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null or empty values are ignored, so the button keeps its current caption.
        /// </summary>
        public string _TextoBotonSiguiente {
            set {
                if (!string.IsNullOrEmpty(value)) {
                    ewBtSiguiente.Text = value;
                }
            }
        }

        public bool _VerGuia {
            set {
                ewPanelGuia.Visible = value;
            }
        }

        public bool _VerRequisitos {
            get {
                return ewPanelRequisitos.Visible;
            }
            set {
                ewPanelRequisitos.Visible = value;
            }
        }

        /// <summary>
        /// The value is stored only if ShowMarketing accepts it; a blank URL or no connection
        /// leaves the previous value in place.
        /// </summary>
        public string _UrlMarketing {
            get {
                return _cUrlMarketing;
            }
            set {
                ShowMarketing(value);
            }
        }

        public string _TextoUrlGuia {
            get {
                return _cTextoUrlGuia;
            }
            set {
                _cTextoUrlGuia = value;
                lblGuia.Text = _cTextoUrlGuia;
            }
        }

        public string _UrlGuia {
            get {
                return _cUrlGuia;
            }
            set {
                _cUrlGuia = value;
            }
        }

        public string _UrlRequisitos {
            get {
                return _cUrlRequisitos;
            }
            set {
                _cUrlRequisitos = value;
            }
        }

        /// <summary>
        /// Loads a partner logo from the given location, brings it above the header label and moves
        /// the other header logo box to its left with a 16-pixel gap: with the partner logo at X
        /// 824 and that box 57 wide, the box lands at X 751. Load errors are swallowed.
        /// </summary>
        public string _WebAlliance {
            set {
                try {
                    pictureLogo.Visible = true;
                    pictureLogo.Load(value);
                    pictureLogo.BringToFront();
                    pictureBoxSage.Location = new Point(pictureLogo.Location.X - pictureBoxSage.Width - 16, pictureBoxSage.Location.Y);
                } catch (Exception e) {
                    string _Err = e.Message;
                }
            }
        }

        /// <summary>
        /// Changes only the left padding of the three side-panel link labels, keeping their other
        /// padding values.
        /// </summary>
        public int _MarguenIzqGuias {
            set {
                lblGuia.Padding = new Padding(value, lblGuia.Padding.Top, lblGuia.Padding.Right, lblGuia.Padding.Bottom);
                lblRequisitos.Padding = new Padding(value, lblRequisitos.Padding.Top, lblRequisitos.Padding.Right, lblRequisitos.Padding.Bottom);
                lblLlamar.Padding = new Padding(value, lblLlamar.Padding.Top, lblLlamar.Padding.Right, lblLlamar.Padding.Bottom);
            }
        }

        /// <summary>
        /// Lets code press a navigation button by name, ignoring case; any other name does nothing.
        /// PerformClick goes through the same Click handler as a user click.
        /// </summary>
        public void _ClickBotones(string lcBoton) {
            switch (lcBoton.ToLower()) {
                case "anterior":
                    ewBtAnterior.PerformClick();
                    break;
                case "siguiente":
                    ewBtSiguiente.PerformClick();
                    break;
                case "cancelar":
                    ewBtCancelar.PerformClick();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Checked by the Siguiente worker's completion handler, so a hook that sets it closes the
        /// form once its work returns.
        /// </summary>
        public bool _Finish {
            get {
                return _lFinish;
            }
            set {
                _lFinish = value;
            }
        }

        /// <summary>
        /// Only records the page; controls are built later by _Load and CargarPaginaWizard, so
        /// pages must be added before the form loads. The name becomes the tab key used by
        /// SelectTab and TabPages lookups, so it needs to be distinct from the other pages' names.
        /// </summary>
        public void AddPagina(string tcNombre, string tcDesc, string tcDescPaso, string tcClase, string tcTitulo, string tcTextoBotonSiguiente = "") {
            PaginaPasoWizard wp = new PaginaPasoWizard {
                _NombrePagina = tcNombre,
                _DescripcionPaso = tcDesc,
                _DescripcionLargaPaso = tcDescPaso,
                _ClasePagina = tcClase,
                _Titulo = tcTitulo,
                _TextoBotonSiguiente = tcTextoBotonSiguiente
            };
            _ListaPaginas.Add(wp);
        }

        /// <summary>
        /// Returns false after an error message when the primary screen is narrower than 1024 or
        /// shorter than 768, so 1280 x 720 fails on height. If reading the screen bounds throws,
        /// the width stays 0, the check is skipped and the result is true.
        /// </summary>
        public bool _ComprobarResolucion() {
            int nAncho = 0;
            int nAlto = 0;

            try {
                nAncho = Screen.PrimaryScreen.Bounds.Width;
                nAlto = Screen.PrimaryScreen.Bounds.Height;
            } catch {
                nAncho = 0;
            }

            if (nAncho > 0) {
                if (nAncho < 1024 || nAlto < 768) {
                    string mensaje = "Se ha detectado una resolución de pantalla ("
                    + nAncho + " x " + nAlto + ")"
                    + " inferior a la resolución mínima para ejecutar el proceso de " + Params._AssemblyTipoTexto.ToLower() + " (1024 x 768). "
                    + Environment.NewLine + Environment.NewLine
                    + "Por favor, cambie la resolución de pantalla y vuelva a iniciar el proceso.";
                    Functions._MessageBox(mensaje, "", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the step column and one tab per page in list order, then shows the first page.
        /// The step limit is 10, dropping to 8 once a page with a long description is met, which
        /// also shows the description panel. Pages past the limit are announced in a message box
        /// and removed from the list. Returns false only when no pages were added.
        /// </summary>
        protected internal virtual bool _Load() {
            int nTop = 0;
            int nPasos = 0;
            int nRowStyles = 10;
            string _Error = "";

            if (_ListaPaginas.Count < 1) {
                return false;
            }
            ewtlpPasos.RowStyles.Clear();
            ewtlpPasos.Controls.Clear();
            ewtlpPasos.RowCount = _ListaPaginas.Count;

            //se cargan todos los pasos
            nPasos = _ListaPaginas.Count;
            foreach (PaginaPasoWizard wp in _ListaPaginas) {
                PasoWizard ps = new PasoWizard {
                    _Descripcion = wp._DescripcionPaso,
                };
                if (!string.IsNullOrEmpty(wp._DescripcionLargaPaso)) {
                    ps._DescripcionLarga = wp._DescripcionLargaPaso;
                    ewPanelDescripcion.Visible = true;
                    nRowStyles = 8;
                }
                // Stops before adding a step at the limit index, so with 12 pages and no long
                // descriptions only indices 0 to 9 get a step and a tab.
                if (nTop == nRowStyles) {
                    break;
                }
                ps._Estado = PasoWizard.Estado.Pendiente;
                ps._PrimerPaso = (nTop == 0) ? true : false;
                ps.Visible = true;
                // Links the indicator to the page so navigation can set the step's state through
                // the page.
                wp._Paso = ps;
                ewtlpPasos.RowCount++;
                ewtlpPasos.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                ewtlpPasos.Controls.Add(ps, 0, nTop);
                nTop++;

                //se añaden todas las paginas
                ewTabWizard.TabPages.Add(wp._NombrePagina, wp._DescripcionPaso);
            }

            //se recorta el array de paginas
            if (nPasos > nRowStyles) {
                string cRowStyles = nRowStyles.ToString().Trim();
                _Error = "Se han encontrado más de " + cRowStyles + " pasos definidos para el asistente, sólo se trataran los " + cRowStyles + " primeros.";
                Functions._MessageBox(_Error, "Asistente", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                // With 12 pages and a limit of 10, this removes the 2 entries starting at index
                // 10.
                _ListaPaginas.RemoveRange(nRowStyles, _ListaPaginas.Count - nRowStyles);
            }

            // Only the first page is instantiated here; the others are created when navigation
            // first reaches them.
            CargarPaginaWizard(_ListaPaginas[0]);

            return true;
        }

        private void FormWizard_Load(object sender, EventArgs e) {
            _Load();
        }

        /// <summary>
        /// Hook run once, after the form is first centred and painted; the default does nothing.
        /// </summary>
        protected internal virtual bool _Shown() {
            return true;
        }

        /// <summary>
        /// Steps back: the current step goes to Pendiente, the index moves to the previous visible
        /// page only if the page's _Before() returns true, and the page then shown is marked
        /// Trabajando. Siguiente reads Finalizar only when that page is the last one (index &gt;
        /// Count-2; with 5 pages, index 4), and Anterior is disabled on index 0. The page was
        /// loaded on the way forward, so CargarPaginaWizard just reselects its tab.
        /// </summary>
        private void ewBtAnterior_Click(object sender, EventArgs e) {
            _RevisarControles(eOrigenRevisarControles.AnteriorInicio, _ActivePage);
            _ActivePage._Paso._Estado = PasoWizard.Estado.Pendiente;
            if (_ActivePage._Before()) {
                ObtenerPaginaAnterior();
            }
            _ActivePage._Paso._Estado = PasoWizard.Estado.Trabajando;
            if (_nPaginaActiva > (_ListaPaginas.Count - 2)) {
                ewBtSiguiente.Text = "&Finalizar";
            } else {
                ewBtSiguiente.Text = "&Siguiente";
            }
            if (_nPaginaActiva == 0) {
                ewBtAnterior.Enabled = false;
            }
            CargarPaginaWizard(_ActivePage);
            _RevisarControles(eOrigenRevisarControles.AnteriorFin, _ActivePage);
        }

        /// <summary>
        /// Saves the current page, or finishes on the last one, then advances. The work runs on a
        /// fresh BackgroundWorker while this handler pumps messages, so the rest of the method only
        /// runs once lEjecucionOk is known. On failure the wizard stays put and the buttons unlock,
        /// except on the last page, where only Siguiente is re-enabled. On success the last page
        /// closes the form; otherwise the step is marked Error or Terminado from _ExisteError, the
        /// index moves forward if _Next() allows it, and the next page is loaded.
        /// </summary>
        private void ewBtSiguiente_Click(object sender, EventArgs e) {
            _RevisarControles(eOrigenRevisarControles.SiguienteInicio, _ActivePage);

            // True only on the last page; it makes DoWork call _FinishWizard instead of
            // _SaveWizardPage.
            bool llSave = _nPaginaActiva == _ListaPaginas.Count - 1;
            _BackgroundWorker = new BackgroundWorker();
            _BackgroundWorker.DoWork += _BackgroundWorker_DoWork;
            _BackgroundWorker.ProgressChanged += _BackgroundWorker_ProgressChanged;
            _BackgroundWorker.RunWorkerCompleted += _BackgroundWorker_RunWorkerCompleted;
            _BackgroundWorker.WorkerReportsProgress = true;
            ewProgressBar.Value = 0;
            ewProgressBar.Visible = false;
            this._BloquearControles(true, _ActivePage);
            // Argument order must match the casts in _BackgroundWorker_DoWork: flag, page, worker.
            List<object> toParam = new List<object>();
            toParam.Add(llSave);
            toParam.Add(_ActivePage);
            toParam.Add(_BackgroundWorker);
            _BackgroundWorker.RunWorkerAsync(toParam);
            // Spins while pumping messages; the navigation buttons were disabled just before, so
            // they cannot start another run during the wait.
            while (_BackgroundWorker.IsBusy) { Application.DoEvents(); }
            ewProgressBar.Visible = false;

            this._BloquearControles(llSave ? true : false, _ActivePage);
            if (llSave == true) {
                ewBtSiguiente.Enabled = true;
            }
            if (_nPaginaActiva == 0 && lEjecucionOk == false) {
                ewBtAnterior.Enabled = false;
            }
            if (lEjecucionOk == false) {
                _RevisarControles(eOrigenRevisarControles.SiguienteFinFail, _ActivePage);
                return;
            }
            if (llSave == true) {
                this.Close();
            }
            // The index is still that of the page just saved; >= Count-2 means the next page is
            // the last (with 5 pages, index 3 or 4), so Siguiente becomes Finalizar and Cancelar
            // and Anterior are disabled.
            if (_nPaginaActiva >= (_ListaPaginas.Count - 2)) {
                ewBtSiguiente.Text = "&Finalizar";
                ewBtSiguiente.Visible = true;
                ewBtSiguiente.Enabled = true;
                ewBtCancelar.Enabled = false;
                ewBtAnterior.Enabled = false;
            } else {
                ewBtSiguiente.Text = "&Siguiente";
            }
            if (_ActivePage._ExisteError) {
                _ActivePage._Paso._Estado = PasoWizard.Estado.Error;
            } else {
                _ActivePage._Paso._Estado = PasoWizard.Estado.Terminado;
            }
            if (_ActivePage._Next()) {
                ObtenerPaginaSiguiente();
            }
            // If the next page cannot be built, the index goes back to the page just saved when
            // its _Before() allows, and that page is marked Trabajando again; on success the
            // page's own button caption, when set, replaces the default.
            if (!CargarPaginaWizard(_ActivePage)) {
                if (_ActivePage._Before()) {
                    ObtenerPaginaAnterior();
                }
                _ActivePage._Paso._Estado = PasoWizard.Estado.Trabajando;
            } else {
                if (!string.IsNullOrWhiteSpace(_ActivePage._TextoBotonSiguiente)) {
                    ewBtSiguiente.Text = _ActivePage._TextoBotonSiguiente;
                }
            }
            _RevisarControles(eOrigenRevisarControles.SiguienteFinOk, _ActivePage);
        }

        /// <summary>
        /// Closes the form after any Siguiente run once a hook has set _Finish; the Cancelar worker
        /// has no completion handler and closes the form itself.
        /// </summary>
        private void _BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            if (_Finish == true) {
                this.Close();
            }
        }

        /// <summary>
        /// Runs on the UI thread for ReportProgress calls made from the hooks; the percentage must
        /// fall within the bar's range (0 to 100 by default) or the ProgressBar rejects it.
        /// </summary>
        protected internal virtual void _BackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            this.ewProgressBar.Value = e.ProgressPercentage;
            Application.DoEvents();
        }

        /// <summary>
        /// Runs on a pool thread, so the save and finish hooks execute off the UI thread and must
        /// marshal any control access. On the last page lEjecucionOk is set to true first, so the
        /// condition already holds and _FinishWizard always runs; its result replaces the flag.
        /// </summary>
        private void _BackgroundWorker_DoWork(object sender, DoWorkEventArgs e) {
            List<object> toParam = e.Argument as List<object>;
            bool llSave = (bool)toParam[0];
            PaginaPasoWizard toPage = (PaginaPasoWizard)toParam[1];
            BackgroundWorker toWorker = (BackgroundWorker)toParam[2];

            if (llSave == true) {
                lEjecucionOk = true;

                if (lEjecucionOk || Functions._MessageBox("¿ Desea finalizar el asistente ?", "Asistente", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes) {
                    lEjecucionOk = this._FinishWizard(toPage, toWorker);
                }
            } else {
                lEjecucionOk = this._SaveWizardPage(toPage, toWorker);
            }
        }

        /// <summary>
        /// Cancel counterpart of DoWork: the argument list holds only the worker, which is handed
        /// to _CancelWizard.
        /// </summary>
        private void _BackgroundWorkerCancel_DoWork(object sender, DoWorkEventArgs e) {
            List<object> toParam = e.Argument as List<object>;
            BackgroundWorker toWorker = (BackgroundWorker)toParam[0];

            this._CancelWizard(toWorker);
        }

        /// <summary>
        /// After a Yes, runs _CancelWizard on a worker while pumping messages, then closes the form
        /// whatever the hook returned; a No leaves everything unchanged.
        /// </summary>
        private void ewBtCancelar_Click(object sender, EventArgs e) {
            if (Functions._MessageBox("¿ Desea cancelar el asistente ?", "Asistente", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes) {
                _BackgroundWorker = new BackgroundWorker();
                _BackgroundWorker.DoWork += _BackgroundWorkerCancel_DoWork;
                _BackgroundWorker.ProgressChanged += _BackgroundWorker_ProgressChanged;
                _BackgroundWorker.WorkerReportsProgress = true;
                ewProgressBar.Value = 0;
                ewProgressBar.Visible = false;
                this._BloquearControles(true, _ActivePage);
                List<object> toParam = new List<object>();
                toParam.Add(_BackgroundWorker);
                _BackgroundWorker.RunWorkerAsync(toParam);
                while (_BackgroundWorker.IsBusy) { Application.DoEvents(); }
                ewProgressBar.Visible = false;

                this._BloquearControles(false, _ActivePage);

                this.Close();
            }
            return;
        }

        /// <summary>
        /// Shows a page, creating its control the first time. A loaded page just has its tab
        /// reselected, keeping the state its control holds. Otherwise the class name is resolved to
        /// a type and instantiated; _LoadWizardPage can veto before the control is added, and
        /// _LoadWizardPageAfter runs once it is visible. Every false return leaves the active index
        /// unchanged except a failing _LoadWizardPageAfter, which comes after the page is already
        /// selected, stored and marked loaded.
        /// </summary>
        private bool CargarPaginaWizard(PaginaPasoWizard toPaginaWizard) {

            if (toPaginaWizard == null) {
                return false;
            }
            if (toPaginaWizard._Cargada == true) {
                ewTabWizard.SelectTab(toPaginaWizard._NombrePagina);
                EntrarEnPagina();
                // The tab index serves as the page index, which holds because _Load added the tabs
                // in list order.
                _nPaginaActiva = ewTabWizard.SelectedIndex;
                toPaginaWizard._Paso._Estado = PasoWizard.Estado.Trabajando;
                ewLabelDescripcionPaso.Text = toPaginaWizard._DescripcionLargaPaso;
                return true;
            }

            string lcClasePagina = toPaginaWizard._ClasePagina;
            object lcPagina;
            Type lcTipo;

            if (string.IsNullOrEmpty(lcClasePagina)) {
                return false;
            }

            lcTipo = Functions._GetType(lcClasePagina, false);
            if (lcTipo == null) {
                return false;
            }

            try {
                // Needs a public parameterless constructor; any constructor failure is treated as
                // a page that cannot be loaded.
                lcPagina = Activator.CreateInstance(lcTipo);
            } catch {
                lcPagina = null;
            }

            //se añade el control de usuario al TabControl
            if (lcPagina == null) {
                return false;
            }

            if (!_LoadWizardPage(toPaginaWizard, lcPagina)) {
                return false;
            }

            ((dynamic)lcPagina).Dock = DockStyle.Fill;
            ((dynamic)lcPagina).BackColor = Color.White;
            // The object is handled through dynamic, so it must be a Control with Dock and
            // BackColor; it goes into the tab page whose key is the page name.
            ewTabWizard.TabPages[toPaginaWizard._NombrePagina].Controls.Add((dynamic)lcPagina);
            ewTabWizard.SelectTab(toPaginaWizard._NombrePagina);
            EntrarEnPagina();
            _nPaginaActiva = ewTabWizard.SelectedIndex;
            toPaginaWizard._ControlPagina = lcPagina;
            // Marking it loaded makes later visits reuse this same control instance.
            toPaginaWizard._Cargada = true;
            toPaginaWizard._Paso._Estado = PasoWizard.Estado.Trabajando;
            ewLabelDescripcionPaso.Text = toPaginaWizard._DescripcionLargaPaso;
            if (!_LoadWizardPageAfter(toPaginaWizard._NombrePagina, lcPagina)) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lleva el foco a la página mostrada, como hace .NET al cambiar de pestaña: corre el Enter de la página y, si el foco
        /// cae en un botón de opción, su Click. Mono deja el foco donde estaba.
        /// </summary>
        private void EntrarEnPagina() {
            // With no starting control, this selects the first tab-stop control in the page,
            // searching nested containers and wrapping.
            ewTabWizard.SelectedTab.SelectNextControl(null, true, true, true, true);
            Control loFoco = this;
            // Follows ActiveControl down through nested containers to the innermost control that
            // holds focus.
            while (loFoco is ContainerControl loContenedor && loContenedor.ActiveControl != null) {
                loFoco = loContenedor.ActiveControl;
            }
            (loFoco as RadioButton)?.PerformClick();
        }

        /// <summary>
        /// Centres and paints the form before the first _Shown hook, so work inside the hook
        /// happens with the window already visible.
        /// </summary>
        private void FormWizard_Shown(object sender, EventArgs e) {
            this.CenterToScreen();

            this.Refresh();

            if (!lShownEjec) {
                this._Shown();
            }
            lShownEjec = true;
        }

        private void lblLlamar_MouseHover(object sender, EventArgs e) {
            this.Mouse(_LlamarUrl, true);
        }

        private void lblLlamar_MouseLeave(object sender, EventArgs e) {
            this.Mouse(_LlamarUrl, false);
        }

        private void lblLlamar_Click(object sender, EventArgs e) {
            this.OpenUrl(_LlamarUrl);
        }

        private void lblRequisitos_Click(object sender, EventArgs e) {
            this.OpenUrl(_UrlRequisitos);
        }

        private void lblRequisitos_MouseHover(object sender, EventArgs e) {
            this.Mouse(_UrlRequisitos, true);
        }

        private void lblRequisitos_MouseLeave(object sender, EventArgs e) {
            this.Mouse(_UrlRequisitos, false);
        }

        private void lblGuia_Click(object sender, EventArgs e) {
            this.OpenUrl(_UrlGuia);
        }

        private void lblGuia_MouseHover(object sender, EventArgs e) {
            this.Mouse(_UrlGuia, true);
        }

        private void lblGuia_MouseLeave(object sender, EventArgs e) {
            this.Mouse(_UrlGuia, false);
        }

        /// <summary>
        /// Empty URLs are ignored, so a link with no address does nothing when clicked.
        /// </summary>
        private void OpenUrl(string tcUrl) {
            if (!string.IsNullOrEmpty(tcUrl)) {
                Functions.OpenUrl(tcUrl);
            }
        }

        /// <summary>
        /// Shows the hand cursor over a link label only when that link has a URL; the cursor is set
        /// on the whole form and reset on leave.
        /// </summary>
        private void Mouse(string tcUrl, bool tlHover) {

            if (string.IsNullOrEmpty(tcUrl)) {
                return;
            }
            if (tlHover) {
                this.Cursor = Cursors.Hand;
                return;
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Sets the three navigation buttons together; true disables them and false enables them.
        /// </summary>
        protected internal void _BloquearControles(bool tlBloquear, PaginaPasoWizard toPagina) {
            ewBtAnterior.Enabled = !tlBloquear;
            ewBtSiguiente.Enabled = !tlBloquear;
            ewBtCancelar.Enabled = !tlBloquear;
        }

        /// <summary>
        /// Hook called at the start and end of each navigation with the origin and the active page,
        /// where subclasses can adjust the buttons; the default does nothing.
        /// </summary>
        protected internal virtual void _RevisarControles(eOrigenRevisarControles teOrigen, PaginaPasoWizard toPagina) { }

        /// <summary>
        /// Sets one property on a navigation button by reflection, using the enum member's name, so
        /// toValor must be of that property's type, such as a bool for Enabled or a Color for
        /// BackColor.
        /// </summary>
        protected internal void _RevisarEstadoControl(eControlesRevisar teControl, eControlesRevisarPropiedades tePropiedad, object toValor) {
            switch (teControl) {
                case eControlesRevisar.BotonAnterior:
                    ewBtAnterior.GetType().InvokeMember(tePropiedad.ToString(),
                    System.Reflection.BindingFlags.SetProperty,
                    null, ewBtAnterior, new object[] { toValor });
                    break;
                case eControlesRevisar.BotonSiguiente:
                    ewBtSiguiente.GetType().InvokeMember(tePropiedad.ToString(),
                    System.Reflection.BindingFlags.SetProperty,
                    null, ewBtSiguiente, new object[] { toValor });
                    break;
                case eControlesRevisar.BotonCancelar:
                    ewBtCancelar.GetType().InvokeMember(tePropiedad.ToString(),
                    System.Reflection.BindingFlags.SetProperty,
                    null, ewBtCancelar, new object[] { toValor });
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// True turns window redrawing off and false turns it back on and forces a repaint; calls
        /// need to be paired so the form does not stay frozen.
        /// </summary>
        protected internal void _LockScreen(bool tlBloquear) {
            SendMessage(this.Handle, WM_SETREDRAW, !tlBloquear, 0);
            if (tlBloquear == false) {
                this.Refresh();
            }
        }

        /// <summary>
        /// Hooks for subclasses, all returning true by default. _LoadWizardPage can refuse a page
        /// before its control is added, while the save, cancel and finish hooks run on a worker
        /// thread and receive that worker for progress reports. Only a false from save or finish
        /// stops navigation.
        /// </summary>
        protected internal virtual bool _LoadWizardPage(PaginaPasoWizard tPaginaPaso, object toControl) { return true; }

        protected internal virtual bool _LoadWizardPageAfter(string tcNombrePagina, object toControl) { return true; }

        protected internal virtual bool _SaveWizardPage(PaginaPasoWizard toPagina, BackgroundWorker toWorker) { return true; }

        protected internal virtual bool _CancelWizard(BackgroundWorker toWorker) { return true; }

        protected internal virtual bool _FinishWizard(PaginaPasoWizard toPagina, BackgroundWorker toWorker) { return true; }

        /// <summary>
        /// Indexes the list with the active page number; with an empty list the index is -1 and the
        /// lookup throws.
        /// </summary>
        protected internal PaginaPasoWizard _ActivePage {
            get { return _ListaPaginas[_nPaginaActiva]; }
        }

        /// <summary>
        /// Scans forward for the next page with _Visible set, skipping hidden ones: from index 1,
        /// with page 2 hidden and page 3 visible, it lands on 3. If none is visible, the scan ends
        /// at Count and the setter clamps it to the last page.
        /// </summary>
        private void ObtenerPaginaSiguiente() {
            int nPagina = _nPaginaActiva + 1;
            while (nPagina < _ListaPaginas.Count) {
                if (_ListaPaginas[nPagina]._Visible == true) {
                    break;
                }
                nPagina++;
            }
            _nPaginaActiva = nPagina;
        }

        /// <summary>
        /// Mirror of the forward scan; with no visible page behind, it ends at -1 and the setter
        /// clamps it to 0.
        /// </summary>
        private void ObtenerPaginaAnterior() {
            int nPagina = _nPaginaActiva - 1;
            while (nPagina >= 0) {
                if (_ListaPaginas[nPagina]._Visible == true) {
                    break;
                }
                nPagina--;
            }
            _nPaginaActiva = nPagina;
        }

        protected override CreateParams CreateParams {
            get {
                CreateParams lcParam = base.CreateParams;
                return lcParam;
            }
        }

        /// <summary>
        /// Hides the marketing panel, then shows it only for a non-blank URL when both connectivity
        /// checks pass, and only then stores the URL. The last four characters decide whether an
        /// image is loaded: 'banner.png' gives '.png', and 'photo.jpeg' gives 'jpeg', which still
        /// occurs inside the list string. The picture itself becomes visible on LoadCompleted, and
        /// clicking it calls _ShowUrlMarketing.
        /// </summary>
        private void ShowMarketing(string tcUrl) {
            ewPanelMarketing.Visible = false;
            pictureBoxMarketing.Visible = false;
            if (string.IsNullOrWhiteSpace(tcUrl)) {
                return;
            }
            if (!Functions._InternetOk("https://www.google.com") || !Functions._InternetOk2("https://www.google.com")) {
                return;
            }
            string lcExtension = (tcUrl.Trim()).Substring((tcUrl.Trim()).Length - 4).ToLower();
            if (".jpg, .jpeg, .jpe, .jfif, .png, .bmp, .gif".Contains(lcExtension)) {
                try {
                    pictureBoxMarketing.LoadAsync(tcUrl);
                    pictureBoxMarketing.Click += new EventHandler(PictureBoxMarketing_Click);
                    pictureBoxMarketing.LoadCompleted += new AsyncCompletedEventHandler(PictureBoxMarketing_LoadCompleted);
                } catch { }
            }
            ewPanelMarketing.Visible = true;
            _cUrlMarketing = tcUrl;
        }

        private void PictureBoxMarketing_LoadCompleted(object sender, AsyncCompletedEventArgs e) {
            this.pictureBoxMarketing.Visible = true;
        }

        private void PictureBoxMarketing_Click(object sender, EventArgs e) {
            _ShowUrlMarketing();
        }

        private void Body_MouseDown(object sender, HtmlElementEventArgs e) {
            _ShowUrlMarketing();
        }

        /// <summary>
        /// Hook called when the marketing picture is clicked; the default does nothing.
        /// </summary>
        protected internal virtual void _ShowUrlMarketing() { }
    }
}
