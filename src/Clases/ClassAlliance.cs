using System;
using Newtonsoft.Json;

namespace Instalador.Clases
{
    /// <summary>
    /// Descarga los datos de un socio por su identificador.
    /// </summary>
    public class ClassAlliance
    {
        public AllianceJson _Alliance { get; set; }
        public string _MsgError { get; set; } = "";

        public bool _GetAlliances(string tcIdAlliance, ref string tcJson)
        {
            string lcStatus = "";
            string lcUrl = Convert.ToString(Params._GetValueGlobal("wc_ServicesPrivolia_WS")) + "alliances/" + Uri.EscapeDataString(tcIdAlliance);
            tcJson = Functions.Realizar_Peticion_Web(lcUrl, ref lcStatus, true);
            _Alliance = _Deserializar(tcJson);
            if (_Alliance == null)
            {
                _MsgError = lcStatus;
            }
            return _Alliance != null;
        }

        /// <summary>
        /// null cuando el texto no es un socio con al menos una empresa.
        /// </summary>
        public static AllianceJson _Deserializar(string tcJson)
        {
            try
            {
                AllianceJson loAlliance = string.IsNullOrWhiteSpace(tcJson) ? null : JsonConvert.DeserializeObject<AllianceJson>(tcJson);
                return loAlliance?.empresa != null && loAlliance.empresa.Count > 0 ? loAlliance : null;
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
