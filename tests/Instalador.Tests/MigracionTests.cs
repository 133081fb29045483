/*
 * Tests for the migration validation run against a throwaway old installation in a temp folder.
 * The constructor builds a server folder with a CFGCLISRV.XML and a PRGS_MOD screen, plus a
 * terminal folder with config.ini and an executable. It then points the static Params paths there
 * and opens a DB connection, so each test starts from the same global state. The tests cover the
 * controller's full validation pass, the grid page that lists and filters results, how errors and
 * warnings block validation, and the CSV exporter's per-type formatting.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Instalador.Clases;
using Xunit;

namespace Instalador.Tests
{
    /// <summary>
    /// The tests rewrite static Params and the shared DB connection, so this xUnit collection name
    /// stops them running in parallel with other classes in the same collection.
    /// </summary>
    [Collection("Estado global")]
    public class MigracionTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder under the
        /// system temp path.
        /// </summary>
        private readonly string _cCarpeta = Path.Combine(Path.GetTempPath(), "instalador-dts-" + Guid.NewGuid().ToString("N"));

        public MigracionTests()
        {
            string lcServidor = Path.Combine(_cCarpeta, "servidor");
            string lcTerminal = Path.Combine(_cCarpeta, "terminal");
            Directory.CreateDirectory(Path.Combine(lcServidor, "PRGS_MOD"));
            Directory.CreateDirectory(lcTerminal);
            File.WriteAllText(Path.Combine(lcServidor, "CFGCLISRV.XML"), "<VFPData><cfgclisrv><comunes>COMU0001</comunes><ip>127.0.0.1,1</ip><user>u</user><password>p</password></cfgclisrv></VFPData>");
            File.WriteAllText(Path.Combine(lcServidor, "PRGS_MOD", "pantalla.scx"), "");
            // Each section header is followed by its value on the same line: the server path, then
            // the common database name that also appears in the XML.
            File.WriteAllText(Path.Combine(lcTerminal, "config.ini"), "[SERVIDOR]" + lcServidor + "\n[COMUNES]COMU0001\n");
            File.WriteAllText(Path.Combine(lcTerminal, "zallavia.exe"), "");
            Params._Rutaservidor = lcServidor;
            Params._Rutaterminal = lcTerminal;
            // Cleared so group details left by an earlier test don't leak into this one.
            Params._GruposDetalle = new List<GrupoDetalle>();
            DB.SQLConnect("127.0.0.1,1", "sa", "x", "", "master");
        }

        public void Dispose()
        {
            // Recursive delete, because the tests add subfolders and files inside the root folder.
            Directory.Delete(_cCarpeta, true);
        }

        [Fact]
        public void LaValidacionRecorreTodasLasComprobacionesSobreLaInstalacionAntigua()
        {
            ProcesosActuaDTSController loControlador = new ProcesosActuaDTSController();

            // A pending PRGS_MOD screen is on disk, so the run must fail.
            Assert.False(loControlador._Execute());

            Assert.Equal("COMU0001", loControlador._cBdComunes);
            Assert.Contains(loControlador._EstadoProcesos, x => x._BD == "COMU0001");
            // The screen written to PRGS_MOD in the constructor shows up as an error that names
            // that folder.
            Assert.Contains(loControlador._EstadoProcesos, x => x._EstadoValidacion == EstadoValidacion.Error && x._Descripcion.Contains("PRGS_MOD"));
            Assert.Contains(loControlador._EstadoProcesos, x => x._TipoCategoria == TiposCategoriaDTS.RequisitosMinimos);
            // The common-database format process adds no state here, checked by comparing against
            // the _Proceso of a fresh instance.
            Assert.DoesNotContain(loControlador._EstadoProcesos, x => x._Proceso == new ProcesoDTSFormatoComunes(loControlador)._Proceso);
            // Reads the server XML directly: the first cfgclisrv node's comunes element gives back
            // the value written in the constructor.
            Assert.Equal("COMU0001", loControlador._XmlNodeListCFGCLISRV(Params._Rutaservidor)[0]["comunes"].InnerText);
            Assert.False(loControlador._Validate());

            // Una pantalla modificada sólo en la carpeta de un add-on también para la migración.
            File.Delete(Path.Combine(Params._Rutaservidor, "PRGS_MOD", "pantalla.scx"));
            Directory.CreateDirectory(Path.Combine(Params._Rutaservidor, "MODULOS", "SERVEIS2", "PRGS_MOD"));
            File.WriteAllText(Path.Combine(Params._Rutaservidor, "MODULOS", "SERVEIS2", "PRGS_MOD", "pantalla.scx"), "");
            Directory.CreateDirectory(Path.Combine(_cCarpeta, "version"));
            // The add-on list file in the version folder names SERVEIS2, the folder that now holds
            // the screen.
            File.WriteAllText(Path.Combine(_cCarpeta, "version", GestionAddon._FicheroAddons), "[{\"Nombre\":\"SERVEIS2\",\"Nombre2\":\"Servicios\"}]");
            // The install path must point at the temp root, or the add-on list written above would
            // not be found.
            Params._Rutainstall = _cCarpeta;
            Assert.False(new ProcesoDTSPrgs_Mod(loControlador)._Validate());
        }

        [Fact]
        public void LaPaginaDeValidacionListaLasFilasConSuIconoYLasFiltra()
        {
            // The form is shown so the page's controls and grid binding are actually created
            // before loading.
            using (System.Windows.Forms.Form loForm = new System.Windows.Forms.Form())
            {
                Instalador.UserControls.ActuaDTSValidacion loPagina = new Instalador.UserControls.ActuaDTSValidacion();
                loForm.Controls.Add(loPagina);
                loForm.Show();
                loPagina._Load();
                System.Windows.Forms.DataGridView loGrid = RecursosTests.Campo<System.Windows.Forms.DataGridView>(loPagina, "ewgridValidaciones");
                int lnTodas = loGrid.Rows.Count;
                // The old installation produces at least three validation rows.
                Assert.True(lnTodas >= 3);
                // Column 0 must hold a value on every row.
                Assert.All(loGrid.Rows.Cast<System.Windows.Forms.DataGridViewRow>(), x => Assert.NotNull(x.Cells[0].Value));

                // Un clic en la cabecera de «Validar» no cambia la marca de la fila actual.
                EstadoProcesoDTS loActual = (EstadoProcesoDTS)loGrid.CurrentRow.DataBoundItem;
                bool llMarca = loActual._Seleccion;
                loPagina.GetType().GetMethod("EwgridValidaciones_CellClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(loPagina, new object[] { loGrid, new System.Windows.Forms.DataGridViewCellEventArgs(loGrid.Columns["_Seleccion"].Index, -1) });
                Assert.Equal(llMarca, loActual._Seleccion);

                System.Windows.Forms.ComboBox loEstado = RecursosTests.Campo<System.Windows.Forms.ComboBox>(RecursosTests.Campo<object>(loPagina, "filtroIncidencias"), "ewcomboboxTipoEstado");
                ProcesosActuaDTSController loControlador = RecursosTests.Campo<ProcesosActuaDTSController>(loPagina, "_oProcesosActuaDTSController");
                // With no filter applied, the grid holds exactly one row per controller state.
                Assert.Equal(loControlador._EstadoProcesos.Count, lnTodas);
                foreach (EstadoValidacion leEstado in new[] { EstadoValidacion.Aviso, EstadoValidacion.Error })
                {
                    loEstado.SelectedItem = leEstado.ToString();
                    // Picking a state in the combo narrows the grid to the rows with that state,
                    // e.g. only Error rows.
                    Assert.Equal(loControlador._EstadoProcesos.Count(x => x._EstadoValidacion == leEstado), loGrid.Rows.Count);
                }
                loForm.Hide();
            }
        }

        [Fact]
        public void UnErrorSiempreBloqueaYUnAvisoHastaQueSeMarca()
        {
            ProcesosActuaDTSController loControlador = new ProcesosActuaDTSController();
            ProcesoDTSValidacionBase loProceso = new ProcesoDTSFormatoComunes(loControlador);
            // With no states recorded, validation passes.
            Assert.True(loControlador._Validate());

            EstadoProcesoDTS loAviso = new EstadoProcesoDTS(loProceso, EstadoValidacion.Aviso, "aviso");
            loControlador._AddEstadoProceso(loAviso);
            Assert.False(loControlador._Validate());
            // An unmarked warning blocks, and the error text contains "validadas".
            Assert.Contains("validadas", loControlador._Error);
            loAviso._Seleccion = true;
            Assert.True(loControlador._Validate());

            loControlador._AddEstadoProceso(new EstadoProcesoDTS(loProceso, EstadoValidacion.Error, "error") { _Seleccion = true });
            Assert.False(loControlador._Validate());
            // An error blocks even when marked, and the message then contains "solucionados".
            Assert.Contains("solucionados", loControlador._Error);
        }

        [Fact]
        public void ElExportadorCsvFormateaCadaTipo()
        {
            DataTable loDatos = new DataTable();
            loDatos.Columns.Add("nombre", typeof(string));
            loDatos.Columns.Add("cif", typeof(string));
            loDatos.Columns.Add("importe", typeof(decimal));
            loDatos.Columns.Add("fecha", typeof(DateTime));
            loDatos.Columns.Add("activo", typeof(bool));
            loDatos.Rows.Add("Pérez; López", "B-12.345", 1234.5m, new DateTime(2024, 3, 7, 10, 45, 0), true);
            loDatos.Rows.Add(null, null, DBNull.Value, DBNull.Value, false);
            loDatos.Rows.Add("Bar \"El Pino\"", "", 0m, DBNull.Value, false);
            var loCampos = new List<DefinicionCampoExportable>
            {
                new DefinicionCampoExportable("nombre", "Nombre", new CustomTextCSV(0)),
                new DefinicionCampoExportable("cif", "CIF", new CustomCifCSV(9)),
                new DefinicionCampoExportable("importe", "Importe", new CustomDecimalCSV()),
                new DefinicionCampoExportable("fecha", "Fecha", new CustomDateCSV()),
                new DefinicionCampoExportable("activo", "Activo", new CustomBooleanCSV())
            };
            string lcFile = Path.Combine(_cCarpeta, "datos.csv");

            // Export returns true on success. The lines read back below show the output format for
            // each field type.
            Assert.True(new ExportadorCSV(loDatos, loCampos, lcFile).Exportar());

            string[] laLineas = File.ReadAllLines(lcFile);
            Assert.Equal("\"Nombre\";\"CIF\";\"Importe\";\"Fecha\";\"Activo\";", laLineas[0]);
            // Traced from the first row: the semicolon inside the name becomes a comma, the CIF
            // loses dash and dot and is padded to width 9, the decimal gets a comma and two
            // places, the date becomes dd/MM/yyyy, and true becomes "Si".
            Assert.Equal("\"Pérez, López\";\"B12345   \";\"1234,50\";\"07/03/2024\";\"Si\";", laLineas[1]);
            // Null and DBNull give an empty text, a 9-space CIF, "0,00", a 10-space date, and "No"
            // for false.
            Assert.Equal("\"\";\"         \";\"0,00\";\"          \";\"No\";", laLineas[2]);
            // Embedded double quotes are escaped by doubling them.
            Assert.StartsWith("\"Bar \"\"El Pino\"\"\";", laLineas[3]);

            // A clone keeps the columns but has no rows, and export then returns false. So does a
            // target whose folder does not exist.
            Assert.False(new ExportadorCSV(loDatos.Clone(), loCampos, lcFile).Exportar());
            Assert.False(new ExportadorCSV(loDatos, loCampos, Path.Combine(_cCarpeta, "no existe", "datos.csv")).Exportar());
        }
    }
}
