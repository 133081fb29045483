/*
 * Panel subclass adding no behaviour to the standard control.
 */
using System.Windows.Forms;

namespace Instalador.UserControls
{
    public class ewpanel : Panel
    {
        public ewpanel()
        {
        }
    }
}
