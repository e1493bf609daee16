/*
 * Maps region ids to per-region dictionaries inside a shared table and hands out the same
 * dictionary every time, so typed views such as PagingInfo write straight into the table.
 */
using System;
using System.Collections.Generic;

namespace com.miletra.grid
{
    /// <summary>
    /// 表单设置中一类设置（分页、过滤等）的区域表：区域号到该区域名值表的视图。
    /// 取一个区域时若还没有，即建立一个空的名值表放入。
    /// </summary>
    [Serializable]
    public class Regions
    {
        private readonly Dictionary<string, object> _values;

        public Regions()
            : this(new Dictionary<string, object>())
        {
        }

        public Regions(Dictionary<string, object> values)
        {
            _values = values;
        }

        /// <summary>区域数。</summary>
        public int Count
        {
            get { return _values.Count; }
        }

        /// <summary>区域的名值表，不存在时建立。</summary>
        public Dictionary<string, object> this[string regionId]
        {
            get
            {
                // A null regionId makes the dictionary lookup throw ArgumentNullException.
                object value;
                _values.TryGetValue(regionId, out value);
                Dictionary<string, object> region = value as Dictionary<string, object>;
                if (region == null)
                {
                    // If a RegionSetting object was stored under the id, its dictionary replaces
                    // it in the table, so later lookups and that setting share one dictionary.
                    RegionSetting setting = value as RegionSetting;
                    region = setting != null ? setting.Values : new Dictionary<string, object>();
                    // The getter writes to the table, so merely reading a new id adds an empty
                    // entry and raises Count by one.
                    _values[regionId] = region;
                }
                return region;
            }
        }

        public static implicit operator Regions(Dictionary<string, object> values)
        {
            // Wraps the given dictionary without copying it, so changes made through the Regions
            // appear in that dictionary.
            return values == null ? null : new Regions(values);
        }
    }
}
