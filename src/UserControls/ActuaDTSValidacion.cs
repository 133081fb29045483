/*
 * A Windows Forms control that lists the validation states held by a ProcesosActuaDTSController in
 * a grid and decides whether the migration may go on. When focus enters the control, _Load runs
 * the controller and builds an unfiltered grid, and each filter change rebuilds the grid from the
 * same state list. The grid rows are bound to the controller's own EstadoProcesoDTS objects, so
 * ticking "Validar" changes the controller's state in place. _Validate then blocks on any Error
 * state, or on any Aviso state left unticked.
 */
namespace Instalador.UserControls
{
    using System;
    using Instalador.Clases;
    using Instalador.DTS.UserControls;
    using Instalador.Properties;
    using System.Windows.Forms;
    using System.Drawing;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Linq;

    public class ActuaDTSValidacion : InstaladorBase
    {
        /// <summary>
        /// Created only outside design mode. The grid, filter and label code all read it without a
        /// null check; only _Validate checks it for null.
        /// </summary>
        private ProcesosActuaDTSController _oProcesosActuaDTSController;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox textBoxInformacion;
        private Instalador.Clases.ewgridBase ewgridValidaciones;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private ewlabel labelInformacion;
        private ewlabel ewLblIncidencias;
        private ewlabel ewlabelValidacion;
        private Instalador.DTS.UserControls.FiltroIncidencias filtroIncidencias;
        private PanelTitulo panelTituloFiltros;
        private System.Windows.Forms.CheckBox chkTodos;

        /// <summary>
        /// Holds the message set by the last failing _Validate call. A passing call leaves the old
        /// value unchanged.
        /// </summary>
        protected internal string _Error = string.Empty;

        public ActuaDTSValidacion()
        {
            InitializeComponent();

            if (!this.DesignMode)
            {
                _oProcesosActuaDTSController = new ProcesosActuaDTSController();
            }
        }

        /// <summary>
        /// Detaches the grid and filter handlers, resets the filter and clears the grid, and only
        /// then runs the controller and rebuilds. Handlers are attached again after the rebuild, so
        /// they never run during the reset or rebuild.
        /// </summary>
        protected internal bool _Load()
        {
            bool llValidacion;
            CancelarSubscripcionEventos();
            this.filtroIncidencias._Reset();
            this.ewgridValidaciones.DataSource = null;

            // The grid is built and the labels are refreshed even when the result is false. The
            // result is only passed back to the caller.
            llValidacion = _oProcesosActuaDTSController._Execute();

            // Passing false shows every state without filtering, which matches the filter that was
            // just reset.
            this.ConfigurarGrid(false);

            SubscripcionEventos();

            this.RefreshUsercontrol();

            return llValidacion;
        }

        /// <summary>
        /// Checks every state in the controller, not only the rows the filter shows. For example,
        /// {Error, Ok} fails with the "solucionados" message, {Aviso unticked} fails with the
        /// "validadas" message, and {Aviso ticked, Ok} passes. An empty list or a null controller
        /// passes with no message.
        /// </summary>
        protected internal bool _Validate()
        {
            bool llValidacion = true;

            if (_oProcesosActuaDTSController != null && _oProcesosActuaDTSController._EstadoProcesos.Count > 0)
            {
                List<EstadoProcesoDTS> loErrores = _oProcesosActuaDTSController._EstadoProcesos.AsEnumerable().Where(pro => pro._EstadoValidacion == EstadoValidacion.Error).ToList();
                llValidacion = (loErrores != null) && loErrores.Count == 0;

                if (llValidacion)
                {
                    loErrores = _oProcesosActuaDTSController._EstadoProcesos.AsEnumerable().Where(pro => (pro._EstadoValidacion == EstadoValidacion.Aviso) && !pro._Seleccion).ToList();
                    llValidacion = (loErrores != null) && loErrores.Count == 0;
                    if (!llValidacion)
                    {
                        _Error = "No se puede continuar con el proceso de migración " +
                                "hasta que no estén validadas las incidencias detectadas.";
                        Functions._MessageBox(_Error, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
                else
                {
                    _Error = "No se puede continuar con el proceso de migración " +
                             "hasta que no estén solucionados los errores detectados.";
                    Functions._MessageBox(_Error, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            return llValidacion;
        }

        /// <summary>
        /// Builds a new list on each call, but it holds the controller's own objects, so grid edits
        /// reach the controller. The columns are cleared and added again in a fixed order. The
        /// image column ends up at index 0, and RefreshImages and the click handler depend on that.
        /// </summary>
        private void ConfigurarGrid(bool tlFiltro = true)
        {
            List<EstadoProcesoDTS> lodataSource = new List<EstadoProcesoDTS>();

            foreach (EstadoProcesoDTS loEstadoProcesoDTS in _oProcesosActuaDTSController._EstadoProcesos)
            {
                if (!tlFiltro || FiltrarEstadoProcesos(loEstadoProcesoDTS))
                {
                    lodataSource.Add(loEstadoProcesoDTS);
                }
            }

            // With auto-generation off, only the four columns added below appear.
            this.ewgridValidaciones.AutoGenerateColumns = false;
            this.ewgridValidaciones.AllowUserToResizeColumns = false;
            this.ewgridValidaciones.AllowUserToResizeRows = false;
            this.ewgridValidaciones.DataSource = lodataSource;

            this.ewgridValidaciones.Columns.Clear();

            // Every cell starts with the column's default warning icon. RefreshImages later
            // replaces it with the red icon for Error rows.
            this.NewImageColumn("_EstadoValidacion", "Estado", "_EstadoValidacion", 50);
            this.NewTextBoxColumn("_BD", "Grupo", "_BD", 75, false, true, true);
            // The Fill argument makes the description column take the width left over, never going
            // below 100 pixels.
            this.NewTextBoxColumn("_Descripcion", "Descripción", "_Descripcion", 100, true);
            // This column is read-only, so a tick can change only through
            // EwgridValidaciones_CellClick.
            this.NewDataGridBoolColumn("_Seleccion", "Validar", "_Seleccion", 60, true);

            // The filter gets the full state list, not the filtered one.
            this.filtroIncidencias._Refresh(_oProcesosActuaDTSController._EstadoProcesos);
        }

        private bool FiltrarEstadoProcesos(EstadoProcesoDTS toEstadoProcesoDTS)
        {
            return (this.filtroIncidencias._cTipoEstado == "Todos" || toEstadoProcesoDTS._EstadoValidacion.ToString() == this.filtroIncidencias._cTipoEstado) &&
                   (this.filtroIncidencias._cDB == "Todos" || toEstadoProcesoDTS._BD.ToString() == this.filtroIncidencias._cDB) &&
                   (this.filtroIncidencias._eTipoCategoria == TiposCategoriaDTS.Todos || toEstadoProcesoDTS._TipoCategoria == this.filtroIncidencias._eTipoCategoria);

        }

        /// <summary>
        /// Updates the description box from the current row, then the status label, then the row
        /// icons.
        /// </summary>
        private void RefreshUsercontrol()
        {
            this.RefreshDescripcionIncidencia();
            this.RefreshIncidencias();
            this.RefreshImages();
        }

        /// <summary>
        /// Pairs each list item with the grid row at the same position, so it assumes the row order
        /// still matches the bound list.
        /// </summary>
        private void RefreshImages()
        {
            int lnRow = 0;

            if (this.ewgridValidaciones.DataSource != null && this.ewgridValidaciones.DataSource is List<EstadoProcesoDTS>)
            {
                foreach (EstadoProcesoDTS loEstadoProcesoDTS in (List<EstadoProcesoDTS>)this.ewgridValidaciones.DataSource)
                {
                    if (loEstadoProcesoDTS._EstadoValidacion == EstadoValidacion.Error)
                    {
                        this.ewgridValidaciones.Rows[lnRow].Cells[0].Value = Resources.error_warning_red_16;
                    }
                    lnRow++;

                }
            }

        }

        private void NewDataGridBoolColumn(string tcName, string tcHeaderText, string tcDataPropertyName, int tnWidth, bool tlVisible = true, bool tlReadOnly = true)
        {
            using (DataGridViewCheckBoxColumn loColumn = new DataGridViewCheckBoxColumn())
            {
                loColumn.Name = tcName;
                loColumn.HeaderText = tcHeaderText;
                loColumn.ValueType = typeof(string);
                loColumn.Width = tnWidth;
                loColumn.Visible = tlVisible;
                loColumn.ReadOnly = tlReadOnly;
                loColumn.DataPropertyName = tcDataPropertyName;
                this.ewgridValidaciones.Columns.Add(loColumn);
            }
        }

        /// <summary>
        /// A format is applied only when tcDefaultFormat is not blank.
        /// </summary>
        private void NewTextBoxColumn(string tcName, string tcHeaderText, string tcDataPropertyName, int tnWidth, bool tlFill = false, bool tlVisible = true, bool tlReadOnly = true, string tcDefaultFormat = "")
        {
            using (DataGridViewTextBoxColumn loColumn = new DataGridViewTextBoxColumn())
            {
                loColumn.Name = tcName;
                loColumn.HeaderText = tcHeaderText;
                loColumn.ValueType = typeof(string);
                loColumn.Width = tnWidth;
                loColumn.Visible = tlVisible;
                loColumn.ReadOnly = tlReadOnly;
                loColumn.DataPropertyName = tcDataPropertyName;
                if (!String.IsNullOrWhiteSpace(tcDefaultFormat))
                {
                    loColumn.DefaultCellStyle.Format = tcDefaultFormat;
                }

                if (tlFill)
                {
                    loColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    loColumn.MinimumWidth = 100;
                }
                this.ewgridValidaciones.Columns.Add(loColumn);
            }
        }

        /// <summary>
        /// Always read-only and has no DataPropertyName, so its cells show the default image unless
        /// code sets them.
        /// </summary>
        private void NewImageColumn(string tcName, string tcHeaderText, string tcDataPropertyName, int tnWidth)
        {
            using (DataGridViewImageColumn loColumn = new DataGridViewImageColumn())
            {
                loColumn.Name = tcName;
                loColumn.HeaderText = tcHeaderText;
                loColumn.ValueType = typeof(Image);
                loColumn.Width = tnWidth;
                loColumn.ReadOnly = true;
                loColumn.Image = Resources.warning_16;

                this.ewgridValidaciones.Columns.Add(loColumn);
            }

        }

        /// <summary>
        /// Removes the handlers before adding them, so calling this more than once never attaches a
        /// handler twice. Removing a handler that is not attached does nothing.
        /// </summary>
        private void SubscripcionEventos()
        {
            this.CancelarSubscripcionEventos();
            this.ewgridValidaciones.CellEnter += new DataGridViewCellEventHandler(this.EwgridValidaciones_CellEnter);
            this.ewgridValidaciones.CellClick += new DataGridViewCellEventHandler(this.EwgridValidaciones_CellClick);
            this.filtroIncidencias._Filtrar += new FiltroIncidencias.Delegar_Filtrar(FiltroIncidencias__Filtro);
        }

        private void CancelarSubscripcionEventos()
        {
            this.ewgridValidaciones.CellEnter -= new DataGridViewCellEventHandler(this.EwgridValidaciones_CellEnter);
            this.ewgridValidaciones.CellClick -= new DataGridViewCellEventHandler(this.EwgridValidaciones_CellClick);
            this.filtroIncidencias._Filtrar -= new FiltroIncidencias.Delegar_Filtrar(FiltroIncidencias__Filtro);
        }

        /// <summary>
        /// Runs when the filter changes. It rebuilds the grid with the filter applied, then
        /// refreshes the description, label and icons.
        /// </summary>
        private void FiltroIncidencias__Filtro()
        {
            this.ConfigurarGrid();
            this.RefreshUsercontrol();
        }

        /// <summary>
        /// Acts only on the "Validar" column, found by name. It flips _Seleccion on the bound
        /// object behind the current row.
        /// </summary>
        private void EwgridValidaciones_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            int lnColumn = e.ColumnIndex;

            // This skips column 0 (the image column), index -1 and the header row.
            if (lnColumn > 0 && e.RowIndex >= 0)
            {
                if (this.ewgridValidaciones.Columns[lnColumn].Name == "_Seleccion")
                {
                    EstadoProcesoDTS loEstadoProcesoDTS = this.EstadoProcesoCurrentRow();
                    if (loEstadoProcesoDTS != null)
                    {
                        loEstadoProcesoDTS._Seleccion = !loEstadoProcesoDTS._Seleccion;
                        // La columna es de sólo lectura: este clic es el único que cambia la marca, y se repinta.
                        this.ewgridValidaciones.Refresh();
                    }
                    // Runs even when there is no current row, so the label always reflects the
                    // controller's latest verdict after a click on this column.
                    this.RefreshIncidencias();
                }
            }
        }

        /// <summary>
        /// Keeps the description box in step with whichever cell the user moves to.
        /// </summary>
        private void EwgridValidaciones_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            this.RefreshDescripcionIncidencia();
        }

        private void RefreshDescripcionIncidencia()
        {
            EstadoProcesoDTS loEstadoProcesoDTS = this.EstadoProcesoCurrentRow();

            if (loEstadoProcesoDTS == null)
            {
                this.textBoxInformacion.Text = "";
            }
            else
            {
                this.textBoxInformacion.Text = loEstadoProcesoDTS._Descripcion;
            }

        }

        /// <summary>
        /// Returns null when there is no grid, no current row or no current cell. The cast holds
        /// because ConfigurarGrid always binds a List&lt;EstadoProcesoDTS&gt;.
        /// </summary>
        private EstadoProcesoDTS EstadoProcesoCurrentRow()
        {

            EstadoProcesoDTS loEstadoProcesoDTS = null;

            if (this.ewgridValidaciones != null && this.ewgridValidaciones.CurrentRow != null)
            {
                DataGridViewCell loCurrentCell = this.ewgridValidaciones.CurrentCell;

                if (loCurrentCell != null)
                {
                    loEstadoProcesoDTS = (EstadoProcesoDTS)loCurrentCell.OwningRow.DataBoundItem;
                }
            }

            return loEstadoProcesoDTS;
        }

        /// <summary>
        /// Uses the controller's own _Validate, not this control's. It does not show a message box;
        /// it shows either the success text in green or the controller's _Error in red.
        /// </summary>
        private void RefreshIncidencias()
        {
            if (_oProcesosActuaDTSController._Validate())
            {
                this.labelInformacion.Text = "Puede continuar con el proceso de migración.";
                this.labelInformacion.ForeColor = Color.FromArgb(65, 169, 64);
            }
            else
            {
                this.labelInformacion.Text = _oProcesosActuaDTSController._Error;
                this.labelInformacion.ForeColor = Color.Red;
            }

        }

        /// <summary>
        /// The checkbox state after the click sets every shown row to that value, and the label is
        /// re-evaluated.
        /// </summary>
        private void chkTodos_Click(object sender, EventArgs e)
        {
            this.RefreshSel(this.chkTodos.Checked);
            this.RefreshIncidencias();
        }

        /// <summary>
        /// Only the rows in the current, possibly filtered, DataSource change. Rows hidden by the
        /// filter keep their tick.
        /// </summary>
        private void RefreshSel(bool llSel)
        {
            foreach (EstadoProcesoDTS loEstadoProcesoDTS in (List<EstadoProcesoDTS>)this.ewgridValidaciones.DataSource)
            {
                loEstadoProcesoDTS._Seleccion = llSel;
            }
            this.ewgridValidaciones.Refresh();
        }

        /// <summary>
        /// Runs on every focus entry, so each entry re-runs the controller and resets the filter.
        /// The select-all checkbox is visible only while a debugger is attached.
        /// </summary>
        private void ActuaDTSValidacion_Enter(object sender, EventArgs e)
        {
            this._Load();
            this.chkTodos.Visible = System.Diagnostics.Debugger.IsAttached;
        }

        /// <summary>
        /// Disposes the designer's component container when disposing is true, then lets the base
        /// class clean up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código generado por el Diseñador de Windows Forms

        /// <summary> 
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkTodos = new System.Windows.Forms.CheckBox();
            this.panelTituloFiltros = new Instalador.UserControls.PanelTitulo();
            this.ewgridValidaciones = new Instalador.Clases.ewgridBase();
            this.filtroIncidencias = new Instalador.DTS.UserControls.FiltroIncidencias();
            this.ewlabelValidacion = new Instalador.UserControls.ewlabel();
            this.ewLblIncidencias = new Instalador.UserControls.ewlabel();
            this.labelInformacion = new Instalador.UserControls.ewlabel();
            this.textBoxInformacion = new System.Windows.Forms.TextBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ewgridValidaciones)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.chkTodos);
            this.panel1.Controls.Add(this.panelTituloFiltros);
            this.panel1.Controls.Add(this.ewgridValidaciones);
            this.panel1.Controls.Add(this.filtroIncidencias);
            this.panel1.Controls.Add(this.ewlabelValidacion);
            this.panel1.Controls.Add(this.ewLblIncidencias);
            this.panel1.Controls.Add(this.labelInformacion);
            this.panel1.Controls.Add(this.textBoxInformacion);
            this.panel1.Location = new System.Drawing.Point(3, 6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(661, 422);
            this.panel1.TabIndex = 52;
            // 
            // chkTodos
            // 
            this.chkTodos.AutoSize = true;
            this.chkTodos.Location = new System.Drawing.Point(633, 139);
            this.chkTodos.Name = "chkTodos";
            this.chkTodos.Size = new System.Drawing.Size(15, 14);
            this.chkTodos.TabIndex = 51;
            this.chkTodos.Tag = "Todos";
            this.chkTodos.UseVisualStyleBackColor = true;
            this.chkTodos.Visible = false;
            this.chkTodos.Click += new System.EventHandler(this.chkTodos_Click);
            // 
            // panelTituloFiltros
            // 
            this.panelTituloFiltros._Titulo = "Filtros";
            this.panelTituloFiltros.AllowDrop = true;
            this.panelTituloFiltros.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelTituloFiltros.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.panelTituloFiltros.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.panelTituloFiltros.Location = new System.Drawing.Point(15, 86);
            this.panelTituloFiltros.Margin = new System.Windows.Forms.Padding(4);
            this.panelTituloFiltros.Name = "panelTituloFiltros";
            this.panelTituloFiltros.Size = new System.Drawing.Size(730, 16);
            this.panelTituloFiltros.TabIndex = 50;
            this.panelTituloFiltros.TabStop = false;
            // 
            // ewgridValidaciones
            // 
            this.ewgridValidaciones._ColorBorde = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(83)))), ((int)(((byte)(74)))));
            this.ewgridValidaciones._ColorDisabled = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(227)))), ((int)(((byte)(227)))));
            this.ewgridValidaciones._ColorFondoClaro = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(83)))), ((int)(((byte)(74)))));
            this.ewgridValidaciones._ColorFondoOscuro = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(83)))), ((int)(((byte)(74)))));
            this.ewgridValidaciones._ColorFuente = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.ewgridValidaciones._ColorResalte = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(83)))), ((int)(((byte)(74)))));
            this.ewgridValidaciones.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.ewgridValidaciones.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.ewgridValidaciones.DefaultCellStyle = dataGridViewCellStyle4;
            this.ewgridValidaciones.EnableHeadersVisualStyles = false;
            this.ewgridValidaciones.Font = new System.Drawing.Font("Segoe UI", 9.5F);
            this.ewgridValidaciones.Location = new System.Drawing.Point(19, 138);
            this.ewgridValidaciones.Name = "ewgridValidaciones";
            this.ewgridValidaciones.RowHeadersVisible = false;
            this.ewgridValidaciones.Size = new System.Drawing.Size(613, 170);
            this.ewgridValidaciones.TabIndex = 44;
            // 
            // filtroIncidencias
            // 
            this.filtroIncidencias.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.filtroIncidencias.Location = new System.Drawing.Point(18, 104);
            this.filtroIncidencias.Margin = new System.Windows.Forms.Padding(0);
            this.filtroIncidencias.Name = "filtroIncidencias";
            this.filtroIncidencias.Size = new System.Drawing.Size(620, 26);
            this.filtroIncidencias.TabIndex = 49;
            // 
            // ewlabelValidacion
            // 
            this.ewlabelValidacion.AutoSize = true;
            this.ewlabelValidacion.Font = new System.Drawing.Font("Segoe UI", 9.5F);
            this.ewlabelValidacion.Location = new System.Drawing.Point(18, 54);
            this.ewlabelValidacion.Name = "ewlabelValidacion";
            this.ewlabelValidacion.Size = new System.Drawing.Size(371, 17);
            this.ewlabelValidacion.TabIndex = 48;
            this.ewlabelValidacion.Text = "Por favor marque las incidencias de tipo aviso para validarlas.";
            // 
            // ewLblIncidencias
            // 
            this.ewLblIncidencias.Font = new System.Drawing.Font("Segoe UI", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ewLblIncidencias.Location = new System.Drawing.Point(14, 6);
            this.ewLblIncidencias.Name = "ewLblIncidencias";
            this.ewLblIncidencias.Size = new System.Drawing.Size(432, 37);
            this.ewLblIncidencias.TabIndex = 47;
            this.ewLblIncidencias.Text = "Incidencias detectadas";
            // 
            // labelInformacion
            // 
            this.labelInformacion.AutoSize = true;
            this.labelInformacion.Font = new System.Drawing.Font("Segoe UI", 9.5F);
            this.labelInformacion.ForeColor = System.Drawing.Color.Red;
            this.labelInformacion.Location = new System.Drawing.Point(16, 320);
            this.labelInformacion.Name = "labelInformacion";
            this.labelInformacion.Size = new System.Drawing.Size(650, 17);
            this.labelInformacion.TabIndex = 46;
            this.labelInformacion.Text = "No se puede continuar con el proceso de migración hasta que no estén solucionados " +
    "los errores detectados.";
            // 
            // textBoxInformacion
            // 
            this.textBoxInformacion.Font = new System.Drawing.Font("Segoe UI", 9.5F);
            this.textBoxInformacion.Location = new System.Drawing.Point(18, 349);
            this.textBoxInformacion.Multiline = true;
            this.textBoxInformacion.Name = "textBoxInformacion";
            this.textBoxInformacion.ReadOnly = true;
            this.textBoxInformacion.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxInformacion.Size = new System.Drawing.Size(613, 49);
            this.textBoxInformacion.TabIndex = 45;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // ActuaDTSValidacion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "ActuaDTSValidacion";
            this.Size = new System.Drawing.Size(733, 606);
            this.Enter += new System.EventHandler(this.ActuaDTSValidacion_Enter);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ewgridValidaciones)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

    }

}
