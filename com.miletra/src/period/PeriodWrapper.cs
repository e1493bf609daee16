/*
 * Holds one period as a year, a type and an index within the year. It converts to and from the
 * nine-character period string and the Chinese title, steps through periods, and gives each
 * period's first and last date. parseString is the single validating entry point: the string
 * constructor and parseTitleString both end in it, so they share its checks. Stepping wraps at the
 * per-type bound from PeriodConsts, and year periods always keep index 0.
 */
using System;
using System.Globalization;

namespace com.miletra.period
{
    /// <summary>
    /// 时期：年份、类型与年内序号，时期串形如 2024M0003（年份四位、类型编码、序号四位；年的序号为 0）。
    /// </summary>
    [Serializable]
    public class PeriodWrapper
    {
        public PeriodWrapper()
        {
            // The default period is the current year as a whole year, with index 0.
            Year = DateTime.Today.Year;
            Type = PeriodType.YEAR;
        }

        public PeriodWrapper(string period)
        {
            parseString(period);
        }

        public PeriodWrapper(int year, int type, int period)
        {
            // Called only to validate the type; an out-of-range type throws
            // ArgumentOutOfRangeException before any state is set.
            PeriodConsts.typeToCode(type);
            Year = year;
            Type = type;
            // Only the year type forces index 0; other types keep the index exactly as passed.
            Period = type == PeriodType.YEAR ? 0 : period;
        }

        public int Year { get; private set; }

        public int Type { get; private set; }

        /// <summary>年内序号，从 1 起（年为 0）</summary>
        public int Period { get; private set; }

        public static string makePeriodString(int year, int type, int period)
        {
            // For example, 2024, MONTH, 3 gives "2024M0003", and a year period gives "2024Y0000"
            // whatever index was passed.
            return year.ToString("0000", CultureInfo.InvariantCulture) + PeriodConsts.typeToCode(type)
                + (type == PeriodType.YEAR ? 0 : period).ToString("0000", CultureInfo.InvariantCulture);
        }

        /// <summary>解析时期串</summary>
        public void parseString(string period)
        {
            int year, index;
            // NumberStyles.None rejects signs and spaces, so the year and index must be plain
            // digits. The letter at position 4 is checked separately below.
            if (period == null || period.Length != 9
                || !int.TryParse(period.Substring(0, 4), NumberStyles.None, CultureInfo.InvariantCulture, out year)
                || !int.TryParse(period.Substring(5), NumberStyles.None, CultureInfo.InvariantCulture, out index))
                throw new FormatException("无效的时期<" + period + ">");
            int type = PeriodConsts.codeToType(period[4]);
            // For non-year types the index must be between 1 and the type's bound, e.g.
            // "2024S0005" throws because seasons stop at 4. Year periods accept any digits and
            // store 0.
            if (type != PeriodType.YEAR && (index < 1 || index > PeriodConsts.PERIOD_TYPE_HIGH_BOUNDs[type]))
                throw new FormatException("无效的时期<" + period + ">");
            Year = year;
            Type = type;
            Period = type == PeriodType.YEAR ? 0 : index;
        }

        /// <summary>
        /// The highest index for the current type, as used for wrapping, e.g. 53 for WEEK and 366
        /// for DAY regardless of leap years.
        /// </summary>
        private int Bound
        {
            get { return PeriodConsts.PERIOD_TYPE_HIGH_BOUNDs[Type]; }
        }

        /// <summary>下一个时期（跨年时到下一年的第 1 期）</summary>
        public void nextPeriod()
        {
            // For example, 2024M0012 steps to 2025M0001, and a year period only moves its year.
            if (Type == PeriodType.YEAR)
            {
                Year++;
            }
            else if (Period >= Bound)
            {
                Year++;
                Period = 1;
            }
            else
            {
                Period++;
            }
        }

        /// <summary>上一个时期（跨年时到上一年的最后一期）</summary>
        public void priorPeriod()
        {
            // For example, 2024S0001 steps back to 2023S0004, taking the type's bound as the last
            // index.
            if (Type == PeriodType.YEAR)
            {
                Year--;
            }
            else if (Period <= 1)
            {
                Year--;
                Period = Bound;
            }
            else
            {
                Period--;
            }
        }

        /// <summary>
        /// Only the year changes, and the index is kept unchanged.
        /// </summary>
        public void nextYear()
        {
            Year++;
        }

        public void priorYear()
        {
            Year--;
        }

        /// <summary>时期的第一天</summary>
        public DateTime GetFirstDate()
        {
            // Ten-day, week and day periods count fixed steps from January 1, not calendar months
            // or weeks. For example, TENDAY 5 starts on Jan 1 + 40 days, which is February 10, and
            // SEASON 3 starts on July 1. Year and irregular periods both start on January 1.
            switch (Type)
            {
                case PeriodType.HALF_YEAR: return new DateTime(Year, (Period - 1) * 6 + 1, 1);
                case PeriodType.SEASON: return new DateTime(Year, (Period - 1) * 3 + 1, 1);
                case PeriodType.MONTH: return new DateTime(Year, Period, 1);
                case PeriodType.TENDAY: return new DateTime(Year, 1, 1).AddDays((Period - 1) * 10);
                case PeriodType.WEEK: return new DateTime(Year, 1, 1).AddDays((Period - 1) * 7);
                case PeriodType.DAY: return new DateTime(Year, 1, 1).AddDays(Period - 1);
                default: return new DateTime(Year, 1, 1);
            }
        }

        /// <summary>时期的最后一天（不超过当年年末）</summary>
        public DateTime GetLastestDate()
        {
            DateTime yearEnd = new DateTime(Year, 12, 31);
            DateTime last;
            switch (Type)
            {
                // Month-based types go to the next period's start and step back a day, so MONTH 2
                // of 2024 ends on February 29.
                case PeriodType.HALF_YEAR: last = GetFirstDate().AddMonths(6).AddDays(-1); break;
                case PeriodType.SEASON: last = GetFirstDate().AddMonths(3).AddDays(-1); break;
                case PeriodType.MONTH: last = GetFirstDate().AddMonths(1).AddDays(-1); break;
                case PeriodType.TENDAY: last = GetFirstDate().AddDays(9); break;
                case PeriodType.WEEK: last = GetFirstDate().AddDays(6); break;
                case PeriodType.DAY: last = GetFirstDate(); break;
                default: last = yearEnd; break;
            }
            // Ten-day, week and day ranges can run past the year, e.g. WEEK 53 starting on
            // December 31 would end in January; the clamp makes them end on December 31.
            return last > yearEnd ? yearEnd : last;
        }

        /// <summary>标题，如 2024年、2024年上半年、2024年第3季、2024年3月、2024年第5旬、2024年第10周、2024年第35日、2024年第2期</summary>
        public string toTitleString()
        {
            switch (Type)
            {
                case PeriodType.YEAR: return Year + "年";
                // Any half-year index other than 1 is titled as the second half.
                case PeriodType.HALF_YEAR: return Year + "年" + (Period == 1 ? "上半年" : "下半年");
                case PeriodType.SEASON: return Year + "年第" + Period + "季";
                case PeriodType.MONTH: return Year + "年" + Period + "月";
                case PeriodType.TENDAY: return Year + "年第" + Period + "旬";
                case PeriodType.WEEK: return Year + "年第" + Period + "周";
                case PeriodType.DAY: return Year + "年第" + Period + "日";
                default: return Year + "年第" + Period + "期";
            }
        }

        /// <summary>解析 toTitleString 给出的标题（如 2024年3月、2024年第3季）</summary>
        public void parseTitleString(string title)
        {
            // The groups are: 1 the year, 2 上 or 下 for a half year, 3 and 4 a numbered
            // 第N季/旬/周/日/期, and 5 a month. With no suffix the title means the whole year.
            System.Text.RegularExpressions.Match m = title == null ? null
                : System.Text.RegularExpressions.Regex.Match(title.Trim(), @"^(\d{4})年(?:(上|下)半年|第(\d+)(季|旬|周|日|期)|(\d+)月)?$");
            if (m == null || !m.Success)
                throw new FormatException("无效的时期标题<" + title + ">");
            int year = int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
            int type;
            int period;
            if (m.Groups[2].Success)
            {
                type = PeriodType.HALF_YEAR;
                period = m.Groups[2].Value == "上" ? 1 : 2;
            }
            else if (m.Groups[3].Success)
            {
                period = int.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture);
                switch (m.Groups[4].Value)
                {
                    case "季": type = PeriodType.SEASON; break;
                    case "旬": type = PeriodType.TENDAY; break;
                    case "周": type = PeriodType.WEEK; break;
                    case "日": type = PeriodType.DAY; break;
                    // Only "期" reaches the default case, because the regex allows just the five
                    // listed words.
                    default: type = PeriodType.IRREGULAR; break;
                }
            }
            else if (m.Groups[5].Success)
            {
                type = PeriodType.MONTH;
                period = int.Parse(m.Groups[5].Value, CultureInfo.InvariantCulture);
            }
            else
            {
                type = PeriodType.YEAR;
                period = 0;
            }
            // Going through makePeriodString and parseString applies the same bounds checks as a
            // period string, e.g. "2024年13月" becomes 2024M0013 and throws FormatException.
            parseString(makePeriodString(year, type, period));
        }

        /// <summary>比较时期先后：先比年份，同类型比年内序号，不同类型比第一天</summary>
        public int CompareTo(PeriodWrapper other)
        {
            // Years are compared first. The same type then compares by index, and different types
            // compare by first day, e.g. 2024M0004 and 2024S0002 both start on April 1 and compare
            // equal.
            if (Year != other.Year) return Year.CompareTo(other.Year);
            if (Type == other.Type) return Period.CompareTo(other.Period);
            return GetFirstDate().CompareTo(other.GetFirstDate());
        }

        public override string ToString()
        {
            return makePeriodString(Year, Type, Period);
        }
    }
}
