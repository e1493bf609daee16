using System;
using System.Collections.Generic;
using com.miletra.dna.workflow.engine;

namespace CaltaFen.ROL.Workflow
{
    /// <summary>
    /// The server's engine service (ServiceFactory.WorkflowEngineService, found by LateBindingManager):
    /// hands on to 100's WorkflowEngine, the engines being started under their names.
    /// </summary>
    public class WorkflowEngineService : IWorkflowEngineService
    {
        public WorkflowEngine GetWorkflowEngine(string workflowEngineName)
        {
            return WorkflowEngine.getEngine(workflowEngineName);
        }

        public void DeployWorkflow(string workflowEngineName, com.miletra.dna.workflow.define.Workflow workflow)
        {
            throw new NotSupportedException("发布工作流尚未接到工作流存储");
        }

        public bool TryReplaceLastWorkflow(string workflowEngineName, com.miletra.dna.workflow.define.Workflow workflow, out string failedMessage)
        {
            throw new NotSupportedException("替换工作流尚未接到工作流存储");
        }

        [Obsolete("不再支持", true)]
        public com.miletra.dna.workflow.define.Workflow OpenWorkflow(string workflowEngineName, string workflowName)
        {
            return GetWorkflowEngine(workflowEngineName).openWorkflowByName(workflowName, 0);
        }

        [Obsolete("不再支持", true)]
        public com.miletra.dna.workflow.define.Workflow OpenWorkflow(string workflowEngineName, string workflowName, long workflowVersion)
        {
            return GetWorkflowEngine(workflowEngineName).openWorkflowByName(workflowName, workflowVersion);
        }

        /// <summary>The latest version (the engine takes a version of zero or less as the latest).</summary>
        public com.miletra.dna.workflow.define.Workflow OpenWorkflow(string workflowEngineName, Guid workflowGuid)
        {
            return OpenWorkflow(workflowEngineName, workflowGuid, 0);
        }

        public com.miletra.dna.workflow.define.Workflow OpenWorkflow(string workflowEngineName, Guid workflowGuid, long workflowVersion)
        {
            return GetWorkflowEngine(workflowEngineName).openWorkflowByGuid(workflowGuid.ToString(), workflowVersion);
        }

        public IList<Facade.IWorkflowInfo> QueryWorkflowInfosByGroup(string workflowEngineName, Guid workflowGroupId)
        {
            throw new NotSupportedException("工作流组查询尚未接到工作流存储");
        }
    }
}
