/*
 * Plain group node that renders its rows unchanged and reports every pair of groups as equal, so
 * tree sorting leaves such siblings in their existing order.
 */
using System.Data;

namespace CaltaFen.ROL.DataAccess.Impl.Analyze.SortAndGroup
{
    internal class GroupedTable : CustomTable
    {
        public GroupedTable()
        {
        }

        public GroupedTable(DataTable dataTable)
        {
            _groupedDetails = dataTable;
        }

        internal override DataTable GetFormatTable()
        {
            return _groupedDetails;
        }

        internal override int Compare(CustomTable table, string field)
        {
            return 0;
        }
    }
}
