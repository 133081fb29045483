/*
 * Runs the post-installation updates for version 7860 on the common database. It removes a
 * test-company variable and a CONFIG entry, activates the certified-invoicing add-on, and rewrites
 * a hash inside saved PREVI_CL browser layouts. _Execute stores the group and the action, then
 * Execute resolves each subprocess by name through reflection and runs it when _EjecutarMetodo
 * allows it. The management and add-on actions have no subprocesses and report success. A
 * subprocess's return value is ignored; only an exception marks it as failed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Instalador.Clases;

namespace Instalador.ProcesosAdicionales
{
    public class Version7860 : ProcesoAdicionalBase
    {
        /// <summary>
        /// Assigned by _Execute. The two properties below resolve database names through it, so
        /// they need _Execute to have run first.
        /// </summary>
        InfoGrupo _oInfoGrupo;
        string _cDataBaseGestionDestino { get { return _oInfoGrupo._EjercicioActual._bd; } }
        string _cDataBaseComunesDestino { get { return _oInfoGrupo._ComunesInfo._bd; } }



        public override string _Descripcion { get { return "Procesos actualización versión 7860"; } }

        /// <summary>
        /// Se ejecuta siempre independiente de la versión
        /// </summary>
        public override bool _EjecutarSiempre { get { return false; } }

        public override TipoProcesoAdicional _TipoProceso { get { return TipoProcesoAdicional.PostProceso; } }

        public override List<AccionProcesoAdicional> _AccionProcesoAdicional { get { return new List<AccionProcesoAdicional>() { AccionProcesoAdicional.Gestion, AccionProcesoAdicional.Comunes, AccionProcesoAdicional.Addon }; } }

        public Version7860()
        {
            _nVersion = 7860;
        }


        #region Funciones públicas

        /// <summary>
        /// Any action outside the three handled ones returns false.
        /// </summary>
        public override bool _Execute(InfoGrupo toInfoGrupo, AccionProcesoAdicional toAction)
        {
            _oInfoGrupo = toInfoGrupo;
            _oAction = toAction;

            bool bResultado = false;
            switch (_oAction)
            {
                case AccionProcesoAdicional.Comunes:
                    bResultado = ExecuteProcesosComunes();
                    break;
                case AccionProcesoAdicional.Gestion:
                    bResultado = ExecuteProcesosGestion();
                    break;
                case AccionProcesoAdicional.Addon:
                    bResultado = ExecuteProcesosAddon();
                    break;
            }

            return bResultado;
        }

        #endregion

        #region Funciones privadas

        #region Procesos


        bool ExecuteProcesosComunes()
        {
            bool bResultado = true;

            // Each value must name a parameterless private instance method, because Execute looks
            // it up by that exact string and invokes it with no arguments.
            var dicProcesos = new Dictionary<string, string>
            {
                { " de eliminar variable empresa de pruebas de la facturación certificada", "EliminarVariableEmpresaDemo" },
                { " de revisar tabla CONFIG", "EliminarRegistroConfig" },
                { " de activar add-on Facturación certificada", "ActivarFactucert" },
                { " de actualización tabla COMUNES!BROWSEREXTPOS campo PROPERTIES", "ActualizarPropertiesBrowserExtPos" }
            };

            bResultado = Execute(dicProcesos);

            return bResultado;
        }

        /// <summary>
        /// No management subprocesses exist for this version, so this always returns true.
        /// </summary>
        bool ExecuteProcesosGestion()
        {
            bool bResultado = true;

            return bResultado;
        }

        /// <summary>
        /// No add-on subprocesses exist for this version either, so this always returns true.
        /// </summary>
        bool ExecuteProcesosAddon()
        {
            bool bResultado = true;

            return bResultado;
        }


        bool Execute(Dictionary<string, string> toDictProcesos)
        {
            bool _bResultado = true;
            var type = GetType();

            foreach (var item in toDictProcesos)
            {
                try
                {
                    if (_EjecutarMetodo(new ProcesoParams(this, item.Value, _nVersion, _oInfoGrupo)))
                    {
                        // The invoked method's return value is discarded. An unknown name skips
                        // the call through ?. and still logs success. Only an exception reaches
                        // the catch and sets the result to false.
                        type.GetMethod(item.Value, BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(this, null);
                        NotificarProgreso("   El subproceso 'Proceso actualizacion " + item.Key + "' se ha ejecutado correctamente.");
                    }
                    else
                    {
                        NotificarProgreso("   El subproceso 'Proceso actualizacion " + item.Key + "' no es necesario ejecutarlo.");
                    }
                }
                catch (Exception ex)
                {
                    _bResultado = false;
                    NotificarProgreso("(ERROR)    Se ha producido un error en el subproceso 'Proceso actualización " + item.Key + "'." + Environment.NewLine + ex.Message);
                }
            }

            return _bResultado;
        }


        #endregion

        #region Updates COMUNES

        void EliminarVariableEmpresaDemo()
        {
            var lstParams = new List<DB.QueryParams>();

            // The value is written into the SQL text, so the parameter list stays empty. UPPER
            // makes the match on VARIABLE independent of letter case.
            StringBuilder sbQuery = new StringBuilder(@"DELETE FROM " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "VARIABLE") + @" 
                              where UPPER(VARIABLE) = 'EMPRESATEST_LAF'");
            _EjecutarConsultaParams(sbQuery.ToString(), "Error al eliminar de la tabla VARIABLE", lstParams);
        }
        void EliminarRegistroConfig()
        {
            var lstParams = new List<DB.QueryParams>();

            // Deletes every CONFIG row that matches all four upper-cased fields.
            StringBuilder sbQuery = new StringBuilder(@"DELETE FROM " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "CONFIG") + @" 
                              where UPPER(CLAVE) = 'ARTICULO' and UPPER(DB) = 'GESTION' and UPPER(FICHERO)='ART_FOTO' and UPPER(NOMBRE)='ARTICULO'");
            _EjecutarConsultaParams(sbQuery.ToString(), "Error al eliminar de la tabla CONFIG tabla ART_FOTO", lstParams);
        }

        /// <summary>
        /// Siempre que viene de una versión anterior, el add-on de FACTUCERT se activa 
        /// </summary>
        void ActivarFactucert()
        {
            // Runs when part 1 of the installed version is below 7860, or part 1 of the CD version
            // equals 7860. For example, installed 7850 runs with any CD, installed 7860 with CD
            // 7860 runs, and installed 7860 with CD 7870 is skipped.
            if (Functions._GetVersionPart(Params._versionInstalacion, 1) < 7860 || Functions._GetVersionPart(Params._versionCd, 1) == 7860)
            {
                var lstParams = new List<DB.QueryParams>();
                // Sets visible, instalado and base to the value of DB.SQLTrue(), and tipo to 0, on
                // the FACTUCERT module row.
                StringBuilder sbQuery = new StringBuilder(@"UPDATE " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "MODULOS") + @"
                                       SET visible = " + DB.SQLTrue() + @", instalado = " + DB.SQLTrue() + @", base = " + DB.SQLTrue() + @", tipo = 0  
                                       WHERE NOMBRE = 'FACTUCERT'");
                _EjecutarConsultaParams(sbQuery.ToString(), "Error al activar el add-on de Facturación Certificada.", lstParams);
            }
        }


        /// <summary>
        /// Actualizar FieldsHash de la tabla COMUNES!BROWSEREXTPOS de los registros TABLA=PREVI_CL, USUARIO COMODIN (realmente cualquiera es modificable sin impacto), OTHERCONF COMODIN vacío
        /// </summary>
        void ActualizarPropertiesBrowserExtPos()
        {
            // Both conditions must hold: the CD version is 7860 and the installed one is below it.
            // For example, installed 7850 with a 7860 CD qualifies.
            bool bVersion7860 = Functions._GetVersionPart(Params._versionCd, 1) == 7860;
            bool bPrevinstalado = Functions._GetVersionPart(Params._versionInstalacion, 1) < 7860;
            if (!bVersion7860 || !bPrevinstalado) { return; }

            DataTable dt = new DataTable();
            // Selects PREVI_CL rows whose OTHERCONF is a single space, whose PROPERTIES is not
            // blank and which do not already contain the target hash, so rows already fixed are
            // not read again. In SQL Server, CAST to CHAR without a length keeps the first 30
            // characters, which is enough for the blank test.
            string cSql = @"SELECT TABLA, USUARIO, OTHERCONF, COLUMNS, PROPERTIES 
                              FROM " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "BROWSEREXTPOS") + @" 
                              where TABLA = 'PREVI_CL' AND OTHERCONF=' ' AND CAST(PROPERTIES AS CHAR) != '' AND 
                              PROPERTIES NOT LIKE '%<FieldsHash>d9f2a57f6f359e41948ad94e6e578146</FieldsHash>%'";
            var bOk = DB.SQLExec(cSql, ref dt, 0, false);
            // A query failure is only written to the log file and the method returns normally, so
            // Execute still counts the subprocess as done.
            if (dt == null || !bOk)
            {
                Functions._SaveLog(Params._LogFile, "Se ha producido un error al obtener los datos de COMUNES!BROWSEREXTPOS " + DB.Error_Message, true, true, eTiposAviso.SinAviso);
               return;
            }

            string cUsuario, cProperties;
            // cTableReplaced and cOtherConf are bound once as @tabla and @otherconf and stay in
            // the list for every row.
            const string cTableReplaced = "PREVI_CL", cOtherConf = " ", cNewFieldsHash = "d9f2a57f6f359e41948ad94e6e578146";
            var lstParams = new List<Instalador.Clases.DB.QueryParams>();
            lstParams.Add(new Instalador.Clases.DB.QueryParams("@tabla", cTableReplaced, SqlDbType.NVarChar));
            lstParams.Add(new Instalador.Clases.DB.QueryParams("@otherconf", cOtherConf, SqlDbType.NVarChar));

            Functions._SaveLog(Params._LogFile, string.Format("Ajustando FieldsHash en PROPERTIES en registros PREVI_CL de COMUNES!BROWSEREXTPOS {0} registros ...", dt.Rows.Count), false, true, eTiposAviso.SinAviso);
            var nActualizados = 0;
            foreach (DataRow row in dt.Rows)
            {
                cUsuario = Convert.ToString(row["usuario"]);
                // The lazy pattern replaces the content of each FieldsHash element separately:
                // <FieldsHash>abc</FieldsHash> becomes the same tag holding cNewFieldsHash. By
                // default the dot does not match a newline, so a tag split across lines is left as
                // it is.
                cProperties = Regex.Replace(Convert.ToString(row["properties"]), "<FieldsHash>(.*?)</FieldsHash>", "<FieldsHash>"+cNewFieldsHash+"</FieldsHash>");
                if(!string.IsNullOrWhiteSpace(cProperties))
                {
                    // @user and @properties are added for this row only and removed after the
                    // update, so the next row never sees two values under one name.
                    lstParams.Add(new Instalador.Clases.DB.QueryParams("@user", cUsuario, SqlDbType.NVarChar));
                    lstParams.Add(new Instalador.Clases.DB.QueryParams("@properties", cProperties, SqlDbType.NVarChar));
                    
                    // Filtering on TABLA, USUARIO and OTHERCONF targets the PREVI_CL layout of one
                    // user.
                    cSql = @"UPDATE " + DB.SQLDatabaseReal(_cDataBaseComunesDestino, "BROWSEREXTPOS") + @" 
                               SET PROPERTIES=@properties  
                               WHERE TABLA=@tabla AND USUARIO=@user AND OTHERCONF=' '";
                    _EjecutarConsultaParams(cSql, "Error al actualizar COMUNES!BROWSEREXTPOS.PROPERTIES", lstParams);
                    if (lstParams.Any(p => p.NameParam == "@user")) { lstParams.RemoveAll(p => p.NameParam == "@user"); }
                    if (lstParams.Any(p => p.NameParam == "@properties")) { lstParams.RemoveAll(p => p.NameParam == "@properties"); }
                    // Counts each row for which an update was issued.
                    ++nActualizados;
                }
            }
            Functions._SaveLog(Params._LogFile, string.Format("{0} registros actualizados en el tag FieldsHash en PROPERTIES en registros PREVI_CL de COMUNES!BROWSEREXTPOS.", nActualizados), false, true, eTiposAviso.SinAviso);
            dt = null;
        }

        #endregion


        #endregion
    }
}
