/*
 * Asks whether to download a newer version. On "Si" it shows a folder picker; if the chosen folder
 * exists, the form closes with OK and exposes that path through _RutaDescarga. "No" closes with
 * Cancel through the button's designer DialogResult.
 */
using Instalador.Forms.Base;
using System;
using System.Windows.Forms;
using Instalador.Clases;
using Instalador.Properties;

namespace Instalador.Forms
{
    public partial class frmMessageVersion : FormDialog
    {
        private string _cRutaDescarga = string.Empty;
        public string _RutaDescarga { get { return _cRutaDescarga; } }

        public frmMessageVersion()
        {
            InitializeComponent();
        }

        private void linkAyuda_Click(object sender, EventArgs e)
        {
            Instalador.Clases.Functions.OpenUrl("https://comunicados.example/comunicados/producto/S50/Recursos/Actualizacion-Gestora50-version-7800.pdf");
        }

        /// <summary>
        /// Returns true only for a non-blank path to an existing directory. The field is cleared
        /// first, so a failed pick leaves it empty.
        /// </summary>
        private bool RutaDescarga()
        {
            _cRutaDescarga = string.Empty;
            string lcRuta = "";

            // If no form named frmActuaAsistente is open, the picker never shows, lcRuta stays
            // empty and the method returns false.
            Application.OpenForms["frmActuaAsistente"]?.Invoke(new MethodInvoker(() =>
            {
                using(frmRuta frmRuta = new frmRuta())
                {
                    frmRuta.BringToFront();
                    frmRuta.TopMost = true;
                    frmRuta.ShowDialog();
                    lcRuta = frmRuta._Ruta;
                }
            }));

            if(!string.IsNullOrWhiteSpace(lcRuta) && Functions._DirectorioExiste(lcRuta))
            {
                _cRutaDescarga = lcRuta;
                return true;
            }
            return false;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // On false the DialogResult is left unset, so the dialog stays open for another try.
            if(RutaDescarga())
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        private void btDocSalir_Click(object sender, EventArgs e)
        {
            _cRutaDescarga = string.Empty;
        }
    }
}
