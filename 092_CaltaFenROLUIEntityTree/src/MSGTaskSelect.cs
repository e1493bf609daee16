using System;

namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// Sent when the user has chosen a task with its period and data area: the task (TaskId,
    /// TaskTitle), whether the task has a period table and, if so, the period's view, table, key
    /// data, selection info and title, the data area (code, title), whether the task differs from
    /// the one chosen before (IsTaskChange) and when the choice was made (LastestDate, in ticks).
    /// </summary>
    [Serializable]
    public class MSGTaskSelect
    {
        public MSGTaskSelect()
        {
        }

        public MSGTaskSelect(int taskId, string taskTitle, bool hasPeriodTable, int? periodViewId, int? periodTableId,
            string periodKeyData, string periodEntitySelectInfo, string periodTitle, string dataAreaCode, string dataAreaTitle)
            : this(taskId, taskTitle, hasPeriodTable, periodViewId, periodTableId, periodKeyData, periodEntitySelectInfo,
                periodTitle, dataAreaCode, dataAreaTitle, false)
        {
        }

        public MSGTaskSelect(int taskId, string taskTitle, bool hasPeriodTable, int? periodViewId, int? periodTableId,
            string periodKeyData, string periodEntitySelectInfo, string periodTitle, string dataAreaCode, string dataAreaTitle,
            bool isTaskChange)
        {
            TaskId = taskId;
            TaskTitle = taskTitle;
            HasPeriodTable = hasPeriodTable;
            PeriodViewId = periodViewId;
            PeriodTableId = periodTableId;
            PeriodKeyData = periodKeyData;
            PeriodEntitySelectInfo = periodEntitySelectInfo;
            PeriodTitle = periodTitle;
            DataAreaCode = dataAreaCode;
            DataAreaTitle = dataAreaTitle;
            IsTaskChange = isTaskChange;
            LastestDate = DateTime.Now.Ticks;
        }

        public int TaskId { get; set; }

        public string TaskTitle { get; set; }

        public bool HasPeriodTable { get; set; }

        public int? PeriodViewId { get; set; }

        public int? PeriodTableId { get; set; }

        public string PeriodKeyData { get; set; }

        public string PeriodEntitySelectInfo { get; set; }

        public string PeriodTitle { get; set; }

        public string DataAreaCode { get; set; }

        public string DataAreaTitle { get; set; }

        public bool IsTaskChange { get; set; }

        public long LastestDate { get; set; }
    }
}
