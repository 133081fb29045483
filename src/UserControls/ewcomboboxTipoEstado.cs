using System.Windows.Forms;

namespace Instalador.UserControls
{
    public class ewcomboboxTipoEstado : ewcombobox
    {
        private System.ComponentModel.IContainer components = null;

        public ewcomboboxTipoEstado()
        {
            InitializeComponent();
        }

        public void _Refresh()
        {
            // More than one item means the list is already filled, so a later refresh keeps the
            // current selection.
            if (Items.Count > 1)
                return;

            Items.Clear();
            Items.Add("Aviso");
            Items.Add("Error");
            Items.Add("Todos");
            SelectedItem = "Todos";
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
            // ewcomboboxTipoEstado
            // 
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.Size = new System.Drawing.Size(170, 21);
            this.ResumeLayout(false);
        }
    }
}
