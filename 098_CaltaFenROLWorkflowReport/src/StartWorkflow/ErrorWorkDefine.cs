/*
 * One stored workflow error, holding the error text with the task, period, data area, unit and
 * form it belongs to.
 */
namespace CaltaFen.ROL.Workflow.Report.StartWorkflow
{
    public class ErrorWorkDefine
    {
        public string Id { get; set; }

        public int TaskId { get; set; }

        public string Period { get; set; }

        public string DataAreaCode { get; set; }

        public string Unit { get; set; }

        public int FormId { get; set; }

        public string Error { get; set; }

    }
}
