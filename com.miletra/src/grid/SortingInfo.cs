/*
 * Exposes a region's sort string under the key "Sort"; the semicolon-separated items are stored
 * and returned as one string and are never split here.
 */
using System;
using System.Collections.Generic;

namespace com.miletra.grid
{
    /// <summary>
    /// 区域的排序设置。
    /// </summary>
    [Serializable]
    public class SortingInfo : RegionSetting
    {
        public SortingInfo()
        {
        }

        public SortingInfo(Dictionary<string, object> values)
            : base(values)
        {
        }

        /// <summary>排序串，各项以分号分隔。</summary>
        public string Sort
        {
            get { return GetValue("Sort"); }
            set { SetValue("Sort", value); }
        }

        /// <summary>
        /// Null gives null; otherwise a view that shares the given dictionary.
        /// </summary>
        public static explicit operator SortingInfo(Dictionary<string, object> values)
        {
            return values == null ? null : new SortingInfo(values);
        }
    }
}
