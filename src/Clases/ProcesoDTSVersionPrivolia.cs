/*
 * Requires the update's version string, Params._versionCd, to reach a fixed minimum before the
 * upgrade can go ahead, and adds an error quoting the current version when it doesn't.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Instalador.Clases
{
    public class ProcesoDTSVersionPrivolia : ProcesoDTSValidacionBase
    {

        #region Propertys

        public override string _Proceso
        {
            get { return "Validación de la versión de la actualización"; }
        }

        public override TiposCategoriaDTS _TipoCategoria
        {
            get { return TiposCategoriaDTS.RequisitosMinimos; }
        }
        #endregion

        #region Overrides
        public override bool _Validate()
        {
            bool lValido = ValidateVersion();

            if (!lValido)
            {
                _oProcesosActuaDTS._AddEstadoProceso(
                   new EstadoProcesoDTS(this, EstadoValidacion.Error,
                   "Para poder actualizar a " + Params._NombreProducto + " la versión de la actualización debe ser igual o superior a la 50.0.7720, actual " + Params._versionCd + "."));
            }

            return lValido;
        }
        #endregion

        #region Funciones auxiliares
        private bool ValidateVersion()
        {
            int lnMayor = GetPart(0);
            int lnMenor = GetPart(1);
            // Passes if the first part is 2026 or more, or if it is exactly 50 and the second part
            // is 7720 or more: "2026.1" and "50.7800" pass, while "49.9000" and "51.1" fail.
            return lnMayor >= 2026 || (lnMayor == 50 && !(lnMenor < 7720));
        }

        private int GetPart(int tnPart)
        {

            // The string is split on dots with empty pieces dropped, so "50..7800" gives the parts
            // 50 and 7800; a missing part or one that isn't an integer counts as 0.
            string lcPart = "0";
            List<string> lstVariables =
                     Params._versionCd.Split(new string[] { "." },
                     StringSplitOptions.RemoveEmptyEntries).ToList();

            if (lstVariables == null)
            {
                return 0;
            }
            else
            {
                if (lstVariables.Count <= tnPart)
                {
                    return 0;
                }
                else
                {
                    lcPart = lstVariables[tnPart];
                }

                int lnParte = 0;
                try
                {
                    lnParte = Int32.Parse(lcPart);
                }
                catch
                {

                }

                return lnParte;

            }
        }
        #endregion

        #region Constructor
        public ProcesoDTSVersionPrivolia(ProcesosActuaDTSController toProcesosActuaDTS)
       : base(toProcesosActuaDTS)
        { }

        #endregion
    }
}
