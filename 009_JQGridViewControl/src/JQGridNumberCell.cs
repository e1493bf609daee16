namespace JQGridViewControl
{
    /// <summary>
    /// A cell viewed as a number, as IJQGridCell.ConvertToNumber returns it: decimals, precision and
    /// the display formats (Chinese numerals, percent, thousands mark, negatives in red or brackets).
    /// </summary>
    public interface JQGridNumberCell
    {
        int Decimal { get; set; }

        int Precision { get; set; }

        bool ChineseNumber { get; set; }

        bool BigChineseChar { get; set; }

        bool IsPercent { get; set; }

        bool ThoundsMark { get; set; }

        bool WarningNegative { get; set; }

        bool BracketNegative { get; set; }
    }
}
