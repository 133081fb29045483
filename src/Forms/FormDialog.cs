/*
 * Gives dialogs a button row that switches by `_ReadOnly`: Aceptar and Cancelar (DialogResult OK
 * and Cancel) for editing, or a single Salir button for read-only. The constructor hooks Load, and
 * the Load handler applies that rule first, then restyles the buttons and lays Salir over
 * Cancelar. `_ReadOnly` therefore has to be set before the form loads; later changes take effect
 * only through another call to `EvaluarVisibilidadBotones`.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Instalador.Forms
{
    public partial class FormDialog : Form
    {
        /// <summary>
        /// Read only by EvaluarVisibilidadBotones, so assigning it has no visible effect until that
        /// method runs again.
        /// </summary>
        public bool _ReadOnly = false;
        public Button _Aceptar { get { return btDocAceptar1; } }
        public Button _Cancelar { get { return btDocCancelar1; } }
        public Button _Salir { get { return btSalir1; } }

        public FormDialog()
        {
            InitializeComponent();
            this.Load += new EventHandler(FormDialog_Load);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
        }

        private void FormDialog_Load(object sender, EventArgs e)
        {
            this.EvaluarVisibilidadBotones();
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.MaximizeBox = false;
            this.BackColor = Color.White;
            // Estilo botones y colores fijos:
            this.btDocAceptar1.Size = new Size(120, 42); 
            this.btDocAceptar1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter; 
            this.btDocCancelar1.Size = new Size(120, 42); 
            this.btDocCancelar1.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter; 
            this.btDocCancelar1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            // Flat style with a zero border lets the solid green and grey back colours fill each
            // button; only Aceptar also gets white text.
            this.btDocAceptar1.FlatStyle = FlatStyle.Flat;
            this.btDocAceptar1.BackColor = System.Drawing.Color.FromArgb(65, 169, 64);
            this.btDocAceptar1.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.btDocAceptar1.FlatAppearance.BorderSize = 0;
            this.btDocCancelar1.FlatStyle = FlatStyle.Flat;
            this.btDocCancelar1.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.btDocCancelar1.FlatAppearance.BorderSize = 0;
            // Ajustes para el botón Salir (modo solo lectura)
            this.btSalir1.Size = new Size(99, 44);
            // Right-aligns Salir with Cancelar: with the designer values X is 161 + (120 - 99) =
            // 182 and Y stays 220, so the narrower button ends at the same right edge.
            this.btSalir1.Location = new Point(btDocCancelar1.Location.X + (btDocCancelar1.Width - btSalir1.Width),
                                               btDocCancelar1.Location.Y);
            this.btSalir1.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btSalir1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

        }

        /// <summary>
        /// Alterna visibilidad entre Aceptar/Cancelar (modo edición) y Salir (solo lectura).
        /// </summary>
        /// <param name="habilitarBotones">
        /// Permite habilitar el panel contenedor de los botones y ajustar su estado.
        /// </param>
        protected void EvaluarVisibilidadBotones(bool habilitarBotones = false)
        {
            // Aceptar and Cancelar are shown exactly when Salir is hidden, so only one set is
            // visible at a time.
            this.btDocAceptar1.Visible = !this._ReadOnly;
            this.btDocCancelar1.Visible = !this._ReadOnly;
            this.btSalir1.Visible = this._ReadOnly;

            // Without the argument only visibility changes; the Enabled states and the parent are
            // left as they are.
            if (habilitarBotones)
            {
                bool hayAccion = !_ReadOnly;
                // Habilitar el panel contenedor si está deshabilitado
                if (hayAccion)
                {
                    // Only a Panel parent is switched on; a disabled parent of any other type,
                    // including the form itself, stays disabled.
                    if (this.btDocAceptar1.Parent != null && this.btDocAceptar1.Parent is Panel &&
                        !this.btDocAceptar1.Parent.Enabled)
                    {
                        this.btDocAceptar1.Parent.Enabled = true;
                    }
                }
                else
                {
                    if (this.btSalir1.Parent != null && this.btSalir1.Parent is Panel &&
                        !this.btSalir1.Parent.Enabled)
                    {
                        this.btSalir1.Parent.Enabled = true;
                    }
                }

                this.btDocAceptar1.Enabled = hayAccion;
                this.btDocCancelar1.Enabled = hayAccion;
                this.btSalir1.Enabled = !hayAccion;
            }
        }
    }
}
