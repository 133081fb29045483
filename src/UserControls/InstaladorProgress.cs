/*
 * Installation progress page. The status text and progress bar stay hidden until a caller first
 * sets them through the write-only properties. Each time the control is entered, it chooses
 * between showing the detected SQL Server edition and hiding that line, and moves the "please
 * wait" label to match. On load, it shows a stored image and, if a remote image URL is set and
 * both connectivity checks pass, replaces it with an asynchronous download from that URL.
 */
using Instalador.Clases;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Instalador.UserControls
{
    public class InstaladorProgress : InstaladorBase
    {
        #region "Controles"
            private System.Windows.Forms.Label ewLabelTitulo;
            private System.Windows.Forms.Label lblProgreso;
            public ProgressBar ewProgressBar;
            private Label lblLabel1;
            private Label lblVersionSql;
            private PictureBox pictureBox1;
            private Label lblProcesoLabel;
        #endregion

        #region "propiedades"
        /// <summary>
        /// Null or empty values are ignored, so the last non-empty URL is kept.
        /// </summary>
        public string _Url { set { if (!string.IsNullOrEmpty(value)) { _cUrl = value; } } } private string _cUrl = string.Empty;
        public string _TextProgreso
        {
            set
            {
                // Null or empty text leaves the current label text as it is; the first real text
                // also makes the label visible.
                if (!string.IsNullOrEmpty(value))
                {
                    lblProgreso.Text = value;
                    if (!lblProgreso.Visible){lblProgreso.Visible = true;}
                }
            }
        }
        public int _BarraProgreso
        {
            set
            {
                // Negative values are ignored. ProgressBar.Value throws
                // ArgumentOutOfRangeException for values above Maximum, which the designer leaves
                // at its default of 100.
                if (value >= 0)
                {
                    this.ewProgressBar.Value = value;
                    if (!ewProgressBar.Visible) {ewProgressBar.Visible = true;}
                }
            }
        }
       
        #endregion

        #region "metodos"
        public InstaladorProgress()
        {
            InitializeComponent();
            // The bar stays hidden until _BarraProgreso receives its first non-negative value.
            ewProgressBar.Visible = false;
            lblProgreso.Text = "";
        }
        
        /// <summary>
        /// Enter fires every time focus comes into the control, so the SQL Server line is
        /// recomputed on each visit.
        /// </summary>
        private void InstaladorProgress_Enter(object sender, EventArgs e)
        {
            VersionSqlServer();
        }
        #endregion

        private void VersionSqlServer()
        {
            // In these two modes the version label is hidden and lblProcesoLabel takes its place,
            // with the version label at Y 116 giving Y 119. Otherwise the label goes one row
            // lower, at Y 139.
            if (Params._Modo == Functions.OpcionInstal.Avanzado || Params._Modo == Functions.OpcionInstal.Terminal)
            {
                lblVersionSql.Visible = false;
                lblProcesoLabel.Location = new Point(lblVersionSql.Location.X, lblVersionSql.Location.Y + 3);
                lblVersionSql.Text = "";
            }
            else
            {
                var oSql = new Sqlserver();
                // oSql is passed by ref, and its _TipoSqlserver is read afterwards to build the
                // edition name.
                Functions._VersionSqlserverSO(ref oSql);
                lblVersionSql.Visible = true;
                lblVersionSql.Text = "Se realizará la instalación de " + Functions._VersionSqlserverNombre(oSql._TipoSqlserver);
                lblProcesoLabel.Location = new Point(lblVersionSql.Location.X, lblVersionSql.Location.Y + 23);
            }            
        }

        // scontro imagenes
        private Image _cUrlImagen;
        private string _cUrlImagenConex = null;
        /// <summary>
        /// Load runs once, so _Url_Imagen and _Url_Imagen_Conex must be assigned before the control
        /// first loads.
        /// </summary>
        private void InstaladorProgress_Load(object sender, EventArgs e) {CargarImagenes();}
        private void CargarImagenes()
        {
            pictureBox1.Visible = false;
            pictureBox1.Image = null;
            pictureBox1.Visible = true;
            pictureBox1.Image = _cUrlImagen;
            if (!string.IsNullOrWhiteSpace(_cUrlImagenConex) && Functions._InternetOk("https://www.google.com") && Functions._InternetOk2("https://www.google.com"))
            {
                // LoadAsync reports download failures through LoadCompleted rather than throwing,
                // so this catch only handles exceptions raised while starting the load.
                try { pictureBox1.LoadAsync(_cUrlImagenConex); } catch { pictureBox1.Image = _cUrlImagen; }
            }
        }
        #region "More"
        public System.Drawing.Image _Url_Imagen { set { _cUrlImagen = value; } }
        public string _Url_Imagen_Conex { set { _cUrlImagenConex = value; } }
        #endregion

        #region Codigo generado por el Diseñador de Windows Forms
        private void InitializeComponent()
        {
            this.ewLabelTitulo = new System.Windows.Forms.Label();
            this.lblProgreso = new System.Windows.Forms.Label();
            this.ewProgressBar = new System.Windows.Forms.ProgressBar();
            this.lblLabel1 = new System.Windows.Forms.Label();
            this.lblVersionSql = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblProcesoLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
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
            // lblProgreso
            // 
            this.lblProgreso.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProgreso.Location = new System.Drawing.Point(40, 499);
            this.lblProgreso.Name = "lblProgreso";
            this.lblProgreso.Size = new System.Drawing.Size(679, 54);
            this.lblProgreso.TabIndex = 6;
            this.lblProgreso.Text = "Descargar la guía de instalación";
            this.lblProgreso.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ewProgressBar
            // 
            this.ewProgressBar.Font = new System.Drawing.Font("Segoe UI", 9.5F);
            this.ewProgressBar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(169)))), ((int)(((byte)(64)))));
            this.ewProgressBar.Location = new System.Drawing.Point(40, 556);
            this.ewProgressBar.Name = "ewProgressBar";
            this.ewProgressBar.Size = new System.Drawing.Size(676, 20);
            this.ewProgressBar.Step = 1;
            this.ewProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.ewProgressBar.TabIndex = 7;
            // 
            // lblLabel1
            // 
            this.lblLabel1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLabel1.Location = new System.Drawing.Point(40, 93);
            this.lblLabel1.Name = "lblLabel1";
            this.lblLabel1.Size = new System.Drawing.Size(387, 18);
            this.lblLabel1.TabIndex = 27;
            this.lblLabel1.Text = "Pulsa el botón Empezar para iniciar la instalación";
            // 
            // lblVersionSql
            // 
            this.lblVersionSql.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblVersionSql.Location = new System.Drawing.Point(41, 116);
            this.lblVersionSql.Name = "lblVersionSql";
            this.lblVersionSql.Size = new System.Drawing.Size(387, 18);
            this.lblVersionSql.TabIndex = 28;
            this.lblVersionSql.Text = "Se realizará la instalación de SQL Server Express";
      //
      // pictureBox1
      //
      this.pictureBox1.Location = new System.Drawing.Point(40, 162);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(676, 333);
      this.pictureBox1.TabIndex = 29;
      this.pictureBox1.TabStop = false;
      this.pictureBox1.Visible = false;
      //
      // lblProcesoLabel
      //
      this.lblProcesoLabel.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblProcesoLabel.Location = new System.Drawing.Point(41, 139);
      this.lblProcesoLabel.Name = "lblProcesoLabel";
      this.lblProcesoLabel.Size = new System.Drawing.Size(387, 18);
      this.lblProcesoLabel.TabIndex = 30;
      this.lblProcesoLabel.Text = "El proceso puede durar varios minutos, espera por favor…";
      // 
      // InstaladorProgress
      // 
      this.Controls.Add(this.lblProcesoLabel);
      this.Controls.Add(this.pictureBox1);
      this.Controls.Add(this.lblVersionSql);
      this.Controls.Add(this.lblLabel1);
      this.Controls.Add(this.ewProgressBar);
      this.Controls.Add(this.lblProgreso);
      this.Name = "InstaladorProgress";
      this.Size = new System.Drawing.Size(733, 577);
      this.Load += new System.EventHandler(this.InstaladorProgress_Load);
      this.Enter += new System.EventHandler(this.InstaladorProgress_Enter);
      this.Controls.SetChildIndex(this.lblProgreso, 0);
      this.Controls.SetChildIndex(this.ewProgressBar, 0);
      this.Controls.SetChildIndex(this.lblLabel1, 0);
      this.Controls.SetChildIndex(this.lblVersionSql, 0);
      this.Controls.SetChildIndex(this.pictureBox1, 0);
      this.Controls.SetChildIndex(this.lblProcesoLabel, 0);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      this.ResumeLayout(false);
    }

        #endregion
    }
}
