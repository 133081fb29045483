/*
 * A folder-picking control made of a text box and a "..." button. The button opens one reused
 * folder dialog, seeded with the typed path when that folder exists. A confirmed choice is written
 * back through _Text, which trims the value and raises _Evento_Seleccion_Realizada only when the
 * text really changes. Leaving the text box raises the same event every time, with the text as
 * typed.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace Instalador
{
    /// <summary>
    /// Caja de texto de una carpeta con el botón que abre el diálogo de selección.
    /// </summary>
    public partial class txtSelDirectorio : UserControl
    {
        /// <summary>
        /// One dialog serves every click, so when the typed text is not an existing folder the
        /// dialog opens on whatever SelectedPath it kept from the previous choice.
        /// </summary>
        private FolderBrowserDialog _FolderBrowserDialog = new FolderBrowserDialog();
        private string _cTitulo = "";
        public delegate void Delegar_Seleccion_Realizada(object sender, string tcRuta);
        /// <summary>
        /// Subscribers get the text box's current text; through _Text it is trimmed, but on Leave
        /// it is exactly what the user typed.
        /// </summary>
        public event Delegar_Seleccion_Realizada _Evento_Seleccion_Realizada;

        public txtSelDirectorio()
        {
            InitializeComponent();
        }

        private void Lanzar_Evento_Seleccion_Realizada()
        {
            _Evento_Seleccion_Realizada?.Invoke(this, txtPath.Text);
        }

        private void btSel_Click(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(txtPath.Text) && Directory.Exists(txtPath.Text))
            {
                _FolderBrowserDialog.SelectedPath = txtPath.Text;
            }
            // The description is set on every click, so a change to _Titulo shows the next time
            // the dialog opens.
            _FolderBrowserDialog.Description = _Titulo;
            if (_FolderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                // Going through _Text applies trimming and the change check, so choosing the
                // folder already shown raises no event.
                _Text = _FolderBrowserDialog.SelectedPath;
            }
        }

        [Bindable(false), Category("Varios"), DefaultValue(""), Description("Título para folderdialog"), Localizable(true), Browsable(true)]
        public string _Titulo
        {
            get { return _cTitulo; }
            set { _cTitulo = value; }
        }

        /// <summary>
        /// La ruta, recortada. Al cambiar lanza el evento de selección.
        /// </summary>
        [DefaultValue(""), Localizable(false), DisplayName("Text"), Browsable(false)]
        public string _Text
        {
            get { return txtPath.Text; }
            set
            {
                string cRuta = (!String.IsNullOrEmpty(value) ? value.Trim() : String.Empty);
                // The comparison uses the trimmed value: setting " C:\x " and then "C:\x" raises
                // the event once, for the first assignment only.
                if (cRuta != txtPath.Text)
                {
                    txtPath.Text = cRuta;
                    Lanzar_Evento_Seleccion_Realizada();
                }
            }
        }

        private void txtPath_Leave(object sender, EventArgs e)
        {
            // Typed edits never pass through _Text, so this is where they are announced, even when
            // nothing changed.
            Lanzar_Evento_Seleccion_Realizada();
        }
    }
}
