/*
 * Plain property bag implementing IDataInputEntityTreeProvider: every member is an auto-property
 * with no logic, validation or defaults, so each value is exactly what a caller last assigned and
 * reading before any assignment gives 0, false or null.
 */
using CaltaFen.ROL.UI.Model2;

namespace CaltaFen.ROL.UI.EntityTree
{
    public class DataInputEntityTreeProvider : IDataInputEntityTreeProvider
    {
        public int AllEntityCount
        {
            get;
            set;
        }
        public int ViewEntityCount
        {
            get;
            set;
        }
        public int TaskType
        {
            get;
            set;
        }
        public string SelectEntityBtnTitle
        {
            get;
            set;
        }

        /// <summary>
        /// SetTaskInfo and GetTaskInfo are independent auto-properties, so assigning one leaves the
        /// other unchanged.
        /// </summary>
        public DataInputEntityTreeModel.TaskInfo SetTaskInfo
        {
            get;
            set;
        }

        public DataInputEntityTreeModel.TaskInfo GetTaskInfo
        {
            get;
            set;
        }
        /// <summary>
        /// Null until assigned; nothing here creates an empty array.
        /// </summary>
        public string[] Domains
        {
            get;
            set;
        }
        public EntityData CurrentEntity
        {
            get;
            set;
        }
        public string OriginalWork
        {
            get;
            set;
        }
        public string DataInputModuleTabRef
        {
            get;
            set;
        }
        public string DataInputModuleRef
        {
            get;
            set;
        }
        public string DefaultEntityKey
        {
            get;
            set;
        }
        public string EntityViewsAndGroups
        {
            get;
            set;
        }
        public string EntityGroupSelFlag
        {
            get;
            set;
        }
        /// <summary>
        /// The three flags start false and change only when a caller assigns them.
        /// </summary>
        public bool IsRefreshEntityTree
        {
            get;
            set;
        }
        public bool IsAddSelFlag
        {
            get;
            set;
        }
        public bool IsBanSwitch
        {
            get;
            set;
        }
    }
}
