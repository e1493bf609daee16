/*
 * Carries one work item's Guid and form ID as a serializable value, filled either property by
 * property after the empty constructor or all at once through the two-argument one.
 */
using System;

namespace CaltaFen.ROL.Workflow.Report.ToDo
{
    /// <summary>
    /// 待办中的一个工作项：工作项标识及其所属表单
    /// </summary>
    [Serializable]
    public class WorkItemData
    {
        /// <summary>
        /// 工作项Guid，由它可再查回流程引擎中的工作项
        /// </summary>
        public string WorkItemId { get; set; }

        /// <summary>
        /// 表单ID，0 表示整个单位（不分表单）
        /// </summary>
        public int FormId { get; set; }

        public WorkItemData()
        {
        }

        public WorkItemData(string workItemId, int formId)
        {
            this.WorkItemId = workItemId;
            this.FormId = formId;
        }
    }
}
