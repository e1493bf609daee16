// Stands in for the grid's COM class JQGridViewClass (CLSID 7ca5368e-34d7-4d3e-b6e4-55c33a6dbddb),
// the ActiveX control that part 008's AxJQGridView hosts and part 009 declares. A WinForms control
// over com.miletra.grid.GridData, the grid that GetWebGrid/SetWebGrid carry as Base64: cells,
// counts, widths, visibility, current cell and selection, with the events that the callers handle.
// The members that no caller uses are in JQGridViewStandIn.EventsAndUnsupported.cs and throw NotSupportedException.
namespace JQGridViewControl
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.IO;
    using System.Windows.Forms;
    using com.miletra.grid;

    public partial class JQGridViewStandIn : UserControl, JQGridView
    {
        private com.miletra.grid.GridData grid = new com.miletra.grid.GridData();
        private readonly JQGridDataStandIn data;
        private int curCol = -1;
        private int curRow = -1;
        private GridField? selection;
        private int updateCount;
        private bool painting;
        private uint color = 0xFFFFFF;
        private TxBorderStyle borderStyle = TxBorderStyle.bsSingle;
        private TxScrollStyle scrollBars = TxScrollStyle.ssBoth;
        private bool transparent;
        private TextBox editor;
        private int editCol;
        private int editRow;
        private int actOptions;
        private bool autoHeadLock;
        private int tailColCount;
        private int tailRowCount;
        private bool modified;
        private TxNextDirection nextDirection = TxNextDirection.dirDown; // value chosen here: until a caller sets one

        public JQGridViewStandIn()
        {
            this.data = new JQGridDataStandIn(this);
            base.DoubleBuffered = true;
            this.MouseDown += this.GridMouseDown;
            this.MouseUp += (s, e) => this.RaiseMouse(this.OnMouseUp, e);
            this.MouseClick += this.GridMouseClick;
            this.DoubleClick += (s, e) => { if (this.OnDblClick != null) this.OnDblClick(); };
            this.Resize += (s, e) => { if (this.OnResize != null) this.OnResize(); };
            this.KeyDown += (s, e) => this.RaiseKey(this.OnKeyDown, e);
            this.KeyUp += (s, e) => this.RaiseKey(this.OnKeyUp, e);
            this.KeyPress += (s, e) => { if (!char.IsControl(e.KeyChar)) this.BeginEdit(e.KeyChar.ToString()); };
        }

        /// <summary>The grid behind the control; SetWebGrid, LoadFromFile and Reset replace it.</summary>
        internal com.miletra.grid.GridData Grid
        {
            get { return this.grid; }
            set
            {
                this.EndEdit(false);
                this.grid = value;
                this.curCol = this.curRow = -1;
                this.selection = null;
                this.modified = false;
                this.Changed();
            }
        }

        /// <summary>
        /// Whether cell data has been entered or written since the grid was loaded or replaced
        /// (GridData.Modified); the caller may also set or clear it.
        /// </summary>
        internal bool Modified
        {
            get { return this.modified; }
            set { this.modified = value; }
        }

        /// <summary>
        /// Repaints unless an update is under way (BeginUpdate … EndUpdate) or the change is a
        /// BeforeDrawCell handler's, made for the drawing under way.
        /// </summary>
        internal void Changed()
        {
            if (this.updateCount == 0 && !this.painting)
                this.Invalidate();
        }

        #region properties the callers use

        uint IJQGridView.Color
        {
            get { return this.color; }
            set { this.color = value; this.BackColor = FromOle(value); }
        }

        bool IJQGridView.Enabled
        {
            get { return this.Enabled; }
            set { this.Enabled = value; }
        }

        bool IJQGridView.Visible
        {
            get { return this.Visible; }
            set { this.Visible = value; }
        }

        TxBorderStyle IJQGridView.BorderStyle
        {
            get { return this.borderStyle; }
            set { this.borderStyle = value; this.Changed(); }
        }

        TxScrollStyle IJQGridView.ScrollBars
        {
            get { return this.scrollBars; }
            // The value is only stored: this stub never scrolls and shows no scroll bars, and
            // PaintCells stops at the control's edge, so cells past it stay undrawn even when the
            // arrow keys make one current.
            set { this.scrollBars = value; }
        }

        bool IJQGridView.Transparent
        {
            get { return this.transparent; }
            // The value is only stored; painting in this stub always fills every cell's back
            // colour and never shows what lies behind the control.
            set { this.transparent = value; }
        }

        bool IJQGridView.DoubleBuffered
        {
            get { return base.DoubleBuffered; }
            set { base.DoubleBuffered = value; }
        }

        /// <summary>Whether the current cell is being edited; set false, the edit is entered.</summary>
        bool IJQGridView.Editing
        {
            get { return this.editor != null && this.editor.Visible; }
            set
            {
                if (value)
                    this.BeginEdit(null);
                else
                    this.EndEdit(true);
            }
        }

        int IJQGridView.ActOptions
        {
            get { return this.actOptions; }
            set { this.actOptions = value; }
        }

        bool IJQGridView.AutoHeadLock
        {
            get { return this.autoHeadLock; }
            set { this.autoHeadLock = value; }
        }

        int IJQGridView.ColCount
        {
            get { return this.grid.ColCount; }
            set { this.grid.ColCount = value; this.Changed(); }
        }

        int IJQGridView.RowCount
        {
            get { return this.grid.RowCount; }
            set { this.grid.RowCount = value; this.Changed(); }
        }

        /// <summary>The head columns are the grid's locked left columns.</summary>
        int IJQGridView.HeadColCount
        {
            get { return this.grid.LockTopCol; }
            set { this.grid.LockTopCol = value; this.Changed(); }
        }

        /// <summary>The head rows are the grid's locked top rows.</summary>
        int IJQGridView.HeadRowCount
        {
            get { return this.grid.LockTopRow; }
            set { this.grid.LockTopRow = value; this.Changed(); }
        }

        int IJQGridView.TailColCount
        {
            get { return this.tailColCount; }
            // Tail counts are only stored here, and LockTail also only stores them; unlike the
            // head counts, they never reach the GridData or the drawing.
            set { this.tailColCount = value; }
        }

        int IJQGridView.TailRowCount
        {
            get { return this.tailRowCount; }
            set { this.tailRowCount = value; }
        }

        /// <summary>Where the current cell moves when an edit is entered with Enter.</summary>
        TxNextDirection IJQGridView.NextDirection
        {
            get { return this.nextDirection; }
            set { this.nextDirection = value; }
        }

        int IJQGridView.CurCol
        {
            get { return this.curCol; }
            set { this.SelectCell(value, this.curRow); }
        }

        int IJQGridView.CurRow
        {
            get { return this.curRow; }
            set { this.SelectCell(this.curCol, value); }
        }

        JQGridData IJQGridView.GridData
        {
            get { return this.data; }
        }

        JQGridView IJQGridView.SelfObject
        {
            get { return this; }
        }

        #endregion

        #region methods the callers use

        bool IJQGridView.get_ColVisible(int Index)
        {
            return this.grid.getColVisible(Index);
        }

        void IJQGridView.set_ColVisible(int Index, bool Value)
        {
            this.grid.setColVisible(Index, Value);
            this.Changed();
        }

        bool IJQGridView.get_RowVisible(int Index)
        {
            return this.grid.getRowVisible(Index);
        }

        void IJQGridView.set_RowVisible(int Index, bool Value)
        {
            this.grid.setRowVisible(Index, Value);
            this.Changed();
        }

        void IJQGridView.BeginUpdate()
        {
            this.updateCount++;
        }

        void IJQGridView.EndUpdate()
        {
            if (this.updateCount > 0 && --this.updateCount == 0)
                this.Invalidate();
        }

        void IJQGridView.UpdateCell(int ColNum, int RowNum)
        {
            // ColNum and RowNum are ignored in this stub: it repaints the whole control through
            // Changed, so nothing is drawn while BeginUpdate calls are still open.
            this.Changed();
        }

        /// <summary>The cell's edit text, as the OnGetEditData handlers leave it.</summary>
        string IJQGridView.GetEditData(int ColNum, int RowNum)
        {
            string text = this.grid.getCell(ColNum, RowNum).EditText ?? string.Empty;
            if (this.OnGetEditData != null)
                this.OnGetEditData(ColNum, RowNum, ref text);
            return text;
        }

        /// <summary>
        /// Enters Value into the cell as typed: OnSetEditData and BeforeDataChange may change it or
        /// refuse it; a change is written as the cell's edit text and reported by AfterDataChange.
        /// </summary>
        void IJQGridView.SetEditData(int ColNum, int RowNum, string Value, bool EditDone)
        {
            bool canChange = true;
            if (this.OnSetEditData != null)
                this.OnSetEditData(ColNum, RowNum, ref Value, EditDone, ref canChange);
            if (canChange && this.BeforeDataChange != null)
                this.BeforeDataChange(ColNum, RowNum, ref Value, ref canChange);
            if (!canChange)
                return;
            this.grid.getCell(ColNum, RowNum).EditText = Value;
            this.modified = true;
            this.Changed();
            if (this.AfterDataChange != null)
                this.AfterDataChange(ColNum, RowNum);
        }

        bool IJQGridView.HasCurrent()
        {
            return this.curCol >= 0 && this.curRow >= 0;
        }

        void IJQGridView.SetCurrent(int ColNum, int RowNum)
        {
            this.SelectCell(ColNum, RowNum);
        }

        void IJQGridView.SelectField(int Left, int Top, int Right, int Bottom)
        {
            bool canSelect = true;
            if (this.BeforeSelectField != null)
                this.BeforeSelectField(Left, Top, Right, Bottom, ref canSelect);
            if (!canSelect)
                return;
            this.selection = new GridField { Left = Left, Top = Top, Right = Right, Bottom = Bottom };
            this.Changed();
            if (this.AfterSelectField != null)
                this.AfterSelectField(Left, Top, Right, Bottom);
        }

        void IJQGridView.SelectNone()
        {
            this.selection = null;
            this.Changed();
        }

        /// <summary>One field: the selected one, else the current cell; none without either.</summary>
        int IJQGridView.GetSelectedFieldCount()
        {
            return this.SelectedField().HasValue ? 1 : 0;
        }

        GridField IJQGridView.GetSelectedField(int FieldIndex)
        {
            GridField? field = this.SelectedField();
            if (FieldIndex != 0 || !field.HasValue)
                throw new ArgumentOutOfRangeException("FieldIndex");
            return field.Value;
        }

        void IJQGridView.LockHead(int ColNumber, int RowNumber)
        {
            this.grid.LockTopCol = ColNumber;
            this.grid.LockTopRow = RowNumber;
            this.Changed();
        }

        void IJQGridView.LockTail(int ColNumber, int RowNumber)
        {
            this.tailColCount = ColNumber;
            this.tailRowCount = RowNumber;
        }

        void IJQGridView.SetWebGrid(string Str)
        {
            this.Grid = com.miletra.grid.GridData.base64ToGrid(Str);
        }

        string IJQGridView.GetWebGrid()
        {
            return com.miletra.grid.GridData.gridToBase64(this.grid);
        }

        void IJQGridView.SaveToFile(string FileName)
        {
            this.grid.saveToFile(FileName);
        }

        void IJQGridView.LoadFromFile(string FileName)
        {
            this.Grid = com.miletra.grid.GridData.bytesToGrid(File.ReadAllBytes(FileName));
        }

        /// <summary>Sets the edit mode of the cells of the field.</summary>
        void IJQGridView.SetEditorMode(int Left, int Top, int Right, int Bottom, TxEditMode Mode)
        {
            for (int row = Top; row <= Bottom; row++)
                for (int col = Left; col <= Right; col++)
                    this.grid.getCell(col, row).EditMode = (int)Mode;
        }

        /// <summary>Hangs the editor on the cells of the field; GetEitor gives it back.</summary>
        void IJQGridView.SetEditor(int Left, int Top, int Right, int Bottom, object Editor)
        {
            for (int row = Top; row <= Bottom; row++)
                for (int col = Left; col <= Right; col++)
                    this.grid.setObj(col, row, Editor);
        }

        object IJQGridView.GetEitor(int ColNumber, int RowNumber)
        {
            return this.grid.getObj(ColNumber, RowNumber);
        }

        void IJQGridView.CopyToClipBoard(bool DoProp)
        {
            GridField? field = this.SelectedField();
            if (field.HasValue)
                this.data.CopyToClipBoard(field.Value.Left, field.Value.Top, field.Value.Right, field.Value.Bottom);
        }

        void IJQGridView.CutToClipboard(bool DoProp)
        {
            GridField? field = this.SelectedField();
            if (!field.HasValue)
                return;
            this.data.CopyToClipBoard(field.Value.Left, field.Value.Top, field.Value.Right, field.Value.Bottom);
            this.data.ClearData(field.Value.Left, field.Value.Top, field.Value.Right, field.Value.Bottom, false);
        }

        /// <summary>Pastes from the current cell on.</summary>
        void IJQGridView.PasteFromClipboard(bool DoProp)
        {
            if (this.curCol >= 0 && this.curRow >= 0)
                this.data.PasteFromClipboard(this.curCol, this.curRow, DoProp);
        }

        void IJQGridView.DeleteSelectionCols()
        {
            GridField? field = this.SelectedField();
            if (field.HasValue)
                this.data.DeleteMultiCol(field.Value.Left, field.Value.Right - field.Value.Left + 1);
        }

        void IJQGridView.DeleteSelectionRows()
        {
            GridField? field = this.SelectedField();
            if (field.HasValue)
                this.data.DeleteMultiRow(field.Value.Top, field.Value.Bottom - field.Value.Top + 1);
        }

        #endregion

        #region selection, mouse and keys

        private GridField? SelectedField()
        {
            if (this.selection.HasValue)
                return this.selection;
            if (this.curCol < 0 || this.curRow < 0)
                return null;
            return new GridField { Left = this.curCol, Top = this.curRow, Right = this.curCol, Bottom = this.curRow };
        }

        /// <summary>Makes (col, row) current unless a BeforeSelectCell handler refuses it.</summary>
        private void SelectCell(int col, int row)
        {
            bool canSelect = true;
            if (this.BeforeSelectCell != null)
                this.BeforeSelectCell(col, row, ref canSelect);
            if (!canSelect)
                return;
            this.curCol = col;
            this.curRow = row;
            this.selection = null;
            this.Changed();
            if (this.AfterSelectCell != null)
                this.AfterSelectCell(col, row);
        }

        /// <summary>The cell at (x, y) of the control, or false where there is none.</summary>
        private bool HitCell(int x, int y, out int col, out int row)
        {
            col = Hit(x, this.grid.ColCount, this.grid.getColVisible, this.grid.getColWidths);
            row = Hit(y, this.grid.RowCount, this.grid.getRowVisible, this.grid.getRowHeights);
            return col >= 0 && row >= 0;
        }

        private static int Hit(int offset, int count, Func<int, bool> visible, Func<int, int> size)
        {
            for (int i = 0, start = 0; i < count; i++)
            {
                if (!visible(i))
                    continue;
                start += size(i);
                if (offset < start)
                    return i;
            }
            return -1;
        }

        private void GridMouseDown(object sender, MouseEventArgs e)
        {
            this.Focus();
            this.RaiseMouse(this.OnMouseDown, e);
            int col, row;
            if (e.Button == MouseButtons.Left && this.HitCell(e.X, e.Y, out col, out row))
                this.SelectCell(col, row);
        }

        private void GridMouseClick(object sender, MouseEventArgs e)
        {
            int col, row;
            bool doDefault = true;
            if (this.OnCellClick != null && this.HitCell(e.X, e.Y, out col, out row))
                this.OnCellClick(col, row, ref doDefault);
        }

        private void RaiseMouse(IJQGridViewEvents_OnMouseDownEventHandler handler, MouseEventArgs e)
        {
            if (handler != null)
                handler(Button(e.Button), Shift(), e.X, e.Y);
        }

        private void RaiseMouse(IJQGridViewEvents_OnMouseUpEventHandler handler, MouseEventArgs e)
        {
            if (handler != null)
                handler(Button(e.Button), Shift(), e.X, e.Y);
        }

        private void RaiseKey(IJQGridViewEvents_OnKeyDownEventHandler handler, KeyEventArgs e)
        {
            ushort key = (ushort)e.KeyCode;
            if (handler != null)
                handler(ref key, Shift());
            if (key == 0)
                e.Handled = true;
        }

        private void RaiseKey(IJQGridViewEvents_OnKeyUpEventHandler handler, KeyEventArgs e)
        {
            ushort key = (ushort)e.KeyCode;
            if (handler != null)
                handler(ref key, Shift());
            if (key == 0)
                e.Handled = true;
        }

        private static TxMouseButton Button(MouseButtons button)
        {
            return button == MouseButtons.Right ? TxMouseButton.mbRight
                : button == MouseButtons.Middle ? TxMouseButton.mbMiddle : TxMouseButton.mbLeft;
        }

        private static TxShiftState Shift()
        {
            Keys keys = Control.ModifierKeys;
            TxShiftState state = 0;
            if ((keys & Keys.Shift) != 0) state |= TxShiftState.ssShift;
            if ((keys & Keys.Alt) != 0) state |= TxShiftState.ssAlt;
            if ((keys & Keys.Control) != 0) state |= TxShiftState.ssCtrl;
            return state;
        }

        /// <summary>Moves the current cell with the arrow keys; F2 or Enter edits it.</summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (((IJQGridView)this).Editing)
                return base.ProcessCmdKey(ref msg, keyData);
            int col = this.curCol, row = this.curRow;
            switch (keyData)
            {
                case Keys.F2:
                case Keys.Enter: this.BeginEdit(null); return true;
                case Keys.Left: col--; break;
                case Keys.Right: col++; break;
                case Keys.Up: row--; break;
                case Keys.Down: row++; break;
                default: return base.ProcessCmdKey(ref msg, keyData);
            }
            if (col >= 0 && row >= 0 && col < this.grid.ColCount && row < this.grid.RowCount)
                this.SelectCell(col, row);
            return true;
        }

        #endregion

        #region editing

        /// <summary>
        /// Opens a text box over the current cell, with text or else the cell's edit data, where
        /// the cell takes input (not a head, not read-only).
        /// </summary>
        private void BeginEdit(string text)
        {
            if (this.curCol < 0 || this.curRow < 0 || ((IJQGridView)this).Editing)
                return;
            GridCell cell = this.grid.getCell(this.curCol, this.curRow);
            Rectangle bounds = this.CellBounds(this.curCol, this.curRow);
            if (cell.SilverHead || cell.ReadOnly || !cell.CanInput || bounds.IsEmpty)
                return;
            if (this.editor == null)
            {
                this.editor = new TextBox { BorderStyle = System.Windows.Forms.BorderStyle.None, Visible = false };
                this.editor.KeyDown += this.EditorKeyDown;
                this.editor.Leave += (s, e) => this.EndEdit(true);
                this.Controls.Add(this.editor);
            }
            this.editCol = this.curCol;
            this.editRow = this.curRow;
            this.editor.Bounds = bounds;
            this.editor.Text = text ?? ((IJQGridView)this).GetEditData(this.curCol, this.curRow);
            this.editor.Visible = true;
            this.editor.Focus();
            this.editor.SelectionStart = this.editor.Text.Length;
        }

        /// <summary>Closes the text box; with commit its text is entered through SetEditData.</summary>
        private void EndEdit(bool commit)
        {
            if (this.editor == null || !this.editor.Visible)
                return;
            this.editor.Visible = false;
            if (commit)
                ((IJQGridView)this).SetEditData(this.editCol, this.editRow, this.editor.Text, true);
            this.Focus();
        }

        private void EditorKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
            {
                this.EndEdit(e.KeyCode == Keys.Enter);
                e.Handled = e.SuppressKeyPress = true;
                if (e.KeyCode == Keys.Enter)
                {
                    int col = this.curCol + (this.nextDirection == TxNextDirection.dirRight ? 1 : this.nextDirection == TxNextDirection.dirLeft ? -1 : 0);
                    int row = this.curRow + (this.nextDirection == TxNextDirection.dirDown ? 1 : this.nextDirection == TxNextDirection.dirUp ? -1 : 0);
                    if (col >= 0 && row >= 0 && col < this.grid.ColCount && row < this.grid.RowCount)
                        this.SelectCell(col, row);
                }
            }
        }

        /// <summary>Where (col, row) is drawn; empty where it is hidden.</summary>
        private Rectangle CellBounds(int col, int row)
        {
            if (!this.grid.getColVisible(col) || !this.grid.getRowVisible(row))
                return Rectangle.Empty;
            int x = 0, y = 0;
            for (int i = 0; i < col; i++)
                if (this.grid.getColVisible(i))
                    x += this.grid.getColWidths(i);
            for (int i = 0; i < row; i++)
                if (this.grid.getRowVisible(i))
                    y += this.grid.getRowHeights(i);
            return new Rectangle(x, y, this.grid.getColWidths(col), this.grid.getRowHeights(row));
        }

        #endregion

        #region painting

        /// <summary>
        /// Draws the visible cells from the top left: BeforeDrawCell may change a cell first, the
        /// text is the cell's data (OnGetCellData may supply it) shown through OnConvertShowText.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            this.painting = true;
            try
            {
                this.PaintCells(e.Graphics);
            }
            finally
            {
                this.painting = false;
            }
        }

        private void PaintCells(Graphics g)
        {
            int y = 0;
            for (int row = 0; row < this.grid.RowCount && y < this.Height; row++)
            {
                if (!this.grid.getRowVisible(row))
                    continue;
                int height = this.grid.getRowHeights(row), x = 0;
                for (int col = 0; col < this.grid.ColCount && x < this.Width; col++)
                {
                    if (!this.grid.getColVisible(col))
                        continue;
                    int width = this.grid.getColWidths(col);
                    this.PaintCell(g, col, row, new Rectangle(x, y, width, height));
                    x += width;
                }
                y += height;
            }
        }

        private void PaintCell(Graphics g, int col, int row, Rectangle bounds)
        {
            if (this.BeforeDrawCell != null)
                this.BeforeDrawCell(new JQGridCellStandIn(this.data, col, row));
            GridCell cell = this.grid.getCell(col, row);
            bool handled = false;
            string text = this.OnGetCellData != null ? this.OnGetCellData(col, row, ref handled) : null;
            if (!handled)
                text = cell.ShowText;
            if (this.OnConvertShowText != null)
                this.OnConvertShowText(col, row, handled ? text : cell.CellData, ref text);
            // a new GridCell's back colour is 0: not set, the window's colour
            Color back = cell.SilverHead ? SystemColors.Control
                : cell.BackColor == 0 ? SystemColors.Window : FromOle((uint)cell.BackColor);
            bool current = col == this.curCol && row == this.curRow;
            GridField? field = this.selection;
            if (current || (field.HasValue && col >= field.Value.Left && col <= field.Value.Right
                && row >= field.Value.Top && row <= field.Value.Bottom))
                back = SystemColors.Highlight;
            using (Brush brush = new SolidBrush(back))
                g.FillRectangle(brush, bounds);
            int right = bounds.Right - 1, bottom = bounds.Bottom - 1;
            PaintEdge(g, cell.getLEdgeStyle(), cell.getLEdgeColor(), bounds.X, bounds.Y, bounds.X, bottom);
            PaintEdge(g, cell.getTEdgeStyle(), cell.getTEdgeColor(), bounds.X, bounds.Y, right, bounds.Y);
            PaintEdge(g, cell.REdgeStyle, cell.REdgeColor, right, bounds.Y, right, bottom);
            PaintEdge(g, cell.BEdgeStyle, cell.BEdgeColor, bounds.X, bottom, right, bottom);
            System.Drawing.FontStyle style = (cell.FontBold ? System.Drawing.FontStyle.Bold : 0)
                | (cell.FontItalic ? System.Drawing.FontStyle.Italic : 0)
                | (cell.FontUnderLine ? System.Drawing.FontStyle.Underline : 0)
                | (cell.FontStrikeOut ? System.Drawing.FontStyle.Strikeout : 0);
            using (System.Drawing.Font font = new System.Drawing.Font(string.IsNullOrEmpty(cell.FontName) ? this.Font.FontFamily.Name : cell.FontName,
                cell.FontSize > 0 ? cell.FontSize : this.Font.SizeInPoints, style))
                TextRenderer.DrawText(g, text, font, bounds, FromOle((uint)cell.FontColor),
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | HorzFlags((TxCellTextAlign)cell.HorzAlign));
        }

        /// <summary>
        /// Where the text goes across the cell. The names the forms use for centre and right,
        /// whichever value they carry, go there too; automatic and the rest go left.
        /// </summary>
        private static TextFormatFlags HorzFlags(TxCellTextAlign align)
        {
            switch (align)
            {
                case TxCellTextAlign.ctaCenter:
                case TxCellTextAlign.AlighCenter:
                case TxCellTextAlign.AlignCenter:
                case TxCellTextAlign.CellTextAlignCenter:
                case TxCellTextAlign.teCellCenter:
                case TxCellTextAlign.tx_HAligCENTER:
                case TxCellTextAlign.TXALIGN_CENTER:
                case TxCellTextAlign.txCellAlignCenter:
                case TxCellTextAlign.txTextHAlignCenter:
                    return TextFormatFlags.HorizontalCenter;
                case TxCellTextAlign.ctaBack:
                case TxCellTextAlign.CellTextAlignRight:
                case TxCellTextAlign.teCellRight:
                case TxCellTextAlign.txCellAlignRight:
                    return TextFormatFlags.Right;
                default:
                    return TextFormatFlags.Left;
            }
        }

        /// <summary>
        /// One edge of a cell: automatic is the grid's thin line, none is no line, the others are
        /// drawn in the edge's colour, thick and double ones 2 pixels wide, strong ones 3, dashed
        /// and dotted as their names say.
        /// </summary>
        private static void PaintEdge(Graphics g, int style, int color, int x1, int y1, int x2, int y2)
        {
            TxCellEdgeStyle edge = (TxCellEdgeStyle)style;
            if (edge == TxCellEdgeStyle.cesNone)
                return;
            if (edge == TxCellEdgeStyle.cesAuto)
            {
                g.DrawLine(SystemPens.ControlDark, x1, y1, x2, y2);
                return;
            }
            float width = edge >= TxCellEdgeStyle.cesStrong && edge <= TxCellEdgeStyle.cesStrongDot ? 3
                : edge >= TxCellEdgeStyle.cesThick && edge <= TxCellEdgeStyle.cesDoubleDot ? 2 : 1; // value chosen here: the pen widths
            using (Pen pen = new Pen(FromOle((uint)color), width))
            {
                switch (edge)
                {
                    case TxCellEdgeStyle.cesSingleDash:
                    case TxCellEdgeStyle.cesThickDash:
                    case TxCellEdgeStyle.cesDoubleDash:
                    case TxCellEdgeStyle.cesStrongDash:
                    case TxCellEdgeStyle.txCESingleDash:
                        pen.DashStyle = DashStyle.Dash;
                        break;
                    case TxCellEdgeStyle.cesSingleDot:
                    case TxCellEdgeStyle.cesThickDot:
                    case TxCellEdgeStyle.cesDoubleDot:
                    case TxCellEdgeStyle.cesStrongDot:
                        pen.DashStyle = DashStyle.Dot;
                        break;
                    case TxCellEdgeStyle.cesSingleDashDot:
                        pen.DashStyle = DashStyle.DashDot;
                        break;
                    case TxCellEdgeStyle.cesSingleDashDotDot:
                        pen.DashStyle = DashStyle.DashDotDot;
                        break;
                }
                g.DrawLine(pen, x1, y1, x2, y2);
            }
        }

        /// <summary>
        /// An OLE_COLOR (0x00BBGGRR, or 0x800000nn for a system colour) as a Color. The grid's
        /// cells also carry system colours as 0xFF0000nn (a new GridCell's window back colour
        /// -16777211, the 4278190085/4278190088 GridViewConFun resets cells to).
        /// </summary>
        private static Color FromOle(uint value)
        {
            // Mono's ColorTranslator.FromOle reads a system colour's index as red (window: black),
            // so the index is looked up here, in the order of the Windows COLOR_ indexes
            uint high = value & 0xFF000000;
            if ((high == 0x80000000 || high == 0xFF000000) && (value & 0xFFFFFF) < SystemColorsByIndex.Length)
                return SystemColorsByIndex[value & 0xFFFFFF];
            return ColorTranslator.FromOle((int)value);
        }

        private static readonly Color[] SystemColorsByIndex =
        {
            SystemColors.ScrollBar, SystemColors.Desktop, SystemColors.ActiveCaption, SystemColors.InactiveCaption,
            SystemColors.Menu, SystemColors.Window, SystemColors.WindowFrame, SystemColors.MenuText,
            SystemColors.WindowText, SystemColors.ActiveCaptionText, SystemColors.ActiveBorder, SystemColors.InactiveBorder,
            SystemColors.AppWorkspace, SystemColors.Highlight, SystemColors.HighlightText, SystemColors.Control,
            SystemColors.ControlDark, SystemColors.GrayText, SystemColors.ControlText, SystemColors.InactiveCaptionText,
            SystemColors.ControlLightLight, SystemColors.ControlDarkDark, SystemColors.ControlLight, SystemColors.InfoText,
            SystemColors.Info,
        };

        #endregion

        private static NotSupportedException Unsupported(string member)
        {
            return new NotSupportedException("The grid's stand-in has no " + member + ".");
        }
    }
}
