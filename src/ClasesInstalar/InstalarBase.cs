using Instalador.Clases;

namespace Instalador.ClasesInstalar
{
    /// <summary>
    /// Base de los pasos de instalación: nombres y creación de las bases de datos del grupo.
    /// </summary>
    public class InstalarBase : VerificarBase
    {
        /// <summary>
        /// Base de datos de un add-on: su nombre seguido del sufijo del grupo de empresas.
        /// </summary>
        protected string _ObtenerNombreBdAddon(string tcAddon, string tcSufijo)
        {
            return (tcAddon ?? "").Trim().ToUpper() + (tcSufijo ?? "").Trim();
        }

        /// <summary>
        /// Crea la base de datos vacía con la intercalación de las bases de datos del producto.
        /// </summary>
        protected bool _CrearBaseDatos(string tcAddon, string tcBd)
        {
            if (!DB.SQLExec("CREATE DATABASE [" + tcBd.Replace("]", "]]") + "] COLLATE " + DB._CollationSqlBd))
            {
                NotificarError("No se ha podido crear la base de datos " + tcBd + " del add-on " + tcAddon + " (" + DB.Error_Message + ").");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Comprueba que ZALLAVIASYS tiene la tabla ACCESOGRUP; si falta, lo deja en el log.
        /// </summary>
        public bool _RevisarTablaAccesogrup()
        {
            if (DB._SQLExisteTabla("ACCESOGRUP", "ZALLAVIASYS"))
            {
                return true;
            }
            NotificarProgreso("No existe la tabla ACCESOGRUP en ZALLAVIASYS.", true);
            return false;
        }
    }
}
