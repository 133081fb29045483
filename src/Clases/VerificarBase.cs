using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace Instalador.Clases
{
    /// <summary>
    /// Base de los pasos de comprobación, copia, actualización e instalación: eventos de progreso y error,
    /// lista de incidencias y lectura de ficheros JSON.
    /// </summary>
    public class VerificarBase
    {
        public delegate void _ErrorEventHandler(Exception toException);
        public delegate void _ProgresoEventHandler(ProgresoEventArgs toProgreso);

        public event _ErrorEventHandler _Error;
        public event _ProgresoEventHandler _Progreso;

        public List<Incidencia> _Incidencias = new List<Incidencia>();

        /// <summary>
        /// Los avisos de un paso que éste ejecuta llegan a los suscriptores de éste.
        /// </summary>
        protected void ReenviarEventos(VerificarBase toPaso)
        {
            toPaso._Progreso += x => _Progreso?.Invoke(x);
            toPaso._Error += x => _Error?.Invoke(x);
        }

        /// <summary>
        /// Guarda la incidencia y la comunica como una línea de error del progreso.
        /// </summary>
        protected void NotificarError(string tcMensaje)
        {
            NotificarError(tcMensaje, "");
        }

        protected void NotificarError(string tcMensaje, string tcTabla)
        {
            _Incidencias.Add(new Incidencia(tcMensaje) { _Tabla = tcTabla });
            NotificarProgreso(tcMensaje, true);
        }

        /// <summary>
        /// Quita de lstTablas las tablas con incidencia en loClase.
        /// </summary>
        protected void RevisarListaTablasCopiadas(VerificarBase loClase, ref List<Tabla> lstTablas)
        {
            // Returns without changing anything when there is nothing to check or no incidents.
            if (lstTablas == null || !lstTablas.Any() || loClase._Incidencias == null || loClase._Incidencias.Count == 0)
            {
                return;
            }

            try
            {
                foreach (Incidencia tablaError in loClase._Incidencias)
                {
                    string lcTabla = tablaError._Tabla;
                    Tabla lstObj = lstTablas.AsEnumerable().Where(a => String.Compare(a._Tabla, lcTabla, true) == 0).FirstOrDefault();
                    if (lstObj != null)
                    {
                        lstTablas.Remove(lstObj);
                    }
                }
            }
            catch (Exception ex)
            {
                this.NotificarError("Se ha producido una incidencia al actualizar las tablas modificadas (" + ex.Message + ")");
                // If the check fails, an empty list is passed on so that no table is updated.
                lstTablas = new List<Tabla>();
            }
        }

        /// <summary>
        /// Con tnTotal, tnPorcentaje es la parte hecha de ese total.
        /// </summary>
        protected void NotificarProgreso(string tcMensaje, bool tlError = false, int tnPorcentaje = 0, bool tlMostrarBarra = false, int tnTotal = 0, bool tlGuardarLog = true)
        {
            _Progreso?.Invoke(new ProgresoEventArgs
            {
                _Progreso = tcMensaje,
                _Error = tlError,
                _Porcentaje = tnTotal > 0 ? Math.Min(100, tnPorcentaje * 100 / tnTotal) : tnPorcentaje,
                _MostrarBarra = tlMostrarBarra,
                _GuardarLog = tlGuardarLog
            });
        }

        /// <summary>
        /// Lee una lista JSON de un fichero con la codificación indicada (sin codificación: la que detecte el lector).
        /// Si el fichero no existe o no se puede leer, devuelve una lista vacía y lo comunica como error.
        /// </summary>
        protected List<T> Deserialize<T>(string tcFile, eTipoEncoding teEncoding)
        {
            try
            {
                string lcEncoding = Functions._GetEnumDescription(teEncoding);
                string lcJson = string.IsNullOrEmpty(lcEncoding) ? File.ReadAllText(tcFile) : File.ReadAllText(tcFile, Encoding.GetEncoding(lcEncoding));
                return JsonConvert.DeserializeObject<List<T>>(lcJson) ?? new List<T>();
            }
            catch (Exception loEx)
            {
                NotificarError("No se ha podido leer el fichero " + tcFile + " (" + loEx.Message + ")");
                return new List<T>();
            }
        }
    }
}
