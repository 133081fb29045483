/*
 * Creates dialog forms from the installer assembly and reads the Resources class to check that
 * their images, texts and documents are embedded and load. The Campo helper reads the forms'
 * control fields by reflection, walking up base types.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Instalador.Properties;
using Xunit;

namespace Instalador.Tests
{
    [Collection("Estado global")]
    public class RecursosTests
    {
        /// <summary>
        /// Checks the runtime type first, then each base type, and returns the first public or
        /// non-public instance field with that name. It throws MissingFieldException if no type
        /// declares the field, and the cast throws if the value is not a T.
        /// </summary>
        internal static T Campo<T>(object toObjeto, string tcNombre)
        {
            for (Type loTipo = toObjeto.GetType(); loTipo != null; loTipo = loTipo.BaseType)
            {
                FieldInfo loCampo = loTipo.GetField(tcNombre, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (loCampo != null)
                {
                    return (T)loCampo.GetValue(toObjeto);
                }
            }
            throw new MissingFieldException(tcNombre);
        }

        [Theory]
        [InlineData("Instalador.Forms.frmMessageNoServiciosNoCompatible", false)]
        [InlineData("Instalador.Forms.frmMessageServiciosNoCompatible", false)]
        [InlineData("Instalador.Forms.frmMessageOfflineNoCompatible", true)]
        [InlineData("Instalador.Forms.frmMessageSoloServiciosNoCompatible", true)]
        [InlineData("Instalador.Forms.frmMessageVersion", false)]
        [InlineData("Instalador.DTS.Forms.frmRestorePass", false)]
        public void LosDialogosCarganSusRecursos(string tcForm, bool tlParrafo)
        {
            // Resolves the form by full name in the same assembly as Resources, throwing if the
            // type is absent, and disposes the form afterwards.
            using (Form loForm = (Form)Activator.CreateInstance(typeof(Resources).Assembly.GetType(tcForm, true)))
            {
                // Image is read by reflection because Control itself has no Image property; a null
                // value means the button's image resource did not load.
                Assert.NotNull(Campo<Control>(loForm, "btSalir1").GetType().GetProperty("Image").GetValue(Campo<Control>(loForm, "btSalir1")));
                if (tlParrafo)
                {
                    Assert.NotEmpty(Campo<Control>(loForm, "ewlabelParrafo1").Text);
                }
            }
        }

        [Fact]
        public void LosRecursosDelAsistenteTienenSuTipo()
        {
            // Exact sizes and text markers show that each resource has the expected content: HTML
            // ending in a body tag, CSS, and RTF.
            Assert.Equal(new Size(192, 48), Resources.sage_50.Size);
            Assert.Equal(new Size(32, 32), Resources.options_32.Size);
            Assert.Equal(32, Resources.Privolia.ToBitmap().Width);
            Assert.Contains("</body>", Resources.contrato_web);
            Assert.StartsWith("<style", Resources.contrato_style);
            Assert.StartsWith(@"{\rtf1", Resources.contrato_rtf);
            Assert.NotEmpty(Resources.Bienvenida);
        }
    }
}
