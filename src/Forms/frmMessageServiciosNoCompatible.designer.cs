namespace Instalador.Forms
{
    partial class frmMessageServiciosNoCompatible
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMessageServiciosNoCompatible));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.linkAyuda = new System.Windows.Forms.LinkLabel();
            this.ewlabelParrafo3 = new Instalador.UserControls.ewlabel();
            this.ewlabelParrafo2 = new Instalador.UserControls.ewlabel();
            this.ewlabelParrafo1 = new Instalador.UserControls.ewlabel();
            this.ewlabelParrafo4 = new Instalador.UserControls.ewlabel();
            this.ewlabel1 = new Instalador.UserControls.ewlabel();
            this.ewlabel2 = new Instalador.UserControls.ewlabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // btDocCancelar1
            // 
            this.btDocCancelar1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.btDocCancelar1.FlatAppearance.BorderSize = 0;
            this.btDocCancelar1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btDocCancelar1.Font = new System.Drawing.Font("Segoe UI", 9.5F);
            this.btDocCancelar1.Location = new System.Drawing.Point(352, 444);
            this.btDocCancelar1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btDocCancelar1.Size = new System.Drawing.Size(120, 42);
            this.btDocCancelar1.Text = "&Si";
            this.btDocCancelar1.UseVisualStyleBackColor = false;
            this.btDocCancelar1.Visible = false;
            // 
            // btSalir1
            // 
            this.btSalir1.Image = ((System.Drawing.Image)(resources.GetObject("btSalir1.Image")));
            this.btSalir1.Location = new System.Drawing.Point(-39, 333);
            this.btSalir1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btSalir1.Size = new System.Drawing.Size(115, 58);
            // 
            // btDocAceptar1
            // 
            this.btDocAceptar1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(169)))), ((int)(((byte)(64)))));
            this.btDocAceptar1.FlatAppearance.BorderSize = 0;
            this.btDocAceptar1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btDocAceptar1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btDocAceptar1.Location = new System.Drawing.Point(478, 344);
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
            this.linkAyuda.Location = new System.Drawing.Point(291, 203);
            this.linkAyuda.Name = "linkAyuda";
            this.linkAyuda.Size = new System.Drawing.Size(242, 17);
            this.linkAyuda.TabIndex = 3;
            this.linkAyuda.TabStop = true;
            this.linkAyuda.Text = "Guía de migración del add-on Servicios,";
            this.linkAyuda.Click += new System.EventHandler(this.linkAyuda_Click);
            // 
            // ewlabelParrafo3
            // 
            this.ewlabelParrafo3.Location = new System.Drawing.Point(92, 169);
            this.ewlabelParrafo3.Name = "ewlabelParrafo3";
            this.ewlabelParrafo3.Size = new System.Drawing.Size(477, 54);
            this.ewlabelParrafo3.TabIndex = 2;
            this.ewlabelParrafo3.Text = "Para desactivar la antigua versión (discontinuada) del add-on, migra sus datos a l" +
    "a versión compatible: accede al menú Herramientas \\ Asistente de migración, del " +
    "módulo Servicios. Consulta la";
            // 
            // ewlabelParrafo2
            // 
            this.ewlabelParrafo2.Location = new System.Drawing.Point(92, 125);
            this.ewlabelParrafo2.Name = "ewlabelParrafo2";
            this.ewlabelParrafo2.Size = new System.Drawing.Size(458, 38);
            this.ewlabelParrafo2.TabIndex = 1;
            this.ewlabelParrafo2.Text = "Sólo debe estar activada la versión de Servicios que es compatible con la Facturac" +
    "ión Certificada obligatoria a partir de 2026.";
            // 
            // ewlabelParrafo1
            // 
            this.ewlabelParrafo1.Location = new System.Drawing.Point(92, 32);
            this.ewlabelParrafo1.Name = "ewlabelParrafo1";
            this.ewlabelParrafo1.Size = new System.Drawing.Size(458, 90);
            this.ewlabelParrafo1.TabIndex = 0;
            this.ewlabelParrafo1.Text = "No es posible actualizar Sage 50, se ha detectado que hay dos versiones distintas" +
    " del add-on de Servicios instaladas en los siguientes grupos de empresa: ";
            // 
            // ewlabelParrafo4
            // 
            this.ewlabelParrafo4.Location = new System.Drawing.Point(92, 312);
            this.ewlabelParrafo4.Name = "ewlabelParrafo4";
            this.ewlabelParrafo4.Size = new System.Drawing.Size(378, 20);
            this.ewlabelParrafo4.TabIndex = 4;
            this.ewlabelParrafo4.Text = "Después ya será posible actualizar Sage 50 a la nueva versión. ";
            // 
            // ewlabel1
            // 
            this.ewlabel1.Location = new System.Drawing.Point(92, 250);
            this.ewlabel1.Name = "ewlabel1";
            this.ewlabel1.Size = new System.Drawing.Size(469, 57);
            this.ewlabel1.TabIndex = 6;
            this.ewlabel1.Text = "En caso de que no sea necesario migrar los datos a la nueva versión, accede al men" +
    "ú de “Usuario”, opción “Add-ons y servicios conectados” y desactiva la versión di" +
    "scontinuada del add-on Servicios.";
            // 
            // ewlabel2
            // 
            this.ewlabel2.Location = new System.Drawing.Point(93, 221);
            this.ewlabel2.Name = "ewlabel2";
            this.ewlabel2.Size = new System.Drawing.Size(378, 20);
            this.ewlabel2.TabIndex = 7;
            this.ewlabel2.Text = "para realizar este proceso.";
            // 
            // frmMessageServiciosNoCompatible
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = null;
            this.ClientSize = new System.Drawing.Size(623, 411);
            this.ControlBox = false;
            this.Controls.Add(this.ewlabel2);
            this.Controls.Add(this.ewlabel1);
            this.Controls.Add(this.ewlabelParrafo1);
            this.Controls.Add(this.ewlabelParrafo2);
            this.Controls.Add(this.linkAyuda);
            this.Controls.Add(this.ewlabelParrafo3);
            this.Controls.Add(this.ewlabelParrafo4);
            this.Controls.Add(this.pictureBox1);
            this.Font = new System.Drawing.Font("Segoe UI", 9.5F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "frmMessageServiciosNoCompatible";
            this.Text = "Add-on Servicios no compatible";
            this.Controls.SetChildIndex(this.btSalir1, 0);
            this.Controls.SetChildIndex(this.btDocCancelar1, 0);
            this.Controls.SetChildIndex(this.btDocAceptar1, 0);
            this.Controls.SetChildIndex(this.pictureBox1, 0);
            this.Controls.SetChildIndex(this.ewlabelParrafo4, 0);
            this.Controls.SetChildIndex(this.ewlabelParrafo3, 0);
            this.Controls.SetChildIndex(this.linkAyuda, 0);
            this.Controls.SetChildIndex(this.ewlabelParrafo2, 0);
            this.Controls.SetChildIndex(this.ewlabelParrafo1, 0);
            this.Controls.SetChildIndex(this.ewlabel1, 0);
            this.Controls.SetChildIndex(this.ewlabel2, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.LinkLabel linkAyuda;
        private UserControls.ewlabel ewlabelParrafo3;
        private UserControls.ewlabel ewlabelParrafo2;
        private UserControls.ewlabel ewlabelParrafo1;
        private UserControls.ewlabel ewlabelParrafo4;
        private UserControls.ewlabel ewlabel1;
        private UserControls.ewlabel ewlabel2;
    }
}
