/*
 * Property-only record for one add-on definition: two names, library and class names, numeric
 * type, Solucion and Smallprof codes, and Base and Instalado flags. It has no behavior.
 */
namespace Instalador.Clases
{
    /// <summary>
    /// Definición de un add-on instalable (JSON).
    /// </summary>
    public class ClassAddon
    {
        public string Nombre { get; set; }
        public string Nombre2 { get; set; }
        public string Libreria { get; set; }
        public string Clase { get; set; }
        public int Tipo { get; set; }
        public bool Base { get; set; }
        public bool Instalado { get; set; }
        public int Solucion { get; set; }
        public int Smallprof { get; set; }
    }
}
