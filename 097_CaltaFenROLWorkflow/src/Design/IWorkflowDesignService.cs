using System;
using com.miletra.dna.workflow.define;
using System.Collections.Generic;

namespace CaltaFen.ROL.Workflow.Design
{
    /// <summary>
    /// Saves, checks, opens and deletes workflow designs by guid; the name-based members are kept
    /// only as compile errors.
    /// </summary>
    public interface IWorkflowDesignService
    {
        /// <summary>
        /// 保存工作流设计
        /// </summary>
        /// <param name="workflow">工作流</param>
        void SaveDesign(com.miletra.dna.workflow.define.Workflow workflow);

        /// <summary>
        /// 保存工作流设计
        /// </summary>
        /// <param name="workflow">工作流</param>
        /// <param name="saveOp">保存操作</param>
        void SaveDesign(com.miletra.dna.workflow.define.Workflow workflow, out WorkflowDesignSaveOperation saveOp);

        /// <summary>
        /// 保存工作流设计到指定组下
        /// </summary>
        /// <param name="workflow">工作流</param>
        /// <param name="workflowGroupId">工作流组id</param>
        void SaveDesign(com.miletra.dna.workflow.define.Workflow workflow, Guid workflowGroupId);

        /// <summary>
        /// 保存工作流设计到指定组下
        /// </summary>
        /// <param name="workflow">工作流</param>
        /// <param name="workflowGroupId">工作流组id</param>
        /// <param name="saveOp">保存操作</param>
        void SaveDesign(com.miletra.dna.workflow.define.Workflow workflow, Guid workflowGroupId, out WorkflowDesignSaveOperation saveOp);

        /// <summary>
        /// 检查工序完整性（合法性、有效性...）
        /// </summary>
        /// <param name="workflow">工作流</param>
        /// <param name="errorMessages">错误信息列表</param>
        /// <returns>是否完整</returns>
        bool VerifyIntegrity(com.miletra.dna.workflow.define.Workflow workflow, out IList<string> errorMessages);

        /// <summary>
        /// 打开设计中的工作流（取最新版本）
        /// </summary>
        /// <param name="workflowGuid">工作流GUID</param>
        /// <returns>工作流</returns>
        com.miletra.dna.workflow.define.Workflow OpenDesignById(Guid workflowGuid);


        /// <summary>
        /// 打开设计中的工作流（取最新版本）
        /// </summary>
        /// <param name="workflowName">工作流名称</param>
        /// <returns>工作流</returns>
        [Obsolete("不再支持，请使用OpenDesignById(Guid workflowGuid)", true)]
        com.miletra.dna.workflow.define.Workflow OpenDesignByName(string workflowName);

        /// <summary>
        /// 删除工作流设计
        /// </summary>
        /// <param name="workflowGuid">工作流Guid</param>
        void DeleteDesignById(Guid workflowGuid);

        /// <summary>
        /// 查询组下面的所有工作流设计信息
        /// </summary>
        /// <param name="workflowGroupId">工作流组的GUID</param>
        /// <returns>工作流数组</returns>
        [Obsolete("不再支持，用GetDesingInfosByGroup(Guid workflowGroupId)代替", true)]
        IList<com.miletra.dna.workflow.define.Workflow> GetDesingsByGroup(Guid workflowGroupId);

        /// <summary>
        /// 查询组下面的所有工作流设计信息
        /// </summary>
        /// <param name="workflowGroupId">工作流组的GUID</param>
        /// <returns>工作流信息数组</returns>
        IList<Facade.IWorkflowInfo> GetDesingInfosByGroup(Guid workflowGroupId);
    }

    /// <summary>
    /// 工作流保存操作
    /// </summary>
    public enum WorkflowDesignSaveOperation : byte
    {
        /// <summary>
        /// 增加
        /// </summary>
        Add = 1,

        /// <summary>
        /// 更新
        /// </summary>
        Update = 2
    }
}
