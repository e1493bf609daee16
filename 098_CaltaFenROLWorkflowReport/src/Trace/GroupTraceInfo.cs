/*
 * Serializable pairing of a workflow node with the units currently at it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Workflow.Report.Workflow;

namespace CaltaFen.ROL.Workflow.Report.Trace
{
    /// <summary>
    /// 集团汇总任务流程跟踪信息
    /// </summary>
    [Serializable]
    public class GroupTraceInfo
    {
        /// <summary>
        /// 当前节点
        /// </summary>
        public Node Node { get; set; }

        /// <summary>
        /// 当前节点单位列表
        /// </summary>
        public IList<UnitForTrace> Units { get; set; }

        public override string ToString()
        {
            // Concatenates each unit's Text with no separator, so units "A" and "B" give "AB". A
            // null Units throws ArgumentNullException.
            return Units.Aggregate(string.Empty, (current, unit) => current + unit.ToString());
        }
    }
}
