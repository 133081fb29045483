/*
 * Licence subpage with two radio buttons: a licence number, or demo data with a chosen variant.
 * Every radio change runs Controles, which enables only the input that belongs to the checked
 * button. The combo is filled with every OpcionSabor except No, showing each value's description
 * and binding to the enum value. _Seleccion, _Licencia and _Sabor let the wizard read or restore
 * this state.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Instalador.Clases;

namespace Instalador.UserControls
{
    /// <summary>
    /// Subpágina de InstaladorModo: el número de licencia, o los datos de demostración con su sabor.
    /// </summary>
    public class InstaladorLicencia : UserControl
    {
        public string _Licencia { get => txtLicencia.Text; set => txtLicencia.Text = value; }

        /// <summary>
        /// Código del sabor elegido ("1" a "4", el valor de Functions.OpcionSabor).
        /// </summary>
        public string _Sabor
        {
            // SelectedValue holds the enum Key of the bound pair, so it is cast to the enum, then
            // int, then text, e.g. value 3 becomes "3".
            get => Convert.ToString((int)(Functions.OpcionSabor)cmbSabor.SelectedValue);
            set => cmbSabor.SelectedValue = (Functions.OpcionSabor)Convert.ToInt32(value);
        }

        /// <summary>
        /// 0 nada elegido, 1 licencia, 2 datos de demostración.
        /// </summary>
        public int _Seleccion
        {
            get => rbLicencia.Checked ? 1 : rbDemo.Checked ? 2 : 0;
            // 0 unchecks both buttons; any value other than 1 or 2 does too.
            set { rbLicencia.Checked = value == 1; rbDemo.Checked = value == 2; }
        }

        public InstaladorLicencia()
        {
            InitializeComponent();
            // DisplayMember and ValueMember are set before DataSource, so the combo shows
            // descriptions and binds to keys from the start.
            cmbSabor.DisplayMember = "Value";
            cmbSabor.ValueMember = "Key";
            cmbSabor.DataSource = Enum.GetValues(typeof(Functions.OpcionSabor)).Cast<Functions.OpcionSabor>()
                .Where(x => x != Functions.OpcionSabor.No)
                .Select(x => new System.Collections.Generic.KeyValuePair<Functions.OpcionSabor, string>(x, Functions._GetEnumDescription(x))).ToList();
            // Neither button starts checked, so this leaves both inputs disabled until a choice is
            // made.
            Controles();
        }

        /// <summary>
        /// Focus goes to the licence box when licence is chosen, otherwise to the licence button.
        /// </summary>
        public void _SituarFoco()
        {
            (rbLicencia.Checked ? (Control)txtLicencia : rbLicencia).Focus();
        }

        private void Controles()
        {
            txtLicencia.Enabled = rbLicencia.Checked;
            cmbSabor.Enabled = rbDemo.Checked;
        }

        /// <summary>
        /// Both buttons share this handler; it runs for the button that unchecks as well as the one
        /// that checks.
        /// </summary>
        private void rb_CheckedChanged(object sender, EventArgs e)
        {
            Controles();
        }

        private void InitializeComponent()
        {
            this.rbLicencia = new System.Windows.Forms.RadioButton();
            this.txtLicencia = new System.Windows.Forms.TextBox();
            this.rbDemo = new System.Windows.Forms.RadioButton();
            this.cmbSabor = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // rbLicencia
            // 
            this.rbLicencia.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.rbLicencia.Location = new System.Drawing.Point(40, 110);
            this.rbLicencia.Name = "rbLicencia";
            this.rbLicencia.Size = new System.Drawing.Size(400, 24);
            this.rbLicencia.TabIndex = 0;
            this.rbLicencia.Text = "Tengo un número de licencia";
            this.rbLicencia.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
            // 
            // txtLicencia
            // 
            this.txtLicencia.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtLicencia.Location = new System.Drawing.Point(62, 140);
            this.txtLicencia.Name = "txtLicencia";
            this.txtLicencia.Size = new System.Drawing.Size(300, 20);
            this.txtLicencia.TabIndex = 1;
            // 
            // rbDemo
            // 
            this.rbDemo.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.rbDemo.Location = new System.Drawing.Point(40, 185);
            this.rbDemo.Name = "rbDemo";
            this.rbDemo.Size = new System.Drawing.Size(400, 24);
            this.rbDemo.TabIndex = 2;
            this.rbDemo.Text = "Instalar con datos de demostración";
            this.rbDemo.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
            // 
            // cmbSabor
            // 
            this.cmbSabor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSabor.Location = new System.Drawing.Point(62, 215);
            this.cmbSabor.Name = "cmbSabor";
            this.cmbSabor.Size = new System.Drawing.Size(300, 21);
            this.cmbSabor.TabIndex = 3;
            // 
            // InstaladorLicencia
            // 
            this.Controls.Add(this.rbLicencia);
            this.Controls.Add(this.txtLicencia);
            this.Controls.Add(this.rbDemo);
            this.Controls.Add(this.cmbSabor);
            this.Name = "InstaladorLicencia";
            this.Size = new System.Drawing.Size(733, 566);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.RadioButton rbLicencia;
        private System.Windows.Forms.TextBox txtLicencia;
        private System.Windows.Forms.RadioButton rbDemo;
        private System.Windows.Forms.ComboBox cmbSabor;
    }
}
