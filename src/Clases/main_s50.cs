/*
 * Connects to a SQL Server database described by two configuration files, then runs update
 * routines held in separately shipped libraries through reflection, and writes update
 * notifications to a NOTIFICA table. Connect_Privolia reads config.ini in the start folder to find
 * the server folder and the COMUNES value, and _Validar_CfgCliSrv then picks the matching entry in
 * that server's cfgclisrv.xml, keeps its credentials in static fields and opens the connection
 * with DB.SQLConnect. Most update methods follow one pattern: clear _ErrorString, find a type with
 * CargarLibreria, invoke a named method, and report success as an empty _ErrorString.
 * CargarLibreria goes through GetAssembly, which first looks for the class in the main executable
 * named by _fileNameExe and otherwise loads the named library file. Addon updates share one
 * AddonsManager object and a dictionary of instances keyed by name, and every assembly loaded
 * while _RegisterDependency is set is registered with that manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.IO;
using System.Xml;
using System.Data;
using System.Reflection;
using System.Management;
using System.Security.Policy;

namespace Instalador.Clases
{
    /// <summary>
    /// All members are static, so every connection value, cached assembly and error message is
    /// shared by all callers in the process, and each call works on what earlier calls left behind.
    /// </summary>
    public static class main_s50
    {
        //
        // Métodos de conexión
        //
        private static string _cRutaServZallaviaConnect = string.Empty;
        /// <summary>
        /// Start folder given to Connect_Privolia; config.ini is read from here, and
        /// _Validar_ConfigINI passes it through Functions._AddBS before the LeerConfigIni calls use
        /// it.
        /// </summary>
        public static string _cPathInicio = "";
        /// <summary>
        /// Server folder that must contain cfgclisrv.xml; it is filled by _Validar_ConfigINI and
        /// read by _Validar_CfgCliSrv, so the two must run in that order.
        /// </summary>
        private static string _cRutaServ = "";
        /// <summary>
        /// COMUNES value used to choose the cfgclisrv entry; it comes from the caller's override or
        /// from the [COMUNES] tag in config.ini, and _ConnectDirec uses it as its default.
        /// </summary>
        private static string _cComunes = "";
        /// <summary>
        /// Value of the ip element of the chosen cfgclisrv entry; it is passed to DB.SQLConnect as
        /// the server and exposed read/write as _SqlInstancia.
        /// </summary>
        private static string _cIp = "";
        private static string _cUser = "";
        /// <summary>
        /// After a successful _Validar_CfgCliSrv this holds the password as transformed by
        /// Functions._Encripta, trimmed and lowercased, which is also what _SqlPassword returns.
        /// </summary>
        private static string _cPassword = "";
        /// <summary>
        /// True when the chosen cfgclisrv entry has autwin set to true; in that case an empty user
        /// is accepted and the flag is passed on to DB.SQLConnect.
        /// </summary>
        private static bool _lAutWin = false;

        public static string _UsuarioSql { get { return _cUser; } }
        public static bool _AutWin { get { return _lAutWin; } }

        public static string _SqlInstancia
        {
            get { return _cIp; }
            set { _cIp = value; }
        }

        public static string _SqlPassword
        {
            get { return _cPassword; }
            set { _cPassword = value; }
        }

        /// <summary>
        /// Public entry that runs the whole connection chain with no server path override, so the
        /// server folder comes from config.ini.
        /// </summary>
        public static bool _Connect_Privolia(string tcRutaPathInicio, string tcComunes = "", string tcEmpresa = "")
        {
            return Connect_Privolia(tcRutaPathInicio, tcComunes, tcEmpresa);
        }

        public static bool _Connect_Zallavia(string tcRutaPathInicio, string tcRutaServidor, string tcComunes = "", string tcEmpresa = "")
        {
            // The Zallavia server path lives in a static field only for the length of this call, so
            // _Validar_ConfigINI takes it instead of [SERVIDOR_2]; it is cleared straight after so
            // later connections read config.ini again.
            _cRutaServZallaviaConnect = tcRutaServidor;
            bool llConnectZallavia = Connect_Privolia(tcRutaPathInicio, tcComunes, tcEmpresa);
            _cRutaServZallaviaConnect = string.Empty;
            return llConnectZallavia;
        }

        /// <summary>
        /// Returns false without setting _ErrorString when the start path is blank or does not
        /// exist. The &amp;&amp; makes _Validar_CfgCliSrv run only after config.ini has filled
        /// _cRutaServ and _cComunes, which it depends on.
        /// </summary>
        private static bool Connect_Privolia(string tcRutaPathInicio, string tcComunes = "", string tcEmpresa = "")
        {
            if (string.IsNullOrWhiteSpace(tcRutaPathInicio))
            {
                return false;
            }

            if (!Directory.Exists(tcRutaPathInicio))
            {
                return false;
            }

            _cPathInicio = tcRutaPathInicio;

            return (_Validar_ConfigINI(tcComunes) && _Validar_CfgCliSrv());
        }

        /// <summary>
        /// Returns true only when config.ini exists, a usable server folder was found and a COMUNES
        /// value is known; each failure leaves a Spanish message in _ErrorString and skips the
        /// later blocks.
        /// </summary>
        public static bool _Validar_ConfigINI(string tcComunes = "")
        {
            bool llIni_OK = true;
            String lcFile = Path.Combine(_cPathInicio, "config.ini");
            _cPathInicio = Functions._AddBS(_cPathInicio);

            if (!File.Exists(lcFile))
            {
                _ErrorString = "No se ha encontrado el fichero de configuración en el directorio actual.";
                llIni_OK = false;
            }

            if (llIni_OK)
            {
                
                // Obtengo la ruta del servidor
                if (Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Zallavia)
                {
                    // En Zallavia obtengo la ruta de zallavia
                    if (!string.IsNullOrWhiteSpace(_cRutaServZallaviaConnect))
                    {
                        // Cuando la conexión se hace a través de la API se informa la ruta del servidor Zallavia para cargar
                        // el cfgclisrv.xml del servidor correcto
                        _cRutaServ = _cRutaServZallaviaConnect;
                    }
                    else
                    {
                        // Ruta del servidor
                        _cRutaServ = Functions._AddBS(Functions.LeerConfigIni("[SERVIDOR_2]", _cPathInicio, "config.ini"));
                    }

                    // Comprobamos la ruta del servidor encontrada en config.ini
                    if (!string.IsNullOrWhiteSpace(_cRutaServ))
                    {
                        // A server folder that does not exist is blanked here, so the [SERVIDOR]
                        // fallback below is tried. For example, [SERVIDOR_2] pointing to a missing
                        // share leads to the plain [SERVIDOR] entry.
                        if (!Directory.Exists(_cRutaServ))
                        {
                            _cRutaServ = string.Empty;
                        }
                    }

                }
                else
                {
                    _cRutaServ = string.Empty;
                }

                // For products other than Zallavia this is always the route taken, because the
                // server path was cleared above.
                if (string.IsNullOrWhiteSpace(_cRutaServ))
                {
                    // Si no se ha informado la ruta o no es válida la ruta del servidor
                    _cRutaServ = Functions._AddBS(Functions.LeerConfigIni("[SERVIDOR]", _cPathInicio, "config.ini"));
                }

                // The same missing-tag message is used when the value came from [SERVIDOR_2] or
                // [SERVIDOR], because by this point only [SERVIDOR] has been read last.
                if (String.IsNullOrWhiteSpace(_cRutaServ))
                {
                    _ErrorString = "El fichero de configuración no tiene la estructura esperada. No contiene el tag [SERVIDOR].";
                    llIni_OK = false;
                }
                else if (!Directory.Exists(_cRutaServ))
                {
                    _ErrorString = "La ruta del servidor encontrada en el fichero de configuración no es válida." + Environment.NewLine + _cRutaServ;
                    llIni_OK = false;
                }
            }

            if (llIni_OK)
            {
                // El COMUNES de la conexión puede que no sea el del config.ini: utilizamos el de parámetro si lo indican
                if (string.IsNullOrEmpty(tcComunes.Trim()))
                {
                    _cComunes = Functions.LeerConfigIni("[COMUNES]", _cPathInicio, "config.ini");
                }
                else
                {
                    _cComunes = tcComunes;
                }

                if (String.IsNullOrWhiteSpace(_cComunes))
                {
                    _ErrorString = "El fichero de configuración no tiene la estructura esperada. No contiene el tag [COMUNES].";
                    llIni_OK = false;
                }
            }

            return llIni_OK;
        }

        /// <summary>
        /// Reads cfgclisrv.xml from _cRutaServ, takes the first cfgclisrv entry whose comunes
        /// equals _cComunes, stores its user, password, ip and optional autwin, and then opens the
        /// SQL connection. _lAutWin is reset first so the autwin value of a previous call does not
        /// carry over.
        /// </summary>
        public static bool _Validar_CfgCliSrv()
        {
            bool lcfglocto_OK = true;
            _lAutWin = false;
            String lcFile = Path.Combine(_cRutaServ, "cfgclisrv.xml");

            if (!File.Exists(lcFile))
            {
                _ErrorString = "No se ha encontrado el fichero de configuración del servidor.";
                lcfglocto_OK = false;
            }

            if (lcfglocto_OK)
            {
                XmlDocument doc = new XmlDocument();

                doc.Load(lcFile);

                // Expects a VFPData root whose children include cfgclisrv elements with comunes,
                // user, password and ip children; if one is missing, the indexer returns null and
                // the read throws out of this method.
                foreach (XmlNode l in doc["VFPData"].ChildNodes)
                {

                    if (l.Name.ToLower().Trim() == "cfgclisrv")
                    {
                        // The match ignores case and surrounding spaces on both sides. For
                        // example, an element value " Comunes01 " matches a config value
                        // "comunes01".
                        if (l["comunes"].InnerText.Trim().ToLower() == _cComunes.Trim().ToLower())
                        {
                            _cUser = l["user"].InnerText;
                            _cPassword = l["password"].InnerText;
                            _cIp = l["ip"].InnerText;

                            if (l.SelectSingleNode("autwin") != null)
                            {
                                // Convert.ToBoolean accepts only "true" or "false" in any case;
                                // any other text, such as "1", throws a FormatException that is
                                // not caught here.
                                _lAutWin = Convert.ToBoolean(l["autwin"].InnerText);
                            }

                            break;
                        }
                    }
                }
            }

            // A missing user is an error only under SQL authentication; with autwin true an empty
            // user is allowed.
            if (String.IsNullOrWhiteSpace(_cUser) && !_lAutWin)
            {
                _ErrorString = "No se ha encontrado el valor de COMUNES del fichero de configuración del terminal en el fichero de configuración del servidor.";
                lcfglocto_OK = false;
            }

            if (lcfglocto_OK)
            {
                // The stored password is passed through Functions._Encripta with a fixed key, then
                // trimmed and lowercased, and that result is what DB.SQLConnect receives.
                _cPassword = _cPassword = Functions._Encripta(_cPassword, "<ENCRYPTION_KEY>");
                _cPassword = _cPassword.Trim().ToLower();


                // Connects to the instance read from ip with the stored credentials and the chosen
                // COMUNES; the remaining arguments are fixed values.
                if (!DB.SQLConnect(_cIp, _cUser, _cPassword, _cComunes, "master", 0, "sqlserver", "zallavia", 1800, _lAutWin))
                {
                    _ErrorString = "No ha sido posible realizar la conexión con el servidor de datos.";
                    lcfglocto_OK = false;
                }
            }

            return lcfglocto_OK;
        }

        /// <summary>
        /// Connects with the first cfgclisrv entry in the given server folder, whatever its
        /// comunes, and returns that comunes value through tcComunes. The locals named like the
        /// static fields hide them, so the stored user, password and _SqlInstancia stay as they
        /// were; only _lAutWin and _ErrorString change.
        /// </summary>
        public static bool _Conectar_CfgCliSrv(string tcRutaServidor, ref string tcComunes)
        {

            bool lcfglocto_OK = true;
            _lAutWin = false;
            string _cUser = "";
            string _cPassword = "";
            string ip = "";

            string lcFile = Path.Combine(tcRutaServidor, "cfgclisrv.xml");

            if (!File.Exists(lcFile))
            {
                _ErrorString = "No se ha encontrado el fichero de configuración del servidor.";
                lcfglocto_OK = false;
            }

            if (lcfglocto_OK)
            {
                XmlDocument doc = new XmlDocument();

                doc.Load(lcFile);

                foreach (XmlNode l in doc["VFPData"].ChildNodes)
                {

                    if (l.Name.ToLower().Trim() == "cfgclisrv")
                    {
                        // tcComunes is overwritten as soon as an entry is read, even if the
                        // connection later fails.
                        tcComunes = l["comunes"].InnerText;
                        _cUser = l["user"].InnerText;
                        _cPassword = l["password"].InnerText;
                        ip = l["ip"].InnerText;

                        if (l.SelectSingleNode("autwin") != null)
                        {
                            _lAutWin = Convert.ToBoolean(l["autwin"].InnerText);
                        }

                        break;

                    }
                }
            }

            if (String.IsNullOrWhiteSpace(_cUser) && !_lAutWin)
            {
                _ErrorString = "No se ha encontrado el valor de COMUNES del fichero de configuración del terminal en el fichero de configuración del servidor.";
                lcfglocto_OK = false;
            }

            if (lcfglocto_OK)
            {
                // Same password transformation as in _Validar_CfgCliSrv, so both connection paths
                // give DB.SQLConnect the same form of the password.
                _cPassword = _cPassword = Functions._Encripta(_cPassword, "<ENCRYPTION_KEY>");
                _cPassword = _cPassword.Trim().ToLower();


                if (!DB.SQLConnect(ip, _cUser, _cPassword, tcComunes, "master", 0, "sqlserver", "zallavia", 1800, _lAutWin))
                {
                    _ErrorString = "No ha sido posible realizar la conexión con el servidor de datos.";
                    lcfglocto_OK = false;
                }
            }

            return lcfglocto_OK;
        }

        //
        // Fin métodos de conexión
        //

        /// <summary>
        /// Añade una nueva notificación, si paquete se actualizó correctamente
        /// </summary>
        public static bool _AddNotificacion(Notificacion nuevaNotificacion, string tcComunes = "")
        {
            // Without tcComunes the table name comes from the connection's COMUNES through
            // DB.SQLDatabase; with it, DB.SQLDatabaseReal builds the name for that database.
            string lcTablaNotifica = string.IsNullOrWhiteSpace(tcComunes) ? DB.SQLDatabase("COMUNES", "NOTIFICA") : DB.SQLDatabaseReal(tcComunes, "NOTIFICA");

            // Comprobación tabla NOTIFICA
            if (!TablaNotificaOk(lcTablaNotifica))
            {
                // No hay guardado de notificaciones
                return true;
            }

            DataTable ltDatos = new DataTable();

            // Gets the next ID as the current maximum plus one (see GetNewIdQuery); if the query
            // returns no row, _Id keeps whatever value the caller set.
            DB.SQLExec(GetNewIdQuery(lcTablaNotifica), ref ltDatos, 0, false);

            if (ltDatos != null && ltDatos.Rows.Count > 0)
            {
                nuevaNotificacion._Id = Convert.ToInt32(ltDatos.Rows[0][0]);
            }

            // Every value is formatted by DB.SQLString and placed into the text of one INSERT; the
            // result of this statement is what the method returns.
            bool llOkInsert = DB.SQLExec("INSERT INTO  " + lcTablaNotifica + " (" 
                + " [ID]," 
                + "[FECHA]," 
                + "[CATEGORIA]," 
                + "[NOMBRE]," 
                + "[DESCRIP]," 
                + "[LIBRERIA]," 
                + "[CLASE]," 
                + "[ICONO]," 
                + "[DATOS]," 
                + "[accion]," 
                + "[imagen]," 
                + "[permanente]," 
                + "[VISTO]," 
                + "[USUARIO]" 
                + ")  VALUES ( " 
                + DB.SQLString((Object)nuevaNotificacion._Id, 0, ' ', false) + ", " 
                + DB.SQLString((Object)nuevaNotificacion._Fecha, 0, ' ', false) + ", " 
                + DB.SQLString(nuevaNotificacion._Categoria, 0, ' ', false) + ", " 
                + DB.SQLString(nuevaNotificacion._Nombre, 0, ' ', false) + ", " 
                + DB.SQLString(nuevaNotificacion._Descrip, 0, ' ', false) + ", " 
                + DB.SQLString(nuevaNotificacion._Libreria, 0, ' ', false) + ", " 
                + DB.SQLString(nuevaNotificacion._Clase, 0, ' ', false) + ", " 
                + DB.SQLString(nuevaNotificacion._Icono, 0, ' ', false) + ", " 
                + DB.SQLString(nuevaNotificacion._Datos, 0, ' ', false) + ", " 
                + DB.SQLString((Object)nuevaNotificacion._Accion, 0, ' ', false) + ", " 
                + DB.SQLString(nuevaNotificacion._Imagen, 0, ' ', false) + ", " 
                + DB.SQLString((Object)nuevaNotificacion._Permanente, 0, ' ', false) + ", " 
                + DB.SQLString((Object)nuevaNotificacion._Visto, 0, ' ', false) + ", " 
                + DB.SQLString(nuevaNotificacion._Usuario, 0, ' ', false) 
                + ")");

            // PRESENTAR and REINICIAR are written by a separate UPDATE only after the insert
            // succeeded; the result of that UPDATE does not change the return value.
            if (llOkInsert)
            {
                // Resto de propiedades
                NotificacionInfoAdicional(nuevaNotificacion, lcTablaNotifica);
            }
            
            
            return llOkInsert;
        }

        /// <summary>
        /// Actualiza los datos de riesgo de los clientes después de realizar el traspaso de datos de Sage 50
        /// </summary>
        public static bool _ActualizarDatosLimiteCredito(string tcRuta, string tcEmpresa = "")
        {
            // Cleared first because success is judged only by _ErrorString being empty after the
            // call; the bool returned by the invoked method is not checked.
            _ErrorString = "";

            // Cargar la libería sage.ew.cliente.dll
            Type tType = null;
            string lcFileName = "librerias\\sage.ew.cliente.dll";
            string lcClase = "sage.ew.cliente.Clases.clsLimiteCredito";

            if (!CargarLibreria(tcRuta, lcFileName, lcClase, out tType))
            {
                return false;
            }

            try
            {
                Object loObj = Activator.CreateInstance(tType);
                // The method is looked up by name with a single string parameter; if it is absent,
                // GetMethod returns null and the Invoke throws, so the catch turns it into an
                // error message.
                bool Resultado = (bool)tType.GetMethod("_RecalcularRiesgoCliente", new Type[] { typeof(string) }).Invoke(loObj, new Object[] { tcEmpresa });
            }
            catch (Exception ex)
            {
                _ErrorString = ex.Message;
            }

            return String.IsNullOrWhiteSpace(_ErrorString);
        }

        /// <summary>
        /// Actualiza los visores EUROLUX en Factura Común
        /// </summary>
        public static bool _ActualizarVisores(string tcRuta, string tcRutaTerminal)
        {
            // Same load-and-invoke pattern as _ActualizarDatosLimiteCredito; here the terminal
            // path is passed to the library's _ActualizarVisores.
            _ErrorString = "";

            // Cargar la libería sage.ew.ewbase.dll
            Type tType = null;
            string lcFileName = "librerias\\sage.ew.ewbase.dll";
            string lcClase = "sage.ew.empresa.Visores";

            if (!CargarLibreria(tcRuta, lcFileName, lcClase, out tType))
            {
                return false;
            }

            try
            {
                Object loObj = Activator.CreateInstance(tType);
                bool Resultado = (bool)tType.GetMethod("_ActualizarVisores", new Type[] { typeof(string) }).Invoke(loObj, new Object[] { tcRutaTerminal});
            }
            catch (Exception ex)
            {
                _ErrorString = ex.Message;
            }

            return String.IsNullOrWhiteSpace(_ErrorString);
        }

        /// <summary>
        /// Actualiza las licencias de nuevos módulos de Sage 50e
        /// </summary>
        public static bool _ActualizarFeatures(string tcRuta, string tcVersion)
        {
            _ErrorString = "";

            // Cargar la libería Sage.ES.S50.Features.dll
            Type tType = null;
            string lcFileName = "librerias\\Sage.ES.S50.Features.dll";
            string lcClase = "Sage.ES.S50.Features.FeaturesController";

            if (!CargarLibreria(tcRuta, lcFileName, lcClase, out tType))
            {
                return false;
            }

            try
            {
                Object loObj = Activator.CreateInstance(tType);
                // The invoked method returns nothing of interest; only an exception, caught below,
                // makes this update fail.
                tType.GetMethod("_CheckFeatures", new Type[] { typeof(string) }).Invoke(loObj, new Object[] { tcVersion });
            }
            catch (Exception ex)
            {
                _ErrorString = ex.Message;
            }

            return String.IsNullOrWhiteSpace(_ErrorString);
        }

        /// <summary>
        /// Actualiza el stock inicial de artículos (PUC STK010)
        /// </summary>
        public static bool _AjusteStockInicial(string tcRuta)
        {
            _ErrorString = "";

            // Connects through the libraries first, using the stored _cComunes and company "01",
            // because the stock routine runs on the connection those libraries hold.
            if (!_ConnectDirec(tcRuta))
            {
                return false;
            }

            // Cargar la libería sage.ew.stocks.dll
            Type tType = null;
            string lcFileName = "librerias\\sage.ew.stocks.dll";
            string lcClase = "sage.ew.stocks.StockInventario";

            if (!CargarLibreria(tcRuta, lcFileName, lcClase, out tType))
            {
                return false;
            }

            try
            {
                Object loObj = Activator.CreateInstance(tType);
                // GetMethod by name alone throws AmbiguousMatchException if the type has overloads
                // of _AjusteStockInicial; the catch then reports it as the error.
                bool Resultado = (bool)tType.GetMethod("_AjusteStockInicial").Invoke(loObj, null);
            }
            catch (Exception ex)
            {
                _ErrorString = ex.Message;
            }

            return String.IsNullOrWhiteSpace(_ErrorString);
        }

        /// <summary>
        /// Actualiza en los artículos el último coste del pedido de compra
        /// </summary>
        public static bool _ActualizarUltimoCoste(string tcRuta, ref Object instance, ref MethodInfo info)
        {
            _ErrorString = "";

            // Cargar la libería sage.ew.articulo.dll
            Type tType = null;

            if (instance == null || info == null)
            {
                string lcFileName = "librerias\\sage.ew.articulo.dll";
                string lcClase = "sage.ew.articulo.UltimosCostesActualizar";

                if (!CargarLibreria(tcRuta, lcFileName, lcClase, out tType))
                {
                    return false;
                }
            }

            try
            {
                if (instance == null || info == null)
                {
                    instance = Activator.CreateInstance(tType);

                    info = tType.GetMethod("ActualizarUltimosCostes", new Type[] { typeof(string) });
                }

                // The method always receives an empty string as its only argument.
                bool Resultado = (bool)info.Invoke(instance, new Object[] { "" });
            }
            catch (Exception ex)
            {
                _ErrorString = ex.Message;
            }

            return String.IsNullOrWhiteSpace(_ErrorString);
        }

        /// <summary>
        /// Ajusta licencias en la BD
        /// </summary>
        public static bool _ActualizarDatos(string tcRuta, string tcComunes = "", string tcEmpresa = "")
        {
            _ErrorString = "";

            // The licence routines are static members of the LICENCIAS type, so a live library
            // connection must exist before they are invoked with a null target.
            if (!_ConnectDirec(tcRuta, tcComunes, tcEmpresa))
            {
                return false;
            }

            // Cargar la libería ewbase.dll
            Type tType = null;
            string lcFileName = "librerias\\sage.ew.ewbase.dll";
            string lcClase = "sage.ew.ewbase.LICENCIAS";

            if (!CargarLibreria(tcRuta, lcFileName, lcClase, out tType))
            {
                return false;
            }

            try
            {
                // Actualiza ACCESOLIC
                tType.GetMethod("_ActualizarAccesolic").Invoke(null, new Object[0]);

                // Activa licencia
                tType.GetMethod("_SincronizarLicencia", new Type[] { typeof(int), typeof(int) }).Invoke(null, new Object[] { 0, 0 });
            }
            catch (Exception ex)
            {
                _ErrorString = ex.Message;
            }

            // When an invocation failed, the library's own SQL error text is appended to
            // _ErrorString, giving both messages to the caller.
            if (!String.IsNullOrWhiteSpace(_ErrorString))
            {
                ObtenerErrorDb(tcRuta);
            }

            return String.IsNullOrWhiteSpace(_ErrorString);
        }

        /// <summary>
        /// Calls a caller-named static, parameterless method of the FUNCTIONS type and returns its
        /// string result through tcLog. An unknown name makes GetMethod return null, and the
        /// exception from Invoke is stored in _ErrorString.
        /// </summary>
        public static bool _ActualizarPersonalizadosFtp(string tcRuta, string tcMetodo, ref string tcLog)
        {
            _ErrorString = "";
            tcLog = "";

            // Cargar la libería functions.dll
            Type tType = null;
            string lcFileName = "librerias\\sage.ew.functions.dll";
            string lcClase = "sage.ew.functions.FUNCTIONS";

            if (!CargarLibreria(tcRuta, lcFileName, lcClase, out tType))
            {
                return false;
            }

            try
            {
                MethodInfo metodoActualizacionPersonalizados = tType.GetMethod(tcMetodo);

                tcLog = (string)metodoActualizacionPersonalizados.Invoke(null, new Object[0]);
            }
            catch (Exception ex)
            {
                _ErrorString = ex.Message;
            }

            return String.IsNullOrWhiteSpace(_ErrorString);
        }

        /// <summary>
        /// Obtiene la licencia existente en el PC que está instalado
        /// </summary>
        public static string _ObtenerLicencia(string tcRuta, string tcComunes, string tcEmpresa)
        {
            string lcLicencia = string.Empty;

            // Cargar la libería ewbase.dll
            Type tType = null;

            // A new AppDomain named after tcComunes is kept in _appDomain and unloaded after the
            // licence code has been read.
            _appDomain = AppDomain.CreateDomain(tcComunes);

            if (!_ConnectDirec(tcRuta, tcComunes, tcEmpresa))
            {
                return "";
            }

            if (!CargarLibreria(tcRuta, "librerias\\sage.ew.ewbase.dll", "sage.ew.ewbase.LICENCIAS", out tType))
            {
                return "";
            }

            try
            {
                // Reads the licence code from the static _CodigoLicencia method; any exception
                // leaves an empty string and the message in _ErrorString, and the code is returned
                // trimmed.
                lcLicencia = (string)tType.GetMethod("_CodigoLicencia").Invoke(null, new Object[0]);
            }
            catch (Exception ex)
            {
                _ErrorString = ex.Message;
                lcLicencia = "";
            }

            AppDomain.Unload(_appDomain);

            return lcLicencia.Trim();
        }

        /// <summary>
        /// Carga las librerías de Sage 50 para hacer la conexión sin pantallas
        /// </summary>
        public static bool _ConnectDirec(string tcRuta, string tcComunes = "", string tcEmpresa = "")
        {
            // Runs the external entry of the main executable's class so the shipped libraries open
            // their own connection. Steps in order: clear the DB connection field, find the entry
            // class, call it, then on success suppress message boxes and check the internal
            // licence once.
            _ErrorString = "";

            Type tType = null;
            bool llRes = false;

            // Blank arguments fall back to the stored COMUNES and company "01". For example,
            // _ConnectDirec(path) behaves like _ConnectDirec(path, _cComunes, "01").
            string lcComunes = string.IsNullOrWhiteSpace(tcComunes) ? _cComunes : tcComunes;
            tcEmpresa = string.IsNullOrWhiteSpace(tcEmpresa) ? "01" : tcEmpresa;

            // The static Conexion field of the DB class is cleared before the entry call so it
            // does not start from a connection set by an earlier call.
            if (!ResetConexion(tcRuta))
            {
                return false;
            }

            if (!CargarLibreria(tcRuta, _fileNameLibreriaExe, _classNameLibreriaExe, out tType))
            {
                return false;
            }

            try
            {
                // Passes the route, COMUNES and company to the static _main_Sage_50_External_Entry
                // method; its bool result decides the outcome, and an exception leaves llRes
                // false.
                llRes = (bool)tType.GetMethod("_main_Sage_50_External_Entry", new Type[] { typeof(string), typeof(string), typeof(string) }).Invoke(null, new Object[] { tcRuta, lcComunes, tcEmpresa });
            }
            catch (Exception ex)
            {
                _ErrorString = ex.Message;
            }

            // On failure the DB library's error message is appended to any exception text, and
            // false is returned.
            if (!llRes)
            {
                ObtenerErrorDb(tcRuta);

                return false;
            }
            else
            {
                if (!CargarLibreria(tcRuta, "librerias\\sage.ew.global.dll", "sage.ew.global.EW_GLOBAL", out tType))
                {
                    return false;
                }

                try
                {
                    // Sets the global key wl_nomessagebox to true through ValorEnClave_VarGlob;
                    // any failure here is ignored and does not affect the result.
                    tType.GetMethod("ValorEnClave_VarGlob").Invoke(null, new Object[] { "wl_nomessagebox", true });
                }
                catch
                {
                }

                // Checks the internal user licence only the first time a connection succeeds; its
                // result does not change what this method returns.
                LicenciaInterna(tcRuta);

                return true;
            }
        }

        /// <summary>
        /// Cambiar ejercicio
        /// </summary>
        /// <param name="tcRuta"></param>
        /// <param name="lcOldEjercicio"></param>
        /// <param name="lcNewEjercicio"></param>
        /// <returns></returns>
        public static bool _CambiarEjercicio(string tcRuta, string lcOldEjercicio, string lcNewEjercicio)
        {
            _ErrorString = "";

            // Cargar la libería functions.dll
            Type tType = null;

            if (!CargarLibreria(tcRuta, "librerias\\sage.ew.functions.dll", "sage.ew.functions.FUNCTIONS", out tType))
            {
                return false;
            }

            try
            {
                // Calls the static CambiarEjercicio method with the old and new values in that
                // order; no connection is made here.
                tType.GetMethod("CambiarEjercicio", new Type[] { typeof(string), typeof(string) }).Invoke(null, new Object[] { lcOldEjercicio, lcNewEjercicio });
            }
            catch (Exception ex)
            {
                _ErrorString = ex.Message;
            }

            return String.IsNullOrWhiteSpace(_ErrorString);
        }

        /// <summary>
        /// Para cargar los addons y utilizarlos
        /// </summary>
        public static bool _AddonsMethod(string tcRuta, DB._ModuloSchema toAddon)
        {
            // Runs the _Update method of an addon, loading and caching its instance on first use
            // under toAddon._Nombre. Returns false, with the addon's or the exception's message in
            // _ErrorString and the DB error appended, whenever the update does not succeed.
            _ErrorString = "";
            dynamic oAssembly = null;
            Type tType = null;
            bool llRes = false;

            _dicAssembly.TryGetValue(toAddon._Nombre, out oAssembly);

            // En caso de que no esté cargado no queremos que de error por el delagate
            _RegisterDependency = true;

            // Se comprueba si el AddonsManager está inicializado
            CargarAddonsManager(tcRuta);

            // An addon not yet cached is loaded from the Librerias subfolder. For example,
            // _Libreria "abc" and _Clase "Main" load abc.dll and look for the type abc.Main; a
            // non-blank _Libreria_modulo replaces _Libreria.
            if (oAssembly == null)
            {
                string lcLibreria = string.IsNullOrWhiteSpace(toAddon._Libreria_modulo) ? toAddon._Libreria : toAddon._Libreria_modulo;
                // Cargar el ensamblado del addon - en un dictionary
                CargarLibreria(Path.Combine(tcRuta, "Librerias"), lcLibreria + ".dll", lcLibreria + "." + toAddon._Clase, out tType);

                // Only an instance that was actually created is cached; a failed load leaves the
                // dictionary unchanged, so the next call tries again.
                CargarInstancia(tType, out oAssembly);

                if (oAssembly != null)
                {
                    _dicAssembly.Add(toAddon._Nombre, oAssembly);
                }
            }

            if (oAssembly != null)
            {
                try
                {
                    // Ejecuta la actualización del addon
                    llRes = oAssembly._Update();

                    if (!llRes)
                    {
                        _ErrorString = oAssembly._Error_Message;
                    }
                }
                catch (Exception ex)
                {
                    llRes = false;
                    _ErrorString = ex.Message;
                }

                if (!llRes)
                {
                    ObtenerErrorDb(tcRuta);
                }
            }

            // Reset so that later library loads outside addon updates are not registered with the
            // AddonsManager.
            _RegisterDependency = false;

            return llRes;
        }


        /// <summary>
        /// Añade dependencias
        /// </summary>
        private static void CargarDependency(Assembly assemblyAddon)
        {
            // Registers an assembly with the AddonsManager only while _AddonsMethod has the flag
            // set and the manager exists; when the manager assembly itself is being loaded the
            // manager is still null, so nothing is registered then.
            if (_ObjetoAddonsManager != null && _RegisterDependency)
            {
                try
                {
                    _ObjetoAddonsManager._RegisterDependency(assemblyAddon);
                }
                catch (Exception e)
                {
                    _ErrorString = e.Message;
                }
            }
            return;
        }

        // Licencia user interna
        public static EstadoLicInternalUser _LicenciaInternalUser = EstadoLicInternalUser.NoComprobado;
        /// <summary>
        /// The check runs once per process: the state becomes NoInterna before anything is loaded,
        /// so a failed load or read still counts as checked and later calls return true at once.
        /// </summary>
        private static bool LicenciaInterna(string tcRuta)
        {
            if (_LicenciaInternalUser != EstadoLicInternalUser.NoComprobado)
            {
                return true;
            }

            _LicenciaInternalUser = EstadoLicInternalUser.NoInterna;

            Type tType;

            if (!CargarLibreria(tcRuta, "librerias\\sage.ew.ewbase.dll", "sage.ew.ewbase.LICENCIAS", out tType))
            {
                return false;
            }

            try
            {
                // Reads the static _EsInternalUser property of LICENCIAS; anything that converts
                // to true marks the user as Interna, and any exception leaves NoInterna.
                _LicenciaInternalUser = Convert.ToBoolean(tType.GetProperty("_EsInternalUser").GetValue(tType)) ? EstadoLicInternalUser.Interna : EstadoLicInternalUser.NoInterna;
            }
            catch (Exception ex)
            {
                _LicenciaInternalUser = EstadoLicInternalUser.NoInterna;

                string mensaje = ex.Message;
            }

            return true;
        }

        /// <summary>
        /// Returns the addon table from the AddonsManager, or an empty table when the manager
        /// cannot be loaded or the call throws, in which case the message goes to _ErrorString.
        /// </summary>
        public static System.Data.DataTable _ObtenerAddonsManager(string tcRuta)
        {
            DataTable ltModulos = new DataTable();

            CargarAddonsManager(tcRuta);

            if (_ObjetoAddonsManager != null)
            {
                try
                {
                    ltModulos = _ObjetoAddonsManager._GetAddonsModulos();
                }
                catch (Exception ex)
                {
                    _ErrorString = ex.Message;
                }
            }

            return ltModulos;
        }

        public static System.Data.DataTable _ObtenerAddonsVirtuales(string tcRuta)
        {
            DataTable ltModulos = new DataTable();

            DataTable ltModulosAll = _ObtenerAddonsManager(tcRuta);

            if (ltModulosAll != null && ltModulosAll.Rows.Count > 0)
            {
                // DataTable.Select with the column name as filter keeps the rows whose boolean
                // addon_virtual column is true; with no rows the empty table created above is
                // returned.
                ltModulos = Functions.__CopyToDataTable(ltModulosAll.Select("addon_virtual"));
            }

            return ltModulos;
        }

        /// <summary>
        /// Returns the lowest company code from the empresa table, by text order, or "01" when the
        /// query returns nothing. A given tcConexEjerReal selects that database through
        /// DB.SQLDatabaseReal instead of the GESTION one.
        /// </summary>
        public static string _ObtenerEmpresa(string tcConexEjerReal = "")
        {
            string lcEmpresa = "01";
            string lcSql = "";
            DataTable dt = new DataTable();

            if (!string.IsNullOrWhiteSpace(tcConexEjerReal))
            {
                lcSql = "select codigo from " + DB.SQLDatabaseReal(tcConexEjerReal, "empresa") + " order by codigo";
            }
            else
            {
                lcSql = "select codigo from " + DB.SQLDatabase("GESTION", "empresa") + " order by codigo";
            }

            DB.SQLExec(lcSql, ref dt, 0, false);

            if (dt != null && dt.Rows.Count>0)
            {
                lcEmpresa = Convert.ToString(dt.Rows[0]["codigo"]);
            }

            return lcEmpresa;
        }

        /// <summary>
        /// Encargado de cargar la librería y obtener el tipo necesario.
        /// </summary>
        public static bool _CargarLibreriaTabla(string tcRuta, eTipoDocumento toTipoDoc, ref Type toTipo)
        {
            toTipo = null;

            string lcFileName = string.Empty;
            string lcClase = string.Empty;

            // Maps each supported document type to its library file and class; note that
            // AlbaranVenta uses the TPV sales class. Any other value leaves both names empty and
            // the method returns false.
            switch (toTipoDoc)
            {
                case eTipoDocumento.AlbaranCompra:
                    lcFileName = "librerias\\sage.ew.docscompra.dll";
                    lcClase = "sage.ew.docscompra.ewDocCompraALBARAN";
                    break;
                case eTipoDocumento.PedidoCompra:
                    lcFileName = "librerias\\sage.ew.docscompra.dll";
                    lcClase = "sage.ew.docscompra.ewDocCompraPEDIDO";
                    break;
                case eTipoDocumento.DepositoCompra:
                    lcFileName = "librerias\\sage.ew.docscompra.dll";
                    lcClase = "sage.ew.docscompra.ewDocCompraDEPOSITO";
                    break;
                case eTipoDocumento.PropuestaCompra:
                    lcFileName = "librerias\\sage.ew.docscompra.dll";
                    lcClase = "sage.ew.docscompra.ewDocCompraPROPUESTA";
                    break;
                case eTipoDocumento.AlbaranVenta:
                    lcFileName = "librerias\\sage.ew.docventatpv.dll";
                    lcClase = "sage.ew.docventatpv.ewDocVentaTPV";
                    break;
                case eTipoDocumento.PedidoVenta:
                    lcFileName = "librerias\\sage.ew.docsven.dll";
                    lcClase = "sage.ew.docsven.ewDocVentaPED";
                    break;
                case eTipoDocumento.DepositoVenta:
                    lcFileName = "librerias\\sage.ew.docsven.dll";
                    lcClase = "sage.ew.docsven.ewDocVentaDEPOSITO";
                    break;
                case eTipoDocumento.PresupuestoVenta:
                    lcFileName = "librerias\\sage.ew.docsven.dll";
                    lcClase = "sage.ew.docsven.ewDocVentaPRESUP";
                    break;
            }

            if (string.IsNullOrWhiteSpace(lcFileName) || string.IsNullOrWhiteSpace(lcClase))
            {
                return false;
            }

            // toTipo is cleared at the start, so on any failure the caller gets null as well as
            // false.
            if (!CargarLibreria(tcRuta, lcFileName, lcClase, out toTipo))
            {
                return false;
            }

            return (toTipo != null);
        }

        /// <summary>
        /// Resetear la conexión por si existe el dll cargado de otra conexión anterior
        /// </summary>
        public static bool ResetConexion(string tcRuta)
        {
            Type tType;
            string lcFileNameDB = "sage.ew.db.dll";
            string lcClaseDB = "sage.ew.db.DB";
            bool llOk = true;

            // The path is built as tcRuta\Librerias plus the file name, which names the same
            // folder as the "librerias\..." paths used elsewhere on a case-insensitive file
            // system.
            if (!CargarLibreria(Path.Combine(tcRuta, "Librerias"), lcFileNameDB, lcClaseDB, out tType))
            {
                return false;
            }

            try
            {
                tType.GetField("Conexion").SetValue(null, "");
            }
            catch (Exception ex)
            {
                llOk = false;
                _ErrorString = ex.Message;
            }

            return llOk;
        }

        /// <summary>
        /// Reads the static Error_Message field of the DB library and appends it to _ErrorString.
        /// For example, "X" and a DB message "Y" give "X", a new line, then "Error SQL: Y"; with an
        /// empty _ErrorString no new line is added.
        /// </summary>
        private static bool ObtenerErrorDb(string tcRuta)
        {
            Type tType;
            string lcErrorMessage = string.Empty;
            string lcFileNameDB = "sage.ew.db.dll";
            string lcClaseDB = "sage.ew.db.DB";
            bool llOk = true;

            if (!CargarLibreria(Path.Combine(tcRuta, "Librerias"), lcFileNameDB, lcClaseDB, out tType))
            {
                return false;
            }

            try
            {
                lcErrorMessage = (string)tType.GetField("Error_Message").GetValue(null);
            }
            catch (Exception ex)
            {
                llOk = false;
                string mensaje = ex.Message;
            }

            if (!string.IsNullOrWhiteSpace(lcErrorMessage))
            {
                _ErrorString += (!string.IsNullOrWhiteSpace(_ErrorString) ? Environment.NewLine : "") + "Error SQL: " + lcErrorMessage;
            }

            return llOk;
        }

        /// <summary>
        /// Resolves tcClase to a Type from the assembly chosen by GetAssembly; returns false when
        /// the assembly or the type cannot be found. A missing assembly leaves whatever message
        /// CargarLibreriaAssembly stored.
        /// </summary>
        private static bool CargarLibreria(string tcRuta, string tcLibreria, string tcClase, out Type toTipo)
        {
            toTipo = null;
            Assembly toAssembly = GetAssembly(tcRuta, tcLibreria, tcClase);

            if (toAssembly != null)
            {
                try
                {
                    toTipo = toAssembly.GetType(tcClase);
                }
                catch (Exception ex)
                {
                    _ErrorString = ex.Message;
                    toTipo = null;
                }
            }

            // Dependency registration happens only after a type was found, so assemblies that did
            // not provide the requested class are never registered.
            if (_RegisterDependency && toAssembly != null && toTipo != null)
            {
                CargarDependency(toAssembly);
            }

            return (toTipo != null);
        }

        /// <summary>
        /// Carga una Assembly a partir de un fichero
        /// </summary>
        private static Assembly CargarLibreriaAssembly(string tcRuta, string tcLibreria)
        {

            Assembly assembly = null;
            string lcPathFileName = Path.Combine(tcRuta, tcLibreria);
            AppDomain loDomain = null;
            try
            {
                loDomain = AppDomain.CreateDomain(lcPathFileName);
                assembly = loDomain.Load(File.ReadAllBytes(lcPathFileName));
            }
            catch (Exception ex)
            {
                string mensaje = ex.Message;
                assembly = null;
            }
            finally
            {
                // The temporary domain is unloaded in finally whether or not the byte load
                // succeeded, and an error from Unload is ignored.
                if (loDomain != null)
                {
                    try
                    {
                        AppDomain.Unload(loDomain);
                    }
                    catch
                    {
                    }
                }
            }

            // The assembly returned is the one from Assembly.LoadFrom on the same path in the
            // current domain; if that fails, its message goes to _ErrorString and null is
            // returned.
            try
            {
                assembly = Assembly.LoadFrom(lcPathFileName);
            }
            catch (Exception ex)
            {
                _ErrorString = ex.Message;
                assembly = null;
            }

            return assembly;
        }

        /// <summary>
        /// Crea una instancia de la clase que hay en un fichero de libreria (dll).
        /// </summary>
        public static bool CargarInstancia(Type toTipo, out Object toObjeto)
        {
            // A null type gives false without touching _ErrorString; only a constructor failure
            // records a message.
            toObjeto = null;

            try
            {
                if (toTipo != null)
                {
                    toObjeto = Activator.CreateInstance(toTipo);
                }
            }
            catch (Exception ex)
            {
                _ErrorString = ex.Message;
                toObjeto = null;
            }

            return (toObjeto != null);
        }

        public static bool _CargarLibreriaInstancia(string tcRuta, string lcLibreria, string lcClase, ref Object toObjeto)
        {
            toObjeto = null;
            Type tType = null;

            // Builds the file and type names from one library name. For example, ("c:\app", "abc",
            // "Main") loads c:\app\Librerias\abc.dll and creates an abc.Main object.
            if (CargarLibreria(Path.Combine(tcRuta, "Librerias"), lcLibreria + ".dll", lcLibreria + "." + lcClase, out tType))
            {
                CargarInstancia(tType, out toObjeto);
            }

            return (toObjeto != null);
        }

        private static string GetNewIdQuery(string tcComunesTabla)
        {
            // Used as a scalar subquery. For example, with a highest ID of 41 it returns 42, and
            // on an empty table MAX gives NULL so COALESCE returns 1.
            return "(select COALESCE(MAX(ID) + 1, 1) AS ID from " + tcComunesTabla + " )";
        }

        /// <summary>
        /// Carga los addons virtuales, relacionados con otros que pueden no estar
        /// </summary>
        private static void CargarAddonsVirtuales(string tcRuta)
        {
            string lcFile = Path.Combine(tcRuta, "librerias\\Sage.ES.S50.AddonsVirtuales.dll");

            try
            {
                if (File.Exists(lcFile))
                {
                    Assembly assemblyS50AddonVirtual;
                    assemblyS50AddonVirtual = Assembly.LoadFrom(lcFile);

                    foreach (Type type in assemblyS50AddonVirtual.GetTypes())
                    {
                        try
                        {
                            if (type.GetInterface("IAddonVirtual") != null)
                            {
                                Object oVirtualAssembly = Activator.CreateInstance(type);

                                if (!_dicAssembly.ContainsKey(type.Name))
                                {
                                    _dicAssembly.Add(type.Name, oVirtualAssembly);
                                }


                            }
                        }
                        catch
                        {
                        }
                    }


                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Comprobaciones de la tabla NOTIFICA
        /// </summary>
        private static bool TablaNotificaOk(string tcComunesTabla)
        {
            // For the Privolia application type the table is assumed to be correct without any
            // query.
            if ((Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Privolia))
            {
                return true;
            }

            DataTable ltDatos = new DataTable();

            // The where 1=0 select returns no rows but still gives the column list; the table
            // counts as usable only when the query succeeds and both DATOS and USUARIO exist.
            bool llControl = !(DB.SQLExec(" select * from " + tcComunesTabla + " where 1=0", ref ltDatos, 0, false) && ltDatos != null && ltDatos.Columns.Contains("DATOS") && ltDatos.Columns.Contains("USUARIO"));
            
            Functions._DisposeDatatable(ltDatos);

            return !llControl;
        }

        /// <summary>
        /// Actualiza campos personalizados en la notificación
        /// </summary>
        private static bool NotificacionInfoAdicional(Notificacion nuevaNotificacion, string tcComunesTabla)
        {
            string lcCampos = string.Empty;
            DataTable ltDatos = new DataTable();

            // Estructura errònea, la tabla de notificaciones no posee las nuevas columnas
            bool llOk = DB.SQLExec(" select * from " + tcComunesTabla + " where 1=0", ref ltDatos, 0, false);
            
            // Each optional column is written only if the schema read above shows it, so older
            // tables without PRESENTAR or REINICIAR still accept notifications.
            if (llOk && ltDatos != null)
            {
                string lcInsert = string.Empty;

                // Grabamos si se presenta o no en el Resumen Post-Actualización
                if (ltDatos.Columns.Contains("PRESENTAR"))
                {
                    lcInsert = "PRESENTAR = " + (nuevaNotificacion._Presentar ? DB.SQLTrue() : DB.SQLFalse()) + " ";
                }

                // Grabamos las caracterìsticas para el reinicio
                if (ltDatos.Columns.Contains("REINICIAR") && !string.IsNullOrWhiteSpace(nuevaNotificacion._Reiniciar))
                {
                    // Joins the parts with a comma only when PRESENTAR was already added. For
                    // example, both present give "PRESENTAR = <true value> , REINICIAR =
                    // '<value>'", while REINICIAR alone gives just its assignment.
                    lcInsert += (string.IsNullOrWhiteSpace(lcInsert) ? " " : ", ") + " REINICIAR = " + DB.SQLString(nuevaNotificacion._Reiniciar, 0, ' ', false) + " ";
                }

                if (!string.IsNullOrWhiteSpace(lcInsert))
                {
                    // The UPDATE targets the row just inserted, identified by the _Id set in
                    // _AddNotificacion.
                    llOk = DB.SQLExec(" UPDATE " + tcComunesTabla + " SET " + lcInsert + " WHERE ID = " + DB.SQLString((Object)nuevaNotificacion._Id, 0, ' ', false));
                }

                // SP50-8
                // Grabamos si se presenta o no en el Resumen Post-Actualización
                if (ltDatos.Columns.Contains("PRESENTAR") && ltDatos.Columns.Contains("REINICIAR"))
                {
                    // Runs even when the new notification has no REINICIAR value: rows other than
                    // the new ID that are still marked to present and whose REINICIAR starts with
                    // VERSION= are unmarked. For example, with rows 5 and 6 marked and new ID 7,
                    // rows 5 and 6 become false; llOk then reflects this last UPDATE.
                    llOk = DB.SQLExec(" UPDATE " + tcComunesTabla + " SET PRESENTAR = " + DB.SQLFalse() + " WHERE ID != " + DB.SQLString((Object)nuevaNotificacion._Id, 0, ' ', false)
                        + "       and PRESENTAR = " + DB.SQLTrue() + "       and REINICIAR LIKE 'VERSION=%'");
                }
            }

            Functions._DisposeDatatable(ltDatos);

            return llOk;
        }

        /// <summary>
        /// Inicializa el objeto genérico para obtener los addons manager
        /// </summary>
        private static void CargarAddonsManager(string tcRuta)
        {
            // The manager is created once and reused; if loading fails it stays null and the next
            // call tries again.
            if (_ObjetoAddonsManager == null)
            {
                Type tManager;
                if (CargarLibreria(tcRuta, "librerias\\Sage.ES.S50.Addons.dll", "Sage.ES.S50.Addons.AddonsManager", out tManager))
                {
                    Object loManager;
                    CargarInstancia(tManager, out loManager);
                    _ObjetoAddonsManager = loManager;
                }
            }
        }

        /// <summary>
        /// Set only for the duration of _AddonsMethod; while true, CargarLibreria registers each
        /// loaded assembly with the AddonsManager.
        /// </summary>
        private static bool _RegisterDependency = false;

        /// <summary>
        /// Guarad diccionario de assemblies
        /// </summary>
        private static Dictionary<string, Object> _dicAssembly = new Dictionary<string, Object>();

        /// <summary>
        ///  Objeto del AddonsManager
        /// </summary>
        private static dynamic _ObjetoAddonsManager = null;

        /// <summary>
        /// The main executable's assembly, loaded once by CargarAssemblyExe and returned by
        /// GetAssembly for every class it contains.
        /// </summary>
        private static Assembly _assemblyExe = null;
        /// <summary>
        /// Path of the main executable relative to the route; CargarAssemblyExe loads it from here.
        /// </summary>
        private static string _fileNameExe = "sage.50.exe";
        /// <summary>
        /// The same executable reached through the librerias folder; _ConnectDirec uses this path
        /// to find the entry class.
        /// </summary>
        private static string _fileNameLibreriaExe = "librerias\\sage.50.exe";
        private static string _classNameLibreriaExe = "sage._50.main_s50";

        /// <summary>
        /// Lowercased full names of all types in the main executable, so class lookups do not
        /// reflect over the assembly again and ignore case.
        /// </summary>
        private static List<string> _listTypesExe = null;

        /// <summary>
        /// Shared error text: most public methods clear it at the start, and helpers overwrite or
        /// append to it, so it must be read right after the call it belongs to.
        /// </summary>
        public static string _ErrorString = "";

        /// <summary>
        /// Cargar el directorio el exe de sage 50
        /// </summary>
        private static bool CargarAssemblyExe(string tcRuta)
        {
            // Once the executable is loaded, later calls return at once, even for a different
            // route. When loading fails, _assemblyExe stays null and the list empty, so the next
            // call tries again, and the method returns true in both cases.
            if (_assemblyExe != null)
            {
                return true;
            }

            _assemblyExe = CargarLibreriaAssembly(tcRuta, _fileNameExe);

            // Para no volver acceder al assembly, creo una lista de los módulos de éste
            _listTypesExe = new List<string>();

            if (_assemblyExe != null)
            {
                // Full type names are lowercased and de-duplicated so ExistTypeExeAssembly can
                // compare them with a lowercased class name.
                _listTypesExe = _assemblyExe.GetTypes().AsEnumerable().Select(xy => xy.FullName.ToString().ToLower()).Distinct().ToList();
            }

            return true;
        }

        /// <summary>
        /// Comprobar si existe el tipo en el assembly del exe de Sage 50
        /// </summary>
        private static bool ExistTypeExeAssembly(string tcTipo)
        {
            // The lookup ignores case. For example, "SAGE._50.MAIN_S50" matches the stored
            // lowercase name.
            return (_listTypesExe != null && _listTypesExe.Any() && _listTypesExe.Contains(tcTipo.ToLower()));
        }

        /// <summary>
        /// Obtener la versión de la librería ya que tenemos dos tipos de ensamblados por el exe de sage 50
        /// </summary>
        private static Assembly GetAssembly(string tcRuta, string tcLibreria, string tcClase)
        {
            // A class found in the executable's type list is always taken from the executable, and
            // only other classes trigger loading the named library file.
            CargarAssemblyExe(tcRuta);

            if (ExistTypeExeAssembly(tcClase))
            {
                return _assemblyExe;
            }
            else
            {
                return CargarLibreriaAssembly(tcRuta, tcLibreria);
            }
        }

        /// <summary>
        /// Domain created by _ObtenerLicencia and named after the COMUNES value; _ObtenerLicencia
        /// unloads it after reading the licence.
        /// </summary>
        private static AppDomain _appDomain;
        /// <summary>
        /// State of the internal user check in LicenciaInterna: -1 means it has not run yet, and
        /// the other two values give its result.
        /// </summary>
        public enum EstadoLicInternalUser
        {
            NoComprobado = -1,
            NoInterna = 0,
            Interna = 1
        }
    }
}
