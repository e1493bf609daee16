/*
 * An allocated, immutable field bound to one QueryTable. Everything except UID, name, type and LJ
 * flag is read through the table, so all fields of a table share the same modifier and restriction
 * objects. ToString gives alias.name#uid, e.g. T1.AMOUNT#5.
 */
using com.miletra.expression.common;
using com.miletra.period;

namespace com.miletra.expression.query
{
    /// <summary>
    /// 由 QueryAllocator 分配的查询字段：某一查询表中的一个字段，以 UID 标识。
    /// 累计字段（IsLj）按时期展开为多个查询字段后再取值。
    /// </summary>
    public class QueryField : IQueryField
    {
        /// <summary>
        /// The constructor is internal, so instances are made inside this assembly. QueryAllocator
        /// creates them and registers each one under its UID.
        /// </summary>
        internal QueryField(int uid, QueryTable table, string fieldName, int dataType, bool isLj)
        {
            UID = uid;
            Table = table;
            FieldName = fieldName;
            DataType = dataType;
            IsLj = isLj;
        }

        public int UID { get; private set; }

        public QueryTable Table { get; private set; }

        public string FieldName { get; private set; }

        public int DataType { get; private set; }

        /// <summary>是否为累计字段</summary>
        public bool IsLj { get; private set; }

        public string TableName
        {
            get { return Table.TableName; }
        }

        public DimensionSet TableDimensions
        {
            get { return Table.TableDimensions; }
        }

        public PeriodModifier PeriodModifier
        {
            get { return Table.PeriodModifier; }
        }

        public NameValueSet DimensionRestriction
        {
            get { return Table.DimensionRestriction; }
        }

        public override string ToString()
        {
            return Table.Alias + "." + FieldName + "#" + UID;
        }
    }
}
