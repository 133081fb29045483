using System.Windows.Forms;

namespace Instalador.UserControls
{
    /// <summary>
    /// Items are filled by FiltroIncidencias.PopulateDB. This class only sets the drop-down style
    /// and size.
    /// </summary>
    public class ewcomboboxGrupo : ewcombobox
    {
        private System.ComponentModel.IContainer components = null;

        public ewcomboboxGrupo()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ewcomboboxGrupo
            // 
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.Size = new System.Drawing.Size(167, 21);
            this.ResumeLayout(false);
        }
    }
}
