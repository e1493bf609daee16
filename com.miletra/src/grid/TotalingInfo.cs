/*
 * View over a region's dictionary holding the total settings under the keys Total, Level and
 * OnlySum. Each is kept as a single string, and the separators are not parsed here.
 */
using System;
using System.Collections.Generic;

namespace com.miletra.grid
{
    /// <summary>
    /// 区域的合计设置：合计字段、合计级次与是否只显示合计行。
    /// </summary>
    [Serializable]
    public class TotalingInfo : RegionSetting
    {
        public TotalingInfo()
        {
        }

        public TotalingInfo(Dictionary<string, object> values)
            : base(values)
        {
        }

        /// <summary>合计字段代码，以分号分隔。</summary>
        public string Total
        {
            get { return GetValue("Total"); }
            set { SetValue("Total", value); }
        }

        /// <summary>合计级次，以逗号分隔。</summary>
        public string Level
        {
            get { return GetValue("Level"); }
            set { SetValue("Level", value); }
        }

        /// <summary>是否只显示合计行（"true"/"false"）。</summary>
        public string OnlySum
        {
            get { return GetValue("OnlySum"); }
            set { SetValue("OnlySum", value); }
        }

        /// <summary>
        /// Null gives null; otherwise the new view writes into the same dictionary it was cast
        /// from.
        /// </summary>
        public static explicit operator TotalingInfo(Dictionary<string, object> values)
        {
            return values == null ? null : new TotalingInfo(values);
        }
    }
}
