/*
 * Shared helpers for the installer: each call writes log lines, reads or writes ini-style label
 * files, copies, unpacks and deletes files, checks install folders, runs external programs,
 * queries the registry, probes the network, compares versions or works out the edition from the
 * executable name. Most helpers catch their own exceptions and report failure as false, "" or
 * null, leaving the reason in the shared _MsgError field, so callers check the result first and
 * read the message right after. Many of them also read settings from Params, such as file names,
 * folders and the detected versions, so those must be set before the path, version and trial
 * checks are used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace Instalador.Clases
{
    /// <summary>
    /// Funciones de uso general del instalador: log, ficheros, config.ini, procesos, versiones y licencias.
    /// El texto del último fallo queda en _MsgError.
    /// </summary>
    public static class Functions
    {
        public enum OpcionInstal { No, Servidor, Terminal, Addon, Avanzado }

        /// <summary>
        /// Sabor del producto. El valor entero es el código de Params._Sabor.
        /// </summary>
        public enum OpcionSabor
        {
            /// <summary>
            /// No has an empty Description, so _GetEnumDescription returns "" for it and looking up
            /// "" by description resolves to No.
            /// </summary>
            [Description("")]
            No = 0,
            [Description("Premium")]
            Premium = 1,
            [Description("Standard")]
            Standard = 2,
            [Description("Essential")]
            Essential = 3,
            [Description("Asesor")]
            Asesor = 4
        }

        /// <summary>
        /// Tipo de instalador, según el nombre del ejecutable (InstalarPrivolia_trial_p, InstalarPrivolia_trialpartner_a, ...).
        /// </summary>
        public enum TipoInstal { Normal, Trial, TrialPartner }

        /// <summary>
        /// This field is shared by every helper. A failing method writes its reason here and
        /// returns false, "" or null, while successful calls leave it untouched. The value
        /// therefore only describes the latest failure and should be read straight after the
        /// failing call, before another helper overwrites it.
        /// </summary>
        public static string _MsgError = "";

        /// <summary>
        /// Registry path under HKLM that VersionWindows reads and that _RequisitosVersionSO uses as
        /// a check that the key exists.
        /// </summary>
        private const string _cVersionWindowsKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
        /// <summary>
        /// Base registry path for the framework checks: _CheckFramework appends a subkey such as
        /// "v3.5", and _GetFrameworkInstalled appends "v4\Full".
        /// </summary>
        private const string _cFrameworkKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP";
        /// <summary>
        /// Uninstall list that _GetProgramInstalled scans in both the 64-bit and the 32-bit
        /// registry views; a subkey name found there is the tag that _UninstallMSI receives.
        /// </summary>
        private const string _cUninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string _cServicesUrl = "https://servicios.example/";

        #region Log y mensajes
        /// <summary>
        /// Añade una línea al log. Con aviso (AVISO/ERROR) la línea se guarda también en GestionMensajes.
        /// </summary>
        public static void _SaveLog(string tcFile, string tcTexto, bool tlError = false, bool tlFechaHora = true, eTiposAviso teAviso = eTiposAviso.SinAviso)
        {
            // Taking the time once keeps the stored message and the file line on the same
            // timestamp.
            DateTime ldAhora = DateTime.Now;
            // The message store is updated before the file check, so it gets the text even when no
            // log file is given or the file write later fails.
            GestionMensajes._AddMensaje(ldAhora, tcTexto, teAviso);
            if (string.IsNullOrWhiteSpace(tcFile))
            {
                return;
            }

            // The line is an optional "day/month/year hour:minute:second - " stamp, then a prefix,
            // then the text. A notice level other than SinAviso wins over tlError and adds its
            // Description plus ": ". "ERROR: " appears only when there is no notice and tlError is
            // true. SinAviso with tlError false gives just the stamp and the text.
            string lcLinea = (tlFechaHora ? ldAhora.ToString("dd/MM/yyyy HH:mm:ss") + " - " : "")
                + (teAviso != eTiposAviso.SinAviso ? _GetEnumDescription(teAviso) + ": " : tlError ? "ERROR: " : "")
                + tcTexto;
            try
            {
                // The log folder is created on demand. A bare file name has no folder part and is
                // written relative to the current directory.
                string lcCarpeta = Path.GetDirectoryName(tcFile);
                if (!string.IsNullOrEmpty(lcCarpeta))
                {
                    Directory.CreateDirectory(lcCarpeta);
                }
                // Each call appends one UTF-8 line. A write failure does not throw; it only sets
                // _MsgError, so logging never stops the caller.
                File.AppendAllText(tcFile, lcLinea + Environment.NewLine, Encoding.UTF8);
            }
            catch (Exception loEx)
            {
                _MsgError = loEx.Message;
            }
        }

        public static DialogResult _MessageBox(string tcMensaje, string tcTitulo = "", MessageBoxButtons teBotones = MessageBoxButtons.OK, MessageBoxIcon teIcono = MessageBoxIcon.None, MessageBoxDefaultButton teDefecto = MessageBoxDefaultButton.Button1)
        {
            // A blank title falls back to the product name from Params.
            string lcTitulo = string.IsNullOrWhiteSpace(tcTitulo) ? Params._NombreProducto : tcTitulo;
            Form loActivo = Form.ActiveForm;
            // When the active form belongs to another thread, the box is shown through Invoke so
            // that it runs on that form's UI thread and stays owned by it, and the result is
            // handed back to the calling thread.
            if (loActivo != null && loActivo.InvokeRequired)
            {
                return (DialogResult)loActivo.Invoke(new Func<DialogResult>(() => MessageBox.Show(loActivo, tcMensaje, lcTitulo, teBotones, teIcono, teDefecto)));
            }
            // With no active form the box is shown without an owner.
            return loActivo != null ? MessageBox.Show(loActivo, tcMensaje, lcTitulo, teBotones, teIcono, teDefecto) : MessageBox.Show(tcMensaje, lcTitulo, teBotones, teIcono, teDefecto);
        }

        public static void OpenUrl(string tcUrl)
        {
            try
            {
                // Process.Start with a single string goes through the shell, so a URL opens in the
                // default browser and a folder or file opens in its associated program. Errors
                // only set _MsgError.
                Process.Start(tcUrl);
            }
            catch (Exception loEx)
            {
                _MsgError = loEx.Message;
            }
        }

        /// <summary>
        /// Clic izquierdo: abre el fichero de log. Clic derecho: abre su carpeta.
        /// </summary>
        public static void _OpenFileFolderLog(EventArgs e, string tcFile)
        {
            // Nothing happens for a blank path or for a file that no longer exists.
            if (string.IsNullOrWhiteSpace(tcFile) || !File.Exists(tcFile))
            {
                return;
            }
            // Only a right mouse button chooses the folder. Keyboard activation and any other
            // event type open the file itself.
            bool llCarpeta = e is MouseEventArgs loRaton && loRaton.Button == MouseButtons.Right;
            OpenUrl(llCarpeta ? Path.GetDirectoryName(tcFile) : tcFile);
        }
        #endregion

        #region DataTable, XML y JSON
        public static void _DisposeDatatable(DataTable tdt)
        {
            if (tdt == null)
            {
                return;
            }
            // Null tables are ignored, so the helper can also be called on tables that were never
            // created.
            tdt.Clear();
            tdt.Dispose();
        }

        /// <summary>
        /// CopyToDataTable que devuelve una tabla vacía en lugar de fallar cuando no hay filas.
        /// </summary>
        public static DataTable __CopyToDataTable(IEnumerable<DataRow> toRows)
        {
            // A null sequence counts as empty. The rows are materialised once so that the count
            // and the copy work on the same set.
            List<DataRow> loFilas = toRows == null ? new List<DataRow>() : toRows.ToList();
            // The empty result has no columns, so callers must not expect the source schema when
            // no row matched.
            return loFilas.Count == 0 ? new DataTable() : loFilas.CopyToDataTable();
        }

        /// <summary>
        /// Carga un XML de tipo VFPData (cada hijo de la raíz es una fila, y sus hijos las columnas).
        /// </summary>
        public static bool _Xml2Datatable(string tcFile, ref DataTable tdt)
        {
            try
            {
                if (!File.Exists(tcFile))
                {
                    _MsgError = "No existe el fichero " + tcFile;
                    return false;
                }
                XmlDocument loXml = new XmlDocument();
                loXml.Load(tcFile);
                // An existing table is reused: its columns and rows stay, and new rows are
                // appended. For a null table a fresh one is created and returned through the ref
                // parameter.
                tdt = tdt ?? new DataTable();
                // Only element children count, so comments and whitespace between rows are
                // skipped.
                foreach (XmlNode loFila in loXml.DocumentElement.ChildNodes.OfType<XmlElement>())
                {
                    DataRow loRow = tdt.NewRow();
                    foreach (XmlNode loCampo in loFila.ChildNodes.OfType<XmlElement>())
                    {
                        // Column names are lower-cased, and each column is created as string the
                        // first time its field appears. A field that shows up only in later rows
                        // still gets a column, and the earlier rows hold DBNull there.
                        string lcCampo = loCampo.Name.ToLower();
                        if (!tdt.Columns.Contains(lcCampo))
                        {
                            tdt.Columns.Add(lcCampo, typeof(string));
                        }
                        // Fields in one row whose lower-cased names are equal overwrite each
                        // other, and the last one wins.
                        loRow[lcCampo] = loCampo.InnerText;
                    }
                    tdt.Rows.Add(loRow);
                }
                return true;
            }
            catch (Exception loEx)
            {
                // A missing root, a parse error, an unreadable file or a column type clash all end
                // here, with the reason in _MsgError. Rows added before the error stay in the
                // table.
                _MsgError = loEx.Message;
                return false;
            }
        }

        public static bool _ConvertJsonDiccionario(string tcJson, ref Dictionary<string, object> tdic)
        {
            try
            {
                // Values that are JSON objects or arrays come back as Newtonsoft JToken instances,
                // not as nested dictionaries. The text "null" deserialises to null, which returns
                // false without setting _MsgError.
                tdic = JsonConvert.DeserializeObject<Dictionary<string, object>>(tcJson);
                return tdic != null;
            }
            catch (Exception loEx)
            {
                _MsgError = loEx.Message;
                return false;
            }
        }
        #endregion

        #region Ficheros ini: una etiqueta entre corchetes seguida de su valor en la misma línea ("[SERVIDOR]c:\ruta")
        /// <summary>
        /// A blank folder means the folder of the running executable.
        /// </summary>
        private static string RutaFichero(string tcRuta, string tcFichero)
        {
            return Path.Combine(string.IsNullOrWhiteSpace(tcRuta) ? _GetFolderName() : tcRuta, tcFichero);
        }

        public static string LeerConfigIni(string tcEtiqueta, string tcRuta, string tcFichero)
        {
            string lcFile = RutaFichero(tcRuta, tcFichero);
            if (!File.Exists(lcFile))
            {
                return "";
            }
            // The file is read with the system ANSI code page (Encoding.Default), the same
            // encoding GuardarConfigIni writes with.
            foreach (string lcLinea in File.ReadAllLines(lcFile, Encoding.Default))
            {
                string lcTrim = lcLinea.Trim();
                // Matching is by prefix and ignores case, and the first matching line wins. For
                // example, label "[SERVIDOR]" on the line "  [servidor] c:\ruta " returns
                // "c:\ruta". A label that is a prefix of a longer label also matches lines of that
                // longer label.
                if (lcTrim.StartsWith(tcEtiqueta, StringComparison.OrdinalIgnoreCase))
                {
                    return lcTrim.Substring(tcEtiqueta.Length).Trim();
                }
            }
            // A missing file and a missing label both give "", the same result as a label with an
            // empty value.
            return "";
        }

        public static bool GuardarConfigIni(string tcEtiqueta, string tcValor, string tcRuta, string tcFichero)
        {
            try
            {
                string lcFile = RutaFichero(tcRuta, tcFichero);
                // A missing file starts as an empty list and is created on write, but its folder
                // must already exist.
                List<string> loLineas = File.Exists(lcFile) ? File.ReadAllLines(lcFile, Encoding.Default).ToList() : new List<string>();
                // This uses the same prefix rule as LeerConfigIni, so the line written here is the
                // one that is later read back.
                int lnPos = loLineas.FindIndex(x => x.Trim().StartsWith(tcEtiqueta, StringComparison.OrdinalIgnoreCase));
                if (lnPos >= 0)
                {
                    // The first matching line is replaced whole, losing any leading spaces it had.
                    // Later duplicate lines are left as they are.
                    loLineas[lnPos] = tcEtiqueta + tcValor;
                }
                else
                {
                    // An unknown label is appended as a new last line.
                    loLineas.Add(tcEtiqueta + tcValor);
                }
                // The whole file is rewritten on every call.
                File.WriteAllLines(lcFile, loLineas, Encoding.Default);
                return true;
            }
            catch (Exception loEx)
            {
                _MsgError = loEx.Message;
                return false;
            }
        }

        /// <summary>
        /// Lee una etiqueta del config.ini de la carpeta. Si es una ruta, le añade la barra final y exige que exista.
        /// </summary>
        public static bool _GetLabelConfig(string tcRuta, string tcEtiqueta, bool tlEsRuta, ref string tcValor)
        {
            // tcValor is assigned only on success; on every false return the caller's value stays
            // as it was.
            if (string.IsNullOrWhiteSpace(tcRuta))
            {
                return false;
            }
            // The label is read from the file named by Params._FileConfigIni inside the given
            // folder.
            string lcValor = LeerConfigIni(tcEtiqueta, tcRuta, Params._FileConfigIni);
            if (string.IsNullOrWhiteSpace(lcValor))
            {
                return false;
            }
            if (tlEsRuta)
            {
                // A value such as "d:\datos" becomes "d:\datos\" before the existence check, so a
                // returned path always ends in a separator.
                lcValor = _AddBS(lcValor);
                if (!Directory.Exists(lcValor))
                {
                    // Only this failure sets _MsgError. A blank folder argument or a missing or
                    // empty label returns false with no message.
                    _MsgError = "No existe la ruta " + lcValor;
                    return false;
                }
            }
            tcValor = lcValor;
            return true;
        }

        /// <summary>
        /// Verdadero cuando la etiqueta del config.ini del terminal tiene el valor dado.
        /// </summary>
        public static bool _GetLabelConfigValue(string tcEtiqueta, string tcValorDefecto)
        {
            // The label is read from the terminal folder in Params._Rutaterminal, trimmed and
            // compared ignoring case. A missing file or label gives false, and since empty values
            // already fail in _GetLabelConfig, an empty expected value never matches.
            string lcValor = "";
            return _GetLabelConfig(Params._Rutaterminal, tcEtiqueta, false, ref lcValor) && string.Equals(lcValor.Trim(), tcValorDefecto, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Ruta de instalación ([rutacd] del install.ini de la carpeta), válida sólo si es una ruta de instalación.
        /// </summary>
        public static bool _GetRutaCD(string tcRuta, ref string tcValor)
        {
            if (string.IsNullOrWhiteSpace(tcRuta))
            {
                return false;
            }
            // [rutacd] comes from the internal file (Params._FileInterno) that
            // _CreateLastInstallation writes, not from config.ini.
            string lcValor = LeerConfigIni("[rutacd]", tcRuta, Params._FileInterno);
            // The stored path is accepted only while it still holds the terminal executable, so a
            // moved or deleted installation source gives false and leaves tcValor unchanged.
            if (!_EsRutaCd(lcValor))
            {
                return false;
            }
            tcValor = _AddBS(lcValor);
            return true;
        }

        public static string _GetFolderFtp(string tcEtiqueta)
        {
            // The label is always read from the executable's own folder. The value is trimmed and
            // lower-cased, and it is "" when the file or the label is missing.
            return LeerConfigIni(tcEtiqueta, "", Params._FileInterno).Trim().ToLower();
        }
        #endregion

        #region Carpetas y ficheros
        public static string _AddBS(string tcRuta)
        {
            if (string.IsNullOrWhiteSpace(tcRuta))
            {
                return "";
            }
            // A blank input gives "" rather than a lone separator. A path that already ends in
            // either separator is kept as it is, and any other path gets a backslash: "c:\a"
            // becomes "c:\a\" while "/a/" stays the same.
            tcRuta = tcRuta.Trim();
            return tcRuta.EndsWith("\\") || tcRuta.EndsWith("/") ? tcRuta : tcRuta + "\\";
        }

        public static string _AddRemoveBar(string tcRuta, bool tlAdd = false)
        {
            if (tlAdd)
            {
                return _AddBS(tcRuta);
            }
            // Removing strips every trailing separator, so "c:\a\\" becomes "c:\a".
            return string.IsNullOrEmpty(tcRuta) ? "" : tcRuta.TrimEnd('\\', '/');
        }

        public static string _GetFolderName()
        {
            // Returns the executable's folder with a trailing backslash. It is the default folder
            // for the ini helpers and for _GetFolderFtp.
            return _AddBS(Path.GetDirectoryName(Application.ExecutablePath));
        }

        /// <summary>
        /// Carpeta base de la instalación: la carpeta padre cuando la ruta acaba en la carpeta del servidor o del terminal.
        /// </summary>
        public static string _GetRutaBase(string tcRuta)
        {
            if (string.IsNullOrWhiteSpace(tcRuta))
            {
                return "";
            }
            // Trailing separators are removed first so that the last path segment is the folder
            // name.
            string lcRuta = _AddRemoveBar(tcRuta);
            string lcNombre = lcRuta.Split('\\', '/').Last();
            // The comparison ignores case. For example, "d:\app\X\" where X equals
            // Params._Carpetaservidor becomes "d:\app\". Any other last segment leaves the path
            // unchanged apart from the final backslash.
            if (string.Equals(lcNombre, Params._Carpetaservidor, StringComparison.OrdinalIgnoreCase) || string.Equals(lcNombre, Params._Carpetaterminal, StringComparison.OrdinalIgnoreCase))
            {
                // Cutting off only the name keeps the separator before it, so the result is the
                // parent folder.
                lcRuta = lcRuta.Substring(0, lcRuta.Length - lcNombre.Length);
            }
            return _AddBS(lcRuta);
        }

        /// <summary>
        /// Crea la carpeta (una temporal nueva cuando no se indica) y devuelve su ruta; "" si falla.
        /// </summary>
        public static string _CreateFolderTemp(string tcFolder)
        {
            try
            {
                // A blank argument creates a uniquely named folder under the user's temp folder. A
                // folder that already exists is not an error. The returned path has no trailing
                // separator.
                string lcFolder = string.IsNullOrWhiteSpace(tcFolder) ? Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) : tcFolder;
                Directory.CreateDirectory(lcFolder);
                return lcFolder;
            }
            catch (Exception loEx)
            {
                _MsgError = loEx.Message;
                return "";
            }
        }

        public static bool _EliminarCarpeta(string tcFolder)
        {
            try
            {
                if (Directory.Exists(tcFolder))
                {
                    // Deletion is recursive. A folder that does not exist counts as success.
                    // Failures such as locked files return false with the reason in _MsgError.
                    Directory.Delete(tcFolder, true);
                }
                return true;
            }
            catch (Exception loEx)
            {
                _MsgError = loEx.Message;
                return false;
            }
        }

        public static bool _EliminarFichero(string tcFile)
        {
            try
            {
                // A file that does not exist also counts as deleted.
                if (File.Exists(tcFile))
                {
                    File.Delete(tcFile);
                }
                return true;
            }
            catch (Exception loEx)
            {
                _MsgError = loEx.Message;
                return false;
            }
        }

        public static bool _DirectorioExiste(string tcRuta)
        {
            // Blank paths are rejected before the file system is touched.
            return !string.IsNullOrWhiteSpace(tcRuta) && Directory.Exists(tcRuta);
        }

        public static bool _CopyFile(string tcOrigen, string tcDestino, bool tlSobreescribir = true, bool tlMensaje = false)
        {
            try
            {
                // The destination folder is created first, so a copy into a new folder tree works.
                string lcCarpeta = Path.GetDirectoryName(tcDestino);
                if (!string.IsNullOrEmpty(lcCarpeta))
                {
                    Directory.CreateDirectory(lcCarpeta);
                }
                File.Copy(tcOrigen, tcDestino, tlSobreescribir);
                return true;
            }
            catch (Exception loEx)
            {
                // The message names the source file. With tlMensaje the user also sees it in a
                // box; otherwise only _MsgError holds it.
                _MsgError = "No se ha podido copiar el fichero " + tcOrigen + " (" + loEx.Message + ")";
                if (tlMensaje)
                {
                    _MessageBox(_MsgError, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                return false;
            }
        }

        public static string _ReadFile(string tcFile, Encoding toEncoding = null)
        {
            try
            {
                // The system ANSI code page is the default encoding. A missing file and a read
                // error both give "", and only the read error also sets _MsgError.
                return File.Exists(tcFile) ? File.ReadAllText(tcFile, toEncoding ?? Encoding.Default) : "";
            }
            catch (Exception loEx)
            {
                _MsgError = loEx.Message;
                return "";
            }
        }

        /// <summary>
        /// Tamaño del fichero en MB; 0 si no existe.
        /// </summary>
        public static double _GetFileSize(string tcFile)
        {
            // The byte count is divided by 1024 twice: a file of 3,145,728 bytes gives 3.0.
            return File.Exists(tcFile) ? new FileInfo(tcFile).Length / 1024.0 / 1024.0 : 0;
        }

        public static string _GetFileVersion(string tcFile)
        {
            try
            {
                // Files without version information give "", as do missing or unreadable files.
                return File.Exists(tcFile) ? FileVersionInfo.GetVersionInfo(tcFile).FileVersion ?? "" : "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Ruta de un fichero de log nuevo con fecha y hora en su nombre, dentro de la carpeta (que se crea).
        /// </summary>
        public static string _GetFileLog(string tcFolder, string tcNombre = "")
        {
            // A blank folder means the system temp folder. The folder is created when missing, and
            // if creating it fails the name is combined with "" and becomes a relative path.
            string lcFolder = _CreateFolderTemp(string.IsNullOrWhiteSpace(tcFolder) ? Path.GetTempPath() : tcFolder);
            // Without a name, the executable name without its extension is used.
            string lcNombre = string.IsNullOrWhiteSpace(tcNombre) ? _GetEjecutableName() : tcNombre;
            // The stamp is year, month and day, an underscore, then hour, minute and second. Two
            // calls within the same second return the same path, so their lines land in one file.
            return Path.Combine(lcFolder, lcNombre + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".log");
        }

        /// <summary>
        /// Valor de un elemento del fichero de resultado (proceso, porcentage, error, mensaje).
        /// </summary>
        public static string _GetFileLabel(string tcContenido, string tcEtiqueta)
        {
            if (string.IsNullOrEmpty(tcContenido))
            {
                return "";
            }
            try
            {
                // The content is parsed as XML and the tag is evaluated as an XPath relative to
                // the root, so names such as "porcentage" must match exactly what
                // _CrearFicheroResultado writes. Only XmlException is caught: malformed content
                // gives "", but an invalid XPath expression still throws.
                XmlDocument loXml = new XmlDocument();
                loXml.LoadXml(tcContenido);
                XmlNode loNodo = loXml.DocumentElement.SelectSingleNode(tcEtiqueta);
                return loNodo == null ? "" : loNodo.InnerText;
            }
            catch (XmlException)
            {
                return "";
            }
        }

        /// <summary>
        /// Fichero de resultado de la instalación desatendida: paso, porcentaje, código ("0" bien, "1" error, "" en curso) y mensaje.
        /// </summary>
        public static bool _CrearFicheroResultado(string tcFile, string tcProceso, string tcPorcentaje, string tcResultado, string tcError)
        {
            try
            {
                // The document is rebuilt from scratch on each call, so the file always holds only
                // the latest step.
                XmlDocument loXml = new XmlDocument();
                XmlElement loRaiz = loXml.CreateElement("instalar");
                loXml.AppendChild(loRaiz);
                // The elements keep a fixed order under the root "instalar". Null values are
                // written as empty text.
                foreach (var loCampo in new[] { ("proceso", tcProceso), ("porcentage", tcPorcentaje), ("error", tcResultado), ("mensaje", tcError) })
                {
                    XmlElement loElemento = loXml.CreateElement(loCampo.Item1);
                    loElemento.InnerText = loCampo.Item2 ?? "";
                    loRaiz.AppendChild(loElemento);
                }
                // tcFile must include a folder part; that folder is created when missing.
                Directory.CreateDirectory(Path.GetDirectoryName(tcFile));
                loXml.Save(tcFile);
                return true;
            }
            catch (Exception loEx)
            {
                _MsgError = loEx.Message;
                return false;
            }
        }

        /// <summary>
        /// Guarda en el install.ini del terminal las rutas, la base de datos y el soporte ([rutacd], que lee el actualizador)
        /// de la última instalación.
        /// </summary>
        public static bool _CreateLastInstallation(string tcRutaServidor, string tcRutaTerminal, string tcBdComunes)
        {
            // The four writes run in this order and stop at the first failure, so a later label
            // can keep its old value while the earlier ones are already updated. All of them go to
            // the internal file in the terminal folder, where _GetRutaCD later reads [rutacd].
            return GuardarConfigIni("[rutaservidor]", tcRutaServidor, tcRutaTerminal, Params._FileInterno)
                && GuardarConfigIni("[rutaterminal]", tcRutaTerminal, tcRutaTerminal, Params._FileInterno)
                && GuardarConfigIni("[comunes]", tcBdComunes, tcRutaTerminal, Params._FileInterno)
                && GuardarConfigIni("[rutacd]", Params._Rutainstall, tcRutaTerminal, Params._FileInterno);
        }

        /// <summary>
        /// Descomprime el paquete de instalación en la carpeta destino.
        /// </summary>
        public static bool _Decompress_IC(string tcFolderTmp, string tcFileCd, string tcFolderCd)
        {
            try
            {
                // tcFileCd may be a full path to an existing file; otherwise it is taken as a name
                // inside the temporary folder.
                string lcFile = File.Exists(tcFileCd) ? tcFileCd : Path.Combine(tcFolderTmp, tcFileCd);
                // The destination is emptied first so that no files from an earlier extraction
                // remain. The result of the deletion is not checked, and extraction runs anyway.
                _EliminarCarpeta(tcFolderCd);
                // A null filter extracts every entry and recreates the archive's folder structure.
                new FastZip().ExtractZip(lcFile, tcFolderCd, null);
                return true;
            }
            catch (Exception loEx)
            {
                _MsgError = "No se ha podido descomprimir el fichero de instalación (" + loEx.Message + ")";
                return false;
            }
        }

        /// <summary>
        /// Borra las copias temporales de librerías de la actualización.
        /// </summary>
        public static void _EliminarTemporalesLibrerias()
        {
            // A fixed folder under the user's temp path is always removed, while the update folder
            // is removed only when Params names one. The results of both deletions are ignored.
            _EliminarCarpeta(Path.Combine(Path.GetTempPath(), "Sage50Addons"));
            if (!string.IsNullOrWhiteSpace(Params._RutaDllsUpdate))
            {
                _EliminarCarpeta(Params._RutaDllsUpdate);
            }
        }
        #endregion

        #region Rutas de instalación
        public static bool _CheckRutaInstall(string tcRuta)
        {
            if (string.IsNullOrWhiteSpace(tcRuta))
            {
                _MsgError = "Debe indicar la ruta de instalación.";
                return false;
            }
            // Apart from invalid characters, the path must start with a drive letter and backslash
            // ("c:\"), a UNC prefix ("\\") or a forward slash. Relative paths and forms such as
            // "c:ruta" are rejected.
            if (tcRuta.IndexOfAny(Path.GetInvalidPathChars()) >= 0 || !Regex.IsMatch(tcRuta.Trim(), @"^([a-zA-Z]:\\|\\\\|/)"))
            {
                _MsgError = "La ruta de instalación '" + tcRuta + "' no es válida.";
                return false;
            }
            // A bare drive ("c:" or "c:\") or "/" on its own is refused, while "c:\x" passes.
            if (Regex.IsMatch(tcRuta.Trim(), @"^([a-zA-Z]:\\?|/)$"))
            {
                _MsgError = "No se puede instalar en la raíz de una unidad.";
                return false;
            }
            return true;
        }

        public static bool _CheckRutaServidor(string tcRuta)
        {
            if (!_DirectorioExiste(tcRuta))
            {
                _MsgError = "No existe la ruta del servidor '" + tcRuta + "'.";
                return false;
            }
            // A server installation is recognised only by cfgclisrv.xml directly in that folder,
            // with the name compared ignoring case. Subfolders are not searched.
            if (!Directory.GetFiles(tcRuta).Any(x => string.Equals(Path.GetFileName(x), "cfgclisrv.xml", StringComparison.OrdinalIgnoreCase)))
            {
                _MsgError = "La ruta '" + tcRuta + "' no contiene una instalación de servidor.";
                return false;
            }
            return true;
        }

        public static bool _CheckRutaTerminal(string tcRuta, bool tlInstalar)
        {
            if (tlInstalar)
            {
                // When installing, only the form of the path is checked, because the folder may
                // not exist yet.
                if (!_CheckRutaInstall(tcRuta))
                {
                    // The message from _CheckRutaInstall is reused by swapping "de instalación"
                    // for "del terminal". The root-drive message has no such text and passes
                    // through unchanged, and rewording those messages also changes this one.
                    _MsgError = _MsgError.Replace("de instalación", "del terminal");
                    return false;
                }
                return true;
            }
            // For an existing installation, the folder must already hold the terminal files.
            if (!_CheckRutaTerminalFicheros(tcRuta))
            {
                _MsgError = "La ruta '" + tcRuta + "' no contiene una instalación de terminal.";
                return false;
            }
            return true;
        }

        /// <summary>
        /// La carpeta tiene el config.ini y el ejecutable del terminal.
        /// </summary>
        public static bool _CheckRutaTerminalFicheros(string tcRuta)
        {
            if (!_DirectorioExiste(tcRuta))
            {
                return false;
            }
            // File names are lower-cased once so that all three checks ignore case. Only the top
            // folder is listed.
            List<string> loFicheros = Directory.GetFiles(tcRuta).Select(x => Path.GetFileName(x).ToLower()).ToList();
            // config.ini is required together with one of the two executable names from Params.
            return loFicheros.Contains(Params._FileConfigIni.ToLower())
                && (loFicheros.Contains(Params._NombreSage50Exe.ToLower()) || loFicheros.Contains(Params._NombreProductoEw.ToLower() + ".exe"));
        }

        /// <summary>
        /// Una ruta de instalación ("CD") tiene el ejecutable del terminal en su carpeta terminal.
        /// </summary>
        public static bool _EsRutaCd(string tcRuta)
        {
            // The executable is looked for in a subfolder named "terminal" of the candidate path.
            return _DirectorioExiste(tcRuta) && File.Exists(Path.Combine(tcRuta, "terminal", Params._NombreSage50Exe));
        }
        #endregion

        #region Procesos y sistema
        public static int _CheckPrevInstance(string tcProceso)
        {
            // GetProcessesByName expects a name without ".exe", which is why the extension is
            // stripped. The count includes the calling process when the name is its own, so a
            // result above one means another instance is running.
            return Process.GetProcessesByName(Path.GetFileNameWithoutExtension(tcProceso)).Length;
        }

        public static bool IsAdministrator()
        {
            try
            {
                // Under UAC this is true only when the process runs elevated. Any failure counts
                // as not being an administrator.
                return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Ejecuta un programa y espera a que termine; tnSalida es su código de salida. Falso (y el motivo en _MsgError) si no arranca.
        /// </summary>
        public static bool _EjecutarProceso(string tcFile, string tcArgs, string tcCarpeta, out int tnSalida)
        {
            // -1 remains the exit code when the program could not be started.
            tnSalida = -1;
            try
            {
                // The program is started directly, without the shell and with no window. A bare
                // name such as "msiexec" is found through the usual executable search.
                ProcessStartInfo loInfo = new ProcessStartInfo(tcFile, tcArgs ?? "") { UseShellExecute = false, CreateNoWindow = true };
                if (!string.IsNullOrWhiteSpace(tcCarpeta))
                {
                    loInfo.WorkingDirectory = tcCarpeta;
                }
                using (Process loProceso = Process.Start(loInfo))
                {
                    // The wait has no timeout, so the caller blocks until the program exits.
                    loProceso.WaitForExit();
                    tnSalida = loProceso.ExitCode;
                }
                return true;
            }
            catch (Exception loEx)
            {
                _MsgError = "No se ha podido ejecutar '" + tcFile + "' (" + loEx.Message + ")";
                return false;
            }
        }

        /// <summary>
        /// Instala un paquete msi de la carpeta con msiexec y los argumentos dados.
        /// </summary>
        public static bool _Execute(string tcFile, string tcArgs, string tcInput)
        {
            // tcFile is the folder holding the package and tcArgs is the .msi file name; the
            // folder is also used as the working directory.
            string lcMsi = Path.Combine(tcFile, tcArgs);
            // tcInput is appended straight after the quoted path, so it must start with a space.
            // For example, folder "c:\cd", name "x.msi" and input " /qn" give /i "c:\cd\x.msi"
            // /qn.
            if (!_EjecutarProceso("msiexec", "/i \"" + lcMsi + "\"" + tcInput, tcFile, out int lnSalida))
            {
                return false;
            }
            // 3010 is accepted alongside 0. Any other code fails, with the code and the package
            // path in _MsgError.
            if (lnSalida != 0 && lnSalida != 3010)
            {
                _MsgError = "Error " + lnSalida + " al instalar " + lcMsi;
                return false;
            }
            return true;
        }

        public static bool _ExecuteAplication(string tcRuta, string tcAplicacion)
        {
            try
            {
                // The program is started through the shell in its own folder, and the call returns
                // without waiting.
                Process.Start(new ProcessStartInfo(Path.Combine(tcRuta, tcAplicacion)) { WorkingDirectory = tcRuta });
                return true;
            }
            catch (Exception loEx)
            {
                _MsgError = "No se ha podido iniciar '" + tcAplicacion + "' (" + loEx.Message + ")";
                return false;
            }
        }

        public static bool _LaunchInstal(string tcFile, string tcArgs)
        {
            // The installer runs from its own folder and is waited for. Unlike _Execute, every
            // nonzero exit code counts as failure.
            if (!_EjecutarProceso(tcFile, tcArgs, Path.GetDirectoryName(tcFile), out int lnSalida))
            {
                return false;
            }
            if (lnSalida != 0)
            {
                _MsgError = "El instalador '" + Path.GetFileName(tcFile) + "' ha terminado con el código " + lnSalida;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Desbloquea con PowerShell los ficheros descargados de la carpeta.
        /// </summary>
        public static bool _Powershell(string tcRuta)
        {
            string lcOrden = "-NoProfile -ExecutionPolicy Bypass -Command \"Get-ChildItem -LiteralPath '" + tcRuta + "' -Recurse | Unblock-File\"";
            return _EjecutarProceso("powershell.exe", lcOrden, "", out int lnSalida) && lnSalida == 0;
        }

        public static bool _UninstallMSI(string tcTag)
        {
            // tcTag goes unquoted after /x, for example an uninstall subkey name returned by
            // _GetProgramInstalled. The removal runs quietly with no restart, and only exit code 0
            // counts as success.
            return _EjecutarProceso("msiexec", "/x " + tcTag + " /qn /norestart", "", out int lnSalida) && lnSalida == 0;
        }

        /// <summary>
        /// Busca un programa instalado por su nombre en la lista de desinstalación del registro.
        /// </summary>
        public static bool _GetProgramInstalled(string tcPrograma, ref string tcName, ref string tcTag)
        {
            // The 64-bit view is searched before the 32-bit one, so on 64-bit Windows both
            // uninstall lists are seen.
            foreach (RegistryView loVista in new[] { RegistryView.Registry64, RegistryView.Registry32 })
            {
                using (RegistryKey loBase = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, loVista))
                using (RegistryKey loKey = loBase.OpenSubKey(_cUninstallKey))
                {
                    if (loKey == null)
                    {
                        continue;
                    }
                    foreach (string lcSub in loKey.GetSubKeyNames())
                    {
                        using (RegistryKey loProg = loKey.OpenSubKey(lcSub))
                        {
                            // Entries without a DisplayName are skipped. The first name that
                            // begins with tcPrograma, ignoring case, wins, so a short prefix can
                            // match another product, and the order is the registry's subkey order.
                            string lcNombre = Convert.ToString(loProg?.GetValue("DisplayName"));
                            if (!string.IsNullOrEmpty(lcNombre) && lcNombre.StartsWith(tcPrograma, StringComparison.OrdinalIgnoreCase))
                            {
                                // On a false return, both ref values are left untouched.
                                tcName = lcNombre;
                                tcTag = lcSub;
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Versión del .NET Framework instalada (por ejemplo "v3.5").
        /// </summary>
        public static bool _CheckFramework(string tcVersion)
        {
            using (RegistryKey loKey = Registry.LocalMachine.OpenSubKey(_cFrameworkKey + "\\" + tcVersion))
            {
                // Only an "Install" value of 1 counts; a missing key or value gives false.
                return loKey != null && Convert.ToInt32(loKey.GetValue("Install", 0)) == 1;
            }
        }

        /// <summary>
        /// "Framework48": .NET Framework 4.8 o superior (Release >= 528040 en NDP\v4\Full).
        /// </summary>
        public static bool _GetFrameworkInstalled(string tcFramework)
        {
            Dictionary<string, int> loReleases = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
            {
                { "Framework45", 378389 }, { "Framework46", 393295 }, { "Framework461", 394254 }, { "Framework462", 394802 },
                { "Framework47", 460798 }, { "Framework471", 461308 }, { "Framework472", 461808 }, { "Framework48", 528040 }
            };
            // Names outside this table, and null, give false without reading the registry.
            if (!loReleases.TryGetValue(tcFramework ?? "", out int lnMinimo))
            {
                return false;
            }
            using (RegistryKey loKey = Registry.LocalMachine.OpenSubKey(_cFrameworkKey + "\\v4\\Full"))
            {
                // Any Release at or above the minimum passes, so an older name such as
                // "Framework45" is also true where a later 4.x is installed.
                return loKey != null && Convert.ToInt32(loKey.GetValue("Release", 0)) >= lnMinimo;
            }
        }

        public static bool _GetWindows64bits()
        {
            return Environment.Is64BitOperatingSystem;
        }

        /// <summary>
        /// Versión de Windows del registro (Environment.OSVersion da 6.2 en Windows 10 con net48).
        /// </summary>
        private static Version VersionWindows()
        {
            // The HKLM key is preferred; without it, the runtime's own reported version is used.
            using (RegistryKey loKey = Registry.LocalMachine.OpenSubKey(_cVersionWindowsKey))
            {
                if (loKey == null)
                {
                    return Environment.OSVersion.Version;
                }
                // CurrentMajorVersionNumber and CurrentMinorVersionNumber only exist on newer
                // systems. When present they give, for example, 10.0, with the build taken from
                // CurrentBuildNumber.
                object loMajor = loKey.GetValue("CurrentMajorVersionNumber");
                object loMinor = loKey.GetValue("CurrentMinorVersionNumber");
                if (loMajor != null)
                {
                    return new Version(Convert.ToInt32(loMajor), Convert.ToInt32(loMinor ?? 0), Convert.ToInt32(loKey.GetValue("CurrentBuildNumber", 0)));
                }
                // Older systems only have CurrentVersion, a "major.minor" string such as "6.1",
                // which parses to a Version without a build number.
                return Version.TryParse(Convert.ToString(loKey.GetValue("CurrentVersion")), out Version loVersion) ? loVersion : Environment.OSVersion.Version;
            }
        }

        /// <summary>
        /// El sistema es de la plataforma dada y de la versión tnMajor (compilación tnMinor en adelante) o superior:
        /// (Win32NT, 10, 1) es Windows 10 o Windows Server 2016 en adelante.
        /// </summary>
        public static bool _RequisitosVersionSO(PlatformID tePlatform, int tnMajor, int tnMinor)
        {
            // The platform check is bypassed whenever the Windows version key exists.
            bool llWindows = Environment.OSVersion.Platform == tePlatform || Registry.LocalMachine.OpenSubKey(_cVersionWindowsKey) != null;
            // The required build is the third component: with (10, 1) the target is 10.0.1, so any
            // Windows 10 build passes, while "6.3" from an older system stays below it.
            return llWindows && VersionWindows() >= new Version(tnMajor, 0, tnMinor);
        }

        /// <summary>
        /// Windows 10 o superior.
        /// </summary>
        public static bool _RequisitivoVersionMinimaWindows()
        {
            return _RequisitosVersionSO(PlatformID.Win32NT, 10, 1);
        }

        /// <summary>
        /// Versión de SQL Server Express para este sistema: 2019 desde Windows 10, 2014 en los anteriores.
        /// </summary>
        public static void _VersionSqlserverSO(ref Sqlserver toSqlServer)
        {
            // The edition follows the Windows check: Windows 10 or later gets 2019, and anything
            // older gets 2014.
            toSqlServer._TipoSqlserver = _RequisitivoVersionMinimaWindows() ? 2019 : 2014;
            // The version folder under the SQL Server program folder is chosen along with the
            // year, so the setup log path matches the edition being installed.
            string lcVersion = toSqlServer._TipoSqlserver == 2019 ? "150" : "120";
            // The setup files are expected in a folder named "SQL" plus the year, such as
            // "SQL2019". The named instance is created on this machine, and its password comes
            // from Params.
            toSqlServer._Params = new ParamsSql
            {
                _folder = "SQL" + toSqlServer._TipoSqlserver,
                _file = "setup.exe",
                _config = "ConfigurationFile.ini",
                _folder_log_base = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Microsoft SQL Server", lcVersion, "Setup Bootstrap", "Log"),
                _SqlInstancia = Environment.MachineName + "\\PRIVOLIA",
                _SqlPassword = Params._ObtenerPasswordSql()
            };
        }

        public static string _VersionSqlserverNombre(int teTipoSqlserver)
        {
            // For example, 2019 gives "Microsoft SQL Server 2019 Express".
            return "Microsoft SQL Server " + teTipoSqlserver + " Express";
        }

        public static string _GetEntornoServices()
        {
            // Returns the fixed base address of the web services, kept in a private constant.
            return _cServicesUrl;
        }
        #endregion

        #region Red
        public static bool _InternetOk(string tcUrl)
        {
            try
            {
                HttpWebRequest loPeticion = (HttpWebRequest)WebRequest.Create(tcUrl);
                // HEAD asks for headers only, with a five-second limit.
                loPeticion.Method = "HEAD";
                loPeticion.Timeout = 5000;
                using (HttpWebResponse loRespuesta = (HttpWebResponse)loPeticion.GetResponse())
                {
                    // GetResponse throws for error status codes, so those end in the catch and
                    // return false with the reason in _MsgError.
                    return (int)loRespuesta.StatusCode < 400;
                }
            }
            catch (Exception loEx)
            {
                _MsgError = loEx.Message;
                return false;
            }
        }

        public static bool _InternetOk2(string tcUrl)
        {
            try
            {
                using (Ping loPing = new Ping())
                {
                    // The host part of the URL is pinged for up to three seconds. A malformed URL,
                    // an unknown host or a failed ping all give false.
                    return loPing.Send(new Uri(tcUrl).Host, 3000).Status == IPStatus.Success;
                }
            }
            catch (Exception loEx)
            {
                _MsgError = loEx.Message;
                return false;
            }
        }

        public static string Realizar_Peticion_Web(string tcUrl, ref string tcMsgStatus, bool tlGet)
        {
            try
            {
                HttpWebRequest loPeticion = (HttpWebRequest)WebRequest.Create(tcUrl);
                loPeticion.Method = tlGet ? "GET" : "POST";
                loPeticion.Timeout = 15000;
                // A bearer token is sent only when Params holds one.
                if (!string.IsNullOrWhiteSpace(Params._JWT))
                {
                    loPeticion.Headers.Add("Authorization", "Bearer " + Params._JWT);
                }
                if (!tlGet)
                {
                    // A POST goes out with an empty body, declared through a zero ContentLength.
                    loPeticion.ContentLength = 0;
                }
                using (HttpWebResponse loRespuesta = (HttpWebResponse)loPeticion.GetResponse())
                using (StreamReader loLector = new StreamReader(loRespuesta.GetResponseStream()))
                {
                    // On success, tcMsgStatus holds the status name, such as "OK", and the whole
                    // body is returned.
                    tcMsgStatus = loRespuesta.StatusCode.ToString();
                    return loLector.ReadToEnd();
                }
            }
            catch (Exception loEx)
            {
                // Failures, including error status codes, return "" with the exception text in
                // tcMsgStatus; _MsgError is not touched here.
                tcMsgStatus = loEx.Message;
                return "";
            }
        }
        #endregion

        #region Producto, licencia y versiones
        public static string _GetEjecutableName(bool tlConExtension = false)
        {
            // Params._AssemblyName, when set, replaces the real file name, and the trial and
            // partner checks follow that name.
            string lcExe = string.IsNullOrWhiteSpace(Params._AssemblyName) ? Path.GetFileName(Application.ExecutablePath) : Params._AssemblyName;
            return tlConExtension ? lcExe : Path.GetFileNameWithoutExtension(lcExe);
        }

        /// <summary>
        /// Identificador del socio: los dígitos tras el último "_" del nombre del ejecutable (InstalarPrivolia_12345.exe).
        /// </summary>
        public static bool _GetIdAlliance(string tcFileExe, ref string tcIdAlliance)
        {
            // Only digits at the very end, after an underscore, count: "X_12345" gives "12345",
            // while "X_trial_p" or "X_12a" give false and leave tcIdAlliance as it was.
            Match loMatch = Regex.Match(Path.GetFileNameWithoutExtension(tcFileExe ?? ""), @"_(\d+)$");
            if (!loMatch.Success)
            {
                return false;
            }
            tcIdAlliance = loMatch.Groups[1].Value;
            return true;
        }

        /// <summary>
        /// Estructura de la licencia: al menos 8 caracteres alfanuméricos y el prefijo de una edición (SZ, SW, SV, SY); un número
        /// bien formado tampoco pasa, porque aquí no se puede validar.
        /// </summary>
        public static bool _CheckLicencia(string tcLicencia)
        {
            string lcLicencia = (tcLicencia ?? "").Trim().ToUpper();
            if (string.IsNullOrEmpty(lcLicencia))
            {
                _MsgError = "Debe indicar el número de licencia.";
                return false;
            }
            if (lcLicencia.Length < 8 || !Regex.IsMatch(lcLicencia, "^[A-Z0-9]+$"))
            {
                _MsgError = "El número de licencia no es correcto.";
                return false;
            }
            if (!new[] { "SZ", "SW", "SV", "SY" }.Contains(lcLicencia.Substring(0, 2)))
            {
                _MsgError = "El número de licencia no corresponde a ninguna edición del producto.";
                return false;
            }
            // La regla que valida el número es del fabricante y no está en este código: como Criptografia._ObtenerLicencia,
            // la comprobación no deja pasar ningún número.
            _MsgError = "No se ha podido validar el número de licencia.";
            return false;
        }

        private static string SufijoInstalador(string tcTipo)
        {
            // The pattern is "_" plus the type plus "_" and a single letter at the end of the
            // executable name, ignoring case, so "X_trial_P" with "trial" gives "p".
            // "X_trialpartner_a" does not match "trial", because "partner" follows that word.
            Match loMatch = Regex.Match(_GetEjecutableName(), "_" + tcTipo + "_([a-z])$", RegexOptions.IgnoreCase);
            return loMatch.Success ? loMatch.Groups[1].Value.ToLower() : "";
        }

        public static OpcionSabor _GetSaborInstal()
        {
            // The letter is read with the pattern of the detected type. A normal installer matches
            // neither pattern and gets OpcionSabor.No.
            string lcSufijo = _GetTypeInstal() == TipoInstal.TrialPartner ? SufijoInstalador("trialpartner") : SufijoInstalador("trial");
            switch (lcSufijo)
            {
                case "p": return OpcionSabor.Premium;
                case "s": return OpcionSabor.Standard;
                case "e": return OpcionSabor.Essential;
                case "a": return OpcionSabor.Asesor;
                // Any other letter also gives No.
                default: return OpcionSabor.No;
            }
        }

        public static TipoInstal _GetTypeInstal()
        {
            // The partner pattern is tested first, and no name can match both patterns.
            if (SufijoInstalador("trialpartner") != "")
            {
                return TipoInstal.TrialPartner;
            }
            return SufijoInstalador("trial") != "" ? TipoInstal.Trial : TipoInstal.Normal;
        }

        /// <summary>
        /// Both trial kinds count as a trial installation.
        /// </summary>
        public static bool _EsInstalacionTrial()
        {
            return _GetTypeInstal() != TipoInstal.Normal;
        }

        /// <summary>
        /// Actualización lanzada por el servicio de actualización automática: sin diálogos.
        /// </summary>
        public static bool _ActualizacionLiveUpdate()
        {
            // True only for automatic runs that are not marked as visible.
            return Params._Automatic && !Params._AutomaticVisible;
        }

        public static bool _IsDTSZallavia()
        {
            return Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Zallavia;
        }

        /// <summary>
        /// Parte numérica de una versión con puntos: ("2024.7850.1", 1) da 7850; 0 si no existe.
        /// </summary>
        public static int _GetVersionPart(string tcVersion, int tnParte)
        {
            string[] laPartes = (tcVersion ?? "").Split('.');
            // Indexes out of range, including negative ones, and parts that are not numbers give
            // 0: ("2024.7850.1", 5) and ("a.b", 0) both return 0.
            return tnParte >= 0 && tnParte < laPartes.Length && int.TryParse(laPartes[tnParte], out int lnValor) ? lnValor : 0;
        }

        /// <summary>
        /// Número ordenable de una versión: cada parte ocupa cinco cifras ("50.7800.12" da 50078000012).
        /// </summary>
        public static long _ConvertVersionToNumber(string tcVersion)
        {
            long lnNumero = 0;
            // Only the first four parts count, and non-numeric parts add 0. Each step shifts the
            // total five decimal places, so "50.7800.12" goes 50, then 5007800, then 500780000012.
            // Versions with different numbers of parts land at different magnitudes ("1.2" gives
            // 100002, "1.2.0" gives 10000200000), so only versions with the same number of parts
            // compare correctly. A part of 100000 or more spills into its neighbour.
            foreach (string lcParte in (tcVersion ?? "").Split('.').Take(4))
            {
                lnNumero = lnNumero * 100000 + (long.TryParse(lcParte, out long lnParte) ? lnParte : 0);
            }
            return lnNumero;
        }

        /// <summary>
        /// Número de una versión frente a los de los procesos de versión (7830): la segunda parte en la numeración 50.NNNN;
        /// una versión 2026 o posterior va detrás de todas ellas ("2026.1.0.0" da 202600001).
        /// </summary>
        public static long _NumeroVersion(string tcVersion)
        {
            int lnMayor = _GetVersionPart(tcVersion, 0);
            // Below major 2026 only the second part counts: "50.7850.3" gives 7850. From 2026 on,
            // the major is shifted five places, so "2026.1.0.0" gives 202600001, which is above
            // any four- or five-digit NNNN.
            return lnMayor >= 2026 ? lnMayor * 100000L + _GetVersionPart(tcVersion, 1) : _GetVersionPart(tcVersion, 1);
        }

        /// <summary>
        /// La versión instalada es anterior a la dada (por ejemplo 7830).
        /// </summary>
        public static bool _IsVersionLower(int tnVersion)
        {
            // For example, an installed "50.7820.0" checked against 7830 gives true, and an
            // installed version of 2026 or later always gives false.
            return _NumeroVersion(Params._versionInstalacion) < tnVersion;
        }

        /// <summary>
        /// La versión del paquete de instalación es posterior a la dada.
        /// </summary>
        public static bool _IsVersionCDUpper(int tnVersion)
        {
            // The package version from Params._versionCd is compared the same way; a package of
            // 2026 or later is always above a four-digit number.
            return _NumeroVersion(Params._versionCd) > tnVersion;
        }
        #endregion

        #region Tipos y librerías
        /// <summary>
        /// Busca un tipo por su nombre completo en los ensamblados cargados (páginas de los asistentes).
        /// </summary>
        public static Type _GetType(string tcClase, bool tlThrow)
        {
            // Type.GetType without an assembly name only searches the calling assembly and
            // mscorlib. The assemblies already loaded into the domain are scanned next, and the
            // first one that defines the name wins; assemblies loaded later are not seen.
            Type loTipo = Type.GetType(tcClase) ?? AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetType(tcClase)).FirstOrDefault(x => x != null);
            if (loTipo == null && tlThrow)
            {
                // With tlThrow false, a missing class returns null instead of throwing.
                throw new TypeLoadException("No existe la clase " + tcClase);
            }
            return loTipo;
        }

        public static Assembly _LoadAssembly(string tcFile)
        {
            try
            {
                // Loading from bytes leaves the file free to be replaced or deleted, but the
                // loaded assembly then has no file location.
                return Assembly.Load(File.ReadAllBytes(tcFile));
            }
            catch (Exception loEx)
            {
                _MsgError = loEx.Message;
                return null;
            }
        }

        public static Assembly _LoadAssemblyFrom(string tcFile)
        {
            try
            {
                // LoadFrom keeps the file path as the assembly's location, so dependencies are
                // resolved next to it.
                return Assembly.LoadFrom(tcFile);
            }
            catch (Exception loEx)
            {
                _MsgError = loEx.Message;
                return null;
            }
        }

        /// <summary>
        /// Referencias de una librería, cada una con verdadero cuando está firmada.
        /// </summary>
        public static List<Tuple<string, bool>> _LibreriaReferencias(string tcFile)
        {
            // The library is loaded in the reflection-only context just to read its references, so
            // none of its code runs. A reference counts as signed when its public key token is not
            // empty. Exceptions are not caught here.
            return Assembly.ReflectionOnlyLoad(File.ReadAllBytes(tcFile)).GetReferencedAssemblies()
                .Select(x => Tuple.Create(x.Name, (x.GetPublicKeyToken() ?? new byte[0]).Length > 0)).ToList();
        }
        #endregion

        #region Enumerados
        public static string _GetEnumDescription(Enum teValor)
        {
            // The member's Description attribute is used when present, and its name otherwise. A
            // value with no matching member, such as a combination of flags, falls back to
            // ToString.
            FieldInfo loCampo = teValor.GetType().GetField(teValor.ToString());
            DescriptionAttribute loDesc = loCampo?.GetCustomAttribute<DescriptionAttribute>();
            return loDesc != null ? loDesc.Description : teValor.ToString();
        }

        public static T _GetValueFromDescription<T>(string tcDescripcion)
        {
            // T must be an enum type, or Enum.GetValues throws.
            foreach (Enum loValor in Enum.GetValues(typeof(T)))
            {
                // The comparison is exact and case-sensitive, and the first member with that
                // description wins.
                if (_GetEnumDescription(loValor) == tcDescripcion)
                {
                    return (T)(object)loValor;
                }
            }
            // No match gives default(T), the zero value, which for OpcionSabor is No.
            return default(T);
        }
        #endregion

        #region Cadenas y cifrado
        private static string Hex(byte[] taBytes)
        {
            // Each byte becomes two lowercase hex digits.
            return string.Concat(taBytes.Select(x => x.ToString("x2")));
        }

        public static string _Md5(string tcTexto)
        {
            using (MD5 loMd5 = MD5.Create())
            {
                // The text is hashed as UTF-8, with null treated as empty, giving 32 hex
                // characters; _SHA1 works the same way and gives 40.
                return Hex(loMd5.ComputeHash(Encoding.UTF8.GetBytes(tcTexto ?? "")));
            }
        }

        public static string _SHA1(string tcTexto)
        {
            using (SHA1 loSha = SHA1.Create())
            {
                return Hex(loSha.ComputeHash(Encoding.UTF8.GetBytes(tcTexto ?? "")));
            }
        }

        /// <summary>
        /// Cifrado simétrico de contraseñas: la misma llamada con la misma clave cifra y descifra.
        /// Cada carácter se combina con los cuatro bits bajos del carácter de la clave, así el texto sigue siendo imprimible.
        /// </summary>
        public static string _Encripta(string tcTexto, string tcClave)
        {
            if (string.IsNullOrEmpty(tcTexto) || string.IsNullOrEmpty(tcClave))
            {
                return tcTexto ?? "";
            }
            StringBuilder loResultado = new StringBuilder(tcTexto.Length);
            for (int i = 0; i < tcTexto.Length; i++)
            {
                loResultado.Append((char)(tcTexto[i] ^ (tcClave[i % tcClave.Length] & 0x0F)));
            }
            return loResultado.ToString();
        }

        /// <summary>
        /// Siguiente código: suma uno al último carácter (0-9, luego A-Z) con acarreo hacia la izquierda.
        /// </summary>
        public static string _SumarCarRecursivo(string tcCodigo)
        {
            if (string.IsNullOrEmpty(tcCodigo))
            {
                // An empty code starts the sequence at "1".
                return "1";
            }
            const string lcDigitos = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            // Only the last character is upper-cased; the rest is kept as given.
            char lcUltimo = char.ToUpper(tcCodigo[tcCodigo.Length - 1]);
            string lcResto = tcCodigo.Substring(0, tcCodigo.Length - 1);
            // A character outside the 0-9A-Z table gives -1 here and is therefore replaced by "0".
            int lnPos = lcDigitos.IndexOf(lcUltimo);
            if (lnPos < lcDigitos.Length - 1)
            {
                // Without a carry: "19" gives "1A" and "A9" gives "AA".
                return lcResto + lcDigitos[lnPos + 1];
            }
            // Z carries over: the remaining prefix is incremented recursively and "0" is appended,
            // so "AZ" gives "B0" and "Z" gives "10" through the empty-code case.
            return _SumarCarRecursivo(lcResto) + "0";
        }

        /// <summary>
        /// Amplía una cuenta de 8 dígitos a la longitud dada insertando ceros tras los cuatro primeros.
        /// </summary>
        public static string _CuentaRellenarConCeros(string tcCuenta, int tnLongitud)
        {
            string lcCuenta = (tcCuenta ?? "").Trim();
            // Codes already at or past the target length, and codes shorter than four characters,
            // are only trimmed.
            if (lcCuenta.Length >= tnLongitud || lcCuenta.Length < 4)
            {
                return lcCuenta;
            }
            // The zeros go after the first four characters: "43000001" with length 10 gives "4300"
            // + "00" + "0001" = "4300000001".
            return lcCuenta.Substring(0, 4) + new string('0', tnLongitud - lcCuenta.Length) + lcCuenta.Substring(4);
        }
        #endregion
    }
}
