/*
 * NumberCellProperty stores these through CellDataProperty, where ThoundsMark and ThoundsMarks are
 * the same flag.
 */
namespace com.miletra.grid
{
    /// <summary>
    /// 数值单元格的属性：小数位数、千分位、百分比与精度。
    /// </summary>
    public interface NumberCellPropertyIntf : TextCellPropertyIntf
    {
        int Decimal { get; set; }

        bool ThoundsMark { get; set; }

        bool ThoundsMarks { get; set; }

        bool IsPercent { get; set; }

        int Precision { get; set; }
    }
}
