using System;
using com.miletra.dna.workflow.engine;
using System.Collections.Generic;
using com.miletra.dna.workflow.engine.object_Renamed;


namespace CaltaFen.ROL.Workflow
{
    /// <summary>
    /// 工作项服务
    /// </summary>
    public interface IWorkItemService
    {
        /// <summary>
        /// 所有处于活动状态的工作项
        /// </summary>
        /// <param name="workflowEngineName">工作流引擎名</param>
        /// <returns>处于活动状态的工作项列表</returns>
        IList<WorkItem> AllActiveWorkItems(string workflowEngineName);

        /// <summary>
        /// 工作流引擎的所有活动工作项
        /// </summary>
        /// <param name="workflowEngineName">工作流引擎名</param>
        /// <param name="processesWithParameters">活动工作项工作流的进程以及进程参数</param>
        /// <returns>活动工作项列表</returns>
        IList<WorkItem> AllActiveWorkItems(string workflowEngineName,
            out IList<KeyValuePair<ProcessInstance, IDictionary<string, string>>> processesWithParameters);

        /// <summary>
        /// 查询工作项
        /// </summary>
        /// <param name="workflowEngineName">工作流引擎名</param>
        /// <param name="workItemGuid">工作项guid</param>
        /// <returns>工作项</returns>
        WorkItem QueryWorkItem(string workflowEngineName, string workItemGuid);


        /// <summary>
        /// 查询某用户待办的任务
        /// </summary>
        /// <param name="workflowEngineName">工作流引擎名</param>
        /// <param name="userName">用户名</param>
        /// <returns>用户待办的任务列表</returns>
        IList<WorkItem> QueryActiveWorkItemsBy(string workflowEngineName, string userName);


        /// <summary>
        /// 查询某用户待办的任务
        /// </summary>
        /// <param name="workflowEngineName">工作流引擎名</param>
        /// <param name="userName">用户名</param>
        /// <param name="processesWithParameters">工作项工作流的进程以及进程参数</param>
        /// <returns>用户待办的任务列表</returns>
        IList<WorkItem> QueryActiveWorkItemsBy(string workflowEngineName, string userName,
                                                                           out IList
                                                                               <
                                                                               KeyValuePair
                                                                               <ProcessInstance,
                                                                               IDictionary<
                                                                               string,
                                                                               string>>>
                                                                               processesWithParameters);


        /// <summary>
        /// 查询某用户待办的任务
        /// </summary>
        /// <param name="workflowEngineName">工作流引擎名</param>
        /// <param name="userName">用户名</param>
        /// <param name="processParameters">流程参数</param>
        /// <returns>用户待办的任务列表</returns>
        IList<WorkItem> QueryActiveWorkItemsBy(string workflowEngineName, string userName, IDictionary<string, string> processParameters);


        /// <summary>
        /// 查询某用户待办的任务
        /// </summary>
        /// <param name="workflowEngineName">工作流引擎名</param>
        /// <param name="userName">用户名</param>
        /// <param name="processParameters">流程参数</param>
        /// <param name="processesWithParameters">工作项工作流的进程以及进程参数</param>
        /// <returns>用户待办的任务列表</returns>
        IList<WorkItem> QueryActiveWorkItemsBy(string workflowEngineName, string userName, IDictionary<string, string> processParameters, out IList<KeyValuePair<ProcessInstance, IDictionary<string, string>>> processesWithParameters);

        /// <summary>
        /// 已办工作项
        /// </summary>
        /// <param name="workflowEngineName">工作流引擎名</param>
        /// <param name="userName">用户名</param>
        /// <param name="processParameters">流程参数</param>
        /// <returns>用户已办的任务列表</returns>
        IList<WorkItem> QueryCompletedWorkItemsBy(string workflowEngineName, string userName, IDictionary<string, string> processParameters);

        /// <summary>
        /// 查询某用户在某环节下待办的任务
        /// </summary>
        /// <param name="workflowEngineName">工作流引擎名</param>
        /// <param name="userName">用户名</param>
        /// <param name="nodeName">环节名</param>
        /// <param name="processParameters">流程参数</param>
        /// <returns>用户待办的任务列表</returns>
        IList<WorkItem> QueryActiveWorkItemsBy(string workflowEngineName, string userName, string nodeName, 
            IDictionary<string, string> processParameters);

        /// <summary>
        /// 查询某工作流的工作项
        /// </summary>
        /// <param name="workflowEngineName">工作流引擎名</param>
        /// <param name="workflowGuid">工作流guid</param>
        /// <param name="processParameters">流程参数</param>
        /// <returns>工作流的的任务列表</returns>
        IList<WorkItem> QueryWorkflowWorkItems(string workflowEngineName, Guid workflowGuid, IDictionary<string, string> processParameters);

        /// <summary>
        /// 查询某流程的工作项
        /// </summary>
        /// <param name="workflowEngineName">工作流引擎名</param>
        /// <param name="processGuid">流程guid</param>
        /// <returns>流程的工作项</returns>
        IList<WorkItem> QueryProcessWorkItems(string workflowEngineName, Guid processGuid);
        /// <summary>
        /// 查询某流程某种状态的工作项
        /// </summary>
        /// <param name="workflowEngineName">工作流引擎名</param>
        /// <param name="processGuid">流程guid</param>
        /// <param name="workItemState">工作项状态</param>
        /// <returns>流程的工作项</returns>
        IList<WorkItem> QueryProcessWorkItems(string workflowEngineName, Guid processGuid, EnumWorkItemState workItemState);

        /// <summary>
        /// 根据工作项GUID重新检查工作项的参与者
        /// </summary>
        /// <param name="workflowEngineName">工作流引擎名</param>
        /// <param name="workItemGuid">工作项的GUID</param>
        /// <param name="failedMsg">报告检查结果(如为null或空,则表示检查通过)</param>
        /// <returns>检查是否通过</returns>
        bool RefreshWorkItemParticipants(string workflowEngineName, Guid workItemGuid, out string failedMsg);


        /// <summary>
        /// 根据工作项重新检查工作项的参与者
        /// </summary>
        /// <param name="workItem">工作项</param>
        /// <param name="failedMsg">报告检查结果(如为null或空,则表示检查通过)</param>
        /// <returns>检查是否通过</returns>
        bool RefreshWorkItemParticipants(WorkItem workItem, out string failedMsg);

        /// <summary>
        /// 根据流程重新检查流程下所有工作项的参与者
        /// </summary>
        /// <param name="workflowEngineName">工作流引擎名</param>
        /// <param name="processGuid">流程的GUID</param>
        /// <param name="failedMsg">报告检查结果(如为null或空,则表示检查通过)</param>
        /// <returns>检查是否通过</returns>
        bool RefreshXWorkItemsParticipantsOfProcess(string workflowEngineName, Guid processGuid, out string failedMsg);

    }
}
