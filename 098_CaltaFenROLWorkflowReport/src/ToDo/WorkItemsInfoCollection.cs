/*
 * Holds a serializable list of work-item records and supports adding, removal by guid, positional
 * access and searches on task id, period, data area code, unit and node name. Records are added
 * directly or built from WorkItemGroup objects. Every lookup uses List.Find, so it returns the
 * first match in insertion order, or null. The fuzzy search retries with looser criteria in a
 * fixed order until one of them matches.
 */
namespace CaltaFen.ROL.Workflow.Report.ToDo
{
    using CaltaFen.ROL.Workflow.Report.Workflow;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    [Serializable]
    public class WorkItemsInfoCollection
    {
        /// <summary>
        /// 工作信息集合
        /// </summary>
        private List<CaltaFen.ROL.Workflow.Report.ToDo.WorkItemsInfo> _workItemsInfos = new List<CaltaFen.ROL.Workflow.Report.ToDo.WorkItemsInfo>();

        /// <summary>
        /// The getter hands out a fresh array, so changing that array leaves the collection alone.
        /// The setter copies the given items into a new list and ignores null, which keeps the
        /// current items.
        /// </summary>
        public CaltaFen.ROL.Workflow.Report.ToDo.WorkItemsInfo[] WorkItemsInfos
        {
            get
            {
                if (this._workItemsInfos == null)
                {
                    return new CaltaFen.ROL.Workflow.Report.ToDo.WorkItemsInfo[0];
                }
                return this._workItemsInfos.ToArray();
            }
            set
            {
                if (value != null)
                {
                    this._workItemsInfos = new List<CaltaFen.ROL.Workflow.Report.ToDo.WorkItemsInfo>(value);
                }
            }
        }

        /// <summary>
        /// 移除指定已Guid的工作项
        /// </summary>
        public void RemoveByGuid(string guid)
        {
            // Only the first record with this guid is removed; any later duplicates stay in the
            // list.
            CaltaFen.ROL.Workflow.Report.ToDo.WorkItemsInfo info = this[guid];
            if (info != null)
            {
                this._workItemsInfos.Remove(info);
            }
        }

        /// <summary>
        /// 新增加工作项至集合中
        /// </summary>
        public void Add(CaltaFen.ROL.Workflow.Report.ToDo.WorkItemsInfo info)
        {
            this._workItemsInfos.Add(info);
        }

        /// <summary>
        /// 加入集合
        /// </summary>
        public void Add(WorkItemGroup group)
        {
            // Each group is wrapped in a new WorkItemsInfo, so adding the same group twice gives
            // two separate entries.
            this._workItemsInfos.Add(new CaltaFen.ROL.Workflow.Report.ToDo.WorkItemsInfo(group));
        }

        /// <summary>
        /// 加入集合
        /// </summary>
        public void Add(List<WorkItemGroup> groups)
        {
            // A null list throws here before anything is added.
            foreach (WorkItemGroup group in groups)
            {
                this.Add(group);
            }
        }

        /// <summary>
        /// 按索引取得一个工作信息项
        /// </summary>
        public CaltaFen.ROL.Workflow.Report.ToDo.WorkItemsInfo this[int i] =>
            this._workItemsInfos[i];

        /// <summary>
        /// 总数
        /// </summary>
        public int Count =>
            this._workItemsInfos.Count;

        /// <summary>
        /// 按Guid取得一个工作信息项
        /// </summary>
        public CaltaFen.ROL.Workflow.Report.ToDo.WorkItemsInfo this[string guid] =>
            this._workItemsInfos.Find(p => (p.Guid == guid));

        /// <summary>
        /// 工作项寻找
        /// </summary>
        public CaltaFen.ROL.Workflow.Report.ToDo.WorkItemsInfo FindWork(int taskId, string period, string dataAreaCode, string unit, string nodeName) => 
            this._workItemsInfos.Find(p => ((((p.TaskId == taskId) && (p.Period == period)) && ((p.DataAreaCode == dataAreaCode) && (p.Unit == unit))) && (p.NodeName == nodeName)));

        /// <summary>
        /// 按单位寻找
        /// </summary>
        public CaltaFen.ROL.Workflow.Report.ToDo.WorkItemsInfo FindWorkByUnit(string unit) => 
            this._workItemsInfos.Find(p => (p.Unit == unit));

        /// <summary>
        /// 模糊寻找
        /// </summary>
        public CaltaFen.ROL.Workflow.Report.ToDo.WorkItemsInfo BlurryFindWork(int taskId, string period, string dataAreaCode, string unit, string nodeName)
        {
            // First pass requires all five fields to be equal.
            CaltaFen.ROL.Workflow.Report.ToDo.WorkItemsInfo info = this.BlurryFindWork(taskId, period, dataAreaCode, unit, nodeName, true, true, true, true, true);
            if (info != null)
            {
                return info;
            }
            // Second pass ignores the unit, so a record for another unit with the same task,
            // period, area and node can match.
            info = this.BlurryFindWork(taskId, period, dataAreaCode, unit, nodeName, true, true, true, false, true);
            if (info != null)
            {
                return info;
            }
            // Third pass matches on node name alone.
            info = this.BlurryFindWork(taskId, period, dataAreaCode, unit, nodeName, false, false, false, false, true);
            if (info != null)
            {
                return info;
            }
            // With every flag off, the predicate is true for any record. This pass returns the
            // first record whenever the list is non-empty, so the method returns null only for an
            // empty collection.
            info = this.BlurryFindWork(taskId, period, dataAreaCode, unit, nodeName, false, false, false, false, false);
            if (info != null)
            {
                return info;
            }
            return null;
        }

        /// <summary>
        /// A false flag makes that field a wildcard, and a true flag requires equality. For
        /// example, flags (true, true, true, false, true) accept a record for any unit as long as
        /// the other four fields are equal.
        /// </summary>
        private CaltaFen.ROL.Workflow.Report.ToDo.WorkItemsInfo BlurryFindWork(int taskId, string period, string dataAreaCode, string unit, string nodeName, bool flag_taskId, bool flag_Period, bool flag_DataAreaCode, bool flag_Unit, bool flag_NodeName) => 
            this._workItemsInfos.Find(p => (((!flag_taskId || (p.TaskId == taskId)) && (!flag_Period || (p.Period == period))) && ((!flag_DataAreaCode || (p.DataAreaCode == dataAreaCode)) && ((!flag_Unit || (p.Unit == unit)) && (!flag_NodeName || (p.NodeName == nodeName))))));
    }
}
