/*
 * Shows the starting page of an update: the installed version, the version to install, a message
 * with the number of company groups to update and, in advanced mode, a grid listing those groups.
 * The constructor builds the grid columns by hand and then fills the page through CargarDatos.
 * CargarDatos runs again each time the control receives focus through Enter, so the text follows
 * changes made in Params between steps. Every value shown is read from Params, and the grid cannot
 * be edited.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Management;
using System.Security.Principal;

namespace Instalador.UserControls
{
    public class ActuaGrupos : ActuaBase
    {
        /// <summary>
        /// Height of panelGrupoEmpresa as set in the designer (220), saved so that advanced mode
        /// can restore it after CargarDatos has shrunk the panel to 0.
        /// </summary>
        Int32 _PanelGruposSize;
        #region Constructores y Metodos Privados
        public ActuaGrupos()
        {
            InitializeComponent();
            ConstructorPrivado();
        }
        private void InstaladorAvanzada_Enter(object sender, EventArgs e)
        {
            CargarDatos();
        }

        private void ConstructorPrivado()
        {
            ewLblBienvenida.Text = Instalador.Clases.Params._ObtenerTextoActua("Actualización") + " " + Instalador.Clases.Params._NombreProducto;
            // Read here, before the CargarDatos call at the end of this method, because that call
            // may already set the height to 0.
            _PanelGruposSize = panelGrupoEmpresa.Height;

            // Columns are defined only in code; with AutoGenerateColumns off, the bound list does
            // not add a column for each of its public properties.
            this.gridGruposEmpresa.AutoGenerateColumns = false;
            this.gridGruposEmpresa.AllowUserToAddRows = false;
            this.gridGruposEmpresa.AllowUserToDeleteRows = false;
            this.gridGruposEmpresa.AllowUserToResizeColumns = false;
            this.gridGruposEmpresa.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;

            DataGridViewTextBoxColumn column0 = new DataGridViewTextBoxColumn();
            column0.Name = "codigo";
            column0.HeaderText = "Código";
            // DataPropertyName ties each column to a property of the items in
            // Params._GruposDetalle, so these names must match that type.
            column0.DataPropertyName = "_codigo";
            this.gridGruposEmpresa.Columns.Add(column0);
            
            DataGridViewTextBoxColumn column1 = new DataGridViewTextBoxColumn();
            column1.Name = "nombre";
            column1.HeaderText = "Nombre";
            column1.DataPropertyName = "_nombre";
            column1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.gridGruposEmpresa.Columns.Add(column1);

            DataGridViewTextBoxColumn column2 = new DataGridViewTextBoxColumn();
            column2.Name = "pripal";
            column2.HeaderText = "Ppal.";
            column2.DataPropertyName = "_pripal";
            column2.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            column2.Visible = false;
            this.gridGruposEmpresa.Columns.Add(column2);

            DataGridViewTextBoxColumn column4 = new DataGridViewTextBoxColumn();
            column4.Name = "numejer";
            column4.HeaderText = "Ejercicios";
            column4.DataPropertyName = "_numejer";
            column4.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.gridGruposEmpresa.Columns.Add(column4);

            DataGridViewTextBoxColumn column5 = new DataGridViewTextBoxColumn();
            column5.Name = "ejermin";
            column5.HeaderText = "Inicial";
            column5.DataPropertyName = "_ejermin";
            column5.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.gridGruposEmpresa.Columns.Add(column5);

            DataGridViewTextBoxColumn column6 = new DataGridViewTextBoxColumn();
            column6.Name = "ejermax";
            column6.HeaderText = "Final";
            column6.DataPropertyName = "_ejermax";
            column6.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.gridGruposEmpresa.Columns.Add(column6);

            // Widths are looked up by the column Name given above; nombre gets no width because
            // its Fill mode takes the space the other columns leave.
            this.gridGruposEmpresa.Columns["codigo"].Width = 60;
            this.gridGruposEmpresa.Columns["numejer"].Width = 70;
            this.gridGruposEmpresa.Columns["pripal"].Width = 40;
            this.gridGruposEmpresa.Columns["ejermin"].Width = 50;
            this.gridGruposEmpresa.Columns["ejermax"].Width = 50;

            // Every column is read-only, so the grid only displays the groups.
            foreach (DataGridViewColumn column in this.gridGruposEmpresa.Columns)
            {
                column.ReadOnly = true;
            }

            // Fills the page once at construction; the Enter handler repeats this later.
            CargarDatos();
        }

        private void CargarDatos()
        {
            gridGruposEmpresa.DataSource = Clases.Params._GruposDetalle;
            gridGruposEmpresa.Refresh();
            
            lblVersionAct.Text = Clases.Params._versionCd;
            lblVersionIns.Text = Clases.Params._versionInstalacion;

            lblLabel1.Text = "Pulsa el botón Empezar para iniciar la " + Clases.Params._ObtenerTextoActua("actualización") + ".";

            // Outside advanced mode, the grid is hidden by setting its panel height to 0 and only
            // a count is shown. The plural text is used only when there is more than one group, so
            // a count of 1, and also 0, takes the singular wording.
            if (!Clases.Params._ActuaAvanzado)
            {
                if (Clases.Params._GruposDetalle.Count > 1)
                {
                    lblGrupos.Text = "Se " + Clases.Params._ObtenerTextoActua("actualizarán") + " " + Clases.Params._GruposDetalle.Count.ToString() + " grupos de empresa.";
                }
                else
                {
                    lblGrupos.Text = "Se " + Clases.Params._ObtenerTextoActua("actualizará") + " " + Clases.Params._GruposDetalle.Count.ToString() + " grupo de empresa.";
                }
                panelGrupoEmpresa.Height = 0;
            }
            else
            {
                lblGrupos.Text = "A continuación se muestran los grupos de empresa a " + Clases.Params._ObtenerTextoActua("actualizar") + ".";
                // Restores the saved height, which undoes the collapse if an earlier load ran in
                // non-advanced mode.
                panelGrupoEmpresa.Height = _PanelGruposSize;
            }
        }

        #endregion

        #region Componentes
        private System.Windows.Forms.Label ewLabelTitulo;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.Panel panelGrupoEmpresa;
        private System.Windows.Forms.Label label7;
        private Instalador.Clases.ewgridBase gridGruposEmpresa;
        private PanelTitulo panelTitulo2;
        private System.Windows.Forms.Panel panelConfiguracion;
        private PanelTitulo panelTitulo4;
        private System.Windows.Forms.Label lblVersionAct;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblVersionIns;
        private System.Windows.Forms.Label lblGrupos;
        private System.Windows.Forms.Label lblLabel1;
        private System.Windows.Forms.Label ewLblBienvenida;

        /// <summary>
        /// Designer layout: the group panel sits in row 1 and the versions panel in row 4 of the
        /// table. The Enter handler that reloads the data is wired near the end, and the
        /// SetChildIndex calls bring each top-level control to the front in turn, leaving the
        /// welcome label frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.ewLabelTitulo = new System.Windows.Forms.Label();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.panelGrupoEmpresa = new System.Windows.Forms.Panel();
            this.gridGruposEmpresa = new Instalador.Clases.ewgridBase();
            this.panelTitulo2 = new Instalador.UserControls.PanelTitulo();
            this.panelConfiguracion = new System.Windows.Forms.Panel();
            this.lblVersionAct = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblVersionIns = new System.Windows.Forms.Label();
            this.panelTitulo4 = new Instalador.UserControls.PanelTitulo();
            this.label7 = new System.Windows.Forms.Label();
            this.lblGrupos = new System.Windows.Forms.Label();
            this.lblLabel1 = new System.Windows.Forms.Label();
            this.ewLblBienvenida = new System.Windows.Forms.Label();
            this.tableLayoutPanel.SuspendLayout();
            this.panelGrupoEmpresa.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridGruposEmpresa)).BeginInit();
            this.panelConfiguracion.SuspendLayout();
            this.SuspendLayout();
            // 
            // ewLabelTitulo
            // 
            this.ewLabelTitulo.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Regular);
            this.ewLabelTitulo.Location = new System.Drawing.Point(0, 0);
            this.ewLabelTitulo.Name = "ewLabelTitulo";
            this.ewLabelTitulo.Size = new System.Drawing.Size(100, 23);
            this.ewLabelTitulo.TabIndex = 0;
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.panelGrupoEmpresa, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.panelConfiguracion, 0, 4);
            this.tableLayoutPanel.Location = new System.Drawing.Point(33, 154);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 5;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(663, 411);
            this.tableLayoutPanel.TabIndex = 54;
            // 
            // panelGrupoEmpresa
            // 
            this.panelGrupoEmpresa.Controls.Add(this.gridGruposEmpresa);
            this.panelGrupoEmpresa.Controls.Add(this.panelTitulo2);
            this.panelGrupoEmpresa.Location = new System.Drawing.Point(3, 3);
            this.panelGrupoEmpresa.Name = "panelGrupoEmpresa";
            this.panelGrupoEmpresa.Size = new System.Drawing.Size(657, 220);
            this.panelGrupoEmpresa.TabIndex = 39;
            // 
            // gridGruposEmpresa
            // 
            this.gridGruposEmpresa._ColorBorde = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(83)))), ((int)(((byte)(74)))));
            this.gridGruposEmpresa._ColorDisabled = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(227)))), ((int)(((byte)(227)))));
            this.gridGruposEmpresa._ColorFondoClaro = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(83)))), ((int)(((byte)(74)))));
            this.gridGruposEmpresa._ColorFondoOscuro = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(83)))), ((int)(((byte)(74)))));
            this.gridGruposEmpresa._ColorFuente = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.gridGruposEmpresa._ColorResalte = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(83)))), ((int)(((byte)(74)))));
            this.gridGruposEmpresa.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.gridGruposEmpresa.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gridGruposEmpresa.DefaultCellStyle = dataGridViewCellStyle1;
            this.gridGruposEmpresa.EnableHeadersVisualStyles = false;
            this.gridGruposEmpresa.Font = new System.Drawing.Font("Segoe UI", 9.5F);
            this.gridGruposEmpresa.Location = new System.Drawing.Point(14, 26);
            this.gridGruposEmpresa.Name = "gridGruposEmpresa";
            this.gridGruposEmpresa.RowHeadersVisible = false;
            this.gridGruposEmpresa.Size = new System.Drawing.Size(636, 188);
            this.gridGruposEmpresa.TabIndex = 1;
            // 
            // panelTitulo2
            // 
            this.panelTitulo2._Titulo = "Grupos de empresa";
            this.panelTitulo2.AllowDrop = true;
            this.panelTitulo2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelTitulo2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.panelTitulo2.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.panelTitulo2.Location = new System.Drawing.Point(0, 0);
            this.panelTitulo2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelTitulo2.Name = "panelTitulo2";
            this.panelTitulo2.Size = new System.Drawing.Size(660, 21);
            this.panelTitulo2.TabIndex = 0;
            // 
            // panelConfiguracion
            // 
            this.panelConfiguracion.Controls.Add(this.lblVersionAct);
            this.panelConfiguracion.Controls.Add(this.label1);
            this.panelConfiguracion.Controls.Add(this.lblVersionIns);
            this.panelConfiguracion.Controls.Add(this.panelTitulo4);
            this.panelConfiguracion.Controls.Add(this.label7);
            this.panelConfiguracion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelConfiguracion.Location = new System.Drawing.Point(3, 229);
            this.panelConfiguracion.Name = "panelConfiguracion";
            this.panelConfiguracion.Size = new System.Drawing.Size(657, 179);
            this.panelConfiguracion.TabIndex = 42;
            // 
            // lblVersionAct
            // 
            this.lblVersionAct.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.lblVersionAct.Location = new System.Drawing.Point(153, 59);
            this.lblVersionAct.Name = "lblVersionAct";
            this.lblVersionAct.Size = new System.Drawing.Size(135, 20);
            this.lblVersionAct.TabIndex = 64;
            this.lblVersionAct.Text = "XX.XXX.XX";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.label1.Location = new System.Drawing.Point(11, 59);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(135, 20);
            this.label1.TabIndex = 63;
            this.label1.Text = "Versión actualización";
            // 
            // lblVersionIns
            // 
            this.lblVersionIns.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.lblVersionIns.Location = new System.Drawing.Point(153, 31);
            this.lblVersionIns.Name = "lblVersionIns";
            this.lblVersionIns.Size = new System.Drawing.Size(135, 20);
            this.lblVersionIns.TabIndex = 62;
            this.lblVersionIns.Text = "XX.XXX.XXX";
            // 
            // panelTitulo4
            // 
            this.panelTitulo4._Titulo = "Versiones";
            this.panelTitulo4.AllowDrop = true;
            this.panelTitulo4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.panelTitulo4.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.panelTitulo4.Location = new System.Drawing.Point(0, 4);
            this.panelTitulo4.Margin = new System.Windows.Forms.Padding(4);
            this.panelTitulo4.Name = "panelTitulo4";
            this.panelTitulo4.Size = new System.Drawing.Size(661, 22);
            this.panelTitulo4.TabIndex = 61;
            // 
            // label7
            // 
            this.label7.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.label7.Location = new System.Drawing.Point(11, 31);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(135, 20);
            this.label7.TabIndex = 43;
            this.label7.Text = "Versión instalada";
            // 
            // lblGrupos
            // 
            this.lblGrupos.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.lblGrupos.Location = new System.Drawing.Point(40, 93);
            this.lblGrupos.Name = "lblGrupos";
            this.lblGrupos.Size = new System.Drawing.Size(501, 18);
            this.lblGrupos.TabIndex = 56;
            this.lblGrupos.Text = "A continuación se muestran los grupos de empresa a actualizar.";
            // 
            // lblLabel1
            // 
            this.lblLabel1.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.lblLabel1.Location = new System.Drawing.Point(40, 118);
            this.lblLabel1.Name = "lblLabel1";
            this.lblLabel1.Size = new System.Drawing.Size(387, 18);
            this.lblLabel1.TabIndex = 55;
            this.lblLabel1.Text = "Pulsa el botón Empezar para iniciar la actualización.";
            // 
            // ewLblBienvenida
            // 
            this.ewLblBienvenida.Font = new System.Drawing.Font("Segoe UI", 20.25F);
            this.ewLblBienvenida.Location = new System.Drawing.Point(26, 30);
            this.ewLblBienvenida.Name = "ewLblBienvenida";
            this.ewLblBienvenida.Size = new System.Drawing.Size(432, 37);
            this.ewLblBienvenida.TabIndex = 57;
            this.ewLblBienvenida.Text = "Iniciar actualización";
            // 
            // ActuaGrupos
            // 
            this.Controls.Add(this.ewLblBienvenida);
            this.Controls.Add(this.lblGrupos);
            this.Controls.Add(this.lblLabel1);
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "ActuaGrupos";
            this.Size = new System.Drawing.Size(726, 593);
            this.Enter += new System.EventHandler(this.InstaladorAvanzada_Enter);
            this.Controls.SetChildIndex(this.tableLayoutPanel, 0);
            this.Controls.SetChildIndex(this.lblLabel1, 0);
            this.Controls.SetChildIndex(this.lblGrupos, 0);
            this.Controls.SetChildIndex(this.ewLblBienvenida, 0);
            this.tableLayoutPanel.ResumeLayout(false);
            this.panelGrupoEmpresa.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridGruposEmpresa)).EndInit();
            this.panelConfiguracion.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
