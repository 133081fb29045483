/*
 * Holds a partner's data as two lists, one of company entries and one of access entries. These
 * classes carry only auto-properties, with no logic or validation.
 */
using System.Collections.Generic;

namespace Instalador.Clases
{
    /// <summary>
    /// Datos de un socio (alianza) que devuelve el servicio web.
    /// </summary>
    public class AllianceJson
    {
        public List<EmpresaAllianceJson> empresa { get; set; }
        public List<AccesoAJson> accesoa { get; set; }
    }

    public class EmpresaAllianceJson
    {
        public string idempresa { get; set; }
        public string eula { get; set; }
        public string logo_instalar { get; set; }
        public string urlcallinst { get; set; }
        public string urlinstdudas { get; set; }
        public string urlmarketing { get; set; }
        public string textocallprod { get; set; }
        public string iconocallprod { get; set; }
    }

    /// <summary>
    /// The access fields, password included, are kept as plain strings; nothing here checks or
    /// transforms them.
    /// </summary>
    public class AccesoAJson
    {
        public string usuario { get; set; }
        public string password { get; set; }
        public string urlaccesoa { get; set; }
        public string opcionmnu { get; set; }
    }
}
