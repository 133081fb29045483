/*
 * A dialog that asks for a local folder. Clicking OK keeps the dialog open while the typed path
 * does not exist, and stores the path in _Ruta only once the folder exists.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Instalador.Forms;

namespace Instalador.Forms.Base
{
    /// <summary>
    /// Pide una carpeta local. _Ruta queda vacía hasta que se acepta una carpeta que existe.
    /// </summary>
    public class frmRuta : FormDialog
    {
        public string _Ruta = string.Empty;

        public frmRuta()
        {
            InitializeComponent();
        }

        private void btDocAceptar1_Click(object sender, EventArgs e)
        {
            if (!Directory.Exists(txtRuta._Text))
            {
                MessageBox.Show("La carpeta indicada no existe.", "Carpeta", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Setting DialogResult back to None keeps the form open after this click, so the
                // user can correct the path.
                DialogResult = DialogResult.None;
                return;
            }
            _Ruta = txtRuta._Text;
        }

        private void InitializeComponent()
        {
            this.lblDescripcion = new System.Windows.Forms.Label();
            this.txtRuta = new Instalador.txtSelDirectorio();
            this.SuspendLayout();
            this.btDocAceptar1.Location = new System.Drawing.Point(250, 100);
            this.btDocAceptar1.Click += new System.EventHandler(this.btDocAceptar1_Click);
            this.btDocCancelar1.Location = new System.Drawing.Point(376, 100);
            // 
            // lblDescripcion
            // 
            this.lblDescripcion.Font = new System.Drawing.Font("Segoe UI", 9.5F);
            this.lblDescripcion.Location = new System.Drawing.Point(12, 12);
            this.lblDescripcion.Name = "lblDescripcion";
            this.lblDescripcion.Size = new System.Drawing.Size(480, 34);
            this.lblDescripcion.Text = "Indique la carpeta local donde se encuentran los ficheros de la instalación";
            // 
            // txtRuta
            // 
            this.txtRuta.Location = new System.Drawing.Point(12, 50);
            this.txtRuta.Name = "txtRuta";
            this.txtRuta.Size = new System.Drawing.Size(480, 32);
            this.txtRuta.TabIndex = 0;
            // 
            // frmRuta
            // 
            this.ClientSize = new System.Drawing.Size(504, 150);
            this.Controls.Add(this.lblDescripcion);
            this.Controls.Add(this.txtRuta);
            this.Name = "frmRuta";
            this.Text = "Carpeta de instalación";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lblDescripcion;
        private Instalador.txtSelDirectorio txtRuta;
    }
}
