/*
 * Runs the post-install update steps tied to version 7800. _Execute keeps the group and action in
 * fields and sends Comunes or Gestion to a builder that pairs progress descriptions with private
 * method names. Execute resolves each name by reflection, runs the method, and reports a missing
 * method, a false result or an exception before going on to the next step. The Comunes steps set
 * the invoice generation order, enable two new options per company and create a cost-warning
 * variable. The Gestion steps rebuild art_ultcos, update account deposit dates and refresh
 * communication templates, while Addon and _ExecuteProcesFinal do no work and report success.
 */
using Instalador.Clases;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Instalador.ProcesosAdicionales
{
    public class Version7800 : ProcesoAdicionalBase
    {

        #region Variables
        /// <summary>
        /// Set by _Execute or _ExecuteProcesFinal. Both database-name properties read through it,
        /// so they throw a NullReferenceException if used before either call.
        /// </summary>
        private InfoGrupo _oInfoGrupo = null;

        private string _cDataBaseGestionDestino
        {
            get
            {
                return _oInfoGrupo._EjercicioActual._bd;
            }
        }

        private string _cDataBaseComunesDestino
        {
            get
            {
                return _oInfoGrupo._ComunesInfo._bd;
            }
        }

        /// <summary>
        /// Descripción al mostrar información en pantalla
        /// </summary>
        public override string _Descripcion
        {
            get
            {
                return "Procesos actualización versión 7800";
            }
        }

        /// <summary>
        /// Marcador por si el proceso se ha de ejecutar siempre,
        /// aunque se hayan pasado todos los procesos de actualización
        /// </summary>
        public override bool _EjecutarSiempre
        {
            get
            {
                return false;
            }
        }

        public override bool _ProcesoFinal
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// El tipo de proceso este caso post instalacion
        /// </summary>
        public override TipoProcesoAdicional _TipoProceso
        {
            get
            {
                return TipoProcesoAdicional.PostProceso;
            }
        }

        /// <summary>
        /// Las acciones para las que va a ejecutar el proceso de actualizacion
        /// </summary>
        public override List<AccionProcesoAdicional> _AccionProcesoAdicional
        {
            get
            {
                // A new list is built on every read.
                return new List<AccionProcesoAdicional>
                {
                     AccionProcesoAdicional.Gestion,
                     AccionProcesoAdicional.Comunes,
                     AccionProcesoAdicional.Addon
                };
            }
        }
        #endregion

        #region Clases

        #endregion

        #region Metodos publicos

        /// <summary>
        /// Stores the group and action for the parameterless step methods. An action other than the
        /// three handled ones returns false.
        /// </summary>
        public override bool _Execute(InfoGrupo toInfoGrupo, AccionProcesoAdicional toAction)
        {
            _oInfoGrupo = toInfoGrupo;
            _oAction = toAction;

            bool lbReturn = false;

            switch (_oAction)
            {
                case AccionProcesoAdicional.Comunes:
                    lbReturn = this.ExecuteProcesosComunes();
                    break;

                case AccionProcesoAdicional.Gestion:
                    lbReturn = this.ExecuteProcesosGestion();
                    break;

                case AccionProcesoAdicional.Addon:
                    lbReturn = this.ExecuteProcesosAddon();
                    break;
            }

            return lbReturn;
        }

        /// <summary>
        /// Only records the group and action. Every case is empty, so the result is always true.
        /// </summary>
        public override bool _ExecuteProcesFinal(InfoGrupo toInfoGrupo, AccionProcesoAdicional toAction)
        {
            _oInfoGrupo = toInfoGrupo;
            _oAction = toAction;

            bool lbReturn = true;

            switch (_oAction)
            {
                case AccionProcesoAdicional.Comunes:
                    break;
                case AccionProcesoAdicional.Gestion:
                    break;
                case AccionProcesoAdicional.Addon:
                    break;
            }

            return lbReturn;
        }
        #endregion

        #region Metodos privados
        private bool ExecuteProcesosComunes()
        {
            bool lbReturn = true;

            Dictionary<string, string> loDictProcesos = new Dictionary<string, string>();
            // Keys only feed the progress text, and values must name private instance methods of
            // this class for Execute to find them.
            loDictProcesos.Add(" de actualización de la opción 'Orden de generación de facturas'", nameof(this.ActualizarOrdenGenerarFactura));
            loDictProcesos.Add(" de actualización de estado de nuevos opcflags", nameof(this.ActualizarEstadoNuevosOpcflags));
            loDictProcesos.Add(" de actualizacion de estado de nuevas variables para ultimos costes", nameof(this.ActualizarVariableUltimosCostes));

            lbReturn = this.Execute(loDictProcesos);

            return lbReturn;
        }

        private bool ExecuteProcesosGestionFinal()
        {
            bool lbReturn = true;

            return lbReturn;
        }

        private bool ExecuteProcesosComunesFinal()
        {
            bool lbReturn = true;

            return lbReturn;
        }

        private bool ExecuteProcesosGestion()
        {
            bool lbReturn = true;
            Dictionary<string, string> loDictProcesos = new Dictionary<string, string>();
            // These steps work on _cDataBaseGestionDestino, the current exercise database, reading
            // articles' sizes and colours from the common database.
            loDictProcesos.Add(" de actualización de últimos costes", nameof(this.ActualizarUltimosCostes));
            loDictProcesos.Add(" de actualizacion de nuevos campos de depósito de cuentas", nameof(ActualizarCamposDepositoCuentas));
            loDictProcesos.Add(" de actualizacion de plantillas de comunicados", nameof(this.ActualizarPlantillasComunicados));
            lbReturn = this.Execute(loDictProcesos);

            return lbReturn;
        }


        /// <summary>
        /// Addon has no steps and succeeds without calling Execute.
        /// </summary>
        private bool ExecuteProcesosAddon()
        {
            bool lbReturn = true;

            return lbReturn;
        }

        private bool Execute(Dictionary<string, string> toDictProcesos)
        {
            bool lbOK = true;

            Type oType = this.GetType();

            foreach (KeyValuePair<string, string> loProcess in toDictProcesos)
            {
                try
                {
                    MethodInfo oMethodInfo = oType.GetMethod(loProcess.Value, BindingFlags.NonPublic | BindingFlags.Instance);
                    // The method is invoked before the null check. With no match, the ?. operator
                    // yields null and nothing runs.
                    object loResultado = oMethodInfo?.Invoke(this, null);

                    // A missing method goes to NotificarError but leaves lbOK true, so it does not
                    // fail the run.
                    if (oMethodInfo == null)
                    {
                        NotificarError($"El método {loProcess.Value} no existe en {this._Descripcion}");
                    }
                    else if (false.Equals(loResultado))
                    {
                        lbOK = false;
                        NotificarProgreso($"(ERROR)    El subproceso 'Proceso actualización {loProcess.Key}' no se ha ejecutado correctamente.");
                    }
                    else
                    {
                        NotificarProgreso($"   El subproceso 'Proceso actualizacion {loProcess.Key}' se ha ejecutado correctamente.");
                    }
                }
                catch (Exception ex)
                {
                    // An exception fails the run, but the loop still continues with the remaining
                    // steps.
                    lbOK = false;
                    NotificarProgreso($"(ERROR)    Se ha producido un error en el subproceso 'Proceso actualización {loProcess.Key}'.{ Environment.NewLine}" + ex.Message);
                }
            }
            return lbOK;
        }

        private bool ActualizarOrdenGenerarFactura()
        {
            string cDatabase = string.Empty;
            string lcProceso = string.Empty;
            bool lbReturn = true;
            // Takes part 1 of each version string through _GetVersionPart. Both parts must be
            // positive, or nothing is done.
            int versionCd = Functions._GetVersionPart(Params._versionCd, 1);
            int versionInstalacion = Functions._GetVersionPart(Params._versionInstalacion, 1);

            if (versionCd > 0 && versionInstalacion > 0)
            {
                //Solo si estamos actualizando lo hacemos
                if (versionCd >= 7800 && versionInstalacion < 7800)
                {
                    // Reached only when an update crosses 7800: a CD of 7800 over an installation
                    // of 7780 runs, while an installation of 7800 or higher does not. Each
                    // exercise database in _dicEjer is handled only if its factucnf table has
                    // ORDGENFACT.
                    foreach (var tcDb in _oInfoGrupo._dicEjer)
                    {
                        cDatabase = tcDb.Value._bd.Trim();
                        if (DB._SQLExisteCampo("factucnf", cDatabase, "ORDGENFACT"))
                        {
                            // Sets ORDGENFACT per company to 1 when its opcemp row with tipo_opc
                            // 10035 has estado 1, and to 2 otherwise, including when the left join
                            // finds no row. Companies without a factucnf row are not touched by
                            // the inner join.
                            if (!DB.SQLExec($@"update {DB.SQLDatabaseReal(cDatabase,"factucnf")} set ORDGENFACT = opc.valor from {DB.SQLDatabaseReal(cDatabase, "factucnf")} fac
                                 inner join (
                                        select e.codigo, case when o.estado = 1 then 1 else 2 end as valor from {DB.SQLDatabaseReal(cDatabase, "empresa")} e
                                        left join {DB.SQLDatabaseReal(_cDataBaseComunesDestino, "opcemp")} o ON 
                                            e.CODIGO = o.EMPRESA and o.tipo_opc = 10035) as opc on opc.CODIGO = fac.EMPRESA"))
                            {
                                // A failing database is reported and the loop goes on. lbReturn is
                                // never changed, so the step always ends true.
                                NotificarProgreso($"(ERROR)    Se ha producido un error en el subproceso 'ActualizarOrdenGenerarFactura'.{ Environment.NewLine}" + DB.Error_Message);
                            }
                        }

                    }

                }
            }
            return lbReturn;
        }


        /// <summary>
        /// inserta en la tabla COMUNES!OPCEMP los opcflag nuevos del 30204 AL 30205
        /// </summary>
        /// <returns></returns>
        private bool ActualizarEstadoNuevosOpcflags()
        {
            // Only installations below 7800 get the new options. This check looks at the installed
            // version alone, not the CD version.
            int nVersionInstalacion = Functions._GetVersionPart(Params._versionInstalacion, 1);

            if (nVersionInstalacion >= 7800)
            {
                return true;
            }


            StringBuilder lcSentencia = new StringBuilder();
            DataTable loDatatableEmpresas = new DataTable();
            string dataBase = "";
            // The company list comes from the current exercise or, when there is none, from the
            // first entry of _dicEjer. First throws if _dicEjer is empty, and Execute then reports
            // the step as failed.
            if (_oInfoGrupo._EjercicioActual == null)
            {
                dataBase = _oInfoGrupo._dicEjer.First().Value._bd;
            }
            else
            {
                dataBase = _oInfoGrupo._EjercicioActual._bd;
            }
            // Only companies with TIPO 'Normal' receive the options.
            lcSentencia.Append($@"SELECT CODIGO, NOMBRE FROM {DB.SQLDatabaseReal(dataBase, "EMPRESA")}
                            WHERE TIPO='Normal'");
            DB.SQLExec(lcSentencia.ToString(), ref loDatatableEmpresas);

            string empresa = string.Empty;
            foreach (DataRow loRow in loDatatableEmpresas.Rows)
            {
                // Two option codes per company, 30204 and 30205, so a group with three companies
                // issues six statements.
                for (int i = 30204; i <= 30205; i++)
                {
                    empresa = Convert.ToString(loRow["codigo"]);
                    lcSentencia.Clear();
                    // Works as an upsert: it inserts the row with ESTADO 1, or sets ESTADO to 1
                    // when the row exists. A rerun gives the same result, and an option that was
                    // previously off is turned on.
                    lcSentencia.Append($@"IF NOT EXISTS 
                                (SELECT empresa FROM {DB.SQLDatabaseReal(_cDataBaseComunesDestino, "opcemp")}   
                                WHERE EMPRESA={DB.SQLString(empresa)} AND TIPO_OPC={i})
                                    INSERT INTO {DB.SQLDatabaseReal(_cDataBaseComunesDestino, "opcemp")} 
                                    (EMPRESA,TIPO_OPC,ESTADO) VALUES ({DB.SQLString(empresa)}, {i}, Cast(1 as bit))  
                                ELSE
                                    UPDATE {DB.SQLDatabaseReal(_cDataBaseComunesDestino, "opcemp")} 
                                    SET ESTADO=Cast(1 as bit) 
                                    WHERE EMPRESA={DB.SQLString(empresa)} AND TIPO_OPC={i}");
                    // Errors are reported per company and code, and the method still returns true.
                    if (!DB.SQLExec(lcSentencia.ToString()))
                    {
                        NotificarProgreso($"(ERROR)    Se ha producido un error al actualizar el opcflag {i} en la tabla COMUNES!OPCEMP {DB.Error_Message}");
                    }

                }
            }



            Functions._DisposeDatatable(loDatatableEmpresas);
            return true;
        }

        /// <summary>
        /// Actualizar variable de tipo Logica para aviso de ultimos costes
        /// </summary>
        /// <returns></returns>
        private bool ActualizarVariableUltimosCostes()
        {
            bool lbReturn = true;
            object loValor = null;
            // Saves AVISO_ULTCOST as a logical true only when the read returns false. A value that
            // reads successfully is kept as it is.
            if (!DB._GetDbVariable("AVISO_ULTCOST", ref loValor, _cDataBaseComunesDestino))
            {
                DB._SaveDbVariable("AVISO_ULTCOST", true, "L", _cDataBaseComunesDestino);
            }
            return lbReturn;
        }

        private bool ActualizarUltimosCostes()
        {
            // An empty article code makes both helpers use "1=1", so they cover the whole catalog.
            string cArticulo = string.Empty;

            bool lbReturn = this.InsertarUltimosCostes(cArticulo);

            // The removal runs only after a successful insert. A failed insert skips it and fails
            // the step.
            if (lbReturn)
            {
                lbReturn = this.EliminarUltimosCostesSobrantes(cArticulo);
            }

            return lbReturn;
        }

        /// <summary>
        /// Inserts every missing warehouse, article, size and colour key into art_ultcos with cost
        /// 0. Expected keys are every warehouse paired with every article, expanded by art_tall and
        /// art_colo rows when LCOLOR = 1. SQLNvl turns the nulls left by unmatched joins into '',
        /// so they compare equal to stored blanks. EXCEPT drops keys already present, so a rerun
        /// inserts nothing. For example, 2 warehouses and one article without LCOLOR give
        /// (A,W1,'','') and (A,W2,'',''); with 3 sizes and 2 colours the article gives 6 keys per
        /// warehouse.
        /// </summary>
        private bool InsertarUltimosCostes(String articulo = "")
        {
            return DB.SQLExec
               (
                $@" INSERT {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "art_ultcos")}(articulo, almacen, talla, color, cost_ult)
                               SELECT FALTA.articulo AS articulo,
	                                  FALTA.almacen AS almacen,
	                                  {DB.SQLNvl("FALTA.talla", DB.SQLString(string.Empty))} AS talla,
	                                  {DB.SQLNvl("FALTA.color", DB.SQLString(string.Empty))} AS color, 
	                                  0 AS cost_ult
                                FROM (SELECT art.CODIGO AS articulo,
                                             alm.CODIGO AS almacen,
	                                         {DB.SQLNvl("tall.talla", DB.SQLString(string.Empty))} AS talla,
	                                         {DB.SQLNvl("col.color", DB.SQLString(string.Empty))} AS color 
                                      FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "almacen")} AS alm
                                      CROSS JOIN {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "articulo")} AS art
                                      LEFT JOIN {DB.SQLDatabaseReal(_cDataBaseComunesDestino, "art_colo")} AS col ON col.ARTICULO = art.CODIGO AND art.LCOLOR = 1
                                      LEFT JOIN {DB.SQLDatabaseReal(_cDataBaseComunesDestino, "art_tall")} AS tall ON tall.ARTICULO = art.CODIGO AND art.LCOLOR = 1
                                      WHERE {(String.IsNullOrEmpty(articulo) ? "1=1" : "art.codigo = " + DB.SQLString(articulo))}
                                      EXCEPT
                                      SELECT ultcos.articulo, 
                                             ultcos.almacen, 
                                             ultcos.talla,
                                             ultcos.color 
                                      FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "art_ultcos")} ultcos
                                      WHERE {(String.IsNullOrEmpty(articulo) ? "1=1" : "ultcos.articulo = " + DB.SQLString(articulo))} 
                                      ) FALTA"
               );
        }

        /// <summary>
        /// Deletes art_ultcos rows whose key is no longer expected. SOBRA holds the existing keys
        /// EXCEPT the same expected set built in InsertarUltimosCostes, and it is joined back to
        /// EXISTE on all four key columns. For example, a row for a warehouse no longer in almacen
        /// lands in SOBRA and is deleted.
        /// </summary>
        private bool EliminarUltimosCostesSobrantes(String articulo = "")
        {
            return DB.SQLExec
                (
                $@" DELETE {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "art_ultcos")}
                               FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "art_ultcos")}
                               EXISTE
                               INNER JOIN(SELECT ultcos.articulo AS articulo,
                                                 ultcos.almacen AS almacen,
                                                 ultcos.talla AS talla,
                                                 ultcos.color AS color
                                          FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "art_ultcos")} ultcos
                                          WHERE {(String.IsNullOrEmpty(articulo) ? "1=1" : "ultcos.articulo = " + DB.SQLString(articulo))}
                               EXCEPT
                               SELECT art.CODIGO as articulo, 
                                      alm.CODIGO as almacen, 
                                      {DB.SQLNvl("tall.talla",DB.SQLString(string.Empty))} AS talla,
                                      {DB.SQLNvl("col.color",DB.SQLString(string.Empty))} AS color
                               FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "almacen")} AS alm
                               CROSS JOIN {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "articulo")} AS art
                               LEFT JOIN {DB.SQLDatabaseReal(_cDataBaseComunesDestino, "art_colo")} AS col ON col.ARTICULO = art.CODIGO AND art.LCOLOR = 1
                               LEFT JOIN {DB.SQLDatabaseReal(_cDataBaseComunesDestino, "art_tall")} AS tall ON tall.ARTICULO = art.CODIGO AND art.LCOLOR = 1
                               WHERE {(String.IsNullOrEmpty(articulo) ? "1=1" : "art.codigo = " + DB.SQLString(articulo))}) SOBRA ON SOBRA.ALMACEN = EXISTE.ALMACEN AND SOBRA.ARTICULO = EXISTE.ARTICULO AND SOBRA.TALLA = EXISTE.TALLA AND SOBRA.COLOR = EXISTE.COLOR"
               );
        }




        /// <summary>
        /// ACTUALIZAR nuevos campos de depósito de cuentas como título electrónico y actualizar la fecha de actualización
        /// </summary>
        /// <returns></returns>
        private bool ActualizarCamposDepositoCuentas()
        {
            try
            {
                DataTable loTabDepositoCuentas = new DataTable();
                //BUSCAR TODOS LOS CLIENTES CON DEPOSITO
                DB.SQLExec($"SELECT de.codigo, de.fechafin, di.decltitul, di.decltituls FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "dc_empre")} AS de " +
                           $" INNER JOIN {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "dc_insp")} AS di ON de.codigo = di.codigo", ref loTabDepositoCuentas);

                //SI HAY ALGÚN DEPOSITO
                if (loTabDepositoCuentas != null && loTabDepositoCuentas.Rows.Count > 0)
                {
                    // Rows with either title flag set get fechaact equal to fechafin plus six
                    // months and actdatos set to 2. AddMonths keeps the day of the month, capped
                    // at the length of the target month. Rows with both flags false are left
                    // alone.
                    foreach (DataRow loRow in loTabDepositoCuentas.Rows)
                    {
                        //REVISAR SI EL USUARIO TIENE TÍTULO ELECTRONICO
                        if (Convert.ToBoolean(loRow["decltitul"]) || Convert.ToBoolean(loRow["decltituls"]))
                        {
                            //ACTUALIZAR LA FECHA A LA FECHA DE SU ULTIMA ENTREGA 6 meses
                            DateTime ofecha = Convert.ToDateTime(loRow["fechafin"]).AddMonths(6);
                            //ACTUALIZAR FECHAS DE CUENTAS ANUALES
                            DB.SQLExec($"UPDATE {DB.SQLDatabaseReal(_cDataBaseGestionDestino, "dc_insp")} SET fechaact = {DB.SQLString(ofecha)}, " +
                                     $" actdatos = 2 " +
                                     $" WHERE codigo = {DB.SQLString(loRow["codigo"])}");
                        }
                    }
                }
            }
            catch (Exception oEx)
            {
                // A null in fechafin or in a flag makes the Convert calls throw. The error is
                // registered, the remaining rows are skipped, and the step still returns true.
                DB.Registrar_Error(oEx);
            }

            return true;
        }


        private bool ActualizarPlantillasComunicados()
        {
            string lcTabla = "pltcomu";

            // When _EjercicioPosicion(_oInfoGrupo, 2) is false, this exercise is skipped and the
            // step counts as done.
            if (!_EjercicioPosicion(_oInfoGrupo, 2))
            {
                return true;
            }

            // Finds the InfoBd entry of the current exercise database, which supplies the origin
            // database and the list of changed tables.
            InfoBd oInfoBd = _oInfoGrupo._dicEjer
                                .Where(d => d.Value._bd == _cDataBaseGestionDestino)
                                .Select(d => d.Value)
                                .FirstOrDefault();

            // Returning false makes Execute report this step as failed. The same happens when
            // there is no origin database or when pltcomu is not listed in _listTablasCambios.
            if (oInfoBd == null)
            {
                return false;
            }

            string lcBdOrigen = oInfoBd._bdOrigen;

            if (string.IsNullOrWhiteSpace(lcBdOrigen))
            {
                return false;
            }

            if (oInfoBd._listTablasCambios.Where(a => a._Tabla == lcTabla).ToList().FirstOrDefault() == null)
            {
                return false;
            }

            // Deletes the ten listed template codes first. _CopiarTablaContenido is then called
            // with the origin, the destination and a list holding only pltcomu.
            bool lbReturn = DB.SQLExec($@"DELETE FROM {DB.SQLDatabaseReal(_cDataBaseGestionDestino, lcTabla)}
                              WHERE CODIGO IN ( '900002', '900003', '900004', '900005', '900006', '900007', '900012', '900013', '900014', '900015') ");

            List<string> lcListaTablasACopiar = new List<string>() { lcTabla };
            this._CopiarTablaContenido(oInfoBd, lcBdOrigen, _cDataBaseGestionDestino, lcListaTablasACopiar);

            // The result reflects only the DELETE, because the outcome of _CopiarTablaContenido is
            // not checked here.
            return lbReturn;
        }
        #endregion
    }
}
