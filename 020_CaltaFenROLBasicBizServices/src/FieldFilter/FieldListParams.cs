/*
 * Carries the task id, selected form ids and requested filter field codes that FieldListDataSet
 * reads from its provider's Tag to build the field list.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.BasicBizServices.FieldFilter
{
    public sealed class FieldListParams
    {
        /// <summary>
        /// Leaves both lists null until they are set.
        /// </summary>
        public FieldListParams()
        {
        }

        public FieldListParams(int taskId, IList<int> formIds, IList<string> filterFields)
        {
            TaskId = taskId;
            FormIds = formIds;
            FilterFileds = filterFields;
        }

        public int TaskId
        {
            get;
            set;
        }

        public IList<int> FormIds
        {
            get;
            set;
        }

        public IList<string> FilterFileds
        {
            get;
            set;
        }
    }
}
