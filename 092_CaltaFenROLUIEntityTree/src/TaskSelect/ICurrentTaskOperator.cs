/*
 * Contract for saving a current task against a context, holding its id plus data area and period
 * codes, and trying to read it back.
 */
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.EntityTree.TaskSelect
{
    public interface ICurrentTaskOperator
    {
        void SaveCurrentTask(IContext context, CurrentTask currentTask);
        bool TryGetCurrentTask(IContext context, out CurrentTask task);
    }
    public struct CurrentTask
    {
        public int TaskId;
        public string DataAreaCode;
        public string PeriodCode;
    }
}
