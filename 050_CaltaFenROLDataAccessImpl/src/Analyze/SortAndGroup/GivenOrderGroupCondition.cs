/*
 * Groups rows by a comma-separated list of column values, producing one group per listed value in
 * the listed order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CaltaFen.ROL.DataAccess.Impl.Analyze.SortAndGroup
{
    internal class GivenOrderGroupCondition : DataSheetGroupCondition
    {
        private readonly string _givenOrder;

        public GivenOrderGroupCondition()
        {
        }


        public GivenOrderGroupCondition(string fieldName, string givenOrder)
        {
            _fieldName = fieldName;
            _givenOrder = givenOrder;
        }

        internal override IList<CustomTable> GroupFunction(DataTable dataTable)
        {

            if (dataTable == null)
            {
                throw new ArgumentException("待分组的数据表为空！");
            }
            // Empty entries are dropped, so "B,,A" gives the values B and A. A value containing a
            // comma cannot be expressed.
            var orders = _givenOrder.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            var groupedTables = new List<CustomTable>();
            foreach (var order in orders)
            {
                // The value is compared as a string literal, with quotes doubled for the filter
                // syntax.
                var itemRows = dataTable.Select(_fieldName + "='" + order.Replace("'", "''") + '\'');
                var groupedTable = dataTable.Clone();
                foreach (var row in itemRows)
                {
                    groupedTable.ImportRow(row);
                }
                // Values that match no row give no group, and rows whose value is not listed
                // appear in no group. "B,A" over values A, B and C gives a B group, then an A
                // group.
                if (groupedTable.Rows.Count > 0)
                {
                    groupedTables.Add(new GroupedTable(groupedTable));
                }
                groupedTable.Dispose();
            }
            dataTable.Dispose();
            return groupedTables;
        }
    }
}
