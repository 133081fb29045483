using System;
using System.IO;
using System.Xml;
using Instalador.Clases;

namespace Instalador.ClasesInstalar
{
    /// <summary>
    /// Instalación del terminal: la carpeta del terminal desde el soporte (carpeta terminal), su config.ini con el servidor
    /// y la base de datos COMUNES, y el acceso directo del escritorio al programa (WScript.Shell).
    /// </summary>
    public class InstalarTerminal : InstalarBase
    {
        public bool _InstalarTerminal()
        {
            NotificarProgreso("Instalando terminal en " + Params._Rutaterminal + " ...", false, 0, true, 100);
            if (!_CopiarCarpeta(Path.Combine(Params._Rutainstall, "terminal"), Params._Rutaterminal))
            {
                return false;
            }

            string lcComunes = Params._Modo == Functions.OpcionInstal.Terminal ? ComunesServidor(Params._Rutaservidor) : Params._Instalar._BdComunes;
            if (!Functions.GuardarConfigIni("[SERVIDOR]", Functions._AddBS(Params._Rutaservidor), Params._Rutaterminal, Params._FileConfigIni)
                || !Functions.GuardarConfigIni("[COMUNES]", lcComunes, Params._Rutaterminal, Params._FileConfigIni))
            {
                NotificarError("No se ha podido crear el fichero " + Params._FileConfigIni + " del terminal (" + Functions._MsgError + ").");
                return false;
            }

            CrearAccesoDirecto(Path.Combine(Params._Rutaterminal, Params._NombreSage50Exe));
            NotificarProgreso("Terminal instalado.", false, 100, true, 100);
            return true;
        }

        /// <summary>
        /// COMUNES del primer grupo del cfgclisrv.xml del servidor.
        /// </summary>
        private string ComunesServidor(string tcRutaServidor)
        {
            try
            {
                XmlDocument loXml = new XmlDocument();
                loXml.Load(Path.Combine(tcRutaServidor, InstalarServer._FicheroCfgCliSrv));
                return loXml.DocumentElement.SelectSingleNode("cfgclisrv/comunes")?.InnerText.Trim() ?? "";
            }
            catch (Exception loEx)
            {
                NotificarProgreso("No se ha podido leer el fichero " + InstalarServer._FicheroCfgCliSrv + " del servidor (" + loEx.Message + ").", true);
                return "";
            }
        }

        /// <summary>
        /// Acceso directo en el escritorio común; si no se puede crear, queda en el log y la instalación sigue.
        /// </summary>
        private void CrearAccesoDirecto(string tcPrograma)
        {
            try
            {
                Type loTipo = Type.GetTypeFromProgID("WScript.Shell");
                if (loTipo == null)
                {
                    throw new PlatformNotSupportedException("WScript.Shell no está disponible");
                }
                dynamic loShell = Activator.CreateInstance(loTipo);
                string lcLink = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory), Params._NombreProducto + ".lnk");
                IWshRuntimeLibrary.IWshShortcut loAcceso = (IWshRuntimeLibrary.IWshShortcut)loShell.CreateShortcut(lcLink);
                loAcceso.TargetPath = tcPrograma;
                loAcceso.WorkingDirectory = Path.GetDirectoryName(tcPrograma);
                loAcceso.Description = Params._NombreProducto;
                loAcceso.Save();
            }
            catch (Exception loEx)
            {
                NotificarProgreso("No se ha podido crear el acceso directo del escritorio (" + loEx.Message + ").", true);
            }
        }
    }
}
