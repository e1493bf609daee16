/*
 * Maps period type numbers to their single-letter codes and titles, and gives the number of
 * periods per year for each type. All lookup tables are indexed directly by the type number. Slot
 * 0 is a placeholder, so types run from YEAR (1) to IRREGULAR (8). typeToCode and typeToTitle
 * check the range first and throw ArgumentOutOfRangeException outside it.
 */
using System;

namespace com.miletra.period
{
    /// <summary>
    /// 时期类型的编码（时期串中年份后的字母）、标题与一年内的时期数。
    /// </summary>
    public static class PeriodConsts
    {
        public const int PERIOD_TYPE_MIN = PeriodType.YEAR;
        public const int PERIOD_TYPE_MAX = PeriodType.IRREGULAR;

        /// <summary>
        /// Each position must match the PeriodType constant of the same number, e.g. index 4
        /// (MONTH) is 'M'.
        /// </summary>
        private static readonly char[] Codes = { '\0', 'Y', 'H', 'S', 'M', 'T', 'W', 'D', 'N' };
        private static readonly string[] Titles = { null, "年", "半年", "季", "月", "旬", "周", "日", "不定期" };

        /// <summary>
        /// 按类型给出一年内的时期数（年为 1；周按 53、日按 366 计；不定期最多 9999）。
        /// </summary>
        public static readonly int[] PERIOD_TYPE_HIGH_BOUNDs = { 0, 1, 2, 4, 12, 36, 53, 366, 9999 };

        private static void Check(int type)
        {
            if (type < PERIOD_TYPE_MIN || type > PERIOD_TYPE_MAX)
                throw new ArgumentOutOfRangeException("type", "无效的时期类型(" + type + ")");
        }

        public static char typeToCode(int type)
        {
            Check(type);
            return Codes[type];
        }

        /// <summary>编码（大写字母）对应的类型</summary>
        public static int codeToType(int code)
        {
            // The search starts at index 1 so the placeholder '\0' never matches, and input is
            // upper-cased first, e.g. 'm' gives 'M' and type 4.
            int i = Array.IndexOf(Codes, char.ToUpperInvariant((char)code), 1);
            if (i < 0)
                throw new ArgumentException("无效的时期类型编码(" + (char)code + ")", "code");
            return i;
        }

        public static string typeToTitle(int type)
        {
            Check(type);
            return Titles[type];
        }
    }
}
