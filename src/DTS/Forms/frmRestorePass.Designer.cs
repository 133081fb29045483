namespace Instalador.DTS.Forms
{
    partial class frmRestorePass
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

        #region Código generado por el Diseñador de Windows Forms

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmRestorePass));
            this.lblDescripcion = new System.Windows.Forms.Label();
            this.ewPanelTitulo1 = new Instalador.UserControls.PanelTitulo();
            this.txtPassword = new System.Windows.Forms.TextBox();

            this.SuspendLayout();
            // 
            // btDocCancelar1
            // 
            this.btDocCancelar1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.btDocCancelar1.FlatAppearance.BorderSize = 0;
            this.btDocCancelar1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btDocCancelar1.Location = new System.Drawing.Point(233, 123);
            this.btDocCancelar1.UseVisualStyleBackColor = false;
            // 
            // btSalir1
            // 
            this.btSalir1.Image = ((System.Drawing.Image)(resources.GetObject("btSalir1.Image")));
            this.btSalir1.Location = new System.Drawing.Point(237, 115);
            this.btSalir1.Size = new System.Drawing.Size(99, 44);
            // 
            // btDocAceptar1
            // 
            this.btDocAceptar1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(169)))), ((int)(((byte)(64)))));
            this.btDocAceptar1.FlatAppearance.BorderSize = 0;
            this.btDocAceptar1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btDocAceptar1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btDocAceptar1.Location = new System.Drawing.Point(107, 123);
            this.btDocAceptar1.UseVisualStyleBackColor = false;
            this.btDocAceptar1.Click += new System.EventHandler(this.btDocAceptar1_Click);
            // 
            // lblDescripcion
            // 
            this.lblDescripcion.AutoSize = true;
            this.lblDescripcion.Font = new System.Drawing.Font("Segoe UI", 9.5F);
            this.lblDescripcion.Location = new System.Drawing.Point(12, 36);
            this.lblDescripcion.MaximumSize = new System.Drawing.Size(338, 0);
            this.lblDescripcion.Name = "lblDescripcion";
            this.lblDescripcion.Size = new System.Drawing.Size(334, 34);
            this.lblDescripcion.TabIndex = 4;
            this.lblDescripcion.Text = "Se necesita introducir la contraseña del usuario \"sa\" de SQL Server para continua" +
    "r el proceso de migración";
            // 
            // ewPanelTitulo1
            // 
            this.ewPanelTitulo1._Titulo = "Contraseña SQL Server";
            this.ewPanelTitulo1.AllowDrop = true;
            this.ewPanelTitulo1.BackColor = System.Drawing.SystemColors.Control;
            this.ewPanelTitulo1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ewPanelTitulo1.Location = new System.Drawing.Point(8, 9);
            this.ewPanelTitulo1.Margin = new System.Windows.Forms.Padding(0);
            this.ewPanelTitulo1.Name = "ewPanelTitulo1";
            this.ewPanelTitulo1.Size = new System.Drawing.Size(352, 112);
            this.ewPanelTitulo1.TabIndex = 5;
            this.ewPanelTitulo1.TabStop = false;
            // 
            // txtPassword
            // 
            this.txtPassword.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.txtPassword.Location = new System.Drawing.Point(15, 85);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '●';
            this.txtPassword.Size = new System.Drawing.Size(252, 25);
            this.txtPassword.TabIndex = 1;
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // frmRestorePass
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(362, 174);
            this.Controls.Add(this.lblDescripcion);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.ewPanelTitulo1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "frmRestorePass";
            this.Text = "Introducir contraseña usuario sa";
            this.Controls.SetChildIndex(this.btSalir1, 0);
            this.Controls.SetChildIndex(this.btDocCancelar1, 0);
            this.Controls.SetChildIndex(this.btDocAceptar1, 0);
            this.Controls.SetChildIndex(this.ewPanelTitulo1, 0);
            this.Controls.SetChildIndex(this.txtPassword, 0);
            this.Controls.SetChildIndex(this.lblDescripcion, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        private System.Windows.Forms.Label lblDescripcion;
        private Instalador.UserControls.PanelTitulo ewPanelTitulo1;
        private System.Windows.Forms.TextBox txtPassword;
    }
}
