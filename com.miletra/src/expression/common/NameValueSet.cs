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
        public object this[string name]
        {
            get { return GetValue(name); }
            set
            {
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
        public void Add(string name, object value)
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
            return i >= 0 && !IsNullValue(_values[i]);
        }

        public bool TryGetValue(string name, out object value)
        {
            int i = _names.IndexOf(name);
            value = i < 0 ? null : _values[i];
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
        /// 从 source 复制值：overwrite 为 false 时不覆盖已有的名称；ignoreNull 为 true 时跳过空值。
        /// </summary>
        public void CopyValues(INameValueProvider source, bool overwrite, bool ignoreNull)
        {
            if (source == null)
                return;
            for (int i = 0, n = source.Count; i < n; i++)
            {
                object value = source[i];
                if (ignoreNull && IsNullValue(value))
                    continue;
                string name = source.GetName(i);
                if (overwrite || !_names.Contains(name))
                    this[name] = value;
            }
        }

        public bool HasAnyNull()
        {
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

        private static bool IsNullValue(object value)
        {
            if (value == null || value is DBNull)
                return true;
            data.AbstractData d = value as data.AbstractData;
            return d != null && d.isNull;
        }

        public NameValueSet Clone()
        {
            NameValueSet copy = new NameValueSet();
            copy._names.AddRange(_names);
            copy._values.AddRange(_values);
            return copy;
        }

        /// <summary>形如 名称=值;名称=值 的文本，值中的 \ ; = 以 \ 转义</summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < _names.Count; i++)
            {
                if (i > 0)
                    sb.Append(';');
                sb.Append(Escape(_names[i])).Append('=').Append(Escape(Convert.ToString(_values[i], System.Globalization.CultureInfo.InvariantCulture)));
            }
            return sb.ToString();
        }

        /// <summary>解析 ToString 得到的文本，值为字符串</summary>
        public static NameValueSet ParseString(string text)
        {
            NameValueSet set = new NameValueSet();
            if (string.IsNullOrEmpty(text))
                return set;
            StringBuilder part = new StringBuilder();
            string name = null;
            for (int i = 0; i <= text.Length; i++)
            {
                char c = i < text.Length ? text[i] : ';';
                if (c == '\\' && i + 1 < text.Length)
                {
                    part.Append(text[++i]);
                }
                else if (c == '=' && name == null)
                {
                    name = part.ToString();
                    part.Length = 0;
                }
                else if (c == ';')
                {
                    if (name != null)
                        set[name] = part.ToString();
                    else if (part.Length > 0)
                        throw new FormatException("缺少'=': " + part);
                    name = null;
                    part.Length = 0;
                }
                else
                {
                    part.Append(c);
                }
            }
            return set;
        }

        private static string Escape(string s)
        {
            if (s == null)
                return string.Empty;
            return s.Replace("\\", "\\\\").Replace(";", "\\;").Replace("=", "\\=");
        }
    }
}
