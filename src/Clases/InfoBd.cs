using System.Collections.Generic;

namespace Instalador.Clases
{
    /// <summary>
    /// Una base de datos de un grupo de empresas que se actualiza.
    /// </summary>
    public class InfoBd
    {
        public string _bd { get; set; }
        public string _alias { get; set; }
        public TipoBd _tipo { get; set; }
        public string _bdComunes { get; set; }
        public string _bdOrigen { get; set; }
        public List<Tabla> _listTablasCambios { get; set; } = new List<Tabla>();
    }
}
