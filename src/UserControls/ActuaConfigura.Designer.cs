namespace Instalador.UserControls
{
    partial class ActuaConfigura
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

        private void InitializeComponent()
        {
            this.ewLabelTitulo = new System.Windows.Forms.Label();
            this.ewLblBienvenida = new System.Windows.Forms.Label();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.panelConfiguracion = new System.Windows.Forms.Panel();
            this.lblTextoTipo = new System.Windows.Forms.Label();
            this.panelTitulo4 = new PanelTitulo();
            this.cmbTipoActua = new System.Windows.Forms.ComboBox();
            this.panelServidorTerminal = new System.Windows.Forms.Panel();
            this.txtSelDirTerminal = new txtSelTerminal();
            this.panelTitulo1 = new PanelTitulo();
            this.txtRutaServidor = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.panelOrigen = new System.Windows.Forms.Panel();
            this.lblTextoOrigen = new System.Windows.Forms.Label();
            this.panelTitulo2 = new PanelTitulo();
            this.cmbOrigen = new System.Windows.Forms.ComboBox();
            this.panelRutaCd = new System.Windows.Forms.Panel();
            this.txtSelRutaOrigen = new txtSelDirectorio();
            this.label3 = new System.Windows.Forms.Label();
            this.panelCopiaSeguridad = new System.Windows.Forms.Panel();
            this.panelTitulo3 = new PanelTitulo();
            this.chkCopiaSeguridad = new System.Windows.Forms.CheckBox();
            this.panelAvanzado = new System.Windows.Forms.Panel();
            this.panelTitulo5 = new PanelTitulo();
            this.chkAvanzado = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel.SuspendLayout();
            this.panelConfiguracion.SuspendLayout();
            this.panelServidorTerminal.SuspendLayout();
            this.panelOrigen.SuspendLayout();
            this.panelRutaCd.SuspendLayout();
            this.panelCopiaSeguridad.SuspendLayout();
            this.panelAvanzado.SuspendLayout();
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
            this.ewLblBienvenida.Location = new System.Drawing.Point(26, 30);
            this.ewLblBienvenida.Name = "ewLblBienvenida";
            this.ewLblBienvenida.Size = new System.Drawing.Size(432, 37);
            this.ewLblBienvenida.TabIndex = 0;
            this.ewLblBienvenida.Text = "Configuración proceso";
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.panelConfiguracion, 0, 5);
            this.tableLayoutPanel.Controls.Add(this.panelServidorTerminal, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.panelOrigen, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.panelRutaCd, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.panelCopiaSeguridad, 0, 4);
            this.tableLayoutPanel.Controls.Add(this.panelAvanzado, 0, 1);
            this.tableLayoutPanel.Location = new System.Drawing.Point(33, 103);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 7;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(697, 502);
            this.tableLayoutPanel.TabIndex = 1;
            // 
            // panelConfiguracion
            // 
            this.panelConfiguracion.Controls.Add(this.lblTextoTipo);
            this.panelConfiguracion.Controls.Add(this.panelTitulo4);
            this.panelConfiguracion.Controls.Add(this.cmbTipoActua);
            this.panelConfiguracion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelConfiguracion.Location = new System.Drawing.Point(3, 370);
            this.panelConfiguracion.Name = "panelConfiguracion";
            this.panelConfiguracion.Size = new System.Drawing.Size(691, 120);
            this.panelConfiguracion.TabIndex = 60;
            // 
            // lblTextoTipo
            // 
            this.lblTextoTipo.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTextoTipo.Location = new System.Drawing.Point(12, 67);
            this.lblTextoTipo.Name = "lblTextoTipo";
            this.lblTextoTipo.Size = new System.Drawing.Size(659, 51);
            this.lblTextoTipo.TabIndex = 64;
            this.lblTextoTipo.Text = "explicación";
            // 
            // panelTitulo4
            // 
            this.panelTitulo4._Titulo = "Tipo actualización";
            this.panelTitulo4.AllowDrop = true;
            this.panelTitulo4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.panelTitulo4.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.panelTitulo4.Location = new System.Drawing.Point(0, 4);
            this.panelTitulo4.Margin = new System.Windows.Forms.Padding(4);
            this.panelTitulo4.Name = "panelTitulo4";
            this.panelTitulo4.Size = new System.Drawing.Size(692, 22);
            this.panelTitulo4.TabIndex = 61;
            this.panelTitulo4.TabStop = false;
            // 
            // cmbTipoActua
            // 
            this.cmbTipoActua.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTipoActua.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.cmbTipoActua.FormattingEnabled = true;
            this.cmbTipoActua.Location = new System.Drawing.Point(15, 33);
            this.cmbTipoActua.Name = "cmbTipoActua";
            this.cmbTipoActua.Size = new System.Drawing.Size(230, 25);
            this.cmbTipoActua.TabIndex = 7;
            this.cmbTipoActua.SelectedValueChanged += new System.EventHandler(this.cmbTipoActua_SelectedValueChanged);
            // 
            // panelServidorTerminal
            // 
            this.panelServidorTerminal.Controls.Add(this.txtSelDirTerminal);
            this.panelServidorTerminal.Controls.Add(this.panelTitulo1);
            this.panelServidorTerminal.Controls.Add(this.txtRutaServidor);
            this.panelServidorTerminal.Controls.Add(this.label9);
            this.panelServidorTerminal.Controls.Add(this.label2);
            this.panelServidorTerminal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelServidorTerminal.Location = new System.Drawing.Point(3, 3);
            this.panelServidorTerminal.Name = "panelServidorTerminal";
            this.panelServidorTerminal.Size = new System.Drawing.Size(691, 93);
            this.panelServidorTerminal.TabIndex = 0;
            this.panelServidorTerminal.TabStop = true;
            // 
            // txtSelDirTerminal
            // 
            this.txtSelDirTerminal.Location = new System.Drawing.Point(78, 28);
            this.txtSelDirTerminal.Name = "txtSelDirTerminal";
            this.txtSelDirTerminal.Size = new System.Drawing.Size(542, 32);
            this.txtSelDirTerminal.TabIndex = 0;
            // 
            // panelTitulo1
            // 
            this.panelTitulo1._Titulo = "Ruta a actualizar";
            this.panelTitulo1.AllowDrop = true;
            this.panelTitulo1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelTitulo1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.panelTitulo1.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.panelTitulo1.Location = new System.Drawing.Point(-1, -1);
            this.panelTitulo1.Margin = new System.Windows.Forms.Padding(4);
            this.panelTitulo1.Name = "panelTitulo1";
            this.panelTitulo1.Size = new System.Drawing.Size(692, 22);
            this.panelTitulo1.TabIndex = 21;
            this.panelTitulo1.TabStop = false;
            // 
            // txtRutaServidor
            // 
            this.txtRutaServidor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtRutaServidor.Location = new System.Drawing.Point(82, 63);
            this.txtRutaServidor.Name = "txtRutaServidor";
            this.txtRutaServidor.ReadOnly = true;
            this.txtRutaServidor.Size = new System.Drawing.Size(534, 20);
            this.txtRutaServidor.TabIndex = 1;
            this.txtRutaServidor.TabStop = false;
            // 
            // label9
            // 
            this.label9.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new System.Drawing.Point(12, 67);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(86, 17);
            this.label9.TabIndex = 40;
            this.label9.Text = "Servidor";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(12, 37);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(103, 17);
            this.label2.TabIndex = 36;
            this.label2.Text = "Terminal";
            // 
            // panelOrigen
            // 
            this.panelOrigen.Controls.Add(this.lblTextoOrigen);
            this.panelOrigen.Controls.Add(this.panelTitulo2);
            this.panelOrigen.Controls.Add(this.cmbOrigen);
            this.panelOrigen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelOrigen.Location = new System.Drawing.Point(3, 170);
            this.panelOrigen.Name = "panelOrigen";
            this.panelOrigen.Size = new System.Drawing.Size(691, 86);
            this.panelOrigen.TabIndex = 2;
            this.panelOrigen.TabStop = true;
            // 
            // lblTextoOrigen
            // 
            this.lblTextoOrigen.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTextoOrigen.Location = new System.Drawing.Point(11, 63);
            this.lblTextoOrigen.Name = "lblTextoOrigen";
            this.lblTextoOrigen.Size = new System.Drawing.Size(677, 22);
            this.lblTextoOrigen.TabIndex = 65;
            this.lblTextoOrigen.Text = "explicación";
            // 
            // panelTitulo2
            // 
            this.panelTitulo2._Titulo = "Origen de la actualización";
            this.panelTitulo2.AllowDrop = true;
            this.panelTitulo2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelTitulo2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.panelTitulo2.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.panelTitulo2.Location = new System.Drawing.Point(0, 0);
            this.panelTitulo2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelTitulo2.Name = "panelTitulo2";
            this.panelTitulo2.Size = new System.Drawing.Size(692, 22);
            this.panelTitulo2.TabIndex = 41;
            this.panelTitulo2.TabStop = false;
            // 
            // cmbOrigen
            // 
            this.cmbOrigen.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOrigen.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.cmbOrigen.FormattingEnabled = true;
            this.cmbOrigen.Location = new System.Drawing.Point(15, 30);
            this.cmbOrigen.Name = "cmbOrigen";
            this.cmbOrigen.Size = new System.Drawing.Size(230, 25);
            this.cmbOrigen.TabIndex = 0;
            this.cmbOrigen.SelectedValueChanged += new System.EventHandler(this.cmbOrigen_SelectedValueChanged);
            // 
            // panelRutaCd
            // 
            this.panelRutaCd.Controls.Add(this.txtSelRutaOrigen);
            this.panelRutaCd.Controls.Add(this.label3);
            this.panelRutaCd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelRutaCd.Location = new System.Drawing.Point(3, 262);
            this.panelRutaCd.Name = "panelRutaCd";
            this.panelRutaCd.Size = new System.Drawing.Size(691, 33);
            this.panelRutaCd.TabIndex = 3;
            this.panelRutaCd.TabStop = true;
            // 
            // txtSelRutaOrigen
            // 
            this.txtSelRutaOrigen.Location = new System.Drawing.Point(78, -1);
            this.txtSelRutaOrigen.Name = "txtSelRutaOrigen";
            this.txtSelRutaOrigen.Size = new System.Drawing.Size(543, 32);
            this.txtSelRutaOrigen.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(12, 6);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(77, 16);
            this.label3.TabIndex = 43;
            this.label3.Text = "Ruta";
            // 
            // panelCopiaSeguridad
            // 
            this.panelCopiaSeguridad.Controls.Add(this.panelTitulo3);
            this.panelCopiaSeguridad.Controls.Add(this.chkCopiaSeguridad);
            this.panelCopiaSeguridad.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelCopiaSeguridad.Location = new System.Drawing.Point(3, 301);
            this.panelCopiaSeguridad.Name = "panelCopiaSeguridad";
            this.panelCopiaSeguridad.Size = new System.Drawing.Size(691, 63);
            this.panelCopiaSeguridad.TabIndex = 4;
            this.panelCopiaSeguridad.TabStop = true;
            // 
            // panelTitulo3
            // 
            this.panelTitulo3._Titulo = "Copia de seguridad";
            this.panelTitulo3.AllowDrop = true;
            this.panelTitulo3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.panelTitulo3.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.panelTitulo3.Location = new System.Drawing.Point(-1, 4);
            this.panelTitulo3.Margin = new System.Windows.Forms.Padding(4);
            this.panelTitulo3.Name = "panelTitulo3";
            this.panelTitulo3.Size = new System.Drawing.Size(692, 22);
            this.panelTitulo3.TabIndex = 51;
            this.panelTitulo3.TabStop = false;
            // 
            // chkCopiaSeguridad
            // 
            this.chkCopiaSeguridad.AutoSize = true;
            this.chkCopiaSeguridad.Checked = true;
            this.chkCopiaSeguridad.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCopiaSeguridad.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.chkCopiaSeguridad.Location = new System.Drawing.Point(14, 34);
            this.chkCopiaSeguridad.Name = "chkCopiaSeguridad";
            this.chkCopiaSeguridad.Size = new System.Drawing.Size(191, 21);
            this.chkCopiaSeguridad.TabIndex = 0;
            this.chkCopiaSeguridad.Text = "Realizar copia de seguridad";
            this.chkCopiaSeguridad.UseVisualStyleBackColor = true;
            this.chkCopiaSeguridad.CheckedChanged += new System.EventHandler(this.chkCopiaSeguridad_CheckedChanged);
            // 
            // panelAvanzado
            // 
            this.panelAvanzado.Controls.Add(this.panelTitulo5);
            this.panelAvanzado.Controls.Add(this.chkAvanzado);
            this.panelAvanzado.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelAvanzado.Location = new System.Drawing.Point(3, 102);
            this.panelAvanzado.Name = "panelAvanzado";
            this.panelAvanzado.Size = new System.Drawing.Size(691, 62);
            this.panelAvanzado.TabIndex = 1;
            this.panelAvanzado.TabStop = true;
            // 
            // panelTitulo5
            // 
            this.panelTitulo5._Titulo = "Modo avanzado";
            this.panelTitulo5.AllowDrop = true;
            this.panelTitulo5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.panelTitulo5.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.panelTitulo5.Location = new System.Drawing.Point(-1, 4);
            this.panelTitulo5.Margin = new System.Windows.Forms.Padding(4);
            this.panelTitulo5.Name = "panelTitulo5";
            this.panelTitulo5.Size = new System.Drawing.Size(692, 22);
            this.panelTitulo5.TabIndex = 31;
            this.panelTitulo5.TabStop = false;
            // 
            // chkAvanzado
            // 
            this.chkAvanzado.AutoSize = true;
            this.chkAvanzado.Checked = true;
            this.chkAvanzado.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAvanzado.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.chkAvanzado.Location = new System.Drawing.Point(14, 33);
            this.chkAvanzado.Name = "chkAvanzado";
            this.chkAvanzado.Size = new System.Drawing.Size(196, 21);
            this.chkAvanzado.TabIndex = 0;
            this.chkAvanzado.Text = "Mostrar opciones avanzadas";
            this.chkAvanzado.UseVisualStyleBackColor = true;
            this.chkAvanzado.CheckedChanged += new System.EventHandler(this.chkAvanzado_CheckedChanged);
            // 
            // ActuaConfigura
            // 
            this.Controls.Add(this.tableLayoutPanel);
            this.Controls.Add(this.ewLblBienvenida);
            this.Name = "ActuaConfigura";
            this.Size = new System.Drawing.Size(733, 701);
            this.Enter += new System.EventHandler(this.InstaladorAvanzada_Enter);
            this.Controls.SetChildIndex(this.ewLblBienvenida, 0);
            this.Controls.SetChildIndex(this.tableLayoutPanel, 0);
            this.tableLayoutPanel.ResumeLayout(false);
            this.panelConfiguracion.ResumeLayout(false);
            this.panelServidorTerminal.ResumeLayout(false);
            this.panelServidorTerminal.PerformLayout();
            this.panelOrigen.ResumeLayout(false);
            this.panelRutaCd.ResumeLayout(false);
            this.panelCopiaSeguridad.ResumeLayout(false);
            this.panelCopiaSeguridad.PerformLayout();
            this.panelAvanzado.ResumeLayout(false);
            this.panelAvanzado.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Label ewLabelTitulo;
        private System.Windows.Forms.Label ewLblBienvenida;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.Panel panelOrigen;
        private System.Windows.Forms.Panel panelServidorTerminal;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panelRutaCd;
        private System.Windows.Forms.Panel panelCopiaSeguridad;
        private System.Windows.Forms.TextBox txtRutaServidor;
        private System.Windows.Forms.ComboBox cmbOrigen;
        private txtSelDirectorio txtSelRutaOrigen;
        private System.Windows.Forms.ComboBox cmbTipoActua;
        private System.Windows.Forms.CheckBox chkCopiaSeguridad;
        private PanelTitulo panelTitulo2;
        private PanelTitulo panelTitulo1;
        private PanelTitulo panelTitulo3;
        private System.Windows.Forms.Panel panelConfiguracion;
        private PanelTitulo panelTitulo4;
        private txtSelTerminal txtSelDirTerminal;
        private System.Windows.Forms.Label lblTextoTipo;
        private System.Windows.Forms.Panel panelAvanzado;
        private PanelTitulo panelTitulo5;
        private System.Windows.Forms.CheckBox chkAvanzado;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblTextoOrigen;
    }
}
