/*
 * Records and reads the reporting state of entities and their forms. Upload, confirm and reject
 * requests become InsertRecord rows written through DataStateRecordDao, and state queries read
 * DataStateDao or StatisticDao. Every public write goes through one of four private workers
 * (Operate, OperateEntities, OperateForms, OperateEntitiesAndForms) or through the recursive tree
 * walks that OperateAll uses. Each worker first asks JudgeUploadType whether an entity reports
 * wholly, per form, or both. That answer decides whether rows use form ID 0 for the entity, real
 * form IDs, or both, and one group tag stamps all rows written by a single operation.
 */
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState.Dao;
using CaltaFen.ROL.DataState.Type;
using CaltaFen.ROL.DataState.UploadFlowJudger;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.StaticNames;
using com.miletra.util;
using com.miletra.authority;
using com.miletra.dna.core.type;
using com.miletra.dna.core.def.query;
using com.miletra.dna.core.spi.def;
using com.miletra.dna.core.da;
using com.miletra.dna.core.spi.application;
using com.miletra.dna.core;
using com.miletra.expression.common;
using com.miletra.expression.spi;
using com.miletra.expression;
using CaltaFen.ROL.DataState;


namespace CaltaFen.ROL.DataState.DataUploadManageImpl
{
	/// <summary>
	/// 实现数据三种上传方式下的上传
	/// </summary>
	internal class DataUploadImpl : IDataUpload
	{
        /// <summary>
        /// Both DAO caches start empty with room for one database type and are filled lazily by the
        /// DataStateDao and DataStateRecordDao properties. The StatisticDao is created once here
        /// and, unlike the other two, is not keyed by database type, so every database type shares
        /// it.
        /// </summary>
        internal DataUploadImpl()
        {
			this._dataStateDaos = new Dictionary<DatabaseType, DataStateDao>(1);
			this._dataStateRecordDaos = new Dictionary<DatabaseType, DataStateRecordDao>(1);
			this._statisticDao = new StatisticDao();
		}

        /// <summary>
        /// 根据上下文生成的数据状态访问对象
        /// </summary>
        private DataStateDao DataStateDao
        {
            get
            {
                // The cache key comes from the ambient AppUtils.CurrentContext, not from the
                // IContext passed to the public methods. The DAO is therefore chosen by whatever
                // context is current when the property is read.
                var databaseType = AppUtils.CurrentContext.Dao.DatabaseType;
				var ret = null as DataStateDao;

				// The first lookup runs without the lock, and only a miss takes _lockObj. The
				// second lookup inside the lock stops two threads that both missed from each
				// building a DAO; otherwise the second Dictionary.Add would throw on the duplicate
				// key.
				if (!this._dataStateDaos.TryGetValue(databaseType, out ret))
				{
					lock (this._lockObj)
					{
                        if (!this._dataStateDaos.TryGetValue(databaseType, out ret))
                        {
							// The DAO is built from the current context's Dao and reused for every
							// later call with the same database type. Whichever context reaches
							// this point first supplies the instance.
							ret = new DataStateDao(AppUtils.CurrentContext.Dao);
							this._dataStateDaos.Add(databaseType, ret);
						}
					}
				}

                return ret;
            }
        }

        /// <summary>
        /// 根据上下文生成的三种上传方式数据状态变更记录访问对象
        /// </summary>
        private DataStateRecordDao DataStateRecordDao
        {
            get
            {
				// Uses the same lazy, double-checked creation as DataStateDao and shares the same
				// _lockObj. While one of the two DAOs is being created, creation of the other
				// waits.
				var databaseType = AppUtils.CurrentContext.Dao.DatabaseType;
				var ret = null as DataStateRecordDao;

				if (!this._dataStateRecordDaos.TryGetValue(databaseType, out ret))
				{
					lock (this._lockObj)
					{
						if (!this._dataStateRecordDaos.TryGetValue(databaseType, out ret))
						{
							ret = new DataStateRecordDao(AppUtils.CurrentContext.Dao);
							this._dataStateRecordDaos.Add(databaseType, ret);
						}
					}
				}

				return ret;
			}
        }

		#region IDataUpload 成员

		/// <summary>
		/// 根据dataKeyInfo上传一个实体
		/// </summary>
		/// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="formid">表单ID</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="datakeyinfo">单位主代码</param>
		/// <param name="checkState">校验状态</param>
		/// <param name="uploadInOrder">当全套表上传方式时,是否按照上传阶段顺序执行上传</param>
		public void Upload(IContext context, int taskid, int formid, string period, string areaCode, string datakeyinfo, CheckState checkState, bool uploadInOrder)
		{
			// Entity-level upload keyed by datakeyinfo. The comment is empty and checkAuth is
			// always true, so Operate runs its own permission checks. uploadInOrder only decides
			// whether the stage-order check is attempted.
			this.Operate(context, taskid, formid, period, areaCode, datakeyinfo, checkState, uploadInOrder, string.Empty, true, RolDataState.Uploaded);
		}

		/// <summary>
		/// 根据entityId上传一个实体
		/// </summary>
		/// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="formid">表单ID</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityId">单位主代码</param>
		/// <param name="checkState">校验状态</param>
		/// <param name="comment">邮注</param>
		public void Upload(IContext context, int taskid, int formid, string period, string areaCode, string entityId, CheckState checkState, string comment)
		{
			// This overload always requests the stage-order check. Operate still skips it unless
			// the task's DataOptions enable ordered upload.
			this.Operate(context, taskid, formid, period, areaCode, entityId, checkState, true, comment, true, RolDataState.Uploaded);
		}

		/// <summary>
		/// 根据entityId上传一个实体
		/// </summary>
		/// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="formid">表单ID</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityId">单位entityKey</param>
		/// <param name="checkState">校验状态</param>
		/// <param name="uploadInOrder">当选用按阶段上传方式时是否按阶段顺序上传</param>
		/// <param name="comment">邮注</param>
		public void Upload(IContext context, int taskid, int formid, string period, string areaCode, string entityId, CheckState checkState, bool uploadInOrder, string comment)
		{
			this.Operate(context, taskid, formid, period, areaCode, entityId, checkState, uploadInOrder, comment, true, RolDataState.Uploaded);
		}

		/// <summary>
		/// 根据entityId上传一个实体
		/// </summary>
		/// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityId">单位主代码</param>
		/// <param name="formId">表单ID</param>
		/// <param name="comment">邮注</param>
		/// <param name="checkState">校验状态</param>
		/// <param name="judge">判断上传的权限函数委托</param>
		/// <param name="judgePara">判断上传的权限函数参数</param>
		public void Upload(IContext context, int taskid, string period, string areaCode, string entityId, int formId, string comment, CheckState checkState, VirtualAuthJudge judge, object judgePara = null)
		{
            // When no delegate is supplied, the result stays at the enum's zero value. The
            // delegate only narrows what Operate does: NoAuth throws before anything is read or
            // written.
            VirtualAuthJudgeResult judgeResult = 0;
            if (judge != null)
            {
                judgeResult = judge(judgePara);
            }
            if (judgeResult == VirtualAuthJudgeResult.NoAuth)
            {
                // 无操作权限，抛出异常
                throw new DataUploadAuthorityException();
            }
			// checkAuth is true for every result except AllAuth, so only an AllAuth answer lets
			// Operate skip its own entity and form permission checks. uploadInOrder is fixed to
			// true here.
			this.Operate(context, taskid, formId, period, areaCode, entityId, checkState, true, comment, judgeResult != VirtualAuthJudgeResult.AllAuth, RolDataState.Uploaded);
		}

		/// <summary>
		/// 批量上传数据实体
		/// </summary>
		/// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityIds">实体代码列表</param>
		/// <param name="comment">备注</param>
		/// <param name="upLoadInOrder">阶段上传顺序</param>
		/// <returns>上传成功的相应实体代码</returns>
		public string[] UploadBatch(IContext context, int taskid, string period, string areaCode, List<string> entityIds, string comment, bool upLoadInOrder)
		{
			// OperateEntities applies its authority filter, and with upLoadInOrder its stage
			// filter, to the list passed in. The result names only entities for which rows were
			// queued; an entity whose upload mode is unknown is dropped silently.
			return this.OperateEntities(context, taskid, period, areaCode, entityIds, comment, upLoadInOrder, RolDataState.Uploaded);
		}

		/// <summary>
		/// 上传某个实体下指定的表单的数据
		/// </summary>
		/// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="formids">表单ID</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityKey">单位主代码</param>
		/// <param name="comment">邮注</param>
		/// <param name="checkState">校验状态</param>
		/// <returns>上传成功的表单ID</returns>
		public int[] UploadBatch(IContext context, int taskid, List<int> formids, string period, string areaCode, string entityKey, string comment, CheckState checkState)
		{
			// Form-level upload for one entity with checkAuth on. OperateForms reads the stage
			// rule from the task's DataOptions alone and throws NotSupportedException for entities
			// that report wholly.
			return this.OperateForms(context, taskid, formids, period, areaCode, entityKey, comment, checkState, true, RolDataState.Uploaded);
		}

		/// <summary>
		/// 上传某个实体下指定的表单的数据(仅当以表单为单位上传数据时可用本接口)
		/// </summary>
		/// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="formids">表单ID</param>
		/// <param name="period">时期</param>
		/// <param name="dataAreaCode">地区代码</param>
		/// <param name="entityKey">单位主代码</param>
		/// <param name="comment">邮注</param>
		/// <param name="checkState">校验状态</param>
		/// <param name="judge">判断上传的权限函数委托</param>
		/// <param name="judgePara">判断上传的权限函数参数</param>
		/// <returns>上传成功的表单ID</returns>
		public int[] UploadBatch(IContext context, int taskid, List<int> formids, string period, string dataAreaCode, string entityKey, string comment, CheckState checkState, VirtualAuthJudge judge, object judgePara)
		{
            VirtualAuthJudgeResult judgeResult = 0;
            if (judge != null)
            {
                judgeResult = judge(judgePara);
            }
            if (judgeResult == VirtualAuthJudgeResult.NoAuth)
            {
                // 无操作权限，抛出异常
                throw new DataUploadAuthorityException();
            }
			// The same judge rule as the single-entity overloads applies: NoAuth throws, and only
			// AllAuth switches off the permission checks inside OperateForms.
			return this.OperateForms(context, taskid, formids, period, dataAreaCode, entityKey, comment, checkState, judgeResult != VirtualAuthJudgeResult.AllAuth, RolDataState.Uploaded);
		}
		
		/// <summary>
		/// 批量上传选定的实体下的指定表单
		/// </summary>
		/// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="formids">表单ID列表</param>
		/// <param name="period">时期</param>
		/// <param name="dataAreaCode">地区代码</param>
		/// <param name="entityKeys">单位主代码</param>
		/// <param name="comment">邮注</param>
		/// <returns>上传成功的单位主代码</returns>
		public string[] UploadBatch(IContext context, int taskid, List<int> formids, string period, string dataAreaCode, List<string> entityKeys, string comment)
		{
			// CheckState is fixed to UnKnow, and both the permission filter and the stage filter
			// are on. Entities that fail either filter are left out of the result instead of
			// raising an exception.
			return this.OperateEntitiesAndForms(context, taskid, formids, period, dataAreaCode, entityKeys, comment, CheckState.UnKnow, true, true, RolDataState.Uploaded);
		}

		/// <summary>
		/// 使用给定的分组标识上传实体下的指定表单
		/// </summary>
		/// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="formids">表单ID列表</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityId">单位主代码</param>
		/// <param name="checkState">校验状态</param>
		/// <param name="groupTag">分组ID</param>
		/// <param name="operateAtOnce">是否立即操作</param>
		/// <param name="checkAuth">是否检查权限</param>
		public void UploadBatchUseGivenGroupTag(IContext context, int taskid, List<int> formids, string period, string areaCode, string entityId, CheckState checkState, string groupTag, bool operateAtOnce, bool checkAuth)
		{
			// The count is taken before the authority filter, so comparing it afterwards shows
			// whether the filter removed any form from formids.
			var oldFormsCount = formids.Count;

			var dataOptions = new DataOptions(taskid);
			// The stage check runs before any permission filtering. If the task enforces ordered
			// upload and this entity may not upload yet, UploadByStageException carries the
			// entities of the current stage that are still not uploaded, and nothing is written.
			// The entity table is disposed as soon as the check ends.
			using (var entityTable = DataUploadManageUtil.GetEntityTable(context, taskid, period, areaCode, false))
			{
				IList<string> curStageAllNotUploadedEntity = null;
				if (dataOptions.UploadInOrder && !DataUploadManageUtil.CanUploadInOrder(taskid, period, areaCode, entityId, entityTable, out curStageAllNotUploadedEntity))
				{
					throw new UploadByStageException(context, taskid, period, areaCode, curStageAllNotUploadedEntity);
				}
			}

			if (checkAuth)
			{
				// The filter works on formids itself, so the caller's list loses every form the
				// user may not upload.
				DataUploadManageUtil.FlitrateFormByAuthority(context, taskid, formids, RolDataState.Uploaded);
			}

			// With operateAtOnce the write is all or nothing: if the filter removed any form,
			// nothing is recorded and the method returns without error. Without operateAtOnce, the
			// remaining forms are written. Example: three forms, one of them not permitted:
			// operateAtOnce true writes no rows, false writes two.
			if (!operateAtOnce || formids.Count == oldFormsCount)
			{
				var records = new List<InsertRecord>();
				foreach (var formId in formids)
				{
					// The rows carry an empty comment and the caller's checkState. No check of the
					// forms' current state happens here, and every row gets the caller's groupTag,
					// so rows from several calls can join one history group.
					records.Add(new InsertRecord(entityId, formId, RolDataState.Uploaded, string.Empty, checkState, groupTag));
				}

				DataStateRecordDao.Insert(context.GetRolContext().UserTitle, taskid, period, string.Empty, records, context);
			}
		}

		/// <summary>
		/// 确认修改某个实体下指定的表单的数据
		/// </summary>
		/// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="formid">表单ID</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityKey">单位主代码</param>
		/// <param name="comment">邮注</param>
		public void Confirm(IContext context, int taskid, int formid, string period, string areaCode, string entityKey, string comment)
		{
			// Confirm never runs a stage check because uploadInOrder is passed as false.
			this.Operate(context, taskid, formid, period, areaCode, entityKey, CheckState.UnKnow, false, comment, true, RolDataState.Confirmed);
		}

        /// <summary>
        /// 确认一个单位修改
        /// 当按单位和表单上传且表单ID为0时，将该单位及其下所有处于可确认状态的表单均确认
        /// 当整体上传时，表单信息不生效
        /// </summary>
        /// <param name="context">业务应用上下文</param>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区代码</param>
        /// <param name="entityId">单位主代码</param>
        /// <param name="formId">表单ID</param>
        /// <param name="comment">邮注</param>
        /// <param name="judge">判断接口委托</param>
        /// <param name="judgePara">判断上传的权限函数参数</param>
		public void Confirm(IContext context, int taskid, string period, string areaCode, string entityId, int formId, string comment, VirtualAuthJudge judge, object judgePara)
		{
            VirtualAuthJudgeResult judgeResult = 0;
            if (judge != null)
            {
                judgeResult = judge(judgePara);
            }
            if (judgeResult == VirtualAuthJudgeResult.NoAuth)
            {
                // 无操作权限，抛出异常
                throw new DataUploadAuthorityException();
            }

			// Confirm with a judge delegate: NoAuth throws, AllAuth skips Operate's permission
			// checks, and no stage check runs. In mixed mode with form 0, Operate confirms the
			// entity and every confirmable, visible form under it.
			this.Operate(context, taskid, formId, period, areaCode, entityId, CheckState.UnKnow, false, comment, judgeResult != VirtualAuthJudgeResult.AllAuth, RolDataState.Confirmed);
		}

        /// <summary>
        /// 批量确认
        /// </summary>
        /// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区代码</param>
        /// <param name="entityIds">要确认的实体的主代码</param>
        /// <param name="comment">备注</param>
        /// <returns>批量操作后的单位主代码</returns>
        public string[] ConfirmBatch(IContext context, int taskid, string period, string areaCode, List<string> entityIds, string comment)
        {
            // uploadInOrder is false, so OperateEntities applies only the authority filter before
            // it groups the entities by upload mode.
            return this.OperateEntities(context, taskid, period, areaCode, entityIds, comment, false, RolDataState.Confirmed);
        }

		/// <summary>
		/// 批量确认修改某个实体下指定的表单的数据
		/// </summary>
		/// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="formids">表单ID</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityKey">单位主代码</param>
		/// <param name="comment">邮注</param>
		/// <returns>确认成功的表单ID</returns>
		public int[] ConfirmBatch(IContext context, int taskid, List<int> formids, string period, string areaCode, string entityKey, string comment)
		{
			return this.OperateForms(context, taskid, formids, period, areaCode, entityKey, comment, CheckState.UnKnow, true, RolDataState.Confirmed);
		}

		/// <summary>
		/// 批量确认修改某个实体下指定的表单的数据(仅当以表单为单位上传数据时可用本接口)
		/// </summary>
		/// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="formids">表单ID</param>
		/// <param name="period">时期</param>
		/// <param name="dataAreaCode">地区代码</param>
		/// <param name="entityKey">单位主代码</param>
		/// <param name="comment">邮注</param>
		/// <param name="judge">判断上传的权限函数委托</param>
		/// <param name="judgePara">判断上传的权限函数参数</param>
		/// <returns>确认成功的表单ID</returns>
		public int[] ConfirmBatch(IContext context, int taskid, List<int> formids, string period, string dataAreaCode, string entityKey, string comment, VirtualAuthJudge judge, object judgePara)
		{
            VirtualAuthJudgeResult judgeResult = 0;
            if (judge != null)
            {
                judgeResult = judge(judgePara);
            }
            if (judgeResult == VirtualAuthJudgeResult.NoAuth)
            {
                // 无操作权限，抛出异常
                throw new DataUploadAuthorityException();
            }

			return this.OperateForms(context, taskid, formids, period, dataAreaCode, entityKey, comment, CheckState.UnKnow, judgeResult != VirtualAuthJudgeResult.AllAuth, RolDataState.Confirmed);
		}

		/// <summary>
		/// 批量确认选定的实体下的指定表单
		/// </summary>
		/// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="formids">表单ID列表</param>
		/// <param name="period">时期</param>
		/// <param name="dataAreaCode">地区代码</param>
		/// <param name="entityKeys">单位主代码</param>
		/// <param name="comment">邮注</param>
		/// <returns>确认成功的单位主代码</returns>
		public string[] ConfirmBatch(IContext context, int taskid, List<int> formids, string period, string dataAreaCode, List<string> entityKeys, string comment)
		{
			return this.OperateEntitiesAndForms(context, taskid, formids, period, dataAreaCode, entityKeys, comment, CheckState.UnKnow, true, true, RolDataState.Confirmed);
		}

		/// <summary>
		/// 使用给定的分组标识确认实体下的指定表单
		/// </summary>
		/// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="formids">表单ID列表</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityId">单位主代码</param>
		/// <param name="comments">邮注集合</param>
		/// <param name="groupTag">分组ID</param>
		/// <param name="operateAtOnce">是否立即操作</param>
		/// <param name="checkAuth">是否检查权限</param>
		public void ConfirmBatchUseGivenGroupTag(IContext context, int taskid, List<int> formids, string period, string areaCode, string entityId, List<string> comments, string groupTag, bool operateAtOnce, bool checkAuth)
		{
			// Unlike the upload variant, confirming with a given group tag runs no stage check.
			// Only the authority filter and the operateAtOnce rule apply.
			var oldFormsCount = formids.Count;

			if (checkAuth)
			{
				DataUploadManageUtil.FlitrateFormByAuthority(context, taskid, formids, RolDataState.Confirmed);
			}

			if (!operateAtOnce || formids.Count == oldFormsCount)
			{
				var records = new List<InsertRecord>();
				var commentCount = comments.Count;
				// Comments pair with formids by position, and any form past the end of comments
				// gets an empty comment. Example: forms [5, 7, 9] with comments ["a"] give rows 5
				// "a", 7 "" and 9 "".
				for (int i = 0, ci = formids.Count; i < ci; ++i)
				{
					var comment = i < commentCount ? comments[i] : string.Empty;
					records.Add(new InsertRecord(entityId, formids[i], RolDataState.Confirmed, comment, CheckState.UnKnow, groupTag));
				}

				DataStateRecordDao.Insert(context.GetRolContext().UserTitle, taskid, period, string.Empty, records, context);
			}
		}

		/// <summary>
		/// 确认驳回某个实体下指定的表单的数据
		/// </summary>
		/// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="formid">表单ID</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityId">单位主代码</param>
		/// <param name="comment">邮注</param>
		public void Reject(IContext context, int taskid, int formid, string period, string areaCode, string entityId, string comment)
		{
			// Single-form reject with the stage check requested and checkAuth on. In mixed mode a
			// form reject can also write an entity reject row, as Operate shows.
			this.Operate(context, taskid, formid, period, areaCode, entityId, CheckState.UnKnow, true, comment, true, RolDataState.Rejected);
		}

        /// <summary>
        /// 确认驳回某个单位修改
        /// 当按单位和表单上传时：
        /// ——.如果表单ID为0，则驳回该单位，并按配置驳回其下处于可驳回状态的表单；
        /// ——.如不是，则驳回该表单，单位处于已上传或已确认状态时一并驳回单位。
        /// 当整体上传时，表单信息不生效
        /// </summary>
        /// <param name="context">业务应用上下文</param>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区代码</param>
        /// <param name="entityId">单位主代码</param>
        /// <param name="formId">表单ID</param>
        /// <param name="comment">邮注</param>
        /// <param name="judge">判断接口委托</param>
        /// <param name="judgePara">判断上传的权限函数参数</param>
		public void Reject(IContext context, int taskid, string period, string areaCode, string entityId, int formId, string comment, VirtualAuthJudge judge, object judgePara = null)
		{
            VirtualAuthJudgeResult judgeResult = 0;
            if (judge != null)
            {
                judgeResult = judge(judgePara);
            }
            if (judgeResult == VirtualAuthJudgeResult.NoAuth)
            {
                // 无操作权限，抛出异常
                throw new DataUploadAuthorityException();
            }
			// Only an AllAuth result lets Operate skip its checks, including the extra entity
			// permission check it makes when a form reject also rejects the entity.
			this.Operate(context, taskid, formId, period, areaCode, entityId, CheckState.UnKnow, true, comment, judgeResult != VirtualAuthJudgeResult.AllAuth, RolDataState.Rejected);
		}

		/// <summary>
		/// 批量驳回数据实体
		/// </summary>
		/// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityIds">实体代码列表</param>
		/// <param name="comment">备注</param>
		/// <param name="uploadInOrder">按阶段上传时驳回顺序</param>
		/// <returns>驳回成功的相应实体代码</returns>
		public string[] RejectBatch(IContext context, int taskid, string period, string areaCode, List<string> entityIds, string comment, bool uploadInOrder)
		{
			// RejectBatch passes uploadInOrder through. When it is true, entities that break the
			// stage order for rejection are filtered out of entityIds before grouping.
			return this.OperateEntities(context, taskid, period, areaCode, entityIds, comment, uploadInOrder, RolDataState.Rejected);
		}
		
		/// <summary>
		/// 批量驳回数据实体
		/// </summary>
		/// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="period">时期</param>
		/// <param name="dataAreaCode">地区代码</param>
		/// <param name="entityKeys">实体代码列表</param>
		/// <param name="comments">驳回备注集合</param>
		/// <param name="uploadInOrder">按阶段上传时驳回顺序</param>
		/// <returns>驳回成功的相应实体代码</returns>
		public string[] RejectBatch(IContext context, int taskid, string period, string dataAreaCode, List<string> entityKeys, Dictionary<string, string> comments, bool uploadInOrder)
		{
			// Goes to the OperateEntities overload that looks up a comment per entity. Entities
			// missing from comments get a fixed default note.
			return this.OperateEntities(context, taskid, period, dataAreaCode, entityKeys, comments, uploadInOrder, RolDataState.Rejected);
		}

		/// <summary>
		/// 批量驳回某个实体下指定的表单的数据
		/// </summary>
		/// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="formids">表单ID</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityKey">单位主代码</param>
		/// <param name="comment">邮注</param>
		/// <returns>驳回成功的表单ID</returns>
		public int[] RejectBatch(IContext context, int taskid, List<int> formids, string period, string areaCode, string entityKey, string comment)
		{
			return this.OperateForms(context, taskid, formids, period, areaCode, entityKey, comment, CheckState.UnKnow, true, RolDataState.Rejected);
		}

        /// <summary>
		/// 批量驳回某个实体下指定的表单的数据(仅当以表单为单位上传数据时可用本接口)
        /// </summary>
        /// <param name="context">业务应用上下文</param>
        /// <param name="taskid">任务ID</param>
        /// <param name="formids">表单ID</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">地区代码</param>
        /// <param name="entityKey">单位主代码</param>
        /// <param name="comment">邮注</param>
        /// <param name="judge">判断接口委托</param>
        /// <param name="judgePara">判断上传的权限函数参数</param>
		/// <returns>驳回成功的表单ID</returns>
		public int[] RejectBatch(IContext context, int taskid, List<int> formids, string period, string dataAreaCode, string entityKey, string comment, VirtualAuthJudge judge, object judgePara)
		{
            VirtualAuthJudgeResult judgeResult = 0;
            if (judge != null)
            {
                judgeResult = judge(judgePara);
            }
            if (judgeResult == VirtualAuthJudgeResult.NoAuth)
            {
                // 无操作权限，抛出异常
                throw new DataUploadAuthorityException();
            }
			return this.OperateForms(context, taskid, formids, period, dataAreaCode, entityKey, comment, CheckState.UnKnow, judgeResult != VirtualAuthJudgeResult.AllAuth, RolDataState.Rejected);
		}

		/// <summary>
		/// 批量驳回选定的实体下的指定表单
		/// </summary>
		/// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="formids">表单ID列表</param>
		/// <param name="period">时期</param>
		/// <param name="dataAreaCode">地区代码</param>
		/// <param name="entityKeys">单位主代码</param>
		/// <param name="comment">邮注</param>
		/// <returns>驳回成功的单位主代码</returns>
		public string[] RejectBatch(IContext context, int taskid, List<int> formids, string period, string dataAreaCode, List<string> entityKeys, string comment)
		{
			return this.OperateEntitiesAndForms(context, taskid, formids, period, dataAreaCode, entityKeys, comment, CheckState.UnKnow, true, true, RolDataState.Rejected);
		}

		/// <summary>
		/// 使用给定的分组标识驳回实体下的指定表单
		/// </summary>
		/// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="formids">表单ID列表</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityId">单位主代码</param>
		/// <param name="comments">邮注集合</param>
		/// <param name="groupTag">分组ID</param>
		/// <param name="operateAtOnce">是否立即操作</param>
		/// <param name="checkAuth">是否检查权限</param>
		public void RejectBatchUseGivenGroupTag(IContext context, int taskid, List<int> formids, string period, string areaCode, string entityId, List<string> comments, string groupTag, bool operateAtOnce, bool checkAuth)
		{
			// Reject with a given group tag checks the stage order first, using CanRejectInOrder,
			// before the form count is even taken. Unlike the upload variant, the exception
			// carries no entity list.
			using (var entityTable = DataUploadManageUtil.GetEntityTable(context, taskid, period, areaCode, false))
			{
				var dataOptions = new DataOptions(taskid);
				if (dataOptions.UploadInOrder && !DataUploadManageUtil.CanRejectInOrder(taskid, period, areaCode, entityId, entityTable))
				{
					throw new RejectByStageException();
				}
			}

			// From here the flow matches the confirm variant: count, optional in-place authority
			// filter, then the all-or-nothing write when operateAtOnce is set.
			var oldFormsCount = formids.Count;

			if (checkAuth)
			{
				DataUploadManageUtil.FlitrateFormByAuthority(context, taskid, formids, RolDataState.Rejected);
			}

			if (!operateAtOnce || formids.Count == oldFormsCount)
			{
				var records = new List<InsertRecord>();
				var commentCount = comments.Count;
				for (int i = 0, ci = formids.Count; i < ci; ++i)
				{
					var comment = i < commentCount ? comments[i] : string.Empty;
					records.Add(new InsertRecord(entityId, formids[i], RolDataState.Rejected, comment, CheckState.UnKnow, groupTag));
				}

				DataStateRecordDao.Insert(context.GetRolContext().UserTitle, taskid, period, string.Empty, records, context);
			}
		}

		/// <summary>
		/// 一键减负表，将汇缴表数据由下级汇总单位退回到填报单位
		/// </summary>
		/// <param name="context">业务应用上下文</param>
		/// <param name="userId">userId</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="period">时期</param>
		/// <param name="dataAreaCode">地区代码</param>
		/// <param name="insertRecords">数据状态变更记录数据</param>
		public void MsdReject(IContext context, string userId, int taskid, string period, string dataAreaCode, List<InsertRecord> insertRecords)
		{
			// Writes the caller's rows unchanged, under the given userId and area code. No
			// permission, stage or state check happens here, so the caller decides which rows are
			// valid.
			DataStateRecordDao.Insert(userId, taskid, period, dataAreaCode, insertRecords, context);
		}

		/// <summary>
		/// 全部上传或驳回
		/// </summary>
		/// <param name="context">业务应用上下文</param>
		/// <param name="taskId">任务Id</param>
		/// <param name="period">时期</param>
		/// <param name="dataAreaCode">地区代码</param>
		/// <param name="entityKeyData">实体数据键字符串</param>
		/// <param name="entityKeyStateDic">实体数据状态字典</param>
		/// <param name="postil">审核或驳回说明</param>
		/// <param name="operateType">操作类型(全部上传：OperateType_UploadAll OR 全部驳回：OperateType_RejectAll)</param>
		/// <param name="operateEntityKeys">操作成功的实体Key集合</param>
		/// <param name="useUploadInOrder">是否按阶段顺序操作</param>
		/// <returns>操作成功的实体Key</returns>
		public string[] OperateAll(IContext context, int taskId, string period, string dataAreaCode, string entityKeyData, Dictionary<string, RolDataState> entityKeyStateDic, string postil, EntityOperateType operateType, List<string> operateEntityKeys, bool useUploadInOrder)
		{
			// Without an entity table there is no hierarchy to walk, so an empty result is
			// returned before any option or operation type is looked at.
			using (var dataTable = DataUploadManageUtil.GetEntityTable(context, taskId, period, dataAreaCode, false))
			{
				if (dataTable == null)
				{
					return new string[0];
				}
				var dataOptions = new DataOptions(taskId);
				switch (operateType)
				{
					case EntityOperateType.UploadAll:
						// The tree walk runs only when both the caller and the task's DataOptions
						// ask for ordered operation. It starts at entityKeyData, reads starting
						// states from entityKeyStateDic and updates that dictionary as entities
						// change. Otherwise operateEntityKeys goes to the plain batch with stage
						// filtering off.
						if (useUploadInOrder && dataOptions.UploadInOrder)
						{
							var updateEntitys = this.FilterUploadEntityKeys(context, taskId, period, dataAreaCode, entityKeyData, dataTable, entityKeyStateDic, postil);
							return updateEntitys;
						}
						else
						{
							// The batch filters operateEntityKeys in place and returns only the
							// entities it actually queued rows for.
							return this.UploadBatch(context, taskId, period, dataAreaCode, operateEntityKeys, postil, false);
						}
					case EntityOperateType.RejectAll:
						if (useUploadInOrder && dataOptions.UploadInOrder)
						{
							var updateEntitys = this.FilterRejectEntityKeys(context, taskId, period, dataAreaCode, entityKeyData, dataTable, entityKeyStateDic, postil);
							return updateEntitys;
						}
						else
						{
							return this.RejectBatch(context, taskId, period, dataAreaCode, operateEntityKeys, postil, false);
						}
					default:
						// Any other operation type writes nothing and returns an empty array.
						return new string[0];
				}
			}
		}

		/// <summary>
        /// 前台使用：获取一个单位的某个表单的当前数据状态，并在已上传、已确认、驳回操作时记录邮注信息
        /// 无单位时请选择整个集团
        /// 当按表单上传方式，且参数表单ID输入0时，本方法不适用，因为不能判断哪一路表单
		/// 当整体上传方式时，本方法也不适用，因为没有表单要素
		/// ！！！OBSOLETE! 应使用对应装饰器中的GetCurrentState(int taskid, int formid, string period, string areaCode, string datakeyinfo, out string comment)
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="formid">表单ID</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区代码</param>
        /// <param name="datakeyinfo">单位主代码</param>
        /// <param name="comment">邮注信息</param>
        /// <returns>当前数据状态</returns>
        public RolDataState GetCurrentState(int taskid, int formid, string period, string areaCode, string datakeyinfo, out string comment)
		{
			// A null or empty key is refused before the upload mode is judged or any DAO is
			// touched.
			if (string.IsNullOrEmpty(datakeyinfo))
			{
				throw new DataStateException("非法的单位主代码。");
			}
            // Form ID 0 stands for the entity itself, so the entity-level overload answers,
            // including per-form mode where the entity state is computed.
            if (formid == 0)//表单ID为0时获取单位状态
            {
                return this.GetCurrentState(taskid, period, areaCode, datakeyinfo, out comment);
            }
			var uploadtype = this.JudgeUploadType(taskid, period, datakeyinfo);
            if (uploadtype == UploadFlowJudger.UploadFlowType.Unknow)
            {
                throw new DataStateException(string.Format("错误：不能判断单位{0}的" + StaticName.Upload + "方式。", datakeyinfo));
            }
			// With whole-entity upload there are no per-form rows, so the entity row under form 0
			// answers for whatever form was asked, together with its comment.
			if (uploadtype == UploadFlowJudger.UploadFlowType.UploadWholly)
			{
				return this._statisticDao.GetCurrentStateAndComment(taskid, period, string.Empty, datakeyinfo, 0, out comment);
			}
            else if (uploadtype == UploadFlowJudger.UploadFlowType.UploadBothByEntityAndForm || uploadtype == UploadFlowJudger.UploadFlowType.UploadEachForm)
            {
                // Mixed and per-form modes both keep a row per form, so the requested form is read
                // directly together with its comment from StatisticDao.
                return this._statisticDao.GetCurrentStateAndComment(taskid, period, string.Empty, datakeyinfo, formid, out comment);
            }
			else
			{
				throw new DataStateException("不支持的" + StaticName.Upload + "类型。");
			}
		}

        /// <summary>
        /// 前台使用：获取一个单位的某个表单的当前数据状态，无单位时请选择整个集团
        /// 当按表单上传方式，且参数表单ID输入0时，本方法不适用，因为不能判断哪一路表单
        /// 当整体上传方式时，本方法也不适用，因为没有表单要素
        /// ！！！OBSOLETE! 应使用对应装饰器中的GetCurrentState(int taskid, int formid, string period, string areaCode, string entityKey)
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="formid">表单ID</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区代码</param>
        /// <param name="entityKey">单位主代码</param>
        /// <returns>当前实体数据状态</returns>
        public RolDataState GetCurrentState(int taskid, int formid, string period, string areaCode, string entityKey)
        {
            if (string.IsNullOrEmpty(entityKey))
            {
                throw new DataStateException("非法的单位主代码。");
            }
            if (formid == 0)
            {
                return this.GetCurrentState(taskid, period, areaCode, entityKey);
            }
            var uploadtype = this.JudgeUploadType(taskid, period, entityKey);
            if (uploadtype == UploadFlowJudger.UploadFlowType.Unknow)
            {
                throw new DataStateException(string.Format("错误：不能判断单位{0}的" + StaticName.Upload + "方式。", entityKey));
            }
            if (uploadtype == UploadFlowJudger.UploadFlowType.UploadWholly)
            {
                // Same branching as the comment-returning overload, but the state is read from
                // DataStateDao, which yields no comment.
                return this.DataStateDao.Read(taskid, period, string.Empty, entityKey, 0);
            }
            else if (uploadtype == UploadFlowJudger.UploadFlowType.UploadBothByEntityAndForm || uploadtype == UploadFlowJudger.UploadFlowType.UploadEachForm)
            {
                return this.DataStateDao.Read(taskid, period, string.Empty, entityKey, formid);
            }
            else
            {
                throw new DataStateException("不支持的" + StaticName.Upload + "类型。");
            }
        }

        /// <summary>
        /// 前台使用：获取一个单位的当前数据状态，无单位时请选择整个集团
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区代码</param>
        /// <param name="entityKey">单位主代码</param>
        /// <returns>当前数据状态</returns>
		public RolDataState GetCurrentState(int taskid, string period, string areaCode, string entityKey)
		{
			if (string.IsNullOrEmpty(entityKey))
			{
				throw new DataStateException("非法的单位主代码。");
			}
			var uploadtype = this.JudgeUploadType(taskid, period, entityKey);
			if (uploadtype == UploadFlowJudger.UploadFlowType.Unknow)
			{
				throw new DataStateException(string.Format("错误：不能判断单位{0}的" + StaticName.Upload + "方式。", entityKey));
			}
			// In mixed mode the entity has its own row under form 0, so the entity state is read
			// directly, as in whole mode.
			if (uploadtype == UploadFlowJudger.UploadFlowType.UploadWholly || uploadtype == UploadFlowJudger.UploadFlowType.UploadBothByEntityAndForm)
			{
				return this.DataStateDao.Read(taskid, period, string.Empty, entityKey, 0);
			}
			else if (uploadtype == UploadFlowJudger.UploadFlowType.UploadEachForm)
			{
				// Per-form mode: the form-0 entry does not describe the entity here, so it is
				// dropped and the entity state is derived by EachFormUploadModeHelper from the
				// remaining form states.
				var allFormsState = this.DataStateDao.Read(taskid, period, string.Empty, entityKey);
				allFormsState.Remove(0);//全部表单状态统计与实体无关
				return EachFormUploadModeHelper.CalculateEntityState(taskid, entityKey, period, areaCode, allFormsState);
			}
			else
			{
				throw new DataStateException("不支持的" + StaticName.Upload + "类型。");
			}
		}
		
		/// <summary>
		/// 前台使用：同上
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区代码</param>
        /// <param name="entityKey">单位主代码</param>
        /// <param name="comment">邮注信息</param>
        /// <returns>当前数据状态</returns>
		public RolDataState GetCurrentState(int taskid, string period, string areaCode, string entityKey, out string comment)
		{
			if (string.IsNullOrEmpty(entityKey))
			{
				throw new DataStateException("非法的单位主代码。");
			}
			var uploadtype = this.JudgeUploadType(taskid, period, entityKey);
			if (uploadtype == UploadFlowJudger.UploadFlowType.Unknow)
			{
                throw new DataStateException(string.Format("错误：不能判断单位{0}的" + StaticName.Upload + "方式。", entityKey));
			}
            if (uploadtype == UploadFlowJudger.UploadFlowType.UploadWholly || uploadtype == UploadFlowJudger.UploadFlowType.UploadBothByEntityAndForm)
			{
				return this._statisticDao.GetCurrentStateAndComment(taskid, period, string.Empty, entityKey, 0, out comment);
			}
			else if (uploadtype == UploadFlowJudger.UploadFlowType.UploadEachForm)
			{
				// A computed entity state has no single stored comment, so the comment is set to
				// empty.
				comment = string.Empty;
				var allFormsState = this.DataStateDao.Read(taskid, period, string.Empty, entityKey);
				allFormsState.Remove(0);//全部表单状态统计与实体无关
				return EachFormUploadModeHelper.CalculateEntityState(taskid, entityKey, period, areaCode, allFormsState);
			}
			else
			{
				throw new DataStateException("不支持的" + StaticName.Upload + "类型。");
			}
		}

		/// <summary>
		/// 前台使用：判断一个单位是否已经上传，当按照阶段上传时，无参数表单ID，一个单位的上传状态仅代表当前上传到哪个阶段
		/// 无单位时请选择整个集团
		/// </summary>
		/// <param name="taskid">任务ID</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityKey">单位主代码</param>
		/// <returns>已上传返回true，未上传返回false</returns>
		public bool EntityUploaded(int taskid, string period, string areaCode, string entityKey)
		{
            // Only Uploaded counts as uploaded here, so a Confirmed entity returns false, unlike
            // the array overload.
            return (this.GetCurrentState(taskid, period, areaCode, entityKey) == RolDataState.Uploaded);
		}

		/// <summary>
		/// 前台使用：判断某些单位是否已经上传，当按照阶段上传时，无参数表单ID，一个单位的上传状态仅代表当前上传到哪个阶段
		/// 无单位时请选择整个集团
		/// </summary>
		/// <param name="taskid">任务ID</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityKeys">要判断是否已上传的单位主代码</param>
		/// <returns>传入单位中某个单位已上传则返回true，否则返回false</returns>
		public bool EntityUploaded(int taskid, string period, string areaCode, string[] entityKeys)
		{
            // Any entity that is Uploaded or Confirmed makes the result true, and an empty array
            // gives false. States come from GetEntitiesState, which reports entities of unknown
            // upload mode as Original instead of throwing.
            var keyList = new List<string>(entityKeys.Length);
			keyList.AddRange(entityKeys);
			var allStates = this.GetEntitiesState(taskid, period, areaCode, keyList);
			foreach (var state in allStates)
			{
				if (state == RolDataState.Uploaded || state == RolDataState.Confirmed)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 前台使用：获取一个单位的当前数据状态
		/// 当以各表单方式上传时，由单位下所有表单的状态计算得到
		/// 当以整体方式上传时，返回查询到的状态
		/// </summary>
		/// <param name="taskid">任务ID</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityKey">单位主代码</param>
		/// <param name="forms">要判断的表单主键</param>
		/// <returns>具体状态</returns>
		public RolDataState GetEntityState(int taskid, string period, string areaCode, string entityKey, int[] forms)
		{
            // Answers with the entity-level state from GetCurrentState, so per-form entities get
            // the computed state.
            return this.GetCurrentState(taskid, period, areaCode, entityKey);
		}
        
		/// <summary>
		/// 前台使用：获取一个单位下指定表单的状态
		/// 当以各表单方式上传时，返回各表单的状态
		/// 当以整体方式上传时，各表单均返回单位的状态
		/// </summary>
		/// <param name="taskid">任务ID</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityKey">单位主代码</param>
		/// <param name="formIds">要判断的表单ID</param>
		/// <returns>表单的状态</returns>
		public List<RolDataState> GetFormsState(int taskid, string period, string areaCode, string entityKey, int[] formIds)
		{
            // A null or empty formIds returns an empty list before the upload mode is judged. In
            // that case even an entity of unknown mode raises no exception.
            if (formIds == null || formIds.Length == 0)
            {
                return new List<RolDataState>();
            }
            int formsCount = formIds.Length;
            List<RolDataState> retDataStateList = new List<RolDataState>(formsCount);
            var uploadtype = this.JudgeUploadType(taskid, period, entityKey);
            if (uploadtype == UploadFlowJudger.UploadFlowType.Unknow)
            {
                throw new DataStateException(string.Format("错误：不能判断单位{0}的" + StaticName.Upload + "方式。", entityKey));
            }
            if (uploadtype == UploadFlowJudger.UploadFlowType.UploadEachForm || uploadtype == UploadFlowJudger.UploadFlowType.UploadBothByEntityAndForm)
            {
                // The result follows the order of formIds, one entry per ID, repeats included,
                // with each state looked up from the dictionary the DAO returns.
                var formStateDic = this.DataStateDao.Read(taskid, period, string.Empty, entityKey, new List<int>(formIds));
                for (int i = 0; i < formsCount; ++i)
                {
                    retDataStateList.Add(formStateDic[formIds[i]]);
                }
                return retDataStateList;
            }
            else if (uploadtype == UploadFlowJudger.UploadFlowType.UploadWholly)
            {
                // In whole mode every requested form gets the single entity state read under form
                // 0.
                RolDataState state = this.DataStateDao.Read(taskid, period, string.Empty, entityKey, 0);
                for (int i = 0; i < formsCount; ++i)
                {
                    retDataStateList.Add(state);
                }
                return retDataStateList;
            }
            else
            {
                throw new DataStateException("不支持的" + StaticName.Upload + "类型。");
            }
		}

		/// <summary>
		/// 前台使用：获取当前时期指定实体下的所有表单的数据状态
		/// </summary>
		/// <param name="taskid">任务ID</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityKey">传入单位的entityKey</param>
		/// <returns>传入单位下每个表单的状态</returns>
		public Dictionary<int, RolDataState> GetEachFormState(int taskid, string period, string areaCode, string entityKey)
		{
			// The form IDs come from this entity's own list for the period and area, so the
			// whole-mode branch fills the same keys the per-form read would return.
			var formIds = DataUploadManageUtil.GetAllFormIds(taskid, entityKey, period, areaCode);
			var uploadtype = this.JudgeUploadType(taskid, period, entityKey);
			if (uploadtype == UploadFlowJudger.UploadFlowType.Unknow)
			{
				throw new DataStateException(string.Format("错误：不能判断单位{0}的" + StaticName.Upload + "方式。", entityKey));
			}
            if (uploadtype == UploadFlowJudger.UploadFlowType.UploadEachForm || uploadtype == UploadFlowJudger.UploadFlowType.UploadBothByEntityAndForm)
            {
                return this.DataStateDao.Read(taskid, period, string.Empty, entityKey, formIds);
            }
            else if (uploadtype == UploadFlowJudger.UploadFlowType.UploadWholly)
            {
                RolDataState state = this.DataStateDao.Read(taskid, period, string.Empty, entityKey, 0);
                Dictionary<int, RolDataState> stateDic = new Dictionary<int, RolDataState>();
                for (int i = 0, ci = formIds.Count; i < ci; ++i)
                {
                    stateDic.Add(formIds[i], state);
                }
                return stateDic;
            }
            else
            {
                throw new DataStateException("不支持的" + StaticName.Upload + "类型。");
            }
		}

        /// <summary>
        /// 前台使用：读取所有单位指定表单的状态，该接口仅用于先按状态分类，再按指标分类的表样中的状态查询按钮进行展示
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区代码</param>
        /// <param name="entityKeys">所有单位主代码</param>
        /// <param name="formId">要查询的表单ID</param>
        /// <returns>单位与表单状态键值对</returns>
        public Dictionary<string, RolDataState> GetFormStateInEntities(int taskId, string period, string areaCode, List<string> entityKeys, int formId)
		{
			List<string> formEntityList = new List<string>(entityKeys.Count);
			List<string> entityList = new List<string>(entityKeys.Count);
			Dictionary<string, RolDataState> retDic = new Dictionary<string, RolDataState>(entityKeys.Count);

            // Every requested entity starts as Original, so entities of unknown mode, or with no
            // stored row, keep that value. A key listed twice makes Dictionary.Add throw
            // ArgumentException.
            foreach (string key in entityKeys)
            {
                retDic.Add(key, RolDataState.Original);
            }
			foreach (var entityKey in entityKeys)
			{
				// Entities are split by upload mode so each group needs only one DAO read: mixed
				// and per-form entities are read by the real form ID, whole-mode entities by form
				// 0.
				var uploadtype = this.JudgeUploadType(taskId, period, entityKey);
				if (uploadtype == UploadFlowJudger.UploadFlowType.UploadWholly)
				{
					entityList.Add(entityKey);
				}
                if (uploadtype == UploadFlowJudger.UploadFlowType.UploadEachForm || uploadtype == UploadFlowJudger.UploadFlowType.UploadBothByEntityAndForm)
				{
					formEntityList.Add(entityKey);
				}
			}
			// The DAO property is read once and reused for both batch reads.
			var dataStateDao = this.DataStateDao;

            #region 按表单上传下不使用0替换指标ID
            if (formEntityList.Count > 0)
			{
				var rows = dataStateDao.Read(taskId, period, string.Empty, formEntityList, new List<int> { formId });
				foreach (var row in rows)
				{
					// When a row lacks the form, TryGetValue leaves the enum's default value in
					// state, and that value replaces the Original placeholder.
					row.Value.TryGetValue(formId, out RolDataState state);
					retDic[row.Key] = state;
				}
			}
            #endregion

            #region 整体上传下用0替换指标ID
            if (entityList.Count > 0)
			{
                var res = dataStateDao.Read(taskId, period, string.Empty, entityList, new List<int>{0});
				foreach (var re in res)
				{
					re.Value.TryGetValue(0, out RolDataState state);
					retDic[re.Key] = state;
				}
			}
            #endregion
            return retDic;
		}

        /// <summary>
        /// 前台使用：读取所有单位的状态
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区代码</param>
        /// <param name="entityKeys">所有单位主代码</param>
        /// <returns>与传入单位顺序一致的单位状态</returns>
        public List<RolDataState> GetEntitiesState(int taskId, string period, string areaCode, ICollection<string> entityKeys)
        {
            // Unlike the form-level lookups, mixed mode is grouped with whole mode here, because a
            // mixed entity keeps its own form-0 row. Only per-form entities need their state
            // computed from their forms.
            var formEntityList = new List<string>(entityKeys.Count);
            var entityList = new List<string>(entityKeys.Count);
            var ret = new List<RolDataState>(entityKeys.Count);
            var tempDic = new Dictionary<string, RolDataState>();
            foreach (var key in entityKeys)
            {
                var uploadtype = this.JudgeUploadType(taskId, period, key);
                if (uploadtype == UploadFlowJudger.UploadFlowType.UploadWholly || uploadtype == UploadFlowJudger.UploadFlowType.UploadBothByEntityAndForm)
                {
                    entityList.Add(key);
                }
                if (uploadtype == UploadFlowJudger.UploadFlowType.UploadEachForm)
                {
                    formEntityList.Add(key);
                }
            }
            var dataStateDao = this.DataStateDao;

            #region 按表单上传下用表单状态计算单位状态
            if (formEntityList.Count > 0)
            {
                var rows = dataStateDao.Read(taskId, period, string.Empty, formEntityList);
                foreach (var row in rows)
                {
                    //移除全表状态信息以便于用表单状态计算单位状态
                    row.Value.Remove(0);
                    // The entity state is derived from the remaining form states; the form-0 entry
                    // was removed just before.
                    var state = EachFormUploadModeHelper.CalculateEntityState(taskId, row.Key, period, areaCode, row.Value);
                    tempDic.Add(row.Key, state);
                }
            }
            #endregion

            #region 整体上传下使用0替换指标ID
            if (entityList.Count > 0)
            {
                var res = dataStateDao.Read(taskId, period, string.Empty, entityList, new List<int> { 0 });
                foreach (var re in res)
                {
                    re.Value.TryGetValue(0, out RolDataState state);
                    tempDic.Add(re.Key, state);
                }
            }
            #endregion

            // The result follows the order of entityKeys, so callers may pair it with their keys
            // by index. Entities missing from both reads, including those of unknown mode, come
            // back as Original.
            foreach (var entityKey in entityKeys)
            {
                if (tempDic.TryGetValue(entityKey, out RolDataState state))
                {
                    ret.Add(state);
                }
                else
                {
                    ret.Add(RolDataState.Original);
                }
            }
            return ret;
        }

        /// <summary>
        /// 前台使用：获取指定单位范围内与当前单位所处指标相同的场景(同一时期及地区)下的数据状态
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区代码</param>
        /// <param name="entityKeys">所有单位主代码</param>
        /// <param name="formIds">所有指标ID</param>
        /// <returns>单位与表单状态键值对</returns>
        public Dictionary<string, Dictionary<int, RolDataState>> GetEachFormStateInEntities(int taskId, string period, string areaCode, List<string> entityKeys, List<int> formIds)
        {
            // Null lists raise ArgumentException, while empty lists just give an empty result.
            if (entityKeys == null || formIds == null)
            {
                throw new System.ArgumentException();
			}
            List<string> formEntityList = new List<string>(entityKeys.Count);
            List<string> entityList = new List<string>(entityKeys.Count);
            Dictionary<string, Dictionary<int, RolDataState>> retDic = new Dictionary<string, Dictionary<int, RolDataState>>(entityKeys.Count);
            // A null placeholder per entity marks "not read". The final pass turns every remaining
            // null into an empty dictionary, so callers never receive null values. A repeated key
            // makes Add throw.
            foreach (string key in entityKeys)
            {
                retDic.Add(key, null);
            }
            foreach (var entityKey in entityKeys)
            {
                var uploadtype = this.JudgeUploadType(taskId, period, entityKey);
                if (uploadtype == UploadFlowJudger.UploadFlowType.UploadEachForm || uploadtype == UploadFlowJudger.UploadFlowType.UploadBothByEntityAndForm)
                {
                    formEntityList.Add(entityKey);
                }
                if (uploadtype == UploadFlowJudger.UploadFlowType.UploadWholly)
                {
                    entityList.Add(entityKey);
                }
            }
            var dataStateDao = this.DataStateDao;

            #region 按表单上传下不替换指标ID
            if (formEntityList.Count > 0)
            {
                var rows = dataStateDao.Read(taskId, period, string.Empty, formEntityList, formIds);
                foreach (var row in rows)
                {
                    retDic[row.Key] = row.Value;
                }
            }
            #endregion

            #region 整体上传下替换指标ID
            if (entityList.Count > 0)
            {
                // A whole-mode entity has one state, which is copied under every requested form ID
                // so these entities have the same shape as the per-form ones.
                var res = dataStateDao.Read(taskId, period, string.Empty, entityList, new List<int> { 0 });
                foreach (var re in res)
                {
                    re.Value.TryGetValue(0, out RolDataState state);
                    int formsCount = formIds.Count;
                    var tempDic = new Dictionary<int, RolDataState>(formsCount);
                    foreach (var formId in formIds)
                    {
                        tempDic.Add(formId, state);
                    }
                    retDic[re.Key] = tempDic;
                }
            }
            #endregion

            // Iterates over a copy of the keys while it replaces leftover null values.
            foreach (var retKey in new List<string>(retDic.Keys))
            {
                if (retDic[retKey] == null)
                {
                    retDic[retKey] = new Dictionary<int, RolDataState>(0);
                }
            }
            return retDic;
        }

        /// <summary>
        /// 前台使用：检查指定单位的数据状态历史记录最近两次上传之间是否没有驳回
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区代码</param>
        /// <param name="entityKey">需要检查的单位主代码</param> 
        /// <returns>最近两次上传之间没有驳回返回true，否则返回false</returns>
        public bool ExistContinuousUpload(int taskId, string period, string areaCode, string entityKey)
        {
            // The code treats the last entry of the history as the most recent state and casts
            // each entry to RolDataState.
            var number = this._statisticDao.GetStateHistory(taskId, period, areaCode, entityKey);
            // A null history, or one with fewer than two entries, cannot contain two uploads.
            if (number == null || number.Count <= 1)
            {
                return false;
            }
            else
            {
                // A trailing rejection means the latest action sent the data back, so no
                // continuous upload is reported.
                if ((RolDataState)number[number.Count - 1] == RolDataState.Rejected)//若最后一次状态为驳回返回false
                {
                    return false;
                }
                // Scanning backwards, latestUploadIndex ends at the second most recent upload, and
                // latestRejectIndex holds the most recent rejection, or -1 if there is none.
                int latestUploadIndex = -1;
                int latestRejectIndex = -1;
                int count = 0;
                for (int i = number.Count - 1; i >= 0; --i)
                { 
                    if (count < 2 && (RolDataState)number[i] == RolDataState.Uploaded)
                    {
                        latestUploadIndex = i;
                        ++count;
                    }
                    if (latestRejectIndex < 0 && (RolDataState)number[i] == RolDataState.Rejected)
                    {
                        latestRejectIndex = i;
                    }
                    // The scan stops once two uploads and a rejection are found; otherwise it runs
                    // to the start of the history.
                    if (count >= 2 && latestRejectIndex > 0)
                    {
                        break;
                    }
                }
                if (count < 2)
                {
                    return false;
                }
                // True when the older of the two latest uploads comes after the latest rejection.
                // Example: [Uploaded, Rejected, Uploaded, Uploaded] gives upload index 2 and
                // reject index 1, so true; [Uploaded, Rejected, Uploaded] gives upload index 0 and
                // reject index 1, so false.
                return latestUploadIndex > latestRejectIndex;
            }
        }

        /// <summary>
        /// 前台使用：进行按组织机构级次上传的方式下统计各级组织机构数
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区代码</param>
        /// <param name="state">任务状态</param>
        /// <param name="context">上下文</param>
        /// <param name="allEntityKeys">所有单位</param>
        /// <param name="pageSize">每页个数</param>
        /// <returns>返回按级次分类的，各级单位数量与查询条件中"任务状态"数量的字典</returns>
        public Dictionary<int, EntityKeyAndTitleOrderlyDic> GetStatisticsCount(int taskid, string period, string areaCode, RolDataState state, IContext context, Dictionary<string, string> allEntityKeys, int pageSize)
        {

            // Passes straight through to StatisticDao, which does the per-level counting with
            // paging.
            return this._statisticDao.QueryCurrentInfoCount(taskid, period, areaCode, state, context, allEntityKeys, pageSize);
        }

        /// <summary>
        /// 用以查询符合条件的单位；用于单位查询
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区代码</param>
        /// <param name="state">任务状态</param>
        /// <param name="currentInfos">当前列表中每个单位、每个表单的数据状态键值对</param>
        /// <param name="checkStateInfos">当前列表中每个单位、每个表单的校验状态键值对</param>
        /// <param name="statisticInfos">当前列表中每个单位的具体信息</param>
        /// <param name="allEntityKeys">所有单位主代码</param>
        /// <param name="entityInfos">所有单位详细信息</param>
        /// <returns>单位及其任务状态具体信息</returns>
        private List<StatisticRecord> GetStatisticsByState(int taskid, string period, string areaCode, RolDataState state, Dictionary<string, Dictionary<int, DataStateRecordCurrentInfo>> currentInfos, Dictionary<string, Dictionary<int, CheckState>> checkStateInfos, Dictionary<string, DataStateRecordStatisticInfo> statisticInfos, List<string> allEntityKeys, EntityKeyAndTitleOrderlyDic entityInfos)
        {
            // All matches every entity. PartialRejected is still compared with the entity state as
            // given, but when the code looks for the last operator it searches for forms in the
            // Rejected state instead.
            bool allState = (state == RolDataState.All);
            RolDataState queryState = state;

            if (state == RolDataState.PartialRejected)
            {
                queryState = RolDataState.Rejected;
            }
            List<StatisticRecord> ret = new List<StatisticRecord>();
            foreach (var key in allEntityKeys)
            {
                // Any of the three lookups may miss; a missing entry stays null and is treated as
                // no data for that entity.
                currentInfos.TryGetValue(key, out Dictionary<int, DataStateRecordCurrentInfo> dataStateCurrentInfo);
                checkStateInfos.TryGetValue(key, out Dictionary<int, CheckState> checkStateInfo);
                statisticInfos.TryGetValue(key, out DataStateRecordStatisticInfo statisticInfo);
                // 获取该单位填报模式
                UploadFlowType uploadFlowType = this.JudgeUploadType(taskid, period, key);
                if (uploadFlowType == UploadFlowType.UploadWholly)
                {
                    DataStateRecordCurrentInfo curInfo = null;
                    if (dataStateCurrentInfo != null)
                    {
                        dataStateCurrentInfo.TryGetValue(0, out curInfo);
                    }
                    // With no form-0 row the entity has no recorded action, so a fresh info object
                    // marks it Original.
                    if (curInfo == null)
                    {
                        curInfo = new DataStateRecordCurrentInfo{DataState = RolDataState.Original};
                    }
                    if (allState || curInfo.DataState == state)
                    {
                        // 获取校验状态
                        CheckState tempCheckState = CheckState.UnKnow;
                        if (checkStateInfo != null)
                        {
                            // The check state is read from the entity row under form 0. If it is
                            // missing, TryGetValue leaves the enum default.
                            checkStateInfo.TryGetValue(0, out tempCheckState);
                        }
                        // entityInfos holds every key here, because the public overload builds
                        // allEntityKeys from entityInfos' own keys.
                        var record = new StatisticRecord(key, entityInfos[key], curInfo, statisticInfo);
                        record.CheckState = tempCheckState;
                        ret.Add(record);
                    }
                }
                else if (uploadFlowType == UploadFlowType.UploadEachForm)
                {
                    // Per-form mode: the state is computed from the real forms, skipping form 0.
                    // The operator shown is that of the first form, in dictionary order, whose
                    // state matches queryState, or of the first form at all when All is asked.
                    RolDataState dataState = RolDataState.Original;
                    string lasterOperator = null;
                    if (dataStateCurrentInfo != null)
                    {
                        // 使用表单状态计算实体状态
                        var dataStates = new Dictionary<int, RolDataState>(dataStateCurrentInfo.Count);
                        foreach (var tempKeyValue in dataStateCurrentInfo)
                        {
                            if (tempKeyValue.Key != 0)
                            {
                                var dataStateRecordCurrentInfo = tempKeyValue.Value;
                                dataStates.Add(tempKeyValue.Key, dataStateRecordCurrentInfo.DataState);
                                if (lasterOperator == null)
                                {
                                    if (allState || queryState == dataStateRecordCurrentInfo.DataState)
                                    {
                                        lasterOperator = dataStateRecordCurrentInfo.Operator;
                                    }
                                }
                            }
                        }
                        dataState = EachFormUploadModeHelper.CalculateEntityState(taskid, key, period, areaCode, dataStates);
                    }
                    // Matching uses the computed state, so an entity without rows counts as
                    // Original and matches only Original or All.
                    if (allState || dataState == state)
                    {
                        CheckState tempCheckState = CheckState.UnKnow;
                        if (checkStateInfo != null)
                        {
                            // Form check states are tallied with form 0 excluded. If any form is
                            // in Error, the entity is reported as Error.
                            var errorNum = 0;
                            var unKnowNum = 0;
                            foreach (var checkState in checkStateInfo)
                            {
                                if (checkState.Key != 0)
                                {
                                    var tempState = checkState.Value;
                                    switch (tempState)
                                    {
                                        case CheckState.Error:
                                            ++errorNum;
                                            continue;
                                        case CheckState.UnKnow:
                                            ++unKnowNum;
                                            break;
                                    }
                                }
                            }
                            if (errorNum > 0)
                            {
                                tempCheckState = CheckState.Error;
                            }
                            else if (unKnowNum > 0)
                            {
                                tempCheckState = CheckState.UnKnow;
                            }
                        }
                        // Uses the constructor without a current-info object; state, operator and
                        // check state are set from the values computed above.
                        var record = new StatisticRecord(key, entityInfos[key], statisticInfo);
                        record.DataState = dataState;
                        record.Operator = lasterOperator;
                        record.CheckState = tempCheckState;
                        ret.Add(record);
                    }
				}
				else if (uploadFlowType == UploadFlowType.UploadBothByEntityAndForm)
				{
					// Mixed mode takes the entity state from its own form-0 row. The operator
					// search scans every entry, form 0 included, and stops at the first one whose
					// state matches.
					var dataState = RolDataState.Original;
					string lasterOperator = null;
					if (dataStateCurrentInfo != null)
					{
						if (dataStateCurrentInfo.TryGetValue(0, out var dataStateRecordCurrentInfo))
						{
							dataState = dataStateRecordCurrentInfo.DataState;
						}
						// 计算表单最后操作人
						foreach (var tempKeyValue in dataStateCurrentInfo)
						{
							dataStateRecordCurrentInfo = tempKeyValue.Value;
							if (allState || queryState == dataStateRecordCurrentInfo.DataState)
							{
								lasterOperator = dataStateRecordCurrentInfo.Operator;
								break;
							}
						}
					}

					if (allState || dataState == state)
					{
						CheckState tempCheckState = CheckState.UnKnow;
						// Unlike per-form mode, the check state of form 0 is included in the
						// tally, and any Error again makes the entity Error.
						if (checkStateInfo != null)
						{
							var errorNum = 0;
							var unKnowNum = 0;
							foreach (var checkState in checkStateInfo)
							{
								switch (checkState.Value)
								{
									case CheckState.Error:
										++errorNum;
										continue;
									case CheckState.UnKnow:
										++unKnowNum;
										break;
								}
							}
							if (errorNum > 0)
							{
								tempCheckState = CheckState.Error;
							}
							else if (unKnowNum > 0)
							{
								tempCheckState = CheckState.UnKnow;
							}
						}
						var record = new StatisticRecord(key, entityInfos[key], statisticInfo);
						record.DataState = dataState;
						record.Operator = lasterOperator;
						record.CheckState = tempCheckState;
						ret.Add(record);
					}
				}
                else
                {
                    // An entity of unknown upload mode aborts the whole query instead of being
                    // skipped.
                    throw new DataStateException(string.Format("不能判断单位{0}的" + StaticName.Upload + "方式。", key));
                }
            }
            return ret;
        }

        /// <summary>
        /// 用以查询符合条件的单位；用于单位查询
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区代码</param>
        /// <param name="state">任务状态</param>
        /// <param name="context">上下文类型</param>
        /// <param name="entityInfos">所有单位详细信息</param>
        /// <returns>单位及其任务状态具体信息</returns>
        public List<StatisticRecord> GetStatisticsByState(int taskid, string period, string areaCode, RolDataState state, IContext context, EntityKeyAndTitleOrderlyDic entityInfos)
        {
            var allEntityKey = new List<string>(entityInfos.Keys);
            List<string> curEntityKeys = null;
            Dictionary<string, Dictionary<int, DataStateRecordCurrentInfo>> currentInfos;

            // QueryCurrentInfo narrows the keys to curEntityKeys, and only those are used for
            // check states and statistic infos. The private overload still walks every key, so
            // entities outside the narrowed set are treated as having no data and appear when
            // Original or All is asked.
            currentInfos = this._statisticDao.QueryCurrentInfo(taskid, period, areaCode, context, allEntityKey, out curEntityKeys);
            var checkStateInfos = this._statisticDao.QueryUploadCheckState(taskid, period, areaCode, context, curEntityKeys);
            var statisticInfos = this._statisticDao.GetStatisticInfo(taskid, period, areaCode, context, curEntityKeys);
            return this.GetStatisticsByState(taskid, period, areaCode, state, currentInfos, checkStateInfos, statisticInfos, allEntityKey, entityInfos);
        }

        /// <summary>
        /// 用以查询符合条件的单位；用于单位查询
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区代码</param>
        /// <param name="state">任务状态</param>
        /// <param name="context">上下文类型</param>
        /// <param name="parentEntityKeyData">上级单位主键</param>
        /// <param name="getAllChildren">是否获取所有的子孙节点</param>
        /// <returns>单位及其任务状态具体信息</returns>
        public List<StatisticRecord> GetStatisticsByState(int taskid, string period, string areaCode, RolDataState state, IContext context, string parentEntityKeyData, bool getAllChildren)
		{
            // GetAuthDataKeyInfo supplies the entities the user may see under parentEntityKeyData,
            // optionally the whole subtree, and its key order drives the order of the result.
            var entityInfos = DataUploadManageUtil.GetAuthDataKeyInfo(taskid, context, parentEntityKeyData, getAllChildren, period, areaCode);
            return this.GetStatisticsByState(taskid, period, areaCode, state, context, entityInfos);
        }

        /// <summary>
        /// 查询未上传的单位
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区代码</param>
        /// <param name="context">上下文类型</param>
        /// <param name="parentEntityKeyData">上级单位主键</param>
        /// <param name="isAllChild">是否获取所有的子孙节点</param>
        /// <param name="pageno">当前n页</param>
        /// <param name="pagesize">每页记录数</param>
        /// <param name="total">总数(输出结果)</param>
        /// <returns>单位及其任务状态具体信息</returns>
        public List<StatisticRecord> GetUnUploadEntitys(int taskid, string period, string areaCode, IContext context, string parentEntityKeyData, bool isAllChild, int pageno, int pagesize, out int total)
        {
            // Paging and the total count are handled entirely by StatisticDao over the permitted
            // entities.
            var entityInfos = DataUploadManageUtil.GetAuthDataKeyInfo(taskid, context, parentEntityKeyData, isAllChild, period, areaCode);
            return this._statisticDao.GetUnUploadedEntitys(taskid, period, areaCode, context, entityInfos, pageno, pagesize, out total);
        }

        /// <summary>
        /// 前台使用：按数据状态统计各状态的单位数
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区代码</param>
        /// <param name="context">前台上下文</param>
        /// <param name="parentEntityKeyData">上级单位主键</param>
        /// <param name="getAllChildren">是否获取某单位下所有子孙节点</param>
        /// <returns>任务状态统计信息实体</returns>
        public StatisticSummary GetStatisticsSummary(int taskid, string period, string areaCode, IContext context, string parentEntityKeyData, bool getAllChildren)
        {
            // Entities come from the same permission-scoped lookup as the statistics queries, so
            // the summary counts only what the user may see.
            var entityInfos = DataUploadManageUtil.GetAuthDataKeyInfo(taskid, context, parentEntityKeyData, getAllChildren, period, areaCode);
            var allEntityKeys = entityInfos.Keys;

            StatisticSummary ret = new StatisticSummary();
            ret.TotleCount = allEntityKeys.Count;

            // States come from GetEntitiesState, so per-form entities are counted by their
            // computed state and unknown modes count as Original.
            var states = this.GetEntitiesState(taskid, period, areaCode, allEntityKeys);

            foreach (var state in states)
            {
                switch (state)
                {
                    case RolDataState.Uploaded:
                        ++ret.UploadCount;
                        break;
                    case RolDataState.Confirmed:
                        ++ret.ConfirmCount;
                        break;
                    case RolDataState.Rejected:
                        ++ret.RejectCount;
                        break;
                    case RolDataState.PartialRejected:
                        ++ret.PartialRejectCount;
                        break;
                    default:
                        break;
                }
            }
            // Original is the remainder: any state other than the four counted goes into
            // OriginalCount. Example: 10 entities with 3 Uploaded, 2 Confirmed and 1 Rejected give
            // OriginalCount 4.
            ret.OriginalCount = allEntityKeys.Count - ret.UploadCount - ret.ConfirmCount - ret.RejectCount - ret.PartialRejectCount;
            return ret;
        }

        /// <summary>
        /// 前台使用：获取驳回某表样对应的所有JUID及数量
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区代码</param>
        /// <param name="entityKey">单位主代码</param>
        /// <returns>驳回某表样对应的所有JUID及数量</returns>
        public List<FormRejectCountRecord> GetStatisticsRejectForm(int taskId, string period, string areaCode, string entityKey)
		{
            // Passes straight through to StatisticDao.
            return this._statisticDao.GetStatisticsFormRejectCount(taskId, period, areaCode, entityKey);
		}

		/// <summary>
		/// 仅仅当以表单为单位上传时，返回指定实体当前处于驳回状态的表单的ID
		/// </summary>
		/// <param name="taskId">任务ID</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityKey">实体</param>
		/// <returns>被驳回的表单ID</returns>
		public System.Collections.IList GetCurrentRejectForm(int taskId, string period, string areaCode, string entityKey)
        {
			// Whole-mode entities have no form rows to inspect, so they raise DataStateException,
			// as an unknown mode does.
			var upladType = this.JudgeUploadType(taskId, period, entityKey);
			if (upladType == UploadFlowJudger.UploadFlowType.Unknow)
			{
				throw new DataStateException(string.Format("错误：不能判断单位{0}的" + StaticName.Upload + "方式。", entityKey));
			}
            if (upladType == UploadFlowType.UploadEachForm || upladType == UploadFlowType.UploadBothByEntityAndForm)
			{
				var allState = this.DataStateDao.Read(taskId, period, string.Empty, entityKey);
				// Form 0 is the entity row and is removed so that only real forms can be reported
				// as rejected.
				allState.Remove(0);//全部表单状态统计与实体无关
                var ret = new List<int>(allState.Count);
                foreach(var kv in allState)
                {
                    if (kv.Value == RolDataState.Rejected)
                    {
                        ret.Add(kv.Key);
                    }
                }
                // Returns a List<int> typed as a non-generic IList. Its order follows the
                // dictionary returned by the DAO.
                return ret;
			}
			else
			{
				throw new DataStateException("此方法暂不支持其他" + StaticName.Upload + "类型。");
			}
		}

		/// <summary>
		/// 前台使用：得到某一状态操作的次数
		/// </summary>
		/// <param name="taskId">任务ID</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityKey">实体代码</param>
		/// <param name="state">需要查询其状态操作次数</param>
		/// <returns>该状态的操作次数</returns>
		public int GetEntityOperateTimes(int taskId, string period, string areaCode, string entityKey, RolDataState state)
		{
			// Passes straight through to StatisticDao.
			return this._statisticDao.GetEntityOperateTimes(taskId, period, areaCode, entityKey, state);
		}

        /// <summary>
        /// 按任务时期和单位查询指定状态的数据状态记录
        /// </summary>
        /// <param name="taskPeriods">任务ID与时期集合</param>
        /// <param name="entityKeys">实体keydata集合</param>
        /// <param name="state">数据状态</param>
        public List<DataStateRecord> QueryStateInfo(Dictionary<int, List<string>> taskPeriods, List<string> entityKeys, RolDataState state)
        {
            // Passes straight through to StatisticDao; taskPeriods maps each task ID to the
            // periods to search.
            return this._statisticDao.QueryStateInfo(taskPeriods, entityKeys, state);
        }

		/// <summary>
		/// 获取操作记录——之前的操作说明
		/// </summary>
		/// <param name="taskId">任务ID</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityKey">实体键信息</param>
		/// <param name="state">操作类型</param>
		/// <returns>操作历史记录</returns>
		public List<OperateHistoryRecord> GetOperateHistory(int taskId, string period, string areaCode, string entityKey, RolDataState state)
		{
			// The upload mode only shapes the output. An unknown mode still throws before any
			// history is read.
			var uploadtype = this.JudgeUploadType(taskId, period, entityKey);
			if (uploadtype == UploadFlowJudger.UploadFlowType.Unknow)
			{
				throw new DataStateException(string.Format("错误：不能判断单位{0}的" + StaticName.Upload + "方式。", entityKey));
			}
			// All history rows for the requested state are read once and then reshaped by mode.
			var datas = this.DataStateRecordDao.Read(taskId, period, areaCode, entityKey, state);
			var recordList = new List<OperateHistoryRecord>();
			// Records are numbered from 1 in the order they are produced below.
			var index = 1;
            if (uploadtype == UploadFlowJudger.UploadFlowType.UploadWholly)
			{
				foreach (var item in datas)
				{
					// Whole mode gives one record per stored row, with comment, time, group tag
					// and user taken directly from that row.
					recordList.Add(new OperateHistoryRecord(index++, item.Comment, item.OperateTime, item.GroupTag, item.UserName));
				}
			}
			else if (uploadtype == UploadFlowJudger.UploadFlowType.UploadEachForm)
			{
				var record = new Dictionary<string, Dictionary<int, string>>();
				var groupTag_TimeDic = new Dictionary<string, System.DateTime>();
				var groupTag_UserNameDic = new Dictionary<string, string>();
				foreach (var item in datas)
				{
					// Per-form mode groups rows by GroupTag, the tag shared by all rows written in
					// one operation. Within a tag, a later row for the same form overwrites the
					// comment, while time and user come from the first row seen for that tag.
					var groupTag = item.GroupTag;
					if (!record.ContainsKey(groupTag))
					{
						record.Add(groupTag, new Dictionary<int, string>());
					}
					record[groupTag][item.FormId] = item.Comment;
					if (!groupTag_TimeDic.ContainsKey(groupTag))
					{
						groupTag_TimeDic.Add(groupTag, item.OperateTime);
					}
					if (!groupTag_UserNameDic.ContainsKey(groupTag))
					{
						groupTag_UserNameDic.Add(groupTag, item.UserName);
					}
				}
				foreach (var kv in record)
				{
					// The entity row is dropped, because per-form history lists only real forms.
					kv.Value.Remove(0);
					recordList.Add(new OperateHistoryRecord(index++, kv.Value, groupTag_TimeDic[kv.Key], kv.Key, groupTag_UserNameDic[kv.Key]));
				}
			}
            else if (uploadtype == UploadFlowJudger.UploadFlowType.UploadBothByEntityAndForm)
            {
				var record = new Dictionary<string, Dictionary<int, string>>();
				var groupTag_TimeDic = new Dictionary<string, System.DateTime>();
				var groupTag_UserNameDic = new Dictionary<string, string>();
				foreach (var item in datas)
				{
					var groupTag = item.GroupTag;
					if (!record.ContainsKey(groupTag))
					{
						record.Add(groupTag, new Dictionary<int, string>());
					}
					record[groupTag][item.FormId] = item.Comment;
					if (!groupTag_TimeDic.ContainsKey(groupTag))
					{
						groupTag_TimeDic.Add(groupTag, item.OperateTime);
					}
					if (!groupTag_UserNameDic.ContainsKey(groupTag))
					{
						groupTag_UserNameDic.Add(groupTag, item.UserName);
					}
				}
				foreach (var kv in record)
				{
					// Mixed mode splits the form-0 comment out as the entity's comment and keeps
					// the rest per form. When the group has no form-0 row, comment holds null.
					if (kv.Value.TryGetValue(0, out var comment))
					{
						kv.Value.Remove(0);
					}
					recordList.Add(new OperateHistoryRecord(index++, comment, kv.Value, groupTag_TimeDic[kv.Key], kv.Key, groupTag_UserNameDic[kv.Key]));
				}
			}
            else
            {
                throw new DataStateException("不支持的" + StaticName.Upload + "类型。");
            }
            return recordList;

		}
		
		/// <summary>
		/// 获取操作分组标识
		/// </summary>
		/// <returns>操作分组标识</returns>
		public string GetGroupTag()
		{
			// Each call yields a new tag. Every writer draws one per operation and stamps it on
			// all the rows it writes, and GetOperateHistory groups by that tag.
			return OrderGenerator.NewStringOrder();
		}
		#endregion

        /// <summary>
        /// 前台使用：获取单位的上传方式（按表单上传、按整体上传）
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="entityKey">实体</param>
        /// <returns>表示单位上传方式的枚举值</returns>
        public UploadFlowType JudgeUploadType(int taskId, string period, string entityKey)
        {
            // Judges the mode afresh on every call from task, period and entity. All branching in
            // this class depends on the answer, and most callers throw on Unknow.
            return UploadFlowJudgeOptionManager.GetUploadFlowType(new UploadFlowJudgeParameter(taskId, period, entityKey));
        }
        /// <summary>
        /// 通过单位删除数据状态、数据状态记录
        /// </summary>
        /// <param name="entityKeys">实体keydata数组</param>
        public void DeleteDataState(List<string> entityKeys)
        {
            // 删除数据状态
            this.DataStateDao.Delete(entityKeys);

            // 删除数据状态纪录
            this.DataStateRecordDao.Delete(entityKeys);
        }
        /// <summary>
        /// 通过单位删除数据状态、数据状态记录
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="entityKeys">实体keydata数组</param>
        public void DeleteDataState(int taskId, List<string> entityKeys)
        {
            // 删除数据状态
            this.DataStateDao.Delete(taskId, entityKeys);

            // 删除数据状态纪录
            this.DataStateRecordDao.Delete(taskId, entityKeys);
        }

		#region private method
        #region on single unit basis

        /// <summary>
        /// 对某一个单位和表单执行操作
        /// </summary>
        /// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="formid">表单ID</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityId">单位主代码</param>
		/// <param name="checkState">校验状态</param>
		/// <param name="uploadInOrder">当是按阶段上传时是否按照阶段前后来执行</param>
		/// <param name="comment">邮注</param>
		/// <param name="checkAuth">是否检查权限</param>
		/// <param name="operate">操作类型</param>
		private void Operate(IContext context, int taskid, int formid, string period, string areaCode, string entityId, CheckState checkState, bool uploadInOrder, string comment, bool checkAuth, RolDataState operate)
		{
            // Stage checks run only when the caller asks and the task's DataOptions enable ordered
            // upload. Only upload and reject have stage rules, so confirm skips them either way.
            if (uploadInOrder)
            {
				var dataOptions = new DataOptions(taskid);
				if (operate == RolDataState.Uploaded)
				{
					using (var entityTable = DataUploadManageUtil.GetEntityTable(context, taskid, period, areaCode, false))
					{
						IList<string> curStageAllNotUploadedEntity = null;
						if (dataOptions.UploadInOrder && !DataUploadManageUtil.CanUploadInOrder(taskid,period, areaCode, entityId, entityTable, out curStageAllNotUploadedEntity))
						{
							throw new UploadByStageException(context, taskid, period, areaCode, curStageAllNotUploadedEntity);
						}
					}
				}
                else if (operate == RolDataState.Rejected)
                {
                    using (var entityTable = DataUploadManageUtil.GetEntityTable(context, taskid, period, areaCode, false))
                    {
                        if (dataOptions.UploadInOrder && !DataUploadManageUtil.CanRejectInOrder(taskid, period, areaCode, entityId, entityTable))
                        {
                            throw new RejectByStageException();
                        }
                    }
                }
			}

			// The mode is judged after the stage check, so a stage failure is raised before an
			// unknown mode would be.
			var uploadtype = this.JudgeUploadType(taskid, period, entityId);
			if (uploadtype == UploadFlowJudger.UploadFlowType.Unknow)
			{
                throw new DataStateException(string.Format("不能判断单位{0}的" + StaticName.Upload + "方式。", entityId));
			}
			// One tag serves all rows this call writes, so an entity row and its form rows land in
			// one history group.
			var groupTag = this.GetGroupTag();
			var userName = context.GetRolContext().UserTitle;
			if (uploadtype == UploadFlowJudger.UploadFlowType.UploadWholly)
			{
				if (checkAuth)
				{
					// Whole mode: only entity permission matters, and a single row under form 0 is
					// written.
					var canOperate = DataUploadManageUtil.CanOperateEntity(context, taskid, period, entityId, operate, areaCode);
					if (!canOperate)
					{
						throw new DataUploadAuthorityException();
					}
				}
				var record = new InsertRecord(entityId, 0, operate, comment, checkState, groupTag);
				this.DataStateRecordDao.Insert(userName, taskid, period, string.Empty, record, context);
			}
			else if (uploadtype == UploadFlowJudger.UploadFlowType.UploadBothByEntityAndForm)
			{
				// Mixed mode with a real form ID acts on that form; with form 0 it acts on the
				// entity and its eligible forms.
				if (formid != 0)
				{
					if (checkAuth)
					{
						// Form permission comes first. When FormAuthDepend is set, entity
						// permission is required as well; otherwise form permission alone is
						// enough.
						var canOperate = DataUploadManageUtil.CanOperateForm(context, taskid, formid, operate);
						if (canOperate)
						{
							canOperate = DataUploadManageUtil.FormAuthDepend ? DataUploadManageUtil.CanOperateEntity(context, taskid, period, entityId, operate, areaCode) : true;
						}
						if (!canOperate)
						{
							throw new DataUploadAuthorityException();
						}
					}
					var record = new InsertRecord(entityId, formid, operate, comment, checkState, groupTag);
					// Upload and confirm of a single form write only that form's row.
					if (operate != RolDataState.Rejected)
					{
						this.DataStateRecordDao.Insert(userName, taskid, period, string.Empty, record, context);
					}
                    else
                    {
                        var insertRecords = new List<InsertRecord>(2);
                        // Rejecting a form also rejects the entity when the entity row is Uploaded
                        // or Confirmed. The entity row is added first, and both rows go in one
                        // Insert.
                        var curState = this.DataStateDao.Read(taskid, period, string.Empty, entityId, 0);
						if (curState == RolDataState.Confirmed || curState == RolDataState.Uploaded)//单位处于已上传或已确认状态时，一并驳回单位
						{
							// The extra entity row needs entity permission too. Without it the
							// whole reject fails and nothing is written.
							if (checkAuth && !DataUploadManageUtil.CanOperateEntity(context, taskid, period, entityId, operate, string.Empty))
							{
								throw new DataUploadAuthorityException();
							}
							insertRecords.Add(new InsertRecord(entityId, 0, operate, comment, checkState, groupTag));
						}

						insertRecords.Add(record);
						this.DataStateRecordDao.Insert(userName, taskid, period, string.Empty, insertRecords, context);
					}
				}
				else
				{
					if (checkAuth)
					{
						var canOperate = DataUploadManageUtil.CanOperateEntity(context, taskid, period, entityId, operate, areaCode);
						if (!canOperate)
						{
							throw new DataUploadAuthorityException();
						}
					}
					// Finds the entity's forms whose current state allows this operation and that
					// are not hidden for this entity. Indexing by entityId works because the
					// helper adds an entry for every key passed in.
					List<int> formIds = this.GetCanOperateFormsInEntity(taskid, period, string.Empty, new List<string> { entityId }, GetJudger(operate))[entityId];
					if (operate == RolDataState.Rejected)
					{
						// For reject, RejectFormAfterRejectEntity decides between two outcomes.
						// Either the eligible forms are rejected with the entity, with forms
						// lacking permission dropped silently, or only the entity row is written.
						if (DataOptions.RejectFormAfterRejectEntity)
						{
							formIds = DataUploadManageUtil.GetCanActForm(context, taskid, formIds, operate);
						}
						else
						{
							formIds.Clear();
						}
					}
					else if (checkAuth && !DataUploadManageUtil.CanOperateForms(context, taskid, formIds, operate))
					{
						// For upload and confirm, form permission is all or nothing: if any
						// eligible form is not permitted, the whole operation fails.
						throw new DataUploadAuthorityException();
					}
					var records = new List<InsertRecord>(formIds.Count + 1);
					// The first row uses formid, which is 0 on this branch, so it is the entity
					// row; form rows follow. Example: eligible forms 3 and 8 give rows for 0, 3
					// and 8.
					records.Add(new InsertRecord(entityId, formid, operate, comment, checkState, groupTag));
					foreach (var fId in formIds)
					{
						records.Add(new InsertRecord(entityId, fId, operate, comment, checkState, groupTag));
					}
					this.DataStateRecordDao.Insert(userName, taskid, period, string.Empty, records, context);
				}
			}
            else if (uploadtype == UploadFlowJudger.UploadFlowType.UploadEachForm)
            {
				// Per-form mode has no entity row, so form 0 is refused here.
				if (formid == 0)
				{
					throw new DataStateException("无效的表单ID。");
				}

                if (checkAuth)
                {
                    var canOperate = DataUploadManageUtil.CanOperateForm(context, taskid, formid, operate);
                    if (canOperate)
                    {
                        canOperate = DataUploadManageUtil.FormAuthDepend ? DataUploadManageUtil.CanOperateEntity(context, taskid, period, entityId, operate, areaCode) : true;
                    }
                    if (!canOperate)
                    {
                        throw new DataUploadAuthorityException();
                    }
                }
                var record = new InsertRecord(entityId, formid, operate, comment, checkState, groupTag);
				// Per-form mode writes just the one form row, with no entity row and no check of
				// the form's current state.
				this.DataStateRecordDao.Insert(context.GetRolContext().UserTitle, taskid, period, string.Empty, record, context);
            }
			else
			{
				// Any other mode value is refused.
				throw new DataStateException("不支持的" + StaticName.Upload + "类型。");
			}
		}
        #endregion

        #region on batch entity basis

        /// <summary>
        /// 后台使用：批量操作
        /// 记录操作动作
        /// </summary>
        /// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityIds">单位主代码</param>
		/// <param name="comment">邮注</param>
		/// <param name="upLoadInOrder">当选用阶段上传方式时是否按阶段依次操作</param>
		/// <param name="operate">操作类型</param>
		/// <returns>成功操作的实体主代码</returns>
		private string[] OperateEntities(IContext context, int taskid, string period, string areaCode, List<string> entityIds, string comment, bool upLoadInOrder, RolDataState operate)
		{
			// Only the three state transitions are accepted, and anything else fails before
			// filtering.
			bool isUpload = operate == RolDataState.Uploaded;
			bool isConfirm = operate == RolDataState.Confirmed;
			bool isReject = operate == RolDataState.Rejected;
			if (!(isUpload || isConfirm || isReject))
			{
				throw new DataStateException("不支持的" + StaticName.Upload + "操作类型。");
			}
			List<string> successEntities = new List<string>(entityIds.Count);

			//初步过滤，比如不属于当前登录人所在地区，属于别人的上传
			DataUploadManageUtil.FlitrateEntityByAuthority(context, taskid, period, areaCode, entityIds, operate);
			// Entities are filtered in place, first by authority and then, if requested, by stage
			// order. The flag tells the stage filter whether it filters for upload (true) or
			// reject (false), and confirm has no stage filter.
			if (upLoadInOrder)
			{
				//阶段不符的过滤掉
				if (isUpload)
				{
					DataUploadManageUtil.FlitrateEntityUploadInorder(entityIds, context, taskid, period, areaCode, true);
				}
				else if (isReject)
				{
					DataUploadManageUtil.FlitrateEntityUploadInorder(entityIds, context, taskid, period, areaCode, false);
				}
			}

			List<string> keysUploadForEntity = new List<string>(entityIds.Count);
			List<string> keysUploadForLoop = new List<string>(entityIds.Count);
			List<string> keysUploadEachForm = new List<string>(entityIds.Count);
			// Entities are sorted by upload mode. Those of unknown mode fall through the switch
			// and are neither written nor reported as successful.
			foreach (var key in entityIds)
			{
				var uploadType = this.JudgeUploadType(taskid, period, key);
				switch (uploadType)
				{
					case UploadFlowJudger.UploadFlowType.UploadWholly:
						keysUploadForEntity.Add(key);
						break;
					case UploadFlowJudger.UploadFlowType.UploadEachForm:
						keysUploadEachForm.Add(key);
						break;
					case UploadFlowJudger.UploadFlowType.UploadBothByEntityAndForm:
						keysUploadForLoop.Add(key);
						break;
					default:
						//什么也不做
						break;
				}
			}
			var insertRecords = new List<InsertRecord>();
			// One group tag serves the whole batch, so every entity written here shares one
			// history group.
			var groupTag = this.GetGroupTag();
			if (keysUploadForEntity.Count > 0)//按整体模式上传
			{
				foreach (var key in keysUploadForEntity)
				{
					// Whole-mode entities are written without any state or form check, and all
					// count as successful.
					insertRecords.Add(new InsertRecord(key, 0, operate, comment, CheckState.UnKnow, groupTag));
				}
				successEntities.AddRange(keysUploadForEntity);
			}
			// Caches form permission results by form ID across every entity in this batch, so each
			// form's permission is asked at most once.
			var formAuthCache = new Dictionary<int, bool>();
            if (keysUploadForLoop.Count > 0)
            {
				// One DAO read yields, for every mixed-mode entity, the visible forms whose state
				// allows this operation.
				var operates = this.GetCanOperateFormsInEntity(taskid, period, string.Empty, keysUploadForLoop, GetJudger(operate));
                var formLength = keysUploadForLoop.Count;
				bool isReRejectForm = DataOptions.RejectFormAfterRejectEntity;
				for (int i = 0; i < formLength; ++i)
				{
                    var uploadEntityKey = keysUploadForLoop[i];
                    var canOperateFormsId = operates[uploadEntityKey];

					if (isReject)//根据配置模拟驳回审核或审批状态
					{
						// A mixed-mode reject always writes the entity row and counts the entity
						// as successful, even when no form qualifies. Forms follow only when
						// RejectFormAfterRejectEntity is set, and those without permission are
						// dropped silently.
						insertRecords.Add(new InsertRecord(uploadEntityKey, 0, operate, comment, CheckState.UnKnow, groupTag));
						if (isReRejectForm)//驳回审批单位下的表单(识别这次哪些表单被驳回)
						{
							canOperateFormsId = DataUploadManageUtil.GetCanActFormUsingGivenCache(context, taskid, canOperateFormsId, operate, formAuthCache);
							foreach (var fId in canOperateFormsId)
							{
								insertRecords.Add(new InsertRecord(uploadEntityKey, fId, operate, comment, CheckState.UnKnow, groupTag));
							}
						}

						successEntities.Add(uploadEntityKey);
					}
					else if (DataUploadManageUtil.CanOperateFormsUsingGivenCache(context, taskid, canOperateFormsId, operate, formAuthCache))
					{
						// Upload and confirm need permission on every eligible form of the entity;
						// otherwise the entity is skipped entirely rather than partly written.
						insertRecords.Add(new InsertRecord(uploadEntityKey, 0, operate, comment, CheckState.UnKnow, groupTag));
						foreach (var fId in canOperateFormsId)
						{
							insertRecords.Add(new InsertRecord(uploadEntityKey, fId, operate, comment, CheckState.UnKnow, groupTag));
						}

						successEntities.Add(uploadEntityKey);
					}
				}
			}
			if (keysUploadEachForm.Count > 0)
			{
				var operates = this.GetCanOperateFormsInEntity(taskid, period, string.Empty, keysUploadEachForm, GetJudger(operate));
                var formLength = keysUploadEachForm.Count;
				for (int i = 0; i < formLength; ++i)
				{
					var uploadEntityKey = keysUploadEachForm[i];
                    var canOperateFormsId = operates[uploadEntityKey];
                    // Per-form entities get form rows only, with no entity row, under the same
                    // rule that every eligible form must be permitted.
                    if (DataUploadManageUtil.CanOperateFormsUsingGivenCache(context, taskid, canOperateFormsId, operate, formAuthCache))
					{
						foreach (var fId in canOperateFormsId)
						{
							insertRecords.Add(new InsertRecord(uploadEntityKey, fId, operate, comment, CheckState.UnKnow, groupTag));
						}

						successEntities.Add(uploadEntityKey);
                    }
				}
			}
			// All rows are written in a single Insert at the end, so the batch is recorded
			// together under one user title.
			this.DataStateRecordDao.Insert(context.GetRolContext().UserTitle, taskid, period, string.Empty, insertRecords, context);
            return successEntities.ToArray();
		}

        /// <summary>
        /// 后台使用：批量操作，记录操作动作
        /// </summary>
        /// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityIds">单位主代码</param>
		/// <param name="comments">各单位的邮注</param>
		/// <param name="upLoadInOrder">当选用阶段上传方式时是否按阶段依次操作</param>
		/// <param name="operate">操作类型</param>
		/// <returns>成功操作的实体主代码</returns>
		private string[] OperateEntities(IContext context, int taskid, string period, string areaCode, List<string> entityIds, Dictionary<string, string> comments, bool upLoadInOrder, RolDataState operate)
		{
			bool isUpload = operate == RolDataState.Uploaded;
			bool isConfirm = operate == RolDataState.Confirmed;
			bool isReject = operate == RolDataState.Rejected;
			if (!(isUpload || isConfirm || isReject))
			{
				throw new DataStateException("不支持的" + StaticName.Upload + "操作类型。");
			}
			List<string> successEntities = new List<string>(entityIds.Count);

			//初步过滤，比如不属于当前登录人所在地区，属于别人的上传
			DataUploadManageUtil.FlitrateEntityByAuthority(context, taskid, period, areaCode, entityIds, operate);
			if (upLoadInOrder)
			{
				//阶段不符的过滤掉
				if (isUpload)
				{
					DataUploadManageUtil.FlitrateEntityUploadInorder(entityIds, context, taskid, period, areaCode, true);
				}
				else if (isReject)
				{
					DataUploadManageUtil.FlitrateEntityUploadInorder(entityIds, context, taskid, period, areaCode, false);
				}
			}

			List<string> keysUploadForEntity = new List<string>(entityIds.Count);
			List<string> keysUploadForLoop = new List<string>(entityIds.Count);
			List<string> keysUploadEachForm = new List<string>(entityIds.Count);
			foreach (var key in entityIds)
			{
				var uploadType = this.JudgeUploadType(taskid, period, key);
				switch (uploadType)
				{
					case UploadFlowJudger.UploadFlowType.UploadWholly:
						keysUploadForEntity.Add(key);
						break;
					case UploadFlowJudger.UploadFlowType.UploadEachForm:
						keysUploadEachForm.Add(key);
						break;
					case UploadFlowJudger.UploadFlowType.UploadBothByEntityAndForm:
						keysUploadForLoop.Add(key);
						break;
					default:
						//什么也不做
						break;
				}
			}
			var insertRecords = new List<InsertRecord>();
			var groupTag = this.GetGroupTag();
			if (keysUploadForEntity.Count > 0)//按整体模式上传
			{
				foreach (var key in keysUploadForEntity)
				{
					// Uses the same flow as the single-comment overload. Only the comment source
					// differs: entities absent from comments get a fixed default note instead of
					// an empty one.
					var comment = "无相关操作说明";
					if(comments.ContainsKey(key))
					{
						comment = comments[key];
					}
					insertRecords.Add(new InsertRecord(key, 0, operate, comment, CheckState.UnKnow, groupTag));
				}
				successEntities.AddRange(keysUploadForEntity);
			}
			var formAuthCache = new Dictionary<int, bool>();
            if (keysUploadForLoop.Count > 0)
            {
				var operates = this.GetCanOperateFormsInEntity(taskid, period, string.Empty, keysUploadForLoop, GetJudger(operate));
                var formLength = keysUploadForLoop.Count;
				// The reject option is read once per batch, as in the single-comment overload.
				var isReReject = DataOptions.RejectFormAfterRejectEntity;
                for (int i = 0; i < formLength; ++i)
                {
                    var uploadEntityKey = keysUploadForLoop[i];
					var comment = "无相关操作说明";
					if(comments.ContainsKey(uploadEntityKey))
					{
						comment = comments[uploadEntityKey];
					}
                    var canOperateFormsId = operates[uploadEntityKey];

					if (isReject)//根据配置模拟驳回审核或审批状态
					{
						insertRecords.Add(new InsertRecord(uploadEntityKey, 0, operate, comment, CheckState.UnKnow, groupTag));
						if(isReReject)//驳回审批单位下的表单(识别这次哪些表单被驳回)
						{
							canOperateFormsId = DataUploadManageUtil.GetCanActFormUsingGivenCache(context, taskid, canOperateFormsId, operate, formAuthCache);
							foreach (var fId in canOperateFormsId)
							{
								insertRecords.Add(new InsertRecord(uploadEntityKey, fId, operate, comment, CheckState.UnKnow, groupTag));
							}							
						}
						successEntities.Add(uploadEntityKey);
					}
					else if (DataUploadManageUtil.CanOperateFormsUsingGivenCache(context, taskid, canOperateFormsId, operate, formAuthCache))
					{
						insertRecords.Add(new InsertRecord(uploadEntityKey, 0, operate, comment, CheckState.UnKnow, groupTag));
						foreach (var fId in canOperateFormsId)
						{
							insertRecords.Add(new InsertRecord(uploadEntityKey, fId, operate, comment, CheckState.UnKnow, groupTag));
						}

						successEntities.Add(uploadEntityKey);
					}
				}
			}
			if (keysUploadEachForm.Count > 0)
			{
				var operates = this.GetCanOperateFormsInEntity(taskid, period, string.Empty, keysUploadEachForm, GetJudger(operate));
                var formLength = keysUploadEachForm.Count;
				for (int i = 0; i < formLength; ++i)
				{
					var uploadEntityKey = keysUploadEachForm[i];
					var comment = "无相关操作说明";
					if(comments.ContainsKey(uploadEntityKey))
					{
						comment = comments[uploadEntityKey];
					}
                    var canOperateFormsId = operates[uploadEntityKey];
                    if (DataUploadManageUtil.CanOperateFormsUsingGivenCache(context, taskid, canOperateFormsId, operate, formAuthCache))
					{
						foreach (var fId in canOperateFormsId)
						{
							insertRecords.Add(new InsertRecord(uploadEntityKey, fId, operate, comment, CheckState.UnKnow, groupTag));
						}

						successEntities.Add(uploadEntityKey);
                    }
				}
			}
			this.DataStateRecordDao.Insert(context.GetRolContext().UserTitle, taskid, period, string.Empty, insertRecords, context);
			return successEntities.ToArray();
		}
        #endregion

        #region on batch form basis

        /// <summary>
        /// 后台使用：批量操作某个实体下的表单。
        /// </summary>
        /// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="formids">表单ID</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityKey">单位主代码</param>
		/// <param name="comment">邮注</param>
		/// <param name="checkState">校验状态</param>
		/// <param name="checkAuth">是否检查权限</param>
		/// <param name="operate">操作类型</param>
		/// <returns>传入的表单ID</returns>
		private int[] OperateForms(IContext context, int taskid, List<int> formids, string period, string areaCode, string entityKey, string comment, CheckState checkState, bool checkAuth, RolDataState operate)
		{
			// Null or empty formids returns an empty array before the operation type is even
			// checked.
			if (formids == null || formids.Count <= 0)
			{
				return new int[0];
			}
			bool isUpload = operate == RolDataState.Uploaded;
			bool isConfirm = operate == RolDataState.Confirmed;
			bool isReject = operate == RolDataState.Rejected;
			if (!(isUpload || isConfirm || isReject))
			{
				throw new DataStateException("不支持的" + StaticName.Upload + "操作类型。");
			}

			var dataOptions = new DataOptions(taskid);
			// The stage check here depends only on the task's DataOptions; no caller flag can
			// bypass it.
			if (dataOptions.UploadInOrder)
			{
				if (isUpload)
				{
					using (var entityTable = DataUploadManageUtil.GetEntityTable(context, taskid, period, areaCode, false))
					{
						IList<string> curStageAllNotUploadedEntity = null;
						if (!DataUploadManageUtil.CanUploadInOrder(taskid, period, areaCode, entityKey, entityTable, out curStageAllNotUploadedEntity))
						{
							throw new UploadByStageException(context, taskid, period, areaCode, curStageAllNotUploadedEntity);
						}
					}
				}
				else if (isReject)
				{
					using (var entityTable = DataUploadManageUtil.GetEntityTable(context, taskid, period, areaCode, false))
					{
						if (!DataUploadManageUtil.CanRejectInOrder(taskid, period, areaCode, entityKey, entityTable))
						{
							throw new RejectByStageException();
						}
					}
				}
			}

			var uploadtype = this.JudgeUploadType(taskid, period, entityKey);
			if (uploadtype == UploadFlowJudger.UploadFlowType.Unknow)
			{
				throw new DataStateException("不支持的" + StaticName.Upload + "类型。");
			}
            // Whole-mode entities have no form rows, so form-level operations on them are refused.
            if (uploadtype == UploadFlowJudger.UploadFlowType.UploadWholly)
			{
				throw new System.NotSupportedException("错误：整体" + StaticName.Upload + "方式下操作表单。");
			}
			List<int> operateFormIds;
			// With checkAuth, FormAuthDepend makes entity permission mandatory and throws if it is
			// missing. Forms without permission are then dropped silently, and if none remain
			// nothing is written.
			if (checkAuth)
			{
				if (DataUploadManageUtil.FormAuthDepend)
				{
					var entityCanOperate = DataUploadManageUtil.CanOperateEntity(context, taskid, period, entityKey, operate, areaCode);
					if (!entityCanOperate)
					{
						throw new DataUploadAuthorityException();
					}
				}
				operateFormIds = DataUploadManageUtil.GetCanActForm(context, taskid, formids, operate);//静默过滤无权限指标
				if (operateFormIds.Count == 0)
				{
					return new int[0];
				}
			}
			else
			{
				// Without checkAuth the caller's list is used as is.
				operateFormIds = formids;
			}

			List<InsertRecord> insertRecords = new List<InsertRecord>();
			var groupTag = this.GetGroupTag();
			if (uploadtype == UploadFlowJudger.UploadFlowType.UploadBothByEntityAndForm)
			{
                if (isReject)
                {
                    // In mixed mode, a reject also rejects the entity when its form-0 row is
                    // Uploaded or Confirmed; that extra row needs entity permission under
                    // checkAuth.
                    var curState = this.DataStateDao.Read(taskid, period, string.Empty, entityKey, 0);
                    if (curState == RolDataState.Confirmed || curState == RolDataState.Uploaded)//单位处于已上传或已确认状态时，一并驳回单位
                    {
                        if (checkAuth && !DataUploadManageUtil.CanOperateEntity(context, taskid, period, entityKey, operate, string.Empty))
                        {
                            throw new DataUploadAuthorityException();
                        }
                        insertRecords.Add(new InsertRecord(entityKey, 0, operate, comment, checkState, groupTag));
                    }
                }
			}

			foreach (int fId in operateFormIds)
			{
				// One row per remaining form, carrying the caller's comment and checkState and
				// sharing the group tag with any entity row.
				insertRecords.Add(new InsertRecord(entityKey, fId, operate, comment, checkState, groupTag));
			}
			this.DataStateRecordDao.Insert(context.GetRolContext().UserTitle, taskid, period, string.Empty, insertRecords, context);
			// The return value is the caller's formids as passed in.
			return formids.ToArray();
		}

        /// <summary>
        ///  后台使用：批量操作指定的实体下的数据
        /// 阶段控制当按阶段上传时，只对能上传的单位批量上传表单
        /// </summary>
        /// <param name="context">业务应用上下文</param>
		/// <param name="taskid">任务ID</param>
		/// <param name="formids">表单ID</param>
		/// <param name="period">时期</param>
		/// <param name="areaCode">地区代码</param>
		/// <param name="entityKeys">单位主代码</param>
		/// <param name="comment">邮注</param>
		/// <param name="checkState">校验状态</param>
		/// <param name="checkAuth">是否检查权限</param>
		/// <param name="upLoadInOrder">当选用按阶段上传方式时是否按每个阶段依次上传</param>
		/// <param name="operate">操作类型</param>
		/// <returns>实际操作的单位主代码</returns>
		private string[] OperateEntitiesAndForms(IContext context, int taskid, List<int> formids, string period, string areaCode, List<string> entityKeys, string comment, CheckState checkState, bool checkAuth, bool upLoadInOrder, RolDataState operate)
		{
			// Any null or empty input list returns an empty array.
			if (entityKeys == null || entityKeys.Count == 0 || formids == null || formids.Count == 0)
			{
				return new string[0];
			}
			bool isUpload = operate == RolDataState.Uploaded;
			bool isConfirm = operate == RolDataState.Confirmed;
			bool isReject = operate == RolDataState.Rejected;
			if (!(isUpload || isConfirm || isReject))
			{
				throw new DataStateException("不支持的" + StaticName.Upload + "操作类型。");
			}
			// The stage filter runs before grouping and acts on entityKeys itself. It may empty
			// the list, and the check that follows catches that case.
			if (upLoadInOrder)
			{
				//阶段不符的过滤掉
				if (isUpload)
				{
					DataUploadManageUtil.FlitrateEntityUploadInorder(entityKeys, context, taskid, period, areaCode, true);
				}
				else if (isReject)
				{
					DataUploadManageUtil.FlitrateEntityUploadInorder(entityKeys, context, taskid, period, areaCode, false);
				}
			}
			if (entityKeys.Count == 0)
			{
				return new string[0];
			}

			List<string> keysUploadForEntity = new List<string>();
			List<string> keysUploadForLoop = new List<string>();
			List<string> keysUploadEachForm = new List<string>();
			foreach (var key in entityKeys)
			{
				var uploadType = this.JudgeUploadType(taskid, period, key);
				switch (uploadType)
				{
					case UploadFlowJudger.UploadFlowType.UploadWholly:
						keysUploadForEntity.Add(key);
						break;
					case UploadFlowJudger.UploadFlowType.UploadEachForm:
						keysUploadEachForm.Add(key);
						break;
					case UploadFlowJudger.UploadFlowType.UploadBothByEntityAndForm:
						keysUploadForLoop.Add(key);
						break;
					default:
						//什么也不做
						break;
				}
			}
			var operateFormIds = formids;
			// Whole-mode entities always go through the authority filter. Per-form and mixed
			// entities are filtered only under FormAuthDepend, and mixed ones also on reject,
			// where an entity row may be written.
			if (checkAuth)
			{
				DataUploadManageUtil.FlitrateEntityByAuthority(context, taskid, period, areaCode, keysUploadForEntity, operate);
				if(DataUploadManageUtil.FormAuthDepend)
				{
					DataUploadManageUtil.FlitrateEntityByAuthority(context, taskid, period, areaCode, keysUploadEachForm, operate);
					DataUploadManageUtil.FlitrateEntityByAuthority(context, taskid, period, areaCode, keysUploadForLoop, operate);
				}
				else if(isReject)
				{
					DataUploadManageUtil.FlitrateEntityByAuthority(context, taskid, period, areaCode, keysUploadForLoop, operate);
				}
				// If every group is empty after filtering, nothing is written.
				if (keysUploadForEntity.Count == 0 && keysUploadForLoop.Count == 0 && keysUploadEachForm.Count == 0)
				{
					return new string[0];
				}

				if (keysUploadForLoop.Count > 0 || keysUploadEachForm.Count > 0)
				{
					// Form permission is checked only when some entity will get form rows. The
					// filtered list then applies to every entity in both groups.
					operateFormIds = DataUploadManageUtil.GetCanActForm(context, taskid, formids, operate);//过滤无操作权限的指标
					if (operateFormIds.Count == 0)
					{
						return new string[0];
					}
				}
			}

			var groupTag = this.GetGroupTag();
			List<InsertRecord> insertRecords = new List<InsertRecord>();
			List<string> successEntities = new List<string>(entityKeys.Count);
			if (keysUploadForEntity.Count > 0)
			{
				foreach (var key in keysUploadForEntity)
				{
					insertRecords.Add(new InsertRecord(key, 0, operate, comment, CheckState.UnKnow, groupTag));
				}
				successEntities.AddRange(keysUploadForEntity);
			}
			if (keysUploadForLoop.Count > 0)
			{
				// One DAO read yields each mixed entity's forms whose state allows the operation
				// and that are not hidden.
				var canOperateFormsIds = this.GetCanOperateFormsInEntity(taskid, period, string.Empty, keysUploadForLoop, GetJudger(operate));
				// GetEntitiesState returns states in the order of keysUploadForLoop, so
				// belowStates[i] belongs to keysUploadForLoop[i].
				var belowStates = this.GetEntitiesState(taskid, period, areaCode, keysUploadForLoop);

				for (int i = 0; i < keysUploadForLoop.Count; ++i)
				{
					var key = keysUploadForLoop[i];
					var entityState = belowStates[i];
					if (isReject)
					{
						// On reject, the entity row is added only when the entity is Uploaded or
						// Confirmed.
						if (entityState == RolDataState.Uploaded || entityState == RolDataState.Confirmed)
						{
							insertRecords.Add(new InsertRecord(key, 0, operate, comment, CheckState.UnKnow, groupTag));
						}
					}
					var canOperateFormsId = canOperateFormsIds[key];
					// A form row is written only for forms that were requested and are eligible,
					// and the entity counts as successful even if no form qualifies. Example:
					// requested [1, 2, 3] and eligible [2, 3, 9] give rows for 2 and 3.
					foreach (var fId in operateFormIds)
					{
						if (canOperateFormsId.Contains(fId))
						{
							insertRecords.Add(new InsertRecord(key, fId, operate, comment, CheckState.UnKnow, groupTag));
						}
					}
					successEntities.Add(key);
				}
			}

			if (keysUploadEachForm.Count > 0)
			{
				var canOperateFormsIds = this.GetCanOperateFormsInEntity(taskid, period, string.Empty, keysUploadEachForm, GetJudger(operate));
				foreach (var key in keysUploadEachForm)
				{
					var canOperateFormsId = canOperateFormsIds[key];
					foreach (var fId in operateFormIds)
					{
						if (canOperateFormsId.Contains(fId))
						{
							insertRecords.Add(new InsertRecord(key, fId, operate, comment, CheckState.UnKnow, groupTag));
						}
					}
					// Per-form entities follow the same intersection rule with no entity row, and
					// each is reported as successful.
					successEntities.Add(key);
				}
			}

			this.DataStateRecordDao.Insert(context.GetRolContext().UserTitle, taskid, period, string.Empty, insertRecords, context);
			return successEntities.ToArray();
		}

		/// <summary>
		/// 获取某些单位下可以操作的指标ID
		/// </summary>
		/// <param name="taskId">任务ID</param>
		/// <param name="period">时期</param>
		/// <param name="dataAreaCode">地区代码</param>
		/// <param name="entityKeys">单位主代码</param>
		/// <param name="judger">当前状态判定委托</param>
		/// <returns>各单位下可操作的指标数组</returns>
		private Dictionary<string, List<int>> GetCanOperateFormsInEntity(int taskId, string period, string dataAreaCode, List<string> entityKeys, StateIsAllowToOperate judger)
		{
			// The task's full form list is read for every entity; forms hidden for a given entity
			// are removed below.
			var formIds = DataUploadManageUtil.GetAllFormIds(taskId);

			Dictionary<string, List<int>> ret = new Dictionary<string, List<int>>();
			var allState = this.DataStateDao.Read(taskId, period, string.Empty, entityKeys, formIds);
			// One runtime view controller serves the whole loop.
			var runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
			foreach (var key in entityKeys)
			{
				// Hidden forms depend on the entity's own data, so its name and value set is built
				// per entity.
				var curEntityData = DataUploadManageUtil.ToNameValueSet(AppUtils.CurrentContext, taskId, period, key);
				var curHiddenForm = runTimeViewController.GetHiddenForms(curEntityData, dataAreaCode, taskId);
				var curState = allState[key];
				List<int> canOperateForms = new List<int>(curState.Count);
				// Every entity key gets an entry, even an empty list, so callers can index the
				// result directly.
				ret.Add(key, canOperateForms);
				foreach (var state in curState)//对当前单位下的全部表单进行状态判断，决定是否可操作
				{
					int formId = state.Key;
					// A form qualifies when the judger accepts its current state and it is not
					// hidden. Hidden-form keys are compared with the form ID as a string.
					if (judger(state.Value) && !curHiddenForm.ContainsKey(formId.ToString()))
					{
						canOperateForms.Add(formId);
					}
				}
			}
			return ret;
		}
		#endregion

        #region full entity set operate

        /// <summary>
        /// 根据传入的实体key集根据顺阶操作
        /// </summary>
        /// <param name="context">DotNet环境</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">当前时期</param>
        /// <param name="dataAreaCode">当前默认地区</param>
        /// <param name="rootEntityKeyData">根实体主键</param>
        /// <param name="entityTable">实体表</param>
        /// <param name="entityKeyStateDic">实体操作前的状态字典</param>
        /// <param name="postil">上传说明</param>
        /// <returns>批量操作后的单位主代码</returns>
        private string[] FilterUploadEntityKeys(IContext context, int taskId, string period, string dataAreaCode, string rootEntityKeyData, IEntityTable entityTable, Dictionary<string, RolDataState> entityKeyStateDic, string postil)
        {
            var uploadEntityKeys = new List<string>();
            // The list collects keys during the recursive walk and is returned as an array.
            this.FilterUploadEntityKeys(ref uploadEntityKeys, context, taskId, period, dataAreaCode, rootEntityKeyData, entityTable, entityKeyStateDic, postil);
            return uploadEntityKeys.ToArray();
        }

        /// <summary>
        /// 上传单位，并将上传成功的实体KeyData加入到uploadEntityKeys中
        /// </summary>
        /// <param name="uploadEntityKeys">加入上传成功的实体KeyData的集合</param>
        /// <param name="context">上下文对象</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">当前时期</param>
        /// <param name="dataAreaCode">当前默认地区</param>
        /// <param name="parentEntityKey">当前实体主键</param>
        /// <param name="entityTable">实体表</param>
        /// <param name="entityKeyStateDic">实体状态字典</param>
        /// <param name="postil">上传说明</param>
        private void FilterUploadEntityKeys(ref List<string> uploadEntityKeys, IContext context, int taskId, string period, string dataAreaCode, string parentEntityKey, IEntityTable entityTable, Dictionary<string, RolDataState> entityKeyStateDic, string postil)
        {
            // Post-order walk: all descendants are handled before the current entity, so uploads
            // climb from the leaves to the root.
            var childrenRows = entityTable.GetChildRows(parentEntityKey);
            foreach (var childRow in childrenRows)
            {
                this.FilterUploadEntityKeys(ref uploadEntityKeys, context, taskId, period, dataAreaCode, childRow.EntityKeyData, entityTable, entityKeyStateDic, postil);
            }

            // The current entity is uploaded only if no child is still Original or Rejected; one
            // such child stops it. entityKeyStateDic must hold every child key, or the indexer
            // throws KeyNotFoundException.
            foreach (var childRow in childrenRows)
            {
                RolDataState childState = entityKeyStateDic[childRow.EntityKeyData];
                if (childState == RolDataState.Original || childState == RolDataState.Rejected)//只要有子级没有上传，当前不用再继续判断和上传
                {
                    return;
                }
            }

            // The current entity must itself be Original or Rejected, and the permission check
            // must pass. The check uses the task period's start and end dates and passes the
            // operation code as given.
            bool isParentNotUploaded = entityKeyStateDic[parentEntityKey] == RolDataState.Original || entityKeyStateDic[parentEntityKey] == RolDataState.Rejected;
            var taskDateDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskId, period);
            bool isAuthed = DataAuthority.CanOperateEntity(context, DataUploadManageUtil.GetDefaultEntityViewDefine(taskId, context), dataAreaCode, parentEntityKey, 4, taskDateDefine.StartDate, taskDateDefine.EndDate);
            if (isParentNotUploaded)
            {
                if (isAuthed && this.OperateEntity(context, taskId, period, dataAreaCode, postil, parentEntityKey, RolDataState.Uploaded, CheckState.UnKnow, 2))//单条操作，不需自动识别操作的指标
                {
                    // After a successful upload the dictionary is updated, so the parent sees this
                    // entity as Uploaded, and the key is recorded once. Example: root R with
                    // children A (Original, permitted) and B (Uploaded): A is uploaded first, then
                    // R finds no child still pending and is uploaded if permitted.
                    entityKeyStateDic[parentEntityKey] = RolDataState.Uploaded;
                    if (!uploadEntityKeys.Contains(parentEntityKey))
                    {
                        uploadEntityKeys.Add(parentEntityKey);
                    }
                }
            }
        }

        /// <summary>
        /// 根据传入的实体key集根据顺阶操作
        /// </summary>
        /// <param name="context">DotNet环境</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">当前时期</param>
        /// <param name="dataAreaCode">当前默认地区</param>
        /// <param name="rootEntityKeyData">根实体主键</param>
        /// <param name="entityTable">实体表</param>
        /// <param name="entityKeyStateDic">实体操作前的状态字典</param>
        /// <param name="postil">驳回说明</param>
        /// <returns>批量操作后的单位主代码</returns>
        private string[] FilterRejectEntityKeys(IContext context, int taskId, string period, string dataAreaCode, string rootEntityKeyData, IEntityTable entityTable, Dictionary<string, RolDataState> entityKeyStateDic, string postil)
        {
            var rejectEntityKeys = new List<string>();
            // The root key is passed both as the root marker and as the starting node, so the root
            // itself is never rejected by this walk.
            this.FilterRejectEntityKeys(ref rejectEntityKeys, context, taskId, period, dataAreaCode, rootEntityKeyData, rootEntityKeyData, entityTable, entityKeyStateDic, postil);
            return rejectEntityKeys.ToArray();
        }

        /// <summary>
        /// 驳回单位，并将驳回成功的实体KeyData加入到rejectEntityKeys中
        /// </summary>
        /// <param name="rejectEntityKeys">加入驳回成功的实体KeyData的集合</param>
        /// <param name="context">上下文对象</param>
        /// <param name="taskId">任务ID对象</param>
        /// <param name="period">当前时期</param>
        /// <param name="dataAreaCode">当前默认地区</param>
        /// <param name="rootEntityKeyData">根实体主键</param>
        /// <param name="parentEntityKey">当前实体主键</param>
        /// <param name="entityTable">实体表</param>
        /// <param name="entityKeyStateDic">实体状态字典</param>
        /// <param name="postil">驳回意见</param>
        private void FilterRejectEntityKeys(ref List<string> rejectEntityKeys, IContext context, int taskId, string period, string dataAreaCode, string rootEntityKeyData, string parentEntityKey, IEntityTable entityTable, Dictionary<string, RolDataState> entityKeyStateDic, string postil)
        {
            // Pre-order walk: a non-root entity is considered only when its parent is no longer
            // Uploaded or Confirmed, so rejection flows down one level at a time.
            if (!parentEntityKey.Equals(rootEntityKeyData))//如果不是第一次（即级次最高级）加载判断父节点是否可以判断
            {
                // The parent key is read from this entity's row and looked up in entityKeyStateDic
                // as a string, so the parent must be present there.
                object grandParentKeyData = entityTable.FindByEntityKey(parentEntityKey).ParentEntityKey;

                RolDataState parentOfParentState = entityKeyStateDic[grandParentKeyData.ToString()];
                // A parent that is still Uploaded or Confirmed ends the walk here, skipping this
                // entity's whole subtree.
                if (parentOfParentState == RolDataState.Uploaded || parentOfParentState == RolDataState.Confirmed)//上级单位未驳回过来直接返回
                {
                    return;
                }

                // The entity must be Uploaded or Confirmed and pass the permission check to be
                // rejected; the operation code is passed as given.
                bool isParentUploaded = entityKeyStateDic[parentEntityKey] == RolDataState.Uploaded || entityKeyStateDic[parentEntityKey] == RolDataState.Confirmed;
                var taskDateDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskId, period);
                bool isAuthed = DataAuthority.CanOperateEntity(context, DataUploadManageUtil.GetDefaultEntityViewDefine(taskId, context), dataAreaCode, parentEntityKey, 5, taskDateDefine.StartDate, taskDateDefine.EndDate);

                if (isParentUploaded)
                {
                    if (isAuthed && this.OperateEntity(context, taskId, period, dataAreaCode, postil, parentEntityKey, RolDataState.Rejected, CheckState.UnKnow, 3))//单条操作，不需自动识别操作的指标
                    {
                        // The state is updated so the children of this entity see a rejected
                        // parent. If the reject fails, the entity stays submitted and each child
                        // returns at the parent check. Example: root R Rejected, child A Uploaded,
                        // A's child C Uploaded: A is rejected, and then C is rejected too.
                        entityKeyStateDic[parentEntityKey] = RolDataState.Rejected;
                        if (!rejectEntityKeys.Contains(parentEntityKey))
                        {
                            rejectEntityKeys.Add(parentEntityKey);
                        }
                    }
                }
            }

            // Children are visited whether or not this entity changed; each child stops on its own
            // if its parent is still submitted.
            IList<IDataRow> dataRows = entityTable.GetChildRows(parentEntityKey);

            foreach (IDataRow dataRow in dataRows)
            {
                this.FilterRejectEntityKeys(ref rejectEntityKeys, context, taskId, period, dataAreaCode, rootEntityKeyData, dataRow.EntityKeyData, entityTable, entityKeyStateDic, postil);
            }
        }
        #endregion

        #region others
		/// <summary>
		/// 操作相应的实体，并校验实体上该操作
		/// </summary>
		/// <param name="context">上下文对象</param>
		/// <param name="taskId">任务ID</param>
		/// <param name="period">时期</param>
		/// <param name="dataAreaCode">地区代码</param>
		/// <param name="postil">备注(选传)</param>
		/// <param name="entityKey">实体主键数据组</param>
		/// <param name="state">数据状态</param>
		/// <param name="checkState">校验状态</param>
		/// <param name="formOperation">表单操作类型</param>
		/// <returns>操作成功返回true，否则返回false</returns>
		private bool OperateEntity(IContext context, int taskId, string period, string dataAreaCode, string postil, string entityKey, RolDataState state, CheckState checkState, int formOperation)
        {
			// The entity's own forms are filtered by permission in place. isFormFlitrated is true
			// when no form was removed.
			var curEntityForms = DataUploadManageUtil.GetAllFormIds(taskId, entityKey, period, dataAreaCode);
            int formCount = curEntityForms.Count;
            DataUploadManageUtil.FlitrateFormByAuthority(context, taskId, curEntityForms, state);
            bool isFormFlitrated = (formCount == curEntityForms.Count);//没有表单因无权限被过滤掉

            #region 校验指标状态，如果能操作则记录相应日志
            var groupTag = this.GetGroupTag();
            var curEntityUploadtype = this.JudgeUploadType(taskId, period, entityKey);
            // A per-form entity needs permission on every one of its forms; otherwise the result
            // is false and nothing is written.
            if (curEntityUploadtype == UploadFlowJudger.UploadFlowType.UploadEachForm)
            {
                if (!isFormFlitrated)//不满足上传要求的过滤掉
                {
                    return false;
                }
                else
                {
                    try
                    {
                        // Only forms whose current state allows the operation get rows. If the
                        // read returns no forms, nothing is written and the result is still true.
                        var formStates = this.DataStateDao.Read(taskId, period, string.Empty, entityKey, curEntityForms);
                        if (formStates.Count > 0)
                        {
                            var records = new List<InsertRecord>(formStates.Count);
                            foreach (var kv in formStates)
                            {
                                if (GetJudger(state)(kv.Value))
								{
                                    records.Add(new InsertRecord(entityKey, kv.Key, state, string.Empty, checkState, groupTag));
								}
                            }
                            this.DataStateRecordDao.Insert(context.GetRolContext().UserTitle, taskId, period, string.Empty, records, context);
                        }
                        return true;
                    }
                    catch (DataStateException)
                    {
                        // A DataStateException from the read or the insert becomes false instead
                        // of propagating, which lets the tree walks carry on with other entities.
                        return false;
                    }
                }
            }
            else if (curEntityUploadtype == UploadFlowJudger.UploadFlowType.UploadWholly || curEntityUploadtype == UploadFlowJudger.UploadFlowType.UploadBothByEntityAndForm)//整体上传或按表单整体上传
            {
                try
                {
                    // Whole and mixed modes write only the entity row under form 0, with an empty
                    // comment.
                    var record = new InsertRecord(entityKey, 0, state, string.Empty, checkState, groupTag);
                    this.DataStateRecordDao.Insert(context.GetRolContext().UserTitle, taskId, period, string.Empty, record, context);
                    return true;
                }
                catch (DataStateException)
                {
                    return false;
                }
            }
            #endregion

            // An unknown mode returns false without writing.
            return false;
		}
		/// <summary>
		/// Maps an operation to the state test used to pick eligible forms. Any other operation
		/// throws DataStateException.
		/// </summary>
		private static StateIsAllowToOperate GetJudger(RolDataState operate)
		{
			switch (operate)
			{
				case RolDataState.Uploaded:
					return StateIsAllowToUpload;
				case RolDataState.Confirmed:
					return StateIsAllowToConfirm;
				case RolDataState.Rejected:
					return StateIsAllowToReject;
				default:
					throw new DataStateException("不支持的数据" + StaticName.Upload + "操作类型。");
			}
		}

		/// <summary>
		/// 当前单位状态是否可以上传
		/// </summary>
		/// <param name="state">需要判断的数据状态</param>
		/// <returns>true为可以操作，false为不可操作</returns>
		private static bool StateIsAllowToUpload(RolDataState state)
		{
			// Upload is allowed only from Original or Rejected.
			return (state == RolDataState.Original || state == RolDataState.Rejected);
		}
        /// <summary>
        /// 当前单位状态是否可以确认
        /// </summary>
        /// <param name="state">需要判断的数据状态</param>
		/// <returns>true为可以操作，false为不可操作</returns>
        private static bool StateIsAllowToConfirm(RolDataState state)
        {
            // Confirm is allowed only from Uploaded.
            return (state == RolDataState.Uploaded);
        }

        /// <summary>
        /// 当前单位状态是否可以驳回
        /// </summary>
        /// <param name="state">需要判断的数据状态</param>
		/// <returns>true为可以操作，false为不可操作</returns>
        private static bool StateIsAllowToReject(RolDataState state)
        {
            // Reject is allowed only from Uploaded or Confirmed.
            return (state == RolDataState.Uploaded || state == RolDataState.Confirmed);
        }

		/// <summary>
		/// 状态可操作性判断接口类型
		/// </summary>
		/// <param name="state">传入的需要可操作性判断的单位状态</param>
		/// <returns>可操作表示true，否则返回false</returns>
		private delegate bool StateIsAllowToOperate(RolDataState state);
		#endregion

		#endregion

		#region field
		internal const string UpLoadArea = "";
		private const int FormIdInvalid = 0;
		/// <summary>
		/// Guards creation of both DAO caches; reads that hit the cache do not take it.
		/// </summary>
		private readonly object _lockObj = new object();
		/// <summary>
		/// Holds one DataStateDao per database type, created on demand by the DataStateDao
		/// property.
		/// </summary>
		private readonly Dictionary<DatabaseType, DataStateDao> _dataStateDaos;
		/// <summary>
		/// Holds one DataStateRecordDao per database type, created on demand by the
		/// DataStateRecordDao property.
		/// </summary>
		private readonly Dictionary<DatabaseType, DataStateRecordDao> _dataStateRecordDaos;
        /// <summary>
        /// A single StatisticDao serves every database type and is created in the constructor.
        /// </summary>
        private readonly StatisticDao _statisticDao;
        #endregion
    }
}
