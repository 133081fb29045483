/*
 * Holds the fields of one notification and copies them from another instance with _Clonar. Each
 * field starts from a default (the creation time, the "info" icon, empty text, and fixed library
 * and class names), so a new instance has no null strings.
 */
using System;

namespace Instalador.Clases {
    public class Notificacion {
        /// <summary>
        /// Defaults to the moment this instance is created.
        /// </summary>
        private DateTime _cFecha = DateTime.Now;
        private string   _cCategoria = "";
        private string   _cNombre = "";
        private string   _cDescrip = "";
        private string   _cLibreria = "sage.ew.objetos";
        private string   _cClase = "Notificador";
        private string   _cIcono = "info";
        private string   _cDatos = "";
        private bool     _cAccion;
        private string   _cImagen = "";
        private bool     _cPermanente;
        private bool     _cVisto;
        private string   _cUsuario = "";
        private bool     _lPresentar ;
        private string   _lReiniciar = "";

        /// <summary>
        /// Has no explicit default, and _Clonar does not copy it.
        /// </summary>
        public Int32    _Id  { get; set; }
        public DateTime _Fecha {
            get { return _cFecha; }
            set { _cFecha = value; }
        }

        public string _Categoria {
            get { return _cCategoria; }
            set { _cCategoria = value; }
        }

        public string _Nombre {
            get { return _cNombre; }
            set { _cNombre = value; }
        }

        public string _Descrip {
            get { return _cDescrip; }
            set { _cDescrip = value; }
        }

        public string _Libreria {
            get { return _cLibreria; }
            set { _cLibreria = value; }
        }

        public string _Clase {
            get { return _cClase; }
            set { _cClase = value; }
        }

        public string _Icono {
            get { return _cIcono; }
            set { _cIcono = value; }
        }

        public string _Datos {
            get { return _cDatos; }
            set { _cDatos = value; }
        }

        public bool _Accion {
            get { return _cAccion; }
            set { _cAccion = value; }
        }

        public string _Imagen {
            get { return _cImagen; }
            set { _cImagen = value; }
        }

        public bool _Permanente {
            get { return _cPermanente; }
            set { _cPermanente = value; }
        }

        public bool _Visto {
            get { return _cVisto; }
            set { _cVisto = value; }
        }

        public string _Usuario {
            get { return _cUsuario; }
            set { _cUsuario = value; }
        }

        public bool _Presentar {
            get { return _lPresentar; }
            set { _lPresentar = value; }
        }

        public string _Reiniciar {
            get { return _lReiniciar; }
            set { _lReiniciar = value; }
        }

        /// <summary>
        /// Overwrites each field except _Id with the source's values, read through its public
        /// getters, so the target keeps its own id. Strings and booleans are copied as values, so
        /// later changes to the source are not seen here. A null argument throws
        /// NullReferenceException on the first read.
        /// </summary>
        public void _Clonar(Notificacion toNotifica) {
            this._cFecha        = toNotifica._Fecha;
            this._cCategoria    = toNotifica._Categoria;
            this._cNombre       = toNotifica._Nombre;
            this._cDescrip      = toNotifica._Descrip;
            this._cLibreria     = toNotifica._Libreria;
            this._cClase        = toNotifica._Clase;
            this._cIcono        = toNotifica._Icono;
            this._cDatos        = toNotifica._Datos;
            this._cAccion       = toNotifica._Accion;
            this._cImagen       = toNotifica._Imagen;
            this._cPermanente   = toNotifica._Permanente;
            this._cVisto        = toNotifica._Visto;
            this._cUsuario      = toNotifica._Usuario;
            this._lPresentar    = toNotifica._Presentar;
            this._lReiniciar    = toNotifica._Reiniciar;
        }
    }
}
