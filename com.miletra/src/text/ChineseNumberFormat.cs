/*
 * Writes a long as Chinese numerals, either as spoken form with 十/百/千 and 万/亿 group units, or
 * digit by digit. The spoken form splits the number into four-digit groups from the top. Each
 * group is written with place units and 零 for gaps, and its group unit is added after it. A
 * negative number is written as 负 plus the text of its absolute value.
 */
using System.Text;

namespace com.miletra.text
{
    /// <summary>
    /// 把整数写成汉字数字，如 12 写成“十二”、105 写成“一百零五”。
    /// </summary>
    public class ChineseNumberFormat
    {
        private static readonly string[] SmallDigits = { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九" };
        private static readonly string[] CapitalDigits = { "零", "壹", "贰", "叁", "肆", "伍", "陆", "柒", "捌", "玖" };
        private static readonly string[] SmallUnits = { "", "十", "百", "千" };
        private static readonly string[] CapitalUnits = { "", "拾", "佰", "仟" };
        private static readonly string[] GroupUnits = { "", "万", "亿", "万亿", "亿亿" };

        /// <summary>
        /// Chooses between the capital digit and unit sets (壹/拾) and the small sets (一/十).
        /// </summary>
        private readonly bool _capital;
        /// <summary>
        /// Zero selects the spoken form, and any other value selects digit-by-digit output.
        /// </summary>
        private readonly int _mode;

        /// <param name="capital">用大写数字（壹贰叁、拾佰仟）</param>
        /// <param name="mode">0 按读法写出（带十百千万），其它值逐位写出数字（如 2024 写成“二〇二四”）</param>
        public ChineseNumberFormat(bool capital, int mode)
        {
            _capital = capital;
            _mode = mode;
        }

        /// <summary>
        /// 10000 raised to n, used to pick out the four-digit group at position n.
        /// </summary>
        private static long Pow10000(int n)
        {
            long r = 1;
            for (int i = 0; i < n; i++)
                r *= 10000;
            return r;
        }

        private static int Pow10(int n)
        {
            int r = 1;
            for (int i = 0; i < n; i++)
                r *= 10;
            return r;
        }

        public string FormatLong(long value)
        {
            string[] digits = _capital ? CapitalDigits : SmallDigits;
            if (value < 0)
                return "负" + FormatLong(-value);
            if (_mode != 0)
            {
                StringBuilder each = new StringBuilder();
                // In digit mode the small set writes zero as 〇 while the capital set writes 零,
                // e.g. 2024 becomes 二〇二四.
                foreach (char c in value.ToString())
                    each.Append(c == '0' && !_capital ? "〇" : digits[c - '0']);
                return each.ToString();
            }
            if (value == 0)
                return digits[0];
            string[] units = _capital ? CapitalUnits : SmallUnits;
            // 从高到低每四位一组，组后写万、亿；组之间或组内隔着零时写一个“零”
            StringBuilder sb = new StringBuilder();
            int groupCount = 0;
            // For example, 123456789 has three groups: 1, 2345 and 6789.
            for (long v = value; v > 0; v /= 10000)
                groupCount++;
            bool pendingZero = false;
            for (int g = groupCount - 1; g >= 0; g--)
            {
                // For example, with value 10005: g=1 gives group 1, and g=0 gives group 5.
                int group = (int)(value / Pow10000(g) % 10000);
                if (group == 0)
                {
                    pendingZero = true;
                    continue;
                }
                // A 零 goes in when earlier groups were all zero or the group has fewer than four
                // digits. For example, 10005 becomes 一万 followed by 零五, giving 一万零五, and 100000005
                // becomes 一亿零五.
                if (sb.Length > 0 && (pendingZero || group < 1000))
                    sb.Append(digits[0]);
                pendingZero = false;
                bool zero = false, started = false;
                for (int pos = 3; pos >= 0; pos--)
                {
                    int d = group / Pow10(pos) % 10;
                    if (d == 0)
                    {
                        // A zero digit marks a gap only after a non-zero digit in the same group.
                        // So 105 becomes 一百零五, while trailing zeros such as 1000 add nothing after
                        // 一千.
                        zero = started;
                        continue;
                    }
                    if (zero)
                        sb.Append(digits[0]);
                    zero = false;
                    // 开头的十几写作“十几”而不是“一十几”
                    if (!(d == 1 && pos == 1 && sb.Length == 0 && !_capital))
                        sb.Append(digits[d]);
                    sb.Append(units[pos]);
                    started = true;
                }
                // Group units run up to 亿亿, which covers the five groups a long can have.
                sb.Append(GroupUnits[g]);
            }
            return sb.ToString();
        }
    }
}
