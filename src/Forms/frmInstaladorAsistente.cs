/*
 * Runs an installation wizard on top of FormWizard. The constructors read installer parameters.
 * With an argument, they first set up unattended mode from either a JSON dictionary or a
 * pipe-separated list that names an XML file. They then fetch partner data and register the
 * ordered pages by name. The base wizard calls back into _LoadWizardPage, _SaveWizardPage,
 * _RevisarControles, _Shown and _FinishWizard, and each of these dispatches on the page name
 * string. Save steps validate the page control, show a message and return false on the first
 * failed check, and copy accepted values into the static Params shared across pages. The
 * pgInstalar save creates Instalar, whose progress feeds _BackgroundWorker_ProgressChanged, and
 * FormClosing refuses to close while it reports _Instalando.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Instalador.Clases;
using Instalador.Properties;
using Instalador.UserControls;

namespace Instalador.Forms
{
    public partial class frmInstaladorAsistente : FormWizard
    {

        #region Propiedades - Constructores

            // Descripción del producto en el instalador
            private string _NombreProducto = "";

            // Nos permite controlar los eventos de esta pagina
            PaginaPasoWizard _oPagina;

            // Este objeto tiene los componentes para realizar la tarea en segundo plano
            System.ComponentModel.BackgroundWorker _oWorker;

            // Este objeto es el encargado de realizar el proceso de instalación
            Instalar _oInstalar;

            // Variables con los nombres de las imagenes del wizard
            string _Contrato = "";
            /// <summary>
            /// Full path of the running installer executable, built in ConstructorPrivado from
            /// folder and file name; GetAlliance reads the partner id from this file when it gets
            /// no id, so it must be assigned before that call.
            /// </summary>
            string _FileExe;
            /// <summary>
            /// Version of that same executable; it appears in the window caption and is handed to
            /// Instalar before Start is called.
            /// </summary>
            string _FileExeVersion = string.Empty;

            // Variable para configurar la instalación con ficheros xml/ini
            Framework _oFramework; 

            /// <summary>
            /// Interactive start: no argument reaches ConfigAutomatic, so nothing in this path sets
            /// the unattended flags in Params.
            /// </summary>
            public frmInstaladorAsistente()
            {
                InitializeComponent();
                // Runs after InitializeComponent so the form exists before its properties are set
                // and the page list is built.
                ConstructorPrivado();
            }

            /// <summary>
            /// Unattended start: args[0] carries either a JSON parameter string or a pipe-separated
            /// list in which "/INSTALAR" is followed by an XML file path.
            /// </summary>
            public frmInstaladorAsistente(string[] args)
            {
                InitializeComponent();

                // Configurar opciones de instalación desatendida
                ConfigAutomatic(args);

                // Must follow ConfigAutomatic, because ConstructorPrivado tests Params._Automatic
                // to leave out the welcome and choice pages, so an unattended run only registers
                // pgInstalar and pgFinalizar.
                ConstructorPrivado();
            }

            /// <summary>
            /// Constructor de la pantalla principal de instalación
            /// </summary>
            private void ConstructorPrivado()
            {
                // Deshabilitar el botón de maximizar
                this.MaximizeBox = false;

                // Habilitar el botón de minimizar
                this.MinimizeBox = true;

                // Cargar parámetros de instalación
                Params.CargarDatos();

                // Titulo del formulario
                this._Titulo = "";

                // Nombre del instalador
                _NombreProducto = Params._NombreProducto;

                // Muestra el guiMenu de Asistentes en la pantalla.
                this._VerGuia = (Functions._GetTypeInstal() == Functions.TipoInstal.Normal);

                // Mostrar guiMenu de Requisitos en la pantalla.
                this._VerRequisitos = true;
            
                // Llamar a un número de teléfono...
                this._VerTelefonoLlamar = true;

                // No mostrar telefono de ayuda...
                this._VerTelefonoAyuda = false;

                // La descripción larga no muestra en el control
                this._VerDescripcionLarga = false;

                // Folder and executable name are combined twice: once for the version lookup and
                // once for _FileExe.
                string lcCarpeta = Functions._GetFolderName();
                string lcFile = Functions._GetEjecutableName(true);
                _FileExeVersion = Functions._GetFileVersion(Path.Combine(lcCarpeta, lcFile));

                // Carga los datos del ejecutable y de version
                _FileExe = Path.Combine(lcCarpeta, lcFile);

                // Example: with product name "X" and version "1.2.3", the caption reads "X -
                // Asistente de instalación (v. 1.2.3)".
                this._Caption = this._NombreProducto + " - Asistente de instalación (v. " + _FileExeVersion + ")";

                // Leer la url del contrato de licencia
                _Contrato = GetEula();

                // Url que carga el banner de marketing. (si fuera necesario)
                _UrlMarketing = "";
                
                // Llamar a un teléfono
                if (Functions._GetSaborInstal() == Functions.OpcionSabor.Asesor)
                {
                    // The Asesor flavor gets its own call-me address; GetAlliance may later
                    // replace either address with the partner's non-blank urlcallinst.
                    _LlamarUrl = "https://callme.example/callme.asp?codcampana=21900000&accion=TrialAsesor&codigo=!*codigo*!&origen=TrialAsesorDudasInstala";
                }
                else
                {
                    _LlamarUrl = "https://callme.example/callme-telefono.asp?origen=instalador&codcampana=11812506&accion=OTRTrial";
                }

                // Ir a la guiMenu del asistente
                this._UrlGuia = "https://ayuda.example/Content/INSTALACION/instalacion.htm";

                // Ir a la web de los requisitos
                this._UrlRequisitos = "https://descargas.example/documentacion/Requisitos_Hardware.pdf";

                // Datos de la alianza
                GetAlliance();

                // Solo cargar pantallas si no es automático
                if (!Params._Automatic)
                {
                    // Cargar pantalla de Bienvenida al Asistente
                    AddPagina("pgWelcome", "Bienvenida", "", "Instalador.UserControls.InstaladorWelcome", "Bienvenida", "");
                }

                // ======= Solo debe estar habilitado al seleccionar modo Normal (sin switches)
                if (!Params._Automatic && Functions._GetTypeInstal() == Functions.TipoInstal.Normal)
                {
                    // Cargar pantalla de Elección modo de la instalación
                    AddPagina("pgTipoInstalar", "Tipo de instalación", "", "Instalador.UserControls.InstaladorTipo", "Tipo de instalación", "");

                    // Configurar opciones de las notificaciones...
                    AddPagina("pgNotificaciones", "Configuración noticias", "", "Instalador.UserControls.InstaladorNotifica", "Configuración noticias", "");

                    // Cargar pantalla de Modo de la instalación
                    AddPagina("pgModoInstalar", "Modo de instalación", "", "Instalador.UserControls.InstaladorModo", "Modo de instalación", "");
                }

                // Cargar pantalla de Empezar a la Instalación
                AddPagina("pgInstalar", "Instalación " + _NombreProducto, "", "Instalador.UserControls.InstaladorProgress", "Instalación de " + _NombreProducto, "&Empezar");

                // Finalizar proceso
                AddPagina("pgFinalizar", "Fin del proceso", "", "Instalador.UserControls.InstaladorTerminar", "Fin del proceso", "");
            }

        #endregion

        #region Props. Carga y guardado controles Usuario

            #region Cargar
            /// <summary>
            /// Called by the base wizard when a page control is created. Any control deriving from
            /// InstaladorBase first receives the page title, then the page name selects a loader.
            /// Every loader shown returns true, so this only reports false if a loader is changed
            /// to do so.
            /// </summary>
            protected internal override bool _LoadWizardPage(PaginaPasoWizard toPaginaPaso, object toControl)
            {
                bool llRetorno = true;
                string lcNombre = toPaginaPaso._NombrePagina;

                // Only InstaladorBase controls have _Titulo, so the cast is guarded by the type
                // test; other controls are left untouched.
                if (toControl is InstaladorBase)
                {
                    ((InstaladorBase)toControl)._Titulo = toPaginaPaso._Titulo;
                }

                // pgNotificaciones has no case here; it keeps the initial true and needs no load
                // step.
                switch (lcNombre)
                {
                    case "pgWelcome":
                        llRetorno = LoadPaginaWelcome(toControl);
                        break;

                    case "pgTipoInstalar":
                        llRetorno = LoadPaginaTipoInstalar(toControl);
                        break;

                    case "pgInstalar":
                        llRetorno = LoadPaginaInstalar(toControl);
                        break;
                    case "pgModoInstalar":
                        llRetorno = LoadPaginaModoInstalar(toControl);
                        break;
                    case "pgFinalizar":
                        llRetorno = LoadPaginaFinalizar(toControl);
                        break;
                }

                // Devuelve si el control creado es el adecuado...
                return llRetorno;
            }

            /// <summary>
            /// Called after a page has been loaded; only pgModoInstalar needs extra work, moving
            /// focus, which requires the control to be in place already.
            /// </summary>
            protected internal override bool _LoadWizardPageAfter(string tcNombrePagina, object toControl)
            {
                if (tcNombrePagina == "pgModoInstalar")
                {
                    SituarFoco(toControl);
                }

                return true;
            }
            #endregion

            #region Guardar
            /// <summary>
            /// Called by the base wizard when leaving a page. The page and worker go into fields
            /// because the Save methods and _BackgroundWorker_ProgressChanged read them instead of
            /// taking parameters. A page without a control is accepted at once.
            /// </summary>
            protected internal override bool _SaveWizardPage(PaginaPasoWizard toPagina, System.ComponentModel.BackgroundWorker toWorker)
            {
                bool llRetorno = true;

                // Comprobar que la pagina es válida
                if (toPagina._ControlPagina == null) { return true; }

                // Stored before the switch; every SavePagina method reads _oPagina._ControlPagina.
                this._oPagina = toPagina;
                this._oWorker = toWorker;

                // pgFinalizar has no case, so it always returns true.
                switch (toPagina._NombrePagina)
                {
                    case "pgWelcome":
                        llRetorno = SavePaginaWelcome();
                        break;
                    case "pgNotificaciones":
                        llRetorno = SavePaginaNotificaciones();
                        break;
                    case "pgTipoInstalar":
                        llRetorno = SavePaginaTipoInstalar();
                        break;
                    case "pgInstalar":
                        llRetorno = SavePaginaInstalar();
                        break;
                    case "pgModoInstalar":
                        llRetorno = SavePaginaModoInstalar();
                        break;
                }

                return llRetorno;
            }
            #endregion
        
        #endregion

        #region Props. Eventos de Navegación/Control - Ir a url - Salir

            /// <summary>
            /// Restyles the Next button. Moving forward onto pgInstalar makes it grey with black
            /// text. Arriving at pgFinalizar makes it green with white text.
            /// </summary>
            protected internal override void _RevisarControles(FormWizard.eOrigenRevisarControles teOrigen, PaginaPasoWizard toPagina)
            {
                // Al cambiar a la página de Proceso cambiar los colores usuales de "Siguiente"
                if (toPagina._NombrePagina == "pgInstalar" && (teOrigen == FormWizard.eOrigenRevisarControles.SiguienteInicio))
                {
                    // Cambiar color al texto del boton
                    this._RevisarEstadoControl(FormWizard.eControlesRevisar.BotonSiguiente, FormWizard.eControlesRevisarPropiedades.ForeColor, System.Drawing.Color.FromArgb(0, 0, 0));

                    // Cambiar color de fondo del botón
                    this._RevisarEstadoControl(FormWizard.eControlesRevisar.BotonSiguiente, FormWizard.eControlesRevisarPropiedades.BackColor, System.Drawing.Color.FromArgb(224, 224, 224));
                }

                // Al cambiar a la página de Final cambiar los colores usuales de "Siguiente"
                if (toPagina._NombrePagina == "pgFinalizar")
                {
                    // Success (SiguienteFinOk) and failure (SiguienteFinFail) get the same green
                    // styling; other origins on pgFinalizar leave the button as it is.
                    if (teOrigen == FormWizard.eOrigenRevisarControles.SiguienteFinOk || teOrigen == FormWizard.eOrigenRevisarControles.SiguienteFinFail)
                    {
                        // Cambiar color al texto del boton
                        this._RevisarEstadoControl(FormWizard.eControlesRevisar.BotonSiguiente, FormWizard.eControlesRevisarPropiedades.ForeColor, System.Drawing.Color.FromArgb(255, 255, 255));

                        // Cambiar color de fondo del botón
                        this._RevisarEstadoControl(FormWizard.eControlesRevisar.BotonSiguiente, FormWizard.eControlesRevisarPropiedades.BackColor, System.Drawing.Color.FromArgb(65, 169, 64));
                    }
                }
            }

            /// <summary>
            /// Runs when the form is first shown. In unattended mode only pgInstalar and
            /// pgFinalizar are registered, so pressing "siguiente" through _ClickBotones acts on
            /// the installation page without user input.
            /// </summary>
            protected internal override bool _Shown()
            {
                if (Params._Automatic)
                {
                    this._ClickBotones("siguiente");

                    // Hidden runs, where "visible" is N in the XML or "Visible" is N in the JSON,
                    // close the form after the click; frmInstaladorAsistente_FormClosing still
                    // cancels that close while _oInstalar reports _Instalando.
                    if (!Params._AutomaticVisible)
                    {
                        Close();
                    }
                }
                return true;
            }

            /// <summary>
            /// Cancellation hook: nothing is undone here and cancellation is always accepted.
            /// </summary>
            protected internal override bool _CancelWizard(System.ComponentModel.BackgroundWorker toWorker)
            {
                // Ver comportamiento para cuando ha cancelado el usuario
                bool llRetorno = true;

                return llRetorno;
            }

            /// <summary>
            /// Called when the wizard ends. It opens the installed application only when the final
            /// page control is InstaladorTerminar and its _OpenApplication flag is set; it returns
            /// true in every case.
            /// </summary>
            protected internal override bool _FinishWizard(PaginaPasoWizard toPagina, System.ComponentModel.BackgroundWorker toWorker)
            {
                // Ver comportamiento para cuando ha acabado el asistente correctamente
                if (toPagina._ControlPagina is InstaladorTerminar)
                {
                    if (((InstaladorTerminar)toPagina._ControlPagina)._OpenApplication)
                    {
                        OpenApplication();
                    }
                }

                return true;
            }

            /// <summary>
            /// The marketing address is empty unless GetAlliance filled it, which only happens for
            /// non-Normal install types with a partner urlmarketing value.
            /// </summary>
            protected internal override void _ShowUrlMarketing()
            {
                if (!string.IsNullOrEmpty(_UrlMarketing))
                {
                    Functions.OpenUrl(_UrlMarketing);
                }

            }

            // = Implementación de eventos de los controles de Usuario, a incluir para completar el comportamiento, pero en la propia Clase que corresponde a cada página,
            // = es decir, son métodos/procedimientos de la página signada a "toPagina".
            private bool SavePaginaWelcome()
            {
                // A control of another type makes this direct cast throw; a null control passes
                // the cast and is caught by the next check.
                InstaladorWelcome llWelcome = ((InstaladorWelcome)_oPagina._ControlPagina);
                if (llWelcome == null) { return false; }

                // Checks run in a fixed order: operating system, single instance, framework, then
                // acceptance of conditions. The first failure shows its message and returns false.
                // Here _RequisitosVersionSO is called for Win32NT with the arguments 10 and 1.
                if (!Functions._RequisitosVersionSO(PlatformID.Win32NT, 10, 1))
                {
                    Functions._MessageBox(Params._GetMessage(Params.eTipoMensaje.nocompatible), "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }

                // Verificar si hay otra instancia de la aplicación abierta...
                if (Params._CheckInstancia && !CheckInstanciaPrevia())
                {
                    // Shown only when Params._CheckInstancia is on and CheckInstanciaPrevia
                    // counted more than one matching process.
                    Functions._MessageBox("Se ha detectado otra instancia del mismo proceso de instalación. " + Environment.NewLine + "Para continuar solamente puede haber una instancia del instalador en ejecución.", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                // The Framework checker is created once and reused, so pressing Next again after a
                // failed check does not build a new one.
                if (_oFramework == null)
                {
                    _oFramework = new Framework();
                }

                if (!_oFramework._CheckFramework())
                {
                    // On a failed check, the Framework object shows its own message before the
                    // page is blocked.
                    _oFramework._PresentarMensaje();
                    return false;
                }

                // When the box is unticked, a message is shown and the unticked value, false, is
                // returned; when it is ticked, true is returned with no message.
                if (!llWelcome.chCondiciones.Checked)
                {
                    Functions._MessageBox("Es necesario aceptar las condiciones para continuar el asistente.", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }

                return llWelcome.chCondiciones.Checked;
            }

            /// <summary>
            /// No load step is needed for the welcome page; it always reports success.
            /// </summary>
            private bool LoadPaginaWelcome(object toControl)
            {
                // Comportamiento especial, cuando carga la página...
                bool llRetorno = true;
                return llRetorno;
            }

            /// <summary>
            /// Pre-fills the route fields from Params. _GetRutaBase is applied to the stored
            /// install route, and a non-empty result replaces it. The chosen value is written back
            /// to Params so the mode page later starts from the same route.
            /// </summary>
            private bool LoadPaginaTipoInstalar(object toControl)
            {
                // Comportamiento especial, cuando carga la página...
                if (toControl == null) { return true; }

                InstaladorTipo loTipo = (InstaladorTipo)toControl;

                // En instalación desatendida se encuentra rellena la ruta
                string lcRuta = Functions._GetRutaBase(Params._Rutainstall);
                // Example: if _GetRutaBase returns "", the control shows Params._Rutainstall
                // unchanged; otherwise it shows the returned route.
                loTipo._Rutainstall = string.IsNullOrEmpty(lcRuta) ? Params._Rutainstall : lcRuta;
                loTipo._Rutaservidor = Params._Rutaservidor;
                loTipo._Rutaterminal = Params._Rutaterminal;
                Params._Rutainstall = loTipo._Rutainstall;

                return true;
            }

            /// <summary>
            /// Changes the Next caption to "Empezar" and chooses, by installation flavor, the page
            /// address, the local image resource and the animation address for the progress
            /// control.
            /// </summary>
            private bool LoadPaginaInstalar(object toControl)
            {
                if (toControl == null) { return true; }

                _TextoBotonSiguiente = "Empezar";

                InstaladorProgress llProgress = (InstaladorProgress)toControl;

                // Cargar las imágenes de la instalación...
                if (Functions._GetSaborInstal() == Functions.OpcionSabor.Asesor)
                {
                    // Asesor flavor: its own page, the progress_asesor resource and its own
                    // animation; every other flavor gets the base set below.
                    llProgress._Url = "https://ventana.example/ventana_instalacion_asesor_contable/default.html";
                    llProgress._Url_Imagen = Resources.progress_asesor;
                    llProgress._Url_Imagen_Conex = "https://descargas.example/documentacion/images/Asesor_Animacion.gif";
                }
                else
                {
                    llProgress._Url = "https://ventana.example/ventana_instalacion/default.html";
                    llProgress._Url_Imagen = Resources.progress_base;
                    llProgress._Url_Imagen_Conex = "https://descargas.example/documentacion/images/Animacion.gif";
                }

                return true;
            }

            /// <summary>
            /// Acciones a realizar en la carga de la pagina Modo de Instalar
            /// </summary>
            /// <param name="toControl"></param>
            /// <returns></returns>
            private bool LoadPaginaModoInstalar(object toControl)
            {
                if (toControl == null) { return true; }

                // The mode control exposes its advanced sub-control. Its install route is
                // pre-filled by the same rule as on pgTipoInstalar and stored back to Params.
                InstaladorAvanzada loAvanzada = ((InstaladorModo)toControl)._InstaladorAvanzada;

                /* En instalación desatendida se encuentra rellena la ruta */
                string lcRuta = Functions._GetRutaBase(Params._Rutainstall);
                loAvanzada._Rutainstall = string.IsNullOrEmpty(lcRuta) ? Params._Rutainstall : lcRuta;
                Params._Rutainstall = loAvanzada._Rutainstall;

                return true;
            }

            /// <summary>
            /// Runs for each progress report from the worker. It relies on _SaveWizardPage having
            /// stored the pgInstalar page in _oPagina and on SavePaginaInstalar having created
            /// _oInstalar. The text comes from _oInstalar._TextStep and the bar from the reported
            /// percentage.
            /// </summary>
            protected internal override void _BackgroundWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
            {
                // Actualizar progreso
                InstaladorProgress llProgress = (InstaladorProgress)_oPagina._ControlPagina;
                llProgress._TextProgreso = this._oInstalar._TextStep;
                llProgress._BarraProgreso = e.ProgressPercentage;
            }

            /// <summary>
            /// Creates a new Instalar each time the page is saved. The result of Start is stored in
            /// the page's _ExisteError flag instead of being returned, so this always reports true
            /// and a failure reaches later steps only through that flag.
            /// </summary>
            private bool SavePaginaInstalar()
            {
                if (((InstaladorProgress)_oPagina._ControlPagina) == null) { return false; }

                // Crear objeto para la instalación y realizar la instalación...
                _oInstalar = new Instalar();
                // The version must be set before Start, which receives the worker the base wizard
                // passed into _SaveWizardPage.
                _oInstalar._FileExeVersion = _FileExeVersion;

                _oPagina._ExisteError = !_oInstalar.Start(_oWorker);

                return true;
            }

            /// <summary>
            /// Reads Params directly instead of the page control: a _Notificaciones value whose
            /// integer is 0 means no option was picked, and the page is blocked.
            /// </summary>
            private bool SavePaginaNotificaciones()
            {
                if ((int)Params._Notificaciones == 0)
                {
                    Functions._MessageBox("Para continuar la instalación escoja una opción.", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Validation depends on the chosen mode. No is rejected. Servidor checks the install
            /// route. Terminal checks the server route and then the terminal route. Other modes
            /// pass without route checks. Each failed check shows Functions._MsgError.
            /// </summary>
            private bool SavePaginaTipoInstalar()
            {

                InstaladorTipo loTipo = (InstaladorTipo)_oPagina._ControlPagina;
                if (loTipo == null) { return false; }

                if (loTipo._Modo == Functions.OpcionInstal.No)
                {
                    Functions._MessageBox("Para continuar la instalación escoja una opción.", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation); 
                    return false;
                }

                if (loTipo._Modo == Functions.OpcionInstal.Servidor && !Functions._CheckRutaInstall(loTipo._Rutainstall))
                {
                    Functions._MessageBox(Functions._MsgError, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation); return false;
                }

                if (loTipo._Modo == Functions.OpcionInstal.Terminal)
                {
                    if (!Functions._CheckRutaServidor(loTipo._Rutaservidor))
                    {
                        Functions._MessageBox(Functions._MsgError, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation); return false;
                    }
                    if (!Functions._CheckRutaTerminal(loTipo._Rutaterminal, true))
                    {
                        Functions._MessageBox(Functions._MsgError, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation); return false;
                    }
                }

                // Values reach Params only after every check has passed.
                Params._Modo = loTipo._Modo;
                Params._Rutainstall = loTipo._Rutainstall;
                Params._Rutaservidor = loTipo._Rutaservidor;
                Params._Rutaterminal = loTipo._Rutaterminal;

                // Must run after Params._Modo is assigned, because ControlPaginas chooses the
                // visible pages from it.
                ControlPaginas();

                return true;
            }

            /// <summary>
            /// _Index 0 sends the page to licence validation; any other index sends it to the
            /// advanced settings.
            /// </summary>
            private bool SavePaginaModoInstalar()
            {
                InstaladorModo loModo = (InstaladorModo)_oPagina._ControlPagina;
                if (loModo == null) { return false; }

                bool llRetorno = false;

                if (loModo._Index == 0)
                {
                    llRetorno = SavePaginaModoInstalarLicencia();
                }
                else
                {
                    llRetorno = SavePaginaModoInstalarAvanzada();
                }

                return llRetorno;
            }

            /// <summary>
            /// _Seleccion 0 means nothing was chosen and blocks the page. 1 validates the licence
            /// through ComprobarLicencia and clears the demo flag. 2 copies the flavor and sets the
            /// demo flag. For any value past 0 the trimmed licence is stored, so for example choice
            /// 2 with an empty box stores "".
            /// </summary>
            private bool SavePaginaModoInstalarLicencia()
            {
                InstaladorLicencia loLicencia = ((InstaladorModo)_oPagina._ControlPagina)._InstaladorLicencia;
                if (loLicencia == null) { return false; }

                // The trimmed text is written back to the control, so the value validated, stored
                // and shown is the same.
                loLicencia._Licencia = loLicencia._Licencia.Trim();

                if (loLicencia._Seleccion == 0)
                {
                    Functions._MessageBox("Para continuar la instalación escoja una opción.", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                if (loLicencia._Seleccion == 1)
                {
                    if (!ComprobarLicencia(loLicencia._Licencia))
                    {
                        return false;
                    }
                    Params._EmpresaDemo = false;
                }

                Params._Licencia = loLicencia._Licencia;

                if (loLicencia._Seleccion == 2)
                {
                    Params._Sabor = loLicencia._Sabor;
                    Params._EmpresaDemo = true;
                }

                return true;
            }

            /// <summary>
            /// Checks run in order: install route, a non-blank server name, a backslash in the
            /// name, then the connection. For example "PC01\SQLEXPRESS" passes the backslash test
            /// and "PC01" does not. Nothing is copied to Params until all of them pass.
            /// </summary>
            private bool SavePaginaModoInstalarAvanzada()
            {
                InstaladorAvanzada loAvanzada = ((InstaladorModo)_oPagina._ControlPagina)._InstaladorAvanzada;

                if (!Functions._CheckRutaInstall(loAvanzada._Rutainstall))
                {
                    Functions._MessageBox(Functions._MsgError, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                if (string.IsNullOrWhiteSpace(loAvanzada._SqlInstancia))
                {
                    Functions._MessageBox("El nombre del servidor no puede estar vacío.", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                if (!loAvanzada._SqlInstancia.Contains(@"\"))
                {
                    Functions._MessageBox("Para poder continuar es necesario entrar el nombre del ordenador y la instancia de SQLServer (Nombre del ordenador\\Nombre de la instancia).", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                // True when the password box is empty; it is passed as the last argument of
                // DB.SQLConnect.
                bool llSQLPassword = String.IsNullOrEmpty(loAvanzada._SqlPassword); 

                if (!DB.SQLConnect(loAvanzada._SqlInstancia, "sa", loAvanzada._SqlPassword, "", "master", 0, "sqlserver", "zallavia", 1800, llSQLPassword))
                {
                    // DB.Error_Message is added in parentheses only when it has text; for example
                    // "timeout" produces "... servidor de datos (timeout).".
                    string lcError = String.IsNullOrEmpty(DB.Error_Message) ? "" : "(" + DB.Error_Message + ")"; 
                    Functions._MessageBox("No ha sido posible realizar la conexión con el servidor de datos " + lcError + ".", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                // Comprobar configuracion con instancia SQL, antes de pasar a instalar y dar errores
                loAvanzada._CheckConfiguration();

                // Only the install route is trimmed on the way into Params; the instance and
                // password are stored exactly as entered.
                Params._Rutainstall = loAvanzada._Rutainstall.Trim();
                Params._EmpresaDemo = loAvanzada._EmpresaDemo;
                Params._SqlInstancia = loAvanzada._SqlInstancia;
                Params._SqlPassword = loAvanzada._SqlPassword;

                return true;
            }

            /// <summary>
            /// Sets up the final page. It subscribes OpenApplication to the control's
            /// open-application click and passes it the Instalar object. It also sets the partner
            /// help address when one exists.
            /// </summary>
            private bool LoadPaginaFinalizar(object toControl)
            {
                if (toControl == null) { return true; }


                InstaladorTerminar llTerminar = (InstaladorTerminar)toControl;

                llTerminar._Click_OpenApplication += new InstaladorTerminar._Click_OpenApplication_Handler(this.OpenApplication);

                llTerminar._Instalar = this._oInstalar;

                // Only empresa[0] is read; within this form GetAlliance assigns _AllianceInfo only
                // after checking that the empresa list has at least one entry.
                if (Params._AllianceInfo != null && !string.IsNullOrWhiteSpace(Params._AllianceInfo.empresa[0].urlinstdudas))
                {
                    llTerminar._Url = Params._AllianceInfo.empresa[0].urlinstdudas;
                }

                return true;
            }

            /// <summary>
            /// Asks Instalar to start the installed application if an installation object exists.
            /// With llClose true it also closes the form, which FormClosing still blocks during
            /// installation. _FinishWizard uses the default false.
            /// </summary>
            private void OpenApplication(bool llClose = false)
            {
                if (this._oInstalar != null)
                {
                    this._oInstalar.OpenApplication();
                }

                if (llClose)
                {
                    Close();
                }
            }

            /// <summary>
            /// Ocultar/Mostrar paginas
            /// </summary>
            private void ControlPaginas()
            {
                // Servidor and Avanzado show all four named pages. Terminal hides notifications,
                // mode and company pages and shows the detail page. Any other mode leaves
                // visibility unchanged. Names not present in _ListaPaginas are ignored by
                // ActivarPaginas.
                if (Params._Modo == Functions.OpcionInstal.Servidor || Params._Modo == Functions.OpcionInstal.Avanzado)
                {
                    // Mostrar
                    ActivarPaginas("pgNotificaciones", true);
                    ActivarPaginas("pgModoInstalar", true);
                    ActivarPaginas("pgDetalleInstalar", true);
                    ActivarPaginas("pgEmpresaInstalar", true);
                }
                else if (Params._Modo == Functions.OpcionInstal.Terminal)
                {
                    // Ocultar
                    ActivarPaginas("pgNotificaciones", false);
                    ActivarPaginas("pgModoInstalar", false);
                    // Mostrar
                    ActivarPaginas("pgDetalleInstalar", true);
                    ActivarPaginas("pgEmpresaInstalar", false);
                }

            }

            /// <summary>
            /// Linear search by exact, case-sensitive name. Only the first page with that name is
            /// changed, and an unknown name changes nothing.
            /// </summary>
            private void ActivarPaginas(string tcPagina, bool tlVisible)
            {
                // Buscar pagina a activar o desactivar
                foreach (PaginaPasoWizard loPagina in _ListaPaginas)
                {
                    if(loPagina._NombrePagina == tcPagina)
                    {
                        loPagina._Visible = tlVisible;
                        break;
                    }
                }
            }
        
        #endregion

        #region Props. Utilidades (check licencia, instalador desatendida, etc.)
            /// <summary>
            /// Verificar que no exista una instancia del mismo instalador abierta antes de iniciar el proceso...
            /// </summary>
            /// <returns></returns>
            private bool CheckInstanciaPrevia()
            {

                // Counts running processes under the current process name and the installer name
                // variants, treating each _CheckPrevInstance result as a count. It returns false
                // as soon as the total exceeds 1. For example, a lone copy counted once passes,
                // while a second copy of any listed name fails.
                string lcProceso = Process.GetCurrentProcess().ProcessName;

                List<string> laNombres = new List<string>();

                int lnCont = 0;

                // Agregar nombres por defecto...
                laNombres.Add(lcProceso);
                laNombres.Add(Params._NombreInstalarExe);
                laNombres.Add(Params._NombreInstalarExe + "_trial_e");
                laNombres.Add(Params._NombreInstalarExe + "_trial_p");
                laNombres.Add(Params._NombreInstalarExe + "_trial_s");
                laNombres.Add(Params._NombreInstalarExe + "_trial_a");
                laNombres.Add(Params._NombreInstalarExe + "_trialpartner_e");
                laNombres.Add(Params._NombreInstalarExe + "_trialpartner_p");
                laNombres.Add(Params._NombreInstalarExe + "_trialpartner_s");
                laNombres.Add(Params._NombreInstalarExe + "_trialpartner_a");

                // Comprobar el proceso actual...
                lnCont = Functions._CheckPrevInstance(lcProceso);

                // Comprobar el resto de procesos...
                foreach (string lcNombre in laNombres)
                {
                    // The current name was counted before the loop, so it is skipped here by a
                    // case-insensitive compare. It is first in the list and therefore always
                    // skipped, as is any variant equal to it.
                    if (lcNombre.ToUpper() != lcProceso.ToUpper())
                    {
                        lnCont += Functions._CheckPrevInstance(lcNombre);
                    }
                    if (lnCont > 1)
                    {
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// Covers every close request, including those from _Shown and OpenApplication, while
            /// the Instalar object reports an installation in progress.
            /// </summary>
            private void frmInstaladorAsistente_FormClosing(object sender, FormClosingEventArgs e)
            {
                // Si se está realizando la instalación
                if (_oInstalar != null && _oInstalar._Instalando)
                {
                    // No permitir cerrar la ventana
                    Functions._MessageBox("No se puede cerrar el proceso de instalación mientras se está instalando.", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    // Cancelling the event keeps the form open; the user only sees the message.
                    e.Cancel = true;
                }
            }

            /// <summary>
            /// With no id, the partner id is read from _FileExe, and if none is found it returns at
            /// once, leaving Params._AllianceInfo as it was. With an id, as ExtraerDatosXml passes
            /// from the "idemp" value, that id is used. Once an id is known, _AllianceInfo is
            /// cleared first, so a failed lookup leaves null rather than earlier data.
            /// </summary>
            private void GetAlliance(string tcIdEmp = "")
            {
                string lcIdAlliance = string.Empty;

                // Si id de empresa esta vacío, coger del ejecutable y solo llamar al servidor (segunda vuelta)
                if (string.IsNullOrWhiteSpace(tcIdEmp))
                {
                    // Leer idEmp del ejecutable
                    if (!Functions._GetIdAlliance(_FileExe, ref lcIdAlliance)) { return; }
                }
                else
                {
                    lcIdAlliance = tcIdEmp;
                }

                // Inicializar la variable estatica de los datos de la Alianza
                Params._AllianceInfo = null;

                // The lookup fills loAlliance._Alliance and returns the raw JSON through
                // lcAllianceJson; both are kept only when at least one empresa entry is present.
                ClassAlliance loAlliance = new ClassAlliance();
                String lcAllianceJson = string.Empty;

                // Tiene IdEmp de Alianza en ejecutable y carga los datos...
                loAlliance._GetAlliances(lcIdAlliance, ref lcAllianceJson);

                // No data or an empty empresa list ends here, with _AllianceInfo left null and the
                // form settings untouched.
                if (loAlliance._Alliance == null || loAlliance._Alliance.empresa == null || loAlliance._Alliance.empresa.Count == 0)
                {
                    return;
                }

                AllianceJson loData = loAlliance._Alliance;

                // Cambiar Llamame Url
                if (!string.IsNullOrWhiteSpace(loData.empresa[0].urlcallinst))
                {
                    // Each partner value below replaces the form setting only when it has text;
                    // otherwise the default set in ConstructorPrivado is kept.
                    _LlamarUrl = loData.empresa[0].urlcallinst;
                }

                // Modificar Eula?
                if (!string.IsNullOrEmpty(loData.empresa[0].eula))
                {
                    // The partner EULA text is inserted into the contract before its closing body
                    // tag by AddEula.
                    AddEula(loData.empresa[0].eula);
                }

                // Imagen/Web
                if (!string.IsNullOrEmpty(loData.empresa[0].logo_instalar) && loData.empresa[0].logo_instalar.ToLower().StartsWith("http"))
                {
                    // The logo is used only when it starts with "http" in any letter case; a bare
                    // file name is ignored.
                    _WebAlliance = loData.empresa[0].logo_instalar;
                }

                if (!string.IsNullOrWhiteSpace(loData.empresa[0].textocallprod))
                {
                    _LlamarTexto = loData.empresa[0].textocallprod;
                }

                if (!string.IsNullOrWhiteSpace(loData.empresa[0].iconocallprod))
                {
                    _LlamarIcono = loData.empresa[0].iconocallprod;
                }

                // The marketing address is only set for non-Normal install types.
                if (Functions._GetTypeInstal() != Functions.TipoInstal.Normal)
                {
                    if (!string.IsNullOrWhiteSpace(loData.empresa[0].urlmarketing))
                    {
                        string lcUrl = loData.empresa[0].urlmarketing;
                        string lcSabor = Functions._GetSaborInstal().ToString().ToLower();
                        // Example: with urlmarketing "base" and flavor Asesor the result is
                        // "base?p=asesor"; when the flavor's name is No, nothing is appended.
                        _UrlMarketing = lcUrl + (lcSabor == "no" ? "" : "?p=" + lcSabor);
                    }
                }

                // Guardar para pasar a las otras ventanas
                Params._AllianceInfo = loData;
                // The raw JSON is kept next to the parsed data so other windows can use either.
                Params._AllianceJson = lcAllianceJson;
            }

            /// <summary>
            /// Replace inserts the text before every "&lt;/body&gt;" in _Contrato. A contract
            /// without that tag, or blank text, leaves _Contrato unchanged.
            /// </summary>
            private void AddEula(string lcEula)
            {
                if (!string.IsNullOrWhiteSpace(lcEula))
                {
                    this._Contrato = this._Contrato.Replace("</body>", lcEula + Environment.NewLine + "</body>");
                }
            }

            #region Desatendido
                /// <summary>
                /// Comprobación de la ruta de instalación asignada en la instalacion desatendida
                /// </summary>
                private void ConfigAutomatic(string[] args)
                {
                    // JSON is tried first, and any JSON parse success ends here. Otherwise the
                    // first argument is read as the pipe-separated XML form. Unattended mode is
                    // switched on only when that XML yields rows and a "ruta" column.
                    string lcFile = string.Empty;

                    // Check de parámetros Json
                    if (InstalDesatendidaJson(args)) { return; }

                    // Check de parámetros Xml
                    if (!InstalDesatendida(args, ref lcFile)) { return; }

                    DataTable ldtParam = new DataTable();

                    // The XML becomes a table, and every value below is read from its first row
                    // only.
                    Functions._Xml2Datatable(lcFile, ref ldtParam);

                    if (ldtParam != null && ldtParam.Rows.Count > 0 && ldtParam.Columns.Contains("ruta"))
                    {
                        Params._Automatic = true;
                        Params._AutomaticFile = lcFile; // (Utilizado por Addon)

                        // A "visible" value of N in any letter case hides the form: opacity 0, no
                        // taskbar entry, and _AutomaticVisible false so _Shown closes it.
                        if (ldtParam.Columns.Contains("visible") && Convert.ToString(ldtParam.Rows[0]["visible"]).ToUpper() == "N")
                        {
                            this.Opacity = 0;
                            this.ShowInTaskbar = false;
                            Params._AutomaticVisible = false;
                        }

                        // The presence of a "rutaservidor" column picks the mode. With it, the run
                        // is Terminal and "ruta" is the terminal route. Without it, the run is
                        // Servidor, "ruta" is the install route, and the remaining server fields
                        // are read.
                        if (ldtParam.Columns.Contains("rutaservidor"))
                        {
                            Params._Rutaterminal = ldtParam.Rows[0]["ruta"].ToString();
                            Params._Rutaservidor = ldtParam.Rows[0]["rutaservidor"].ToString();
                            Params._Modo = Functions.OpcionInstal.Terminal;
                        }
                        else
                        {
                            Params._Modo = Functions.OpcionInstal.Servidor;
                            Params._Rutainstall = ldtParam.Rows[0]["ruta"].ToString();

                            // Comprobar el resto de parámetros (me aseguro que sea del tipo servidor)
                            ExtraerDatosXml(ldtParam);
                        }
                    }
                }
                /// <summary>
                /// Comprobar si argumentos enviados por consola (con Xml).
                /// </summary>
                /// <param name="args"></param>
                /// <param name="tcFile"></param>
                /// <returns></returns>
                private static bool InstalDesatendida(string[] args, ref string tcFile)
                {
                    // Only args[0] is read, split on '|'. Each token has "%20" turned into spaces,
                    // and the token right after one starting with "/INSTALAR" in any letter case
                    // is taken as the file. Example: "/instalar|dir%20x\p.xml" gives "dir
                    // x\p.xml".
                    if (args == null || args.Length == 0)
                        return false;

                    string lcArgs = string.Empty;
                    string lcCadena = string.Empty;
                    string lcValor = string.Empty;

                    string[] lcaArgs = args[0].ToString().Split('|');

                    foreach (var item in lcaArgs)
                    {
                        lcArgs = item;
                        lcCadena = Validate_Spaces(lcArgs);

                        // lcValor holds the previous token, so a match needs the "/INSTALAR" token
                        // directly before a non-blank path.
                        if (!string.IsNullOrWhiteSpace(lcCadena) && !string.IsNullOrWhiteSpace(lcValor) && lcValor.ToUpper().StartsWith("/INSTALAR"))
                        {
                            tcFile = lcCadena;
                            break;
                        }

                        lcValor = lcCadena;
                    }

                    // The path is accepted only if the file exists and its extension, compared in
                    // lower case, is ".xml".
                    if (!string.IsNullOrWhiteSpace(tcFile) && File.Exists(tcFile) && Path.GetExtension(tcFile).ToLower() == ".xml")
                        return true;

                    return false;
                }
                /// <summary>
                /// Check instalación desatendida con parámetros Json.
                /// </summary>
                /// <param name="args"></param>
                /// <returns></returns>
                private bool InstalDesatendidaJson(string[] args)
                {
                    // The whole trimmed first argument goes to _ConvertJsonDiccionario, which
                    // fills Params._ParamsJson by reference. Any exception is swallowed and leaves
                    // the result false.
                    if (args == null || args.Length == 0) { return false; }

                    string lcCadena = string.Empty;

                    lcCadena = args[0].ToString().Trim();

                    bool llRetorno = false;
                    try
                    {
                        // Ver parámetros json y extraer los parámetros a variables globales
                        if (Functions._ConvertJsonDiccionario(lcCadena, ref Params._ParamsJson))
                        {
                            llRetorno = true;
                        }
                    }
                    catch { }

                    // Configuration runs whenever the dictionary is non-null, even when the
                    // conversion reported false. The return value reflects only the conversion,
                    // not whether ConfigurarAutomaticoJson accepted the data.
                    if (Params._ParamsJson == null)
                    {
                        return false;
                    }

                    // Configurar instalación desatendida con Json
                    ConfigurarAutomaticoJson();

                    return llRetorno;
                }
                /// <summary>
                /// Configurar instalación desatendida con datos Json.
                /// </summary>
                /// <returns></returns>
                private bool ConfigurarAutomaticoJson()
                {
                    // Only an "Instalar" value of ADDON continues; anything else returns false
                    // before "Visible" is read. Both routes are needed to switch on unattended
                    // Addon mode. If either is missing, Params._Automatic is not set, but
                    // "Visible" is still applied.
                    string lcValor = "";

                    // Utilizar y configurar
                    if (ExtraerDatosJson("Instalar", ref lcValor) && lcValor.ToUpper() == "ADDON")
                    {
                        // Comprobar Rutas
                        string lcRutaServidor = "";
                        string lcRutaTerminal = "";
                        if (ExtraerDatosJson("Rutaservidor", ref lcRutaServidor) && ExtraerDatosJson("Rutaterminal", ref lcRutaTerminal))
                        {
                            // ExtraerDatosJson returns trimmed, upper-cased text, so both routes
                            // are stored in upper case.
                            Params._Rutaterminal = lcRutaTerminal;
                            Params._Rutaservidor = lcRutaServidor;
                            Params._Automatic = true;
                            Params._Modo = Functions.OpcionInstal.Addon;
                            // The Addon install route is the current working directory.
                            Params._Rutainstall = Directory.GetCurrentDirectory();

                            // Solo con depurador, si hay una ruta inicializada en install.ini hacer Desatendida
                            if (Debugger.IsAttached)
                            {
                                // Only with a debugger attached: a non-empty [rutacd_addon] entry
                                // in install.ini replaces that directory.
                                lcValor = Functions.LeerConfigIni("[rutacd_addon]", "", "install.ini");
                                if (!string.IsNullOrWhiteSpace(lcValor))
                                {
                                    Params._Rutainstall = lcValor;
                                }
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }

                    // Configurar mostrar/ocultar
                    if (ExtraerDatosJson("Visible", ref lcValor) && lcValor.ToUpper() == "N")
                    {
                        this.Opacity = 0;
                        this.ShowInTaskbar = false;
                        Params._AutomaticVisible = false;
                    }

                    // The only false result comes from the Instalar check; the route and
                    // visibility steps do not affect the result.
                    return true;
                }
                /// <summary>
                /// Extraer datos del diccionario Json de instalación desatendida.
                /// </summary>
                /// <param name="tcClave"></param>
                /// <param name="tcValor"></param>
                /// <returns></returns>
                private bool ExtraerDatosJson(string tcClave, ref string tcValor)
                {
                    // Returns true only for a non-blank string value, which is trimmed and
                    // upper-cased; for example " addon " becomes "ADDON". On false the output is
                    // "".
                    tcValor = string.Empty;
                    object loValor = "";

                    if (Params._GetParamsDic(tcClave, out loValor) && !string.IsNullOrWhiteSpace((string)loValor))
                    {
                        tcValor = ((string)loValor).Trim().ToUpper();
                        return true;
                    }

                    return false;
                }
                /// <summary>
                /// Extraer datos de instalación desatendida con Xml. 
                /// </summary>
                /// <param name="ldtParam"></param>
                private void ExtraerDatosXml(DataTable ldtParam)
                {
                    // Check de datos a configurar
                    string lcValor = "";

                    // Licencia
                    if (ObtenerDato(ldtParam, "licencia", ref lcValor))
                    {
                        // Each value below is copied only when its column exists and holds
                        // non-blank text; otherwise the current Params value stays.
                        Params._Licencia = lcValor;
                    }

                    // Empresa DEMO?
                    if (ObtenerDato(ldtParam, "grupodatos", ref lcValor))
                    {
                        // Any value other than N after trimming, in any letter case, means demo
                        // data; for example "S" gives true.
                        Params._EmpresaDemo = (lcValor.ToUpper().Trim() == "N") ? false : true;
                    }

                    // Datos de conexión SQL Service
                    if (ObtenerDato(ldtParam, "sqlinstancia", ref lcValor))
                    {
                        Params._SqlInstancia = lcValor;
                    }

                    // Datos de conexión SQL Service
                    if (ObtenerDato(ldtParam, "sqlpassword", ref lcValor))
                    {
                        Params._SqlPassword = lcValor;
                    }

                    // Solo para indicar modo avanzado
                    if (!string.IsNullOrWhiteSpace(Params._SqlInstancia) && !string.IsNullOrWhiteSpace(Params._SqlPassword))
                    {
                        // Checked after both SQL fields are read; it uses the resulting Params
                        // values, so both must be non-blank for Avanzado.
                        Params._Modo = Functions.OpcionInstal.Avanzado;
                    }

                    // Sabor de instalación
                    if (ObtenerDato(ldtParam, "tipoinstala", ref lcValor))
                    {
                        // Only the exact strings "1" to "4" are accepted; ObtenerDato does not
                        // trim, so " 1" is rejected.
                        if (lcValor == "1" || lcValor == "2" || lcValor == "3" || lcValor == "4")
                        {
                            Params._Sabor = lcValor;
                        }
                    }

                    // Datos Visual Update
                    Params._UpdateModo = ObtenerModo(ldtParam, "checkmodo", Params._UpdateModo);
                    // Each Update mode keeps its current Params value unless the XML gives
                    // "manual" (see ObtenerModo).
                    Params._UpdateModoDownload = ObtenerModo(ldtParam, "downloadmodo", Params._UpdateModoDownload);
                    Params._UpdateModoInstall = ObtenerModo(ldtParam, "installmodo", Params._UpdateModoInstall);

                    // Datos Visual Update - Horas...
                    Params._UpdateCheckTime = ObtenerHora(ldtParam, "checktime", Params._UpdateCheckTime);
                    // Each time keeps its current value unless the XML holds a valid hour (see
                    // ObtenerHora).
                    Params._UpdateDownloadTime = ObtenerHora(ldtParam, "downloadtime", Params._UpdateDownloadTime);
                    Params._UpdateInstallTime = ObtenerHora(ldtParam, "installtime", Params._UpdateInstallTime);

                    // Datos de la alianza // recibe idempresa
                    if (ObtenerDato(ldtParam, "idemp", ref lcValor))
                    {
                        // A partner id in the XML triggers a second partner lookup, using that id
                        // instead of the one in the executable.
                        GetAlliance(lcValor);
                    }

                    if (ObtenerDato(ldtParam, "rutalogs", ref lcValor))
                    {
                        Params._RutaLogs = lcValor;
                    }
                }

                /// <summary>
                /// Only "manual", after trimming and in any letter case, replaces the default. The
                /// text is stored as given, so "Manual " is stored with its space. Any other value
                /// keeps tcValorModo.
                /// </summary>
                private string ObtenerModo(DataTable ldtParam, string tcClave, string tcValorModo)
                {
                    string lcValor = "";

                    if (ObtenerDato(ldtParam, tcClave, ref lcValor))
                    {
                        if (lcValor.ToLower().Trim() == "manual")
                        {
                            tcValorModo = lcValor;
                        }
                    }
                    return tcValorModo;
                }

                private string ObtenerHora(DataTable ldtParam, string tcClave, string tcValorHora)
                {
                    // Every hour is followed by a comma, so a two-character prefix plus "," only
                    // matches a whole hour from 00 to 23; "24," and "30," do not occur.
                    string lcHoras = "00,01,02,03,04,05,06,07,08,09,10,11,12,13,14,15,16,17,18,19,20,21,22,23,";
                    string lcValor = "";

                    // Accepts "At_HH_Oclock" or any text starting with a two-digit hour. Examples:
                    // "At_07_Oclock" and "07:30" both give "07:00". "9" is too short and "24" is
                    // not listed, so both keep the old value.
                    if (ObtenerDato(ldtParam, tcClave, ref lcValor))
                    {
                        // Si hora viene en Prueba.XML
                        if (lcValor.StartsWith("At_") && lcValor.EndsWith("_Oclock"))
                        {
                            // Takes the two characters after "At_".
                            lcValor = lcValor.Substring(3, 2);
                        }

                        if (lcValor.Length > 1 && lcHoras.Contains(lcValor.Substring(0, 2) + ","))
                        {
                            tcValorHora = lcValor.Substring(0,2) + ":00";
                        }
                    }

                    return tcValorHora;
                }

                /// <summary>
                /// Reads row 0, so the caller must already have checked that a row exists, as
                /// ConfigAutomatic does. Returns true only for an existing column with non-blank
                /// text, and the text is passed back untrimmed; otherwise the output is "".
                /// </summary>
                private bool ObtenerDato(DataTable ldtParam, string tcClave, ref string tcValor)
                {
                    tcValor = "";

                    if (ldtParam.Columns.Contains(tcClave) && !string.IsNullOrWhiteSpace(Convert.ToString(ldtParam.Rows[0][tcClave])))
                    {
                        tcValor = Convert.ToString(ldtParam.Rows[0][tcClave]);
                        return true;
                    }

                    return false;
                }

                /// <summary>
                /// Replaces every "%20" with a space and leaves all other text, including other
                /// escapes, unchanged; for example "a%20b%20c" becomes "a b c".
                /// </summary>
                private static string Validate_Spaces(string tcCadena)
                {
                    string lcCadena = string.Empty;

                    if (tcCadena.Contains("%20"))
                    {
                        lcCadena = tcCadena.Replace("%20", " ");
                    }
                    else
                    {
                        lcCadena = tcCadena;
                    }

                    return lcCadena;
                }
            #endregion
        
            #region Licencia Grupo/Otras opciones
            /// <summary>
            /// Comprobar estructura de la licencia y su carencia (antes de pasar al siguiente paso del Asistente).
            /// </summary>
            /// <param name="tcLicencia"></param>
            /// <returns></returns>
            private bool ComprobarLicencia(string tcLicencia)
            {
                // Comprobar licencia
                if (!Functions._CheckLicencia(tcLicencia))
                {
                    // Structure check first; Functions._MsgError supplies the text shown when it
                    // fails.
                    Functions._MessageBox(Functions._MsgError, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                // Comprobar carencia de la licencia Grupo amigo...
                bool llRetorno = true;
                string lcValor = string.Empty;

                // The waiting-period check only runs when partner data with an idempresa is
                // present; without it llRetorno stays true and any licence that passes the
                // structure check is accepted.
                if (Params._AllianceInfo != null && !string.IsNullOrWhiteSpace(Params._AllianceInfo.empresa[0].idempresa))
                {
                    // _MsgError starts empty, so any message shown on failure comes from this
                    // check alone.
                    Download loDownload = new Download() { _MsgError = "" };

                    llRetorno = loDownload._CheckLicenciaCarencia(Params._AllianceInfo.empresa[0].idempresa, tcLicencia);
                    lcValor = loDownload._MsgError;
                }

                if (!llRetorno)
                {
                    Functions._MessageBox(lcValor, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                return true;
            }
            #endregion
        #endregion

        /// <summary>
        /// Empty; all setup happens in the constructors before the form loads.
        /// </summary>
        private void frmInstaladorAsistente_Load(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Situar el foco cuando se carga la página del usuario que toque.
        /// </summary>
        /// <param name="toControl"></param>
        private void SituarFoco(object toControl)
        {
            // Only an InstaladorModo control receives focus handling; any other control is
            // ignored.
            if (toControl is InstaladorModo)
            {
                ((InstaladorModo)toControl)._SituarFoco();
            }
        }
    }
}
