/*
 * Runs installation flows end to end against a fake layout in a temp folder. The layout has a
 * setup folder with the installer and a terminal subfolder holding the main executable, plus a
 * server folder whose cfgclisrv.xml names COMU0007. The constructor makes the setup folder the
 * working directory, sets unattended mode and the log folder, and Dispose restores these static
 * settings. No SQL Server is reachable, so the server and add-on flows are expected to stop with
 * an error, and the tests check their result file and log.
 */
using System;
using System.ComponentModel;
using System.IO;
using Instalador.Clases;
using Instalador.ClasesInstalar;
using Instalador.Forms;
using Instalador.Servicios;
using Xunit;

namespace Instalador.Tests
{
    [Collection("Estado global")]
    public class InstalacionTests : IDisposable
    {
        private readonly string _cCarpeta = Path.Combine(Path.GetTempPath(), "instalador-inst-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The working directory is saved because the constructor changes it for the whole process,
        /// and Dispose must put it back.
        /// </summary>
        private readonly string _cDirectorio = Environment.CurrentDirectory;

        public InstalacionTests()
        {
            Directory.CreateDirectory(Path.Combine(_cCarpeta, "setup", "terminal"));
            Directory.CreateDirectory(Path.Combine(_cCarpeta, "serv"));
            File.WriteAllText(Path.Combine(_cCarpeta, "setup", "terminal", Params._NombreSage50Exe), "");
            File.WriteAllText(Path.Combine(_cCarpeta, "setup", Params._FicheroInstalarExe), "");
            File.WriteAllText(Path.Combine(_cCarpeta, "serv", "cfgclisrv.xml"), "<VFPData><cfgclisrv><comunes>COMU0007</comunes></cfgclisrv></VFPData>");
            // The working directory becomes the fake setup folder, where the installer and
            // terminal files were just written.
            Environment.CurrentDirectory = Path.Combine(_cCarpeta, "setup");
            Params._AssemblyName = Params._FicheroInstalarExe;
            Params._RutaLogs = Path.Combine(_cCarpeta, "logs");
            // This turns on unattended mode, which the install flows in these tests run under.
            Params._Automatic = true;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = _cDirectorio;
            // An IOException from the delete is ignored, so the static settings below are still
            // reset.
            try
            {
                Directory.Delete(_cCarpeta, true);
            }
            catch (IOException)
            {
            }
            Params._RutaLogs = "";
            Params._Automatic = false;
            Params._Modo = Functions.OpcionInstal.Servidor;
        }

        /// <summary>
        /// Returns the result file's text and passes the log text out. The result file's path is
        /// read from Instalar's _resultFile field.
        /// </summary>
        private string ResultadoYLog(Instalar toInstalar, out string tcLog)
        {
            tcLog = File.ReadAllText(toInstalar._logFile);
            return File.ReadAllText(RecursosTests.Campo<string>(toInstalar, "_resultFile"));
        }

        [Fact]
        public void LaInstalacionDesatendidaDelTerminalDejaSuCarpetaConfigYResultado()
        {
            Params._Modo = Functions.OpcionInstal.Terminal;
            Params._Rutaterminal = Path.Combine(_cCarpeta, "term");
            Params._Rutaservidor = Path.Combine(_cCarpeta, "serv");
            Instalar loInstalar = new Instalar();

            // A terminal install needs no database, so it is expected to succeed and copy the
            // executable into the new folder.
            Assert.True(loInstalar.Start(new BackgroundWorker { WorkerReportsProgress = true }));

            Assert.True(File.Exists(Path.Combine(_cCarpeta, "term", Params._NombreSage50Exe)));
            // The new config.ini takes [COMUNES] from the server's cfgclisrv.xml. [SERVIDOR] is
            // checked with StartsWith because the stored path may gain a trailing separator.
            Assert.Equal("COMU0007", Functions.LeerConfigIni("[COMUNES]", Path.Combine(_cCarpeta, "term"), "config.ini"));
            Assert.StartsWith(Params._Rutaservidor, Functions.LeerConfigIni("[SERVIDOR]", Path.Combine(_cCarpeta, "term"), "config.ini"));
            string lcResultado = ResultadoYLog(loInstalar, out string lcLog);
            // On success the result file reports error 0 and 100 percent.
            Assert.Equal("0", Functions._GetFileLabel(lcResultado, "error"));
            Assert.Equal("100", Functions._GetFileLabel(lcResultado, "porcentage"));
            Assert.Contains("Terminal instalado.", lcLog);
        }

        [Fact]
        public void LaInstalacionDelServidorSeParaEnSqlServerConSuMensaje()
        {
            Params._Modo = Functions.OpcionInstal.Servidor;
            Params._Rutainstall = Path.Combine(_cCarpeta, "inst");
            Instalar loInstalar = new Instalar();

            // A server install stops at the SQL Server requirement. The result file reports error
            // 1, and the log shows the requirements step ran.
            Assert.False(loInstalar.Start(new BackgroundWorker { WorkerReportsProgress = true }));

            Assert.True(loInstalar._ExisteError);
            Assert.True(loInstalar._MsgError.Contains("SQL Server"), loInstalar._MsgError);
            string lcResultado = ResultadoYLog(loInstalar, out string lcLog);
            Assert.Equal("1", Functions._GetFileLabel(lcResultado, "error"));
            Assert.True(lcLog.Contains("Comprobando requisitos mínimos"), lcLog);
            // The server path is derived from the install folder even though the install failed.
            Assert.True(Params._Rutaservidor.Contains(Path.Combine(_cCarpeta, "inst")), Params._Rutaservidor);
        }

        [Fact]
        public void ElJsonDeAddonsEligeElModoYLasCarpetas()
        {
            // The installer takes one JSON argument. "ADDON" selects add-on mode, the two paths
            // set the folders, and "N" turns off visible unattended mode.
            string lcJson = "{\"Instalar\":\"ADDON\",\"Rutaservidor\":\"" + Path.Combine(_cCarpeta, "serv") + "\",\"Rutaterminal\":\"" + Path.Combine(_cCarpeta, "term") + "\",\"Visible\":\"N\"}";
            using (frmInstaladorAsistente loAsistente = new frmInstaladorAsistente(new[] { lcJson }))
            {
                Assert.Equal(Functions.OpcionInstal.Addon, Params._Modo);
                Assert.True(Params._Automatic);
                Assert.False(Params._AutomaticVisible);
                // The paths are compared in uppercase so that a change in letter case does not
                // fail the test.
                Assert.Equal(Path.Combine(_cCarpeta, "serv").ToUpper(), Params._Rutaservidor.ToUpper());
                Assert.Equal(Path.Combine(_cCarpeta, "term").ToUpper(), Params._Rutaterminal.ToUpper());
            }
            // Dispose does not reset this flag, so the test restores it here.
            Params._AutomaticVisible = true;
        }

        [Fact]
        public void ElServidorDerivaLosNombresDelGrupo()
        {
            InstalarServer loServer = new InstalarServer();
            // For group "0003" and year 2026, the commons database becomes COMU0003 and the
            // management database is the year followed by the group (20260003). The year closes on
            // December 31.
            loServer._PrepararGrupo("0003", 2026);

            Assert.Equal("COMU0003", Params._Instalar._BdComunes);
            Assert.Equal("20260003", Params._Instalar._BdGestion);
            Assert.Equal(new DateTime(2026, 12, 31), Params._Instalar._FechaFinEjer);
            // A group database name is uppercased and gets the group code appended, except
            // ZALLAVIASYS, which is kept as is.
            Assert.Equal("TPV0003", loServer._NombreBdGrupo("tpv", "0003", "2026"));
            Assert.Equal("ZALLAVIASYS", loServer._NombreBdGrupo("ZALLAVIASYS", "0003", "2026"));

            // The written cfgclisrv.xml must give back COMU0003 when read, and it must not contain
            // the password as plain text.
            Assert.True(loServer._GuardarCfgCliSrv(_cCarpeta, "COMU0003", "Privolia", "clave", "PC\\INSTANCIA"));
            main_s50._Conectar_CfgCliSrv(_cCarpeta, ref _cComunes);
            Assert.Equal("COMU0003", _cComunes);
            string lcXml = File.ReadAllText(Path.Combine(_cCarpeta, "cfgclisrv.xml"));
            Assert.Contains("<comunes>COMU0003</comunes>", lcXml);
            Assert.DoesNotContain("clave", lcXml);
        }

        [Fact]
        public void ElGrupoNuevoTomaElEjercicioDelPaquete()
        {
            string lcPaquete = Path.Combine(_cCarpeta, "paquete");
            Directory.CreateDirectory(lcPaquete);
            Directory.CreateDirectory(Path.Combine(_cCarpeta, "setup", "servidor"));
            Directory.CreateDirectory(Path.Combine(_cCarpeta, "setup", "datos"));
            // The package's copy file sets EJERCICIO=2024 and GESTION=20240001. The package is
            // zipped into setup\datos\backup.zip, next to an empty backup file.
            File.WriteAllText(Path.Combine(lcPaquete, InstalarBase._FicheroCopia), "[CONFIG]\r\nEJERCICIO=2024\r\nGESTION=20240001\r\n");
            File.WriteAllText(Path.Combine(lcPaquete, "20240001.bak"), "");
            new ICSharpCode.SharpZipLib.Zip.FastZip().CreateZip(Path.Combine(_cCarpeta, "setup", "datos", "backup.zip"), lcPaquete, false, null);
            Params._Rutainstall = Path.Combine(_cCarpeta, "setup");
            Params._Rutaservidor = Path.Combine(_cCarpeta, "serv");

            // The install fails without SQL Server, but only after it has taken the year from the
            // package and derived the management database from that year and the group.
            Assert.False(new InstalarServer()._InstalServer());

            Assert.Equal("2024", Params._Instalar._EjerNuevo);
            Assert.Equal("2024" + Params._Instalar._GrupoEmpresa, Params._Instalar._BdGestion);
        }

        [Fact]
        public void ElRegistroDeInstalablesGuardaLoQueNoSeHaInstalado()
        {
            Directory.CreateDirectory(Path.Combine(_cCarpeta, "setup", "version"));
            Directory.CreateDirectory(Path.Combine(_cCarpeta, "serv", "version"));
            // The new installable is in the setup folder and is listed in setup\version. The
            // server's registry already lists servicio.exe and nuevo.exe.
            File.WriteAllText(Path.Combine(_cCarpeta, "setup", "nuevo.exe"), "x");
            File.WriteAllText(Path.Combine(_cCarpeta, "setup", "version", VerificarInstalables._FicheroInstalables), "[{\"NombreEXE\":\"nuevo.exe\",\"InstalarEn\":\"SERVIDOR\"}]");
            string lcRegistro = Path.Combine(_cCarpeta, "serv", "version", VerificarInstalables._FicheroInstalables);
            File.WriteAllText(lcRegistro, "[{\"NombreEXE\":\"servicio.exe\",\"InstalarEn\":\"SERVIDOR\"},{\"NombreEXE\":\"nuevo.exe\",\"InstalarEn\":\"SERVIDOR\"}]");
            Params._Rutainstall = Path.Combine(_cCarpeta, "setup");
            Params._Rutaservidor = Path.Combine(_cCarpeta, "serv");
            VerificarInstalables loInstalables = new VerificarInstalables(TipoActualizacion.Total);

            // After install and registry update, servicio.exe must still be listed, nuevo.exe must
            // appear only once, and the checksum of the copied file must be stored.
            Assert.True(loInstalables._Instalar() && loInstalables._UpdateSageSYS());

            string lcJson = File.ReadAllText(lcRegistro);
            Assert.Contains("servicio.exe", lcJson);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(lcJson, "nuevo.exe"));
            Assert.Contains(VerificarInstalables._Checksum(Path.Combine(_cCarpeta, "serv", "nuevo.exe")), lcJson);
        }

        [Fact]
        public void LaInstalacionDeAddonsFallidaQuedaComoFallida()
        {
            Params._Modo = Functions.OpcionInstal.Addon;
            Params._Rutaservidor = Path.Combine(_cCarpeta, "serv");
            Params._Rutaterminal = Path.Combine(_cCarpeta, "term");
            Instalar loInstalar = new Instalar();

            // An add-on install with no reachable database must fail, reporting error 1 and a
            // "could not connect" message in the result file.
            Assert.False(loInstalar.Start(new BackgroundWorker { WorkerReportsProgress = true }));

            Assert.True(loInstalar._ExisteError);
            string lcResultado = ResultadoYLog(loInstalar, out string lcLog);
            Assert.Equal("1", Functions._GetFileLabel(lcResultado, "error"));
            Assert.Contains("No se ha podido conectar", Functions._GetFileLabel(lcResultado, "mensaje"));
        }

        /// <summary>
        /// This field receives the commons name that _Conectar_CfgCliSrv returns through its ref
        /// parameter.
        /// </summary>
        private string _cComunes = "";
    }
}
