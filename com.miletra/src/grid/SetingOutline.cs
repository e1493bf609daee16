/*
 * View over a region's dictionary holding three switches under the keys IsFilter, IsSort and
 * IsTotal. The values are kept as text, so callers compare them with "true" or "false", and a
 * missing key reads as null.
 */
using System;
using System.Collections.Generic;

namespace com.miletra.grid
{
    /// <summary>
    /// 区域的载入开关：是否过滤、排序、合计（"true"/"false"）。
    /// </summary>
    [Serializable]
    public class SetingOutline : RegionSetting
    {
        public SetingOutline()
        {
        }

        public SetingOutline(Dictionary<string, object> values)
            : base(values)
        {
        }

        public string IsFilter
        {
            get { return GetValue("IsFilter"); }
            set { SetValue("IsFilter", value); }
        }

        public string IsSort
        {
            get { return GetValue("IsSort"); }
            set { SetValue("IsSort", value); }
        }

        public string IsTotal
        {
            get { return GetValue("IsTotal"); }
            set { SetValue("IsTotal", value); }
        }

        /// <summary>
        /// Null gives null; otherwise a new view over the same dictionary, so writes land in the
        /// caller's table.
        /// </summary>
        public static explicit operator SetingOutline(Dictionary<string, object> values)
        {
            return values == null ? null : new SetingOutline(values);
        }
    }
}
