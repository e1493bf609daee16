using System;
using System.Collections;
using com.miletra.dna.workflow.common;
using com.miletra.dna.workflow.log;
using EnumProcessState = com.miletra.dna.workflow.engine.EnumProcessState;
using Process = com.miletra.dna.workflow.engine.Process;

namespace com.miletra.dna.workflow.storage
{
	/// <summary>
	/// 工作流流程查询
	/// </summary>
	public interface IProcessQuery
	{
		/// <summary>
		/// PageCount depends on the records per page set here.
		/// </summary>
		int PageRecordCount { get; set; }

		int PageCount { get; }

		int TotalRecordCount { get; }

		/// <summary>
		/// Returns the records on page pageIndex.
		/// </summary>
		IList loadPage(int pageIndex);

        /// <summary>
        /// 查找指定的流程实例。
        /// </summary>
        /// <param name="id">流程实例ID.</param>
        /// <returns>
        /// 返回指定的流程实例。如果未找到相应的流程实例则返回null。
        /// </returns>
		Process findByID(int id);

        /// <summary>
        /// 查找指定的流程实例。
        /// </summary>
        /// <param name="guid">流程实例GUID.</param>
        /// <returns>返回指定的流程实例。如果未找到相应的流程实例则返回null。
        /// </returns>
		Process findByGuid(String guid);

        /// <summary>
        /// 查找指定的流程实例状态。
        /// </summary>
        /// <param name="id">流程实例ID.</param>
        /// <returns>返回指定的流程实例状态。如果未找到相应的流程实例则返回null。
        /// </returns>
		EnumProcessState getProcessStatus(int id);

        /// <summary>
        /// 根据流程名称查找流程实例
        /// <para>若流程名称为null或者空串，返回空列表。若没有流程实例，返回空列表。
        /// </para>
        /// </summary>
        /// <param name="workflowName">流程名称</param>
        /// <returns>返回指定的流程实例列表。</returns>
		IList query(string workflowName);

        /// <summary>
        /// 根据名称下载流程附件
        /// </summary>
        /// <param name="processId">流程实例ID</param>
        /// <param name="name">附件名称</param>
        /// <returns></returns>
		byte[] downloadProcess(int processId, string name);

        /// <summary>
        /// 根据工作项标识查找流程实例
        /// </summary>
        /// <param name="workItemID">工作项ID</param>
        /// <returns>返回指定的流程实例</returns>
		Process findByWorkItemID(int workItemID);

        /// <summary>
        /// 根据工作项标识查找流程实例
        /// </summary>
        /// <param name="workItemGuid">工作项GUID</param>
        /// <returns>返回指定的流程实例</returns>
		Process findByWorkItemGuid(string workItemGuid);

        /// <summary>
        /// 根据迟滞事件标识查找流程实例
        /// </summary>
        /// <param name="hysteresisRecordID">迟滞事件标识</param>
        /// <returns>返回指定的流程实例</returns>
		Process findByHysteresisRecordID(int hysteresisRecordID);

        /// <summary>
        /// 根据迟滞事件标识查找流程实例
        /// </summary>
        /// <param name="hysteresisRecordGuid">迟滞事件标识</param>
        /// <returns>返回指定的流程实例</returns>
		Process findByHysteresisRecordGuid(string hysteresisRecordGuid);

        /// <summary>
        /// 根据流程类型查找流程实例
        /// <para>若流程类型名称为null或者空串，返回空列表。若没有流程实例，返回空列表。
        /// </para>
        /// </summary>
        /// <param name="workflowName">流程名称</param>
        /// <param name="type">流程类型</param>
        /// <returns>返回指定的流程实例列表。</returns>
		IList query(string workflowName, int type);

        /// <summary>
        /// 根据流程实例状态查找流程实例
        /// <para>若流程名称为null或者空串，返回空列表。若没有流程实例，返回空列表。
        /// </para>
        /// </summary>
        /// <param name="workflowName">流程名称</param>
        /// <param name="state">流程实例状态(运行prePublish,postPublish,prePublish,postPublish,preLaunch, postRunning, postFinish, postTerminate)</param>
        /// <returns>返回指定的流程实例列表。</returns>
		IList query(string workflowName, EnumProcessState state);



        /// <summary>
        /// 根据流程实例状态查询流程实例
        /// </summary>
        /// <param name="state">流程实例状态。若流程实例状态值IProcessQuery.ALL_STATUS, prePublish, preLaunch,postRunning, postFinish, postTerminate，返回空值</param>
        /// <param name="strict"></param>
        /// <returns>返回指定的流程实例列表。状态参数值错误，返回空列表。</returns>
		IList query(EnumProcessState state, bool strict);

        /// <summary>
        /// 根据流程实例状态、流程实例类型查找流程实例
        /// </summary>
        /// <param name="state">流程实例状态。若流程实例状态值IProcessQuery.ALL_STATUS, prePublish, preLaunch,postRunning, postFinish, postTerminate，返回空值</param>
        /// <param name="type">流程实例类型</param>
        /// <returns>返回指定的流程实例列表。状态参数值错误，返回空列表。</returns>
		IList query(EnumProcessState state, int type);

        /// <summary>
        /// 分页查询所有的流程实例列表
        /// </summary>
        /// <param name="pageIndex">查询的流程实例所在的页码.若参数小于0或大于总页数，返回空列表。</param>
        /// <param name="pageSize">分页查询的每页大小</param>
        /// <returns>返回指定的流程实例列表</returns>
		IList query(int pageIndex, int pageSize);

        /// <summary>
        /// 分页查询所有的流程实例列表
        /// </summary>
        /// <param name="pageIndex">查询的流程实例所在的页码</param>
        /// <param name="pageSize">分页查询的每页大小</param>
        /// <param name="nvps">排序条件</param>
        /// <returns>返回指定的流程实例列表</returns>
		IList query(int pageIndex, int pageSize, IList nvps);

        /// <summary>
        /// 分页查询某流程名称的流程实例列表
        /// <para>若流程名称为null或者空串，返回空列表。若pageIndex参数小于0或大于总页数，返回空列表。
        /// </para>
        /// </summary>
        /// <param name="workflowName">流程名称</param>
        /// <param name="pageIndex">查询的流程实例所在的页码</param>
        /// <param name="pageSize">分页查询的每页大小</param>
        /// <returns>返回指定的流程实例列表</returns>
		IList query(string workflowName, int pageIndex, int pageSize);

        /// <summary>
        /// 分页查询某流程名称的流程实例列表
        /// <para>若流程名称为null或者空串，返回空列表。若pageIndex参数小于0或大于总页数，返回空列表。
        /// </para>
        /// </summary>
        /// <param name="workflowName">流程名称</param>
        /// <param name="pageIndex">查询的流程实例所在的页码</param>
        /// <param name="pageSize">分页查询的每页大小</param>
        /// <param name="nvps">排序条件</param>
        /// <returns>返回指定的流程实例列表</returns>
		IList query(string workflowName, int pageIndex, int pageSize, IList nvps);

        /// <summary>
        /// 分页查询某流程名称且指定流程类型的流程实例列表。
        /// <para>若流程名称为null或者空串，返回空列表。若pageIndex参数小于0或大于总页数，返回空列表。
        /// </para>
        /// </summary>
        /// <param name="workflowName">流程名称</param>
        /// <param name="type">流程类型</param>
        /// <param name="pageIndex">查询的流程实例所在的页码</param>
        /// <param name="pageSize">分页查询的每页大小</param>
        /// <returns>返回指定的流程实例列表</returns>
		IList query(string workflowName, int type, int pageIndex, int pageSize);

        /// <summary>
        /// 分页查询某流程名称且指定流程类型的流程实例列表。
        /// <para>若流程名称为null或者空串，返回空列表。若pageIndex参数小于0或大于总页数，返回空列表。
        /// </para>
        /// </summary>
        /// <param name="workflowName">流程名称</param>
        /// <param name="type">流程类型</param>
        /// <param name="pageIndex">查询的流程实例所在的页码</param>
        /// <param name="pageSize">分页查询的每页大小</param>
        /// <param name="nvps">排序条件</param>
        /// <returns>返回指定的流程实例列表</returns>
		IList query(string workflowName, int type, int pageIndex, int pageSize, IList nvps);

        /// <summary>
        /// 分页查询指定流程实例状态的流程实例列表。
        /// <para>若流程名称为null或者空串，返回空列表。若pageIndex参数小于0或大于总页数，返回空列表。
        /// </para>
        /// </summary>
        /// <param name="workflowName">流程名称</param>
        /// <param name="state">流程实例状态(运行prePublish,postPublish,prePublish,postPublish,preLaunch, postRunning, postFinish, postTerminate)</param>
        /// <param name="pageIndex">查询的流程实例所在的页码</param>
        /// <param name="pageSize">分页查询的每页大小</param>
        /// <returns>返回指定的流程实例列表</returns>
		IList query(string workflowName, EnumProcessState state, int pageIndex, int pageSize);

        /// <summary>
        /// 分页查询指定流程实例状态的流程实例列表。
        /// <para>若流程名称为null或者空串，返回空列表。若pageIndex参数小于0或大于总页数，返回空列表。
        /// </para>
        /// </summary>
        /// <param name="workflowName">流程名称</param>
        /// <param name="state">流程实例状态(运行prePublish,postPublish,prePublish,postPublish,preLaunch, postRunning, postFinish, postTerminate)</param>
        /// <param name="pageIndex">查询的流程实例所在的页码</param>
        /// <param name="pageSize">分页查询的每页大小</param>
        /// <param name="nvps">排序条件</param>
        /// <returns>返回指定的流程实例列表</returns>
		IList query(string workflowName, EnumProcessState state, int pageIndex, int pageSize, IList nvps);

        /// <summary>
        /// 分页查询指定流程实例状态的流程实例列表。
        /// <para>若pageIndex参数小于0或大于总页数，返回空列表。或者状态参数值错误，返回空列表。
        /// </para>
        /// </summary>
        /// <param name="state">流程实例状态。若流程实例状态值IProcessQuery.ALL_STATUS, prePublish, preLaunch,postRunning, postFinish, postTerminate，返回空值</param>
        /// <param name="pageIndex">查询的流程实例所在的页码</param>
        /// <param name="pageSize">分页查询的每页大小</param>
        /// <returns>返回指定的流程实例列表</returns>
		IList query(EnumProcessState state, int pageIndex, int pageSize);

        /// <summary>
        /// 分页查询指定流程实例状态的流程实例列表。
        /// <para>若pageIndex参数小于0或大于总页数，返回空列表。或者状态参数值错误，返回空列表。
        /// </para>
        /// </summary>
        /// <param name="state">流程实例状态。若流程实例状态值IProcessQuery.ALL_STATUS, prePublish, preLaunch,postRunning, postFinish, postTerminate，返回空值</param>
        /// <param name="pageIndex">查询的流程实例所在的页码</param>
        /// <param name="pageSize">分页查询的每页大小</param>
        /// <param name="nvps">排序条件</param>
        /// <returns>返回指定的流程实例列表</returns>
		IList query(EnumProcessState state, int pageIndex, int pageSize, IList nvps);

        /// <summary>
        /// 分页查询指定流程实例状态的流程实例列表。
        /// <para>若pageIndex参数小于0或大于总页数，返回空列表。或者状态参数值错误，返回空列表。
        /// </para>
        /// </summary>
        /// <param name="state">流程实例状态。若流程实例状态值IProcessQuery.ALL_STATUS, prePublish, preLaunch,postRunning, postFinish, postTerminate，返回空值</param>
        /// <param name="strict"></param>
        /// <param name="pageIndex">查询的流程实例所在的页码</param>
        /// <param name="pageSize">分页查询的每页大小</param>
        /// <returns>返回指定的流程实例列表</returns>
		IList query(EnumProcessState state, bool strict, int pageIndex, int pageSize);

        /// <summary>
        /// 分页查询指定流程类型状态为 POSTRUNNING的流程实例列表
        /// <para>若流程名称为null或者空串，返回空列表。若pageIndex参数小于0或大于总页数，返回空列表。
        /// </para>
        /// </summary>
        /// <param name="type">流程类型</param>
        /// <param name="pageIndex">查询的流程实例所在的页码</param>
        /// <param name="pageSize">分页查询的每页大小</param>
        /// <returns>返回指定的流程实例列表</returns>
		IList query(int type, int pageIndex, int pageSize);

        /// <summary>
        /// 分页查询指定流程类型状态为 POSTRUNNING的流程实例列表
        /// <para>若流程名称为null或者空串，返回空列表。若pageIndex参数小于0或大于总页数，返回空列表。
        /// </para>
        /// </summary>
        /// <param name="type">流程类型</param>
        /// <param name="pageIndex">查询的流程实例所在的页码</param>
        /// <param name="pageSize">分页查询的每页大小</param>
        /// <param name="nvps">排序条件</param>
        /// <returns>返回指定的流程实例列表</returns>
		IList query(int type, int pageIndex, int pageSize, IList nvps);

        /// <summary>
        /// 分页查询指定流程类型且指定状态的流程实例列表
        /// <para>若流程名称为null或者空串，返回空列表。若pageIndex参数小于0或大于总页数，返回空列表。或者状态参数值错误，返回空列表。
        /// </para>
        /// </summary>
        /// <param name="type">流程类型</param>
        /// <param name="state">流程实例状态。若流程实例状态值IProcessQuery.ALL_STATUS, prePublish, preLaunch,postRunning, postFinish, postTerminate，返回空值</param>
        /// <param name="pageIndex">查询的流程实例所在的页码</param>
        /// <param name="pageSize">分页查询的每页大小</param>
        /// <returns>返回指定的流程实例列表</returns>
		IList query(int type, EnumProcessState state, int pageIndex, int pageSize);

        /// <summary>
        /// 分页查询指定流程类型且指定状态的流程实例列表
        /// <para>若流程名称为null或者空串，返回空列表。若pageIndex参数小于0或大于总页数，返回空列表。或者状态参数值错误，返回空列表。
        /// </para>
        /// </summary>
        /// <param name="type">流程类型</param>
        /// <param name="state">流程实例状态。若流程实例状态值IProcessQuery.ALL_STATUS, prePublish, preLaunch,postRunning, postFinish, postTerminate，返回空值</param>
        /// <param name="pageIndex">查询的流程实例所在的页码</param>
        /// <param name="pageSize">分页查询的每页大小</param>
        /// <param name="nvps">排序条件</param>
        /// <returns>返回指定的流程实例列表</returns>
		IList query(int type, EnumProcessState state, int pageIndex, int pageSize, IList nvps);

        /// <summary>
        /// 根据用户获取所有流程总数
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <returns>返回指定用户相应的流程实例总数</returns>

		int CountFinishedProcess(int userID);

        /// <summary>
        /// 根据用户查询流程实例列表
        /// </summary>
        /// <param name="userID">用户id</param>
        /// <param name="start">每一页流程开始处</param>
        /// <param name="pageSize">页大小</param>
        /// <returns>指定用户指定页的的流程实例列表</returns>
		IList QueryFinishedByUser(int userID, int start, int pageSize);

        /// <summary>
        /// 根据用户获取所有结束的流程总数
        /// </summary>
        /// <param name="userID">用户id</param>
        /// <returns>指定用户的已结束的流程实例总数</returns>
		int CountFinishByUser(int userID);

        /// <summary>
        /// 根据用户获取指定页的结束的流程实例列表
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="start">每一页流程开始处</param>
        /// <param name="pageSize">分页查询的每页大小</param>
        /// <returns>指定用户指定页的的流程实例列表</returns>
		IList QueryFinishByUser(int userID, int start, int pageSize);

        /// <summary>
        /// 根据<tt>WorkItemQueryParamHandler</tt>获取总页数
        /// </summary>
        /// <param name="param">查询条件处理</param>
        /// <returns>返回指定的流程实例分页总页数</returns>
		int QueryForPaginationCount(ProcessQueryParamHandler param);

        /// <summary>
        /// 根据<tt>WorkflowProcessQueryParam</tt>获取每页的数据
        /// </summary>
        /// <param name="param">查询条件处理</param>
        /// <returns>返回指定的流程实例列表</returns>
		IList QueryForPagination(ProcessQueryParamHandler param);
	}
	/// <summary>
	/// Holds the constants for the interface, because interfaces on this framework cannot declare
	/// fields. The fields are static readonly rather than const, so callers read the value from
	/// this assembly at run time instead of compiling it in. The struct has no instance state.
	/// </summary>
	public struct IProcessQuery_Fields{
        /// <summary>
        /// -1, equal to IWorkItemQuery_Fields.ALLPAGE_INDEX. The two are separate fields, so
        /// changing one leaves the other as it is.
        /// </summary>
        public readonly static int ALLPAGE_INDEX = -1;
    }
}
