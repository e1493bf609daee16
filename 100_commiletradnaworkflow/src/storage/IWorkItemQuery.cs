using System;
using System.Collections;
using com.miletra.dna.workflow.common;
using NodeWorkItem = com.miletra.dna.workflow.engine.BaseWorkItem;
using SubProcess = com.miletra.dna.workflow.engine.Process;
using SubstanceProcess = com.miletra.dna.workflow.engine.Process;
using User = com.miletra.dna.workflow.orgauth.User;

namespace com.miletra.dna.workflow.storage
{
	/// <summary>
	/// Read-only contract for sub-processes, non-sub processes (SubstanceProcess) and node work
	/// items, inherited by WorkflowQueryService together with IProcessQuery. Single lookups return
	/// null when nothing is found. findPendingWorkItems and the two query overloads return arrays,
	/// while the paged methods return IList. The query overloads differ only in activityName versus
	/// activityId. A null second argument selects the string overload, since null cannot convert to
	/// int.
	/// 工作流任务查询
	/// </summary>
	public interface IWorkItemQuery
	{
		/// <summary>
		/// 设置分页时每页的记录数 </summary>
		/// <param name="value"> 每页的记录数 </param>
		int PageRecordCount { get; set; }

		/// <summary>
		/// Follows from TotalRecordCount and PageRecordCount.
		/// </summary>
		int PageCount { get; }

		int TotalRecordCount { get; }

		/// <summary>
		/// Returns the items on page pageIndex.
		/// </summary>
		IList loadPage(int pageIndex);

        /// <summary>
        /// 查找指定的子流程实例。
        /// </summary>
        /// <param name="id">子流程实例ID.</param>
        /// <returns>返回指定的子流程实例。如果未找到相应的子流程实例则返回null。
        /// </returns>
		SubProcess findSubProcessById(int id);

        /// <summary>
        /// 查找指定的子流程实例。
        /// </summary>
        /// <param name="guid">子流程实例GUID</param>
        /// <returns>返回指定的子流程实例。如果未找到相应的子流程实例则返回null。
        /// </returns>
		SubProcess findSubProcessByGuid(String guid);

        /// <summary>
        /// 根据迟滞事件标识查找流程实例
        /// </summary>
        /// <param name="hysteresisRecordID">迟滞事件标识</param>
        /// <returns>返回指定的流程实例</returns>
		SubProcess findSubProcessByHysteresisRecordID(int hysteresisRecordID);

        /// <summary>
        /// 根据迟滞事件标识查找流程实例
        /// </summary>
        /// <param name="hysteresisRecordGuid">迟滞事件标识</param>
        /// <returns>返回指定的流程实例</returns>
		SubProcess findSubProcessByHysteresisRecordGuid(string hysteresisRecordGuid);

        /// <summary>
        /// 查找指定的非子流程实例。
        /// </summary>
        /// <param name="id">非子流程实例ID.</param>
        /// <returns>返回指定的非子流程实例。如果未找到相应的非子流程实例则返回null。
        /// </returns>
		SubstanceProcess findSubstanceProcessById(int id);

        /// <summary>
        /// 查找指定的非子流程实例。
        /// </summary>
        /// <param name="guid">非子流程实例GUID</param>
        /// <returns>返回指定的非子流程实例。如果未找到相应的非子流程实例则返回null。
        /// </returns>
		SubstanceProcess findSubstanceProcessByGuid(String guid);

        /// <summary>
        /// 根据迟滞事件标识查找非子流程实例
        /// </summary>
        /// <param name="hysteresisRecordID">迟滞事件标识</param>
        /// <returns>返回指定的流程实例</returns>
		SubstanceProcess findSubstanceProcessByHysteresisRecordID(int hysteresisRecordID);

        /// <summary>
        /// 根据迟滞事件标识查找非子流程实例
        /// </summary>
        /// <param name="hysteresisRecordGuid">迟滞事件标识</param>
        /// <returns>返回指定的流程实例</returns>
		SubstanceProcess findSubstanceProcessByHysteresisRecordGuid(string hysteresisRecordGuid);

        /// <summary>
        /// 根据工作项ID查询工作项对象
        /// </summary>
        /// <param name="id">工作项ID</param>
        /// <returns>返回指定的节点工作项对象，或返回null</returns>
		NodeWorkItem findWorkItemById(int id);

        /// <summary>
        /// 根据工作项GUID查询工作项对象
        /// </summary>
        /// <param name="guid">工作项GUID</param>
        /// <returns>返回指定的节点工作项对象，或返回null</returns>
		NodeWorkItem findWorkItemByGuid(String guid);

        /// <summary>
        /// 根据迟滞事件查找对应的工作项
        /// </summary>
        /// <param name="hysteresisRecordID">迟滞事件ID</param>
        /// <returns>返回指定的工作项，或返回null</returns>
		NodeWorkItem findWorkItemByHysteresisRecordId(int hysteresisRecordID);

        /// <summary>
        /// 根据迟滞事件查找对应的工作项
        /// </summary>
        /// <param name="hysteresisRecordGuid">迟滞事件GUID</param>
        /// <returns>返回指定的工作项，或返回null</returns>
		NodeWorkItem findWorkItemByHysteresisRecordGuid(string hysteresisRecordGuid);

        /// <summary>
        /// 根据条件查找未提交工作项列表
        /// </summary>
        /// <param name="userParticipant">审批人或施加事件或开启事件工作项的执行用户</param>
        /// <returns>返回指定的节点工作项列表，没有记录，返回空列表</returns>
		NodeWorkItem[] findPendingWorkItems(User userParticipant);

        /// <summary>
        /// 根据条件查询工作项
        /// </summary>
        /// <param name="processId">流程实例ID</param>
        /// <param name="activityName">节点工作项对应的节点的名称</param>
        /// <param name="beforeState">查询之前的工作项状态</param>
        /// <param name="afterState">查询之后的工作项状态</param>
        /// <param name="performer">执行工作项的用户</param>
        /// <returns>返回指定的节点工作项列表，没有记录，返回空列表</returns>
		NodeWorkItem[] query(int processId, string activityName, string beforeState, string afterState, User performer);

        /// <summary>
        /// 根据条件查询工作项
        /// </summary>
        /// <param name="processId">流程实例ID</param>
        /// <param name="activityId">节点工作项对应的节点的ID</param>
        /// <param name="beforeState">查询之前的工作项状态</param>
        /// <param name="afterState">查询之后的工作项状态</param>
        /// <param name="performer">执行工作项的用户</param>
        /// <returns>返回指定的节点工作项列表，没有记录，返回空列表</returns>
		NodeWorkItem[] query(int processId, int activityId, string beforeState, string afterState, User performer);

        /// <summary>
        /// 分页查询所有的子流程实例
        /// </summary>
        /// <param name="pageIndex">查询的子流程实例所在的页码.若参数小于0或大于总页数，返回空列表。</param>
        /// <param name="pageSize">分页查询的每页大小</param>
        /// <returns>返回指定的子流程实例列表</returns>
		IList querySubProcess(int pageIndex, int pageSize);

        /// <summary>
        /// 分页查询所有的子流程实例
        /// </summary>
        /// <param name="pageIndex">查询的子流程实例所在的页码</param>
        /// <param name="pageSize">分页查询的每页大小</param>
        /// <param name="nvps">排序条件</param>
        /// <returns>返回指定的子流程实例列表</returns>
		IList querySubProcess(int pageIndex, int pageSize, IList nvps);

        /// <summary>
        /// 分页查询所有的非子流程实例
        /// </summary>
        /// <param name="pageIndex">查询的非子流程实例所在的页码</param>
        /// <param name="pageSize">分页查询的每页大小</param>
        /// <returns>返回指定的非子流程实例列表</returns>
		IList querySubstanceProcess(int pageIndex, int pageSize);

        /// <summary>
        /// 分页查询所有的非子流程实例
        /// </summary>
        /// <param name="pageIndex">查询的非子流程实例所在的页码</param>
        /// <param name="pageSize">分页查询的每页大小</param>
        /// <param name="nvps">排序条件</param>
        /// <returns>返回指定的非子流程实例列表</returns>
		IList querySubstanceProcess(int pageIndex, int pageSize, IList nvps);

        /// <summary>
        /// 根据<tt>WorkItemQueryParamHandler</tt>获取总页数
        /// </summary>
        /// <param name="param">查询条件处理</param>
        /// <returns>返回指定的流程实例分页总页数</returns>
		int QueryForPaginationCount(NodeWorkItemQueryParamHandler param);

        /// <summary>
        /// 根据<tt>NodeWorkItemQueryParam</tt>获取每页的数据
        /// </summary>
        /// <param name="param">查询条件处理</param>
        /// <returns>返回指定的节点工作项列表</returns>
		IList QueryForPagination(NodeWorkItemQueryParamHandler param);
	}
	/// <summary>
	/// Same layout as IProcessQuery_Fields: a static readonly value read at run time, because the
	/// interface cannot hold it.
	/// </summary>
	public struct IWorkItemQuery_Fields{
        /// <summary>
        /// -1, kept separately from IProcessQuery_Fields.ALLPAGE_INDEX.
        /// </summary>
        public readonly static int ALLPAGE_INDEX = -1;
    }
}
