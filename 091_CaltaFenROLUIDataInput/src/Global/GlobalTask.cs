/*
 * Task context saved and restored by GlobalBase's PushTask and PopTask.
 */
namespace CaltaFen.ROL.UI.DataInput.Global
{
    public class GlobalTask
    {
        public int WorkingTaskId { get; set; }

        public string WorkPeriod { get; set; }

        public string DataAreaCode { get; set; }
    }
}
