using System.Collections.Generic;

namespace Instalador.Clases
{
    /// <summary>
    /// Un grupo de empresas que se actualiza: su COMUNES, sus ejercicios (en orden) y sus add-ons (por código en minúsculas).
    /// </summary>
    public class InfoGrupo
    {
        public string _codigoGrupo { get; set; }
        public InfoBd _ComunesInfo { get; set; }
        public InfoBd _EjercicioActual { get; set; }
        public Dictionary<string, InfoBd> _dicEjer { get; set; } = new Dictionary<string, InfoBd>();
        public Dictionary<string, InfoBd> _dicAddons { get; set; } = new Dictionary<string, InfoBd>();
    }
}
