/*
 * TableLayoutPanel subclass adding no behaviour to the standard control.
 */
using System.Windows.Forms;

namespace Instalador.UserControls
{
    public class ewtablelayoutPanel : TableLayoutPanel
    {
        public ewtablelayoutPanel()
        {
        }
    }
}
