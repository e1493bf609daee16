/*
 * Sorts a table through its DefaultView, using a sort string built from comma-separated field and
 * direction lists, and returns a new table. One overload also cuts the sorted result to a fixed
 * number of leading rows.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace CaltaFen.ROL.DataAccess.Impl.Analyze.SortAndGroup
{
    internal class DataSheetSortCondition
    {
        private readonly string _sortFields;
        private readonly string _sortWay;
        public DataSheetSortCondition(string fields,string sortWay)
        {
            _sortFields = fields;
            _sortWay = sortWay;
        }

        internal DataTable SortFunction(DataTable dataTable)
        {
            if(dataTable == null)
            {
                throw new ArgumentNullException("dataTable");
            }
            var sortString = FormatSortCondition();
            var dataView = dataTable.DefaultView;
            dataView.Sort = sortString;
            dataTable.Dispose();
            return dataView.ToTable();
        }

        internal DataTable SortFunction(DataTable dataTable,int retentionRowNumber)
        {
            if (dataTable == null)
            {
                throw new ArgumentNullException("dataTable");
            }
            if (retentionRowNumber < 1)
            {
                throw new ArgumentOutOfRangeException("retentionRowNumber", "保留行数小于1。");
            }
            var sortString = FormatSortCondition();
            var dataView = dataTable.DefaultView;
            dataView.Sort = sortString;
            // Deletes the last row in sort order until the count fits. With 10 rows and
            // retentionRowNumber 3, seven rows are removed and the first three remain.
            // DataView.Delete also deletes the row in the underlying table.
            while(dataView.Count > retentionRowNumber)
            {
                dataView.Delete(dataView.Count - 1);
            }
            dataTable.Dispose();
            return dataView.ToTable();
 
        }

        /// <summary>
        /// Pairs each field with the direction at the same position. A direction of "0", or a
        /// missing one, gives ASC, and any other value gives DESC. Fields "A,B,C" with ways "0,1"
        /// give "A ASC,B DESC,C ASC".
        /// </summary>
        private string FormatSortCondition()
        {
            var fields = _sortFields.Split(new[] {','},StringSplitOptions.RemoveEmptyEntries);
            var ways = _sortWay.Split(new[] {','},StringSplitOptions.RemoveEmptyEntries);
            var sb = new StringBuilder();
            var wayLength = ways.Length;
            for (var i = 0; i < fields.Length; i++)
            {
                var sortWay = "0";
                if (i < wayLength)
                {
                    sortWay = ways.ElementAt(i);
                }
                sb.Append(string.Format("{0} {1},", fields[i], sortWay == "0" ? "ASC" : "DESC"));
            }
            // Drops the trailing comma left by the loop.
            sb.Remove(sb.Length-1,1);;
            return sb.ToString();
        }
    }
}
