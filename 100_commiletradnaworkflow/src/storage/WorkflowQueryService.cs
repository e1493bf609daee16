namespace com.miletra.dna.workflow.storage
{
	using System;

	using IList = System.Collections.IList;

	using WorkflowEngine = com.miletra.dna.workflow.engine.WorkflowEngine;
	using WorkflowEnv = com.miletra.dna.workflow.engine.WorkflowEnv;

	/// <summary>
	/// 流程查询
	/// 工作流查询服务接口
	/// </summary>
    public interface WorkflowQueryService : IWorkflowQuery, IProcessQuery, IWorkItemQuery
    {
		// 任务查询

        [CLSCompliant(false)]
        IList getUserWorkItems(string userGuid, int state, WorkflowEnv env);

        /// <summary>
        /// filter is placed into the query as given, so the caller must supply joins and quote
        /// string values.
        /// </summary>
        [CLSCompliant(false)]
        IList queryWorkItems(string filter, WorkflowEnv env);

        /// <summary>
        /// Same filter rules, limited to the given user.
        /// </summary>
        [CLSCompliant(false)]
        IList queryUserWorkItems(string filter, string userGuid, WorkflowEnv env);

        /// <summary>
        /// Items of one node in one workflow for the user, in the given state.
        /// </summary>
        [CLSCompliant(false)]
        IList getNodeWorkItems(string userGuid, string workflowGuid, string nodeName, int state, WorkflowEnv env);

		// 流程查询

        [CLSCompliant(false)]
        IList getInstances(string sponsorGuid, int state, WorkflowEnv env);

        /// <summary>
        /// filter has the same rules as in queryWorkItems.
        /// </summary>
        [CLSCompliant(false)]
        IList queryInstances(string filter, WorkflowEnv env);

		/// <summary>
		/// 打开用户可参与的任务查询 </summary>
		/// <param name="userGuid"> 用户guid </param>
		/// <param name="state"> 任务状态 </param>
		/// <returns> 流程查询 </returns>
        [CLSCompliant(false)]
        IWorkItemQuery openWorkItemQuery(string userGuid, int state, WorkflowEnv env);

		/// <summary>
		/// 通过参数过滤条件打开任务查询 </summary>
		/// <param name="filter"> 过滤条件, 字段由IProcessConstants类提供, 请注意自行提供关联条件与字符串值的引号 </param>
		/// <returns> 流程查询 </returns>
        [CLSCompliant(false)]
        IWorkItemQuery openWorkItemQuery(string filter, WorkflowEnv env);

		/// <summary>
		/// 通过参数过滤条件打开任务查询, 兼带用户指定条件 </summary>
		/// <param name="filter"> 过滤条件, 字段由IProcessConstants类提供, 请注意自行提供关联条件与字符串值的引号  </param>
		/// <param name="userGuid"> 用户guid </param>
		/// <returns> 任务查询 </returns>
        [CLSCompliant(false)]
        IWorkItemQuery openWorkItemQuery(string filter, string userGuid, WorkflowEnv env);

        /// <summary>
        /// Paged form of getNodeWorkItems.
        /// </summary>
        [CLSCompliant(false)]
        IWorkItemQuery openWorkItemQuery(string userGuid, string workflowGuid, string nodeName, int state, WorkflowEnv env);

		/// <summary>
		/// 按流程发起人默认条件和流程状态打开查询, 条件为空则查询全部流程数据 </summary>
		/// <param name="sponsorGuid"> 流程发起人的用户标识, 空值则不限该条件 </param>
		/// <param name="state"> 流程状态 </param>
		/// <returns> 流程查询 </returns>
        [CLSCompliant(false)]
        IProcessQuery openProcessQuery(string sponsorGuid, int state, WorkflowEnv env);

		/// <summary>
		/// 按条件查询查询结果
		/// </summary>
		/// <param name="filter"> 过滤条件, 字段由IProcessConstants类提供, 请注意自行提供关联条件与字符串值的引号 </param>
		/// <returns> 流程查询 </returns>
        [CLSCompliant(false)]
        IProcessQuery openProcessQuery(string filter, WorkflowEnv env);
    }
    public struct WorkflowQueryService_Fields{
        /// <summary>
        /// An int. Being static readonly rather than const, it never converts implicitly to
        /// the process state (EnumProcessState).
        /// </summary>
        public readonly static int ALL_STATE = 0;
    }
}
