namespace Instalador.UserControls
{
    /// <summary>
    /// Base de las páginas de los asistentes: la misma página con título que ActuaBase.
    /// </summary>
    public class InstaladorBase : ActuaBase
    {
    }
}
