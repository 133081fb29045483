using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Instalador.Clases;
using Instalador.Forms;

namespace Instalador
{
    internal static class Program
    {
        /// <summary>
        /// Argumento que pide el paquete de datos de la empresa de demostración: /DEMO terminal comunes [fichero zip].
        /// </summary>
        public const string _ArgumentoDemo = "/DEMO";

        /// <summary>
        /// El nombre del ejecutable decide el asistente: instalación, actualización o migración.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            Params._CargarAssemblys();
            Params._AssemblyName = Path.GetFileName(Application.ExecutablePath);

            if (args.Length > 0 && args[0].ToUpper() == _ArgumentoDemo)
            {
                new Demo()._CrearDemo(args.Skip(1).ToArray());
                return;
            }

            if (args.Length > 0 && args[0].ToLower() == "noupdate")
            {
                args = args.Skip(1).ToArray();
            }
            else if ((Params._AssemblyTipo == TipoProceso.Instalar ? (Update)new UpdateInstalador() : new UpdateActualizador()).CheckUpdate(args))
            {
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (Params._AssemblyTipo == TipoProceso.Instalar)
            {
                Application.Run(new frmInstaladorAsistente(args));
            }
            else
            {
                Application.Run(new frmActuaAsistente(args));
            }
        }
    }
}
