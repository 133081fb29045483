/*
 * Warning dialog built on FormDialog whose first paragraph is replaced at load by the caller's
 * _Mensaje, while the help link opens the online migration guide for the Servicios add-on.
 */
using Instalador.Clases;
using Instalador.UserControls;
using System;
using System.Windows.Forms;

namespace Instalador.Forms
{
    public partial class frmMessageNoServiciosNoCompatible : FormDialog
    {
        public string _Mensaje { get; set; } = string.Empty;

        public frmMessageNoServiciosNoCompatible()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Assign _Mensaje before the form loads, because an empty value blanks the designed
            // paragraph.
            ewlabelParrafo1.Text = _Mensaje;
        }

        private void linkAyuda_Click(object sender, EventArgs e)
        {
            Functions.OpenUrl("https://docs.example/help50c/Content/ADDONS/Servicios/guia-uso-migracion-addon-servicios.htm");
        }
    }
}
