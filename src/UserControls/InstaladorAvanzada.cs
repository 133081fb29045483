/*
 * Subpage of the installation wizard that holds the install folder, an existing SQL Server
 * instance with its sa password, the demo-company choice and the automatic-update schedule
 * control. The wizard reads and restores the first four through the public properties, which map
 * straight onto the controls. The constructor seeds the demo checkbox from Params and has the
 * schedule control load its own values. Leaving the subpage hands control to the schedule
 * control's time check. _CheckConfiguration compares the server collation with DB._CollationSql
 * and only warns on a mismatch.
 */
using System;
using System.Windows.Forms;
using Instalador.Clases;

namespace Instalador.UserControls
{
    /// <summary>
    /// Subpágina de InstaladorModo: carpeta de instalación, instancia de SQL Server existente con la contraseña de sa
    /// (vacía: autenticación de Windows), la empresa de demostración y el calendario de la actualización automática
    /// (LiveUpdate, que se guarda en Params al salir de la subpágina).
    /// </summary>
    public class InstaladorAvanzada : UserControl
    {
        public string _Rutainstall { get => txtRutaInstal._Text; set => txtRutaInstal._Text = value; }
        /// <summary>
        /// The getter trims, so spaces typed around the instance name never reach the caller; the
        /// setter stores the value as given.
        /// </summary>
        public string _SqlInstancia { get => txtInstancia.Text.Trim(); set => txtInstancia.Text = value; }
        /// <summary>
        /// Not trimmed, because spaces can belong to a password; an empty value means Windows
        /// authentication.
        /// </summary>
        public string _SqlPassword { get => txtPassword.Text; set => txtPassword.Text = value; }
        public bool _EmpresaDemo { get => chkEmpresaDemo.Checked; set => chkEmpresaDemo.Checked = value; }

        public InstaladorAvanzada()
        {
            InitializeComponent();
            // Only the initial state comes from Params; nothing in this class writes the checkbox
            // back.
            _EmpresaDemo = Params._EmpresaDemo;
            liveUpdate._Cargar();
        }

        /// <summary>
        /// Leave fires when focus moves out of this control and all its children, not on each field
        /// change.
        /// </summary>
        private void InstaladorAvanzada_Leave(object sender, EventArgs e)
        {
            liveUpdate._CheckTime();
        }

        /// <summary>
        /// Con la conexión abierta, avisa si la intercalación del servidor no es la que necesitan las bases de datos.
        /// </summary>
        public void _CheckConfiguration()
        {
            string lcCollation = DB._GetCollation();
            // A blank or empty collation gives no warning; the comparison trims and ignores case.
            if (!string.IsNullOrWhiteSpace(lcCollation) && !string.Equals(lcCollation.Trim(), DB._CollationSql, StringComparison.OrdinalIgnoreCase))
            {
                Functions._MessageBox("La intercalación del servidor SQL es " + lcCollation + " y las bases de datos se crearán con " + DB._CollationSql + ".", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void InitializeComponent()
        {
            this.lblRuta = new System.Windows.Forms.Label();
            this.txtRutaInstal = new Instalador.txtSelDirectorio();
            this.lblInstancia = new System.Windows.Forms.Label();
            this.txtInstancia = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.chkEmpresaDemo = new System.Windows.Forms.CheckBox();
            this.liveUpdate = new Instalador.UserControls.LiveUpdate();
            this.SuspendLayout();
            // 
            // lblRuta
            // 
            this.lblRuta.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.lblRuta.Location = new System.Drawing.Point(40, 40);
            this.lblRuta.Name = "lblRuta";
            this.lblRuta.Size = new System.Drawing.Size(400, 20);
            this.lblRuta.Text = "Carpeta de instalación";
            // 
            // txtRutaInstal
            // 
            this.txtRutaInstal.Location = new System.Drawing.Point(36, 62);
            this.txtRutaInstal.Name = "txtRutaInstal";
            this.txtRutaInstal.Size = new System.Drawing.Size(477, 32);
            this.txtRutaInstal.TabIndex = 0;
            this.txtRutaInstal._Titulo = "Carpeta de instalación";
            // 
            // lblInstancia
            // 
            this.lblInstancia.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.lblInstancia.Location = new System.Drawing.Point(40, 110);
            this.lblInstancia.Name = "lblInstancia";
            this.lblInstancia.Size = new System.Drawing.Size(470, 20);
            this.lblInstancia.Text = "Servidor SQL existente (Nombre del ordenador\\Nombre de la instancia)";
            // 
            // txtInstancia
            // 
            this.txtInstancia.Location = new System.Drawing.Point(40, 133);
            this.txtInstancia.Name = "txtInstancia";
            this.txtInstancia.Size = new System.Drawing.Size(300, 20);
            this.txtInstancia.TabIndex = 1;
            // 
            // lblPassword
            // 
            this.lblPassword.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.lblPassword.Location = new System.Drawing.Point(40, 170);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(470, 20);
            this.lblPassword.Text = "Contraseña del usuario sa (vacía: autenticación de Windows)";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(40, 193);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(300, 20);
            this.txtPassword.TabIndex = 2;
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // chkEmpresaDemo
            // 
            this.chkEmpresaDemo.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.chkEmpresaDemo.Location = new System.Drawing.Point(40, 235);
            this.chkEmpresaDemo.Name = "chkEmpresaDemo";
            this.chkEmpresaDemo.Size = new System.Drawing.Size(400, 24);
            this.chkEmpresaDemo.TabIndex = 3;
            this.chkEmpresaDemo.Text = "Instalar la empresa de demostración";
            // 
            // liveUpdate
            // 
            this.liveUpdate.Location = new System.Drawing.Point(36, 275);
            this.liveUpdate.Name = "liveUpdate";
            this.liveUpdate.TabIndex = 4;
            // 
            // InstaladorAvanzada
            // 
            this.Controls.Add(this.lblRuta);
            this.Controls.Add(this.txtRutaInstal);
            this.Controls.Add(this.lblInstancia);
            this.Controls.Add(this.txtInstancia);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.chkEmpresaDemo);
            this.Controls.Add(this.liveUpdate);
            this.Name = "InstaladorAvanzada";
            this.Leave += new System.EventHandler(this.InstaladorAvanzada_Leave);
            this.Size = new System.Drawing.Size(733, 566);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblRuta;
        private Instalador.txtSelDirectorio txtRutaInstal;
        private System.Windows.Forms.Label lblInstancia;
        private System.Windows.Forms.TextBox txtInstancia;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.CheckBox chkEmpresaDemo;
        private Instalador.UserControls.LiveUpdate liveUpdate;
    }
}
