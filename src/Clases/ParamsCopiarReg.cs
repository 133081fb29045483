/*
 * Holds the settings that GestionCopiadoRegistros reads to build its DELETE and INSERT ... SELECT
 * statement. Text fields default to empty, the values dictionary to empty, _Eliminar to false and
 * _CopiarGuidId to true.
 */
using System.Collections.Generic;

namespace Instalador.Clases
{
    /// <summary>
    /// ParamsCopiarReg
    ///         Parámetros de la copia de registros
    /// </summary>
    public class ParamsCopiarReg
    {
        private string _cBDOrigen = "";
        public string _BdOrigen { get => _cBDOrigen; set => _cBDOrigen = value; }

        /// <summary>
        /// When this is empty, rows are inserted back into the source database's table.
        /// </summary>
        private string _cBdDestino = "";
        public string _BdDestino { get => _cBdDestino; set => _cBdDestino = value; }

        private string _cTabla = "";
        public string _Tabla { get => _cTabla; set => _cTabla = value; }

        /// <summary>
        /// These are raw SQL conditions without the WHERE keyword. The delete condition applies
        /// only when _Eliminar is true.
        /// </summary>
        private string _cCondicion = "";
        public string _Condicion { get => _cCondicion; set => _cCondicion = value; }

        private string _cCondDelete = "";
        public string _CondicionDelete { get => _cCondDelete; set => _cCondDelete = value; }

        /// <summary>
        /// Maps a column name to the literal value written in its place in the SELECT. Keys are
        /// matched upper-cased. A null dictionary is accepted and leaves every column copied as is.
        /// </summary>
        private Dictionary<string, string> _dicValores = new Dictionary<string, string>();
        public Dictionary<string, string> _DicValores { get => _dicValores; set => _dicValores = value; }

        private bool _lEliminar;
        public bool _Eliminar { get => _lEliminar; set => _lEliminar = value; }

        /// <summary>
        /// When false, GUID_ID is left out of the copied columns.
        /// </summary>
        private bool _lCopiarGuidId = true;
        public bool _CopiarGuidId { get => _lCopiarGuidId; set => _lCopiarGuidId = value; }

        public ParamsCopiarReg()
        {
        }

        /// <summary>
        /// In this overload the destination comes last and is optional. The overloads below take it
        /// second, before the table.
        /// </summary>
        public ParamsCopiarReg(string tcBdOrigen, string tcTabla, string tcCondicion, string tcBdDestino = "")
        {
            _BdOrigen = tcBdOrigen;
            _BdDestino = tcBdDestino;
            _Tabla = tcTabla;
            _Condicion = tcCondicion;
            _DicValores = new Dictionary<string, string>();
        }

        public ParamsCopiarReg(string tcBdOrigen, string tcBdDestino, string tcTabla, string tcCondicion, Dictionary<string, string> tDicValores)
        {
            _BdOrigen = tcBdOrigen;
            _BdDestino = tcBdDestino;
            _Tabla = tcTabla;
            _Condicion = tcCondicion;
            _DicValores = tDicValores;
        }

        /// <summary>
        /// This is the only constructor that sets _CopiarGuidId. The others keep the default of
        /// true.
        /// </summary>
        public ParamsCopiarReg(string tcBdOrigen, string tcBdDestino, string tcTabla, string tcCondicion, Dictionary<string, string> tDicValores, bool tlCopiarGuidId)
        {
            _BdOrigen = tcBdOrigen;
            _BdDestino = tcBdDestino;
            _Tabla = tcTabla;
            _Condicion = tcCondicion;
            _DicValores = tDicValores;
            _CopiarGuidId = tlCopiarGuidId;
        }
    }
}
