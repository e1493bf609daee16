using System;
using com.miletra.dna.workflow.engine;
using System.Collections.Generic;
using com.miletra.dna.workflow.engine.object_Renamed;
namespace CaltaFen.ROL.Workflow
{
    /// <summary>
    /// Queries and deletes processes within a named workflow engine.
    /// </summary>
    public interface IProcessService
    {
        /// <summary>
        /// Finds a single process by its engine name and process guid.
        /// </summary>
        ProcessInstance QueryProcess(
            string workflowEngineName, Guid processGuid);

        /// <summary>
        /// 查询在一个工作流引擎中，某工作流的流程
        /// </summary>
        /// <param name="workflowEngineName">工作流引擎名</param>
        /// <param name="worflowGuid">工作流ID</param>
        /// <param name="processParameters">流程参数</param>
        /// <returns>流程列表</returns>
        IList<ProcessInstance> QueryWorkflowProcesses(string workflowEngineName, Guid worflowGuid,
            IDictionary<string, string> processParameters);

        /// <summary>
        /// 查询在一个工作流引擎中，某工作流的流程
        /// </summary>
        /// <param name="workflowEngineName">工作流引擎名</param>
        /// <param name="worflowGuid">工作流ID</param>
        /// <param name="processState">流程状态</param>
        /// <param name="processParameters">流程参数</param>
        /// <returns>流程列表</returns>
        IList<ProcessInstance> QueryWorkflowProcessesBy(string workflowEngineName, Guid worflowGuid,
            EnumProcessState processState, IDictionary<string, string> processParameters);

        /// <summary>
        /// 查询存活的工作流进程
        /// </summary>
        /// <param name="processParameters">流程参数</param>
        /// <returns>进程信息列表</returns>
        IList<Facade.IProcessInfo> QueryLivingProcesses(IDictionary<string, string> processParameters);


        /// <summary>
        /// 删除流程信息 同时会删除工作项 包括子流程，关联流程所有信息
        /// </summary>
        /// <param name="workflowEngineName">工作流引擎名</param>
        /// <param name="processGuids">流程编码集合</param>
        void DeleteProcessForAll(string workflowEngineName, List<Guid> processGuids);
    }
}
