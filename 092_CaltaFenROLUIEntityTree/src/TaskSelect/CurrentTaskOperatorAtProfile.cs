using CaltaFen.Nep;
using CaltaFen.ROL.UI.EntityTree.New;

namespace CaltaFen.ROL.UI.EntityTree.TaskSelect
{
    /// <summary>
    /// Keeps the user's current task, period and data area in the user's profile (the sections of
    /// TaskProfile), for the user of the given context.
    /// </summary>
    public class CurrentTaskOperatorAtProfile : ICurrentTaskOperator
    {
        /// <summary>
        /// The task saved in the profile, or -1 when none is saved.
        /// </summary>
        public static int GetTaskFromProfile(IContext context)
        {
            return TaskProfile.GetTaskFromProfile(context.GetRolContext().UserID);
        }

        /// <summary>
        /// The period key saved for the task, or null when none is saved.
        /// </summary>
        public static string GetPeriodFromProfile(IContext context, int taskId)
        {
            return TaskProfile.GetPeriodFromProfile(context.GetRolContext().UserID, taskId);
        }

        /// <summary>
        /// The data area saved for the task, or null when none is saved.
        /// </summary>
        public static string GetDataAreaFromProfile(IContext context, int taskId)
        {
            return TaskProfile.GetDataAreaFromProfile(context.GetRolContext().UserID, taskId);
        }

        public void SaveCurrentTask(IContext context, CurrentTask currentTask)
        {
            int userId = context.GetRolContext().UserID;
            TaskProfile.SaveTaskToProfile(userId, currentTask.TaskId);
            TaskProfile.SavePeriodToProfile(userId, currentTask.TaskId, currentTask.PeriodCode);
            TaskProfile.SaveDataAreaToProfile(userId, currentTask.TaskId, currentTask.DataAreaCode);
        }

        public bool TryGetCurrentTask(IContext context, out CurrentTask task)
        {
            task = default(CurrentTask);
            int taskId = GetTaskFromProfile(context);
            if (taskId < 0)
            {
                return false;
            }
            task.TaskId = taskId;
            task.PeriodCode = GetPeriodFromProfile(context, taskId);
            task.DataAreaCode = GetDataAreaFromProfile(context, taskId);
            return true;
        }
    }
}
