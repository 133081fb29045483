using System;

namespace Instalador.Clases
{
    /// <summary>
    /// Lleva la cuenta de los intentos de actualización fallidos seguidos, en la etiqueta [INTENTOS] del config.ini del terminal.
    /// Una actualización correcta la pone a cero.
    /// </summary>
    public class GestionResultados
    {
        public const string _EtiquetaIntentos = "[INTENTOS]";

        public int _ObtenerIntentos()
        {
            if (string.IsNullOrWhiteSpace(Params._Rutaterminal))
            {
                return 0;
            }
            return int.TryParse(Functions.LeerConfigIni(_EtiquetaIntentos, Params._Rutaterminal, Params._FileConfigIni), out int lnIntentos) ? lnIntentos : 0;
        }

        public bool _GuardarResultado(bool tlCorrecto)
        {
            if (string.IsNullOrWhiteSpace(Params._Rutaterminal))
            {
                return false;
            }
            int lnIntentos = tlCorrecto ? 0 : _ObtenerIntentos() + 1;
            return Functions.GuardarConfigIni(_EtiquetaIntentos, Convert.ToString(lnIntentos), Params._Rutaterminal, Params._FileConfigIni);
        }
    }
}
