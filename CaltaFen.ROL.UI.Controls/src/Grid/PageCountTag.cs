/*
 * Typed view of a region's paging result, reading and writing four string values by name through
 * the base class's GetValue and SetValue. The numbers stay strings, so callers parse them. The
 * explicit conversion from a dictionary wraps it and maps null to null, so a missing result can be
 * cast directly.
 */
using System;
using System.Collections.Generic;
using com.miletra.grid;

namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// 区域载入后的分页结果：页号（自 0 起）、每页行数、页数与记录数。
    /// </summary>
    [Serializable]
    public class PageCountTag : RegionSetting
    {
        public PageCountTag()
        {
        }

        public PageCountTag(Dictionary<string, object> values)
            : base(values)
        {
        }

        /// <summary>页号，自 0 起。</summary>
        public string PageIndex
        {
            get { return GetValue("PageIndex"); }
            set { SetValue("PageIndex", value); }
        }

        /// <summary>每页行数。</summary>
        public string PageSize
        {
            get { return GetValue("PageSize"); }
            set { SetValue("PageSize", value); }
        }

        /// <summary>页数。</summary>
        public string PageCount
        {
            get { return GetValue("PageCount"); }
            set { SetValue("PageCount", value); }
        }

        /// <summary>记录数。</summary>
        public string RecCount
        {
            get { return GetValue("RecCount"); }
            set { SetValue("RecCount", value); }
        }

        public static explicit operator PageCountTag(Dictionary<string, object> values)
        {
            return values == null ? null : new PageCountTag(values);
        }
    }
}
