/*
 * Keeps a process-wide, lazily created list of application messages. Messages of type SinAviso are
 * never stored. It can check whether a SQL execution timeout message, in either English or Spanish
 * wording, has been recorded, and the list can be emptied.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Instalador.Clases
{
    public static class GestionMensajes
    {
        private static List<Mensaje> _listMensajes;
        public static List<Mensaje> _ListaMensajes
        {
            get
            {
                if(_listMensajes == null)
                {
                    _listMensajes = new List<Mensaje>();
                }
                return _listMensajes;
            }
        }

        public static void _AddMensaje(DateTime tdFecha, string tcTexto, eTiposAviso toTipo)
        {
            if (toTipo != eTiposAviso.SinAviso)
            {
                _ListaMensajes.Add(new Mensaje(tdFecha, tcTexto, toTipo));
            }
        }
        /// <summary>
        /// Only the tcTipo value "timeout" (in any letter case) is recognised, and every other
        /// value returns false. The first matching message is returned through toMensaje.
        /// </summary>
        public static bool _ExisteMensaje(string tcTipo, ref Mensaje toMensaje)
        {
            if (tcTipo.ToLower() == "timeout")
            {
                toMensaje = _ListaMensajes.AsEnumerable().Where(x => x._TipoMensaje != eTiposAviso.SinAviso && 
                                                        (x._Texto.ToLower().Contains("execution timeout expired") 
                                                        || x._Texto.ToLower().Contains("el tiempo de espera de ejecuci"))
                                                        ).FirstOrDefault();
                if( toMensaje != null)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Does nothing when the list was never created. Otherwise it leaves a fresh, empty list in
        /// place.
        /// </summary>
        public static void _ClearMensajes()
        {
            if (_listMensajes != null)
            {
                _listMensajes.Clear();
                _listMensajes = new List<Mensaje>();
            }
        }
    }
}
