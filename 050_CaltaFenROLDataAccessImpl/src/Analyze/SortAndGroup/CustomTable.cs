/*
 * Base for one node's table in the grouping tree: it holds a group's rows, whether the group was
 * split further, and its depth, while subclasses decide how the group is rendered and how sibling
 * groups compare.
 */
using System.Data;

namespace CaltaFen.ROL.DataAccess.Impl.Analyze.SortAndGroup
{
    internal abstract class CustomTable
    {
        protected bool _isGrouped;
        protected DataTable _groupedDetails;

        /// <summary>
        /// 标识分组依据字段的值
        /// </summary>
        internal object GroupTag { get; set; }

        internal  int Level { get; set; }

        internal void SetFlag(bool  aFlag)
        {
            _isGrouped = aFlag;
        }

        internal DataTable GetData()
        {
            return _groupedDetails;
        }

        internal abstract DataTable GetFormatTable();

        internal abstract int Compare(CustomTable aTable, string aField);
    }


}
