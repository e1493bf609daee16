using System;
using System.Collections.Generic;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.engine.object_Renamed;

namespace CaltaFen.ROL.Workflow
{
    /// <summary>
    /// The server's work-item service (ServiceFactory.WorkItemService, found by LateBindingManager):
    /// loads work items through 100's WorkflowEngine.
    /// </summary>
    public class WorkItemService : IWorkItemService
    {
        public WorkItem QueryWorkItem(string workflowEngineName, string workItemGuid)
        {
            return WorkflowEngine.getEngine(workflowEngineName).loadWorkItem(workItemGuid);
        }

        public IList<WorkItem> AllActiveWorkItems(string workflowEngineName)
        {
            throw new NotSupportedException("工作项查询尚未接到工作流存储");
        }

        public IList<WorkItem> AllActiveWorkItems(string workflowEngineName, out IList<KeyValuePair<ProcessInstance, IDictionary<string, string>>> processesWithParameters)
        {
            throw new NotSupportedException("工作项查询尚未接到工作流存储");
        }

        public IList<WorkItem> QueryActiveWorkItemsBy(string workflowEngineName, string userName)
        {
            throw new NotSupportedException("工作项查询尚未接到工作流存储");
        }

        public IList<WorkItem> QueryActiveWorkItemsBy(string workflowEngineName, string userName, out IList<KeyValuePair<ProcessInstance, IDictionary<string, string>>> processesWithParameters)
        {
            throw new NotSupportedException("工作项查询尚未接到工作流存储");
        }

        public IList<WorkItem> QueryActiveWorkItemsBy(string workflowEngineName, string userName, IDictionary<string, string> processParameters)
        {
            throw new NotSupportedException("工作项查询尚未接到工作流存储");
        }

        public IList<WorkItem> QueryActiveWorkItemsBy(string workflowEngineName, string userName, IDictionary<string, string> processParameters, out IList<KeyValuePair<ProcessInstance, IDictionary<string, string>>> processesWithParameters)
        {
            throw new NotSupportedException("工作项查询尚未接到工作流存储");
        }

        public IList<WorkItem> QueryCompletedWorkItemsBy(string workflowEngineName, string userName, IDictionary<string, string> processParameters)
        {
            throw new NotSupportedException("工作项查询尚未接到工作流存储");
        }

        public IList<WorkItem> QueryActiveWorkItemsBy(string workflowEngineName, string userName, string nodeName, IDictionary<string, string> processParameters)
        {
            throw new NotSupportedException("工作项查询尚未接到工作流存储");
        }

        public IList<WorkItem> QueryWorkflowWorkItems(string workflowEngineName, Guid workflowGuid, IDictionary<string, string> processParameters)
        {
            throw new NotSupportedException("工作项查询尚未接到工作流存储");
        }

        public IList<WorkItem> QueryProcessWorkItems(string workflowEngineName, Guid processGuid)
        {
            throw new NotSupportedException("工作项查询尚未接到工作流存储");
        }

        public IList<WorkItem> QueryProcessWorkItems(string workflowEngineName, Guid processGuid, EnumWorkItemState workItemState)
        {
            throw new NotSupportedException("工作项查询尚未接到工作流存储");
        }

        public bool RefreshWorkItemParticipants(string workflowEngineName, Guid workItemGuid, out string failedMsg)
        {
            throw new NotSupportedException("工作项查询尚未接到工作流存储");
        }

        public bool RefreshWorkItemParticipants(WorkItem workItem, out string failedMsg)
        {
            throw new NotSupportedException("工作项查询尚未接到工作流存储");
        }

        public bool RefreshXWorkItemsParticipantsOfProcess(string workflowEngineName, Guid processGuid, out string failedMsg)
        {
            throw new NotSupportedException("工作项查询尚未接到工作流存储");
        }
    }
}
