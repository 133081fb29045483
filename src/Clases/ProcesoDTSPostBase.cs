namespace Instalador.Clases
{
    /// <summary>
    /// Base de los procesos que sólo se ejecutan tras la migración; el ejecutor de procesos los toma sólo al migrar.
    /// </summary>
    public abstract class ProcesoDTSPostBase : ProcesoAdicionalBase
    {
    }
}
