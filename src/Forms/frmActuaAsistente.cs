/*
 * Runs the update wizard. The constructors read command-line or JSON arguments, decide whether the
 * run is unattended, and build the page list; in unattended mode that list holds only the progress
 * and finish pages. The FormWizard base calls the overrides here, and they dispatch by page name
 * to the Load and Save methods. SavePaginaConfigura does most of the validation and is also run
 * before the form is shown, to check an unattended run. SavePaginaProgreso creates the Actualizar
 * object that runs the update on the wizard's BackgroundWorker, and the progress handler, the
 * closing guard and the finish page then share it. Messages go to dialogs in interactive runs and
 * only to log files on the live-update route; add-on incompatibilities are also queued as
 * notifications through main_s50.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Data;
using Instalador.Clases;
using Instalador.UserControls;
using Instalador.Properties;

namespace Instalador.Forms
{
    public partial class frmActuaAsistente: FormWizard
    {
        /// <summary>
        /// Page passed to the most recent _SaveWizardPage call. The Save methods and the progress
        /// handler read the page's control through this field, so they rely on that call having
        /// stored it first.
        /// </summary>
        PaginaPasoWizard _oPagina;
        /// <summary>
        /// Worker from the same _SaveWizardPage call. SavePaginaProgreso passes it to Actualizar so
        /// the update can report progress back through _BackgroundWorker_ProgressChanged.
        /// </summary>
        BackgroundWorker _oWorker;
        /// <summary>
        /// Created only when the progress page is saved and null before that. For this reason the
        /// closing guard and OpenApplication test it for null, and the finish page receives
        /// whatever value it holds at load time.
        /// </summary>
        Actualizar _oActualizar;
        /// <summary>
        /// Filled once at construction from GetEula.
        /// </summary>
        string _Contrato;
        string _NombreProducto = "";
        /// <summary>
        /// Configuration page control, captured by LoadPaginaConfigura. It is still null when
        /// VerificarAutomatic runs SavePaginaConfigura before any page exists, so every use checks
        /// it first.
        /// </summary>
        ActuaConfigura _ControlConfigura;
        /// <summary>
        /// Created lazily on the first welcome-page save and reused on later saves, so the
        /// framework check works on the same instance each time.
        /// </summary>
        Framework _oFramework;
        /// <summary>
        /// Set when a check decides the wizard must end: incompatible add-ons, a declined
        /// downgrade, or a Cloud or LiveUpdate failure in the configuration check.
        /// ConstructorPrivado reads it to close such runs as soon as they are shown.
        /// </summary>
        bool _SalirAsistente;
        /// <summary>
        /// Opened by _FinishWizard when the finish page's _OpenNovedades flag is set.
        /// </summary>
        string _UrlNovedades = "https://ayuda.example/help50c/Content/TIMELINE/timeline.htm";
        /// <summary>
        /// Log target for MostrarMensaje on the live-update route. It stays empty until the first
        /// message there, is then resolved once and is reused for every later message.
        /// </summary>
        string _FileLogAsistente = string.Empty;

        #region CONSTRUCTOR Y CARGA
        /// <summary>
        /// Interactive entry point. No arguments are parsed here, so the run mode comes only from
        /// what Params already holds or loads.
        /// </summary>
        public frmActuaAsistente()
        {
            InitializeComponent();
            // 
            ConstructorPrivado();
        }

        /// <summary>
        /// Arguments are parsed before ConstructorPrivado, so Params._Automatic, the update route
        /// and _SalirAsistente are settled before the page list is built and before the exit check
        /// at its end.
        /// </summary>
        public frmActuaAsistente(string[] args)
        {
            InitializeComponent();
            //

            ConfigAutomatic(args);
            ConstructorPrivado();
 
        }


        /// <summary>
        /// Shared construction. It loads Params, reads the executable's version, fills the wizard
        /// texts and links, builds the page list for the current run mode and, for cloud or
        /// live-update runs already marked to exit, arranges for the form to close on start.
        /// </summary>
        private void ConstructorPrivado()
        {
            // Params is loaded before any of its values below are read: product name, application
            // type, run mode and update route.
            Params.CargarDatos();

            _Titulo = "";
            _NombreProducto = Params._NombreProducto;
            
            string lcFolderName = Directory.GetCurrentDirectory();
            lcFolderName = Functions._GetFolderName();
            string lcEjecutableName = Functions._GetEjecutableName(true);
            // Version of the running executable's file in the folder reported by Functions.
            // Apariencia puts it in the caption and it is logged below.
            Params._AssemblyVersion = Functions._GetFileVersion(Path.Combine(lcFolderName, lcEjecutableName));
                

            _LlamarProcesoTexto = "¿Dudas en la "+Params._ObtenerTextoActua("actualización")+"? ";
            _VerDescripcionLarga = false;

            _TextoUrlGuia = "Consultar guía de "+Params._ObtenerTextoActua("actualización");

            _VerTelefonoAyuda = false;
            _VerTelefonoLlamar = true;

            _VerGuia = true;
            _Contrato = GetEula();
            _UrlMarketing = "";
            _VerRequisitos = true;
            _LlamarUrl = "";
            _MarguenIzqGuias = -10;
            _LlamarUrl = "http://contacto.example/callme-telefono-com/callme-telefono.asp?origen=instalador&codcampana=11812506&accion=OTRTrialSage50CS";

           


            // The guide link depends on the application type. Every other type gets the second
            // link.
            if (Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Privolia)
            {
                _UrlGuia = "https://ayuda.example/help50c/Content/INSTALACION/asistente-actualizacion.htm";
            }
            else
            {
                _UrlGuia = "https://archivos.example/privolia/documentacion/ZallaviaToSage50MigrationGuide.pdf";
            }

            _UrlRequisitos = "https://archivos.example/privolia/documentacion/Requisitos_Hardware_Sage50c.pdf";

            MaximizeBox = false;
            MinimizeBox = true;

            // Must come after _NombreProducto and Params._AssemblyVersion are set, because the
            // caption is built from both.
            Apariencia();

            // An unattended run keeps Params._Automatic only when its configuration check in
            // VerificarAutomatic succeeded. It therefore skips welcome, configuration,
            // notifications and validation and starts at the progress page.
            if (!Params._Automatic)
            {
                AddPagina("pgWelcome",          "Bienvenida", "", "Instalador.UserControls.ActuaWelcome",              "Bienvenida", "");
                AddPagina("pgConfigura",        "Configuración", "", "Instalador.UserControls.ActuaConfigura",         "Configuración proceso "+ Params._ObtenerTextoActua("actualización"), "");
                AddPagina("pgNotificaciones",   "Configuración noticias", "", "Instalador.UserControls.InstaladorNotifica", "Configuración noticias", "");
                //
                if (Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Zallavia)
                {
                    // Only this application type gets the validation page, placed right after
                    // notifications. SavePaginaConfigura's reset of the following page depends on
                    // that position.
                    AddPagina("pgValidarDTS",   "Validación", "", "Instalador.UserControls.ActuaDTSValidacion", "Validación proceso "+ Params._ObtenerTextoActua("actualización"), "");
                }
            }
            // The last argument is the next-button caption for this page. LoadPaginaProgreso sets
            // the same text without the accelerator.
            AddPagina("pgProgreso",       Params._ObtenerTextoActua("Actualización"), "", "Instalador.UserControls.ActuaProgress",       Params._ObtenerTextoActua("Actualización")+" de "+_NombreProducto, "&Empezar");
            AddPagina("pgFinalizar",        "Fin del proceso",  "", "Instalador.UserControls.ActuaTerminar",       "Fin del proceso", "");
            //
            Functions._SaveLog(Params._LogFileInicio, "Versión: " + Params._AssemblyVersion, false, true, eTiposAviso.SinAviso);
            // Run parameters are written to the start log before any page loads, so every run
            // records its version, mode and route.
            Functions._SaveLog(Params._LogFileInicio, "Automático: " + (Params._Automatic ? "Si" : "No"), false, true, eTiposAviso.SinAviso);


            Functions._SaveLog(Params._LogFileInicio, "Via actualización: " + Params._ViaActualizacion.ToString(), false, true, eTiposAviso.SinAviso);
            // No page has been saved yet at this point, so _SalirAsistente can only be true if
            // ConfigAutomatic's validation set it. The form is made fully transparent and closes
            // on Shown, so no window is seen.
            if (Params._ViaActualizacion == eViaActualizacion.Cloud 
                || Params._ViaActualizacion == eViaActualizacion.LiveUpdate)
            {
                if (this._SalirAsistente)
                {
                    this.Opacity = 0;
                    this.Shown += this.frmActuaAsistente_CloseOnStart;
                }
            }

        }

        private void frmActuaAsistente_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Hooked only from ConstructorPrivado, for runs that must end before showing anything.
        /// </summary>
        private void frmActuaAsistente_CloseOnStart(object sender, EventArgs e)
        {
            this.Close();
        }
        #endregion
        #region SOBREECRITURAS
        /// <summary>
        /// Called by the wizard base when a page's control is created. It gives InstaladorBase
        /// controls the page title, logs the load and dispatches by page name; pages without a
        /// case, such as notifications, load with result true.
        /// </summary>
        protected internal override bool _LoadWizardPage(PaginaPasoWizard toPaginaPaso, object toControl)
        {
            bool llResult = true;
            string lcPagina = toPaginaPaso._NombrePagina;

           


            // Any page control that derives from InstaladorBase takes the title declared in
            // AddPagina.
            if (toControl is InstaladorBase)
            {
                ((InstaladorBase)toControl)._Titulo = toPaginaPaso._Titulo;
            }


            // Load start and end are both logged, so a load that throws shows in the start log as
            // a start with no end.
            Functions._SaveLog(Params._LogFileInicio, "Cargar página: " + lcPagina, false, true, eTiposAviso.SinAviso);

            switch (lcPagina)
            {
                case "pgWelcome":
                    llResult = LoadPaginaWelcome(toControl);
                    break;
                case "pgConfigura":
                    llResult = LoadPaginaConfigura(toControl);
                    break;
                case "pgProgreso":
                    llResult = LoadPaginaProgreso(toControl);
                    break;
                case "pgFinalizar":
                    llResult = LoadPaginaFinalizar(toControl);
                    break;
                case "pgValidarDTS":
                    llResult = LoadPaginaValidarDTS(toControl);
                    break;
            }

            Functions._SaveLog(Params._LogFileInicio, "Cargar página finalizada.", false, true, eTiposAviso.SinAviso);

            return llResult;
        }
        /// <summary>
        /// Nothing runs after a page load; returning true lets the wizard go on.
        /// </summary>
        protected internal override bool _LoadWizardPageAfter(string tcNombrePagina, object toControl)
        {
            return true;
        }
        /// <summary>
        /// Called by the wizard base when leaving a page, with the worker the base runs the step
        /// on. A false result from a Save method keeps the wizard on the page.
        /// </summary>
        protected internal override bool _SaveWizardPage(PaginaPasoWizard toPagina, BackgroundWorker toWorker)
        {
            bool llResult = true;
            // A page whose control was never created has nothing to validate and passes straight
            // through.
            if (toPagina._ControlPagina == null)
            {
                return true;
            }

            // Stored in fields because the Save methods take no parameters and the progress
            // handler reads the same page later.
            _oPagina = toPagina;
            _oWorker = toWorker;

            string lcPagina = toPagina._NombrePagina;

            Functions._SaveLog(Params._LogFileInicio, "Guardar página: " + lcPagina, false, true, eTiposAviso.SinAviso);
            // Page names without a case pass with true.
            switch (lcPagina)
            {
                case "pgWelcome":
                    llResult = SavePaginaWelcome();
                    break;
                case "pgConfigura":
                    llResult = SavePaginaConfigura();
                    break;
                case "pgNotificaciones":
                    llResult = SavePaginaNotificaciones();
                    break;
                case "pgProgreso":
                    llResult = SavePaginaProgreso();
                    break;
                case "pgValidarDTS":
                    llResult = SavePaginaValidaDts();
                    break;
            }

            Functions._SaveLog(Params._LogFileInicio, "Guardar página finalizada", false, true, eTiposAviso.SinAviso);

            return llResult;
        }
        /// <summary>
        /// Restyles the next button at two points: when the progress page starts, and when the
        /// finish page is reached after a successful or failed run.
        /// </summary>
        protected internal override void _RevisarControles(eOrigenRevisarControles teOrigen, PaginaPasoWizard toPagina)
        {
            if (toPagina._NombrePagina == "pgProgreso" && teOrigen == eOrigenRevisarControles.SiguienteInicio)
            {
                // Dark text on light grey while the progress page starts.
                _RevisarEstadoControl(eControlesRevisar.BotonSiguiente, eControlesRevisarPropiedades.ForeColor, Color.FromArgb(0, 0, 0));
                _RevisarEstadoControl(eControlesRevisar.BotonSiguiente, eControlesRevisarPropiedades.BackColor, Color.FromArgb(224, 224, 224));
            }
            if (toPagina._NombrePagina == "pgFinalizar")
            {
                if (teOrigen == eOrigenRevisarControles.SiguienteFinOk || teOrigen == eOrigenRevisarControles.SiguienteFinFail)
                {
                    // White text on green on the finish page, for both the success and the failure
                    // ending.
                    _RevisarEstadoControl(eControlesRevisar.BotonSiguiente, eControlesRevisarPropiedades.ForeColor, Color.FromArgb(255, 255, 255));
                    _RevisarEstadoControl(eControlesRevisar.BotonSiguiente, eControlesRevisarPropiedades.BackColor, Color.FromArgb(65, 169, 64));
                }
            }
        }

        /// <summary>
        /// In unattended mode the wizard presses next on its own as soon as it is shown. When the
        /// run must stay invisible, it then asks the form to close, and
        /// frmInstaladorAsistente_FormClosing cancels that close while an update is still in
        /// progress.
        /// </summary>
        protected internal override bool _Shown()
        {
            if (Params._Automatic)
            {
                this._ClickBotones("siguiente");
                if (!Params._AutomaticVisible)
                {
                    // Closing here goes through frmInstaladorAsistente_FormClosing like any other
                    // close.
                    this.Close();
                }
            }
            return true;
        }

        /// <summary>
        /// Cancelling needs no cleanup here and is always allowed.
        /// </summary>
        protected internal override bool _CancelWizard(BackgroundWorker toWorker)
        {
            return true;
        }
        /// <summary>
        /// Runs when the wizard ends. Only an ActuaTerminar control is read, for two independent
        /// flags: one starts the application and the other opens _UrlNovedades. Both can apply.
        /// </summary>
        protected internal override bool _FinishWizard(PaginaPasoWizard toPagina, BackgroundWorker toWorker)
        {
            if (toPagina._ControlPagina is ActuaTerminar)
            {
                if (((ActuaTerminar)toPagina._ControlPagina)._OpenApplication)
                {
                    OpenApplication();
                }
                if (((ActuaTerminar)toPagina._ControlPagina)._OpenNovedades)
                {
                    Functions.OpenUrl(_UrlNovedades);
                }
            }

            return true;
        }
        /// <summary>
        /// Nothing opens when _UrlMarketing is empty, and ConstructorPrivado sets it to empty.
        /// </summary>
        protected internal override void _ShowUrlMarketing()
        {
            if (!string.IsNullOrEmpty(_UrlMarketing))
            {
                Functions.OpenUrl(_UrlMarketing);
            }
        }
        #endregion
        #region METODOS Y PAGINAS
        /// <summary>
        /// Builds the window caption from the product name and executable version, with a wording
        /// chosen by application type.
        /// </summary>
        private void Apariencia()
        {
            if (Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Privolia)
            {
                _Caption = _NombreProducto + " - Asistente de actualización (v. " + Params._AssemblyVersion + ")";
            }
            else
            {
                _Caption = _NombreProducto + " - Asistente de migración de Zallavia (v. " + Params._AssemblyVersion + ")";
            }
        }

        //Página bienvenida

        //Métodos
        private bool SavePaginaWelcome()
        {
            // Checks run in order and stop at the first failure: operating system, single
            // instance, framework, then the acceptance checkbox. Because of this order, the
            // checkbox message appears only once everything else has passed.
            ActuaWelcome loControl = (ActuaWelcome)_oPagina._ControlPagina;
            if (loControl == null)
            {
                return false;
            }

           
            // When the system fails _RequisitosVersionSO with these arguments, the user always
            // sees the error. The wizard continues only when the "[REQUISITO_SO]" label
            // configuration check returns true.
            if(!Functions._RequisitosVersionSO(System.PlatformID.Win32NT, 10, 1))
            {
                Functions._MessageBox(Params._GetMessage(Params.eTipoMensaje.nocompatible), "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (!Functions._GetLabelConfigValue("[REQUISITO_SO]", "NO"))
                {
                    return false;
                }
            }

            

            //
            if (Params._CheckInstancia && !CheckInstanciaPrevia())
            {
                // Only checked when Params._CheckInstancia is set. CheckInstanciaPrevia counts
                // both this executable and Params._NombreActualizaExe.
                MostrarMensaje("Se ha detectado otra instancia del mismo ejecutable. " + Environment.NewLine + "Para continuar solamente puede haber una instancia en ejecución.", MessageBoxIcon.Warning);
                return false;
            }

            if (_oFramework == null)
            {
                _oFramework = new Framework();
            }

            // On the live-update route the framework error goes through MostrarMensaje, so it is
            // only logged. Otherwise Framework shows its own message.
            if (!_oFramework._CheckFramework())
            {
                if (Functions._ActualizacionLiveUpdate())
                {
                    MostrarMensaje(_oFramework._MsgError, MessageBoxIcon.Exclamation);
                }
                else
                {
                    _oFramework._PresentarMensaje();
                }
                return false;
            }

            if (!loControl.chCondiciones.Checked)
            {
                MostrarMensaje("Es necesario aceptar las condiciones para continuar el asistente.", MessageBoxIcon.Exclamation);
            }
            // Returns the checkbox state, so an unticked box keeps the wizard on the welcome page
            // after the warning.
            return loControl.chCondiciones.Checked;
        }
        private bool LoadPaginaWelcome(object toControl)
        {
            return true;
        }
        //Página configura

        //Métodos
        private bool LoadPaginaConfigura(object toControl)
        {
            // A null control leaves _ControlConfigura unchanged, and the load still succeeds.
            if (toControl == null)
            {
                return true;
            }
            _ControlConfigura = (ActuaConfigura)toControl;
            
            return true;
        }

        /// <summary>
        /// Validates the configuration page. It is also run from VerificarAutomatic before any page
        /// exists, so it must not depend on page controls being present. Steps stop at the first
        /// failure: terminal and server paths, the local source path, internet access, loading the
        /// update information, add-on compatibility, the attempt count and the version downgrade.
        /// Only after all of these pass does it adjust the following page and the notifications
        /// page.
        /// </summary>
        private bool SavePaginaConfigura()
        {
            if (!Functions._CheckRutaTerminal(Params._Rutaterminal, false))
            {
                MostrarMensaje(Functions._MsgError, MessageBoxIcon.Exclamation);
                return false;
            }

            if (!Functions._CheckRutaServidor(Params._Rutaservidor))
            {
                MostrarMensaje(Functions._MsgError, MessageBoxIcon.Exclamation);
                return false;
            }

            // The source path is checked only for a local origin. For an internet origin
            // Params._Rutainstall is not looked at here.
            if (Params._Origen == TipoOrigen.Local && !Functions._EsRutaCd(Params._Rutainstall))
            {
                MostrarMensaje("La ruta origen no es una ruta válida.", MessageBoxIcon.Exclamation);
                return false;
            }

            // The connectivity test is skipped while a debugger is attached. Both probes must
            // succeed.
            if (!Debugger.IsAttached && Params._Origen == TipoOrigen.Internet)
            {
                if (!Functions._InternetOk("https://www.google.com") || !Functions._InternetOk2("https://www.google.com"))
                {
                    MostrarMensaje("No se ha detectado conexión a Internet, no se puede continuar con el proceso.", MessageBoxIcon.Exclamation);
                    return false;
                }
            }

            Actualizar loActualizar = new Actualizar();
            int lnIntentos;
            // A fresh Actualizar is used only for this check; SavePaginaProgreso creates the one
            // that runs the update. When the load fails, main_s50._ErrorString is added in
            // brackets when it is not blank.
            if (!loActualizar._CargarInformacion())
            {
                string lcError = !string.IsNullOrWhiteSpace(main_s50._ErrorString) ? " (" + main_s50._ErrorString + ")" : "";
                MostrarMensaje("No se ha podido cargar la información para actualizar " + lcError + ".", MessageBoxIcon.Exclamation);
                return false;
            }

            if (!RevisarAddonsNoCompatibles())
            {
                // On the cloud and live-update routes a failed add-on check also marks the wizard
                // to exit. Otherwise the flag keeps whatever RevisarAddonsNoCompatibles already
                // left in it.
                _SalirAsistente = Params._ViaActualizacion == eViaActualizacion.Cloud || Params._ViaActualizacion == eViaActualizacion.LiveUpdate || _SalirAsistente;
                return false;
            }

            // Previous attempts count only for this application type. Example: 3 attempts with a
            // differential update logs "...: 3, cambiado..." and switches to a total update; with
            // 2 attempts only the count is logged.
            lnIntentos = Params._GestionResultados._ObtenerIntentos();
            if (Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Privolia)
            {
                string lcMensaje = string.Empty;
                if (lnIntentos > 0)
                {
                    lcMensaje = string.Format("Número de intentos de actualización anteriores: {0}", lnIntentos);
                }
                if (Params._TipoActualizacion == TipoActualizacion.Diferencial && lnIntentos > 2)
                {
                    lcMensaje += ", cambiado el tipo de actualización a 'Reparar y actualizar'";
                    Params._TipoActualizacion = TipoActualizacion.Total;
                    if (_ControlConfigura != null)
                    {
                        // Selects index 1 in the configuration page's type combo through Invoke,
                        // which marshals the call to the control's thread. This is skipped when no
                        // configuration control was captured, as in unattended validation.
                        _ControlConfigura._ComboTipoActua.Invoke((MethodInvoker)(delegate
                        {
                            _ControlConfigura._ComboTipoActua.SelectedIndex = 1;
                        }));
                    }
                }
                if (!string.IsNullOrWhiteSpace(lcMensaje))
                {
                    Params._GuardarMensajeLog("Intentos", lcMensaje);
                }
            }

            // Runs after the add-on and attempt steps, so a declined downgrade still leaves the
            // attempt message logged.
            if (!ComprobarVersion())
            {
                return false;
            }

            // For the application type that has a validation page, the following page is marked
            // unloaded and its control dropped, so the wizard builds it again, unless it is the
            // validation page itself. The count check keeps this from indexing past the end of the
            // list.
            if (Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Zallavia && _PaginaActiva + 1 < _ListaPaginas.Count() && _ListaPaginas[_PaginaActiva + 1]._ClasePagina != "Instalador.UserControls.ActuaDTSValidacion")
            {
                _ListaPaginas[_PaginaActiva + 1]._Cargada = false;
                _ListaPaginas[_PaginaActiva + 1]._ControlPagina = null;
            }

            // Decides whether the notifications page is shown, once the configuration has been
            // accepted.
            ControlNotificaciones();
            return true;
        }

        //Página progreso
        private bool LoadPaginaProgreso(object toControl)
        {
            if (toControl == null)
            {
                return true;
            }

            // Changes the next-button caption while the progress page is shown.
            _TextoBotonSiguiente = "Empezar";

            ActuaProgress loControl = (ActuaProgress)toControl;
            loControl._Url = "http://promo.example/ventana_instalacion_s50/default.html";
            // The control gets its starting image from resources and two links to display.
            loControl._Url_Imagen = Resources.progress_base;


            loControl._Url_Imagen_Conex = "https://archivos.example/privolia/documentacion/images/Privolia_Animacion.gif";
            return true;
        }
        /// <summary>
        /// Copies the current step text from _oActualizar and the reported percentage into the
        /// progress control. It relies on _oPagina being the progress page and on _oActualizar
        /// having been created before the worker reports.
        /// </summary>
        protected internal override void _BackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ActuaProgress loControl = (ActuaProgress)_oPagina._ControlPagina;
            if (loControl == null)
            {
                return;
            }
            loControl._TextProgreso = _oActualizar._TextStep;
            loControl._BarraProgreso = e.ProgressPercentage;
        }

        /// <summary>
        /// Runs the update. In interactive mode NoCompatible first decides the route. If
        /// _VersionCorrectaInstalacion holds and a base path exists, the update runs with
        /// _Actualizar7800 on that path and the wizard finishes. If it holds with no path, the
        /// wizard finishes at once. With no base path, _ShowTerminalesCompatibles returning true
        /// also finishes the wizard. Otherwise _Actualizar runs, and true lets the wizard move to
        /// the finish page.
        /// </summary>
        private bool SavePaginaProgreso()
        {
            ActuaProgress loControl = (ActuaProgress)_oPagina._ControlPagina;
            if (loControl == null)
            {
                return false;
            }

            bool llExiteRutaBaseLocal = false;
            string lcRutaLocal = string.Empty;


            // Unattended runs skip these checks and always take the _Actualizar route.
            if (!Params._Automatic)
            {
                NoCompatible loNoCompatible = new NoCompatible();
                if (loNoCompatible._VersionCorrectaInstalacion())
                {
                    if (!string.IsNullOrWhiteSpace(loNoCompatible._RutaBase))
                    {
                        lcRutaLocal = loNoCompatible._RutaBase;
                        llExiteRutaBaseLocal = true;
                    }
                    else
                    {
                        _Finish = true;
                        return false;
                    }
                }

                if(!llExiteRutaBaseLocal && loNoCompatible._ShowTerminalesCompatibles())
                {
                    _Finish = true;
                    return false;
                } 
            }

            // _Iniciar is set through Invoke so the progress control is updated on its own thread.
            loControl.Invoke((MethodInvoker)(delegate
            {
                loControl._Iniciar = true;
            }));

            Functions._SaveLog(Params._LogFileInicio, "Inicio actualización ...", false, true, eTiposAviso.SinAviso);
            // From here on _oActualizar is not null, so frmInstaladorAsistente_FormClosing can
            // check _EnProceso.
            _oActualizar = new Actualizar();

            if (!llExiteRutaBaseLocal)
            {      
                // A failed update does not keep the wizard on the page. It is recorded in the
                // page's _ExisteError flag and the method still returns true.
                _oPagina._ExisteError = !_oActualizar._Actualizar(_oWorker);
                Functions._SaveLog(Params._LogFileInicio, "Finalizado actualización ...", false, true, eTiposAviso.SinAviso);
                
                return true;                
            }
            else
            {
                // This route ends the wizard itself: _Finish is set and false is returned, even on
                // success.
                _oPagina._ExisteError = !_oActualizar._Actualizar7800(_oWorker, lcRutaLocal);
                _Finish = true;
                return false;
            }
        }

        //Página notificaciones
        private void ControlNotificaciones()
        {
            // Reads the notifications variable from the data of the first group whose _pripal is
            // "Si". A value counts as present when it is non-null, non-blank and not "0".
            object loValor = "";
            bool llExisteValor = false;
            if (DB._GetDbVariable(Params._VariableNotificaciones, ref loValor, ObtenerComunesPripal()))
            {
                llExisteValor = loValor != null && !string.IsNullOrWhiteSpace(Convert.ToString(loValor)) && Convert.ToString(loValor) != "0";
                if (llExisteValor)
                {
                    // With a value of "true" or "2", Params._Notificaciones becomes NoAceptado;
                    // any other present value leaves it unchanged.
                    if (loValor.ToString() == "true" || loValor.ToString() == "2")
                    {
                        Params._Notificaciones = eTipoNotificaciones.NoAceptado;
                    }
                }
            }
            // The notifications page is shown only when no value is present, including when the
            // read itself fails.
            ActivarPaginas("pgNotificaciones", !llExisteValor);
        }

        //Otros métodos
        private void ActivarPaginas(string tcPagina, bool tlVisible)
        {
            // Only the first page with the given name changes, and an unknown name changes
            // nothing.
            foreach (PaginaPasoWizard loPagina in _ListaPaginas)
            {
                if (loPagina._NombrePagina == tcPagina)
                {
                    loPagina._Visible = tlVisible;
                    return;
                }
            }
        }
        /// <summary>
        /// Returns false when more than one process is running across this executable's name and
        /// Params._NombreActualizaExe. Example: this process alone gives 1 and passes; this process
        /// plus one of the other executable gives 2 and fails. The other name is skipped when it
        /// equals this one ignoring case, so it is not counted twice.
        /// </summary>
        private bool CheckInstanciaPrevia()
        {
            bool llResult = true;

            int lnCont = 0;
            string lcActualExecutableProccess = Process.GetCurrentProcess().ProcessName;


            List<string> loLista = new List<string> ();
            loLista.Add(lcActualExecutableProccess);
            loLista.Add(Params._NombreActualizaExe);

            lnCont = Functions._CheckPrevInstance(lcActualExecutableProccess);
            foreach (string lexecutableProccess in loLista)
            {
                string lcProccess = lexecutableProccess;

                if (lcProccess.ToUpper() != lcActualExecutableProccess.ToUpper())
                {
                    lnCont = lnCont + Functions._CheckPrevInstance(lcProccess);
                }
                if (lnCont > 1)
                {
                    llResult = false;
                    break;
                }
            }

            return llResult;
        }

        /// <summary>
        /// Cancels any close, including the one from _Shown, while _oActualizar reports _EnProceso,
        /// after warning the user.
        /// </summary>
        private void frmInstaladorAsistente_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_oActualizar != null && _oActualizar._EnProceso)
            {
                Functions._MessageBox("No se puede cerrar el proceso de "+Params._ObtenerTextoActua("actualización")+" mientras se está ejecutando.","", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Tries the JSON form of the arguments first. Any exception from it counts as "not JSON",
        /// and only then is the plain argument form tried. Either way, Params._Automatic ends up
        /// true only when VerificarAutomatic accepted the configuration.
        /// </summary>
        private void ConfigAutomatic(string[] args)
        {
            Functions._SaveLog(Params._LogFileInicio, "Configuración automático ...", false, true, eTiposAviso.SinAviso);
            

            bool llParamsJson = false;

            
            try
            {
                llParamsJson = DesatendidaJson(args);
            }catch{}

            if (llParamsJson)
            {
                Functions._SaveLog(Params._LogFileInicio, "No hay configuración automático.", false, true, eTiposAviso.SinAviso);
                return;
            }

            // The plain form validates with the origin chosen from Params._Rutainstall, not forced
            // to internet as the JSON form does.
            DesatendidaParams(args);
            if (Params._Automatic)
            {
                VerificarAutomatic();
            }else
            {
                Functions._SaveLog(Params._LogFileInicio, "No hay configuración automático.", false, true, eTiposAviso.SinAviso);
            }         
        }

        /// <summary>
        /// Reads the source path, an optional "AUTOMATICO" flag and an optional "VISIBLE" flag,
        /// matched ignoring case. A single argument is first split on '|'. Example:
        /// "C:\Ruta%20Inst|automatico" gives path "C:\Ruta Inst", unattended mode and an invisible
        /// run. Nothing is set unless the path passes _EsRutaCd.
        /// </summary>
        private bool DesatendidaParams(string[] args)
        {
            if (args == null || args.Length == 0 )
            {
                return false;
            }

            if(args.Length == 1)
            {
                ObtenerParametros(ref args);
            }

            string lcRutaInstall = Validate_Spaces(args[0].ToString());
            string lcAutomatico = args.Length > 1 ? args[1].ToString() : "";
            // The visibility flag is read only when there are exactly three arguments. With two or
            // four, _AutomaticVisible is set to false below.
            string lcAutomaticoVisible = args.Length == 3 ? args[2].ToString() : "";

            if (!string.IsNullOrWhiteSpace(lcRutaInstall) && Functions._EsRutaCd(lcRutaInstall))
            {

                Params._Automatic = !string.IsNullOrWhiteSpace(lcAutomatico) && string.Compare(lcAutomatico, "AUTOMATICO", true) == 0 ? true : false;
                Params._Rutainstall = lcRutaInstall;

                // Only ever clears _AutomaticVisible; a "VISIBLE" flag leaves it as it was.
                if (string.IsNullOrWhiteSpace(lcAutomaticoVisible) || string.Compare(lcAutomaticoVisible, "VISIBLE", true) != 0)
                {
                    Params._AutomaticVisible = false;
                }
       
                if (Params._Automatic)
                {
                    Functions._SaveLog(Params._LogFileInicio, "Configuración automático vía LiveUpdate.", false, true, eTiposAviso.SinAviso);
                    // Unattended runs from plain arguments are treated as the LiveUpdate route.
                    // This affects MostrarMensaje and ComprobarVersion later on.
                    Params._ViaActualizacion = eViaActualizacion.LiveUpdate;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Replaces args with the pieces of its first element split on '|'. A string with no '|'
        /// becomes a one-element array holding the same text.
        /// </summary>
        private bool ObtenerParametros(ref string[] args)
        {
            if (args == null || args.Length == 0)
            {
                return false;
            }

            string[] newArgs = args[0].ToString().Split('|');
            foreach (string lcParam in newArgs)
            {
                args = newArgs;
            }

            return true;
        }
        /// <summary>
        /// Treats the first argument, trimmed, as a JSON object. A non-empty object sets the Cloud
        /// route, and validation runs with an internet origin. Unattended mode is set only when
        /// that validation passes and the EULA is recorded as accepted in the data of the first
        /// group whose _pripal is "Si". Returns true whenever a dictionary was parsed, even when
        /// validation fails.
        /// </summary>
        private bool DesatendidaJson(string[] args)
        {
            if (args == null || args.Length == 0)
            {
                return false;
            }

            string lcexeParams = args[0].ToString().Trim();

            if (!string.IsNullOrWhiteSpace(lcexeParams))
            {
                try
                {
                    Params._ParamsJson = new System.Web.Script.Serialization.JavaScriptSerializer().Deserialize<Dictionary<string, object>>(lcexeParams);
                }
                catch (Exception ex)
                {
                    ex.Message.ToString();
                    // A parse failure leaves _ParamsJson null, and the method then returns false.
                    Params._ParamsJson = null;
                }

            }

            if (Params._ParamsJson == null)
            {
                return false;
            }

            // An empty object "{}" still counts as JSON and goes through validation, but the route
            // is left unchanged.
            if (Params._ParamsJson.Count > 0)
            {
                Params._ViaActualizacion = eViaActualizacion.Cloud;
            }

            if (VerificarAutomatic(true))
            {
                if (DB._GetEulaAceptada(ObtenerComunesPripal()))
                {
                    Params._Automatic = true;
                }
            }

            return true;
        }

        /// <summary>
        /// Reloads Params, sets the origin, runs SavePaginaConfigura with no pages loaded and, on
        /// failure, turns unattended mode off and makes the window visible. Even when validation
        /// passes, a run not marked visible is made transparent and left out of the taskbar.
        /// </summary>
        private bool VerificarAutomatic(bool tlOrigenInternet = false)
        {
            bool llResult = true;

            Functions._SaveLog(Params._LogFileInicio, "Inicio verificación automático ...", false, true, eTiposAviso.SinAviso);

            Params.CargarDatos();
            if (tlOrigenInternet)
            {
                Params._Origen = TipoOrigen.Internet;
            }
            else
            {
                // A non-blank install path means a local origin; otherwise the loaded origin is
                // kept.
                Params._Origen = !string.IsNullOrWhiteSpace(Params._Rutainstall) ? TipoOrigen.Local : Params._Origen;
            }


            if (!SavePaginaConfigura())
            {
                // Making the run visible on failure means the user sees the normal wizard, since
                // ConstructorPrivado then builds the full page list.
                Params._Automatic = false;
                Params._AutomaticVisible = true;
                llResult = false;
                Functions._SaveLog(Params._LogFileInicio, "Verificación automático no válido", false, true, eTiposAviso.SinAviso);
            }

            if (!Params._AutomaticVisible)
            {
                Opacity = 0;
                ShowInTaskbar = false;
            }

            Functions._SaveLog(Params._LogFileInicio, "Verificación automático finalizado", false, true, eTiposAviso.SinAviso);

            return llResult;
        }
        /// <summary>
        /// Turns every "%20" into a space, so a path passed with encoded spaces can be checked with
        /// _EsRutaCd. Other text is returned as it is.
        /// </summary>
        private string Validate_Spaces(string tcCadena)
        {
            string lcValor = string.Empty;

            if (tcCadena.Contains("%20"))
            {
                lcValor = tcCadena.Replace("%20", " ");
            }
            else
            {
                lcValor = tcCadena;
            }
            return lcValor;
        }
        /// <summary>
        /// Returns _comunes of the first group detail row whose _pripal is exactly "Si", or null
        /// when there is none.
        /// </summary>
        private string ObtenerComunesPripal()
        {
            var lcResultado = Params._GruposDetalle.AsEnumerable()
            .Where(row => row._pripal == "Si")
            .Select(b => b._comunes)
            .FirstOrDefault();

            return lcResultado;
        }

        private bool SavePaginaNotificaciones()
        {
            // NoAceptado comes from ControlNotificaciones or from the notifications page itself.
            // While it holds, the wizard cannot leave the page.
            if (Params._Notificaciones == eTipoNotificaciones.NoAceptado)
            {
                Functions._MessageBox("Para poder continuar con el proceso debe seleccionar una opción.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Delegates to the validation control's _Validate. A missing control also blocks the step.
        /// </summary>
        private bool SavePaginaValidaDts()
        {
            ActuaDTSValidacion loControl = (ActuaDTSValidacion)_oPagina._ControlPagina;
            if (loControl == null)
            {
                return false;
            }
            if (!loControl._Validate())
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Returns false only when the user declines a downgrade, in which case _SalirAsistente is
        /// set. The live-update route skips the check. A downgrade is a source version with the
        /// same first part as the installed one and a smaller second part: 5.2 over 5.4 prompts,
        /// while 4.9 over 5.4 does not.
        /// </summary>
        private bool ComprobarVersion()
        {
            if (Functions._ActualizacionLiveUpdate())
            {
                return true;
            }
            if (Functions._GetVersionPart(Params._versionCd, 0) == Functions._GetVersionPart(Params._versionInstalacion, 0)
                && Functions._GetVersionPart(Params._versionCd, 1) < Functions._GetVersionPart(Params._versionInstalacion, 1))
            {

                // Two confirmations. Answering Yes to "cancel?" exits; answering No leads to a
                // second question, where No exits and Yes continues with the downgrade.
                if (Functions._MessageBox("Error en el proceso, la "+Params._ObtenerTextoActua("actualización")+" corresponde a una versión anterior (" + Params._versionCd + ") a la versión instalada (" + Params._versionInstalacion + ")." + Environment.NewLine + Environment.NewLine + "¿Desea cancelar la "+Params._ObtenerTextoActua("actualización")+" ?", Params._ObtenerTextoActua("Actualización") + " a versión anterior", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    _SalirAsistente = true;
                    return false;
                }
                else if (Functions._MessageBox("Actúe con precaución. La "+Params._ObtenerTextoActua("actualización")+" a versiones anteriores puede provocar incidencias en el comportamiento de la aplicación. Antes de continuar póngase en contacto con el equipo de Soporte para realizar este proceso. " + Environment.NewLine + Environment.NewLine +
                    "Para poder continuar con el proceso de actualización antes deberá borrar todas las carpetas donde el número de versión sea superior a la versión " + Params._versionCd + "." + Environment.NewLine +
                    Environment.NewLine + "¿Desea actualizar a una versión anterior?", Params._ObtenerTextoActua("Actualización") + " a versión anterior", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    _SalirAsistente = true;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// On the live-update route nothing is shown. The text goes to the server's LOGS log when
        /// Params._Rutaservidor exists, or otherwise to the start log, and also to the start log
        /// when that differs. In interactive runs the text is logged and shown in a box with the
        /// given icon.
        /// </summary>
        private void MostrarMensaje(string tcMsg, MessageBoxIcon toIcon = MessageBoxIcon.Warning)
        {

            if (Functions._ActualizacionLiveUpdate())
            {
                // The target is resolved on the first message only. Later messages reuse it even
                // if the server path changes.
                if (string.IsNullOrWhiteSpace(this._FileLogAsistente))
                {
                    string lcFilePath = string.Empty;
                    if (!string.IsNullOrWhiteSpace(Params._Rutaservidor) && Directory.Exists(Params._Rutaservidor))
                    {
                        this._FileLogAsistente = Functions._GetFileLog(Params._Rutaservidor, "LOGS");
                    }
                    else
                    {
                        this._FileLogAsistente = Params._LogFileInicio;
                    }
                   
                }

                Functions._SaveLog(this._FileLogAsistente, tcMsg, true, true, eTiposAviso.SinAviso);

                if (this._FileLogAsistente != Params._LogFileInicio)
                {
                    Functions._SaveLog(Params._LogFileInicio, tcMsg, true, true, eTiposAviso.SinAviso);
                }
                return;
            }

            Functions._SaveLog(Params._LogFileInicio, tcMsg, true, true, eTiposAviso.SinAviso);
            Functions._MessageBox(tcMsg, "", MessageBoxButtons.OK, toIcon);
            
        }
        #region REQUISITOS



        /// <summary>
        /// Add-on checks apply only when the first part of the source version is 2026 or more. Both
        /// checks always run, because the services check is evaluated before the offline result in
        /// the &amp;&amp;. Each one therefore posts its own notifications, and any failure marks
        /// the wizard to exit.
        /// </summary>
        private bool RevisarAddonsNoCompatibles()
        {
            bool llCorrecto = true;
            if (GetPart(0)  >= 2026)
            {
                llCorrecto = RevisarAddonOffline();

                llCorrecto = (RevisarAddonServicios() &&  llCorrecto);

                if (!llCorrecto)
                {
                    _SalirAsistente = true;
                }
                    
            }
            return llCorrecto;
  
        }

        /// <summary>
        /// Sorts groups by the state of two add-ons, keyed on lnCompatible: 0 when the "services"
        /// add-on is not installed, 1 when it is installed but both its tables are empty, and 2
        /// when they hold rows. A group is listed only when the installed and visible "serveis"
        /// add-on has rows in "ordres" or "serveis". Example: "services" empty and "serveis" with
        /// rows gives key 1 and the SoloServicios notification. Each key posts one notification, so
        /// the function returns false.
        /// </summary>
        private bool RevisarAddonServicios()
        {
            

            List<string> lcMensajeErrores = new List<string>();
            List<string> lcMensajeErrores7800 = new List<string>();
            List<string> lcMensajeErrores7000Or7800 = new List<string>();

            Dictionary<int, List<string>> loMensajeErrores = new Dictionary<int, List<string>>();

            int lnCompatible;

            foreach (GrupoDetalle lgrupoDetalle in Params._GruposDetalle)
            {


                // Reset for each group, so a group without the "services" add-on gets key 0.
                lnCompatible = 0;

                if (lgrupoDetalle._dicAddonsInicial.ContainsKey("services"))
                {
                    if (lgrupoDetalle._dicAddonsInicial["services"]._Instalado)
                    {
                        DataTable ldtv = new DataTable();
                        string lcDbcon = lgrupoDetalle._dicAddonsInicial["services"]._Nom_Conex;
                        // A missing database stops the whole check at once with the error
                        // notification, without looking at later groups.
                        if (DB._SQLDatabaseExist(lcDbcon))
                        {
                            // The query returns a single Result row: 1 when the two tables hold at
                            // least one row between them, otherwise 0.
                            string lcSqlSelect = @"
                                    SELECT IIF(  
                                            (select count(*) as cont from " + DB.SQLDatabaseReal(lcDbcon, "c_servicios") + ") + " +
                                             "(select count(*) as cont from " + DB.SQLDatabaseReal(lcDbcon, "d_servicios") + ") > 0, 1, 0) as Result";
                            DB.SQLExec(lcSqlSelect, ref ldtv);

                            if (ldtv != null && Convert.ToInt16(ldtv.Rows[0]["Result"]) > 0)
                            {
                                lnCompatible = 2;
                            }
                            else
                            {
                                lnCompatible = 1;
                            }

                        }
                        else
                        {
                            Notificacion loNotificacion = NotificacionErrorDesactivar();
                            main_s50._AddNotificacion(loNotificacion);
                            return false;
                        }

                    }
                }


                if (lgrupoDetalle._dicAddonsInicial.ContainsKey("serveis"))
                {
                    if (lgrupoDetalle._dicAddonsInicial["serveis"]._Instalado && lgrupoDetalle._dicAddonsInicial["serveis"]._Visible)
                    {
                        DataTable ldtv7800 = new DataTable();

                        string lcDbcon = lgrupoDetalle._dicAddonsInicial["serveis"]._Nom_Conex;
                        if (DB._SQLDatabaseExist(lcDbcon))
                        {

                            // The same single-row query, over the "ordres" and "serveis" tables.
                            string lcSqlSelect = @"
                                    SELECT IIF(  
                                            (select count(*) as cont from " + DB.SQLDatabaseReal(lcDbcon, "ordres") + ") + " +
                                             "(select count(*) as cont from " + DB.SQLDatabaseReal(lcDbcon, "serveis") + ") > 0, 1, 0) as Result";
                            DB.SQLExec(lcSqlSelect, ref ldtv7800);

                            if (ldtv7800 != null)
                            {
                                if (Convert.ToInt16(ldtv7800.Rows[0]["Result"]) > 0)
                                {
                                    if (loMensajeErrores.ContainsKey(lnCompatible))
                                    {
                                        loMensajeErrores[lnCompatible].Add(lgrupoDetalle._codigo + " " + lgrupoDetalle._nombre.TrimEnd());
                                    }
                                    else
                                    {
                                        loMensajeErrores.Add(lnCompatible, new List<string>() { lgrupoDetalle._codigo + " " + lgrupoDetalle._nombre.TrimEnd() });
                                    }
                                }
                            }

                        }
                        else
                        {
                            Notificacion loNotificacion = NotificacionErrorDesactivar();
                            main_s50._AddNotificacion(loNotificacion);
                            return false;
                        }



                    }

                }



            }




            // Keys are moved into three lists and the notifications are sent after the loop,
            // always in the order 0, 1, 2, whatever the order of the dictionary.
            if (loMensajeErrores.Count > 0)
            {
                foreach (KeyValuePair<int, List<string>> item in loMensajeErrores)
                {
                    int lnKey = item.Key;
                    switch (lnKey)
                    {
                        case 0:
                            foreach (string item2 in item.Value)
                            {
                                lcMensajeErrores.Add(item2);
                            };
                            break;
                        case 1:
                            foreach (string item2 in item.Value)
                            {
                                lcMensajeErrores7800.Add(item2);
                            };
                            break;
                        case 2:
                            foreach (string item2 in item.Value)
                            {
                                lcMensajeErrores7000Or7800.Add(item2);
                            };
                            break;
                    }
                    ;
                }
            }

            if (lcMensajeErrores.Count > 0)
            {
                Notificacion loNotificacion = NotificacionNoServiciosNoCompatible(lcMensajeErrores);
                main_s50._AddNotificacion(loNotificacion);

            }

            if (lcMensajeErrores7800.Count > 0)
            {
                Notificacion loNotificacion = NotificacionSoloServiciosNoCompatible(lcMensajeErrores7800);
                main_s50._AddNotificacion(loNotificacion);
            }

            if (lcMensajeErrores7000Or7800.Count > 0)
            {
                Notificacion loNotificacion = NotificacionServiciosNoCompatible(lcMensajeErrores7000Or7800);
                main_s50._AddNotificacion(loNotificacion);
            }


            if (lcMensajeErrores.Count > 0 || lcMensajeErrores7800.Count > 0 || lcMensajeErrores7000Or7800.Count > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lists groups whose installed "offline" add-on has exactly one COMUNICAOFFLINE row equal
        /// to "FOX" after trimming and exactly one non-blank TIPOOFFLINE row. As in the services
        /// check, a missing database ends the check at once with the error notification.
        /// </summary>
        private bool RevisarAddonOffline()
        {
            List<string> lcMensaErrores = new List<string>();
            foreach (GrupoDetalle lgrupoDetalle in Params._GruposDetalle)
            {



                if (lgrupoDetalle._dicAddonsInicial.ContainsKey("offline"))
                {
                    if (lgrupoDetalle._dicAddonsInicial["offline"]._Instalado)
                    {
                        DataTable ldtv = new DataTable();
                        string lcDbcon = lgrupoDetalle._dicAddonsInicial["offline"]._Nom_Conex;
                        if (DB._SQLDatabaseExist(lcDbcon))
                        {

                            DB.SQLExec("select valor from " + DB.SQLDatabaseReal(lcDbcon, "VARIABLES") + " where variable = 'COMUNICAOFFLINE' ", ref ldtv);
                            // Both flags need exactly one row. No row, or duplicate rows, count as
                            // false.
                            bool llOfflineFox = ldtv.Rows.Count == 1 && ldtv.Rows[0]["valor"].ToString().Trim() == "FOX" ? true : false;

                            DB.SQLExec("select valor from " + DB.SQLDatabaseReal(lcDbcon, "VARIABLES") + " where variable = 'TIPOOFFLINE' ", ref ldtv);
                            bool llOfflineTipo = ldtv.Rows.Count == 1 && !string.IsNullOrWhiteSpace(ldtv.Rows[0]["valor"].ToString()) ? true : false;


                            if (llOfflineFox && llOfflineTipo)
                            {
                                lcMensaErrores.Add(lgrupoDetalle._codigo + " " + lgrupoDetalle._nombre.TrimEnd());
                            }
                        }
                        else
                        {
                            Notificacion loNotificacion = NotificacionErrorDesactivar();
                            main_s50._AddNotificacion(loNotificacion);
                            return false;
                        }
                    }
                }





            }

            // All listed groups go into one notification.
            if (lcMensaErrores.Count > 0)
            {
                Notificacion loNotificacion = NotificacionOfflineNoCompatible(lcMensaErrores);
                main_s50._AddNotificacion(loNotificacion);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Joins the group list with ", " (for example "01 Grupo A, 02 Grupo B"), logs the full
        /// text and returns a permanent, unseen notification that is not presented. Outside
        /// live-update runs it also shows a modal dialog with just the first sentence.
        /// NotificacionSoloServiciosNoCompatible, NotificacionNoServiciosNoCompatible and
        /// NotificacionServiciosNoCompatible follow the same pattern with their own text and
        /// dialog.
        /// </summary>
        private Notificacion NotificacionOfflineNoCompatible(List<string> tListaErrores)
        {
            string lcLista = string.Empty;
            string lcPunto = string.Empty;
            foreach (string item in tListaErrores)
            {
                lcLista += lcPunto + item;
                lcPunto = ", ";
            };

            string lcMsg = "Para actualizar Sage 50, es necesario que primero migres el add - on Comunicaciones Offline a la versión compatible con la Facturación Certificada obligatoria desde 2026, en los siguientes grupos de empresa: " + lcLista + ". " + Environment.NewLine + Environment.NewLine +
                "Usa el menú Herramientas -> Migración del Add - on, del propio add - on, y sigue los pasos indicados en la 'Guía de migración del add-on Comunicaciones Offline', disponible en la Ayuda de la aplicación." + Environment.NewLine + Environment.NewLine +
                "Contacta con tu Partner para planificar la migración." + Environment.NewLine + Environment.NewLine +
                "Una vez tengas la nueva versión, podrás actualizar Sage 50.";
            Functions._SaveLog(Params._LogFileInicio, lcMsg, true, true, eTiposAviso.SinAviso);


            Notificacion loNotificacion = new Notificacion();

            loNotificacion._Categoria = "Actualización " + Params._NombreProducto;
            ;
            loNotificacion._Nombre = "No se ha podido actualizar la versión de Sage 50";
            loNotificacion._Icono = "error";
            loNotificacion._Datos = "";
            loNotificacion._Permanente = true;
            loNotificacion._Visto = false;
            loNotificacion._Usuario = "";
            loNotificacion._Descrip = lcMsg;
            loNotificacion._Libreria = "";
            loNotificacion._Clase = "";
            loNotificacion._Accion = false;
            loNotificacion._Imagen = "";
            loNotificacion._Presentar = false;
            loNotificacion._Reiniciar = "";

            // The dialog is modal, so the check does not continue until the user closes it.
            if (!Functions._ActualizacionLiveUpdate())
            {
                var form = new frmMessageOfflineNoCompatible { _Mensaje = "Para actualizar Sage 50, es necesario que primero migres el add - on Comunicaciones Offline a la versión compatible con la Facturación Certificada obligatoria desde 2026, en los siguientes grupos de empresa: " + lcLista + ". " };
                form.ShowDialog();
            }

            return loNotificacion;
        }

        /// <summary>
        /// Used for key 1 in RevisarAddonServicios: "services" installed with no data while
        /// "serveis" has data.
        /// </summary>
        private Notificacion NotificacionSoloServiciosNoCompatible(List<string> tListaErrores)
        {
            string lcLista = string.Empty;
            string lcPunto = string.Empty;
            foreach (string item in tListaErrores)
            {
                lcLista += lcPunto + item;
                lcPunto = ", ";
            };

            string lcMsg = "No es posible actualizar Sage 50. Es necesario migrar primero el add-on Servicios a la versión compatible con la Facturación certificada obligatoria a partir de 2026, en los siguientes grupos de empresa: " + lcLista + ". " + Environment.NewLine + Environment.NewLine +
                "Accede al menú Herramientas \\ Asistente de migración, del módulo Servicios. Para realizar este proceso, consulta la “Guía de migración del add-on Servicios” disponible en la ayuda de la aplicación." + Environment.NewLine + Environment.NewLine +
                "Cuando ya dispongas de la nueva versión, podrás actualizar Sage 50.";
            Functions._SaveLog(Params._LogFileInicio, lcMsg, true, true, eTiposAviso.SinAviso);


            Notificacion loNotificacion = new Notificacion();

            loNotificacion._Categoria = "Actualización " + Params._NombreProducto;
            ;
            loNotificacion._Nombre = "No se ha podido actualizar la versión de Sage 50";
            loNotificacion._Icono = "error";
            loNotificacion._Datos = "";
            loNotificacion._Permanente = true;
            loNotificacion._Visto = false;
            loNotificacion._Usuario = "";
            loNotificacion._Descrip = lcMsg;
            loNotificacion._Libreria = "";
            loNotificacion._Clase = "";
            loNotificacion._Accion = false;
            loNotificacion._Imagen = "";
            loNotificacion._Presentar = false;
            loNotificacion._Reiniciar = "";


            if (!Functions._ActualizacionLiveUpdate())
            {
                var form = new frmMessageSoloServiciosNoCompatible { _Mensaje = "No es posible actualizar Sage 50. Es necesario migrar primero el add-on Servicios a la versión compatible con la Facturación certificada obligatoria a partir de 2026, en los siguientes grupos de empresa: " + lcLista + ". " };
                form.ShowDialog();
            }

            return loNotificacion;
        }

        /// <summary>
        /// Error used when an add-on database is missing. Unlike the other notifications it is
        /// written to Params._LogFile, is not permanent, is marked to be presented, and is always
        /// shown in a message box, even on the live-update route.
        /// </summary>
        private Notificacion NotificacionErrorDesactivar()
        {
            Functions._SaveLog(Params._LogFile, "Se ha producido una incidencia y no ha sido posible actualizar la versión de Sage 50", true, true, eTiposAviso.SinAviso);

            Notificacion loNotificacion = new Notificacion();

            loNotificacion._Categoria = "Actualización " + Params._NombreProducto;
            ;
            loNotificacion._Nombre = "No se ha podido actualizar la versión de Sage 50";
            loNotificacion._Icono = "error";
            loNotificacion._Datos = "";
            loNotificacion._Permanente = false;
            loNotificacion._Visto = false;
            loNotificacion._Usuario = "";
            loNotificacion._Descrip = "Se ha producido una incidencia y no ha sido posible actualizar la versión de Sage 50." + "\r\n\r\n" + "Cierra tu aplicación Sage 50 en todos los ordenadores en los que se esté utilizando y vuelve a lanzar el proceso de actualización desde la opción ActualizarPrivolia.exe.";
            loNotificacion._Libreria = "";
            loNotificacion._Clase = "";
            loNotificacion._Accion = false;
            loNotificacion._Imagen = "";
            loNotificacion._Presentar = true;
            loNotificacion._Reiniciar = "";


            Functions._MessageBox("Se ha producido una incidencia y no ha sido posible actualizar la versión de Sage 50." + "\r\n\r\n" + "Cierra tu aplicación Sage 50 en todos los ordenadores en los que se esté utilizando y vuelve a lanzar el proceso de actualización desde la opción ActualizarPrivolia.exe.", "No se ha podido actualizar la versión de Sage 50", MessageBoxButtons.OK, MessageBoxIcon.Error);

            return loNotificacion;
        }

        /// <summary>
        /// Returns part tnPart of Params._versionCd split on '.', with empty pieces dropped. A
        /// missing or non-numeric part gives 0. Example: "12.3" gives 12 for part 0, 3 for part 1
        /// and 0 for part 2.
        /// </summary>
        private int GetPart(int tnPart)
        {
            string lcData = "0";
            List<string> loParts = Params._versionCd.Split(new[] { "." },System.StringSplitOptions.RemoveEmptyEntries).ToList<string>();
            if (loParts == null)
            {
                return 0;
            }

            if(loParts.Count <= tnPart)
            {
                return 0;
            }

            lcData = loParts[tnPart];
            int lnReturn = 0;

            try
            {
                lnReturn = Int32.Parse(lcData);
            }
            catch{}


            return lnReturn;
        }



        /// <summary>
        /// Used for key 0 in RevisarAddonServicios: "services" not installed while "serveis" has
        /// data.
        /// </summary>
        private Notificacion NotificacionNoServiciosNoCompatible(List<string> tListaErrores)
        {
            string lcLista = string.Empty;
            string lcPunto = string.Empty;
            foreach (string item in tListaErrores)
            {
                lcLista += lcPunto + item;
                lcPunto = ", ";
            };

            string lcMsg = "No es posible actualizar Sage 50. El add-on de Servicios instalado en los siguientes grupos de empresa, no es compatible con la Facturación certificada obligatoria a partir de 2026: " + lcLista + ". " + Environment.NewLine + Environment.NewLine +
                "Accede al menú de “Usuario”, opción “Add-ons y servicios conectados”, activa la nueva versión del add-on Servicios y reinicia Sage 50." + Environment.NewLine + Environment.NewLine +
                "Una vez instalada la nueva versión, ejecuta el proceso de migración desde la opción Herramientas \\ Asistente de migración del módulo Servicios. Para realizar este proceso, consulta la Guía de migración del add-on Servicios" + Environment.NewLine + Environment.NewLine +
                "Después ya será posible actualizar Sage 50 a la nueva versión.";
            Functions._SaveLog(Params._LogFileInicio, lcMsg, true, true, eTiposAviso.SinAviso);


            Notificacion loNotificacion = new Notificacion();

            loNotificacion._Categoria = "Actualización " + Params._NombreProducto;
            ;
            loNotificacion._Nombre = "No se ha podido actualizar la versión de Sage 50";
            loNotificacion._Icono = "error";
            loNotificacion._Datos = "";
            loNotificacion._Permanente = true;
            loNotificacion._Visto = false;
            loNotificacion._Usuario = "";
            loNotificacion._Descrip = lcMsg;
            loNotificacion._Libreria = "";
            loNotificacion._Clase = "";
            loNotificacion._Accion = false;
            loNotificacion._Imagen = "";
            loNotificacion._Presentar = false;
            loNotificacion._Reiniciar = "";


            if (!Functions._ActualizacionLiveUpdate())
            {
                var form = new frmMessageNoServiciosNoCompatible { _Mensaje = "No es posible actualizar Sage 50. El add-on de Servicios instalado en los siguientes grupos de empresa, no es compatible con la Facturación certificada obligatoria a partir de 2026: " + lcLista + ". " };
                form.ShowDialog();
            }

            return loNotificacion;
        }

        /// <summary>
        /// Used for key 2 in RevisarAddonServicios: both add-ons hold data in the same group.
        /// </summary>
        private Notificacion NotificacionServiciosNoCompatible(List<string> tListaErrores)
        {
            string lcLista = string.Empty;
            string lcPunto = string.Empty;
            foreach (string item in tListaErrores)
            {
                lcLista += lcPunto + item;
                lcPunto = ", ";
            };

            string lcMsg = "No es posible actualizar Sage 50, se ha detectado que hay dos versiones distintas del add-on de Servicios instaladas en los siguientes grupos de empresa: " + lcLista + ". " + Environment.NewLine + Environment.NewLine +
                "Sólo debe estar activada la versión de Servicios que es compatible con la Facturación Certificada obligatoria a partir de 2026." + Environment.NewLine + Environment.NewLine +
                "Para desactivar la antigua versión (discontinuada) del add-on, migra sus datos a la versión compatible: accede al menú Herramientas \\ Asistente de migración, del módulo Servicios. Consulta la “Guía de migración del add-on Servicios” disponible en la ayuda de la aplicación, para realizar este proceso." + Environment.NewLine + Environment.NewLine +
                "En caso de que no sea necesario migrar los datos a la nueva versión, accede al menú de “Usuario”, opción “Add-ons y servicios conectados” y desactiva la versión discontinuada del add-on Servicios." + Environment.NewLine + Environment.NewLine +
                "Después ya será posible actualizar Sage 50 a la nueva versión.";
            Functions._SaveLog(Params._LogFileInicio, lcMsg, true, true, eTiposAviso.SinAviso);


            Notificacion loNotificacion = new Notificacion();

            loNotificacion._Categoria = "Actualización " + Params._NombreProducto;
            ;
            loNotificacion._Nombre = "No se ha podido actualizar la versión de Sage 50";
            loNotificacion._Icono = "error";
            loNotificacion._Datos = "";
            loNotificacion._Permanente = true;
            loNotificacion._Visto = false;
            loNotificacion._Usuario = "";
            loNotificacion._Descrip = lcMsg;
            loNotificacion._Libreria = "";
            loNotificacion._Clase = "";
            loNotificacion._Accion = false;
            loNotificacion._Imagen = "";
            loNotificacion._Presentar = false;
            loNotificacion._Reiniciar = "";


            if (!Functions._ActualizacionLiveUpdate())
            {

                var form = new frmMessageServiciosNoCompatible { _Mensaje = "No es posible actualizar Sage 50, se ha detectado que hay dos versiones distintas del add-on de Servicios instaladas en los siguientes grupos de empresa: " + lcLista + ". " };
                form.ShowDialog();
            }

            return loNotificacion;
        }

        #endregion



        #endregion

        #region "PERSONALIZADO

        /// <summary>
        /// Connects the finish page to the run. Its open-application event calls OpenApplication,
        /// and it receives _oActualizar, which is null when no update ran in this session.
        /// </summary>
        private bool LoadPaginaFinalizar(object toControl)
        {
            if(toControl == null)
            {
                return true;
            }
            ActuaTerminar loControl = (ActuaTerminar)toControl;
            loControl._Click_OpenApplication += new ActuaTerminar._Click_OpenApplication_Handler(this.OpenApplication);
            loControl._Actualizar = _oActualizar;

            // The help link is replaced only when the first empresa entry of the alliance info has
            // a non-blank link.
            if(Params._AllianceInfo != null && !string.IsNullOrWhiteSpace(Params._AllianceInfo.empresa[0].urlinstdudas))
            {
                loControl._Url = Params._AllianceInfo.empresa[0].urlinstdudas;
            }

            return true;
        }


        /// <summary>
        /// The validation page needs no setup on load; its checks run in SavePaginaValidaDts.
        /// </summary>
        private bool LoadPaginaValidarDTS(object toControl)
        {
            return true;
        }

        /// <summary>
        /// Starting the application depends on an update object from this session. With llClose set
        /// the form closes afterwards, subject to the closing guard.
        /// </summary>
        private void OpenApplication(bool llClose = false)
        {

            if (_oActualizar != null)
            {
                _oActualizar._OpenApplication();
            }
            if (llClose)
            {
                this.Close();
            }
        }

        #endregion

     
    }
}
