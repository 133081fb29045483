/*
 * Hosts the update configuration step as a tabbed page set inside a multi-page wizard. LoadIni
 * creates the configuration, information and validation controls, puts one in each tab page, and
 * registers only the configuration page with the wizard. On each Next press, _BeforeNext adds or
 * removes the two extra pages according to the update type and checks the validation page before
 * the move. LoadPage switches the visible tab to match the wizard's active page after a failed
 * move.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Instalador.Clases;

namespace Instalador.UserControls
{
    /// <summary>
    /// Wizard page for the update configuration step, with extra information and validation steps
    /// that are added only for the Zallavia update type. The tab control with item height 1 hides
    /// the tab headers, so the wizard drives which page is shown.
    /// </summary>
    public class ActuaConfiguraDTS : MultiPagesWizard
    {
        /// <summary>
        /// Each constant is both the Name of a TabPage set in InitializeComponent, used by LoadPage
        /// to pick the tab from TabPages, and the page name given to the wizard, so renaming only
        /// one side breaks the lookup.
        /// </summary>
        const string PAGINAINFORMACION = "tabPageInformacion";
        const string PAGINAVALIDACION = "tabPageValidacion";
        const string PAGINACONFIGURACION = "tabPageConfiguracion";

        public ActuaConfigura _ActuaConfiguracion;
        public ActuaDTSInformacion _ActuaDTSInformacion;
        public ActuaDTSValidacion _ActuaDTSValidacion;
        public Boolean _Avanzado;
        private Label ewLabelTitulo;
        private Instalador.Clases.ewtabcontrolNoBorder ewtabcontrolActuaDTS;
        private TabPage tabPageInformacion;
        private TabPage tabPageValidacion;
        private TabPage tabPageConfiguracion;
        
        public ActuaConfiguraDTS()
        {
            InitializeComponent();

            // LoadIni runs only when DesignMode is false, so the designer shows the tabs without
            // the child controls.
            if (!this.DesignMode)
            {
                this.LoadIni();
            }
        }

        private void LoadIni()
        {
            _ActuaConfiguracion = new ActuaConfigura();
            // The configuration control is sized to this whole control and moved 20 pixels up
            // instead of docked, unlike the other two controls, which fill their tab pages.
            _ActuaConfiguracion.MinimumSize = this.Size;
            _ActuaConfiguracion.Size = this.Size;
            _ActuaConfiguracion.BackColor = Color.White;
            _ActuaConfiguracion.Top = -20;
            this.tabPageConfiguracion.Controls.Add(_ActuaConfiguracion);

            _ActuaDTSInformacion = new Instalador.UserControls.ActuaDTSInformacion();
            _ActuaDTSInformacion.MinimumSize = this.Size;
            _ActuaDTSInformacion.Size = this.Size;
            _ActuaDTSInformacion.BackColor = Color.White;
            _ActuaDTSInformacion.Dock = DockStyle.Fill;
            this.tabPageInformacion.Controls.Add(_ActuaDTSInformacion);

            _ActuaDTSValidacion = new Instalador.UserControls.ActuaDTSValidacion();
            _ActuaDTSValidacion.MinimumSize = this.Size;
            _ActuaDTSValidacion.Size = this.Size;
            _ActuaDTSValidacion.BackColor = Color.White;
            _ActuaDTSValidacion.Dock = DockStyle.Fill;
            _ActuaDTSValidacion.Padding = new Padding(5, 30, 0, 0);
            this.tabPageValidacion.Controls.Add(_ActuaDTSValidacion);

            this.tabPageConfiguracion.BackColor = Color.White;
            this.tabPageInformacion.BackColor = Color.White;
            this.tabPageValidacion.BackColor = Color.White;

            // Only the configuration page is registered here; the information and validation pages
            // are added later by _BeforeNext, and the tab shown is taken from the base class's
            // _ActivePage.
            _AddPage(PaginaConfiguracion());
            LoadPage(_ActivePage._NombrePagina);
        }

        private void LoadPage(String tcPagina)
        {
            this.ewtabcontrolActuaDTS.SelectedTab = ewtabcontrolActuaDTS.TabPages[tcPagina];
            // The wizard bar is hidden on the configuration page and shown on any other page.
            if (tcPagina == PAGINACONFIGURACION)
            {
                _VerBarra = false;
                return;
            }
            _VerBarra = true;
        }      

        private PaginaPasoWizard PaginaConfiguracion()
        {
            return new PaginaPasoWizard() { _NombrePagina = PAGINACONFIGURACION, _DescripcionPaso = "Configuración" };
        }

        private PaginaPasoWizard PaginaInformacion()
        {
            return new PaginaPasoWizard() { _NombrePagina = PAGINAINFORMACION, _DescripcionPaso = "DTS de Zallavia a " + Params._NombreProducto };
        }

        private PaginaPasoWizard PaginaValidacion()
        {
            return new PaginaPasoWizard() { _NombrePagina = PAGINAVALIDACION, _DescripcionPaso = "Proceso de validación" };
        }

        public override void _AfterBefore(Boolean lOk)
        {
            // When a move back fails, the tab is selected again from _ActivePage so the visible
            // tab matches the page the wizard kept.
            if (!lOk)
            {
                LoadPage(_ActivePage._NombrePagina);
            }
        }

        public override Boolean _BeforeNext()
        {
            // The page list is rebuilt on every Next press from the current update type, before
            // base._BeforeNext runs, so the base method sees the current list; for any type other
            // than Zallavia the two extra pages are removed and the bar is hidden.
            if (Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Zallavia)
            {
                _AddPage(PaginaInformacion());
                _AddPage(PaginaValidacion());
                _VerBarra = true;
            }
            else
            {
                _RemovePage(PaginaInformacion());
                _RemovePage(PaginaValidacion());
                _VerBarra = false;
            }

            // A failed _Validate on the validation page returns false without calling the base
            // method, so the wizard stays on that page.
            if (_ActivePage._NombrePagina == PAGINAVALIDACION && !_ActuaDTSValidacion._Validate())
            {
                return false;
            }
            return base._BeforeNext();
        }

        public override void _AfterNext(Boolean lOk)
        {
            if (!lOk)
            {
                LoadPage(_ActivePage._NombrePagina);
            }
            // After a failed move while the validation page is active, its control is also
            // reloaded with _Load.
            if (!lOk && _ActivePage._NombrePagina == PAGINAVALIDACION)
            {
                _ActuaDTSValidacion._Load();
            }
        }

        private void InitializeComponent()
        {
            this.ewLabelTitulo = new System.Windows.Forms.Label();
            this.ewtabcontrolActuaDTS = new Instalador.Clases.ewtabcontrolNoBorder();
            this.tabPageInformacion = new System.Windows.Forms.TabPage();
            this.tabPageValidacion = new System.Windows.Forms.TabPage();
            this.tabPageConfiguracion = new System.Windows.Forms.TabPage();
            this.ewPanelContent.SuspendLayout();
            this.ewtabcontrolActuaDTS.SuspendLayout();
            this.SuspendLayout();
            // 
            // ewPanelContent
            // 
            this.ewPanelContent.Controls.Add(this.ewtabcontrolActuaDTS);
            this.ewPanelContent.Size = new System.Drawing.Size(733, 566);
            // 
            // ewLabelTitulo
            // 
            this.ewLabelTitulo.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Regular);
            this.ewLabelTitulo.Location = new System.Drawing.Point(0, 0);
            this.ewLabelTitulo.Name = "ewLabelTitulo";
            this.ewLabelTitulo.Size = new System.Drawing.Size(100, 23);
            this.ewLabelTitulo.TabIndex = 0;
            // 
            // ewtabcontrolActuaDTS
            // 
            this.ewtabcontrolActuaDTS.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.ewtabcontrolActuaDTS.Controls.Add(this.tabPageConfiguracion);
            this.ewtabcontrolActuaDTS.Controls.Add(this.tabPageInformacion);
            this.ewtabcontrolActuaDTS.Controls.Add(this.tabPageValidacion);
            this.ewtabcontrolActuaDTS.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ewtabcontrolActuaDTS.ItemSize = new System.Drawing.Size(0, 1);
            this.ewtabcontrolActuaDTS.Location = new System.Drawing.Point(0, 0);
            this.ewtabcontrolActuaDTS.Multiline = true;
            this.ewtabcontrolActuaDTS.Name = "ewtabcontrolActuaDTS";
            this.ewtabcontrolActuaDTS.SelectedIndex = 0;
            this.ewtabcontrolActuaDTS.Size = new System.Drawing.Size(733, 566);
            this.ewtabcontrolActuaDTS.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.ewtabcontrolActuaDTS.TabIndex = 0;
            // 
            // tabPageInformacion
            // 
            this.tabPageInformacion.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageInformacion.Location = new System.Drawing.Point(4, 5);
            this.tabPageInformacion.Name = "tabPageInformacion";
            this.tabPageInformacion.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageInformacion.Size = new System.Drawing.Size(725, 557);
            this.tabPageInformacion.TabIndex = 0;
            this.tabPageInformacion.Text = "Información";
            // 
            // tabPageValidacion
            // 
            this.tabPageValidacion.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageValidacion.Location = new System.Drawing.Point(4, 5);
            this.tabPageValidacion.Name = "tabPageValidacion";
            this.tabPageValidacion.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageValidacion.Size = new System.Drawing.Size(725, 557);
            this.tabPageValidacion.TabIndex = 1;
            this.tabPageValidacion.Text = "Validaciones";
            // 
            // tabPageConfiguracion
            // 
            this.tabPageConfiguracion.Location = new System.Drawing.Point(4, 5);
            this.tabPageConfiguracion.Name = "tabPageConfiguracion";
            this.tabPageConfiguracion.Size = new System.Drawing.Size(725, 557);
            this.tabPageConfiguracion.TabIndex = 2;
            this.tabPageConfiguracion.Text = "Configuración";
            this.tabPageConfiguracion.UseVisualStyleBackColor = true;
            // 
            // ActuaConfiguraDTS
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "ActuaConfiguraDTS";
            this.Size = new System.Drawing.Size(733, 606);
            this.ewPanelContent.ResumeLayout(false);
            this.ewtabcontrolActuaDTS.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
