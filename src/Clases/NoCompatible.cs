using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Instalador.Forms;

namespace Instalador.Clases
{
    /// <summary>
    /// Instalaciones que no se pueden actualizar directamente: las anteriores a la 50.7740.3, que pasan antes por la 50.7800
    /// desde una instalación base local (frmMessageVersion), y los terminales que aún no tienen .NET Framework 4.8
    /// (ZALLAVIASYS.FWORK con VALOR distinto de 2).
    /// </summary>
    public class NoCompatible
    {
        public const string _VersionMinima = "50.7740.3";

        public string _RutaBase { get; set; } = "";

        /// <summary>
        /// La versión instalada es anterior a la mínima.
        /// </summary>
        public static bool _VersionAnterior(string tcVersion)
        {
            return !string.IsNullOrWhiteSpace(tcVersion) && Functions._ConvertVersionToNumber(tcVersion) < Functions._ConvertVersionToNumber(_VersionMinima);
        }

        /// <summary>
        /// Verdadero cuando la instalación necesita la actualización en dos pasos: se pide la ruta de la instalación base,
        /// que queda en _RutaBase (vacía si el usuario no la da).
        /// </summary>
        public bool _VersionCorrectaInstalacion()
        {
            _RutaBase = "";
            if (!_VersionAnterior(Params._versionInstalacion))
            {
                return false;
            }
            Functions._SaveLog(Params._LogFile, Params._GetMessage(Params.eTipoMensaje.versionincorrecta), false, true, eTiposAviso.Aviso);
            EnElAsistente(() =>
            {
                using (frmMessageVersion loMensaje = new frmMessageVersion())
                {
                    if (loMensaje.ShowDialog() == DialogResult.OK)
                    {
                        _RutaBase = loMensaje._RutaDescarga;
                    }
                }
            });
            return true;
        }

        /// <summary>
        /// Los terminales sin .NET Framework 4.8; si hay alguno se avisa y se devuelve verdadero.
        /// </summary>
        public bool _ShowTerminalesCompatibles()
        {
            List<string> loTerminales = _TerminalesNoCompatibles();
            if (loTerminales.Count == 0)
            {
                return false;
            }
            string lcMensaje = Params._GetMessage(Params.eTipoMensaje.terminales) + Environment.NewLine + Environment.NewLine + string.Join(Environment.NewLine, loTerminales);
            Functions._SaveLog(Params._LogFile, lcMensaje, false, true, eTiposAviso.Aviso);
            EnElAsistente(() => Functions._MessageBox(lcMensaje, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation));
            return true;
        }

        public static List<string> _TerminalesNoCompatibles()
        {
            DataTable ldt = new DataTable();
            if (!DB._SQLExisteTabla("FWORK", "ZALLAVIASYS") || !DB.SQLExec("select TERMINAL from " + DB.SQLDatabaseReal("ZALLAVIASYS", "FWORK") + " where VALOR <> 2", ref ldt))
            {
                return new List<string>();
            }
            List<string> loTerminales = ldt.AsEnumerable().Select(x => Convert.ToString(x["TERMINAL"]).Trim()).ToList();
            Functions._DisposeDatatable(ldt);
            return loTerminales;
        }

        /// <summary>
        /// Los diálogos se abren en el hilo del asistente, porque esto se llama desde su proceso en segundo plano.
        /// </summary>
        private static void EnElAsistente(Action toAccion)
        {
            Form loAsistente = Application.OpenForms["frmActuaAsistente"];
            if (loAsistente != null && loAsistente.InvokeRequired)
            {
                loAsistente.Invoke(toAccion);
            }
            else
            {
                toAccion();
            }
        }
    }
}
