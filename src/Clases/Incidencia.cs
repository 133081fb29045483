namespace Instalador.Clases
{
    /// <summary>
    /// Incidencia de un paso, con la tabla a la que se refiere cuando la hay.
    /// </summary>
    public class Incidencia
    {
        public string _Mensaje { get; set; }
        public string _Tabla { get; set; }

        public Incidencia(string tcMensaje)
        {
            _Mensaje = tcMensaje;
        }
    }
}
