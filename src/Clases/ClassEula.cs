using System;
using Newtonsoft.Json;

namespace Instalador.Clases
{
    /// <summary>
    /// Obtiene el contrato de licencia vigente del servicio web y lo deja en Params._Eula.
    /// Sin respuesta, Params._Eula no cambia y FormWizard usa el de los recursos.
    /// </summary>
    public class ClassEula
    {
        public bool _GetEula()
        {
            string lcStatus = "";
            string lcJson = Functions.Realizar_Peticion_Web(Convert.ToString(Params._GetValueGlobal("wc_ServicesPrivolia_WS")) + "eula", ref lcStatus, true);
            try
            {
                Eula loEula = string.IsNullOrWhiteSpace(lcJson) ? null : JsonConvert.DeserializeObject<Eula>(lcJson);
                if (loEula == null || string.IsNullOrWhiteSpace(loEula.eula))
                {
                    return false;
                }
                Params._Eula = loEula;
                return true;
            }
            catch (JsonException)
            {
                return false;
            }
        }
    }
}
