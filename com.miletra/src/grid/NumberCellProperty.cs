/*
 * Converts between the invariant-culture number text stored in a cell and the text that is shown
 * or edited, using the Decimal, ThoundsMark and IsPercent settings held by the wrapped
 * CellDataProperty. getShowText and getEditText format the value. parseShowText and parseEditText
 * turn user text back into stored text, and the edit path reuses the show parser, so either form
 * is accepted back. All parsing goes through TryParse.
 */
using System;
using System.Globalization;

namespace com.miletra.grid
{
    /// <summary>
    /// 数值单元格的属性。数据以不变区域的数字文本保存；显示文本按小数位数取整，按设置加千分位，
    /// 百分比单元格显示数据乘 100 后加 %；编辑文本为按小数位数取整的数字，不加千分位。
    /// 不是数字的数据与文本原样显示、原样保存。
    /// </summary>
    public class NumberCellProperty : TextCellProperty, NumberCellPropertyIntf
    {
        public NumberCellProperty(CellDataProperty property)
            : base(property)
        {
        }

        public int Decimal
        {
            get { return property.Decimal; }
            set { property.Decimal = value; }
        }

        public bool ThoundsMark
        {
            get { return property.ThoundsMark; }
            set { property.ThoundsMark = value; }
        }

        /// <summary>
        /// ThoundsMarks is a second name for the same setting; both it and ThoundsMark read and
        /// write property.ThoundsMark.
        /// </summary>
        public bool ThoundsMarks
        {
            get { return property.ThoundsMark; }
            set { property.ThoundsMark = value; }
        }

        public bool IsPercent
        {
            get { return property.IsPercent; }
            set { property.IsPercent = value; }
        }

        public int Precision
        {
            get { return property.Precision; }
            set { property.Precision = value; }
        }

        public override string getShowText(string value)
        {
            double number;
            if (!TryParse(value, out number))
                return value;
            if (IsPercent)
                return Format(number * 100, ThoundsMark) + "%";
            return Format(number, ThoundsMark);
        }

        public override string getEditText(string value)
        {
            double number;
            if (!TryParse(value, out number))
                return value;
            // Edit text has neither group separators nor a percent sign, so a percent cell edits
            // the stored fraction itself: "0.25" with Decimal 2 edits as "0.25", not "25".
            return Format(number, false);
        }

        public override string parseShowText(string showText)
        {
            if (showText == null)
                return null;
            // Commas and surrounding blanks are removed first, so " 12.5% " still reaches the
            // percent check as "12.5%".
            string text = StripSigns(showText);
            bool percent = text.EndsWith("%");
            if (percent)
                text = text.Substring(0, text.Length - 1);
            double number;
            // When parsing fails the original showText is returned, not the stripped text, so
            // unparsable input is stored exactly as typed.
            if (!TryParse(text, out number))
                return showText;
            // Example: "1,234.50" becomes "1234.5", and "12.5%" becomes 12.5 / 100 and is stored
            // as "0.125". Format "R" keeps enough digits for the double to parse back to the same
            // value.
            if (percent)
                number = number / 100;
            return number.ToString("R", CultureInfo.InvariantCulture);
        }

        public override string parseEditText(string editText)
        {
            // Edit text goes through the same parser, so a user can type commas or a trailing %
            // while editing and the value is still stored as a plain number.
            return parseShowText(editText);
        }

        /// <summary>去掉显示文本中的千分位、空白与单位符号。</summary>
        protected virtual string StripSigns(string text)
        {
            // Only commas and outer white space are removed here; a subclass can override this to
            // remove more before parsing.
            return text.Replace(",", "").Trim();
        }

        protected string Format(double number, bool thousandsMark)
        {
            // Decimal is clamped to 0..15, so a negative setting formats whole numbers. Example:
            // with Decimal 2, 1234.5 becomes "1,234.50" (N2) with the mark and "1234.50" (F2)
            // without it. The invariant culture fixes comma grouping and a dot decimal point
            // whatever the server's locale.
            int digits = Math.Max(0, Math.Min(Decimal, 15));
            return number.ToString((thousandsMark ? "N" : "F") + digits, CultureInfo.InvariantCulture);
        }

        protected static bool TryParse(string text, out double number)
        {
            number = 0;
            if (string.IsNullOrEmpty(text))
                return false;
            // Commas are removed before parsing, so stored text such as "1,234" also counts as a
            // number. NumberStyles.Float allows a sign, a decimal point, an exponent and
            // surrounding white space. Null or empty text is never a number.
            return double.TryParse(text.Replace(",", "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }
    }
}
