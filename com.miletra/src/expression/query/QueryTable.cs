/*
 * Immutable description of one table occurrence in a query, apart from its translation settings,
 * which the allocator sets right after construction. The constructor normalizes empty modifiers
 * and restrictions to null and precomputes OpenDimensions. QueryFields and QueryRegion use
 * OpenDimensions for regions, consistency checks and division. MakeKey produces the string the
 * allocator uses to decide whether two requests share a table.
 */
using System.Collections.Generic;
using System.Text;

using com.miletra.expression.common;
using com.miletra.period;

namespace com.miletra.expression.query
{
    /// <summary>
    /// 查询中的一张表：同一物理表、同一时期修正和维度限定的字段共用一个 QueryTable，
    /// 在 SQL 中以 Alias 出现。
    /// </summary>
    public class QueryTable
    {
        internal QueryTable(string tableName, DimensionSet tableDimensions, PeriodModifier periodModifier,
            NameValueSet dimensionRestriction, string alias)
        {
            TableName = tableName;
            TableDimensions = tableDimensions ?? DimensionSet.Empty;
            // Normalizing to null lets callers test only for null, as HasSpecifiedField and
            // HasSumMerge do.
            PeriodModifier = periodModifier != null && !periodModifier.IsEmpty ? periodModifier : null;
            DimensionRestriction = dimensionRestriction != null && dimensionRestriction.Count > 0 ? dimensionRestriction : null;
            Alias = alias;

            // 没有被限定到某一值的维度，查询时按行展开
            List<string> open = new List<string>();
            // For example, dimensions {ORG, PROD, CUR} with a restriction on PROD leave {ORG, CUR}
            // open. With no restriction, all dimensions are open.
            foreach (string dim in TableDimensions)
            {
                if (DimensionRestriction == null || !DimensionRestriction.ContainsKey(dim))
                    open.Add(dim);
            }
            OpenDimensions = DimensionSet.ValueOf(open);
        }

        public string TableName { get; private set; }

        /// <summary>SQL 中的表别名</summary>
        public string Alias { get; private set; }

        /// <summary>表的全部维度</summary>
        public DimensionSet TableDimensions { get; private set; }

        /// <summary>没有被维度限定固定的维度</summary>
        public DimensionSet OpenDimensions { get; private set; }

        /// <summary>时期修正，没有时为 null</summary>
        public PeriodModifier PeriodModifier { get; private set; }

        /// <summary>维度限定，没有时为 null</summary>
        public NameValueSet DimensionRestriction { get; private set; }

        /// <summary>维度转换的维度，没有时为 null</summary>
        public string TranslateDimension { get; internal set; }

        /// <summary>维度转换所用的指标</summary>
        public string TranslateField { get; internal set; }

        /// <summary>是否有维度在汇总（维度限定为 DimValueSet.SumMergeDimValue）</summary>
        public bool HasSumMerge()
        {
            if (DimensionRestriction == null)
                return false;
            for (int i = 0; i < DimensionRestriction.Count; i++)
            {
                // Compares by reference, so only the shared SumMergeDimValue instance counts, not
                // a different object with equal content.
                if (ReferenceEquals(DimensionRestriction[i], DimValueSet.SumMergeDimValue))
                    return true;
            }
            return false;
        }

        /// <summary>是否有维度转换</summary>
        public bool HasDimensionTranslate()
        {
            return TranslateDimension != null;
        }

        /// <summary>维度转换所用的指标，translateDimension 得到转换的维度；没有时都为 null</summary>
        public string GetDimensionTranslate(out string translateDimension)
        {
            // Both values are null when no translation was set, since the allocator assigns them
            // together.
            translateDimension = TranslateDimension;
            return TranslateField;
        }

        /// <summary>区分查询表的键：表名、时期修正、维度限定（按名称排序）</summary>
        internal static string MakeKey(string tableName, PeriodModifier periodModifier, NameValueSet dimensionRestriction)
        {
            // The table name is upper-cased, so "sales" and "SALES" share a table. With no
            // modifier or restriction the key is "SALES[][]".
            StringBuilder buf = new StringBuilder(tableName.ToUpperInvariant());
            buf.Append('[');
            if (periodModifier != null)
                periodModifier.ToString(buf);
            buf.Append(']');
            buf.Append('[');
            if (dimensionRestriction != null)
                dimensionRestriction.ToString(buf, '=', true);
            buf.Append(']');
            return buf.ToString();
        }

        public override string ToString()
        {
            // Renders name and alias, e.g. "sales T1", as used in QueryRegion.ToString.
            return TableName + " " + Alias;
        }
    }
}
