/*
 * Serializable trace entry for one form of a task, pairing display text with form id, task id and
 * workflow config. ToString returns only Text.
 */
using System;
using CaltaFen.ROL.Workflow.Report.TaskConfig;

namespace CaltaFen.ROL.Workflow.Report.Trace
{
    [Serializable]
    public class FormForTrace
    {
        public string Text { get; set; }

        public string FormId { get; set; }

        public string TaskId { get; set; }

        public TaskConfig.TaskConfig WorkFlow { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
