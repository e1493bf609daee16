/*
 * Serves work-item queries and participant refreshes for a named engine. Most queries go through
 * Select, which builds a storage filter on item state, process guid or workflow guid. Select then
 * queries all items or one user's items, and keeps those whose process parameters match. Overloads
 * with an out list also pair each selected item's process with its parameters via
 * ProcessParameters.Of. Refreshes rebuild participants inside a storage transaction and report
 * failure through a bool and a message.
 */
using System;
using System.Collections.Generic;
using com.miletra.dna.workflow;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.engine.object_Renamed;
using com.miletra.dna.workflow.storage;

namespace CaltaFen.ROL.Workflow
{
    /// <summary>
    /// The server's work-item service (ServiceFactory.WorkItemService, found by LateBindingManager):
    /// loads work items through 100's WorkflowEngine and selects them through its query storage
    /// (a user's items are those the user, or the user's agent, takes part in), then by their
    /// processes' parameters.
    /// </summary>
    public class WorkItemService : IWorkItemService
    {
        public WorkItem QueryWorkItem(string workflowEngineName, string workItemGuid)
        {
            // The guid string is passed to the engine as given, with no reformatting.
            return Engine(workflowEngineName).loadWorkItem(workItemGuid);
        }

        public IList<WorkItem> AllActiveWorkItems(string workflowEngineName)
        {
            // A null user name makes Select query every item rather than one user's items.
            return Select(workflowEngineName, null, "i.WI_STATE=" + EnumWorkItemState.ACTIVE.Value, null);
        }

        public IList<WorkItem> AllActiveWorkItems(string workflowEngineName, out IList<KeyValuePair<ProcessInstance, IDictionary<string, string>>> processesWithParameters)
        {
            IList<WorkItem> items = AllActiveWorkItems(workflowEngineName);
            // The pairs are built from the items already selected, after the query has run.
            processesWithParameters = ProcessParameters.Of(Engine(workflowEngineName), items);
            return items;
        }

        public IList<WorkItem> QueryActiveWorkItemsBy(string workflowEngineName, string userName)
        {
            // Forwards null process parameters to the filtering overload.
            return QueryActiveWorkItemsBy(workflowEngineName, userName, null);
        }

        public IList<WorkItem> QueryActiveWorkItemsBy(string workflowEngineName, string userName, out IList<KeyValuePair<ProcessInstance, IDictionary<string, string>>> processesWithParameters)
        {
            return QueryActiveWorkItemsBy(workflowEngineName, userName, null, out processesWithParameters);
        }

        public IList<WorkItem> QueryActiveWorkItemsBy(string workflowEngineName, string userName, IDictionary<string, string> processParameters)
        {
            return Select(workflowEngineName, userName, "i.WI_STATE=" + EnumWorkItemState.ACTIVE.Value, processParameters);
        }

        public IList<WorkItem> QueryActiveWorkItemsBy(string workflowEngineName, string userName, IDictionary<string, string> processParameters, out IList<KeyValuePair<ProcessInstance, IDictionary<string, string>>> processesWithParameters)
        {
            IList<WorkItem> items = QueryActiveWorkItemsBy(workflowEngineName, userName, processParameters);
            processesWithParameters = ProcessParameters.Of(Engine(workflowEngineName), items);
            return items;
        }

        public IList<WorkItem> QueryCompletedWorkItemsBy(string workflowEngineName, string userName, IDictionary<string, string> processParameters)
        {
            // Same as the active query, but compares the state with the COMPLETE value instead.
            return Select(workflowEngineName, userName, "i.WI_STATE=" + EnumWorkItemState.COMPLETE.Value, processParameters);
        }

        public IList<WorkItem> QueryActiveWorkItemsBy(string workflowEngineName, string userName, string nodeName, IDictionary<string, string> processParameters)
        {
            List<WorkItem> items = new List<WorkItem>();
            foreach (WorkItem item in QueryActiveWorkItemsBy(workflowEngineName, userName, processParameters))
            {
                // Cast to BaseWorkItem to read its active node. Names compare by ordinal equality,
                // so "Audit" and "audit" differ.
                if (((BaseWorkItem)item).ActiveNodeName == nodeName)
                    items.Add(item);
            }
            return items;
        }

        public IList<WorkItem> QueryWorkflowWorkItems(string workflowEngineName, Guid workflowGuid, IDictionary<string, string> processParameters)
        {
            // Workflow guids are written in "D" form with hyphens; the process guids below use "N"
            // form.
            return Select(workflowEngineName, null, "p.PI_WORKFLOWGUID='" + workflowGuid.ToString("D") + "'", processParameters);
        }

        public IList<WorkItem> QueryProcessWorkItems(string workflowEngineName, Guid processGuid)
        {
            return Select(workflowEngineName, null, "i.PI_GUID='" + processGuid.ToString("N") + "'", null);
        }

        public IList<WorkItem> QueryProcessWorkItems(string workflowEngineName, Guid processGuid, EnumWorkItemState workItemState)
        {
            return Select(workflowEngineName, null, "i.PI_GUID='" + processGuid.ToString("N") + "' and i.WI_STATE=" + workItemState.Value, null);
        }

        public bool RefreshWorkItemParticipants(string workflowEngineName, Guid workItemGuid, out string failedMsg)
        {
            WorkItem item;
            try
            {
                // Only a WorkflowException raised while loading becomes a false result; other
                // exceptions propagate to the caller.
                item = Engine(workflowEngineName).loadWorkItem(workItemGuid.ToString("N"));
            }
            catch (WorkflowException e)
            {
                failedMsg = e.Message;
                return false;
            }
            return RefreshWorkItemParticipants(item, out failedMsg);
        }

        /// <summary>The item's participants are worked out again from its node and stored.</summary>
        public bool RefreshWorkItemParticipants(WorkItem workItem, out string failedMsg)
        {
            BaseWorkItem item = (BaseWorkItem)workItem;
            EngineStorage storage = item.WorkflowEngine.StorageManager.EngineStorage;
            try
            {
                storage.beginTransaction();
                // The list is cleared first, so initParticipant builds it afresh instead of adding
                // to the old participants.
                item.getParticipant().Clear();
                item.initParticipant();
                // The rebuilt item is written back before commit; any exception rolls back and is
                // reported through failedMsg.
                storage.modifyWorkItem(item);
                storage.commit();
            }
            catch (Exception e)
            {
                storage.rollback();
                failedMsg = e.Message;
                return false;
            }
            finally
            {
                // The storage is closed whether the refresh succeeded or not.
                storage.close();
            }
            // failedMsg is null exactly when true is returned.
            failedMsg = null;
            return true;
        }

        /// <summary>The participants of the process's waiting, active and suspended items.</summary>
        public bool RefreshXWorkItemsParticipantsOfProcess(string workflowEngineName, Guid processGuid, out string failedMsg)
        {
            WorkflowEngine engine = Engine(workflowEngineName);
            try
            {
                ProcessInstance process = engine.loadProcessInstance(processGuid.ToString("N"));
                // Only a WorkflowException becomes a false result; any other exception propagates
                // to the caller.
                ParticipantManager.refreshParticipant(new Process[] { process }, null, engine);
            }
            catch (WorkflowException e)
            {
                failedMsg = e.Message;
                return false;
            }
            failedMsg = null;
            return true;
        }

        private static WorkflowEngine Engine(string workflowEngineName)
        {
            return ServiceFactory.WorkflowEngineService().GetWorkflowEngine(workflowEngineName);
        }

        /// <summary>
        /// The engine's items that the filter (built here of guids and numbers only) selects, the
        /// user's alone when a user is given, then those whose process has the parameters.
        /// </summary>
        private static IList<WorkItem> Select(string workflowEngineName, string userName, string filter, IDictionary<string, string> processParameters)
        {
            WorkflowEngine engine = Engine(workflowEngineName);
            WorkflowQueryService query = engine.StorageManager.QueryService;
            WorkflowEnv env = engine.EnvFactory.createWorkflowEnv();
            List<WorkItem> items = new List<WorkItem>();
            // The foreach casts each query result to BaseWorkItem so that its ProcessGuid can be
            // read.
            foreach (BaseWorkItem item in userName == null ? query.queryWorkItems(filter, env) : query.queryUserWorkItems(filter, userName, env))
            {
                // Matching uses the item's process guid, so all items of one process share the
                // same outcome.
                if (ProcessParameters.Match(engine, item.ProcessGuid, processParameters))
                    items.Add(item);
            }
            return items;
        }
    }
}
