/*
 * Tests the static Functions helpers: config.ini labels, version numbers, install path checks, the
 * license check, reading install type and flavor from the installer's file name, the result XML
 * file, the password cipher, the log, and code and account numbering. Each test gets a fresh temp
 * folder. Dispose deletes it and clears Params._AssemblyName, which the installer-name theory
 * sets.
 */
using System;
using System.IO;
using Instalador.Clases;
using Xunit;

namespace Instalador.Tests
{
    [Collection("Estado global")]
    public class FunctionsTests : IDisposable
    {
        private readonly string _cCarpeta = Path.Combine(Path.GetTempPath(), "instalador-tests-" + Guid.NewGuid().ToString("N"));

        public FunctionsTests()
        {
            Directory.CreateDirectory(_cCarpeta);
        }

        public void Dispose()
        {
            Directory.Delete(_cCarpeta, true);
            Params._AssemblyName = "";
        }

        [Fact]
        public void ConfigIniGuardaYLeeEtiquetasEnElFormatoDeLosFicheros()
        {
            // Each config.ini line is a label followed directly by its value, with no separator.
            File.WriteAllLines(Path.Combine(_cCarpeta, "config.ini"), new[] { "[SERVIDOR]c:\\Privolia\\Sage50Serv", "[COMUNES]COMU0001" });

            // Label lookup ignores case. A missing label or a missing file both give an empty
            // string.
            Assert.Equal("COMU0001", Functions.LeerConfigIni("[comunes]", _cCarpeta, "config.ini"));
            Assert.Equal("", Functions.LeerConfigIni("[ACT_FTP]", _cCarpeta, "config.ini"));
            Assert.Equal("", Functions.LeerConfigIni("[COMUNES]", _cCarpeta, "noexiste.ini"));

            // Saving an existing label rewrites its line in place, and saving a new label appends
            // it at the end, as the line order checked below shows.
            Assert.True(Functions.GuardarConfigIni("[COMUNES]", "COMU0002", _cCarpeta, "config.ini"));
            Assert.True(Functions.GuardarConfigIni("[FTP_LIBRERIAS]", "2026", _cCarpeta, "config.ini"));
            Assert.Equal(new[] { "[SERVIDOR]c:\\Privolia\\Sage50Serv", "[COMUNES]COMU0002", "[FTP_LIBRERIAS]2026" }, File.ReadAllLines(Path.Combine(_cCarpeta, "config.ini")));
            Assert.Equal("0002", Functions.LeerConfigIni("[COMUNES]", _cCarpeta, "config.ini").Substring(4));
        }

        [Fact]
        public void LasEtiquetasDeRutaExigenQueLaCarpetaExista()
        {
            File.WriteAllLines(Path.Combine(_cCarpeta, "config.ini"), new[] { "[SERVIDOR]" + _cCarpeta, "[SERVIDOR_2]/no/existe", "[ACT_COPIASEG]NO" });
            string lcValor = "";

            // With the folder check on, the value must be an existing folder and comes back with a
            // trailing backslash. A path that does not exist returns false. With the check off,
            // the raw value is returned.
            Assert.True(Functions._GetLabelConfig(_cCarpeta, "[SERVIDOR]", true, ref lcValor));
            Assert.Equal(_cCarpeta + "\\", lcValor);
            Assert.False(Functions._GetLabelConfig(_cCarpeta, "[SERVIDOR_2]", true, ref lcValor));
            Assert.True(Functions._GetLabelConfig(_cCarpeta, "[ACT_COPIASEG]", false, ref lcValor));
            Assert.Equal("NO", lcValor);
        }

        [Fact]
        public void VersionesPorPartesYOrdenables()
        {
            // Parts are counted from zero, so part 1 of "2024.7850.1" is 7850. A missing part or a
            // null version gives 0.
            Assert.Equal(7850, Functions._GetVersionPart("2024.7850.1", 1));
            Assert.Equal(0, Functions._GetVersionPart("2024", 3));
            Assert.Equal(0, Functions._GetVersionPart(null, 0));
            // Parts are compared as numbers, so 12 beats 9 even though "12" sorts before "9" as
            // text. The first part outweighs the rest: 2024.1.0 ranks above 50.7800.999.
            Assert.True(Functions._ConvertVersionToNumber("50.7800.12") > Functions._ConvertVersionToNumber("50.7800.9"));
            Assert.True(Functions._ConvertVersionToNumber("2024.1.0") > Functions._ConvertVersionToNumber("50.7800.999"));
        }

        [Fact]
        public void RutasDeInstalacionServidorTerminalYCd()
        {
            // An install path must be non-empty and rooted, and it cannot be the bare drive root.
            Assert.False(Functions._CheckRutaInstall(""));
            Assert.False(Functions._CheckRutaInstall("Privolia"));
            Assert.False(Functions._CheckRutaInstall("c:\\"));
            Assert.True(Functions._CheckRutaInstall("c:\\Privolia\\"));
            Assert.True(Functions._CheckRutaTerminal("d:\\Privolia\\Sage50Term", true));

            // The folder counts as install media only once it holds the main executable inside a
            // "terminal" subfolder.
            Assert.False(Functions._EsRutaCd(_cCarpeta));
            Directory.CreateDirectory(Path.Combine(_cCarpeta, "terminal"));
            File.WriteAllText(Path.Combine(_cCarpeta, "terminal", Params._NombreSage50Exe), "");
            Assert.True(Functions._EsRutaCd(_cCarpeta));

            // A terminal folder fails with no executable and passes once both the executable and a
            // config.ini with a [SERVIDOR] line exist.
            Assert.False(Functions._CheckRutaTerminal(_cCarpeta, false));
            File.WriteAllText(Path.Combine(_cCarpeta, Params._NombreSage50Exe), "");
            File.WriteAllText(Path.Combine(_cCarpeta, "config.ini"), "[SERVIDOR]x");
            Assert.True(Functions._CheckRutaTerminal(_cCarpeta, false));

            // A server folder is accepted once CFGCLISRV.XML is present.
            Assert.False(Functions._CheckRutaServidor(_cCarpeta));
            File.WriteAllText(Path.Combine(_cCarpeta, "CFGCLISRV.XML"), "<VFPData/>");
            Assert.True(Functions._CheckRutaServidor(_cCarpeta));
        }

        [Fact]
        public void NingunNumeroDeLicenciaPasaLaComprobacion()
        {
            // A malformed number fails with one message. A well-formed number, even with spaces
            // and lowercase letters, gets past that first check but still fails with a different
            // message.
            Assert.False(Functions._CheckLicencia("SZ12"));
            Assert.Equal("El número de licencia no es correcto.", Functions._MsgError);
            Assert.False(Functions._CheckLicencia(" sy12345678 "));
            Assert.Equal("No se ha podido validar el número de licencia.", Functions._MsgError);
        }

        [Theory]
        [InlineData("InstalarPrivolia.exe", Functions.TipoInstal.Normal, Functions.OpcionSabor.No)]
        [InlineData("InstalarPrivolia_trial_a.exe", Functions.TipoInstal.Trial, Functions.OpcionSabor.Asesor)]
        [InlineData("InstalarPrivolia_trial_s.exe", Functions.TipoInstal.Trial, Functions.OpcionSabor.Standard)]
        [InlineData("InstalarPrivolia_trialpartner_e.exe", Functions.TipoInstal.TrialPartner, Functions.OpcionSabor.Essential)]
        public void ElNombreDelInstaladorDaElTipoYElSabor(string tcExe, Functions.TipoInstal teTipo, Functions.OpcionSabor teSabor)
        {
            // The name suffix sets the type ("_trial" or "_trialpartner", none means Normal), and
            // the final letter a, s or e sets the flavor. Any non-Normal type counts as a trial.
            Params._AssemblyName = tcExe;
            Assert.Equal(teTipo, Functions._GetTypeInstal());
            Assert.Equal(teSabor, Functions._GetSaborInstal());
            Assert.Equal(teTipo != Functions.TipoInstal.Normal, Functions._EsInstalacionTrial());
        }

        [Fact]
        public void ElFicheroDeResultadoSeEscribeYSeLee()
        {
            string lcFile = Path.Combine(_cCarpeta, "sub", "instalar.xml");
            // The "sub" folder does not exist yet, so creating the file must also create its
            // folder. Text with <, > and & must come back unchanged through the XML label reader.
            Assert.True(Functions._CrearFicheroResultado(lcFile, "Instalando <terminal> & más", "45", "", ""));
            string lcTexto = Functions._ReadFile(lcFile);
            Assert.Equal("Instalando <terminal> & más", Functions._GetFileLabel(lcTexto, "proceso"));
            Assert.Equal("45", Functions._GetFileLabel(lcTexto, "porcentage"));
            // Text that is not XML gives an empty label instead of an error.
            Assert.Equal("", Functions._GetFileLabel("no es xml", "proceso"));
        }

        [Fact]
        public void ElCifradoDeContrasenasEsSimetrico()
        {
            // Applying _Encripta twice with the same key restores the input, so the same call both
            // encrypts and decrypts. Trim removes the 15-character padding.
            string lcCifrado = Functions._Encripta("secreto".PadRight(15), "<encryption-key>");
            Assert.NotEqual("secreto".PadRight(15), lcCifrado);
            Assert.Equal("secreto", Functions._Encripta(lcCifrado, "<encryption-key>").Trim());
        }

        [Fact]
        public void ElLogGuardaLasLineasYLosAvisos()
        {
            string lcLog = Functions._GetFileLog(_cCarpeta, "prueba");
            // The message list is cleared first, so the Single assertion counts only the warning
            // logged here.
            GestionMensajes._ClearMensajes();
            Functions._SaveLog(lcLog, "[CONFIG]", false, false);
            // A logged warning is written as a line ending in "AVISO: " plus its text, and it is
            // also added to the message list. The plain line above is not.
            Functions._SaveLog(lcLog, "falta el fichero", false, true, eTiposAviso.Aviso);

            string[] laLineas = File.ReadAllLines(lcLog);
            Assert.Equal("[CONFIG]", laLineas[0]);
            Assert.EndsWith("AVISO: falta el fichero", laLineas[1]);
            Assert.Single(GestionMensajes._ListaMensajes);
        }

        [Fact]
        public void CodigosYCuentas()
        {
            // Incrementing runs through digits and then uppercase letters: 009 becomes 00A, and
            // 00Z carries into the next position to give 010.
            Assert.Equal("002", Functions._SumarCarRecursivo("001"));
            Assert.Equal("00A", Functions._SumarCarRecursivo("009"));
            Assert.Equal("010", Functions._SumarCarRecursivo("00Z"));
            // Four zeros are added between the leading 43 and the trailing 1, which brings the
            // 8-digit account to 12 digits.
            Assert.Equal("430000000001", Functions._CuentaRellenarConCeros("43000001", 12));
        }
    }
}
