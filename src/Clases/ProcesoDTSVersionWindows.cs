/*
 * Fails the minimum requirements when Functions._RequisitivoVersionMinimaWindows reports the
 * installed Windows as too old, adding an error that asks for Windows 10 or later.
 */
namespace Instalador.Clases
{
    public class ProcesoDTSVersionWindows : ProcesoDTSValidacionBase
    {

        #region Propertys

        public override string _Proceso
        {
            get { return "Validación de la versión mínima de Windows"; }
        }

        public override TiposCategoriaDTS _TipoCategoria
        {
            get { return TiposCategoriaDTS.RequisitosMinimos; }
        }
        #endregion

        #region Overrides
        public override bool _Validate()
        {
            bool lValido = true;

            // The actual version test lives in Functions; this class only turns its result into
            // the error record and the return value.
            if (!Functions._RequisitivoVersionMinimaWindows())
            {
                lValido = false;
                EstadoProcesoDTS loRegistro = new EstadoProcesoDTS(this, EstadoValidacion.Error,
                    "Para poder actualizar a " + Params._NombreProducto + " deberá tener instalado un Windows 10 o superior.");
                loRegistro._BD = string.Empty;
                _oProcesosActuaDTS._AddEstadoProceso(loRegistro);
            }

            // False only when Windows doesn't meet the requirement.
            return lValido;
        }
        #endregion

        #region Constructor
        public ProcesoDTSVersionWindows(ProcesosActuaDTSController toProcesosActuaDTS)
       : base(toProcesosActuaDTS)
        { }

        #endregion

    }
}
