namespace Instalador.UserControls
{
    partial class ActuaTerminar
    {
        private void InitializeComponent()
        {
            this.ewLabelTitulo = new System.Windows.Forms.Label();
            this.panelError = new System.Windows.Forms.Panel();
            this.txtBoxError = new System.Windows.Forms.TextBox();
            this.lblError1 = new System.Windows.Forms.Label();
            this.lblError2 = new System.Windows.Forms.Label();
            this.panelFileLog = new System.Windows.Forms.Panel();
            this.lblFileUpdatesLog = new System.Windows.Forms.Label();
            this.lblLabelFileUpdates = new System.Windows.Forms.Label();
            this.lblFileWarningLog = new System.Windows.Forms.Label();
            this.lblLabelFileWarnings = new System.Windows.Forms.Label();
            this.lblFileLog = new System.Windows.Forms.Label();
            this.lblTextFileLog = new System.Windows.Forms.Label();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.panelServicios = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.panelIcono = new System.Windows.Forms.Panel();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panelPie = new System.Windows.Forms.Panel();
            this.linkGuia = new System.Windows.Forms.LinkLabel();
            this.chkNovedades = new System.Windows.Forms.CheckBox();
            this.lblGuia = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.panelAddons = new System.Windows.Forms.Panel();
            this.lblAddonsBase = new System.Windows.Forms.Label();
            this.panelCabecera = new System.Windows.Forms.Panel();
            this.lblRecuerde = new System.Windows.Forms.Label();
            this.lblLabel1 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panelError.SuspendLayout();
            this.panelFileLog.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.panelServicios.SuspendLayout();
            this.panelIcono.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panelPie.SuspendLayout();
            this.panelAddons.SuspendLayout();
            this.panelCabecera.SuspendLayout();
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
            // panelError
            // 
            this.panelError.Controls.Add(this.txtBoxError);
            this.panelError.Controls.Add(this.lblError1);
            this.panelError.Controls.Add(this.lblError2);
            this.panelError.Location = new System.Drawing.Point(638, 125);
            this.panelError.Name = "panelError";
            this.panelError.Size = new System.Drawing.Size(661, 285);
            this.panelError.TabIndex = 2;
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
            this.lblError1.Text = "El proceso de actualización ha finalizado con incidencias.";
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
            this.panelFileLog.Controls.Add(this.lblFileUpdatesLog);
            this.panelFileLog.Controls.Add(this.lblLabelFileUpdates);
            this.panelFileLog.Controls.Add(this.lblFileWarningLog);
            this.panelFileLog.Controls.Add(this.lblLabelFileWarnings);
            this.panelFileLog.Controls.Add(this.lblFileLog);
            this.panelFileLog.Controls.Add(this.lblTextFileLog);
            this.panelFileLog.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelFileLog.Location = new System.Drawing.Point(0, 524);
            this.panelFileLog.Name = "panelFileLog";
            this.panelFileLog.Size = new System.Drawing.Size(870, 102);
            this.panelFileLog.TabIndex = 3;
            // 
            // lblFileUpdatesLog
            // 
            this.lblFileUpdatesLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFileUpdatesLog.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFileUpdatesLog.ForeColor = System.Drawing.Color.Blue;
            this.lblFileUpdatesLog.Location = new System.Drawing.Point(200, 73);
            this.lblFileUpdatesLog.Name = "lblFileUpdatesLog";
            this.lblFileUpdatesLog.Size = new System.Drawing.Size(664, 19);
            this.lblFileUpdatesLog.TabIndex = 34;
            this.lblFileUpdatesLog.Text = "Fichero updates log";
            this.lblFileUpdatesLog.Visible = false;
            this.lblFileUpdatesLog.Click += new System.EventHandler(this.lblFileUpdatesLog_Click);
            // 
            // lblLabelFileUpdates
            // 
            this.lblLabelFileUpdates.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLabelFileUpdates.ForeColor = System.Drawing.Color.Red;
            this.lblLabelFileUpdates.Location = new System.Drawing.Point(40, 75);
            this.lblLabelFileUpdates.Name = "lblLabelFileUpdates";
            this.lblLabelFileUpdates.Size = new System.Drawing.Size(161, 18);
            this.lblLabelFileUpdates.TabIndex = 33;
            this.lblLabelFileUpdates.Text = "Fichero registro updates:";
            this.lblLabelFileUpdates.Visible = false;
            // 
            // lblFileWarningLog
            // 
            this.lblFileWarningLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFileWarningLog.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFileWarningLog.ForeColor = System.Drawing.Color.Blue;
            this.lblFileWarningLog.Location = new System.Drawing.Point(200, 52);
            this.lblFileWarningLog.Name = "lblFileWarningLog";
            this.lblFileWarningLog.Size = new System.Drawing.Size(667, 18);
            this.lblFileWarningLog.TabIndex = 32;
            this.lblFileWarningLog.Text = "Fichero warnings log";
            this.lblFileWarningLog.Visible = false;
            this.lblFileWarningLog.Click += new System.EventHandler(this.lblFileWarningLog_Click);
            this.lblFileWarningLog.MouseLeave += new System.EventHandler(this.lblFileWarningLog_MouseLeave);
            this.lblFileWarningLog.MouseHover += new System.EventHandler(this.lblFileWarningLog_MouseHover);
            // 
            // lblLabelFileWarnings
            // 
            this.lblLabelFileWarnings.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLabelFileWarnings.ForeColor = System.Drawing.Color.Red;
            this.lblLabelFileWarnings.Location = new System.Drawing.Point(40, 52);
            this.lblLabelFileWarnings.Name = "lblLabelFileWarnings";
            this.lblLabelFileWarnings.Size = new System.Drawing.Size(161, 18);
            this.lblLabelFileWarnings.TabIndex = 31;
            this.lblLabelFileWarnings.Text = "Fichero registro warnings:";
            this.lblLabelFileWarnings.Visible = false;
            // 
            // lblFileLog
            // 
            this.lblFileLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFileLog.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFileLog.ForeColor = System.Drawing.Color.Blue;
            this.lblFileLog.Location = new System.Drawing.Point(40, 23);
            this.lblFileLog.Name = "lblFileLog";
            this.lblFileLog.Size = new System.Drawing.Size(701, 32);
            this.lblFileLog.TabIndex = 0;
            this.lblFileLog.Text = "Fichero log";
            this.lblFileLog.Click += new System.EventHandler(this.lblFileLog_Click_1);
            this.lblFileLog.MouseLeave += new System.EventHandler(this.lblFileLog_MouseLeave);
            this.lblFileLog.MouseHover += new System.EventHandler(this.lblFileLog_MouseHover);
            // 
            // lblTextFileLog
            // 
            this.lblTextFileLog.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTextFileLog.Location = new System.Drawing.Point(40, 5);
            this.lblTextFileLog.Name = "lblTextFileLog";
            this.lblTextFileLog.Size = new System.Drawing.Size(387, 18);
            this.lblTextFileLog.TabIndex = 30;
            this.lblTextFileLog.Text = "Fichero registro:";
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.panelServicios, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.panelIcono, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.panelPie, 0, 4);
            this.tableLayoutPanel.Controls.Add(this.panelAddons, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.panelCabecera, 0, 0);
            this.tableLayoutPanel.Location = new System.Drawing.Point(28, 125);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 5;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(584, 393);
            this.tableLayoutPanel.TabIndex = 4;
            // 
            // panelServicios
            // 
            this.panelServicios.Controls.Add(this.label3);
            this.panelServicios.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelServicios.Location = new System.Drawing.Point(3, 134);
            this.panelServicios.Name = "panelServicios";
            this.panelServicios.Size = new System.Drawing.Size(578, 27);
            this.panelServicios.TabIndex = 4;
            this.panelServicios.TabStop = true;
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(12, 2);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(505, 18);
            this.label3.TabIndex = 36;
            this.label3.Text = "Realizar la actualización desde el servidor para instalar los servicios necesarios.";
            // 
            // panelIcono
            // 
            this.panelIcono.Controls.Add(this.checkBox1);
            this.panelIcono.Controls.Add(this.pictureBox1);
            this.panelIcono.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelIcono.Location = new System.Drawing.Point(3, 167);
            this.panelIcono.Name = "panelIcono";
            this.panelIcono.Size = new System.Drawing.Size(578, 86);
            this.panelIcono.TabIndex = 2;
            this.panelIcono.TabStop = true;
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox1.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.checkBox1.Location = new System.Drawing.Point(87, 64);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(99, 21);
            this.checkBox1.TabIndex = 30;
            this.checkBox1.Text = "Iniciar ahora";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(132, 4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(49, 50);
            this.pictureBox1.TabIndex = 31;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // panelPie
            // 
            this.panelPie.Controls.Add(this.linkGuia);
            this.panelPie.Controls.Add(this.chkNovedades);
            this.panelPie.Controls.Add(this.lblGuia);
            this.panelPie.Controls.Add(this.label2);
            this.panelPie.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelPie.Location = new System.Drawing.Point(3, 259);
            this.panelPie.Name = "panelPie";
            this.panelPie.Size = new System.Drawing.Size(578, 135);
            this.panelPie.TabIndex = 3;
            this.panelPie.TabStop = true;
            // 
            // linkGuia
            // 
            this.linkGuia.AutoSize = true;
            this.linkGuia.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold);
            this.linkGuia.LinkColor = System.Drawing.Color.Black;
            this.linkGuia.Location = new System.Drawing.Point(161, 89);
            this.linkGuia.Name = "linkGuia";
            this.linkGuia.Size = new System.Drawing.Size(35, 17);
            this.linkGuia.TabIndex = 4;
            this.linkGuia.TabStop = true;
            this.linkGuia.Text = "aquí";
            this.linkGuia.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkGuia_LinkClicked);
            // 
            // chkNovedades
            // 
            this.chkNovedades.AutoSize = true;
            this.chkNovedades.Checked = true;
            this.chkNovedades.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkNovedades.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.chkNovedades.Location = new System.Drawing.Point(15, 10);
            this.chkNovedades.Name = "chkNovedades";
            this.chkNovedades.Size = new System.Drawing.Size(265, 21);
            this.chkNovedades.TabIndex = 35;
            this.chkNovedades.Text = "Presentar mejoras de la versión";
            this.chkNovedades.UseVisualStyleBackColor = true;
            this.chkNovedades.CheckedChanged += new System.EventHandler(this.chkNovedades_CheckedChanged);
            // 
            // lblGuia
            // 
            this.lblGuia.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblGuia.Location = new System.Drawing.Point(12, 89);
            this.lblGuia.Name = "lblGuia";
            this.lblGuia.Size = new System.Drawing.Size(197, 18);
            this.lblGuia.TabIndex = 37;
            this.lblGuia.Text = "Resuelve cualquier duda ";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(10, 46);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(387, 30);
            this.label2.TabIndex = 36;
            this.label2.Text = "¿Necesitas ayuda sobre la aplicación?";
            // 
            // panelAddons
            // 
            this.panelAddons.Controls.Add(this.lblAddonsBase);
            this.panelAddons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelAddons.Location = new System.Drawing.Point(3, 101);
            this.panelAddons.Name = "panelAddons";
            this.panelAddons.Size = new System.Drawing.Size(578, 27);
            this.panelAddons.TabIndex = 1;
            this.panelAddons.TabStop = true;
            // 
            // lblAddonsBase
            // 
            this.lblAddonsBase.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAddonsBase.Location = new System.Drawing.Point(12, 2);
            this.lblAddonsBase.Name = "lblAddonsBase";
            this.lblAddonsBase.Size = new System.Drawing.Size(563, 18);
            this.lblAddonsBase.TabIndex = 36;
            this.lblAddonsBase.Text = "Al finalizar se instalarán automáticamente los add-ons base para el correcto funcionamiento.";
            // 
            // panelCabecera
            // 
            this.panelCabecera.Controls.Add(this.lblRecuerde);
            this.panelCabecera.Controls.Add(this.lblLabel1);
            this.panelCabecera.Controls.Add(this.label1);
            this.panelCabecera.Location = new System.Drawing.Point(3, 3);
            this.panelCabecera.Name = "panelCabecera";
            this.panelCabecera.Size = new System.Drawing.Size(578, 92);
            this.panelCabecera.TabIndex = 0;
            this.panelCabecera.TabStop = true;
            // 
            // lblRecuerde
            // 
            this.lblRecuerde.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRecuerde.Location = new System.Drawing.Point(12, 73);
            this.lblRecuerde.Name = "lblRecuerde";
            this.lblRecuerde.Size = new System.Drawing.Size(563, 18);
            this.lblRecuerde.TabIndex = 43;
            this.lblRecuerde.Text = "Recuerde reiniciar Sage 50 para actualizar los cambios de la nueva versión.";
            // 
            // lblLabel1
            // 
            this.lblLabel1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLabel1.Location = new System.Drawing.Point(12, 11);
            this.lblLabel1.Name = "lblLabel1";
            this.lblLabel1.Size = new System.Drawing.Size(387, 18);
            this.lblLabel1.TabIndex = 41;
            this.lblLabel1.Text = "El proceso de actualización ha finalizado con éxito.";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(12, 42);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(387, 18);
            this.label1.TabIndex = 42;
            this.label1.Text = "Se ha actualizado a la versión XX.XX.XXX.XX";
            // 
            // ActuaTerminar
            // 
            this.Controls.Add(this.tableLayoutPanel);
            this.Controls.Add(this.panelFileLog);
            this.Controls.Add(this.panelError);
            this.Name = "ActuaTerminar";
            this.Size = new System.Drawing.Size(870, 626);
            this.Controls.SetChildIndex(this.panelError, 0);
            this.Controls.SetChildIndex(this.panelFileLog, 0);
            this.Controls.SetChildIndex(this.tableLayoutPanel, 0);
            this.panelError.ResumeLayout(false);
            this.panelError.PerformLayout();
            this.panelFileLog.ResumeLayout(false);
            this.tableLayoutPanel.ResumeLayout(false);
            this.panelServicios.ResumeLayout(false);
            this.panelIcono.ResumeLayout(false);
            this.panelIcono.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panelPie.ResumeLayout(false);
            this.panelPie.PerformLayout();
            this.panelAddons.ResumeLayout(false);
            this.panelCabecera.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label ewLabelTitulo;
        private System.Windows.Forms.Panel panelError;
        private System.Windows.Forms.Label lblError1;
        private System.Windows.Forms.Label lblError2;
        private System.Windows.Forms.TextBox txtBoxError;
        private System.Windows.Forms.Panel panelFileLog;
        private System.Windows.Forms.Label lblFileLog;
        private System.Windows.Forms.Label lblTextFileLog;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.Panel panelCabecera;
        private System.Windows.Forms.Label lblLabel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panelIcono;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel panelPie;
        private System.Windows.Forms.LinkLabel linkGuia;
        private System.Windows.Forms.CheckBox chkNovedades;
        private System.Windows.Forms.Label lblGuia;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panelAddons;
        private System.Windows.Forms.Label lblAddonsBase;
        private System.Windows.Forms.Panel panelServicios;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblRecuerde;
        private System.Windows.Forms.Label lblFileWarningLog;
        private System.Windows.Forms.Label lblLabelFileWarnings;
        private System.Windows.Forms.Label lblFileUpdatesLog;
        private System.Windows.Forms.Label lblLabelFileUpdates;
    }
}
