/*
 * Plain holder for a task id, work period and data area code, with no validation.
 */
namespace CaltaFen.ROL.UI.DataInput.New.Global
{
    public class GlobalTask
    {
        public int WorkingTaskId { get; set; }

        public string WorkPeriod { get; set; }

        public string DataAreaCode { get; set; }
    }
}
