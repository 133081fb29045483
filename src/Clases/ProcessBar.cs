/*
 * Builds a small fixed, always-on-top window with a text label above a progress bar, and sends
 * every update through Ejecutar so that callers on other threads reach the window's thread once
 * its handle exists. The window is shown at construction only when asked, and otherwise by the
 * first InitGauge.
 */
using System;
using System.Windows.Forms;

namespace Instalador.Clases
{
    /// <summary>
    /// Ventana de progreso suelta, fuera del asistente (autoactualización e instalación de .NET Framework).
    /// Se puede actualizar desde otro hilo.
    /// </summary>
    public class ProcessBar
    {
        private readonly Form _oForm;
        private readonly Label _oTexto;
        private readonly ProgressBar _oBarra;

        public ProcessBar(bool tlMostrar, string tcTexto)
        {
            _oTexto = new Label { Dock = DockStyle.Top, Height = 40, Font = new System.Drawing.Font("Segoe UI", 9.75F), Text = tcTexto, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
            _oBarra = new ProgressBar { Dock = DockStyle.Top, Height = 22 };
            _oForm = new Form
            {
                Text = Params._NombreProducto,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                ControlBox = false,
                StartPosition = FormStartPosition.CenterScreen,
                ClientSize = new System.Drawing.Size(420, 80),
                Padding = new Padding(10),
                TopMost = true
            };
            // With both controls docked to the top, the label added last ends up above the bar.
            _oForm.Controls.Add(_oBarra);
            _oForm.Controls.Add(_oTexto);
            if (tlMostrar)
            {
                Mostrar();
            }
        }

        private void Ejecutar(Action toAccion)
        {
            // Before the handle exists there is nothing to marshal to, so the action runs
            // directly; from another thread BeginInvoke queues it without waiting.
            if (_oForm.IsHandleCreated && _oForm.InvokeRequired)
            {
                _oForm.BeginInvoke(toAccion);
                return;
            }
            toAccion();
            // DoEvents lets the window repaint while the calling thread keeps working.
            Application.DoEvents();
        }

        private void Mostrar()
        {
            if (!_oForm.Visible && !_oForm.IsDisposed)
            {
                _oForm.Show();
            }
        }

        public void InitGauge(int tnValor, int tnMaximo, string tcTexto)
        {
            Ejecutar(() =>
            {
                // A maximum of at least 1 and a value clamped to 0..Maximum stop the ProgressBar
                // from throwing; InitGauge(150, 100, ...) shows 100.
                _oBarra.Maximum = Math.Max(1, tnMaximo);
                _oBarra.Value = Math.Max(0, Math.Min(tnValor, _oBarra.Maximum));
                _oTexto.Text = tcTexto;
                Mostrar();
            });
        }

        public void UpdateGauge(int tnValor, string tcTexto)
        {
            Ejecutar(() =>
            {
                _oBarra.Value = Math.Max(0, Math.Min(tnValor, _oBarra.Maximum));
                _oTexto.Text = tcTexto;
            });
        }

        public void Close()
        {
            Ejecutar(() => _oForm.Close());
        }
    }
}
