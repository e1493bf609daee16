/*
 * Base class for the typed region settings. Subclasses expose named string properties, and every
 * read and write goes through GetValue and SetValue on one shared dictionary. The parameterless
 * constructor gives the setting its own new dictionary, which is not linked to any Regions table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace com.miletra.grid
{
    /// <summary>
    /// 一个区域的载入设置（分页、过滤、排序、合计等）：它是其所在表（<see cref="Regions"/>）中该区域的
    /// 名值表的视图，值以文本保存，修改直接写入该表。
    /// </summary>
    [Serializable]
    public abstract class RegionSetting
    {
        private readonly Dictionary<string, object> _values;

        protected RegionSetting()
            : this(new Dictionary<string, object>())
        {
        }

        protected RegionSetting(Dictionary<string, object> values)
        {
            _values = values;
        }

        /// <summary>所视的名值表。</summary>
        public Dictionary<string, object> Values
        {
            get { return _values; }
        }

        protected string GetValue(string name)
        {
            object value;
            _values.TryGetValue(name, out value);
            // A missing key and a stored null both read as null; any other stored object is
            // converted to invariant-culture text, so an int 20 placed in the table directly reads
            // back as "20".
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        protected void SetValue(string name, string value)
        {
            // The indexer adds the entry or replaces it; setting null stores a null value, which
            // then reads back like a missing key.
            _values[name] = value;
        }
    }
}
