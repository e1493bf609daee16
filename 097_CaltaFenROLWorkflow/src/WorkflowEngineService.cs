using System;
using System.Collections;
using System.Collections.Generic;
using CaltaFen.ROL.Workflow.Handler;
using CaltaFen.ROL.Workflow.MsgProcessor;
using CaltaFen.ROL.Workflow.Participant;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.orgauth;
using com.miletra.dna.workflow.storage;

namespace CaltaFen.ROL.Workflow
{
    /// <summary>
    /// The server's engine service (ServiceFactory.WorkflowEngineService, found by LateBindingManager):
    /// hands on to 100's WorkflowEngine. An engine is set up under its name the first time it is
    /// asked for: its storages over the database (100's Db* storages, Site/schema.sql's WF_ tables),
    /// the server's environment, the registered participant strategies and auto work item handlers,
    /// and a message processor writing to its log. Its timers are not started: the storages work in
    /// a request's session, which a timer has not.
    /// </summary>
    public class WorkflowEngineService : IWorkflowEngineService
    {
        public WorkflowEngine GetWorkflowEngine(string workflowEngineName)
        {
            lock (typeof(WorkflowEngine))
            {
                return WorkflowEngine.findEngine(workflowEngineName) ?? SetUp(workflowEngineName);
            }
        }

        private static WorkflowEngine SetUp(string workflowEngineName)
        {
            WorkflowEngine engine = WorkflowEngine.createEngine(workflowEngineName);
            StorageManager storages = new StorageManager();
            storages.registerStorage(new DbWorkflowStorage(workflowEngineName));
            storages.registerStorage(new DbEngineStorage(engine));
            storages.registerStorage(new DbWorkflowQueryService(engine));
            storages.registerStorage(new DbCommissionStorage());
            storages.registerStorage(new DbLogStorage(workflowEngineName));
            engine.StorageManager = storages;
            engine.registerEnvFactory(new ServerWorkflowEnv());
            engine.StrategyManager = new ParticipantStrategies(engine);
            engine.OrgAuthManager = new OrgAuthManager();
            engine.MessageProcessor = new MessageProcessorToLog(engine);
            IDictionary handlers = new Hashtable();
            foreach (IAutoWorkItemHandler handler in AutoWorkItemHandlerManager.GetAllAutoWorkItemHandlers())
                handlers[handler.Name] = handler;
            engine.registAllHandler(handlers);
            return engine;
        }

        /// <summary>Published as the workflow's next version (1 for the first).</summary>
        public void DeployWorkflow(string workflowEngineName, com.miletra.dna.workflow.define.Workflow workflow)
        {
            WorkflowStorage storage = GetWorkflowEngine(workflowEngineName).StorageManager.WorkflowStorage;
            long version = 0;
            foreach (long deployed in storage.getAllVersions(workflow.Guid))
                version = Math.Max(version, deployed);
            storage.deploy(workflow, version + 1);
        }

        /// <summary>
        /// The latest published version is replaced by this workflow, unless none is published or a
        /// living process of it waits at a node the new workflow lacks.
        /// </summary>
        public bool TryReplaceLastWorkflow(string workflowEngineName, com.miletra.dna.workflow.define.Workflow workflow, out string failedMessage)
        {
            WorkflowEngine engine = GetWorkflowEngine(workflowEngineName);
            WorkflowStorage storage = engine.StorageManager.WorkflowStorage;
            com.miletra.dna.workflow.define.Workflow last = storage.open(workflow.Guid, 0);
            if (last == null)
            {
                failedMessage = "工作流尚未发布，无法替换";
                return false;
            }
            EngineStorage runtime = engine.StorageManager.EngineStorage;
            WorkflowEnv env = engine.EnvFactory.createWorkflowEnv();
            foreach (ProcessInstance process in runtime.findProcessByWorkflow(last))
            {
                if (process.State == EnumProcessState.COMPLETED || process.State == EnumProcessState.TERMINIATED)
                    continue;
                foreach (EnumWorkItemState state in new[] { EnumWorkItemState.INACTIVE, EnumWorkItemState.ACTIVE, EnumWorkItemState.SUSPENDED })
                {
                    foreach (BaseWorkItem item in runtime.getItemsByStatus(process.Guid, state, env))
                    {
                        if (workflow.Nodes.find(item.ActiveNodeName) == null)
                        {
                            failedMessage = string.Format("流程实例（{0}）正处于节点{1}，新的工作流中没有该节点", process.Guid, item.ActiveNodeName);
                            return false;
                        }
                    }
                }
            }
            storage.deploy(workflow, last.Version);
            failedMessage = null;
            return true;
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

        /// <summary>
        /// A published workflow carries no group, so all of them are in the default group
        /// (ServiceFactory.DefaultWorkflowGroupId), each by its latest version; another group has none.
        /// </summary>
        public IList<Facade.IWorkflowInfo> QueryWorkflowInfosByGroup(string workflowEngineName, Guid workflowGroupId)
        {
            List<Facade.IWorkflowInfo> infos = new List<Facade.IWorkflowInfo>();
            if (workflowGroupId != ServiceFactory.DefaultWorkflowGroupId)
                return infos;
            Dictionary<string, com.miletra.dna.workflow.define.Workflow> latest = new Dictionary<string, com.miletra.dna.workflow.define.Workflow>();
            foreach (com.miletra.dna.workflow.define.Workflow workflow in GetWorkflowEngine(workflowEngineName).StorageManager.WorkflowStorage.AllWorkflows)
            {
                com.miletra.dna.workflow.define.Workflow known;
                if (!latest.TryGetValue(workflow.Guid, out known) || known.Version < workflow.Version)
                    latest[workflow.Guid] = workflow;
            }
            foreach (com.miletra.dna.workflow.define.Workflow workflow in latest.Values)
                infos.Add(new Facade.WorkflowInfo(workflow));
            return infos;
        }
    }
}
