using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Instalador.Clases;

namespace Instalador.UserControls
{
    /// <summary>
    /// Página del asistente con sus propias subpáginas, que se recorren con Siguiente y Anterior antes de pasar
    /// a la página siguiente o anterior del asistente. La barra de arriba lista las subpáginas.
    /// </summary>
    public class MultiPagesWizard : InstaladorBase
    {
        private readonly List<PaginaPasoWizard> _lstPaginas = new List<PaginaPasoWizard>();
        private int _nIndex;

        public PaginaPasoWizard _ActivePage => _lstPaginas.Count == 0 ? null : _lstPaginas[_nIndex];

        public int _Index
        {
            get => _nIndex;
            set { _nIndex = _lstPaginas.Count == 0 ? 0 : System.Math.Max(0, System.Math.Min(value, _lstPaginas.Count - 1)); PintarBarra(); }
        }

        public bool _VerBarra { get => ewPanelBarra.Visible; set => ewPanelBarra.Visible = value; }

        public MultiPagesWizard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Una subpágina ya añadida (por nombre) no se repite.
        /// </summary>
        public void _AddPage(PaginaPasoWizard toPagina)
        {
            if (!_lstPaginas.Any(x => x._NombrePagina == toPagina._NombrePagina))
            {
                _lstPaginas.Add(toPagina);
                PintarBarra();
            }
        }

        /// <summary>
        /// La subpágina activa sigue siéndolo si queda en la lista.
        /// </summary>
        public void _RemovePage(PaginaPasoWizard toPagina)
        {
            string lcActiva = _ActivePage?._NombrePagina;
            _lstPaginas.RemoveAll(x => x._NombrePagina == toPagina._NombrePagina);
            int lnActiva = _lstPaginas.FindIndex(x => x._NombrePagina == lcActiva);
            _Index = lnActiva >= 0 ? lnActiva : _nIndex;
        }

        /// <summary>
        /// Tras Anterior: lOk es verdadero cuando el asistente vuelve a su página anterior.
        /// </summary>
        public virtual void _AfterBefore(bool lOk) { }

        /// <summary>
        /// Antes de Siguiente: falso detiene el paso.
        /// </summary>
        public virtual bool _BeforeNext() => true;

        /// <summary>
        /// Tras Siguiente: lOk es verdadero cuando el asistente pasa a su página siguiente.
        /// </summary>
        public virtual void _AfterNext(bool lOk) { }

        /// <summary>
        /// Anterior: vuelve a la subpágina anterior y devuelve falso; en la primera devuelve verdadero.
        /// </summary>
        public bool _Before()
        {
            bool llOk = _nIndex <= 0;
            if (!llOk)
            {
                _Index = _nIndex - 1;
            }
            _AfterBefore(llOk);
            return llOk;
        }

        /// <summary>
        /// Siguiente: pasa a la subpágina siguiente y devuelve falso; en la última devuelve verdadero.
        /// </summary>
        public bool _Next()
        {
            if (!_BeforeNext())
            {
                return false;
            }
            bool llOk = _nIndex >= _lstPaginas.Count - 1;
            if (!llOk)
            {
                _Index = _nIndex + 1;
            }
            _AfterNext(llOk);
            return llOk;
        }

        private void PintarBarra()
        {
            ewPanelBarra.Controls.Clear();
            for (int i = 0; i < _lstPaginas.Count; i++)
            {
                ewPanelBarra.Controls.Add(new Label
                {
                    AutoSize = true,
                    Margin = new Padding(10, 12, 10, 0),
                    Text = (i + 1) + ". " + _lstPaginas[i]._DescripcionPaso,
                    Font = new System.Drawing.Font("Segoe UI", 9.75F, i == _nIndex ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular),
                    ForeColor = PasoWizard._ColorEstado(i < _nIndex ? PasoWizard.Estado.Terminado : i == _nIndex ? PasoWizard.Estado.Trabajando : PasoWizard.Estado.Pendiente)
                });
            }
        }

        private void InitializeComponent()
        {
            this.ewPanelBarra = new System.Windows.Forms.FlowLayoutPanel();
            this.ewPanelContent = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // ewPanelBarra
            // 
            this.ewPanelBarra.Dock = System.Windows.Forms.DockStyle.Top;
            this.ewPanelBarra.Name = "ewPanelBarra";
            this.ewPanelBarra.Size = new System.Drawing.Size(733, 40);
            this.ewPanelBarra.TabIndex = 0;
            this.ewPanelBarra.Visible = false;
            // 
            // ewPanelContent
            // 
            this.ewPanelContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ewPanelContent.Name = "ewPanelContent";
            this.ewPanelContent.Size = new System.Drawing.Size(733, 566);
            this.ewPanelContent.TabIndex = 1;
            // 
            // MultiPagesWizard
            // 
            this.Controls.Add(this.ewPanelContent);
            this.Controls.Add(this.ewPanelBarra);
            this.Name = "MultiPagesWizard";
            this.Size = new System.Drawing.Size(733, 606);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.FlowLayoutPanel ewPanelBarra;
        protected System.Windows.Forms.Panel ewPanelContent;
    }
}
