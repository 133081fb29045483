/*
 * Checks that the server environment meets the database prerequisites for the upgrade. The
 * CFGCLISRV.XML file must exist in the server folder, and its entry for the current common
 * database must name SQLSERVER as the engine. The SQL Server version, the server collation, and
 * the collations of the databases and their fields must also be acceptable. Each failed check adds
 * an error or warning state to the shared controller. _Validate chains the checks with
 * short-circuit &&, so a missing file or a non-SQLSERVER engine stops the later checks, while the
 * version and collation checks always return true and only report.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;


namespace Instalador.Clases
{
    public class ProcesoDTSMotorBD : ProcesoDTSValidacionBase
    {
        #region Propertys
        public override string _Proceso
        {
            get { return "Validación del fichero CFGCLISRV.XML, collation servidor SQL y el motor de base de datos"; }
        }

        public override TiposCategoriaDTS _TipoCategoria
        {
            get { return TiposCategoriaDTS.RequisitosMinimos; }
        }
        #endregion

        #region Variables

        private const string FICHEROCFGCLISRV = "CFGCLISRV.XML";
        private string _CollationBds = string.Empty;
        private string _CollationCampos = string.Empty;
        #endregion

        #region Constructor
        public ProcesoDTSMotorBD(ProcesosActuaDTSController toProcesosActuaDTS)
     : base(toProcesosActuaDTS)
        { }

        #endregion

        #region Overrides
        public override bool _Validate()
        {
            // Order matters: the engine check reads CFGCLISRV.XML, so it only runs once the file
            // is known to exist; the result can only be false when one of the first two checks
            // fails.
            return ValidateCFGCLISRV()
                && ValidateMotorSQL()
                && ValidateVersionSQLSERVER()
                && ValidateCollation()
                && ValidateCollationCampos();
        }
        #endregion

        #region Funciones auxiliares
        private bool ValidateCFGCLISRV()
        {
            // The file is looked for directly in the server path held by the controller, not in
            // any subfolder.
            bool lValido = File.Exists(Path.Combine(_oProcesosActuaDTS._cRutaservidor, FICHEROCFGCLISRV));
            if (!lValido)
            {
                _oProcesosActuaDTS._AddEstadoProceso(new EstadoProcesoDTS(this, EstadoValidacion.Error, "No se ha encontrado el fichero CFGCLISRV.XML. Para poder actualizar a " + Params._NombreProducto + " antes deberá actualizar a la última versión de Zallavia."));
            }

            return lValido;
        }

        private bool ValidateMotorSQL()
        {
            // Entries come from the controller's parse of CFGCLISRV.XML; a null list leaves the
            // result false and produces the error.
            var XmlNodesAnteriores = _oProcesosActuaDTS._XmlNodeListCFGCLISRV(_oProcesosActuaDTS._cRutaservidor);
            bool lMotorSQLSERVER = false;
            if (XmlNodesAnteriores != null)
            {
                foreach (XmlElement stlElem in XmlNodesAnteriores)
                {
                    // Only the first entry whose uppercased comunes text equals _cBdComunes
                    // decides; if no entry matches, the engine counts as not SQLSERVER.
                    if (Convert.ToString(stlElem["comunes"].InnerText).ToUpper() == _oProcesosActuaDTS._cBdComunes)
                    {
                        lMotorSQLSERVER = Convert.ToString(stlElem["server"].InnerText).ToUpper() == "SQLSERVER";
                        break;
                    }
                }
            }

            if (!lMotorSQLSERVER)
            {
                _oProcesosActuaDTS._AddEstadoProceso(new EstadoProcesoDTS(this, EstadoValidacion.Error, "Para poder actualizar a " + Params._NombreProducto + " el servidor de Zallavia deberá ser un SQLSERVER."));
            }

            return lMotorSQLSERVER;
        }

        private bool ValidateVersionSQLSERVER()
        {
            bool lValido = true;
            // A version of 0 (failed query or unparsable text) falls below both thresholds, so it
            // yields both the error and the warning.
            int versionSQL = VersionSQLServer();
            // The two thresholds are checked independently: 2012 skips the error but still gets
            // the warning, while 2005 gets both; the method returns true either way, so the chain
            // goes on.
            if (versionSQL < 2008)
            {
                _oProcesosActuaDTS._AddEstadoProceso(new EstadoProcesoDTS(this, EstadoValidacion.Error, "Para poder actualizar a " + Params._NombreProducto + " antes deberá actualizar el SQLSERVER. La versión mínima para " + Params._NombreProducto + " es 2014."));
            }

            if (versionSQL < 2014)
            {
                _oProcesosActuaDTS._AddEstadoProceso(new EstadoProcesoDTS(this, EstadoValidacion.Aviso, "Los procesos como recálculo de stocks, renumeración de asientos no funcionarán si " + Params._NombreProducto + " se ejecuta en un SQLSERVER inferior a la versión 2014."));
            }

            return lValido;
        }

        private bool ValidateCollation()
        {
            bool lValido = true;

            string lcCol2016 = "Modern_Spanish_CI_AI";

            string lcCollation = DB._GetCollation();
            // Both sides are trimmed and lowercased, so the server collation passes when it
            // matches either DB._CollationSql or the fixed alternative, ignoring case and
            // surrounding spaces.
            if (lcCollation.Trim().ToLower() != DB._CollationSql.Trim().ToLower()
                && lcCollation.Trim().ToLower() != lcCol2016.Trim().ToLower())
            {
                _oProcesosActuaDTS._AddEstadoProceso(
                    new EstadoProcesoDTS(this, EstadoValidacion.Error,
                    "El collation del servidor SQLSERVER es incorrecto " + lcCollation + ". Para poder actualizar el collation tiene que ser " + DB._CollationSql + " o " + lcCol2016 + "."));
            }

            return lValido;
        }


        private bool ValidateCollationCampos()
        {
            // The accumulators are cleared first so that a repeated run doesn't append to names
            // gathered by an earlier run.
            _CollationBds = string.Empty; _CollationCampos = string.Empty;

            // Only the group detail for the current common database is checked; when there is
            // none, nothing is reported and the method still returns true.
            GrupoDetalle laDetalle = _oProcesosActuaDTS._listGrupoDetalle.Where(x => x._comunes == _oProcesosActuaDTS._cBdComunes).FirstOrDefault();
            if (laDetalle != null)
            {
                // Exercise databases are taken from the conexion column, trimmed, kept only if
                // they exist, and sorted descending, which sets their order in the messages.
                List<string> laEjercicios =
                    laDetalle._ejercicios.AsEnumerable().Where(
                    lin => ExisteBaseDatos(Convert.ToString(lin["conexion"]).Trim()))
                    .Select(lin => Convert.ToString(lin["conexion"]).Trim())
                    .Select(x => x).OrderByDescending(x => x)
                    .ToList();

                // Add-on database names are uppercased and sorted ascending; those not found on
                // the server are dropped.
                List<string> laAddons =
                    laDetalle._addons.Where(
                    lin => ExisteBaseDatos(Convert.ToString(lin.Value).Trim()))
                    .Select(lin => Convert.ToString(lin.Value).Trim().ToUpper())
                    .Select(x => x).OrderBy(x => x)
                    .ToList();

                // The common database is checked first so that its entries lead both accumulated
                // lists.
                if (ExisteBaseDatos(_oProcesosActuaDTS._cBdComunes))
                {
                    ValidateCollationCamposBDCampos(new List<string> { _oProcesosActuaDTS._cBdComunes });
                }

                ValidateCollationCamposBDCampos(laEjercicios);
                ValidateCollationCamposBDCampos(laAddons);


                // All wrong database collations go into one error, and all wrong fields into a
                // second one.
                if (!string.IsNullOrWhiteSpace(_CollationBds))
                {
                    string lmensage = "El collation de las siguientes bases de datos es incorrecto:  " + _CollationBds + ". " + Environment.NewLine +
                       "Para poder actualizar el collation tiene que ser " + DB._CollationSqlBd + ". " + Environment.NewLine +
                       "Puede cambiar el collation con la instrucción: " + Environment.NewLine +
                           " ALTER DATABASE [basedatos] COLLATE " + DB._CollationSqlBd;
                    _oProcesosActuaDTS._AddEstadoProceso(
                        new EstadoProcesoDTS(this, EstadoValidacion.Error, lmensage));
                }

                if (!string.IsNullOrWhiteSpace(_CollationCampos))
                {
                    string lmensage = "El collation de los siguientes campos es incorrecto:  " + _CollationCampos + ". " + Environment.NewLine +
                       "Para poder actualizar el collation tiene que ser " + DB._CollationSqlCampos + ". " + Environment.NewLine +
                       "Puede cambiar el collation con la instrucción: " + Environment.NewLine +
                       " USE [basedatos]; " + Environment.NewLine +
                       " ALTER TABLE 'tabla' ALTER COLUMN 'campo' 'tipocampo' " + DB._CollationSqlCampos;

                    _oProcesosActuaDTS._AddEstadoProceso(
                        new EstadoProcesoDTS(this, EstadoValidacion.Error, lmensage));
                }
            }

            return true;
        }

        /// <summary>
        /// Appends to _CollationBds and _CollationCampos instead of returning a value, so the
        /// caller must reset both before the first call.
        /// </summary>
        private void ValidateCollationCamposBDCampos(List<string> lista)
        {
            string lcCollationBD = string.Empty;

            foreach (string tcBd in lista)
            {
                // The collation is found by a trimmed, case-insensitive key match, and a missing
                // or blank collation is skipped rather than reported; two wrong databases A and B
                // build "A collation X, B collation Y".
                lcCollationBD = DB._listaBaseDatosInfo.Where(x => x.Key.ToLower().Trim() == tcBd.ToLower().Trim()).Select(y => y.Value._Collation).FirstOrDefault();
                if (!string.IsNullOrWhiteSpace(lcCollationBD)
                   && lcCollationBD.ToLower().Trim() != DB._CollationSqlBd.ToLower().Trim())
                {
                    _CollationBds = _CollationBds + (string.IsNullOrWhiteSpace(_CollationBds) ? "" : ", ") + tcBd + " collation " + lcCollationBD;
                }

                // Each database is queried on its own for mismatched fields, and every returned
                // row adds a comma-separated Bd.Tabla.Campo entry.
                DataTable ldtCampos = DB._GetInfoCollationsError(new List<string>() { tcBd }, true);
                if (ldtCampos != null && ldtCampos.Rows.Count > 0)
                {
                    foreach (DataRow lin in ldtCampos.Rows)
                    {
                        _CollationCampos = _CollationCampos + (string.IsNullOrWhiteSpace(_CollationCampos) ? "" : ", ")
                            + Convert.ToString(lin["Bd"]) + "." + Convert.ToString(lin["Tabla"]) + "." + Convert.ToString(lin["Campo"]);
                    }
                }

                // The table is released after each database, whether or not rows came back.
                Functions._DisposeDatatable(ldtCampos);
            }
        }

        private bool ExisteBaseDatos(string tcBd)
        {
            // Existence is a case-insensitive match against the server's database list.
            return DB._listaBaseDatos.Contains(tcBd, StringComparer.OrdinalIgnoreCase);
        }

        private int VersionSQLServer()
        {
            DataTable ldtb = new DataTable();
            int lnVersion = 0;
            string lFileConfigClisrv = Path.Combine(_oProcesosActuaDTS._cRutaservidor, FICHEROCFGCLISRV);
            if (DB.SQLExec("SELECT @@version AS version", ref ldtb))
            {
                if (ldtb != null && ldtb.Rows.Count > 0)
                {
                    string lcVersion = Convert.ToString(ldtb.Rows[0]["version"]).Trim();
                    lcVersion = lcVersion.Replace("Microsoft SQL Server", "").Trim();
                    try
                    {
                        // Convert.ToInt16 throws on non-numeric text, and Substring throws when
                        // fewer than four characters remain; the empty catch leaves the version at
                        // 0.
                        lnVersion = Convert.ToInt16(lcVersion.Substring(0, 4));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            Functions._DisposeDatatable(ldtb);
            return lnVersion;
        }

        #endregion
    }
}
