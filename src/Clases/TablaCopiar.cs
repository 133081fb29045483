/*
 * Plain record for one table entry, whose constructor copies its arguments into public fields
 * without validating them.
 */
using System.Collections.Generic;

namespace Instalador.Clases
{
    public class TablaCopiar
    {
        
        public TipoBd _tipobd;
        public string  _tabla="";
        public List<string> _claves = new List<string>();
        public bool _especial ;
        public bool _ForzarContenido ;
        public bool _Comprobar;
        public List<string> _Campos = new List<string>();


        public TablaCopiar(TipoBd tipoBd, string tcTabla , List<string> lstClaves, bool tlEspecial, bool tlForzar , bool tlComprobar= false, List<string> _tListCampos = null)
        {
            this._tipobd = tipoBd;
            this._tabla = tcTabla;
            
            // The caller's list is stored by reference, so later edits show here, and null stays
            // null.
            this._claves = lstClaves;
            this._especial = tlEspecial;
            this._ForzarContenido = tlForzar;
            this._Comprobar = tlComprobar;
            // A null field list becomes a new empty list, so _Campos is never null after
            // construction.
            this._Campos = _tListCampos == null ? new List<string>() : _tListCampos;
            
        }
    }
}
