namespace Instalador.Forms
{
    partial class FormDialog
    {
        private System.ComponentModel.IContainer components = null;
        protected System.Windows.Forms.Button btDocCancelar1;
        protected System.Windows.Forms.Button btSalir1;
        protected System.Windows.Forms.Button btDocAceptar1;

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
            this.btDocAceptar1 = new System.Windows.Forms.Button();
            this.btDocCancelar1 = new System.Windows.Forms.Button();
            this.btSalir1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btDocAceptar1
            // 
            this.btDocAceptar1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btDocAceptar1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btDocAceptar1.Font = new System.Drawing.Font("Arial", 9.5F);
            this.btDocAceptar1.Location = new System.Drawing.Point(36, 220);
            this.btDocAceptar1.Name = "btDocAceptar1";
            this.btDocAceptar1.Size = new System.Drawing.Size(120, 44);
            this.btDocAceptar1.TabIndex = 0;
            this.btDocAceptar1.Text = "&Aceptar";
            this.btDocAceptar1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btDocAceptar1.UseVisualStyleBackColor = true;
            // 
            // btDocCancelar1
            // 
            this.btDocCancelar1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btDocCancelar1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btDocCancelar1.Font = new System.Drawing.Font("Arial", 9.5F);
            this.btDocCancelar1.Location = new System.Drawing.Point(161, 220);
            this.btDocCancelar1.Name = "btDocCancelar1";
            this.btDocCancelar1.Size = new System.Drawing.Size(120, 44);
            this.btDocCancelar1.TabIndex = 1;
            this.btDocCancelar1.Text = "&Cancelar";
            this.btDocCancelar1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btDocCancelar1.UseVisualStyleBackColor = true;
            // 
            // btSalir1
            // 
            this.btSalir1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btSalir1.Font = new System.Drawing.Font("Arial", 9.5F);
            this.btSalir1.Location = new System.Drawing.Point(161, 220);
            this.btSalir1.Name = "btSalir1";
            this.btSalir1.Size = new System.Drawing.Size(120, 44);
            this.btSalir1.TabIndex = 2;
            this.btSalir1.Text = "     &Salir";
            this.btSalir1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btSalir1.UseVisualStyleBackColor = true;
            this.btSalir1.Visible = false;
            // 
            // FormDialog
            // 
            this.AcceptButton = this.btDocAceptar1;
            this.CancelButton = this.btDocCancelar1;
            this.ClientSize = new System.Drawing.Size(290, 273);
            this.Controls.Add(this.btDocAceptar1);
            this.Controls.Add(this.btDocCancelar1);
            this.Controls.Add(this.btSalir1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormDialog";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);

        }
    }
}
