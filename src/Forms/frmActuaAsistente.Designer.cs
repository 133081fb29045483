namespace Instalador.Forms
{
    partial class frmActuaAsistente
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // frmActuaAsistente
            // 
            this._VerRequisitos = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1008, 729);
            this.Name = "frmActuaAsistente";
            this.Text = "frmInstaladorAsistente";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmInstaladorAsistente_FormClosing);
            this.Load += new System.EventHandler(this.frmActuaAsistente_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
