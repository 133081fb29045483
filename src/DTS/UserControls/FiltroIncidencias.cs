using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Instalador.Clases;

namespace Instalador.DTS.UserControls
{
    public partial class FiltroIncidencias : UserControl
    {
        public FiltroIncidencias()
        {
            InitializeComponent();
            // Event wiring is skipped when DesignMode reports true.
            if (!DesignMode)
                SubscripcionEventos();
        }

        public bool _Reset()
        {
            // An empty state list means there is nothing to select yet; the method returns true on
            // every path.
            if (ewcomboboxTipoEstado.Items.Count == 0)
                return true;

            // Handlers stay attached here, so each list whose selection changes raises _Filtrar
            // once.
            if (Convert.ToString(ewcomboboxTipoEstado.SelectedItem) != "Todos")
                ewcomboboxTipoEstado.SelectedItem = "Todos";

            if (Convert.ToString(ewcomboboxGrupo.SelectedItem) != "Todos")
                ewcomboboxGrupo.SelectedItem = "Todos";

            if (Convert.ToString(ewcomboboxCategoria.SelectedItem) != "Todos")
                ewcomboboxCategoria.SelectedItem = "Todos";

            return true;
        }

        public void _Refresh(List<EstadoProcesoDTS> toEstadosProcesos)
        {
            CancelarSubscripcionEventos();

            if (PathsChanged() || ewcomboboxGrupo.Items.Count == 1)
            {
                PopulateDB(toEstadosProcesos);
                ewcomboboxCategoria._Refresh();
                ewcomboboxTipoEstado._Refresh();
            }

            SubscripcionEventos();
        }

        /// <summary>
        /// Updates the cache when it differs from Params, so one path change reports true only on
        /// the first call.
        /// </summary>
        private bool PathsChanged()
        {
            if (_cRutaTerminal == Params._Rutaterminal && _cRutaServidor == Params._Rutaservidor)
                return false;

            _cRutaTerminal = Params._Rutaterminal;
            _cRutaServidor = Params._Rutaservidor;
            return true;
        }

        /// <summary>
        /// Both start empty and hold the Params paths seen at the last rebuild.
        /// </summary>
        private string _cRutaTerminal = string.Empty;
        private string _cRutaServidor = string.Empty;

        private void PopulateDB(List<EstadoProcesoDTS> toEstadosProcesos)
        {
            ewcomboboxGrupo.Items.Clear();
            if (toEstadosProcesos != null)
                toEstadosProcesos.AsEnumerable().ToList().ForEach(proc => PopulateDB(proc));

            ewcomboboxGrupo.Items.Add("Todos");
            ewcomboboxGrupo.SelectedItem = "Todos";
        }

        private void PopulateDB(EstadoProcesoDTS toEstadoProcesoDTS)
        {
            // Contains uses item equality, so each database appears once, in first-seen order.
            if (!ewcomboboxGrupo.Items.Contains(toEstadoProcesoDTS._BD))
                ewcomboboxGrupo.Items.Add(toEstadoProcesoDTS._BD);
        }

        /// <summary>
        /// Convert.ToString turns a missing selection into an empty string instead of null.
        /// </summary>
        protected internal string _cTipoEstado => Convert.ToString(ewcomboboxTipoEstado.SelectedItem);

        protected internal string _cDB => Convert.ToString(ewcomboboxGrupo.SelectedItem);

        /// <summary>
        /// Maps the displayed description back to its enum value, the reverse of how
        /// ewcomboboxCategoria fills its items.
        /// </summary>
        protected internal TiposCategoriaDTS _eTipoCategoria
            => Functions._GetValueFromDescription<TiposCategoriaDTS>(Convert.ToString(ewcomboboxCategoria.SelectedItem));

        private void SubscripcionEventos()
        {
            // Detaching first means repeated calls from the constructor and from _Refresh never
            // attach a handler twice.
            CancelarSubscripcionEventos();
            ewcomboboxTipoEstado.SelectedIndexChanged += Filtrar_Resultados;
            ewcomboboxGrupo.SelectedIndexChanged += Filtrar_Resultados;
            ewcomboboxCategoria.SelectedIndexChanged += Filtrar_Resultados;
        }

        private void CancelarSubscripcionEventos()
        {
            ewcomboboxTipoEstado.SelectedIndexChanged -= Filtrar_Resultados;
            ewcomboboxGrupo.SelectedIndexChanged -= Filtrar_Resultados;
            ewcomboboxCategoria.SelectedIndexChanged -= Filtrar_Resultados;
        }

        public delegate void Delegar_Filtrar();
        public event Delegar_Filtrar _Filtrar;
        /// <summary>
        /// With no subscribers the null-conditional call does nothing.
        /// </summary>
        private void Filtrar_Resultados(object sender, EventArgs e) => _Filtrar?.Invoke();
    }
}
