/*
 * Collects year and period adjustments from items such as Y-1 or P3, then applies them to a period
 * string through PeriodWrapper. Relative items add to the existing offsets, and fixed items
 * overwrite earlier fixed values. A fixed value of 0 means "not set", because zero is also the
 * default. modify fixes or shifts the year first, then sets the index, then steps one period at a
 * time so year rollover follows PeriodWrapper's rules. ToString writes the non-zero fields back in
 * a fixed order.
 */
using System;
using System.Globalization;
using System.Text;

namespace com.miletra.period
{
    /// <summary>
    /// 时期修正：把时期移到相对或指定的年份与序号。每一项形如 Y-1（上年）、P+2（后两期）、
    /// Y2020（指定年份）、P3（指定序号）；单独的带符号整数（如 -1）按期数移动。
    /// </summary>
    [Serializable]
    public class PeriodModifier
    {
        private int _yearOffset;
        private int _periodOffset;
        private int _fixedYear;
        private int _fixedPeriod;

        /// <summary>没有任何修正</summary>
        public bool IsEmpty
        {
            // Every field at zero means no adjustment; a fixed year or period of 0 cannot be told
            // apart from unset.
            get { return _yearOffset == 0 && _periodOffset == 0 && _fixedYear == 0 && _fixedPeriod == 0; }
        }

        /// <summary>副本</summary>
        public PeriodModifier Clone1()
        {
            // A shallow copy, which is complete because every field is an int.
            return (PeriodModifier)MemberwiseClone();
        }

        /// <summary>读入一项修正（与已有的修正合并）</summary>
        public void parsePeriodModifier(string item)
        {
            if (item == null)
                return;
            string s = item.Trim();
            if (s.Length == 0)
                return;
            // Without a leading letter the item is treated as a period item, so "-1" means P-1.
            char kind = 'P';
            if (char.IsLetter(s[0]))
            {
                kind = char.ToUpperInvariant(s[0]);
                s = s.Substring(1).Trim();
            }
            int value;
            // The number allows only a leading sign, so "P+2" and "Y2020" parse, while "P 2x" or
            // "Q1" throw FormatException.
            if ((kind != 'Y' && kind != 'P') || !int.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value))
                throw new FormatException("无效的时期修正<" + item + ">");
            // A sign makes the value relative: "P+2" adds to the offset, while "P2" fixes the
            // index. Repeated relative items add up, so "Y-1" twice gives -2.
            bool relative = s[0] == '+' || s[0] == '-';
            if (kind == 'Y')
            {
                if (relative) _yearOffset += value; else _fixedYear = value;
            }
            else
            {
                if (relative) _periodOffset += value; else _fixedPeriod = value;
            }
        }

        /// <summary>
        /// 修正时期串：先定年份（指定或移动），再定序号（指定或按期移动，跨年时顺延年份）。
        /// </summary>
        public string modify(string period)
        {
            PeriodWrapper wrapper = new PeriodWrapper(period);
            // A fixed year wins over the offset, e.g. Y2020 with Y-1 still gives 2020.
            int year = _fixedYear != 0 ? _fixedYear : wrapper.Year + _yearOffset;
            int index = wrapper.Period;
            // A fixed index does not apply to year periods, whose index always stays 0.
            if (_fixedPeriod != 0 && wrapper.Type != PeriodType.YEAR)
                index = _fixedPeriod;
            wrapper = new PeriodWrapper(year, wrapper.Type, index);
            // Stepping one at a time lets each step wrap into the next or previous year, e.g.
            // 2024M0011 with P+3 gives 2025M0002.
            for (int i = 0; i < _periodOffset; i++)
                wrapper.nextPeriod();
            for (int i = 0; i > _periodOffset; i--)
                wrapper.priorPeriod();
            return wrapper.ToString();
        }

        /// <summary>把修正写成逗号分隔的各项，写出了内容时返回 true</summary>
        public bool ToString(StringBuilder buf)
        {
            int start = buf.Length;
            // The order is fixed: fixed year, year offset, fixed period, period offset. For
            // example, a fixed year of 2020 and a period offset of -1 give "Y2020,P-1".
            Append(buf, start, 'Y', _fixedYear, false);
            Append(buf, start, 'Y', _yearOffset, true);
            Append(buf, start, 'P', _fixedPeriod, false);
            Append(buf, start, 'P', _periodOffset, true);
            return buf.Length > start;
        }

        private static void Append(StringBuilder buf, int start, char kind, int value, bool relative)
        {
            if (value == 0)
                return;
            // A comma goes in only once this call has already written something after start, so
            // existing text in buf never gets a leading comma.
            if (buf.Length > start)
                buf.Append(',');
            buf.Append(kind);
            // Only positive relative values need an explicit '+'; negative values already carry
            // '-' from ToString, and fixed values get no sign, so the output parses back the same
            // way.
            if (relative && value > 0)
                buf.Append('+');
            buf.Append(value.ToString(CultureInfo.InvariantCulture));
        }

        public override string ToString()
        {
            StringBuilder buf = new StringBuilder();
            ToString(buf);
            return buf.ToString();
        }
    }
}
