/*
 * Modal dialog that asks for a password and exposes it through _Password once the accept click
 * passes a non-empty check.
 */
using System;
using System.Windows.Forms;
using Instalador.Forms;

namespace Instalador.DTS.Forms
{
    public partial class frmRestorePass : FormDialog
    {
        /// <summary>
        /// Holds the trimmed entry only after a successful accept; it stays empty if the dialog
        /// closes any other way.
        /// </summary>
        public string _Password = string.Empty;

        public frmRestorePass()
        {
            InitializeComponent();
            ewPanelTitulo1.BackColor = System.Drawing.Color.White;
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // Focus is requested after base creation, once the control exists, so typing starts in
            // the password box.
            txtPassword.Focus();
        }

        private void btDocAceptar1_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtPassword.Text.Trim()))
            {
                MessageBox.Show("No se ha introducido la contraseña",
                                "Contraseña vacía",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                // Resetting DialogResult to None keeps the dialog open so the user can type a
                // password.
                DialogResult = DialogResult.None;
                return;
            }

            _Password = txtPassword.Text.Trim();
        }
    }
}
