/*
 * Validation step that checks the comunes database name: it must be exactly eight characters long,
 * start with COMU and end in four digits. On failure it adds an Error state to the controller and
 * returns false. Example: COMU0012 passes, while COMU12AB and COMU001 fail.
 */
using System;
using System.Text.RegularExpressions;

namespace Instalador.Clases
{
    public class ProcesoDTSFormatoComunes : ProcesoDTSValidacionBase
    {

        public override string _Proceso { get { return "Validación del formato de la base de datos de COMUNES"; } }

        public override TiposCategoriaDTS _TipoCategoria { get { return TiposCategoriaDTS.RequisitosMinimos; } }

        public override bool _Validate()
        {
            // StartsWith is case-sensitive here, so a lower-case prefix fails.
            bool llOk = !String.IsNullOrWhiteSpace(_oProcesosActuaDTS._cBdComunes) && _oProcesosActuaDTS._cBdComunes.Length == 8 &&
                         _oProcesosActuaDTS._cBdComunes.StartsWith("COMU") && IsNumber(_oProcesosActuaDTS._cBdComunes.Substring(4));

            if (!llOk)
            {
                _oProcesosActuaDTS._AddEstadoProceso(new EstadoProcesoDTS(this, EstadoValidacion.Error, "El formato de la base de datos de COMUNES debería cumplir el siguiente formato COMU + 4 dígitos numéricos."));
            }

            return llOk;
        }

        public ProcesoDTSFormatoComunes(ProcesosActuaDTSController toProcesosActuaDTS) : base(toProcesosActuaDTS)
        {
        }

        /// <summary>
        /// Empty input gives false; otherwise every character must be a digit from 0 to 9.
        /// </summary>
        private bool IsNumber(string tcCadena)
        {
            if (tcCadena.Length == 0)
            {
                return false;
            }

            Regex lregEx = new Regex("^[0-9]+$");
            if (lregEx.IsMatch(tcCadena))
            {
                return true;
            }
            return false;
        }
    }
}
