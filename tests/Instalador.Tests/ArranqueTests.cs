/*
 * Tests of program startup. They cover role parsing and a demo run through Main that writes its
 * log, removing the noupdate marker from relaunch arguments, a demo that stops at the server
 * connection, and the advanced page that loads and saves the update schedule in Params. The class
 * shares the same serialized collection as the other tests that change Params, and it puts back
 * the values it changed.
 */
using System;
using System.IO;
using System.Linq;
using Instalador.Clases;
using Instalador.UserControls;
using Xunit;

namespace Instalador.Tests
{
    [Collection("Estado global")]
    public class ArranqueTests
    {
        [Fact]
        public void DemoSinArgumentosLlegaASuMensajeDesdeElArranque()
        {
            Assert.Equal(Program.Rol.Demo, Program._Rol(new[] { "/demo" }));
            // Main is private and static, so it is invoked by reflection with a single demo
            // argument and nothing else.
            typeof(Program).GetMethod("Main", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { new[] { "/DEMO" } });
            // The newest ProcesDemo_*.txt in the demo log folder under the temp path is taken as
            // the log of this run.
            string lcLog = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "Sage50demo")).GetFiles("ProcesDemo_*.txt").OrderBy(x => x.LastWriteTimeUtc).Last().FullName;
            Assert.Contains("No existen parámetros", File.ReadAllText(lcLog));
            // The assembly name is cleared so later tests in the collection start from an empty
            // value.
            Params._AssemblyName = "";
        }

        [Fact]
        public void ElRelanzamientoTrasAutoactualizarseQuitaElNoUpdate()
        {
            // The noupdate token is dropped from the '|'-joined first argument and the rest is
            // kept: "noupdate|/INSTALAR|c:\auto.xml" becomes "/INSTALAR|c:\auto.xml", and the flag
            // comes back true.
            Assert.Equal(new[] { "/INSTALAR|c:\\auto.xml" }, Program._SinNoUpdate(new[] { "noupdate|/INSTALAR|c:\\auto.xml" }, out bool llNoUpdate));
            Assert.True(llNoUpdate);
            // An argument that holds only noupdate leaves no arguments at all; arguments without
            // the token pass through unchanged, and the flag is false.
            Assert.Empty(Program._SinNoUpdate(new[] { "noupdate" }, out llNoUpdate));
            Assert.Equal(new[] { "c:\\setup|AUTOMATICO" }, Program._SinNoUpdate(new[] { "c:\\setup|AUTOMATICO" }, out llNoUpdate));
            Assert.False(llNoUpdate);
        }

        [Fact]
        public void LaDemoSinServidorSeParaEnLaConexionConSuLog()
        {
            string lcTerminal = Path.Combine(Path.GetTempPath(), "instalador-demo-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(lcTerminal);
            File.WriteAllText(Path.Combine(lcTerminal, "config.ini"), "[SERVIDOR]" + lcTerminal + "\n[COMUNES]COMU0001\n");
            File.WriteAllText(Path.Combine(lcTerminal, "cfgclisrv.xml"), "<VFPData><cfgclisrv><comunes>COMU0001</comunes><user>u</user><password>p</password><ip>127.0.0.1,1</ip></cfgclisrv></VFPData>");
            string lcZip = Path.Combine(lcTerminal, "backup.zip");

            Demo loDemo = new Demo();
            // The arguments are the terminal folder, the common database name and the backup zip
            // path.
            loDemo._CrearDemo(new[] { lcTerminal, "COMU0001", lcZip });

            Assert.False(File.Exists(lcZip));
            // The demo's private _logFile field is read to find its log, which must mention the
            // connection.
            Assert.Contains("conexión", File.ReadAllText(RecursosTests.Campo<string>(loDemo, "_logFile")));
            Directory.Delete(lcTerminal, true);
        }

        [Fact]
        public void ElCalendarioDeActualizacionSeCargaYSeGuardaDesdeLaSubpaginaAvanzada()
        {
            Params._UpdateInstallTime = "05:00";
            using (InstaladorAvanzada loAvanzada = new InstaladorAvanzada())
            {
                LiveUpdate loLive = RecursosTests.Campo<LiveUpdate>(loAvanzada, "liveUpdate");
                // The schedule shown comes from Params._UpdateInstallTime when the advanced page
                // is built.
                Assert.Equal("05:00", RecursosTests.Campo<Utilidades.txtHoras>(loLive, "txtHoraInstala")._Hora);
                // The hour box keeps only the hour: "06:30" is stored as "06:00".
                RecursosTests.Campo<Utilidades.txtHoras>(loLive, "txtHoraInstala")._Hora = "06:30";
                RecursosTests.Campo<System.Windows.Forms.ComboBox>(loLive, "cmbTipoActua").SelectedValue = "Manual";
                Params._UpdateInstallTime = "";
                // The page's Leave handler is run directly; it writes the chosen hour back into
                // Params, which was cleared beforehand so the write is visible.
                loAvanzada.GetType().GetMethod("InstaladorAvanzada_Leave", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(loAvanzada, new object[] { null, EventArgs.Empty });
                Assert.Equal("06:00", Params._UpdateInstallTime);
                // With Manual chosen, the scheduled task arguments start with /Delete.
                Assert.StartsWith("/Delete", new Instalador.Servicios.LiveUpdate()._ArgumentosTarea());
            }
            // The mode and install time are put back so later tests see the automatic schedule
            // again.
            Params._UpdateModo = "Automatic";
            Params._UpdateInstallTime = "04:00";
        }
    }
}
