/*
 * Source of the installation files, each option with a readable label.
 */
using System.ComponentModel;

namespace Instalador
{
    public enum TipoOrigen
    {
        [Description("Descargar última versión publicada")]
        Internet,
        [Description("Utilizar ruta local")]
        Local
    }
}
