/*
 * Checks the static message list: only entries with a warning level are kept, and a "timeout"
 * lookup ignores case and matches both Spanish and English timeout texts, returning the matching
 * entry through the ref argument.
 */
using System;
using Instalador.Clases;
using Xunit;

namespace Instalador.Tests
{
    [Collection("Estado global")]
    public class GestionMensajesTests
    {
        [Fact]
        public void SoloGuardaAvisosYReconoceElTimeoutEnAmbosIdiomas()
        {
            GestionMensajes._ListaMensajes.Clear();
            // An entry with SinAviso is discarded.
            GestionMensajes._AddMensaje(DateTime.Now, "nada", eTiposAviso.SinAviso);
            Assert.Empty(GestionMensajes._ListaMensajes);

            Mensaje loMensaje = null;
            GestionMensajes._AddMensaje(DateTime.Now, "Error de conexión", eTiposAviso.Error);
            // A connection error is not taken as a timeout.
            Assert.False(GestionMensajes._ExisteMensaje("timeout", ref loMensaje));

            GestionMensajes._AddMensaje(DateTime.Now, "El tiempo de espera de ejecución ha caducado", eTiposAviso.Error);
            // The Spanish phrase for an expired wait counts as a timeout even though it lacks the
            // word, and the match is returned through ref.
            Assert.True(GestionMensajes._ExisteMensaje("TimeOut", ref loMensaje));
            Assert.Contains("espera", loMensaje._Texto);

            GestionMensajes._ClearMensajes();
            // After the list is cleared, the English timeout text at warning level is found too.
            GestionMensajes._AddMensaje(DateTime.Now, "Execution Timeout Expired.", eTiposAviso.Aviso);
            Assert.True(GestionMensajes._ExisteMensaje("timeout", ref loMensaje));
            Assert.False(GestionMensajes._ExisteMensaje("otro", ref loMensaje));
        }
    }
}
