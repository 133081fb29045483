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
        [Theory]
        [InlineData("InstalarPrivolia.exe", "/INSTALAR|c:\\auto.xml", (int)Program.Rol.Instalacion)]
        [InlineData("InstalarPrivolia_trial_p.exe", "{\"Instalar\":\"ADDON\"}", (int)Program.Rol.Instalacion)]
        [InlineData("ActualizarPrivolia.exe", "c:\\setup|AUTOMATICO|VISIBLE", (int)Program.Rol.Actualizacion)]
        [InlineData("ActualizarPrivolia.exe", "{\"Rutaterminal\":\"c:\\\\t\"}", (int)Program.Rol.Actualizacion)]
        [InlineData("MIGRACION", "", (int)Program.Rol.Migracion)]
        [InlineData("ActualizarPrivolia.exe", "/demo", (int)Program.Rol.Demo)]
        [InlineData("InstalarPrivolia.exe", "/DEMO", (int)Program.Rol.Demo)]
        public void ElArranqueEligeElPapelPorElNombreYLosArgumentos(string tcExe, string tcArgumento, int tnRol)
        {
            Params._AssemblyName = tcExe == "MIGRACION" ? Params._NombreDTSExe + ".exe" : tcExe;
            Assert.Equal((Program.Rol)tnRol, Program._Rol(tcArgumento == "" ? new string[0] : new[] { tcArgumento, "x" }));
            Params._AssemblyName = "";
        }

        [Fact]
        public void ElRelanzamientoTrasAutoactualizarseQuitaElNoUpdate()
        {
            Assert.Equal(new[] { "/INSTALAR|c:\\auto.xml" }, Program._SinNoUpdate(new[] { "noupdate|/INSTALAR|c:\\auto.xml" }, out bool llNoUpdate));
            Assert.True(llNoUpdate);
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
            loDemo._CrearDemo(new[] { lcTerminal, "COMU0001", lcZip });

            Assert.False(File.Exists(lcZip));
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
                Assert.Equal("05:00", RecursosTests.Campo<Utilidades.txtHoras>(loLive, "txtHoraInstala")._Hora);
                RecursosTests.Campo<Utilidades.txtHoras>(loLive, "txtHoraInstala")._Hora = "06:30";
                Params._UpdateInstallTime = "";
                loAvanzada.GetType().GetMethod("InstaladorAvanzada_Leave", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(loAvanzada, new object[] { null, EventArgs.Empty });
                Assert.Equal("06:00", Params._UpdateInstallTime);
            }
            Params._UpdateInstallTime = "04:00";
        }
    }
}
