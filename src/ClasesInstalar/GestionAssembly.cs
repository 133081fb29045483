/*
 * Loads libraries by reflection from the folder set in Inicializar and calls into them: it checks
 * whether a library's references are signed, opens a company-group connection through a static
 * entry point of the executable, builds a group object, runs a backup and reads FTP access data
 * from an add-on. Inicializar must run first, and CargarGrupo must succeed before CopiaSeguridad.
 * ConnectarGrupo keeps the executable assembly and its type names, and LoadAssembly then reuses
 * that assembly for any class it contains instead of loading the named dll. Methods report success
 * as a bool and leave error text in _MsgError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using Instalador.Clases;

namespace Instalador.ClasesInstalar {

  public class GestionAssembly : MarshalByRefObject {

    #region Variables locales

    private Assembly _assembly = null;
    private Assembly _assemblyBase = null;
    private Assembly _assemblyDB = null;
    /// <summary>
    /// Dynamic GrupoEmpresa instance created by CargarGrupo; CopiaSeguridad reads its members, so
    /// it stays null until CargarGrupo succeeds.
    /// </summary>
    private dynamic _GrupoEmp = null;
    /// <summary>
    /// Lower-cased full names of the executable's types, rebuilt by ConnectarGrupo and read by
    /// ExistTypeExeAssembly.
    /// </summary>
    private List<string> _listTypesExe = null;

    #endregion

    #region Variables privadas

    private string _pathDll = "";
    private string _pathServidor = "";
    private string _pathTerminal = "";
    /// <summary>
    /// Computed lazily through GetVersionExe; an empty result is not cached, so every read retries
    /// the lookup until it returns text.
    /// </summary>
    private string _VersionExe {
      get {
        if (string.IsNullOrWhiteSpace(_cVersionExe)) {
          _cVersionExe = GetVersionExe();
        }
        return _cVersionExe;
      }
    }
    private string _cVersionExe = "";
    private string _fileNameLibreriaExe = "sage.50.exe";
    private string _classNameLibreriaExe = "sage._50.main_s50";

    #endregion

    #region Variables publicas

    public string _MsgError = "";

    #endregion

    #region Public Methods

    /// <summary>
    /// A null lease means the object never expires, so a proxy to it held from another AppDomain
    /// stays valid.
    /// </summary>
    public override object InitializeLifetimeService() {
      return null;
    }

    public void Inicializar(string tcPathDll, string tcRutaServidor, string tcRutaTerminal) {
      this._pathDll = tcPathDll;
      this._pathServidor = tcRutaServidor;
      this._pathTerminal = tcRutaTerminal;
    }

    /// <summary>
    /// Returns the names of add-ons whose reference check fails; an empty list means every add-on
    /// passed.
    /// </summary>
    public List<string> ReferenciasAssemblyGrupo(List<DB._ModuloSchema> lstAddons) {
      _MsgError = string.Empty;
      List<string> lstRefError = new List<string>();
      foreach (DB._ModuloSchema tAddon in lstAddons) {
        if (!ReferenciasAssembly(tAddon._Libreria, tAddon._Clase)) {
          lstRefError.Add(tAddon._Nombre);
        }
      }
      return lstRefError;
    }

    public bool ReferenciasAssembly(string tcLibreria, string tcClase) {
      _MsgError = string.Empty;
      // Appends the extension only when missing, e.g. "modulo" becomes "modulo.dll"; the check is
      // case-sensitive.
      if (!tcLibreria.EndsWith(".dll")) {
        tcLibreria = tcLibreria + ".dll";
      }
      string lcPathAssembly = Path.Combine(this._pathDll, tcLibreria);

      List<Tuple<string, bool>> lstRefs = null;
      try {
        lstRefs = Functions._LibreriaReferencias(lcPathAssembly);
      } catch (Exception e) {
        Functions._SaveLog(Params._LogFile, "Se ha producido una incidencia al cargar las referencias de la librería " + tcLibreria + " (" + e.Message + ")", false, true, eTiposAviso.SinAviso);
      }
      // When reading the references throws (already logged) or yields null, the library is treated
      // as passing.
      if (lstRefs == null) {
        return true;
      }
      // Counts the references whose flag is false, e.g. flags true, true, false give 1, so the
      // method returns false.
      int lnRefFirmadas = lstRefs.Where(x => !x.Item2).ToList().Count();
      if (lnRefFirmadas == 0) {
        Functions._SaveLog(Params._LogFile, "Todas las referencias de la librería " + tcLibreria + " están firmadas.", false, true, eTiposAviso.SinAviso);
        return true;
      }
      return false;
    }

    public bool ConnectarGrupo(string tcComunes, string tcEmpresa) {
      _MsgError = string.Empty;
      Type loTypeExe = null;
      if (!ResetConexion()) {
        return false;
      }
      // Order matters: the DB connection is cleared first, then the executable is loaded and its
      // type names cached before the entry point is called.
      if (!LoadAssembly(this._fileNameLibreriaExe, this._classNameLibreriaExe, ref this._assembly, ref loTypeExe)) {
        return false;
      }
      _listTypesExe = new List<string>();
      if (_assembly != null) {
        _listTypesExe = _assembly.GetTypes().AsEnumerable().Select(xy => xy.FullName.ToString().ToLower()).Distinct().ToList();
      }
      bool lcRetorno = false;
      try {
        // The entry point must be static (null target), take three strings and return bool; a
        // missing method or a non-bool result throws and is caught, leaving lcRetorno false.
        lcRetorno = (bool)loTypeExe.GetMethod("_main_Sage_50_External_Entry", new[] { typeof(string), typeof(string), typeof(string) }).Invoke(null, new object[] { this._pathTerminal, tcComunes, tcEmpresa });
      } catch (Exception e) {
        this._MsgError = e.Message;
      }
      if (!lcRetorno) {
        // Adds the DB library's SQL error text after any message already set by the failed call.
        ObtenerErrorDb();
        return false;
      }
      return lcRetorno;
    }

    public bool CargarGrupo(string tcGrupo) {
      bool lcRetorno = true;
      Type loTypeBase = null;
      _MsgError = string.Empty;
      // Cleared so that a failed load cannot fall back to an assembly kept from an earlier call.
      _assemblyBase = null;
      if (!LoadAssembly("sage.ew.ewbase.dll", "sage.ew.ewbase.GrupoEmpresa", ref this._assemblyBase, ref loTypeBase)) {
        return false;
      }
      try {
        // Expects a constructor taking the group code as its only argument.
        this._GrupoEmp = Activator.CreateInstance(loTypeBase, new object[] { tcGrupo });
      } catch (Exception e) {
        lcRetorno = false;
        this._MsgError = e.Message;
      }
      return lcRetorno;
    }

    public bool CopiaSeguridad() {
      _MsgError = string.Empty;
      bool lcRetorno = true;
      // With no local copy path the target is the server path plus "CopiasegSQL", e.g. "C:\S"
      // gives "C:\S\CopiasegSQL"; otherwise the local path plus "Actualizacion".
      string lcRutaCopia = (string.IsNullOrWhiteSpace(_GrupoEmp._RutaLocalCopia) ? Path.Combine(this._pathServidor, "CopiasegSQL") : Path.Combine(_GrupoEmp._RutaLocalCopia, "Actualizacion"));
      Type loTypeBase = null;
      // LoadClase does not load a file, so this depends on _assemblyBase already set by
      // CargarGrupo.
      if (!LoadClase("sage.ew.ewbase.dll", "sage.ew.ewbase.CopiaSeguridad", ref this._assemblyBase, ref loTypeBase)) {
        return false;
      }
      try {
        // Arguments are positional and must match the target constructor; reading _VersionExe here
        // may load the global library the first time.
        dynamic loCopiaSeguridad = Activator.CreateInstance(loTypeBase, new object[] { _GrupoEmp._Codigo, lcRutaCopia, "", _GrupoEmp._CopiaReports, _GrupoEmp._CopiaImagenes, _GrupoEmp._CopiaDocumentos, _GrupoEmp._CopiaFacturasElec, 1, false, "", "", 1, _VersionExe, DB.VersionSQLServer });
        loCopiaSeguridad._Ejercicio = "Todos";
        loCopiaSeguridad._EjecutarCopia();
        this._MsgError = (!string.IsNullOrWhiteSpace(loCopiaSeguridad._ErrorMessage) ? loCopiaSeguridad._ErrorMessage : "");
        lcRetorno = true;
      } catch (Exception e) {
        _MsgError = e.Message;
        lcRetorno = false;
      }
      // True only when nothing threw and the backup left no error message.
      return lcRetorno && string.IsNullOrWhiteSpace(_MsgError);
    }

    /// <summary>
    /// The ref values stay untouched when the library or the instance cannot be obtained.
    /// </summary>
    public void ObtenerAccesFTP(string tcLibreria, string tcClase, ref string tcUrl, ref string tcUser, ref string tcPassword, ref string tcCarpetaFTP) {
      string lcClaseExe = string.Empty;
      Assembly loAssembly = null;
      object loInstancia = null;
      Type loTypeInstanciaExe = null;
      _MsgError = string.Empty;
      // The class is qualified before the extension is added, e.g. "lib" and "Cls" give class
      // "lib.Cls" in file "lib.dll".
      tcClase = tcLibreria + "." + tcClase;
      if (!tcLibreria.EndsWith(".dll")) {
        tcLibreria = tcLibreria + ".dll";
      }
      if (!LoadAssembly(tcLibreria, tcClase, ref loAssembly, ref loTypeInstanciaExe)) {
        return;
      }
      try {
        object loScript = Activator.CreateInstance(loTypeInstanciaExe);
        // Needs a parameterless constructor; the object returned by _GetNewVersion is read only
        // through the properties named below.
        loInstancia = loTypeInstanciaExe.GetMethod("_GetNewVersion").Invoke(loScript, null);
      } catch (Exception e) {
        _MsgError = "Error al crear la instancia de la libreria " + tcClase + " (" + e.Message + ")";
      }
      if (loInstancia != null) {
        tcUrl = GetPropValue(loInstancia, "_Url");
        tcUser = GetPropValue(loInstancia, "_User");
        tcPassword = GetPropValue(loInstancia, "_Password");
        tcCarpetaFTP = GetPropValue(loInstancia, "_Carpeta");
      }
    }

    #endregion

    #region Private Functions

    /// <summary>
    /// A missing property makes GetProperty return null and the call throw, which yields ""; a null
    /// value also converts to "".
    /// </summary>
    private string GetPropValue(object src, string propName) {
      string retorno = "";
      try {
        retorno = Convert.ToString(src.GetType().GetProperty(propName).GetValue(src, null));
      } catch (Exception e) {
        string lcMensaje = e.Message;
        retorno = "";
      }
      return retorno;
    }

    private string GetVersionExe() {
      string lcClase = string.Empty;
      string lcVersionExe = string.Empty;
      Assembly loAssembly = null;
      Type loTypeEW = null;
      if (!LoadAssembly("sage.ew.global.dll", "sage.ew.global.EW_GLOBAL", ref loAssembly, ref loTypeEW)) {
        return "";
      }
      try {
        // Calls the static _GetVariable(string) with the key "wc_versionexe"; any failure gives
        // "".
        lcVersionExe = (string)loTypeEW.GetMethod("_GetVariable", new[] { typeof(string) }).Invoke(null, new object[] { "wc_versionexe" });
      }
      catch (Exception e) {
        string lcMensaje = e.Message;
        lcVersionExe = "";
      }
      return lcVersionExe;
    }

    private bool ResetConexion() {
      Type loTypeDB = null;
      string lcLibreria = "sage.ew.db.dll";
      string lcClase = "sage.ew.db.DB";
      bool lcRetorno = true;
      if (!LoadAssembly(lcLibreria, lcClase, ref this._assemblyDB, ref loTypeDB)) {
        return false;
      }
      try {
        // Empties the static Conexion field of the DB class before a new connection is opened.
        loTypeDB.GetField("Conexion").SetValue(null, "");
      } catch (Exception e) {
        lcRetorno = false;
        this._MsgError = e.Message;
      }
      return lcRetorno;
    }

    /// <summary>
    /// Returns false only when the class or field cannot be read; a found error is appended on a
    /// new line with the "Error SQL: " prefix.
    /// </summary>
    private bool ObtenerErrorDb() {
      Type loTypeDB = null;
      string lcMessageError = string.Empty;
      string lcLibreria = "sage.ew.db.dll";
      string lcClase = "sage.ew.db.DB";
      bool lcRetorno = true;
      if (!LoadAssembly(lcLibreria, lcClase, ref this._assemblyDB, ref loTypeDB)) {
        return false;
      }
      try {
        lcMessageError = (string)loTypeDB.GetField("Error_Message").GetValue(null);
      } catch (Exception e) {
        lcRetorno = false;
        string lcMensaje = e.Message;
      }
      if (!string.IsNullOrWhiteSpace(lcMessageError)) {
        this._MsgError += (!string.IsNullOrWhiteSpace(this._MsgError) ? Environment.NewLine : "") + "Error SQL: " + lcMessageError;
      }
      return lcRetorno;
    }

    private bool LoadAssembly(string tcNombreDll, string tcClase, ref Assembly toAssembly, ref Type toType) {
      this._MsgError = "";
      // Classes already present in the executable assembly are taken from it rather than from a
      // separate file.
      if (ExistTypeExeAssembly(tcClase)) {
        toAssembly = _assembly;
      } else {
        try {
          string lcPathAssembly = Path.Combine(this._pathDll, tcNombreDll);
          // The assembly identity is read from the file, then loaded by that name.
          toAssembly = Assembly.Load(AssemblyName.GetAssemblyName(lcPathAssembly));
        } catch (Exception e) {
          this._MsgError = "Error al cargar la libreria " + tcNombreDll + " (" + e.Message + ")";
        }
      }
      if (toAssembly != null) {
        LoadClase(tcNombreDll, tcClase, ref toAssembly, ref toType);
      }
      // Success depends only on the type being found; callers pass toType as null.
      if (toType != null) {
        return true;
      }
      return false;
    }

    private bool LoadClase(string tcNombreDll, string tcClase, ref Assembly toAssembly, ref Type toType) {
      this._MsgError = "";
      if (toAssembly != null) {
        try {
          // This overload of GetType returns null rather than throwing when the class is absent.
          toType = toAssembly.GetType(tcClase);
        } catch (Exception e) {
          this._MsgError = "Error al cargar la clase " + tcClase + " de la librería " + tcNombreDll + " (" + e.Message + ")";
          toType = null;
        }
      }
      if (toType != null) {
        return true;
      }
      return false;
    }

    private bool ExistTypeExeAssembly(string tcTipo) {
      // Both sides are lower-cased, so the match ignores case; it is false until ConnectarGrupo
      // has filled the list.
      return (this._assembly != null && this._listTypesExe != null && this._listTypesExe.Any() && this._listTypesExe.Contains(tcTipo.ToLower()));
    }
    #endregion
  }
}
