/*
 * Groups rows by a fixed slice of a column's value. A temporary expression column holds
 * substring(field, start, length), rows are grouped on it, and each group becomes a GroupedTable
 * tagged with the slice. The temporary column is then removed from the source table and from every
 * group.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CaltaFen.ROL.DataAccess.Impl.Analyze.SortAndGroup
{
    internal class InnerGroupCondition : DataSheetGroupCondition
    {
        private readonly int _startPos;
        private readonly int _subFieldLength;

        public InnerGroupCondition()
        { }

        public InnerGroupCondition(string fieldName, int startPos, int length)
        {
            _fieldName = fieldName;
            _startPos = startPos;
            _subFieldLength = length;
        }

        /// <summary>
        /// Copies each group's rows into a schema clone and keys the dictionary by the grouping
        /// value.
        /// </summary>
        private Dictionary<object, DataTable> GroupByField(DataTable dataTable, string fieldName)
        {

            if (dataTable == null)
            {
                throw new ArgumentException("待分组的数据表为空！");
            }
            var groups = new Dictionary<object, DataTable>();
            var dataRows = dataTable.Rows.Cast<DataRow>();
            var tables = dataRows.GroupBy(row => row[fieldName]);

            foreach (var grouping in tables)
            {
                var groupedTable = dataTable.Clone();
                foreach (var row in grouping)
                {
                    var newRow = groupedTable.NewRow();
                    newRow.ItemArray = row.ItemArray;
                    groupedTable.Rows.Add(newRow);
                }
                groups.Add(grouping.Key, groupedTable);
                groupedTable.Dispose();
            }
            dataTable.Dispose();
            return groups;
        }

        internal override IList<CustomTable> GroupFunction(DataTable dataTable)
        {

            //准备表达式。使用DataColumn类的表达式解析方法
            if (dataTable == null)
            {
                throw new ArgumentNullException("dataTable");
            }
            var subFieldColumn = new DataColumn();
            subFieldColumn.ColumnName = "SubField";
            // substring in a DataColumn expression counts from 1, so for the value "ABCDEF", start
            // 3 and length 2 give "CD".
            subFieldColumn.Expression = string.Format("substring({0},{1},{2})", _fieldName, _startPos, _subFieldLength);
            dataTable.Columns.Add(subFieldColumn);
            var result = GroupByField(dataTable, "SubField");
            dataTable.Columns.Remove(subFieldColumn);
            var groupedTables = new List<CustomTable>();
            foreach (var record in result)
            {
                // The clone copied the SubField column, so it has to be removed from each group as
                // well.
                record.Value.Columns.Remove("SubField");
                var table = new GroupedTable(record.Value);
                table.GroupTag = record.Key;
                groupedTables.Add(table);
            }
            dataTable.Dispose();
            //按子字段进行分组操作
            return groupedTables;
        }
    }
}
