/*
 * Implements the final-accounts audit interface, mostly by delegating to FinalAccountsHelper and
 * reading configuration from the FinalAccountsParasHelper singleton. The methods fall into groups:
 * resolving the write-back model code and fields, deciding whether the current user or given
 * entities may write back, filtering entities by role and YJYSDW status, building the write-back
 * popup window, and grid-cell and entity lookups. Role decisions start from the user ID in
 * context.GetRolContext() and turn on a workflow role string, with "JCDW" handled as a special
 * case in several places. Several queries swallow exceptions and return null, false or Unkown
 * instead. The only instance state is the cached IsFinalAccountBusiness setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.BLL.FinalAccountsAudit.Interface;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using com.miletra.grid;
using com.miletra.expression.common;
using System.Configuration;
using CaltaFen.ROL.UI.Model;
using CaltaFen.Library.Json;
using System.Web;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.BLL.FinalAccountsAudit.Service
{
	/// <summary>
	/// 决算审核接口服务
	/// </summary>
	internal class FinalAccountsService : IFinalAccounts
	{
		/// <summary>
		/// Cached text of the IsFinalAccountBusiness app setting, filled lazily by
		/// IsFinalAccountBusiness and stored trimmed and lower-cased.
		/// </summary>
		private string _isFinalAccountBusiness;

		#region 审核回填服务

		/// <summary>
		/// 获取指定审核模型的回填记录模型编码
		/// </summary>
		/// <param name="auditModel">审核模型</param>
		/// <param name="taskID">任务ID，仅当为公式审核时，即auditModel参数为AuditModels.FormulaCheck时有效，其他模型传入任何参数均无效。</param>
		/// <param name="formulaSchemeID">公式方案ID，仅当为公式审核时，即auditModel参数为AuditModels.FormulaCheck时有效，其他模型传入任何参数均无效。</param>
		/// <param name="queryModalTitle">自定义查询界面标题。</param>
		/// <returns>模型编码。</returns>
		public string GetModeCodeForWriteBackModel( AuditModels auditModel, int taskID, int formulaSchemeID, string queryModalTitle )
		{
			// Formula audits build the code from the task's TaskSign and the scheme's Title, e.g.
			// TaskSign "T1" and Title "S" give "T1_S".
			if ( auditModel == AuditModels.FormulaCheck )
			{
				IRunTimeViewController runtimeViewController = ViewDefinitionsManagerFactory.NewInstance( ).GetRuntimeViewController( );
				TaskDefine taskDefine = runtimeViewController.QueryTaskDefine( taskID );
				// A missing task yields null, while a missing scheme below throws, so callers must
				// handle both outcomes.
				if (taskDefine == null)
					return null;
				
				IFormulaDefinitionsController formulaDefinitionsController = FormulaDefinitionsManagerFactory.NewInstance( ).getRuntimeController( );
				FormulaSchemeDefine formulaSchemeDefine = formulaDefinitionsController.QueryFormulaSchemeDefine( formulaSchemeID );
				if ( formulaSchemeDefine == null )
					throw new ArgumentException("无法获取指定的公式方案！", "formulaSchemeID");

				return string.Format("{0}_{1}", taskDefine.TaskSign, formulaSchemeDefine.Title);
			}
			else if ( auditModel == AuditModels.Query )
			{
				// For the query model the caller-supplied title is itself the code, returned even
				// when null or empty.
				return queryModalTitle;
			}

			// Every other model maps to a fixed name through MatchModeName; taskID,
			// formulaSchemeID and queryModalTitle are ignored on this path.
			return FinalAccountsHelper.MatchModeName( auditModel );
		}

		/// <summary>
		/// 获取指定审核模型的回填表的回填结果回写指标
		/// </summary>
		/// <param name="context">上下文</param>
		/// <param name="modelCode">模型编码</param>
		/// <returns>
		/// 方法返回的字典的键为表编码，值为需要回填的指标集合。
		/// 如果返回值为null，则表示没有回填结果回写指标，不回填决算结果回写标志；
		/// 如果返回的字典长度为1，则表示系统让只回填本条记录结果回写指标中的字段；
		/// 如果返回的字典长度大于1，则表示系统让跳转到查询审核过程界面。
		/// </returns>
		public Dictionary<string, FieldDefine> GetWriteBackFieldsForUserDefineModel( IContext context, string modelCode )
		{
			// Any failure inside, including a lookup miss, ends in null, which callers read as no
			// write-back fields.
			try
			{
                if (string.IsNullOrEmpty(modelCode))
					return null;

				// The user's role codes are reduced to one audit workflow role key; without one
				// there is nothing to look up.
				var roles = FinalAccountsHelper.GetRolsCodeByUser( context.GetRolContext( ).UserID );
				string auditWorkFlowRoleKey = FinalAccountsHelper.GetAuditWorkFlowRoleKey( roles );

				if ( auditWorkFlowRoleKey == null )
					return null;

				var modelOrmWriteBackFields = FinalAccountsParasHelper.GetInstace().ModelOrmWriteBackFields;

				if ( modelOrmWriteBackFields == null )
					return null;

				// "JCDW" shares the write-back field configuration stored under "YJYSDW", so the
				// key is swapped before the lookup.
				if ( auditWorkFlowRoleKey.Equals( "JCDW" ) )
					auditWorkFlowRoleKey = "YJYSDW";

				// Two-level lookup, first by model code, then by role key; if either key is
				// absent, the dictionary indexer throws KeyNotFoundException and the catch returns
				// null.
				var ormPairs = modelOrmWriteBackFields[ modelCode ][ auditWorkFlowRoleKey ];
				return FinalAccountsHelper.GetMatchFieldsForAuditWriteBack( ormPairs );
			}
			catch ( Exception )
			{
				return null;
			}
		}

        /// <summary>
        /// 获取当前用户是否能够执行执行回填
        /// </summary>
        /// <param name="context">上下文。</param>
        /// <returns>能够回填返回true，否则返回false。</returns>
        public bool JudgeCanActAuditWriteBack( IContext context )
        {
            // Any exception yields false instead of reaching the caller.
            try
            {
                var roles = FinalAccountsHelper.GetRolsCodeByUser( context.GetRolContext().UserID );

                if ( roles == null || roles.Count < 1 )
                    return false;

                // Without the ChuShiOrmRole map the "JCDW" role code cannot be resolved, so no
                // user is allowed.
                if ( FinalAccountsParasHelper.GetInstace().ChuShiOrmRole == null )
                    return false;
                
                // 只有工作流角色或者底层单位能执行回填。
                string roleCode;
                // Returns true as soon as one role qualifies, either as an audit workflow role or
                // by equalling the code mapped under "JCDW" in ChuShiOrmRole. E.g. roles [R1, R2]
                // where only R2 equals that mapped code returns true on R2.
                foreach ( var roldCode in roles )
                {
                    if ( FinalAccountsHelper.IsAuditWorkFlowRole( roldCode ) || ( FinalAccountsParasHelper.GetInstace().ChuShiOrmRole.TryGetValue( "JCDW", out roleCode ) && roldCode == roleCode ) )
                        return true;
                }

                return false;
            }
            catch ( Exception )
            {
                return false;
            }
        }

		/// <summary>
		/// 判断一个实体是否能够进行审核回填。
		/// </summary>
		/// <param name="context">上下文，不能为null，否则将引发异常。</param>
		/// <param name="entityKey">实体Key。</param>
		/// <param name="taskID">任务ID。</param>
		/// <param name="period">时期。</param>
		/// <param name="dataArea">维度数据范围。</param>
		/// <returns>true:可以回填，false:不可以回填</returns>
		public bool JudgeCanActAuditWriteBackForEntity( IContext context, string entityKey, int taskID, string period, string dataArea )
		{
			if ( string.IsNullOrEmpty( entityKey ) )
				return false;

			// Both the role and the YJYSDW check are computed up front, before any branch uses
			// them; context must not be null.
			string workflowRole = FinalAccountsHelper.GetAuditRoleForUser( context.GetRolContext( ).UserID );
			bool isYjysdw = FinalAccountsHelper.CheckIsYJYSDW( entityKey, taskID, period, dataArea );

			// 底层单位属于审核工作流中角色，判断如果是一级预算单位，另进行节点认领判定
			if ( FinalAccountsHelper.IsAuditWorkFlowUser( context.GetRolContext().UserID ) )
			{
				if ( isYjysdw )
				{
					return !FinalAccountsHelper.CheckWorkNodeIsFinished( entityKey, taskID, period, dataArea, workflowRole );
				}
			}

			// 判断是否是非一级预算单位，如果是则按照之前逻辑,再看是不是非审核工作流中的一级预算单位
			if ( workflowRole == "JCDW" && !isYjysdw )
			{
				return true;
			}

			return false;
		}

        /// <summary>
        /// 获取指定实体集合中当前用户能回填的实体集合。
        /// </summary>
        /// <param name="context">上下文，不能为null，否则将引发异常。</param>
        /// <param name="entityKeys">实体Key集合。</param>
        /// <param name="taskID">任务ID。</param>
        /// <param name="period">时期。</param>
        /// <param name="dataArea">维度数据范围。</param>
        /// <returns>当前用户能回填的实体Key，如果返回集合为null表示不可回填。</returns>
        public IList<string> JudgeCanActAuditWriteBackForEntitys( IContext context, IList<string> entityKeys, int taskID, string period, string dataArea )
        {
            // Null input gives null, which callers read as not writable.
            if ( entityKeys == null )
                return null;

            // The helper keeps only entities whose work node for this role is not finished.
            string workflowRole = FinalAccountsHelper.GetAuditRoleForUser( context.GetRolContext().UserID );

            return FinalAccountsHelper.GetWorkNodeNotFinishedEntitys( entityKeys, context, taskID, period, dataArea, workflowRole );
        }

        /// <summary>
        /// 过滤一级预算单位
        /// </summary>
        /// <param name="context">上下文，不能为null，否则将引发异常。</param>
        /// <param name="entityKeys">实体Key集合。</param>
        /// <param name="taskID">任务ID。</param>
        /// <param name="period">时期。</param>
        /// <param name="dataArea">维度数据范围。</param>
        /// <param name="filterUnits">被过滤掉的非一级预算单位</param>
        /// <returns></returns>
        public IList<string> FilterLevelOneBudgetUnits( IContext context, IList<string> entityKeys, int taskId, string period, string dataArea, ref IList<string> filterUnits )
        {
            // Null input returns null and leaves filterUnits unchanged.
            if ( entityKeys == null )
            {
                return null;
            }
            // This is the YJYSDW subset of the input, and it is the value returned.
            IList<string> filterEntitys = FinalAccountsHelper.GetYJYSDWS( entityKeys, taskId, period, dataArea );
            // filterUnits is always replaced with a new list here; if the helper returned null, it
            // stays empty.
            filterUnits = new List<string>();
            if ( filterEntitys != null )
            {
                // Collects inputs missing from the YJYSDW subset, once each and in input order;
                // e.g. input [A, B, B] with subset [A] gives filterUnits [B].
                foreach ( string entityKey in entityKeys )
                {
                    if ( !filterEntitys.Contains( entityKey ) )
                    {
                        if ( !filterUnits.Contains( entityKey ) )
                        {
                            filterUnits.Add( entityKey );
                        }
                    }
                }
            }

            return filterEntitys;
        }

        /// <summary>
        /// 过滤掉没有权限的单位并且过滤掉非一级预算单位。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entityKeys"></param>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <param name="filterEntitys">返回那些单位被filter了</param>
        /// <returns></returns>
        public IList<string> FilterAuthorityEntitys( IContext context, IList<string> entityKeys, int taskId, string period, string dataArea, ref IList<string> filterEntitys )
        {
            // Null input returns null and leaves filterEntitys unchanged.
            if ( entityKeys == null )
                return null;

            string workflowRole = FinalAccountsHelper.GetAuditRoleForUser( context.GetRolContext().UserID );

            // A user with no workflow role gets an empty list, and filterEntitys is not touched on
            // this path.
            if ( workflowRole == null )
            {
                return new List<string>();
            }

            // 判断是否是非一级预算单位
            if ( workflowRole == "JCDW" )
            {
                return FinalAccountsHelper.FilterAuthorityEntitysOutWorkFlow( context, entityKeys, taskId, period, dataArea, ref filterEntitys );
            }

            // 是否是审核工作流中的一级预算单位
            string ormFiled;
            FinalAccountsParasHelper.GetInstace().WorkNodeStateOrmFields.TryGetValue( workflowRole, out ormFiled );

            // Other roles keep only the entities the workflow grants; a null result gives an empty
            // list, again without touching filterEntitys.
            IList<string> authorityEntitys = FinalAccountsHelper.FilterAuditEntitiesByWorkflow( entityKeys, context, taskId, period, dataArea );
            if ( authorityEntitys == null )
            {
                return new List<string>();
            }

            // filterEntitys lists the rejected inputs without duplicates; e.g. input [A, B, C, C]
            // with allowed [A] gives [B, C].
            filterEntitys = new List<string>();
            foreach ( string entityKey in entityKeys )
            {
                if ( !authorityEntitys.Contains( entityKey ) && !filterEntitys.Contains( entityKey ) )
                {
                    filterEntitys.Add( entityKey );
                }
            }

            return authorityEntitys;
		}

        /// <summary>
        /// 检查输入的实体是否是一级预算单位。
        /// </summary>
        /// <param name="entityKey">实体Key。</param>
        /// <param name="taskID">任务ID。</param>
        /// <param name="period">时期。</param>
        /// <param name="dataArea">维度数据范围。</param>
        /// <returns>true:是一级预算单位，false:不是一级预算单位。</returns>
        public bool CheckIsYJYSDW( string entityKey, int taskID, string period, string dataArea )
        {
            return FinalAccountsHelper.CheckIsYJYSDW( entityKey, taskID, period, dataArea );
        }

        /// <summary>
        /// 获取输入实体集合的一级预算单位集。
        /// </summary>
        /// <param name="entityKeys">实体Key集合。</param>
        /// <param name="taskID">任务ID。</param>
        /// <param name="period">时期。</param>
        /// <param name="dataArea">维度数据范围。</param>
        /// <returns>输入实体集合是的一级预算单位集。</returns>
        public IList<string> GetEntitysForYJYSDW( IList<string> entityKeys, int taskID, string period, string dataArea )
        {
            // Null input returns null before the helper is called.
            if ( entityKeys == null )
                return null;

            return FinalAccountsHelper.GetYJYSDWS( entityKeys, taskID, period, dataArea );
        }

		/// <summary>
		/// 获取实体当前的工作流进展状态
		/// </summary>
		/// <param name="entityKey">实体Key。</param>
		/// <param name="taskID">任务ID。</param>
		/// <param name="period">时期。</param>
		/// <param name="dataArea">维度数据范围。</param>
		/// <returns>若获取成功则返回工作流进展状态，否则返回未知。</returns>
		public AuditState GetAuditStateForEntity( string entityKey, int taskID, string period, string dataArea )
		{
			try
			{
				// Any exception from the helper becomes AuditState.Unkown.
				return FinalAccountsHelper.GetAuditSateForEntity( entityKey, taskID, period, dataArea );
			}
			catch ( Exception )
			{
				return AuditState.Unkown;
			}
		}

		/// <summary>
		/// 批量获取实体当前的工作流进展状态
		/// </summary>
		/// <param name="entityKeys">实体Key集合。</param>
		/// <param name="taskID">任务ID。</param>
		/// <param name="period">时期。</param>
		/// <param name="dataArea">维度数据范围。</param>
		/// <returns>若获取成功则返回工作流进展状态，否则返回未知。</returns>
		public Dictionary<string, AuditState> GetAuditStateForEntitys( List<string> entityKeys, int taskID, string period, string dataArea )
		{
			throw new Exception("未实现");
		}

		/// <summary>
		/// 查询指定任务、日期状态下某个下级单位的所有下级单位的ID
		/// </summary>
		/// <param name="context">上下文，不能为null，否则将引发异常。</param>
		/// <param name="entityKey">实体Key。</param>
		/// <param name="taskid">任务ID。</param>
		/// <param name="period">时期。</param>
		/// <param name="dataArea">维度数据范围。</param>
		/// <returns>指定任务、日期状态下，指定的下级单位的下级单位ID。若出现异常，则返回null。若无任何子单位，则返回为null。</returns>
		public List<string> QueryWorkProgressForChildEntitys( IContext context, string entityKey, int taskid, string period, string dataArea )
		{
			return FinalAccountsHelper.QueryWorkProgressForChildEntitys( context, entityKey, taskid, period, dataArea );
		}

		/// <summary>
		/// 查询指定任务、日期某点状态下某个下级单位的所有下级单位中还在该状态的ID
		/// </summary>
		/// <param name="context">上下文，不能为null，否则将引发异常。</param>
		/// <param name="entityKey">实体Key。</param>
		/// <param name="taskid">任务ID。</param>
		/// <param name="period">时期。</param>
		/// <param name="dataArea">维度数据范围。</param>
		/// <param name="objectState">进展状态。</param>
		/// <returns>指定任务、日期状态下，指定的下级单位的某点状态下滞留的下级单位ID。若出现异常，则返回null。若无任何子单位，则返回空集合。</returns>
		public List<string> QueryWorkProgressForEntitysInState( IContext context, string entityKey, int taskid, string period, string dataArea, AuditState objectState )
		{
			return FinalAccountsHelper.QueryWorkProgressForEntitysInState( context, entityKey, taskid, period, dataArea, objectState );
		}

		/// <summary>
		/// 查询用户可操作的审核单位
		/// </summary>
		/// <param name="context">当前用户上下文</param>
		/// <param name="taskID">任务ID</param>
		/// <param name="period">时期</param>
		/// <param name="dataArea">数据范围</param>
		/// <param name="entityType">单位类型，如果输入为null，则返回所有单位。</param>
		/// <returns>用户的可操作单位集合</returns>
		public List<string> GetAuditEntitiesForUser( IContext context, int taskID, string period, string dataArea, EntityType entityType )
		{
			return FinalAccountsHelper.GetEntitiesForUser( context, taskID, period, dataArea, entityType );
		}

		/// <summary>
		/// 获取决算隐藏表单。
		/// </summary>
		/// <param name="context">当前用户上下文，可以为null，则直接取一般隐藏表单。</param>
		/// <param name="taskID">任务ID。</param>
		/// <param name="masterKeys">单位ID，当前未用。</param>
		/// <param name="dataArea">数据范围，当前未用。</param>
		/// <returns>需要隐藏的表单Id集合。</returns>
		public IList<int> GetHideFormsForFinalAccounts( IContext context, int taskID, NameValueSet masterKeys, string dataArea )
		{
			try
			{
				// When the deployment is not marked as final-accounts business, null is returned
				// rather than an empty list.
				if ( !IsFinalAccountBusiness() )
					return null;

				var hideIDStrings = new List<string>();

				// 始终需要隐藏的表单ID
				List<string> commonHideForms;
				// IDs under "CommonHideForms" are hidden for everyone; a missing entry is skipped.
				FinalAccountsParasHelper.GetInstace().HideForms.TryGetValue( "CommonHideForms", out commonHideForms );
				if ( commonHideForms != null )
				{
					hideIDStrings.AddRange( commonHideForms );
				}

				// With a context, IDs configured under the user's workflow role key are added; a
				// null context, an empty role or a role with no entry adds nothing.
				if ( context != null )
				{
					// 根据角色判断需要隐藏的表单
					string workflowRole = FinalAccountsHelper.GetAuditRoleForUser( context.GetRolContext( ).UserID );
					List<string> otherForms;
					if ( !string.IsNullOrEmpty( workflowRole ) )
					{
						if ( FinalAccountsParasHelper.GetInstace().HideForms.TryGetValue( workflowRole, out otherForms ) )
						{
							hideIDStrings.AddRange( otherForms );
						}
					}
				}

				// The collected ID strings, common ones first, are handed to the helper to resolve
				// form IDs for the task.
				return FinalAccountsHelper.GetFormIDs( hideIDStrings, taskID );
			}
			catch ( Exception )
			{
				// Any failure gives null, the same result as the non-business case.
				return null;
			}
		}

		/// <summary>
		/// 判断是否是决算业务办理
		/// </summary>
		/// <returns>是返回true，不是返回false。</returns>
		public bool IsFinalAccountBusiness( )
		{
			// The setting is read only while the cache is null or empty, so a missing key is
			// looked up again on every call.
			if ( string.IsNullOrEmpty( this._isFinalAccountBusiness ) )
			{
				this._isFinalAccountBusiness = ConfigurationManager.AppSettings[ "IsFinalAccountBusiness" ];
			}

			// After trimming and lower-casing, a value such as " True " counts as true; any other
			// value, or a missing key, gives false.
			if ( this._isFinalAccountBusiness != null ) this._isFinalAccountBusiness = this._isFinalAccountBusiness.Trim().ToLower();
			return "true".Equals( this._isFinalAccountBusiness );
		}

        /// <summary>
        /// 检查是否是巡视整改任务。
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public bool IsInspectionTask( int taskId )
        {
            // There is no exception handling, so failures in the task query or in deserializing
            // TaskExtensionProperty reach the caller.
            TaskDefine taskDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine( taskId );

            // A missing task or an empty extension property means false.
            if ( taskDefine != null && !string.IsNullOrEmpty( taskDefine.TaskExtensionProperty ) )
            {
                var taskExtensionDetail = TaskExtensionSerializer.Deserialize<TaskExtensionDetail>( taskDefine.TaskExtensionProperty );

                // Both a FinalAccount section and its IsInspectionTask flag are needed for true.
                if ( taskExtensionDetail.FinalAccount != null && taskExtensionDetail.FinalAccount.IsInspectionTask )
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 检查是否是批复任务。
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public bool IsRescriptumTask( int taskId )
        {
            // Same steps as IsInspectionTask, but reading the IsRescriptumTask flag.
            TaskDefine taskDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine( taskId );

            if ( taskDefine != null && !string.IsNullOrEmpty( taskDefine.TaskExtensionProperty ) )
            {
                var taskExtensionDetail = TaskExtensionSerializer.Deserialize<TaskExtensionDetail>( taskDefine.TaskExtensionProperty );

                if ( taskExtensionDetail.FinalAccount != null && taskExtensionDetail.FinalAccount.IsRescriptumTask )
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region 决算审核回填系统调用服务

        /// <summary>
        /// 获取一个用于审核结果回填的窗口模型。
        /// </summary>
        /// <param name="context">上下文。</param>
        /// <param name="domain">公式执行域定义。</param>
        /// <param name="windowTitle">窗口标题。</param>
        /// <param name="writeBackInfo">回写信息包。</param>
        /// <returns></returns>
        public WebWindowDefine GetWriteBackWindow( IContext context, ModelDomain domain, string windowTitle, WriteBackInfo writeBackInfo )
        {
            // All three arguments are required; HttpContext.Current is used below, so this must
            // run inside a web request.
            if ( context == null )
                throw new ArgumentNullException( "context" );
            if ( domain == null )
                throw new ArgumentNullException( "domain" );
            if ( writeBackInfo == null )
                throw new ArgumentNullException( "writeBackInfo" );

            // 计算域序列化
            IJsonManager jsonManager = new JsonManager();
            // The whole WriteBackInfo is stored as JSON in the domain's UserState under
            // "WriteBackInfo", while the window URL carries only the domain Id and model code.
            string writeBackInfoJsonString = jsonManager.BenchmarkSerializeMethod( SerializeMethod.ObjectBenchmark, writeBackInfo );
            domain.UserState[ "WriteBackInfo" ] = writeBackInfoJsonString;

            // 获取回填模型编码
            IFinalAccounts ifinalAccounts = FinalAccountsFactory.GetServiceForFinalAccounts();
            // The model code is resolved through the factory's service instance rather than this
            // object.
            string modelCode = ifinalAccounts.GetModeCodeForWriteBackModel( writeBackInfo.AuditModel, writeBackInfo.TaskId,
                                                                            writeBackInfo.SchemeId, writeBackInfo.QueryModalTitle );

            // The model code is URL-encoded because it can be a task sign joined with a scheme
            // title, or a free query title.
            string queryParamString = string.Format( "?Domain={0}&InvokeModel={1}", domain.Id, HttpContext.Current.Server.UrlEncode( modelCode ) );
            // A null or empty title falls back to the default caption.
            var title = string.IsNullOrEmpty( windowTitle ) ? "审核结果回写" : windowTitle;

            // Exactly one entity key opens the single write-back control at 600x465; any other
            // count, including zero, opens the record list at 800x550.
            var isSingleWriteBack = writeBackInfo.EntityKeys.Count == 1;
            if ( isSingleWriteBack )
            {
                string url = ModelPage.ResolveControlUrl( "~/Modules/Common/AuditWriteBack/SingleWriteBack.ascx" + queryParamString );

                var webWindowDefine = new WebWindowDefine( title, url, true )
                {
                    Name = "SingleWriteBack",
                    Width = 600,
                    Height = 465,
                };

                return webWindowDefine;
            }
            else
            {
                string url = ModelPage.ResolveControlUrl("~/Modules/Common/AuditWriteBack/WriteBackRecord.ascx" + queryParamString);
                
                var webWindowDefine = new WebWindowDefine(title, url, true)
                {
                    Name = "AuditWriteBack",
                    Width = 800,
                    Height = 550,
                };

                return webWindowDefine;
            }
        }
        #endregion

        #region 业务定制服务

        /// <summary>
        /// 通过主键获取实体信息
        /// </summary>
        /// <param name="taskId">任务ID。</param>
        /// <param name="period">时期。</param>
        /// <param name="entityKeyData">实体KEY。</param>
        /// <returns>获取的实体信息</returns>
        public IDataRow GetEntityInfoByKey( int taskId, string period, string entityKeyData)
        {
            return FinalAccountsHelper.GetEntityInfoByKey( taskId, period, entityKeyData );
        }

        /// <summary>
        /// 通过单位标识获取审核类信息
        /// </summary>
        /// <param name="taskId">任务ID。</param>
        /// <param name="period">时期。</param>
        /// <param name="dataArea">维度数据范围。</param>
        /// <param name="entityKeyData">实体KEY。</param>
        /// <param name="tableCodeStr">审核表。</param>
        /// <param name="fieldCodeStr">指标。</param>
        /// <returns>审核信息</returns>
        public IDataRow GetAuditInfoByKey(int taskId, string period, string dataArea, string entityKeyData, string tableCodeStr, string fieldCodeStr )
        {
            return FinalAccountsHelper.GetAuditInfoByKey( taskId, period, dataArea, entityKeyData, tableCodeStr, fieldCodeStr );
        }

        /// <summary>
        /// 设置格子的 显示文字，显示样式，字体颜色等属性
        /// </summary>
        /// <param name="gridData">表格设计器中的Grid数据包。 gridData不能为null。</param>
        /// <param name="col">GridCell在整个Grid中的列索引。取值范围： 0 <= Col < gridData.getMaxCol()。</param>
        /// <param name="row">GridCell在整个Grid中的行索引。取值范围： 0 <= Row < gridData.getMaxRow()。</param>
        /// <param name="showText">格子文字。</param>
        /// <param name="canWrite">是否可以输入。</param>
        /// <param name="horzAlign">文字水平对齐方式：1-左对齐，2-中心对齐，3-右对齐。</param>
        /// <param name="backColor">背景颜色的十进制数值。</param>
        /// <returns>被设置属性后的GridCell。</returns>
        public GridCell GetCell( GridData gridData, int col, int row, string showText, bool canWrite, int horzAlign, int backColor)
        {
            // getCellEx supplies the cell; the same text goes into ShowText, String and CellData,
            // font colour is reset to 0, and the fetched cell is returned.
            GridCell gridCell = gridData.getCellEx( col, row );
            gridCell.ShowText = showText;
            gridCell.String = showText;
            gridCell.CellData = showText;
            gridCell.CanWrite = canWrite;
            gridCell.HorzAlign = horzAlign;
            gridCell.BackColor = backColor;
            gridCell.FontColor = 0;

            return gridCell;
        }

        /// <summary>
        /// 设置格子的 显示文字，显示样式，字体颜色等属性
        /// </summary>
        /// <param name="gridData">表格设计器中的Grid数据包。 gridData不能为null。</param>
        /// <param name="col">GridCell在整个Grid中的列索引。取值范围： 0 <= Col < gridData.getMaxCol()。</param>
        /// <param name="row">GridCell在整个Grid中的行索引。取值范围： 0 <= Row < gridData.getMaxRow()。</param>
        /// <param name="showText">格子文字。</param>
        /// <param name="canWrite">是否可以输入。</param>
        /// <param name="horzAlign">文字水平对齐方式：1-左对齐，2-中心对齐，3-右对齐。</param>        
        /// <returns>被设置属性后的GridCell。</returns>
        public GridCell GetCell( GridData gridData, int col, int row, string showText, bool canWrite, int horzAlign)
        {
            // Same as the overload above, but the background colour is left as it was.
            GridCell gridCell = gridData.getCellEx( col, row );
            gridCell.ShowText = showText;
            gridCell.String = showText;
            gridCell.CellData = showText;
            gridCell.CanWrite = canWrite;
            gridCell.HorzAlign = horzAlign;
            gridCell.FontColor = 0;
            return gridCell;
        }

        /// <summary>
        /// 设置格子的 显示文字，显示样式，字体颜色等属性
        /// </summary>
        /// <param name="gridData">表格设计器中的Grid数据包。 gridData不能为null。</param>
        /// <param name="col">GridCell在整个Grid中的列索引。取值范围： 0 <= Col < gridData.getMaxCol()。</param>
        /// <param name="row">GridCell在整个Grid中的行索引。取值范围： 0 <= Row < gridData.getMaxRow()。</param>
        /// <param name="showText">格子文字。</param>
        /// <param name="canWrite">是否可以输入。</param>
        /// <param name="horzAlign">文字水平对齐方式：1-左对齐，2-中心对齐，3-右对齐。</param>
        /// <param name="isUnderline">文字是否有下划线。</param>
        /// <param name="fontColor">文字颜色</param>
        /// <returns>被设置属性后的GridCell。</returns>
        public GridCell GetCell( GridData gridData, int col, int row, string showText, bool canWrite, int horzAlign, bool isUnderline, int fontColor)
        {
            // This overload sets underline and the given font colour instead of resetting colour
            // to 0, and leaves the background unchanged.
            GridCell gridCell = gridData.getCellEx( col, row );
            gridCell.ShowText = showText;
            gridCell.String = showText;
            gridCell.CellData = showText;
            gridCell.CanWrite = canWrite;
            gridCell.HorzAlign = horzAlign;
            gridCell.FontUnderLine = isUnderline;
            gridCell.FontColor = fontColor;

            return gridCell;
        }

       /// <summary>
        /// 获取上传控件检查时需要的非缺省试算表
        /// </summary>
        /// <returns>上传控件检查时需要的非缺省试算表代码集合</returns>
        public Dictionary<string, List<string>> GetNonDefaultFormulaParamsForFinalAccounts( )
        {
            var explainInfos = new Dictionary<string, List<string>>();
            // Outside final-accounts business an empty dictionary is returned, not null.
            if ( !IsFinalAccountBusiness() )
                return explainInfos;

            try
            {
                var helper = FinalAccountsParasHelper.GetInstace();
                // Both keys must exist in UploadCtrlWithErrorCheckExplain; a missing one raises
                // KeyNotFoundException, which is rethrown below as a configuration error.
                var ingBbLx = helper.UploadCtrlWithErrorCheckExplain["IngoreBBLX"];
                var nonDefaultFormulas = helper.UploadCtrlWithErrorCheckExplain["NonDefaultFormulas"];
                // Null configured lists are replaced by empty ones, so a successful result holds
                // both keys with non-null lists.
                explainInfos.Add( "IngoreBBLX", ingBbLx ?? new List<string>() );
                explainInfos.Add( "NonDefaultFormulas", nonDefaultFormulas ?? new List<string>() );
            }
            catch ( KeyNotFoundException )
            {
                throw new FinalAccountsAuditXmlException( string.Format( @"请正确配置UploadCtrlWithErrorCheckExplain,在~/WebConfig/FinalAccountsAudit.xml。" ) );
            }

            return explainInfos;
        }
        #endregion
        #region 批量审核服务
        /// <summary>
        /// 获取决算中所有一级预算单位
        /// </summary>
        /// <param name="context">当前用户上下文</param>
        /// <param name="entityKey">汇总时已点击了的单位的EntityKey。</param>
        /// <param name="taskID">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="dataArea">数据范围</param>
        /// <returns>一级预算单位集合</returns>
        public List<string> GetJCDW( IContext context, string entityKey, int taskID, string period, string dataArea )
        {
            return FinalAccountsHelper.GetJCDW( context, entityKey, taskID, period );
        }
        /// <summary>
        /// 查找所有下级单位
        /// </summary>
        /// <param name="context">当前用户上下文</param>
        /// <param name="entityKeys">单位ID集合。</param>
        /// <param name="taskID">任务ID。</param>
        /// <param name="period">时期。</param>
        /// <returns>当前单位下级单位的数组</returns>
        public List<string> GetAllChildEntity( IContext context, List<string> entityKeys, int taskID, string period )
        {
            return FinalAccountsHelper.GetAllChildEntitys( context, entityKeys, taskID, period );
        }
        /// <summary>
        /// 查找本级下级直属单位
        /// </summary>
        /// <param name="context">当前用户上下文</param>
        /// <param name="entityKeys">单位ID集合。</param>
        /// <param name="taskID">任务ID。</param>
        /// <param name="period">时期。</param>
        /// <returns>当前单位下级直属单位几何</returns>
        public List<string> GetChildEntity( IContext context, List<string> entityKeys, int taskID, string period )
        {
            return FinalAccountsHelper.GetChildEnitys( context, entityKeys, taskID, period );
        }
        #endregion
	}
}
