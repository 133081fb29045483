/*
 * Runs a backup of a company group by loading that product's libraries from a configured folder
 * through reflection and driving them dynamically. Calls are expected in order: Inicializar sets
 * the folders, ConnectarGrupo clears the static connection and calls the executable's entry point,
 * CargarGrupo builds the group object, and CopiaSeguridad creates and runs the backup with that
 * group's settings. The instance keeps the loaded assemblies, the executable's type-name list and
 * the group object between calls. Each public step returns false on failure and leaves the reason
 * in _MsgError.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Instalador.ClasesInstalar
{
    /// <summary>
    /// Deriving from MarshalByRefObject lets a caller in another AppDomain use this object through
    /// a proxy rather than a copy.
    /// </summary>
    public class CopiaSeguridadAssembly : MarshalByRefObject
    {
        string _pathDll = "";
        string _pathServidor = "";
        string _pathTerminal = "";
        string _cVersionExe = "";
        /// <summary>
        /// Version is fetched on first use and cached; a blank result is not cached, so each later
        /// read asks the library again.
        /// </summary>
        private string _VersionExe
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_cVersionExe))
                {
                    _cVersionExe = GetVersionExe();
                }

                return _cVersionExe;
            }
        }

        private string _fileNameLibreriaExe = "sage.50.exe";
        private string _classNameLibreriaExe = "sage._50.main_s50";

        private Assembly _assembly;
        private Assembly _assemblyBase;
        private Assembly _assemblyDB;
        /// <summary>
        /// Lower-cased full names of every type in the executable assembly, filled by
        /// ConnectarGrupo and used by ExistTypeExeAssembly.
        /// </summary>
        private List<string> _listTypesExe;

        public string _MsgError = "";

        /// <summary>
        /// Dynamic so the group's properties can be read without compiling against the library;
        /// CopiaSeguridad needs it set by a successful CargarGrupo.
        /// </summary>
        dynamic _GrupoEmp;

        /// <summary>
        /// Returning null gives the remoting proxy an infinite lease, so the object is not
        /// collected while the caller still holds it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Inicializar(string tcPathDll, string tcRutaServidor, string tcRutaTerminal)
        {
            _pathDll = tcPathDll;
            _pathServidor = tcRutaServidor;
            _pathTerminal = tcRutaTerminal;
        }

        public bool ConnectarGrupo(string tcComunes, string tcEmpresa)
        {

            _MsgError = string.Empty;

            Type toType = null;

            // The static connection string is blanked before each connection attempt.
            if (!ResetConexion())
            { return false; }

            if (!LoadAssembly(_fileNameLibreriaExe, _classNameLibreriaExe, ref _assembly, ref toType))
            { return false; }

            _listTypesExe = new List<string>();

            if (_assembly != null)
            {
                // If the executable itself contains a class asked for later, LoadAssembly takes it
                // from here instead of loading a separate DLL.
                _listTypesExe = _assembly.GetTypes().AsEnumerable().Select(xy => xy.FullName.ToString().ToLower()).Distinct().ToList();
            }
            Boolean conectada = false;
            try
            {
                // The static entry point is looked up by its three-string signature; an exception
                // leaves conectada false and keeps its message.
                conectada = (bool)toType.GetMethod("_main_Sage_50_External_Entry", new Type[] { typeof(string), typeof(string), typeof(string) }).Invoke(null, new object[] { _pathTerminal, tcComunes, tcEmpresa });
            }
            catch (Exception ex)
            {
                _MsgError = ex.Message;
            }


            if (!conectada)
            {
                // On failure the database layer's own error text is appended to _MsgError.
                ObtenerErrorDb();
                return false;
            }
            return conectada;
        }

        public bool CargarGrupo(string tcGrupo)
        {

            bool retorno = true;

            _MsgError = string.Empty;
            _assemblyBase = null;

            Type toType = null;

            // This sets _assemblyBase, which CopiaSeguridad later reuses without loading it again.
            if (!LoadAssembly("sage.ew.ewbase.dll", "sage.ew.ewbase.GrupoEmpresa", ref _assemblyBase, ref toType))
            { return false; }

            try
            {
                _GrupoEmp = Activator.CreateInstance(toType, new object[] { tcGrupo });
            }
            catch (Exception ex)
            {
                retorno = false;
                _MsgError = ex.Message;
            }

            return retorno;
        }

        public bool CopiaSeguridad()
        {
            dynamic toCopia = null;
            _MsgError = string.Empty;
            bool lnRetorno = true;

            // Example: a group local copy path of X:\Copias gives X:\Copias\Actualizacion; a blank
            // one with server folder X:\Srv gives X:\Srv\CopiasegSQL.
            string tcRutaCopia = !string.IsNullOrWhiteSpace(_GrupoEmp._RutaLocalCopia)
                                 ? Path.Combine(_GrupoEmp._RutaLocalCopia, "Actualizacion")
                                 : Path.Combine(_pathServidor, "CopiasegSQL");

            Type toType = null;

            // LoadClase only searches an assembly already loaded, so CargarGrupo must have run
            // first.
            if (!LoadClase("sage.ew.ewbase.dll", "sage.ew.ewbase.CopiaSeguridad", ref _assemblyBase, ref toType))
            { return false; }

            try
            {
                // Activator picks the constructor whose parameter types match these fourteen
                // arguments in this order.
                toCopia = Activator.CreateInstance(toType, new object[] { _GrupoEmp._Codigo,
                                                                          tcRutaCopia,
                                                                          "",
                                                                          _GrupoEmp._CopiaReports,
                                                                          _GrupoEmp._CopiaImagenes,
                                                                          _GrupoEmp._CopiaDocumentos,
                                                                          _GrupoEmp._CopiaFacturasElec,
                                                                          1,
                                                                          false,
                                                                          "",
                                                                          "",
                                                                          1,
                                                                          _VersionExe,
                                                                          Clases.DB.VersionSQLServer
                                                                        });
                toCopia._Ejercicio = "Todos";
                toCopia._EjecutarCopia();
                // The backup reports problems through its own property rather than by throwing, so
                // that text is copied into _MsgError.
                _MsgError = !string.IsNullOrWhiteSpace(toCopia._ErrorMessage) ? toCopia._ErrorMessage : "";
                lnRetorno = true;

            }
            catch (Exception ex)
            {
                _MsgError = ex.Message;
                lnRetorno = false;
            }

            // Success needs both no exception and a blank message; a copy that ran but reported an
            // error returns false.
            return lnRetorno && string.IsNullOrWhiteSpace(_MsgError);

        }

        private string GetVersionExe()
        {
            string toGlobal = string.Empty;

            string tcRetorno = string.Empty;

            Assembly toAssembly = null;

            Type toType = null;

            if (!LoadAssembly("sage.ew.global.dll", "sage.ew.global.EW_GLOBAL", ref toAssembly, ref toType))
            { return ""; }

            try
            {
                // The static _GetVariable method is found by its single string parameter and read
                // for the wc_versionexe key.
                tcRetorno = (string)toType.GetMethod("_GetVariable", new Type[] { typeof(string) }).Invoke(null, new object[] { "wc_versionexe" });
            }
            catch (Exception ex)
            {
                string asd = ex.Message;
                // Any failure yields an empty version, which the caller's cached property will try
                // to fetch again next time.
                tcRetorno = "";
            }

            return tcRetorno;
        }

        private bool ResetConexion()
        {

            bool llresetConexion = true;
            Type toType = null;

            string tcNombreDll = "sage.ew.db.dll";
            string tcClase = "sage.ew.db.DB";

            if (!LoadAssembly(tcNombreDll, tcClase, ref _assemblyDB, ref toType))
            { return false; }

            try
            {
                // Static field is reset on the type itself, hence the null target.
                toType.GetField("Conexion").SetValue(null, "");
            }
            catch (Exception ex)
            {
                llresetConexion = false;
                _MsgError = ex.Message;
            }

            return llresetConexion;
        }

        private bool ObtenerErrorDb()
        {
            Boolean Conectada = true;
            Type toType = null;
            var _tcMensajeError = string.Empty;

            string tcNombreDll = "sage.ew.db.dll";

            string tcClase = "sage.ew.db.DB";

            if (!LoadAssembly(tcNombreDll, tcClase, ref _assemblyDB, ref toType))
            { return false; }

            try
            {
                // Reads the static Error_Message the database class keeps after a failed
                // connection.
                _tcMensajeError = (string)toType.GetField("Error_Message").GetValue(null);
            }
            catch (Exception ex)
            {
                Conectada = false;
                string asd = ex.Message;
            }

            if (!string.IsNullOrWhiteSpace(_tcMensajeError))
            {
                // A newline separates it from any message already present, giving "previous
                // message", newline, "Error SQL: text".
                _MsgError += (!string.IsNullOrWhiteSpace(_MsgError) ? Environment.NewLine :"") + "Error SQL: " + _tcMensajeError;
            }

            return Conectada;
        }

        /// <summary>
        /// Returns true only once the type is found; the assembly comes from the executable when it
        /// already contains that class, otherwise from tcNombreDll in the configured folder.
        /// </summary>
        private bool LoadAssembly(string tcNombreDll, string tcClase, ref Assembly toAssembly, ref Type toType)
        {
            // Clearing here means each load starts with no message, so a caller's earlier message
            // does not survive this call.
            _MsgError = "";

            if (ExistTypeExeAssembly(tcClase))
            {
                toAssembly = _assembly;
            }
            else
            {
                try
                {
                    var toNameDll = Path.Combine(_pathDll, tcNombreDll);
                    // Loading by AssemblyName read from the file lets the runtime resolve the
                    // assembly by identity.
                    toAssembly = Assembly.Load(AssemblyName.GetAssemblyName(toNameDll));
                }
                catch (Exception ex)
                {
                    _MsgError = "Error al cargar la libreria " + tcNombreDll + " (" + ex.Message + ")";
                }
            }

            if (toAssembly != null)
            {
                // The boolean result is ignored; toType being set decides success below.
                LoadClase(tcNombreDll, tcClase, ref toAssembly, ref toType);
            }

            if (toType != null)
            { return true; }

            return false;
        }

        private bool LoadClase(string tcNombreDll, string tcClase, ref Assembly toAssembly, ref Type toType)
        {
            _MsgError = "";

            if (toAssembly != null)
            {
                try
                {
                    // GetType(string) returns null for an unknown name, so a missing class yields
                    // false without an error message.
                    toType = toAssembly.GetType(tcClase);

                }
                catch (Exception ex)
                {
                    _MsgError = "Error al cargar la clase " + tcClase + " de la librería " + tcNombreDll + " (" + ex.Message + ")";
                    toType = null;
                }
            }

            if (toType != null)
            { return true; }

            return false;
        }

        private bool ExistTypeExeAssembly(string tcTipo)
        {
            // The check is case-insensitive because both the stored names and the requested one
            // are lower-cased; it is false until ConnectarGrupo has filled the list.
            return _assembly != null && _listTypesExe != null && _listTypesExe.Any() && _listTypesExe.Contains(tcTipo.ToLower());
        }
    }
}
