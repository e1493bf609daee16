/*
 * A serializable to-do entry for workflow nodes. It carries the IToDoItem members plus the task,
 * period, unit, data area, workflow and node that identify the waiting data, and the view used to
 * open it.
 */
using System;
using CaltaFen.ROL.BLL.ToDo;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Workflow.Report.ToDo
{
    /// <summary>
    /// 流程待办：某任务、期间、单位、数据区在流程节点上等待处理的一项。
    /// </summary>
    [Serializable]
    public class WorkFlowToDoItem : IToDoItem
    {
        /// <summary>
        /// Typed as object by IToDoItem; nothing in this class restricts what is stored here.
        /// </summary>
        public object Id { get; set; }

        public string Abbreviation { get; set; }

        public string Information { get; set; }

        /// <summary>
        /// A non-nullable DateTime, so an unset deadline reads as DateTime.MinValue.
        /// </summary>
        public DateTime DeadLine { get; set; }

        public string ToDoSourceCode { get; set; }

        /// <summary>任务</summary>
        public int TaskId { get; set; }

        /// <summary>期间</summary>
        public string Period { get; set; }

        /// <summary>单位</summary>
        public string Unit { get; set; }

        /// <summary>数据区代码</summary>
        public string DataAreaCode { get; set; }

        /// <summary>流程名称</summary>
        public string WorkflowName { get; set; }

        /// <summary>流程版本</summary>
        public int Version { get; set; }

        /// <summary>流程节点名称</summary>
        public string NodeName { get; set; }

        /// <summary>打开数据所用的视图</summary>
        public int ViewId { get; set; }

        /// <summary>
        /// 流程待办由客户端按任务、期间、单位、数据区打开数据处理，服务端无需另做处理。
        /// </summary>
        public void Resolve(ModelDomain domain, Model control, EnvironmentParameter environmentParameter)
        {
        }
    }
}
