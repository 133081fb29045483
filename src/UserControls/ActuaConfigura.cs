/*
 * A user control that collects the settings for an update run: the terminal folder, its server
 * path, the update origin and source folder, backup, advanced mode and update type. Each public
 * property setter writes the value both to its own field and to the static Params store, so the
 * rest of the program reads choices from Params. The constructor fills the two combos from their
 * enums and seeds every property from Params. Each time the control is entered, its controls are
 * data-bound to those properties. Picking a terminal folder validates it and pulls the server
 * path, source folder and backup flag from its configuration. ControlPaneles shows or hides rows
 * by changing panel heights.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Instalador.Clases;
using Instalador.Properties;


namespace Instalador.UserControls
{
    public partial class ActuaConfigura : ActuaBase 
    {
        /// <summary>
        /// Designer heights are saved here so that ControlPaneles can restore a panel it has
        /// collapsed to 0.
        /// </summary>
        private int _PanelOrigenSize = 0;
        private int _PanelRutaCdSize = 0;
        private int _PanelCopiaSeguridadSize = 0;
        private int _PanelConfiguracionSize = 0;

        /// <summary>
        /// Guards against re-entry. ComprobarRutaTerminal rewrites txtSelDirTerminal._Text, and if
        /// that raises the selection event again, the nested call returns at once.
        /// </summary>
        private bool _Comprobando = false;
        
        /// <summary>
        /// Backing fields. The public setters also write Params, but ConstructorPrivado assigns
        /// some of these fields directly to skip that write.
        /// </summary>
        private string _cRutaTerminal = "";
        private string _cRutaServidor = "";
        private string _cRutaInstall = "";
        /// <summary>
        /// Takes whatever Params holds when the control is constructed.
        /// </summary>
        private bool _bCopiaSeguridad = Params._CopiaSeguridad;

        private TipoOrigen _eTipoOrigen;
        private TipoActualizacion _eTipoActua;
        private bool _bAvanzado;

        public string _RutaTerminal
        {
            get { return _cRutaTerminal; }
            set
            {
                Params._Rutaterminal = value;
                _cRutaTerminal = value;
            }
        }
        public string _RutaServidor
        {
            get { return _cRutaServidor; }
            set
            {
                Params._Rutaservidor = value;
                _cRutaServidor = value;
            }
        }
        public TipoOrigen _TipoOrigen
        {
            get { return _eTipoOrigen; }
            set
            {
                Params._Origen = value;
                _eTipoOrigen = value;
                // The folder row depends on a Local origin, so every origin change must recompute
                // panel visibility.
                ControlPaneles();
                if (_eTipoOrigen == TipoOrigen.Internet)
                {
                    lblTextoOrigen.Text = Resources.configura_origen_internet;
                }
                else
                {
                    lblTextoOrigen.Text = Resources.configura_origen_local;
                }
            }
        }
        public TipoActualizacion _TipoActualizacion
        {
            get { return _eTipoActua; }
            set
            {
                // Zallavia always gets a full update, whatever value comes in. Params and the
                // field are forced the same way so they never disagree.
                Params._TipoActualizacion = (Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Zallavia) ? TipoActualizacion.Total : value;
                _eTipoActua = (Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Zallavia) ? TipoActualizacion.Total : value;

                // The text follows the effective value, so under Zallavia it always shows the
                // full-update explanation.
                if (_eTipoActua == TipoActualizacion.Total)
                {
                    lblTextoTipo.Text = Resources.configura_actualizar;
                }
                else
                {
                    lblTextoTipo.Text = Resources.configura_reparar;
                }
            }
        }
        public string _RutaInstall
        {
            get { return _cRutaInstall; }
            set
            {
                Params._Rutainstall = value;
                _cRutaInstall = value;
            }
        }
        public bool _CopiaSeguridad
        {
            get { return _bCopiaSeguridad; }
            set
            {
                Params._CopiaSeguridad = value;
                _bCopiaSeguridad = value;
            }
        }
        public bool _Avanzado
        {
             get { return _bAvanzado; }
            set
            {
                // Reached from the checkbox handler, the data binding and ConstructorPrivado. Each
                // path re-runs ControlPaneles.
                Params._ActuaAvanzado = value;
                _bAvanzado = value;
                ControlPaneles();
            }
        }
        /// <summary>
        /// Gives code outside the control access to the update-type combo.
        /// </summary>
        public ComboBox _ComboTipoActua
        {
            get { return cmbTipoActua; }
        }

        public ActuaConfigura()
        {
            InitializeComponent();
            // Must come after InitializeComponent, because it reads designer heights and wires
            // events on designer-created controls.
            ConstructorPrivado();
        }

        private void InstaladorAvanzada_Enter(object sender, EventArgs e)
        {
            // Runs on every Enter. The first call adds the bindings, and later calls only refresh
            // them from the properties.
            Binding();
        }

        private void ConstructorPrivado()
        {
            panelTitulo1._Titulo = "Ruta de " + (Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Privolia ? Params._NombreProducto : Params._NombreProductoEw) + " a " + Params._ObtenerTextoActua("actualizar");
            
            // These heights are read before _TipoOrigen and _Avanzado below first call
            // ControlPaneles. Read afterwards, a collapsed panel would store 0 and could never be
            // shown again.
            _PanelOrigenSize = panelOrigen.Height;
            _PanelRutaCdSize = panelRutaCd.Height;
            _PanelCopiaSeguridadSize = panelCopiaSeguridad.Height;
            _PanelConfiguracionSize = panelConfiguracion.Height;
            // The terminal field is locked when Params already supplies a terminal path.
            txtSelDirTerminal._ReadOnly = !string.IsNullOrWhiteSpace(Params._Rutaterminal);

            lblTextoTipo.Text = "";

            // Eventos del control terminal.
            txtSelDirTerminal._Evento_Seleccion_Realizada += new txtSelTerminal.Delegar_Seleccion_Realizada(txtSelDirTerminal__Evento_Seleccion_Realizada);
            // Eventos del control del directorio.
            txtSelRutaOrigen._Evento_Seleccion_Realizada += new txtSelDirectorio.Delegar_Seleccion_Realizada(txtSelRutaOrigen__Evento_Seleccion_Realizada);

            // Inicializamos valores combos.
            TipoOrigen eOrigen = Params._Origen;
            // DataSource is cleared before Items.Clear because WinForms does not allow Items to be
            // modified while a DataSource is set.
            cmbOrigen.DataSource = null;
            cmbOrigen.Items.Clear();
            // The dictionary orders entries by enum value. Its KeyValuePair Key and Value become
            // ValueMember and DisplayMember.
            SortedDictionary<TipoOrigen, string> oDicOrigen = new SortedDictionary<TipoOrigen, string>();
            foreach (TipoOrigen eTipoOrigen in Enum.GetValues(typeof(TipoOrigen)))
            {
                oDicOrigen.Add(eTipoOrigen, Functions._GetEnumDescription(eTipoOrigen));
            }
            cmbOrigen.DataSource = new BindingSource(oDicOrigen, null);
            cmbOrigen.DisplayMember = "Value";
            cmbOrigen.ValueMember = "Key";
            // eOrigen was read before binding because assigning DataSource can select the first
            // item. The SelectedValueChanged handler would then write that item to Params._Origen,
            // overwriting the saved value.
            cmbOrigen.SelectedValue = eOrigen;
            
            // Read from Params before binding, for the same reason as eOrigen.
            TipoActualizacion eTipoActua = Params._TipoActualizacion;
            cmbTipoActua.DataSource = null;
            cmbTipoActua.Items.Clear();
            SortedDictionary<TipoActualizacion, string> oDicTActua = new SortedDictionary<TipoActualizacion, string>();
            foreach (TipoActualizacion eTActua in Enum.GetValues(typeof(TipoActualizacion)))
            {
                oDicTActua.Add(eTActua, Functions._GetEnumDescription(eTActua));
            }
            cmbTipoActua.DataSource = new BindingSource(oDicTActua, null);
            cmbTipoActua.DisplayMember = "Value";
            cmbTipoActua.ValueMember = "Key";
            cmbTipoActua.SelectedValue = eTipoActua;

            // Assigned to the fields directly because Params already holds these values. The
            // assignments below go through setters so that labels and panels update too.
            _cRutaTerminal = Params._Rutaterminal;
            _cRutaServidor = Params._Rutaservidor;
            _TipoOrigen = eOrigen;
            _TipoActualizacion = eTipoActua;
            _RutaInstall = Params._Rutainstall;
            // Set last: _TipoOrigen has already run ControlPaneles with _bAvanzado still false,
            // and this call reapplies panel visibility with the real value.
            _Avanzado = Params._ActuaAvanzado;
            
            // Si no hay asignación en el xml, por defecto activamos o desactivamos el modo avanzado.
            object oValorDefecto = null;
            // When ModoAvanzado is present and false, the advanced-mode row is collapsed, so its
            // checkbox cannot be reached. The cast requires a bool to be stored.
            if (Params._GetParamsDic("ModoAvanzado", out oValorDefecto))
            {
                if ((bool)oValorDefecto == false) panelAvanzado.Height = 0;
            }
        }





        private void txtSelRutaOrigen__Evento_Seleccion_Realizada(object sender, string tcRuta)
        {
            // Choosing a source folder updates the install path property, and through it Params.
            _RutaInstall = tcRuta;
        }
        private void txtSelDirTerminal__Evento_Seleccion_Realizada(object sender, string tcRuta)
        {
            if (_Comprobando == true) return;
            _Comprobando = true;
            // The flag is cleared after the check whatever its result, so later selections are
            // processed again.
            ComprobarRutaTerminal(tcRuta);
            _Comprobando = false;
        }
        private void Binding()
        {
            BindearControlPropiedad(txtSelDirTerminal, "_Text", "_RutaTerminal");
            BindearControlPropiedad(txtRutaServidor, "Text", "_RutaServidor");
            BindearControlPropiedad(txtSelRutaOrigen, "_Text", "_RutaInstall");
            BindearControlPropiedad(chkAvanzado, "Checked", "_Avanzado");
            BindearControlPropiedad(chkCopiaSeguridad, "Checked", "_CopiaSeguridad");
        }
        private void BindearControlPropiedad(Control toControl, string tcNombrePropiedadControl, string tcNombrePropiedadNegocio)
        {
            // A control here gets only one binding from this method, so DataBindings[0] is that
            // binding. ReadValue pulls the current property value into the control.
            if (toControl.DataBindings[tcNombrePropiedadControl] != null)
            {
                toControl.DataBindings[0].ReadValue();
            }
            else
            {
                // With formatting enabled, the binding converts between control and property
                // types. The binding updates the property when the control value is validated.
                toControl.DataBindings.Add(tcNombrePropiedadControl, this, tcNombrePropiedadNegocio, true);
            }
        }
        private void cmbOrigen_SelectedValueChanged(object sender, EventArgs e)
        {
            // Because the combo is bound to the dictionary, SelectedItem is a KeyValuePair. This
            // handler can also fire while ConstructorPrivado is setting up the combo.
            _TipoOrigen = ((KeyValuePair<TipoOrigen, string>)cmbOrigen.SelectedItem).Key;   
        }
        private void cmbTipoActua_SelectedValueChanged(object sender, EventArgs e)
        {
            _TipoActualizacion = ((KeyValuePair<TipoActualizacion, string>)cmbTipoActua.SelectedItem).Key;  
        }
        private void txtSelDirTerminal_Validating(object sender, CancelEventArgs e)
        {
        }
        private void chkAvanzado_CheckedChanged(object sender, EventArgs e)
        {
            // Writes the new state through the _Avanzado setter, which re-runs ControlPaneles.
            _Avanzado = ((CheckBox)sender).Checked;
        }
        private void chkCopiaSeguridad_CheckedChanged(object sender, EventArgs e)
        {
            // Writes the new state through _CopiaSeguridad, which also updates Params.
            _CopiaSeguridad = ((CheckBox)sender).Checked;
        }
        /// <summary>
        /// Returns false and clears the server path when the folder is blank, or when the terminal
        /// file check fails; the check failure also shows a warning. On success it fills the server
        /// path, the source folder if it is still empty, and the backup checkbox from the terminal
        /// configuration.
        /// </summary>
        private bool ComprobarRutaTerminal(string tcRuta)
        {
            if (string.IsNullOrWhiteSpace(tcRuta))
            {
                txtSelDirTerminal._Text = "";
                txtRutaServidor.Text = "";
                _RutaServidor = "";
                return false;
            }

            // A folder that fails the terminal file check is cleared from both text boxes before
            // the warning is shown.
            if (Functions._CheckRutaTerminalFicheros(tcRuta) == false)
            {
                txtSelDirTerminal._Text = "";
                txtRutaServidor.Text = "";
                _RutaServidor = "";
                MessageBox.Show("La ruta introducida no corresponde a un terminal de " + (Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Privolia ? Params._NombreProducto : Params._NombreProductoEw) + ".", "Configuración", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            string cRuta = "";
                // Zallavia looks for [SERVIDOR_2] first. If that yields nothing, [SERVIDOR] is
                // read, and the error is shown only when that also fails.
                if (Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Zallavia)
                {
                    Functions._GetLabelConfig(tcRuta, "[SERVIDOR_2]", true, ref cRuta);
                }

                // Because of the short-circuit, [SERVIDOR] is read only when cRuta is still blank.
                // On a read failure, the message comes from Functions._MsgError.
                if (string.IsNullOrWhiteSpace(cRuta) && !Functions._GetLabelConfig(tcRuta, "[SERVIDOR]", true, ref cRuta))
                {
                    txtRutaServidor.Text = "";
                    _RutaServidor = "";
                    MessageBox.Show(Functions._MsgError, "Configuración", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                _RutaServidor = cRuta;
                txtRutaServidor.Text = cRuta;

            // Significa que la ruta de CD no se ha modificado por el usuario ( la primera vez).
            if (string.IsNullOrWhiteSpace(txtSelRutaOrigen._Text))
            {
                cRuta = "";
                // This runs only while the source field is empty, so a folder the user has chosen
                // is never overwritten by the terminal's CD path.
                if (Functions._GetRutaCD(tcRuta, ref cRuta) && !string.IsNullOrWhiteSpace(cRuta))
                {
                    txtSelRutaOrigen._Text = cRuta;
                }
            }
            
            // Compruebo si has han de hacer copia de seguridad.
            cRuta = "";
            // An [ACT_COPIASEG] value of SI or NO, trimmed and compared case-insensitively, sets
            // the checkbox. Any other value leaves it alone. Changing Checked raises
            // CheckedChanged, which updates _CopiaSeguridad and Params.
            Functions._GetLabelConfig(tcRuta, "[ACT_COPIASEG]", false, ref cRuta);
            if (string.IsNullOrWhiteSpace(cRuta) == false)
            {
                if (cRuta.ToUpper().Trim() == "SI" && chkCopiaSeguridad.Checked == false)
                {
                    chkCopiaSeguridad.Checked = true;
                }
                else if (cRuta.ToUpper().Trim() == "NO" && chkCopiaSeguridad.Checked == true)
                {
                    chkCopiaSeguridad.Checked = false;
                }
            }
            
            return true;
        }
        /// <summary>
        /// A height of 0 hides a row of the auto-sized table. The folder row needs a local origin
        /// as well, and the update type row needs Privolia as well.
        /// </summary>
        private void ControlPaneles()
        {
            // Example: advanced on, origin Internet, application Privolia. Origin, backup and
            // update-type rows take their saved heights, while the folder row is 0. With advanced
            // off, all four rows are 0.
            panelOrigen.Height = _bAvanzado ? _PanelOrigenSize : 0;
            panelRutaCd.Height = (_bAvanzado && _eTipoOrigen == TipoOrigen.Local) ? _PanelRutaCdSize : 0;
            panelCopiaSeguridad.Height = _bAvanzado ? _PanelCopiaSeguridadSize : 0;
            panelConfiguracion.Height = (_bAvanzado && Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Privolia) ? _PanelConfiguracionSize : 0;

            // Hidden rows still hold their controls, so TabStop is turned off to keep Tab from
            // landing on invisible fields.
            cmbOrigen.TabStop = _bAvanzado;
            txtSelRutaOrigen.TabStop = _bAvanzado;
            chkCopiaSeguridad.TabStop = _bAvanzado;
            cmbTipoActua.TabStop = _bAvanzado;
        }
    }
}
