/*
 * Welcome page of the installer wizard, showing the welcome text from resources, the licence as
 * read-only RTF and an accept check box. The constructor hides the guide, requirements and phone
 * controls, so the two link handlers fire only if other code makes those links visible again.
 */
using Instalador.Clases;
using System.Drawing;
using System.Windows.Forms;

namespace Instalador.UserControls
{
    public class InstaladorWelcome: InstaladorBase
    {
        private Label ewLabelTitulo;
        private Label ewLblBienvenida;
        private Label label1;
        private Label lblRequisitos;
        private Label lblGuia;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
        /// <summary>
        /// Public field, so code outside this class can read or change whether the conditions box
        /// is ticked.
        /// </summary>
        public CheckBox chCondiciones;
        private LinkLabel linkGuia;
        private LinkLabel linkLabel1;
        private PictureBox imgTelefono;
        private Label lblTelefono;
        private ewpanel ewpanelRtf;
        private RichTextBox eulaRtf;

        public InstaladorWelcome()
        {
            this.InitializeComponent();
            label1.Text = Instalador.Properties.Resources.Bienvenida;
            pictureBox1.Visible = false;
            lblGuia.Visible = false;
            linkGuia.Visible = false;
            imgTelefono.Visible = false;
            lblTelefono.Visible = false;
            pictureBox2.Visible = false;
            lblRequisitos.Visible = false;
            linkLabel1.Visible = false;

            // With no Params._Eula, the RTF box keeps its empty designer text.
            if (Params._Eula != null)
            {
                eulaRtf.Rtf = Params._Eula.eulartf;
            }

            // Replaces the designer's SystemColors.Control background with a fixed light grey.
            ewpanelRtf.BackColor = Color.FromArgb(240, 240, 240);
        }

        private void linkGuia_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Clases.Functions.OpenUrl("https://descargas.example/documentacion/ManualInstalacion.pdf");
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Clases.Functions.OpenUrl("https://descargas.example/documentacion/Requisitos_Hardware.pdf");
        }

        private void InitializeComponent()
        {
			this.ewLabelTitulo = new System.Windows.Forms.Label();
			this.ewLblBienvenida = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.lblRequisitos = new System.Windows.Forms.Label();
			this.lblGuia = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.chCondiciones = new System.Windows.Forms.CheckBox();
			this.linkGuia = new System.Windows.Forms.LinkLabel();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.imgTelefono = new System.Windows.Forms.PictureBox();
			this.lblTelefono = new System.Windows.Forms.Label();
			this.ewpanelRtf = new Instalador.UserControls.ewpanel();
			this.eulaRtf = new System.Windows.Forms.RichTextBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imgTelefono)).BeginInit();
			this.ewpanelRtf.SuspendLayout();
			this.SuspendLayout();
			// 
			// ewLabelTitulo
			// 
			this.ewLabelTitulo.Font = new System.Drawing.Font("Segoe UI", 9.5F);
			this.ewLabelTitulo.Location = new System.Drawing.Point(0, 0);
			this.ewLabelTitulo.Name = "ewLabelTitulo";
			this.ewLabelTitulo.Size = new System.Drawing.Size(100, 23);
			this.ewLabelTitulo.TabIndex = 0;
			// 
			// ewLblBienvenida
			// 
			this.ewLblBienvenida.Font = new System.Drawing.Font("Segoe UI", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ewLblBienvenida.Location = new System.Drawing.Point(36, 47);
			this.ewLblBienvenida.Name = "ewLblBienvenida";
			this.ewLblBienvenida.Size = new System.Drawing.Size(432, 37);
			this.ewLblBienvenida.TabIndex = 0;
			this.ewLblBienvenida.Text = "Bienvenida";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(40, 101);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(628, 159);
			this.label1.TabIndex = 5;
			this.label1.Text = "Descargar la guía de instalación";
			// 
			// lblRequisitos
			// 
			this.lblRequisitos.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblRequisitos.Location = new System.Drawing.Point(477, 38);
			this.lblRequisitos.Name = "lblRequisitos";
			this.lblRequisitos.Size = new System.Drawing.Size(197, 18);
			this.lblRequisitos.TabIndex = 24;
			this.lblRequisitos.Text = "Consultar requisitos mínimos";
			// 
			// lblGuia
			// 
			this.lblGuia.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblGuia.Location = new System.Drawing.Point(477, 13);
			this.lblGuia.Name = "lblGuia";
			this.lblGuia.Size = new System.Drawing.Size(197, 18);
			this.lblGuia.TabIndex = 25;
			this.lblGuia.Text = "Consultar la guía de instalación";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::Instalador.Properties.Resources.info_16x16;
			this.pictureBox1.Location = new System.Drawing.Point(457, 13);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(19, 19);
			this.pictureBox1.TabIndex = 28;
			this.pictureBox1.TabStop = false;
			// 
			// pictureBox2
			// 
			this.pictureBox2.Image = global::Instalador.Properties.Resources.options_16;
			this.pictureBox2.Location = new System.Drawing.Point(457, 39);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(18, 20);
			this.pictureBox2.TabIndex = 29;
			this.pictureBox2.TabStop = false;
			// 
			// chCondiciones
			// 
			this.chCondiciones.AutoSize = true;
			this.chCondiciones.Font = new System.Drawing.Font("Segoe UI", 9.75F);
			this.chCondiciones.Location = new System.Drawing.Point(45, 565);
			this.chCondiciones.Name = "chCondiciones";
			this.chCondiciones.Size = new System.Drawing.Size(223, 21);
			this.chCondiciones.TabIndex = 30;
			this.chCondiciones.Text = "He leído y acepto las condiciones";
			this.chCondiciones.UseVisualStyleBackColor = true;
			// 
			// linkGuia
			// 
			this.linkGuia.AutoSize = true;
			this.linkGuia.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold);
			this.linkGuia.LinkColor = System.Drawing.Color.Black;
			this.linkGuia.Location = new System.Drawing.Point(664, 13);
			this.linkGuia.Name = "linkGuia";
			this.linkGuia.Size = new System.Drawing.Size(35, 17);
			this.linkGuia.TabIndex = 31;
			this.linkGuia.TabStop = true;
			this.linkGuia.Text = "aquí";
			this.linkGuia.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkGuia_LinkClicked);
			// 
			// linkLabel1
			// 
			this.linkLabel1.AutoSize = true;
			this.linkLabel1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold);
			this.linkLabel1.LinkColor = System.Drawing.Color.Black;
			this.linkLabel1.Location = new System.Drawing.Point(650, 38);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(35, 17);
			this.linkLabel1.TabIndex = 32;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "aquí";
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// imgTelefono
			// 
			this.imgTelefono.Font = new System.Drawing.Font("Arial", 9.5F);
			this.imgTelefono.Image = global::Instalador.Properties.Resources.Phone_16x16black;
			this.imgTelefono.Location = new System.Drawing.Point(458, 65);
			this.imgTelefono.Name = "imgTelefono";
			this.imgTelefono.Size = new System.Drawing.Size(27, 23);
			this.imgTelefono.TabIndex = 33;
			this.imgTelefono.TabStop = false;
			// 
			// lblTelefono
			// 
			this.lblTelefono.AutoSize = true;
			this.lblTelefono.Font = new System.Drawing.Font("Segoe UI", 9.5F);
			this.lblTelefono.ForeColor = System.Drawing.Color.Black;
			this.lblTelefono.Location = new System.Drawing.Point(477, 63);
			this.lblTelefono.Name = "lblTelefono";
			this.lblTelefono.Size = new System.Drawing.Size(191, 17);
			this.lblTelefono.TabIndex = 34;
			this.lblTelefono.Text = "Teléfono de ayuda 900 000 000";
			// 
			// ewpanelRtf
			// 
			this.ewpanelRtf.BackColor = System.Drawing.SystemColors.Control;
			this.ewpanelRtf.Controls.Add(this.eulaRtf);
			this.ewpanelRtf.Location = new System.Drawing.Point(44, 266);
			this.ewpanelRtf.Name = "ewpanelRtf";
			this.ewpanelRtf.Size = new System.Drawing.Size(624, 293);
			this.ewpanelRtf.TabIndex = 38;
			// 
			// eulaRtf
			// 
			this.eulaRtf.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.eulaRtf.BackColor = System.Drawing.SystemColors.Control;
			this.eulaRtf.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.eulaRtf.Font = new System.Drawing.Font("Calibri", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.eulaRtf.Location = new System.Drawing.Point(8, 6);
			this.eulaRtf.Margin = new System.Windows.Forms.Padding(3, 20, 3, 3);
			this.eulaRtf.Name = "eulaRtf";
			this.eulaRtf.ReadOnly = true;
			this.eulaRtf.Size = new System.Drawing.Size(616, 287);
			this.eulaRtf.TabIndex = 36;
			this.eulaRtf.Text = "";
			// 
			// InstaladorWelcome
			// 
			this.Controls.Add(this.ewpanelRtf);
			this.Controls.Add(this.lblTelefono);
			this.Controls.Add(this.imgTelefono);
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.linkGuia);
			this.Controls.Add(this.chCondiciones);
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.lblGuia);
			this.Controls.Add(this.lblRequisitos);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.ewLblBienvenida);
			this.Name = "InstaladorWelcome";
			this.Size = new System.Drawing.Size(733, 606);
			this.Controls.SetChildIndex(this.ewLblBienvenida, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.lblRequisitos, 0);
			this.Controls.SetChildIndex(this.lblGuia, 0);
			this.Controls.SetChildIndex(this.pictureBox1, 0);
			this.Controls.SetChildIndex(this.pictureBox2, 0);
			this.Controls.SetChildIndex(this.chCondiciones, 0);
			this.Controls.SetChildIndex(this.linkGuia, 0);
			this.Controls.SetChildIndex(this.linkLabel1, 0);
			this.Controls.SetChildIndex(this.imgTelefono, 0);
			this.Controls.SetChildIndex(this.lblTelefono, 0);
			this.Controls.SetChildIndex(this.ewpanelRtf, 0);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imgTelefono)).EndInit();
			this.ewpanelRtf.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

        }
    }
}
