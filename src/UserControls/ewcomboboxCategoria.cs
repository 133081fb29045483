using System;
using System.Windows.Forms;
using Instalador.Clases;

namespace Instalador.UserControls
{
    public class ewcomboboxCategoria : ewcombobox
    {
        private System.ComponentModel.IContainer components = null;

        public ewcomboboxCategoria()
        {
            InitializeComponent();
        }

        public void _Refresh()
        {
            // More than one item means the list is already filled, so later refreshes keep the
            // user's selection; with zero or one item it is rebuilt.
            if (Items.Count > 1)
                return;

            Items.Clear();
            foreach (TiposCategoriaDTS categoria in Enum.GetValues(typeof(TiposCategoriaDTS)))
                Items.Add(Functions._GetEnumDescription(categoria));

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
            // ewcomboboxCategoria
            // 
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.Size = new System.Drawing.Size(176, 21);
            this.ResumeLayout(false);
        }
    }
}
