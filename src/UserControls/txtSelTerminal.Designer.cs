namespace Instalador.UserControls
{
    partial class txtSelTerminal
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
            this.btSel = new System.Windows.Forms.Button();
            this.txtPath = new System.Windows.Forms.ComboBox();
            this.txtPathRead = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btSel
            // 
            this.btSel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btSel.Location = new System.Drawing.Point(447, 5);
            this.btSel.Name = "btSel";
            this.btSel.Size = new System.Drawing.Size(26, 23);
            this.btSel.TabIndex = 42;
            this.btSel.Text = "...";
            this.btSel.UseVisualStyleBackColor = true;
            this.btSel.Click += new System.EventHandler(this.btSel_Click);
            // 
            // txtPath
            // 
            this.txtPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPath.FormattingEnabled = true;
            this.txtPath.Location = new System.Drawing.Point(4, 5);
            this.txtPath.Name = "txtPath";
            this.txtPath.Size = new System.Drawing.Size(437, 21);
            this.txtPath.TabIndex = 43;
            this.txtPath.SelectedIndexChanged += new System.EventHandler(this.txtPath_SelectedIndexChanged);
            this.txtPath.TextChanged += new System.EventHandler(this.txtPath_TextChanged);
            this.txtPath.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPath_KeyPress);
            this.txtPath.Leave += new System.EventHandler(this.txtPath_Leave);
            // 
            // txtPathRead
            // 
            this.txtPathRead.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPathRead.Location = new System.Drawing.Point(348, 5);
            this.txtPathRead.Name = "txtPathRead";
            this.txtPathRead.ReadOnly = true;
            this.txtPathRead.Size = new System.Drawing.Size(51, 20);
            this.txtPathRead.TabIndex = 44;
            this.txtPathRead.TabStop = false;
            this.txtPathRead.Visible = false;
            // 
            // txtSelTerminal
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.txtPathRead);
            this.Controls.Add(this.btSel);
            this.Controls.Add(this.txtPath);
            this.Name = "txtSelTerminal";
            this.Size = new System.Drawing.Size(477, 32);
            this.Load += new System.EventHandler(this.txtSelTerminal_Load);
            this.Enter += new System.EventHandler(this.txtSelTerminal_Enter);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btSel;
        private System.Windows.Forms.ComboBox txtPath;
        private System.Windows.Forms.TextBox txtPathRead;
    }
}
