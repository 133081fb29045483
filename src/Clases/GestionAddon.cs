using System.Collections.Generic;
using System.IO;

namespace Instalador.Clases
{
    /// <summary>
    /// Carga las definiciones de add-ons que trae la instalación (version\addons.json de la ruta de instalación).
    /// </summary>
    public class GestionAddon : VerificarBase
    {
        public const string _FicheroAddons = "addons.json";

        public List<ClassAddon> _Addons { get; set; } = new List<ClassAddon>();

        public bool _CargarAddons()
        {
            string lcFile = Path.Combine(Params._Rutainstall, "version", _FicheroAddons);
            _Addons = File.Exists(lcFile) ? Deserialize<ClassAddon>(lcFile, eTipoEncoding.UTF8) : new List<ClassAddon>();
            return _Addons.Count > 0;
        }
    }
}
