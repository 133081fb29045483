using System;
using System.IO;
using Instalador.Clases;

namespace Instalador.Servicios
{
    /// <summary>
    /// Actualización automática: una tarea programada de Windows que cada día, a la hora de instalación, arranca el actualizador
    /// del terminal con sus argumentos posicionales (ruta de instalación|AUTOMATICO). En modo manual la tarea se quita.
    /// </summary>
    public class LiveUpdate : VerificarBase
    {
        public string _NombreTarea => Params._NombreProducto + " Live Update";

        /// <summary>
        /// Argumentos de schtasks.exe que crean (o quitan, en modo manual) la tarea.
        /// </summary>
        public string _ArgumentosTarea()
        {
            if (!string.Equals(Params._UpdateModo, "Automatic", StringComparison.OrdinalIgnoreCase))
            {
                return "/Delete /F /TN \"" + _NombreTarea + "\"";
            }
            string lcActualizador = Path.Combine(Params._Rutaterminal, Params._FicheroActualizaExe);
            string lcHora = Params._UpdateInstallTime.Length >= 5 ? Params._UpdateInstallTime.Substring(0, 5) : Params._UpdateInstallTime;
            return "/Create /F /RL HIGHEST /SC DAILY /ST " + lcHora + " /TN \"" + _NombreTarea + "\" /TR \"\\\"" + lcActualizador + "\\\" \\\"" + Functions._AddRemoveBar(Params._Rutainstall) + "|AUTOMATICO\\\"\"";
        }

        public bool _Instalar()
        {
            NotificarProgreso("Programando la actualización automática (" + Params._UpdateModo + ", " + Params._UpdateInstallTime + ") ...");
            if (!Functions._EjecutarProceso("schtasks.exe", _ArgumentosTarea(), "", out int lnSalida))
            {
                NotificarProgreso("No se ha podido programar la actualización automática (" + Functions._MsgError + ").", true);
                return false;
            }
            if (lnSalida != 0)
            {
                NotificarProgreso("No se ha podido programar la actualización automática (código " + lnSalida + ").", true);
                return false;
            }
            return true;
        }
    }
}
