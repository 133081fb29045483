using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Instalador.Clases;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Instalador.Clases
{
   /// <summary>
   /// Describes one table to update in the target database and builds the SQL that copies its rows
   /// from a source database.
   /// </summary>
   public class Tabla
   {
        public string _DBReal = "";
        public string _Tabla = "";
        public bool _Estructura=false;
        public bool _Indices = false;
        public bool _Contenido = false;
        public bool _EsNueva = false;
        public bool _CreateBd = false;

        public StringBuilder _SqlCrear = new StringBuilder();
        public StringBuilder _SqlInsert = new StringBuilder();

        public string _NewEstructura = "";
        public string _NewIndices = "";
        public string _NewContenido = "";
        public DateTime _NewModified = DateTime.MinValue;

        //evento para gestionar el error
        public delegate void OnError(object sender, Exception toEx);
        public Tabla.OnError _Error;


        /// <summary>
        ///lista de columnas que tiene la tabla
        ///</summary>
        internal List<Columna> _Columnas;

        //metodo para indicar si la tabla tiene el campo REGBASE50
        public bool _TieneRegBase
        {
            get
            {
                // Matches the name in any case, so "RegBase50" also counts; throws if _Columnas
                // was never filled.
                return _Columnas.Where(loCol => loCol._Nombre.ToUpper() == "REGBASE50").Count() > 0;
            }
        }

        public Tabla()
        {

        }

        /// <summary>
        /// The first six columns must exist in the row; the "new_*" columns are optional and keep
        /// their defaults when absent.
        /// </summary>
        public Tabla(DataRow tdDataRow)
        {
            _DBReal = Convert.ToString(tdDataRow["dbreal"]).TrimEnd();
            _Tabla = Convert.ToString(tdDataRow["tabla"]).TrimEnd();
            _Estructura = Convert.ToBoolean(tdDataRow["estructura"]);
            _Indices = Convert.ToBoolean(tdDataRow["indices"]);
            _Contenido = Convert.ToBoolean(tdDataRow["contenido"]);
            _EsNueva = Convert.ToBoolean(tdDataRow["nueva"]);
            //comprobamos si existen para evitar errores
            if (tdDataRow.Table.Columns.Contains("new_estructura"))
            {
                _NewEstructura = Convert.ToString(tdDataRow["new_estructura"]).TrimEnd();
            }
            if (tdDataRow.Table.Columns.Contains("new_indices"))
            {
                _NewIndices = Convert.ToString(tdDataRow["new_indices"]).TrimEnd();
            }
            if (tdDataRow.Table.Columns.Contains("new_contenido"))
            {
                _NewContenido = Convert.ToString(tdDataRow["new_contenido"]).TrimEnd();
            }
            if (tdDataRow.Table.Columns.Contains("new_modified"))
            {
                // A DBNull in new_modified yields DateTime.MinValue, the
                // same as the default.
                _NewModified = tdDataRow["new_modified"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(tdDataRow["new_modified"]);
            }
        }

        public Tabla(string tcBdReal, string tcTabla, bool tlEstructura, bool tlIndices, bool tlContenido, bool tlEsNueva)
        {
            _DBReal = tcBdReal;
            _Tabla = tcTabla;
            _Estructura = tlEstructura;
            _Indices = tlIndices;
            _Contenido = tlContenido;
            _EsNueva = tlEsNueva;
        }

        //metodo para copiar el contenido de una tabla a otra con las mismas caracteristicas
        //en la bd _RealBd debe existir la misma tabla de la bd origen
        public virtual bool _CopiarContenido(string tcDbOrigen, bool tlForzarCopiado = false)
        {
            // Any failure, including a null argument, is reported through _Error and turns into a
            // false result instead of an exception.
            try
            {
                var loSql = new StringBuilder();
                var loTable = new DataTable();
                //debe ser informado el nombre de la baes de datos
                if (!string.IsNullOrEmpty(tcDbOrigen.Trim()))
                {
                    //comprobamos que la las tablas de origen y destino no este vacio
                    if (!string.IsNullOrEmpty(_DBReal.Trim()) && !string.IsNullOrEmpty(_Tabla.Trim()))
                    {
                        //preguntamos si la tabla tiene contendio para ser copiado
                        if (_Contenido || tlForzarCopiado)
                        {
                            // Forced copy empties the target first, so rows that exist only in the
                            // target are lost.
                            if (tlForzarCopiado)
                            {
                                //cuando se solicita copiar todo por sistema no se comprueba si en la tabla que esa poblada o no
                                //se vacia la talba y se repuebla por completo
                                loSql.AppendFormat("TRUNCATE TABLE {0}; ", DB.SQLDatabaseReal(_DBReal, _Tabla));
                                string lcCamposCopia = _GetStringCampos();
                                loSql.AppendFormat("INSERT INTO {0}{1} SELECT {2} FROM {3} ", DB.SQLDatabaseReal(_DBReal, _Tabla), _GetColumnasInsert(lcCamposCopia), lcCamposCopia, DB.SQLDatabaseReal(tcDbOrigen, _Tabla));
                            }
                            else
                            {
                               
                                // The merge path needs at least one primary key column: First()
                                // below throws on an empty list, and the join uses every key.
                                List<string> loListaCampos = _Columnas.Where(f => f._EsClavePrincipal).Select(f => f._Nombre).ToList();
                                //en caso de que la tabla tenda el campo REGBASE50 se elimniar los registros que tiene el mismo para evitar duplicdad de la info
                                if (_TieneRegBase)
                                {
                                    // Rows marked REGBASE50 in the target are deleted and then
                                    // re-inserted from the source, so those rows always come from
                                    // the source.
                                    loSql.AppendFormat("DELETE FROM {0} WHERE REGBASE50  = {1}; ", DB.SQLDatabaseReal(_DBReal, _Tabla), DB.SQLTrue());
                                }
                                // Anti-join: a source row is inserted only when no target row
                                // matches on all keys, detected by the first key being null in b.
                                // With keys (id, linea), a source row (7, 2) is skipped if the
                                // target already has (7, 2).
                                loSql.AppendFormat("INSERT INTO {0} ({4}) SELECT {5} FROM {1} a LEFT JOIN {0} b ON {2} WHERE {6} b.{3} is null ",
                                                    DB.SQLDatabaseReal(_DBReal, _Tabla),
                                                    DB.SQLDatabaseReal(tcDbOrigen, _Tabla),
                                                    string.Join(" AND ", loListaCampos.Select(f => string.Format("a.{0} = b.{0}", f))),
                                                    loListaCampos.First(),
                                                    _GetStringCampos(),
                                                    _GetStringCampos("a"),
                                                    _TieneRegBase ? string.Format("a.REGBASE50 = {0} AND ", DB.SQLTrue()) : ""
                                                    );
                            }
                            // The delete and the insert go in one batch inside one transaction, so
                            // a failed insert also undoes the delete.
                            DB.SQLBegin();
                            //ejecutamos la instruccion
                            if (DB.SQLExec(loSql.ToString(), ref  loTable))
                            {
                                DB.SQLCommit();
                            }
                            else
                            {
                                DB.SQLRollback();
                                throw new Exception(DB.Error_Message);
                            }
                        }
                        // Also returns true when nothing was copied because the table has no
                        // content to copy and no copy was forced.
                        return true;
                    }
                    else { throw new Exception("El nombre de la tabla y/o la base de datos no pueden estar vacios "); }
                }
                else { throw new Exception("El nombre de la base de datos de origen no puede estar vacio"); }
            }
            catch (Exception e)
            {
                //realizamos el evento de error para capturarlo en el main
                _Error?.Invoke(this,e);
            }
            return false;
        }

        //metodo para obteenr los campos de la tabla para crear la sentencia insert
        private string _GetStringCampos(string tcAlias="")
        {
            // With no known columns the list falls back to "*" ("a.*" with alias "a"), which needs
            // both tables to have the same column order; the insert then names no columns.
            if (_Columnas != null && _Columnas.Count > 0)
            {
                var laCampos = new List<string>();
                //obtenemos la lista de columnas excluyendo los campo internos para que no se copien
                List<Columna> loColumnas = GetColumnas();
                if (String.IsNullOrEmpty(tcAlias))
                {
                    // Names are bracketed so reserved words and spaces work; the internal columns
                    // are left out so the target fills them itself.
                    laCampos = loColumnas.Select(f => "["+f._Nombre+"]").ToList();
                }
                else
                {
                    // With alias "a" a column named fecha becomes "a.[fecha]".
                    laCampos = loColumnas.Select(f => string.Format("{0}.[{1}]", tcAlias, f._Nombre)).ToList();
                }
                return string.Join(", ", laCampos);
            }
            return String.IsNullOrEmpty(tcAlias) ? "*" : tcAlias + ".*";
        }

        // The INSERT's column list for a list from _GetStringCampos: none for the "*" fallback.
        private string _GetColumnasInsert(string tcCampos)
        {
            return tcCampos == "*" ? "" : " (" + tcCampos + ")";
        }

        //es la lista de campos internos que no se incluyen en la copia de la estructura, contenido o indices
        private List<string> _GetCamposInternos()
        {
            // Compared against lower-cased column names, so these entries must stay lower case.
            var loLista = new List<string>() { "guid_id", "created", "modified"};
            return loLista;
        }

        private List<Columna> GetColumnas()
        {
            List<Columna> loColumnas = new List<Columna>();
            var loListInternos = _GetCamposInternos();
            if (_Columnas != null && _Columnas.Count > 0)
            {
                loColumnas =_Columnas.Where(a => !loListInternos.Contains(a._Nombre.ToLower())).ToList();
            }
            return loColumnas;
        }

        //metodo que realizar la copia de los registros de una tabla a otra sin borrar los datos existentes pero excluyendo los registros que existen
        //para solo enviar los registros que no existe, los campos deben ser iguales y con la misma estructura si no esta bn generar problemas
        public virtual bool _CopiarContenido(string tcDbOrigen, List<string> toClaves)
        {
            try
            {

                //debe ser informado el nombre de la baes de datos
                if (!string.IsNullOrEmpty(tcDbOrigen.Trim()))
                {
                    // An empty key list is rejected because the join and the null test need at
                    // least one key.
                    if (toClaves.Count > 0) {

                        string SQL = string.Format("INSERT INTO {0}{4} SELECT {5} FROM {1} a LEFT JOIN {0} b ON {2} WHERE b.{3} is null ",
                                                DB.SQLDatabaseReal(_DBReal, _Tabla),
                                                DB.SQLDatabaseReal(tcDbOrigen, _Tabla),
                                                string.Join(" AND ", toClaves.Select(f => string.Format("a.{0} = b.{0}", f))),
                                                toClaves.First(),
                                                _GetColumnasInsert(_GetStringCampos()),
                                                _GetStringCampos("a")
                                                );
                        //ejecutamos la instruccion
                        if (!DB.SQLExec(SQL))
                        {
                            throw new Exception(DB.Error_Message);
                        }
                    } else {throw new Exception("Debe informar las claves de la tabla '"+_Tabla + "' de la base de datos '"+ _DBReal + "'"); }
                }
                else{throw new Exception("El nombre de la base de datos de origen no puede estar vacio");}
                return true;
            }
            catch (Exception toEx)
            {
                //realizamos el evento de error para capturarlo en el main
                _Error?.Invoke(this, toEx);
            }
            return false;
        }

        //metodo que realizar la copia de los registros de una tabla a otra segun la seleccion establecica
        public virtual bool _CopiarContenido(string tcDbOrigen, string tcCondicion)
        {
            try
            {

                //debe ser informado el nombre de la baes de datos
                if (!string.IsNullOrEmpty(tcDbOrigen.Trim()))
                {
                    string lcCampos = _GetStringCampos();
                   
                    // tcCondicion is appended verbatim after the FROM, so it must be empty or a
                    // complete clause such as "WHERE ...".
                    string SQL = @"
                                INSERT INTO " + DB.SQLDatabaseReal(_DBReal, _Tabla) + _GetColumnasInsert(lcCampos) + @"
                                SELECT " + lcCampos + " FROM " + DB.SQLDatabaseReal(tcDbOrigen, _Tabla) + @"  
                                " + tcCondicion;
                        //ejecutamos la instruccion
                        if (!DB.SQLExec(SQL))
                        {
                            throw new Exception(DB.Error_Message);
                        }
                }
                else { throw new Exception("El nombre de la base de datos de origen no puede estar vacio"); }
                return true;
            }
            catch (Exception toEx)
            {
                //realizamos el evento de error para capturarlo en el main
                _Error?.Invoke(this, toEx);
            }
            return false;
        }

        //metodo generico que permite ejecutar cualquier instruccion SQL
        public virtual bool _EjecutarSql(string tcSql)
        {
            try
            {
                //ejecutamos la instruccion
                if (!DB.SQLExec(tcSql))
                {
                    throw new Exception(DB.Error_Message);
                }
                return true;
            }
            catch (Exception toEx)
            {
                //realizamos el evento de error para capturarlo en el main
                _Error?.Invoke(this, toEx);
            }
            return false;
        }

      
        //metodo para copiar solo algunos campos de la tabla (excluyendo claves) menos el campo regbase50
        //rellena los comomos y solo copiar los registros que no existan en la baser de datos destino
        public virtual bool _CopiarTablaCampos(string tcDbOrigen, List<string> tlstClaves, List<string> tlstCampos)
        {
            //si las claves no estan informadas seran sustituidadas por las claves primarias de la tabla
             if (tlstClaves==null || tlstClaves.Count==0)
            {
                // Falls back to the primary key; with no key columns the ON clause is empty and
                // the UPDATE fails.
                List<string> lstClaves = _Columnas.Where(f => f._EsClavePrincipal).Select(f => f._Nombre).ToList();
                tlstClaves = lstClaves;
            }
            //si no infomacion de campos por defectos debe ser todos los campos de la tabla excepto los campos internos y las claoves primarias
            if (tlstCampos == null ||tlstCampos.Count == 0)
            {
                // The default list drops only the internal columns, so key columns are also set to
                // their own matching values.
                tlstCampos = GetColumnas().Select(f => f._Nombre).ToList();
            }

            string SQL = @"UPDATE " + DB.SQLDatabaseReal(_DBReal, _Tabla) + " set " + string.Join(" , ", tlstCampos.Select(f => string.Format("{0} = b.{0}", f))) +
                @" FROM " + DB.SQLDatabaseReal(_DBReal, _Tabla) + " a " +
                @" INNER JOIN " + DB.SQLDatabaseReal(tcDbOrigen, _Tabla) + @" b " +
                @" ON  " + string.Join(" AND ", tlstClaves.Select(f => string.Format("a.{0} = b.{0}", f)));
            // The result of the execution is ignored: errors reach only _Error, and the method
            // returns true anyway.
            _EjecutarSql(SQL);
            return true;
        }

        /// <summary>
        /// metodo para comprobrar una tabla
        /// </summary>
        /// <param name="toTablaCopiar"></param>
        public void _ComprobarTabla(TablaCopiar toTablaCopiar, string tcBdOrigen)
        {
            // Checks happen only when asked for, and the row list is shown only when the target
            // has fewer rows than the source.
            if (!toTablaCopiar._Comprobar) return;

            if(RegistrosDiferentes(tcBdOrigen)==false) return;

            PresentarRegistros(tcBdOrigen, toTablaCopiar);
          

        }

        /// <summary>
        /// metodo para comprobar si hay diferencia en el numero de registros
        /// </summary>
        /// <param name="tcBdOrigen"></param>
        private bool RegistrosDiferentes(string tcBdOrigen)
        {
            int lnOrigen = 0;
            int lnDestino = 0;
            // Both counts come from one query: each branch gives one number and the sum per
            // constant key joins them into one row. Source 120 and target 118 give origen 120,
            // destino 118.
            string SQL = @"
                        select sum(a.origen) as origen, sum(a.destino) as destino from
                              (select 1 as numero, count(*) as origen, 0 as destino from " + DB.SQLDatabaseReal(tcBdOrigen, _Tabla) + @" 
                               union
                               select 1 as numero, 0 as origen, count(*) as destino from " + DB.SQLDatabaseReal(_DBReal, _Tabla) + ") as a\r\n" +
                              "                               group by numero";

            DataTable dt = new DataTable();
            // If the query fails both counts stay 0, so no difference is reported.
            if (DB.SQLExec(SQL,ref dt) && dt != null & dt.Rows.Count > 0)
            {
                 lnOrigen = Convert.ToInt32(dt.Rows[0]["origen"]);
                 lnDestino = Convert.ToInt32(dt.Rows[0]["destino"]);
            }
            Functions._DisposeDatatable(dt);

            // Only a shortfall in the target counts; a target with extra rows is not logged.
            if (lnDestino >= lnOrigen) return false;

            Functions._SaveLog(Params._LogFile, "En la tabla "+_Tabla+ " se han detectado diferencia en el número de registros, origen:"+ lnOrigen.ToString().Trim() + " destino:"+ lnDestino.ToString().Trim()+ "  ", false, true, eTiposAviso.Aviso);
            return true;

        }

        /// <summary>
        /// metodo para presentar los registros que no se copiaron al origen
        /// </summary>
        /// <param name="tcBdOrigen"></param>
        /// <param name="toTablaCopiar"></param>
        private void PresentarRegistros(string tcBdOrigen, TablaCopiar toTablaCopiar)
        {
            // Without a list of fields to show nothing is logged, even if rows are missing.
            if (toTablaCopiar._Campos == null || toTablaCopiar._Campos.Count == 0) return;


            // Same anti-join as the copy: lists source rows with no target row on the primary key;
            // needs at least one key.
            var loListaCampos = _Columnas.Where(f => f._EsClavePrincipal).Select(f => f._Nombre).ToList();
            string lcCampos = string.Join(" , ", toTablaCopiar._Campos.Select(f => string.Format("a.{0}", f)));
            string lcClaves = string.Join(" AND ", loListaCampos.Select(f => string.Format("a.{0} = b.{0}", f)));

         
            string SQL = @"
                      select " + lcCampos +" from " + DB.SQLDatabaseReal(tcBdOrigen, _Tabla) + @" a
                      left join " + DB.SQLDatabaseReal(_DBReal, _Tabla) + " b on " + lcClaves + @"
                      where b."+ loListaCampos.First() + " is null";

            DataTable dt = new DataTable();
            if (DB.SQLExec(SQL, ref dt) && dt!=null && dt.Rows.Count > 0)
            {
                Boolean tlPrimero = true;
                foreach (DataRow dr in dt.Rows) {
                    string lcInfo = string.Empty;
                    foreach (string lcCampo in toTablaCopiar._Campos) {
                        lcInfo += (string.IsNullOrWhiteSpace(lcInfo)) ? "" : ", ";
                        lcInfo += "campo " + lcCampo + " : "+ Convert.ToString(dr[lcCampo]).Trim();
                    }

                    if (!(string.IsNullOrWhiteSpace(lcInfo))) { 
                        // The heading is written once, before the first row that has text.
                        if (tlPrimero) Functions._SaveLog(Params._LogFile, "Lista de registros no copiados de la tabla "+ _Tabla+": ", false, true, eTiposAviso.Aviso);
                        Functions._SaveLog(Params._LogFile, lcInfo, false, true, eTiposAviso.Aviso);
                    }
                    tlPrimero = false;
                }

        }
            Functions._DisposeDatatable(dt);


        }

    }
}
