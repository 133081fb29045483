/*
 * Loads a list of key/length pairs from version\actlongitud.json under the install path, using the
 * Deserialize helper inherited from VerificarBase.
 */
using System.Collections.Generic;
using System.IO;
using Instalador.Clases;
using static Instalador.eTipoEncoding;
using static Instalador.Clases.Params;

namespace Instalador.ClasesInstalar
{
    public class ClassLongitud : VerificarBase
    {
        public List<CampoLongitud> _Longitudes;
        public bool _InstalBase = false;
        private readonly string _FileJson = "actlongitud.json";
        public ClassLongitud()
        {

        }

        public void _CargarLongitudes()
        {
            string lcFileJson = Path.Combine(_Rutainstall, "version",this._FileJson);
            this._Longitudes = new List<CampoLongitud>();
            // The empty list made above is replaced by whatever Deserialize returns.
            this._Longitudes = Deserialize<CampoLongitud>(lcFileJson,SinEncoding);
        }
    }

    public class CampoLongitud
    {
        public string Clave;
        public short Len;
    }
}
