/*
 * Holds one value per dimension of a fixed DimensionSet on top of NameValueSet and rejects writes
 * to any other name. Construction seeds every dimension with null, and the indexer, Add and Assign
 * all go through the dimension check. A static, lock-guarded list of serializers turns special
 * marker values to and from unquoted text, and the two built-in markers are compared by reference.
 * Equality and hashing follow the dimension set and each value. IsWiderOrEqual treats null and the
 * no-strict marker as wildcards.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace com.miletra.expression.common
{
    /// <summary>
    /// 一组固定维度上的值（如一行的主键）。维度在构造时确定，不能加入其它名称；两个集合维度与各值都相等时相等。
    /// 特殊值 NoStrictDimValue（不限定，写作 *）与 SumMergeDimValue（汇总，写作 +），以及用 RegisterValueParser
    /// 注册的特殊值，在文本形式中不带引号。
    /// </summary>
    [Serializable]
    public class DimValueSet : NameValueSet
    {
        /// <summary>特殊值的文本形式与解析</summary>
        public interface IDimValueSerializer
        {
            /// <summary>value 是本解析器的特殊值时写入 dest 并返回 true</summary>
            bool Serialize(StringBuilder dest, object value);

            /// <summary>文本是本解析器的特殊值时返回该值，否则返回 null</summary>
            object Deserialize(string value);
        }

        /// <summary>
        /// A marker that is both the special value and its own serializer. It recognizes only
        /// itself, by reference, and only its exact text.
        /// </summary>
        private sealed class MarkValue : SpecialValue, IDimValueSerializer
        {
            private readonly string _text;

            public MarkValue(string text)
            {
                _text = text;
            }

            public bool Serialize(StringBuilder dest, object value)
            {
                if (!ReferenceEquals(value, this))
                    return false;
                dest.Append(_text);
                return true;
            }

            public object Deserialize(string value)
            {
                // Exact, case-sensitive text match; any other text yields null so the next
                // serializer is tried.
                return value == _text ? this : null;
            }

            public override string ToString()
            {
                return _text;
            }
        }

        private static readonly MarkValue NoStrict = new MarkValue("*");
        private static readonly MarkValue SumMerge = new MarkValue("+");
        /// <summary>
        /// The built-in markers come first, so registered serializers are tried only after "*" and
        /// "+".
        /// </summary>
        private static readonly List<IDimValueSerializer> Serializers = new List<IDimValueSerializer> { NoStrict, SumMerge };

        /// <summary>不限定该维度</summary>
        public static readonly object NoStrictDimValue = NoStrict;

        /// <summary>该维度汇总</summary>
        public static readonly object SumMergeDimValue = SumMerge;

        /// <summary>
        /// Shared instance with no dimensions; its indexer setter rejects every name, so it cannot
        /// be filled.
        /// </summary>
        public static readonly DimValueSet Empty = new DimValueSet(DimensionSet.Empty);

        private readonly DimensionSet _dimensions;

        public DimValueSet(DimensionSet dimensions)
        {
            // A null dimension set becomes the empty one. Each dimension is pre-added with null
            // straight through base.Add.
            _dimensions = dimensions ?? DimensionSet.Empty;
            foreach (string dim in _dimensions)
                base.Add(dim, null);
        }

        /// <summary>各维度的值取自 values（没有的为 null）</summary>
        public DimValueSet(DimensionSet dimensions, INameValueProvider values)
            : this(dimensions)
        {
            if (values != null)
            {
                // Only this set's dimensions are copied; names in values outside them are ignored.
                foreach (string dim in _dimensions)
                    base[dim] = values[dim];
            }
        }

        /// <summary>注册特殊值的解析器</summary>
        public static void RegisterValueParser(IDimValueSerializer serializer)
        {
            lock (Serializers)
            {
                // A repeated registration is ignored, as judged by the serializer's Equals.
                if (!Serializers.Contains(serializer))
                    Serializers.Add(serializer);
            }
        }

        internal static bool TrySerialize(StringBuilder dest, object value)
        {
            lock (Serializers)
            {
                // The first serializer that accepts the value writes it and ends the search; false
                // means the caller must write the value some other way.
                foreach (IDimValueSerializer s in Serializers)
                {
                    if (s.Serialize(dest, value))
                        return true;
                }
            }
            return false;
        }

        /// <summary>不带引号的文本：是特殊值时返回特殊值，否则返回文本本身</summary>
        internal static object Deserialize(string text)
        {
            lock (Serializers)
            {
                foreach (IDimValueSerializer s in Serializers)
                {
                    object v = s.Deserialize(text);
                    if (v != null)
                        return v;
                }
            }
            // No serializer claimed the text, so it comes back as an ordinary string value.
            return text;
        }

        public override object this[string name]
        {
            get { return base[name]; }
            set
            {
                // Every public write path ends here, so a name outside the dimensions throws
                // ArgumentException; for example, setting "Year" on a set of Month;Region.
                if (!_dimensions.Contains(name))
                    throw new ArgumentException("维度<" + name + ">不在" + _dimensions + "之中", "name");
                base[name] = value;
            }
        }

        /// <summary>各维度的值取自 source（source 中没有的为 null）</summary>
        public override void Assign(INameValueProvider source)
        {
            // Unlike the constructor, a null source resets every dimension to null rather than
            // keeping the current values.
            foreach (string dim in _dimensions)
                base[dim] = source == null ? null : source[dim];
        }

        /// <summary>
        /// Copies the dimensions and current values into a new set through the copying constructor.
        /// </summary>
        public override NameValueSet Clone1()
        {
            return new DimValueSet(_dimensions, this);
        }

        /// <summary>
        /// 本键值集合是否包含 other 所指的行：本集合的每个维度，或者不限定（空值、NoStrictDimValue），
        /// 或者与 other 中该维度的值相等。
        /// </summary>
        public bool IsWiderOrEqual(DimValueSet other)
        {
            foreach (string dim in _dimensions)
            {
                object v = base[dim];
                // Values accepted by IsNullValue and the no-strict marker match anything. For
                // example, {Month=*, Region=East} is wider than {Month=3, Region=East}.
                if (IsNullValue(v) || ReferenceEquals(v, NoStrictDimValue))
                    continue;
                // A dimension with a value fails when other is null or holds a different value;
                // dimensions that only other has are never looked at.
                if (other == null || !Equals(v, other[dim]))
                    return false;
            }
            return true;
        }

        public override void Add(string name, object value)
        {
            // Routed through the checking indexer, so Add on an existing dimension overwrites its
            // value and an unknown name throws.
            this[name] = value;
        }

        public override bool Equals(object obj)
        {
            DimValueSet other = obj as DimValueSet;
            // Sets over different dimensions are never equal, even when both hold only nulls.
            if (other == null || !_dimensions.Equals(other._dimensions))
                return false;
            foreach (string dim in _dimensions)
            {
                if (!Equals(this[dim], other[dim]))
                    return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            // Folds each value's hash into the dimension hash in sorted dimension order, with null
            // counting as 0, consistent with Equals.
            int hash = _dimensions.GetHashCode();
            foreach (string dim in _dimensions)
            {
                object v = this[dim];
                hash = hash * 31 + (v == null ? 0 : v.GetHashCode());
            }
            return hash;
        }
    }
}
