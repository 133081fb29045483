/*
 * Requires the executable zallavia.exe in Params._Rutaterminal to carry one exact file version
 * before the upgrade can go ahead, and adds an error when it doesn't.
 */
using Newtonsoft.Json;
using System.IO;
using System.Diagnostics;
using Newtonsoft.Json.Linq;

namespace Instalador.Clases
{
    public class ProcesoDTSVersionZallavia : ProcesoDTSValidacionBase
    {

        #region Propertys
        public override string _Proceso
        {
            get { return "Validación de la última versión de Zallavia Estandar"; }
        }

        public override TiposCategoriaDTS _TipoCategoria
        {
            get { return TiposCategoriaDTS.RequisitosMinimos; }
        }
        #endregion

        #region Overrides
        public override bool _Validate()
        {
            bool lValido = ValidateZallavia();

            if (!lValido)
            {
                _oProcesosActuaDTS._AddEstadoProceso(
                   new EstadoProcesoDTS(this, EstadoValidacion.Error,
                   "Para poder actualizar a " + Params._NombreProducto + " antes deberá actualizar a la última versión de Zallavia."));
            }

            return lValido;
        }
        #endregion

        #region Funciones auxiliares
        private bool ValidateZallavia()
        {
            bool lValido = false;
            FileVersionInfo lfInfo;       
            string lfFileZallavia = Path.Combine(Params._Rutaterminal, "zallavia.exe");

            // A missing executable leaves the result false, so it gets the same error as a wrong
            // version.
            if (File.Exists(lfFileZallavia))
            {
                lfInfo = FileVersionInfo.GetVersionInfo(lfFileZallavia);
                // Only the major and build parts are compared, and both must match exactly:
                // 9.0.7502.0 and 9.3.7502.1 pass, while 9.0.7501.0 and 9.0.7503.0 fail.
                lValido = (lfInfo.FileMajorPart == 9 && lfInfo.FileBuildPart == 7502);
            }

            return lValido;
        }
        #endregion

        #region Constructor
        public ProcesoDTSVersionZallavia(ProcesosActuaDTSController toProcesosActuaDTS)
       : base(toProcesosActuaDTS)
        { }

        #endregion
    }
}
