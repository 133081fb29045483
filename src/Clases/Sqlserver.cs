using System;
using System.ComponentModel;
using System.IO;

namespace Instalador.Clases
{
    /// <summary>
    /// Instalación desatendida de SQL Server Express desde el soporte de instalación (carpeta sqlserver\&lt;_folder&gt;),
    /// activación de características de Windows con DISM y memoria que se asigna al servidor.
    /// </summary>
    public class Sqlserver
    {
        public delegate void _Mostrar_Progreso(string tcMensaje);
        public event _Mostrar_Progreso _Mostrar_Progreso_Async;

        private readonly BackgroundWorker _oWorker;

        public string _logFile { get; set; } = "";
        public string _RutaCd { get; set; } = "";
        public string _MsgError { get; set; } = "";
        public ParamsSql _Params { get; set; } = new ParamsSql();
        /// <summary>
        /// Versión de SQL Server Express que se instala (año: 2019, 2014).
        /// </summary>
        public int _TipoSqlserver { get; set; }
        public bool _ConfigurarMemoria { get; set; } = true;

        public Sqlserver()
        {
        }

        public Sqlserver(BackgroundWorker toWorker)
        {
            _oWorker = toWorker;
        }

        private void Progreso(string tcMensaje)
        {
            Functions._SaveLog(_logFile, tcMensaje);
            _Mostrar_Progreso_Async?.Invoke(tcMensaje);
        }

        /// <summary>
        /// Instala la instancia con autenticación mixta y la contraseña de sa de _Params; el log del programa
        /// de instalación queda en Params._LogInstalSql.
        /// </summary>
        public bool _Instal(BackgroundWorker toWorker)
        {
            string lcSetup = Path.Combine(_RutaCd, "sqlserver", _Params._folder, _Params._file);
            if (!File.Exists(lcSetup))
            {
                _MsgError = "No se ha encontrado el programa de instalación de " + Functions._VersionSqlserverNombre(_TipoSqlserver) + " (" + lcSetup + ").";
                return false;
            }

            string lcInstancia = _Params._SqlInstancia.Substring(_Params._SqlInstancia.IndexOf('\\') + 1);
            string lcArgs = "/Q /ACTION=Install /FEATURES=SQLEngine /IACCEPTSQLSERVERLICENSETERMS /TCPENABLED=1 /SECURITYMODE=SQL" +
                            " /INSTANCENAME=" + lcInstancia + " /SAPWD=\"" + _Params._SqlPassword + "\" /SQLSYSADMINACCOUNTS=\"BUILTIN\\ADMINISTRATORS\"";
            string lcConfig = Path.Combine(Path.GetDirectoryName(lcSetup), _Params._config);
            if (!string.IsNullOrWhiteSpace(_Params._config) && File.Exists(lcConfig))
            {
                lcArgs += " /CONFIGURATIONFILE=\"" + lcConfig + "\"";
            }
            Params._LogInstalSql = Path.Combine(_Params._folder_log_base, "Summary.txt");

            Progreso("Instalando " + Functions._VersionSqlserverNombre(_TipoSqlserver) + " (instancia " + _Params._SqlInstancia + ") ...");
            if (!Functions._EjecutarProceso(lcSetup, lcArgs, Path.GetDirectoryName(lcSetup), out int lnSalida))
            {
                _MsgError = "No se ha podido ejecutar la instalación de SQL Server (" + Functions._MsgError + ").";
                return false;
            }
            if (lnSalida != 0 && lnSalida != 3010)
            {
                _MsgError = "La instalación de SQL Server ha terminado con el código " + lnSalida + ". Consulte el log " + Params._LogInstalSql + ".";
                return false;
            }
            Progreso("Instalado " + Functions._VersionSqlserverNombre(_TipoSqlserver) + ".");
            return true;
        }

        /// <summary>
        /// Activa una característica de Windows (por ejemplo NetFx3) con DISM. tlRestart indica que hay que reiniciar.
        /// </summary>
        public bool _ActivarCaracteristicaWindows(string tcCaracteristica, out bool tlRestart, bool tlMostrar)
        {
            tlRestart = false;
            if (tlMostrar)
            {
                Progreso("Activando la característica de Windows " + tcCaracteristica + " ...");
            }
            string lcDism = Path.Combine(Environment.SystemDirectory, "dism.exe");
            if (!Functions._EjecutarProceso(lcDism, "/online /enable-feature /featurename:" + tcCaracteristica + " /all /norestart /quiet", "", out int lnSalida))
            {
                _MsgError = "No se ha podido activar la característica de Windows " + tcCaracteristica + " (" + Functions._MsgError + ").";
                return false;
            }
            tlRestart = lnSalida == 3010;
            if (lnSalida != 0 && lnSalida != 3010)
            {
                _MsgError = "No se ha podido activar la característica de Windows " + tcCaracteristica + " (código " + lnSalida + ").";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Memoria máxima del servidor SQL en MB: la mitad de la memoria física, con un mínimo de 1024.
        /// </summary>
        public int _ObtenerMemoriaSql()
        {
            ulong lnTotalMb = new Microsoft.VisualBasic.Devices.ComputerInfo().TotalPhysicalMemory / 1024 / 1024;
            return (int)Math.Max(1024, lnTotalMb / 2);
        }
    }
}
