namespace Instalador.Forms
{
    partial class frmMessageSoloServiciosNoCompatible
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMessageSoloServiciosNoCompatible));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.linkAyuda = new System.Windows.Forms.LinkLabel();
            this.ewlabelParrafo3 = new Instalador.UserControls.ewlabel();
            this.ewlabelParrafo1 = new Instalador.UserControls.ewlabel();
            this.ewlabelParrafo4 = new Instalador.UserControls.ewlabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // btDocCancelar1
            // 
            this.btDocCancelar1.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.btDocCancelar1.FlatAppearance.BorderSize = 0;
            this.btDocCancelar1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btDocCancelar1.Font = new System.Drawing.Font("Segoe UI", 9.5F);
            this.btDocCancelar1.Location = new System.Drawing.Point(352, 316);
            this.btDocCancelar1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btDocCancelar1.Size = new System.Drawing.Size(120, 42);
            this.btDocCancelar1.Text = "&Si";
            this.btDocCancelar1.UseVisualStyleBackColor = false;
            this.btDocCancelar1.Visible = false;
            // 
            // btSalir1
            // 
            this.btSalir1.Image = ((System.Drawing.Image)(resources.GetObject("btSalir1.Image")));
            this.btSalir1.Location = new System.Drawing.Point(-39, 205);
            this.btSalir1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btSalir1.Size = new System.Drawing.Size(115, 58);
            // 
            // btDocAceptar1
            // 
            this.btDocAceptar1.BackColor = System.Drawing.Color.FromArgb(65, 169, 64);
            this.btDocAceptar1.FlatAppearance.BorderSize = 0;
            this.btDocAceptar1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btDocAceptar1.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.btDocAceptar1.Location = new System.Drawing.Point(478, 216);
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
            this.linkAyuda.LinkColor = System.Drawing.Color.FromArgb(50, 151, 105);
            this.linkAyuda.Location = new System.Drawing.Point(321, 142);
            this.linkAyuda.Name = "linkAyuda";
            this.linkAyuda.Size = new System.Drawing.Size(242, 17);
            this.linkAyuda.TabIndex = 3;
            this.linkAyuda.TabStop = true;
            this.linkAyuda.Text = "Guía de migración del add-on Servicios,";
            this.linkAyuda.Click += new System.EventHandler(this.linkAyuda_Click);
            // 
            // ewlabelParrafo3
            // 
            this.ewlabelParrafo3.Location = new System.Drawing.Point(92, 125);
            this.ewlabelParrafo3.Name = "ewlabelParrafo3";
            this.ewlabelParrafo3.Size = new System.Drawing.Size(477, 54);
            this.ewlabelParrafo3.TabIndex = 2;
            this.ewlabelParrafo3.Text = "Accede al menú Herramientas \\ Asistente de migración, del módulo Servicios. Para realizar este proceso, consulta la";
            // 
            // ewlabelParrafo1
            // 
            this.ewlabelParrafo1.Location = new System.Drawing.Point(92, 32);
            this.ewlabelParrafo1.Name = "ewlabelParrafo1";
            this.ewlabelParrafo1.Size = new System.Drawing.Size(458, 90);
            this.ewlabelParrafo1.TabIndex = 0;
            this.ewlabelParrafo1.Text = resources.GetString("ewlabelParrafo1.Text");
            // 
            // ewlabelParrafo4
            // 
            this.ewlabelParrafo4.Location = new System.Drawing.Point(92, 179);
            this.ewlabelParrafo4.Name = "ewlabelParrafo4";
            this.ewlabelParrafo4.Size = new System.Drawing.Size(477, 20);
            this.ewlabelParrafo4.TabIndex = 4;
            this.ewlabelParrafo4.Text = "Cuando ya dispongas de la nueva versión, podrás actualizar Gestora 50.";
            // 
            // frmMessageSoloServiciosNoCompatible
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = null;
            this.ClientSize = new System.Drawing.Size(623, 283);
            this.ControlBox = false;
            this.Controls.Add(this.ewlabelParrafo1);
            this.Controls.Add(this.linkAyuda);
            this.Controls.Add(this.ewlabelParrafo3);
            this.Controls.Add(this.ewlabelParrafo4);
            this.Controls.Add(this.pictureBox1);
            this.Font = new System.Drawing.Font("Segoe UI", 9.5F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "frmMessageSoloServiciosNoCompatible";
            this.Text = "Add-on Servicios no compatible";
            this.Controls.SetChildIndex(this.btSalir1, 0);
            this.Controls.SetChildIndex(this.btDocCancelar1, 0);
            this.Controls.SetChildIndex(this.btDocAceptar1, 0);
            this.Controls.SetChildIndex(this.pictureBox1, 0);
            this.Controls.SetChildIndex(this.ewlabelParrafo4, 0);
            this.Controls.SetChildIndex(this.ewlabelParrafo3, 0);
            this.Controls.SetChildIndex(this.linkAyuda, 0);
            this.Controls.SetChildIndex(this.ewlabelParrafo1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.LinkLabel linkAyuda;
        private Instalador.UserControls.ewlabel ewlabelParrafo3;
        private Instalador.UserControls.ewlabel ewlabelParrafo1;
        private Instalador.UserControls.ewlabel ewlabelParrafo4;
    }
}
