/*
 * Edits the update settings: a mode (Automatic or Manual) and three times of day, for checking,
 * downloading and installing. _Cargar copies the values from Params into the combo box and time
 * fields. It also wires a cascade: a new check time pushes the next hour into the download field,
 * and a new download time pushes the next hour into the install field. _CheckTime writes the
 * fields back to Params. The time controls are enabled only while _Modo is "Automatic".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Instalador.Clases;
using Utilidades;

namespace Instalador.UserControls
{
    public class LiveUpdate : UserControl
    {
        private IContainer components;
        private Label lblComproba;
        private Label lblDescarga;
        private Label lblInstala;
        private txtHoras txtHoraComproba;
        private txtHoras txtHorasDescarga;
        private txtHoras txtHoraInstala;
        private Label ewLblTitulo;
        private ComboBox cmbTipoActua;
        private Label lblTipoActualizacion;
        /// <summary>
        /// Any value other than exactly "Automatic", including empty, disables the three time rows.
        /// </summary>
        public string _Modo
        {
            get
            {
                return _cModo;
            }
            set
            {
                _cModo = value;
                RevisarControles(_cModo == "Automatic");
            }
        }
        private string _cModo = "";
        public LiveUpdate()
        {
            InitializeComponent();
            ewLblTitulo.Text = "Configuración actualizaciones de " + Params._NombreProducto;
        }
        public void _Cargar()
        {
            // SortedDictionary orders by key, so Automatic is listed before Manual; the bound
            // items are KeyValuePair entries with Key as the stored value and Value as the shown
            // text.
            SortedDictionary<string, string> dictionary = new SortedDictionary<string, string>();
            dictionary.Add("Automatic", "Automático");
            dictionary.Add("Manual", "Manual");
            cmbTipoActua.DataSource = new BindingSource(dictionary, null);
            cmbTipoActua.DisplayMember = "Value";
            cmbTipoActua.ValueMember = "Key";
            // Any stored mode other than "Automatic" selects Manual in the list.
            cmbTipoActua.SelectedValue = ((Params._UpdateModo == "Automatic") ? "Automatic" : "Manual");
            // Assigned after binding, so _Modo keeps the raw Params value even when it differs
            // from the selected item.
            _Modo = Params._UpdateModo;
            txtHoraComproba._Hora = Params._UpdateCheckTime;
            txtHorasDescarga._Hora = Params._UpdateDownloadTime;
            txtHoraInstala._Hora = Params._UpdateInstallTime;
            txtHoraComproba._Hora_Changed_Async += new txtHoras._Hora_Changed(txtHoraComproba_Hora_Changed_Async);
            txtHorasDescarga._Hora_Changed_Async += new txtHoras._Hora_Changed(txtHorasDescarga_Hora_Changed_Async);
        }
        /// <summary>
        /// Edits reach Params only through this call, and the mode saved is _Modo as it stands.
        /// </summary>
        public void _CheckTime()
        {
            Params._UpdateModo = _Modo;
            Params._UpdateCheckTime = txtHoraComproba._Hora;
            Params._UpdateDownloadTime = txtHorasDescarga._Hora;
            Params._UpdateInstallTime = txtHoraInstala._Hora;
        }
        /// <summary>
        /// Takes the hour from the first two characters, so "07:30" gives 7. Shorter input makes
        /// Substring throw, and non-digit input makes the conversion throw.
        /// </summary>
        private int ObtenerHora(string tcHora)
        {
            tcHora = tcHora.Substring(0, 2);
            return Convert.ToInt16(tcHora);
        }
        private void RevisarControles(bool tlAuto)
        {
            lblComproba.Enabled = tlAuto;
            lblDescarga.Enabled = tlAuto;
            lblInstala.Enabled = tlAuto;
            txtHoraComproba.Enabled = tlAuto;
            txtHorasDescarga.Enabled = tlAuto;
            txtHoraInstala.Enabled = tlAuto;
        }
        /// <summary>
        /// An empty or whitespace next hour, or any exception, leaves the download time unchanged.
        /// </summary>
        private void txtHoraComproba_Hora_Changed_Async(string tcHora)
        {
            try
            {
                string _GetNexHour = txtHoraComproba._GetNexHour(tcHora);
                if (!string.IsNullOrWhiteSpace(_GetNexHour))
                {
                    txtHorasDescarga._Hora = _GetNexHour;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Same rule one step later: the install time follows the download time.
        /// </summary>
        private void txtHorasDescarga_Hora_Changed_Async(string tcHora)
        {
            try
            {
                string _GetNexHour = txtHorasDescarga._GetNexHour(tcHora);
                if (!string.IsNullOrWhiteSpace(_GetNexHour))
                {
                    txtHoraInstala._Hora = _GetNexHour;
                }
            }
            catch (Exception)
            {
            }
        }
        private void cmbTipoActua_SelectedValueChanged(object sender, EventArgs e)
        {
            _Modo = ((KeyValuePair<string, string>)cmbTipoActua.SelectedItem).Key;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código generado por el diseñador de componentes

        /// <summary> 
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            lblComproba = new Label();
            lblDescarga = new Label();
            lblInstala = new Label();
            ewLblTitulo = new Label();
            txtHoraInstala = new txtHoras();
            txtHorasDescarga = new txtHoras();
            txtHoraComproba = new txtHoras();
            cmbTipoActua = new ComboBox();
            lblTipoActualizacion = new Label();
            SuspendLayout();
            // 
            // lblComproba
            // 
            lblComproba.Font = new Font("Segoe UI", 9.75F);
            lblComproba.Location = new Point(2, 86);
            lblComproba.Name = "lblComproba";
            lblComproba.Size = new System.Drawing.Size(285, 26);
            lblComproba.TabIndex = 59;
            lblComproba.Text = "Comprobar actualizaciones disponibles";
            // 
            // lblDescarga
            // 
            lblDescarga.Font = new Font("Segoe UI", 9.75F);
            lblDescarga.Location = new Point(2, 116);
            lblDescarga.Name = "lblDescarga";
            lblDescarga.Size = new System.Drawing.Size(299, 26);
            lblDescarga.TabIndex = 61;
            lblDescarga.Text = "Descarga de actualizaciones disponibles";
            // 
            // lblInstala
            // 
            lblInstala.Font = new Font("Segoe UI", 9.75F);
            lblInstala.Location = new Point(2, 146);
            lblInstala.Name = "lblInstala";
            lblInstala.Size = new System.Drawing.Size(197, 26);
            lblInstala.TabIndex = 63;
            lblInstala.Text = "Instalación actualizaciones";
            // 
            // ewLblTitulo
            // 
            ewLblTitulo.Font = new Font("Segoe UI", 15.75F);
            ewLblTitulo.Location = new Point(0, 0);
            ewLblTitulo.Name = "ewLblTitulo";
            ewLblTitulo.Size = new System.Drawing.Size(504, 48);
            ewLblTitulo.TabIndex = 56;
            ewLblTitulo.Text = "Configuración actualizaciones de Sage";
            // 
            // txtHoraInstala
            // 
            txtHoraInstala._Tipo = "";
            txtHoraInstala.Font = new Font("Segoe UI", 9.75F);
            txtHoraInstala.Location = new Point(251, 137);
            txtHoraInstala.Margin = new Padding(3, 5, 3, 5);
            txtHoraInstala.Name = "txtHoraInstala";
            txtHoraInstala.Size = new System.Drawing.Size(136, 33);
            txtHoraInstala.TabIndex = 64;
            // 
            // txtHorasDescarga
            // 
            txtHorasDescarga._Tipo = "";
            txtHorasDescarga.Font = new Font("Segoe UI", 9.75F);
            txtHorasDescarga.Location = new Point(251, 108);
            txtHorasDescarga.Margin = new Padding(3, 5, 3, 5);
            txtHorasDescarga.Name = "txtHorasDescarga";
            txtHorasDescarga.Size = new System.Drawing.Size(143, 32);
            txtHorasDescarga.TabIndex = 62;
            // 
            // txtHoraComproba
            // 
            txtHoraComproba._Tipo = "";
            txtHoraComproba.Font = new Font("Segoe UI", 9.75F);
            txtHoraComproba.Location = new Point(251, 79);
            txtHoraComproba.Margin = new Padding(3, 5, 3, 5);
            txtHoraComproba.Name = "txtHoraComproba";
            txtHoraComproba.Size = new System.Drawing.Size(181, 31);
            txtHoraComproba.TabIndex = 60;
            // 
            // cmbTipoActua
            // 
            cmbTipoActua.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbTipoActua.FormattingEnabled = true;
            cmbTipoActua.Location = new Point(251, 52);
            cmbTipoActua.Name = "cmbTipoActua";
            cmbTipoActua.Size = new System.Drawing.Size(128, 25);
            cmbTipoActua.TabIndex = 58;
            cmbTipoActua.SelectedValueChanged += new EventHandler(cmbTipoActua_SelectedValueChanged);
            // 
            // lblTipoActualizacion
            // 
            lblTipoActualizacion.Font = new Font("Segoe UI", 9.75F);
            lblTipoActualizacion.Location = new Point(3, 52);
            lblTipoActualizacion.Name = "lblTipoActualizacion";
            lblTipoActualizacion.Size = new System.Drawing.Size(166, 26);
            lblTipoActualizacion.TabIndex = 57;
            lblTipoActualizacion.Text = "Tipo actualización";
            // 
            // LiveUpdate
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(lblTipoActualizacion);
            Controls.Add(cmbTipoActua);
            Controls.Add(ewLblTitulo);
            Controls.Add(txtHoraInstala);
            Controls.Add(txtHorasDescarga);
            Controls.Add(txtHoraComproba);
            Controls.Add(lblInstala);
            Controls.Add(lblDescarga);
            Controls.Add(lblComproba);
            Font = new Font("Segoe UI", 9.75F);
            Margin = new Padding(3, 4, 3, 4);
            Name = "LiveUpdate";
            Size = new System.Drawing.Size(618, 207);
            ResumeLayout(false);
        }

        #endregion
    }
}
