/*
 * Enumeration of the two run kinds, Instalar and Actualizar.
 */
namespace Instalador
{
    public enum TipoProceso
    {
        Instalar,
        Actualizar,
    }
}
