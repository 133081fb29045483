namespace Instalador.Forms
{
    partial class frmMessageVersion
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMessageVersion));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.linkAyuda = new System.Windows.Forms.LinkLabel();
            this.ewlabel1 = new Instalador.UserControls.ewlabel();
            this.ewlabel3 = new Instalador.UserControls.ewlabel();
            this.ewlabel4 = new Instalador.UserControls.ewlabel();
            this.btDocSalir = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // btDocCancelar1
            // 
            this.btDocCancelar1.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.btDocCancelar1.FlatAppearance.BorderSize = 0;
            this.btDocCancelar1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btDocCancelar1.Font = new System.Drawing.Font("Segoe UI", 9.5F);
            this.btDocCancelar1.Location = new System.Drawing.Point(-212, 210);
            this.btDocCancelar1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btDocCancelar1.Size = new System.Drawing.Size(79, 37);
            this.btDocCancelar1.Text = "&Si";
            this.btDocCancelar1.UseVisualStyleBackColor = false;
            this.btDocCancelar1.Visible = false;
            // 
            // btSalir1
            // 
            this.btSalir1.Image = ((System.Drawing.Image)(resources.GetObject("btSalir1.Image")));
            this.btSalir1.Location = new System.Drawing.Point(-258, 181);
            this.btSalir1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btSalir1.Size = new System.Drawing.Size(115, 58);
            // 
            // btDocAceptar1
            // 
            this.btDocAceptar1.BackColor = System.Drawing.Color.FromArgb(65, 169, 64);
            this.btDocAceptar1.FlatAppearance.BorderSize = 0;
            this.btDocAceptar1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btDocAceptar1.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.btDocAceptar1.Location = new System.Drawing.Point(-210, 192);
            this.btDocAceptar1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btDocAceptar1.Size = new System.Drawing.Size(140, 191);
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
            this.linkAyuda.LinkColor = System.Drawing.Color.FromArgb(50, 151, 105);
            this.linkAyuda.Location = new System.Drawing.Point(92, 167);
            this.linkAyuda.Name = "linkAyuda";
            this.linkAyuda.Size = new System.Drawing.Size(293, 17);
            this.linkAyuda.TabIndex = 10;
            this.linkAyuda.TabStop = true;
            this.linkAyuda.Text = "Pulsa aquí si necesitas ayuda con la actualización";
            this.linkAyuda.Click += new System.EventHandler(this.linkAyuda_Click);
            // 
            // ewlabel1
            // 
            this.ewlabel1.Location = new System.Drawing.Point(92, 129);
            this.ewlabel1.Name = "ewlabel1";
            this.ewlabel1.Size = new System.Drawing.Size(293, 20);
            this.ewlabel1.TabIndex = 11;
            this.ewlabel1.Text = "¿Quiere descargar la versión 50.7800?";
            // 
            // ewlabel3
            // 
            this.ewlabel3.Location = new System.Drawing.Point(92, 32);
            this.ewlabel3.Name = "ewlabel3";
            this.ewlabel3.Size = new System.Drawing.Size(280, 22);
            this.ewlabel3.TabIndex = 13;
            this.ewlabel3.Text = "Su versión de Gestora 50 es anterior a 50.7740.3. ";
            // 
            // ewlabel4
            // 
            this.ewlabel4.Location = new System.Drawing.Point(92, 51);
            this.ewlabel4.Name = "ewlabel4";
            this.ewlabel4.Size = new System.Drawing.Size(299, 76);
            this.ewlabel4.TabIndex = 14;
            this.ewlabel4.Text = "Como paso previo para revisar la compatibilidad de sus ordenadores con la última versión, por lo que necesita actualizar primero a la versión 50.7800.";
            // 
            // btDocSalir
            // 
            this.btDocSalir.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btDocSalir.Location = new System.Drawing.Point(305, 210);
            this.btDocSalir.Name = "btDocSalir";
            this.btDocSalir.Size = new System.Drawing.Size(79, 37);
            this.btDocSalir.TabIndex = 1;
            this.btDocSalir.Text = "No";
            this.btDocSalir.UseVisualStyleBackColor = true;
            this.btDocSalir.Click += new System.EventHandler(this.btDocSalir_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(220, 210);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(79, 37);
            this.button1.TabIndex = 2;
            this.button1.Text = "Si";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // frmMessageVersion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(404, 259);
            this.ControlBox = false;
            this.Controls.Add(this.button1);
            this.Controls.Add(this.btDocSalir);
            this.Controls.Add(this.ewlabel4);
            this.Controls.Add(this.ewlabel3);
            this.Controls.Add(this.ewlabel1);
            this.Controls.Add(this.linkAyuda);
            this.Controls.Add(this.pictureBox1);
            this.Font = new System.Drawing.Font("Segoe UI", 9.5F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "frmMessageVersion";
            this.Text = "Actualización Gestora 50";
            this.Controls.SetChildIndex(this.btSalir1, 0);
            this.Controls.SetChildIndex(this.btDocCancelar1, 0);
            this.Controls.SetChildIndex(this.btDocAceptar1, 0);
            this.Controls.SetChildIndex(this.pictureBox1, 0);
            this.Controls.SetChildIndex(this.linkAyuda, 0);
            this.Controls.SetChildIndex(this.ewlabel1, 0);
            this.Controls.SetChildIndex(this.ewlabel3, 0);
            this.Controls.SetChildIndex(this.ewlabel4, 0);
            this.Controls.SetChildIndex(this.btDocSalir, 0);
            this.Controls.SetChildIndex(this.button1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.LinkLabel linkAyuda;
        private Instalador.UserControls.ewlabel ewlabel1;
        private Instalador.UserControls.ewlabel ewlabel3;
        private Instalador.UserControls.ewlabel ewlabel4;
        private System.Windows.Forms.Button btDocSalir;
        private System.Windows.Forms.Button button1;
    }
}
