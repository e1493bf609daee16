/*
 * Wraps GridGenerator to produce page HTML. Every table carries the Mode name, every td carries
 * the non-empty values from index-paired attribute adapters, and a hiddenSTATE input follows the
 * table unless the convertor was built for export. ToXsltString installs more hooks. They use
 * DataSource to turn data-link cells into apply-templates calls and to wrap consecutive visible
 * rows of one region in an xsl:for-each. It also stores the cell template in XsltStr, where
 * callers read it back.
 */
using System.Globalization;
using System.Text;
using System.Web.UI;

namespace com.miletra.grid
{
    /// <summary>
    /// 把表格（GridData）转换为页面使用的 HTML：表格由 GridGenerator 输出，表格标记带上转换模式，
    /// 每个单元格（TD）带上属性适配器给出的附加属性（如数据链接），表格后跟一个记录滚动与锁定位置的
    /// 隐藏输入（hiddenSTATE）；导出时不输出该隐藏输入。
    /// </summary>
    public class GridHtmlConvertor
    {
        /// <summary>转换模式</summary>
        public enum ModeCode
        {
            /// <summary>
            /// The member name is written as it stands into the table's mode attribute, so renaming
            /// a member changes the output.
            /// </summary>
            View,
            V2010,
            paging,
            DESIGN,
            Server
        }

        /// <summary>
        /// Names and adapters are paired by index; the loop stops at the shorter array, and a null
        /// adapter is skipped.
        /// </summary>
        private readonly string[] _attributeNames;
        private readonly ITDAttributeAdapter[] _attributeAdapters;
        private readonly bool _isForExport;

        public GridHtmlConvertor(ModeCode mode)
            : this(mode, new string[0], new ITDAttributeAdapter[0], false)
        {
        }

        /// <param name="attributeNames">单元格附加属性的名称</param>
        /// <param name="attributeAdapters">与 attributeNames 逐一对应，给出各属性取值的适配器</param>
        /// <param name="isForExport">为导出转换时不输出页面的滚动状态</param>
        public GridHtmlConvertor(ModeCode mode, string[] attributeNames, ITDAttributeAdapter[] attributeAdapters, bool isForExport)
        {
            Mode = mode;
            // Null arrays are replaced with empty ones, so WriteCellAttributes can always read
            // Length.
            _attributeNames = attributeNames ?? new string[0];
            _attributeAdapters = attributeAdapters ?? new ITDAttributeAdapter[0];
            _isForExport = isForExport;
        }

        public ModeCode Mode { get; private set; }

        /// <summary>要转换的表格</summary>
        public GridData GridData { get; set; }

        /// <summary>表格的数据来源：回答单元格所属的区域与数据链接（XSLT 转换按它放入数据）</summary>
        public IGridDataSource DataSource { get; set; }

        /// <summary>
        /// ToXsltString 的表格所用的模板：把一个数据链接（Lid）的值放进单元格，
        /// 其原值、值、可否编辑、背景色成为单元格的属性，字号成为文字的样式。
        /// </summary>
        public string XsltStr { get; private set; }

        /// <summary>表格的 HTML；没有表格时为空串</summary>
        public override string ToString()
        {
            if (GridData == null)
                return string.Empty;
            GridGenerator generator = new GridGenerator(GridData);
            generator.OnExtendGridTableAttribute = delegate(GridData gridData, HtmlTextWriter writer)
            {
                // Writes Mode's enum name as the table's mode attribute.
                writer.WriteAttribute("mode", Mode.ToString());
            };
            // The method group binds to the four-argument overload, which writes the attribute
            // values without brace doubling.
            generator.OnExtendGridCellAttribute = WriteCellAttributes;
            return WithState(generator.ToString());
        }

        /// <summary>表格后跟记录滚动与锁定位置的隐藏输入（导出时不跟）</summary>
        private string WithState(string table)
        {
            StringBuilder html = new StringBuilder(table);
            if (!_isForExport)
            {
                // The values are integers formatted with the invariant culture, so the
                // single-quoted attributes need no escaping.
                html.AppendFormat(CultureInfo.InvariantCulture,
                    "<input type='hidden' class='hiddenSTATE' id='hiddenSTATE' ScrollTopCol='{0}' ScrollTopRow='{1}' LockTopCol='{2}' LockTopRow='{3}' />",
                    GridData.ScrollTopCol, GridData.ScrollTopRow, GridData.LockTopCol, GridData.LockTopRow);
            }
            return html.ToString();
        }

        /// <summary>
        /// 表格为 XSLT 模板（作用于表单数据的 XML：root/Fixed/Reg/Lid 与 root/Fload/Reg/Row/Lid）：
        /// 数据链接单元格带 reg、lid 属性，内容取 XML 中该链接的 Lid；属于同一行区域的各行包在
        /// 对该区域各行（Row）的循环中，每行数据重复一遍这几行，行带上该行的键（rowkey）；
        /// XML 中该区域没有浮动行时，这几行输出一次，取固定区的数据。
        /// </summary>
        public string ToXsltString()
        {
            // XsltStr is set before the null check, so it is filled even when the result is empty.
            XsltStr = "<xsl:template match=\"Lid\">"
                + "<xsl:attribute name=\"origValue\"><xsl:value-of select=\"@OrigValue\"/></xsl:attribute>"
                + "<xsl:attribute name=\"value\"><xsl:value-of select=\"@Value\"/></xsl:attribute>"
                + "<xsl:if test=\"@EditAble\"><xsl:attribute name=\"editable\"><xsl:value-of select=\"@EditAble\"/></xsl:attribute></xsl:if>"
                + "<xsl:if test=\"@BackColor\"><xsl:attribute name=\"bgcolor\"><xsl:value-of select=\"@BackColor\"/></xsl:attribute></xsl:if>"
                + "<xsl:choose><xsl:when test=\"@FontSize\"><span style=\"font-size:{@FontSize}\"><xsl:value-of select=\".\"/></span></xsl:when>"
                + "<xsl:otherwise><xsl:value-of select=\".\"/></xsl:otherwise></xsl:choose>"
                + "</xsl:template>";
            if (GridData == null)
                return string.Empty;
            // 各行所属的行区域（行头单元格的区域）
            string[] rowRegions = new string[GridData.RowCount];
            for (int row = 0; row < GridData.RowCount; row++)
                rowRegions[row] = DataSource == null ? null : DataSource.GetFloadRegionId(GridData, row, 0);
            GridGenerator generator = new GridGenerator(GridData);
            generator.OnExtendGridTableAttribute = delegate(GridData gridData, HtmlTextWriter writer)
            {
                writer.WriteAttribute("mode", Mode.ToString());
            };
            generator.OnExtendGridCellAttribute = delegate(int rowNum, int colNum, GridData gridData, HtmlTextWriter writer)
            {
                string lid = DataSource == null ? null : DataSource.GetDataLinkId(gridData, rowNum, colNum);
                if (lid != null)
                {
                    // The reg and lid values are written with encoding enabled.
                    writer.WriteAttribute("reg", DataSource.GetRegionId(gridData, rowNum, colNum), true);
                    writer.WriteAttribute("lid", lid, true);
                }
                // 属性值中的花括号在 XSLT 中是属性值模板，须成对写出
                WriteCellAttributes(rowNum, colNum, gridData, writer, true);
            };
            generator.OnWriteGridCellContent = delegate(int rowNum, int colNum, GridData gridData, HtmlTextWriter writer)
            {
                string lid = DataSource == null ? null : DataSource.GetDataLinkId(gridData, rowNum, colNum);
                if (lid == null)
                    return false;
                // 在区域的行中取该行数据（Row）的 Lid，否则取固定区的 Lid
                writer.Write("<xsl:apply-templates select=\"Lid[@Key='{0}'] | Fixed/Reg[@Key='{1}']/Lid[@Key='{0}']\"/>",
                    XPathText(lid), XPathText(DataSource.GetRegionId(gridData, rowNum, colNum)));
                return true;
            };
            generator.OnBeforeGridTr = delegate(int rowNum, GridData gridData, HtmlTextWriter writer)
            {
                string region = rowRegions[rowNum];
                // A loop opens only where the region differs from that of the previous visible
                // row; for example, visible rows 3 and 4 in region A share one loop that opens
                // before row 3.
                if (region != null && region != PreviousRegion(rowRegions, rowNum, gridData))
                    writer.Write("<xsl:for-each select=\"/root/Fload/Reg[@Key='{0}']/Row | /root[not(Fload/Reg[@Key='{0}'])]\">", XPathText(region));
            };
            generator.OnExtendGridTrAttribute = delegate(int rowNum, GridData gridData, HtmlTextWriter writer)
            {
                if (rowRegions[rowNum] != null)
                    writer.WriteAttribute("rowkey", "{@Key}");
            };
            generator.OnAfterGridTr = delegate(int rowNum, GridData gridData, HtmlTextWriter writer)
            {
                string region = rowRegions[rowNum];
                // Closes the loop after the last visible row of a run, matching the check in
                // OnBeforeGridTr.
                if (region != null && region != NextRegion(rowRegions, rowNum, gridData))
                    writer.Write("</xsl:for-each>");
            };
            return WithState(generator.ToString());
        }

        private static string PreviousRegion(string[] rowRegions, int row, GridData gridData)
        {
            // Only visible rows count because hidden rows emit no tr; null means that no earlier
            // row is visible.
            for (int r = row - 1; r >= 0; r--)
            {
                if (gridData.getRowVisible(r))
                    return rowRegions[r];
            }
            return null;
        }

        private static string NextRegion(string[] rowRegions, int row, GridData gridData)
        {
            for (int r = row + 1; r < rowRegions.Length; r++)
            {
                if (gridData.getRowVisible(r))
                    return rowRegions[r];
            }
            return null;
        }

        private static string XPathText(string text)
        {
            // Apostrophes are removed because the XPath literals are single-quoted; &, < and " are
            // escaped for the XSLT text, so for example "a'b&c" becomes "ab&amp;c".
            return (text ?? string.Empty).Replace("'", string.Empty).Replace("&", "&amp;").Replace("<", "&lt;").Replace("\"", "&quot;");
        }

        private void WriteCellAttributes(int rowNum, int colNum, GridData gridData, HtmlTextWriter writer)
        {
            WriteCellAttributes(rowNum, colNum, gridData, writer, false);
        }

        /// <summary>forXslt 时属性值中的花括号成对写出（XSLT 的属性值模板）</summary>
        private void WriteCellAttributes(int rowNum, int colNum, GridData gridData, HtmlTextWriter writer, bool forXslt)
        {
            for (int i = 0; i < _attributeNames.Length && i < _attributeAdapters.Length; i++)
            {
                if (_attributeAdapters[i] == null)
                    continue;
                string value = _attributeAdapters[i].GetAttrValue(gridData, rowNum, colNum, _attributeNames[i]);
                // Empty or null adapter values produce no attribute.
                if (!string.IsNullOrEmpty(value))
                    writer.WriteAttribute(_attributeNames[i], forXslt ? value.Replace("{", "{{").Replace("}", "}}") : value, true);
            }
        }
    }
}
