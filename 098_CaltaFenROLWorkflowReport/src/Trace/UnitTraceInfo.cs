/*
 * Serializable pairing of a workflow node with the forms currently at it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Workflow.Report.Workflow;

namespace CaltaFen.ROL.Workflow.Report.Trace
{
    /// <summary>
    /// 上报任务流程跟踪信息
    /// </summary>
    [Serializable]
    public class UnitTraceInfo
    {
        /// <summary>
        /// 当前节点
        /// </summary>
        public Node Node { get; set; }
        /// <summary>
        /// 当前节点表单列表
        /// </summary>
        public IList<FormForTrace> Forms { get; set; }

        public override string ToString()
        {
            // Concatenates each form's Text with no separator, so forms "A" and "B" give "AB". A
            // null Forms throws ArgumentNullException.
            return Forms.Aggregate(string.Empty, (current, form) => current + form.ToString());
        }
      
    }
}
