/*
 * Hosts two wizard steps, a license page and an advanced page, as tab pages of a tab control whose
 * tab strip the designer shrinks to one pixel, so the visible step is set in code through
 * LoadPage. LoadIni fills each tab with its child control and registers one PaginaPasoWizard per
 * step with the base wizard. On Enter the advanced step is removed in server mode and added back
 * otherwise. After an unsuccessful back or next move, the tab is reset to the base wizard's active
 * page.
 */
using System;
using System.Windows.Forms;
using Instalador.Clases;
using static Instalador.Clases.Functions;

namespace Instalador.UserControls
{
    public class InstaladorModo : MultiPagesWizard
    {
        public InstaladorLicencia _InstaladorLicencia;
        public InstaladorAvanzada _InstaladorAvanzada;
        public bool _Avanzado;
        private Label ewLabelTitulo;
        private ewtabcontrolNoBorder ewtabcontrolModo;
        private TabPage tabPageLicencia;
        private TabPage tabPageAvanzada;

        public InstaladorModo()
        {
            InitializeComponent();
            LoadIni();
        }
        /// <summary>
        /// Runs from the constructor after InitializeComponent, so Size is already the designer's
        /// 733 by 606 and becomes each child's minimum size. The _NombrePagina strings registered
        /// here must equal the tab pages' Name values, because LoadPage looks tabs up by that key.
        /// </summary>
        private void LoadIni()
        {
            _InstaladorLicencia = new InstaladorLicencia();
            _InstaladorLicencia.MinimumSize = Size;
            _InstaladorLicencia.Size = Size;
            _InstaladorLicencia.BackColor = System.Drawing.Color.White;
            _InstaladorLicencia.Dock = DockStyle.Fill;
            tabPageLicencia.Controls.Add(_InstaladorLicencia);
            _InstaladorAvanzada = new InstaladorAvanzada();
            _InstaladorAvanzada.MinimumSize = Size;
            _InstaladorAvanzada.Size = Size;
            _InstaladorAvanzada.BackColor = System.Drawing.Color.White;
            _InstaladorAvanzada.Dock = DockStyle.Fill;
            _InstaladorAvanzada.Padding = new Padding(5, 30, 0, 0);
            tabPageAvanzada.Controls.Add(_InstaladorAvanzada);
            tabPageLicencia.BackColor = System.Drawing.Color.White;
            tabPageAvanzada.BackColor = System.Drawing.Color.White;
            _AddPage(PaginaLicencia());
            _AddPage(PaginaAvanzada());
            // Shows whichever page the base wizard treats as active once both steps are
            // registered.
            LoadPage(_ActivePage._NombrePagina);
        }
        public void _SituarFoco()
        {
            if (_InstaladorLicencia != null)
            {
                _InstaladorLicencia._SituarFoco();
            }
        }
        private void LoadPage(string tcPagina)
        {
            ewtabcontrolModo.SelectedTab = ewtabcontrolModo.TabPages[tcPagina];
        }
        /// <summary>
        /// Runs each time the control gains focus, so the step list follows the current
        /// Params._Modo. In Servidor mode the advanced step is dropped and _VerBarra is turned off;
        /// in any other mode the step is added again and _VerBarra is turned on.
        /// </summary>
        private void InstaladorModo_Enter(object sender, EventArgs e)
        {
            if (Params._Modo == OpcionInstal.Servidor)
            {
                _RemovePage(PaginaAvanzada());
                _VerBarra = false;
            }
            else
            {
                _AddPage(PaginaAvanzada());
                _VerBarra = true;
            }
            _SituarFoco();
        }
        private PaginaPasoWizard PaginaLicencia()
        {
            return new PaginaPasoWizard
            {
                _NombrePagina = "tabPageLicencia",
                _DescripcionPaso = "Modo instalación"
            };
        }
        private PaginaPasoWizard PaginaAvanzada()
        {
            return new PaginaPasoWizard
            {
                _NombrePagina = "tabPageAvanzada",
                _DescripcionPaso = "Avanzada"
            };
        }
        /// <summary>
        /// With lOk false, the tab control goes back to _ActivePage's tab so the visible tab
        /// matches the wizard; with lOk true nothing happens here.
        /// </summary>
        public override void _AfterBefore(bool lOk)
        {
            if (!lOk)
            {
                LoadPage(_ActivePage._NombrePagina);
            }
        }
        /// <summary>
        /// Same resync as _AfterBefore, for a forward move.
        /// </summary>
        public override void _AfterNext(bool lOk)
        {
            if (!lOk)
            {
                LoadPage(_ActivePage._NombrePagina);
            }
        }

        #region Código generado por el diseñador de componentes

        /// <summary> 
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            ewLabelTitulo = new Label();
            ewtabcontrolModo = new ewtabcontrolNoBorder();
            tabPageLicencia = new TabPage();
            tabPageAvanzada = new TabPage();
            ewPanelContent.SuspendLayout();
            ewtabcontrolModo.SuspendLayout();
            SuspendLayout();
            // 
            // ewPanelContent
            // 
            ewPanelContent.Controls.Add(ewtabcontrolModo);
            ewPanelContent.Size = new System.Drawing.Size(733, 566);
            // 
            // ewLabelTitulo
            // 
            ewLabelTitulo.Font = new System.Drawing.Font("Segoe UI", 9.5F);
            ewLabelTitulo.Location = new System.Drawing.Point(0, 0);
            ewLabelTitulo.Name = "ewLabelTitulo";
            ewLabelTitulo.Size = new System.Drawing.Size(100, 23);
            ewLabelTitulo.TabIndex = 0;
            // 
            // ewtabcontrolModo
            // 
            ewtabcontrolModo.Appearance = TabAppearance.FlatButtons;
            ewtabcontrolModo.Controls.Add(tabPageLicencia);
            ewtabcontrolModo.Controls.Add(tabPageAvanzada);
            ewtabcontrolModo.Dock = DockStyle.Fill;
            ewtabcontrolModo.ItemSize = new System.Drawing.Size(0, 1);
            ewtabcontrolModo.Location = new System.Drawing.Point(0, 0);
            ewtabcontrolModo.Multiline = true;
            ewtabcontrolModo.Name = "ewtabcontrolModo";
            ewtabcontrolModo.SelectedIndex = 0;
            ewtabcontrolModo.Size = new System.Drawing.Size(733, 566);
            ewtabcontrolModo.SizeMode = TabSizeMode.Fixed;
            ewtabcontrolModo.TabIndex = 0;
            // 
            // tabPageLicencia
            // 
            tabPageLicencia.BackColor = System.Drawing.SystemColors.Control;
            tabPageLicencia.Location = new System.Drawing.Point(4, 5);
            tabPageLicencia.Name = "tabPageLicencia";
            tabPageLicencia.Padding = new Padding(3);
            tabPageLicencia.Size = new System.Drawing.Size(725, 557);
            tabPageLicencia.TabIndex = 0;
            tabPageLicencia.Text = "Licencia";
            // 
            // tabPageAvanzada
            // 
            tabPageAvanzada.BackColor = System.Drawing.SystemColors.Control;
            tabPageAvanzada.Location = new System.Drawing.Point(4, 5);
            tabPageAvanzada.Name = "tabPageAvanzada";
            tabPageAvanzada.Padding = new Padding(3);
            tabPageAvanzada.Size = new System.Drawing.Size(142, 101);
            tabPageAvanzada.TabIndex = 1;
            tabPageAvanzada.Text = "Avanzada";
            // 
            // InstaladorModo
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            Name = "InstaladorModo";
            Size = new System.Drawing.Size(733, 606);
            Enter += new EventHandler(InstaladorModo_Enter);
            ewPanelContent.ResumeLayout(false);
            ewtabcontrolModo.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
