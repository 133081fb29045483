/*
 * Carries the process, method name, version number and group that _EjecutarMetodo(ProcesoParams)
 * needs to decide whether a step runs.
 */
using System;

namespace Instalador.Clases
{
    public class ProcesoParams
    {
        /// <summary>
        /// Defaults to an empty string, which the gate treats as permission to run.
        /// </summary>
        public String NombreMetodo { get; set; } = "";
        public ProcesoAdicionalBase Proceso { get; set; }
        public Int32 NumVersion { get; set; }
        public InfoGrupo InfoGrupo { get; set; }

        public ProcesoParams() { }

        public ProcesoParams(ProcesoAdicionalBase proceso, String nombreMetodo, Int32 numVersion, InfoGrupo infoGrupo)
        {
            this.Proceso = proceso;
            this.NombreMetodo = nombreMetodo;
            this.NumVersion = numVersion;
            this.InfoGrupo = infoGrupo;
        }
    }
}
