namespace JQGridViewControl
{
    /// <summary>
    /// A cell viewed as an amount of money, as IJQGridCell.ConvertToCurrency returns it: the number
    /// formats plus the currency unit, how the unit shows and whether the currency grid lines show.
    /// </summary>
    public interface JQGridCurrencyCell
    {
        int Decimal { get; set; }

        int Precision { get; set; }

        bool ChineseNumber { get; set; }

        bool BigChineseChar { get; set; }

        bool IsPercent { get; set; }

        bool ThoundsMark { get; set; }

        bool WarningNegative { get; set; }

        bool BracketNegative { get; set; }

        int UnitIndex { get; set; }

        TxUnitShowType UnitShowType { get; set; }

        bool ShowCurrencyBox { get; set; }
    }
}
