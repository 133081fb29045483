/*
 * Section header: a top-docked title label, with a silver line painted under it across the full
 * control width.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Instalador.UserControls
{
    /// <summary>
    /// Cabecera de una sección: el título y una línea debajo; lo demás de la sección va dentro.
    /// </summary>
    public class PanelTitulo : UserControl
    {
        public string _Titulo { get => lblTitulo.Text; set => lblTitulo.Text = value; }

        public PanelTitulo()
        {
            InitializeComponent();
        }

        private void PanelTitulo_Paint(object sender, PaintEventArgs e)
        {
            // The line follows lblTitulo.Bottom and Width, so it tracks the label height and
            // control width on each repaint.
            e.Graphics.DrawLine(Pens.Silver, 0, lblTitulo.Bottom, Width, lblTitulo.Bottom);
        }

        private void InitializeComponent()
        {
            this.lblTitulo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblTitulo
            // 
            this.lblTitulo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitulo.Font = new System.Drawing.Font("Segoe UI", 11.25F);
            this.lblTitulo.Name = "lblTitulo";
            this.lblTitulo.Size = new System.Drawing.Size(400, 24);
            this.lblTitulo.TabIndex = 0;
            this.lblTitulo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // PanelTitulo
            // 
            this.Controls.Add(this.lblTitulo);
            this.Name = "PanelTitulo";
            this.Size = new System.Drawing.Size(400, 30);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.PanelTitulo_Paint);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lblTitulo;
    }
}
