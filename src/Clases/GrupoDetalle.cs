/*
 * Holds one company group and, when built with a code, loads its details from that group's common
 * database. The constructor reads the EJERCICI table, the MODULOS table and a row count of config.
 * It fills Ejercicios, two add-on dictionaries keyed by the lower-cased module name, _empresa
 * through the first EJERCICI row's connection, and _registrosConfig. _AddAddon and _ExisteAddon
 * later read and extend the same _addons dictionary, which maps a module name to its lower-cased
 * connection name.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System;

namespace Instalador.Clases
{
  public class GrupoDetalle
  {
    private List<string> _oEjercicios = new List<string>();
    /// <summary>
    /// Stays GESTION when the EJERCICI query yields no rows; otherwise it is taken from the first
    /// row returned, which the query orders by [Any] descending.
    /// </summary>
    private String lcConexEjer = "GESTION";

    public List<string> Ejercicios
    {
      get
      {
        return _oEjercicios;
      }
    }
    public String _comunes { get; set; }
    public String _codigo { get; set; }
    public String _nombre { get; set; }
    public String _pripal { get; set; }
    public String _numejer { get; set; }
    public String _ejermin { get; set; }
    public String _ejermax { get; set; }
    public DataTable _ejercicios { get; set; }
    public int _numaddons { get; set; }
    public String _empresa { get; set; }
    public String _ruta { get; set; }
    public List<ClassAddon> _addonsInstalar { get; set; }
    public int _registrosConfig { get; set; }
    public Dictionary<string, DB._ModuloSchema> _dicAddons = new Dictionary<string, DB._ModuloSchema>();
    public Dictionary<string, DB._ModuloSchema> _dicAddonsInicial = new Dictionary<string, DB._ModuloSchema>();
    public Dictionary<String, String> _addons;

    public GrupoDetalle()
    { }

    /// <summary>
    /// Every query runs inside the constructor, so the common database must be reachable. Without
    /// tcComunes the database name is COMU plus the code, so 0001 gives COMU0001. _pripal becomes
    /// "Si" or an empty string.
    /// </summary>
    public GrupoDetalle(string tcCodigo, string tcNombre, bool tlPripal, string tcRuta = "", string tcComunes = "")
    {
      this._codigo = tcCodigo;
      this._nombre = tcNombre;
      this._pripal = (tlPripal ? "Si" : "");
      this._comunes = (string.IsNullOrEmpty(tcComunes) ? "COMU" + tcCodigo : tcComunes);
      this._ejercicios = new DataTable();
      this._ruta = tcRuta;
            
      string lcSql = "select * from " + DB.SQLDatabaseReal(_comunes, "EJERCICI") + " order by [Any] desc";
      DataTable loEjercicios = new DataTable();
      DB.SQLExec(lcSql, ref loEjercicios);   
      
      if (loEjercicios != null && loEjercicios.Rows.Count > 0)
      {
        this._numejer = Convert.ToString(loEjercicios.Rows.Count);
        this._ejermin = Convert.ToString(loEjercicios.Compute("min([Any])", string.Empty)).Trim();
        this._ejermax = Convert.ToString(loEjercicios.Compute("max([Any])", string.Empty)).Trim();
        this._ejercicios = loEjercicios;

        // Same values as text, sorted by their integer value from highest down; a non-numeric
        // [Any] makes Convert.ToInt32 throw.
        this._oEjercicios = (from loRow in loEjercicios.AsEnumerable() orderby Convert.ToInt32(loRow["Any"]) descending select Convert.ToString(loRow["Any"]).Trim()).ToList();
        this.lcConexEjer = Convert.ToString(loEjercicios.Rows[0]["conexion"]).Trim();
      }

      this._numaddons = 0;
      this._addons = new Dictionary<string, string>();
      this._dicAddonsInicial = new Dictionary<string, DB._ModuloSchema>();
      loEjercicios = new DataTable();
      if (this.ObtenerAddonsTabla("", out loEjercicios))
      {
        // Counts every row returned, while the dictionaries below skip a name already seen, so the
        // first row for a lower-cased, trimmed name wins.
        this._numaddons = loEjercicios.Rows.Count;
        foreach (DataRow loRow in loEjercicios.Rows)
        {
          if (!this._dicAddonsInicial.ContainsKey(loRow["nombre"].ToString().ToLower().Trim()))
          {
            this._dicAddonsInicial.Add(loRow["nombre"].ToString().ToLower().Trim(), new DB._ModuloSchema(Convert.ToString(loRow["nombre"]).Trim(), Convert.ToString(loRow["nombre2"]).Trim(),
                                                                                                      Convert.ToString(loRow["nom_conex"]).Trim(), Convert.ToBoolean(loRow["instalado"]),
                                                                                                      Convert.ToBoolean(loRow["visible"]), Convert.ToBoolean(loRow["activo"]),
                                                                                                      (int)Convert.ToInt16(loRow["solucion"]), (int)Convert.ToInt16(loRow["smallprof"]),
                                                                                                      Convert.ToString(loRow["libreria"]).Trim(), Convert.ToString(loRow["clase"]).Trim(),
                                                                                                      (int)Convert.ToInt16(loRow["tipo"]), ""));
          }
          if (!this._addons.ContainsKey(loRow["nombre"].ToString().ToLower().Trim()))
          {
            this._addons.Add(loRow["nombre"].ToString().ToLower().Trim(), loRow["nom_conex"].ToString().ToLower().Trim());
          }
        }

      }

      this._empresa = main_s50._ObtenerEmpresa(this.lcConexEjer);

      lcSql = "select count(*) as num from " + DB.SQLDatabaseReal(_comunes, "config");
      loEjercicios = new DataTable();
      DB.SQLExec(lcSql, ref loEjercicios);

      if (loEjercicios != null && loEjercicios.Rows.Count > 0)
      {
        this._registrosConfig = Convert.ToInt32(loEjercicios.Rows[0]["num"]);
      }

      Functions._DisposeDatatable(loEjercicios);
    }

    /// <summary>
    /// A name already in _addons returns true without querying. Otherwise MODULOS is queried for
    /// the upper-cased name, only the first row is added, and _numaddons is recounted from the
    /// dictionary. Blank input or no matching row gives false.
    /// </summary>
    public bool _AddAddon(string tcAddon)
    {
      if (string.IsNullOrWhiteSpace(tcAddon))
      {
        return false;
      }

      string bdaddon = string.Empty;
      if (this._addons.TryGetValue(tcAddon.ToLower().Trim(), out bdaddon))
      {
        return true;
      }

      bool resultado = false;
      DataTable Dt = new DataTable();
      
      if (this.ObtenerAddonsTabla(" and nombre = " + DB.SQLString(tcAddon.ToUpper().Trim()) + " ", out Dt))
      {
        foreach (DataRow loRow in Dt.Rows)
        {
          this._addons.Add(loRow["nombre"].ToString().ToLower().Trim(), loRow["nom_conex"].ToString().ToLower().Trim());
          break;
        }
        resultado = true;
      }
      this._numaddons = this._addons.Count();
      return resultado;
    }

    /// <summary>
    /// Matches keys case-insensitively and hands back the stored connection name, returning true
    /// only when that value is not blank. With no dictionary, tcBdAddon is left untouched.
    /// </summary>
    public bool _ExisteAddon(string tcAddon, ref string tcBdAddon)
    {
      if (this._addons == null)
      {
        return false;
      }

      tcBdAddon = this._addons.AsEnumerable().Where(x => string.Compare(x.Key, tcAddon, true) == 0).Select(y => y.Value).FirstOrDefault() ?? string.Empty;
      return !string.IsNullOrWhiteSpace(tcBdAddon);
    }

    /// <summary>
    /// tcCondicion is appended verbatim after the fixed exclusion, so it must start with a
    /// connector such as " and ". In the else branch, visible and instalado come back as
    /// DB.SQLTrue() and solucion and smallprof as 0, so the constructor's conversions see the same
    /// columns either way. Returns true only when at least one row comes back.
    /// </summary>
    private bool ObtenerAddonsTabla(string tcCondicion, out DataTable tdtModulos)
    {
      string lcSql = string.Empty;
      tdtModulos = new DataTable();

      if (Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Privolia)
      {
        lcSql = "SELECT nombre, nombre2, nom_conex, activo, tipo, visible, instalado, libreria, clase, solucion, smallprof ";
      }
      else
      {
        lcSql = "SELECT nombre, nombre2, nom_conex, activo, tipo, " + DB.SQLTrue() + " as visible, " + DB.SQLTrue() + " as instalado, libreria, clase, 0 as solucion, 0 as smallprof ";
      }
      
      lcSql = lcSql + "FROM " + DB.SQLDatabaseReal(_comunes, "MODULOS") + " WHERE nombre != 'EWTOOLS' " + tcCondicion + " ORDER BY nombre ";

      DB.SQLExec(lcSql, ref tdtModulos, 0);
      if (tdtModulos != null && tdtModulos.Rows.Count > 0)
      {
        return true;
      }
      return false;
    }
  }
}
