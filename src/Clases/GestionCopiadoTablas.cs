/*
 * Copies the contents of configuration tables from a source database into the database an InfoBd
 * describes. The tables come from a lazily built map whose contents depend on the target type
 * (Ejercicio, Comunes or Addon) and on whether the first or the final set is wanted. Column lists
 * come from INFORMATION_SCHEMA queries, and primary keys are filled in from the map when the
 * schema declares none. Ordinary tables are copied in one pass; special tables then get per-table
 * delete-and-copy rules, including the header/detail template pairs. A second entry point copies
 * an explicit list of table names between two named databases using only the columns both share.
 * The current table, its last error and the forced-content list live in fields that each copy step
 * overwrites.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace Instalador.Clases
{
    public class GestionCopiadoTablas : VerificarBase
    {

        /// <summary>
        /// Target database: _bd is where rows are written, _tipo picks the table set, _alias picks
        /// add-on extras and _listTablasCambios lists the tables whose content changed.
        /// </summary>
        private InfoBd _oInfoBd = null;
        /// <summary>
        /// Name of the database rows are read from; also the catalog whose INFORMATION_SCHEMA fills
        /// _InfoColumnas.
        /// </summary>
        private string _cBdOrigen;
        /// <summary>
        /// Database picked by CopiarTablaGestion from the group's first exercise; it has to be set
        /// before _InfoColumnasGestion is first read, because that query result is cached.
        /// </summary>
        private string _cBdGestion;
        /// <summary>
        /// Group whose first exercise receives the extra copy of modulos for Addon targets; when
        /// null that copy is not made.
        /// </summary>
        private InfoGrupo _oInfoGrupo = null;
        /// <summary>
        /// Candidate tables for the run: set by the constructor, replaced by
        /// _CopiarContenidoTablasFinales, or grown by ListaTablaCambios.
        /// </summary>
        private List<Tabla> _oTablas = null;
        /// <summary>
        /// Lower-case names of ordinary tables whose copy is forced; rebuilt on every
        /// GetListaTablasCopiar call.
        /// </summary>
        private List<string> _oForzarContenidoTablas = null;
        
        /// <summary>
        /// Cached column metadata of the source database, one row per column, with an extra PRIMARY
        /// flag.
        /// </summary>
        private DataTable _oInfoColumnas = null;
        /// <summary>
        /// Cached column metadata of the modulos table in _cBdGestion.
        /// </summary>
        private DataTable _oInfoColumnasGestion = null;

        /// <summary>
        /// Name of the table last passed to PrepararTabla, used to label errors raised through the
        /// Tabla error event.
        /// </summary>
        private string _TablaActual = string.Empty;
        /// <summary>
        /// Message of the last error reported by the table being copied; PrepararTabla clears it,
        /// so a later log line shows only that table's failure.
        /// </summary>
        private string _MsgError = string.Empty;

        /// <summary>
        /// Cache behind TablasCopiar; set it to null to force a rebuild after changing
        /// _TablasFinales.
        /// </summary>
        private Dictionary<string, TablaCopiar> _dicTablasCopiar = null;
        /// <summary>
        /// Special tables selected for the current run; CopiarTablasEspecialDetalle also looks up
        /// the header and detail tables here.
        /// </summary>
        private List<Tabla> _lstTablasEsp = null;
        /// <summary>
        /// Special table being processed; TratarTablaEspecial, CopiarTablaEspecial,
        /// CopiarTablaCampos and CopiarTablaGestion all act on this field instead of taking a
        /// parameter.
        /// </summary>
        private Tabla _oTablaEsp = null;
        /// <summary>
        /// When true, TablasCopiar builds the final table set instead of the first one.
        /// </summary>
        private bool _TablasFinales = false;

        /// <summary>
        /// Set by CheckTablaCopiar to true when the plefact template tables pass its test in the
        /// ordinary pass, so the later header/detail copy is skipped.
        /// </summary>
        private bool _CopiarTablaFact = false;
        /// <summary>
        /// Same as _CopiarTablaFact, for the plsepa template tables.
        /// </summary>
        private bool _CopiarTablaSepa = false;

        /// <summary>
        /// Creates an empty list on first read so Contains checks never meet null before
        /// GetListaTablasCopiar has filled the field.
        /// </summary>
        List<string> _ForzarContenidoTablas
        {
            get {
                if (_oForzarContenidoTablas == null) {
                    _oForzarContenidoTablas = new List<string>();
                }
                return _oForzarContenidoTablas;
            }
        }
        /// <summary>
        /// Builds, on first access, the map from lower-case table name to its copy settings: the
        /// key columns plus the flags read elsewhere as _especial, _ForzarContenido and _Comprobar.
        /// The set depends on _oInfoBd._tipo and _TablasFinales, and any other type gives an empty
        /// map. Because the result is cached, changing either input has no effect until
        /// _dicTablasCopiar is set back to null. _oInfoBd must not be null.
        /// </summary>
        private Dictionary<string, TablaCopiar> TablasCopiar { get
            {
                if (_dicTablasCopiar == null) {
                    _dicTablasCopiar = new Dictionary<string, TablaCopiar>();
                    if (_oInfoBd._tipo == TipoBd.Ejercicio) {
                        // Exercise databases only have a first set; with _TablasFinales true their
                        // map stays empty.
                        if (!_TablasFinales) {
                            _dicTablasCopiar.Add("anuales", new TablaCopiar(TipoBd.Ejercicio, "anuales", new List<string> { "fitxer", "pb", "clau" }, false, false));
                            _dicTablasCopiar.Add("ctaanual", new TablaCopiar(TipoBd.Ejercicio, "ctaanual", new List<string> { "codigo" }, false, false));
                            _dicTablasCopiar.Add("peranual", new TablaCopiar(TipoBd.Ejercicio, "peranual", new List<string> { "codigo" }, false, false));
                            _dicTablasCopiar.Add("ecpn", new TablaCopiar(TipoBd.Ejercicio, "ecpn", new List<string> { "codigo", "tipo" }, false, false));
                            _dicTablasCopiar.Add("tipopag", new TablaCopiar(TipoBd.Ejercicio, "tipopag", new List<string> { "codigo" }, false, false));
                            _dicTablasCopiar.Add("balobsv", new TablaCopiar(TipoBd.Ejercicio, "balobsv", new List<string> { "fichero", "pb", "clavefil" }, false, false));
                            _dicTablasCopiar.Add("balsigno", new TablaCopiar(TipoBd.Ejercicio, "balsigno", new List<string> { "fichero", "pb", "clavefil", "clavecol" }, false, false));
                            _dicTablasCopiar.Add("pltcomu", new TablaCopiar(TipoBd.Ejercicio, "pltcomu", new List<string> { "codigo" }, false, false));
                            _dicTablasCopiar.Add("informes", new TablaCopiar(TipoBd.Ejercicio, "informes", new List<string> { "codigo" }, false, false));
                            // modulos has true in the fourth argument, like every other table that
                            // TratarTablaEspecial or the template header/detail copy handles.
                            _dicTablasCopiar.Add("modulos", new TablaCopiar(TipoBd.Ejercicio, "modulos", new List<string> { "nombre" }, true, false));
                            _dicTablasCopiar.Add("secciones", new TablaCopiar(TipoBd.Ejercicio, "secciones", new List<string> { "codigo" }, false, false));
                        }
                    } else if (_oInfoBd._tipo == TipoBd.Comunes) {
                        if (!_TablasFinales) {
                            _dicTablasCopiar.Add("opcesp", new TablaCopiar(TipoBd.Comunes, "opcesp", new List<string> { "codigo" }, false, true));
                            _dicTablasCopiar.Add("config", new TablaCopiar(TipoBd.Comunes, "config", new List<string> { "clave", "db", "fichero", "nombre" }, false, false, true, new List<string> { "clave", "fichero", "nombre" }));
                            _dicTablasCopiar.Add("opcflag", new TablaCopiar(TipoBd.Comunes, "opcflag", new List<string> { "codigo" }, false, true));
                            _dicTablasCopiar.Add("escala_m", new TablaCopiar(TipoBd.Comunes, "escala_m", new List<string> { "codigo" }, false, true));
                            _dicTablasCopiar.Add("confxml", new TablaCopiar(TipoBd.Comunes, "confxml", new List<string> { "propiedad" }, false, true));
                            _dicTablasCopiar.Add("doc_xml", new TablaCopiar(TipoBd.Comunes, "doc_xml", new List<string> { "tipodoc", "orden" }, false, true));
                            _dicTablasCopiar.Add("urls", new TablaCopiar(TipoBd.Comunes, "urls", new List<string> { "ide" }, false, true));
                            _dicTablasCopiar.Add("sysconfig", new TablaCopiar(TipoBd.Comunes, "sysconfig", new List<string> { "clave", "bd", "tabla", "campo" }, false, true));
                            _dicTablasCopiar.Add("opcindica", new TablaCopiar(TipoBd.Comunes, "opcindica", new List<string> { "codigo" }, false, true));
                            _dicTablasCopiar.Add("mem_npc", new TablaCopiar(TipoBd.Comunes, "mem_npc", new List<string> { "codigo" }, false, false));
                            _dicTablasCopiar.Add("bindevents", new TablaCopiar(TipoBd.Comunes, "bindevents", new List<string> { "id" }, false, false));
                            _dicTablasCopiar.Add("nodos", new TablaCopiar(TipoBd.Comunes, "nodos", new List<string> { "id", "modulo" }, false, true));
                            _dicTablasCopiar.Add("perf_oblig", new TablaCopiar(TipoBd.Comunes, "perf_oblig", new List<string> { "tipodoc", "idobjeto", "modulo" }, false, true));
                            _dicTablasCopiar.Add("fraefpag", new TablaCopiar(TipoBd.Comunes, "fraefpag", new List<string> { "codigo" }, false, true));
                            // The plsepa and plefact header/detail pairs are special here. They
                            // reach the ordinary pass only through the REGBASE50 union in
                            // GetListaTablasCopiar.
                            _dicTablasCopiar.Add("plsepa_d", new TablaCopiar(TipoBd.Comunes, "plsepa_d", new List<string> { "codigo", "linea" }, true, false));
                            _dicTablasCopiar.Add("plsepa_c", new TablaCopiar(TipoBd.Comunes, "plsepa_c", new List<string> { "codigo" }, true, false));
                            _dicTablasCopiar.Add("formsnet", new TablaCopiar(TipoBd.Comunes, "formsnet", new List<string> { "formvfp" }, false, true));
                            _dicTablasCopiar.Add("formuls", new TablaCopiar(TipoBd.Comunes, "formuls", new List<string> { "formul", "nivel" }, false, true));
                            _dicTablasCopiar.Add("roles", new TablaCopiar(TipoBd.Comunes, "roles", new List<string> { "codigo" }, false, true));
                            _dicTablasCopiar.Add("tablas_erp", new TablaCopiar(TipoBd.Comunes, "tablas_erp", new List<string> { "id" }, false, true));
                            _dicTablasCopiar.Add("opcespform", new TablaCopiar(TipoBd.Comunes, "opcespform", new List<string> { "opcesp", "formulario" }, false, true));
                            _dicTablasCopiar.Add("cash", new TablaCopiar(TipoBd.Comunes, "cash", new List<string> { "codigo" }, true, false));
                            _dicTablasCopiar.Add("plefact_d", new TablaCopiar(TipoBd.Comunes, "plefact_d", new List<string> { "empresa", "codigo", "linea" }, true, false));
                            _dicTablasCopiar.Add("plefact_c", new TablaCopiar(TipoBd.Comunes, "plefact_c", new List<string> { "codigo" }, true, false));
                            _dicTablasCopiar.Add("estilos", new TablaCopiar(TipoBd.Comunes, "estilos", new List<string> { "id" }, false, true));
                            _dicTablasCopiar.Add("calendar", new TablaCopiar(TipoBd.Comunes, "calendar", new List<string> { "id", "pantalla" }, false, true));
                            _dicTablasCopiar.Add("tabsys", new TablaCopiar(TipoBd.Comunes, "tabsys", new List<string> { "basedatos", "tabla" }, false, true));
                            _dicTablasCopiar.Add("filtros", new TablaCopiar(TipoBd.Comunes, "filtros", new List<string> { "id" }, false, true));
                            _dicTablasCopiar.Add("asidefin", new TablaCopiar(TipoBd.Comunes, "asidefin", new List<string> { "codigo", "asiento", "orden" }, false, true));
                            _dicTablasCopiar.Add("asinom", new TablaCopiar(TipoBd.Comunes, "asinom", new List<string> { "codigo" }, false, true));
                            _dicTablasCopiar.Add("social365", new TablaCopiar(TipoBd.Comunes, "social365", new List<string> { "tipo" }, true, false));
                            _dicTablasCopiar.Add("estado", new TablaCopiar(TipoBd.Comunes, "estado", new List<string> { "codigo" }, false, true));
                            _dicTablasCopiar.Add("opcoper", new TablaCopiar(TipoBd.Comunes, "opcoper", new List<string> { "codigo" }, true, false));
                            _dicTablasCopiar.Add("siiconfi", new TablaCopiar(TipoBd.Comunes, "siiconfi", new List<string> { "libro", "territorio", "ejercicio", "tipourl", "sello" }, false, true));
                            _dicTablasCopiar.Add("translate", new TablaCopiar(TipoBd.Comunes, "translate", new List<string> { "id", "idioma" }, false, true));
                            _dicTablasCopiar.Add("tablas", new TablaCopiar(TipoBd.Comunes, "tablas", new List<string> { "id" }, false, true));
                            _dicTablasCopiar.Add("relacion", new TablaCopiar(TipoBd.Comunes, "relacion", new List<string> { "idtabla_a", "idtabla_b", "campo_a", "campo_b", "tipo_doc" }, false, true));
                            _dicTablasCopiar.Add("campos", new TablaCopiar(TipoBd.Comunes, "campos", new List<string> { "idtabla", "campo" }, false, true));
                            _dicTablasCopiar.Add("replan", new TablaCopiar(TipoBd.Comunes, "replan", new List<string> { "id" }, false, false));
                            _dicTablasCopiar.Add("eulas", new TablaCopiar(TipoBd.Comunes, "eulas", new List<string> { "id" }, false, false));
                            _dicTablasCopiar.Add("tiposimp", new TablaCopiar(TipoBd.Comunes, "tiposimp", new List<string> { "codigo" }, false, true));
                            _dicTablasCopiar.Add("congasing", new TablaCopiar(TipoBd.Comunes, "congasing", new List<string> { "codigo" }, false, false));
                            _dicTablasCopiar.Add("oauthkeys", new TablaCopiar(TipoBd.Comunes, "oauthkeys", new List<string> { "idapi", "entorno" }, false, true));
                            _dicTablasCopiar.Add("codigdcis", new TablaCopiar(TipoBd.Comunes, "codigdcis", new List<string> { "codigodc","codigods","t_informe","informe" }, false, true));                            
                        } else {
                            // Final set for common databases, used only while _TablasFinales is
                            // true, which _CopiarContenidoTablasFinales and
                            // _ObtenerListaTablas(true) set.
                            _dicTablasCopiar.Add("listados", new TablaCopiar(TipoBd.Comunes, "listados", new List<string> { "id", "pantalla" }, true, false, true, new List<string> { "pantalla", "nombre" }));
                            _dicTablasCopiar.Add("mantes", new TablaCopiar(TipoBd.Comunes, "mantes", new List<string> { "id", "pantalla" }, false, true, true, new List<string> { "pantalla", "nombre" }));
                            _dicTablasCopiar.Add("menu50", new TablaCopiar(TipoBd.Comunes, "menu50", new List<string> { "id" }, false, true, true, new List<string> { "nombre" }));
                            _dicTablasCopiar.Add("objetos", new TablaCopiar(TipoBd.Comunes, "objetos", new List<string> { "id", "modulo" }, false, true, true, new List<string> { "nombre" }));
                            _dicTablasCopiar.Add("perfiles", new TablaCopiar(TipoBd.Comunes, "perfiles", new List<string> { "tipodoc", "codigo" }, true, false));
                            _dicTablasCopiar.Add("usrdesktop", new TablaCopiar(TipoBd.Comunes, "usrdesktop", new List<string> { "id" }, true, false));
                        }
                    } else if (_oInfoBd._tipo == TipoBd.Addon) {
                        if (!_TablasFinales) {
                            _dicTablasCopiar.Add("informes", new TablaCopiar(TipoBd.Addon, "informes", new List<string> { "codigo" }, false, false));
                            _dicTablasCopiar.Add("config", new TablaCopiar(TipoBd.Addon, "config", new List<string> { "clave", "db", "fichero", "nombre" }, false, false));
                            _dicTablasCopiar.Add("bindevents", new TablaCopiar(TipoBd.Addon, "bindevents", new List<string> { "id" }, false, false));
                            _dicTablasCopiar.Add("modulos", new TablaCopiar(TipoBd.Addon, "modulos", new List<string> { "nombre" }, true, false));
                            _dicTablasCopiar.Add("sysconfig", new TablaCopiar(TipoBd.Addon, "sysconfig", new List<string> { "clave", "bd", "tabla", "campo" }, false, true));
                            _dicTablasCopiar.Add("formuls", new TablaCopiar(TipoBd.Addon, "formuls", new List<string> { "formul", "nivel" }, false, true));
                            _dicTablasCopiar.Add("manteext", new TablaCopiar(TipoBd.Addon, "manteext", new List<string> { "id" }, false, true));
                            _dicTablasCopiar.Add("tabsys", new TablaCopiar(TipoBd.Addon, "tabsys", new List<string> { "basedatos", "tabla" }, false, true));
                            _dicTablasCopiar.Add("formsnet", new TablaCopiar(TipoBd.Addon, "formsnet", new List<string> { "formvfp" }, false, false));
                            _dicTablasCopiar.Add("tablas", new TablaCopiar(TipoBd.Addon, "tablas", new List<string> { "id" }, false, true));
                            _dicTablasCopiar.Add("relacion", new TablaCopiar(TipoBd.Addon, "relacion", new List<string> { "idtabla_a", "idtabla_b", "campo_a", "campo_b", "tipo_doc" }, false, true));
                            _dicTablasCopiar.Add("campos", new TablaCopiar(TipoBd.Addon, "campos", new List<string> { "idtabla", "campo" }, false, true));
                            _dicTablasCopiar.Add("filtros", new TablaCopiar(TipoBd.Addon, "filtros", new List<string> { "id" }, false, true));
                            // Appends the alias-specific tables to the same dictionary while it is
                            // still being built.
                            TablasAddons();
                        } else {
                            // Final set for add-on databases; the alias-specific extras are not
                            // added here.
                            _dicTablasCopiar.Add("listados", new TablaCopiar(TipoBd.Addon, "listados", new List<string> { "id", "pantalla" }, true, true, true, new List<string> { "pantalla", "nombre" }));
                            _dicTablasCopiar.Add("mantes", new TablaCopiar(TipoBd.Addon, "mantes", new List<string> { "id", "pantalla" }, false, true, true, new List<string> { "pantalla", "nombre" }));
                            _dicTablasCopiar.Add("menu50", new TablaCopiar(TipoBd.Addon, "menu50", new List<string> { "id" }, false, true, true, new List<string> { "nombre" }));
                            _dicTablasCopiar.Add("objetos", new TablaCopiar(TipoBd.Addon, "objetos", new List<string> { "id", "modulo" }, false, true, true, new List<string> { "nombre" }));
                        }
                    }
                }
                return _dicTablasCopiar;
            }
          }

        /// <summary>
        /// Adds the add-on's own tables according to its alias, matched case-insensitively; an
        /// unknown alias adds nothing. It writes to _dicTablasCopiar directly, so it only works
        /// while TablasCopiar is building it. A key that repeated one already added would make
        /// Dictionary.Add throw; none of these repeat the base add-on keys.
        /// </summary>
        private void TablasAddons() {
            switch (_oInfoBd._alias.ToLower()) {
                case "amortiza":
                    _dicTablasCopiar.Add("mot_baja", new TablaCopiar(TipoBd.Addon, "mot_baja", new List<string> { "codigo" }, false, true));
                    break;
                case "lotes":
                    _dicTablasCopiar.Add("sinmov", new TablaCopiar(TipoBd.Addon, "sinmov", new List<string> { "codigo" }, false, false));
                    _dicTablasCopiar.Add("procesos", new TablaCopiar(TipoBd.Addon, "procesos", new List<string> { "codigo" }, false, true));
                    break;
                case "tpv":
                    _dicTablasCopiar.Add("sinc_cplan", new TablaCopiar(TipoBd.Addon, "sinc_cplan", new List<string> { "codigo" }, true, false));
                    _dicTablasCopiar.Add("opcflag", new TablaCopiar(TipoBd.Addon, "opcflag", new List<string> { "codigo" }, false, true));
                    break;
                case "inforaut":
                    _dicTablasCopiar.Add("iaexcluir", new TablaCopiar(TipoBd.Addon, "iaexcluir", new List<string> { "codigo" }, false, true));
                    _dicTablasCopiar.Add("opcflag", new TablaCopiar(TipoBd.Addon, "opcflag", new List<string> { "codigo" }, false, true));
                    break;
                case "edi_doc":
                    _dicTablasCopiar.Add("codigos", new TablaCopiar(TipoBd.Addon, "codigos", new List<string> { "codigo" }, false, true));
                    _dicTablasCopiar.Add("contaedi", new TablaCopiar(TipoBd.Addon, "contaedi", new List<string> { "codigo" }, false, true));
                    break;
                case "ewgestdoc":
                    _dicTablasCopiar.Add("enlaces", new TablaCopiar(TipoBd.Addon, "enlaces", new List<string> { "codigo" }, false, true));
                    _dicTablasCopiar.Add("enlaces_d", new TablaCopiar(TipoBd.Addon, "enlaces_d", new List<string> { "codigo" }, false, true));
                    break;
                case "offline":
                    _dicTablasCopiar.Add("tabrel", new TablaCopiar(TipoBd.Addon, "tabrel", new List<string> { "id" }, false, true));
                    _dicTablasCopiar.Add("tabrelnet", new TablaCopiar(TipoBd.Addon, "tabrelnet", new List<string> { "id" }, false, true));
                    _dicTablasCopiar.Add("grupos", new TablaCopiar(TipoBd.Addon, "tabrelnet", new List<string> { "id" }, false, true));
                    break;
                case "rgpd":
                    _dicTablasCopiar.Add("carpetas", new TablaCopiar(TipoBd.Addon, "carpetas", new List<string> { "id" }, false, false));
                    _dicTablasCopiar.Add("pltcomu", new TablaCopiar(TipoBd.Addon, "pltcomu", new List<string> { "codigo" }, false, true));
                    break;
                case "gaped":
                    _dicTablasCopiar.Add("estados", new TablaCopiar(TipoBd.Addon, "estados", new List<string> { "codigo" }, false, true));
                    break;
            }
        }
        /// <summary>
        /// Queries the column metadata of every table in the source database once. The left joins
        /// to TABLE_CONSTRAINTS and KEY_COLUMN_USAGE only find a match for columns in a primary
        /// key, so the IIF yields true for those columns and false for the rest. The cache is
        /// refilled only when null, so changing _cBdOrigen later does not change what is returned.
        /// </summary>
        private DataTable _InfoColumnas
        {
            get
            {
                if (_oInfoColumnas == null)
                {
                    _oInfoColumnas = new DataTable();
                    // Brackets let the database name be used as the prefix of three-part
                    // INFORMATION_SCHEMA names even when it contains spaces or reserved words.
                    var lcDataBase = "[" + _cBdOrigen + "]";
                    string lcSql = string.Format("SELECT dest.*, {2} as 'PRIMARY' from {0}.INFORMATION_SCHEMA.COLUMNS dest {1}", lcDataBase, Environment.NewLine, DB.SQLIif("K.COLUMN_NAME is null", DB.SQLFalse(), DB.SQLTrue()))
                        + string.Format(" INNER JOIN {0}.INFORMATION_SCHEMA.COLUMNS ori ON dest.COLUMN_NAME = ori.COLUMN_NAME and dest.TABLE_NAME = ori.TABLE_NAME ", lcDataBase, Environment.NewLine)
                        + string.Format(" LEFT JOIN  {0}.INFORMATION_SCHEMA.TABLE_CONSTRAINTS CONS  ON cons.CONSTRAINT_TYPE = 'PRIMARY KEY' AND ORI.TABLE_NAME = CONS.TABLE_NAME AND ori.TABLE_SCHEMA = CONS.TABLE_SCHEMA and ORI.TABLE_CATALOG = CONS.TABLE_CATALOG ", lcDataBase, Environment.NewLine)
                        + string.Format(" LEFT JOIN  {0}.INFORMATION_SCHEMA.KEY_COLUMN_USAGE K on K.CONSTRAINT_CATALOG = CONS.CONSTRAINT_CATALOG AND K.TABLE_SCHEMA = cons.TABLE_SCHEMA AND K.CONSTRAINT_NAME = cons.CONSTRAINT_NAME  AND K.TABLE_NAME = cons.TABLE_NAME AND dest.COLUMN_NAME = k.COLUMN_NAME ", lcDataBase, Environment.NewLine);

                    // A failed query is reported without throwing, and the property still returns
                    // whatever table the ref parameter holds, possibly without rows.
                    if (!DB.SQLExec(lcSql, ref _oInfoColumnas) || _oInfoColumnas == null) {
                        NotificarError("No se han podido obtener las columnas de la base de datos " + _oInfoBd._bd + ".");
                    }
                }
                return _oInfoColumnas;
            }
        }

        /// <summary>
        /// Runs the same metadata query against _cBdGestion, restricted to the modulos table, the
        /// only table CopiarTablaGestion copies there. The first result is kept for the life of the
        /// instance.
        /// </summary>
        private DataTable _InfoColumnasGestion {
            get {
                if (_oInfoColumnasGestion == null) {
                    _oInfoColumnasGestion = new DataTable();
                    var lcDataBase = "[" + _cBdGestion + "]";
                    string lcSql = string.Format("SELECT dest.*, {2} as 'PRIMARY' from {0}.INFORMATION_SCHEMA.COLUMNS dest {1}", lcDataBase, Environment.NewLine, DB.SQLIif("K.COLUMN_NAME is null", DB.SQLFalse(), DB.SQLTrue()))
                        + string.Format(" INNER JOIN {0}.INFORMATION_SCHEMA.COLUMNS ori ON dest.COLUMN_NAME = ori.COLUMN_NAME and dest.TABLE_NAME = ori.TABLE_NAME ", lcDataBase, Environment.NewLine)
                        + string.Format(" LEFT JOIN  {0}.INFORMATION_SCHEMA.TABLE_CONSTRAINTS CONS  ON cons.CONSTRAINT_TYPE = 'PRIMARY KEY' AND ORI.TABLE_NAME = CONS.TABLE_NAME AND ori.TABLE_SCHEMA = CONS.TABLE_SCHEMA and ORI.TABLE_CATALOG = CONS.TABLE_CATALOG ", lcDataBase, Environment.NewLine)
                        + string.Format(" LEFT JOIN  {0}.INFORMATION_SCHEMA.KEY_COLUMN_USAGE K on K.CONSTRAINT_CATALOG = CONS.CONSTRAINT_CATALOG AND K.TABLE_SCHEMA = cons.TABLE_SCHEMA AND K.CONSTRAINT_NAME = cons.CONSTRAINT_NAME  AND K.TABLE_NAME = cons.TABLE_NAME AND dest.COLUMN_NAME = k.COLUMN_NAME ", lcDataBase, Environment.NewLine)
                        + string.Format(" where lower(dest.TABLE_NAME) = 'modulos' ");

                    if (!DB.SQLExec(lcSql, ref _oInfoColumnasGestion) || _oInfoColumnasGestion == null) {
                        NotificarError("No se han podido obtener las columnas de la base de datos " + lcDataBase + ".");
                    }
                }
                return _oInfoColumnasGestion;
            }
        }

        /// <summary>
        /// Exposes the candidate list after a run, including entries added by ListaTablaCambios or
        /// replaced by _CopiarContenidoTablasFinales; null until one of them is set.
        /// </summary>
        public List<Tabla> _ListaTablas
        {
            get { return _oTablas; }
        }

        /// <summary>
        /// Leaves _oInfoBd null. This fits the string-based _CopiarContenidoTablas, whose
        /// ListaTablaCambios step returns early without InfoBd; anything that reaches TablasCopiar
        /// needs _oInfoBd.
        /// </summary>
        public GestionCopiadoTablas() { }
        /// <summary>
        /// Enough for _ObtenerListaTablas, which only reads the table map.
        /// </summary>
        public GestionCopiadoTablas(InfoBd toInfoBd) {
            _oInfoBd = toInfoBd;
        }
        /// <summary>
        /// Full setup for the map-driven copy: target info, source database name, candidate tables
        /// and the optional group for the modulos copy.
        /// </summary>
        public GestionCopiadoTablas(InfoBd toInfoBd, string tcBdOrigen, List<Tabla> toTablas, InfoGrupo toInfoGrupo)
        {
            _cBdOrigen = tcBdOrigen;
            _oInfoBd = toInfoBd;
            _oTablas = toTablas;
            _oInfoGrupo = toInfoGrupo;
        }
        /// <summary>
        /// Runs the ordinary and special passes over the tables given to the constructor.
        /// </summary>
        public bool _CopiarContenidoTablas()
        {
            return _CopiarContenidoTablas(_oInfoBd, _cBdOrigen, _oTablas);
        }
        /// <summary>
        /// Copies the named tables from tcBdOrigen to tcBdDestino without consulting the table map,
        /// with tlForzarContenido applied to every table. It also overwrites _cBdOrigen for later
        /// calls, though an already cached _InfoColumnas keeps the earlier source.
        /// </summary>
        public bool _CopiarContenidoTablas(string tcBdOrigen, string tcBdDestino, List<string> lstTablas, bool tlForzarContenido = false)
        {
            _cBdOrigen = tcBdOrigen;
            return CopiarContenidoTablas(_cBdOrigen, tcBdDestino, lstTablas, tlForzarContenido);
        }
        /// <summary>
        /// Switches to the final table set and copies those changed tables of the target that are
        /// in that set and flagged with content.
        /// </summary>
        public bool _CopiarContenidoTablasFinales() {
            _TablasFinales = true;
            // Cleared so the map is rebuilt, because it may still hold the first set.
            _dicTablasCopiar = null;
            // Replaces _oTablas with the matching change-list entries, so the special pass, which
            // reads _oTablas, sees only these as well.
            _oTablas = _oInfoBd._listTablasCambios.Where(loTabla => loTabla._Contenido && TablasCopiar.ContainsKey(loTabla._Tabla.ToLower())).ToList<Tabla>();
            // An empty selection counts as success with nothing copied; otherwise the result is
            // true as well, since the private _CopiarContenidoTablas always returns true.
            // _TablasFinales stays true afterwards.
            return (_oTablas == null || !_oTablas.Any() || _CopiarContenidoTablas(_oInfoBd, _cBdOrigen, _oTablas));
        }
        /// <summary>
        /// Método que obtiene un DataTable con los campos de una tabla de una BD
        /// </summary>
        public bool _ObtenerCamposTabla(string tcBd, string tcTabla, ref DataTable tdtColumnas) {
            // Blank names, or a table that does not exist in tcBd, give false and leave
            // tdtColumnas untouched.
            if (string.IsNullOrWhiteSpace(tcBd) || string.IsNullOrWhiteSpace(tcTabla)) {
                return false;
            }
            if (!DB._SQLExisteTabla(tcTabla, tcBd)) {
                return false;
            }
            // Same metadata query as _InfoColumnas, but run afresh for one table and database each
            // time, without caching.
            tdtColumnas = new DataTable();
            var lcDataBase = "[" + tcBd + "]";
            string lcSql = string.Format("SELECT dest.*, {2} as 'PRIMARY' from {0}.INFORMATION_SCHEMA.COLUMNS dest {1}", lcDataBase, Environment.NewLine, DB.SQLIif("K.COLUMN_NAME is null", DB.SQLFalse(), DB.SQLTrue()))
                + string.Format(" INNER JOIN {0}.INFORMATION_SCHEMA.COLUMNS ori ON dest.COLUMN_NAME = ori.COLUMN_NAME and dest.TABLE_NAME = ori.TABLE_NAME ", lcDataBase, Environment.NewLine)
                + string.Format(" LEFT JOIN  {0}.INFORMATION_SCHEMA.TABLE_CONSTRAINTS CONS  ON cons.CONSTRAINT_TYPE = 'PRIMARY KEY' AND ORI.TABLE_NAME = CONS.TABLE_NAME AND ori.TABLE_SCHEMA = CONS.TABLE_SCHEMA and ORI.TABLE_CATALOG = CONS.TABLE_CATALOG ", lcDataBase, Environment.NewLine)
                + string.Format(" LEFT JOIN  {0}.INFORMATION_SCHEMA.KEY_COLUMN_USAGE K on K.CONSTRAINT_CATALOG = CONS.CONSTRAINT_CATALOG AND K.TABLE_SCHEMA = cons.TABLE_SCHEMA AND K.CONSTRAINT_NAME = cons.CONSTRAINT_NAME  AND K.TABLE_NAME = cons.TABLE_NAME AND dest.COLUMN_NAME = k.COLUMN_NAME ", lcDataBase, Environment.NewLine)
                + string.Format(" where lower(dest.TABLE_NAME) = " + DB.SQLString(tcTabla, 0, ' ', false));

            // No rows counts as failure too; the table is disposed before false is returned, so
            // callers must not use it then.
            if (!DB.SQLExec(lcSql, ref tdtColumnas) || tdtColumnas == null || tdtColumnas.Rows.Count == 0) {
                Functions._DisposeDatatable(tdtColumnas);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the lower-case keys of the first or final set. _TablasFinales is put back to
        /// false, but the rebuilt map stays cached, so later TablasCopiar reads still return the
        /// set built here until _dicTablasCopiar is cleared.
        /// </summary>
        public List<string> _ObtenerListaTablas(bool tlTablaFinales = false)
        {
            _TablasFinales = tlTablaFinales;
            _dicTablasCopiar = null;
            var lstTablas = TablasCopiar.AsEnumerable().Select(a => a.Key.ToLower()).ToList<string>();
            _TablasFinales = false;
            return lstTablas;
        }
        /// <summary>
        /// Map-driven copy into toInfoBd._bd: ordinary tables first, then the special pass. Results
        /// of the individual copies are not checked and the method always returns true; failures
        /// only surface through NotificarError via each table's error event.
        /// </summary>
        private bool _CopiarContenidoTablas(InfoBd toInfoBd, string tcBdOrigen, List<Tabla> toTablas)
        {

            // This call also rebuilds _oForzarContenidoTablas, which the loop below reads.
            var lstTablasCopiar = GetListaTablasCopiar();

            // Keeps the candidates that are in the copy list and flagged with content; others in
            // toTablas are ignored here, though special ones may still be handled in the second
            // pass.
            var listaTablasCopiar = toTablas.Where(loTabla => lstTablasCopiar.Contains(loTabla._Tabla.ToLower()) && loTabla._Contenido).ToList<Tabla>();

            if (listaTablasCopiar != null && listaTablasCopiar.Count > 0)
            {
                //PROCESO NORMAL
                foreach (Tabla loTabla in listaTablasCopiar)
                {
                    // Columns come from the source metadata, with keys completed by RevisarClaves
                    // when the schema declares none.
                    loTabla._DBReal = toInfoBd._bd;
                    loTabla._Columnas = _GetColumnas(loTabla._Tabla);
                    // Only the four template tables can be refused here; every other table passes.
                    if (CheckTablaCopiar(loTabla))
                    {
                        // Has to come before the copy so progress, the error handler and a cleared
                        // _MsgError are in place for this table.
                        PrepararTabla(loTabla);
                        // Forced when the table is one of the map's forced-content ordinary
                        // entries.
                        loTabla._CopiarContenido(tcBdOrigen, (_ForzarContenidoTablas.Contains(loTabla._Tabla.ToLower())));
                        // Runs after the copy, and does anything only for map entries whose
                        // _Comprobar is set.
                        ComprobarTabla(loTabla, tcBdOrigen);
                    }
                }
            }

            //PROCESO ESPECIAL
            _CopiarContenidoTablasEspeciales();

            return true;
        }
        /// <summary>
        /// For each name it registers any matching changed-table entry in _oTablas, works out the
        /// columns both databases share, and copies them. A table missing from either side, or
        /// sharing no columns, is only logged. A failed copy is logged with _MsgError, which the
        /// table's error event fills during the copy. The method returns true regardless.
        /// </summary>
        private bool CopiarContenidoTablas(string tcBdOrigen, string tcBdDestino, List<string> lstTablas, bool tlForzarContenido)
        {
            if (_oTablas == null)
            {
                // ListaTablaCambios adds to this list below, so it cannot stay null.
                _oTablas = new List<Tabla>();
            }
            foreach (string tcTabla in lstTablas)
            {
                // A new Tabla does the copy; what ListaTablaCambios adds to _oTablas is the
                // existing change-list entry, a different object.
                var loTabla = new Tabla();
                loTabla._Tabla = tcTabla;
                loTabla._DBReal = tcBdDestino;
                List<Columna> tlsColumnas = null;
                ListaTablaCambios(tcTabla);
                Functions._SaveLog(Params._LogFile, "Copiar contenido de la tabla " + loTabla._Tabla + " en la base de datos " + tcBdDestino, false, true, eTiposAviso.SinAviso);
                // Fills tlsColumnas with the shared columns; false when either table is missing or
                // nothing is shared.
                if (ObtenerCampos(tcBdOrigen, tcBdDestino, loTabla._Tabla, ref tlsColumnas))
                {
                    // Marked with content because the name was asked for explicitly, whatever the
                    // change list says.
                    loTabla._Contenido = true;
                    loTabla._Columnas = tlsColumnas;
                    PrepararTabla(loTabla);
                    // PrepararTabla just reset _MsgError, so the message logged below belongs to
                    // this table only.
                    if (!loTabla._CopiarContenido(tcBdOrigen, tlForzarContenido))
                    {
                        Functions._SaveLog(Params._LogFile, "Se ha producido una incidencia al copiar la tabla '" + loTabla._Tabla + "' de la base de datos '" + tcBdDestino + "'" + Environment.NewLine + _MsgError, false, true, eTiposAviso.Error);
                    }
                }
                else
                {
                    Functions._SaveLog(Params._LogFile, "No se ha podido copiar la tabla '" + loTabla._Tabla + "' de la base de datos '" + tcBdDestino + "'", false, true, eTiposAviso.Error);
                }
            }
            return true;
        }
        /// <summary>
        /// Filters the cached source metadata to one table, comparing names case-insensitively, and
        /// wraps each row in a Columna. A table absent from the source gives an empty list, which
        /// RevisarClaves then fills with key-only columns for the configured keys.
        /// </summary>
        private List<Columna> _GetColumnas(string tcNombreTabla)
        {
            var tlsColumnas = _InfoColumnas
                .AsEnumerable()
                .Where(loRow => Convert.ToString(loRow["TABLE_NAME"]).ToUpper() == tcNombreTabla.ToUpper())
                .Select(loRow => new Columna(loRow)).ToList<Columna>();

            return RevisarClaves(tcNombreTabla, tlsColumnas); ;
        }
        /// <summary>
        /// Same filter over the gestion metadata, which only holds modulos; keys are not revised
        /// here.
        /// </summary>
        private List<Columna> _GetColumnasGestion(string tcNombreTabla) {
            var tlsColumnas = _InfoColumnasGestion
                .AsEnumerable()
                .Where(loRow => Convert.ToString(loRow["TABLE_NAME"]).ToUpper() == tcNombreTabla.ToUpper())
                .Select(loRow => new Columna(loRow)).ToList<Columna>();
            return tlsColumnas;
        }
        /// <summary>
        /// Keeps the schema's primary key when at least one column has it. Otherwise it marks the
        /// configured key columns from the map, matched case-insensitively, and adds a key-only
        /// Columna for any configured name the list lacks. Example: ctaanual with no declared key
        /// and a column CODIGO gets CODIGO marked. A null list, or a table with no configured keys,
        /// comes back unchanged.
        /// </summary>
        private List<Columna> RevisarClaves(string tcNombreTabla, List<Columna> loColumnas) {
            if (loColumnas == null || loColumnas.AsEnumerable().Where(a => a._bEsClavePrincipal).Count() > 0) {
                return loColumnas;
            }
            // ObtenerClaves reads _dicTablasCopiar directly, so the map must already have been
            // built through TablasCopiar.
            var lstClaves = ObtenerClaves(tcNombreTabla.ToLower());
            if (lstClaves != null && lstClaves.Count > 0) {
                foreach (var lcClave in lstClaves) {
                    var loClaveColumna = loColumnas.Where(a => string.Compare(a._Nombre, lcClave, true) == 0).AsEnumerable().FirstOrDefault();
                    if (loClaveColumna != null) {
                        loClaveColumna._bEsClavePrincipal = true;
                    } else {
                        loColumnas.Add(new Columna(lcClave, true));
                    }
                }
            }
            return loColumnas;
        }
        /// <summary>
        /// Returns the map's ordinary tables plus every source table that has a REGBASE50 column,
        /// as lower-case names without duplicates. Example: if plsepa_c has REGBASE50 in the
        /// source, that special table also enters the ordinary pass, where CheckTablaCopiar decides
        /// whether it is copied.
        /// </summary>
        private List<string> GetListaTablasCopiar()
        {
            var lstTablas = TablasCopiar.Where(b => b.Value._especial == false).AsEnumerable().Select(a => a.Key.ToLower()).ToList<string>();
            _oForzarContenidoTablas = new List<string>();
            // Forced-content names come only from ordinary entries.
            _oForzarContenidoTablas = TablasCopiar.Where(b => b.Value._especial == false && b.Value._ForzarContenido == true).AsEnumerable().Select(a => a.Key.ToLower()).ToList<string>();
            //añadimos las tablas que tienen el campo REGBASE50
            var lstModReg50 = _InfoColumnas
                .AsEnumerable()
                .Where(loRow => Convert.ToString(loRow["COLUMN_NAME"]).ToUpper() == "REGBASE50".ToUpper())
                .Select(loRow => Convert.ToString(loRow["TABLE_NAME"]).ToLower()).ToList<string>();

            // Union drops names that appear in both lists, so no table is copied twice in the
            // ordinary pass.
            return lstTablas.Union(lstModReg50).ToList<string>();
        }
        /// <summary>
        /// Second pass over the special tables: each selected one gets fresh columns, its own
        /// delete-and-copy rule and the optional check. For common databases in the first set, the
        /// plsepa and plefact pairs then get the header/detail copy unless the ordinary pass
        /// already copied them. _oTablas must not be null. Always returns true.
        /// </summary>
        private bool _CopiarContenidoTablasEspeciales()
        {
            var lstTablasEsp = GetListaTablasEspeciales();

            _lstTablasEsp = _oTablas.Where(loTabla => lstTablasEsp.Contains(loTabla._Tabla.ToLower()) && (loTabla._Contenido || _ForzarContenidoTablas.Contains(loTabla._Tabla.ToUpper()))).ToList<Tabla>();

            if (_lstTablasEsp != null && _lstTablasEsp.Count > 0)
            {
                foreach (Tabla loTabla in _lstTablasEsp)
                {
                    // Stored in a field because the helpers below read _oTablaEsp instead of a
                    // parameter.
                    _oTablaEsp = loTabla;
                    _oTablaEsp._Columnas = _GetColumnas(_oTablaEsp._Tabla);
                    // Its result is ignored. Special tables without a case in TratarTablaEspecial,
                    // such as the template pairs, are not copied here, but ComprobarTabla still
                    // runs for them.
                    TratarTablaEspecial();
                    ComprobarTabla(loTabla, _cBdOrigen);
                }
                // The template pairs are only in the first Comunes set, so other targets skip this
                // step.
                if (_oInfoBd._tipo == TipoBd.Comunes && !_TablasFinales) {
                    //Copiamos tablas PLANTILLAS DE SEPA
                    if (!_CopiarTablaSepa){
                        // Having either the header or the detail selected is enough to start the
                        // pair copy.
                        if (_lstTablasEsp.Where(x=> x._Tabla == "plsepa_c" || x._Tabla == "plsepa_d").ToList().Count > 0) {
                            CopiarTablasEspecialDetallePreparar("plsepa_c", "plsepa_d");
                        }
                    }
                    //Copiamos tablas DE PLANTILLAS DE FACTURAE
                    if (!_CopiarTablaFact) {
                        if (_lstTablasEsp.Where(x => x._Tabla == "plefact_c" || x._Tabla == "plefact_d").ToList().Count > 0) {
                            CopiarTablasEspecialDetallePreparar("plefact_c", "plefact_d");
                        }
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Applies the rule for _oTablaEsp. Most cases first copy chosen fields through
        /// CopiarTablaCampos and then the table through CopiarTablaEspecial; because of &amp;&amp;,
        /// a failed field copy skips the full copy. Names without a case return true without
        /// copying.
        /// </summary>
        private bool TratarTablaEspecial()
        {
            bool tlOk = true;
            List<string> tlstClaves;
            List<string> tlstCampos;
            switch (_oTablaEsp._Tabla.ToLower())
            {
                case "listados":
                    // listados: target rows whose PERS is false are deleted, then the source is
                    // copied by the configured keys, so rows with PERS true are kept.
                    tlOk = CopiarTablaEspecial(" WHERE PERS = " + DB.SQLFalse() + " ");
                    break;
                case "usrdesktop":
                    // usrdesktop: only rows with an empty usuario and id below 1000 are cleared
                    // before the copy; other rows stay.
                    tlOk = CopiarTablaEspecial(" WHERE usuario = '' and id < 1000");
                    break;
                case "social365":
                    // social365: clears only rows with empty empresa, usuario and password and
                    // PERS false before copying.
                    tlOk = CopiarTablaEspecial(" WHERE empresa = '' and usuario = '' and password = '' and pers = " + DB.SQLFalse() + " ");
                    break;
                case "opcoper":
                    // opcoper: the nombre field is copied matched on codigo, then the table is
                    // copied with no prior delete.
                    tlOk = CopiarTablaCampos(new List<string> { "codigo" }, new List<string> { "nombre" });
                    tlOk = tlOk && CopiarTablaEspecial();
                    break;
                case "perfiles":
                    // perfiles and cash pass their configured keys with an empty field list before
                    // the full copy.
                    tlOk = CopiarTablaCampos(ObtenerClaves("perfiles"), new List<string>());
                    tlOk = tlOk && CopiarTablaEspecial();
                    break;
                case "cash":
                    tlOk = CopiarTablaCampos(ObtenerClaves("cash"), new List<string>());
                    tlOk = tlOk && CopiarTablaEspecial();
                    break;
                case "sinc_cplan":
                    tlOk = CopiarTablaCampos(new List<string> { "codigo" },
                        new List<string> { "frecuencia", "ult_exe", "desactivar" });
                    tlOk = tlOk && CopiarTablaEspecial();
                    break;
                // modulos: key and field names are mapped to the spelling of the columns actually
                // present, and any name the table lacks is dropped; with no columns both lists
                // stay empty. For Addon targets the same lists are reused for the copy into the
                // group database.
                case "modulos":
                    tlstClaves = new List<string>();
                    tlstCampos = new List<string>();
                    if (_oTablaEsp._Columnas != null && _oTablaEsp._Columnas.Any()) {
                        tlstClaves = new List<string> { "nombre" };
                        tlstCampos = new List<string> { "descripcio", "aviso", "accion", "excluir" };
                        tlstClaves = _oTablaEsp._Columnas.Where(x => tlstClaves.Contains(x._Nombre.ToLower().Trim())).Select(y => y._Nombre).ToList<string>();
                        tlstCampos = _oTablaEsp._Columnas.Where(x => tlstCampos.Contains(x._Nombre.ToLower().Trim())).Select(y => y._Nombre).ToList<string>();
                    }
                    tlOk = CopiarTablaCampos(tlstClaves, tlstCampos);
                    tlOk = tlOk && CopiarTablaEspecial();
                    if (_oInfoBd._tipo == TipoBd.Addon) {
                        // Result ignored; it returns false when there is no group, no exercise
                        // database or no column list.
                        CopiarTablaGestion(tlstClaves, tlstCampos);
                    }
                    break;
            }
            return tlOk;
        }
        /// <summary>
        /// Keys as stored in the map, already lower case.
        /// </summary>
        private List<string> GetListaTablasEspeciales()
        {
            return TablasCopiar.Where(b => b.Value._especial == true).Select(a => a.Key).ToList<string>();
        }
        /// <summary>
        /// Every table except the four template tables is allowed. A template table is allowed only
        /// when its column list has regbase50 and the target table already holds at least one row
        /// with regbase50 true. The result is stored in _CopiarTablaFact or _CopiarTablaSepa by
        /// name prefix, so the later header/detail step knows whether to run.
        /// </summary>
        private bool CheckTablaCopiar(Tabla toTabla) {
            if (toTabla._Tabla.ToLower() != "plefact_c" && toTabla._Tabla.ToLower() != "plefact_d" && toTabla._Tabla.ToLower() != "plsepa_c" && toTabla._Tabla.ToLower() != "plsepa_d") {
                return true;
            }
            bool tlCopiar = false;
            if (toTabla._Columnas != null) {
                if (toTabla._Columnas.Where(x => x._Nombre.ToLower() == "regbase50").ToList().Count > 0) {
                    DataTable tdt = new DataTable();
                    // The column test uses the source metadata, but this row query runs against
                    // the target database.
                    tlCopiar = DB.SQLExec("select top 1 regbase50 from " + DB.SQLDatabaseReal(_oInfoBd._bd, toTabla._Tabla) + " where regbase50 = " + DB.SQLTrue(), ref tdt) && tdt != null && tdt.Rows.Count > 0;
                    Functions._DisposeDatatable(tdt);
                }
            }
            if (toTabla._Tabla.ToLower().StartsWith("plefact_")) {
                _CopiarTablaFact = tlCopiar;
            } else if (toTabla._Tabla.ToLower().StartsWith("plsepa_")) {
                _CopiarTablaSepa = tlCopiar;
            }
            return tlCopiar;
        }
        #region TABLAS ESPECIALES DETALLES
        /// <summary>
        /// Runs the header/detail copy only when the header fails the regbase50 test in
        /// CheckTablaCopiar; that test also overwrites the matching _CopiarTabla flag. The header
        /// Tabla built here is used only for the test.
        /// </summary>
        private void CopiarTablasEspecialDetallePreparar(string tcTablaCap, string tcTablaDet) {
            Tabla toTablaPlsepa_c = new Tabla("", tcTablaCap, false, false, false, false);
            toTablaPlsepa_c._Columnas = _GetColumnas(toTablaPlsepa_c._Tabla);
            if (!CheckTablaCopiar(toTablaPlsepa_c)) {
                CopiarTablasEspecialDetalle(tcTablaCap, tcTablaDet);
            }
        }
        /// <summary>
        /// Refreshes shared template rows marked BASEP: deletes them from the target, detail before
        /// header, then copies both from the source using the same filters. A header or detail
        /// table missing from _lstTablasEsp has its delete and copy skipped. Always returns true.
        /// </summary>
        private bool CopiarTablasEspecialDetalle(string tcTablaCap, string tcTablaDet)
        {
            Tabla loTabla = _lstTablasEsp.Where(a=>a._Tabla.ToLower() == tcTablaCap).FirstOrDefault();
            Tabla loTablaDet = _lstTablasEsp.Where(a => a._Tabla.ToLower() == tcTablaDet).FirstOrDefault();
            
            if (loTablaDet != null) {
                PrepararTabla(loTablaDet);
                // For plsepa the detail delete is limited to rows with an empty EMPRESA; for
                // plefact it does not look at EMPRESA.
                string lcOrgBasep = (tcTablaCap == "plsepa_c") ? " EMPRESA = '' and " : "";
                // The detail delete has to run before the header delete, because its subquery
                // reads the BASEP codes still held in the target header table.
                string lcSqlDel = "DELETE FROM " + DB.SQLDatabaseReal(_oInfoBd._bd, tcTablaDet) + " WHERE " + lcOrgBasep + " CODIGO IN (SELECT CODIGO FROM " + DB.SQLDatabaseReal(_oInfoBd._bd, tcTablaCap) + " WHERE BASEP = " + DB.SQLTrue() + ") ";
                loTablaDet._EjecutarSql(lcSqlDel);
            }
            //Tablas COMUNES
            string tsDataBaseComCap = DB._SQLExisteTabla(tcTablaCap, _cBdOrigen) ? DB.SQLDatabaseReal(_cBdOrigen, tcTablaCap) : DB.SQLDatabaseReal(_oInfoBd._bd, tcTablaCap);
            // Header filter: shared rows (empty EMPRESA) marked BASEP, used both to delete from
            // the target and to copy from the source.
            string lcFiltroCom = " WHERE EMPRESA = '' and BASEP = " + DB.SQLTrue();
            // The detail subquery reads the header from the source when it exists there, else from
            // the target, so copied details follow the header codes that are being copied.
            string lcFiltroComDet = " WHERE EMPRESA = '' and CODIGO in (SELECT CODIGO FROM " + tsDataBaseComCap + " WHERE BASEP = " + DB.SQLTrue() + ")";
            if (loTabla != null) {
                PrepararTabla(loTabla);
                // Removes the target header rows that the copy below brings back from the source.
                string lcSqlDelProp = "DELETE FROM " + DB.SQLDatabaseReal(_oInfoBd._bd, tcTablaCap) + lcFiltroCom;
                loTabla._EjecutarSql(lcSqlDelProp);
            }
            //Copiar 
            if (loTabla != null) {
                // Columns are reloaded from the source metadata before copying.
                loTabla._Columnas = _GetColumnas(loTabla._Tabla);
                loTabla._CopiarContenido(_cBdOrigen, lcFiltroCom);
            }
            // The detail copy runs after the header copy, using the filter built on the header's
            // BASEP codes.
            if (loTablaDet != null) {
                loTablaDet._Columnas = _GetColumnas(loTablaDet._Tabla);
                loTablaDet._CopiarContenido(_cBdOrigen, lcFiltroComDet);
            }
            return true;
        }
        #endregion
        /// <summary>
        /// Prepares _oTablaEsp, deletes target rows matching tcCondicion when one is given, then
        /// copies from _cBdOrigen matched on the configured keys. tcCondicion is appended right
        /// after the table name, so it must begin with a space and WHERE. With no condition nothing
        /// is deleted first.
        /// </summary>
        private bool CopiarTablaEspecial(string tcCondicion = "")
        {
            PrepararTabla(_oTablaEsp);
            if (!string.IsNullOrWhiteSpace(tcCondicion))
            {
                string lcSqlDel = "DELETE FROM " + DB.SQLDatabaseReal(_oInfoBd._bd, _oTablaEsp._Tabla) + tcCondicion;
                _oTablaEsp._EjecutarSql(lcSqlDel);
            }
            return _oTablaEsp._CopiarContenido(_cBdOrigen, ObtenerClaves(_oTablaEsp._Tabla.ToLower()));
        }
        /// <summary>
        /// Copies _oTablaEsp into the group's first exercise database, using only the columns
        /// present both in its list and in modulos there. _DBReal is switched to that database for
        /// the copy and set back afterwards; _Columnas is left as the joined list. Returns false
        /// when there is no group, no database or no column list, and true otherwise even if no
        /// columns were shared.
        /// </summary>
        private bool CopiarTablaGestion(List<string> tlstClaves = null, List<string> tlstCampos = null) {
            if (_oInfoGrupo == null) {
                return false;
            }
            _cBdGestion = ObtenerEjercicioGrupo();
            if (string.IsNullOrWhiteSpace(_cBdGestion)) {
                return false;
            }
            if (_oTablaEsp._Columnas == null) {
                return false;
            }
            List<Columna> tlsColumnas = _GetColumnasGestion(_oTablaEsp._Tabla);
            // The join matches names exactly, including case, and keeps the key flag of the source
            // column.
            tlsColumnas = _oTablaEsp._Columnas.Join(tlsColumnas, (a => a._Nombre), (g => g._Nombre), ((a, g) => new Columna(a._Nombre, a._EsClavePrincipal))).ToList<Columna>();
            if (tlsColumnas != null && tlsColumnas.Count > 0) {
                var lcBdDestinoAux = _oTablaEsp._DBReal;
                _oTablaEsp._DBReal = _cBdGestion;
                _oTablaEsp._Columnas = tlsColumnas;
                CopiarTablaEspecial();
                // The field copy runs only when both the key list and the field list are
                // non-empty.
                if ((tlstClaves != null && tlstClaves.Any()) && (tlstCampos != null && tlstCampos.Any())) {
                    CopiarTablaCampos(tlstClaves, tlstCampos);
                }
                // Restores the target so later steps on this table write to the original database.
                _oTablaEsp._DBReal = lcBdDestinoAux;
            }
            return true;
        }
        /// <summary>
        /// Takes _bd from the first entry of the group's exercise dictionary; an empty dictionary
        /// makes First throw.
        /// </summary>
        private string ObtenerEjercicioGrupo() {
            return _oInfoGrupo._dicEjer.First().Value._bd;
        }
        /// <summary>
        /// Delegates to _oTablaEsp, always reading from _cBdOrigen.
        /// </summary>
        private bool CopiarTablaCampos(List<string> tlstClaves, List<string> tlstCampos)
        {
            return _oTablaEsp._CopiarTablaCampos(_cBdOrigen, tlstClaves, tlstCampos);
        }
        /// <summary>
        /// Returns the configured key list for an exact lower-case name, or null when the name is
        /// not in the map. It reads _dicTablasCopiar directly, so the LINQ call throws if the map
        /// has not been built.
        /// </summary>
        private List<string> ObtenerClaves(string tcTabla)
        {
            return _dicTablasCopiar.Where(a => a.Key == tcTabla).Select(b => b.Value._claves).ToList<List<string>>().FirstOrDefault<List<string>>();
        }
        /// <summary>
        /// Obtiene mediante el INFORMATION_SCHEMA la lista de las columnas comunes de una tabla en el ORIGEN y en el DESTINO
        /// </summary>
        private bool ObtenerCampos(string tcBdOrigen, string tcBdDestino, string tcTabla, ref List<Columna> tlsColumnas)
        {
            // Works out the columns shared by source and target; the return value says whether
            // there is at least one.
            bool lbOk = false;
            // These columns are never copied, even when both sides have them.
            var lstCamposExcluir = new List<string>{
                    "guid_id", "created", "modified"
                };
            DataTable ldtColumnasOrig = new DataTable();
            DataTable ldtColumnasDest = new DataTable();
            // Reset first, so callers never keep an earlier list when false is returned.
            tlsColumnas = new List<Columna>();

            // A missing or unreadable table on either side gives false with an empty list.
            if (!_ObtenerCamposTabla(tcBdOrigen, tcTabla, ref ldtColumnasOrig))
            {
                return lbOk;
            }
            if (!_ObtenerCamposTabla(tcBdDestino, tcTabla, ref ldtColumnasDest))
            {
                return lbOk;
            }
            foreach (DataRow loRow in ldtColumnasOrig.Rows)
            {
                string lcColunma = Convert.ToString(loRow["COLUMN_NAME"]);
                // A source column is kept when the target has a column of that name; its key flag
                // comes from the source PRIMARY value. Example: source codigo, nombre, guid_id
                // against target codigo, nombre, extra gives codigo and nombre.
                if (!lstCamposExcluir.Contains(lcColunma.ToLower()) && ldtColumnasDest.Select("column_name = '" + lcColunma + "'").Count() > 0)
                {
                    tlsColumnas.Add(new Columna(lcColunma, Convert.ToBoolean(loRow["PRIMARY"])));
                }
            }
            Functions._DisposeDatatable(ldtColumnasOrig);
            Functions._DisposeDatatable(ldtColumnasDest);

            // True only when at least one column is shared.
            return tlsColumnas.Count > 0;
        }
        /// <summary>
        /// Must run before each copy or delete on a Tabla. It reports progress, subscribes the
        /// error handler, records the table name and clears _MsgError, so errors are labelled and
        /// logged for this table.
        /// </summary>
        private void PrepararTabla(Tabla toTabla)
        {
            Notificar(toTabla);
            toTabla._Error += new Tabla.OnError(NotificaErrorTabla);
            _TablaActual = toTabla._Tabla;
            _MsgError = string.Empty;
        }
        /// <summary>
        /// Progress names the target database the table is written to.
        /// </summary>
        private void Notificar(Tabla loTabla)
        {
            NotificarProgreso("Copiando contenido de la tabla " + loTabla._Tabla + " en la base de datos " + loTabla._DBReal);
        }
        /// <summary>
        /// Handler for the Tabla error event: keeps the message for the caller's log and reports it
        /// under _TablaActual, the last prepared table, not the sender.
        /// </summary>
        private void NotificaErrorTabla(object sender, Exception toEx)
        {
            _MsgError = toEx.Message;
            NotificarError(toEx.Message, _TablaActual);
        }
        /// <summary>
        /// Runs the table's own check against the source only when the current map has an entry for
        /// it with _Comprobar set; tables outside the map are skipped.
        /// </summary>
        private void ComprobarTabla(Tabla toTabla, string tcBdOrigen)
        {
            string lcTabla = toTabla._Tabla.ToLower().Trim();
            TablaCopiar toTablaCopiar = TablasCopiar.Where(x => x.Key == toTabla._Tabla.ToLower().Trim()).Select(y => y.Value).FirstOrDefault<TablaCopiar>();
            if (toTablaCopiar == null || !toTablaCopiar._Comprobar)
            {
                return;
            }
            toTabla._ComprobarTabla(toTablaCopiar, tcBdOrigen);
        }
        /// <summary>
        /// Obtiene la lista de tablas que han cambiado el contenido
        /// </summary>
        public void ListaTablaCambios(string lcTabla) {
            // Adds the change-list entry with the same name, compared trimmed and
            // case-insensitively, to _oTablas. Nothing happens without InfoBd, without a change
            // list, or when no entry matches. _oTablas must not be null.
            if (_oInfoBd == null || _oInfoBd._listTablasCambios == null) {
                return;
            }
            var loTabla = _oInfoBd._listTablasCambios.Where(a => a._Tabla.ToLower().Trim() == lcTabla.ToLower().Trim()).ToList().FirstOrDefault();
            if (loTabla == null) {
                return;
            }
            // Prevents the same entry from being added twice when a name is requested more than
            // once.
            if (!_oTablas.Contains(loTabla)) {
                _oTablas.Add(loTabla);
            }
        }
    }
}
