/*
 * Copies table rows inside one SQL Server connection by building a single statement: an optional
 * DELETE followed by INSERT INTO target(columns) SELECT columns FROM source. The column list is
 * read from the source table, skipping audit columns and optionally GUID_ID, and is cached per
 * database and table. Columns named in the values dictionary are replaced in the SELECT by literal
 * values, so copied rows can be re-stamped. The SEPA variant reuses this to clone base rows of two
 * tables for each company.
 */
using Instalador.ClasesInstalar;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Instalador.Clases
{
    // <summary>
    /// GestionCopiadoRegistros
    ///     Gestión de la copia de registros de tablas a nivel de BD
    /// </summary>
    public class GestionCopiadoRegistros : VerificarBase
    {
        /// <summary>
        /// This holds the current copy settings. CopiarRegistrosSepa overwrites it with a new
        /// instance, so settings passed to the constructor are lost after that call.
        /// </summary>
        private ParamsCopiarReg _oParams;
        private string _Error_Message = string.Empty;
        /// <summary>
        /// The key is "database-table" and the value is a list of upper-cased column names. Only
        /// lists that are not empty are stored.
        /// </summary>
        private Dictionary<string, List<string>> dicTablaCampos = new Dictionary<string, List<string>>();

        public GestionCopiadoRegistros()
        {
        }
        public GestionCopiadoRegistros(ParamsCopiarReg toParams)
        {
            _oParams = toParams;
        }

        public bool _CopiarRegistros()
        {
            return CopiarRegistros();
        }

        public bool _CopiarRegistrosSepa(string tcBd, List<string> lstEmpresas)
        {
            return CopiarRegistrosSepa(tcBd, lstEmpresas);
        }

        /// <summary>
        /// CopiarRegistros
        ///         Copiar registros en la misma tabla con las BBDD origen y destino en la misma conexión a SQL Server
        /// </summary>
        /// <returns> Si se ha podido realizar la copia true, en caso contrario false</returns>
        private bool CopiarRegistros()
        {
            // Returns false without running anything when the source table yields no columns. When
            // _BdDestino is empty, rows are inserted back into the source table itself.
            DB.Error_Message = "";
            _Error_Message = "";
            List<string> tlsCamposInt = new List<string>();
            string lcCampos = ObtenerCamposTabla(_oParams._BdOrigen, _oParams._Tabla, tlsCamposInt, _oParams._CopiarGuidId);
            string lcCamposSelect = ObtenerCamposSelect(lcCampos, _oParams._DicValores);
            
            // The conditions are raw SQL fragments without the WHERE keyword. An empty condition
            // copies every row.
            string lcWhere = (!string.IsNullOrWhiteSpace(_oParams._Condicion) ? " where " : " ") + _oParams._Condicion;
            string lcWhereDelete = (!string.IsNullOrWhiteSpace(_oParams._CondicionDelete) ? " where " : " ") + _oParams._CondicionDelete;

            if (string.IsNullOrWhiteSpace(lcCampos))
                return false;

            string lcTabla = string.IsNullOrWhiteSpace(_oParams._BdDestino) ? DB.SQLDatabaseReal(_oParams._BdOrigen, _oParams._Tabla) : DB.SQLDatabaseReal(_oParams._BdDestino, _oParams._Tabla);

            string lcSql = "";
            // Rows are deleted only when _Eliminar is set and a delete condition is given, because
            // an empty condition would otherwise empty the whole table.
            if(_oParams._Eliminar && !string.IsNullOrWhiteSpace(lcWhereDelete))
            {
                lcSql = "DELETE FROM " + lcTabla + lcWhereDelete + "; ";
            }
            lcSql += "INSERT INTO " + lcTabla + "(" + lcCampos + ") " +
                    "SELECT " + lcCamposSelect + " FROM " + DB.SQLDatabaseReal(_oParams._BdOrigen, _oParams._Tabla)  +lcWhere;

            bool lbCorrecto = DB.SQLExec(lcSql);

            if (!lbCorrecto)
                _Error_Message = DB.Error_Message;

            return lbCorrecto;
        }

        /// <summary>
        /// For each company, base rows of PLSEPA_C are copied into the same table with empresa set
        /// to the company and both base flags set to 0. The company's existing rows are deleted
        /// first. PLSEPA_D is then copied with the same delete condition and values. Individual
        /// copy results are ignored, and the method always returns true.
        /// </summary>
        private bool CopiarRegistrosSepa(string tcBd, List<string> lstEmpresas)
        {
            _oParams = new ParamsCopiarReg();
            _oParams._BdOrigen = tcBd;
            _oParams._CopiarGuidId = false;
            _oParams._Eliminar = true;
            foreach (string lcEmpresa in lstEmpresas)
            {
                _oParams._Tabla = "PLSEPA_C";
                // Newer tables mark base rows with REGBASE50 and older ones with BASEP. A
                // dictionary key for a column the table lacks is simply never matched in the
                // SELECT list.
                _oParams._Condicion = DB._SQLExisteCampo(_oParams._Tabla, tcBd, "REGBASE50") ? "regbase50 = " + DB.SQLTrue() : "basep = " + DB.SQLTrue();
                _oParams._CondicionDelete = "empresa = " + DB.SQLString(lcEmpresa);
                _oParams._DicValores = new Dictionary<string, string>();
                _oParams._DicValores.Add("empresa", lcEmpresa);
                _oParams._DicValores.Add("basep", "0");
                _oParams._DicValores.Add("regbase50", "0");
                CopiarRegistros();

                _oParams._Tabla = "PLSEPA_D";
                // Without REGBASE50, detail rows are chosen through the codes of base headers in
                // PLSEPA_C that have an empty empresa.
                _oParams._Condicion = DB._SQLExisteCampo(_oParams._Tabla, tcBd, "REGBASE50") ? "regbase50 = " + DB.SQLTrue() : "CODIGO IN (SELECT CODIGO FROM " + DB.SQLDatabaseReal(_oParams._BdOrigen, "PLSEPA_C") + " WHERE BASEP = " + DB.SQLTrue() + ") and empresa='' ";
                CopiarRegistros();
            }

            return true;
        }

        /// <summary>
        /// Names are compared upper-case, which is how ObtenerCampos returns them. For example,
        /// columns ID, CREATED and GUID_ID with tlCopiarGuidId false give " [ID]".
        /// </summary>
        private string ObtenerCamposTabla(string tcBd, string tcTabla, List<string> tlsCamposInt, bool tlCopiarGuidId)
        {
            List<string> tlsCampos = ObtenerCampos(tcBd, tcTabla);
            
            List<string> tlsCamposRemove = new List<string>() { "CREATED", "MODIFIED" };
            if (!tlCopiarGuidId)
                tlsCamposRemove.Add("GUID_ID");
            tlsCamposRemove.AddRange(tlsCamposInt);

            foreach (string lcCampo in tlsCamposRemove)
            {
                string res = tlsCampos.SingleOrDefault(r => r == lcCampo);
                if (res != null)
                    tlsCampos.Remove(res);
            }

            string lcCampos = string.Empty;
            foreach (string lcCampo in tlsCampos)
            {
                lcCampos += (!string.IsNullOrWhiteSpace(lcCampos) ? " , " : " ") + "[" + lcCampo + "]";
            }

            return lcCampos;
        }

        private List<string> ObtenerCampos(string tcBd, string tcTabla)
        {
            List<string> tlsCampos = new List<string>();
            
            // On a cache miss, TryGetValue sets tlsCampos to null. If the query also returns no
            // rows, the method falls back to an empty list.
            if(!dicTablaCampos.TryGetValue(tcBd + "-" + tcTabla, out tlsCampos))
            {
                GestionCopiadoTablas gct = new GestionCopiadoTablas();

                DataTable lTabla = new DataTable();
                gct._ObtenerCamposTabla(tcBd, tcTabla, ref lTabla);
                if (lTabla != null && lTabla.Rows.Count > 0)
                {
                    tlsCampos = lTabla.AsEnumerable().Select(x => x["column_name"].ToString().Trim().ToUpper()).ToList();
                }
                if (tlsCampos != null && tlsCampos.Any())
                {
                    dicTablaCampos.Add(tcBd + "-" + tcTabla, tlsCampos);
                }

                Functions._DisposeDatatable(lTabla);
            }

            return tlsCampos ?? new List<string>();
        }

        /// <summary>
        /// Each "[KEY]" in the list is replaced by the SQLString form of its value, with the key
        /// upper-cased and trimmed. For example, {"empresa":"01"} turns " [EMPRESA] , [X]" into the
        /// literal followed by " , [X]". The INSERT column list keeps the brackets.
        /// </summary>
        private static string ObtenerCamposSelect(string tcCampos, Dictionary<string, string> dicValores = null)
        {
            if (dicValores == null)
                return tcCampos;

            foreach (KeyValuePair<string, string> dic in dicValores)
            {
                tcCampos = tcCampos.Replace("[" + dic.Key.ToUpper().Trim() + "]", DB.SQLString(dic.Value));
            }

            return tcCampos;
        }
    }
}
