/*
 * Decides whether the SQL login the application uses may have its known old password replaced by a
 * generated one, and makes that change on the server and in the shared cfgclisrv.xml
 * configuration. The checks read license, connection and group data through Params, DB and
 * main_s50. They also need sa access, which is found by trying candidate passwords or by asking
 * the user in a dialog on the assistant form. The change alters the login as sa inside a DB
 * transaction, writes the encrypted password into the XML and deletes the DBF. If a later step
 * fails, the server change is reversed or the XML backup is restored. Progress and refusals go to
 * Params._LogFile, and a notification is queued when the change cannot be made.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Instalador.DTS.Forms;
using Instalador.Forms;

namespace Instalador.Clases
{
    /// <summary>
    /// Decides whether the well-known password of the Privolia SQL login may be replaced, and
    /// replaces it. _CheckPasswordSql must run before _ChangePasswordSql, because only it sets
    /// _ChangePass.
    /// </summary>
    public class SqlServerPass
    {
        /// <summary>
        /// _ChangePass holds the verdict of _CheckPasswordSql. _Changed is set true only by
        /// ChangePassword, once both the server login and the config file were updated.
        /// </summary>
        bool _ChangePass = false;
        bool _Changed = false;
        /// <summary>
        /// Text of the last failure. It is logged but never returned to the caller.
        /// </summary>
        string _MsgError = string.Empty;
        string _PasswordNew = string.Empty;
        /// <summary>
        /// Connection credentials captured at check time. They are used to reconnect after sa work
        /// and to set the login back when the file update fails.
        /// </summary>
        string _PasswordSql = string.Empty;
        string _UsuarioSql = string.Empty;

        /// <summary>
        /// Shown to the user and stored in notifications, telling how to change the password later
        /// by hand from the administration console.
        /// </summary>
        string _Msg = "Recomendamos encarecidamente, por motivos de seguridad y para que sus datos estén protegidos, cambiar la contraseña accediendo a la aplicación con el usuario SUPERVISOR. Pulsando sobre el nombre 'SUPERVISOR' en la parte superior derecha, seleccionando 'Consola de administración', botón 'SQL Server' en la parte inferior izquierda, opción 'Contraseña usuario SQL Server 'Privolia' 'Cambiar'.";

        public SqlServerPass() { }

        /// <summary>
        /// Each early return leaves _ChangePass false, so a later _ChangePasswordSql does nothing.
        /// The cheap checks (license, demo, login type, known password) run before the database
        /// query, and all of them run before any sa connection attempt or dialog.
        /// </summary>
        public void _CheckPasswordSql()
        {
            string lcMensaje = "No se cambiará la contraseña, ";

            // Reset so that a repeated call does not keep the previous verdict or credentials.
            _ChangePass = false;
            _UsuarioSql = string.Empty;
            _PasswordSql = string.Empty;

            // Captures the credentials in use now, so the connection can be restored after working
            // as sa.
            DB.DatosConexionActual(out _UsuarioSql, out _PasswordSql);

            GetLicencia();

            // The license can still be blank here when no principal common database is known (see
            // GetLicencia).
            if (string.IsNullOrWhiteSpace(Params._Licencia))
            {
                Functions._SaveLog(Params._LogFile, lcMensaje + "no existe licencia.", false, true);
                return;
            }

            if (Params._IsLicenciaDemo())
            {
                Functions._SaveLog(Params._LogFile, lcMensaje + "la licencia es DEMO.", false, true);
                return;
            }

            // Only the application login over SQL authentication qualifies. Windows authentication
            // or the other update application type stops here.
            if ((main_s50._UsuarioSql.ToLower().Trim() != "privolia") || (main_s50._AutWin) || (Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Zallavia))
            {
                Functions._SaveLog(Params._LogFile, lcMensaje + "usuario diferente de Privolia o conexión por autentificación de Windows.", false, true);
                return;
            }

            // Only a password recognised as an old known one is replaced, so a password the user
            // chose is left untouched.
            if (!Params._IsPasswordOld(main_s50._SqlPassword))
            {
                Functions._SaveLog(Params._LogFile, lcMensaje + "la contraseña no es conocida.", false, true);
                return;
            }

            // Refuses when the number of principal company groups is not exactly one.
            if (ExistenOtrasInstalaciones())
            {
                Functions._SaveLog(Params._LogFile, lcMensaje + "existen otras instalaciones.", false, true);
                return;
            }

            // Needs sa access. On success CheckPasswordUserSa has stored the sa password in
            // Params._PasswordUsuarioSA, which the later change relies on.
            _ChangePass = CheckPasswordUserSa();
            if (_ChangePass)
            {
                Functions._SaveLog(Params._LogFile, "Se cambiará la contraseña de SQL SERVER.", false, true);
            }
            else
            {
                Functions._SaveLog(Params._LogFile, "No se cambiará la contraseña de SQL SERVER.", false, true);
            }
            return;
        }

        /// <summary>
        /// Returns true only when both the server login and the config file were updated. In every
        /// case the connection ends on the Privolia login, with the new password if it changed and
        /// with the old one if it did not.
        /// </summary>
        public bool _ChangePasswordSql()
        {
            // Preconditions: the check approved the change, an sa password is known, and Params
            // returns a non-blank generated password.
            if (!_ChangePass)
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(Params._PasswordUsuarioSA))
            {
                return false;
            }

            _PasswordNew = Params._ObtenerPasswordSql();
            if (string.IsNullOrWhiteSpace(_PasswordNew))
            {
                return false;
            }
            ChangePassword();
            if (_Changed)
            {
                Functions._SaveLog(Params._LogFile, "Se ha cambiado la contraseña de SQL SERVER.", false, true);
                // ChangePassword leaves the connection on sa after a successful change, so
                // reconnect as the application login with the new password.
                DB.ConectarUsuarioSA(_UsuarioSql, _PasswordNew);
            }
            else
            {
                // On failure reconnect with the old password, which the login still has or was set
                // back to.
                DB.ConectarUsuarioSA(_UsuarioSql, _PasswordSql);
            }
            return _Changed;
        }

        /// <summary>
        /// Counts ZALLAVIASYS.GRUPOSEMP rows with pripal = 1. It returns true, which blocks the
        /// change, unless exactly one row matches. A null or empty result counts as zero and also
        /// blocks.
        /// </summary>
        private bool ExistenOtrasInstalaciones()
        {
            int lnContador = 0;
            DataTable loDatatable = new DataTable();

            List<DB.QueryParams> loParams = new List<DB.QueryParams>();
            loParams.Add(new DB.QueryParams("@pripal", "1", SqlDbType.Int));

            DB.SQLExecParams("SELECT count(*) as contador FROM " + DB.SQLDatabase("ZALLAVIASYS", "GRUPOSEMP") + @"
                              WHERE pripal = @pripal", ref loDatatable, loParams);
            if (loDatatable != null)
            {
                if (loDatatable.Rows.Count > 0)
                {
                    lnContador = Convert.ToInt16(loDatatable.Rows[0]["contador"]);
                }
            }
            // The table is disposed before the decision because only the count is needed.
            Functions._DisposeDatatable(loDatatable);

            //----- Si la empresa principal está presente en más de un grupo de empresas, no se cambiará la contraseña
            if ((lnContador == 0) || (lnContador > 1))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Tries automatic sa passwords first. If none works, a LiveUpdate run only queues a
        /// notification and returns false. An interactive run asks the user instead, and on cancel
        /// it warns, logs and notifies. Either way the connection is set back to the application
        /// login before returning.
        /// </summary>
        private bool CheckPasswordUserSa()
        {
            bool lbOk = ConnectPasswordUsuarioSA();
            if (!lbOk)
            {
                if (Functions._ActualizacionLiveUpdate())
                {
                    CrearNotificacion();
                }
                else
                {
                    lbOk = AskPasswordUsuarioSA();
                    if (!lbOk)
                    {
                        string lcMensaje = "No se realizará el cambio al haber cancelado." + Environment.NewLine + Environment.NewLine + _Msg;
                        MessageBox.Show(lcMensaje, "Contraseña SQL Server", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        lbOk = false;
                        Functions._SaveLog(Params._LogFile, lcMensaje, false, true);
                        CrearNotificacion();
                    }
                }
            }
            DB.ConectarUsuarioSA(_UsuarioSql, _PasswordSql);
            return lbOk;
        }

        /// <summary>
        /// Queues a warning notification with the manual-change instructions for the administration
        /// console origin, then logs the short message.
        /// </summary>
        private void CrearNotificacion()
        {
            string lcMens = "No se ha cambiado la contraseña del usuario SQL Server 'Privolia'";
            string lcMensajeFull = _Msg;
            string lcInstancia = "sage._50.Clases";
            string lcOrigen = "ConsolaAdmin";

            Params._GestionNotificaciones._AddNotificacionMensaje(lcMensajeFull, lcMens, true, "", lcInstancia, lcOrigen, "", "warning");
            Functions._SaveLog(Params._LogFile, lcMens, false, true);
        }

        /// <summary>
        /// Shows frmRestorePass on the UI thread of the open frmActuaAsistente form through Invoke.
        /// If that form is not open, no dialog appears and false is returned.
        /// </summary>
        private bool AskPasswordUsuarioSA()
        {
            bool lbOk = false;

            Form loForm = Application.OpenForms["frmActuaAsistente"];
            if (loForm != null)
            {
                loForm.Invoke(new MethodInvoker(() =>
                {
                    using (frmRestorePass loPassword = new frmRestorePass())
                    {
                        loPassword.BringToFront();
                        loPassword.TopMost = true;
                        loPassword.ShowDialog();

                        // Loops while the user confirms. Each OK tries to connect as sa with the
                        // typed password. A wrong one shows a warning and reopens the dialog; a
                        // right one is stored in Params._PasswordUsuarioSA and ends the loop.
                        // Closing the dialog other than with OK ends the loop with the last
                        // result.
                        while (loPassword.DialogResult == DialogResult.OK)
                        {
                            lbOk = DB.ConectarUsuarioSA("sa", loPassword._Password);
                            if (!lbOk)
                            {
                                MessageBox.Show("Contraseña incorrecta", "Contraseña SQL Server", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                loPassword.BringToFront();
                                loPassword.TopMost = true;
                                loPassword.ShowDialog();
                            }
                            else
                            {
                                Params._PasswordUsuarioSA = loPassword._Password;
                                break;
                            }
                        }

                        if (loForm.DialogResult == DialogResult.Cancel)
                        {
                            lbOk = false;
                        }
                    }
                }));
            }
            return lbOk;
        }

        /// <summary>
        /// Builds the candidate sa passwords: the current connection password first, then two fixed
        /// ones, each skipped when it equals the first. For example, if _PasswordSql equals the
        /// first fixed one, the list has two entries. The first candidate that connects is saved. A
        /// blank password that connects still counts as failure because of the IsNullOrWhiteSpace
        /// test.
        /// </summary>
        private bool ConnectPasswordUsuarioSA()
        {
            string lcPassword = string.Empty;
            List<string> laList = new List<string>();
            laList.Add(_PasswordSql);
            if (_PasswordSql != "<default-sa-password-1>")
            {
                laList.Add("<default-sa-password-1>");
            }
            if (_PasswordSql != "<default-sa-password-2>")
            {
                laList.Add("<default-sa-password-2>");
            }
            foreach (string lcPasswordConn in laList)
            {
                if (DB.ConectarUsuarioSA("sa", lcPasswordConn))
                {
                    lcPassword = lcPasswordConn;
                    break;
                }
            }

            if (!string.IsNullOrWhiteSpace(lcPassword))
            {
                Params._PasswordUsuarioSA = lcPassword;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Runs three steps in order: connect as sa, alter the login on the server, then update the
        /// config files. If the files cannot be updated, the login is set back to _PasswordSql so
        /// server and files stay matched, and the connection returns to the application login.
        /// </summary>
        private bool ChangePassword()
        {
            _Changed = false;

            if (!DB.ConectarUsuarioSA("sa", Params._PasswordUsuarioSA))
            {
                return false;
            }

            if (!ChangePasswordExec("Privolia", _PasswordNew))
            {
                return false;
            }

            if (!ChangePasswordConfig(_PasswordNew))
            {
                ChangePasswordExec("Privolia", _PasswordSql);
                DB.ConectarUsuarioSA(_UsuarioSql, _PasswordSql);
                return false;
            }

            _Changed = true;
            return true;
        }

        /// <summary>
        /// Builds an ALTER LOGIN batch and runs it between DB.SQLBegin and DB.SQLCommit. On failure
        /// it rolls back, then logs DB.Error_Message and returns false.
        /// </summary>
        private bool ChangePasswordExec(string tcUsuario, string tcPassword)
        {
            string lcSql = string.Empty;
            // Escapes ']' for the bracketed login name and doubles single quotes for the N'...'
            // literal. For example, the password it's becomes it''s.
            string lcUsuario = (tcUsuario ?? string.Empty).Replace("]", "]]");
            string lcPassword = (tcPassword ?? string.Empty).Replace("'", "''");
            DB.SQLBegin();

            // When sa itself still has an old known password, sa is given the same new password as
            // Privolia. CHECK_POLICY=OFF is set before PASSWORD, so the generated password is not
            // rejected by the Windows policy.
            if (Params._IsPasswordOld(Params._PasswordUsuarioSA))
            {
                lcSql = @"
                          use [master] 
                          ALTER LOGIN [sa] WITH DEFAULT_DATABASE=[master], CHECK_POLICY=OFF                               
                          ALTER LOGIN [sa] WITH PASSWORD=N'" + lcPassword + @"'
                          ALTER LOGIN[" + lcUsuario + @"] WITH DEFAULT_DATABASE =[master], CHECK_POLICY = OFF
                          ALTER LOGIN[" + lcUsuario + @"] WITH PASSWORD = N'" + lcPassword + @"'";
            }
            else
            {
                lcSql = @"
                          use [master] 
                          ALTER LOGIN[" + lcUsuario + @"] WITH DEFAULT_DATABASE =[master], CHECK_POLICY = OFF
                          ALTER LOGIN[" + lcUsuario + @"] WITH PASSWORD = N'" + lcPassword + @"'";
            }

            // Cleared first so the logged error belongs only to this statement.
            DB.Error_Message = "";
            if (!DB.SQLExec(lcSql))
            {
                DB.SQLRollback();
                _MsgError = "No se podido cambiar la contraseña de SQL SERVER: " + DB.Error_Message;
                Functions._SaveLog(Params._LogFile, _MsgError, false, true);
                return false;
            }
            DB.SQLCommit();
            return true;
        }

        /// <summary>
        /// Backs up cfgclisrv.xml to the user temp folder under a timestamped name. It then writes
        /// the encrypted password into the password child of each child of the VFPData root. A
        /// child without a password node marks failure, but the other children are still written
        /// and the file is saved. Any failure restores the backup.
        /// </summary>
        private bool ChangePasswordConfig(string tcPassNew)
        {
            bool lbOk = true;

            // The password is padded with spaces to at least 15 characters before being encrypted
            // with a fixed key. For example, an 8-character password gets 7 trailing spaces;
            // longer ones stay as they are.
            string lcPassEncriptadoNew = Functions._Encripta(tcPassNew.PadRight(15), "<encryption-key>");
            string lcFile = Path.Combine(Params._Rutaservidor, "cfgclisrv.xml");
            string lcFileCopy = Path.Combine(Path.GetTempPath(), "cfgclisrv" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".xml");

            //----- Hacer copia del fichero original, en el temporal del usuario
            Functions._CopyFile(lcFile, lcFileCopy, true, false);

            //----- Escribir la nueva contraseña
            try
            {
                XmlDocument xDoc = new XmlDocument();
                // With XmlResolver set to null, external resources referenced by the file are not
                // resolved while loading.
                xDoc.XmlResolver = null;
                xDoc.Load(lcFile);
                // xDoc["VFPData"] is null when the root element has another name. ChildNodes then
                // throws, and the catch below handles it.
                foreach (XmlNode itemNode in xDoc["VFPData"].ChildNodes)
                {
                    XmlNode node = itemNode.SelectSingleNode("password");
                    if (node != null)
                    {
                        node.InnerText = lcPassEncriptadoNew;
                    }
                    else
                    {
                        _MsgError = "El fichero '" + lcFile + "' no tiene el formato correcto.";
                        Functions._SaveLog(Params._LogFile, _MsgError, false, true);
                        lbOk = false;
                    }
                }
                xDoc.Save(lcFile);
            }
            catch (Exception ex)
            {
                _MsgError = "No se podido cambiar el password del fichero '" + lcFile + "': " + ex.Message;
                Functions._SaveLog(Params._LogFile, _MsgError, false, true);
                lbOk = false;
            }

            //---- Eliminar fichero cfgclisrv.DBF, para que se regenere con la nueva contraseña
            if (lbOk)
            {
                // The DBF must be deleted so it is regenerated from the XML with the new password.
                // If deleting fails, the XML copy is restored before returning.
                string lcFicConfigDBF = Path.Combine(Params._Rutaservidor, "cfgclisrv.DBF");
                // The DBF must be deleted so it is regenerated from the XML with the new password.
                // If deleting fails, the XML copy is restored before returning.
                lbOk = Functions._EliminarFichero(lcFicConfigDBF);
                if (!lbOk)
                {
                    _MsgError = "No se ha podido eliminar el fichero " + lcFicConfigDBF;
                    Functions._SaveLog(Params._LogFile, _MsgError, false, true);
                    Functions._CopyFile(lcFileCopy, lcFile, true, false);
                    return false;
                }
            }

            // Reached with lbOk false only from the XML step, because the DBF branch returns on
            // its own.
            if (!lbOk)
            {
                Functions._CopyFile(lcFileCopy, lcFile, true, false);
            }

            return lbOk;
        }

        /// <summary>
        /// Fills Params._Licencia from the principal common database only when no license is loaded
        /// yet. With no common database, the license stays blank.
        /// </summary>
        private void GetLicencia()
        {
            if (string.IsNullOrWhiteSpace(Params._Licencia))
            {
                if (!string.IsNullOrWhiteSpace(Params._ComunesPripal))
                {
                    Params._Licencia = Params._ObtenerLicencia(Params._ComunesPripal);
                }
            }
        }
    }
}
