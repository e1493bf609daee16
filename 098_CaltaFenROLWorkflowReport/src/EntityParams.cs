/*
 * Serializable holder of the task, period, data area and unit that identify the data a report
 * workflow acts on, plus a task-adjustment flag and a task type.
 */
using System;

namespace CaltaFen.ROL.Workflow.Report
{
    [Serializable]
    public class EntityParams
    {
        public int TaskId { get; set; }
        public string Period { get; set; }
        public string DataAreaCode { get; set; }
        public string Unit { get; set; }
        /// <summary>是否允许任务调整（在调整过程中无法进行合并操作）</summary>
        public bool AllowTaskModify { get; set; }
        /// <summary>任务类型</summary>
        public int TaskType { get; set; }

        public EntityParams() { }

        /// <summary>
        /// Sets the four identifying values and explicitly resets AllowTaskModify to false and
        /// TaskType to 0, the same values the parameterless constructor leaves through C# defaults.
        /// </summary>
        public EntityParams(int taskId, string period,
            string dataAreaCode, string unit)
        {
            this.TaskId = taskId;
            this.Period = period;
            this.DataAreaCode = dataAreaCode;
            this.Unit = unit;
            this.AllowTaskModify = false;
            this.TaskType = 0;//0-普通任务,1-最终财务决算任务
        }
    }
}
