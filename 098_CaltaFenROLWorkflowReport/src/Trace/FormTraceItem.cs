/*
 * One row of the trace table, filled from a work item. Display is "block" for manual nodes and
 * "none" otherwise, and Comment collects the stored comments.
 */
using System;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.Workflow.Report.Trace
{
    [Serializable]
    public class FormTraceItem : WebTableItem
    {
        public string No { get; set; }

        public string Node { get; set; }

        public string Action { get; set; }

        public string Participants { get; set; }

        public string DateTime { get; set; }

        public string State { get; set; }

        public string Display { get; set; }  //隐藏行。

        public string Comment { get; set; } //批注

    }
}
