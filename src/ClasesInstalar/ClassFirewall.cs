/*
 * Adds Windows Firewall exceptions for SQL Server through the COM firewall manager types from
 * NetFwTypeLib. _Firewall first opens a UDP port for all scopes, then scans both Program Files
 * folders for SQL Server instance binaries and authorizes each sqlservr.exe it finds. Every
 * firewall object is created through COM by ProgID or CLSID, and a new manager is fetched for each
 * query, so no state is kept between calls. Exceptions raised by the two steps are caught and
 * logged through Functions._SaveLog.
 */
using Instalador.Clases;
using NetFwTypeLib;
using System;
using System.Collections;
using System.IO;

namespace Instalador.ClasesInstalar
{
    public class ClassFirewall
    {
        /// <summary>
        /// Passed to Type.GetTypeFromCLSID in GetFirewallManager to create the INetFwMgr object.
        /// </summary>
        private const string CLSID_FIREWALL_MANAGER = "{304CE942-6E39-40D8-943A-B913C40C9CD4}";
        private const string PROGID_AUTHORIZED_APPLICATION = "HNetCfg.FwAuthorizedApplication";
        private const string PROGID_OPEN_PORT = "HNetCfg.FWOpenPort";
        /// <summary>
        /// Put in front of every rule name this class creates: the port rule is _Prefijo plus
        /// SQLSERVER, and each instance rule is _Prefijo plus the instance folder name.
        /// </summary>
        private const string _Prefijo = "Sage_";

        public ClassFirewall()
        {

        }

        /// <summary>
        /// Runs the port rule first, then the program rules. The port step catches its own errors,
        /// and the program step is wrapped here, so a failing folder scan or COM call only logs a
        /// message. lResultado is never changed, so callers get true in every case and failures
        /// show only in the log.
        /// </summary>
        public bool _Firewall()
        {
            bool lResultado = true;

            FirewallPuerto();
            try
            {
                FirewallSql();
            }
            catch (Exception objError)
            {
                Functions._SaveLog(Params._LogFile, "Se ha producido error al añadir excepción para SQLSERVER en el Firewall de Windows (" + objError.Message + ")", false, true, eTiposAviso.SinAviso);
            }


            return lResultado;
        }

        /// <summary>
        /// Opens portNo for all scopes and IP versions; the default 1434 is the UDP port of the SQL
        /// Server Browser service. Returns false only when GloballyOpenPort throws, for example
        /// while creating its COM object. A refused Add is logged inside GloballyOpenPort, and this
        /// method still returns true.
        /// </summary>
        private bool FirewallPuerto(int portNo = 1434)
        {
            bool lResultado = true;
            try
            {
                GloballyOpenPort(_Prefijo+"SQLSERVER", portNo, NET_FW_SCOPE_.NET_FW_SCOPE_ALL, NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_UDP, NET_FW_IP_VERSION_.NET_FW_IP_VERSION_ANY);
            }
            catch (Exception objError)
            {
                Functions._SaveLog(Params._LogFile, string.Format("Se ha producido error al añadir excepción para el puerto {0} en el Firewall de Windows ({1})", portNo, objError.Message), false, true, eTiposAviso.SinAviso);
                lResultado = false;
            }
            return lResultado;
        }

        /// <summary>
        /// Empty special-folder paths are skipped. If both entries resolve to the same folder, each
        /// binary reaches AuthorizeApplication twice, and HasAuthorization stops the second add.
        /// The method returns true in every case; exceptions from GetDirectories propagate to
        /// _Firewall.
        /// </summary>
        private bool FirewallSql()
        {
            bool lResultado = true;

            string cRuta = "";
            string[] aBases = { System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
                                System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) };
            foreach (string cBase in aBases)
            {
                if (String.IsNullOrEmpty(cBase))
                {
                    continue;
                }
                DirectoryInfo oDir = new DirectoryInfo(Path.Combine(cBase, "Microsoft SQL Server"));
                // Each subfolder holding MSSQL\Binn\sqlservr.exe gets a program rule named _Prefijo
                // plus the folder name. A missing SQL Server folder is skipped.
                if (!oDir.Exists)
                {
                    continue;
                }
                foreach (var oDirInst in oDir.GetDirectories())
                {
                    cRuta = Path.Combine(oDir.FullName, oDirInst.Name);
                    cRuta = Path.Combine(cRuta, @"MSSQL\Binn\sqlservr.exe");
                    if (File.Exists(cRuta))
                    {
                        AuthorizeApplication(_Prefijo + oDirInst.Name, cRuta, NET_FW_SCOPE_.NET_FW_SCOPE_ALL);
                    }
                }
            }
            return lResultado;
        }

        private bool AuthorizeApplication(string title,
                                            string applicationPath,
                                            NET_FW_SCOPE_ scope,
                                            NET_FW_IP_VERSION_ ipVersion = NET_FW_IP_VERSION_.NET_FW_IP_VERSION_ANY)
        {
            // The authorization object is filled before the duplicate check. It is added only when
            // no existing rule points at the same executable path, so a rerun adds nothing, logs
            // nothing and returns true.
            Type tFwAuthApp = Type.GetTypeFromProgID(PROGID_AUTHORIZED_APPLICATION);

            INetFwAuthorizedApplication auth =
                Activator.CreateInstance(tFwAuthApp) as INetFwAuthorizedApplication;

            auth.Name = title;
            auth.ProcessImageFileName = applicationPath;
            auth.Scope = scope;
            auth.IpVersion = ipVersion;
            auth.Enabled = true;

            INetFwMgr manager = GetFirewallManager();

            if (!HasAuthorization(applicationPath))
            {
                try
                {
                    manager.LocalPolicy.CurrentProfile.AuthorizedApplications.Add(auth);
                }
                catch (Exception objError)
                {
                    Functions._SaveLog(Params._LogFile, "Se ha producido error al añadir excepción para la aplicación " + title + " en el Firewall de Windows (" + objError.Message + ")", false, true, eTiposAviso.SinAviso);
                    return false;
                }
                Functions._SaveLog(Params._LogFile, "Se ha añadido excepción para la aplicación " + title + " en el Firewall de Windows.", false, true, eTiposAviso.SinAviso);
            }
            return true;
        }

        /// <summary>
        /// Builds an INetFwOpenPort, adds it to the current profile's GloballyOpenPorts and logs
        /// the outcome. Returns false only when Add throws; exceptions from creating the COM
        /// objects reach the caller.
        /// </summary>
        public static bool GloballyOpenPort(string title,
                                            int portNo,
                                            NET_FW_SCOPE_ scope,
                                            NET_FW_IP_PROTOCOL_ protocol,
                                            NET_FW_IP_VERSION_ ipVersion)
        {
            Type tFwOpenPort = Type.GetTypeFromProgID(PROGID_OPEN_PORT);

            INetFwOpenPort openPort = Activator.CreateInstance(tFwOpenPort) as INetFwOpenPort;

            openPort.Name = title;
            openPort.Port = portNo;
            openPort.Scope = scope;
            openPort.Protocol = protocol;
            openPort.IpVersion = ipVersion;

            INetFwMgr manager = GetFirewallManager();

            try
            {
                manager.LocalPolicy.CurrentProfile.GloballyOpenPorts.Add(openPort);
            }
            catch (Exception objError)
            {
                Functions._SaveLog(Params._LogFile, string.Format("Se ha producido error al añadir excepción para el puerto {0} en el Firewall de Windows (mensaje: ", portNo) + objError.Message + ")", false, true, eTiposAviso.SinAviso);
                return false;
            }
            Functions._SaveLog(Params._LogFile, string.Format("Se ha añadido excepción para el puerto {0} en el Firewall de Windows.",portNo), false, true, eTiposAviso.SinAviso);

            return true;
        }

        /// <summary>
        /// Creates a new manager object on every call; no instance is shared between methods.
        /// </summary>
        private static INetFwMgr GetFirewallManager()
        {
            Type objectType = Type.GetTypeFromCLSID(new Guid(CLSID_FIREWALL_MANAGER));
            return Activator.CreateInstance(objectType) as INetFwMgr;
        }

        /// <summary>
        /// Reads whether the firewall is enabled in the current profile.
        /// </summary>
        private static bool GetFirewallActive()
        {

            INetFwMgr mgr = GetFirewallManager();

            return mgr.LocalPolicy.CurrentProfile.FirewallEnabled;
        }

        /// <summary>
        /// Chooses the x86 variable when the process is 64-bit (IntPtr.Size is 8) or is 32-bit on a
        /// 64-bit OS (PROCESSOR_ARCHITEW6432 is set). Otherwise ProgramFiles already names the
        /// 32-bit folder.
        /// </summary>
        private static string ProgramFilesx86()
        {
            if (8 == IntPtr.Size
                || (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
            {
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }

            return Environment.GetEnvironmentVariable("ProgramFiles");
        }

        /// <summary>
        /// True only when the manager, its local policy and its current profile can all be
        /// obtained.
        /// </summary>
        private bool IsFirewallInstalled()
        {
            INetFwMgr fwMgr = GetFirewallManager();
            if (fwMgr != null &&
                fwMgr.LocalPolicy != null &&
                fwMgr.LocalPolicy.CurrentProfile != null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True when the firewall is reachable and the current profile does not set
        /// ExceptionsNotAllowed.
        /// </summary>
        private bool AppAuthorizationsAllowed()
        {
            INetFwMgr fwMgr = GetFirewallManager();
            if (IsFirewallInstalled() &&
                !fwMgr.LocalPolicy.CurrentProfile.ExceptionsNotAllowed)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Compares lower-cased paths, so C:\A\X.exe matches c:\a\x.exe. A different spelling of
        /// the same file, such as a short 8.3 path, does not match.
        /// </summary>
        private bool HasAuthorization(string applicationFullPath)
        {
            foreach (var item in GetAuthorizedAppPaths())
            {
                if ((item as string).ToLower() == applicationFullPath.ToLower())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Collects the image path of every program authorized in the current profile. A fresh
        /// manager is fetched, so the list reflects the firewall at the moment of the call.
        /// </summary>
        private ICollection GetAuthorizedAppPaths()
        {
            INetFwMgr fwMgr = GetFirewallManager();
            ArrayList list = new ArrayList();

            foreach (INetFwAuthorizedApplication item in
                              fwMgr.LocalPolicy.CurrentProfile.AuthorizedApplications)
            {
                list.Add(item.ProcessImageFileName);
            }
            return list;
        }
    }
}
