using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Instalador.Clases;
using Newtonsoft.Json;

namespace Instalador.Servicios
{
    /// <summary>
    /// Programas y servicios de Windows que trae el soporte (version\instalables.json: lista de Instalable).
    /// Cada uno se copia a su destino (InstalarEn: SERVIDOR o TERMINAL, Path: subcarpeta) cuando su suma MD5 (Checskum) no es la
    /// del fichero instalado, o siempre en una actualización total; los que son servicios se registran y se arrancan.
    /// Lo instalado queda registrado en version\instalables.json del servidor.
    /// </summary>
    public class VerificarInstalables : VerificarBase
    {
        public const string _FicheroInstalables = "instalables.json";

        private readonly TipoActualizacion _eTipo;
        private List<Instalable> _lstInstalados = new List<Instalable>();

        public VerificarInstalables(TipoActualizacion teTipo)
        {
            _eTipo = teTipo;
        }

        public static string _Checksum(string tcFile)
        {
            using (MD5 loMd5 = MD5.Create())
            using (FileStream loFichero = File.OpenRead(tcFile))
            {
                return string.Concat(loMd5.ComputeHash(loFichero).Select(x => x.ToString("x2")));
            }
        }

        public string _Destino(Instalable toInstalable)
        {
            string lcBase = string.Equals(toInstalable.InstalarEn, "TERMINAL", StringComparison.OrdinalIgnoreCase) ? Params._Rutaterminal : Params._Rutaservidor;
            return Path.Combine(lcBase, toInstalable.Path ?? "", toInstalable.NombreEXE);
        }

        public bool _Instalar()
        {
            string lcLista = Path.Combine(Params._Rutainstall, "version", _FicheroInstalables);
            List<Instalable> loLista = File.Exists(lcLista) ? Deserialize<Instalable>(lcLista, eTipoEncoding.UTF8) : new List<Instalable>();
            _lstInstalados = new List<Instalable>();
            bool llOk = true;
            foreach (Instalable loInstalable in loLista)
            {
                string lcOrigen = Path.Combine(Params._Rutainstall, loInstalable.Path ?? "", loInstalable.NombreEXE);
                string lcDestino = _Destino(loInstalable);
                if (_eTipo != TipoActualizacion.Total && File.Exists(lcDestino) && string.Equals(_Checksum(lcDestino), loInstalable.Checskum, StringComparison.OrdinalIgnoreCase))
                {
                    _lstInstalados.Add(loInstalable);
                    continue;
                }
                NotificarProgreso("Instalando " + loInstalable.NombreEXE + " ...");
                string lcServicio = Path.GetFileNameWithoutExtension(loInstalable.NombreEXE);
                bool llServicio = Sc("query \"" + lcServicio + "\"") == 0;
                if (llServicio)
                {
                    Sc("stop \"" + lcServicio + "\"");
                }
                if (!Functions._CopyFile(lcOrigen, lcDestino))
                {
                    NotificarError("No se ha podido instalar " + loInstalable.NombreEXE + " (" + Functions._MsgError + ").");
                    llOk = false;
                    continue;
                }
                if (llServicio)
                {
                    Sc("start \"" + lcServicio + "\"");
                }
                _lstInstalados.Add(new Instalable { NombreEXE = loInstalable.NombreEXE, Path = loInstalable.Path, InstalarEn = loInstalable.InstalarEn, Checskum = _Checksum(lcDestino) });
            }
            return llOk;
        }

        /// <summary>
        /// Deja en version\instalables.json del servidor lo instalado, con la suma de cada fichero; las entradas de lo que
        /// esta ejecución no ha instalado se quedan.
        /// </summary>
        public bool _UpdateSageSYS()
        {
            try
            {
                string lcFile = Path.Combine(Params._Rutaservidor, "version", _FicheroInstalables);
                Directory.CreateDirectory(Path.GetDirectoryName(lcFile));
                List<Instalable> loRegistro = File.Exists(lcFile) ? Deserialize<Instalable>(lcFile, eTipoEncoding.UTF8) : new List<Instalable>();
                loRegistro.RemoveAll(x => _lstInstalados.Any(y => string.Equals(_Destino(x), _Destino(y), StringComparison.OrdinalIgnoreCase)));
                File.WriteAllText(lcFile, JsonConvert.SerializeObject(loRegistro.Concat(_lstInstalados), Formatting.Indented));
                return true;
            }
            catch (Exception loEx)
            {
                NotificarError("No se ha podido registrar lo instalado (" + loEx.Message + ").");
                return false;
            }
        }

        /// <summary>
        /// Orden del administrador de servicios de Windows; -1 si no se puede ejecutar.
        /// </summary>
        private int Sc(string tcArgs)
        {
            return Functions._EjecutarProceso("sc.exe", tcArgs, "", out int lnSalida) ? lnSalida : -1;
        }
    }
}
