/*
 * Serializable trace entry for one unit, with display text, unit code, task id and workflow
 * config. ToString returns Text alone.
 */
using System;
using CaltaFen.ROL.Workflow.Report.TaskConfig;

namespace CaltaFen.ROL.Workflow.Report.Trace
{
    [Serializable]
    public class UnitForTrace
    {
        public string Text { get; set; }

        public string UnitCode { get; set; }

        public string TaskId { get; set; }

        public TaskConfig.TaskConfig WorkFlow { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
