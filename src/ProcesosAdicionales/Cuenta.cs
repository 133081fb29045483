/*
 * Plain value type holding four text fields of an account.
 */
namespace Instalador.ProcesosAdicionales
{
    public struct Cuenta
    {
        public string codigo;
        public string nombre;
        public string ctasitua;
        public string nombreOriginal;
    }
}
