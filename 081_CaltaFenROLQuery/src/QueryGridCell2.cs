/*
 * QueryGridCell2 is a smaller serializable cell snapshot that keeps only the name, sizes, data,
 * font, alignment and colors. CellPropList stores and serializes cells in this form. SetGridCell
 * copies these members from a GridCell. OutGridCell writes them back, but leaves the target's own
 * value wherever the stored string is empty or the stored number is zero.
 */
using System;
using com.miletra.grid;

namespace CaltaFen.ROL.Query
{
    [Serializable]
    public class QueryGridCell2
    {
        public QueryGridCell2()
        {
            
        }

        public string Name { get; set; }
        //列宽
        public int ColWidth { get; set; }
        //行高
        public int RowHeight { get;  set; }
        //单元格值
        public string CellData { get; set; }
        //字体是否粗体
        public bool FontBold { get; set; }
        //字体是否斜体
        public bool FontItalic { get; set; }
        //字体名称
        public string FontName { get; set; }
        //字体大小
        public int FontSize { get; set; }
        //字体是否有删除字体线
        public bool FontStrikeOut { get; set; }
        //字体是否有下划线
        public bool FontUnderLine { get; set; }
        //水平对齐方式
        public int HorzAlign { get; set; }
        //垂直对齐方式
        public int VertAlign { get; set; }
        //背景色
        public int BackColor { get; set; }
        //前景色
        public int FontColor { get; set; }
        /// <summary>
        /// Strings are written only when not null or empty, sizes only when above zero, and colors
        /// only when nonzero. The font flags and both alignments are always written. For example,
        /// FontSize 0 and BackColor 0 leave the target's font size and background as they were.
        /// Returns the same object it was given.
        /// </summary>
        public GridCell OutGridCell(com.miletra.grid.GridCell value)
        {
            if (!string.IsNullOrEmpty(this.CellData))
            {
                value.CellData = this.CellData;
            }
            value.FontBold = this.FontBold;
            value.FontItalic = this.FontItalic;
            if (!string.IsNullOrEmpty(this.FontName))
            {
                value.FontName = this.FontName;
            }
            if (this.FontSize > 0)
            {
                value.FontSize = this.FontSize;
            }
            value.FontStrikeOut = this.FontStrikeOut;
            value.FontUnderLine = this.FontUnderLine;
            value.HorzAlign = this.HorzAlign;
            value.VertAlign = this.VertAlign;
            if (this.BackColor != 0)
            {
                value.BackColor = this.BackColor;
            }
            if (this.FontColor != 0)
            {
                value.FontColor = this.FontColor;
            }
            if (this.ColWidth > 0)
            {
                value.ColWidth = this.ColWidth;
            }
            if (this.RowHeight > 0)
            {
                value.RowHeight = this.RowHeight;
            }
            return value;
        }
        /// <summary>
        /// Copies every member except Name. Name stays as the caller set it and is the key under
        /// which CellPropList stores the cell.
        /// </summary>
        public void SetGridCell(GridCell value)
        {
            this.CellData = value.CellData;
            this.FontBold = value.FontBold;
            this.FontItalic = value.FontItalic;
            this.FontName = value.FontName;
            this.FontSize = value.FontSize;
            this.FontStrikeOut = value.FontStrikeOut;
            this.FontUnderLine = value.FontUnderLine;
            this.HorzAlign = value.HorzAlign;
            this.VertAlign = value.VertAlign;
            this.BackColor = value.BackColor;
            this.FontColor = value.FontColor;
            this.ColWidth = value.ColWidth;
            this.RowHeight = value.RowHeight;
        }
    }
}
