namespace Instalador.Forms
{
    partial class frmMessageOfflineNoCompatible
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMessageOfflineNoCompatible));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.linkAyuda = new System.Windows.Forms.LinkLabel();
            this.ewlabelParrafo2 = new Instalador.UserControls.ewlabel();
            this.ewlabelParrafo3 = new Instalador.UserControls.ewlabel();
            this.ewlabelParrafo1 = new Instalador.UserControls.ewlabel();
            this.ewlabelParrafo4 = new Instalador.UserControls.ewlabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // btDocCancelar1
            // 
            this.btDocCancelar1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.btDocCancelar1.FlatAppearance.BorderSize = 0;
            this.btDocCancelar1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btDocCancelar1.Font = new System.Drawing.Font("Segoe UI", 9.5F);
            this.btDocCancelar1.Location = new System.Drawing.Point(352, 343);
            this.btDocCancelar1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btDocCancelar1.Size = new System.Drawing.Size(120, 42);
            this.btDocCancelar1.Text = "&Si";
            this.btDocCancelar1.UseVisualStyleBackColor = false;
            this.btDocCancelar1.Visible = false;
            // 
            // btSalir1
            // 
            this.btSalir1.Image = ((System.Drawing.Image)(resources.GetObject("btSalir1.Image")));
            this.btSalir1.Location = new System.Drawing.Point(-39, 232);
            this.btSalir1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btSalir1.Size = new System.Drawing.Size(115, 58);
            // 
            // btDocAceptar1
            // 
            this.btDocAceptar1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(169)))), ((int)(((byte)(64)))));
            this.btDocAceptar1.FlatAppearance.BorderSize = 0;
            this.btDocAceptar1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btDocAceptar1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btDocAceptar1.Location = new System.Drawing.Point(478, 243);
            this.btDocAceptar1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btDocAceptar1.Size = new System.Drawing.Size(120, 42);
            this.btDocAceptar1.UseVisualStyleBackColor = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Instalador.Properties.Resources.message_warning_64;
            this.pictureBox1.Location = new System.Drawing.Point(12, 32);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(64, 64);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 5;
            this.pictureBox1.TabStop = false;
            // 
            // linkAyuda
            // 
            this.linkAyuda.AutoSize = true;
            this.linkAyuda.Font = new System.Drawing.Font("Segoe UI", 9.5F);
            this.linkAyuda.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(151)))), ((int)(((byte)(105)))));
            this.linkAyuda.Location = new System.Drawing.Point(246, 142);
            this.linkAyuda.Name = "linkAyuda";
            this.linkAyuda.Size = new System.Drawing.Size(327, 17);
            this.linkAyuda.TabIndex = 10;
            this.linkAyuda.TabStop = true;
            this.linkAyuda.Text = "Guía de migración del add-on Comunicaciones Offline.";
            this.linkAyuda.Click += new System.EventHandler(this.linkAyuda_Click);
            // 
            // ewlabelParrafo2
            // 
            this.ewlabelParrafo2.Location = new System.Drawing.Point(92, 125);
            this.ewlabelParrafo2.Name = "ewlabelParrafo2";
            this.ewlabelParrafo2.Size = new System.Drawing.Size(469, 38);
            this.ewlabelParrafo2.TabIndex = 11;
            this.ewlabelParrafo2.Text = "Usa el menú Herramientas \\ Migración del Add-on, del propio add-on, y sigue los pa" +
    "sos indicados en la";
            // 
            // ewlabelParrafo3
            // 
            this.ewlabelParrafo3.Location = new System.Drawing.Point(92, 174);
            this.ewlabelParrafo3.Name = "ewlabelParrafo3";
            this.ewlabelParrafo3.Size = new System.Drawing.Size(351, 22);
            this.ewlabelParrafo3.TabIndex = 13;
            this.ewlabelParrafo3.Text = "Contacta con tu Partner para planificar la migración.";
            // 
            // ewlabelParrafo1
            // 
            this.ewlabelParrafo1.Location = new System.Drawing.Point(92, 32);
            this.ewlabelParrafo1.Name = "ewlabelParrafo1";
            this.ewlabelParrafo1.Size = new System.Drawing.Size(458, 90);
            this.ewlabelParrafo1.TabIndex = 14;
            this.ewlabelParrafo1.Text = resources.GetString("ewlabelParrafo1.Text");
            // 
            // ewlabelParrafo4
            // 
            this.ewlabelParrafo4.Location = new System.Drawing.Point(92, 206);
            this.ewlabelParrafo4.Name = "ewlabelParrafo4";
            this.ewlabelParrafo4.Size = new System.Drawing.Size(368, 20);
            this.ewlabelParrafo4.TabIndex = 15;
            this.ewlabelParrafo4.Text = "Una vez tengas la nueva versión, podrás actualizar Sage 50.";
            // 
            // frmMessageOfflineNoCompatible
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = null;
            this.ClientSize = new System.Drawing.Size(623, 310);
            this.ControlBox = false;
            this.Controls.Add(this.ewlabelParrafo4);
            this.Controls.Add(this.ewlabelParrafo1);
            this.Controls.Add(this.ewlabelParrafo3);
            this.Controls.Add(this.linkAyuda);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.ewlabelParrafo2);
            this.Font = new System.Drawing.Font("Segoe UI", 9.5F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "frmMessageOfflineNoCompatible";
            this.Text = "Add-on Comunicaciones Offline no compatible";
            this.Controls.SetChildIndex(this.ewlabelParrafo2, 0);
            this.Controls.SetChildIndex(this.btSalir1, 0);
            this.Controls.SetChildIndex(this.btDocCancelar1, 0);
            this.Controls.SetChildIndex(this.btDocAceptar1, 0);
            this.Controls.SetChildIndex(this.pictureBox1, 0);
            this.Controls.SetChildIndex(this.linkAyuda, 0);
            this.Controls.SetChildIndex(this.ewlabelParrafo3, 0);
            this.Controls.SetChildIndex(this.ewlabelParrafo1, 0);
            this.Controls.SetChildIndex(this.ewlabelParrafo4, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.LinkLabel linkAyuda;
        private UserControls.ewlabel ewlabelParrafo2;
        private UserControls.ewlabel ewlabelParrafo3;
        private UserControls.ewlabel ewlabelParrafo1;
        private UserControls.ewlabel ewlabelParrafo4;
    }
}
