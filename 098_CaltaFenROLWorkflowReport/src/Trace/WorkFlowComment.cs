/*
 * Serializable holder for two comment strings, EntireTableComments and PointsTableComments.
 */
using System;

namespace CaltaFen.ROL.Workflow.Report.Trace
{
    [Serializable]
    public class WorkFlowComment
    {
        public string EntireTableComments { get; set; }

        public string PointsTableComments { get; set; }
    }
}
