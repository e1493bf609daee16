/*
 * Models one grid cell: its position, the merged range it belongs to, its text, and its
 * formatting, input and edge settings. The data settings live in a private CellDataProperty that
 * the text, number and currency views wrap; ShowText and EditText pick a view by DataType and let
 * it format or parse CellData. ColSpan, RowSpan and Visible come from comparing the cell's own
 * column and row with the merged range. PropData joins all non-position settings into bytes, and
 * getLinkInformation decodes link data stored in CellData.
 */
using System;
using System.Text;

namespace com.miletra.grid
{
    /// <summary>
    /// 表格的一个单元格：所在的列与行、所属的合并区域（左上右下）、显示的文本与输入设置。
    /// 区域由所属的 <see cref="GridData"/> 在取出单元格时填写；未合并的单元格区域即其自身。
    /// 字体、对齐、边线、背景与数据属性（数据类型、格式、小数位数等）按属性保存；
    /// 显示文本与编辑文本按数据类型（1 文本，2 数值，3 金额）由单元格属性格式化。
    /// </summary>
    [Serializable]
    public class GridCell
    {
        /// <summary>
        /// These are the DataType codes that have a property view; any other DataType leaves the
        /// text unformatted.
        /// </summary>
        private const int CellTypeText = 1;
        private const int CellTypeNumber = 2;
        private const int CellTypeCurrency = 3;

        /// <summary>
        /// Shared, not copied, with every view returned by toTextCell, toNumberCell and
        /// toCurrencyCell, so settings made through a view change this cell.
        /// </summary>
        private readonly CellDataProperty _dataProperty = new CellDataProperty();
        private bool _emptyCell;

        /// <summary>单元格的副本（属性数据与之共用）</summary>
        public GridCell Clone()
        {
            // MemberwiseClone copies fields shallowly, so the clone and this cell share one
            // CellDataProperty. Setting DataType or Decimal on either one changes both.
            return (GridCell)MemberwiseClone();
        }

        public GridCell()
        {
            // Every permission starts true, so a new cell is editable and not ReadOnly.
            CanModify = true;
            CanInput = true;
            CanRead = true;
            CanSelect = true;
            CanWrite = true;
            FontName = "宋体";
            FontSize = 9;
            // 系统的窗口文本色：导出时按默认颜色输出
            FontColor = -16777208;
            // 系统的窗口背景色
            BackColor = -16777211;
        }

        public int ColNum { get; set; }

        public int RowNum { get; set; }

        public int CellLeft { get; set; }

        public int CellTop { get; set; }

        public int CellRight { get; set; }

        public int CellBottom { get; set; }

        /// <summary>单元格所属的合并区域。</summary>
        public CellField CellField
        {
            // Returns a new CellField on each read, so changing the returned object does not move
            // the cell. Assign the property to change the range.
            get { return new CellField(CellLeft, CellTop, CellRight, CellBottom); }
            set
            {
                CellLeft = value.left;
                CellTop = value.top;
                CellRight = value.right;
                CellBottom = value.bottom;
            }
        }

        /// <summary>合并区域左上角的单元格给出所跨的列数，区域中其余的单元格为 0。</summary>
        public int ColSpan
        {
            get
            {
                if (CellLeft != ColNum || CellTop != RowNum)
                    return 0;
                // For a cell at column 2, row 3 with range 2,3 to 4,5, this gives 4 - 2 + 1 = 3
                // columns, and RowSpan likewise gives 5 - 3 + 1 = 3.
                return CellRight - CellLeft + 1;
            }
        }

        /// <summary>合并区域左上角的单元格给出所跨的行数，区域中其余的单元格为 0。</summary>
        public int RowSpan
        {
            get
            {
                if (CellLeft != ColNum || CellTop != RowNum)
                    return 0;
                return CellBottom - CellTop + 1;
            }
        }

        /// <summary>只有合并区域左上角的单元格显示。</summary>
        public bool Visible
        {
            get { return CellLeft == ColNum && CellTop == RowNum; }
            set { }
        }

        public int ColWidth { get; set; }

        public int RowHeight { get; set; }

        public int CellWidth { get; set; }

        public int CellHeight { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        /// <summary>单元格的文本。</summary>
        public string CellData { get; set; }

        /// <summary>单元格的文本，即 <see cref="CellData"/>。</summary>
        public string String { get { return CellData; } set { CellData = value; } }

        /// <summary>日期单元格的日期：数据不是日期时为 <see cref="System.DateTime.MinValue"/>。</summary>
        public DateTime DateTime
        {
            get
            {
                DateTime value;
                // The invariant culture is tried first, and the current culture only when that
                // fails.
                if (!string.IsNullOrEmpty(CellData)
                    && (DateTime.TryParse(CellData, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out value)
                        || DateTime.TryParse(CellData, out value)))
                    return value;
                return DateTime.MinValue;
            }
        }

        /// <summary>没有文本或标为空的单元格为空单元格。</summary>
        public bool EmptyCell
        {
            // Setting EmptyCell to false does not make a cell with null or empty text count as
            // non-empty.
            get { return _emptyCell || string.IsNullOrEmpty(CellData); }
            set { _emptyCell = value; }
        }

        /// <summary>标题（表头）单元格。</summary>
        public bool SilverHead { get; set; }

        public bool CanModify { get; set; }

        public bool CanInput { get; set; }

        public bool CanRead { get; set; }

        public bool CanSelect { get; set; }

        public bool CanWrite { get; set; }

        /// <summary>不可修改或不可写入的单元格只读。</summary>
        public bool ReadOnly
        {
            // Only CanModify and CanWrite affect this; CanInput, CanRead and CanSelect do not.
            get { return !CanModify || !CanWrite; }
        }

        public bool EditJumpNext { get; set; }

        public string EditMask { get; set; }

        public int ImeMode { get; set; }

        public bool HasConjection { get; set; }

        public int OutputKind { get; set; }

        public string CssClass { get; set; }

        public string Script { get; set; }

        /// <summary>
        /// 单元格属性的序列化数据：格式、字体、对齐、背景、边线与输入设置的值（不含位置与文本），
        /// 以 UTF-8 文本保存。属性相同的单元格数据相同。
        /// </summary>
        public byte[] PropData
        {
            get
            {
                // The order of this array fixes the layout of the joined text, so adding or moving
                // an entry changes the bytes of every cell.
                object[] values =
                {
                    DataType, DataFlag, EditMode, DataFormat, DataProperty, _dataProperty.Decimal,
                    _dataProperty.ThoundsMark, _dataProperty.IsPercent, _dataProperty.Precision, _dataProperty.UnitIndex,
                    ShowFormat, FontName, FontSize, FontColor, FontBold, FontItalic, FontUnderLine, FontStrikeOut,
                    HorzAlign, VertAlign, Indent, VertText, WrapLine, MultiLine, FitFontSize,
                    BackColor, BackStyle, BEdgeColor, BEdgeStyle, REdgeColor, REdgeStyle,
                    _lEdgeColor, _lEdgeStyle, _tEdgeColor, _tEdgeStyle,
                    SilverHead, CanModify, CanInput, CanRead, CanSelect, CanWrite, EditJumpNext, EditMask, ImeMode,
                    OutputKind, CssClass, EmptyCell
                };
                // Each value is written through its ToString, so booleans appear as True or False,
                // with | between values.
                return Encoding.UTF8.GetBytes(string.Join("|", values));
            }
        }

        #region 数据属性

        /// <summary>数据类型（见 <see cref="CellType"/>）。</summary>
        public int DataType
        {
            // Setting DataType changes which view ShowText and EditText use on later reads and
            // writes.
            get { return _dataProperty.DataType; }
            set { _dataProperty.DataType = value; }
        }

        public int DataFlag
        {
            get { return _dataProperty.DataFlag; }
            set { _dataProperty.DataFlag = value; }
        }

        /// <summary>编辑模式（见 <see cref="grid.EditMode"/>）。</summary>
        public int EditMode
        {
            get { return _dataProperty.EditMode; }
            set { _dataProperty.EditMode = value; }
        }

        public int DataFormat
        {
            get { return _dataProperty.DataFormat; }
            set { _dataProperty.DataFormat = value; }
        }

        public int DataProperty
        {
            get { return _dataProperty.DataProperty; }
            set { _dataProperty.DataProperty = value; }
        }

        public string ShowFormat { get; set; }

        /// <summary>显示文本：文本、数值与金额单元格按其属性格式化数据，其余类型为数据本身。</summary>
        public string ShowText
        {
            get
            {
                string value = CellData;
                // Null text stays null without asking any view.
                if (value == null)
                    return null;
                // Each call builds a fresh view over the shared settings; no view is cached.
                TextCellPropertyIntf property = CellProperty();
                return property == null ? value : property.getShowText(value);
            }
            set
            {
                // 按当前的数据类型解析，故须先设数据类型
                TextCellPropertyIntf property = CellProperty();
                // Types other than 1, 2 and 3 store the given text unchanged.
                CellData = property == null ? value : property.parseShowText(value);
            }
        }

        /// <summary>编辑文本：文本、数值与金额单元格按其属性格式化数据，其余类型为数据本身。</summary>
        public string EditText
        {
            get
            {
                string value = CellData;
                if (value == null)
                    return null;
                TextCellPropertyIntf property = CellProperty();
                return property == null ? value : property.getEditText(value);
            }
            set
            {
                TextCellPropertyIntf property = CellProperty();
                // The edit text is parsed with the same view choice as ShowText, so DataType must
                // be set before the edit text.
                CellData = property == null ? value : property.parseEditText(value);
            }
        }

        /// <summary>数值单元格的属性；设置写回本单元格。</summary>
        public NumberCellPropertyIntf toNumberCell()
        {
            // The view wraps _dataProperty itself, so no copy is made.
            return new NumberCellProperty(_dataProperty);
        }

        /// <summary>文本单元格的属性。</summary>
        public TextCellPropertyIntf toTextCell()
        {
            return new TextCellProperty(_dataProperty);
        }

        /// <summary>金额单元格的属性；设置写回本单元格。</summary>
        public CurrencyCellPropertyIntf toCurrencyCell()
        {
            return new CurrencyCellProperty(_dataProperty);
        }

        /// <summary>
        /// Picks a view by DataType. Because each view wraps the shared settings, the returned
        /// object always reads the cell's current settings.
        /// </summary>
        private TextCellPropertyIntf CellProperty()
        {
            switch (DataType)
            {
                case CellTypeText:
                    return toTextCell();
                case CellTypeNumber:
                    return toNumberCell();
                case CellTypeCurrency:
                    return toCurrencyCell();
                default:
                    return null;
            }
        }

        #endregion

        #region 字体与对齐

        public string FontName { get; set; }

        /// <summary>字号（磅）。</summary>
        public int FontSize { get; set; }

        /// <summary>字高（96 DPI 下的像素）。</summary>
        public int FontHeight
        {
            // Converts points to pixels at 96 DPI using integer division: size 9 gives 9 * 96 / 72
            // = 12.
            get { return FontSize * 96 / 72; }
            // The reverse conversion truncates: height 13 gives 13 * 72 / 96 = 9, so reading
            // FontHeight back then returns 12.
            set { FontSize = value * 72 / 96; }
        }

        public int FontColor { get; set; }

        public bool FontBold { get; set; }

        public bool FontItalic { get; set; }

        public bool FontUnderLine { get; set; }

        public bool FontStrikeOut { get; set; }

        /// <summary>字体样式：0 粗体，1 斜体，2 下划线，3 删除线。</summary>
        public bool getFontStyle(int fontStyle)
        {
            // Codes outside 0 to 3 read as false.
            switch (fontStyle)
            {
                case 0: return FontBold;
                case 1: return FontItalic;
                case 2: return FontUnderLine;
                case 3: return FontStrikeOut;
                default: return false;
            }
        }

        public void setFontStyle(int fontStyle, bool value)
        {
            // Codes outside 0 to 3 are ignored.
            switch (fontStyle)
            {
                case 0: FontBold = value; break;
                case 1: FontItalic = value; break;
                case 2: FontUnderLine = value; break;
                case 3: FontStrikeOut = value; break;
            }
        }

        /// <summary>水平对齐：0 按数据类型。</summary>
        public int HorzAlign { get; set; }

        public int VertAlign { get; set; }

        public int Indent { get; set; }

        public bool VertText { get; set; }

        public bool WrapLine { get; set; }

        public bool MultiLine { get; set; }

        public bool FitFontSize { get; set; }

        #endregion

        #region 背景与边线

        public int BackColor { get; set; }

        public int BackStyle { get; set; }

        public int BEdgeColor { get; set; }

        public int BEdgeStyle { get; set; }

        public int REdgeColor { get; set; }

        public int REdgeStyle { get; set; }

        /// <summary>
        /// Left and top edges are kept in fields with get and set methods instead of properties;
        /// PropData still includes them.
        /// </summary>
        private int _lEdgeColor, _lEdgeStyle, _tEdgeColor, _tEdgeStyle;

        public int getLEdgeColor() { return _lEdgeColor; }

        public void setLEdgeColor(int value) { _lEdgeColor = value; }

        public int getLEdgeStyle() { return _lEdgeStyle; }

        public void setLEdgeStyle(int value) { _lEdgeStyle = value; }

        public int getTEdgeColor() { return _tEdgeColor; }

        public void setTEdgeColor(int value) { _tEdgeColor = value; }

        public int getTEdgeStyle() { return _tEdgeStyle; }

        public void setTEdgeStyle(int value) { _tEdgeStyle = value; }

        #endregion

        #region 链接

        /// <summary>
        /// 链接单元格的文本、引用与目标。链接数据为 "LINK:" 加 Base64 编码的三个字符串；
        /// 其他数据为链接文本，引用与目标为空。
        /// </summary>
        public string[] getLinkInformation()
        {
            string linkValue = CellData;
            string[] linkInformation = new string[3];
            // A null CellData returns three nulls.
            if (linkValue == null)
                return linkInformation;
            // Only text longer than five characters that starts with LINK: in any letter case is
            // decoded; exactly "LINK:" counts as plain link text. For "Home" the result is {
            // "Home", null, null }.
            if (linkValue.Length <= 5 || !linkValue.Substring(0, 5).Equals("LINK:", StringComparison.OrdinalIgnoreCase))
            {
                linkInformation[0] = linkValue;
                return linkInformation;
            }
            try
            {
                // The rest after the prefix is Base64-decoded and then read as three strings in
                // order: text, reference, target.
                byte[] data = com.miletra.text.Base64.base64ToByteArray(linkValue.Substring(5));
                using (var reader = new com.miletra.io.JavaReader(new System.IO.MemoryStream(data, false), Encoding.UTF8))
                {
                    linkInformation[0] = reader.ReadString();
                    linkInformation[1] = reader.ReadString();
                    linkInformation[2] = reader.ReadString();
                }
            }
            catch (Exception)
            {
                // Any failure while decoding or reading falls back to the whole stored text as
                // link text, with reference and target null, so bad link data does not raise an
                // exception to the caller.
                linkInformation[0] = linkValue;
                linkInformation[1] = null;
                linkInformation[2] = null;
            }
            return linkInformation;
        }

        #endregion
    }
}
