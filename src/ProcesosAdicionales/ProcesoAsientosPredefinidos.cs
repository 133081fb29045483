/*
 * Copies predefined entry templates (ASINOM headers and ASIDEFIN lines) from the common database
 * into the management database of the current exercise, as a post-process that runs only when
 * either table appears in the common change list. Before copying, a preparation step can move the
 * template with a fixed code to a new code in the management database. The copy loads all four
 * tables into shared DataTable fields and marks each common template whose name and guid_id are
 * both absent from management. It renames each marked template to a code unused in either
 * database, pads its 8-character accounts, and bulk-loads the marked rows. The DataTable fields
 * live only between NewDatatables and DisposeDatatables inside ActualizarAsientosPredefinidos.
 */
using System;
using System.Data;
using System.Linq;
using Instalador.Clases;
namespace Instalador.ProcesosAdicionales
{
    /// <summary>
    /// PostProceso para la actualizacion de asientos predefinidos
    /// </summary>
    public class ProcesoAsientosPredefinidos : ProcesoAdicionalBase
    {

        #region Variables de clase
        /// <summary>
        /// Set by _Execute; both database-name properties read through it, so they can only be used
        /// after _Execute has stored it.
        /// </summary>
        InfoGrupo _oInfoGrupo;

        /// <summary>
        /// Common and management copies of ASINOM and ASIDEFIN. NewDatatables creates them and
        /// ActualizarAsientosPredefinidos fills them, the review methods read and edit them, and
        /// they are disposed before that method returns.
        /// </summary>
        System.Data.DataTable
            _dtComunesAsinom,
            _dtComunesAsiDefin,
            _dtGestionAsinom,
            _dtGestionAsiDefin;

        /// <summary>
        /// Database name of the management target, taken from the group's current exercise.
        /// </summary>
        string _cDataBaseGestionDestino
        {
            get
            {
                return _oInfoGrupo._EjercicioActual._bd;
            }
        }

        string _cDataBaseComunesDestino
        {
            get
            {
                return _oInfoGrupo._ComunesInfo._bd;
            }
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public ProcesoAsientosPredefinidos()
        {
        }

        /// <summary>
        /// Override de la propiedad Descripcion
        /// </summary>
        public override string _Descripcion
        {
            get
            {
                return "Actualización de asientos predefinidos";
            }
        }

        /// <summary>
        /// Override de la propiedad _EjecutarSiempre
        /// </summary>
        public override bool _EjecutarSiempre
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Override de la propiedad _TipoProceso
        /// </summary>
        public override TipoProcesoAdicional _TipoProceso
        {
            get
            {
                return TipoProcesoAdicional.PostProceso;
            }
        }

        /// <summary>
        /// Override de la propiedad _AccionProcesoAdicional
        /// </summary>
        public override System.Collections.Generic.List<AccionProcesoAdicional> _AccionProcesoAdicional
        {
            get
            {
                // A new list on each read, holding only Gestion, so _Execute does its work only
                // for that action.
                return new System.Collections.Generic.List<AccionProcesoAdicional>()
                {
                    AccionProcesoAdicional.Gestion
                };
            }
        }

        /// <summary>
        /// Override del metodo _Execute
        /// </summary>
        public override bool _Execute(InfoGrupo toInfoGrupo, AccionProcesoAdicional toAction)
        {

            if (toAction == AccionProcesoAdicional.Gestion)
            {
                _oInfoGrupo = toInfoGrupo;

                // Matches the common change list case-sensitively against the lowercase names
                // asidefin and asinom; a change to either one triggers the whole update.
                var llRevisarPlantillas = 
                    _oInfoGrupo._ComunesInfo._listTablasCambios.AsEnumerable().Where(tab => tab._Tabla == "asidefin" || tab._Tabla == "asinom").ToList();

                if (llRevisarPlantillas != null && llRevisarPlantillas.Count > 0)
                {
                    // Preparation runs first so that the management tables loaded afterwards
                    // already show any template moved to its new code.
                    PrepararAsientosPredefinidos();
                    ActualizarAsientosPredefinidos();
                }
                else
                {
                    _MostrarInfoProceso = false;
                }
            }
            // The result does not depend on whether the inner steps succeeded.
            return true;

        }//_Execute

        /// <summary>
        /// Actualizar los asientos Predefinidos
        /// </summary>
        /// <returns></returns>
        bool ActualizarAsientosPredefinidos()
        {

            // The tables must exist before SQLExec fills them by reference.
            NewDatatables();

            // The common and management queries read the same table names from the two databases,
            // each ordered by codigo.
            string _txtComunesAsinom =
                "SELECT * FROM " + Instalador.Clases.DB.SQLDatabaseReal(this._cDataBaseComunesDestino, "ASINOM") + System.Environment.NewLine +
                " ORDER BY codigo";

            string _txtComunesAsiDefin =
                "SELECT * FROM " + Instalador.Clases.DB.SQLDatabaseReal(this._cDataBaseComunesDestino, "ASIDEFIN") + System.Environment.NewLine +
                " ORDER BY codigo";

            string _txtGestionAsinom =
                "SELECT * FROM " + Instalador.Clases.DB.SQLDatabaseReal(this._cDataBaseGestionDestino, "ASINOM") + System.Environment.NewLine +
                " ORDER BY codigo";

            string _txtGestionAsiDefin =
                "SELECT * FROM " + Instalador.Clases.DB.SQLDatabaseReal(this._cDataBaseGestionDestino, "ASIDEFIN") + System.Environment.NewLine +
                " ORDER BY codigo";

            // The && chain stops at the first failed query, so nothing is marked or written.
            // ToCopy columns are added only after all four loads succeed, and rows already loaded
            // take the column's false default.
            if (Instalador.Clases.DB.SQLExec(_txtComunesAsinom, ref _dtComunesAsinom)
                && Instalador.Clases.DB.SQLExec(_txtComunesAsiDefin, ref _dtComunesAsiDefin)
                && Instalador.Clases.DB.SQLExec(_txtGestionAsinom, ref _dtGestionAsinom)
                && Instalador.Clases.DB.SQLExec(_txtGestionAsiDefin, ref _dtGestionAsiDefin)

                && AddColumnsToCopy()
                )
            {
                RevisarPlantillasPredefinidos();
            }

            // Runs whether or not the loads succeeded.
            DisposeDatatables();

            return true;

        }//ActualizarAsientosPredefinidos


        void NewDatatables()
        {
            this._dtComunesAsinom = new System.Data.DataTable();
            this._dtComunesAsiDefin = new System.Data.DataTable();
            this._dtGestionAsinom = new System.Data.DataTable();
            this._dtGestionAsiDefin = new System.Data.DataTable();
        }//NewDatatables

        void DisposeDatatables()
        {
            Instalador.Clases.Functions._DisposeDatatable(this._dtComunesAsinom);
            Instalador.Clases.Functions._DisposeDatatable(this._dtComunesAsiDefin);
            Instalador.Clases.Functions._DisposeDatatable(this._dtGestionAsinom);
            Instalador.Clases.Functions._DisposeDatatable(this._dtGestionAsiDefin);
        }//DisposeDatatables


        bool RevisarPlantillasPredefinidos()
        {

            // Account length for the group, used by RevisarCuenta to pad template lines.
            int lnLengtCuentas = _GetLongitud(this._oInfoGrupo, "LEN_CUENTAS");

            foreach (System.Data.DataRow ldrComunesAsinom in this._dtComunesAsinom.Rows)
            {
                // Finds management templates matching this common one by trimmed, case-insensitive
                // name or by trimmed guid_id; any match counts as already present.
                var llExisteCodigo =
                    _dtGestionAsinom.AsEnumerable().Where(row =>
                        Convert.ToString(row["nombre"]).Trim().ToUpper() == Convert.ToString(ldrComunesAsinom["nombre"]).Trim().ToUpper() ||
                        Convert.ToString(row["guid_id"]).Trim() == Convert.ToString(ldrComunesAsinom["guid_id"]).Trim()
                    ).ToList();

                //Si no existe la plantilla por nombre y tampoco existe por guid id
                if (llExisteCodigo != null && llExisteCodigo.Count == 0)
                {

                    // lcCodigoActual keeps the code as stored in the common rows, so those rows
                    // can still be found once lcCodigo has moved on to a free code.
                    string lcCodigo = Convert.ToString(ldrComunesAsinom["codigo"]).Trim();
                    string lcCodigoActual = lcCodigo;


                    bool llActualizarCodigo = true;
                    // Tries candidates until CodigoValidoPlantilla accepts one, starting with the
                    // template's own code, so a template that does not clash keeps it. Example:
                    // common code X is already used in management ASINOM, so X is rejected;
                    // _SumarCarRecursivo(X) is tried next, and if it is free, the common rows are
                    // renamed to it.
                    do
                    {
                        if (CodigoValidoPlantilla(lcCodigo, lcCodigoActual))
                        {

                            llActualizarCodigo = false;

                            // Renames in memory only. Because _dtComunesAsinom is edited in place,
                            // later candidates are checked against codes already given to earlier
                            // templates.
                            _dtComunesAsinom.AsEnumerable().Where(row => Convert.ToString(row["codigo"]).Trim() == lcCodigoActual).ToList().ForEach(row =>
                            {
                                row["codigo"] = lcCodigo;
                                row["ToCopy"] = true;
                            });

                            // The template's lines in ASIDEFIN share its header code, so they are
                            // renamed and marked with it, and their accounts are padded.
                            _dtComunesAsiDefin.AsEnumerable().Where(row => Convert.ToString(row["codigo"]).Trim() == lcCodigoActual).ToList().ForEach(row =>
                            {
                                row["codigo"] = lcCodigo;
                                row["ToCopy"] = true;
                                RevisarCuenta(row, lnLengtCuentas);
                            });

                        }
                        else
                        {
                            lcCodigo = Instalador.Clases.Functions._SumarCarRecursivo(lcCodigo);
                        }
                    } while (llActualizarCodigo);

                }

            }

            // Writes all marked rows once every common template has been reviewed; the write
            // result is not passed on.
            ActualizarPlantillasPredefinidos();

            return true;
        }


        /// <summary>
        /// Only an account of exactly 8 characters is changed. Example: with a length of 10, an
        /// 8-character account is padded to 10, while a 9- or 10-character account is left as it
        /// is.
        /// </summary>
        void RevisarCuenta(System.Data.DataRow tdrPlantilla, int tnLengtCuentas)
        {
            //Si es 8 no hay que hacer nada
            if (tnLengtCuentas <= 8) { return; }

            string lcCuenta = Convert.ToString(tdrPlantilla["cuenta"]).Trim();

            //Si la cuenta es de 8 se le rellena de ceros a la derecha hasta la longitud del ejercicio
            if (lcCuenta.Length == 8 && tnLengtCuentas > 8)
            {
                tdrPlantilla["cuenta"] = Instalador.Clases.Functions._CuentaRellenarConCeros(lcCuenta, tnLengtCuentas);
            }

        }//RevisarCuenta

        /// <summary>
        /// Accepts a candidate code only if no row uses it in management ASINOM or ASIDEFIN and,
        /// for a code other than the template's own, in common ASINOM. The common check is skipped
        /// for the own code because the template being processed carries that code there and would
        /// reject itself.
        /// </summary>
        bool CodigoValidoPlantilla(string tcCodigo, string tcCodigoActual)
        {
            var llExisteCodigo =
                    _dtGestionAsinom.AsEnumerable().Where(row =>
                         Convert.ToString(row["codigo"]).Trim() == tcCodigo
                    ).ToList();

            // Each later lookup runs only while nothing has been found, so the first hit decides.
            if (llExisteCodigo != null && llExisteCodigo.Count == 0)
            {
                llExisteCodigo =
                        _dtGestionAsiDefin.AsEnumerable().Where(row =>
                             Convert.ToString(row["codigo"]).Trim() == tcCodigo
                        ).ToList();
            }


            if (llExisteCodigo != null && llExisteCodigo.Count == 0 && tcCodigo != tcCodigoActual)
            {
                llExisteCodigo =
                        _dtComunesAsinom.AsEnumerable().Where(row =>
                             Convert.ToString(row["codigo"]).Trim() == tcCodigo
                        ).ToList();
            }



            if (llExisteCodigo != null && llExisteCodigo.Count == 0)
            {
                return true;
            }

            return false;
        }//CodigoValidoPlantilla


        bool ActualizarPlantillasPredefinidos()
        {

            bool lnResult = true;

            // Only rows marked during the review are copied, and they carry their already
            // rewritten codes.
            System.Data.DataTable dtPlan = Instalador.Clases.Functions.__CopyToDataTable(this._dtComunesAsinom.AsEnumerable().Where(row => Convert.ToBoolean(row["ToCopy"])).ToList());
            if (dtPlan != null && dtPlan.Rows.Count > 0)
            {
                // Headers are loaded into management ASINOM before their lines go into ASIDEFIN.
                lnResult = Instalador.Clases.DB._SQLVolcadoMasivo(dtPlan, Instalador.Clases.DB.SQLDatabaseReal(this._cDataBaseGestionDestino, "ASINOM"), 2700);
            }
            Instalador.Clases.Functions._DisposeDatatable(dtPlan);


            System.Data.DataTable dtPlanDefin = Instalador.Clases.Functions.__CopyToDataTable(this._dtComunesAsiDefin.AsEnumerable().Where(row => Convert.ToBoolean(row["ToCopy"])).ToList());
            if (dtPlanDefin != null && dtPlanDefin.Rows.Count > 0)
            {
                // lnResult is overwritten here, so the returned value reflects the last load that
                // ran.
                lnResult = Instalador.Clases.DB._SQLVolcadoMasivo(dtPlanDefin, Instalador.Clases.DB.SQLDatabaseReal(this._cDataBaseGestionDestino, "ASIDEFIN"), 2700);
            }
            Instalador.Clases.Functions._DisposeDatatable(dtPlanDefin);




            return lnResult;

        }//ActualizarPlantillasPredefinidos

        bool AddColumnToCopy(System.Data.DataTable tdtDataTable)
        {
            // A default of false means only rows set by RevisarPlantillasPredefinidos are copied.
            System.Data.DataColumn ldcToCopy = new System.Data.DataColumn("ToCopy", System.Type.GetType("System.Boolean"));
            ldcToCopy.DefaultValue = false;
            tdtDataTable.Columns.Add(ldcToCopy);

            return true;

        }//AddColumnToCopy

        bool AddColumnsToCopy()
        {
            // The && would stop at the first false, but AddColumnToCopy returns true in every
            // case, so all four tables get the column.
            return
                AddColumnToCopy(this._dtComunesAsinom) &&
                AddColumnToCopy(this._dtComunesAsiDefin) &&
                AddColumnToCopy(this._dtGestionAsinom) &&
                AddColumnToCopy(this._dtGestionAsiDefin);
        }

        void PrepararAsientosPredefinidos()
        {
            NuevaPlantillaDeAsientosPredefinidosPara7850();
        }//PrepararAsientosPredefinidos

        void NuevaPlantillaDeAsientosPredefinidosPara7850()
        {
            // The move applies only if part 1 of Params._versionInstalacion, as read by
            // _GetVersionPart, is not above 7850, the template with the fixed code exists in
            // management, and a new code can be obtained.
            if (Functions._GetVersionPart(Params._versionInstalacion, 1) > 7850) { return; }

            string lcCodigoPlantilla = "0000009007";
            if (!this.ExistePlantilla(lcCodigoPlantilla)) { return; }
            if (!this.ObtenerNuevoCodigo(out string lcNuevaPlantilla)) { return; }

            this.MoverPlantilla(lcCodigoPlantilla, lcNuevaPlantilla);
        }//NuevaPlantillaDeAsientosPredefinidosPara7850

        void MoverPlantilla(string codigoOriginal, string codigoReemplazo)
        {
            // A null code becomes an empty string, and single quotes are doubled so each value
            // stays inside its SQL string literal.
            string lcOriginal = (codigoOriginal ?? "").Replace("'", "''");
            string lcReemplazo = (codigoReemplazo ?? "").Replace("'", "''");
            // Each table that refers to the template by code is updated: ASINOM by CODIGO and
            // CONCATENAR, ASIDEFIN and ASIDEFAN by CODIGO, and ASIPERIOD by IDASIENTO.
            var r1 = Instalador.Clases.DB.SQLExec("UPDATE " + Instalador.Clases.DB.SQLDatabaseReal(this._cDataBaseGestionDestino, "ASINOM") + " SET CODIGO = '" + lcReemplazo + "' WHERE CODIGO = '" + lcOriginal + "' ");
            var r2 = Instalador.Clases.DB.SQLExec("UPDATE " + Instalador.Clases.DB.SQLDatabaseReal(this._cDataBaseGestionDestino, "ASINOM") + " SET CONCATENAR = '" + lcReemplazo + "' WHERE CONCATENAR = '" + lcOriginal + "' ");
            var r3 = Instalador.Clases.DB.SQLExec("UPDATE " + Instalador.Clases.DB.SQLDatabaseReal(this._cDataBaseGestionDestino, "ASIDEFIN") + " SET CODIGO = '" + lcReemplazo + "' WHERE CODIGO = '" + lcOriginal + "' ");
            var r4 = Instalador.Clases.DB.SQLExec("UPDATE " + Instalador.Clases.DB.SQLDatabaseReal(this._cDataBaseGestionDestino, "ASIDEFAN") + " SET CODIGO = '" + lcReemplazo + "' WHERE CODIGO = '" + lcOriginal + "' ");
            var r5 = Instalador.Clases.DB.SQLExec("UPDATE " + Instalador.Clases.DB.SQLDatabaseReal(this._cDataBaseGestionDestino, "ASIPERIOD") + " SET IDASIENTO = '" + lcReemplazo + "' WHERE IDASIENTO = '" + lcOriginal + "' ");
        }//MoverPlantilla

        bool ObtenerNuevoCodigo(out string nuevaPlantilla)
        {
            nuevaPlantilla = "";
            bool llSuccess = false;

            System.Data.DataTable ldtMyQwery = new System.Data.DataTable();
            // Reached only after ExistePlantilla has found a row in the same table, so MAX has a
            // code to return here; the next code after it comes from _SumarCarRecursivo.
            bool lnOk = Instalador.Clases.DB.SQLExec(
                "SELECT MAX(CODIGO) AS CODIGO FROM " + Instalador.Clases.DB.SQLDatabaseReal(this._cDataBaseGestionDestino, "ASINOM") + " ", 
                ref ldtMyQwery
            );

            if (lnOk && ldtMyQwery.Rows.Count > 0)
            {
                nuevaPlantilla = Convert.ToString(ldtMyQwery.Rows[0]["CODIGO"]);
                nuevaPlantilla = Instalador.Clases.Functions._SumarCarRecursivo(nuevaPlantilla);
                llSuccess = true;
            }
            return llSuccess;
        }//ObtenerNuevoCodigo

        bool ExistePlantilla(string tcCodigoPredefinido)
        {
            // A blank code counts as absent without running a query.
            if (string.IsNullOrWhiteSpace(tcCodigoPredefinido)) { return false; }
            tcCodigoPredefinido = tcCodigoPredefinido.Trim();

            System.Data.DataTable ldtMyQwery = new System.Data.DataTable();
            // TOP(1) is enough because only existence matters; a failed query also counts as
            // absent.
            if (Instalador.Clases.DB.SQLExec(
                "SELECT TOP(1) * FROM " + Instalador.Clases.DB.SQLDatabaseReal(this._cDataBaseGestionDestino, "ASINOM") + " WHERE CODIGO = '" + tcCodigoPredefinido.Replace("'", "''") + "' ",
                ref ldtMyQwery
            ) && ldtMyQwery.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }//ExistePlantilla

    }
}
