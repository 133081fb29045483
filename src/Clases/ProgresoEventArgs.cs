using System;

namespace Instalador.Clases
{
    /// <summary>
    /// Datos del evento _Progreso de VerificarBase.
    /// </summary>
    public class ProgresoEventArgs : EventArgs
    {
        public string _Progreso { get; set; }
        public bool _Error { get; set; }
        public int _Porcentaje { get; set; }
        public bool _MostrarBarra { get; set; }
        public bool _GuardarLog { get; set; }
    }
}
