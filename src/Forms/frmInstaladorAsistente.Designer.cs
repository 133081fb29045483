namespace Instalador.Forms
{
    partial class frmInstaladorAsistente
    {
        /// <summary>
        /// Variable del diseñador necesaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Limpiar los recursos que se estén usando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben desechar; false en caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código generado por el Diseñador de Windows Forms

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // frmInstaladorAsistente
            // 
            this._VerRequisitos = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1008, 729);
            this.Name = "frmInstaladorAsistente";
            this.Text = "frmInstaladorAsistente";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmInstaladorAsistente_FormClosing);
            this.Load += new System.EventHandler(this.frmInstaladorAsistente_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
