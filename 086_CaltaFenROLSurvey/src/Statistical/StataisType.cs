/*
 * Chart display types stored as bit flags, so All = 1 + 2 + 4 = 7, and Default is Percentage.
 */
using System;

namespace CaltaFen.ROL.Survey.Statistical
{
    /// <summary>
    /// 统计图基本显示类型
    /// </summary>
    [Flags]
    public enum StataisType :int
    {
        /// <summary>
        /// Zero means no display type is selected.
        /// </summary>
        None        = 0,
        /// <summary>
        /// 频数
        /// </summary>
        Frequency   = 1,
        Percentage  = 2,
        Score       = 4,
        Default     = Percentage,
        All         = Frequency + Percentage + Score,
    }
}
