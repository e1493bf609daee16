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

        /// <summary>合并时期修正：各项依次并入已有的修正</summary>
        public void CombinePeriodModifier(PeriodModifier modifier)
        {
            if (modifier == null || modifier.IsEmpty)
                return;
            if (PeriodModifier == null)
                PeriodModifier = new PeriodModifier();
            foreach (string item in modifier.ToString().Split(','))
                PeriodModifier.parsePeriodModifier(item);
        }

        /// <summary>合并维度限定：同名的维度取新的值</summary>
        public void CombineRestriction(NameValueSet restriction)
        {
            if (restriction == null || restriction.Count == 0)
                return;
            if (DimensionRestriction == null)
                DimensionRestriction = new NameValueSet();
            DimensionRestriction.CopyValues(restriction, true, false);
        }
    }
}
