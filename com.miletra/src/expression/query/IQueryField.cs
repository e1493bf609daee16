/*
 * Common read-only description consumed by QueryAllocator. A builder, an allocated field and a SQL
 * expression column all expose it, and the allocator groups them into tables by name, period
 * modifier and restriction.
 */
using com.miletra.expression.common;
using com.miletra.period;

namespace com.miletra.expression.query
{
    /// <summary>
    /// 查询字段的描述：表、字段、数据类型、表的维度，以及时期修正与维度限定。
    /// </summary>
    public interface IQueryField
    {
        string TableName { get; }

        string FieldName { get; }

        int DataType { get; }

        /// <summary>表的全部维度</summary>
        DimensionSet TableDimensions { get; }

        /// <summary>时期修正，没有时为 null</summary>
        PeriodModifier PeriodModifier { get; }

        /// <summary>维度限定，没有时为 null</summary>
        NameValueSet DimensionRestriction { get; }
    }
}
