/*
 * Flattens a task-selection message into a plain object with settable properties and adds the
 * entity view id on request. A subclass also keeps the scheme guid.
 */
using System;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Common.DataQuery;

namespace CaltaFen.ROL.UI.Common.TaskSelect
{
    public class TaskSelectInfo
    {
        public TaskSelectInfo(CaltaFen.ROL.UI.EntityTree.MSGTaskSelect msg)
        {
            this.TaskId = msg.TaskId;
            this.TaskTitle = msg.TaskTitle;

            this.HasPeriodTable = msg.HasPeriodTable;
            this.PeriodViewId = msg.PeriodViewId;
            this.PeriodTableId = msg.PeriodTableId;
            this.PeriodKeyData = msg.PeriodKeyData;
            this.PeriodEntitySelectInfo = msg.PeriodEntitySelectInfo;
            this.PeriodTitle = msg.PeriodTitle;
            this.DataAreaCode = msg.DataAreaCode;
            // The date is stored as text in its default ToString format.
            this.LastestDate = msg.LastestDate.ToString();
        }

        /// <summary>
        /// Kept out of the constructor because it needs a context; until it is called, EntityViewId
        /// stays 0. It looks up the task's entity view definition through QueryCommon and keeps
        /// that definition's ID.
        /// </summary>
        public void SetEntityViewId(IContext rolContext)
        {
            EntityViewDefine table = QueryCommon.GetEntityViewDefine(this.TaskId, rolContext);
            
            this.EntityViewId = table.ID;
        }

        public int EntityViewId { get; set; }

        public bool HasPeriodTable { get; set; }

        public int TaskId { get; set; }

        public Nullable<int> PeriodViewId { get; set; }

        public Nullable<int> PeriodTableId { get; set; }

        public string PeriodKeyData { get; set; }
        
        public string PeriodEntitySelectInfo { get; set; }

        public string TaskTitle { get; set; }

        public string PeriodTitle { get; set; }

        public string DataAreaCode { get; set; }

        public string LastestDate { get; set; }
    }

    public class TaskSelectSchemeInfo : TaskSelectInfo
    {
        public TaskSelectSchemeInfo(MsgTaskSelectScheme msg)
            : base(msg)
        {
            // All base fields come from the message just as in TaskSelectInfo; only the scheme
            // guid is added.
            this.SchemeGuid = msg.SchemeGuid;
        }

        public string SchemeGuid { get; set; }
    }
}
