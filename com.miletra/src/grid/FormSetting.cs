/*
 * Holds a form's load settings as one name-value dictionary. Each setting group (Paging, Filter,
 * SetingOutline, Sorting, Totaling) is itself a nested dictionary keyed by region. Each accessor
 * creates its nested dictionary on first use and stores it back, so merely reading a property adds
 * the key. Later writes to the returned dictionary land in this object.
 */
using System.Collections.Generic;

namespace com.miletra.grid
{
    /// <summary>
    /// 表单的载入设置：按区域的分页、过滤、载入开关、排序与合计设置（各为一张区域表，见
    /// <see cref="Regions"/>），以及审核出错的行（表单号到行主键）。以名值表交给表单的载入。
    /// </summary>
    public class FormSetting : Dictionary<string, object>
    {
        public FormSetting()
        {
        }

        /// <summary>载入设置：取名值表中的各项。</summary>
        public FormSetting(IDictionary<string, object> values) : base(values)
        {
        }

        private Dictionary<string, object> Section(string name)
        {
            object value;
            // TryGetValue leaves value null when the key is missing. A stored value of any other
            // type is also treated as missing and is overwritten by a new empty section.
            TryGetValue(name, out value);
            Dictionary<string, object> section = value as Dictionary<string, object>;
            if (section == null)
            {
                section = new Dictionary<string, object>();
                this[name] = section;
            }
            return section;
        }

        /// <summary>分页设置（区域号到 <see cref="PagingInfo"/>）。</summary>
        public Dictionary<string, object> Paging
        {
            get { return Section("Paging"); }
        }

        /// <summary>过滤设置（区域号到 <see cref="FilterInfo"/>）。</summary>
        public Dictionary<string, object> Filter
        {
            get { return Section("Filter"); }
        }

        /// <summary>载入开关（区域号到 <see cref="SetingOutline"/>）。</summary>
        public Dictionary<string, object> SetingOutline
        {
            get { return Section("SetingOutline"); }
        }

        /// <summary>排序设置（区域号到 <see cref="SortingInfo"/>）。</summary>
        public Dictionary<string, object> Sorting
        {
            get { return Section("Sorting"); }
        }

        /// <summary>合计设置（区域号到 <see cref="TotalingInfo"/>）。</summary>
        public Dictionary<string, object> Totaling
        {
            get { return Section("Totaling"); }
        }

        /// <summary>审核出错的行：表单号到出错行的主键。</summary>
        public Dictionary<int, IList<string>> CheckErrorRowKeyData
        {
            get
            {
                object value;
                TryGetValue("CheckErrorRowKeyData", out value);
                // Uses the same lazy pattern as Section, but with int form numbers as keys and
                // lists of row keys as values.
                Dictionary<int, IList<string>> data = value as Dictionary<int, IList<string>>;
                if (data == null)
                {
                    data = new Dictionary<int, IList<string>>();
                    this["CheckErrorRowKeyData"] = data;
                }
                return data;
            }
        }
    }
}
