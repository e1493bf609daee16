/*
 * Writes a GridData as one HTML table through an HtmlTextWriter. It skips hidden rows, hidden
 * columns and cells whose Visible is false, and it sizes colspan and rowspan from each cell's
 * merge bounds, counting only visible columns and rows. The optional delegate fields are called at
 * fixed points while the opening tags are still open, so they can add attributes and style
 * entries, wrap rows, or replace a cell's text. ToString renders into a string for callers that do
 * not have a writer.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.UI;

namespace com.miletra.grid
{
    /// <summary>
    /// 把表格（GridData）输出为 HTML 表格：隐藏的行列不输出，合并区域由左上单元格以 colspan/rowspan 输出，
    /// 单元格的字体、颜色、对齐与边框写成样式。使用者可以通过各扩展委托在表格、行与单元格的
    /// 标记中写入自己的属性与样式（如数据链接标识）。
    /// </summary>
    public class GridGenerator
    {
        /// <summary>向单元格标记写入属性（writer.WriteAttribute）</summary>
        public delegate void ExtendGridCellAttribute(int rowNum, int colNum, GridData gridData, HtmlTextWriter writer);

        /// <summary>向单元格的 style 写入样式（writer.WriteStyleAttribute）</summary>
        public delegate void ExtendGridCellStyle(int rowNum, int colNum, GridData gridData, HtmlTextWriter writer);

        /// <summary>向表格标记写入属性</summary>
        public delegate void ExtendGridTableAttribute(GridData gridData, HtmlTextWriter writer);

        /// <summary>向表格的 style 写入样式</summary>
        public delegate void ExtendGridTableStype(GridData gridData, HtmlTextWriter writer);

        /// <summary>向行标记写入属性</summary>
        public delegate void ExtendGridTrAttribute(int rowNum, GridData gridData, HtmlTextWriter writer);

        /// <summary>向行的 style 写入样式</summary>
        public delegate void ExtendGridTrStyle(int rowNum, GridData gridData, HtmlTextWriter writer);

        /// <summary>写出单元格的内容；返回 true 时不再输出单元格自身的文字</summary>
        public delegate bool WriteGridCellContent(int rowNum, int colNum, GridData gridData, HtmlTextWriter writer);

        /// <summary>在行标记之前或之后写入内容（如把几行包在一起）</summary>
        public delegate void WriteGridTrOuter(int rowNum, GridData gridData, HtmlTextWriter writer);

        /// <summary>表格输入窗口的配置（按窗口名称），供页面脚本使用</summary>
        public static Dictionary<string, object> GridJsConfigSourceDic = new Dictionary<string, object>();

        /// <summary>
        /// The grid is read on every Generate call and is never copied, so changes made between
        /// calls show up in the output.
        /// </summary>
        private readonly GridData _gridData;

        /// <summary>
        /// Every hook is optional, and a null hook is skipped.
        /// </summary>
        public ExtendGridCellAttribute OnExtendGridCellAttribute;
        public ExtendGridCellStyle OnExtendGridCellStyle;
        public ExtendGridTableAttribute OnExtendGridTableAttribute;
        public ExtendGridTableStype OnExtendGridTableStype;
        public ExtendGridTrAttribute OnExtendGridTrAttribute;
        public ExtendGridTrStyle OnExtendGridTrStyle;
        public WriteGridCellContent OnWriteGridCellContent;
        public WriteGridTrOuter OnBeforeGridTr;
        public WriteGridTrOuter OnAfterGridTr;

        public GridGenerator(GridData gridData)
        {
            _gridData = gridData;
        }

        public GridData GridData
        {
            get { return _gridData; }
        }

        /// <summary>输出表格的 HTML</summary>
        public void Generate(HtmlTextWriter writer)
        {
            // WriteBeginTag leaves the tag open, so the attribute hook can append attributes
            // before the style attribute is opened by hand and closed with the quote and
            // TagRightChar.
            writer.WriteBeginTag("table");
            writer.WriteAttribute("cellspacing", "0");
            writer.WriteAttribute("cellpadding", "0");
            if (OnExtendGridTableAttribute != null)
                OnExtendGridTableAttribute(_gridData, writer);
            writer.Write(" style=\"");
            writer.WriteStyleAttribute("border-collapse", "collapse");
            writer.WriteStyleAttribute("table-layout", "fixed");
            if (OnExtendGridTableStype != null)
                OnExtendGridTableStype(_gridData, writer);
            writer.Write("\"");
            writer.Write(HtmlTextWriter.TagRightChar);

            // One col element is written per visible column, so the widths match the cells the
            // rows emit.
            writer.WriteFullBeginTag("colgroup");
            for (int col = 0; col < _gridData.ColCount; col++)
            {
                if (!_gridData.getColVisible(col))
                    continue;
                writer.WriteBeginTag("col");
                writer.WriteAttribute("style", "width:" + _gridData.getColWidths(col).ToString(CultureInfo.InvariantCulture) + "px");
                writer.Write(HtmlTextWriter.SelfClosingTagEnd);
            }
            writer.WriteEndTag("colgroup");

            for (int row = 0; row < _gridData.RowCount; row++)
            {
                // A hidden row emits nothing, not even its OnBeforeGridTr or OnAfterGridTr output.
                if (!_gridData.getRowVisible(row))
                    continue;
                if (OnBeforeGridTr != null)
                    OnBeforeGridTr(row, _gridData, writer);
                writer.WriteBeginTag("tr");
                if (OnExtendGridTrAttribute != null)
                    OnExtendGridTrAttribute(row, _gridData, writer);
                writer.Write(" style=\"");
                writer.WriteStyleAttribute("height", _gridData.getRowHeights(row).ToString(CultureInfo.InvariantCulture) + "px");
                if (OnExtendGridTrStyle != null)
                    OnExtendGridTrStyle(row, _gridData, writer);
                writer.Write("\"");
                writer.Write(HtmlTextWriter.TagRightChar);
                for (int col = 0; col < _gridData.ColCount; col++)
                {
                    if (!_gridData.getColVisible(col))
                        continue;
                    // getCell fills in the cell's merge bounds, which WriteCell uses for the
                    // spans.
                    GridCell cell = _gridData.getCell(col, row);
                    // A cell whose Visible is false emits no td, so that row has fewer td elements
                    // than visible columns.
                    if (!cell.Visible)
                        continue;
                    WriteCell(writer, cell, row, col);
                }
                writer.WriteEndTag("tr");
                if (OnAfterGridTr != null)
                    OnAfterGridTr(row, _gridData, writer);
            }
            writer.WriteEndTag("table");
        }

        private void WriteCell(HtmlTextWriter writer, GridCell cell, int row, int col)
        {
            writer.WriteBeginTag("td");
            // 合并区域所跨的可见行列
            int colSpan = 0;
            for (int c = cell.CellLeft; c <= cell.CellRight; c++)
            {
                if (_gridData.getColVisible(c))
                    colSpan++;
            }
            int rowSpan = 0;
            for (int r = cell.CellTop; r <= cell.CellBottom; r++)
            {
                if (_gridData.getRowVisible(r))
                    rowSpan++;
            }
            // A span is written only when it is greater than 1, so an unmerged cell carries
            // neither attribute.
            if (colSpan > 1)
                writer.WriteAttribute("colspan", colSpan.ToString(CultureInfo.InvariantCulture));
            if (rowSpan > 1)
                writer.WriteAttribute("rowspan", rowSpan.ToString(CultureInfo.InvariantCulture));
            if (!string.IsNullOrEmpty(cell.CssClass))
                writer.WriteAttribute("class", cell.CssClass);
            if (OnExtendGridCellAttribute != null)
                OnExtendGridCellAttribute(row, col, _gridData, writer);

            writer.Write(" style=\"");
            if (!string.IsNullOrEmpty(cell.FontName))
                writer.WriteStyleAttribute("font-family", cell.FontName);
            if (cell.FontSize > 0)
                writer.WriteStyleAttribute("font-size", cell.FontSize.ToString(CultureInfo.InvariantCulture) + "pt");
            if (cell.FontBold)
                writer.WriteStyleAttribute("font-weight", "bold");
            if (cell.FontItalic)
                writer.WriteStyleAttribute("font-style", "italic");
            if (cell.FontUnderLine || cell.FontStrikeOut)
                writer.WriteStyleAttribute("text-decoration", (cell.FontUnderLine ? "underline " : string.Empty) + (cell.FontStrikeOut ? "line-through" : string.Empty));
            // 负值是系统颜色（如窗口文本色），按默认颜色输出
            if (cell.FontColor > 0)
                writer.WriteStyleAttribute("color", ToHtmlColor(cell.FontColor));
            // As with the font color, a value of 0 or less writes no background-color.
            if (cell.BackColor > 0)
                writer.WriteStyleAttribute("background-color", ToHtmlColor(cell.BackColor));
            string align = HorzAlign(cell.HorzAlign);
            if (align != null)
                writer.WriteStyleAttribute("text-align", align);
            string valign = VertAlign(cell.VertAlign);
            if (valign != null)
                writer.WriteStyleAttribute("vertical-align", valign);
            // Text stays on one line unless WrapLine or MultiLine is set.
            if (!cell.WrapLine && !cell.MultiLine)
                writer.WriteStyleAttribute("white-space", "nowrap");
            WriteEdge(writer, "border-left", cell.getLEdgeStyle(), cell.getLEdgeColor());
            WriteEdge(writer, "border-top", cell.getTEdgeStyle(), cell.getTEdgeColor());
            WriteEdge(writer, "border-right", cell.REdgeStyle, cell.REdgeColor);
            WriteEdge(writer, "border-bottom", cell.BEdgeStyle, cell.BEdgeColor);
            if (OnExtendGridCellStyle != null)
                OnExtendGridCellStyle(row, col, _gridData, writer);
            writer.Write("\"");
            writer.Write(HtmlTextWriter.TagRightChar);

            // The content hook writes first; when it returns true the cell's own text is dropped.
            string text = cell.ShowText;
            if (OnWriteGridCellContent != null && OnWriteGridCellContent(row, col, _gridData, writer))
                text = null;
            if (!string.IsNullOrEmpty(text))
                writer.Write(HttpUtility.HtmlEncode(text).Replace("\r\n", "<br/>").Replace("\n", "<br/>"));
            writer.WriteEndTag("td");
        }

        private static void WriteEdge(HtmlTextWriter writer, string name, int style, int color)
        {
            // 边框样式 0 为无边框，其余按细实线输出
            if (style <= 0)
                return;
            // Every positive style gives the same 1px solid line, and a negative color is output
            // as #000000.
            writer.WriteStyleAttribute(name, "1px solid " + ToHtmlColor(color < 0 ? 0 : color));
        }

        /// <summary>表格的颜色（0x00BBGGRR）为 HTML 颜色 #RRGGBB</summary>
        private static string ToHtmlColor(int oleColor)
        {
            // Reads the low byte as red; for example, 0x00336699 gives r 0x99, g 0x66 and b 0x33,
            // which is "#996633".
            int r = oleColor & 0xFF;
            int g = (oleColor >> 8) & 0xFF;
            int b = (oleColor >> 16) & 0xFF;
            return string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}", r, g, b);
        }

        private static string HorzAlign(int align)
        {
            // Any value that is not one of the three horizontal ALIGN members gives null, and then
            // no text-align is written.
            switch (align)
            {
                case (int)ALIGN.A_LEFT: return "left";
                case (int)ALIGN.A_RIGHT: return "right";
                case (int)ALIGN.A_CENTER: return "center";
                default: return null;
            }
        }

        private static string VertAlign(int align)
        {
            // Any value that is not one of the three vertical ALIGN members gives null, and then
            // no vertical-align is written.
            switch (align)
            {
                case (int)ALIGN.A_TOP: return "top";
                case (int)ALIGN.A_BOTTOM: return "bottom";
                case (int)ALIGN.A_VCENTER: return "middle";
                default: return null;
            }
        }

        /// <summary>表格的 HTML</summary>
        public override string ToString()
        {
            using (StringWriter text = new StringWriter(CultureInfo.InvariantCulture))
            using (HtmlTextWriter writer = new HtmlTextWriter(text))
            {
                Generate(writer);
                // The writer is flushed so that everything it buffered reaches the StringWriter
                // before the text is read.
                writer.Flush();
                return text.ToString();
            }
        }
    }
}
