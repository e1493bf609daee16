/*
 * Serializable workflow node with its type, display text and code. ToString returns only the text.
 */
using System;
using CaltaFen.ROL.Workflow.Report.Workflow;

namespace CaltaFen.ROL.Workflow.Report.Trace
{
    [Serializable]
    public class Node
    {
        /// <summary>
        /// 节点定义类型
        /// </summary>
        public WorkFlowNodeType NodeType { get; set; }
        /// <summary>
        /// 节点名称
        /// </summary>
        public string Text { get; set; }

        public string NodeCode { get; set; }

        public override string ToString()
        {
            return this.Text;
        }
    }
}
