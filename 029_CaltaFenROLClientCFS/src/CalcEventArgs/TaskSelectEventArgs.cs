/*
 * Event data bundling a task id, a period string and a data area code, all assigned by the
 * constructor.
 */
using System;

namespace CaltaFen.ROL.Client.CFS.CalcEventArgs {
    public class TaskSelectEventArgs : EventArgs {
        public int TaskId { get; set; }
        public string Period { get; set; }
        public string DataAreaCode { get; set; }

        public TaskSelectEventArgs(int taskId, string period, string dataAreaCode) {
            TaskId = taskId;
            Period = period;
            DataAreaCode = dataAreaCode;
        }
    }
}
