/*
 * Installs add-ons by creating one SQL database per add-on and registering it in the shared common
 * and management databases. _InstalarAddonsBase runs InstalarAddonsBase, which passes each entry
 * of Params._Instalar._AddonsBase to _InstalarAddon along with a progress percentage.
 * _InstalarAddon creates the database, finds the add-on's parameters, and calls AjustarDatosAddon
 * once, or once per exercise database by temporarily switching Params._Instalar._BdGestion.
 * AjustarDatosAddon writes the MODULOS and PRGS rows in _BdComunes only on the first pass. On
 * every pass it writes PROGRAMS and copies MODULOS rows into the current _BdGestion.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Instalador.Clases;

namespace Instalador.ClasesInstalar
{
    public class InstalarAddons : InstalarBase
    {
        /// <summary>
        /// Success is judged only by whether _Incidencias grew during the run, because
        /// InstalarAddonsBase and _InstalarAddon return true in every path.
        /// </summary>
        public bool _InstalarAddonsBase()
        {
            var lnIncidencias = _Incidencias.Count;
            InstalarAddonsBase();

            return _Incidencias.Count == lnIncidencias;
        }

        /// <summary>
        /// Every path returns true, so callers cannot detect failure from the result; problems are
        /// only reported through NotificarError. tnTpc is the overall progress percentage. A null
        /// lstbdEjer means only the current _BdGestion is updated.
        /// </summary>
        public bool _InstalarAddon(ClassAddon toAddon, int tnTpc, List<string> lstbdEjer = null)
        {
            // "serveis2" (trimmed, any case) is installed under the name SERVEIS, and the lookup
            // below maps it back. For example, " Serveis2 " gives tcAddon "SERVEIS" for the
            // database name and switch, but "serveis2" for the parameter search.
            var tcAddon = toAddon.Nombre.Trim().ToLower() == "serveis2" ? "SERVEIS" : toAddon.Nombre.Trim();
            var tcBd = _ObtenerNombreBdAddon(tcAddon, Params._Instalar._Sufijo);
            NotificarProgreso($"Instalando add-on {toAddon.Nombre2} ({tcBd}) ...", false, tnTpc, true, 100, true);

            // An existing database counts as already installed, so none of the registration rows
            // are written for it.
            if (DB._SQLDatabaseExist(tcBd))
            {
                NotificarError($"La base de datos {tcBd} a crear del add-on {tcAddon} ya existe en el servidor SQL.");
                //Aunque la base de datos exista, se considera que la instalación está ok, pues no necesariamente los add-ons tienen instalación.
                return true;
            }

            // A creation failure is reported but still returns true, so the loop in
            // InstalarAddonsBase moves on to the next add-on.
            if (!_CrearBaseDatos(tcAddon, tcBd))
            {
                NotificarError($"No se podido crear la base de datos {tcBd} a crear del add-on {tcAddon}.");
                return true;
            }
            
            // Buscar datos del addon
            var lcBdNombre = tcAddon.ToLower().Trim() == "serveis" ? "serveis2" : tcAddon;
            // Takes the first entry whose Nombre matches case-insensitively; any later duplicates
            // are ignored.
            var loAddon = Params._Instalar._AddonsBase.AsEnumerable()
                            .Where(a => string.Compare(lcBdNombre, a.Nombre, true) == 0)
                            .Select(b => b).FirstOrDefault();
            
            // Revisar que el addon exista en parámetros
            if (loAddon == null)
            {
                NotificarError($"No existe el add-on para {tcAddon}.");
                return true;
            }

            // Only the first pass writes to the common database (MODULOS and PRGS in _BdComunes),
            // since those rows are shared; later exercise databases get only PROGRAMS and the
            // MODULOS copy.
            bool lnCopiaComunes = true;
            
            if (lstbdEjer == null)
            {
                // Si no hay bd de ejercicios, Grabar entradas del addon
                AjustarDatosAddon(tcAddon, tcBd, loAddon, lnCopiaComunes);
            }
            else
            {
                // AjustarDatosPrograms, AjustarDatosProgramsBefore, CopiarTablaModulos and
                // ObtenerNumeroPrograms all read _BdGestion as their target, so the loop swaps it
                // for each exercise database and restores it afterwards.
                var loBaseEj = Params._Instalar._BdGestion;
                foreach (var loItem in lstbdEjer)
                {
                    Params._Instalar._BdGestion = loItem;

                    // Grabar entradas del addon
                    AjustarDatosAddon(tcAddon, tcBd, loAddon, lnCopiaComunes);
                    lnCopiaComunes = false;
                }
                Params._Instalar._BdGestion = loBaseEj;
            }
            // Grabar entradas adicionales del addon
            AjustarDatosAddonAdicional(tcAddon, tcBd, loAddon);

            return true;
        }

        private bool InstalarAddonsBase()
        {
            NotificarProgreso($"Instalando add-ons base ...", false, 0, true, 0, true);
            // Forcing a zero count to 1 prevents division by zero; with no add-ons the loop does
            // not run at all. With 4 add-ons, the reported progress is 25, 50, 75 and 100.
            var lnItemTotal = Params._Instalar._AddonsBase.Count();
            lnItemTotal = lnItemTotal == 0 ? 1 : lnItemTotal;

            var lnItemActual = 1;
            foreach (var loItem in Params._Instalar._AddonsBase)
            {
                _InstalarAddon(loItem, lnItemActual * 100 / lnItemTotal);
                lnItemActual++;
            }

            NotificarProgreso($"Finalizada la instalación de add-ons base.", false, 100, true, 100, true);
            return true;
        }

        private bool AjustarDatosAddonAdicional(string tcDbAlias, string tcBd, ClassAddon toAddon)
        {
            // Only factucert, and only when the process type is Actualizar, gets its VARIABLE
            // table emptied in the add-on's own database.
            if (tcDbAlias.ToLower() == "factucert" && Params._AssemblyTipo == TipoProceso.Actualizar)
            {
                DB.SQLExec("DELETE FROM " + DB.SQLDatabaseReal(tcBd, "VARIABLE") + " ");
            }
            return true;
        }

        private bool AjustarDatosAddon(string tcDbAlias, string tcBd, ClassAddon toAddon, bool tlComunes = false)
        {
            // These assignments change the shared ClassAddon object, so the new values reach the
            // MODULOS row and the PROGRAMS defaults. They also persist for any later pass over the
            // same add-on.
            if (string.Compare(toAddon.Nombre2, "Amortizaciones", true) == 0 ||
                string.Compare(toAddon.Nombre2, "Informes configurables", true) == 0)
            {
                toAddon.Solucion = 1;
                toAddon.Smallprof = 10;
            }

            // Datos de los Tablas Principales
            if (tlComunes)
            {
                // Only the first pass replaces the add-on's row in the common MODULOS table.
                AjustarDatosModulos(tcDbAlias, tcBd, toAddon);
            }

            //Copiar tabla de MODULOS
            CopiarTablaModulos(tcBd);

            // Aliases not listed here get only the MODULOS copy. An "INICI" call to
            // AjustarDatosPrgs first deletes every PRGS row of that module, so each such case
            // rebuilds the module's entries instead of adding to them.
            switch (tcDbAlias.ToLower())
            {
                case "amortiza":
                    {
                        // Grabar tabla PROGRAMS
                        AjustarDatosPrograms(toAddon, "", tcDbAlias, "WNSQLAMORTIZA");

                        if (!tlComunes)
                        {
                            break;
                        }

                        // Grabar tablas de PRGS de la base común
                        AjustarDatosPrgs("INICI", tcDbAlias, @"AMORTIZA\PRGS\PRGAMORT WITH cFicheroIni");
                        break;
                    }
                case "edi_doc":
                    {
                        // Grabar tabla PROGRAMS
                        AjustarDatosPrograms(toAddon, "", tcDbAlias, "WNSQLEDI_DOC");

                        if (!tlComunes)
                        {
                            break;
                        }

                        // Grabar tablas de PRGS de la base común
                        AjustarDatosPrgs("INICI", tcDbAlias, @"EDI_DOC\PRGS\prgedi_doc WITH cFicheroIni");

                        break;
                    }
                case "services":
                case "gestdoc":
                case "gaped":
                // With an empty type, AjustarDatosPrgs deletes nothing first and only inserts a
                // row with empty TIPO and INSTRUCCIO.
                case "rgpd":
                    {
                        // Grabar tabla PROGRAMS
                        AjustarDatosPrograms(toAddon, "", tcDbAlias, tcDbAlias.ToUpper());

                        if (!tlComunes)
                        {
                            break;
                        }

                        // Grabar tabla PRGS
                        AjustarDatosPrgs("", tcDbAlias.ToUpper(), "");

                        break;
                    }
                case "imexasi":
                    {
                        // Grabar tabla PROGRAMS
                        AjustarDatosPrograms(toAddon, "Importación / Exportación de asientos", tcDbAlias, "wnSQLIMEXASI");

                        if (!tlComunes)
                        {
                            break;
                        }

                        // Grabar tabla PRGS
                        AjustarDatosPrgs("", tcDbAlias.ToUpper(), "");

                        break;
                    }
                // This add-on gets no PROGRAMS row, only a PRGS entry, and only on the first pass.
                case "inforaut":
                    {
                        if (!tlComunes)
                        {
                            break;
                        }

                        // Grabar tablas de PRGS de la base común
                        AjustarDatosPrgs("INICI", tcDbAlias.ToUpper(), @"INFORAUT\PRGS\PRGINFORAUT WITH cFicheroIni");
                        break;
                    }
                case "offline":
                    {
                        // Grabar tabla PROGRAMS
                        AjustarDatosPrograms(toAddon, "", tcDbAlias, "wnSQLOFFLINE");

                        if (!tlComunes)
                        {
                            break;
                        }

                        // Grabar tablas de PRGS de la base común
                        AjustarDatosPrgs("INICI", tcDbAlias.ToUpper(), @"OFFLINE\PRGS\PRGOFFLINE WITH cFicheroIni");
                        // The FINAL row must come after INICI, because the INICI call deletes all
                        // rows of the module, including any FINAL row written earlier.
                        AjustarDatosPrgs("FINAL", tcDbAlias.ToUpper(), @"OFFLINE\PRGS\PRGOFFLINEF WITH cFicheroIni");

                        break;
                    }
                case "portalcli":
                    {
                        // Grabar tabla PROGRAMS
                        AjustarDatosPrograms(toAddon, "", tcDbAlias, "");
                        break;
                    }
                case "lotes":
                    {
                        // Grabar tabla PROGRAMS
                        AjustarDatosPrograms(toAddon, "", tcDbAlias, "");

                        if (!tlComunes)
                        {
                            break;
                        }

                        // Grabar tablas de PRGS de la base común
                        AjustarDatosPrgs("INICI", tcDbAlias, @"LOTES\PRGS\PRGLOTES WITH cFicheroIni");

                        break;
                    }
                // Both names register under the fixed title "Servicios (Estándar)" and module
                // "SERVICIOS". That title does not equal "servicios", so
                // AjustarDatosProgramsBefore returns without changes for this case.
                case "serveis2":
                case "serveis":
                    {
                        // Grabar tabla PROGRAMS
                        AjustarDatosPrograms(toAddon, "Servicios (Estándar)", "SERVICIOS", "WNSQLSERVEIS");

                        if (!tlComunes)
                        {
                            break;
                        }

                        // Grabar tablas de PRGS de la base común
                        AjustarDatosPrgs("INICI", "SERVICIOS", @"SERVEIS\PRGS\PRGSERVEIS WITH cFicheroIni");

                        break;
                    }
                case "student":
                    {
                        // Grabar tabla PROGRAMS
                        AjustarDatosPrograms(toAddon, "", tcDbAlias, "WNSQLSTUDENT");

                        if (!tlComunes)
                        {
                            break;
                        }

                        // Grabar tabla PRGS
                        AjustarDatosPrgs("", tcDbAlias.ToUpper(), "");

                        break;
                    }
                case "tuefid":
                    {
                        // Grabar tabla PROGRAMS
                        AjustarDatosPrograms(toAddon, "", tcDbAlias, "WNSQLTUEFID");
                        break;
                    }
                case "tpv":
                    {
                        // Grabar tabla PROGRAMS
                        AjustarDatosPrograms(toAddon, "", tcDbAlias, "WNSQLTPV");

                        // Grabar tablas de PRGS de la base común (las enlaza y no necesita inserts pues no es un addon)
                        if (tlComunes)
                        {
                            AjustarDatosPrgs("INICI", tcDbAlias.ToUpper(), @"TPV\PRGS\PRGTPV WITH cFicheroIni");
                            AjustarDatosPrgs("FINAL", tcDbAlias.ToUpper(), @"TPV\PRGS\PRGTPVF WITH cFicheroIni");
                        }
                        break;
                    }
            }

            return true;
        }

        private bool AjustarDatosModulos(string tcDbAlias, string tcBd, ClassAddon toAddon)
        {
            var lcSQL = string.Empty;
            // The comment embeds the current local date and time, so every run writes a different
            // COMENTARIO.
            var lcComentario = "Instalación del addon " + tcDbAlias + "  Fecha: " + DateTime.Now;
            var loInstalado = toAddon.Instalado ? DB.SQLTrue() : DB.SQLFalse();

            // Deleting by NOMBRE and then inserting in one batch leaves a single row per alias.
            // INSTALADO and INSTALL both take toAddon.Instalado, VISIBLE is always true, and
            // REVISION is always '1'.
            lcSQL = "DELETE FROM " + DB.SQLDatabaseReal(Params._Instalar._BdComunes, "MODULOS") +
                    " where NOMBRE = " + DB.SQLString(tcDbAlias) + "; " + Environment.NewLine;

            lcSQL = lcSQL + "INSERT INTO " + DB.SQLDatabaseReal(Params._Instalar._BdComunes, "MODULOS") + Environment.NewLine +
                    " (COMENTARIO, NOM_CONEX, NOMBRE, TABLAS, NOMBRE2, LIBRERIA, CLASE, VISIBLE, INSTALADO, INSTALL, TIPO, BASE, REVISION, SOLUCION, SMALLPROF) " + Environment.NewLine +
                    " VALUES (" + DB.SQLString(lcComentario) + ", " +
                    DB.SQLString(tcBd) + ", " + DB.SQLString(tcDbAlias) + ", " + DB.SQLString(tcBd) + ", " +
                    DB.SQLString(toAddon.Nombre2) + ", " + DB.SQLString(toAddon.Libreria) + ", " + DB.SQLString(toAddon.Clase) + ", " +
                    loInstalado + ", " + loInstalado + ", " + DB.SQLTrue() + ", " +
                    DB.SQLString(toAddon.Tipo) + ", " + DB.SQLString(toAddon.Base) + ", '1', " + DB.SQLString(toAddon.Solucion) + ", " + DB.SQLString(toAddon.Smallprof) + " )";

            DB.SQLExec(lcSQL);

            return true;
        }

        /// <summary>
        /// An empty tcNombre falls back to Nombre2, and negative tnSolucion or tnSmallProf fall
        /// back to the add-on's values. For example, number 12, command "amortiza" and variable
        /// "WNSQLAMORTIZA" build
        /// FPRINCIPAL.MMENU.CANVIARMENUS(12,'AMORTIZA','AMORTIZA','AMORTIZA.HLP' ,WNSQLAMORTIZA).
        /// </summary>
        private bool AjustarDatosPrograms(ClassAddon toAddon, string tcNombre = "", string tcNombreComando = "", string tcVar = "", string tcExe = "", int tnSolucion = -1, int tnSmallProf = -1)
        {
            tcNombre = string.IsNullOrWhiteSpace(tcNombre) ? toAddon.Nombre2 : tcNombre;
            tcNombre = tcNombre.Replace("ò", "ó");  // Para que no haya líos con distintas codificaciones de caracteres para los acentos
            var lcSQL = string.Empty;
            // The number is read before the old row with this name is deleted, so a reinstall gets
            // max+1 instead of reusing its previous number.
            var lnNumero = ObtenerNumeroPrograms();
            var lcComando = "FPRINCIPAL.MMENU.CANVIARMENUS(" + lnNumero + ",'" + tcNombreComando.ToUpper() + "','" +
                            tcNombreComando.ToUpper() + "','" + tcNombreComando.ToUpper() + ".HLP' " + 
                            (!string.IsNullOrWhiteSpace(tcVar)? "," + tcVar : "" ) + ")";
            tnSolucion = tnSolucion < 0 ? toAddon.Solucion : tnSolucion;
            tnSmallProf = tnSmallProf < 0 ? toAddon.Smallprof : tnSmallProf;

            // This must run before the DELETE: a renamed "servicios" row no longer matches the
            // name, so it is kept rather than removed.
            AjustarDatosProgramsBefore(tcNombre);

            lcSQL = "DELETE FROM " + DB.SQLDatabaseReal(Params._Instalar._BdGestion, "PROGRAMS") +
                    " where NOMBRE = " + DB.SQLString(tcNombre) + "; " + Environment.NewLine;

            lcSQL = lcSQL + "INSERT INTO " + DB.SQLDatabaseReal(Params._Instalar._BdGestion, "PROGRAMS") + Environment.NewLine +
                    " (NOMBRE, COMANDO, NUMERO, EXE, SOLUCION, SMALLPROF) " + Environment.NewLine +
                    " VALUES (" + DB.SQLString(tcNombre) + ", " + DB.SQLString(lcComando) + ", " +
                    DB.SQLString(lnNumero) + ", " + DB.SQLString(tcExe) + ", " + DB.SQLString(tnSolucion) + ", " + DB.SQLString(tnSmallProf) + " )";

            DB.SQLExec(lcSQL);

            return true;
        }

        private void AjustarDatosProgramsBefore(string tcNombre)
        {
            // Acts only when the name is exactly "servicios" (any case). It renames existing
            // "servicios" rows whose command contains servicios.hlp to "Servicios (Series)" when a
            // "montajes" row exists, and to "Servicios (Estándar)" otherwise.
            if (string.Compare(tcNombre, "servicios", true) != 0)
            {
                return;
            }

            DB.SQLExec(@"
                    IF EXISTS (SELECT 1 FROM " + DB.SQLDatabaseReal(Params._Instalar._BdGestion, "PROGRAMS") +
                    @" where LOWER(NOMBRE)='servicios') 
                    AND 
                    (EXISTS (SELECT 1 FROM " + DB.SQLDatabaseReal(Params._Instalar._BdGestion, "PROGRAMS") + @" where LOWER(NOMBRE)='montajes'))
                    update  " + DB.SQLDatabaseReal(Params._Instalar._BdGestion, "PROGRAMS") + @" set nombre = 'Servicios (Series)' 
                            where LOWER(NOMBRE)='servicios' and  lower(comando) like '%servicios.hlp%'; 

                    IF EXISTS (SELECT 1 FROM " + DB.SQLDatabaseReal(Params._Instalar._BdGestion, "PROGRAMS") +
                    @" where LOWER(NOMBRE)='servicios') 
                    AND 
                    (not EXISTS (SELECT 1 FROM " + DB.SQLDatabaseReal(Params._Instalar._BdGestion, "PROGRAMS") + @" where LOWER(NOMBRE)='montajes'))
                    update  " + DB.SQLDatabaseReal(Params._Instalar._BdGestion, "PROGRAMS") + @" set nombre = 'Servicios (Estándar)' 
                            where LOWER(NOMBRE)='servicios' and  lower(comando) like '%servicios.hlp%'");
            
        }
        private bool AjustarDatosPrgs(string tcTipo, string tcModulo, string tcInst)
        {
            var lcSQL = string.Empty;
            // Only "INICI" clears the module's existing PRGS rows; any other type appends. The
            // module is uppercased in both statements, so the DELETE and INSERT match.
            if (tcTipo == "INICI")
            {
                lcSQL = "DELETE FROM " + DB.SQLDatabaseReal(Params._Instalar._BdComunes, "PRGS") +
                        " where MODULO = " + DB.SQLString(tcModulo.ToUpper()) + "; " + Environment.NewLine;
            }

            lcSQL = lcSQL + "INSERT INTO " + DB.SQLDatabaseReal(Params._Instalar._BdComunes, "PRGS") + Environment.NewLine +
                    " (TIPO, MODULO, INSTRUCCIO) " + Environment.NewLine +
                    " VALUES (" + DB.SQLString(tcTipo) + ", " + DB.SQLString(tcModulo.ToUpper()) + ", " + DB.SQLString(tcInst) + " )";

            DB.SQLExec(lcSQL);

            return true;
        }

        /// <summary>
        /// Copies only add-on modules whose NOMBRE is not yet in the management MODULOS table;
        /// existing rows are left as they are. A false result comes only from a failed SQLExec, and
        /// AjustarDatosAddon ignores it.
        /// </summary>
        private bool CopiarTablaModulos(string tcBd)
        {
            // Si no existe tabla de Addons se omite, por seguridad
            if (!DB._SQLExisteTabla("MODULOS", tcBd))
            {
                return true;
            }

            var lcSQL = @"
                    INSERT INTO " + DB.SQLDatabaseReal(Params._Instalar._BdGestion, "MODULOS") + @" 
                    (NOMBRE, DESCRIPCIO, FUNCION, EXE)
                    SELECT NOMBRE, DESCRIPCIO, FUNCION, EXE from " + DB.SQLDatabaseReal(tcBd, "MODULOS") + @"
                    WHERE NOMBRE not in (SELECT NOMBRE from " + DB.SQLDatabaseReal(Params._Instalar._BdGestion, "MODULOS") + ")";

            if (!DB.SQLExec(lcSQL))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns MAX(numero)+1 from PROGRAMS, or 1 when the table is empty or the maximum is
        /// NULL. A maximum outside the Int16 range makes Convert.ToInt16 throw an
        /// OverflowException.
        /// </summary>
        private int ObtenerNumeroPrograms()
        {
            var lnNumero = 0;

            var loTable = new DataTable();
            DB.SQLExec("select max(numero) as numero from " + DB.SQLDatabaseReal(Params._Instalar._BdGestion, "PROGRAMS"), ref loTable);
            if (loTable != null && loTable.Rows.Count > 0 && loTable.Rows[0]["numero"] != DBNull.Value)
            {
                lnNumero = Convert.ToInt16(loTable.Rows[0]["numero"]);
            }
            lnNumero++;
            return lnNumero;
        }
    
    }
}
