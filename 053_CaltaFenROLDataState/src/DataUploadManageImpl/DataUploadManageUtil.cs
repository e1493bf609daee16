/*
 * Provides shared permission and ordering checks for data upload, confirm and reject. A data state
 * is mapped to numeric operation ids, and those ids are checked in order: first at task level
 * through the "sys_forms" resource category, then at form level or at entity level within the
 * period's start and end dates. Filter methods remove disallowed ids from a caller's list in
 * place, or copy the allowed ones into a new list; the cached variants record each result in a
 * caller-owned dictionary. Upload-in-order rules use an entity table loaded for the task's first
 * non-period master entity. An entity may be uploaded only when none of its children are Original
 * or Rejected. It may be rejected only when its parent is neither Uploaded nor Confirmed.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;

using CaltaFen.ROL.DataState.Type;
using CaltaFen.ROL.StaticNames;
using System.Globalization;

namespace CaltaFen.ROL.DataState.DataUploadManageImpl
{
    /// <summary>
    /// 公用的方法类
    /// </summary>
    public class DataUploadManageUtil
    {
        /// <summary>
        /// Defaults to false. It stays false when the setting is absent, and also when the value
        /// does not parse, because bool.TryParse writes false on failure.
        /// </summary>
        public static readonly bool FormAuthDepend;

        /// <summary>
        /// Runs once, before the first use of the type, so FormAuthDepend is fixed for the life of
        /// the application domain.
        /// </summary>
        static DataUploadManageUtil()
        {
            string strFormAuthDepend = System.Configuration.ConfigurationManager.AppSettings["FormAuthDepend"];
            if (strFormAuthDepend != null)
            {
                bool.TryParse(strFormAuthDepend, out FormAuthDepend);
            }
        }
        #region 用户权限操作

        #region 实体

        /// <summary>
        /// 判断指定的实体是否允许进行指定的操作
        /// </summary>
        /// <param name="context">上下文对象</param>
        /// <param name="taskId">任务Id</param>
        /// <param name="period">时期</param>
        /// <param name="entityKey">实体</param>
        /// <param name="operate">操作</param>
        /// <param name="dataAreaCode">数据区域编码</param>
        /// <returns>允许操作返回true，不允许操作返回false</returns>
        internal static bool CanOperateEntity(CaltaFen.Nep.IContext context, int taskId, string period, string entityKey, RolDataState operate, string dataAreaCode)
        {
            // Resolves the task's default non-period entity view and delegates to the overload
            // that takes an explicit view.
            return CanOperateEntity(context, taskId, period, entityKey, operate, dataAreaCode, GetDefaultEntityViewDefine(taskId, context));
        }

        internal static bool CanOperateEntity(CaltaFen.Nep.IContext context, int taskId, string period, string entityKey, RolDataState operate, string dataAreaCode, EntityViewDefine entityView)
        {
            // The state is converted to two ids: the task id (Uploaded→2, Confirmed/Rejected→3)
            // and the entity id (Uploaded→4, Confirmed/Rejected→5).
            int taskOperateId = GetTaskOperateId(operate);
            int entityOperateid = GetEntityOperateId(operate);
            bool canOperator = CanOperrateTask(Nep.Context.GetRolContext(context).UserID, taskId, taskOperateId);
            // The period definition is looked up before the task check and is fetched even when
            // the task check fails.
            TaskPeriodDurDefine periodDur = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskId, period);
            if (canOperator)
            {
                // The entity-level check runs only after task permission passes, and uses the
                // period's start and end dates as the time range.
                canOperator = DataAccess.DataAuthority.CanOperateEntity(context, entityView, dataAreaCode, entityKey, entityOperateid, periodDur.StartDate, periodDur.EndDate);
            }

            return canOperator;
        }

        #endregion


        #region 表单

        /// <summary>
        /// 表单授权检测，此方法对使用缓存进行过优化
        /// </summary>
        /// <remarks>
        /// 对表单进行的授权认证需要依赖于任务的授权认证信息，此方法对权限认证的信息进行了缓存，
        /// 某表单在第一次认证时，将认证的结果进行缓存，以便在之后进行表单认证，可以直接使用缓存结果，
        /// 减少与数据库的查询。</remarks>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="formIds">表单ID</param>
        /// <param name="operate">数据记录状态</param>
        /// <param name="authCache">认证结果缓存</param>
        /// <returns>是否通过权限认证</returns>
        internal static bool CanOperateFormsUsingGivenCache(CaltaFen.Nep.IContext context, int taskId, IEnumerable<int> formIds, RolDataState operate, Dictionary<int, bool> authCache)
        {
            // Stops at the first form that is denied, so forms later in the sequence are neither
            // checked nor added to the cache. An empty sequence returns true.
            foreach (int formId in formIds)
            {
                bool canOperatorForm;
                // A form id that appears twice hits the cache the second time, so the Add below
                // never sees a duplicate key.
                if (!authCache.TryGetValue(formId, out canOperatorForm))
                {
                    canOperatorForm = CanOperateForm(context, taskId, formId, operate);
                    authCache.Add(formId, canOperatorForm);
                }

                if (!canOperatorForm)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same all-or-nothing rule as the cached variant, but every call goes back to the
        /// authority checks. An empty sequence returns true.
        /// </summary>
        internal static bool CanOperateForms(CaltaFen.Nep.IContext context, int taskId, IEnumerable<int> formIds, RolDataState operate)
        {
            foreach (int formId in formIds)
            {
                if (!CanOperateForm(context, taskId, formId, operate))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 判断授权是否允许指定任务下的指定表单进行操作
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务Id</param>
        ///<param name="formId">表单Id</param>
        /// <param name="operate">数据状态</param>
        /// <returns>允许操作返回true，不允许操作返回false</returns>
        internal static bool CanOperateForm(CaltaFen.Nep.IContext context, int taskId, int formId, RolDataState operate)
        {
            int taskOperateId = GetTaskOperateId(operate);
            // Forms use the same operation id as tasks: 2 for Uploaded, 3 for Confirmed or
            // Rejected, 0 for anything else.
            int formOperateId = taskOperateId;
            return CanOperateForm(context, taskId, formId, taskOperateId, formOperateId);
        }

        /// <summary>
        /// 判断操作者是否有操作表单的权限
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务Id</param>
        /// <param name="formId">表单Id</param>
        /// <param name="taskOperateId">任务操作Id</param>
        /// <param name="formOperateId">表单操作Id</param>
        /// <returns>允许操作Id</returns>
        internal static bool CanOperateForm(CaltaFen.Nep.IContext context, int taskId, int formId, int taskOperateId, int formOperateId)
        {
            // Starts as allowed so that a form belonging to a specific task skips the task-level
            // check. For example, a form with TaskId 7 goes straight to the form-level check,
            // while a form with TaskId 0 must pass both checks.
            bool canOperator = true;
            if (IsShareForm(formId))
            {
                // Shared forms can be used by any task, so the user must also hold the operation
                // on the task itself.
                canOperator = CanOperrateTask(CaltaFen.Nep.Context.GetRolContext(context).UserID, taskId, taskOperateId);
            }
            if (canOperator)
            {
                // The form-level check always runs when the task check passed or was skipped.
                canOperator = DataAccess.DataAuthority.CanOperateForm(context, formId, formOperateId);
            }

            return canOperator;
        }

        /// <summary>
        /// 判断表单是否是任务公用的，即表单是否隶属于某一个特定的任务，还是公用表单
        /// </summary>
        /// <remarks>
        /// 如果表单的TaskId为0，则表单是公用表单
        /// </remarks>
        /// <param name="formId"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        internal static bool IsShareForm(int formId)
        {
            // Throws for an unknown form id instead of returning false. Callers that pass ids from
            // another source must be ready for an ArgumentException.
            FormDefine form = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryFormById(formId);
            if (form == null)
            {
                throw new ArgumentException(string.Format("指定的表单ID：{0} 不存在。", formId));
            }

            return (form.TaskId == 0);
        }

        #endregion

        #region 任务

        /// <summary>
        /// 判断操作者是否有操作任务的权限。
        /// </summary>
        /// <param name="operatorKey">操作者</param>
        /// <param name="taskId">任务Id</param>
        /// <param name="operateId">操作Id</param>
        /// <returns></returns>
        internal static bool CanOperrateTask(int operatorKey, int taskId, int operateId)
        {
            // An unknown task id raises ArgumentException, and a missing "sys_forms" resource
            // category raises NullReferenceException. Neither case returns false.
            TaskDefine task = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(taskId);
            if (task == null)
            {
                throw new ArgumentException(string.Format("指定的" + StaticName.Upload + "任务ID:{0}不存在。", taskId));
            }
            com.miletra.authority.resources.ResourceCategory rescat = com.miletra.authority.Integration.Default.getResourceCategory(
                "sys_forms");
            if (rescat == null)
            {
                throw new NullReferenceException("任务资源换取异常。");
            }
            // The task is judged by its resource key, not its numeric id, within the "sys_forms"
            // category.
            return rescat.ResourceJudger.canAct(operatorKey, task.ResKey, operateId);
        }

        #endregion

        /// <summary>
        /// 将表单授权过滤
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务Id</param>
        /// <param name="formIds">表单Id列表</param>
        /// <param name="operate">操作</param>
        internal static void FlitrateFormByAuthority(CaltaFen.Nep.IContext context, int taskId, IList<int> formIds, RolDataState operate)
        {
            if (formIds != null)
            {
                // The operation id here comes from GetFormOperateId, which returns the same value
                // as GetTaskOperateId. The task check and the form check therefore use one id.
                int realFormOperate = GetFormOperateId(operate);
                int taskOperate = realFormOperate;
                // Walks backwards so that RemoveAt does not shift the elements not yet visited. A
                // null list is left untouched.
                for (int index = formIds.Count - 1; index >= 0; index--)
                {
                    if (!CanOperateForm(context, taskId, formIds[index], taskOperate, realFormOperate))
                    {
                        formIds.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// 获取从当前的IDs集合中能过操作授权的表单IDs集合，此方法使用缓存来进行授权认证过滤
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="formIds">表单IDs集合</param>
        /// <param name="operate">状态</param>
        /// <param name="authCache">授权认证的结果缓存，用于快速认证</param>
        /// <returns></returns>
        internal static List<int> GetCanActFormUsingGivenCache(CaltaFen.Nep.IContext context, int taskId, IEnumerable<int> formIds, RolDataState operate, Dictionary<int, bool> authCache)
        {
            // Unlike CanOperateFormsUsingGivenCache, this checks every form, so after the call the
            // cache holds a result for each distinct id in formIds. Allowed ids keep their input
            // order.
            List<int> canActFormIds = new List<int>();
            foreach (int formId in formIds)
            {
                bool canOperatorForm;
                if (!authCache.TryGetValue(formId, out canOperatorForm))
                {
                    canOperatorForm = CanOperateForm(context, taskId, formId, operate);
                    authCache.Add(formId, canOperatorForm);
                }

                if (canOperatorForm)
                {
                    canActFormIds.Add(formId);
                }
            }

            return canActFormIds;
        }

        /// <summary>
        /// 获取当前的IDs集合中能过操作授权的表单IDs集合
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="formIds">表单IDs集合</param>
        /// <param name="operate">状态</param>
        /// <returns></returns>
        internal static List<int> GetCanActForm(CaltaFen.Nep.IContext context, int taskId, List<int> formIds, RolDataState operate)
        {
            List<int> canActFormIds = new List<int>();
            if (formIds != null)
            {
                int realFormOperate = GetFormOperateId(operate);
                int taskOperate = realFormOperate;
                // Because the loop runs backwards, the result is in reverse input order. For
                // example, [1, 2, 3] with every form allowed returns [3, 2, 1]. A null input
                // returns an empty list.
                for (int index = formIds.Count - 1; index >= 0; index--)
                {
                    if (CanOperateForm(context, taskId, formIds[index], taskOperate, realFormOperate))
                    {
                        canActFormIds.Add(formIds[index]);
                    }
                }
            }
            return canActFormIds;
        }

        /// <summary>
        /// 授权过滤实体
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务Id</param>
        /// <param name="period">时期</param>
        /// <param name="resourceIds">实体Id集合</param>
        /// <param name="operate">实体的操作状态</param>
        internal static void FlitrateEntityByAuthority(CaltaFen.Nep.IContext context, int taskid, string period, string areaCode, IList<string> resourceIds, RolDataState operate)
        {
            if (resourceIds != null)
            {
                // A failed task-level check empties the whole list at once, without any per-entity
                // checks.
                bool canOperatorTask = CanOperrateTask(Nep.Context.GetRolContext(context).UserID, taskid, GetTaskOperateId(operate));

                if (!canOperatorTask)
                {
                    resourceIds.Clear();
                    return;
                }
                // The view, operation id and period dates are resolved once, outside the loop.
                // Only the DataAuthority call is made per entity.
                EntityViewDefine entityDefine = GetDefaultEntityViewDefine(taskid, context);

                int roleOperateId = GetEntityOperateId(operate);
                TaskPeriodDurDefine periodDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskid, period);
                DateTime endDate = periodDefine.EndDate;
                DateTime startDate = periodDefine.StartDate;
                // Runs from the last entity back to the first, so each RemoveAt leaves the
                // entities not yet checked at unchanged indices.
                for (int index = resourceIds.Count - 1; index >= 0; index--)
                {
                    if (!DataAccess.DataAuthority.CanOperateEntity(context, entityDefine, areaCode, resourceIds[index], roleOperateId, startDate, endDate))
                    {
                        resourceIds.RemoveAt(index);
                    }
                }
            }
        }

        #region 获取数据状态对应的操作ID
        internal static int GetEntityOperateId(RolDataState operate)
        {
            // Any state other than Uploaded, Confirmed or Rejected, including Original, gives
            // operation id 0.
            int resultId = 0;
            switch (operate)
            {
                case RolDataState.Uploaded://操作ID是上报
                    resultId = 4;
                    break;
                case RolDataState.Confirmed://确认或驳回都需要同样的操作ID
                case RolDataState.Rejected:
                    resultId = 5;
                    break;
                case RolDataState.Original://异常状态
                default:
                    break;
            }

            return resultId;
        }

        /// <summary>
        /// 获取数据状态对应的任务操作ID
        /// </summary>
        /// <param name="operate"></param>
        /// <returns></returns>
        internal static int GetTaskOperateId(RolDataState operate)
        {
            // Task and form ids run one below the entity ids: 2 versus 4 for Uploaded, and 3
            // versus 5 for Confirmed or Rejected. Any other state gives 0.
            int resultId = 0;
            switch (operate)
            {
                case RolDataState.Uploaded://操作ID是上报
                    resultId = 2;
                    break;
                case RolDataState.Confirmed://确认或驳回都需要同样的操作ID
                case RolDataState.Rejected:
                    resultId = 3;
                    break;
                case RolDataState.Original://异常状态
                default:
                    break;
            }

            return resultId;
        }

        /// <summary>
        /// 获取数据状态对应的操作ID
        /// </summary>
        /// <param name="operate"></param>
        /// <returns></returns>
        internal static int GetFormOperateId(RolDataState operate)
        {
            return GetTaskOperateId(operate);
        }
        #endregion

        /// <summary>
        /// 获取任务的维度表实体列表
        /// </summary>
        /// <param name="taskid"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        internal static CaltaFen.ROL.Definitions.TableDefine GetEntityTableDefine(int taskid, CaltaFen.Nep.IContext context)
        {
            // Task lookup here goes through the authority-aware controller, unlike
            // GetDefaultEntityViewDefine, which uses the plain runtime controller.
            IRunTimeViewCtlWithAuthority runView = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            TaskDefine task = runView.QueryTaskDefine(taskid);
            if (task == null)
            {
                throw new ArgumentException(string.Format("指定的" + StaticName.Upload + "任务ID:{0}不存在。", taskid), "taskid");
            }
            ISimpleAccess dataAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            TableDefine tableDefine = null;
            int masterEntityCount = task.MasterEntitiesID.Length;
            // The loop has no break, so the table of the last non-period master entity wins. The
            // result is null when every master entity is a period entity.
            for (int i = 0; i < masterEntityCount; i++)
            {
                EntityViewDefine entityDefine = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(task.MasterEntitiesID[i]);
                if (!dataAccess.IsPeriodEntity(entityDefine.TableID))
                {
                    tableDefine = dataAccess.GetTableByID(entityDefine.TableID);
                }
            }
            return tableDefine;
        }

        /// <summary>
        /// 根据实体是否能够按序上报进行过滤
        /// </summary>
        /// <param name="datakeyinfos">实体集合</param>
        /// <param name="context">上下文</param>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">数据区域编码</param>
        /// <param name="isUpload">是上报还是退回</param>
        internal static void FlitrateEntityUploadInorder(IList<string> datakeyinfos, CaltaFen.Nep.IContext context, int taskid, string period,
                                                         string areaCode, bool isUpload)
        {
            DataOptions options = new DataOptions(taskid);
            // Filtering happens only when the task's options enable upload-in-order. Otherwise the
            // list is left unchanged.
            if (options.UploadInOrder)
            {
                // The table is loaded without per-row authority filtering, so parent and child
                // relations are judged on the full tree. The using block disposes it.
                using (IEntityTable entityTable = GetEntityTable(context, taskid, period, areaCode, false))
                {
                    // Runs backwards so that removals do not disturb the indices of entities not
                    // yet checked. The isUpload flag selects the child rule or the parent rule.
                    for (int i = datakeyinfos.Count - 1; i >= 0; i--)
                    {
                        if (isUpload)
                        {
                            if (!CanUploadInOrder(taskid, period, areaCode, datakeyinfos[i], entityTable))
                            {
                                datakeyinfos.RemoveAt(i);
                            }
                        }
                        else
                        {
                            if (!CanRejectInOrder(taskid, period, areaCode, datakeyinfos[i], entityTable))
                            {
                                datakeyinfos.RemoveAt(i);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 判断一个实体是否能够上报
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="entityKey"></param>
        /// <param name="entityTable"></param>
        /// <returns></returns>
        internal static bool CanUploadInOrder(int taskId, string period, string areaCode, string entityKey, IEntityTable entityTable)
        {
            // A missing table counts as "cannot upload".
            if (entityTable == null)
            {
                return false;
            }
            IList<IDataRow> children = entityTable.GetChildRows(entityKey);
            int childCount = children.Count;

            List<string> childEntityKeyData = new List<string>(childCount);
            foreach (IDataRow rowData in children)
            {
                childEntityKeyData.Add(rowData.EntityKeyData);
            }
            // Fetches the states of the direct children in one call. For example, children in
            // states [Uploaded, Rejected] block the upload. An entity with no children passes.
            List<RolDataState> states = DataUploadManager.Instance.GetEntitiesState(taskId, period, areaCode, childEntityKeyData);
            foreach (RolDataState state in states)
            {
                if (state == RolDataState.Original || state == RolDataState.Rejected)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 判断一个实体是否能够上报
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="entityKey"></param>
        /// <param name="entityTable"></param>
        /// <returns></returns>
        internal static bool CanUploadInOrder(int taskId, string period, string areaCode, string entityKey, IEntityTable entityTable, out IList<string> errorEntityKeys)
        {
            // The out list stays null unless some child blocks the upload. A null table returns
            // false with a null list.
            errorEntityKeys = null;
            if (entityTable == null)
            {
                return false;
            }
            IList<IDataRow> children = entityTable.GetChildRows(entityKey);
            int childCount = children.Count;

            List<string> childEntityKeyData = new List<string>(childCount);
            foreach (IDataRow rowData in children)
            {
                childEntityKeyData.Add(rowData.EntityKeyData);
            }
            List<RolDataState> states = DataUploadManager.Instance.GetEntitiesState(taskId, period, areaCode, childEntityKeyData);
            // Reads states by the same index as childEntityKeyData, pairing each returned state
            // with the key at that position.
            for (int index = 0, count = childEntityKeyData.Count; index < count; index++)
            {
                RolDataState state = states[index];
                if (state == RolDataState.Original || state == RolDataState.Rejected)
                {
                    if (errorEntityKeys == null)
                    {
                        errorEntityKeys = new List<string>();
                    }
                    errorEntityKeys.Add(childEntityKeyData[index]);
                }
            }
            // True only when no child was in Original or Rejected state. In that case
            // errorEntityKeys is null.
            return errorEntityKeys == null;
        }

        /// <summary>
        /// 判断一个实体是否能够退回
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="entityKey"></param>
        /// <param name="entityTable"></param>
        /// <returns></returns>
        internal static bool CanRejectInOrder(int taskId, string period, string areaCode, string entityKey, IEntityTable entityTable)
        {
            if (entityTable == null)
            {
                return false;
            }
            // An entity whose row has a null parent key is a root and can always be rejected.
            object parentKey = entityTable.FindByEntityKey(entityKey).ParentEntityKey;
            if (parentKey == null)
            {
                return true;
            }
            RolDataState state = DataUploadManager.Instance.GetCurrentState(taskId, period, areaCode, parentKey.ToString());
            // A parent that is already Uploaded or Confirmed blocks rejecting the child. A parent
            // in Original or Rejected state allows it.
            if (state == RolDataState.Uploaded || state == RolDataState.Confirmed)
            {
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// The caller owns the returned table and must dispose it, as FlitrateEntityUploadInorder
        /// does with a using block.
        /// </summary>
        public static IEntityTable GetEntityTable(CaltaFen.Nep.IContext context, int taskId, string period, string areaCode, bool filterRowByAuthority)
        {
            EntityViewDefine entityView = GetDefaultEntityViewDefine(taskId, context);
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
            query.MasterKeys = new NameValueSet();
            query.LoadMode = EntityLoadMode.All;
            query.FilterRowByAuthority = filterRowByAuthority;
            query.EntityView = entityView;
            query.DataAreaCode = areaCode;
            query.DefaultTaskId = taskId;
            // The period is passed as a master key under the "时期" dimension name, the same name
            // GetAuthDataKeyInfo uses.
            query.MasterKeys["时期"] = period;
            IEntityTable entityTable = query.ExecuteReader(context);
            return entityTable;
        }
        /// <summary>
        /// 获取任务中非时期实体的视图
        /// </summary>
        /// <param name="taskid">任务id</param>
        /// <param name="context">上下文</param>
        /// <returns>返回默认的实体视图</returns>
        internal static CaltaFen.ROL.Definitions.EntityViewDefine GetDefaultEntityViewDefine(int taskid, CaltaFen.Nep.IContext context)
        {
            IRunTimeViewController runTimeViewCtrl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            TaskDefine task = runTimeViewCtrl.QueryTaskDefine(taskid);
            // A missing task reaches the overload as null and causes the ArgumentException there.
            return GetDefaultEntityViewDefine(task, context);
        }
        /// <summary>
        /// 获取任务中非时期实体的视图
        /// </summary>
        /// <param name="task">任务</param>
        /// <returns>返回默认的实体视图</returns>
        internal static EntityViewDefine GetDefaultEntityViewDefine(TaskDefine task, CaltaFen.Nep.IContext context)
        {
            if (task == null)
            {
                throw new ArgumentException(string.Format("指定的" + StaticName.Upload + "任务ID:{0}不存在。", task), "task");
            }
            IEntityViewRuntimeController entityCtrl = CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            ISimpleAccess dataAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            int masterEntityCount = task.MasterEntitiyCount;
            // Returns the first master entity whose table is not a period table. Returns null when
            // there is none, so callers must handle a null view.
            for (int i = 0; i < masterEntityCount; i++)
            {
                EntityViewDefine entityDefine = entityCtrl.QueryEntityView(task.MasterEntitiesID[i]);
                if (!dataAccess.IsPeriodEntity(entityDefine.TableID))
                {
                    return entityDefine;
                }
            }
            return null;
        }

        /// <summary>
        /// 转换为程序内部使用的维度信息
        /// </summary>
        /// <param name="context"></param>
        /// <param name="period"></param>
        /// <param name="entityKey"></param>
        /// <returns></returns>
        internal static NameValueSet ToNameValueSet(CaltaFen.Nep.IContext context, int taskId, string period, string entityKey)
        {
            // Resolves two dimension names from the task's master entities, one for the entity and
            // one for the period. They become the keys of the returned set.
            string entityFieldKey = GetEntityFieldKey(context, taskId, false);
            string periodFieldKey = GetEntityFieldKey(context, taskId, true);

            NameValueSet keys = new NameValueSet();
            keys[entityFieldKey] = entityKey;
            keys[periodFieldKey] = period;
            return keys;
        }

        private static string GetEntityFieldKey(CaltaFen.Nep.IContext context, int taskId, bool isPeriodEntity)
        {
            string dimensionName = "";
            IRunTimeViewController runView = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            ISimpleAccess access = DefaultDataAccessProvider.NewSimpleAccess(context);
            TaskDefine taskDefine = runView.QueryTaskDefine(taskId);
            // The loop does not stop at a match, so the name from the last matching master entity
            // is kept. If nothing matches, the result is an empty string.
            for (int i = 0, count = taskDefine.MasterEntitiesID.Length; i < count; i++)
            {
                CaltaFen.ROL.Definitions.EntityViewDefine entity = CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(taskDefine.MasterEntitiesID[i]);
                // This branch runs only for a non-period request on a non-period entity. The next
                // block handles a period request on a period entity.
                if (!access.IsPeriodEntity(entity.TableID) && !isPeriodEntity)
                {
                    dimensionName = access.GetMasterDimensionName(taskDefine.MasterEntitiesID[i]);
                }
                if (access.IsPeriodEntity(entity.TableID))
                {
                    if (isPeriodEntity)
                    {
                        dimensionName = access.GetMasterDimensionName(taskDefine.MasterEntitiesID[i]);
                    }
                }
            }
            return dimensionName;
        }

        /// <summary>
        /// 读取任务所有的表单操作ID
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        internal static List<int> GetAllFormIds(int taskId)
        {
            // Returns every form of the task in the order the controller gives them. Hidden forms
            // and permissions are not applied.
            IRunTimeViewController viewCtrl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            IList<FormDefine> forms = viewCtrl.QueryAllFormDefinesByTask(taskId);
            List<int> formIds = new List<int>(forms.Count);
            foreach (FormDefine form in forms)
            {
                formIds.Add(form.ID);
            }
            return formIds;
        }
        /// <summary>
        /// Returns the total number of forms and, separately, the number of hidden forms. The
        /// hidden count is not subtracted from the total.
        /// </summary>
        internal static int GetFormCount(int taskId, string entityKey, string period, string dataArea, out int hidFormCount)
        {
            IRunTimeViewController viewCtrl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            IList<FormDefine> forms = viewCtrl.QueryAllFormDefinesByTask(taskId);
            // Keys are built from the current application context rather than from a context
            // argument.
            NameValueSet keys = DataUploadManageUtil.ToNameValueSet(Nep.AppUtils.CurrentContext, taskId, period, entityKey);

            Dictionary<string, object> hidFroms = ViewDefinitionsManagerFactory
                                                        .NewInstance()
                                                        .GetRuntimeViewController()
                                                        .GetHiddenForms(keys, dataArea, taskId);
            hidFormCount = hidFroms.Count;
            return forms.Count;
        }
        internal static List<int> GetAllFormIds(int taskId, string entityKey, string period, string dataArea)
        {
            IRunTimeViewController viewCtrl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            IList<FormDefine> forms = viewCtrl.QueryAllFormDefinesByTask(taskId);
            List<int> formIds = new List<int>(forms.Count);
            NameValueSet keys = DataUploadManageUtil.ToNameValueSet(Nep.AppUtils.CurrentContext, taskId, period, entityKey);
            Dictionary<string, object> hidFroms = ViewDefinitionsManagerFactory
                                                        .NewInstance()
                                                        .GetRuntimeViewController()
                                                        .GetHiddenForms(keys, dataArea, taskId);
            foreach (FormDefine form in forms)
            {
                // The hidden-forms dictionary is keyed by the form id as an invariant-culture
                // string, so the id is converted the same way before the lookup.
                if (!hidFroms.ContainsKey(form.ID.ToString(CultureInfo.InvariantCulture)))
                {
                    formIds.Add(form.ID);
                }
            }

            return formIds;
        }

        /// <summary>
        /// 读取指定实体下有权限的数据实体列表
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">数据区域编码</param>
        /// <param name="parentEntityKeyData">父级实体编码</param>
        /// <returns>有权限的实体编码及标题，没有有权限的数据返回空集合</returns>
        internal static EntityKeyAndTitleOrderlyDic GetAuthDataKeyInfo(int taskid, CaltaFen.Nep.IContext context,
                                                                 string parentEntityKeyData, bool getAllChildren, string period, string dataAreaCode)
        {
            EntityViewDefine entityDefine = GetDefaultEntityViewDefine(taskid, context);
            IEntityQuery entityQuery = CaltaFen.ROL.DataAccess.DefaultDataAccessProvider.NewEntityQuery(context);
            entityQuery.MasterKeys = new NameValueSet();
            entityQuery.LoadMode = CaltaFen.ROL.DataAccess.EntityLoadMode.All;

            // Only rows the current user is authorised for are loaded, so unauthorised entities
            // never reach the result.
            entityQuery.FilterRowByAuthority = true;

            entityQuery.EntityView = entityDefine;
            entityQuery.DataAreaCode = dataAreaCode;
            entityQuery.MasterKeys["时期"] = period;
            entityQuery.DefaultTaskId = taskid;
            IEntityTable entityTable = entityQuery.ExecuteReader(context);
            IList<IDataRow> rs;
            EntityKeyAndTitleOrderlyDic rsDic = new EntityKeyAndTitleOrderlyDic();
            // An empty parent key means the whole tree: every row when getAllChildren is set,
            // otherwise only the roots.
            if (parentEntityKeyData == "")
            {
                rs = getAllChildren ? entityTable.GetAllRows() : entityTable.GetRootRows();
            }
            else
            {
                IDataRow rowdata = entityTable.FindByEntityKey(parentEntityKeyData);
                if (rowdata != null)
                {
                    // When the parent row is found, it is added before its children, so it appears
                    // first in the ordered result.
                    rsDic.Add(rowdata.EntityKeyData, rowdata.RowCaption);
                }

                rs = getAllChildren ? entityTable.GetAllChildRows(parentEntityKeyData) : entityTable.GetChildRows(parentEntityKeyData);
            }

            foreach (IDataRow row in rs)
            {
                rsDic.Add(row.EntityKeyData, row.RowCaption);
            }

            // The table is disposed here, after the rows have been copied into the dictionary.
            entityTable.Dispose();
            return rsDic;
        }
    }
}
