/*
 * Wizard page where the user picks one of three install modes (Servidor, Terminal, Avanzado) and
 * enters the folder paths that mode needs. Each radio click stores the mode in _nModo and calls
 * Controles, which unchecks the other radios and shows only the matching path panel. Paths live in
 * three string fields exposed by the public properties. The fields are refreshed from the text
 * boxes on each box's Validated event, and all three again when the page loses focus. Controles
 * also runs on Load, so a _Modo set before the page loads decides what it first shows.
 */
using Instalador.Clases;
using System;
using System.Windows.Forms;
using Instalador;

namespace Instalador.UserControls
{
    public class  InstaladorTipo : InstaladorBase
    {
        /// <summary>
        /// Guard used only by rbServidor_Click; it is set once and never cleared in this class.
        /// </summary>
        bool _lSeleccionar = false;

        private Label ewLabelTitulo;
        private Label ewLblBienvenida;
        private Label label1;
        private RadioButton rbServidor;
        private RadioButton rbCliente;
        private RadioButton rbAvanzada;
        private Label label2;
        private Label label3;
        private Label label4;
        private TableLayoutPanel tableLayoutPanel;
        private Panel panelServidorRuta;
        private Panel panelServidor;
        private Panel panelTerminal;
        private Panel panelTerminalRuta;
        private Panel panelAvanzada;
        private txtSelDirectorio txtRutaInstal;
        private Label label5;
        private txtSelDirectorio txtRutaServidor;
        private Label label6;
        private txtSelDirectorio txtRutaTerminal;
        private Label label7;
        /// <summary>
        /// Backing values for the three paths; they stay empty until a property setter, a Validated
        /// handler or Leave fills them.
        /// </summary>
        string _cRutainstal = "";
        string _cRutaservidor = "";
        string _cRutaterminal = "";
        Functions.OpcionInstal _nModo = Functions.OpcionInstal.No;

        /// <summary>
        /// Like the two path properties below, the setter writes both the text box and the field so
        /// they agree, while the getter returns only the field, which lags typed text until the box
        /// validates or the page is left.
        /// </summary>
        public String _Rutainstall
        {
            get { return _cRutainstal; }
            set { txtRutaInstal._Text = value; this._cRutainstal = value; }
        }

        public String _Rutaservidor
        {
            get { return _cRutaservidor; } 
            set { txtRutaServidor._Text = value; this._cRutaservidor = value; }
        }

        public String _Rutaterminal
        {
            get { return _cRutaterminal; }
            set { txtRutaTerminal._Text = value; this._cRutaterminal = value; }
        }

        /// <summary>
        /// Setting the mode does not call Controles, so radios and panels follow it only on the
        /// next Load or radio click.
        /// </summary>
        public Functions.OpcionInstal _Modo { get { return _nModo; } set { this._nModo = value; } }

        public InstaladorTipo()
        {
            InitializeComponent();


            // Replaces label2's designer text so the product name comes from
            // Params._NombreProducto.
            label2.Text = "Instala todos los componentes necesarios para el funcionamiento de la aplicación. Una vez finalizado el proceso podrás empezar a trabajar con " + Params._NombreProducto + ".";
        }

        private void rbServidor_Click(object sender, EventArgs e)
        {
            // On the first click while the mode is still No, Controles runs with No, unchecking
            // every radio (this one included) and collapsing both path panels; only later clicks
            // set Servidor and focus its path box.
            if (_nModo == Functions.OpcionInstal.No && !_lSeleccionar)
            {
                this.Controles();
                _lSeleccionar = true;
            }
            else
            {
                _nModo = Functions.OpcionInstal.Servidor;
                this.Controles();
                txtRutaInstal.Focus();
            }
        }

        private void rbCliente_Click(object sender, EventArgs e)
        {
            _nModo = Functions.OpcionInstal.Terminal;
            this.Controles();
            txtRutaServidor.Focus();
        }

        private void rbAvanzada_Click(object sender, EventArgs e)
        {
            _nModo = Functions.OpcionInstal.Avanzado;
            this.Controles();
        }

        /// <summary>
        /// Syncs radios and path panels to _nModo. Example: Terminal sets the server-path panel to
        /// height 0 and the terminal panel to 125, which shows both the server and workstation path
        /// boxes, and unchecks Servidor and Avanzado. Any mode other than No, Servidor or Terminal
        /// takes the last branch and hides both path panels.
        /// </summary>
        private void Controles()
        {
            if (_nModo == Functions.OpcionInstal.No)
            {
                rbAvanzada.Checked = false;
                this.rbCliente.Checked = false;
                this.rbServidor.Checked = false;

                panelServidorRuta.Height = 0;
                panelTerminalRuta.Height = 0;
            }
            else
            {
                if (_nModo == Functions.OpcionInstal.Servidor)
                {
                    panelServidorRuta.Height = 65;
                    panelTerminalRuta.Height = 0;
                    rbAvanzada.Checked = false;
                    this.rbCliente.Checked = false;
                }
                else
                {
                    if (_nModo == Functions.OpcionInstal.Terminal)
                    {
                        panelServidorRuta.Height = 0;
                        panelTerminalRuta.Height = 125;
                        rbAvanzada.Checked = false;
                        this.rbServidor.Checked = false;
                    }
                    else
                    {
                        panelServidorRuta.Height = 0;
                        panelTerminalRuta.Height = 0;
                        this.rbCliente.Checked = false;
                        this.rbServidor.Checked = false;
                    }
                }
            }
        }

        private void txtRutaInstal_Validated(object sender, EventArgs e)
        {
            _cRutainstal = txtRutaInstal._Text;
        }

        private void txtRutaServidor_Validated(object sender, EventArgs e)
        {
            _cRutaservidor = txtRutaServidor._Text;
        }

        private void txtRutaTerminal_Validated(object sender, EventArgs e)
        {
            _cRutaterminal = txtRutaTerminal._Text;
        }

        /// <summary>
        /// Copies all three boxes at once so text typed without a Validated event still reaches the
        /// fields.
        /// </summary>
        private void InstaladorTipo_Leave(object sender, EventArgs e)
        {
            _cRutainstal = txtRutaInstal._Text;
            _cRutaservidor = txtRutaServidor._Text;
            _cRutaterminal = txtRutaTerminal._Text;
        }

        private void InstaladorTipo_Load(object sender, EventArgs e)
        {
            this.Controles();
        }

        /// <summary>
        /// Builds a one-column table with rows 0 to 4: server option, its path panel, terminal
        /// option, its two-path panel, advanced option.
        /// </summary>
        private void InitializeComponent()
        {
			this.ewLabelTitulo = new System.Windows.Forms.Label();
			this.ewLblBienvenida = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.rbServidor = new System.Windows.Forms.RadioButton();
			this.rbCliente = new System.Windows.Forms.RadioButton();
			this.rbAvanzada = new System.Windows.Forms.RadioButton();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.panelServidor = new System.Windows.Forms.Panel();
			this.panelServidorRuta = new System.Windows.Forms.Panel();
			this.label5 = new System.Windows.Forms.Label();
			this.txtRutaInstal = new Instalador.txtSelDirectorio();
			this.panelTerminal = new System.Windows.Forms.Panel();
			this.panelTerminalRuta = new System.Windows.Forms.Panel();
			this.txtRutaTerminal = new Instalador.txtSelDirectorio();
			this.label7 = new System.Windows.Forms.Label();
			this.txtRutaServidor = new Instalador.txtSelDirectorio();
			this.label6 = new System.Windows.Forms.Label();
			this.panelAvanzada = new System.Windows.Forms.Panel();
			this.tableLayoutPanel.SuspendLayout();
			this.panelServidorRuta.SuspendLayout();
			this.panelServidor.SuspendLayout();
			this.panelTerminal.SuspendLayout();
			this.panelTerminalRuta.SuspendLayout();
			this.panelAvanzada.SuspendLayout();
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
			this.ewLblBienvenida.Text = "Tipo de instalación";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(40, 101);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(628, 23);
			this.label1.TabIndex = 5;
			this.label1.Text = "¿Qué deseas instalar?";
			// 
			// rbServidor
			// 
			this.rbServidor.AutoSize = true;
			this.rbServidor.Font = new System.Drawing.Font("Segoe UI", 9.75F);
			this.rbServidor.Location = new System.Drawing.Point(3, 3);
			this.rbServidor.Name = "rbServidor";
			this.rbServidor.Size = new System.Drawing.Size(189, 21);
			this.rbServidor.TabIndex = 35;
			this.rbServidor.TabStop = true;
			this.rbServidor.Text = "Quiero instalar el programa";
			this.rbServidor.UseVisualStyleBackColor = true;
			this.rbServidor.Click += new System.EventHandler(this.rbServidor_Click);
			// 
			// rbCliente
			// 
			this.rbCliente.AutoSize = true;
			this.rbCliente.Font = new System.Drawing.Font("Segoe UI", 9.75F);
			this.rbCliente.Location = new System.Drawing.Point(3, 3);
			this.rbCliente.Name = "rbCliente";
			this.rbCliente.Size = new System.Drawing.Size(186, 21);
			this.rbCliente.TabIndex = 39;
			this.rbCliente.TabStop = true;
			this.rbCliente.Text = "Puesto de trabajo adicional";
			this.rbCliente.UseVisualStyleBackColor = true;
			this.rbCliente.Click += new System.EventHandler(this.rbCliente_Click);
			// 
			// rbAvanzada
			// 
			this.rbAvanzada.AutoSize = true;
			this.rbAvanzada.Font = new System.Drawing.Font("Segoe UI", 9.75F);
			this.rbAvanzada.Location = new System.Drawing.Point(3, 3);
			this.rbAvanzada.Name = "rbAvanzada";
			this.rbAvanzada.Size = new System.Drawing.Size(146, 21);
			this.rbAvanzada.TabIndex = 45;
			this.rbAvanzada.TabStop = true;
			this.rbAvanzada.Text = "Instalación avanzada";
			this.rbAvanzada.UseVisualStyleBackColor = true;
			this.rbAvanzada.Click += new System.EventHandler(this.rbAvanzada_Click);
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label2.Location = new System.Drawing.Point(21, 27);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(564, 49);
			this.label2.TabIndex = 36;
			this.label2.Text = "Instala todos los componentes necesarios para el funcionamiento de la aplicación" +
    ". Una vez finalizado el proceso podrás empezar a trabajar con Contaria.";
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label3.Location = new System.Drawing.Point(21, 27);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(564, 59);
			this.label3.TabIndex = 40;
			this.label3.Text = "Instala los componentes necesarios de la aplicación para su funcionamiento en un" +
    " puesto de trabajo adicional de la red local. En el terminal no se instalará la" +
    " base de datos.";
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label4.Location = new System.Drawing.Point(21, 27);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(564, 59);
			this.label4.TabIndex = 46;
			this.label4.Text = "Instala los componentes de la aplicación de forma selectiva. Requiere unos conoc" +
    "imientos técnicos avanzados en la gestión de base de datos.";
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.ColumnCount = 1;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.Controls.Add(this.panelServidorRuta, 0, 1);
			this.tableLayoutPanel.Controls.Add(this.panelServidor, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.panelTerminal, 0, 2);
			this.tableLayoutPanel.Controls.Add(this.panelTerminalRuta, 0, 3);
			this.tableLayoutPanel.Controls.Add(this.panelAvanzada, 0, 4);
			this.tableLayoutPanel.Location = new System.Drawing.Point(43, 146);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 5;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.Size = new System.Drawing.Size(655, 457);
			this.tableLayoutPanel.TabIndex = 41;
			// 
			// panelServidor
			// 
			this.panelServidor.Controls.Add(this.label2);
			this.panelServidor.Controls.Add(this.rbServidor);
			this.panelServidor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelServidor.Location = new System.Drawing.Point(3, 3);
			this.panelServidor.Name = "panelServidor";
			this.panelServidor.Size = new System.Drawing.Size(649, 75);
			this.panelServidor.TabIndex = 0;
			// 
			// panelServidorRuta
			// 
			this.panelServidorRuta.Controls.Add(this.label5);
			this.panelServidorRuta.Controls.Add(this.txtRutaInstal);
			this.panelServidorRuta.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelServidorRuta.Location = new System.Drawing.Point(3, 84);
			this.panelServidorRuta.Name = "panelServidorRuta";
			this.panelServidorRuta.Size = new System.Drawing.Size(649, 75);
			this.panelServidorRuta.TabIndex = 39;
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label5.Location = new System.Drawing.Point(21, 2);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(132, 20);
			this.label5.TabIndex = 37;
			this.label5.Text = "Ruta de la instalación";
			// 
			// txtRutaInstal
			// 
			this.txtRutaInstal.Location = new System.Drawing.Point(20, 22);
			this.txtRutaInstal.Name = "txtRutaInstal";
			this.txtRutaInstal.Size = new System.Drawing.Size(477, 32);
			this.txtRutaInstal.TabIndex = 38;
			this.txtRutaInstal.Validated += new System.EventHandler(this.txtRutaInstal_Validated);
			// 
			// panelTerminal
			// 
			this.panelTerminal.Controls.Add(this.rbCliente);
			this.panelTerminal.Controls.Add(this.label3);
			this.panelTerminal.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelTerminal.Location = new System.Drawing.Point(3, 165);
			this.panelTerminal.Name = "panelTerminal";
			this.panelTerminal.Size = new System.Drawing.Size(649, 90);
			this.panelTerminal.TabIndex = 40;
			// 
			// panelTerminalRuta
			// 
			this.panelTerminalRuta.Controls.Add(this.txtRutaTerminal);
			this.panelTerminalRuta.Controls.Add(this.label7);
			this.panelTerminalRuta.Controls.Add(this.txtRutaServidor);
			this.panelTerminalRuta.Controls.Add(this.label6);
			this.panelTerminalRuta.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelTerminalRuta.Location = new System.Drawing.Point(3, 261);
			this.panelTerminalRuta.Name = "panelTerminalRuta";
			this.panelTerminalRuta.Size = new System.Drawing.Size(649, 135);
			this.panelTerminalRuta.TabIndex = 41;
			// 
			// txtRutaTerminal
			// 
			this.txtRutaTerminal.Location = new System.Drawing.Point(20, 88);
			this.txtRutaTerminal.Name = "txtRutaTerminal";
			this.txtRutaTerminal.Size = new System.Drawing.Size(477, 32);
			this.txtRutaTerminal.TabIndex = 44;
			this.txtRutaTerminal.Validated += new System.EventHandler(this.txtRutaTerminal_Validated);
			// 
			// label7
			// 
			this.label7.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label7.Location = new System.Drawing.Point(21, 64);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(262, 20);
			this.label7.TabIndex = 43;
			this.label7.Text = "Ruta del puesto de trabajo adicional";
			// 
			// txtRutaServidor
			// 
			this.txtRutaServidor.Location = new System.Drawing.Point(20, 28);
			this.txtRutaServidor.Name = "txtRutaServidor";
			this.txtRutaServidor.Size = new System.Drawing.Size(477, 32);
			this.txtRutaServidor.TabIndex = 42;
			this.txtRutaServidor.Validated += new System.EventHandler(this.txtRutaServidor_Validated);
			// 
			// label6
			// 
			this.label6.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label6.Location = new System.Drawing.Point(21, 5);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(132, 20);
			this.label6.TabIndex = 41;
			this.label6.Text = "Ruta del servidor";
			// 
			// panelAvanzada
			// 
			this.panelAvanzada.Controls.Add(this.rbAvanzada);
			this.panelAvanzada.Controls.Add(this.label4);
			this.panelAvanzada.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelAvanzada.Location = new System.Drawing.Point(3, 402);
			this.panelAvanzada.Name = "panelAvanzada";
			this.panelAvanzada.Size = new System.Drawing.Size(649, 70);
			this.panelAvanzada.TabIndex = 42;
			// 
			// InstaladorTipo
			// 
			this.Controls.Add(this.tableLayoutPanel);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.ewLblBienvenida);
			this.Name = "InstaladorTipo";
			this.Size = new System.Drawing.Size(733, 606);
			this.Load += new System.EventHandler(this.InstaladorTipo_Load);
			this.Leave += new System.EventHandler(this.InstaladorTipo_Leave);
			this.Controls.SetChildIndex(this.ewLblBienvenida, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.tableLayoutPanel, 0);
			this.tableLayoutPanel.ResumeLayout(false);
			this.panelServidorRuta.ResumeLayout(false);
			this.panelServidor.ResumeLayout(false);
			this.panelServidor.PerformLayout();
			this.panelTerminal.ResumeLayout(false);
			this.panelTerminal.PerformLayout();
			this.panelTerminalRuta.ResumeLayout(false);
			this.panelAvanzada.ResumeLayout(false);
			this.panelAvanzada.PerformLayout();
			this.ResumeLayout(false);

        }
    }
}
