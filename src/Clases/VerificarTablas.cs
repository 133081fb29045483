using System.Collections.Generic;
using System.Data;

namespace Instalador.Clases
{
    /// <summary>
    /// Estructura de las tablas de cada base de datos, registrada en ZALLAVIASYS.acttables (tabla, dbreal, estructura, indices, contenido, modified).
    /// </summary>
    public class VerificarTablas : VerificarBase
    {
        /// <summary>
        /// Deja registradas como actualizadas en la base de datos las tablas dadas, con las firmas nuevas de su origen.
        /// </summary>
        public bool _UpdateSageSYSTabla(string tcBd, List<Tabla> tlstTablas)
        {
            bool llOk = true;
            string lcActTables = DB.SQLDatabaseReal("ZALLAVIASYS", "acttables");
            foreach (Tabla loTabla in tlstTablas ?? new List<Tabla>())
            {
                List<DB.QueryParams> loParams = new List<DB.QueryParams>
                {
                    new DB.QueryParams("@tabla", loTabla._Tabla, SqlDbType.VarChar),
                    new DB.QueryParams("@dbreal", tcBd, SqlDbType.VarChar),
                    new DB.QueryParams("@estructura", loTabla._NewEstructura, SqlDbType.VarChar),
                    new DB.QueryParams("@indices", loTabla._NewIndices, SqlDbType.VarChar),
                    new DB.QueryParams("@contenido", loTabla._NewContenido, SqlDbType.VarChar)
                };
                string lcSql = "if exists (select 1 from " + lcActTables + " where tabla = @tabla and upper(dbreal) = upper(@dbreal)) " +
                               "update " + lcActTables + " set estructura = @estructura, indices = @indices, contenido = @contenido, modified = getdate() where tabla = @tabla and upper(dbreal) = upper(@dbreal) " +
                               "else insert into " + lcActTables + " (tabla, dbreal, estructura, indices, contenido, modified) values (@tabla, @dbreal, @estructura, @indices, @contenido, getdate())";
                if (!DB.SQLExecParams(lcSql, loParams))
                {
                    NotificarError("No se ha podido registrar la tabla " + loTabla._Tabla + " de " + tcBd + " (" + DB.Error_Message + ").", loTabla._Tabla);
                    llOk = false;
                }
            }
            return llOk;
        }
    }
}
