/*
 * Identifies where data lives or where a set of fields can run, by a dimension set. Equality and
 * hashing use only the dimensions, so regions built from different tables but with the same
 * dimensions collapse to one key in a dictionary.
 */
using com.miletra.expression.common;

namespace com.miletra.expression.query
{
    /// <summary>
    /// 数据或执行的区域，以维度集合区分：维度相同的区域相等，可在同一执行单元中执行。
    /// </summary>
    public class DataRegion
    {
        public DataRegion(DimensionSet dimensions)
        {
            // A null set is replaced by Empty, so Equals, GetHashCode and ToString never
            // dereference null.
            Dimensions = dimensions ?? DimensionSet.Empty;
            TableAliases = new NameSet();
        }

        /// <summary>区域中数据所在的查询表（别名）</summary>
        public DataRegion(DimensionSet dimensions, NameSet tableAliases)
            : this(dimensions)
        {
            TableAliases = tableAliases ?? new NameSet();
        }

        public DimensionSet Dimensions { get; private set; }

        /// <summary>区域中数据所在的查询表的别名（不参与区域的比较）</summary>
        public INameCollection TableAliases { get; private set; }

        /// <summary>
        /// TableAliases is deliberately ignored here and in GetHashCode, keeping the two
        /// consistent.
        /// </summary>
        public override bool Equals(object obj)
        {
            DataRegion other = obj as DataRegion;
            return other != null && Dimensions.Equals(other.Dimensions);
        }

        public override int GetHashCode()
        {
            return Dimensions.GetHashCode();
        }

        public override string ToString()
        {
            return "[" + Dimensions + "]";
        }
    }
}
