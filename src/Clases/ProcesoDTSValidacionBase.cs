namespace Instalador.Clases
{
    /// <summary>
    /// Base de las validaciones previas a la migración: cada una añade sus filas al controlador.
    /// </summary>
    public abstract class ProcesoDTSValidacionBase
    {
        protected internal ProcesosActuaDTSController _oProcesosActuaDTS;

        public ProcesoDTSValidacionBase(ProcesosActuaDTSController toProcesosActuaDTS)
        {
            _oProcesosActuaDTS = toProcesosActuaDTS;
        }

        public abstract string _Proceso { get; }

        public abstract TiposCategoriaDTS _TipoCategoria { get; }

        public abstract bool _Validate();
    }
}
