/*
 * Runs gather, check and evaluation (评估增减值) jobs over the entity tree of a task. The asynchronous
 * Exec methods take a batch slot from BacthJobControl and let registered IGatherFuncBinding hooks
 * cancel the run. They then call Init, which stores the condition, the entity view, the
 * minus-table field and the entity filter in instance fields. Next they fill a
 * GatherAssistantTable with the entities to process (ExecPGZJZ leaves this to its worker),
 * register a progress state under JobGuid, allocate m_TaskId and hand the table to a worker
 * through IAsyncHandler.AsyncDo. Each worker runs GatherExecuter once per form, stores skipped
 * forms, warnings and check errors through GatherCheckDao under m_TaskId, and finishes the job
 * state; in its finally block it releases the slot and drops the table. The static helpers read
 * those records back, and ExecNodeGatherTillEnd polls the job state to turn a node gather into a
 * blocking call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.miletra.authority;
using com.miletra.expression.common;
using com.miletra.expression.lang.function;
using com.miletra.period;
using CaltaFen.JavaLib.src.util;
using CaltaFen.Nep;
using CaltaFen.Nep.Async;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Gather.Log;
using CaltaFen.ROL.UI.Model;
using CaltaFen.Framework.Asm;
using CaltaFen.Nep.Log;

namespace CaltaFen.ROL.Gather
{
    /// <summary>
    /// 提供汇总核心业务类
    /// </summary>
    public class GatherMgr
    {
        /// <summary>
        /// 默认启用递归实体查询
        /// </summary>
        public bool RecursiveStartByEntity = true;
        /// <summary>
        /// 汇总业务字段
        /// </summary>
        private FieldDefine _refBizField = null; // 汇总业务

        /// <summary>
        /// 差额主体字段
        /// </summary>
        private FieldDefine _entityMinusField = null; // 差额主体
        /// <summary>
        /// 查询业务视图定义实体
        /// </summary>
        private EntityViewDefine _entityView = null; //业务视图

        /// <summary>
        /// 汇总上下文实体
        /// </summary>
        private IContext _curContext = null; //上下文

        /// <summary>
        /// 汇总条件实体
        /// </summary>
        private GatherCondition _condition; // 汇总条件

        /// <summary>
        /// 汇总任务ID
        /// </summary>
        private Guid _jobGuid = Guid.Empty; //任务ID
        /// <summary>
        /// 汇总任务GUID
        /// </summary>
        public Guid JobGuid
        {
            // Creates the GUID on the first read and keeps it, with Guid.Empty as the
            // not-yet-created marker. Every job state that StartJob registers on this instance,
            // and the lookup in ExecNodeGatherTillEnd, therefore use the same key.
            get
            {
                if (_jobGuid == Guid.Empty)
                {
                    _jobGuid = Guid.NewGuid();
                }
                return _jobGuid;
            }
        }

        private void CheckEntityValid(IContext context, string dataAreaCode, IEntityTable entityTable, string parentEntityKey, bool isRecursive)
        {
            // Every caller in this class passes isRecursive false, so only the given parent node
            // is checked for write permission, not its descendants.
            CheckEntityValidSub(context, dataAreaCode, entityTable, parentEntityKey, isRecursive);
        }

        /// <summary>
        /// 检查当前节点是否已经上报数据（因为报表类型的处理方式与其他情形不通，故单写一个方法处理）
        /// </summary>
        /// <param name="context"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="period"></param>
        /// <param name="taskId"></param>
        /// <param name="parentEntityKey"></param>
        /// <param name="isRecursive"></param>
        /// <param name="formIdList"></param>
        /// <param name="formFilter"></param>
        /// <param name="isMinus"></param>
        /// <param name="minusCode"></param>
        /// <returns></returns>
        public static bool CheckEntityUploaded(IContext context, string dataAreaCode, string period, int taskId, string parentEntityKey, bool isRecursive, string formIdList, string formFilter, bool isMinus, string minusCode)
        {
            // Tasks whose RunOptions is None return false at once, before any data area or view
            // lookup is made.
            TaskDefine task = GatherParamsGetter.AuthFormCtrl(context).QueryTaskDefine(taskId);
            if (task.RunOptions == TaskRunOptions.None)
            {
                return false;
            }

            DataAreaDefine dataArea = GatherParamsGetter.DataAreaCtrl.QueryDataAreaByCode(dataAreaCode);

            // An unknown data area code falls back to GatherParamsGetter.DefAreaCode, and that
            // code is used both for the entity query and for the upload lookup.
            string sourceAreaCode = null == dataArea ? GatherParamsGetter.DefAreaCode : dataAreaCode;
            List<EntityViewDefine> entityViews = GatherParamsGetter.FindEntityView(task, 0, context);
            if (entityViews == null || entityViews.Count == 0)
            {
                throw new GatherCheckException("没有找到实体视图");
            }
            // Only the first view returned for the task is used; FindEntityView gets 0 here, just
            // as Init passes it when the condition names no view.
            EntityViewDefine view = entityViews[0];
            var eq = DataAccess.DefaultDataAccessProvider.NewEntityQuery(context);
            // Loads the view tiled and with authority row filtering off, so FindByEntityKey can
            // see every entity of the view in that area, not only those the user may read.
            eq.LoadMode = EntityLoadMode.Tiled;
            eq.FilterRowByAuthority = false;
            eq.DefaultTaskId = taskId;

            // A non-empty period is passed as the 时期 master key; an empty or null period leaves
            // MasterKeys unset.
            if (!string.IsNullOrEmpty(period))
            {
                eq.MasterKeys = new NameValueSet();
                eq.MasterKeys["时期"] = period;
            }
            eq.EntityView = view;
            eq.DataAreaCode = sourceAreaCode;
            // The entity table is disposed once the upload result has been computed in either
            // branch.
            using (IEntityTable table = eq.ExecuteReader(context))
            {
                if (isRecursive == false)
                {
                    // With isMinus the key's last character is replaced by minusCode, and that key
                    // is used only if such an entity exists in the table. Otherwise the plain
                    // parent key is checked. For example, key 1001 with minusCode 9 is checked as
                    // 1009 only when row 1009 is present.
                    string realKey = isMinus == false ? parentEntityKey : ConvertToMinusEntityKey(parentEntityKey, minusCode);
                    if (table.FindByEntityKey(realKey) == null)
                    {
                        realKey = parentEntityKey;
                    }
                    return DataUploadManager.Instance.EntityUploaded(taskId, period, sourceAreaCode, realKey);
                }
                else
                {
                    // The full tree has to be built before GetAllChildRows and GetChildRows can
                    // walk the descendants of the parent.
                    table.BuildFullTree();
                    IList<IDataRow> rows = table.GetAllChildRows(parentEntityKey);
                    List<string> keys = new List<string>();
                    foreach (IDataRow row in rows)
                    {
                        // Only rows that have children of their own are collected, so leaf
                        // entities are not checked. Each collected key gets the same minus-key
                        // substitution and fallback as the non-recursive branch.
                        if (table.GetChildRows(row.EntityKeyData).Count != 0)
                        {
                            string realKey = isMinus == false ? row.EntityKeyData : ConvertToMinusEntityKey(row.EntityKeyData, minusCode);
                            if (table.FindByEntityKey(realKey) == null)
                            {
                                realKey = row.EntityKeyData;
                            }
                            keys.Add(realKey);
                        }
                    }
                    // All collected keys go to DataUploadManager in one call; when no descendant
                    // has children, the array passed is empty.
                    return DataUploadManager.Instance.EntityUploaded(taskId, period, sourceAreaCode, keys.ToArray());
                }
            }
        }



        /// <summary>
        /// 检查当前节点是否已经全部上报
        /// </summary>
        /// <returns></returns>
        public bool CheckEntityUploaded(IContext context, string dataAreaCode, string parentEntityKey, bool isRecursive, bool isMinus)
        {
            // Reads _condition, so Init must have run on this instance first. The authority helper
            // is built for the target data area, or the default area when none is set.
            IFormAuthorityHelper authHelper = BaseServiceFactory.AuthorityService().CreateFormAuthorityHelper(_condition.CurTask.ID, _condition.PeriodList, _condition.TargetDataArea == null ? GatherParamsGetter.DefAreaCode : _condition.TargetDataArea.Code, context);

            IList<FormDefine> forms = GatherParamsGetter.GetFormsByAuth(authHelper, parentEntityKey, _condition, context);
            // The period list is split on semicolons and each period is looked up on its own, so
            // 201901;201902 gives two state lookups per form.
            string[] periods = _condition.PeriodList.Split(new char[] { ';' });

            bool emptyParant = false;
            // Codes that are empty or shorter than two characters are passed to the state lookup
            // as null.
            string realSourceDataAreaCode = string.IsNullOrEmpty(dataAreaCode) || dataAreaCode.Length < 2 ? null : dataAreaCode;
            foreach (FormDefine form in forms)
            {
                foreach (string period in periods)
                {
                    string readKey;
                    var state = DataUploadManager.Instance.GetCurrentState(_condition.CurTask.ID, form.ID, period, realSourceDataAreaCode, parentEntityKey, out readKey);
                    // Both loops stop at the first form and period whose state is Submit or Chcek.
                    // The method therefore returns true as soon as any single form in any single
                    // period is in one of those states.
                    if (state == RolDataState.Submit || state == RolDataState.Chcek)
                    {
                        emptyParant = true;
                        break;
                    }
                }

                if (emptyParant)
                {
                    break;
                }
            }
            return emptyParant;
        }

        /// <summary>
        /// ConvertToMinusEntityKey
        /// </summary>
        /// <param name="entityKey"></param>
        /// <returns></returns>
        private static string ConvertToMinusEntityKey(string entityKey, string minusCode)
        {
            // Keeps all but the last character and appends minusCode, e.g. 1001 with 9 gives 1009.
            // The key must not be empty, since Substring receives Length - 1 as its count.
            return entityKey.Substring(0, entityKey.Length - 1) + minusCode;
        }

        /// <summary>检查指定实体与其子节点是否有写权限，
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entityTable"></param>
        /// <param name="parentEntityKey"></param>
        /// <returns></returns>
        private void CheckEntityValidSub(IContext context, string dataAreaCode, IEntityTable entityTable, string parentEntityKey, bool isRecursive)
        {
            // The parent must be present in the table, because its row is used without a null
            // check for the select info and for the permission call below.
            IDataRow parentRow = entityTable.FindByEntityKey(parentEntityKey);
            IList<IDataRow> childRows = entityTable.GetChildRows(parentEntityKey);
            IFormAuthorityHelper authHelper = BaseServiceFactory.AuthorityService().CreateFormAuthorityHelper(_condition.CurTask.ID, _condition.PeriodList, _condition.TargetDataArea == null ? GatherParamsGetter.DefAreaCode : _condition.TargetDataArea.Code, context);

            NameValueSet selectInfo = new NameValueSet();
            selectInfo.ParseString(parentRow.EntitySelectInfo);
            // Write permission is tested only for a node that has children; a leaf node passes
            // without any check.
            if (childRows.Count > 0)
            {
                if (!authHelper.IsUnitCanWrite(parentRow.EntityKeyData, selectInfo))
                {
                    // Throwing here aborts the calling Exec method before any temporary table is
                    // created, and its catch releases the batch slot.
                    throw new GatherCheckException(string.Format("实体“[{0}]{1}”没有写权限", parentRow.EntityKeyData, parentRow.Title));
                }
            }

            // Recursion follows each found child with isRecursive true, so a recursive call checks
            // every node with children in the subtree.
            if (isRecursive && (childRows.Count > 0))
            {
                foreach (IDataRow childRow in childRows)
                {
                    CheckEntityValidSub(context, dataAreaCode, entityTable, childRow.EntityKeyData, true);
                }
            }
        }

        private void DoExcuteByStep()
        {
        }

        private IEntityQuery Init(IContext context, GatherCondition condition, string minusTableCode, string minusFieldValue, params string[] filters)
        {
            // These two fields are read later by InitEnityQuery, CheckEntityUploaded,
            // CheckEntityValidSub and the workers, so Init must run before any of them.
            _condition = condition;
            _curContext = context;
            // 如果未指定视图，则查找是否有默认视图
            if (_condition.EntityViewId == 0)
            {
                // With no view id, the first view found for the task is used and its id is written
                // back into the condition. The workers reload the view through
                // condition.EntityViewId or _condition.EntityViewId, so they get the same view.
                List<EntityViewDefine> entityViews = GatherParamsGetter.FindEntityView(condition.CurTask, 0, context);
                if (entityViews == null || entityViews.Count == 0)
                {
                    throw new GatherCheckException("没有找到实体视图");
                }
                _entityView = entityViews[0];
                _condition.EntityViewId = _entityView.ID;
            }
            else
            {
                _entityView = GatherParamsGetter.ViewCtrl.QueryEntityView(_condition.EntityViewId);
            }
            // Also covers an explicit view id for which QueryEntityView returns nothing.
            if (_entityView==null)
            {
                throw new GatherCheckException("没有找到实体视图");
            }
            // 如果指定了差额表，查找实体表中标示差额表的字段
            if (!string.IsNullOrEmpty(minusTableCode))
            {
                // 获取单位表的定义
                TableDefine unitTableDefine = GatherParamsGetter.DataCtrl.QueryTableDefineByCode("DW");
                // From here each lookup feeds the next: the DW table, its DWLX field, the
                // dictionary field that DWLX refers to, that field's storage table, and the
                // storage table's business key field. Each missing link throws its own
                // GatherCheckException.
                if (unitTableDefine == null)
                {
                    throw new GatherCheckException("获取单位表出错");
                }
                // 取得单位表的报表类型字段定义
                FieldDefine entityFieldBbType = GatherParamsGetter.DataCtrl.QueryFieldByCodeInTable("DWLX", unitTableDefine.ID);
                if (entityFieldBbType == null)
                {
                    throw new GatherCheckException("获取单位表报表类型字段出错");
                }
                // 获取单位表报表类型字段引用的字典定义
                FieldDefine dictSourceField = GatherParamsGetter.DataCtrl.QueryFieldDefine(entityFieldBbType.ReferField);
                if (dictSourceField == null)
                {
                    throw new GatherCheckException("系统单位表报表类型字段没有设置引用字典");
                }
                // 找出字典定义对应的存储表及主键字段
                TableDefine dictStoreTable = GatherParamsGetter.DataCtrl.QueryTableDefine(dictSourceField.OwnerTableID);
                if (dictStoreTable == null)
                {
                    throw new GatherCheckException("没有找到差额表对应的枚举字典存储表");
                }
                // Only the first business key field of the dictionary storage table is used as the
                // reference target searched for below.
                FieldDefine dictBizKeyField = GatherParamsGetter.DataCtrl.QueryFieldDefine(dictStoreTable.BizKeyFieldsID[0]);
                if (dictBizKeyField == null)
                {
                    throw new GatherCheckException("差额表对应的枚举字典存储表定义有误");
                }

                // 查找实体表中，是否有引用差额表（存储表为指定表）并且主键值为指定值的字段
                ICollection<FieldDefine> fields = GatherParamsGetter.DataCtrl.GetAllFieldsInTable(_entityView.TableID);
                // The first field in the order returned by GetAllFieldsInTable wins, if it either
                // has a calculation equal to DW[DWLX] after upper-casing or refers to the
                // dictionary key field. _entityMinusField is assigned only in this branch.
                foreach (FieldDefine field in fields)
                {
                    if (!string.IsNullOrEmpty(field.Calculation) && "DW[DWLX]".Equals(field.Calculation.ToUpper()))
                    {
                        _entityMinusField = field;
                        break;
                    }
                    else
                    {
                        if (field.ReferField == dictBizKeyField.ID)
                        {
                            _entityMinusField = field;
                            break;
                        }
                    }
                }
                // 没找到引用差额表的字段，无法进行汇总
                if (_entityMinusField == null)
                {
                    throw new GatherCheckException("没有找到实体表中标示差额表的指标");
                }
            }

            {
                // Builds the entity filter as conditions joined by and. For example,
                // GatherFormTypes 1,2 and one extra filter X give " (INLIST(T[F], "1","2")) and
                // (X) and ", where T and F are the codes of the minus field's table and field; the
                // trim below then leaves " (INLIST(T[F], "1","2")) and (X) ".
                string filter = GetFilter(_entityMinusField, condition.GatherFormTypes);
                if (!string.IsNullOrEmpty(filter))
                {
                    filter = " (" + filter + ") and ";
                }
                // When GetFilter returned null, concatenation treats the null as empty, so extra
                // filters alone still form a valid expression such as "(X) and ".
                if (filters != null && filters.Length > 0)
                {
                    foreach (string subFilter in filters)
                    {
                        if (!string.IsNullOrEmpty(subFilter))
                        {
                            filter += string.Format("({0}) and ", subFilter);
                        }
                    }
                }
                if (!string.IsNullOrEmpty(filter))
                {
                    // Removes the trailing "and " (four characters), leaving a final space; a
                    // filter that is still null or empty is left as it is.
                    filter = filter.Remove(filter.Length - 4);
                }
                // The finished filter is kept in _entityFilter because ExecBatchGather hands it to
                // GenerateDataForBatchGather rather than using the query returned here.
                _entityFilter = filter;
                // The view's business field is kept so ExecBatchGather can read each entity's code
                // from it.
                _refBizField = GatherParamsGetter.GetRefBizField(_entityView);

                return InitEnityQuery(_curContext, condition.SourceDataArea, filter, condition.CurTask);
            }
        }

        private IEntityQuery InitEnityQuery(IContext context, DataAreaDefine dataAreaDefine, string filter, TaskDefine taskDefine)
        {
            // A null data area or an empty area code leaves the code null, and a null task gives
            // task id 0. The period list comes from _condition, so Init must have run first.
            string dataAreaCode = null;
            int taskId = 0;
            if (dataAreaDefine != null && !string.IsNullOrEmpty(dataAreaDefine.Code))
            {
                dataAreaCode = dataAreaDefine.Code;
            }
            if (taskDefine != null)
            {
                taskId = taskDefine.ID;
            }
            return GatherParamsGetter.InitEntityQuery(context, _entityView, _condition.PeriodList, dataAreaCode, true, filter, new FieldDefine[0], taskId);
        }       

        /// <summary>
        /// 非阻塞方式进行节点汇总
        /// 异步任务ID
        /// </summary>
        /// <returns></returns>
        public int ExecNodeGather(IContext context, string parentEntityKey, GatherCondition condition, string minusTableCode, string minusFieldValue)
        {
            // The slot taken here is released on the hook-cancel path and by the catch below on
            // any exception before the worker starts. Once AsyncDo has been called,
            // ExecGatherByThread releases it in its finally block.
            BacthJobControl.AllocJob(context);
            try
            {
                // 检查之前钩子函数的调用
                if (CheckBeforeGather(context, parentEntityKey, condition, ExecuterType.et_NodeGather) == false)
                {
                    // A cancel without a message ends here with 0 instead of a task id. A cancel
                    // with a message makes CheckBeforeGather throw instead, and the outer catch
                    // releases the slot.
                    BacthJobControl.ReleaseJob();
                    return 0;
                }

                // Setting NodeGather makes the worker label the run 节点, use
                // ExecuterType.et_NodeGather, collect succeeded forms and write GatherLog for
                // them.
                condition.NodeGather = true;
                // This flag drives the parameter checks below, the kind of temporary table
                // created, and the minus-storage argument given to the generator.
                bool minusToStoreTable = condition.GatherDirection == GatherDirection.cd_GatherToMinusTable;

                // 如果指定了差额表，则差额表名和差额存储值不能为空
                if (minusToStoreTable)
                {
                    if (string.IsNullOrEmpty(minusTableCode))
                    {
                        throw new GatherCheckException("没有指定报表类型对应的存储表");
                    }
                    if (string.IsNullOrEmpty(minusFieldValue))
                    {
                        throw new GatherCheckException("没有指定差额表的枚举值");
                    }
                }

                string realSourceDataAreaCode = condition.SourceDataArea == null ? GatherParamsGetter.DefAreaCode : condition.SourceDataArea.Code;
                IEntityQuery entityQuery = Init(context, condition, minusTableCode, minusFieldValue);
                // The write-permission check runs only when a parent key is given; an empty key
                // goes straight to table generation.
                if (!string.IsNullOrEmpty(parentEntityKey))
                {
                    using (var tb = entityQuery.ExecuteReader(context))
                    {
                        CheckEntityValid(context, realSourceDataAreaCode, tb, parentEntityKey, false);
                    }
                }

                //根据条件生成相应的数据表
                GatherAssistantTable tmpTable = GatherAssistantTableGenerater.NewTmpTable(context, minusToStoreTable);

                // If generation, job registration or task id allocation fails, the temporary table
                // is dropped here and the exception is rethrown to the outer catch, which releases
                // the batch slot.
                try
                {
                    int taskId = 0;
                    if (condition.CurTask != null)
                    {
                        taskId = condition.CurTask.ID;
                    }
                    GatherAssistantTableGenerater.GenerateDataForNodeGatherEx(context, condition, realSourceDataAreaCode, condition.PeriodList, parentEntityKey, tmpTable, _entityView, _entityMinusField, minusToStoreTable, condition.IsRecursive, taskId);

                    // 写状态信息
                    StartJob("汇总");

                    // m_TaskId is set before the worker starts because the worker stores all its
                    // skip and error records under it. The same value is returned to the caller.
                    m_TaskId = GatherCheckManager.GetNewTaskId(context);
                }
                catch
                {
                    GatherAssistantTableGenerater.DropTable(context.Dao, tmpTable);
                    throw;
                }

                ((IAsyncHandler)_curContext).AsyncDo<object[]>(ExecGatherByThread, new object[] { condition, tmpTable, false, false, parentEntityKey });

                return m_TaskId;
            }
            catch
            {
                BacthJobControl.ReleaseJob();
                throw;
            }
        }

        /// <summary>
        /// 开启异步操作运行“指定机构汇总”
        /// </summary>
        /// <returns>异步任务ID</returns>
        public int ExecSelectNodeGather(IContext context, string parentEntityKey, List<string> childEnityKeys, GatherCondition condition, string minusTableCode, string minusFieldValue)
        {
            // Both inputs are checked before a batch slot is taken, so throwing here needs no
            // release.
            if (string.IsNullOrEmpty(parentEntityKey))
            {
                throw new Exception("目标节点不能为空");
            }
            if (childEnityKeys == null || childEnityKeys.Count == 0)
            {
                throw new Exception("未选中任何节点");
            }
            BacthJobControl.AllocJob(context);
            try
            {
                // 检查之前钩子函数的调用
                if (!CheckBeforeGather(context, parentEntityKey, condition, ExecuterType.et_SelGather))
                {
                    BacthJobControl.ReleaseJob();
                    return 0;
                }

                // The query built by Init is used only for the write-permission check on the
                // target node below.
                IEntityQuery entityQuery = Init(context, condition, minusTableCode, minusFieldValue);

                // 获取数据区域
                string realSourceDataAreaCode = null == condition.SourceDataArea ? GatherParamsGetter.DefAreaCode : condition.SourceDataArea.Code;
                using (var tb = entityQuery.ExecuteReader(context))
                {
                    CheckEntityValid(context, realSourceDataAreaCode, tb, parentEntityKey, false);
                }

                //根据条件生成相应的数据表                                        
                GatherAssistantTable tmpTable = GatherAssistantTableGenerater.NewTmpTable(context, false);
                // The generator receives only the target key and the chosen child keys, not the
                // condition, so period and area play no part in filling the table for this mode.
                try
                {

                    // 生成汇总所需要的辅助表数据
                    GatherAssistantTableGenerater.GenerateDataForSelGather(context, tmpTable,
                        parentEntityKey,
                        childEnityKeys.ToArray());


                    // 写状态信息
                    StartJob("汇总");

                    m_TaskId = GatherCheckManager.GetNewTaskId(context);
                }
                catch
                {
                    GatherAssistantTableGenerater.DropTable(context.Dao, tmpTable);
                    throw;
                }
                ((IAsyncHandler)_curContext).AsyncDo<object[]>(ExecGatherByThread, new object[] { condition, tmpTable, false, false, parentEntityKey });

                // This method does not set condition.NodeGather. The worker labels the run 选择 and
                // uses et_SelGather only if the caller left that flag false.
                return m_TaskId;
            }
            catch
            {
                BacthJobControl.ReleaseJob();
                throw;
            }
        }

        public int ExecBatchGather(IContext context, DataAreaDefine dataArea, string codePre, List<EntityGenerateRule> rules, GatherCondition condition, Dictionary<string, string> entityKeyFinder, string minusTableCode, string minusFieldValue, string filter)
        {
            BacthJobControl.AllocJob(context);
            try
            {
                // Batch gather has no single parent node, so the hooks receive a null parent key.
                if (!CheckBeforeGather(context, null, condition, ExecuterType.et_BatchGather))
                {
                    BacthJobControl.ReleaseJob();
                    return 0;
                }

                //如果指定了差额表，则差额表名和差额存储值不能为空
                if (condition.GatherDirection == GatherDirection.cd_GatherToMinusTable)
                {
                    if (string.IsNullOrEmpty(minusTableCode))
                    {
                        throw new GatherCheckException("没有指定报表类型对应的存储表");
                    }
                    if (string.IsNullOrEmpty(minusFieldValue))
                    {
                        throw new GatherCheckException("没有指定差额表的枚举值");
                    }
                }

                //初始化查询
                Init(context, condition, minusTableCode, minusFieldValue, filter);
                // The query from Init is discarded. A new one is built for the dataArea argument
                // with no filter, and authority filtering is switched off next, so every entity of
                // the view in that area is read.
                IEntityQuery entityQuery = InitEnityQuery(context, dataArea, null, condition.CurTask);

                entityQuery.FilterRowByAuthority = false;

                Dictionary<string, string> entityKeySrcCodeFinder = new Dictionary<string, string>();
                using (var tb = entityQuery.ExecuteReader(_curContext))
                {
                    // Both finder dictionaries are recreated on each batch run, so they describe
                    // only the latest batch started on this instance.
                    _batchGatherKeyCodeFinder = new Dictionary<string, string>();
                    _batchGatherChildFilterFinder = new Dictionary<string, string>();
                    foreach (EntityGenerateRule rule in rules)
                    {
                        // Maps the entity key that entityKeyFinder holds under codePre plus the
                        // rule's node code to that rule's expression. For example, codePre 01 and
                        // NodeCode A look up entityKeyFinder["01A"]; if that is K7, the map gets
                        // K7 → NodeRuleExpression. A missing lookup key throws
                        // KeyNotFoundException, and two rules giving the same key make Add throw
                        // ArgumentException.
                        entityKeySrcCodeFinder.Add(entityKeyFinder[codePre + rule.NodeCode], rule.NodeRuleExpression);
                    }
                    List<string> allKeys = new List<string>();
                    foreach (IDataRow row in tb.GetAllRows())
                    {
                        string key = row.EntityKeyData;
                        string code = row.GetValue(_refBizField).AsString;

                        allKeys.Add(key);
                        _batchGatherKeyCodeFinder.Add(key, code);
                        // Each row's code, read from _refBizField, must be a key of the rule map,
                        // or the indexer throws and the batch aborts before any table exists. A
                        // repeated entity key makes Add throw as well.
                        _batchGatherChildFilterFinder.Add(key, entityKeySrcCodeFinder[code]);
                    }
                }
                //根据条件生成相应的数据表
                GatherAssistantTable tmpTable = GatherAssistantTableGenerater.NewTmpTable(context, false);
                {
                    try
                    {
                        int taskId = 0;
                        if (condition.CurTask != null)
                        {
                            taskId = condition.CurTask.ID;
                        }
                        // Rows are generated from the view, the filter stored by Init and the rule
                        // map, not from the query read above.
                        GatherAssistantTableGenerater.GenerateDataForBatchGather(context,
                            tmpTable, condition.PeriodList,
                            _entityView, _entityFilter, entityKeySrcCodeFinder, taskId);

                        // 写状态信息
                        StartJob("汇总");

                        m_TaskId = GatherCheckManager.GetNewTaskId(context);
                    }
                    catch
                    {
                        GatherAssistantTableGenerater.DropTable(context.Dao, tmpTable);
                        throw;
                    }
                    // 异步方式运行汇总
                    ((IAsyncHandler)_curContext).AsyncDo<object[]>(ExecGatherByThread, new object[] { condition, tmpTable, false, true });

                    // The worker array holds only four items, so the worker's node key stays empty
                    // and no per-node state or write checks are made.
                    return m_TaskId;
                }
            }
            catch
            {
                BacthJobControl.ReleaseJob();
                throw;
            }
        }

        /// <summary>
        /// 开启异步操作运行“节点检查”
        /// </summary>
        /// <returns>异步任务ID</returns>
        public int ExecNodeCheck(IContext context, string parentEntityKey, int parentLevel, GatherCondition condition, string minusTableCode, string minusFieldValue)
        {
            BacthJobControl.AllocJob(context);
            try
            {
                // 检查之前钩子函数的调用
                if (!CheckBeforeGather(context, parentEntityKey, condition, ExecuterType.et_Check))
                {
                    BacthJobControl.ReleaseJob();
                    return 0;
                }

                // Check mode runs without minus handling: Init gets no minus table code, and the
                // generator gets a null minus field and false for minus storage.
                Init(context, condition, null, null);
                //根据条件生成相应的数据表
                GatherAssistantTable tmpTable = GatherAssistantTableGenerater.NewTmpTable(context, false);

                string realSourceDataAreaCode = condition.SourceDataArea == null ? GatherParamsGetter.DefAreaCode : condition.SourceDataArea.Code;
                int taskId = 0;
                if (condition.CurTask != null)
                {
                    taskId = condition.CurTask.ID;
                }
                GatherAssistantTableGenerater.GenerateDataForNodeGatherEx(context, condition, realSourceDataAreaCode,
                    condition.PeriodList, parentEntityKey, tmpTable, _entityView, null, false
                    , condition.IsRecursive, taskId);

                // 写状态信息
                StartJob("检查");

                // The task id is allocated before the worker starts, and the worker is sent true
                // for isCheck, which selects et_Check and the extra Normal error records.
                m_TaskId = GatherCheckManager.GetNewTaskId(context);

                ((IAsyncHandler)_curContext).AsyncDo<object[]>(ExecGatherByThread, new object[] { condition, tmpTable, true, false, parentEntityKey });

                return m_TaskId;
            }
            catch
            {
                BacthJobControl.ReleaseJob();
                throw;
            }
        }
        /// <summary>
        /// 批量评估增减值运算时执行
        /// </summary>
        /// <param name="context"></param>
        /// <param name="condition"></param>
        /// <param name="srcEntityKeys">原表表单的机构键值,现为参照表</param>
        /// <param name="srcEntityTitles">原表表单的机构标题</param>
        /// <param name="srcMinusEntityKeys">对应原表表单的上级机构键值,现为原表</param>
        /// <param name="srcMinusEntityTitles">对应原表表单的上级机构标题</param>
        /// <param name="tarEntityKeys">执行的目标机构列表，为减值表的机</param>
        /// <param name="tarEntityTitles">执行的目标机构列表的标题</param>
        /// <returns>异步任务ID</returns>
        public int ExecPGZJZBatch(IContext context, GatherCondition condition, string[] srcEntityKeys, string[] srcEntityTitles, string[] srcMinusEntityKeys, string[] srcMinusEntityTitles, string[] tarEntityKeys, string[] tarEntityTitles)
        {
            BacthJobControl.AllocJob(context);
            try
            {
                if (!CheckBeforeGather(context, null, condition, ExecuterType.et_Evaluate))
                {
                    BacthJobControl.ReleaseJob();
                    return 0;
                }
                // 强制差额存储
                condition.GatherDirection = GatherDirection.cd_GatherToMinusTable;
                // The minus table code BBLX and value 1 are fixed here, so Init must find an
                // entity field marking the minus table; a view without one makes Init throw.
                Init(context, condition, "BBLX", "1");
                //根据条件生成相应的数据表
                GatherAssistantTable tmpTable = GatherAssistantTableGenerater.NewTmpTable(context, true);
                // All source, minus and target entities are written to the minus-type temporary
                // table in one call before the worker starts. The worker receives only the target
                // keys and checks form permission against the first one.
                try
                {
                    // 生成数据
                    GatherAssistantTableGenerater.GenerateDataForPGZJZ(context, tmpTable, srcEntityKeys, srcEntityTitles, srcMinusEntityKeys, srcMinusEntityTitles, tarEntityKeys, tarEntityTitles);

                    // 写状态信息
                    StartJob("评估增减值");

                    m_TaskId = GatherCheckManager.GetNewTaskId(context);
                }
                catch
                {
                    GatherAssistantTableGenerater.DropTable(context.Dao, tmpTable);
                    throw;
                }
                ((IAsyncHandler)_curContext).AsyncDo<object[]>(ExecBatchPGZJZByThread, new object[] { condition, tmpTable, false, false, tarEntityKeys });

                return m_TaskId;
            }
            catch
            {
                BacthJobControl.ReleaseJob();
                throw;
            }
        }
        /// <summary>
        /// 执行评估增减值
        /// </summary>
        /// <param name="context"></param>
        /// <param name="condition"></param>
        /// <param name="srcEntityKeys">原表表单的机构键值,现为参照表</param>
        /// <param name="srcEntityTitles">原表表单的机构标题</param>
        /// <param name="srcMinusEntityKeys">对应原表表单的上级机构键值,现为原表</param>
        /// <param name="srcMinusEntityTitles">对应原表表单的上级机构标题</param>
        /// <param name="tarEntityKeys">执行的目标机构列表，为减值表的机</param>
        /// <param name="tarEntityTitles">执行的目标机构列表的标题</param>
        /// <returns>异步任务ID</returns>
        public int ExecPGZJZ(IContext context, GatherCondition condition, string[] srcEntityKeys, string[] srcEntityTitles, string[] srcMinusEntityKeys, string[] srcMinusEntityTitles, string[] tarEntityKeys, string[] tarEntityTitles)
        {
            BacthJobControl.AllocJob(context);
            try
            {
                if (!CheckBeforeGather(context, null, condition, ExecuterType.et_Evaluate))
                {
                    BacthJobControl.ReleaseJob();
                    return 0;
                }
                // 强制差额存储
                condition.GatherDirection = GatherDirection.cd_GatherToMinusTable;
                Init(context, condition, "BBLX", "1");
                //根据条件生成相应的数据表
                GatherAssistantTable tmp = GatherAssistantTableGenerater.NewTmpTable(context, true);
                // No data is generated here: the worker refills the table for one entity at a
                // time. All eight arrays are therefore indexed in step and must be at least as
                // long as srcEntityKeys.
                try
                {
                    // 写状态信息
                    StartJob("评估增减值");

                    m_TaskId = GatherCheckManager.GetNewTaskId(context);
                }
                catch
                {
                    GatherAssistantTableGenerater.DropTable(context.Dao, tmp);
                    throw;
                }
                ((IAsyncHandler)_curContext).AsyncDo<object[]>(ExecPGZJZByThread, new object[] { condition, tmp, false, false,
                    srcEntityKeys, srcEntityTitles, srcMinusEntityKeys,
                    srcMinusEntityTitles,
                    tarEntityKeys, tarEntityTitles });

                return m_TaskId;
            }
            catch
            {
                BacthJobControl.ReleaseJob();
                throw;
            }
        }

        /// <summary>
        /// Looks up the id of the target data area, or of the default area when none is set. The
        /// code must resolve to a data area, because the ID of the result is read directly.
        /// </summary>
        private int GetDataAreaIdFormCondition(GatherCondition condition)
        {
            string sourceCode;
            if (condition.TargetDataArea != null)
            {
                sourceCode = condition.TargetDataArea.Code;
            }
            else
            {
                sourceCode = GatherParamsGetter.DefAreaCode;
            }
            return GatherParamsGetter.DataAreaCtrl.QueryDataAreaByCode(sourceCode).ID;
        }

        /// <summary>
        /// The workers pass this code to every log entry they write.
        /// </summary>
        private string GetDataAreaCodeFormCondition(GatherCondition condition)
        {
            if (condition.TargetDataArea != null)
            {
                return condition.TargetDataArea.Code;
            }
            return GatherParamsGetter.DefAreaCode;
        }

        /// <summary>
        /// ExecPGZJZByThread 执行评估增减值操作
        /// </summary>
        /// <param name="context"></param>
        /// <param name="tmpTable"></param>
        /// <param name="condition"></param>
        /// <param name="gatherUp">是否派生向上汇总</param>
        /// <param name="isBatch">是否批量汇总</param>
        /// <param name="srcEntityKeys">原表表单的机构键值,示为参照表</param>
        /// <param name="srcEntityTitles">原表表单的机构标题</param>
        /// <param name="srcMinusEntityKeys">对应原表表单的上级机构键值,现为原表</param>
        /// <param name="srcMinusEntityTitles">对应原表表单的上级机构标题</param>
        /// <param name="tarEntityKeys">执行的目标机构列表，为减值表的机</param>
        /// <param name="tarEntityTitles">执行的目标机构列表的标题</param>
        private void ExecPGZJZByThread(IContext context, object paras)
        {
            // Reads back by position the array built in ExecPGZJZ: 0 condition, 1 temporary table,
            // 2 gatherUp, 3 isBatch, then from 4 to 9 the source, minus and target keys and
            // titles. The order must match the array built there.
            IList list = (IList)paras;
            GatherCondition condition = (GatherCondition)list[0];
            GatherAssistantTable tmpTable = (GatherAssistantTable)list[1];
            bool gatherUp = (bool)list[2];
            bool isBatch = (bool)list[3];
            string[] srcEntityKeys = (string[])list[4];
            string[] srcEntityTitles = (string[])list[5];
            string[] srcMinusEntityKeys = (string[])list[6];
            string[] srcMinusEntityTitles = (string[])list[7];
            string[] tarEntityKeys = (string[])list[8];
            string[] tarEntityTitles = (string[])list[9];

            // The log detail joins each key array with semicolons, so the entry shows every
            // source, minus and target key of the run.
            string logInfo = string.Format("任务：{0}[{1}]，时期：{2}[{3}]，详细：{4}-{5}-{6}",
                condition.CurTask.Title, condition.CurTask.TaskSign,
                new PeriodWrapper(condition.PeriodList).toTitleString(), condition.PeriodList,
                string.Join(";", srcEntityKeys), string.Join(";", srcMinusEntityKeys), string.Join(";", tarEntityKeys));
            context.LogOutsideTransaction(LogUtils.NewLogInfo(
                LogKind.Gather_Start, "开始执行评估增减值操作, 用户(" + CaltaFen.Nep.Context.GetRolContext(context).UserName + ")"
                , logInfo, CaltaFen.Nep.Context.GetRolContext(context).UserID, "汇总模块",
                condition.CurTask.ID, GetDataAreaCodeFormCondition(condition)));

            try
            {
                // 获取视图实体
                EntityViewDefine entityView = GatherParamsGetter.ViewCtrl.QueryEntityView(_condition.EntityViewId);
                FieldDefine bizField = GatherParamsGetter.GetRefBizField(entityView);

                // The entity count is the divisor of the progress figure computed in the loop.
                int total = srcEntityKeys.Count();



                GatherExecuter executer = new GatherExecuter();
                executer.ExeType = ExecuterType.et_Evaluate;
                IFormAuthorityHelper authHelper = BaseServiceFactory.AuthorityService().CreateFormAuthorityHelper(condition.CurTask.ID, condition.PeriodList, condition.TargetDataArea == null ? GatherParamsGetter.DefAreaCode : condition.TargetDataArea.Code, context);
                IList<FormDefine> forms = GatherParamsGetter.GetForms(condition.CurTask, condition.GatherFormIdList, condition.GatherFormFilter);

                // Every registered IGatherEventBinding is attached once to the executer's before
                // and after events, and the handlers then fire for all entities and forms of this
                // run.
                foreach (var binding in LateBindingManager.BindingInstances<IGatherEventBinding>())
                {
                    executer.BeforeGathered += binding.BeforeTableGathered;
                    executer.AfterGathered += binding.AfterTableGathered;
                }

                List<string> failUnit = new List<string>();
                StringBuilder failMsg = new StringBuilder();

                List<CheckErrorItem> warns = new List<CheckErrorItem>();
                string now = DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss");
                for (int i = 0; i < srcEntityKeys.Length; i++)
                {
                    warns.Clear();
                    // The table is filled for one entity per pass using single-element arrays, so
                    // each target is evaluated with its own source and minus entity.
                    GatherAssistantTableGenerater.GenerateDataForPGZJZ(context, tmpTable,
                                    new string[] { srcEntityKeys[i] }, new string[] { srcEntityTitles[i] },
                                    new string[] { srcMinusEntityKeys[i] }, new string[] { srcMinusEntityTitles[i] },
                                    new string[] { tarEntityKeys[i] }, new string[] { tarEntityTitles[i] });
                    // Progress is i * 100 / total with integer division, e.g. 4 entities report 0,
                    // 25, 50 and 75. UpdateJob returns false once the job state holds an error,
                    // which ends the loop.
                    if (!UpdateJob(i * 100 / total, tarEntityTitles[i]))
                    {
                        break;
                    }
                    try
                    {
                        foreach (FormDefine form in forms)
                        {
                            // Forms that cannot be written for this target are skipped without any
                            // warning or failure entry.
                            if (!authHelper.IsFormCanWrite(tarEntityKeys[i], form.ID))
                            {
                                continue;
                            }
                            executer.ExecuteGather(context, bizField, form, condition, tmpTable, gatherUp, isBatch);

                            // warns is cleared at the start of each pass, so it holds only the
                            // warnings of the current entity.
                            warns.AddRange(executer.GetGatherWarnings());
                        }
                        if (warns.Count > 0)
                        {
                            // failMsg serves as a scratch buffer for each entity's details and is
                            // cleared again before the final summary is built.
                            failMsg.Length = 0;
                            foreach (CheckErrorItem w in warns)
                            {
                                failMsg.AppendFormat("\t表单：{0}[{1}]-{2}\n", w.FormTitle, w.FormId, w.ExtInfo);
                            }
                            failUnit.Add(string.Format("执行“{0}”时，失败：\n", tarEntityTitles[i]) + failMsg.ToString().TrimEnd('\n'));
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception on one entity is marked on the context and recorded in
                        // failUnit, and the loop carries on with the next entity.
                        context.MarkException(ex);
                        failUnit.Add(string.Format("执行“{0}”时，失败：\n\t{1}", tarEntityTitles[i], ex.Message));
                    }
                }
                failMsg.Length = 0;
                // The total is srcEntityKeys.Length and the success count is
                // srcMinusEntityKeys.Length minus the failed entities, e.g. 10 entities with 2
                // failures report 10, 8 and 2.
                failMsg.AppendFormat("执行评估增减值完成：\n开始时间：{0}\t--  结束时间：{1}\n一共{2}家，成功{3}家，失败{4}家。", now, DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"), srcEntityKeys.Length, srcMinusEntityKeys.Length - failUnit.Count, failUnit.Count);
                if (failUnit.Count > 0)
                {
                    failMsg.Append("\n失败详细信息：");
                    foreach (string info in failUnit)
                    {
                        failMsg.Append(info).Append("\n");
                    }
                }

                // 写CheckErrors表
                CheckErrorItem item = new CheckErrorItem();
                // The whole summary goes into one CheckErrorItem's ExtInfo and is stored as a
                // single Gather-type record under m_TaskId, where GetGatherErrors and
                // GetFormatedErrors find it.
                item.ExtInfo = failMsg.ToString();
                List<string> outInfos = new List<string>();
                outInfos.Add(item.ToString());
                GatherCheckDao.AddCheckError(context, m_TaskId, Convert.ToInt32(CheckErrorFaultType.Gather), outInfos.ToArray());

                // Success sets the progress to the full TotalStepCount of 100.
                FinishJob(null);
                context.LogOutsideTransaction(LogUtils.NewLogInfo(
                    LogKind.Gather_Start, "完成执行评估增减值操作, 用户(" + CaltaFen.Nep.Context.GetRolContext(context).UserName + ")"
                    , item.ExtInfo, CaltaFen.Nep.Context.GetRolContext(context).UserID, "汇总模块",
                    condition.CurTask.ID, GetDataAreaCodeFormCondition(condition)));
            }
            catch (Exception ex)
            {
                // Errors outside the per-entity try, such as the view lookup or storing the
                // summary, fail the whole job; FinishJob passes the exception to the job state as
                // a failure.
                context.MarkException(ex);
                FinishJob(ex);
                context.LogOutsideTransaction(LogUtils.NewLogInfo(
                    LogKind.Gather_Error, "执行评估增减值操作异常, 用户(" + CaltaFen.Nep.Context.GetRolContext(context).UserName + ")"
                    , ex.Message + "\r\n" + ex.StackTrace, CaltaFen.Nep.Context.GetRolContext(context).UserID, "汇总模块",
                    condition.CurTask.ID, GetDataAreaCodeFormCondition(condition)));
            }
            finally
            {
                // The slot taken by ExecPGZJZ is released and the temporary table dropped whether
                // the run succeeded or failed.
                BacthJobControl.ReleaseJob();
                GatherAssistantTableGenerater.DropTable(context.Dao, tmpTable);
            }
        }
        /// <summary>
        /// ExecBatchPGZJZByThread 执行评估增减值操作
        /// </summary>
        /// <param name="context"></param>
        /// <param name="tmpTable"></param>
        /// <param name="condition"></param>
        /// <param name="gatherUp">是否派生向上汇总</param>
        /// <param name="isBatch">是否批量汇总</param>
        /// <param name="tarEntityKeys">执行的目标机构列表，为减值表的机构集合(只一项)</param>
        private void ExecBatchPGZJZByThread(IContext context, object paras)
        {
            // Reads the five items built by ExecPGZJZBatch: condition, temporary table, gatherUp,
            // isBatch and the target keys.
            IList list = (IList)paras;
            GatherCondition condition = (GatherCondition)list[0];
            GatherAssistantTable tmpTable = (GatherAssistantTable)list[1];
            bool gatherUp = (bool)list[2];
            bool isBatch = (bool)list[3];
            string[] tarEntityKeys = (string[])list[4];

            string logInfo = string.Format("任务：{0}[{1}]，时期：{2}[{3}]", condition.CurTask.Title, condition.CurTask.TaskSign, new PeriodWrapper(condition.PeriodList).toTitleString(), condition.PeriodList);
            context.LogOutsideTransaction(LogUtils.NewLogInfo(
                LogKind.Gather_Start, "开始执行评估增减值操作, 用户(" + CaltaFen.Nep.Context.GetRolContext(context).UserName + ")"
                , logInfo, CaltaFen.Nep.Context.GetRolContext(context).UserID, "汇总模块",
                condition.CurTask.ID, GetDataAreaCodeFormCondition(condition)));

            try
            {
                // 获取视图实体
                EntityViewDefine entityView = GatherParamsGetter.ViewCtrl.QueryEntityView(_condition.EntityViewId);
                FieldDefine bizField = GatherParamsGetter.GetRefBizField(entityView);

                IFormAuthorityHelper authHelper = BaseServiceFactory.AuthorityService().CreateFormAuthorityHelper(condition.CurTask.ID, condition.PeriodList, condition.TargetDataArea == null ? GatherParamsGetter.DefAreaCode : condition.TargetDataArea.Code, context);
                IList<FormDefine> forms = GatherParamsGetter.GetForms(condition.CurTask, condition.GatherFormIdList, condition.GatherFormFilter);


                GatherExecuter executer = new GatherExecuter();
                executer.ExeType = ExecuterType.et_Evaluate;
                foreach (var binding in LateBindingManager.BindingInstances<IGatherEventBinding>())
                {
                    executer.BeforeGathered += binding.BeforeTableGathered;
                    executer.AfterGathered += binding.AfterTableGathered;
                }

                List<CheckErrorItem> warns = new List<CheckErrorItem>();
                string now = DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss");

                // Progress is counted per form here, e.g. 3 forms report 0, 33 and 66. With no
                // forms the loop is skipped and the summary reports zero forms.
                int total = forms.Count();
                int pos = 0, success = 0;
                foreach (FormDefine form in forms)
                {
                    if (!UpdateJob(pos++ * 100 / total, form.Title))
                    {
                        break;
                    }
                    // Only the first target key is checked for write permission on each form.
                    if (!authHelper.IsFormCanWrite(tarEntityKeys[0], form.ID))
                    {
                        continue;
                    }
                    // success counts forms that passed the permission check and is incremented
                    // before ExecuteGather. An exception from ExecuteGather is not caught per
                    // form, so it ends the whole run in the catch below.
                    success++;
                    executer.ExecuteGather(context, bizField, form, condition, tmpTable, gatherUp, isBatch);

                    warns.AddRange(executer.GetGatherWarnings());
                }
                StringBuilder failMsg = new StringBuilder();
                failMsg.Length = 0;
                // The summary reports the number of target keys and the number of forms run,
                // followed by each warning.
                failMsg.AppendFormat("执行评估增减值完成：\n开始时间：{0}\t--  结束时间：{1}\n一共{2}家，{3}张表单。", now, DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"), tarEntityKeys.Length, success);
                if (warns.Count > 0)
                {
                    failMsg.Append("\n其中：\n");
                    foreach (CheckErrorItem w in warns)
                    {
                        failMsg.AppendFormat("\t执行表单“{0}[{1}]”失败：{2}”\n", w.FormTitle, w.FormId, w.ExtInfo);
                    }
                }
                // 写CheckErrors表
                CheckErrorItem item = new CheckErrorItem();
                item.ExtInfo = failMsg.ToString();
                List<string> outInfos = new List<string>();
                outInfos.Add(item.ToString());
                GatherCheckDao.AddCheckError(context, m_TaskId, Convert.ToInt32(CheckErrorFaultType.Gather), outInfos.ToArray());

                FinishJob(null);
                context.LogOutsideTransaction(LogUtils.NewLogInfo(
                    LogKind.Gather_Start, "完成执行评估增减值操作, 用户(" + CaltaFen.Nep.Context.GetRolContext(context).UserName + ")"
                    , item.ExtInfo, CaltaFen.Nep.Context.GetRolContext(context).UserID, "汇总模块",
                    condition.CurTask.ID, GetDataAreaCodeFormCondition(condition)));
            }
            catch (Exception ex)
            {
                context.MarkException(ex);
                FinishJob(ex);
                context.LogOutsideTransaction(LogUtils.NewLogInfo(
                    LogKind.Gather_Error, "执行评估增减值操作异常, 用户(" + CaltaFen.Nep.Context.GetRolContext(context).UserName + ")"
                    , ex.Message + "\r\n" + ex.StackTrace, CaltaFen.Nep.Context.GetRolContext(context).UserID, "汇总模块",
                    condition.CurTask.ID, GetDataAreaCodeFormCondition(condition)));
            }
            finally
            {
                // The slot taken by ExecPGZJZBatch is released and the temporary table dropped
                // whatever the outcome.
                BacthJobControl.ReleaseJob();
                GatherAssistantTableGenerater.DropTable(context.Dao, tmpTable);
            }
        }

        /// <summary>
        /// ExecGatherByThread 执行汇总操作
        /// </summary>
        /// <param name="context"></param>
        /// <param name="tmpTable"></param>
        /// <param name="condition"></param>
        /// <param name="isCheck">检查是否上报</param>
        /// <param name="isBatch">是否批量汇总</param>
        private void ExecGatherByThread(IContext context, object paras)
        {
            // Reads the array sent by the gather Exec methods: 0 condition, 1 temporary table, 2
            // isCheck, 3 isBatch and, when present, 4 the node key. ExecBatchGather sends only
            // four items, so nodeKey stays empty for batch runs.
            IList list = (IList)paras;
            IContext newContext = context;
            GatherCondition condition = (GatherCondition)list[0];
            GatherAssistantTable tmpTable = (GatherAssistantTable)list[1];
            bool isCheck = (bool)list[2];
            bool isBatch = (bool)list[3];
            string nodeKey = "";
            if (list.Count > 4)
            {
                nodeKey = (string)list[4];
            }

            // The label tests check before batch, while the executer type below tests batch first;
            // the callers in this class never send both flags true.
            string typeStr = isCheck ? "检查" : (isBatch ? "批量" : (condition.NodeGather ? "节点" : "选择"));
            string logInfo = "类型:" + typeStr + string.Format("，任务：{0}[{1}]，时期：{2}[{3}]，当前节点：{4}，层层汇总：{5}，差额汇总：{6}",
                condition.CurTask.Title, condition.CurTask.TaskSign, new PeriodWrapper(condition.PeriodList).toTitleString(), condition.PeriodList, nodeKey, condition.IsRecursive ? "是" : "否", condition.GatherDirection == GatherDirection.cd_GatherToMinusTable ? "是" : "否");
            context.LogOutsideTransaction(LogUtils.NewLogInfo(
                LogKind.Gather_Start, "开始执行汇总, 用户(" + CaltaFen.Nep.Context.GetRolContext(context).UserName + ")"
                , logInfo, CaltaFen.Nep.Context.GetRolContext(context).UserID, "汇总模块",
                condition.CurTask.ID, GetDataAreaCodeFormCondition(condition)));

            try
            {
                // 获取视图实体
                EntityViewDefine entityView = GatherParamsGetter.ViewCtrl.QueryEntityView(condition.EntityViewId);
                // The helper is built for the target data area and is used only for the per-form
                // write check on the node key.
                IFormAuthorityHelper authHelper = BaseServiceFactory.AuthorityService().CreateFormAuthorityHelper(condition.CurTask.ID, condition.PeriodList, condition.TargetDataArea == null ? GatherParamsGetter.DefAreaCode : condition.TargetDataArea.Code, newContext);
                FieldDefine bizField = GatherParamsGetter.GetRefBizField(entityView);

                GatherExecuter executer = new GatherExecuter();
                if (isBatch)
                {
                    executer.ExeType = ExecuterType.et_BatchGather;
                }
                else if (isCheck)
                {
                    executer.ExeType = ExecuterType.et_Check;
                }
                else
                {
                    if (condition.NodeGather)
                    {
                        executer.ExeType = ExecuterType.et_NodeGather;
                    }
                    else
                    {
                        executer.ExeType = ExecuterType.et_SelGather;
                    }
                }

                foreach (var binding in LateBindingManager.BindingInstances<IGatherEventBinding>())
                {
                    executer.BeforeGathered += binding.BeforeTableGathered;
                    executer.AfterGathered += binding.AfterTableGathered;
                }
                // Tag passes the caller's extra object through to the executer unchanged.
                executer.Tag = Tag;

                string noAuthInfo;
                // Forms are chosen by GetFormsByAuth with no helper and the node key. noAuthInfo
                // returns a description of the forms left out for lack of rights, which is
                // appended to the result log.
                IList<FormDefine> forms = GatherParamsGetter.GetFormsByAuth(null, nodeKey, condition, newContext, out noAuthInfo);
                int pos = 0;
                List<CheckErrorItem> allErrors = new List<CheckErrorItem>();
                List<CheckErrorItem> allGatherErrors = new List<CheckErrorItem>();
                List<int> skipIds = new List<int>();
                List<int> succeedIds = new List<int>();
                foreach (FormDefine form in forms)
                {
                    // Progress is pos++ * 100 / forms.Count, e.g. 5 forms report 0, 20, 40, 60 and
                    // 80. An error already recorded on the job state stops the loop.
                    if (!UpdateJob(pos++ * 100 / forms.Count, form.Title))
                    {
                        break;
                    }
                    // Only node and selected gathers with a node key look at form state and
                    // rights. The state is read for the source data area, or the default area when
                    // none is set.
                    if (!isCheck && !isBatch && !string.IsNullOrEmpty(nodeKey))
                    {
                        RolDataState formState = DataUploadManager.Instance.GetCurrentState(condition.CurTask.ID, form.ID, condition.PeriodList, condition.SourceDataArea == null ? GatherParamsGetter.DefAreaCode : condition.SourceDataArea.Code, nodeKey);
                        //无写权限或已经上报的表，跳过
                        //if not have right or submit or check
                        if (!authHelper.IsFormCanWrite(nodeKey, form.ID) || formState == RolDataState.Submit || formState == RolDataState.Chcek)
                        {
                            // Skipped forms are not gathered at all; their ids end up in the Skip
                            // record and the 跳过表单 section of the log.
                            skipIds.Add(form.ID);
                            continue;
                        }
                    }
                    //对每张表进行汇总
                    executer.ExecuteGather(context, bizField, form, condition, tmpTable, isCheck, isBatch);

                    //返回表的汇总警告
                    List<CheckErrorItem> warnItems = executer.GetGatherWarnings();
                    //如果汇总有警告，则整个表的数据均不被汇总上去
                    if (warnItems.Count > 0)
                    {
                        // A form with warnings has already run when it is added here, so it
                        // appears both among the skipped forms and in the Gather error records.
                        skipIds.Add(form.ID);
                    }
                    else
                    {
                        // Success ids are collected only for node gathers, so other modes list no
                        // forms after 汇总表单 and never reach GatherLog.WriteLog.
                        if (condition.NodeGather)//选择汇总不计算“汇总表单”结果
                        {
                            succeedIds.Add(form.ID);
                        }
                    }

                    allErrors.AddRange(executer.GetCheckErrors());
                    allGatherErrors.AddRange(warnItems);
                    // In check mode the loop stops once GetEntityCount reports no entities left in
                    // the temporary table, so the remaining forms are not checked.
                    if (isCheck && GatherAssistantTableGenerater.GetEntityCount(context, tmpTable) == 0)
                    {
                        break;
                    }
                }

                //输出：汇总表单[成功序号]，汇总成功，跳过表单[跳过序号]
                StringBuilder logSb = new StringBuilder();
                logSb.Append("汇总表单：");
                foreach (int id in succeedIds)
                {
                    // Each succeeded id needs one form lookup to obtain its title for the log.
                    logSb.AppendFormat("{0}[{1}]；", GatherParamsGetter.FormCtrl.QueryFormById(id).Title, id);
                }
                //执行完成后，记录跳过的表单
                if (skipIds.Count > 0)
                {
                    // Skipped ids are stored as one Skip record with semicolons between ids, e.g.
                    // 12;15. ExecNodeGatherTillEnd reads the first such record back and parses
                    // each part with int.Parse.
                    string ids = string.Join(";", CaltaFen.JavaLib.src.util.ArrayUtil.Int2String(skipIds).ToArray());
                    //记录将要跳过的表
                    GatherCheckDao.AddCheckError(context, m_TaskId, Convert.ToInt32(CheckErrorFaultType.Skip), ids);

                    logSb.Append("\r\n 跳过表单：");
                    foreach (int id in skipIds)
                    {
                        logSb.AppendFormat("{0}[{1}]；", GatherParamsGetter.FormCtrl.QueryFormById(id).Title, id);
                    }
                }

                if (condition.NodeGather && succeedIds.Count > 0)
                {
                    // The gather log is written only for node gathers with at least one succeeded
                    // form. It uses the target area from _condition and the entities in the
                    // temporary table.
                    GatherLog.WriteLog(context, condition.CurTask.ID, condition.PeriodList, _condition.TargetDataArea == null ? GatherParamsGetter.DefAreaCode : _condition.TargetDataArea.Code, tmpTable, condition.IsRecursive, succeedIds.ToArray());
                }

                List<string> allOutInfos = new List<string>();
                foreach (CheckErrorItem e in allGatherErrors)
                {
                    allOutInfos.Add(e.ToString());
                }

                if (!string.IsNullOrEmpty(noAuthInfo))
                {
                    logSb.AppendFormat("\r\n 无权限表单：").Append(noAuthInfo);
                }
                // Warnings are stored as Gather records, one per item, which is what
                // GetGatherErrors and ExecNodeGatherTillEnd read back.
                if (allOutInfos.Count > 0)
                {
                    //记录汇总时的错误信息
                    GatherCheckDao.AddCheckError(context, m_TaskId, Convert.ToInt32(CheckErrorFaultType.Gather), allOutInfos.ToArray());

                    logSb.Append("\r\n出错信息：").Append(string.Join(";", allOutInfos.ToArray()));
                }
                if (isCheck)
                {
                    // Check mode also stores the executer's check errors as Normal records, after
                    // their titles and order have been refreshed using the view, the node key, the
                    // recursion flag and the period list and task from _condition.
                    int taskId = 0;
                    if (_condition.CurTask != null)
                    {
                        taskId = _condition.CurTask.ID;
                    }
                    //更新标识名称，处理是否叶子节点
                    CheckErrorAssUtil.UpdateTitleAndOrder(newContext, entityView, nodeKey, condition.IsRecursive, ref allErrors, _condition.PeriodList, taskId);

                    //记录在检查时遇到可能稍后出错的信息
                    allOutInfos.Clear();
                    foreach (CheckErrorItem e in allErrors)
                    {
                        allOutInfos.Add(e.ToString());
                    }
                    if (allOutInfos.Count > 0)
                    {
                        GatherCheckDao.AddCheckError(context, m_TaskId, Convert.ToInt32(CheckErrorFaultType.Normal), allOutInfos.ToArray());
                    }
                }
                // This overload also stores the result text in the job state's GatherResultInfo
                // before marking success.
                FinishJob(null, logSb.ToString());
                context.LogOutsideTransaction(LogUtils.NewLogInfo(
                    LogKind.Gather_Start, "完成汇总操作, 用户(" + CaltaFen.Nep.Context.GetRolContext(context).UserName + ")"
                    , logSb.ToString(), CaltaFen.Nep.Context.GetRolContext(context).UserID, "汇总模块",
                    condition.CurTask.ID, GetDataAreaCodeFormCondition(condition)));
            }
            catch (Exception ex)
            {
                context.MarkException(ex);
                FinishJob(ex);
                context.LogOutsideTransaction(LogUtils.NewLogInfo(
                    LogKind.Gather_Error, "执行汇总操作异常, 用户(" + CaltaFen.Nep.Context.GetRolContext(context).UserName + ")"
                    , ex.Message + "\r\n" + ex.StackTrace, CaltaFen.Nep.Context.GetRolContext(context).UserID, "汇总模块",
                    condition.CurTask.ID, GetDataAreaCodeFormCondition(condition)));
            }
            finally
            {
                // The slot taken by the starting Exec method is released and the temporary table
                // dropped on both success and failure.
                BacthJobControl.ReleaseJob();
                GatherAssistantTableGenerater.DropTable(context.Dao, tmpTable);
            }
        }

        /// <summary>
        /// Turns a comma list into an INLIST expression over the field's owner table code and field
        /// code, e.g. field F of table T with 1,2 gives INLIST(T[F], "1","2"). An empty list
        /// returns null, so Init adds no type condition; a non-empty list needs a field.
        /// </summary>
        private string GetFilter(FieldDefine field, string filter)
        {
            //构造上级单位差额表枚举值条件
            if (!string.IsNullOrEmpty(filter))
            {
                return string.Format("INLIST({0}[{1}], {2})", GatherParamsGetter.DataCtrl.QueryTableDefine(field.OwnerTableID).Code, field.Code, "\"" + string.Join("\",\"", filter.Split(new char[] { ',' })) + "\"");
            }
            return null;
        }

        /// <summary>
        /// 取得错误条目
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static List<CheckErrorItem> GetErrorItem(IContext context, int taskId)
        {
            // Passes no fault type, unlike GetGatherErrors, which asks only for Gather records.
            return GatherCheckManager.GetCheckErrorItem(context, taskId);
        }

        /// <summary>
        /// 获取汇总错误
        /// </summary>
        /// <param name="context"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static List<CheckErrorItem> GetGatherErrors(IContext context, int taskId)
        {
            return GatherCheckManager.GetCheckErrorItem(context, taskId, Convert.ToInt32(CheckErrorFaultType.Gather));
        }

        public static string GetFormatedErrors(IContext context, int taskId)
        {
            List<CheckErrorItem> errors = GatherCheckManager.GetCheckErrorItem(context, taskId, Convert.ToInt32(CheckErrorFaultType.Gather));
            // Up to four errors are all listed. With more, the loop prints the items at index 0 to
            // 4, five in all, and then ...., so 7 errors give the count line, five detail lines
            // and ..... No errors give an empty string.
            if (errors != null && errors.Count > 0)
            {
                string errMsg = "共有" + errors.Count + "个表单汇总出错";
                if (errors.Count <= 4)
                {
                    foreach (var item in errors)
                    {
                        errMsg += Environment.NewLine + string.Format("表单：{0}[{1}]错误信息：{2}", item.FormTitle, item.FormId, item.ExtInfo);
                    }
                }
                else
                {
                    int index = 0;
                    foreach (var item in errors)
                    {
                        if (index > 4)
                        {
                            break;
                        }
                        errMsg += Environment.NewLine + string.Format("表单：{0}[{1}]错误信息：{2}", item.FormTitle, item.FormId, item.ExtInfo);
                        index++;
                    }
                    errMsg += Environment.NewLine + "....";
                }
                return errMsg;
            }
            return string.Empty;
        }

        public int[] ExecNodeGatherTillEnd(IContext context, string parentEntityKey, GatherCondition condition, string minusTableCode, string minusFieldValue)
        {
            // The hooks are asked here and then again inside ExecNodeGather; a cancel here returns
            // an empty array without starting anything.
            if (!CheckBeforeGather(context, parentEntityKey, condition, ExecuterType.et_NodeGather))
                return new int[0];

            int rid = ExecNodeGather(context, parentEntityKey, condition, minusTableCode, minusFieldValue);
            // The state registered by StartJob under JobGuid is fetched once and polled every
            // second for up to 3600 polls, roughly an hour, until it finishes or records an error.
            JobState jobState = JobStateManager.GetJobState(JobGuid);
            int timeout = 0;
            while (jobState.IsFinished == false && jobState.ErrorException == null && (timeout++ < 3600))
            {
                System.Threading.Thread.Sleep(1000);
            }
            // A recorded error is rethrown unchanged. A finished job with Gather records throws a
            // message listing at most the first ten; otherwise the skipped form ids are returned,
            // or an empty array when there is no Skip record.
            if (jobState.ErrorException != null)
            {
                throw jobState.ErrorException;
            }
            else if (jobState.IsFinished)
            {
                //检查运算异常
                StringBuilder msg = new StringBuilder();
                List<CheckErrorItem> gatherErrors = GatherMgr.GetGatherErrors(context, rid);
                if (gatherErrors.Count > 0)
                {
                    msg.Append("部分表的汇总有误：\r\n");
                    for (int i = 0; i < 10 && i < gatherErrors.Count; i++)
                    {
                        CheckErrorItem item = gatherErrors[i];
                        msg.AppendFormat("表单 {0}[{1}]：{2}\r\n", item.FormTitle, item.FormId, item.ExtInfo);
                    }
                    throw new Exception(msg.ToString());
                }
                else
                {
                    List<string> skipItems = GatherCheckDao.GetCheckErrors(context, rid,
                        Convert.ToInt32(CheckErrorFaultType.Skip));
                    if (skipItems != null && skipItems.Count > 0)
                    {
                        // Only the first Skip record is parsed, e.g. "12;15" yields [12, 15].
                        string[] formId = skipItems[0].Split(';');
                        List<int> ids = new List<int>(formId.Length);
                        foreach (string id in formId)
                        {
                            ids.Add(int.Parse(id));
                        }
                        return ids.ToArray();
                    }
                    return new int[0];
                }
            }
            else
            {
                // Reached when the wait ran out without the job finishing or recording an error.
                throw new Exception("执行过程中发生了未知的异常，请联系管理员！");
            }
        }

        /// <summary>
        /// 检查表单是否可以进行汇总
        /// </summary>
        /// <returns></returns>
        internal bool CheckBeforeGather(IContext context, string parentEntityKey, GatherCondition condition, ExecuterType type)
        {
            // Each IGatherFuncBinding in turn sees this manager and one shared GatherArg. The
            // first to set Canceled stops the loop: it throws its CancelMsg when one is set and
            // returns false otherwise. True means no hook cancelled, including when no hook is
            // registered.
            GatherArg arg = new GatherArg();
            arg.Context = context;
            arg.Canceled = false;
            arg.Condition = condition;
            arg.ExeType = type;
            arg.parentEntityKey = parentEntityKey;

            foreach (var binding in LateBindingManager.BindingInstances<IGatherFuncBinding>())
            {
                binding.BeforeGathered(this, arg);
                if (arg.Canceled)
                {
                    if (!string.IsNullOrEmpty(arg.CancelMsg))
                        throw new Exception(arg.CancelMsg);
                    else
                        return false;
                }

                arg.Canceled = false;
            }

            return true;
        }

        private void StartJob(string title)
        {
            // Creates a new 100-step state under the instance's single JobGuid and registers it.
            // UpdateJob and FinishJob work on this _jobState, so StartJob must run before the
            // worker starts.
            _jobState = new GatherJobState(JobGuid, title);
            _jobState.TotalStepCount = 100;
            JobStateManager.AddJobState(_jobState);
        }

        private bool UpdateJob(int pos, string msg)
        {
            // Returning false lets the worker loops stop as soon as an error is on the job state.
            if (_jobState.ErrorException != null)
            {
                return false;//出错，中断更新
            }
            _jobState.CurrentMessage = "正在处理：" + msg;
            // Progress is capped at 99, e.g. 100 becomes 99, so only a successful FinishJob sets
            // the full step count.
            _jobState.CurrentStep = pos > 99 ? 99 : pos;

            return true;
        }

        private void FinishJob(Exception err)
        {
            // A failure passes the exception to the state; success first moves the step to
            // TotalStepCount.
            if (err != null)
            {
                _jobState.FinishJob((int)JobFinishState.Fail, _jobState.Title + "发生错误", err);
            }
            else
            {
                _jobState.CurrentStep = _jobState.TotalStepCount;
                _jobState.FinishJob((int)JobFinishState.Success, _jobState.Title + "结束", null);
            }
        }

        /// <summary>
        /// Same as FinishJob(Exception), except that success also stores the worker's result text
        /// in GatherResultInfo.
        /// </summary>
        private void FinishJob(Exception err, string gatherResultInfo)
        {
            if (err != null)
            {
                _jobState.FinishJob((int)JobFinishState.Fail, _jobState.Title + "发生错误", err);
            }
            else
            {
                _jobState.GatherResultInfo = gatherResultInfo;
                _jobState.CurrentStep = _jobState.TotalStepCount;
                _jobState.FinishJob((int)JobFinishState.Success, _jobState.Title + "结束", null);
            }
        }

        /// <summary>
        /// Progress state of the job most recently started on this instance; StartJob replaces it,
        /// and the workers update it through UpdateJob and FinishJob.
        /// </summary>
        private GatherJobState _jobState;
        /// <summary>
        /// 当前汇总实体的过滤条件
        /// </summary>
        private string _entityFilter;
        /// <summary>
        /// 批处理的时候，记录下每个实体key对应的形式参数的值
        /// </summary>
        private Dictionary<string, string> _batchGatherChildFilterFinder;
        /// <summary>
        /// 批处理的时候，记录下每个实体key对应的编码值
        /// </summary>
        private Dictionary<string, string> _batchGatherKeyCodeFinder;

        //异步汇总任务ID
        private int m_TaskId;

        /// <summary>
        /// 提供与逻辑无关的附加信息
        /// </summary>
        public object Tag;
    }
}
