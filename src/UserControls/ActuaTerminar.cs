/*
 * Builds the closing page shown after an update: either a success layout (table of panels) or an
 * error panel, plus links to the log files. The constructor fills the texts from Params and reads
 * the warning and SQL logs once. Setting _Actualizar then runs DefinirTextos, which picks the
 * error or success view, loads the update log and collapses panels that do not apply. The host
 * reads _OpenApplication and _OpenNovedades afterwards; they follow the two checkboxes through
 * their CheckedChanged handlers.
 */
using Instalador.Clases;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Instalador.UserControls
{
    public partial class ActuaTerminar : InstaladorBase
    {
        /// <summary>
        /// Raised only from pictureBox1_Click, always with true, so subscribers get the Boolean as
        /// given.
        /// </summary>
        protected internal delegate void _Click_OpenApplication_Handler(Boolean tlClose);
        protected internal event _Click_OpenApplication_Handler _Click_OpenApplication;

        /// <summary>
        /// Starts true and follows checkBox1, so it becomes false whenever DefinirTextos or
        /// ControlPaneles unchecks that box.
        /// </summary>
        public Boolean _OpenApplication { get => _lOpen; set => _lOpen = value; }
        public Boolean _OpenNovedades { get => _lOpenNovedades; set => _lOpenNovedades = value; }

        /// <summary>
        /// Setter only; each assignment reruns DefinirTextos at once, and assigning null shows the
        /// error panel with empty texts.
        /// </summary>
        public Actualizar _Actualizar { set { _oActualizar = value; DefinirTextos(); } }
        public string _Url { set { _cUrl = value; } }

        /// <summary>
        /// Designer heights saved in the constructor so ControlPaneles can restore a panel after
        /// setting it to 0.
        /// </summary>
        int _PanelAddonsSize;
        int _PanelServiciosSize;
        int _PanelIconoSize;

        string _cUrl = "https://ayuda.example/help50c/Default.htm";

        Boolean _lOpenNovedades = true;
        Boolean _lOpen = true;
        Actualizar _oActualizar;

        public ActuaTerminar()
        {
            InitializeComponent();

            pictureBox1.Image = Instalador.Properties.Resources.Privolia.ToBitmap();
            lblError2.ForeColor = Color.Red;

            // Texts are built at construction, so Params must already be filled when the control
            // is created.
            lblLabel1.Text = "El proceso de " + Params._ObtenerTextoActua("actualización") + " de " + Params._NombreProducto + " ha finalizado con éxito.";
            lblError1.Text = "El proceso de " + Params._ObtenerTextoActua("actualización") + " ha finalizado con incidencias.";
            checkBox1.Text = "Iniciar ahora " + Params._NombreProducto;

            if (Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Privolia)
            {
                // Shows _VersionRelease unless it is blank or whitespace, in which case _versionCd
                // is used.
                label1.Text = "Se ha " + Params._ObtenerTextoActua("actualizado") + " " + Params._NombreProducto + " a la versión " + 
                    (String.IsNullOrWhiteSpace(Params._VersionRelease) ? Params._versionCd : Params._VersionRelease);
                lblRecuerde.Text =  "Recuerde reiniciar " + Params._NombreProducto + 
                    " para actualizar los cambios de la nueva versión.";
            }
            else
            {
                label1.Text = "Se ha migrado a " + Params._NombreProducto + " versión " + 
                    (String.IsNullOrWhiteSpace(Params._VersionRelease) ? Params._versionCd : Params._VersionRelease);
                lblRecuerde.Text = "Recuerde ejecutar el fichero 'zallavia.exe' para actualizar los cambios en el terminal.";
            }

            // A _versionCd longer than 7 characters is cut to its first 6, e.g. "12.34.567" shows
            // "12.34."; one of exactly 7 is kept whole.
            chkNovedades.Text = "Presentar mejoras de la versión " + (Params._versionCd.Length > 7 ? Params._versionCd.Substring(0, 6) : Params._versionCd);

            // Left empty until CapturarLog finds log content; Mouse keeps the default cursor over
            // an empty label.
            lblTextFileLog.Text = "";
            lblFileLog.Text = "";

            _PanelAddonsSize = panelAddons.Height;
            _PanelServiciosSize = panelServicios.Height;
            _PanelIconoSize = panelIcono.Height;

            // Runs only here, not again when _Actualizar is set.
            FilesLog();
        }

        private void DefinirTextos()
        {
            // A missing Actualizar counts as an error, so the error panel is shown.
            Boolean lError = _oActualizar == null || _oActualizar._ExisteError;

            // Both views share one position; exactly one of them is visible.
            tableLayoutPanel.Location = new Point(29, 100);
            panelError.Location = new Point(29, 100);

            tableLayoutPanel.Visible = !lError;
            panelError.Visible = lError;

            // On error both boxes are unchecked, and their handlers turn _lOpen and
            // _lOpenNovedades false.
            checkBox1.Checked = !lError;
            chkNovedades.Checked = !lError;

            lblError2.Text = "";
            txtBoxError.Text = "";

            if (_oActualizar != null)
            {
                // Marks the update as no longer running.
                _oActualizar._EnProceso = false;
                lblError2.Text = _oActualizar._MsgError;
                txtBoxError.Text = CapturarLog();

                // When the log file gives nothing, the error message itself fills the box.
                if (String.IsNullOrWhiteSpace(txtBoxError.Text)) { txtBoxError.Text = _oActualizar._MsgError; }

                // Any exception from Invoke, such as when the control has no window handle yet, is
                // ignored so setup still reaches ControlPaneles.
                try { txtBoxError.Invoke(new MethodInvoker(delegate { txtBoxError.ScrollToCaret(); })); } catch (Exception) { }

                ControlPaneles();
            }
        }

        private String CapturarLog()
        {
            // Blank content returns "" and leaves the log labels empty, so no log link appears.
            String lcLog = Functions._ReadFile(_oActualizar._logFile);

            if (String.IsNullOrWhiteSpace(lcLog)) { return ""; }

            lblTextFileLog.Text = "Fichero registro:";
            lblFileLog.Text = _oActualizar._logFile;

            return lcLog;
        }

        private void ControlPaneles()
        {
            // When updating from the program or for Zallavia the start option is unchecked and
            // locked, so _OpenApplication ends up false.
            if (_oActualizar._ActuaDesdePrograma ||
                Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Zallavia)
            {
                checkBox1.Checked = false;
                checkBox1.Enabled = false;
            }

            // Height 0 hides the row in the autosized table; otherwise the saved designer height
            // is restored.
            panelServicios.Height = _oActualizar._InstalarServiciosServ ? _PanelServiciosSize : 0;
            panelIcono.Height = _oActualizar._ActuaDesdePrograma ||
                Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Zallavia ? 0 : _PanelIconoSize;

            // The addons panel is collapsed in every case.
            panelAddons.Height = 0;
        }

        private void FilesLog()
        {
            string lcWarning = Functions._ReadFile(Params._LogFileError);
            string lcSql = Functions._ReadFile(Params._LogFileSql);

            // The warning and update rows appear only when at least one of the two logs has
            // content and Interno returns true; otherwise lblFileLog grows to height 79 to take
            // the freed space.
            if ((String.IsNullOrWhiteSpace(lcWarning) && String.IsNullOrWhiteSpace(lcSql)) || !Interno())
            {
                lblLabelFileWarnings.Visible = false;
                lblFileWarningLog.Visible = false;

                lblFileLog.Size = new Size(701, 79);

                return;
            }

            lblFileLog.Size = new Size(701, 32);

            if (!String.IsNullOrWhiteSpace(lcWarning))
            {
                lblLabelFileWarnings.Visible = true;
                lblFileWarningLog.Visible = true;
                lblFileWarningLog.Text = Params._LogFileError;
            }
            else
            {
                // With no warnings, the updates row moves up into the warnings row so no gap is
                // left.
                lblLabelFileUpdates.Location = lblLabelFileWarnings.Location;
                lblFileUpdatesLog.Location = lblFileWarningLog.Location;
            }

            if (!String.IsNullOrWhiteSpace(lcSql))
            {
                lblLabelFileUpdates.Visible = true;
                lblFileUpdatesLog.Visible = true;
                lblFileUpdatesLog.Text = Params._LogFileSql;
            }
        }

        private Boolean Interno()
        {
            // Si la sección [ACT_FTP] del fichero de configuración vale CALIDAD
            String valor = Functions.LeerConfigIni("[ACT_FTP]", Params._Rutaterminal, Params._FileConfigIni);
            // ToUpper and Trim make the match case-insensitive and ignore surrounding spaces, so "
            // calidad " counts; the first match returns without reading the second section.
            if (! String.IsNullOrWhiteSpace(valor) && valor.ToUpper().Trim() == "CALIDAD")
            {
                return true;
            }

            // Si la sección [SUSCRIPCION] del fichero de configuración vale INTERNA
            valor = Functions.LeerConfigIni("[SUSCRIPCION]", Params._Rutaterminal, Params._FileConfigIni);
            if (!String.IsNullOrWhiteSpace(valor) && valor.ToUpper().Trim() == "INTERNA")
            {
                return true;
            }

            return false;
        }

        // EVENTOS CONTROLES

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            // Passes true to subscribers of _Click_OpenApplication.
            _Click_OpenApplication(true);
        }

        private void pictureBox1_MouseHover(object sender, EventArgs e)
        {
            Cursor = Cursors.Hand;
        }

        private void pictureBox1_MouseLeave(object sender, EventArgs e)
        {
            Cursor = Cursors.Default;
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            _lOpen = checkBox1.Checked;
        }

        private void chkNovedades_CheckedChanged(object sender, EventArgs e)
        {
            _lOpenNovedades = chkNovedades.Checked;
        }

        private void linkGuia_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // A blank URL is ignored.
            if (!String.IsNullOrWhiteSpace(_cUrl))
            {
                Functions.OpenUrl(_cUrl);
            }
        }

        private void lblFileLog_Click_1(object sender, EventArgs e)
        {
            // Uses _oActualizar, so _Actualizar must have been set before the label is clicked.
            Functions._OpenFileFolderLog(e, _oActualizar._logFile);
        }

        private void lblFileLog_MouseHover(object sender, EventArgs e)
        {
            Mouse(lblFileLog.Text, true);
        }

        private void lblFileLog_MouseLeave(object sender, EventArgs e)
        {
            Mouse(lblFileLog.Text, false);
        }

        /// <summary>
        /// Shows the hand cursor only over a label with text, so an empty log label does not look
        /// clickable.
        /// </summary>
        private void Mouse(String tcTexto, Boolean tlHover)
        {
            if (String.IsNullOrEmpty(tcTexto)) { return; }

            if (tlHover) { Cursor = Cursors.Hand; }
            else { Cursor = Cursors.Default; }
        }

        private void lblFileWarningLog_MouseHover(object sender, EventArgs e)
        {
            Mouse(lblFileWarningLog.Text, true);
        }

        private void lblFileWarningLog_MouseLeave(object sender, EventArgs e)
        {
            Mouse(lblFileWarningLog.Text, false);
        }

        private void lblFileWarningLog_Click(object sender, EventArgs e)
        {
            // Opens the warning log whose path FilesLog put in this label.
            Functions._OpenFileFolderLog(e, Params._LogFileError);
        }

        private void lblFileUpdatesLog_Click(object sender, EventArgs e)
        {
            // Opens the SQL log whose path FilesLog put in lblFileUpdatesLog.
            Functions._OpenFileFolderLog(e, Params._LogFileSql);
        }
    }
}
