/*
 * A folder picker that offers the folders of desktop shortcuts pointing to the configured
 * executable. On Load the combo box is filled from the common and user desktops; the user can pick
 * one, type a path, or browse with the ... button. A change by browsing, selection, the Enter key,
 * leaving the box or setting _Text raises _Evento_Seleccion_Realizada with the current text.
 * _ReadOnly swaps the combo and button for a read-only text box that mirrors the combo text.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Instalador.Clases;

namespace Instalador.UserControls
{
    public partial class txtSelTerminal : UserControl
    {
        /// <summary>
        /// Kept for the control's lifetime, so each browse starts from the dialog's last state
        /// unless the typed path exists.
        /// </summary>
        private FolderBrowserDialog _FolderBrowserDialog = new FolderBrowserDialog();
        private string _cTitulo = "";
        private bool _bReadOnly;
        public delegate void Delegar_Seleccion_Realizada(object sender, string tcRuta);
        public event Delegar_Seleccion_Realizada _Evento_Seleccion_Realizada;

        public txtSelTerminal()
        {
            InitializeComponent();
        }

        private void Lanzar_Evento_Seleccion_Realizada()
        {
            if (_Evento_Seleccion_Realizada != null)
            {
                _Evento_Seleccion_Realizada(this, txtPath.Text);
            }
        }

        /// <summary>
        /// The dialog opens at the typed folder only if that folder exists. On OK the previous text
        /// is saved in txtPath.Tag, and the new path goes through _Text, which raises the event.
        /// The first data binding, if there is one, is then written back to its source.
        /// </summary>
        private void btSel_Click(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(txtPath.Text))
            {
                if (Directory.Exists(txtPath.Text))
                {
                    _FolderBrowserDialog.SelectedPath = txtPath.Text;
                }
            }
            _FolderBrowserDialog.Description = _Titulo;
            if (_FolderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                txtPath.Tag = txtPath.Text;
                _Text = _FolderBrowserDialog.SelectedPath;
                if (txtPath.DataBindings.Count>0)
                {
                    txtPath.DataBindings[0].WriteValue();
                }
            }
        }

        [Bindable(false), Category("Varios"), DefaultValue(""), Description("Título para folderdialog"), Localizable(true), Browsable(true)]
        public string _Titulo
        {
            get { return _cTitulo; }
            set
            {
                _cTitulo = value;
            }
        }

        [DefaultValue(""), Localizable(false), DisplayName("Text"), Browsable(false)]
        public string _Text
        {
            get {
                return txtPath.Text;
            }
            // The value is trimmed, and the event fires when the result differs from the box or is
            // blank. Example: with C:\App in the box, setting " C:\App " changes nothing, while
            // setting "" clears the box and fires even if it was already empty.
            set {
                string cRuta = (!String.IsNullOrEmpty(value) ? value.Trim() : String.Empty);
                if (String.IsNullOrWhiteSpace(cRuta) || cRuta != txtPath.Text)
                {
                    txtPath.Text = cRuta;
                    Lanzar_Evento_Seleccion_Realizada();
                }
            }
        }

        [DefaultValue(false), Localizable(false), DisplayName("ReadOnly"), Browsable(false)]
        public bool _ReadOnly
        {
            get { return _bReadOnly; }
            // Setting the flag lays out the controls again at once through Controles.
            set
            {
                _bReadOnly = value;
                Controles();
            }
        }

        private void txtPath_Leave(object sender, EventArgs e)
        {
            Lanzar_Evento_Seleccion_Realizada();
        }

        private void txtPath_SelectedIndexChanged(object sender, EventArgs e)
        {
            Lanzar_Evento_Seleccion_Realizada();
        }

        /// <summary>
        /// The common desktop is read before the user's, so its folders come first in the list.
        /// </summary>
        private void CargarTerminales()
        {
            txtPath.Items.Clear();
            CargarTerminalesCarpeta(Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory));
            CargarTerminalesCarpeta(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
        }

        private void CargarTerminalesCarpeta(string tcDesktop)
        {
            string lnkFichero, lcRuta;
            // A desktop the system does not have (Mono has no common desktop) holds no shortcuts.
            if (!Directory.Exists(tcDesktop)) return;
            // Only the Privolia application type looks for the first name; every other value looks
            // for the second.
            string lcExe = (Params._TipoAplicacionActualizacion== TipoAplicacionActualizacion.Privolia?"privolia.exe":"zallavia.exe");
            foreach (string lnkFile in Directory.GetFiles(tcDesktop, "*.lnk")
                .Select(p => ResolveShortcut(p))
                .Where(p => FicheroEjecutable(p, lcExe)).ToList())
            {
                lnkFichero = lnkFile;
                lcRuta = Path.GetDirectoryName(lnkFichero);
                // Several shortcuts to the same folder produce a single entry.
                if (!txtPath.Items.Contains(lcRuta))
                {
                    txtPath.Items.Add(lcRuta);
                }
            }
        }

        /// <summary>
        /// Returns the shortcut's target path through the Shell32 COM API, or an empty string when
        /// any step fails.
        /// </summary>
        private string ResolveShortcut(string path)
        {
            string folder = Path.GetDirectoryName(path);
            string filename = Path.GetFileName(path);

            string link = string.Empty;

            try
            {
                Shell32.Shell shell = new Shell32.Shell();
                Shell32.Folder vDir = shell.NameSpace(folder);
                Shell32.FolderItem vFile = vDir.ParseName(filename);
                link = ((Shell32.ShellLinkObject)vFile.GetLink).Path;
            }
            catch { }

            return link;
        }

        /// <summary>
        /// Accepts a path only when its file name equals tcExe ignoring case, the file exists, and
        /// a config.ini sits beside it. An empty path from a failed resolve is rejected, either by
        /// an exception caught here or by the name test.
        /// </summary>
        private bool FicheroEjecutable(string path, string tcExe)
        {
            try
            {
                string lcConfig = Path.Combine(Path.GetDirectoryName(path), "config.ini");
                string lcFileName = Path.GetFileName(path);
                if (string.Compare(tcExe, lcFileName, true) == 0 && File.Exists(path) && File.Exists(lcConfig))
                {
                    return true;
                }
                return false;
            }
            catch { }
            return false;
        }

        private void txtPath_TextChanged(object sender, EventArgs e)
        {
            txtPathRead.Text = txtPath.Text;
        }

        /// <summary>
        /// The read-only box spans from the combo's left edge to the button's right edge; with the
        /// designer values this is 447 - 4 + 26 = 469.
        /// </summary>
        private void Controles()
        {
            int nAncho;
            nAncho = btSel.Location.X-txtPath.Location.X+btSel.Width;
            txtPathRead.Size = new System.Drawing.Size(nAncho,txtPath.Size.Height);
            txtPathRead.Location = new System.Drawing.Point(txtPath.Location.X, txtPath.Location.Y);
            txtPathRead.ReadOnly = true;
            txtPathRead.Visible = _bReadOnly;
            txtPath.Visible = !_bReadOnly;
            btSel.Visible = !_bReadOnly;
        }

        private void txtPath_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                Lanzar_Evento_Seleccion_Realizada();
            }
        }

        /// <summary>
        /// With exactly one folder found and an empty box, entering the control fills that folder
        /// in.
        /// </summary>
        private void txtSelTerminal_Enter(object sender, EventArgs e)
        {
            if (txtPath.Items.Count == 1 && string.IsNullOrWhiteSpace(txtPath.Text))
            {
                txtPath.Text = txtPath.Items[0].ToString();
            }
        }

        private void txtSelTerminal_Load(object sender, EventArgs e)
        {
            CargarTerminales();
        }
    }
}
