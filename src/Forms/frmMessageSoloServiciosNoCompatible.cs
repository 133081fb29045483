/*
 * Shows a fixed warning dialog. Its first paragraph is replaced at load with the caller-set
 * _Mensaje, and a help link opens a migration guide page.
 */
using Instalador.Forms.Base;
using System;
using System.Windows.Forms;
using Instalador.Clases;
using Instalador.Properties;

namespace Instalador.Forms
{
    public partial class frmMessageSoloServiciosNoCompatible : FormDialog
    {
        /// <summary>
        /// Set before showing the form, since OnLoad overwrites the designer's resource text with
        /// this value; if it is left unset, that paragraph is empty.
        /// </summary>
        public string _Mensaje { get; set; } = string.Empty;

        public frmMessageSoloServiciosNoCompatible()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ewlabelParrafo1.Text = _Mensaje;
        }

        private void linkAyuda_Click(object sender, EventArgs e)
        {
            Instalador.Clases.Functions.OpenUrl("https://ayuda.example/help50c/Content/ADDONS/Servicios/guia-uso-migracion-addon-servicios.htm");
        }
    }
}
