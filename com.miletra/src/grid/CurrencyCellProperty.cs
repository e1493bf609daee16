/*
 * Extends the number cell view with a currency sign, chosen by UnitIndex from CURRENCY_UNIT_SIGNS.
 * The sign is put in front of shown numbers and stripped again when text is parsed back. UnitIndex
 * reads and writes the shared CellDataProperty, so the index is stored with the cell.
 */
using System;

namespace com.miletra.grid
{
    /// <summary>
    /// 金额单元格的属性：数值的显示前加金额单位符号（序号 0 为无单位）；编辑文本不带单位。
    /// </summary>
    public class CurrencyCellProperty : NumberCellProperty, CurrencyCellPropertyIntf
    {
        /// <summary>金额单位符号，按 UnitIndex 取。</summary>
        public static readonly string[] CURRENCY_UNIT_SIGNS = { "", "￥", "$", "€", "£" };

        public CurrencyCellProperty(CellDataProperty property)
            : base(property)
        {
        }

        public int UnitIndex
        {
            get { return property.UnitIndex; }
            set { property.UnitIndex = value; }
        }

        public override string getShowText(string value)
        {
            double number;
            // Text that does not parse as a number is shown unchanged, without a sign.
            if (!TryParse(value, out number))
                return value;
            return UnitSign + base.getShowText(value);
        }

        protected override string StripSigns(string text)
        {
            text = base.StripSigns(text);
            foreach (string sign in CURRENCY_UNIT_SIGNS)
            {
                // The empty sign at index 0 is skipped. Only the first matching sign is cut off,
                // and the rest is trimmed.
                if (sign.Length > 0 && text.StartsWith(sign))
                    return text.Substring(sign.Length).Trim();
            }
            return text;
        }

        private string UnitSign
        {
            get
            {
                int index = UnitIndex;
                // An index outside the array gives no sign rather than an exception.
                return index >= 0 && index < CURRENCY_UNIT_SIGNS.Length ? CURRENCY_UNIT_SIGNS[index] : "";
            }
        }
    }
}
