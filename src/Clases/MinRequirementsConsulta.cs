/*
 * Checks the Windows version first and memory second, and returns false at the first failing check
 * with its message in _MsgError, which is only written when a check fails.
 */
using Microsoft.VisualBasic.Devices;

namespace Instalador.Clases
{
    /// <summary>
    /// Requisitos mínimos del equipo para instalar: Windows 10 o superior y 4 GB de memoria.
    /// </summary>
    public class MinRequirementsConsulta
    {
        public const ulong _MemoriaMinimaMb = 4096;

        public string _MsgError { get; set; } = "";

        public bool _CheckRequisits()
        {
            if (!Functions._RequisitivoVersionMinimaWindows())
            {
                _MsgError = "Para instalar " + Params._NombreProducto + " es necesario Windows 10 o superior.";
                return false;
            }
            // Bytes are divided twice by 1024 and truncated to whole MB, so 8589934592 bytes give
            // 8192, which passes the 4096 minimum.
            ulong lnMemoriaMb = new ComputerInfo().TotalPhysicalMemory / 1024 / 1024;
            if (lnMemoriaMb < _MemoriaMinimaMb)
            {
                _MsgError = "Para instalar " + Params._NombreProducto + " son necesarios al menos " + _MemoriaMinimaMb + " MB de memoria (el equipo tiene " + lnMemoriaMb + " MB).";
                return false;
            }
            return true;
        }
    }
}
