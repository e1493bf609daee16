using System;
using System.Collections.Generic;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.engine.object_Renamed;

namespace CaltaFen.ROL.Workflow
{
    /// <summary>
    /// The server's process service (ServiceFactory.ProcessService, found by LateBindingManager):
    /// loads process instances through 100's WorkflowEngine.
    /// </summary>
    public class ProcessService : IProcessService
    {
        public ProcessInstance QueryProcess(string workflowEngineName, Guid processGuid)
        {
            return WorkflowEngine.getEngine(workflowEngineName).loadProcessInstance(processGuid.ToString());
        }

        public IList<ProcessInstance> QueryWorkflowProcesses(string workflowEngineName, Guid worflowGuid, IDictionary<string, string> processParameters)
        {
            throw new NotSupportedException("流程参数查询尚未接到工作流存储");
        }

        public IList<ProcessInstance> QueryWorkflowProcessesBy(string workflowEngineName, Guid worflowGuid, EnumProcessState processState, IDictionary<string, string> processParameters)
        {
            throw new NotSupportedException("流程参数查询尚未接到工作流存储");
        }

        public IList<Facade.IProcessInfo> QueryLivingProcesses(IDictionary<string, string> processParameters)
        {
            throw new NotSupportedException("流程参数查询尚未接到工作流存储");
        }

        public void DeleteProcessForAll(string workflowEngineName, List<Guid> processGuids)
        {
            throw new NotSupportedException("删除流程尚未接到工作流存储");
        }
    }
}
