using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

namespace Instalador.Clases
{
    /// <summary>
    /// A post-install step for the management database that runs on every install or update.
    /// </summary>
    public class ProcesoDTSPostDivisas : ProcesoDTSPostBase
    {
        #region Variables y Propiedades
        private InfoGrupo _oInfoGrupo;
        private string _cDataBaseGestion
        {
            get { return _oInfoGrupo._EjercicioActual._bd; }
        }
        private string _cDataBaseComunes
        {
            get { return _oInfoGrupo._ComunesInfo._bd; }
        }

        public override TipoProcesoAdicional _TipoProceso
        {
            get { return TipoProcesoAdicional.PostProceso; }
        }
        public override List<AccionProcesoAdicional> _AccionProcesoAdicional
        {
            get { return new List<AccionProcesoAdicional> { AccionProcesoAdicional.Gestion }; }
        }
        public override string _Descripcion
        {
            get { return "Revisión tabla MONEDA - ISO"; }
        }
        public override bool _EjecutarSiempre
        {
            get { return true; }
        }
        public override short _Orden
        {
            get { return base._Orden; }
            // The setter ignores the value passed in and always stores -10.
            set { base._Orden = -10; }
        }

        string _BdCambio = string.Empty;
        #endregion Variables y Propiedades

        public ProcesoDTSPostDivisas()
        {
        }


        public override bool _Execute(InfoGrupo toInfoGrupo, AccionProcesoAdicional toAction)
        {
            _oInfoGrupo = toInfoGrupo;

            return RevisarDivisas();
        }

        private bool RevisarDivisas()
        {
            bool lbRetorno = true;

            // Each step overwrites the result of the one before, so only the last step that runs
            // decides the return value. Every step still runs even if an earlier one fails.
            lbRetorno = UpdateDivisa();
            lbRetorno = RevisarDivisaPaises();
            lbRetorno = RevisarDivisaClientes();
            lbRetorno = RevisarDivisaProveedores();
            lbRetorno = AlinearMascaras();
            lbRetorno = Cotizaciones();
            lbRetorno = CotizacionesDocumentos();
            // The forecast tables are only updated when this check on the management database
            // passes.
            if (_NumeroEjercicio(_oInfoGrupo, _cDataBaseGestion, 1))
            {
                lbRetorno = CotizacionesPrevisiones();
            }

            return lbRetorno;
        }

        private bool UpdateDivisa()
        {
            // Currency code '000' is the one given the ISO code EUR. Running this again leaves the
            // data the same.
            bool lbRetorno = DB.SQLExec(
                $@"Update {DB.SQLDatabaseReal(_cDataBaseGestion, "MONEDA")} 
                   Set iso = 'EUR'
                   Where codigo = '000'");

            if (!lbRetorno)
            {
                NotificarError($@"ERROR Se ha producido un error al actualizar el campo ISO en la divisa '000' (MONEDA).");
            }

            return lbRetorno;
        }
        private bool RevisarDivisaPaises()
        {

            // Clears the currency on countries whose code no longer exists in MONEDA. PAISES is in
            // the common database, while MONEDA is in the management database.
            bool lbRetorno = DB.SQLExec(
                $@"Update {DB.SQLDatabaseReal(_oInfoGrupo._ComunesInfo._bd, "PAISES")} Set moneda = '' 
                   Where (moneda) Not in (Select codigo
                                                            From   {DB.SQLDatabaseReal(_cDataBaseGestion, "MONEDA")})");

            if (!lbRetorno)
            {
                NotificarError($@"ERROR Se ha producido un error al actualizar el campo divisa en los clientes (CLIENTES).");
            }

            return lbRetorno;
        }

        private bool RevisarDivisaClientes()
        {

            // Clears the currency on customers whose code no longer exists in MONEDA.
            bool lbRetorno = DB.SQLExec(
                $@"Update {DB.SQLDatabaseReal(_cDataBaseGestion, "CLIENTES")} Set divisa = '' 
                   Where (divisa) Not in (Select codigo
                                                            From   {DB.SQLDatabaseReal(_cDataBaseGestion, "MONEDA")})");

            if (!lbRetorno)
            {
                NotificarError($@"ERROR Se ha producido un error al actualizar el campo divisa en los clientes (CLIENTES).");
            }

            return lbRetorno;
        }
        private bool RevisarDivisaProveedores()
        {
           
            bool lbRetorno = DB.SQLExec(
                $@"Update {DB.SQLDatabaseReal(_cDataBaseGestion, "PROVEED")} Set divisa = '' 
                   Where (divisa) Not in (Select codigo
                                                             From   {DB.SQLDatabaseReal(_cDataBaseGestion, "MONEDA")})");

            if (!lbRetorno)
            {
                NotificarError($@"ERROR Se ha producido un error al actualizar el campo divisa en los proveedores (PROVEED).");
            }

            return lbRetorno;
        }

        private bool AlinearMascaras()
        {
            // Pads each mask on the left to 18 characters so it is right-aligned, e.g. "#,##0.00"
            // (8 characters) gets 10 leading spaces. Masks longer than 18 characters keep only
            // their last 18.
            bool lbRetorno = DB.SQLExec(
               $@"
                   Update {DB.SQLDatabaseReal(_cDataBaseGestion, "MONEDA")}
                   Set grantotal = Right(Replicate(' ', 18) + {DB.SQLAlltrim("grantotal")}, 18), 
                      total = Right(Replicate(' ', 18) + {DB.SQLAlltrim("total")}, 18), 
                      subtotal = Right(Replicate(' ', 18) + {DB.SQLAlltrim("subtotal")}, 18), 
                      preuventa = Right(Replicate(' ', 18) + {DB.SQLAlltrim("preuventa")}, 18) ");

            if (!lbRetorno)
            {
                NotificarError($@"ERROR Se ha producido un error al actualizar los campos máscara (MONEDA).");
            }
            return lbRetorno;
        }

        private bool Cotizaciones()
        {
            // Swaps COTIZA and COTEUROS for flagged currencies. Both columns on the right read
            // their values from before the update, so this is a true swap. Running it a second
            // time undoes it.
            bool lbRetorno = DB.SQLExec(
                $@"
                  Update {DB.SQLDatabaseReal(_cDataBaseGestion, "COTIZA")}  
                  Set COTIZA = COTEUROS, COTEUROS = COTIZA 
                  From {DB.SQLDatabaseReal(_cDataBaseGestion, "COTIZA")} c
                  Inner Join {DB.SQLDatabaseReal(_cDataBaseGestion, "MONEDA")} m on c.codigo = m.codigo
                  Where m.CME = {DB.SQLTrue()}");

            if (!lbRetorno)
            {
                NotificarError($@"ERROR Se ha producido un error al actualizar las cotizaciones de las monedas (COTIZA). {Environment.NewLine}{DB.Error_Message}");
            }

            return lbRetorno;
        }


        private bool CotizacionesDocumentos()
        {
            bool bRetorno = true,
                lbCambio = true;

            var loTabla = new DataTable();

            bool Ejecucion = DB.SQLExec(
                 $@"
                    SELECT * FROM {DB.SQLDatabaseReal(_cDataBaseGestion, "MONEDA")} 
                    WHERE CME = {DB.SQLTrue()}", ref loTabla);

            // If no currency is flagged with CME, or the query fails, there is nothing to invert,
            // and the step counts as done.
            if (!Ejecucion || loTabla == null || loTabla.Rows.Count == 0)
            {
                Functions._DisposeDatatable(loTabla);
                return true;
            }

            // CotizacionesUpdate reads this field to pick the database, so it must be set before
            // the table lists are processed.
            _BdCambio = _cDataBaseGestion;
            List<string> lstTablaDoc = new List<string>
                {
                    "c_albven",
                    "c_albdep",
                    "c_presuv",
                    "c_pedive"
                };
            // Sales and purchase documents are updated in two separate batches. A failure in the
            // first batch does not stop the second.
            bRetorno = CotizacionesTablas(lstTablaDoc);

            lstTablaDoc = new List<string>
                {
                    "c_albcom",
                    "c_depcom",
                    "c_precom",
                    "c_pedico"
                };
            lbCambio = CotizacionesTablas(lstTablaDoc);


            Functions._DisposeDatatable(loTabla);

            return bRetorno && lbCambio;
        }

        private bool CotizacionesPrevisiones()
        {

            // Forecast tables live in the common database, so the target database has to be
            // switched here before the updates are built.
            _BdCambio = _cDataBaseComunes;
            List<string> lstTablaDoc = new List<string>
                {
                    "previs",
                    "previ_cl",                 
                };
            return CotizacionesTablas(lstTablaDoc);
        }

        private bool CotizacionesTablas(List<string> lstTabla)
        {
            bool lbRetorno = true;
            StringBuilder loUpdate = new StringBuilder();

            foreach (string lcTabla in lstTabla)
            {
                loUpdate.Append(CotizacionesUpdate(lcTabla));
            }

            // This skips the call to the database when the table list is empty and no statement
            // was built.
            if (!string.IsNullOrWhiteSpace(loUpdate.ToString()))
            {
                lbRetorno = DB.SQLExec(loUpdate.ToString());
                if (!lbRetorno)
                {
                    NotificarError($@"ERROR Se ha producido un error al actualizar las cotizaciones. {Environment.NewLine}{DB.Error_Message}");
                }
            }
            return lbRetorno;
        }

        private string CotizacionesUpdate(string tcTabla)
        {
            // Builds one UPDATE that replaces each stored rate with its reciprocal for documents
            // whose currency has CME set, e.g. a rate of 0.5 becomes 2. Rows with a rate of zero
            // are skipped to avoid dividing by zero. Each statement ends with a semicolon and a
            // newline so several can be joined into one batch.
            return
                $@"
                   Update {DB.SQLDatabaseReal(_BdCambio, tcTabla)} Set cambio = 1 / cambio 
                   from {DB.SQLDatabaseReal(_BdCambio, tcTabla)} c
                   Inner Join {DB.SQLDatabaseReal(_cDataBaseGestion, "moneda")} m on c.divisa = m.codigo
                   WHERE CME = {DB.SQLTrue()} and c.cambio != 0; {Environment.NewLine}";
        }
    }
}
