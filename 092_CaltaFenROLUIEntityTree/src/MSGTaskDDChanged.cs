using System;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// Sent when the task drop-down changes: the task now chosen (CurrentTask) and the entity view
    /// of its period table (PeriodViewDefine, null when the task has no period table).
    /// </summary>
    [Serializable]
    public class MSGTaskDDChanged
    {
        public MSGTaskDDChanged(TaskDefine currentTask, EntityViewDefine periodViewDefine)
        {
            CurrentTask = currentTask;
            PeriodViewDefine = periodViewDefine;
        }

        public TaskDefine CurrentTask { get; private set; }

        public EntityViewDefine PeriodViewDefine { get; private set; }
    }
}
