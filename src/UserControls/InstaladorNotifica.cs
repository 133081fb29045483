/*
 * Shows the notifications choice: two radio buttons, each with a clickable text label, store
 * Requeridas or Opcionales in the shared Params._Notificaciones. ConstructorPrivado puts the
 * product name into the texts and reflects the stored choice in the buttons. It runs at
 * construction and again on every Enter, so the page picks up values set on earlier steps.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Instalador.Clases;

namespace Instalador.UserControls
{
    public class InstaladorNotifica : InstaladorBase
    {
        private Label ewLabelTitulo;
        private Label label2;
        private Label ewLblBienvenida;
        private Panel panel1;
        private Label label3;
        private Label label4;
        private Label label1;
        private RadioButton rbRequeridas;
        private RadioButton rbOpcionales;
        private Label label5;

        public InstaladorNotifica()
        {
            InitializeComponent();
            ConstructorPrivado();
        }
        /// <summary>
        /// A zero value is caught first and shows Opcionales by setting Checked directly; unlike
        /// PerformClick, this runs no Click handler, so Params keeps zero. After the first run the
        /// XXXXX marker is gone, so later runs leave label5 as it is.
        /// </summary>
        private void ConstructorPrivado()
        {
            ewLblBienvenida.Text = "Noticias en el Panel " + Params._NombreProducto;
            label5.Text = label5.Text.Replace("XXXXX", Params._NombreProducto);
            if ((int)Params._Notificaciones == 0)
            {
                rbRequeridas.Checked = false;
                rbOpcionales.Checked = true;
            }
            else if (Params._Notificaciones == eTipoNotificaciones.Opcionales)
            {
                rbOpcionales.PerformClick();
            }
            else if (Params._Notificaciones == eTipoNotificaciones.Requeridas)
            {
                rbRequeridas.PerformClick();
            }
        }
        private void rbRequeridas_Click(object sender, EventArgs e)
        {
            Params._Notificaciones = eTipoNotificaciones.Requeridas;
        }
        private void rbOpcionales_Click(object sender, EventArgs e)
        {
            Params._Notificaciones = eTipoNotificaciones.Opcionales;
        }
        /// <summary>
        /// Lets the text beside each button select it through the same Click path as the button
        /// itself.
        /// </summary>
        private void label3_Click(object sender, EventArgs e)
        {
            rbRequeridas.PerformClick();
        }
        private void label1_Click(object sender, EventArgs e)
        {
            rbOpcionales.PerformClick();
        }
        private void InstaladorNotifica_Enter(object sender, EventArgs e)
        {
            ConstructorPrivado();
            // In update runs the title moves up from y 45 to 30, and label5 moves left from x 39
            // to 33.
            if (Params._AssemblyTipo == TipoProceso.Actualizar)
            {
                ewLblBienvenida.Location = new Point(26, 30);
                label5.Location = new Point(33, 91);
            }
        }

        #region Código generado por el diseñador de componentes

        /// <summary> 
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstaladorNotifica));
            ewLabelTitulo = new Label();
            label2 = new Label();
            ewLblBienvenida = new Label();
            panel1 = new Panel();
            rbOpcionales = new RadioButton();
            rbRequeridas = new RadioButton();
            label4 = new Label();
            label1 = new Label();
            label3 = new Label();
            label5 = new Label();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // ewLabelTitulo
            // 
            ewLabelTitulo.Font = new Font("Segoe UI", 9.5F);
            ewLabelTitulo.Location = new Point(0, 0);
            ewLabelTitulo.Name = "ewLabelTitulo";
            ewLabelTitulo.Size = new System.Drawing.Size(100, 23);
            ewLabelTitulo.TabIndex = 0;
            // 
            // label2
            // 
            label2.Font = new Font("Segoe UI", 9.75F);
            label2.Location = new Point(22, 48);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(607, 92);
            label2.TabIndex = 40;
            label2.Text = resources.GetString("label2.Text");
            // 
            // ewLblBienvenida
            // 
            ewLblBienvenida.Font = new Font("Segoe UI", 20.25F);
            ewLblBienvenida.Location = new Point(33, 45);
            ewLblBienvenida.Name = "ewLblBienvenida";
            ewLblBienvenida.Size = new System.Drawing.Size(504, 55);
            ewLblBienvenida.TabIndex = 50;
            ewLblBienvenida.Text = "Noticias en el Panel Sage 50";
            // 
            // panel1
            // 
            panel1.Controls.Add(rbOpcionales);
            panel1.Controls.Add(rbRequeridas);
            panel1.Controls.Add(label4);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(label3);
            panel1.Controls.Add(label2);
            panel1.Location = new Point(38, 160);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(661, 422);
            panel1.TabIndex = 50;
            // 
            // rbOpcionales
            // 
            rbOpcionales.AutoSize = true;
            rbOpcionales.Font = new Font("Segoe UI", 9.75F);
            rbOpcionales.Location = new Point(8, 162);
            rbOpcionales.Name = "rbOpcionales";
            rbOpcionales.Size = new System.Drawing.Size(14, 13);
            rbOpcionales.TabIndex = 56;
            rbOpcionales.UseVisualStyleBackColor = true;
            rbOpcionales.Click += new EventHandler(rbOpcionales_Click);
            // 
            // rbRequeridas
            // 
            rbRequeridas.AutoSize = true;
            rbRequeridas.Font = new Font("Segoe UI", 9.75F);
            rbRequeridas.Location = new Point(8, 17);
            rbRequeridas.Name = "rbRequeridas";
            rbRequeridas.Size = new System.Drawing.Size(14, 13);
            rbRequeridas.TabIndex = 55;
            rbRequeridas.UseVisualStyleBackColor = true;
            rbRequeridas.Click += new EventHandler(rbRequeridas_Click);
            // 
            // label4
            // 
            label4.Font = new Font("Segoe UI", 9.75F);
            label4.Location = new Point(22, 196);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(607, 104);
            label4.TabIndex = 52;
            label4.Text = resources.GetString("label4.Text");
            // 
            // label1
            // 
            label1.Font = new Font("Segoe UI", 9.75F);
            label1.Location = new Point(22, 159);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(295, 25);
            label1.TabIndex = 51;
            label1.Text = "Noticias Requeridas y Opcionales";
            label1.Click += new EventHandler(label1_Click);
            // 
            // label3
            // 
            label3.Font = new Font("Segoe UI", 9.75F);
            label3.Location = new Point(22, 15);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(251, 25);
            label3.TabIndex = 50;
            label3.Text = "Noticias Requeridas";
            label3.Click += new EventHandler(label3_Click);
            // 
            // label5
            // 
            label5.Font = new Font("Segoe UI", 9.75F);
            label5.Location = new Point(39, 91);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(660, 65);
            label5.TabIndex = 53;
            label5.Text = resources.GetString("label5.Text");
            // 
            // InstaladorNotifica
            // 
            Controls.Add(label5);
            Controls.Add(panel1);
            Controls.Add(ewLblBienvenida);
            Name = "InstaladorNotifica";
            Size = new System.Drawing.Size(733, 606);
            Enter += new EventHandler(InstaladorNotifica_Enter);
            Controls.SetChildIndex(ewLblBienvenida, 0);
            Controls.SetChildIndex(panel1, 0);
            Controls.SetChildIndex(label5, 0);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
