// STAND-IN for the time-of-day box of the maker's library Utilidades, which can't be had here.
// A small working replacement with only the members the LiveUpdate page calls: whole hours "HH:00".
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Utilidades
{
    public class txtHoras : UserControl
    {
        public delegate void _Hora_Changed(string tcHora);
        public event _Hora_Changed _Hora_Changed_Async;

        private readonly ComboBox _oHoras = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };

        public string _Tipo { get; set; } = "";

        public txtHoras()
        {
            _oHoras.Items.AddRange(Enumerable.Range(0, 24).Select(x => (object)(x.ToString("00") + ":00")).ToArray());
            _oHoras.SelectedIndexChanged += (s, e) => _Hora_Changed_Async?.Invoke(_Hora);
            Controls.Add(_oHoras);
            Height = _oHoras.Height;
        }

        /// <summary>
        /// La hora en punto ("HH:00"). Acepta "HH", "HH:mm" y "At_HH_Oclock"; los minutos se descartan.
        /// </summary>
        public string _Hora
        {
            get => Convert.ToString(_oHoras.SelectedItem) ?? "";
            set
            {
                Match loHora = Regex.Match(value ?? "", @"(\d{1,2})");
                if (loHora.Success && int.Parse(loHora.Value) < 24)
                {
                    _oHoras.SelectedIndex = int.Parse(loHora.Value);
                }
            }
        }

        /// <summary>
        /// La hora siguiente a la dada ("23:00" da "00:00"); "" si no es una hora.
        /// </summary>
        public string _GetNexHour(string tcHora)
        {
            Match loHora = Regex.Match(tcHora ?? "", @"^\s*(\d{1,2})");
            return loHora.Success ? ((int.Parse(loHora.Groups[1].Value) + 1) % 24).ToString("00") + ":00" : "";
        }
    }
}
