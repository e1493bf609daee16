/*
 * Collects the decoders of work items that share task, period, data area, unit and active node, so
 * they can be handled as one unit. Every group-level property reads the first member, so a group
 * must never be empty; this[0] throws ArgumentOutOfRangeException otherwise. CanJoin decides
 * whether another decoder fits. BuildGroupId and FormGroupId turn a group into a semicolon-joined
 * string of work item GUIDs and back. IsUsable holds a group back while its node waits for all of
 * the task's forms and none of them has moved forward yet. The stored context is handed to the
 * data-access provider.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.Framework;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.define;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Workflow.Report.Workflow
{
    [Serializable()]
    public class WorkItemGroup : List<WorkItemDecoder>
    {
        /// <summary>
        /// Passed to the data-access provider by Task and IsUsable; it can be replaced through the
        /// Context property.
        /// </summary>
        private IContext _context;

        public int TaskId
        {
            get
            {
                // Task, IsUsable and CanJoin rely on this value from the first member.
                return this[0].TaskId;
            }
        }

        public TaskDefine Task
        {
            get
            {
                // A new data-access controller is created and queried on every read; the result is
                // not cached.
                return DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(_context).QueryTaskDefine(this.TaskId);
            }
        }

        public string Period
        {
            get
            {
                return this[0].Period;
            }
        }

        public string PeriodTitle
        {
            get
            {
                // The period is converted to a title on every read.
                return new com.miletra.period.PeriodWrapper(this.Period).toTitleString();
            }
        }

        public string DataAreaCode
        {
            get
            {
                return this[0].DataAreaCode;
            }
        }

        public string Unit
        {
            get
            {
                return this[0].Unit;
            }
        }

        public string UnitTitle
        {
            get
            {
                return this[0].UnitTitle;
            }
        }

        public string NodeName
        {
            get
            {
                return this[0].NodeName;
            }
        }

        public Node Node
        {
            get
            {
                return this[0].Node;
            }
        }

        public string NodeTitle
        {
            get
            {
                // Fetches the active node from the first work item each time.
                return this[0].Node.Title;
            }
        }

        public string WorkflowName
        {
            get
            {
                return this[0].WorkflowName;

            }
        }

        public bool CanEdit
        {
            get
            {
                return this[0].CanEdit;
            }
        }

        public long Version
        {
            get
            {
                return this[0].Version;
            }
        }

        public DateTime StartTime
        {
            get { return this[0].StartTime; }
        }

        public bool IsMustCheckSucceeded
        {
            get
            {
                return this[0].IsMustCheckSucceeded;
            }
        }

        public bool IsMustWarnCheckSucceeded
        {
            get
            {
                return this[0].IsMustWarnCheckSucceeded;
            }
        }

        public bool IsMustInputWholeComment
        {
            get
            {
                return this[0].IsMustInputWholeComment;
            }
        }

        public string ConditionFormula
        {
            get
            {
                return this[0].ConditionFormula;
            }
        }

        public IContext Context
        {
            get { return _context; }
            set { _context = value; }
        }

        /// <summary>
        /// Creates an empty group; FormGroupId fills it before anyone reads a this[0] property.
        /// </summary>
        private WorkItemGroup(IContext context)
        {
            this._context = context;
        }

        /// <summary>
        /// Seeding the group with its first decoder makes the this[0] properties usable straight
        /// away.
        /// </summary>
        public WorkItemGroup(WorkItemDecoder workItemDecoder, IContext context)
        {
            this._context = context;
            this.Add(workItemDecoder);
        }

        public List<WorkItem> GetWorkItems()
        {
            List<WorkItem> workItems = new List<WorkItem>();

            foreach (WorkItemDecoder workItemDecoder in this)
            {
                // Each BaseWorkItem is cast back to WorkItem, and the group's order is kept.
                workItems.Add((WorkItem)workItemDecoder.WorkItem);
            }

            return workItems;
        }

        /// <summary>
        /// Compares the candidate with the first member only. String equality is ordinal, and two
        /// nulls count as equal. Each comparison can trigger lazy parameter loads on both decoders.
        /// </summary>
        public bool CanJoin(WorkItemDecoder workItemDecoder)
        {
            //参数：taskId,period,dataAreaCode, unit, nodeName 必须相同
            if (workItemDecoder.TaskId == this.TaskId
                    && workItemDecoder.Period == this.Period
                    && workItemDecoder.DataAreaCode == this.DataAreaCode
                    && workItemDecoder.Unit == this.Unit
                    && workItemDecoder.NodeName == this.NodeName)
            {
                return true;
            }

            return false;
        }

        public string BuildGroupId()
        {
            // For members with GUIDs g1 and g2 the id is "g1;g2". FormGroupId splits it back in
            // the same order.
            string[] arrWorkItemId = new string[this.Count];
            for (int i = 0; i < arrWorkItemId.Length; i++)
            {
                arrWorkItemId[i] = this[i].WorkItem.getGuid();
            }

            return string.Join(";", arrWorkItemId);
        }

        public static WorkItemGroup FormGroupId(string groupId, IContext context)
        {
            // The string is split on ';' and each part is looked up as a work item.
            string[] arrWorkItemId = groupId.Split(new char[] { ';' });
            WorkflowController controller = new WorkflowController();
            WorkItemGroup wig = new WorkItemGroup(context);
            foreach (string sWorkItemGuid in arrWorkItemId)
            {
                // Decoders built from the work item alone load their parameters lazily, and the
                // members are not checked with CanJoin.
                wig.Add(new WorkItemDecoder(controller.QueryWorkItem(sWorkItemGuid)));
            }

            return wig;
        }

        public bool IsUsable()
        {
            if (this.Count == 0)
            {
                return false;
            }

            // Only the first member's node settings decide whether the group must wait.
            WorkItemDecoder workItemDecoder = this[0];

            //是否已前进过， 是否需要等待所有表单到达
            if (!workItemDecoder.IsForwardRunned && workItemDecoder.WaitToAllFormsArrived)
            {
                bool allArrived = true;
                IRunTimeViewCtlWithAuthority runTimeViewCtlWithAuthority = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(_context);

                //是否所有表单都有 WorkItem
                IList<FormDefine> allForms = runTimeViewCtlWithAuthority.GetAllFormByTask(TaskId);
                foreach (FormDefine formDefine in allForms)
                {
                    if (!this.ContainForm(formDefine.ID))
                    {
                        allArrived = false;
                        break;
                    }
                }

                if (allArrived)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A linear scan; reading FormId can load it from a member's process.
        /// </summary>
        public bool ContainForm(int formId)
        {
            foreach (WorkItemDecoder workItemDecoder in this)
            {
                if (workItemDecoder.FormId == formId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first member with the form id, or null when none matches.
        /// </summary>
        public WorkItemDecoder FindByFormId(int formId)
        {
            foreach (WorkItemDecoder workItemDecoder in this)
            {
                if (workItemDecoder.FormId == formId)
                {
                    return workItemDecoder;
                }
            }

            return null;
        }

        public int[] GetFormIds()
        {
            int[] formIds = new int[this.Count];

            for (int i = 0; i < this.Count; i++)
            {
                // Keeps the group's order and any duplicates; a member whose form id cannot be
                // resolved contributes 0.
                formIds[i] = this[i].FormId;
            }

            return formIds;
        }
    }
}
