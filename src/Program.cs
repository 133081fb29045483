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
        /// El nombre del ejecutable decide el asistente: instalación, actualización o migración.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            Params._CargarAssemblys();
            Params._AssemblyName = Path.GetFileName(Application.ExecutablePath);

            if (args.Length > 0 && args[0].ToLower() == "noupdate")
            {
                args = args.Skip(1).ToArray();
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
