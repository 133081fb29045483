/*
 * Custom WinForms controls and a wizard-step record for an installer UI. A tab control hides its
 * tab strip, and a panel draws as a plain dark-gray bar. A DataGridView subclass paints its column
 * and row headers by hand with its own gradient, border and text colors, and on every paint it
 * puts back a saved cell style. Its derived grid adds helpers that build columns. While cells
 * paint, it also picks an image for each text-and-image cell from a per-column dictionary keyed by
 * the trimmed cell text, and the custom cell draws that image to the left of its text.
 * PaginaPasoWizard holds one wizard step's texts and state and passes back/next checks on to its
 * page control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Instalador.Clases {

    internal class Objects {
    }

    /// <summary>
    /// Tab control whose pages are switched from code. Outside design mode the visible tab strip is
    /// collapsed, so only the selected page's content shows.
    /// </summary>
    public class ewtabcontrolNoBorder : TabControl  {
        public ewtabcontrolNoBorder() {

            if (!DesignMode)
            {
                Multiline  = true;
                Appearance = TabAppearance.FlatButtons;
                // A 1-pixel item height with fixed sizing and flat buttons shrinks the strip
                // almost to nothing. The WndProc override below handles the header area that is
                // left.
                ItemSize   = new Size(0, 1);
                SizeMode   = TabSizeMode.Fixed;
            }
        }

        /// <summary>
        /// For the trapped message the result is set to 1 and base.WndProc is skipped, so the
        /// default rectangle adjustment never runs. Every other message, and every message in
        /// design mode, goes through the normal handling unchanged.
        /// </summary>
        protected override void WndProc(ref Message m) {
            // Hide tabs by trapping the TCM_ADJUSTRECT message
            if (m.Msg == 0x1328 && !DesignMode) m.Result = new IntPtr(1); else base.WndProc(ref m);
        }
    }

    /// <summary>
    /// Concrete line control; all of its look and behavior comes from ewLinebase.
    /// </summary>
    public class ewLine: ewLinebase {
        public ewLine() {

        }
    }

    /// <summary>
    /// Panel used as a separator line. It has no painting code of its own, so the line is just its
    /// dark-gray back color, and its size sets the thickness.
    /// </summary>
    public class ewLinebase : Panel {
        private bool _bAplicarEstilos = true;

        [Bindable(false)]
        [Category("Varios_Apariencia")]
        [DefaultValue(typeof(bool), "true")]
        [Description("Indica si se aplicarán estilos visulaes al control.")]
        [Localizable(true)]
        [DisplayName("Aplicar estilos")]
        public bool _AplicarEstilos    { get     { return _bAplicarEstilos; } set  {
                                                                                                // Only setting the flag to true requests a repaint;
                                                                                                // setting it to false just stores the value.
                                                                                                _bAplicarEstilos = value;
                                                                                                if (value)
                                                                                                {
                                                                                                    Invalidate();
                                                                                                } } }

    public ewLinebase()
        {
            // Double buffering avoids flicker when the panel is redrawn, for example while it is
            // resized.
            DoubleBuffered = true;
            BackColor = Color.DarkGray;
        }


    }

    /// <summary>
    /// DataGridView base that draws every header cell itself and keeps a snapshot of the default
    /// cell style, which OnPaint restores each time the grid paints.
    /// </summary>
    public class ewgridBase : DataGridView {
        /// <summary>
        /// Snapshot taken in the constructor. OnPaint copies its colors and font back into
        /// DefaultCellStyle, so any change made directly to DefaultCellStyle lasts only until the
        /// next paint. To restyle cells, change this object instead.
        /// </summary>
        public    DataGridViewCellStyle _oDefaultCellStyle;
        protected Color                 _oDefaultBackgroundColor;
        protected Color                 _oDefaultSelectionColor;
        private   int                   _nDefaultAlturaFila;

        /// <summary>
        /// Header text color. It is written into each header cell's style just before that cell's
        /// content is painted.
        /// </summary>
        private Color _oColorFuente = SystemColors.ControlText;
        private Color _oDefaultColorFuente = SystemColors.ControlText;

        [Bindable(false)]
        [Category("Varios_Apariencia")]
        [DefaultValue(typeof(Color), "ControlText")]
        [Description("Obtiene o establece el color de primer plano de los encabezados de columna (headers).")]
        [Localizable(false)]
        [DisplayName("Color de la fuente de headers")]
        public Color _ColorFuente
        {
            get { return _oColorFuente; }
            set { _oColorFuente = value; }
        }

        /// <summary>
        /// While the grid is disabled, this color is used for both gradient stops, which gives a
        /// flat header fill.
        /// </summary>
        private Color _oColorDisabled = SystemColors.ControlLight;
        private Color _oDefaultColorDisabled = SystemColors.ControlLight;

        [Bindable(false)]
        [Category("Varios_Apariencia")]
        [DefaultValue(typeof(Color), "ControlLight")]
        [Description("Obtiene o establece el color de fondo deshabilitado de los headers.")]
        [Localizable(false)]
        [Browsable(true)]
        [DisplayName("Color fondo deshabilitado")]
        public Color _ColorDisabled
        {
            get { return _oColorDisabled; }
            set { _oColorDisabled = value; }
        }

        /// <summary>
        /// Light gradient stop: the top edge for column headers and the left edge for row headers.
        /// </summary>
        private Color _oColorFondoClaro = SystemColors.ButtonFace;
        private Color _oDefaultColorFondoClaro = SystemColors.ButtonFace;

        public Color _ColorFondoClaro
        {
            get { return _oColorFondoClaro; }
            set { _oColorFondoClaro = value; }
        }

        /// <summary>
        /// Dark gradient stop: the bottom edge for column headers and the right edge for row
        /// headers.
        /// </summary>
        private Color _oColorFondoOscuro = SystemColors.ButtonShadow;
        private Color _oDefaultColorFondoOscuro = SystemColors.ButtonShadow;

        [Category("Varios_Apariencia")]
        [DefaultValue(typeof(Color), "ButtonShadow")]
        [Description("Color oscuro de fondo para estilos degradados.")]
        [DisplayName("Color oscuro")]
        public Color _ColorFondoOscuro
        {
            get { return _oColorFondoOscuro; }
            set { _oColorFondoOscuro = value; }
        }

        private Color _oColorBorde = SystemColors.ActiveBorder;
        private Color _oDefaultColorBorde = SystemColors.ActiveBorder;

        [Category("Varios_Apariencia")]
        [DefaultValue(typeof(Color), "ActiveBorder")]
        [Description("Color del borde de los headers.")]
        [DisplayName("Color del borde")]
        public Color _ColorBorde
        {
            get { return _oColorBorde; }
            set { _oColorBorde = value; }
        }

        /// <summary>
        /// Highlight color for the inner rectangle drawn around each header and for the bottom line
        /// under row headers.
        /// </summary>
        private Color _oColorResalte = Color.White;
        private Color _oDefaultColorResalte = Color.White;

        [Category("Varios_Apariencia")]
        [DefaultValue(typeof(Color), "White")]
        [Description("Color de resalte de los headers.")]
        [DisplayName("Color de resalte")]
        public Color _ColorResalte
        {
            get { return _oColorResalte; }
            set { _oColorResalte = value; }
        }

        /// <summary>
        /// The cell-style snapshot gets an 8.25pt font while the grid itself uses 9.5pt. The light,
        /// dark and highlight colors are all set to RGB(81,83,74), so headers show as a flat dark
        /// band with white text unless a caller sets different light and dark colors.
        /// </summary>
        public ewgridBase()
        {
            if (!DesignMode)
            {
                _oDefaultCellStyle                                 = DefaultCellStyle.Clone();
                _oDefaultCellStyle.Font                            = new Font("Segoe UI",8.25f);
                _oDefaultBackgroundColor                           = Color.FromArgb(255,255,255);
                _oDefaultSelectionColor                            = Color.FromArgb(106,174,144);
                _nDefaultAlturaFila                                = RowTemplate.Height;

                Font                                               = new Font("Segoe UI",9.5f);
                BorderStyle                                        = BorderStyle.FixedSingle;
                _ColorFondoClaro                                   = Color.FromArgb(81,83,74);
                _ColorFondoOscuro                                  = Color.FromArgb(81,83,74);
                _ColorResalte                                      = Color.FromArgb(81,83,74);
                _ColorDisabled                                     = Color.FromArgb(227,227,227);
                _ColorBorde                                        = Color.FromArgb(81,83,74);
                _ColorFuente                                       = Color.FromArgb(255,255,255);

                // Turning off header visual styles lets the colors drawn in PaintHeaders show
                // instead of the theme's header rendering.
                EnableHeadersVisualStyles                          = false;
                // With both styles set, all painting happens in one buffered pass, which limits
                // flicker from the hand-drawn headers.
                SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                SetStyle(ControlStyles.OptimizedDoubleBuffer, true);  
            }
        }

        /// <summary>
        /// Runs the normal paint first, then forces colors, font, row-header visibility and border
        /// styles back to fixed values. Because these are set after painting, they take effect from
        /// the next paint on, and any outside change to them lasts only until the next paint.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            try
            {
                EnableHeadersVisualStyles                          = false;

                base.OnPaint(e);
                BackgroundColor                                    = _oDefaultBackgroundColor;
                DefaultCellStyle.BackColor                         = _oDefaultCellStyle.BackColor;
                DefaultCellStyle.SelectionForeColor                = _oDefaultCellStyle.SelectionForeColor;
                DefaultCellStyle.SelectionBackColor                = _oDefaultCellStyle.SelectionBackColor;
                DefaultCellStyle.ForeColor                         = _oDefaultCellStyle.ForeColor;
                DefaultCellStyle.Font                              = _oDefaultCellStyle.Font;

                // Row headers are hidden again on every paint, whatever callers set between
                // paints.
                RowHeadersVisible                                  = false;
                RowHeadersBorderStyle                              = DataGridViewHeaderBorderStyle.Raised;
                ColumnHeadersBorderStyle                           = DataGridViewHeaderBorderStyle.Raised;
                CellBorderStyle                                    = DataGridViewCellBorderStyle.Single;

            }
            catch (Exception ex)
            {
                // Exceptions are swallowed. A message box appears only when a debugger is
                // attached, so in a normal run a failure here leaves the grid partly restyled
                // without any notice.
                if (System.Diagnostics.Debugger.IsAttached ) {
                    MessageBox.Show("Error método OnPaint() objecto ewgridbase "+ex.Message);
                }

            }
        }

        /// <summary>
        /// base.OnCellPainting raises the CellPainting event first, so handlers such as ewgrid's
        /// image lookup run before any header is drawn here. A row index of -1 marks a column
        /// header, drawn with a 90-degree (top-to-bottom) gradient. A column index of -1 marks a
        /// row header, drawn left to right. The top-left corner cell has both indexes at -1, so it
        /// goes through PaintHeaders twice.
        /// </summary>
        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e) {
            base.OnCellPainting(e);
            // Check for the header cells

            if (e.RowIndex == -1)   { PaintHeaders(e, 90); }
            if (e.ColumnIndex == -1)  { PaintHeaders(e, 0); }
        }

        /// <summary>
        /// Paints a header cell entirely by hand and sets e.Handled so the grid skips its own
        /// header painting. tnAngle sets the gradient direction and also chooses which set of
        /// border offsets is used.
        /// </summary>
        private void PaintHeaders(DataGridViewCellPaintingEventArgs e, float tnAngle) {
            Color lcColorClaro = _ColorFondoClaro;
            Color lcColorOscuro = _ColorFondoOscuro;

            if (Enabled == false ) {
                lcColorClaro = _ColorDisabled;
                lcColorOscuro = _ColorDisabled; 
            }

            
            Rectangle headerBounds = e.CellBounds;

            var backBrush = new System.Drawing.Drawing2D.LinearGradientBrush(headerBounds, lcColorClaro, lcColorOscuro, tnAngle, true);
                            

            // Sets the ramp explicitly, with the light color at position 0 and the dark color at
            // position 1, and replaces the brush's own two-color interpolation.
            System.Drawing.Drawing2D.ColorBlend blend = new System.Drawing.Drawing2D.ColorBlend();
            blend.Positions = new float[] { 0f, 1f };
            blend.Colors = new Color[] { lcColorClaro, lcColorOscuro };
            backBrush.InterpolationColors = blend;

            // The fill is shifted up one pixel but keeps the same height. As a result, the cell's
            // bottom pixel row is not covered by this brush.
            e.Graphics.FillRectangle(backBrush,e.CellBounds.X , e.CellBounds.Y-1,e.CellBounds.Width , e.CellBounds.Height );

            // Column headers get an outer ActiveBorder rectangle shifted one pixel left, so
            // neighboring headers share one border line, plus an inner highlight rectangle one
            // pixel shorter. Example: a header at X=100 with width 80 has its border drawn from
            // x=99 to x=179.
            if (tnAngle == 90) {
                e.Graphics.DrawRectangle(new Pen(SystemColors.ActiveBorder), e.CellBounds.X - 1, e.CellBounds.Y, e.CellBounds.Width, e.CellBounds.Height - 1);
                e.Graphics.DrawRectangle(new Pen(this._ColorResalte), e.CellBounds.X - 1, e.CellBounds.Y, e.CellBounds.Width, e.CellBounds.Height - 2);
            } else {
                // Row headers keep their X position but start one pixel higher, and the highlight
                // rectangle is inset by making its width and height 2 pixels smaller.
                e.Graphics.DrawRectangle(new Pen(SystemColors.ActiveBorder), e.CellBounds.X   , e.CellBounds.Y -1 , e.CellBounds.Width - 1 , e.CellBounds.Height - 1);
                e.Graphics.DrawRectangle(new Pen(this._ColorResalte), e.CellBounds.X, e.CellBounds.Y, e.CellBounds.Width-2, e.CellBounds.Height -2);
            }

            // For row headers the cell is painted again: first the default background, then a
            // fresh gradient over the full cell bounds, then a highlight line on the bottom pixel
            // row. This covers most of what was drawn above.
            if (e.ColumnIndex == -1)
            {
                e.PaintBackground(e.CellBounds, true);
                e.Handled = true;

                using (Brush gradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(e.CellBounds, lcColorClaro, lcColorOscuro, tnAngle, true))
                {
                    using (Pen forePen = new  System.Drawing.Pen(this._ColorResalte))
                    {
                        // Draw the gradient
                        e.Graphics.FillRectangle(gradientBrush, e.CellBounds);

 

                        // Draw the bottom line
                        e.Graphics.DrawLine(forePen, e.CellBounds.Left, e.CellBounds.Bottom - 1, e.CellBounds.Right, e.CellBounds.Bottom - 1);
                        e.Handled = true;
                    }
                }
            }

            // The text is drawn last, in the header color, on top of the custom background.
            // Handled = true stops the grid from painting the cell again over it.
            e.CellStyle.ForeColor = _ColorFuente;
            e.PaintContent(e.ClipBounds);
            e.Handled = true;
        }

    }

    /// <summary>
    /// Grid used by the installer pages. Its columns are built through the _New...Column helpers,
    /// and its text-and-image cells get their images from a value-to-image dictionary while they
    /// paint.
    /// </summary>
    public class ewgrid : ewgridBase
    {

        public ewgrid() {
            _                        = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
            RowHeadersVisible        = false;
            suscripcionEventos();
        }

        ~ewgrid() {
            cancelarsuscripcionEventos();
        }

        /// <summary>
        /// Removing the handler before adding it keeps a single subscription even if this runs more
        /// than once, because delegates to the same method on the same instance compare equal.
        /// </summary>
        private void suscripcionEventos(){
            cancelarsuscripcionEventos();
            this.CellPainting += new DataGridViewCellPaintingEventHandler(Ewgrid_CellPainting);
        }

        private void cancelarsuscripcionEventos() {
            this.CellPainting -= new DataGridViewCellPaintingEventHandler(Ewgrid_CellPainting);
        }

        #region Eventos
        /// <summary>
        /// Runs for every cell paint. For a text-and-image data cell with a value, it trims the
        /// value's text; if the column's _ListImages has that key with a non-null image, the image
        /// is assigned to the cell. Example: a value of " Pendiente " looks up "Pendiente". A
        /// missing key, a null entry, a null or empty dictionary, or a header row leaves the cell's
        /// image as it was.
        /// </summary>
        private void Ewgrid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex > -1)
            {
                var column = this.Columns[e.ColumnIndex];
                if (this.Columns[e.ColumnIndex] is ewDataGridViewTextAndImageColumn)
                {
                    Dictionary<string, System.Drawing.Image> lnListImage = ((ewDataGridViewTextAndImageColumn)this.Columns[e.ColumnIndex])._ListImages;
                    if (lnListImage !=null  && lnListImage.Count > 0 && e.RowIndex > -1 && this.Rows[e.RowIndex].Cells[e.ColumnIndex].Value != null)
                    {
                        string lcValue = this.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString().Trim();
                        if (lnListImage.ContainsKey(lcValue)) {
                            Image lnImagen = lnListImage[lcValue];
                            // The cast works because the column's constructor sets
                            // ewDataGridViewTextAndImageCell as its cell template.
                            if (lnImagen != null)
                            {
                                ((ewDataGridViewTextAndImageCell)this.Rows[e.RowIndex].Cells[e.ColumnIndex]).Image = lnImagen;
                            }
                        }

                    }
                 }
            }

        }
        #endregion


        /// <summary>
        /// Adds a check-box column bound through DataPropertyName; it is visible and read-only
        /// unless the caller says otherwise.
        /// </summary>
        protected internal void _NewDataGridBoolColumn(string tcName, string tcHeaderText, string tcDataPropertyName
                                            , Int32 tnWidth
                                            , bool tlVisible = true
                                            , bool tlReadOnly = true
                                            )
        {
            // Crear una nueva instancia de la columna de casilla
            using (DataGridViewCheckBoxColumn columna = new DataGridViewCheckBoxColumn())
            {
                // Establecer las propiedades de la columna (opcional)
                columna.Name = tcName;
                columna.HeaderText = tcHeaderText;
                columna.ValueType = typeof(string);
                columna.Width = tnWidth;
                columna.Visible = tlVisible;
                columna.ReadOnly = tlReadOnly;
                columna.DataPropertyName = tcDataPropertyName;
                // Añadir la columna al DataGridView
                this.Columns.Add(columna);

            }

        }

        /// <summary>
        /// Adds a text column. A non-blank tcDefaultFormat becomes the cell format string. tlFill
        /// makes the column fill the spare width, with a 100-pixel minimum.
        /// </summary>
        protected internal void _NewTextBoxColumn(string tcName, string tcHeaderText, string tcDataPropertyName
                        , Int32 tnWidth
                        , bool tlFill = false
                        , bool tlVisible = true
                        , bool tlReadOnly = true
                        , string tcDefaultFormat = ""
                            ) {
            // Crear una nueva instancia de la columna de texto
            using (DataGridViewTextBoxColumn columna = new DataGridViewTextBoxColumn()) {
                // Establecer las propiedades de la columna (opcional)
                columna.Name = tcName;
                columna.HeaderText = tcHeaderText;
                columna.ValueType = typeof(string);
                columna.Width = tnWidth;
                columna.Visible = tlVisible;
                columna.ReadOnly = tlReadOnly;
                columna.DataPropertyName = tcDataPropertyName;
                if (!string.IsNullOrWhiteSpace(tcDefaultFormat))
                {
                    columna.DefaultCellStyle.Format = tcDefaultFormat;
                }

                if (tlFill) {
                    columna.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    columna.MinimumWidth = 100;
                }
                // Añadir la columna al DataGridView
                this.Columns.Add(columna);

            }

        }

        /// <summary>
        /// Adds a DateTime column that users cannot resize and whose values are centered. Unlike
        /// the text helper, it takes no format argument.
        /// </summary>
        protected internal void _NewDateTimeColumn(string tcName, string tcHeaderText, string tcDataPropertyName
                                                   , Int32 tnWidth
                                                   , bool tlVisible = true
                                                   , bool tlReadOnly = true
                                            ) {
            // Crear una nueva instancia de la columna de texto
            using (DataGridViewTextBoxColumn columna = new DataGridViewTextBoxColumn()) {

                // Establecer las propiedades de la columna (opcional)
                columna.Name = tcName;
                columna.HeaderText = tcHeaderText;
                columna.ValueType = typeof(DateTime);
                columna.Width = tnWidth;
                columna.Visible = tlVisible;
                columna.DataPropertyName = tcDataPropertyName;
                columna.Resizable = DataGridViewTriState.False;
                columna.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                columna.ReadOnly = tlReadOnly;

                // Añadir la columna al DataGridView
                this.Columns.Add(columna);

            }

        }

        /// <summary>
        /// Adds a text-and-image column. Its _ListImages dictionary drives the per-cell image
        /// lookup in Ewgrid_CellPainting. The column cannot be sorted, and both its cells and its
        /// header are left-aligned.
        /// </summary>
        protected internal void _NewTextAndImageColumn(string tcName, string tcHeaderText, string tcDataPropertyName
                                                       , Int32 tnWidth
                                                       , Dictionary<string, System.Drawing.Image> tnListImages
                                                       , bool tlFill = false
                                                       , bool tlVisible = true
                                                       , bool tlReadOnly = true
                                        ) {
            // Crear una nueva instancia de la columna de texto e imagen
            using (ewDataGridViewTextAndImageColumn lnTxtImgCol = new ewDataGridViewTextAndImageColumn())
            {
                lnTxtImgCol.AutoSizeMode                                      = DataGridViewAutoSizeColumnMode.Fill;
                lnTxtImgCol.Name                                              = "EstadoAccion";
                lnTxtImgCol.HeaderText                                        = "Estado/Acción a realizar";
                // The dictionary reference itself is stored, so later changes to that dictionary
                // affect which images the cells pick up.
                lnTxtImgCol._ListImages                                       = tnListImages;
                lnTxtImgCol.Width                                             = tnWidth;
                lnTxtImgCol.Visible                                           = tlVisible;
                lnTxtImgCol.ReadOnly                                          = tlReadOnly;
                                
                lnTxtImgCol.DefaultCellStyle.Alignment                        = DataGridViewContentAlignment.MiddleLeft;
                lnTxtImgCol.HeaderCell.Style.Alignment                        = DataGridViewContentAlignment.MiddleLeft;
                lnTxtImgCol.SortMode                                          = DataGridViewColumnSortMode.NotSortable;
                lnTxtImgCol.DataPropertyName                                  = "EstadoAccion";
                            
                if (tlFill) {
                    lnTxtImgCol.AutoSizeMode                                  = DataGridViewAutoSizeColumnMode.Fill;
                    lnTxtImgCol.MinimumWidth                                  = 100;
                }
                this.Columns.Add(lnTxtImgCol);
            }

        }

    }

    // Define a custom cell supporting the display of both text and image.
    // The cell derives from the TextBox cell, and contains and Image property.
    // The base painting method is
    // invoked first to paint the text, along with the appropriate background
    // color. Then the image is painted as well.

    #region DataGridViewTextAndImage
    public class ewDataGridViewTextAndImageCell : DataGridViewTextBoxCell
    {

        /// <summary>
        /// The cell's own image. When it is null and the cell belongs to a text-and-image column,
        /// the Image getter falls back to the column's Image.
        /// </summary>
        private System.Drawing.Image imageValue;
        private System.Drawing.Size imageSize;

        /// <summary>
        /// The grid creates cells by cloning the template, so the image and its size are copied
        /// here so that copies keep them.
        /// </summary>
        public override object Clone()
        {
            ewDataGridViewTextAndImageCell cell =
                (ewDataGridViewTextAndImageCell)base.Clone();
            cell.imageValue = this.imageValue;
            cell.imageSize = this.imageSize;
            return cell;
        }

        public System.Drawing.Image Image
        {
            get
            {
                if (OwningColumn == null || this.OwningTextAndImageColumn == null)
                {
                    return this.imageValue;
                }
                if (this.imageValue != null)
                {
                    return this.imageValue;
                }
                return this.OwningTextAndImageColumn.Image;
            }
            set
            {
                // State changes only when the image is different. The left padding reserves the
                // image width plus the vertical margin, which Paint also uses as the left margin.
                // Example: a 16x16 image in a 22-pixel-high cell gives 16 + (22 - 16) / 2 = 19
                // pixels, so the text starts after the image.
                if (this.imageValue != value)
                {
                    this.imageValue = value;
                    this.imageSize = value.Size;
                    Padding newPadding = this.InheritedStyle.Padding;
                    this.Style.Padding = new Padding(this.imageSize.Width + (Size.Height - Image.Height) / 2, newPadding.Top, newPadding.Right,
                        newPadding.Bottom);
                }
            }
        }

        /// <summary>
        /// The base class draws the background and text first, then the image goes on top, clipped
        /// to the cell. The clip is set inside a graphics container, so ending the container undoes
        /// it. The image is centered vertically and gets a left margin equal to that vertical
        /// margin. Example: a cell height of 22 and an image height of 16 put the image 3 pixels
        /// from the left and top edges.
        /// </summary>
        protected override void Paint(Graphics graphics,Rectangle clipBounds,Rectangle cellBounds,int rowIndex
            ,DataGridViewElementStates cellState,
            object value,object formattedValue
            ,string errorText,DataGridViewCellStyle cellStyle
            ,DataGridViewAdvancedBorderStyle advancedBorderStyle
            ,DataGridViewPaintParts paintParts){
            // Paint the base content
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState,value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);

            if (this.Image != null)
            {
                System.Drawing.Drawing2D.GraphicsContainer container = graphics.BeginContainer();
                graphics.SetClip(cellBounds);
                graphics.DrawImage(this.Image, cellBounds.Location.X + (cellBounds.Height - this.Image.Height) / 2,
                                               cellBounds.Location.Y + (cellBounds.Height - this.Image.Height)/2,
                                               this.Image.Width,
                                               this.Image.Height);
                graphics.EndContainer(container);
            }
        }

        /// <summary>
        /// Null when the cell sits in an ordinary column; the Image getter then returns only the
        /// cell's own image.
        /// </summary>
        private ewDataGridViewTextAndImageColumn OwningTextAndImageColumn
        {
            get
            {
                return OwningColumn as ewDataGridViewTextAndImageColumn;
            }
        }
    }

    #endregion
    // Define a custom column supporting the display of both text and image
    // The column derives from the DataGridViewTextBoxCell column used for
    // text display. A new inheriting cell now normally needs to be assigned by
    // constructor to the base class cell template. The column contains an
    // Image property that is pushed to the cells.
    #region DataGridViewTextAndImageColumn
    public class ewDataGridViewTextAndImageColumn : DataGridViewTextBoxColumn {
        /// <summary>
        /// Default image for cells in this column that have no image of their own.
        /// </summary>
        private System.Drawing.Image imageValue;
        private System.Drawing.Size imageSize;
        private System.Windows.Forms.SortOrder showGlifoOrder;
        private System.Drawing.Image _oColumnHeaderImage = null;
        private System.Windows.Forms.HorizontalAlignment _oColumnHeaderImageAlign;
        /// <summary>
        /// Maps trimmed cell text to the image shown in that cell; ewgrid reads it while cells
        /// paint.
        /// </summary>
        private Dictionary<string, System.Drawing.Image> listimages;

        /// <summary>
        /// Setting the template makes each cell of this column an ewDataGridViewTextAndImageCell,
        /// the type that the image assignment in ewgrid casts to.
        /// </summary>
        public ewDataGridViewTextAndImageColumn() {
            this.CellTemplate = new ewDataGridViewTextAndImageCell();
        }


        public System.Windows.Forms.SortOrder _ShowGlifoOrder {
            get {
                return this.showGlifoOrder;
            }
            set {
                this.showGlifoOrder = value;
            }
        }

        /// <summary>
        /// Copies the default image and its size into the copy made by base.Clone.
        /// </summary>
        public override object Clone()
        {
            ewDataGridViewTextAndImageColumn column =
                (ewDataGridViewTextAndImageColumn)base.Clone();
            column.imageValue = this.imageValue;
            column.imageSize = this.imageSize;
            return column;
        }

        public System.Drawing.Image Image
        {
            get
            {
                return this.imageValue;
            }
            set
            {
                if (this.Image != value)
                {
                    this.imageValue = value;

                    this.imageSize = value.Size;
                    // Sets the left padding of the column's default cell style to the image width
                    // so that text starts after the image, and keeps the inherited top, right and
                    // bottom padding. If InheritedStyle is null, the padding is left unchanged.
                    if (this.InheritedStyle != null)
                    {
                        Padding inheritedPadding = this.InheritedStyle.Padding;
                        this.DefaultCellStyle.Padding = new Padding(this.imageSize.Width, inheritedPadding.Top, inheritedPadding.Right,
                            inheritedPadding.Bottom);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null if CellTemplate has been replaced with some other cell type.
        /// </summary>
        private ewDataGridViewTextAndImageCell TextAndImageCellTemplate
        {
            get
            {
                return this.CellTemplate as ewDataGridViewTextAndImageCell;
            }
        }

        internal Size ImageSize
        {
            get
            {
                return this.imageSize;
            }
        }

        public System.Drawing.Image _ColumnHeaderImage
        {
            get
            {
                return _oColumnHeaderImage;
            }
            set
            {
                _oColumnHeaderImage = value;
            }
        }

        public System.Windows.Forms.HorizontalAlignment _ColumnHeaderImageAlign
        {
            get
            {
                return _oColumnHeaderImageAlign;
            }
            set
            {
                _oColumnHeaderImageAlign = value;
            }
        }

        public Dictionary<string, System.Drawing.Image> _ListImages
        {
            get
            {
                return listimages;
            }
            set
            {
                listimages = value;
            }
        }
    }
    #endregion

    /// <summary>
    /// Describes one wizard step: its texts, page class and control, load, visibility and error
    /// flags, and the step it belongs to. The text getters return trimmed values, so a stored "
    /// Datos " reads back as "Datos". The setters only store the value.
    /// </summary>
    public class PaginaPasoWizard {
        private string _cDescripcionPaso = "";
        private string _cDescripcionLargaPaso = "";
        private string _cNombrePagina = "";
        private string _cClasePagina = "";
        private string _cTitulo = "";
        private bool _lCargada;
        /// <summary>
        /// Page control, held as a plain object. _Before and _Next pass calls on to it only when it
        /// is a MultiPagesWizard.
        /// </summary>
        private object _oControlPagina;
        private UserControls.InstaladorBase _oControl;
        private bool _lVisible = true;
        private UserControls.PasoWizard _oPaso;
        private bool _lExisteError;
        private string _cTextoBoton = "";


        public string _DescripcionPaso {
            get {
                return _cDescripcionPaso.Trim();
            }
            set {
                if (value != _cDescripcionPaso) {
                    _cDescripcionPaso = value;
                }
            }
        }
        public string _DescripcionLargaPaso {
            get {
                return _cDescripcionLargaPaso.Trim();
            }
            set {
                if (value != _cDescripcionLargaPaso) {
                    _cDescripcionLargaPaso = value;
                }
            }
        }
        public string _NombrePagina {
            get {
                return _cNombrePagina.Trim();
            }
            set {
                if (value != _cNombrePagina) {
                    _cNombrePagina = value;
                }
            }
        }

        public string _ClasePagina {
            get {
                return _cClasePagina.Trim();
            }
            set {
                if (value != _cClasePagina) {
                    _cClasePagina = value;
                }
            }
        }

        public bool _Cargada {
            get {
                return _lCargada;
            }
            set {
                if (value != _lCargada) {
                    _lCargada = value;
                }
            }
        }

        public object _ControlPagina {
            get {
                return _oControlPagina;
            }
            set {
                if (value != _oControlPagina) {
                    _oControlPagina = value;
                }
            }
        }

        public UserControls.InstaladorBase _Control {
            get {
                return _oControl;
            }
            set {
                if (value != _oControl) {
                    _oControl = value;
                }
            }
        }
        public string _Titulo {
            get {
                return _cTitulo.Trim();
            }
            set {
                if (value != _cTitulo) {
                    _cTitulo = value;
                }
            }
        }

        public UserControls.PasoWizard _Paso {
            get {
                return _oPaso;
            }
            set {
                if (value != _oPaso) {
                    _oPaso = value;
                }
            }
        }

        public bool _ExisteError {
            get {
                return _lExisteError;
            }
            set {
                if (value != _lExisteError) {
                    _lExisteError = value;
                }
            }
        }

        public bool _Visible {
            get {
                return _lVisible;
            }
            set {
                if (value != _lVisible) {
                    _lVisible = value;
                }
            }
        }

        /// <summary>
        /// Unlike the other text properties, this one is returned without trimming.
        /// </summary>
        public string _TextoBotonSiguiente {
            get {
                return _cTextoBoton;
            }
            set {
                _cTextoBoton = value;
            }
        }

        /// <summary>
        /// Asks a multi-page control whether it can move back. For a control of any other type, or
        /// for null, it returns true.
        /// </summary>
        public bool _Before() {
            if (this._oControlPagina is UserControls.MultiPagesWizard) {
                return ((UserControls.MultiPagesWizard)this._oControlPagina)._Before();
            } else {
                return true;
            }
        }

        /// <summary>
        /// Same pass-through for moving forward, again returning true when the control is not a
        /// MultiPagesWizard.
        /// </summary>
        public bool _Next() {
            if (this._oControlPagina is UserControls.MultiPagesWizard) {
                return ((UserControls.MultiPagesWizard)this._oControlPagina)._Next();
            } else {
                return true;
            }
        }

    }

}
