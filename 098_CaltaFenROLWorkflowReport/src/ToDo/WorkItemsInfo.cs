/*
 * Copies a WorkItemGroup into a serializable snapshot. The constructor reads the group's key
 * fields and node settings, then records one WorkItemData per decoder in the group's order and one
 * ActionData per action on the group's node, all actions sharing one usability flag. Afterwards
 * only the work list can change, through Sort, and FormId and Works are read from it.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Workflow.Report.Workflow;

namespace CaltaFen.ROL.Workflow.Report.ToDo
{
    /// <summary>
    /// 一组待办工作（同一任务、时期、数据区、单位和节点的工作项）的可传递副本：
    /// 取自 WorkItemGroup 的参数、节点设置、各表单的工作项和节点上的操作。
    /// </summary>
    [Serializable]
    public class WorkItemsInfo
    {
        /// <summary>
        /// Kept in the group's enumeration order until Sort reorders it; FormId depends on this
        /// order.
        /// </summary>
        private List<WorkItemData> _works = new List<WorkItemData>();
        private List<ActionData> _actions = new List<ActionData>();

        public WorkItemsInfo(WorkItemGroup group)
        {
            this.Guid = group.BuildGroupId();
            this.TaskId = group.TaskId;
            this.Period = group.Period;
            this.DataAreaCode = group.DataAreaCode;
            this.Unit = group.Unit;
            this.NodeName = group.NodeName;
            this.CanEdit = group.CanEdit;
            this.IsMustCheckSucceeded = group.IsMustCheckSucceeded;
            this.IsMustWarnCheckSucceeded = group.IsMustWarnCheckSucceeded;
            this.IsMustInputWholeComment = group.IsMustInputWholeComment;
            this.ConditionFormula = group.ConditionFormula;

            foreach (WorkItemDecoder decoder in group)
            {
                this._works.Add(new WorkItemData(decoder.Id, decoder.FormId));
            }

            // 节点上定义的操作都列出；组不可用（须等的表单未全到）时都不可用
            bool usable = group.IsUsable();
            // IsUsable is evaluated once, before the loop, so every ActionData carries the value
            // it had at construction.
            foreach (com.miletra.dna.workflow.define.Action action in group.Node.Actions.List)
            {
                this._actions.Add(new ActionData(action.Id, usable));
            }
        }

        /// <summary>
        /// 组标识：各工作项Guid以';'相连，WorkItemGroup.FormGroupId 可由它还原工作组
        /// </summary>
        public string Guid { get; private set; }

        public int TaskId { get; private set; }

        public string Period { get; private set; }

        public string DataAreaCode { get; private set; }

        public string Unit { get; private set; }

        public string NodeName { get; private set; }

        /// <summary>
        /// 第一个工作项的表单；0 表示工作针对整个单位
        /// </summary>
        public int FormId
        {
            // Gives 0 when there are no work items. With works for forms 12 then 5, this is 12
            // before Sort and 5 after.
            get { return this._works.Count > 0 ? this._works[0].FormId : 0; }
        }

        /// <summary>
        /// 节点是否允许编辑数据
        /// </summary>
        public bool CanEdit { get; private set; }

        public bool IsMustCheckSucceeded { get; private set; }

        public bool IsMustWarnCheckSucceeded { get; private set; }

        public bool IsMustInputWholeComment { get; private set; }

        public string ConditionFormula { get; private set; }

        /// <summary>
        /// 各表单的工作项
        /// </summary>
        public WorkItemData[] Works
        {
            // Returns a new array on each call, so changing the array leaves the list alone, but
            // its elements are the same WorkItemData objects.
            get { return this._works.ToArray(); }
        }

        public WorkItemData FindWorkItemDataByFormId(int formId)
        {
            // The first work item for that form in list order, or null when none has it.
            return this._works.Find(p => p.FormId == formId);
        }

        /// <summary>
        /// 当前节点上的操作，节点没有该操作时为 null
        /// </summary>
        public ActionData FindActionDataByActionId(int actionId)
        {
            return this._actions.Find(p => p.ActionId == actionId);
        }

        /// <summary>
        /// 工作项按表单ID排序
        /// </summary>
        public void Sort()
        {
            // List.Sort is not stable, so work items with equal form IDs may change places.
            this._works.Sort((a, b) => a.FormId.CompareTo(b.FormId));
        }

        /// <summary>
        /// 有工作项的全部表单
        /// </summary>
        public List<int> GetAllForms()
        {
            // In list order, with duplicates kept.
            return this._works.ConvertAll(p => p.FormId);
        }
    }
}
