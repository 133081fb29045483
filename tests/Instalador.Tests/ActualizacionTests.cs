/*
 * Tests for the update logic that read and write the static Params settings. The collection
 * attribute keeps them from running alongside other classes that share that state. Each test gets
 * a fresh temporary terminal folder from the constructor, sets the source and target versions it
 * needs, and checks which additional processes Actualizar selects, how versions are ordered, how
 * table copies and failed attempts are recorded, and how loading fails without a server. Dispose
 * removes the folder and clears the versions and assembly name again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Instalador.Clases;
using Instalador.Interfaces;
using Xunit;

namespace Instalador.Tests
{
    /// <summary>
    /// xUnit runs classes in the same collection one after another, which these tests need because
    /// they all change the same static Params fields.
    /// </summary>
    [Collection("Estado global")]
    public class ActualizacionTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder under the
        /// temp path.
        /// </summary>
        private readonly string _cTerminal = Path.Combine(Path.GetTempPath(), "instalador-act-" + Guid.NewGuid().ToString("N"));

        public ActualizacionTests()
        {
            Directory.CreateDirectory(_cTerminal);
            Params._Rutaterminal = _cTerminal;
            // The assembly name decides which family of processes is chosen: the migration test
            // switches it to the DTS executable and gets DTS processes instead of Version ones.
            Params._AssemblyName = Params._FicheroActualizaExe;
        }

        public void Dispose()
        {
            // Deleting recursively removes any config files a test wrote; clearing the versions
            // keeps later tests in the collection from inheriting them.
            Directory.Delete(_cTerminal, true);
            Params._AssemblyName = "";
            Params._versionInstalacion = "";
            Params._versionCd = "";
        }

        [Fact]
        public void SoloCorrenLosProcesosDeLasVersionesQueSeSaltanEnOrden()
        {
            // From 7780.4 to 7850.0 the expected Version processes are 7790 through 7850: the
            // installed 7780 is left out and the target 7850 is included.
            Params._versionInstalacion = "50.7780.4";
            Params._versionCd = "50.7850.0";

            List<IProcesoAdicional> loProcesos = Actualizar._ProcesosAdicionales(TipoProcesoAdicional.PostProceso);

            Assert.Equal(new[] { "ProcesoAsientosPredefinidos", "Version7790", "Version7800", "Version7820", "Version7840", "Version7850" }, loProcesos.Select(x => x._Nombre));
            // _Version holds only the middle number of the version, without the leading "50.".
            Assert.Equal("7840", loProcesos.Single(x => x._Nombre == "Version7840")._Version);
            Assert.Empty(Actualizar._ProcesosAdicionales(TipoProcesoAdicional.PreProceso));

            // Sin SQL Server los pasos de gestión de la 7760 fallan, y el proceso con ellos; la acción Addon de la 7780 no tiene pasos.
            Assert.False(new Instalador.ProcesosAdicionales.Version7760()._Execute(new InfoGrupo { _EjercicioActual = new InfoBd { _bd = "GEST0001" } }, AccionProcesoAdicional.Gestion));
            Assert.True(new Instalador.ProcesosAdicionales.Version7780()._Execute(new InfoGrupo(), AccionProcesoAdicional.Addon));
        }

        [Fact]
        public void AlMigrarEntranLosProcesosDeLaMigracionPrimeroLosDeMenorOrden()
        {
            Params._AssemblyName = Params._NombreDTSExe + ".exe";
            Params._versionInstalacion = "50.7870.0";
            Params._versionCd = "50.7870.0";

            List<IProcesoAdicional> loProcesos = Actualizar._ProcesosAdicionales(TipoProcesoAdicional.PostProceso);

            // Processes come sorted by _Orden, so the one with -10 comes before everything else.
            Assert.Equal("ProcesoDTSPostDivisas", loProcesos[0]._Nombre);
            Assert.Equal(-10, loProcesos[0]._Orden);
            Assert.Contains(loProcesos, x => x._Nombre == "ProcesoDTSMultidivisaCompras");
            Assert.DoesNotContain(loProcesos, x => x._Nombre.StartsWith("Version"));
        }

        [Fact]
        public void UnaVersion2026VaDetrasDeTodasLas50()
        {
            // A 2026 release ranks above every 50.x version, so going from 50.7700 to 2026.1 still
            // passes through Version7870.
            Params._versionInstalacion = "50.7700.0.0";
            Params._versionCd = "2026.1.0.0";
            Assert.Contains(Actualizar._ProcesosAdicionales(TipoProcesoAdicional.PostProceso), x => x._Nombre == "Version7870");

            Params._versionInstalacion = "2026.1.0.0";
            Params._versionCd = "2026.2.0.0";
            // Between two 2026 releases no Version process is selected, and an installed 2026.1 is
            // not lower than 7830.
            Assert.DoesNotContain(Actualizar._ProcesosAdicionales(TipoProcesoAdicional.PostProceso), x => x._Nombre.StartsWith("Version"));
            Assert.False(Functions._IsVersionLower(7830));
        }

        [Fact]
        public void UnPaqueteDescargadoQueNoEsUnSoporteParaLaActualizacion()
        {
            Params._Origen = TipoOrigen.Internet;
            Actualizar loActualizar = new Actualizar();

            // ObtenerPaquete is private, so it is called by reflection; with Internet as the
            // origin it must return false and leave the download message in _MsgError.
            Assert.False((bool)typeof(Actualizar).GetMethod("ObtenerPaquete", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(loActualizar, null));
            Assert.Equal("No se ha podido descargar la actualización.", loActualizar._MsgError);
        }

        [Fact]
        public void CadaPasadaCopiaSusTablasYSoloQuedanRegistradasLasCopiadasSinIncidencia()
        {
            InfoBd loBd = new InfoBd { _bd = "COMU0001", _tipo = TipoBd.Comunes };
            loBd._listTablasCambios = new[] { "opcesp", "menu50", "listados", "clientes" }.Select(x => new Tabla("COMU0001", x, false, false, true, false)).ToList();
            Actualizar loActualizar = new Actualizar();
            List<string> loCopiadas = new List<string>();
            // The table name is the sixth word of the progress text: in "Copiando contenido de la
            // tabla opcesp" index 5 is "opcesp".
            loActualizar._Progreso += x => { if (x._Progreso.StartsWith("Copiando contenido de la tabla ")) loCopiadas.Add(x._Progreso.Split(' ')[5]); };

            // Sin SQL Server cada copia acaba en incidencia; clientes no es de ninguna pasada.
            Assert.Empty(loActualizar._CopiarTablasCambiadas(loBd, "COMU0001_ACT", new InfoGrupo { _ComunesInfo = loBd }));
            // The names arrive in the order of the passes, and clientes never shows up.
            Assert.Equal(new[] { "opcesp", "menu50", "listados" }, loCopiadas);

            System.Data.DataTable loActTables = new System.Data.DataTable();
            loActTables.Columns.Add("dbreal");
            loActTables.Columns.Add("tabla");
            foreach (string lcColumna in new[] { "estructura", "indices", "contenido", "nueva" })
            {
                loActTables.Columns.Add(lcColumna, typeof(bool));
            }
            loActTables.Columns.Add("new_modified", typeof(DateTime));
            // A DataTable shaped like the row Tabla reads; a DBNull in new_modified comes back as
            // DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, new Tabla(loActTables.Rows.Add("COMU0001", "opcesp", false, false, true, false, DBNull.Value))._NewModified);
        }

        [Fact]
        public void LosIntentosFallidosSeCuentanHastaQueUnaActualizacionSaleBien()
        {
            GestionResultados loResultados = new GestionResultados();
            // Each false result adds one attempt (three give 3), and a single true result sets the
            // count back to 0.
            Assert.Equal(0, loResultados._ObtenerIntentos());
            loResultados._GuardarResultado(false);
            loResultados._GuardarResultado(false);
            loResultados._GuardarResultado(false);
            Assert.Equal(3, loResultados._ObtenerIntentos());
            loResultados._GuardarResultado(true);
            Assert.Equal(0, loResultados._ObtenerIntentos());
        }

        [Theory]
        [InlineData("50.7740.2", true)]
        [InlineData("50.7740.3", false)]
        [InlineData("50.7850.1", false)]
        [InlineData("", false)]
        public void LasInstalacionesAnterioresALa7740_3PasanPorLa7800(string tcVersion, bool tlAnterior)
        {
            // 50.7740.2 is the last version that counts as earlier; 50.7740.3 and anything later
            // do not, and an empty version never does.
            Assert.Equal(tlAnterior, NoCompatible._VersionAnterior(tcVersion));
        }

        [Theory]
        [InlineData("2026.1.0.5", "2026.1.0.6", true)]
        [InlineData("2026.1.2.0", "2026.2.0.0", true)]
        [InlineData("2026.2.0.0", "2026.1.9.9", false)]
        [InlineData("2026.1.0.5", "2026.1.0.5", false)]
        [InlineData("50.7870.1.0", "2026.1.0.0", true)]
        public void LaAutoactualizacionSoloBajaUnaVersionMasNueva(string tcLocal, string tcServidor, bool tlNueva)
        {
            System.Reflection.MethodInfo loComparar = typeof(Update).GetMethod("CompareVersion", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // CompareVersion is declared on Update and called on an UpdateActualizador, taking
            // both versions already split into string parts; it returns true only when the server
            // is strictly newer, comparing part by part, so 2026.1.9.9 is not newer than
            // 2026.2.0.0.
            Assert.Equal(tlNueva, loComparar.Invoke(new UpdateActualizador(), new object[] { tcLocal.Split('.'), tcServidor.Split('.') }));
        }

        [Fact]
        public void SinConexionLaCargaFallaConSuMotivo()
        {
            // config.ini points the server at the test folder, and cfgclisrv.xml gives a SQL
            // Server address on port 1 of the local machine, where the connection is expected to
            // fail.
            File.WriteAllText(Path.Combine(_cTerminal, "config.ini"), "[SERVIDOR]" + _cTerminal + "\n[COMUNES]COMU0001\n");
            File.WriteAllText(Path.Combine(_cTerminal, "cfgclisrv.xml"), "<VFPData><cfgclisrv><comunes>COMU0001</comunes><user>Privolia</user><password>x</password><ip>127.0.0.1,1</ip></cfgclisrv></VFPData>");
            Params._Rutaservidor = _cTerminal;

            Assert.False(new Actualizar()._CargarInformacion());
            // The reason for the failure is read from main_s50._ErrorString, not from the
            // Actualizar instance.
            Assert.Equal("No ha sido posible realizar la conexión con el servidor de datos.", main_s50._ErrorString);
        }
    }
}
