/*
 * Stores pairs in two parallel lists, so a name and its value always share one index, and every
 * add, remove and clear changes both lists together. Lookups are linear, case-sensitive scans, and
 * new names go to the end. IsNullValue decides emptiness for every null check in the class.
 * ToString and ParseString give a comma-separated text form whose values are written and read back
 * through DimValueSet.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace com.miletra.expression.common
{
    /// <summary>
    /// 有序的名称—值集合（如维度及其键值）。名称区分大小写，按加入的顺序保存。
    /// </summary>
    [Serializable]
    public class NameValueSet : INameValueProvider
    {
        /// <summary>
        /// Always the same length as _names; index i in each list belongs to the same pair.
        /// </summary>
        private readonly List<string> _names = new List<string>();
        private readonly List<object> _values = new List<object>();

        public NameValueSet()
        {
        }

        public NameValueSet(INameValueProvider source)
        {
            if (source != null)
                CopyValues(source, true, false);
        }

        public int Count
        {
            get { return _names.Count; }
        }

        public string GetName(int index)
        {
            return _names[index];
        }

        public object GetValue(int index)
        {
            return _values[index];
        }

        public object GetValue(string name)
        {
            int i = _names.IndexOf(name);
            return i < 0 ? null : _values[i];
        }

        public object this[int index]
        {
            get { return _values[index]; }
            set { _values[index] = value; }
        }

        /// <summary>取值（没有该名称时为 null）；赋值时没有该名称则加入</summary>
        public virtual object this[string name]
        {
            get { return GetValue(name); }
            set
            {
                // Unlike Add, assigning to an existing name overwrites its value instead of
                // throwing, and a new name is appended at the end.
                int i = _names.IndexOf(name);
                if (i < 0)
                    Add(name, value);
                else
                    _values[i] = value;
            }
        }

        public IList<string> Keys
        {
            get { return _names.AsReadOnly(); }
        }

        public IList<object> Values
        {
            get { return _values.AsReadOnly(); }
        }

        public DimensionSet Dimensions
        {
            get { return DimensionSet.ValueOf(_names); }
        }

        public DimensionSet GetDimensions()
        {
            return Dimensions;
        }

        /// <summary>加入一个名称及其值；名称已存在时报错</summary>
        public virtual void Add(string name, object value)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            if (_names.Contains(name))
                throw new ArgumentException("名称<" + name + ">已经存在", "name");
            _names.Add(name);
            _values.Add(value);
        }

        public bool Contains(string name)
        {
            return _names.Contains(name);
        }

        public bool ContainsKey(string name)
        {
            return _names.Contains(name);
        }

        /// <summary>含有该名称且值不为空</summary>
        public bool ContainsValue(string name)
        {
            int i = _names.IndexOf(name);
            // For example, a name stored with DBNull, or with an AbstractData whose isNull is
            // true, gives false.
            return i >= 0 && !IsNullValue(_values[i]);
        }

        public bool TryGetValue(string name, out object value)
        {
            int i = _names.IndexOf(name);
            value = i < 0 ? null : _values[i];
            // Returns true even when the stored value is null, so callers can tell a present null
            // from a missing name.
            return i >= 0;
        }

        public bool Remove(string name)
        {
            int i = _names.IndexOf(name);
            if (i < 0)
                return false;
            RemoveAt(i);
            return true;
        }

        public void RemoveAt(int index)
        {
            _names.RemoveAt(index);
            _values.RemoveAt(index);
        }

        public void Clear()
        {
            _names.Clear();
            _values.Clear();
        }

        /// <summary>
        /// 从 source 复制值：bOverideOld 为 false 时不覆盖已有的名称（不给时覆盖）；ignoreNull 为 true 时跳过空值。
        /// </summary>
        public void CopyValues(INameValueProvider source, bool bOverideOld = true, bool ignoreNull = false)
        {
            if (source == null)
                return;
            for (int i = 0, n = source.Count; i < n; i++)
            {
                object value = source[i];
                // Example: this set holds A=1 and source holds A=2,B=null. With the defaults, A
                // becomes 2 and B is appended with null. With bOverideOld false, A stays 1 and B
                // is still appended. With ignoreNull true, B is skipped.
                if (ignoreNull && IsNullValue(value))
                    continue;
                string name = source.GetName(i);
                if (bOverideOld || !_names.Contains(name))
                    this[name] = value;
            }
        }

        /// <summary>dimensions 中有维度没有值（或值为空）</summary>
        public bool HasAnyNull(DimensionSet dimensions)
        {
            foreach (string dim in dimensions)
            {
                // A dimension missing from the set reads as null through the indexer and so counts
                // as empty.
                if (IsNullValue(this[dim]))
                    return true;
            }
            return false;
        }

        /// <summary>名称的序号，没有时为 -1</summary>
        public int IndexOfName(string name)
        {
            return _names.IndexOf(name);
        }

        /// <summary>以 source 的内容代替本集合的内容（复制，不保留与 source 的联系）</summary>
        public virtual void Assign(INameValueProvider source)
        {
            Clear();
            CopyValues(source, true, false);
        }

        /// <summary>同类型的副本</summary>
        public virtual NameValueSet Clone1()
        {
            // Clone always builds a plain NameValueSet, so a subclass gets a copy of its own type
            // only by overriding this method.
            return Clone();
        }

        /// <summary>维度 name 的值：restriction 限定了该维度时取限定的值，否则取 values 中的值</summary>
        public static object GetValue(string name, INameValueProvider restriction, INameValueProvider values)
        {
            // The restriction wins whenever it lists the dimension, even when its value there is
            // null. Example: restriction A=1 and values A=2,B=3 give 1 for A and 3 for B. When
            // values is null, B gives null.
            if (restriction != null && restriction.Dimensions.Contains(name))
                return restriction[name];
            return values == null ? null : values[name];
        }

        /// <summary>values 本身是维度值集合时返回它，否则以其名称为维度建立</summary>
        public static DimValueSet ToDimValueSet(INameValueProvider values)
        {
            // An input that is already a DimValueSet comes back as the same object, so changes
            // made through the result reach the input.
            return values as DimValueSet ?? new DimValueSet(values.Dimensions, values);
        }

        public bool HasAnyNull()
        {
            // An empty set has no empty value here, while IsAllNull returns true for it.
            foreach (object v in _values)
            {
                if (IsNullValue(v))
                    return true;
            }
            return false;
        }

        public bool IsAllNull()
        {
            foreach (object v in _values)
            {
                if (!IsNullValue(v))
                    return false;
            }
            return true;
        }

        internal static bool IsNullValue(object value)
        {
            if (value == null || value is DBNull)
                return true;
            data.AbstractData d = value as data.AbstractData;
            return d != null && d.isNull;
        }

        /// <summary>以本集合的名称为维度、值为键值的维度值集合</summary>
        public DimValueSet ToDimValueSet()
        {
            return new DimValueSet(Dimensions, this);
        }

        public NameValueSet Clone()
        {
            NameValueSet copy = new NameValueSet();
            // Only the lists are copied; the value objects themselves are shared with the
            // original.
            copy._names.AddRange(_names);
            copy._values.AddRange(_values);
            return copy;
        }

        /// <summary>形如 名称="值",名称="值" 的文本（值中的引号写两次，空值不带引号）</summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            ToString(sb, '=', false);
            return sb.ToString();
        }

        /// <summary>
        /// 把各项以逗号分隔写入 buf，名称与值之间用 assignChar；sortByName 为 true 时按名称排序。
        /// </summary>
        public void ToString(StringBuilder buf, char assignChar, bool sortByName)
        {
            // Sorting a list of indices leaves the stored order untouched while printing in name
            // order.
            List<int> order = new List<int>();
            for (int i = 0; i < _names.Count; i++)
                order.Add(i);
            if (sortByName)
                order.Sort((a, b) => string.CompareOrdinal(_names[a], _names[b]));
            bool first = true;
            foreach (int i in order)
            {
                if (!first)
                    buf.Append(',');
                first = false;
                buf.Append(_names[i]).Append(assignChar);
                object value = _values[i];
                // An empty value writes nothing after assignChar, giving for example B=. When
                // DimValueSet.TrySerialize returns true, the value is taken as already written and
                // no quotes are added.
                if (IsNullValue(value) || DimValueSet.TrySerialize(buf, value))
                    continue;
                // Expression values are unwrapped to AsObject and written with invariant culture,
                // so FloatData 1.5 prints as 1.5 under any culture. The value x"y comes out as
                // "x""y".
                string text = Convert.ToString(value is data.AbstractData ? ((data.AbstractData)value).AsObject : value, System.Globalization.CultureInfo.InvariantCulture);
                buf.Append('"').Append(text.Replace("\"", "\"\"")).Append('"');
            }
        }

        /// <summary>
        /// 读入一项 名称=值（或 名称:值）；带引号的值去掉引号，两个连写的引号还原为一个；没有值时为 null；
        /// 不带引号的值先交给 DimValueSet 注册的解析器。
        /// </summary>
        public void ParseNameValuePair(string pair)
        {
            // Splits at the first = or :, so names cannot contain either but values can. A pair
            // with no separator, or with the separator first as in =5, throws FormatException.
            int pos = pair.IndexOfAny(new[] { '=', ':' });
            if (pos <= 0)
                throw new FormatException("无效的名称值<" + pair + ">");
            string name = pair.Substring(0, pos).Trim();
            string value = pair.Substring(pos + 1).Trim();
            // At least two characters are required, so a lone quote is not read as an empty quoted
            // value. Example: A="x""y" stores x"y, B= stores null, and C=12 stores what
            // DimValueSet.Deserialize makes of 12.
            if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
                this[name] = value.Substring(1, value.Length - 2).Replace("\"\"", "\"");
            else
                this[name] = value.Length == 0 ? null : DimValueSet.Deserialize(value);
        }

        /// <summary>
        /// 读入 ToString 形式的文本（逗号分隔的 名称=值），加入或覆盖各项。
        /// </summary>
        public void ParseString(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            int start = 0;
            bool quoted = false;
            for (int i = 0; i <= text.Length; i++)
            {
                if (i < text.Length && text[i] == '"')
                    quoted = !quoted;
                else if (i == text.Length || (text[i] == ',' && !quoted))
                {
                    string pair = text.Substring(start, i - start);
                    if (pair.Trim().Length > 0)
                        ParseNameValuePair(pair);
                    start = i + 1;
                }
            }
        }
    }
}
