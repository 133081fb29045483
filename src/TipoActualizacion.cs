/*
 * Update modes, each with a readable label from its Description attribute.
 */
using System.ComponentModel;

namespace Instalador
{
    public enum TipoActualizacion
    {
        [Description("Actualizar")]
        Diferencial = 0,
        [Description("Reparar y actualizar")]
        Total = 1
    }
}
