/*
 * Enumerations shared by the installer: kinds of database change, ways to load an assembly,
 * database kinds, stages of additional processes, validation categories and results, encodings,
 * document types, notice kinds, notification consent levels and update channels. Where a member
 * has a Description attribute, that text is its readable label.
 */
using System.ComponentModel;

namespace Instalador
{
    public enum TipoModifBd
    {
        CrearTabla,
        CrearCampo,
        ModifificarCampo,
        ModifificarIndice,
        CopiarContenido
    }

    public enum AssemblyType
    {
        SameDomain,
        FromFile,
        AnotherDomain,
        ReflectionOnlyLoadFrom
    }
    public enum TipoBd
    {
        Comunes = 0,
        Ejercicio = 1,
        Addon = 2
    }

    /// <summary>
    /// Values are explicit and name the stage passed to _Execute; ProcesoAdicionalBase starts its
    /// action field at Manual.
    /// </summary>
    public enum AccionProcesoAdicional
    {
        Comunes = 1,
        Gestion = 3,
        Addon = 5,
        Manual = 7,
        Final = 9,
    }

    public enum TipoProcesoAdicional
    {
        PreProceso = 0,
        PostProceso = 1,
        Manual = 2
    }

    public enum TiposCategoriaDTS
    {
        [Description("Requisitos mínimos")]
        RequisitosMinimos = 1,
        [Description("Modificaciones")]
        Modificaciones = 2,
        [Description("Configuración")]
        Configuracion = 3,
        [Description("Compatibilidad")]
        Compatibilidad = 4,
        [Description("Todos")]
        Todos = 5
    }

    public enum TipoAplicacionActualizacion
    {
        [Description("Privolia")]
        Privolia = 1,
        [Description("Zallavia")]
        Zallavia = 2
    }

    /// <summary>
    /// Result level of a validation; ProcesoDTSFormatoComunes records Error when its name check
    /// fails.
    /// </summary>
    public enum EstadoValidacion
    {
        [Description("Error")]
        Error = 1,
        [Description("Aviso")]
        Aviso = 2,
        [Description("Ok")]
        Ok = 3
    }

    /// <summary>
    /// Each Description holds the encoding name as text.
    /// </summary>
    public enum eTipoEncoding
    {
        [Description("")]
        SinEncoding,
        [Description("ISO-8859-1")]
        ISO88591,
        [Description("UTF-8")]
        UTF8
    }

    /// <summary>
    /// Values are explicit, so each member keeps its number if members are reordered; 5 is not
    /// assigned.
    /// </summary>
    public enum eTipoDocumento
    {
        [Description("AlbaranVenta")]
        AlbaranVenta = 1,
        [Description("PedidoVenta")]
        PedidoVenta = 2,
        [Description("DepositoVenta")]
        DepositoVenta = 3,
        [Description("PresupuestoVenta")]
        PresupuestoVenta = 4,
        [Description("PedidoCompra")]
        PedidoCompra = 6,
        [Description("AlbaranCompra")]
        AlbaranCompra = 7,
        [Description("DepositoCompra")]
        DepositoCompra = 8,
        [Description("PropuestaCompra")]
        PropuestaCompra = 9
    }

    public enum eTiposAviso
    {
        [Description("")]
        SinAviso,
        [Description("ERROR")]
        Error,
        [Description("AVISO")]
        Aviso
    }

    public enum eTipoNotificaciones
    {
        [Description("No aceptado")]
        NoAceptado = 0,
        [Description("Notificaciones requeridas")]
        Requeridas = 1,
        [Description("Notificaciones requeridas y opcionales")]
        Opcionales = 2
    }
    public enum eViaActualizacion
    {
        [Description("Manual")]
        Manual = 1,
        [Description("LiveUpdate")]
        LiveUpdate = 2,
        [Description("GreenCloud")]
        Cloud = 3
    }
}
