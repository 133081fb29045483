/*
 * Runs a schema-changing SQL statement and, when it fails, tries to repair the cause and run it
 * again. SQLExec stores the statement, the source database and the InfoBd in static fields. It
 * then starts a 15-second timer whose handler records the SQL Server sessions that block others
 * while the statement runs, and executes the statement. On failure, ControlError reads
 * DB.Error_Message. A NULL-insert error sends it to ControlErrorNulo, which fills the column's
 * NULLs with the source database's column default. A timeout sends it to ControlErrorTimeout,
 * which passes the recorded blocking sessions to DB._GestionProcesosBlock. All state is static, so
 * the class holds only one statement at a time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Instalador.Clases
{
    public static class DBController
    {
        private static string _bdOrigen = string.Empty;
        private static string _TablaOrigen = string.Empty;
        private static string _SqlOrigen = string.Empty;
        private static string _MsgErrorOrigen = string.Empty;
        private static int _Contador = 0;
        /// <summary>
        /// Created again by each SetTimer call and stopped by CloseTimer.
        /// </summary>
        private static System.Timers.Timer _TimerSql;
        /// <summary>
        /// Trimmed Blkby identifiers gathered by the timer during the current call; SetTimer
        /// replaces the list with an empty one.
        /// </summary>
        private static List<string> _ListaProcess = new List<string>();
        /// <summary>
        /// Blocking-process records kept once per Blkby value; SetTimer does not reset this list,
        /// so records from earlier calls stay in it and are logged again on a later timeout.
        /// </summary>
        private static List<DB.ProcessBlock> _ListaProcessBlock = new List<DB.ProcessBlock>();
        private static InfoBd _oInfoBd = null;
        /// <summary>
        /// Set to true each time a repair retry fails; nothing in this class sets it back to false.
        /// </summary>
        public static bool _ComprobarTablas = false;

        /// <summary>
        /// Returns true if the statement succeeds on the first run or after a repair. The timer is
        /// stopped before ControlError, so the list of blocking sessions is fixed at the moment of
        /// failure. On a repaired success DB.Error_Message is cleared; otherwise the first error is
        /// put back, so the caller sees the original failure rather than the last retry's message.
        /// </summary>
        public static bool SQLExec(string tcSql, string tcBdOrigen, string tcTabla, InfoBd toInfoBd)
        {
            _bdOrigen = tcBdOrigen;
            _TablaOrigen = tcTabla.Trim().ToUpper();
            _SqlOrigen = tcSql;
            _oInfoBd = toInfoBd;

            SetTimer();

            bool llResul = DB.SQLExec(tcSql);            
            if (!llResul)
            {
                CloseTimer();
                _MsgErrorOrigen = DB.Error_Message;
                Functions._SaveLog(Params._LogFile, "Incidencia al actualizar la tabla " + _MsgErrorOrigen, false, true, eTiposAviso.Aviso);

                // The retry limit in ControlError is counted from zero for each call.
                _Contador = 0;
                llResul = ControlError();
                DB.Error_Message = llResul ? "" : _MsgErrorOrigen;
            }

            CloseTimer();
            return llResul;
        }

        /// <summary>
        /// Chooses a repair by the text of DB.Error_Message and reruns _SqlOrigen only when the
        /// repair reports success. If a message matched both checks, the timeout result would
        /// replace the NULL result.
        /// </summary>
        private static bool ControlError()
        {
            bool llResul = false;

            if (string.IsNullOrWhiteSpace(DB.Error_Message))
                return false;            

            if (DB.Error_Message.Contains("No se puede insertar el valor NULL") && DB.Error_Message.Contains("La columna no admite valores NULL"))            
                llResul = ControlErrorNulo();

            if (DB.Error_Message.ToLower().Contains("execution timeout expired")
                || DB.Error_Message.ToLower().Contains("el tiempo de espera de ejecuci"))            
                llResul = ControlErrorTimeout();

            // _Contador rises before each rerun. Reruns take place at counts 1 to 6, and the
            // recursion stops once the count passes 5, so a call reruns the statement at most six
            // times. A later rerun can also be handled by a different repair if its error text
            // changed.
            if (llResul)
            {
                _Contador++;
                if (DB.SQLExec(_SqlOrigen))
                {
                    Functions._SaveLog(Params._LogFile, "Se ha podido actualizar la estructura de la tabla después de revisar contenido.", false, true, eTiposAviso.Aviso);
                    return true;
                }
                else
                {
                    Functions._SaveLog(Params._LogFile, "Intento actualizar fallido (" + _Contador.ToString().Trim() + ") " + Environment.NewLine + "Mensaje: " + DB.Error_Message + ".", false, true, eTiposAviso.Aviso);
                    _ComprobarTablas = true;
                    // A rerun that fails with the same text as the first error (ignoring case)
                    // means the repair changed nothing, so the method stops instead of looping.
                    if (string.Compare(DB.Error_Message,_MsgErrorOrigen , true) == 0)
                        return false;
                    if (_Contador <= 5)
                        return ControlError();
                    else
                        return false;
                }                
            }
            return false;
        }

        /// <summary>
        /// Takes the column name and the database.dbo.table name from the error text. If the column
        /// exists in that table and in the same table of _bdOrigen, the method sets its NULL values
        /// to the column default read from _bdOrigen. It returns the result of that UPDATE.
        /// </summary>
        private static bool ControlErrorNulo()
        {
            bool llResul = false;

            string lcCampo = string.Empty;
            string lcBd = string.Empty;
            string lcTabla = string.Empty;

            DataTable ldtResul = new DataTable();

            if (!(ObtenerCampo(ref lcCampo) && ObtenerBdTabla(ref lcBd, ref lcTabla)))            
                return false;            

            Functions._SaveLog(Params._LogFile, "Revisar el contenido del campo " + lcTabla + "." + lcCampo + " de la base de datos " + lcBd + ".", false, true, eTiposAviso.Aviso);

            if (DB._SQLExisteCampo(lcTabla, lcBd, lcCampo) && ExisteCampo(lcTabla, _bdOrigen, lcCampo, ref ldtResul))            
            {
                // column_default is put into the SET clause as raw SQL text. For example, a
                // default of ((0)) gives "set [COL] = ((0)) where [COL] is null".
                string lcValorDefecto = Convert.ToString(ldtResul.Rows[0]["column_default"]);     
                llResul = DB.SQLExec("update " + DB.SQLDatabaseReal(lcBd, lcTabla) + " set [" + lcCampo + "] = " + lcValorDefecto + " where [" + lcCampo + "] is null");                                

                if (llResul)                
                    Functions._SaveLog(Params._LogFile, "Revisado el contenido sin incidencias.", false, true, eTiposAviso.Aviso);                
                else                
                    Functions._SaveLog(Params._LogFile, "Revisado el contenido con incidencias " + DB.Error_Message, false, true, eTiposAviso.Aviso);
            }            
            else            
                Functions._SaveLog(Params._LogFile, "No se ha podido revisar el contenido.", false, true, eTiposAviso.Aviso);            

            Functions._DisposeDatatable(ldtResul);
            return llResul;
        }

        /// <summary>
        /// Logs the blocking sessions and the connected users. It then asks
        /// DB._GestionProcesosBlock to deal with the Blkby identifiers gathered by the timer, and
        /// returns false when none were gathered.
        /// </summary>
        private static bool ControlErrorTimeout()
        {
            bool llResul = false;

            foreach (var item in _ListaProcessBlock)            
                Functions._SaveLog(Params._LogFile, "Proceso de SQLSERVER bloqueante, usuario: " + item.Login + ", identificador: " + item.Spid + ", programa " + item.Programname, false, true, eTiposAviso.SinAviso);
                                
            GuardarUsuariosConectados();

            // The list is empty when the statement failed before the first 15-second tick or when
            // no blocking was seen at any tick.
            if (_ListaProcess != null && _ListaProcess.Count() > 0)
            {
                llResul = DB._GestionProcesosBlock(_ListaProcess);
                if (llResul)
                    Functions._SaveLog(Params._LogFile, "Se ha desbloqueado un proceso de SQLSERVER para poder actualizar estructura de la tabla.", false, true, eTiposAviso.SinAviso);
                else
                    Functions._SaveLog(Params._LogFile, "No se ha podido desbloquear un proceso de SQLSERVER para poder actualizar estructura de la tabla.", false, true, eTiposAviso.Aviso);
            }
            else            
                Functions._SaveLog(Params._LogFile, "No se han detectado procesos de SQLSERVER de bloqueo para poder actualizar estructura de la tabla.", false, true, eTiposAviso.SinAviso);            
                                
            return llResul;
        }

        /// <summary>
        /// Example: with the token 'IMPORTE', after "columna" in the message, the quotes, dots and
        /// commas are removed, which leaves IMPORTE.
        /// </summary>
        private static bool ObtenerCampo(ref string tcValor)
        {
            tcValor = string.Empty;
            ObtenerValor("columna", ref tcValor);
            if (!string.IsNullOrWhiteSpace(tcValor))
            {
                tcValor = tcValor.Replace("'", "").Replace(".", "").Replace(",", "");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only a three-part name whose middle part is dbo is accepted. For example,
        /// 'BD1.dbo.TABLA1' gives tcBd = BD1 and tcTabla = TABLA1. A two-part name or another
        /// schema returns false and leaves both ref values unchanged.
        /// </summary>
        private static bool ObtenerBdTabla(ref string tcBd, ref string tcTabla)
        {
            string lcValor = string.Empty;
            ObtenerValor("tabla", ref lcValor);

            if (!string.IsNullOrWhiteSpace(lcValor))
            {
                lcValor = lcValor.Replace("'", "");
                List<string> laValores = lcValor.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries).ToList();
                if (laValores != null && laValores.Count > 2 && laValores[1] == "dbo")
                {
                    tcBd = laValores[0];
                    tcTabla = laValores[2];
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Splits the message on spaces and takes the token that follows the first exact match of
        /// tcCampo. A match at position 0, a match on the last token or no match leaves tcValor
        /// empty. The return value is true in every case, so callers test tcValor instead.
        /// </summary>
        private static bool ObtenerValor(string tcCampo, ref string tcValor)
        {
            tcValor = string.Empty;

            List<string> laTexto = DB.Error_Message.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (laTexto != null && laTexto.Count > 0)
            {
                int iValue = laTexto.IndexOf(tcCampo);
                if (iValue > 0 && laTexto.Count > (iValue + 1))
                {
                    tcValor = laTexto[iValue + 1];
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the column's row from INFORMATION_SCHEMA.COLUMNS of the given database and returns
        /// it through ldtResul. Table and column names are trimmed and lowercased first.
        /// </summary>
        private static bool ExisteCampo(string tcNombreTabla, string tcNombreBBDD, string tcNombreCampo, ref DataTable ldtResul)
        {
            ldtResul = new DataTable();
            if (DB.SQLExec(@"
                           SELECT * FROM [" + tcNombreBBDD + @"].INFORMATION_SCHEMA.COLUMNS 
                           WHERE table_name = " + DB.SQLString(tcNombreTabla.Trim().ToLower(), 0, ' ', false) + @" and 
                                 column_name = " + DB.SQLString(tcNombreCampo.Trim().ToLower(), 0, ' ', false), ref ldtResul, 0, false) && ldtResul.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }

        private static void SetTimer()
        {
            _ListaProcess = new List<string>();

            // Interval of 15000 ms: blockers are sampled only if the statement runs for at least
            // 15 seconds. System.Timers.Timer raises Elapsed on a thread-pool thread, in parallel
            // with the running statement.
            _TimerSql = new System.Timers.Timer(15000);
            _TimerSql.Elapsed += TimerSQL_Elapsed;
            _TimerSql.Enabled = true;
        }

        /// <summary>
        /// Acts only while the timer is enabled, so the second call in SQLExec does nothing after
        /// an earlier stop. Any exception is caught and dropped.
        /// </summary>
        private static void CloseTimer()
        {
            try
            {
                if (_TimerSql != null && _TimerSql.Enabled)
                {
                    _TimerSql.Elapsed -= TimerSQL_Elapsed;
                    _TimerSql.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                var lcError = ex.Message;
            }
        }

        /// <summary>
        /// Asks DB for the current blocking processes. A record is added only if its Blkby is not
        /// already listed, and each trimmed Blkby is added to _ListaProcess once.
        /// </summary>
        private static void TimerSQL_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            List<DB.ProcessBlock> lstProcessBlock = new List<DB.ProcessBlock>();
            DB._ObtenerProcesosBlock(ref lstProcessBlock);

            if (lstProcessBlock != null && lstProcessBlock.Count > 0)
            {
                foreach (DB.ProcessBlock process in lstProcessBlock)
                {
                    string lcBlkBy = process.Blkby;
                    if (_ListaProcessBlock.Where(x => x.Blkby == lcBlkBy).ToList().Count <= 0)
                        _ListaProcessBlock.Add(process);

                    if (!_ListaProcess.Contains(lcBlkBy.Trim()))
                        _ListaProcess.Add(lcBlkBy.Trim());
                }
            }
        }

        /// <summary>
        /// Logging only: it lists the rows of the common database's connect table whose conectado
        /// flag is true. It is skipped when there is no InfoBd or no common database name.
        /// </summary>
        private static void GuardarUsuariosConectados()
        {
            if (_oInfoBd == null || string.IsNullOrWhiteSpace(_oInfoBd._bdComunes))            
                return;

            string lcSql = string.Empty;
            DataTable ldt = new DataTable();
            lcSql = @" 
                      select nombre, programa, terminal from " + DB.SQLDatabaseReal(_oInfoBd._bdComunes, "connect") + @"
                      where conectado = " + DB.SQLTrue() + @" 
                      order by nombre";
            DB.SQLExec(lcSql, ref ldt, 0, false);
            if (ldt != null && ldt.Rows.Count > 0)
            {
                foreach (DataRow dr in ldt.Rows)                
                    Functions._SaveLog(Params._LogFile, "Usuario conectado: " + Convert.ToString(dr["nombre"]).Trim() + " , formulario: " + Convert.ToString(dr["programa"]).Trim() + " , terminal: " + Convert.ToString(dr["terminal"]).Trim() + ".", false, true, eTiposAviso.SinAviso);                
            }
            Functions._DisposeDatatable(ldt);
        }
    }
}
