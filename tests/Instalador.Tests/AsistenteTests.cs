using System.Windows.Forms;
using Instalador.Clases;
using Instalador.Forms;
using Instalador.UserControls;
using Xunit;

namespace Instalador.Tests
{
    [Collection("Estado global")]
    public class AsistenteTests
    {
        [Fact]
        public void LasSubpaginasDeModoSeRecorrenYAlFinalPasanAlAsistente()
        {
            Params._Modo = Functions.OpcionInstal.Avanzado;
            using (InstaladorModo loModo = new InstaladorModo())
            {
                Assert.Equal("tabPageLicencia", loModo._ActivePage._NombrePagina);
                Assert.True(loModo._Before());
                Assert.False(loModo._Next());
                Assert.Equal("tabPageAvanzada", loModo._ActivePage._NombrePagina);
                Assert.True(loModo._Next());
                Assert.False(loModo._Before());
                Assert.Equal(0, loModo._Index);

                loModo._RemovePage(new PaginaPasoWizard { _NombrePagina = "tabPageAvanzada" });
                Assert.True(loModo._Next());
            }
        }

        [Fact]
        public void ElContratoSinServicioEsElDeLosRecursosConSuEstilo()
        {
            Params._Eula = null;
            using (FormWizard loWizard = new FormWizard())
            {
                string lcEula = loWizard.GetEula();
                Assert.Contains("Contrato de licencia", lcEula);
                Assert.Contains(Properties.Resources.contrato_style, lcEula);
                Assert.Equal(Properties.Resources.contrato_rtf, Params._Eula.eulartf);
            }
        }

        [Fact]
        public void LaCarpetaElegidaSeAvisaUnaVez()
        {
            txtSelDirectorio loCarpeta = new txtSelDirectorio();
            int lnAvisos = 0;
            string lcRuta = "";
            loCarpeta._Evento_Seleccion_Realizada += (s, r) => { lnAvisos++; lcRuta = r; };
            loCarpeta._Text = " /tmp/privolia ";
            loCarpeta._Text = "/tmp/privolia";
            Assert.Equal(1, lnAvisos);
            Assert.Equal("/tmp/privolia", lcRuta);
        }
    }
}
