/*
 * Typed view over one region's name/value table, holding CurrentPage, PageSize and PageCount as
 * text under those exact keys. Setting a property writes into the shared dictionary, so every
 * other view over it sees the change at once.
 */
using System;
using System.Collections.Generic;

namespace com.miletra.grid
{
    /// <summary>
    /// 区域的分页设置：当前页（自 0 起）、每页行数（0 为不分页）与载入后填写的页数。
    /// </summary>
    [Serializable]
    public class PagingInfo : RegionSetting
    {
        public PagingInfo()
        {
        }

        /// <summary>
        /// Wraps the given dictionary itself; nothing is copied.
        /// </summary>
        public PagingInfo(Dictionary<string, object> values)
            : base(values)
        {
        }

        /// <summary>当前页，自 0 起。</summary>
        public string CurrentPage
        {
            get { return GetValue("CurrentPage"); }
            set { SetValue("CurrentPage", value); }
        }

        /// <summary>每页行数，0 为不分页。</summary>
        public string PageSize
        {
            get { return GetValue("PageSize"); }
            set { SetValue("PageSize", value); }
        }

        /// <summary>页数，由载入填写。</summary>
        public string PageCount
        {
            get { return GetValue("PageCount"); }
            set { SetValue("PageCount", value); }
        }

        /// <summary>
        /// A null table gives null rather than an empty setting; otherwise the cast builds a new
        /// view over the same dictionary, as in (PagingInfo)regions["r1"].
        /// </summary>
        public static explicit operator PagingInfo(Dictionary<string, object> values)
        {
            return values == null ? null : new PagingInfo(values);
        }
    }
}
