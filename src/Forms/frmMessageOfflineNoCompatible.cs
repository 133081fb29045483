/*
 * Warning dialog built on FormDialog for the Comunicaciones Offline add-on; at load the caller's
 * _Mensaje replaces the first paragraph, and the help link opens that add-on's migration guide.
 */
using Instalador.Clases;
using Instalador.UserControls;
using System;
using System.Windows.Forms;

namespace Instalador.Forms
{
    public partial class frmMessageOfflineNoCompatible : FormDialog
    {
        public string _Mensaje { get; set; } = string.Empty;

        public frmMessageOfflineNoCompatible()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Overwrites the paragraph's resource-loaded text, so _Mensaje must be set before Show
            // or ShowDialog.
            ewlabelParrafo1.Text = _Mensaje;
        }

        private void linkAyuda_Click(object sender, EventArgs e)
        {
            Functions.OpenUrl("https://docs.example/help50c/Content/ADDONS/Comunicaciones-offline/guia-uso-migracion-addon-comunicaciones-offline.htm");
        }
    }
}
