/*
 * ComboBox subclass adding no behaviour; shared base of the filter lists.
 */
using System.Windows.Forms;

namespace Instalador.UserControls
{
    public class ewcombobox : ComboBox
    {
        public ewcombobox()
        {
        }
    }
}
