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

        public enum Rol { Instalacion, Actualizacion, Migracion, Demo }

        /// <summary>
        /// El nombre del ejecutable (Params._AssemblyName) decide el asistente; /DEMO delante pide el paquete de la demo.
        /// </summary>
        public static Rol _Rol(string[] args)
        {
            if (args.Length > 0 && args[0].ToUpper() == _ArgumentoDemo)
            {
                return Rol.Demo;
            }
            if (Params._AssemblyTipo == TipoProceso.Instalar)
            {
                return Rol.Instalacion;
            }
            return Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Zallavia ? Rol.Migracion : Rol.Actualizacion;
        }

        /// <summary>
        /// Quita el "noupdate" que Update.LaunchProgram pone delante de los argumentos al relanzar el exe
        /// ("noupdate|arg1|arg2" o "noupdate" suelto); tlNoUpdate dice si estaba.
        /// </summary>
        public static string[] _SinNoUpdate(string[] args, out bool tlNoUpdate)
        {
            tlNoUpdate = args.Length > 0 && args[0].StartsWith("noupdate", StringComparison.OrdinalIgnoreCase);
            if (!tlNoUpdate)
            {
                return args;
            }
            string lcResto = args[0].Substring("noupdate".Length).TrimStart('|');
            return (lcResto == "" ? new string[0] : new[] { lcResto }).Concat(args.Skip(1)).ToArray();
        }

        [STAThread]
        private static void Main(string[] args)
        {
            Params._CargarAssemblys();
            Params._AssemblyName = Path.GetFileName(Application.ExecutablePath);

            Rol leRol = _Rol(args);
            if (leRol == Rol.Demo)
            {
                new Demo()._CrearDemo(args.Length > 1 ? args.Skip(1).ToArray() : null);
                return;
            }

            args = _SinNoUpdate(args, out bool llNoUpdate);
            if (!llNoUpdate && (leRol == Rol.Instalacion ? (Update)new UpdateInstalador() : new UpdateActualizador()).CheckUpdate(args))
            {
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            FormWizard loAsistente = leRol == Rol.Instalacion ? (FormWizard)new frmInstaladorAsistente(args) : new frmActuaAsistente(args);
            if (!loAsistente._ComprobarResolucion())
            {
                return;
            }
            Application.Run(loAsistente);
        }
    }
}
