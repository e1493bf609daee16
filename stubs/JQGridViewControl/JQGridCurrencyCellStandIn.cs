// Part of the stand-in for the grid's COM class (see JQGridViewStandIn.cs): a cell seen as a number
// or currency cell (ConvertToNumber, ConvertToCurrency), over the number format of its
// com.miletra.grid.GridCell. That format has no Chinese numerals, negative warnings or brackets,
// currency box or unit names: those read false (the unit as its sign before the number), and
// setting them other than so is not supported.
namespace JQGridViewControl
{
    using com.miletra.grid;

    public class JQGridCurrencyCellStandIn : JQGridNumberCell, JQGridCurrencyCell
    {
        private readonly JQGridDataStandIn data;
        private readonly int col;
        private readonly int row;

        internal JQGridCurrencyCellStandIn(JQGridDataStandIn data, int col, int row)
        {
            this.data = data;
            this.col = col;
            this.row = row;
        }

        private CurrencyCellPropertyIntf Format
        {
            get { return this.data.Owner.Grid.getCell(this.col, this.row).toCurrencyCell(); }
        }

        public int Decimal
        {
            get { return this.Format.Decimal; }
            set { this.Format.Decimal = value; this.data.Owner.Changed(); }
        }

        public int Precision
        {
            get { return this.Format.Precision; }
            set { this.Format.Precision = value; this.data.Owner.Changed(); }
        }

        public bool IsPercent
        {
            get { return this.Format.IsPercent; }
            set { this.Format.IsPercent = value; this.data.Owner.Changed(); }
        }

        public bool ThoundsMark
        {
            get { return this.Format.ThoundsMark; }
            set { this.Format.ThoundsMark = value; this.data.Owner.Changed(); }
        }

        public int UnitIndex
        {
            get { return this.Format.UnitIndex; }
            set { this.Format.UnitIndex = value; this.data.Owner.Changed(); }
        }

        public bool ChineseNumber
        {
            get { return false; }
            set { Only(value, false, "ChineseNumber"); }
        }

        public bool BigChineseChar
        {
            get { return false; }
            set { Only(value, false, "BigChineseChar"); }
        }

        public bool WarningNegative
        {
            get { return false; }
            set { Only(value, false, "WarningNegative"); }
        }

        public bool BracketNegative
        {
            get { return false; }
            set { Only(value, false, "BracketNegative"); }
        }

        public bool ShowCurrencyBox
        {
            get { return false; }
            set { Only(value, false, "ShowCurrencyBox"); }
        }

        public TxUnitShowType UnitShowType
        {
            get { return TxUnitShowType.ustPrefixSign; }
            set { Only(value, TxUnitShowType.ustPrefixSign, "UnitShowType"); }
        }

        private static void Only<T>(T value, T supported, string member)
        {
            if (!value.Equals(supported))
                throw new System.NotSupportedException("The grid's stand-in has no " + member + " other than " + supported + ".");
        }
    }
}
