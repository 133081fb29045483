using System.Collections.Generic;
using System.IO;
using Instalador.Clases;

namespace Instalador.ClasesInstalar
{
    /// <summary>
    /// Empresa de demostración: restaura como un grupo de empresas más el paquete demo\backup.zip del soporte
    /// (el que genera Demo) y lo da de alta en el cfgclisrv.xml del servidor.
    /// </summary>
    public class InstalarServerDemo : InstalarBase
    {
        public bool _InstalServerDemo()
        {
            string lcGrupo = _SiguienteGrupo();
            NotificarProgreso("Instalando la empresa de demostración (grupo " + lcGrupo + ") ...", false, 0, true, 100);
            Dictionary<string, string> loBds = new Dictionary<string, string>();
            if (!_RestaurarPaquete(Path.Combine(Params._Rutainstall, "demo", "backup.zip"), lcGrupo, "Demostración", loBds))
            {
                return false;
            }
            InstalarServer loServer = new InstalarServer();
            ReenviarEventos(loServer);
            bool llOk = loServer._GuardarCfgCliSrv(Params._Rutaservidor, loBds["COMUNES"], InstalarServer._UsuarioSql, Params._SqlPassword, Params._SqlInstancia);
            NotificarProgreso("Empresa de demostración instalada.", false, 100, true, 100);
            return llOk;
        }
    }
}
