using System;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine;
using System.Collections.Generic;
using com.miletra.dna.workflow.report;

namespace CaltaFen.ROL.Workflow
{
    /// <summary>
    /// Opens engines and deploys, replaces and opens published workflows, keyed by engine name.
    /// </summary>
    public interface IWorkflowEngineService
    {
        /// <summary>
        /// 取得工作流引擎
        /// </summary>
        /// <param name="workflowEngineName">工作流引擎名</param>
        /// <returns>工作流引擎</returns>
        WorkflowEngine GetWorkflowEngine(string workflowEngineName);

        /// <summary>
        /// 发布工作流
        /// </summary>
        /// <param name="workflowEngineName">工作流引擎名</param>
        /// <param name="workflow">工作流</param>
        void DeployWorkflow(string workflowEngineName, com.miletra.dna.workflow.define.Workflow workflow);

        /// <summary>
        /// 替换旧版本工作流
        /// </summary>
        /// <param name="workflowEngineName">工作流引擎名</param>
        /// <param name="workflow">新的工作流</param>
        /// <param name="failedMessage">失败信息</param>
        /// <returns>是否替换成功</returns>
        bool TryReplaceLastWorkflow(string workflowEngineName, com.miletra.dna.workflow.define.Workflow workflow, out string failedMessage);

        /// <summary>
        /// 打开发布的工作流
        /// </summary>
        /// <param name="workflowEngineName">工作流引擎名</param>
        /// <param name="workflowName">工作流名</param>
        /// <returns>发布的工作流</returns>
        [Obsolete("不再支持", true)]
        com.miletra.dna.workflow.define.Workflow OpenWorkflow(string workflowEngineName, string workflowName);

        /// <summary>
        /// 打开发布的工作流
        /// </summary>
        /// <param name="workflowEngineName">工作流引擎名</param>
        /// <param name="workflowName">工作流名</param>
        /// <param name="workflowVersion">工作流版本</param>
        /// <returns>发布的工作流</returns>
        [Obsolete("不再支持", true)]
        com.miletra.dna.workflow.define.Workflow OpenWorkflow(string workflowEngineName, string workflowName, long workflowVersion);

        /// <summary>
        /// 打开发布的工作流
        /// </summary>
        /// <param name="workflowEngineName">工作流引擎名</param>
        /// <param name="workflowGuid">工作流GUID</param>
        /// <returns>发布的工作流</returns>
        com.miletra.dna.workflow.define.Workflow OpenWorkflow(string workflowEngineName, Guid workflowGuid);

        /// <summary>
        /// 打开发布的工作流
        /// </summary>
        /// <param name="workflowEngineName">工作流引擎名</param>
        /// <param name="workflowGuid">工作流GUID</param>
        /// <param name="workflowVersion">工作流版本</param>
        /// <returns>发布的工作流</returns>
        com.miletra.dna.workflow.define.Workflow OpenWorkflow(string workflowEngineName, Guid workflowGuid, long workflowVersion);

        /// <summary>
        /// 查询工作流组内工作流信息列表（取各工作流最新版本）
        /// </summary>
        /// <param name="workflowEngineName">工作流引擎名</param>
        /// <param name="workflowGroupId">工作流组ID</param>
        /// <returns>工作流信息列表</returns>
        IList<Facade.IWorkflowInfo> QueryWorkflowInfosByGroup(string workflowEngineName, Guid workflowGroupId);
    }
}
