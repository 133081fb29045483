/*
 * Holds the state a wizard form keeps for each page in its list: its name, step texts and title,
 * the type name used to build its control, that control once created, its loaded, error and
 * visible flags, and its linked step indicator.
 */
using Instalador.UserControls;
using System;

namespace Instalador.Clases {
    public class PaginaPasoWizard {
        public string _NombrePagina { get; set; } = "";
        public string _DescripcionPaso { get; set; } = "Paso";
        public string _DescripcionLargaPaso { get; set; } = "";
        public string _ClasePagina { get; set; } = "";
        public string _Titulo { get; set; } = "";
        public bool _Cargada { get; set; } = false;
        public object _ControlPagina { get; set; }
        public bool _ExisteError { get; set; } = false;
        public bool _Visible { get; set; } = true;
        public bool _ShallWeContinue { get; set; } = false;
        public Type _TypePagina { get; set; }
        public string _TextoBotonSiguiente { get; set; } = "";
        public PasoWizard _Paso = new PasoWizard();
    }
}
