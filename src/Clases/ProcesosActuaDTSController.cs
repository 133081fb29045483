using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Instalador.Clases
{
    /// <summary>
    /// Validación previa a la migración: toma el contexto de la instalación antigua, pasa todas las validaciones
    /// y guarda sus filas. Un error siempre bloquea; un aviso bloquea hasta que el usuario lo marca.
    /// </summary>
    public class ProcesosActuaDTSController
    {
        public const string _FicheroCFGCLISRV = "CFGCLISRV.XML";

        public string _cBdComunes { get; set; } = "";
        public string _cRutaservidor { get; set; } = "";
        public string _Error { get; set; } = "";
        public List<EstadoProcesoDTS> _EstadoProcesos { get; } = new List<EstadoProcesoDTS>();
        public List<GrupoDetalle> _listGrupoDetalle { get; set; } = new List<GrupoDetalle>();

        public void _AddEstadoProceso(EstadoProcesoDTS toEstado)
        {
            _EstadoProcesos.Add(toEstado);
        }

        /// <summary>
        /// Vuelve a leer el contexto de la instalación y pasa todas las validaciones; verdadero si todas pasan.
        /// </summary>
        public bool _Execute()
        {
            _EstadoProcesos.Clear();
            _Error = "";
            _cRutaservidor = Params._Rutaservidor ?? "";
            _cBdComunes = Functions.LeerConfigIni("[COMUNES]", Params._Rutaterminal, Params._FileConfigIni).Trim().ToUpper();
            _listGrupoDetalle = Params._GruposDetalle ?? new List<GrupoDetalle>();

            bool llOk = true;
            foreach (ProcesoDTSValidacionBase loProceso in Validaciones())
            {
                try
                {
                    llOk = loProceso._Validate() && llOk;
                }
                catch (Exception loEx)
                {
                    _AddEstadoProceso(new EstadoProcesoDTS(loProceso, EstadoValidacion.Error, loProceso._Proceso + ": " + loEx.Message));
                    llOk = false;
                }
            }
            return llOk;
        }

        private List<ProcesoDTSValidacionBase> Validaciones()
        {
            return new List<ProcesoDTSValidacionBase>
            {
                new ProcesoDTSVersionWindows(this),
                new ProcesoDTSVersionZallavia(this),
                new ProcesoDTSVersionPrivolia(this),
                new ProcesoDTSFormatoComunes(this),
                new ProcesoDTSMotorBD(this),
                new ProcesoDTSPrgs_Mod(this),
                new ProcesoDTSOPCFLAGSNoActivos(this)
            };
        }

        /// <summary>
        /// Se puede continuar cuando no hay errores y todos los avisos están marcados.
        /// </summary>
        public bool _Validate()
        {
            if (_EstadoProcesos.Any(x => x._EstadoValidacion == EstadoValidacion.Error))
            {
                _Error = "No se puede continuar con el proceso de migración hasta que no estén solucionados los errores detectados.";
                return false;
            }
            if (_EstadoProcesos.Any(x => x._EstadoValidacion == EstadoValidacion.Aviso && !x._Seleccion))
            {
                _Error = "No se puede continuar con el proceso de migración hasta que no estén validadas las incidencias detectadas.";
                return false;
            }
            _Error = "";
            return true;
        }

        /// <summary>
        /// Los add-ons que trae la instalación.
        /// </summary>
        public List<ClassAddon> _DeserializeAddons()
        {
            GestionAddon loAddons = new GestionAddon();
            loAddons._CargarAddons();
            return loAddons._Addons;
        }

        /// <summary>
        /// Los grupos (hijos de la raíz) del CFGCLISRV.XML del servidor; null si no se puede leer.
        /// </summary>
        public XmlNodeList _XmlNodeListCFGCLISRV(string tcRutaServidor)
        {
            try
            {
                XmlDocument loXml = new XmlDocument();
                loXml.Load(Path.Combine(tcRutaServidor, _FicheroCFGCLISRV));
                return loXml.DocumentElement.SelectNodes("*");
            }
            catch (Exception loEx)
            {
                _Error = loEx.Message;
                return null;
            }
        }
    }
}
