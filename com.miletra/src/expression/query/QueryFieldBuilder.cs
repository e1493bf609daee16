/*
 * Mutable description of a field before allocation. Callers start from table, field, type and
 * dimensions, then add period modifier items, restriction values, a sum-merge dimension, a
 * translation or the LJ flag, and pass it to QueryAllocator.AllocField. The allocator copies the
 * modifier and clones the restriction when it creates a table, so the builder can change
 * afterwards without affecting tables already created.
 */
using com.miletra.expression.common;
using com.miletra.period;

namespace com.miletra.expression.query
{
    /// <summary>
    /// 组装一个查询字段的描述，合并时期修正和维度限定后交给 QueryAllocator 分配。
    /// </summary>
    public class QueryFieldBuilder : IQueryField
    {
        public QueryFieldBuilder(string tableName, string fieldName, int dataType, DimensionSet tableDimensions)
        {
            TableName = tableName;
            FieldName = fieldName;
            DataType = dataType;
            TableDimensions = tableDimensions ?? DimensionSet.Empty;
        }

        public string TableName { get; private set; }

        public string FieldName { get; private set; }

        public int DataType { get; private set; }

        public DimensionSet TableDimensions { get; private set; }

        public PeriodModifier PeriodModifier { get; private set; }

        public NameValueSet DimensionRestriction { get; private set; }

        /// <summary>是否为累计字段：分配出的 QueryField 按时期展开后取值</summary>
        public bool IsLj { get; set; }

        /// <summary>维度转换：查询时 TranslateDimension 维度的值经 TranslateField 指标转换后再关联，没有时为 null</summary>
        public string TranslateDimension { get; private set; }

        /// <summary>维度转换所用的指标（标识）</summary>
        public string TranslateField { get; private set; }

        /// <summary>设置维度转换</summary>
        public void SetDimensionTranslate(string dimension, string field)
        {
            TranslateDimension = dimension;
            TranslateField = field;
        }

        /// <summary>没有被维度限定固定的维度</summary>
        public DimensionSet OpenDimensions
        {
            get
            {
                // Recomputed on every read, with the same result as QueryTable's constructor: each
                // restricted dimension is removed. For example, {ORG, PROD} with PROD restricted
                // gives {ORG}.
                DimensionSet open = TableDimensions;
                if (DimensionRestriction != null)
                {
                    foreach (string dim in DimensionRestriction.Keys)
                        open = DimensionSet.Remove(open, dim);
                }
                return open;
            }
        }

        /// <summary>在 dimension 维度上汇总（限定为 DimValueSet.SumMergeDimValue）</summary>
        public void SetMergeDimension(string dimension)
        {
            if (DimensionRestriction == null)
                DimensionRestriction = new NameValueSet();
            // Overwrites any existing restriction on that dimension with the sum-merge value.
            DimensionRestriction[dimension] = DimValueSet.SumMergeDimValue;
        }

        /// <summary>合并时期修正：各项依次并入已有的修正</summary>
        public void CombinePeriodModifier(PeriodModifier modifier)
        {
            if (modifier == null || modifier.IsEmpty)
                return;
            // The builder creates its own modifier on first use, so parsed items never touch the
            // caller's modifier object.
            if (PeriodModifier == null)
                PeriodModifier = new PeriodModifier();
            // Items are transferred by splitting the comma-separated text and parsing each one
            // into the existing modifier.
            foreach (string item in modifier.ToString().Split(','))
                PeriodModifier.parsePeriodModifier(item);
        }

        /// <summary>合并维度限定：同名的维度取新的值</summary>
        public void CombineRestriction(NameValueSet restriction)
        {
            if (restriction == null || restriction.Count == 0)
                return;
            // Created lazily, so a builder that never receives restrictions keeps null.
            if (DimensionRestriction == null)
                DimensionRestriction = new NameValueSet();
            DimensionRestriction.CopyValues(restriction, true, false);
        }
    }
}
