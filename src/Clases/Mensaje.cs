/*
 * Holds one application message with its time, text and warning type. GestionMensajes creates
 * these and filters on the type and text.
 */
using System;

namespace Instalador.Clases
{
    // <summary>
    /// Mensaje
    ///         Mensajes de la aplicación
    /// </summary>
    public class Mensaje
    {
        // Propiedades
        /// <summary>
        /// _FechaHora
        /// </summary>
        private DateTime _cFechaHora = DateTime.Now;
        /// <summary>
        /// The time defaults to the moment of creation, but the constructor always overwrites it
        /// with tdFecha.
        /// </summary>
        public DateTime _FechaHora { get => _cFechaHora; set => _cFechaHora = value; }

        /// <summary>
        /// _Texto
        /// </summary>
        private string _cTexto = "";
        public string _Texto { get => _cTexto; set => _cTexto = value; }

        /// <summary>
        /// _TipoMensaje
        /// </summary>
        private eTiposAviso _oTipoMensaje = eTiposAviso.SinAviso;
        /// <summary>
        /// SinAviso is the default. GestionMensajes never stores messages of that type.
        /// </summary>
        public eTiposAviso _TipoMensaje { get => _oTipoMensaje; set => _oTipoMensaje = value; }

        public Mensaje(DateTime tdFecha, string tcTexto, eTiposAviso toTipo)
        {
            _FechaHora = tdFecha;
            _Texto = tcTexto;
            _TipoMensaje = toTipo;
        }
    }
}
