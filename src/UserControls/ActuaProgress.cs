/*
 * Drives an installer progress screen. On construction, an ActuaGrupos panel is docked over the
 * whole control, hiding the progress widgets until _Iniciar is set to true. Callers then push the
 * message text and bar values through write-only properties, and each widget is made visible when
 * it receives its first accepted value. On Load, the picture box shows the supplied image. If a
 * connection image URL is set and both Functions checks pass, an asynchronous load of that URL
 * then replaces the image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Instalador.Clases;

namespace Instalador.UserControls
{
    public class ActuaProgress : InstaladorBase
    {
        private ActuaGrupos _ActuaGrupos;
        private Image _cUrlImagen;
        private string _cUrlImagenConex;
        private Label ewLabelTitulo;
        private Label lblProgreso;
        public ProgressBar ewProgressBar;
        private Label label1;
        private PictureBox pictureBox1;

        private string _cUrl = string.Empty;

        /// <summary>
        /// Null or empty values are ignored, so an earlier URL is kept.
        /// </summary>
        public string _Url
        {
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _cUrl = value;
                }
            }
        }

        public Image _Url_Imagen
        {
            set { _cUrlImagen = value; }
        }

        public string _Url_Imagen_Conex
        {
            set { _cUrlImagenConex = value; }
        }

        /// <summary>
        /// Empty text leaves the previous message in place. The first non-empty text also makes the
        /// label visible.
        /// </summary>
        public string _TextProgreso
        {
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    lblProgreso.Text = value;
                    if (!lblProgreso.Visible)
                    {
                        lblProgreso.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Negative values are ignored. The first accepted value reveals the bar, which the
        /// constructor hides.
        /// </summary>
        public int _BarraProgreso
        {
            set
            {
                if (value >= 0)
                {
                    ewProgressBar.Value = value;
                    if (!ewProgressBar.Visible)
                    {
                        ewProgressBar.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Only true has an effect: it hides the covering panel so the widgets beneath show, and
        /// Refresh repaints at once. False does nothing, so this cannot bring the panel back.
        /// </summary>
        public bool _Iniciar
        {
            set
            {
                if (value)
                {
                    _ActuaGrupos.Visible = false;
                    Refresh();
                }
            }
        }

        public ActuaProgress()
        {
            InitializeComponent();

            ewProgressBar.Visible = false;
            lblProgreso.Text = "";
            Cargar();
        }

        /// <summary>
        /// Because the panel is added after InitializeComponent, docked to fill and brought to
        /// front, it covers every designer widget.
        /// </summary>
        private void Cargar()
        {
            _ActuaGrupos = new ActuaGrupos();
            _ActuaGrupos.MinimumSize = Size;
            _ActuaGrupos.Size = Size;
            _ActuaGrupos.BackColor = Color.White;
            _ActuaGrupos.Dock = DockStyle.Fill;
            Controls.Add(_ActuaGrupos);
            _ActuaGrupos.Visible = true;
            _ActuaGrupos.BringToFront();
        }

        private void InstaladorProgress_Enter(object sender, EventArgs e)
        {
        }

        private void InstaladorProgress_Load(object sender, EventArgs e)
        {
            CargarImagenes();
        }

        private void CargarImagenes()
        {
            // forzar refresco de imagen
            pictureBox1.Visible = false;
            pictureBox1.Image = null;
            pictureBox1.Visible = true;
            pictureBox1.Image = _cUrlImagen;

            // The online image replaces the static one only when a URL is set and both checks
            // return true. If starting the load throws, the static image is restored.
            if (!string.IsNullOrWhiteSpace(_cUrlImagenConex))
            {
                if (Functions._InternetOk("https://www.google.com") && Functions._InternetOk2("https://www.google.com"))
                {
                    try
                    {
                        pictureBox1.LoadAsync(_cUrlImagenConex);
                    }
                    catch
                    {
                        pictureBox1.Image = _cUrlImagen;
                    }
                }
            }
        }

        #region Designer

        private void InitializeComponent()
        {
            this.ewLabelTitulo = new System.Windows.Forms.Label();
            this.lblProgreso = new System.Windows.Forms.Label();
            this.ewProgressBar = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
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
            this.lblProgreso.Location = new System.Drawing.Point(40, 485);
            this.lblProgreso.Name = "lblProgreso";
            this.lblProgreso.Size = new System.Drawing.Size(679, 54);
            this.lblProgreso.TabIndex = 6;
            this.lblProgreso.Text = "Descargar la guía de instalación";
            this.lblProgreso.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            // 
            // ewProgressBar
            // 
            this.ewProgressBar.Font = new System.Drawing.Font("Segoe UI", 9.5F);
            this.ewProgressBar.ForeColor = System.Drawing.Color.FromArgb(65, 169, 64);
            this.ewProgressBar.Location = new System.Drawing.Point(40, 545);
            this.ewProgressBar.Name = "ewProgressBar";
            this.ewProgressBar.Size = new System.Drawing.Size(676, 20);
            this.ewProgressBar.Step = 1;
            this.ewProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.ewProgressBar.TabIndex = 7;

            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(40, 100);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(387, 18);
            this.label1.TabIndex = 28;
            this.label1.Text = "El proceso puede durar varios minutos, espera por favor…";

            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(40, 145);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(665, 337);
            this.pictureBox1.TabIndex = 29;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;

            // 
            // ActuaProgress
            // 
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ewProgressBar);
            this.Controls.Add(this.lblProgreso);
            this.Name = "ActuaProgress";
            this.Size = new System.Drawing.Size(733, 577);
            this.Load += new System.EventHandler(this.InstaladorProgress_Load);
            this.Enter += new System.EventHandler(this.InstaladorProgress_Enter);
            this.Controls.SetChildIndex(this.lblProgreso, 0);
            this.Controls.SetChildIndex(this.ewProgressBar, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.pictureBox1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
