/*
 * Splits a table into one GroupedTable per distinct value of a column, with that value as the
 * group's GroupTag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;


namespace CaltaFen.ROL.DataAccess.Impl.Analyze.SortAndGroup
{
    internal class FieldGroupCondition : DataSheetGroupCondition
    {

        public FieldGroupCondition()
        {
        }
        
        public FieldGroupCondition(string fieldName)
        {
            _fieldName = fieldName;
        }

        internal override IList<CustomTable> GroupFunction(DataTable dataTable)
        {
            if (dataTable == null)
            {
                throw new ArgumentException("待分组的数据表为空！");
            }
            var groupedTables = new List<CustomTable>();
            var dataRows = dataTable.Rows.Cast<DataRow>();
            // GroupBy keeps groups in order of first appearance and keeps rows within a group in
            // table order. All DBNull values fall into one group.
            var tables = dataRows.GroupBy(row => row[_fieldName]);
            foreach (var grouping in tables)
            {
                // Clone copies only the schema, so each group gets its own empty table to fill.
                var groupedTable = dataTable.Clone();
                var tempTable = new GroupedTable(groupedTable);
                tempTable.GroupTag = grouping.Key;
                foreach (var row in grouping)
                {
                    var newRow = groupedTable.NewRow();
                    newRow.ItemArray = row.ItemArray;
                    groupedTable.Rows.Add(newRow);
                }
                groupedTables.Add(tempTable);
            }
            dataTable.Dispose();
            return groupedTables;
        }
    }
}
