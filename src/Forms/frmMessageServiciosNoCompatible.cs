/*
 * Warning dialog built on FormDialog whose designed text reports two Servicios add-on versions
 * installed; the caller's _Mensaje replaces the first paragraph at load, and the help link opens
 * the Servicios migration guide.
 */
using Instalador.Clases;
using Instalador.UserControls;
using System;
using System.Windows.Forms;

namespace Instalador.Forms
{
    public partial class frmMessageServiciosNoCompatible : FormDialog
    {
        public string _Mensaje { get; set; } = string.Empty;

        public frmMessageServiciosNoCompatible()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // An empty _Mensaje leaves this paragraph blank, so set it before the form loads.
            ewlabelParrafo1.Text = _Mensaje;
        }

        private void linkAyuda_Click(object sender, EventArgs e)
        {
            Functions.OpenUrl("https://docs.example/help50c/Content/ADDONS/Servicios/guia-uso-migracion-addon-servicios.htm");
        }
    }
}
