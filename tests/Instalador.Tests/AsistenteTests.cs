/*
 * Tests of the install wizard. The first class checks moving through the mode subpages, the
 * licence text taken from the resources, and a folder control that reports a repeated choice once.
 * The second class shows the real wizard form and drives it with button clicks, pumping Windows
 * messages while it waits for each page to load. Both run in the serialized collection because
 * they set Params.
 */
using System.Linq;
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
                // _Before and _Next return true when there is no further subpage that way, so
                // control passes to the wizard; they return false when they only moved inside the
                // control.
                Assert.False(loModo._Next());
                Assert.Equal("tabPageAvanzada", loModo._ActivePage._NombrePagina);
                Assert.True(loModo._Next());
                Assert.False(loModo._Before());
                Assert.Equal(0, loModo._Index);

                // Once the advanced page is removed, the licence page is the last one, so _Next
                // from index 0 already hands over to the wizard.
                loModo._RemovePage(new PaginaPasoWizard { _NombrePagina = "tabPageAvanzada" });
                Assert.True(loModo._Next());
            }
        }

        [Fact]
        public void ElContratoSinServicioEsElDeLosRecursosConSuEstilo()
        {
            // With no licence loaded, GetEula builds the text from the resources, adds their style
            // and fills Params._Eula with the RTF.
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
            // The first assignment is trimmed to the same value as the second, so the second
            // changes nothing and raises no event.
            loCarpeta._Text = "/tmp/privolia";
            Assert.Equal(1, lnAvisos);
            Assert.Equal("/tmp/privolia", lcRuta);
        }
    }
}

namespace Instalador.Tests
{
    [Collection("Estado global")]
    public class PasosAsistenteTests
    {
        /// <summary>
        /// Polls the condition for up to 20 seconds, processing Windows messages so the form can
        /// make progress on the test thread; on timeout it just returns and the asserts that follow
        /// report the failure.
        /// </summary>
        private static void Esperar(System.Func<bool> tfCondicion)
        {
            System.DateTime ldLimite = System.DateTime.Now.AddSeconds(20);
            while (!tfCondicion() && System.DateTime.Now < ldLimite)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        [Fact]
        public void ElPasoActualTrabajaYLosAnterioresQuedanTerminados()
        {
            Params._AssemblyName = Params._FicheroInstalarExe;
            Params._Automatic = false;
            using (Instalador.Forms.frmInstaladorAsistente loAsistente = new Instalador.Forms.frmInstaladorAsistente())
            {
                loAsistente.Show();
                // Pages get their controls as they load, so the test waits for the first one
                // before checking the states.
                Esperar(() => loAsistente._ListaPaginas[0]._ControlPagina != null);
                Assert.Equal(PasoWizard.Estado.Trabajando, loAsistente._ListaPaginas[0]._Paso._Estado);
                Assert.All(loAsistente._ListaPaginas.Skip(1), x => Assert.Equal(PasoWizard.Estado.Pendiente, x._Paso._Estado));

                ((InstaladorWelcome)loAsistente._ListaPaginas[0]._ControlPagina).chCondiciones.Checked = true;
                // Accepting the conditions first lets the Next click go through; the test then
                // waits until the second page is working.
                RecursosTests.Campo<Button>(loAsistente, "ewBtSiguiente").PerformClick();
                Esperar(() => loAsistente._ListaPaginas[1]._Paso._Estado == PasoWizard.Estado.Trabajando);

                Assert.Equal(PasoWizard.Estado.Terminado, loAsistente._ListaPaginas[0]._Paso._Estado);
                Assert.Equal(PasoWizard.Estado.Trabajando, loAsistente._ListaPaginas[1]._Paso._Estado);
                Assert.Equal(PasoWizard.Estado.Pendiente, loAsistente._ListaPaginas[2]._Paso._Estado);

                // La página de noticias, al mostrarse, corre su Enter: la opción que marca queda elegida.
                Params._Notificaciones = eTipoNotificaciones.NoAceptado;
                RecursosTests.Campo<RadioButton>(loAsistente._ListaPaginas[1]._ControlPagina, "rbServidor").PerformClick();
                // The radio button's click is what sets the page's _Modo to Servidor.
                Assert.Equal(Functions.OpcionInstal.Servidor, ((InstaladorTipo)loAsistente._ListaPaginas[1]._ControlPagina)._Modo);
                RecursosTests.Campo<Button>(loAsistente, "ewBtSiguiente").PerformClick();
                Esperar(() => loAsistente._ListaPaginas[2]._Paso._Estado == PasoWizard.Estado.Trabajando);
                Assert.IsType<InstaladorNotifica>(loAsistente._ListaPaginas[2]._ControlPagina);
                Assert.Equal(eTipoNotificaciones.Opcionales, Params._Notificaciones);
                // The form is hidden before it is disposed at the end of the using block.
                loAsistente.Hide();
            }
        }
    }
}
