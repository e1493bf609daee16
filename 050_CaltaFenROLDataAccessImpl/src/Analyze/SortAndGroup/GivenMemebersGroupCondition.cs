/*
 * Groups rows by caller-defined member lists. Every inner list forms one group holding the rows
 * whose column equals any member in that list, added member by member, and groups are emitted in
 * the order of the lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CaltaFen.ROL.DataAccess.Impl.Analyze.SortAndGroup
{
    internal class GivenMemebersGroupCondition:DataSheetGroupCondition
    {
        private List<List<string>> _givenMemebers = new List<List<string>>(); 
        public GivenMemebersGroupCondition()
        {
        }

        public GivenMemebersGroupCondition(string fieldName)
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
            foreach (var members in _givenMemebers)
            {
                var tempTable = dataTable.Clone();
                foreach (var member in members)
                {
                    // Single quotes are doubled to fit the filter's string literal. A null member
                    // yields an empty literal, so it matches rows whose value is the empty string.
                    var itemRows = dataTable.Select(_fieldName+"='"+(member == null ? null : member.Replace("'", "''"))+'\'');
                    var maxGradeNumber = dataTable.Clone();
                    foreach (var row in itemRows)
                    {
                        maxGradeNumber.ImportRow(row);
                    }
                    tempTable.Merge(maxGradeNumber);
                }
                // A list that matches no rows produces no group, so the result can be shorter than
                // the member lists and its indexes need not line up with them. Rows whose value is
                // in no list are left out.
                if (tempTable.Rows.Count > 0)
                {
                    groupedTables.Add(new GroupedTable(tempTable));
                }
                tempTable.Dispose();
            }
            dataTable.Dispose();
            return groupedTables;
        }

        internal void AddItem(IList<string> itemList)
        {
            if (_givenMemebers == null)
            {
                _givenMemebers = new List<List<string>>();
            }
            if (itemList != null)
            {
                _givenMemebers.Add(itemList.ToList());
            }
        }
    }
}
