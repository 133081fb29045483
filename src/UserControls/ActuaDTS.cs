/*
 * Two-step wizard page that hosts an information panel and a validation panel on tabs. The code
 * selects the tabs itself because the designer shrinks their headers. LoadIni creates both panels,
 * registers one PaginaPasoWizard step per tab with the base class, and shows the step the base
 * reports as active. The navigation overrides keep the visible tab in step with the active step
 * after a failed move. Moving forward from the validation step is blocked until _Validate
 * succeeds, and a failed move forward on that step reloads the panel.
 */
using System.Drawing;
using System.Windows.Forms;
using Instalador.Clases;
using Instalador.UserControls;

namespace Instalador.UserControls
{
    public partial class ActuaDTS : MultiPagesWizard
    {
        /// <summary>
        /// Each name serves both as a tab page Name and as a step's _NombrePagina, which lets
        /// LoadPage find the tab for the active step.
        /// </summary>
        private const string PAGINAINFORMACION = "tabPageInformacion";
        private const string PAGINAVALIDACION = "tabPageValidacion";
        public ActuaDTSInformacion _ActuaDTSInformacion;
        public ActuaDTSValidacion _ActuaDTSValidacion;

        public bool _Avanzado;

        public ActuaDTS()
        {
            InitializeComponent();
            // Panels are only built outside DesignMode.
            if (!DesignMode)
                LoadIni();
        }

        private void LoadIni()
        {
            // Pestaña Información
            _ActuaDTSInformacion = new ActuaDTSInformacion();
            // Each panel takes the wizard's current size as its minimum, then fills its tab.
            _ActuaDTSInformacion.MinimumSize = Size;
            _ActuaDTSInformacion.Size = Size;
            _ActuaDTSInformacion.BackColor = Color.White;
            _ActuaDTSInformacion.Dock = DockStyle.Fill;
            tabPageInformacion.Controls.Add(_ActuaDTSInformacion);

            // Pestaña Validación
            _ActuaDTSValidacion = new ActuaDTSValidacion();
            _ActuaDTSValidacion.MinimumSize = Size;
            _ActuaDTSValidacion.Size = Size;
            _ActuaDTSValidacion.BackColor = Color.White;
            _ActuaDTSValidacion.Dock = DockStyle.Fill;
            // The top padding of 30 pushes the validation content below the tab's top edge.
            _ActuaDTSValidacion.Padding = new Padding(5, 30, 0, 0);
            tabPageValidacion.Controls.Add(_ActuaDTSValidacion);

            // Panel Content
            tabPageInformacion.BackColor = Color.White;
            tabPageValidacion.BackColor = Color.White;

            _AddPage(PaginaInformacion());
            _AddPage(PaginaValidacion());

            // Selects the tab whose name matches whichever step the base reports active.
            LoadPage(_ActivePage._NombrePagina);
        }

        private void LoadPage(string tcPagina)
        {
            // TabPages[string] looks the page up by its Name key.
            ewtabcontrolActuaDTS.SelectedTab = ewtabcontrolActuaDTS.TabPages[tcPagina];
        }

        private PaginaPasoWizard PaginaInformacion()
        {
            // Información
            return new PaginaPasoWizard
            {
                _NombrePagina = PAGINAINFORMACION,
                _DescripcionPaso = "DTS de Zallavia a " + Params._NombreProducto
            };
        }

        private PaginaPasoWizard PaginaValidacion()
        {
            // Validación
            return new PaginaPasoWizard
            {
                _NombrePagina = PAGINAVALIDACION,
                _DescripcionPaso = "Proceso de validación"
            };
        }

        public override void _AfterBefore(bool lOk)
        {
            // After a failed back move, the tab is re-synced to the step that remains active.
            if (!lOk)
                LoadPage(_ActivePage._NombrePagina);
        }

        public override bool _BeforeNext()
        {
            // Only the validation step is gated; every other step defers to the base check.
            if (_ActivePage._NombrePagina == PAGINAVALIDACION && !_ActuaDTSValidacion._Validate())
                return false;

            return base._BeforeNext();
        }

        public override void _AfterNext(bool lOk)
        {
            if (!lOk)
                LoadPage(_ActivePage._NombrePagina);

            // After the tab is re-synced, a failed move forward on the validation step reloads the
            // panel through _Load.
            if (!lOk && _ActivePage._NombrePagina == PAGINAVALIDACION)
                _ActuaDTSValidacion._Load();
        }
    }
}
