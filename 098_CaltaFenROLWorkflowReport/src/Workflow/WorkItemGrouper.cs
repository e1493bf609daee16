/*
 * Sorts workflow work items into groups: each item is wrapped in a WorkItemDecoder and joined to
 * the first existing group whose CanJoin accepts it, otherwise it starts a new WorkItemGroup built
 * with the stored context. Groups keep insertion order until GetAllGroups sorts them in place by
 * descending start time and returns the live list, so later Add calls append unsorted groups.
 * FindGroup searches linearly on task, period, data area code, unit and node name.
 */
using System.Collections.Generic;
using com.miletra.dna.workflow.engine;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Workflow.Report.Workflow
{
    public class WorkItemGrouper
    {
        WorkflowController _wfController; 
        private IContext _context;

        public WorkItemGrouper(IContext context)
        {
            _wfController = new WorkflowController();
            _context = context;

        }

        List<WorkItemGroup> _groups = new List<WorkItemGroup>();

        public void Add(WorkItem workItem, KeyValuePair<ProcessInstance, IDictionary<string, string>> processesWithParameters)
        {
            var workItemDecoder = new WorkItemDecoder(workItem, processesWithParameters);

            foreach (var group in _groups)
            {
                if (group.CanJoin(workItemDecoder))
                {
                    group.Add(workItemDecoder);
                    return;
                }
            }

            var workItemGroup = new WorkItemGroup(workItemDecoder, _context);
            _groups.Add(workItemGroup);
        }

        /// <summary>
        /// When given, processesWithParameters is indexed in step with workItems, so it needs at
        /// least as many entries; when null each item gets a default pair whose key and value are
        /// both null.
        /// </summary>
        public void Add(IList<WorkItem> workItems, IList<KeyValuePair<ProcessInstance, IDictionary<string, string>>> processesWithParameters = null)
        {
            for (var i = 0; i < workItems.Count; i++)
            {
                if (processesWithParameters == null)
                {
                    Add(workItems[i], new KeyValuePair<ProcessInstance, IDictionary<string, string>>());
                }
                else
                {
                    Add(workItems[i], processesWithParameters[i]);
                }
            }
        }

        public List<WorkItemGroup> GetAllGroups()
        {
            _groups.Sort(Comparison);
            return _groups;
        }

        private int Comparison(WorkItemGroup workItemGroup, WorkItemGroup itemGroup)
        {
            // Negating CompareTo reverses the order, so a group with a later StartTime sorts ahead
            // of one with an earlier StartTime.
            return -1 * workItemGroup.StartTime.CompareTo(itemGroup.StartTime);
        }

        public WorkItemGroup FindGroup(int taskId, string period, string dataAreaCode, string unit, string nodeName)
        {
            foreach (var group in _groups)
            {
                if (group.TaskId == taskId && group.Period == period &&
                    group.DataAreaCode == dataAreaCode && group.Unit == unit &&
                    group.NodeName==nodeName)
                {
                    return group;
                }
            }
            // Reached only when no group matches all five values; otherwise the first match in
            // current list order was returned.
            return null;
        }

    }
}
