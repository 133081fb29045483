/*
 * Warns about configuration options that are active for some company but are marked as unsupported
 * by the new product. LoadFlags reads an XML resource embedded in the assembly and builds the full
 * option list plus the subset whose s50 value isn't "true". _Validate then queries the options
 * active in the common database and adds a warning for each one found in that subset, saying it
 * will be disabled. The result reflects only whether the query ran.
 */
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System;


namespace Instalador.Clases
{
    public class ProcesoDTSOPCFLAGSNoActivos : ProcesoDTSValidacionBase
    {

        #region Propertys
        public override string _Proceso
        {
            get { return "Validación de OPCFLAGS no activos"; }
        }

        public override TiposCategoriaDTS _TipoCategoria
        {
            get { return TiposCategoriaDTS.Configuracion; }
        }
        #endregion

        #region Variables 
        List<Opcflag> _lstOpcFlagsNoActivos = new List<Opcflag>();
        List<Opcflag> _lstOpcFlags = new List<Opcflag>();
        #endregion

        #region Constructor 
        public ProcesoDTSOPCFLAGSNoActivos(ProcesosActuaDTSController toProcesosActuaDTS)
       : base(toProcesosActuaDTS)
        { }


        #endregion

        #region Overrides
        public override bool _Validate()
        {
            bool lValido = false;
            string lcFlag = string.Empty;
            DataTable ldtFlags = new DataTable();
            LoadFlags();

            // The join returns one row per option code that is active in at least one company, and
            // MAX only picks single values per group, so empresa and tipo_opc come from one of the
            // matching rows; WhereFlags excludes four fixed codes.
            lValido = DB.SQLExec("SELECT MAX(o.codigo) AS codigo, MAX(o.nombre) AS nombre, MAX(o.variable) AS variable, " + Environment.NewLine +
                " MAX(e.empresa) AS empresa, MAX(e.tipo_opc) AS tipo_opc " + Environment.NewLine +
                " FROM " + DB.SQLDatabase("COMUNES", "OPCFLAG") + " o " + Environment.NewLine +
                " INNER JOIN " + DB.SQLDatabase("COMUNES", "OPCEMP") + " e ON o.codigo = e.tipo_opc " + Environment.NewLine +
                " WHERE e.estado  = " + DB.SQLTrue() + Environment.NewLine +
                                WhereFlags() + Environment.NewLine +
                " GROUP BY o.codigo", ref ldtFlags);


            if (lValido && ldtFlags != null && ldtFlags.Rows.Count > 0)
            {
                foreach (DataRow lin in ldtFlags.Rows)
                {
                    // Options missing from the XML resource count as operational, so only codes
                    // listed there with s50 not true produce a warning.
                    if (!FlagOperativo(Convert.ToInt32(lin["codigo"])))
                    {
                        lcFlag = Convert.ToString(lin["nombre"]).Trim();
                        _oProcesosActuaDTS._AddEstadoProceso(
                            new EstadoProcesoDTS(this, EstadoValidacion.Aviso,
                            "La opción de configuración (" + lcFlag + ") no está contemplado en " + Params._NombreProducto + ". Esta opción de configuración quedará desactivada."));
                    }
                }
            }
            Functions._DisposeDatatable(ldtFlags);


            // Unsupported options only add warnings and never make the validation fail.
            return lValido;
        }


        private string WhereFlags()
        {
            // The text is appended after the estado condition, so it must start with AND.
            return " AND o.codigo != 10023 AND o.codigo != 10402"
                + Environment.NewLine + " AND o.codigo != 10337"
                + Environment.NewLine + " AND o.codigo != 20008";

        }


        #endregion

        #region Funciones auxiliares


        /// <summary>
        /// Returns true when no entry in the unsupported list has this code; one or more matching
        /// entries give false.
        /// </summary>
        private bool FlagOperativo(int tnCodigoFlag)
        {
            List<Opcflag> lstFlag = _lstOpcFlagsNoActivos.
                AsEnumerable().Where(flag => flag._Codigo == tnCodigoFlag)
                .ToList<Opcflag>();

            return lstFlag != null && lstFlag.Count == 0;
        }


        private void LoadFlags()
        {
            XmlNodeList lXmlNodeList = _XmlNodeList();
            // Both lists are cleared before reloading so that repeated validations don't
            // accumulate entries.
            _lstOpcFlags.Clear();
            _lstOpcFlagsNoActivos.Clear();

            if (lXmlNodeList != null)
            {
                foreach (XmlElement itElem in lXmlNodeList)
                {
                    _lstOpcFlags.Add(new Opcflag(itElem));
                }
            }

            // An option whose s50 text is anything other than "true" (trimmed, in any case) is
            // treated as unsupported.
            _lstOpcFlagsNoActivos = _lstOpcFlags.AsEnumerable().Where(flag => flag._Privolia == false).ToList<Opcflag>(); 
        }

        protected internal XmlNodeList _XmlNodeList()
        {
            XmlNodeList lXmlNodes = null;

            // The resource holds the XML text itself, which is parsed in memory; only opcflag
            // elements directly under the opcflags root are selected.
            string lcFileFavoritos = Properties.Resources.actopcflags;
            XmlDocument lXmlDocument = new XmlDocument();
            lXmlDocument.LoadXml(lcFileFavoritos);

            if (lXmlDocument != null)
            {
                lXmlNodes = lXmlDocument.SelectNodes("opcflags/opcflag");
            }
            return lXmlNodes;
        }

        #endregion

        #region Class
        private class Opcflag
        {
            #region Propertys
            private int _nCodigo;
            public int _Codigo { get { return _nCodigo; } set { _nCodigo = value; } }
            private string _cNombre = string.Empty;
            public string _Nombre { get { return _cNombre; } set { _cNombre = value; } }
            private string _cVariable = string.Empty;
            public string _Variable { get { return _cVariable; } set { _cVariable = value; } }
            private bool _lPrivolia;
            public bool _Privolia { get { return _lPrivolia; } set { _lPrivolia = value; } }
            #endregion
            #region Constructor 
            public Opcflag() { }

            /// <summary>
            /// Each opcflag element must have codigo, nombre, variable and s50 children, and codigo
            /// must be an integer, or construction throws.
            /// </summary>
            public Opcflag(XmlElement toXmlElement)
            {
                _nCodigo = Convert.ToInt32(toXmlElement["codigo"].InnerText);
                _cNombre = Convert.ToString(toXmlElement["nombre"].InnerText);
                _cVariable = Convert.ToString(toXmlElement["variable"].InnerText);
                _lPrivolia = Convert.ToString(toXmlElement["s50"].InnerText).Trim().ToLower() == "true";
            }
            #endregion
        }
        #endregion
    }
}
