/*
 * Defines a user control, derived from InstaladorBase, that only displays a fixed message about
 * the update process. The message is a label inside a panel. The control has no behaviour of its
 * own beyond the layout built in InitializeComponent and the standard dispose pattern.
 */
namespace Instalador.UserControls
{
    using System.ComponentModel;
    using System.Windows.Forms;

    public class ActuaDTSInformacion : InstaladorBase
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label labelInformacion;

        /// <summary>
        /// The label text is fixed at construction, and nothing in this class changes it
        /// afterwards.
        /// </summary>
        public ActuaDTSInformacion()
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

        #region Código generado por el Diseñador de Windows Forms

        /// <summary> 
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelInformacion = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelInformacion);
            this.panel1.Location = new System.Drawing.Point(36, 92);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(661, 422);
            this.panel1.TabIndex = 51;
            // 
            // labelInformacion
            // 
            this.labelInformacion.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelInformacion.Location = new System.Drawing.Point(22, 23);
            this.labelInformacion.Name = "labelInformacion";
            this.labelInformacion.Size = new System.Drawing.Size(534, 70);
            this.labelInformacion.TabIndex = 43;
            this.labelInformacion.Text = "Proceso de actualización del DTS de EW a Sage 50 ....";
            // 
            // ActuaDTSInformacion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "ActuaDTSInformacion";
            this.Size = new System.Drawing.Size(733, 606);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
