namespace Instalador.Clases
{
    /// <summary>
    /// Una fila del resultado de la validación de la migración; la rejilla la enlaza por nombre de propiedad.
    /// </summary>
    public class EstadoProcesoDTS
    {
        public string _Proceso { get; set; }
        public EstadoValidacion _EstadoValidacion { get; set; }
        public string _BD { get; set; }
        public string _Descripcion { get; set; }
        public bool _Seleccion { get; set; }
        public TiposCategoriaDTS _TipoCategoria { get; set; }

        /// <summary>
        /// La categoría es la del validador y el grupo, la base de datos COMUNES que se migra.
        /// </summary>
        public EstadoProcesoDTS(ProcesoDTSValidacionBase toProceso, EstadoValidacion teEstado, string tcDescripcion)
        {
            _Proceso = toProceso._Proceso;
            _TipoCategoria = toProceso._TipoCategoria;
            _BD = toProceso._oProcesosActuaDTS._cBdComunes ?? "";
            _EstadoValidacion = teEstado;
            _Descripcion = tcDescripcion;
        }
    }
}
