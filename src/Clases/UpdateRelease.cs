/*
 * Checks for and applies a newer release through an update class loaded at run time, then reports
 * whether the version changed. _Execute runs the steps in a fixed order. Preparar clears a
 * database variable in each group's common database for applicable updates. Configurar copies the
 * FTP library folder setting to the terminal config.ini and records the current executable
 * version. GetNewVersion loads the update class and runs its server and terminal updates, and
 * GetVersion compares the version before and after.
 */
using Microsoft.VisualBasic;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Instalador.Clases
{

    public class UpdateRelease : VerificarBase
    {
        /// <summary>
        /// Cache of the executable assembly and its lowercased type names, filled by
        /// CargarAssemblyExe and read by ExistTypeExeAssembly.
        /// </summary>
        private Assembly _assemblyExe;
        private System.Collections.Generic.List<string> _listTypesExe;

        string _FolderCd = string.Empty;
        string _RutaServidor = string.Empty;
        string _RutaTerminal = string.Empty;
        string _Version = string.Empty;
        /// <summary>
        /// Library file and full class name of the update entry point. The class is first looked
        /// for among the executable's own types, and the DLL is loaded only when it is not found
        /// there.
        /// </summary>
        string _UpdateLibreria = "Sage.ES.S50.S50Update.dll";
        string _UpdateClase = "Sage.ES.S50.S50Update.Classes.S50UpdateLibrary";

        #region PUBLIC
        public UpdateRelease(string tcFolderCd, string tcRutaServidor, string tcRutaTerminal) : base()
        {
            _FolderCd = tcFolderCd;
            _RutaServidor = tcRutaServidor;
            _RutaTerminal = tcRutaTerminal;
        }

        /// <summary>
        /// Returns true only when GetNewVersion reports that the terminal libraries were updated.
        /// Only then is the new version read and logged.
        /// </summary>
        public bool _Execute()
        {
            Preparar();
            Configurar();
            if (GetNewVersion())
            {
                GetVersion();
                return true;
            }
            return false;
        }
        #endregion PUBLIC

        #region PRIVATE 
        private void Preparar()
        {
            // The MIDP variable is removed from every group's common database, but only for
            // Privolia updates that have an assembly type.
            if (Params._AssemblyTipo == TipoProceso.Actualizar && Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Privolia)
            {
                foreach (GrupoDetalle loGrupo in Params._GruposDetalle)
                {
                    DB._DeleteDbVariable(Params._VariableMIDP, loGrupo._comunes);
                }
            }
        }
        private void Configurar()
        {
            // The section key is tried in lowercase, then in uppercase. It is copied to the
            // terminal config.ini only when that file already exists there.
            string lcRutaCarpetaFtp = Functions.LeerConfigIni("[ftp_librerias]", "", Params._FileInterno);
            if (string.IsNullOrWhiteSpace(lcRutaCarpetaFtp))
            {
                lcRutaCarpetaFtp = Functions.LeerConfigIni("[FTP_LIBRERIAS]", "", Params._FileInterno);
            }
            string lcRutaActual = _RutaTerminal;
            string lcFichero = "config.ini";

            if (!string.IsNullOrWhiteSpace(lcRutaCarpetaFtp))
            {
                if (File.Exists(Path.Combine(lcRutaActual, lcFichero)))
                {
                    Functions.GuardarConfigIni("[FTP_LIBRERIAS]", lcRutaCarpetaFtp, lcRutaActual, lcFichero);
                    Functions._SaveLog(Params._LogFile, "Carpeta FTP: " + lcRutaCarpetaFtp, false, true);
                }
            }
            // Captures the server executable version before any update, for GetVersion to compare
            // against.
            _Version = GetVersionFile();
        }
        /// <summary>
        /// Returns the executable's own assembly when it contains the requested class. Otherwise it
        /// loads the named DLL from tcRuta, and returns null after logging when the file is missing
        /// or fails to load.
        /// </summary>
        private Assembly GetAssembly(string tcRuta, string tcClase, string tcFichero)
        {
            Assembly loAssembly = null;
            CargarAssemblyExe(tcRuta);
            if (ExistTypeExeAssembly(tcClase))
            {
                return _assemblyExe;
            }

            string lcRutaFichero = Path.Combine(tcRuta, tcFichero);
            if (!File.Exists(lcRutaFichero))
            {
                Functions._SaveLog(Params._LogFile, "No existe la librería " + lcRutaFichero + ". No se comprobarán actualizaciones.", false, true);
                return null;
            }
            try
            {
                loAssembly = Assembly.LoadFrom(lcRutaFichero);
            }
            catch (Exception loEx)
            {
                Functions._SaveLog(Params._LogFile, "Se ha producido un error al cargar la librería " + lcRutaFichero + " ( " + loEx.Message + ").", false, true, eTiposAviso.Aviso);
                return null;
            }
            return loAssembly;
        }
        /// <summary>
        /// Type names are lowercased and deduplicated. If GetTypes throws, the list stays empty and
        /// the error is logged.
        /// </summary>
        private void CargarAssemblyExe(string tcRuta)
        {
            _assemblyExe = Functions._LoadAssemblyFrom(Path.Combine(tcRuta, Params._FileExe));
            if (_assemblyExe != null)
            {
                _listTypesExe = new System.Collections.Generic.List<string>();
                if (_assemblyExe != null)
                {
                    try
                    {
                        _listTypesExe = _assemblyExe.GetTypes().AsEnumerable().Select(xy => xy.FullName.ToString().ToLower()).Distinct().ToList();
                    }
                    catch (Exception ex)
                    {
                        Functions._SaveLog(Params._LogFile, "Error al cargar los tipos del fichero " + Params._FileExe + " (" + ex.Message + ").", false, true, eTiposAviso.Aviso);
                    }
                }
            }
        }
        /// <summary>
        /// Matching is done on lowercased names, so a class name in any letter case matches. A
        /// missing or empty list gives false.
        /// </summary>
        private bool ExistTypeExeAssembly(string tcTipo)
        {
            if (_listTypesExe != null && _listTypesExe.Any())
            {
                return _listTypesExe.Contains(tcTipo.ToLower());
            }
            return false;
        }
        /// <summary>
        /// The update object is created with the terminal and server paths and used through
        /// dynamic, so its members are bound at run time. The temporary update folders under the
        /// server's librerias are removed whatever happened. The terminal step runs only when
        /// _IsVersionLower(7830) is false and an object was created. The returned lbError becomes
        /// true only when that step succeeds.
        /// </summary>
        private bool GetNewVersion()
        {
            bool lbError = false;
            dynamic loObj = null;
            string lcRuta = Path.Combine(new string[] { Path.Combine(_FolderCd, "librerias_net") });
            object[] parametersUp = new object[2];
            parametersUp[0] = _RutaTerminal;
            parametersUp[1] = _RutaServidor;

            try
            {
                Assembly loAssembly = GetAssembly(lcRuta, _UpdateClase, _UpdateLibreria);
                if (loAssembly != null)
                {
                    Type loType = loAssembly.GetType(_UpdateClase);
                    if (loType != null)
                    {
                        loObj = Activator.CreateInstance(loType, parametersUp);
                        if (loObj != null)
                        {
                            // Date validation is turned off before UpdateServer runs.
                            loObj.MustValidateDate = false;
                            loObj.UpdateServer();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Functions._SaveLog(Params._LogFile, "Se ha producido un error al comprobar actualizaciones (" + ex.Message + ").", false, true, eTiposAviso.Aviso);
                lbError = false;
            }
            Functions._EliminarCarpeta(Path.Combine(_RutaServidor, "librerias", "update.temp"));
            Functions._EliminarCarpeta(Path.Combine(_RutaServidor, "librerias", "update.zip"));

            if (!Functions._IsVersionLower(7830) && (loObj != null))
            {
                try
                {
                    loObj.UpdateTerminalLibrerias();
                    lbError = true;
                    Functions._SaveLog(Params._LogFile, "Se ha actualizado el terminal", false, true);
                }
                catch (Exception ex)
                {
                    Functions._SaveLog(Params._LogFile, "Se ha producido un error al actualizar el terminal (" + ex.Message + ").", false, true, eTiposAviso.Aviso);
                    lbError = false;
                }
            }
            return lbError;
        }
        /// <summary>
        /// Logs the new version and stores it in Params._VersionRelease only when it differs from
        /// the version captured in Configurar, ignoring case and surrounding spaces. An empty
        /// reading counts as no update.
        /// </summary>
        private void GetVersion()
        {
            string lcVersion = GetVersionFile();
            if (!string.IsNullOrWhiteSpace(lcVersion))
            {
                if (_Version.ToLower().Trim() != lcVersion.ToLower().Trim())
                {
                    Functions._SaveLog(Params._LogFile, "Actualizado a la versión: " + lcVersion, false, true);
                    Params._VersionRelease = lcVersion;
                }
                else
                {
                    Functions._SaveLog(Params._LogFile, "No se han encontrado actualizaciones.", false, true);
                }
            }
            else
            {
                Functions._SaveLog(Params._LogFile, "No se han encontrado actualizaciones.", false, true);
            }
        }
        /// <summary>
        /// Reads the file version of the executable in the server library folder, and returns an
        /// empty string when that file does not exist.
        /// </summary>
        private string GetVersionFile()
        {
            string lcVersion = string.Empty;
            string lcFile = Path.Combine(Path.Combine(_RutaServidor, Params._ObtenerCarpetaLibreriasServidor()), Params._FileExe);
            if (File.Exists(lcFile))
            {
                lcVersion = Functions._GetFileVersion(lcFile);
            }
            return lcVersion;
        }
        #endregion PRIVATE
    }
}
