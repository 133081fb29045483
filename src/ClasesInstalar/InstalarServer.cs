using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Instalador.Clases;

namespace Instalador.ClasesInstalar
{
    /// <summary>
    /// Instalación del servidor: la carpeta del servidor desde el soporte (carpeta servidor), las bases de datos del
    /// grupo de empresas nuevo desde el paquete datos\backup.zip del soporte, el cfgclisrv.xml y los add-ons de base.
    /// Deja en Params._Instalar lo que leen los pasos siguientes.
    /// </summary>
    public class InstalarServer : InstalarBase
    {
        public const string _FicheroCfgCliSrv = "cfgclisrv.xml";
        public const string _UsuarioSql = "Privolia";

        public bool _InstalServer()
        {
            NotificarProgreso("Instalando servidor en " + Params._Rutaservidor + " ...", false, 0, true, 100);
            if (!_CopiarCarpeta(Path.Combine(Params._Rutainstall, "servidor"), Params._Rutaservidor))
            {
                return false;
            }

            string lcGrupo = _SiguienteGrupo();
            Dictionary<string, string> loBds = new Dictionary<string, string>();
            NotificarProgreso("Creando las bases de datos del grupo " + lcGrupo + " ...", false, 30, true, 100);
            bool llOk = _RestaurarPaquete(Path.Combine(Params._Rutainstall, "datos", "backup.zip"), lcGrupo, Params._NombreProducto, loBds);
            // El grupo toma el ejercicio del paquete (EJERCICIO de su copia.ini), con el que se ha restaurado GESTION.
            _PrepararGrupo(lcGrupo, loBds.TryGetValue("EJERCICIO", out string lcEjercicio) ? Convert.ToInt32(lcEjercicio) : DateTime.Today.Year);
            Params._Instalar._dicBds = loBds;
            if (!llOk)
            {
                return false;
            }

            if (!_GuardarCfgCliSrv(Params._Rutaservidor, Params._Instalar._BdComunes, _UsuarioSql, Params._SqlPassword, Params._SqlInstancia))
            {
                return false;
            }

            NotificarProgreso("Instalando add-ons de base ...", false, 70, true, 100);
            InstalarAddons loAddons = new InstalarAddons();
            ReenviarEventos(loAddons);
            loAddons._InstalarAddonsBase();
            NotificarProgreso("Servidor instalado.", false, 100, true, 100);
            return true;
        }

        /// <summary>
        /// Nombres y fechas del grupo nuevo: COMU&lt;grupo&gt;, la de gestión &lt;ejercicio&gt;&lt;grupo&gt; y el ejercicio natural.
        /// </summary>
        public void _PrepararGrupo(string tcGrupo, int tnEjercicio)
        {
            GestionAddon loAddons = new GestionAddon();
            loAddons._CargarAddons();
            Params._Instalar = new Params.InstalarParams
            {
                _GrupoEmpresa = tcGrupo,
                _Sufijo = tcGrupo,
                _BdComunes = _NombreBdGrupo("COMUNES", tcGrupo, ""),
                _EjerNuevo = tnEjercicio.ToString(),
                _BdGestion = _NombreBdGrupo("GESTION", tcGrupo, tnEjercicio.ToString()),
                _FechaIniEjer = new DateTime(tnEjercicio, 1, 1),
                _FechaFinEjer = new DateTime(tnEjercicio, 12, 31),
                _AddonsBase = loAddons._Addons.Where(x => x.Base).ToList(),
                _dicBds = new Dictionary<string, string>()
            };
        }

        /// <summary>
        /// Añade o sustituye el grupo en el cfgclisrv.xml del servidor; la contraseña va cifrada con Functions._Encripta.
        /// </summary>
        public bool _GuardarCfgCliSrv(string tcRutaServidor, string tcComunes, string tcUsuario, string tcPassword, string tcInstancia)
        {
            try
            {
                string lcFile = Path.Combine(tcRutaServidor, _FicheroCfgCliSrv);
                XmlDocument loXml = new XmlDocument();
                if (File.Exists(lcFile))
                {
                    loXml.Load(lcFile);
                }
                else
                {
                    loXml.AppendChild(loXml.CreateXmlDeclaration("1.0", "utf-8", null));
                    loXml.AppendChild(loXml.CreateElement("VFPData"));
                }
                foreach (XmlNode loViejo in loXml.DocumentElement.SelectNodes("cfgclisrv").Cast<XmlNode>().Where(x => string.Equals(x["comunes"]?.InnerText.Trim(), tcComunes, StringComparison.OrdinalIgnoreCase)).ToList())
                {
                    loXml.DocumentElement.RemoveChild(loViejo);
                }
                XmlElement loGrupo = loXml.CreateElement("cfgclisrv");
                foreach (var loCampo in new[] { ("comunes", tcComunes), ("user", tcUsuario), ("password", Functions._Encripta((tcPassword ?? "").PadRight(15), "<ENCRYPTION_KEY>")), ("ip", tcInstancia), ("autwin", "false") })
                {
                    loGrupo.AppendChild(loXml.CreateElement(loCampo.Item1)).InnerText = loCampo.Item2;
                }
                loXml.DocumentElement.AppendChild(loGrupo);
                Directory.CreateDirectory(tcRutaServidor);
                loXml.Save(lcFile);
                return true;
            }
            catch (Exception loEx)
            {
                NotificarError("No se ha podido guardar el fichero " + _FicheroCfgCliSrv + " (" + loEx.Message + ").");
                return false;
            }
        }
    }
}
