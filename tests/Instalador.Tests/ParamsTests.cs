/*
 * Checks that assigning the static Params._AssemblyName sets the process type, the target
 * application and the display text that Params derives from the executable name.
 */
using Instalador.Clases;
using Xunit;

namespace Instalador.Tests
{
    /// <summary>
    /// Joins the collection of tests that touch static state, so xUnit runs them one after another
    /// instead of in parallel.
    /// </summary>
    [Collection("Estado global")]
    public class ParamsTests
    {
        [Theory]
        [InlineData("InstalarPrivolia.exe", TipoProceso.Instalar, TipoAplicacionActualizacion.Privolia, "instalación")]
        [InlineData("ActualizarPrivolia.exe", TipoProceso.Actualizar, TipoAplicacionActualizacion.Privolia, "actualización")]
        [InlineData("", TipoProceso.Instalar, TipoAplicacionActualizacion.Privolia, "instalación")]
        public void ElNombreDelEjecutableEligeElPapel(string tcExe, TipoProceso teTipo, TipoAplicacionActualizacion teAplicacion, string tcTexto)
        {
            Params._AssemblyName = tcExe;
            Assert.Equal(teTipo, Params._AssemblyTipo);
            Assert.Equal(teAplicacion, Params._TipoAplicacionActualizacion);
            Assert.Equal(tcTexto, Params._AssemblyTipoTexto);
        }

        [Fact]
        public void ElNombreDeMigracionEligeLaMigracion()
        {
            // Builds the migration executable name from Params._NombreDTSExe in lower case plus
            // ".exe".
            Params._AssemblyName = Params._NombreDTSExe.ToLower() + ".exe";
            Assert.Equal(TipoProceso.Actualizar, Params._AssemblyTipo);
            Assert.Equal(TipoAplicacionActualizacion.Zallavia, Params._TipoAplicacionActualizacion);
            Assert.Equal("migración", Params._AssemblyTipoTexto);
            // Resets to the empty name so later tests in the collection don't inherit the
            // migration role.
            Params._AssemblyName = "";
        }
    }
}
