using System;
using System.Data;
using Instalador.Clases;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace Instalador.Clases
{
    /// <summary>
    /// One column of a table: its name and whether it is part of the primary key.
    /// </summary>
    public class Columna
    {
        public string  _cNombre;
        public bool _bEsClavePrincipal;

        /// <summary>
        /// nombre del campo
        ///</summary>
        public string _Nombre
        {
            set { _cNombre = value; }
            get { return _cNombre; }
        }
        /// <summary>
        /// verdadero o falso para indicar si el campo es clave principal o no
        ///</summary>
        public bool _EsClavePrincipal
        {
            set { _bEsClavePrincipal = value; }
            get { return _bEsClavePrincipal; }
        }
        //constructor recibe la informacion de la tabla
        public Columna(DataRow toRow)
        {
            // The row must carry "PRIMARY" and "COLUMN_NAME"; a missing column throws here, and a
            // DBNull in "PRIMARY" converts to false.
            _bEsClavePrincipal=Convert.ToBoolean( toRow["PRIMARY"]);
            _cNombre = Convert.ToString(toRow["COLUMN_NAME"]);
        }

        //constructor recibe la informacion basica
        public Columna(string tcNombre, bool tlPrincipal)
        {
            _bEsClavePrincipal = tlPrincipal;
            _cNombre = tcNombre;
        }
    }
}
