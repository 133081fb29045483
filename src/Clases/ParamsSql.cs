/*
 * Holds installer settings as public fields for folders, log folders, a file, a config, the SQL
 * instance and password; the strings start empty and the folder size starts at 25.
 */
using Instalador.Clases;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace Instalador.Clases
{
    public class ParamsSql
    {
        public string _folder = "";
        public string _folder_log_base = "";
        public string _folder_log = "";
        public string _folder_reg = "";
        public string _file = "";
        public string _config = "";
        public string _SqlInstancia = "";
        public string _SqlPassword = "";
        public int _folder_size = 25;

        /// <summary>
        /// Does nothing, so a new instance has only the field initializer values.
        /// </summary>
        public ParamsSql()
        {
        }

    }
}
