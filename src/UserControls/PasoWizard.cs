/*
 * One row in the wizard's step list: a picture box painted as a state-coloured circle beside the
 * step text. Setting _Estado or _PrimerPaso stores the value and invalidates the picture box, so
 * its Paint handler redraws with the new state. _ColorEstado is static and also colours the
 * subpage bar in MultiPagesWizard, keeping both lists consistent.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Instalador.UserControls
{
    /// <summary>
    /// Una fila de la lista de pasos del asistente: el icono de su estado y su texto.
    /// </summary>
    public class PasoWizard : UserControl
    {
        public enum Estado { Pendiente, Trabajando, Terminado, Error }

        private Estado _eEstado = Estado.Pendiente;
        private bool _lPrimerPaso;

        public string _Descripcion { get => lblDescripcion.Text; set => lblDescripcion.Text = value; }

        public string _DescripcionLarga { get; set; } = "";

        /// <summary>
        /// El paso en curso se resalta en negrita; cada estado tiene su color de icono.
        /// </summary>
        public Estado _Estado
        {
            get => _eEstado;
            set
            {
                _eEstado = value;
                // Only the style changes; the new font copies the current face and size, bold for
                // the step in progress and regular otherwise.
                lblDescripcion.Font = new Font(lblDescripcion.Font, value == Estado.Trabajando ? FontStyle.Bold : FontStyle.Regular);
                // Invalidate queues a repaint so the circle takes the new state's colour.
                picEstado.Invalidate();
            }
        }

        /// <summary>
        /// La primera fila no dibuja la línea que la une con la anterior.
        /// </summary>
        public bool _PrimerPaso { get => _lPrimerPaso; set { _lPrimerPaso = value; picEstado.Invalidate(); } }

        public PasoWizard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Pendiente, and any value not listed, fall through to silver; Error is red.
        /// </summary>
        public static Color _ColorEstado(Estado teEstado)
        {
            switch (teEstado)
            {
                case Estado.Trabajando: return Color.FromArgb(0, 110, 190);
                case Estado.Terminado: return Color.FromArgb(0, 150, 60);
                case Estado.Error: return Color.FromArgb(200, 30, 30);
                default: return Color.Silver;
            }
        }

        private void picEstado_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            if (!_lPrimerPaso)
            {
                // A short vertical stub at x=12 from the top down to y=6 joins this row to the one
                // above; 12 is the circle's horizontal centre (5 + 14/2).
                e.Graphics.DrawLine(Pens.Silver, 12, 0, 12, 6);
            }
            using (SolidBrush loBrocha = new SolidBrush(_ColorEstado(_eEstado)))
            {
                // A 14-pixel circle from y=8 to 22, centred at (12,15) in the 24×30 picture box.
                e.Graphics.FillEllipse(loBrocha, 5, 8, 14, 14);
            }
        }

        private void InitializeComponent()
        {
            this.picEstado = new System.Windows.Forms.PictureBox();
            this.lblDescripcion = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.picEstado)).BeginInit();
            this.SuspendLayout();
            // 
            // picEstado
            // 
            this.picEstado.Location = new System.Drawing.Point(0, 0);
            this.picEstado.Name = "picEstado";
            this.picEstado.Size = new System.Drawing.Size(24, 30);
            this.picEstado.TabIndex = 0;
            this.picEstado.TabStop = false;
            this.picEstado.Paint += new System.Windows.Forms.PaintEventHandler(this.picEstado_Paint);
            // 
            // lblDescripcion
            // 
            this.lblDescripcion.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.lblDescripcion.Location = new System.Drawing.Point(26, 0);
            this.lblDescripcion.Name = "lblDescripcion";
            this.lblDescripcion.Size = new System.Drawing.Size(200, 30);
            this.lblDescripcion.TabIndex = 1;
            this.lblDescripcion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // PasoWizard
            // 
            this.Controls.Add(this.lblDescripcion);
            this.Controls.Add(this.picEstado);
            this.Name = "PasoWizard";
            this.Size = new System.Drawing.Size(230, 30);
            ((System.ComponentModel.ISupportInitialize)(this.picEstado)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PictureBox picEstado;
        private System.Windows.Forms.Label lblDescripcion;
    }
}
