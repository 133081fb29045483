/*
 * Tests the base classes of installation steps: how a table-check step reports its errors, how
 * JSON files are read in a chosen encoding, and how partner and add-on data are deserialized. Each
 * instance builds a fresh temp folder with a "version" subfolder and points the static
 * Params._Rutainstall at it. The add-on file test writes its JSON there. Dispose deletes the
 * folder. The "Estado global" collection puts this class in one xUnit collection with the other
 * test classes, so they run one after another and do not race on static settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Instalador.ClasesInstalar;
using Instalador.Clases;
using Xunit;

namespace Instalador.Tests
{
    [Collection("Estado global")]
    public class BasesTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format (32 hex digits, no hyphens) gives each test instance its own
        /// folder.
        /// </summary>
        private readonly string _cCarpeta = Path.Combine(Path.GetTempPath(), "instalador-bases-" + Guid.NewGuid().ToString("N"));

        public BasesTests()
        {
            Directory.CreateDirectory(Path.Combine(_cCarpeta, "version"));
            // This is a static setting, so it stays set after the test ends, and the next test
            // instance overwrites it.
            Params._Rutainstall = _cCarpeta;
        }

        public void Dispose()
        {
            Directory.Delete(_cCarpeta, true);
        }

        /// <summary>
        /// This subclass exposes VerificarBase's Deserialize through a public method with the
        /// element type fixed to CampoLongitud.
        /// </summary>
        private class Lector : VerificarBase
        {
            public List<CampoLongitud> Leer(string tcFile, eTipoEncoding teEncoding) => Deserialize<CampoLongitud>(tcFile, teEncoding);
        }

        [Fact]
        public void LosErroresDeUnPasoLleganAlSuscriptorYSeAcumulan()
        {
            // Port 1 on loopback is given as the server, so the step's SQL work is expected to
            // fail; the result of the connect is ignored.
            DB.SQLConnect("127.0.0.1,1", "sa", "x", "", "master");
            VerificarTablas loPaso = new VerificarTablas();
            List<ProgresoEventArgs> loProgresos = new List<ProgresoEventArgs>();
            loPaso._Progreso += loProgresos.Add;

            // Both tables fail, so the method returns false and records one incidence per table in
            // list order, which puts MODULOS at index 1.
            Assert.False(loPaso._UpdateSageSYSTabla("COMU0001", new List<Tabla> { new Tabla("COMU0001", "VARIABLE", true, false, false, false), new Tabla("COMU0001", "MODULOS", true, false, false, false) }));

            Assert.Equal(2, loPaso._Incidencias.Count);
            Assert.Equal("MODULOS", loPaso._Incidencias[1]._Tabla);
            // Every progress event must carry both the error flag and the save-to-log flag, and
            // the first one must name the first table.
            Assert.All(loProgresos, x => Assert.True(x._Error && x._GuardarLog));
            Assert.Contains("VARIABLE", loProgresos[0]._Progreso);
        }

        [Theory]
        [InlineData(eTipoEncoding.SinEncoding, "utf-8")]
        [InlineData(eTipoEncoding.UTF8, "utf-8")]
        [InlineData(eTipoEncoding.ISO88591, "iso-8859-1")]
        public void ElJsonSeLeeEnLaCodificacionIndicada(eTipoEncoding teEncoding, string tcCodificacion)
        {
            string lcFile = Path.Combine(_cCarpeta, "version", "actlongitud.json");
            // Ñ and Ó take two bytes in UTF-8 and one in ISO-8859-1, so reading with the wrong
            // encoding would alter the key. The SinEncoding case expects a UTF-8 read.
            File.WriteAllText(lcFile, "[{\"Clave\":\"AÑOS.DESCRIPCIÓN\",\"Len\":15}]", Encoding.GetEncoding(tcCodificacion));

            List<CampoLongitud> loCampos = new Lector().Leer(lcFile, teEncoding);

            Assert.Equal("AÑOS.DESCRIPCIÓN", loCampos[0].Clave);
            Assert.Equal(15, loCampos[0].Len);
        }

        [Fact]
        public void UnJsonQueNoSePuedeLeerEsUnaIncidencia()
        {
            Lector loLector = new Lector();
            // A missing file yields an empty list rather than an exception, plus exactly one
            // recorded incidence.
            Assert.Empty(loLector.Leer(Path.Combine(_cCarpeta, "no.json"), eTipoEncoding.UTF8));
            Assert.Single(loLector._Incidencias);
        }

        [Fact]
        public void LosDatosDelSocioSeLeenDeSuJson()
        {
            AllianceJson loSocio = ClassAlliance._Deserializar("{\"empresa\":[{\"idempresa\":\"12345\",\"urlcallinst\":\"https://socio.example/llamar\",\"eula\":\"<p>Anexo</p>\",\"textocallprod\":\"Llámanos\"}],\"accesoa\":[{\"usuario\":\"u\",\"password\":\"p\",\"urlaccesoa\":\"https://socio.example\",\"opcionmnu\":\"1\"}]}");
            Assert.Equal("12345", loSocio.empresa[0].idempresa);
            Assert.Equal("Llámanos", loSocio.empresa[0].textocallprod);
            Assert.Equal("https://socio.example", loSocio.accesoa[0].urlaccesoa);
            // An empty "empresa" array and text that is not JSON both give null instead of a
            // half-filled object.
            Assert.Null(ClassAlliance._Deserializar("{\"empresa\":[]}"));
            Assert.Null(ClassAlliance._Deserializar("error"));
        }

        [Fact]
        public void LosAddonsDeLaInstalacionSeLeenDeSuJson()
        {
            // The file name comes from GestionAddon._FicheroAddons, so the loader finds it under
            // Rutainstall\version.
            File.WriteAllText(Path.Combine(_cCarpeta, "version", GestionAddon._FicheroAddons),
                "[{\"Nombre\":\"SERVEIS2\",\"Nombre2\":\"Servicios\",\"Libreria\":\"serveis\",\"Clase\":\"serveis.main\",\"Tipo\":2,\"Base\":true,\"Solucion\":1,\"Smallprof\":10}]");
            GestionAddon loAddons = new GestionAddon();

            // The JSON bool and integer fields must map onto Base and Smallprof.
            Assert.True(loAddons._CargarAddons());
            Assert.Equal("Servicios", loAddons._Addons[0].Nombre2);
            Assert.True(loAddons._Addons[0].Base);
            Assert.Equal(10, loAddons._Addons[0].Smallprof);
        }
    }
}
