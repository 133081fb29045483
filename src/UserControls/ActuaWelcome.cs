namespace Instalador.UserControls
{
    /// <summary>
    /// Primera página del asistente de actualización: la misma bienvenida con el contrato de licencia
    /// y la casilla de aceptación (chCondiciones) que la del instalador.
    /// </summary>
    public class ActuaWelcome : InstaladorWelcome
    {
    }
}
