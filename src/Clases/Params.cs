/*
 * Holds, in static fields shared by the whole process, the settings of an install or update run:
 * default paths, product and executable names, update schedule, licence, log paths and lazily
 * created helper objects. Assigning _AssemblyName classifies the run as Privolia or Zallavia and
 * as Instalar or Actualizar. CargarDatos then builds on that choice: it sets the fiscal year and
 * update type, reads an update's paths and backup setting from its configuration files, and fills
 * the wording table used by _ObtenerTextoActua. Other helpers pick the library folder by version,
 * obtain or derive licences and the SQL password, and keep keyed log messages. After
 * _CargarAssemblys, failed assembly loads are served from the update folder, from binding
 * redirects in its config, or from resources embedded in this assembly. Because everything is
 * static, order matters: set _AssemblyName (and _Automatic and _Rutainstall where used) before
 * CargarDatos, and set _RutaDllsUpdate before dependencies are resolved.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Criptografia;
using Instalador.Properties;

namespace Instalador.Clases
{
    public static class Params
    {
        /// <summary>
        /// Bare executable names without extension. The _AssemblyName setter matches the running
        /// name against _NombreActualizaExe and _NombreDTSExe by case-insensitive prefix, so
        /// changing either string changes which process type and application type a run gets.
        /// </summary>
        public static string _NombreActualizaExe = "ActualizarPrivolia";
        public static string _NombreDTSExe = "Sage.ES.Migrations.EW.S50";
        public static string _NombreInstalarExe = "InstalarPrivolia";
        public static string _NombreSage50Exe = "privolia.exe";
        public static string _NombreSage50Zip = "privolia.zip";
        /// <summary>
        /// Computed on every read, so a change to _NombreActualizaExe shows up here and in the
        /// _GetMessage texts that quote this file name.
        /// </summary>
        public static string _FicheroActualizaExe => _NombreActualizaExe + ".exe";
        public static string _FicheroInstalarExe => _NombreInstalarExe + ".exe";

        /// <summary>
        /// Filled outside this class. _ComunesPripal queries it on every access and needs it to be
        /// non-null by then.
        /// </summary>
        public static List<GrupoDetalle> _GruposDetalle;
        /// <summary>
        /// Built once, on first use, from the comma-separated oldpass resource with empty pieces
        /// dropped, so "a,,b," yields two entries. The cached list is reused by every later
        /// _IsPasswordOld call.
        /// </summary>
        private static List<string> _ListOldPass => _privateListOldPass ?? (_privateListOldPass = Resources.oldpass.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList()) ?? (_privateListOldPass = new List<string>());
        private static Assembly ExecutingAssembly = Assembly.GetExecutingAssembly();
        /// <summary>
        /// Captured when the type initializes: every manifest resource name ending in ".dll". It is
        /// the last fallback of CurrentDomain_AssemblyResolve.
        /// </summary>
        private static string[] EmbeddedLibraries = ExecutingAssembly.GetManifestResourceNames().Where(x => x.EndsWith(".dll")).ToArray();
        private static List<string> _privateListOldPass = null;
        private static Dictionary<string, string> _privatedicLicencias = new Dictionary<string, string>();
        /// <summary>
        /// Refilled with the four fixed entries keyed "1" to "4" whenever the backing dictionary is
        /// null or empty, so clearing it from outside only lasts until the next read.
        /// _ObtenerLicenciaInstal looks entries up by _Sabor, and _IsLicenciaDemo treats every
        /// value as a demo licence.
        /// </summary>
        public static Dictionary<string, string> _dicLicencias
        {
            get
            {
                if (_privatedicLicencias == null || _privatedicLicencias.Count == 0)
                {
                    _privatedicLicencias = new Dictionary<string, string>();
                    _privatedicLicencias.Add("1", "<licencia-demo-1>");
                    _privatedicLicencias.Add("2", "<licencia-demo-2>");
                    _privatedicLicencias.Add("3", "<licencia-demo-3>");
                    _privatedicLicencias.Add("4", "<licencia-demo-4>");
                }
                return _privatedicLicencias;
            }
        }

        /// <summary>
        /// Rebuilt by CargarDiccionarios. Before CargarDatos runs it is empty, so a Zallavia lookup
        /// in _ObtenerTextoActua falls back to the original text.
        /// </summary>
        public static Dictionary<string, string> _dicTextos = new Dictionary<string, string>();
        /// <summary>
        /// Null until the first _GetValueGlobal call, which fills it through
        /// CargarDiccionarioGlobal.
        /// </summary>
        private static Dictionary<string, object> _diccionarioGlobal = null;
        /// <summary>
        /// Assembly names taken from binding redirects in the update folder's config. GetAssemblys
        /// fills it and CurrentDomain_AssemblyResolve checks names against it.
        /// </summary>
        private static Dictionary<string, string> _dicAssemblys = new Dictionary<string, string>();

        /// <summary>
        /// Defaults only. On an update run CargarDatosActualizar overwrites the terminal and server
        /// paths and may replace the install path; on an install run they stay as set here or by
        /// callers.
        /// </summary>
        private static Functions.OpcionInstal _eModo = Functions.OpcionInstal.Servidor;
        private static string _cRutainstall = "c:\\Privolia\\";
        private static string _cRutaservidor = "c:\\Privolia\\Sage50Serv";
        private static string _cRutaterminal = "c:\\Privolia\\Sage50Term";
        private static string _cCarpetaservidor = "Sage50Serv";
        private static string _cCarpetaterminal = "Sage50Term";
        private static string _cLicencia = "";
        private static string _cSabor = "1";
        private static int _nEjercicio = 0;
        private static bool _lEmpresaDemo = true;
        private static string _cSqlInstancia = "";
        private static string _cSqlPassword = "";
        private static string _cNombreProducto = "Sage 50";
        private static string _cNombreProductoEw = "Zallavia";
        private static AllianceJson _oAllianceInfo = null;
        private static string _cAllianceJson = null;
        private static bool _lAutomatic = false;
        private static string _cAutomaticFile = "";
        private static bool _lAutomaticVisible = true;
        /// <summary>
        /// Update schedule settings kept as plain strings, with times in the "HH:mm" form the
        /// defaults show. Nothing in this class parses them.
        /// </summary>
        private static string _cUpdateModo = "Automatic";
        private static string _cUpdateModoDonwload = "Automatic";
        private static string _cUpdateModoInstall = "Automatic";
        private static string _cUpdateCheckTime = "02:00";
        private static string _cUpdateDonwloadTime = "03:00";
        private static string _cUpdateInstallTime = "04:00";
        private static string _cAssemblyName = "";
        /// <summary>
        /// These defaults match an empty assembly name (Instalar with the "instalación" wording)
        /// until _AssemblyName or _AssemblyTipo is assigned.
        /// </summary>
        private static TipoProceso _eAssemblyTipo = TipoProceso.Instalar;
        private static string _cAssemblyTipoTexto = "instalación";
        private static string _cAssemblyVersion = "0.0.0.0";
        private static TipoOrigen _eOrigen = TipoOrigen.Internet;
        private static TipoAplicacionActualizacion _eTipoAplicacionActualizacion = TipoAplicacionActualizacion.Privolia;
        private static string _cVersionCd = string.Empty;
        private static string _cVersionInstalacion = string.Empty;
        private static string _cRutaLogs = string.Empty;
        /// <summary>
        /// Diferencial unless CargarDatos sees a Zallavia run, which forces Total.
        /// </summary>
        private static TipoActualizacion _eTipoActualizacion = TipoActualizacion.Diferencial;
        /// <summary>
        /// Defaults to true; CargarDatosActualizar can switch it through the [ACT_COPIASEG]
        /// setting.
        /// </summary>
        private static bool _bCopiaSeguridad = true;
        private static bool _bActuaAvanzado = false;
        private static string _cLogFile = "";
        private static string _cLogFileInicio = "";
        private static string _cLogFileError = "";
        private static string _cLogFileSql = "";
        private static string _cLogInstalSql = "";
        private static string _cRutaDllsUpdate = "";
        private static string _cRutaDllsUpdateAddons = "";

        /// <summary>
        /// Pass-through accessors over the fields above. They add no checks, so any value, null
        /// included for the strings, is stored as given.
        /// </summary>
        public static Functions.OpcionInstal _Modo { get => _eModo; set => _eModo = value; }
        public static string _Rutainstall { get => _cRutainstall; set => _cRutainstall = value; }
        public static string _Rutaservidor { get => _cRutaservidor; set => _cRutaservidor = value; }
        public static string _Rutaterminal { get => _cRutaterminal; set => _cRutaterminal = value; }
        public static string _Carpetaservidor { get => _cCarpetaservidor; set => _cCarpetaservidor = value; }
        public static string _Carpetaterminal { get => _cCarpetaterminal; set => _cCarpetaterminal = value; }
        public static string _Licencia { get => _cLicencia; set => _cLicencia = value; }
        public static string _Sabor { get => _cSabor; set => _cSabor = value; }
        public static int _Ejercicio { get => _nEjercicio; set => _nEjercicio = value; }
        public static bool _EmpresaDemo { get => _lEmpresaDemo; set => _lEmpresaDemo = value; }
        public static string _SqlInstancia { get => _cSqlInstancia; set => _cSqlInstancia = value; }
        public static string _SqlPassword { get => _cSqlPassword; set => _cSqlPassword = value; }
        public static string _NombreProducto { get => _cNombreProducto; set => _cNombreProducto = value; }
        public static string _NombreProductoEw { get => _cNombreProductoEw; set => _cNombreProductoEw = value; }
        public static string _UsuarioJWT { get; set; } = "";
        public static string _JWT { get; set; } = string.Empty;
        public static AllianceJson _AllianceInfo { get => _oAllianceInfo; set => _oAllianceInfo = value; }
        public static string _AllianceJson { get => _cAllianceJson; set => _cAllianceJson = value; }
        public static bool _Automatic { get => _lAutomatic; set => _lAutomatic = value; }
        public static string _AutomaticFile { get => _cAutomaticFile; set => _cAutomaticFile = value; }
        public static bool _AutomaticVisible { get => _lAutomaticVisible; set => _lAutomaticVisible = value; }
        public static string _UpdateModo { get => _cUpdateModo; set => _cUpdateModo = value; }
        public static string _UpdateModoDownload { get => _cUpdateModoDonwload; set => _cUpdateModoDonwload = value; }
        public static string _UpdateModoInstall { get => _cUpdateModoInstall; set => _cUpdateModoInstall = value; }
        public static string _UpdateCheckTime { get => _cUpdateCheckTime; set => _cUpdateCheckTime = value; }
        public static string _UpdateDownloadTime { get => _cUpdateDonwloadTime; set => _cUpdateDonwloadTime = value; }
        public static string _UpdateInstallTime { get => _cUpdateInstallTime; set => _cUpdateInstallTime = value; }

        public static string _AssemblyName
        {
            get { return _cAssemblyName; }
            set
            {
                _cAssemblyName = value;
                // Prefix match that ignores case, so both "sage.es.migrations.ew.s50.exe" and the
                // bare name without ".exe" select Zallavia.
                _TipoAplicacionActualizacion = CompareNameFile(_NombreDTSExe, _cAssemblyName) ? TipoAplicacionActualizacion.Zallavia : TipoAplicacionActualizacion.Privolia;
                // Must run after the line above, because the _AssemblyTipo setter reads
                // _TipoAplicacionActualizacion to pick its wording. A name starting with the
                // migration exe name, or with the update exe name, gives Actualizar; anything
                // else, including an empty name, gives Instalar. For example,
                // "Sage.ES.Migrations.EW.S50.exe" gives Zallavia, Actualizar and "migración".
                _AssemblyTipo = (string.IsNullOrWhiteSpace(_cAssemblyName) || !CompareNameFile(_NombreActualizaExe, _cAssemblyName)) && !CompareNameFile(_NombreDTSExe, _cAssemblyName) ? TipoProceso.Instalar : TipoProceso.Actualizar;
            }
        }

        /// <summary>
        /// Only this setter rewrites _AssemblyTipoTexto; assigning _TipoAplicacionActualizacion
        /// alone leaves the old wording. To refresh the wording after changing the application
        /// type, assign this property again. Instalar always gives "instalación", while Actualizar
        /// gives "actualización" for Privolia.
        /// </summary>
        public static TipoProceso _AssemblyTipo
        {
            get { return _eAssemblyTipo; }
            set
            {
                _eAssemblyTipo = value;
                _AssemblyTipoTexto = _eAssemblyTipo == TipoProceso.Instalar ? "instalación" : _TipoAplicacionActualizacion == TipoAplicacionActualizacion.Privolia ? "actualización" : "migración";
            }
        }

        /// <summary>
        /// Always Instalar, whatever _AssemblyTipo holds.
        /// </summary>
        public static TipoProceso _AssemblyInstall => TipoProceso.Instalar;
        public static string _AssemblyTipoTexto { get => _cAssemblyTipoTexto; set => _cAssemblyTipoTexto = value; }
        public static string _AssemblyVersion { get => _cAssemblyVersion; set => _cAssemblyVersion = value; }
        public static TipoOrigen _Origen { get => _eOrigen; set => _eOrigen = value; }
        public static TipoActualizacion _TipoActualizacion { get => _eTipoActualizacion; set => _eTipoActualizacion = value; }
        public static TipoAplicacionActualizacion _TipoAplicacionActualizacion { get => _eTipoAplicacionActualizacion; set => _eTipoAplicacionActualizacion = value; }
        public static string _versionCd { get => _cVersionCd; set => _cVersionCd = value; }
        public static string _versionInstalacion { get => _cVersionInstalacion; set => _cVersionInstalacion = value; }
        public static string _RutaLogs { get => _cRutaLogs; set => _cRutaLogs = value; }
        public static bool _CopiaSeguridad { get => _bCopiaSeguridad; set => _bCopiaSeguridad = value; }
        public static bool _ActuaAvanzado { get => _bActuaAvanzado; set => _bActuaAvanzado = value; }
        public static string _LogFile { get => _cLogFile; set => _cLogFile = value; }
        public static string _LogFileInicio { get => _cLogFileInicio; set => _cLogFileInicio = value; }
        public static string _LogFileError { get => _cLogFileError; set => _cLogFileError = value; }
        public static string _LogFileSql { get => _cLogFileSql; set => _cLogFileSql = value; }
        public static string _LogInstalSql { get => _cLogInstalSql; set => _cLogInstalSql = value; }
        public static string _RutaDllsUpdate { get => _cRutaDllsUpdate; set => _cRutaDllsUpdate = value; }
        /// <summary>
        /// The first read while the value is empty builds a two-level folder under the user's temp
        /// path, deletes whatever that folder held and recreates it. Later reads return the cached
        /// path without touching disk. Setting the value back to empty or whitespace makes the next
        /// read wipe the folder again.
        /// </summary>
        public static string _RutaDllsUpdateAddons
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_cRutaDllsUpdateAddons))
                {
                    _cRutaDllsUpdateAddons = Path.Combine(Path.GetTempPath(), "Sage50Addons", "Librerias");
                    Functions._EliminarCarpeta(_cRutaDllsUpdateAddons);
                    Functions._CreateFolderTemp(_cRutaDllsUpdateAddons);
                }
                return _cRutaDllsUpdateAddons;
            }
            set
            {
                _cRutaDllsUpdateAddons = value;
            }
        }
        public static Dictionary<string, object> _ParamsJson = null;

        /// <summary>
        /// One shared instance for the company and database choices of an install; every caller
        /// reads and writes the same object.
        /// </summary>
        public static Params.InstalarParams _Instalar = new Params.InstalarParams();
        public static List<string> _AddonsInstalar = null;

        /// <summary>
        /// Keys for _GetMessage. Which of them produce text depends on _AssemblyTipo.
        /// </summary>
        public enum eTipoMensaje { nocompatible = 1, terminales = 2, terminalesnotifica = 3, versionincorrecta = 4, versionincorrectanotifica = 5 }

        public static Dictionary<string, string> _dicMensajesLog = new Dictionary<string, string>();

        public static eTipoNotificaciones _Notificaciones = eTipoNotificaciones.NoAceptado;
        /// <summary>
        /// Fixed key strings. Changing one changes the key that every user of the field reads or
        /// writes.
        /// </summary>
        public static string _VariableNotificaciones = "NOTIFICACIONES";
        public static string _VariableFechaMigracion = "FechaMigracion";
        public static string _VariableViaActualizacion = "ModoActualizacion";
        public static string _VariableMIDP = "MIDP";
        /// <summary>
        /// A format string whose {0} slot receives a value when passed to string.Format.
        /// </summary>
        public static string _UrlAyuda = "https://ayuda.example/Default.htm#CSHID={0}";

        private static bool _lCheckInstancia = true;
        public static bool _CheckInstancia { get => _lCheckInstancia; set => _lCheckInstancia = value; }

        public static Dictionary<string, string> _ListFilesInstal = new Dictionary<string, string>();

        public static string _FileInterno = "install.ini";
        public static string _FileConfigIni = "config.ini";

        /// <summary>
        /// Executable file name. Its presence marks a usable folder in
        /// _ObtenerCarpetaLibreriasServidor, and its file version names the folder in
        /// _ObtenerCarpetaLibrerias.
        /// </summary>
        public static string _FileExe = "sage.50.exe";

        private static string _cCarpetaLibrerias = "";
        public static string _CarpetaLibrerias { get => _cCarpetaLibrerias; set => _cCarpetaLibrerias = value; }

        private static eViaActualizacion _eViaActualizacion = eViaActualizacion.Manual;
        public static eViaActualizacion _ViaActualizacion { get => _eViaActualizacion; set => _eViaActualizacion = value; }

        private static string _cVersionRelease = "";
        public static string _VersionRelease { get => _cVersionRelease; set => _cVersionRelease = value; }
        private static string _cPasswordUsuarioSA = "";
        public static string _PasswordUsuarioSA { get => _cPasswordUsuarioSA; set => _cPasswordUsuarioSA = value; }
        private static Eula _oEula = null;
        public static Eula _Eula { get => _oEula; set => _oEula = value; }

        private static int _lCheckPermisos = 0;
        public static int _CheckPermisos { get => _lCheckPermisos; set => _lCheckPermisos = value; }

        /// <summary>
        /// Helpers created on first access by the matching properties below and then kept for the
        /// rest of the process.
        /// </summary>
        private static GestionProcesos oGestionProcesos = null;
        private static GestionResultados oGestionResultados = null;
        private static GestionNotificaciones oGestionNotificaciones = null;
        private static SqlServerPass oGestionSqlServerPass = null;

        private static string cComunesPripal = "";

        /// <summary>
        /// Recomputed on every read. It returns the _comunes value of the first group whose _pripal
        /// equals "Si" exactly (case-sensitive), or null when no group matches.
        /// </summary>
        public static string _ComunesPripal
        {
            get
            {
                cComunesPripal = _GruposDetalle.Where(row => row._pripal == "Si").AsEnumerable().Select(b => b._comunes).FirstOrDefault();
                return cComunesPripal;
            }
        }

        /// <summary>
        /// The setter stores the value after FormatearVersionAnterior, so reading it back can give
        /// a shorter string than the one assigned.
        /// </summary>
        public static string _VersionAnteriorCodcom { get => _cVersionAnteriorCodcom; set => _cVersionAnteriorCodcom = FormatearVersionAnterior(value); }

        private static string _cVersionAnteriorCodcom = "";

        /// <summary>
        /// Expects _AssemblyName (or both _TipoAplicacionActualizacion and _AssemblyTipo) to be set
        /// first, plus _Automatic and _Rutainstall for automatic runs, because every step below
        /// reads them.
        /// </summary>
        public static void CargarDatos()
        {
            // From the 15th of December onward the next year is used. A run on December 20 of year
            // N gives N+1, while one on December 14 gives N.
            _Ejercicio = DateTime.Now.Month == 12 && DateTime.Now.Day >= 15 ? DateTime.Now.Year + 1 : DateTime.Now.Year;
            // A Zallavia migration always uses a total update. Otherwise the current type
            // (Diferencial by default) is kept.
            _TipoActualizacion = _TipoAplicacionActualizacion == TipoAplicacionActualizacion.Zallavia ? TipoActualizacion.Total : _TipoActualizacion;
            Functions._GetFolderName();
            // CargarDatosActualizar only does work on an update run. CargarDiccionarios then fills
            // the wording for the application type already chosen.
            CargarDatosActualizar();
            CargarDiccionarios();
        }

        /// <summary>
        /// Created on first read and reused afterwards, the same pattern as the three properties
        /// that follow.
        /// </summary>
        public static SqlServerPass _GestionSqlServerPass
        {
            get
            {
                if (oGestionSqlServerPass == null)
                {
                    oGestionSqlServerPass = new SqlServerPass();
                }
                return oGestionSqlServerPass;
            }
        }

        public static GestionProcesos _GestionProcesos
        {
            get
            {
                if (oGestionProcesos == null)
                {
                    oGestionProcesos = new GestionProcesos();
                }
                return oGestionProcesos;
            }
        }

        public static GestionResultados _GestionResultados
        {
            get
            {
                if (oGestionResultados == null)
                {
                    oGestionResultados = new GestionResultados();
                }
                return oGestionResultados;
            }
        }

        public static GestionNotificaciones _GestionNotificaciones
        {
            get
            {
                if (oGestionNotificaciones == null)
                {
                    oGestionNotificaciones = new GestionNotificaciones();
                }
                return oGestionNotificaciones;
            }
        }

        /// <summary>
        /// Returns false, with toValor null, when _ParamsJson has not been set or lacks the key.
        /// Keys are matched with whatever comparer that dictionary was built with.
        /// </summary>
        public static bool _GetParamsDic(string tcClave, out object toValor)
        {
            toValor = null;
            if (_ParamsJson == null)
            {
                return false;
            }
            if (!_ParamsJson.ContainsKey(tcClave))
            {
                return false;
            }

            toValor = _ParamsJson[tcClave];
            return true;
        }

        /// <summary>
        /// Each call adds one more subscription, so the handler runs once per call. Only loads that
        /// fail after the first call reach CurrentDomain_AssemblyResolve.
        /// </summary>
        public static void _CargarAssemblys()
        {
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
        }

        /// <summary>
        /// Wording is only swapped for a Zallavia migration. A Privolia run returns the text
        /// unchanged.
        /// </summary>
        public static string _ObtenerTextoActua(string tcTexto)
        {
            if (_TipoAplicacionActualizacion == TipoAplicacionActualizacion.Privolia)
            {
                return tcTexto;
            }
            // The lookup is case-sensitive, which is why _dicTextos holds both "actualizar" and
            // "Actualizar". A missing key returns the input unchanged and, only with a debugger
            // attached, shows a message box naming it.
            string lcTexto = string.Empty;
            if (_dicTextos.TryGetValue(tcTexto, out lcTexto))
            {
                return lcTexto;
            }
            if (Debugger.IsAttached)
            {
                Functions._MessageBox($"No existe texto {tcTexto}");
            }
            return tcTexto;
        }

        public static void _ObtenerCarpetaLibrerias()
        {
            // Cleared first, so a failed lookup leaves it empty rather than holding a previous
            // result.
            _cCarpetaLibrerias = "";
            // If the install path's LIBRERIAS_NET folder holds _FileExe, that file's version minus
            // its last segment names the folder: "50.7800.1.0" becomes "50.7800.1". If the file
            // exists but reports no version, the result stays empty and the server lookup is not
            // tried.
            string lcLibrerias = Path.Combine(_Rutainstall, "LIBRERIAS_NET", _FileExe);
            if (File.Exists(lcLibrerias))
            {
                string lcVersion = Functions._GetFileVersion(lcLibrerias);
                if (!string.IsNullOrWhiteSpace(lcVersion))
                {
                    int lnUltimoPunto = lcVersion.LastIndexOf(".");
                    _cCarpetaLibrerias = lcVersion.Substring(0, lnUltimoPunto);
                    return;
                }
            }
            else
            {
                _cCarpetaLibrerias = _ObtenerCarpetaLibreriasServidor();
            }
        }

        /// <summary>
        /// Scans the subfolders of tcRuta (default _Rutaservidor) in descending order of
        /// Functions._ConvertVersionToNumber on the folder name. It returns the first folder that
        /// contains _FileExe and whose name is either four digits, one digit and one to three
        /// digits joined by dots (like "1234.5.67") or "50." then four digits and one to three more
        /// (like "50.7800.1"). A missing folder, no subfolders or no match gives "librerias".
        /// </summary>
        public static string _ObtenerCarpetaLibreriasServidor(string tcRuta = "")
        {
            tcRuta = string.IsNullOrWhiteSpace(tcRuta) ? _Rutaservidor : tcRuta;
            string lcCarpeta = string.Empty;
            string[] ldirectorios = Directory.Exists(tcRuta) ? Directory.GetDirectories(tcRuta, "*.*") : new string[0];
            if (ldirectorios.Length > 0)
            {
                lcCarpeta = (
                               from lcDirName in ldirectorios
                               select new DirectoryInfo(lcDirName) into x
                               orderby Functions._ConvertVersionToNumber(x.Name) descending
                               select x
                               ).ToList()
                               .Where(
                                   loDir => (Regex.IsMatch(loDir.Name, @"^[0-9]{4}\.[0-9]{1}\.[0-9]{1,3}$") || Regex.IsMatch(loDir.Name, @"^50\.[0-9]{4}\.[0-9]{1,3}$"))
                                   && File.Exists(Path.Combine(loDir.FullName, _FileExe))
                               )
                               .Select(loDir => loDir.Name)
                               .FirstOrDefault();
            }
            if (string.IsNullOrEmpty(lcCarpeta))
            {
                lcCarpeta = "librerias";
            }
            return lcCarpeta;
        }

        /// <summary>
        /// Reads the first row of the table named by DB.SQLDatabaseReal for tcComunes and passes
        /// its trimmed licencia, clave and clave2 columns to Criptografia._ObtenerLicencia. With no
        /// rows the result is "". The DataTable goes through Functions._DisposeDatatable before the
        /// method returns.
        /// </summary>
        public static string _ObtenerLicencia(string tcComunes)
        {
            string lcLicencia = string.Empty;
            DataTable loDatos = new DataTable();
            DB.SQLExec($"select licencia, clave, clave2 from {DB.SQLDatabaseReal(tcComunes, "CODCOM")}", ref loDatos);
            if (loDatos != null && loDatos.Rows.Count > 0)
            {
                string lclic      = Convert.ToString(loDatos.Rows[0]["licencia"]).Trim();
                string lcClave    = Convert.ToString(loDatos.Rows[0]["clave"]).Trim();
                string lcClave2   = Convert.ToString(loDatos.Rows[0]["clave2"]).Trim();

                lcLicencia = Criptografia.Criptografia._ObtenerLicencia(lclic, lcClave, lcClave2);
            }
            Functions._DisposeDatatable(loDatos);
            return lcLicencia;
        }

        /// <summary>
        /// An explicit _Licencia wins. Otherwise the fixed licence for _Sabor ("1" by default) is
        /// used, and an unknown _Sabor gives "".
        /// </summary>
        public static string _ObtenerLicenciaInstal()
        {
            if (!string.IsNullOrWhiteSpace(_Licencia))
            {
                return _Licencia;
            }
            var lcLicencia = "";
            if (_dicLicencias.ContainsKey(_Sabor))
            {
                lcLicencia = _dicLicencias[_Sabor];
            }
            return lcLicencia;
        }

        /// <summary>
        /// Needs at least eight characters because it reads positions 2 to 7; empty or shorter
        /// licences return "". The result is a fixed prefix, then the three characters from
        /// position 5, "&amp;", then the three from position 2. For "ABCDEFGH" the part after the
        /// prefix is "FGH&amp;CDE".
        /// </summary>
        public static string _ObtenerPasswordSql(string tcLicencia = "")
        {
            string lcLicencia = !string.IsNullOrWhiteSpace(tcLicencia) ? tcLicencia : _ObtenerLicenciaInstal();
            if (string.IsNullOrWhiteSpace(lcLicencia) || lcLicencia.Length < 8)
            {
                return "";
            }

            lcLicencia = "<sql-password-prefix>" + lcLicencia.Substring(5, 3) + "&" + lcLicencia.Substring(2, 3);
            return lcLicencia;
        }

        /// <summary>
        /// Overwrites the message of an existing key instead of failing on the duplicate.
        /// </summary>
        public static void _GuardarMensajeLog(string tcClave, string tcMsg)
        {
            if (_dicMensajesLog.ContainsKey(tcClave))
            {
                _dicMensajesLog[tcClave] = tcMsg;
            }
            else
            {
                _dicMensajesLog.Add(tcClave, tcMsg);
            }
        }

        /// <summary>
        /// Returns "" for a key never saved.
        /// </summary>
        public static string _ObtenerMensajeLog(string tcClave)
        {
            return _dicMensajesLog.ContainsKey(tcClave) ? _dicMensajesLog[tcClave] : "";
        }

        /// <summary>
        /// On an install run only nocompatible has text, and every other type falls through to
        /// "Mensaje no definido". On an update run all five types have text, and terminalesnotifica
        /// and versionincorrectanotifica give identical texts.
        /// </summary>
        public static string _GetMessage(eTipoMensaje tcTipo)
        {
            string lcMensaje = "Mensaje no definido";
            if (_AssemblyTipo == TipoProceso.Instalar)
            {
                switch (tcTipo)
                {
                    case eTipoMensaje.nocompatible:
                        lcMensaje = "No es posible instalar " + _NombreProducto + "." + Environment.NewLine + "La versión de Windows de este ordenador no es compatible con " + _NombreProducto + "." + Environment.NewLine + Environment.NewLine + "Solo es posible instalar " + _NombreProducto + " en ordenadores con una versión de Windows igual o superior a Windows 10 o Windows Server 2016.";
                        break;
                }
            }
            else
            {
                switch (tcTipo)
                {
                    case eTipoMensaje.nocompatible:
                        lcMensaje = "No es posible actualizar " + _NombreProducto + "." + Environment.NewLine + "La versión de Windows de este ordenador no es compatible con " + _NombreProducto + "." + Environment.NewLine + Environment.NewLine + "Para poder actualizar " + _NombreProducto + " debe actualizar la versión de Windows del ordenador a una versión igual o superior a Windows 10 o Windows Server 2016.";
                        break;
                    case eTipoMensaje.terminales:
                        lcMensaje = "Se han detectado ordenadores desde los que se accede a " + _NombreProducto + " que no son compatibles con la aplicación.";
                        break;
                    case eTipoMensaje.terminalesnotifica:
                        lcMensaje = "No se ha podido actualizar " + _NombreProducto + ", ejecute el proceso de actualización manualmente para más información." + Environment.NewLine + Environment.NewLine + "Ejecute el fichero " + _FicheroActualizaExe + " en el terminal de " + _NombreProducto + ".";
                        break;
                    case eTipoMensaje.versionincorrecta:
                        lcMensaje = "Su versión de " + _NombreProducto + " es anterior a 50.7740.3." + Environment.NewLine + "Como paso previo para revisar la compatibilidad de sus ordenadores con la última versión, por lo que necesita actualizar primero a la versión 50.7800";
                        break;
                    case eTipoMensaje.versionincorrectanotifica:
                        lcMensaje = "No se ha podido actualizar " + _NombreProducto + ", ejecute el proceso de actualización manualmente para más información." + Environment.NewLine + Environment.NewLine + "Ejecute el fichero " + _FicheroActualizaExe + " en el terminal de " + _NombreProducto + ".";
                        break;
                }
            }
            return lcMensaje;
        }

        /// <summary>
        /// The dictionary is filled on the first call only. A missing key returns "" instead of
        /// null.
        /// </summary>
        public static object _GetValueGlobal(string tcKey)
        {
            if (_diccionarioGlobal == null)
            {
                CargarDiccionarioGlobal();
            }
            if (_diccionarioGlobal != null && _diccionarioGlobal.ContainsKey(tcKey))
            {
                return _diccionarioGlobal[tcKey];
            }
            return "";
        }

        /// <summary>
        /// Exact, case-sensitive match against the list read from the oldpass resource.
        /// </summary>
        public static bool _IsPasswordOld(string tcPass)
        {
            return _ListOldPass.Contains(tcPass);
        }

        /// <summary>
        /// Falls back to _Licencia when no argument is given. A licence counts as demo if it is
        /// empty, contains "DEMO" in any case, or equals one of the _dicLicencias values ignoring
        /// case and surrounding spaces. So with no argument and no _Licencia set, the answer is
        /// always true.
        /// </summary>
        public static bool _IsLicenciaDemo(string tcLicencia = "")
        {
            tcLicencia = string.IsNullOrWhiteSpace(tcLicencia) ? _Licencia : tcLicencia;
            return string.IsNullOrWhiteSpace(tcLicencia) || tcLicencia.ToUpper().Contains("DEMO") || (_dicLicencias.Where(x => x.Value.ToUpper().Trim() == tcLicencia.ToUpper().Trim()).Count() > 0);
        }

        /// <summary>
        /// The WS address is the base from Functions._GetEntornoServices with "WS/" appended
        /// directly, with no separator inserted.
        /// </summary>
        private static void CargarDiccionarioGlobal()
        {
            _diccionarioGlobal = new Dictionary<string, object>();
            string lcServices = Functions._GetEntornoServices();
            _diccionarioGlobal.Add("wc_ServicesPrivolia", lcServices);
            string lcServicesWS = lcServices + "WS/";
            _diccionarioGlobal.Add("wc_ServicesPrivolia_WS", lcServicesWS);
            _diccionarioGlobal.Add("wc_ServicesPrivolia_WS_User", "S50");
            _diccionarioGlobal.Add("wc_ServicesPrivolia_WS_Pass", "<ws-password>");
        }

        private static void CargarDatosActualizar()
        {
            // An install run returns here, keeping the defaults and any caller-set values.
            if (_AssemblyTipo != TipoProceso.Actualizar)
            {
                return;
            }
            string lcCarpeta = Functions._GetFolderName();
            // The terminal path comes from the [rutaterminal] entry of install.ini in the running
            // folder, falling back to that folder. It is blanked when
            // Functions._CheckRutaTerminalFicheros rejects it, and the steps below then receive
            // the empty path.
            _Rutaterminal = Functions._AddBS(Functions.LeerConfigIni("[rutaterminal]", lcCarpeta, "install.ini"));
            _Rutaterminal = string.IsNullOrWhiteSpace(_Rutaterminal) ? lcCarpeta : _Rutaterminal;
            if (!Functions._CheckRutaTerminalFicheros(_Rutaterminal))
            {
                _Rutaterminal = "";
            }

            string lcValor = "";
            Functions._GetLabelConfig(_Rutaterminal, "[SERVIDOR]", true, ref lcValor);
            // The server path is whatever [SERVIDOR] yields from the terminal configuration, an
            // empty value included.
            _Rutaservidor = lcValor;

            // In automatic mode an install path already given is kept. Otherwise it is looked up
            // from the terminal path, then from the running folder, and finally the running folder
            // itself is used if Functions._EsRutaCd accepts it.
            if (!_Automatic || string.IsNullOrWhiteSpace(_Rutainstall))
            {
                lcValor = "";
                Functions._GetRutaCD(_Rutaterminal, ref lcValor);
                if (string.IsNullOrWhiteSpace(lcValor))
                {
                    Functions._GetRutaCD(lcCarpeta, ref lcValor);
                }
                if (string.IsNullOrWhiteSpace(lcValor) && Functions._EsRutaCd(lcCarpeta))
                {
                    lcValor = lcCarpeta;
                }
                _Rutainstall = lcValor;
            }

            if (!_Automatic)
            {
                // Local only when an install path was found and the terminal path is empty; any
                // terminal path, or no install path, gives Internet. Automatic runs keep the
                // origin they were given.
                _Origen = string.IsNullOrWhiteSpace(_Rutainstall) || !string.IsNullOrWhiteSpace(_Rutaterminal) ? TipoOrigen.Internet : TipoOrigen.Local;
            }

            lcValor = "";
            Functions._GetLabelConfig(_Rutaterminal, "[ACT_COPIASEG]", false, ref lcValor);
            // "SI" turns the backup on and "NO" turns it off, both ignoring case and spaces; any
            // other non-empty value keeps the current setting. For "no", the first line leaves the
            // value as it is and the second sets it to false.
            if (!string.IsNullOrWhiteSpace(lcValor))
            {
                _CopiaSeguridad = lcValor.ToUpper().Trim() == "SI" || _CopiaSeguridad;
                _CopiaSeguridad = lcValor.ToUpper().Trim() != "NO" && _CopiaSeguridad;
            }
        }

        private static void CargarDiccionarios()
        {
            // Starting from a new dictionary means calling this again after changing the
            // application type drops stale entries. Only Zallavia gets entries.
            _dicTextos = new Dictionary<string, string>();
            if (_TipoAplicacionActualizacion == TipoAplicacionActualizacion.Zallavia)
            {
                _dicTextos.Add("actualizar", "migrar");
                _dicTextos.Add("Actualizar", "Migrar");
                _dicTextos.Add("actualización", "migración");
                _dicTextos.Add("Actualización", "Migración");
                _dicTextos.Add("actualizarán", "migrarán");
                _dicTextos.Add("actualizará", "migrará");
                _dicTextos.Add("actualizado", "migrado");
            }
        }

        /// <summary>
        /// Tries three sources in order: the fixed list below, names from the update folder's
        /// binding redirects, then a resource embedded in this assembly. Files are loaded from
        /// librerias inside _RutaDllsUpdate, or from a relative librerias_net folder when
        /// _RutaDllsUpdate is empty. A null return lets the runtime report the load failure.
        /// </summary>
        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Dictionary<string, string> loLibrerias = new Dictionary<string, string>();
            loLibrerias.Add("System.Runtime.CompilerServices.Unsafe", "System.Runtime.CompilerServices.Unsafe.dll");
            string lcRuta = !string.IsNullOrWhiteSpace(_RutaDllsUpdate) ? Path.Combine(_RutaDllsUpdate, "librerias") : "librerias_net";
            AssemblyName loAssemblyName = new AssemblyName(args.Name);

            foreach (KeyValuePair<string, string> loLibreria in loLibrerias)
            {
                if (loAssemblyName.Name.Equals(loLibreria.Key))
                {
                    return Assembly.LoadFrom(Path.Combine(lcRuta, loLibreria.Value));
                }
            }

            // Only names listed in the config's binding redirects are loaded from disk here. The
            // two names checked below are executables, so their files end in ".exe" instead of
            // ".dll".
            GetAssemblys();
            if (_dicAssemblys.ContainsKey(loAssemblyName.Name))
            {
                string lcFichero = loAssemblyName.Name == "sage.50" || loAssemblyName.Name == "sage.es.s50.progressbar" ? loAssemblyName.Name + ".exe" : loAssemblyName.Name + ".dll";
                return Assembly.LoadFrom(Path.Combine(lcRuta, lcFichero));
            }

            // Embedded resources are matched by how their name ends, so a library is found
            // whatever namespace prefix the resource name carries. The first match wins, and its
            // bytes are loaded from memory.
            string lcDll = loAssemblyName.Name + ".dll";
            string lcRecurso = EmbeddedLibraries.FirstOrDefault(x => x.EndsWith(lcDll));
            if (lcRecurso == null)
            {
                return null;
            }

            using (Stream loStream = ExecutingAssembly.GetManifestResourceStream(lcRecurso))
            {
                byte[] laBytes = new byte[loStream.Length];
                loStream.Read(laBytes, 0, laBytes.Length);
                return Assembly.Load(laBytes);
            }
        }

        /// <summary>
        /// True when tcDestino starts with tcOrigen ignoring case. For example,
        /// "actualizarprivolia.exe" matches the prefix "ActualizarPrivolia".
        /// </summary>
        private static bool CompareNameFile(string tcOrigen, string tcDestino)
        {
            return tcDestino.ToLower().StartsWith(tcOrigen.ToLower());
        }

        /// <summary>
        /// Acts only when the value contains a space: it keeps the part before the first space, and
        /// if that part is nine characters with ".0." at positions 2 to 4, the "0." is removed. So
        /// "50.0.7740 x" becomes "50.7740", while a value with no space, even "50.0.7740", is
        /// returned unchanged.
        /// </summary>
        private static string FormatearVersionAnterior(string tcVersion)
        {
            if (!string.IsNullOrWhiteSpace(tcVersion) && tcVersion.IndexOf(" ") >= 0)
            {
                tcVersion = tcVersion.Substring(0, tcVersion.IndexOf(" ")).Trim();
                if (tcVersion.Length == 9 && tcVersion.Substring(2, 3) == ".0.")
                {
                    tcVersion = tcVersion.Substring(0, 3) + tcVersion.Substring(5, 4);
                }
            }
            return tcVersion;
        }

        /// <summary>
        /// Returns early without _RutaDllsUpdate or when entries already exist, so the file is
        /// parsed once. A read that ends with no entries is retried on the next resolve.
        /// </summary>
        private static void GetAssemblys()
        {
            if (string.IsNullOrWhiteSpace(_RutaDllsUpdate))
            {
                return;
            }
            if (_dicAssemblys != null && _dicAssemblys.Count > 0)
            {
                return;
            }

            _dicAssemblys = new Dictionary<string, string>();
            // Any error, such as a missing attribute or malformed XML, ends the read. Entries
            // added before the error are kept.
            try
            {
                // The config file of the application executable in the update folder's librerias
                // subfolder.
                string lcConfig = Path.Combine(_RutaDllsUpdate, "librerias", "sage.50.exe.config");
                if (!File.Exists(lcConfig))
                {
                    return;
                }

                XmlDocument loXml = new XmlDocument();
                // With XmlResolver set to null, Load does not fetch external DTDs or entities
                // referenced by the file.
                loXml.XmlResolver = null;
                loXml.Load(lcConfig);
                XmlNode loRuntime = loXml.SelectSingleNode("configuration/runtime");
                if (loRuntime == null)
                {
                    return;
                }

                // Walks runtime/assemblyBinding/dependentAssembly and records each assembly name
                // that has both an identity and a bindingRedirect newVersion. When a name appears
                // more than once, the first entry wins.
                foreach (XmlNode loBinding in loRuntime.ChildNodes)
                {
                    if (loBinding.Name != "assemblyBinding")
                    {
                        continue;
                    }
                    foreach (XmlNode loDependent in loBinding.ChildNodes)
                    {
                        if (loDependent.Name != "dependentAssembly")
                        {
                            continue;
                        }
                        string lcNombre = string.Empty;
                        string lcPublicKeyToken = string.Empty;
                        string lcOldVersion = string.Empty;
                        string lcNewVersion = string.Empty;
                        foreach (XmlNode loNodo in loDependent.ChildNodes)
                        {
                            if (loNodo.Name == "assemblyIdentity")
                            {
                                lcNombre = loNodo.Attributes["name"].Value;
                                lcPublicKeyToken = loNodo.Attributes["publicKeyToken"].Value;
                            }
                            else if (loNodo.Name == "bindingRedirect")
                            {
                                lcOldVersion = loNodo.Attributes["oldVersion"].Value;
                                lcNewVersion = loNodo.Attributes["newVersion"].Value;
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(lcNombre) && !string.IsNullOrWhiteSpace(lcNewVersion) && !_dicAssemblys.ContainsKey(lcNombre))
                        {
                            _dicAssemblys.Add(lcNombre, lcNewVersion);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Holder of the company and database choices for an install. Only _Empresa ("01") and
        /// _dicBds (empty) start with values; _AddonsBase and the dates stay null until assigned.
        /// </summary>
        public class InstalarParams
        {
            private string _cBdComunes = "";
            private string _cBdGestion = "";
            private string _cEjerNuevo = "";
            private string _cSufijo = "";
            private DateTime? _dFechaIniEjer;
            private DateTime? _dFechaFinEjer;
            private string _cEmpresa = "01";
            private List<ClassAddon> lstAddonsBase;
            private Dictionary<string, string> dicBds = new Dictionary<string, string>();
            private string _cGrupoEmpresa = "";

            public string _BdComunes { get => _cBdComunes; set => _cBdComunes = value; }
            public string _BdGestion { get => _cBdGestion; set => _cBdGestion = value; }
            public string _EjerNuevo { get => _cEjerNuevo; set => _cEjerNuevo = value; }
            public string _Sufijo { get => _cSufijo; set => _cSufijo = value; }
            public DateTime? _FechaIniEjer { get => _dFechaIniEjer; set => _dFechaIniEjer = value; }
            public DateTime? _FechaFinEjer { get => _dFechaFinEjer; set => _dFechaFinEjer = value; }
            public string _Empresa { get => _cEmpresa; set => _cEmpresa = value; }
            public List<ClassAddon> _AddonsBase { get => lstAddonsBase; set => lstAddonsBase = value; }
            public Dictionary<string, string> _dicBds { get => dicBds; set => dicBds = value; }
            public string _GrupoEmpresa { get => _cGrupoEmpresa; set => _cGrupoEmpresa = value; }
        }
    }
}
