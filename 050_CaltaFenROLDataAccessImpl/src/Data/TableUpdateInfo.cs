/*
 * Keeps a table's query table and fields plus column indexes for row ID, begin and end dates
 * (starting at -1) and each dimension; OrderColIndex maps the dimension named 序号 to its column.
 */
using com.miletra.expression.query;
using CaltaFen.ROL.DataAccess.Impl.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Data
{
    internal class TableUpdateInfo
    {
        public readonly QueryTable QueryTable;
        public readonly QueryFields QueryFields;
        public int RowIDColIndex;
        public int BeginDateColIndex;
        public int EndDateColIndex;
        public readonly int[] DimFieldsColIndexes;

        private int _orderDimIndex;

        public TableUpdateInfo(TableRunInfo table,QueryTable queryTable, QueryFields queryFields)
        {
            QueryTable = queryTable;
            QueryFields = queryFields;

            RowIDColIndex = -1;
            BeginDateColIndex = -1;
            EndDateColIndex = -1;
            // One slot per dimension, in DimFields order; entries are not set here and read 0
            // until assigned.
            DimFieldsColIndexes = new int[table.DimFields.Count];
            _orderDimIndex = -1;
            int dimIndex = 0;
            string fieldName;
            foreach (var field in table.DimFields)
            {
                fieldName = table.GetDimensionName(field.FieldName);
                // Only the first match counts; with none, _orderDimIndex stays -1.
                if ("序号".Equals(fieldName))
                {
                    _orderDimIndex = dimIndex;
                    break;
                }
                dimIndex++;
            }
        }

        public int OrderColIndex {
            get {
                // No 序号 dimension gives -1; a match at position 2 returns DimFieldsColIndexes[2].
                if (_orderDimIndex < 0)
                {
                    return -1;
                }
                return DimFieldsColIndexes[_orderDimIndex];
            }
        }
    }
}
