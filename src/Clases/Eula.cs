namespace Instalador.Clases
{
    /// <summary>
    /// Contrato de licencia en HTML y en RTF.
    /// </summary>
    public class Eula
    {
        public string eula { get; set; }
        public string eulartf { get; set; }
    }
}
