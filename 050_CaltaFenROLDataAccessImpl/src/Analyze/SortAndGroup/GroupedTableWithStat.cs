/*
 * Group node that carries a statistics row alongside its detail rows. When rendered, it puts a
 * copy of the statistics row first. The detail rows follow unless the group was split further or
 * only totals are wanted, and they may be cut to a fixed count. The title column is indented by
 * the node's level. Sibling groups compare by a field of their statistics rows.
 */
using System;
using System.Data;

namespace CaltaFen.ROL.DataAccess.Impl.Analyze.SortAndGroup
{
    internal class GroupedTableWithStat : CustomTable
    {
        private readonly bool _retainTotleRowOnly;

        /// <summary>
        /// 除分组记录行的数据记录行保存条数（不包含分组总计）
        /// </summary>
        private readonly int _retentionRowNumber;

        private DataRow _statRow;

        internal string TitleColName { get; set; }

        /// <summary>
        /// The statistics row is created from this table's schema and takes a copy of dataRow's
        /// values, so it is detached and independent of dataRow. A retention below 1 is kept as 0,
        /// meaning no limit.
        /// </summary>
        public GroupedTableWithStat(DataTable dataTable, DataRow dataRow, bool retainTotleRowOnly, int retentionRowNumber)
        {
            _retainTotleRowOnly = retainTotleRowOnly;
            if (retentionRowNumber > 0)
            {
                _retentionRowNumber = retentionRowNumber;
            }
            _groupedDetails = dataTable;
            _statRow = dataTable.NewRow();
            _statRow.ItemArray = dataRow.ItemArray;

        }

        private void Indent(DataTable dataTable)
        {
            if (Level == 0)
            {
                return;
            }

            var titleColIndex = -1;
            for (int i = 0, iLen = dataTable.Columns.Count; i < iLen; i++)
            {
                if (dataTable.Columns[i].ColumnName.Equals(TitleColName))
                {
                    titleColIndex = i;
                    break;
                }
            }
            if (titleColIndex < 0 || dataTable.Columns[titleColIndex].DataType != typeof(string))
            {
                return;
            }

            // Four spaces per level, so a level-2 group gets eight.
            var indentString = new string(' ', Level * 4);

            foreach (DataRow row in dataTable.Rows)
            {
                object o = row[titleColIndex];
                // A DBNull cell is not null, so it becomes the indent string alone.
                if (o != null)
                {
                    row[titleColIndex] = indentString + o;
                }
            }

        }
        /// <summary>
        /// Detail rows are kept only when this group has no subgroups and summary-only output is
        /// off. The retention cut keeps the first rows in DefaultView order. The statistics row is
        /// inserted at position 0 after that, so it heads the group and does not count against the
        /// retention.
        /// </summary>
        internal override DataTable GetFormatTable()
        {
            var resultTable = _groupedDetails.Clone();
            if (!_isGrouped && !_retainTotleRowOnly)
            {
                if (_retentionRowNumber == 0)
                {
                    resultTable.Merge(_groupedDetails);
                }
                else
                {
                    var dataView = _groupedDetails.DefaultView;
                    while (dataView.Count > _retentionRowNumber)
                    {
                        dataView.Delete(dataView.Count - 1);
                    }
                    resultTable.Merge(dataView.ToTable());
                }
            }
            _groupedDetails.Dispose();

            var statRow = resultTable.NewRow();
            statRow.ItemArray = _statRow.ItemArray;
            resultTable.Rows.InsertAt(statRow, 0);

            Indent(resultTable);

            return resultTable;
        }

        internal void AddStatRow(DataRow dataRow)
        {
            _statRow = dataRow;
        }

        /// <summary>
        /// Compares the statistics-row values of field only when the other table has that column
        /// and the value is of an integer type (compared as decimal) or a double; every other type
        /// gives 0. The other table must be a GroupedTableWithStat.
        /// </summary>
        internal override int Compare(CustomTable table, string field)
        {
            try
            {
                if (table != null && table.GetData().Columns.Contains(field))
                {
                    var sourceValue = _statRow[field];
                    var compareValue = (table as GroupedTableWithStat)._statRow[field];
                    var result = 0;
                    if (sourceValue.GetType().ToString().Contains("Int"))
                    {
                        if (Convert.ToDecimal(sourceValue) > Convert.ToDecimal(compareValue))
                        {
                            result = 1;
                        }  
                        else if (Convert.ToDecimal(sourceValue) < Convert.ToDecimal(compareValue))
						{
							result = -1;
						}
                    }
                    if (sourceValue.GetType() ==typeof(double) ||
                         sourceValue.GetType() == typeof(Double))
                    {
                        if ((double)sourceValue> (double)compareValue)
                        {
                            result = 1;
                        }
						else if ((double)sourceValue < (double)compareValue)
						{
							result = -1;
						}
                    }
                    return result;
                }
                return 0;
            }
            catch (NullReferenceException ex)
            {
                throw ex;
            }
        }
    }
}
