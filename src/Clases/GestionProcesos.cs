/*
 * Runs the post-install steps in a fixed order. It downloads programs and copies the Framework 4.8
 * web installer to the server share. For update runs, it records this terminal's framework state,
 * and for Privolia updates it also refreshes features. Only for install runs does it configure the
 * firewall. Every step's result is ignored, and _Execute always returns true.
 */
using System;
using System.Data;

namespace Instalador.Clases
{
    public class GestionProcesos
    {
        public GestionProcesos()
        {
        }

        public bool _Execute()
        {
            this._DownloadPrograms();
            this.InstallPrograms();
            this._CopyFilesAdi();

            if(Params._AssemblyTipo != Params._AssemblyInstall)
                this._CheckFramework();

            // ------ Actualizar features...
            if (Params._AssemblyTipo != Params._AssemblyInstall && Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Privolia)
                main_s50._ActualizarFeatures(Params._RutaDllsUpdate, Params._versionCd);
            // ------

            if(Params._AssemblyTipo == Params._AssemblyInstall) 
                this.Firewall();

            return true;
        }

        private bool _DownloadPrograms()
        {
            Clases.DownloadFiles oDown = new Clases.DownloadFiles();
            oDown._DownloadPrograms();

            return true;
        }

        private bool InstallPrograms()
        {
            return true;
        }

        /// <summary>
        /// Copies ndp48-web.exe from the install folder's extras\Framework into the server's
        /// ActiveX folder. The copy result is not checked.
        /// </summary>
        private bool _CopyFilesAdi()
        {
            string lcFileName = "ndp48-web.exe";
            Functions._CopyFile(System.IO.Path.Combine(Params._Rutainstall, @"extras\Framework\", lcFileName), System.IO.Path.Combine(Params._Rutaservidor, "ActiveX", lcFileName), true, false);
            return true;
        }

        /// <summary>
        /// Sets VALOR to 2 in ZALLAVIASYS.FWORK for this terminal once Framework 4.8 is detected. If
        /// the table is unavailable, the runtime is missing or an error is thrown, it quietly does
        /// nothing.
        /// </summary>
        private bool _CheckFramework()
        {
            try
            {
                // When the FWORK table cannot be created or opened, the step is skipped and still
                // reports true.
                if (!DB._Crear_Tabla_FWork())
                    return true;

                string lcPC = System.Environment.MachineName;
                DataTable ltTabla = new DataTable();
                string lcSql = "SELECT VALOR FROM " + DB.SQLDatabaseReal("ZALLAVIASYS", "FWORK") + " WHERE TERMINAL = " + DB.SQLString(lcPC);
                DB.SQLExec(lcSql, ref ltTabla);
                bool lbExiste = (ltTabla.Rows.Count > 0);
                // A missing row counts as 0. A stored 2 is treated as already recorded, so it is
                // only logged and the runtime is not probed.
                var lnFWork = !lbExiste ? 0 : Convert.ToInt16(ltTabla.Rows[0]["VALOR"]);
                Functions._DisposeDatatable(ltTabla);

                if (lnFWork == 2)
                {
                    Functions._SaveLog(Params._LogFile, "Microsoft .NET Framework 4.8 instalado");
                    return true;
                }

                if (!Functions._GetFrameworkInstalled("Framework48"))
                    return true;

                // An UPDATE is used when a row exists for this terminal and an INSERT otherwise,
                // so each machine keeps a single row.
                if (lbExiste)
                    lcSql = "UPDATE " + DB.SQLDatabaseReal("ZALLAVIASYS", "FWORK") + " SET VALOR = 2 WHERE TERMINAL = " + DB.SQLString(lcPC) + "; ";
                else
                    lcSql = "INSERT INTO " + DB.SQLDatabaseReal("ZALLAVIASYS", "FWORK") + " (TERMINAL, VALOR) VALUES (" + DB.SQLString(lcPC) + ", 2);";
                DB.SQLExec(lcSql);
                Functions._SaveLog(Params._LogFile, "Microsoft .NET Framework 4.8 instalado");
            }
            catch (System.Exception)
            {
            }

            return true;
        }

        private void Firewall()
        {
            ClasesInstalar.ClassFirewall oFire = new ClasesInstalar.ClassFirewall();
            oFire._Firewall();
        }
    }

}
