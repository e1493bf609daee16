/*
 * Stores the filter settings of a region as named values, under the keys Condition and OlnyTotal,
 * through the RegionSetting accessors.
 */
using System;
using System.Collections.Generic;

namespace com.miletra.grid
{
    /// <summary>
    /// 区域的过滤设置：过滤条件与是否只显示合计行（"true"/"false"）。
    /// </summary>
    [Serializable]
    public class FilterInfo : RegionSetting
    {
        public FilterInfo()
        {
        }

        public FilterInfo(Dictionary<string, object> values)
            : base(values)
        {
        }

        /// <summary>过滤条件。</summary>
        public string Condition
        {
            get { return GetValue("Condition"); }
            set { SetValue("Condition", value); }
        }

        /// <summary>是否只显示合计行。</summary>
        public string OlnyTotal
        {
            get { return GetValue("OlnyTotal"); }
            set { SetValue("OlnyTotal", value); }
        }

        public static explicit operator FilterInfo(Dictionary<string, object> values)
        {
            // A null dictionary converts to null rather than to an empty setting; otherwise the
            // new object is built over the given values.
            return values == null ? null : new FilterInfo(values);
        }
    }
}
