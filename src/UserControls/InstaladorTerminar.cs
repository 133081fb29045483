/*
 * Final wizard page. Assigning _Instalar chooses between a success panel and an error panel and
 * fills in the error details. On failure the error box shows the contents of the installer's log
 * file, or the error message if the log is empty, and clickable labels open the installer log and
 * the SQL Server setup log. The checkbox keeps _OpenApplication in step with the user's choice.
 * Clicking the icon raises _Click_OpenApplication with true.
 */
using Instalador.Clases;

using System;
using System.Drawing;
using System.Windows.Forms;

namespace Instalador.UserControls
{
    public class InstaladorTerminar : InstaladorBase
    {
        #region "Controles"
        private Label ewLabelTitulo;
        private Label lblLabel1;
        private Label label1;
        private CheckBox checkBox1;
        private PictureBox pictureBox1;
        private Panel panelOk;
        private Panel panelError;
        private Label lblError1;
        private Label lblError2;
        private TextBox txtBoxError;
        private Label label2;
        private LinkLabel linkGuia;
        private Label lblGuia;
        private Panel panelFileLog;
        private Label lblFileLog;
        private Label lblTextFileLog;
        private Label lblInstalSql;
        private Label lblRegistroSQL;
#endregion
        #region "Propiedades"
        protected internal delegate void _Click_OpenApplication_Handler(bool tlClose);
        protected internal event _Click_OpenApplication_Handler _Click_OpenApplication;

        public bool _OpenApplication { get { return _lOpen; } set { _lOpen = value; } }
        /// <summary>
        /// Every assignment calls DefinirTextos right away, so this should be set after
        /// construction, once the install result is final.
        /// </summary>
        public Instalador.Clases.Instalar _Instalar { set { _oInstalar = value; DefinirTextos(); } }
        public string _Url { set { _cUrl = value; } }
        private string _cUrl = "https://ayuda.example/Default.htm";
        private bool _lOpen = true;
        private Instalador.Clases.Instalar _oInstalar;
        #endregion

        public InstaladorTerminar()
        {
            InitializeComponent();
            // The embedded icon resource is converted to a bitmap for the PictureBox.
            this.pictureBox1.Image = Instalador.Properties.Resources.Privolia.ToBitmap();
            this.lblError2.ForeColor = System.Drawing.Color.Red;
            // Replaces the designer text so the checkbox names the product.
            this.checkBox1.Text = "Iniciar ahora " + Params._NombreProducto;
            this.lblTextFileLog.Text = "";
            this.lblFileLog.Text = "";
            lblRegistroSQL.Visible = false;
            lblInstalSql.Visible = false;
        }

        private void DefinirTextos() {
            // A null result counts as a failure: with no Instalar assigned, the error panel shows
            // with empty message and log boxes.
            bool lOk = !(_oInstalar == null || _oInstalar._ExisteError);
            // Both panels are moved to the same spot, overriding the designer positions, so
            // whichever one is visible appears in the same place.
            panelOk.Location=new Point(29,100);
            panelError.Location = new Point(29, 100);
            panelOk.Visible = lOk;
            panelError.Visible= !lOk;
            lblError2.Text = "";
            txtBoxError.Text = "";
            if (_oInstalar != null) {
                this.lblError2.Text = _oInstalar._MsgError;
                this.txtBoxError.Text = CapturarLog();
                // When the log file reads as blank, the error message is shown in the box instead.
                if (string.IsNullOrWhiteSpace(txtBoxError.Text)) { txtBoxError.Text = _oInstalar._MsgError; }
            }
            // The SQL log labels are only switched on here and never switched off, so once shown
            // they stay visible if _Instalar is assigned again.
            if (!lOk && !string.IsNullOrWhiteSpace(Params._LogInstalSql))
            {
                lblRegistroSQL.Visible = true;
                lblInstalSql.Visible = true;
                lblInstalSql.Text = Params._LogInstalSql;
            }
        }

        /// <summary>
        /// Expects _oInstalar to be non-null; DefinirTextos checks this before calling. The log
        /// path labels are filled only when the file has content, otherwise they keep their empty
        /// text from the constructor.
        /// </summary>
        private string CapturarLog() {
            var cFichero = Functions._ReadFile(_oInstalar._logFile, null);
            if (string.IsNullOrWhiteSpace(cFichero)) {return "";}
            lblTextFileLog.Text = "Fichero registro:";
            lblFileLog.Text = _oInstalar._logFile;
            return cFichero;
        }
        #region "Eventos Controles"

        private void pictureBox1_Click(object sender, EventArgs e) {_Click_OpenApplication(true);}
        private void pictureBox1_MouseHover(object sender, EventArgs e) {this.Cursor = Cursors.Hand;}
        private void pictureBox1_MouseLeave(object sender, EventArgs e) {this.Cursor = Cursors.Default;}
        /// <summary>
        /// _lOpen starts as true, which matches the checkbox's designer default of Checked.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e){_lOpen = checkBox1.Checked;}
        private void linkGuia_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(_cUrl)) {Functions.OpenUrl(_cUrl);}
        }

        private void lblFileLog_Click(object sender, EventArgs e)
        {
            // Reads _oInstalar._logFile, so this assumes _Instalar has been assigned before the
            // label is clicked.
            Functions._OpenFileFolderLog(e, _oInstalar._logFile);
        }

        private void lblInstalSql_Click(object sender, EventArgs e) { Functions._OpenFileFolderLog(e, Params._LogInstalSql); }
        #endregion

        #region Codigo generado por el Diseñador de Windows Forms
        private void InitializeComponent()
        {
            this.ewLabelTitulo = new System.Windows.Forms.Label();
            this.lblLabel1 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panelOk = new System.Windows.Forms.Panel();
            this.linkGuia = new System.Windows.Forms.LinkLabel();
            this.lblGuia = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.panelError = new System.Windows.Forms.Panel();
            this.txtBoxError = new System.Windows.Forms.TextBox();
            this.lblError1 = new System.Windows.Forms.Label();
            this.lblError2 = new System.Windows.Forms.Label();
            this.panelFileLog = new System.Windows.Forms.Panel();
            this.lblInstalSql = new System.Windows.Forms.Label();
            this.lblRegistroSQL = new System.Windows.Forms.Label();
            this.lblFileLog = new System.Windows.Forms.Label();
            this.lblTextFileLog = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panelOk.SuspendLayout();
            this.panelError.SuspendLayout();
            this.panelFileLog.SuspendLayout();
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
            // lblLabel1
            // 
            this.lblLabel1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLabel1.Location = new System.Drawing.Point(12, 13);
            this.lblLabel1.Name = "lblLabel1";
            this.lblLabel1.Size = new System.Drawing.Size(387, 18);
            this.lblLabel1.TabIndex = 26;
            this.lblLabel1.Text = "El proceso de instalación ha finalizado con éxito";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(12, 46);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(387, 18);
            this.label1.TabIndex = 27;
            this.label1.Text = "Dispone de un acceso directo a la aplicación en el escritorio";
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox1.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.checkBox1.Location = new System.Drawing.Point(114, 153);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(99, 21);
            this.checkBox1.TabIndex = 28;
            this.checkBox1.Text = "Iniciar ahora";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(159, 87);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(49, 50);
            this.pictureBox1.TabIndex = 29;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            this.pictureBox1.MouseLeave += new System.EventHandler(this.pictureBox1_MouseLeave);
            this.pictureBox1.MouseHover += new System.EventHandler(this.pictureBox1_MouseHover);
            // 
            // panelOk
            // 
            this.panelOk.Controls.Add(this.linkGuia);
            this.panelOk.Controls.Add(this.lblGuia);
            this.panelOk.Controls.Add(this.label2);
            this.panelOk.Controls.Add(this.lblLabel1);
            this.panelOk.Controls.Add(this.checkBox1);
            this.panelOk.Controls.Add(this.pictureBox1);
            this.panelOk.Controls.Add(this.label1);
            this.panelOk.Location = new System.Drawing.Point(28, 125);
            this.panelOk.Name = "panelOk";
            this.panelOk.Size = new System.Drawing.Size(586, 405);
            this.panelOk.TabIndex = 30;
            // 
            // linkGuia
            // 
            this.linkGuia.AutoSize = true;
            this.linkGuia.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold);
            this.linkGuia.LinkColor = System.Drawing.Color.Black;
            this.linkGuia.Location = new System.Drawing.Point(163, 277);
            this.linkGuia.Name = "linkGuia";
            this.linkGuia.Size = new System.Drawing.Size(35, 17);
            this.linkGuia.TabIndex = 35;
            this.linkGuia.TabStop = true;
            this.linkGuia.Text = "aquí";
            this.linkGuia.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkGuia_LinkClicked);
            // 
            // lblGuia
            // 
            this.lblGuia.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblGuia.Location = new System.Drawing.Point(12, 277);
            this.lblGuia.Name = "lblGuia";
            this.lblGuia.Size = new System.Drawing.Size(197, 18);
            this.lblGuia.TabIndex = 34;
            this.lblGuia.Text = "Resuelve cualquier duda ";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(10, 234);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(387, 30);
            this.label2.TabIndex = 30;
            this.label2.Text = "¿Necesitas ayuda sobre la aplicación?";
            // 
            // panelError
            // 
            this.panelError.Controls.Add(this.txtBoxError);
            this.panelError.Controls.Add(this.lblError1);
            this.panelError.Controls.Add(this.lblError2);
            this.panelError.Location = new System.Drawing.Point(620, 138);
            this.panelError.Name = "panelError";
            this.panelError.Size = new System.Drawing.Size(661, 285);
            this.panelError.TabIndex = 31;
            this.panelError.Visible = false;
            // 
            // txtBoxError
            // 
            this.txtBoxError.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtBoxError.Location = new System.Drawing.Point(14, 89);
            this.txtBoxError.Multiline = true;
            this.txtBoxError.Name = "txtBoxError";
            this.txtBoxError.ReadOnly = true;
            this.txtBoxError.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtBoxError.Size = new System.Drawing.Size(612, 185);
            this.txtBoxError.TabIndex = 28;
            this.txtBoxError.TabStop = false;
            // 
            // lblError1
            // 
            this.lblError1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblError1.Location = new System.Drawing.Point(12, 13);
            this.lblError1.Name = "lblError1";
            this.lblError1.Size = new System.Drawing.Size(387, 18);
            this.lblError1.TabIndex = 26;
            this.lblError1.Text = "El proceso de instalación ha finalizado con incidencias.";
            // 
            // lblError2
            // 
            this.lblError2.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblError2.Location = new System.Drawing.Point(12, 44);
            this.lblError2.Name = "lblError2";
            this.lblError2.Size = new System.Drawing.Size(614, 38);
            this.lblError2.TabIndex = 27;
            this.lblError2.Text = "Código de error XXX: No dispone de internet";
            // 
            // panelFileLog
            // 
            this.panelFileLog.Controls.Add(this.lblInstalSql);
            this.panelFileLog.Controls.Add(this.lblRegistroSQL);
            this.panelFileLog.Controls.Add(this.lblFileLog);
            this.panelFileLog.Controls.Add(this.lblTextFileLog);
            this.panelFileLog.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelFileLog.Location = new System.Drawing.Point(0, 441);
            this.panelFileLog.Name = "panelFileLog";
            this.panelFileLog.Size = new System.Drawing.Size(733, 113);
            this.panelFileLog.TabIndex = 32;
            // 
            // lblInstalSql
            // 
            this.lblInstalSql.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.lblInstalSql.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInstalSql.ForeColor = System.Drawing.Color.Blue;
            this.lblInstalSql.Location = new System.Drawing.Point(40, 72);
            this.lblInstalSql.Name = "lblInstalSql";
            this.lblInstalSql.Size = new System.Drawing.Size(564, 39);
            this.lblInstalSql.TabIndex = 32;
            this.lblInstalSql.Text = "Fichero log sqlserver";
            this.lblInstalSql.Click += new System.EventHandler(this.lblInstalSql_Click);
            // 
            // lblRegistroSQL
            // 
            this.lblRegistroSQL.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRegistroSQL.Location = new System.Drawing.Point(40, 55);
            this.lblRegistroSQL.Name = "lblRegistroSQL";
            this.lblRegistroSQL.Size = new System.Drawing.Size(387, 18);
            this.lblRegistroSQL.TabIndex = 31;
            this.lblRegistroSQL.Text = "Fichero registro instalación SQLSERVER:";
            // 
            // lblFileLog
            // 
            this.lblFileLog.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.lblFileLog.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFileLog.ForeColor = System.Drawing.Color.Blue;
            this.lblFileLog.Location = new System.Drawing.Point(40, 20);
            this.lblFileLog.Name = "lblFileLog";
            this.lblFileLog.Size = new System.Drawing.Size(564, 39);
            this.lblFileLog.TabIndex = 0;
            this.lblFileLog.Text = "Fichero log";
            this.lblFileLog.Click += new System.EventHandler(this.lblFileLog_Click);
            // 
            // lblTextFileLog
            // 
            this.lblTextFileLog.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTextFileLog.Location = new System.Drawing.Point(40, 3);
            this.lblTextFileLog.Name = "lblTextFileLog";
            this.lblTextFileLog.Size = new System.Drawing.Size(387, 18);
            this.lblTextFileLog.TabIndex = 30;
            this.lblTextFileLog.Text = "Fichero registro:";
            // 
            // InstaladorTerminar
            // 
            this.Controls.Add(this.panelFileLog);
            this.Controls.Add(this.panelError);
            this.Controls.Add(this.panelOk);
            this.Name = "InstaladorTerminar";
            this.Size = new System.Drawing.Size(733, 554);
            this.Controls.SetChildIndex(this.panelOk, 0);
            this.Controls.SetChildIndex(this.panelError, 0);
            this.Controls.SetChildIndex(this.panelFileLog, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panelOk.ResumeLayout(false);
            this.panelOk.PerformLayout();
            this.panelError.ResumeLayout(false);
            this.panelError.PerformLayout();
            this.panelFileLog.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
