/*
 * Copies the floating-table data of every leaf descendant unit into the current unit's form, then
 * optionally runs the task's formula scheme on the result. CopyData validates the arguments and
 * runs the eligibility check IsCopyFunctionEnable, which also records per data region whether rows
 * may repeat. DoCopy then builds one destination table and one source table per leaf child for
 * each flagged region, and ExcuteCopy replaces the destination rows with the children's rows. The
 * region map is instance state, so the check must run before the copy on the same instance.
 */
using com.miletra.expression.common;
using CaltaFen.Framework;
using CaltaFen.JavaLib;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.MultiDimInput;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.Workflow.Report;
using CaltaFen.Nep;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace CaltaFen.ROL.UI.DataInput
{
    /// <summary>
    /// 复制某历史时期某张表的下级数据到本级数据
    /// </summary>
    public sealed class CopyChildrendData
    {
        /// <summary>
        /// Key under which every NameValueSet in this class carries the unit code. It is read from
        /// the destination keys, from the child rows' RowKeys, and is also the key of the per-call
        /// condition cache.
        /// </summary>
        private const string DWZDM = "DWZDM";
        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="desEntityKeys"></param>
        /// <param name="formId">表单Id</param>
        /// <param name="dataAreaCode">当前表单所在区域的Code</param>
        /// <param name="taskId">任务Id</param>
        /// <param name="period">时期</param>
        /// <param name="isEntityHasChildren"></param>
        /// <param name="isSelectedFormEmpty"></param>
        /// <param name="calculateAfterNodeGather"></param>
        /// <param name="context"></param>
        /// <param name="multiDimItems">多维度信息</param>
        /// <param name="errorMessageSb">错误日志</param>
        /// <returns>复制成功与否</returns>
        public bool CopyData(NameValueSet desEntityKeys, int formId, string dataAreaCode, int taskId, string period, bool isEntityHasChildren, bool isSelectedFormEmpty, bool calculateAfterNodeGather, IContext context, List<MultiDimItem> multiDimItems, out StringBuilder errorMessageSb)
        {
            // Rejects a null key set, non-positive form or task IDs, an empty period or a null
            // context by throwing, before any lookup is made.
            CheckParas(desEntityKeys, formId, taskId, period, dataAreaCode, context);

            // May be null for an unknown form. IsCopyFunctionEnable then refuses the copy with the
            // reason "表单为空".
            FormDefine formDefine = GetFormDefineById(formId);
            errorMessageSb = new StringBuilder();
            string disableResons;
            // Besides answering yes or no, this call clears and refills dataRegionOrderBizKeyDic
            // whenever it reaches the order-key check. DoCopy copies only the regions flagged true
            // in that map, so skipping this call would leave nothing to copy. The detailed reason
            // in disableResons is not added to errorMessageSb.
            bool enable = IsCopyFunctionEnable(desEntityKeys, formDefine, context, taskId, period, dataAreaCode, isEntityHasChildren, multiDimItems, out disableResons);
            if (!enable)
            {
                errorMessageSb.Append("当前表单不能复制下级数据！");
                return false;
            }

            // Errors from individual regions are appended to errorMessageSb rather than thrown.
            // copyFlag is true when at least one region committed.
            bool copyFlag = DoCopy(desEntityKeys, formId, dataAreaCode, taskId, period, context, ref errorMessageSb);

            // The formula run happens even when copyFlag is false. Its exception text is appended
            // to the same message builder, and it does not change the returned flag.
            if (calculateAfterNodeGather)
            {
                try
                {
                    ExcuteCalc(taskId, period, desEntityKeys, dataAreaCode, formId, context);
                }
                catch (Exception ex)
                {
                    errorMessageSb.Append(ex.Message);
                }
            }
            return copyFlag;
        }

        /// <summary>
        /// Runs the task's default formula scheme for the destination unit and the given period,
        /// limited to the copied form.
        /// </summary>
        private void ExcuteCalc(int taskId, string period, NameValueSet entityKey, string dataAreaCode, int formId, IContext context)
        {
            // A null key set makes this a no-op. From CopyData this cannot happen, because
            // CheckParas has already rejected null keys.
            if (entityKey == null)
            {
                return;
            }
            // Both lookups throw ROLDataException when the task is missing or not visible to the
            // user. CopyData catches that and reports only the message.
            EntityViewDefine entityView = GetEntityViewDefine(taskId, context);
            EntityViewDefine periodView = GetPeriodViewDefine(taskId, context);
            Dictionary<int, IList> entityKeys = new Dictionary<int, IList>(2);
            // Adding two entries with the same view ID would make Dictionary.Add throw, so the
            // entity view and the period view must differ.
            entityKeys.Add(entityView.ID, new List<string> { entityKey[DWZDM].ToString() });
            entityKeys.Add(periodView.ID, new List<string> { period });

            // The scheme ID may be 0 when no scheme is both readable and auto-executing. It is
            // passed through unchanged.
            FmlCalcParams fmlRunParam = new FmlCalcParams(taskId, GetDefaultSchemeId(taskId, context));
            fmlRunParam.RunFormId = formId;

            IFormulaRunner formulaCaculator = DefaultDataAccessProvider.NewFormulaRunner(context);//执行公式
            // Prepare must precede Execute. It binds the data area, the parameters with RunFormId
            // and the period, and Execute then runs for the single destination unit.
            formulaCaculator.Prepare(dataAreaCode, fmlRunParam, period);
            formulaCaculator.Execute(entityKey);
        }

        /// <summary>
        /// Picks the first scheme, in the order the view controller returns them, that the user can
        /// read and that is marked AutoExecute. For example, schemes 5 and 7 both qualifying gives
        /// 5, because once defaultSchemeId is positive the condition fails for every later scheme.
        /// It returns 0 when none qualifies or the list is empty.
        /// </summary>
        private int GetDefaultSchemeId(int taskId, IContext context)
        {
            IRunTimeViewCtlWithAuthority viewAccess = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            ICollection<FormulaSchemeDefine> fList = viewAccess.GetAllFormulaSchemeDefines(taskId);
            int defaultSchemeId = 0;
            foreach (FormulaSchemeDefine f in fList)
            {
                if (DataAuthority.CanReadScheme(context, f.ID) && defaultSchemeId <= 0 && f.AutoExecute)
                {
                    defaultSchemeId = f.ID;
                }
            }
            return defaultSchemeId;
        }

        /// <summary>
        /// Resolves the task by ID under the caller's authority, then delegates to the TaskDefine
        /// overload. A null task means either no permission or no such task, and both cases give
        /// the same error text.
        /// </summary>
        private EntityViewDefine GetEntityViewDefine(int taskId, IContext context)
        {
            IRunTimeViewCtlWithAuthority viewAccess = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            TaskDefine taskDefine = viewAccess.QueryTaskDefine(taskId);
            ROLContext rolContext = Context.GetRolContext(context);
            if (taskDefine == null)
            {
                throw new ROLDataException(
                    string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在", rolContext.UserID, taskId)
                );
            }

            return GetEntityViewDefine(taskDefine, context);
        }

        /// <summary>
        /// Walks the task's master entities in order and stops at the first whose table is not a
        /// period entity table. A master entity ID that resolves to no view throws immediately,
        /// naming that ID.
        /// </summary>
        private EntityViewDefine GetEntityViewDefine(TaskDefine taskDefine, IContext context)
        {
            if (taskDefine == null)
            {
                throw new ArgumentNullException("taskDefine");
            }

            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);

            int[] masterEntityIds = taskDefine.MasterEntitiesID;
            // A task without master entities cannot yield any unit view, so it fails with the task
            // title in the message.
            if (masterEntityIds == null || masterEntityIds.Length == 0)
            {
                throw new ROLDataException(
                    string.Format("任务{0}没有设置主控实体", taskDefine.Title)
                );
            }

            IDataDefinitionsManager definitionManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController entityViewRuntimeController = definitionManager.GetEntityViewRuntimeController();

            EntityViewDefine ret = null;
            for (int i = 0; i < masterEntityIds.Length; i++)
            {
                ret = entityViewRuntimeController.QueryEntityView(masterEntityIds[i]);
                if (ret == null)
                {
                    throw new ROLDataException(
                        string.Format("无法查询到主控实体视图{0}", masterEntityIds[i])
                    );
                }
                if (!simpleAccess.IsPeriodEntity(ret.TableID))
                {
                    break;
                }
            }
            if (ret == null)
            {
                throw new ROLDataException(
                    "没有查找非时期主控实体"
                );
            }

            return ret;
        }

        /// <summary>
        /// Same permission and existence check as GetEntityViewDefine, but it resolves the period
        /// master entity instead of the unit one.
        /// </summary>
        private EntityViewDefine GetPeriodViewDefine(int taskId, IContext context)
        {
            IRunTimeViewCtlWithAuthority viewAccess = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            TaskDefine taskDefine = viewAccess.QueryTaskDefine(taskId);
            if (taskDefine == null)
            {
                throw new ROLDataException(
                    string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在", Context.GetRolContext(context).UserID, taskId)
                );
            }

            return GetPeriodViewDefine(taskDefine, context);
        }

        /// <summary>
        /// Mirrors the unit lookup with the test inverted: the loop stops at the first master
        /// entity whose table is a period entity. Unlike the other overload, a master entity ID
        /// that resolves to null is not checked before TableID is read.
        /// </summary>
        private EntityViewDefine GetPeriodViewDefine(TaskDefine taskDefine, IContext rolContext)
        {
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(rolContext);

            int[] masterEntityIds = taskDefine.MasterEntitiesID;

            IDataDefinitionsManager definitionManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController entityViewRuntimeController = definitionManager.GetEntityViewRuntimeController();
            EntityViewDefine ret = null;
            for (int i = 0; i < masterEntityIds.Length; i++)
            {
                ret = entityViewRuntimeController.QueryEntityView(masterEntityIds[i]);
                if (simpleAccess.IsPeriodEntity(ret.TableID))
                {
                    break;
                }
            }
            if (ret == null)
            {
                throw new ROLDataException(
                    string.Format("未查询到任务{0}对应的时期主控实体", taskDefine.Title)
                );
            }

            return ret;
        }

        /// <summary>
        /// Argument guard for CopyData. The data area code is accepted here but not checked.
        /// </summary>
        private void CheckParas(NameValueSet entityKeys, int formId, int taskId, string period, string areaCode, IContext context)
        {
            if (entityKeys == null)
            {
                throw new System.ArgumentNullException("entityKeys");
            }

            if (formId < 1)
            {
                // The exception's parameter name is the rejected number itself. For example,
                // formId 0 produces ArgumentOutOfRangeException("0").
                throw new System.ArgumentOutOfRangeException(formId.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            if (taskId < 1)
            {
                throw new System.ArgumentOutOfRangeException(taskId.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            if (String.IsNullOrEmpty(period))
            {
                throw new System.ArgumentNullException(period);
            }
            if (context == null)
            {
                throw new System.ArgumentNullException("context");
            }
        }

        /// <summary>
        /// 一、目标单位存在下级，即：提取数据的单位必须具有下级
        /// 二、表单必须是浮动表（一对多）
        /// 三、表单必须不是只读
        /// 四、没有设置汇总依据
        /// 五、至少存在一个数据区域不含自动行主键
        /// 六、复杂浮动表形式调整为高级形式
        /// </summary>
        /// <param name="entityKeys"></param>
        /// <param name="form"></param>
        /// <param name="context"></param>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="isEntityHasChildren"></param>
        /// <param name="multiDimSet"></param>
        /// <param name="disableResons"></param>
        /// <returns></returns>
        public bool IsCopyFunctionEnable(NameValueSet entityKeys, FormDefine form, IContext context, int taskId, string period, string areaCode, bool isEntityHasChildren, List<MultiDimItem> multiDimSet, out string disableResons)
        {
            // Checks run in a fixed order, and the first failure sets the reason and returns
            // false. The later checks query definitions, so the cheap argument checks come first.
            disableResons = string.Empty;

            /*查找下级前，当前表单为多维表单不能执行查找下级数据的功能：多维多级表单本身占了一个层级，
              * 因此有多个底层（即浮动表的层级从ver10后就变成两级了，因为多维本身就是一级）*/
            if (multiDimSet != null && multiDimSet.Count > 0)
            {
                // Any multi-dimension item disables the copy, even before context and form are
                // checked for null.
                disableResons = "表单为多维度表单";
                return false;
            }

            if (context == null)
            {
                disableResons = "context为空";
                return false;
            }

            if (form == null)
            {
                disableResons = "表单为空";
                return false;
            }

            if (!isEntityHasChildren)
            {
                disableResons = "当前单位没有下级单位";
                return false;
            }

            bool isFloatTable = IsFloatTable(form);
            if (!isFloatTable)
            {
                disableResons = string.Format("{0}[{1}]为固定表", form.Title, form.ID);
                return false;
            }

            // Needs entityKeys to contain DWZDM, because entityKeys is not null-checked in this
            // method. The read-only test is made for this unit, period and data area.
            bool isReadOnly = IsFormReadOnly(form.ID, context, taskId, period, areaCode, entityKeys[DWZDM].ToString());
            if (isReadOnly)
            {
                disableResons = string.Format("{0}[{1}]为只读", form.Title, form.ID);
                return false;
            }

            bool hasSummaryBizKeys = HasSummaryBizKeys(form.ID);
            if (hasSummaryBizKeys)
            {
                disableResons = string.Format("{0}[{1}]为设置了汇总依据", form.Title, form.ID);
                return false;
            }

            // Must stay last in this sequence when CopyData is the caller. It is the step that
            // fills dataRegionOrderBizKeyDic, so an early return above leaves the map from any
            // previous call on this instance.
            bool isContainOrderBizKey = IsContainOrderBizKey(taskId, form.ID);
            if (!isContainOrderBizKey)
            {
                disableResons = string.Format("{0}[{1}]不包含order主键", form.Title, form.ID);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 存在允许重复行的数据区域
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        private bool IsContainOrderBizKey(int taskId, int formId)
        {
            // Regions come in the order the view controller returns them, and each one is recorded
            // in the shared map.
            IList<DataRegionDefine> regionDefines = GetAllDataRegionsInForm(formId);
            bool visbleOrderBizKeyRegionExsits = false;
            // Cleared first so that flags from an earlier form on the same instance cannot leak
            // into DoCopy. A region ID returned twice would make Add throw.
            dataRegionOrderBizKeyDic.Clear();
            foreach (DataRegionDefine regionDefine in regionDefines)
            {
                // Regions of kind TABLE_DATA_REGION_NO_TOTAL get no entry at all. DoCopy's
                // TryGetValue then yields false for them.
                if (regionDefine.RegionKind == DataRegionKind.TABLE_DATA_REGION_NO_TOTAL)
                {
                    continue;
                }
                //如果是单个表区域,就直接判断有没有字段 
                int singleTableId = regionDefine.SingleTableID;
                bool combination = false;
                // A SingleTableID of 0 marks a region built from several tables. Every one of
                // those tables must allow duplicate rows, while a single-table region just tests
                // its own table.
                if (singleTableId == 0)
                {
                    combination = IsDataRegionWithMultiTablesHasOrderBizKey(taskId, regionDefine.ID);
                }
                else
                {
                    combination = IsAllowDuplicacyRow(taskId, singleTableId);
                }
                dataRegionOrderBizKeyDic.Add(regionDefine.ID, combination);
                // The method returns true when any region qualifies. For example, region 3 as a
                // single table with a UUID key (true) and region 4 as multi-table with one failing
                // table (false) gives the map {3:true, 4:false} and returns true.
                visbleOrderBizKeyRegionExsits = visbleOrderBizKeyRegionExsits || combination;
            }
            return visbleOrderBizKeyRegionExsits;
        }

        /// <summary>
        /// 合并行数据区域中是否存在自动行主键
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        private bool IsDataRegionWithMultiTablesHasOrderBizKey(int taskId, int dataRegionId)
        {
            // An AND over all tables in the region, stopping at the first table that does not
            // allow duplicate rows. A region with no tables keeps the initial true.
            IRunTimeViewController viewAccess = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            IList<TableDefine> tableDefines = viewAccess.GetAllTableDefineInRegion(dataRegionId);
            bool combination = true;
            foreach (TableDefine tableDefine in tableDefines)
            {
                combination = IsAllowDuplicacyRow(taskId, Convert.ToInt32(tableDefine.ID)) && combination;
                if (!combination)
                {
                    break;
                }
            }
            return combination;

        }

        /// <summary>
        /// 判断允许重复行
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="tableId"></param>
        /// <returns></returns>
        private bool IsAllowDuplicacyRow(int taskId, int tableId)
        {
            // Returns true only for a table that exists, has at least one business key field, is
            // not one of the task's master entity tables, and has a business key field of UUID
            // value type.
            TaskDefine task = ViewDefinitionsManagerFactory
                       .NewInstance()
                       .GetRuntimeViewController()
                       .QueryTaskDefine(taskId);
            if (task == null)
            {
                return false;
            }

            IDataDefinitionsRuntimeController runtimeController = DataDefinitionsManagerFactory
                .NewInstance()
                .GetRuntimeController();

            TableDefine tableDefine = runtimeController.QueryTableDefine(tableId);//查询表结构
            if (tableDefine == null)
            {
                return false;
            }
            //没有主键，只有两个固定主键
            if (tableDefine.BizKeyFieldCount < 1)
            {
                // A table whose only keys are the fixed ones has no field that could tell repeated
                // rows apart, so it does not qualify.
                return false;
            }
            // Only the keys of this map are used, as a set of the master entities' table IDs. The
            // ContainsKey guard keeps two master entities on the same table from throwing on Add.
            Dictionary<int, bool> masterTableIdIsTiming = new Dictionary<int, bool>();
            foreach (int entityId in task.MasterEntitiesID)
            {
                EntityViewDefine masterEntityViewDefine = DataDefinitionsManagerFactory
                    .NewInstance()
                    .GetEntityViewRuntimeController()
                    .QueryEntityView(entityId);
                if (!masterTableIdIsTiming.ContainsKey(masterEntityViewDefine.TableID))
                {
                    masterTableIdIsTiming.Add(masterEntityViewDefine.TableID, false);
                }
            }
            // Unit and period tables themselves are never treated as repeatable-row tables.
            if (masterTableIdIsTiming.ContainsKey(tableDefine.ID))
            {
                return false;
            }

            //通过排序主键来判断是否允许行重复
            foreach (int bizKeyFieldId in tableDefine.BizKeyFieldsID)
            {
                FieldDefine fieldDefine = runtimeController.QueryFieldDefine(bizKeyFieldId);
                if (fieldDefine != null)
                {
                    if (fieldDefine.ValueType == FieldValueType.FIELD_VALUE_TYPE_UUID)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// 是否添加了汇总维度，如果添加了汇总维度只能执行汇总的功能，不能执行其它的功能时，应该禁用以下功能：
        /// 1、复制本级数据
        /// 2、复制下级数据
        /// 3、录入数据
        /// 4、填写数字水印
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        private bool HasSummaryBizKeys(int formId)
        {
            // Scans every region that is not TABLE_DATA_REGION_NO_TOTAL and returns true as soon
            // as any table in it has a gather type other than none. A form with no such region
            // returns false.
            bool isGather = false;
            IDataDefinitionsRuntimeController runtimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

            ICollection<DataRegionDefine> regions = GetAllFloatDataRegionsInForm(formId);
            foreach (DataRegionDefine region in regions)
            {
                int singleTableId = region.SingleTableID;
                // A single-table region is decided by that table alone. The continue skips the
                // multi-table lookup below.
                if (singleTableId > 0)
                {
                    TableDefine tableDefine = runtimeController.QueryTableDefine(singleTableId);
                    isGather = HasSummaryBizKeys(tableDefine);
                    if (isGather)
                    {
                        break;
                    }
                    continue;
                }
                //如果不是单表区域，就通过区域找表所有表结构
                ICollection<TableDefine> tableDefines = GetAllTableDefineInDataRegion(region.ID);
                foreach (TableDefine tableDefine in tableDefines)
                {
                    isGather = HasSummaryBizKeys(tableDefine);
                    if (isGather)
                    {
                        break;
                    }
                }
                // Propagates the inner break out of the region loop, so the scan stops at the
                // first gathering table.
                if (isGather)
                {
                    break;
                }
            }
            return isGather;
        }
        /// <summary>
        /// 判断表是否设置了汇总依据
        /// </summary>
        /// <param name="tableDefine"></param>
        /// <returns></returns>
        private bool HasSummaryBizKeys(TableDefine tableDefine)
        {
            //是否设置了自动行汇总和时期维自动行
            bool gather = tableDefine.GatherType != TableGatherType.TABLE_GATHER_TYPE_NONE;
            return gather;
        }
        /// <summary>
        /// Iterates backwards, so the returned collection holds the kept regions in reverse of the
        /// controller's order. Regions of kind TABLE_DATA_REGION_NO_TOTAL are dropped.
        /// </summary>
        private ICollection<DataRegionDefine> GetAllFloatDataRegionsInForm(int formId)
        {
            IList<DataRegionDefine> floatRegions = new System.Collections.ObjectModel.Collection<DataRegionDefine>();
            IList<DataRegionDefine> regionDefines = GetAllDataRegionsInForm(formId);
            for (int i = regionDefines.Count - 1; i >= 0; i--)
            {
                if (regionDefines[i].RegionKind == DataRegionKind.TABLE_DATA_REGION_NO_TOTAL)//去除没有汇总值的数据区域
                {
                    continue;
                }
                floatRegions.Add(regionDefines[i]);
            }
            return floatRegions;
        }

        /// <summary>
        /// 形式里的表形式中含有多表时，会返回多个表，如果没有表则r返回的大小为0（不包含形式多个视图的情况）
        /// </summary>
        /// <param name="regionId"></param>
        private ICollection<TableDefine> GetAllTableDefineInDataRegion(int regionId)
        {
            // Adds one entry per field rather than one per table. A region with three fields from
            // one table therefore returns that table three times.
            ICollection<TableDefine> tableDefineSet = new System.Collections.ObjectModel.Collection<TableDefine>();
            IQueryParaController paraController = QueryDefinitionsManagerFactory.NewInstance().GetRuntimeParaController();
            IList<FieldDefine> fieldDefines = paraController.getFieldDefinesByRegion(regionId);
            foreach (FieldDefine fieldDefine in fieldDefines)
            {
                TableDefine tableDefine = paraController.getTableDefineById(fieldDefine.OwnerTableID);
                tableDefineSet.Add(tableDefine);
            }
            return tableDefineSet;
        }

        /// <summary>
        /// Builds, for each flagged region, a pair of the destination table and one source table
        /// per leaf child, then hands all pairs to ExcuteCopy. The log entry is written whether or
        /// not any region committed.
        /// </summary>
        private bool DoCopy(NameValueSet desEntityKeys, int formId, string dataAreaCode, int taskId, string period, IContext context, ref StringBuilder errorMessage)
        {
            if (desEntityKeys == null)
            {
                errorMessage.Append("目标单位实体主键为空！");
                return false;
            }
            IList<DataRegionDefine> regionDefines = GetAllDataRegionsInForm(formId);
            IDictionary<int, KeyValuePair<IDataTable, IList<IDataTable>>> dataTablesDicGroupByDataRegion = new Dictionary<int, KeyValuePair<IDataTable, IList<IDataTable>>>();

            // Conditions are cached by DWZDM value for this call only, so a unit's condition is
            // built once and shared by every region.
            IDictionary<string, DataInputCondition> conditionCache = new Dictionary<string, DataInputCondition>();
            FormDefine formDefine = GetFormDefineById(formId);//用于信息提示
            // Falls back to the numeric form ID when the form cannot be found, so messages and the
            // log always carry some name.
            string formName = formDefine == null ? formId.ToString(System.Globalization.CultureInfo.InvariantCulture) : formDefine.Title;//用于信息提示
            // The leaf descendants are resolved once, before the region loop. Every region reuses
            // the same child list, in the same order.
            IList<NameValueSet> childsNameValueSetList = GetAllEntityChildrensNameValueSet(desEntityKeys, context, taskId);
            foreach (DataRegionDefine region in regionDefines)
            {
                if (region.RegionKind == DataRegionKind.TABLE_DATA_REGION_NO_TOTAL)
                {
                    continue;
                }
                bool isVisbleOrderBizKey = false;
                // Missing keys yield false, so only regions that IsContainOrderBizKey marked true
                // in this instance's last run are copied.
                dataRegionOrderBizKeyDic.TryGetValue(region.ID, out isVisbleOrderBizKey);
                if (isVisbleOrderBizKey)
                {
                    DataInputCondition desCondition = new DataInputCondition();
                    if (!conditionCache.TryGetValue(desEntityKeys[DWZDM].ToString(), out desCondition))
                    {
                        desCondition = GetDataInputCondition(desEntityKeys, formId, dataAreaCode, taskId, period, context);
                        conditionCache.Add(desEntityKeys[DWZDM].ToString(), desCondition);
                    }
                    IDataTable desDataTable = GetDesDataTable(desCondition, region);
                    // Source tables are loaded before the destination null check below. When the
                    // destination is null, the region is reported and skipped, and no entry is
                    // added for it.
                    IList<IDataTable> sourceDataTables = GetSourceDataTables(childsNameValueSetList, conditionCache, region, formId, dataAreaCode, taskId, period, context);

                    if (desDataTable == null)
                    {
                        errorMessage.AppendFormat("表【{0}】不存数据区域【{1}】", formName, region.Title);
                        continue;
                    }

                    KeyValuePair<IDataTable, IList<IDataTable>> tableGroup = new KeyValuePair<IDataTable, IList<IDataTable>>(desDataTable, sourceDataTables);
                    dataTablesDicGroupByDataRegion.Add(region.ID, tableGroup);
                }
            }
            // An empty dictionary, whether from no flagged regions or from every destination being
            // missing, makes ExcuteCopy report that nothing is copyable and return false.
            bool result = ExcuteCopy(dataTablesDicGroupByDataRegion, ref errorMessage);//提取时，如果错误不抛异常出来，里面做了相应处理
            // The log records the unit code from the destination keys and the form name resolved
            // above.
            WriteLog(desEntityKeys[DWZDM].ToString(), formName, context);
            return result;
        }
        /// <summary>
        /// 获取源数据表。
        /// </summary>
        /// <param name="childsNameValueSetList"></param>
        /// <param name="conditionCache"></param>
        /// <param name="region"></param>
        /// <param name="formId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        private IList<IDataTable> GetSourceDataTables(
            IList<NameValueSet> childsNameValueSetList, IDictionary<string, DataInputCondition> conditionCache, DataRegionDefine region,
            int formId, string dataAreaCode, int taskId, string period, IContext context)
        {
            // Returns one table per child, in the child list's order, and adds each child's
            // condition to the shared cache on first use. The list has the same length as the
            // child list.
            IList<IDataTable> sourceDataTables = new List<IDataTable>();
            foreach (NameValueSet keys in childsNameValueSetList)
            {
                DataInputCondition dataInputCondition = new DataInputCondition();
                if (!conditionCache.TryGetValue(keys[DWZDM].ToString(), out dataInputCondition))
                {
                    dataInputCondition = GetDataInputCondition(keys, formId, dataAreaCode, taskId, period, context);
                    conditionCache.Add(keys[DWZDM].ToString(), dataInputCondition);
                }

                IDataTable sourceDataTable = DataInputCommon.GetDataTable(dataInputCondition, region);
                sourceDataTables.Add(sourceDataTable);
            }
            return sourceDataTables;
        }
        /// <summary>
        /// Uses the same DataInputCommon.GetDataTable call as the source tables, so destination and
        /// source share one field layout per region. CloneDataRow copies by index and relies on
        /// this.
        /// </summary>
        private IDataTable GetDesDataTable(DataInputCondition condition, DataRegionDefine region)
        {
            IDataTable desDataTable = DataInputCommon.GetDataTable(condition, region);
            return desDataTable;
        }
        /// <summary>
        /// 按数据区域将下级数据复制到目标表
        /// </summary>
        /// <param name="dataTablesDicGroupByDataRegion">KeyValue:格式<regionIndex，KeyValuePair<desDataTables,sourceDataTables>>， KeyValuePair<desDataTables,sourceDataTables>:格式<desDataTables,sourceDataTables>，这里只有一个DataTable所以格式是IDataTable</param>
        /// <param name="errorMessageSb"></param>
        /// <returns></returns>
        private bool ExcuteCopy(IDictionary<int, KeyValuePair<IDataTable, IList<IDataTable>>> dataTablesDicGroupByDataRegion, ref StringBuilder errorMessageSb)
        {
            // A null or empty map is reported in the message and returns false, without touching
            // any table.
            if (dataTablesDicGroupByDataRegion == null || dataTablesDicGroupByDataRegion.Count == 0)
            {
                errorMessageSb.Append("表单不存在可复制的数据区域！");
                return false;
            }

            // Accumulates with OR, so the method returns true if any region committed. For
            // example, region 1 committing and region 2 throwing gives true, with region 2's error
            // text appended.
            bool result = false;
            foreach (KeyValuePair<int, KeyValuePair<IDataTable, IList<IDataTable>>> pair in dataTablesDicGroupByDataRegion)
            {
                KeyValuePair<IDataTable, IList<IDataTable>> tableGroup = pair.Value;
                IDataTable desDataTable = tableGroup.Key;
                try
                {
                    // Existing destination rows are deleted before appending, so after commit the
                    // region holds only the children's rows. A child with zero rows contributes
                    // nothing but still counts.
                    desDataTable.DeleteAll(false); // 拷贝数据，先将目标表中原数据表自己清空，再进行拷贝，不检验数据完整性
                    for (int sourceDataTableIndex = 0; sourceDataTableIndex < tableGroup.Value.Count; sourceDataTableIndex++)
                    {
                        IDataTable sourceDataTable = tableGroup.Value[sourceDataTableIndex];
                        for (int rowIndex = 0, rowCount = sourceDataTable.TotalCount; rowIndex < rowCount; rowIndex++)
                        {
                            // Each source row becomes a new destination row. Rows are appended
                            // child by child and in row order within each child.
                            IDataRow desDataRow = desDataTable.NewEmptyRow(true);
                            CloneDataRow(sourceDataTable[rowIndex], desDataRow);
                            // Validation runs per row right after the values are copied. An
                            // exception here abandons the whole region, and CommitChanges is not
                            // reached for it.
                            desDataRow.ValidateAll();
                        }
                    }
                    bool r = desDataTable.CommitChanges(true);
                    result = result || r;
                }
                catch (Exception ex)
                {
                    // Errors are confined to the current region. The loop continues with the next
                    // region, and only the message text is kept.
                    errorMessageSb.AppendFormat("{0}! ", ex.Message);
                }
                finally
                {
                    // All tables in the group are disposed whether the region succeeded or failed,
                    // so they cannot be reused after this call.
                    desDataTable.Dispose();
                    foreach (IDataTable dataTable in tableGroup.Value)
                    {
                        dataTable.Dispose();
                    }
                }
            }

            return result;
        }

        //拷贝表的值
        private void CloneDataRow(IDataRow sourceDataRow, IDataRow desDataRow)
        {
            // Walks the source's field count and writes a value only where the destination reports
            // the field writable at that index. Read-only destination fields keep the value the
            // new empty row gave them.
            for (int fieldIndex = 0, fieldCount = sourceDataRow.FieldsInfo.FieldCount; fieldIndex < fieldCount; fieldIndex++)
            {
                if (desDataRow.FieldsInfo.GetCanWrite(fieldIndex, true))
                    desDataRow.SetValue(fieldIndex, sourceDataRow.GetValue(fieldIndex));
            }
        }
        /// <summary>
        /// Writes an audit entry inside the current transaction through the context. The entry
        /// names the user by name and ID, the unit code and the form name.
        /// </summary>
        private void WriteLog(string entityName, string formName, IContext context)
        {
            string userName = Context.GetRolContext(context).UserName;
            int userId = Context.GetRolContext(context).UserID;

            string msg = string.Format(
                    "用户【{0}】(ID为【{1}】)在【{2}】单位下从其所有下级中提取了表单为【{3}】的数据",
                    userName, userId, entityName, formName
                );

            LogInfo logInfo = LogUtils.NewLogInfo(
                LogKind.LOG_COPT_DATA,
                msg,
                msg, userId, "Web端枚举数据管理");
            context.LogInsideTransaction(logInfo);
        }

        /// <summary>
        /// Packs the per-unit parameters into a condition object. Destination and child conditions
        /// differ only in EntityKeys.
        /// </summary>
        private DataInputCondition GetDataInputCondition(NameValueSet entityKeys, int formId, string dataAreaCode, int taskId, string period, IContext context)
        {
            DataInputCondition condition = new DataInputCondition
            {
                FormId = formId,
                DataAreaCode = dataAreaCode,
                TaskId = taskId,
                Period = period,
                Context = context,
                EntityKeys = entityKeys
            };
            return condition;
        }
        /// <summary>
        /// 从系统级库中获取表单上的所有数据区域
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public static IList<DataRegionDefine> GetAllDataRegionsInForm(int formId)
        {
            IRunTimeViewController viewAccess = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            IList<DataRegionDefine> regionDefines = viewAccess.GetAllRegionsInForm(formId);
            return regionDefines;
        }

        /// <summary>
        /// True when the destination unit has at least one leaf descendant, as found by the same
        /// tree walk DoCopy uses.
        /// </summary>
        private bool HasChildren(NameValueSet entityKeys, IContext context, int taskId)
        {
            IList<IDataRow> childs = GetAllLeafNodeEntityChildrensDataRow(entityKeys, context, taskId);

            return childs.Count != 0;
        }

        /// <summary>
        /// A null key set or a null entity table gives an empty list. Callers then see no children,
        /// and DoCopy copies zero rows into each region it processes.
        /// </summary>
        private IList<IDataRow> GetAllLeafNodeEntityChildrensDataRow(NameValueSet desEntityKeys, IContext context, int taskId)
        {
            IList<IDataRow> rows = new List<IDataRow>();

            if (desEntityKeys == null)
            {
                return rows;
            }
            // The using block disposes the entity table when the method returns, including on the
            // path that returns the leaf rows.
            using (IEntityTable entitytable = GetEntityTable(context, taskId, desEntityKeys))
            {
                if (entitytable == null)
                {
                    return rows;
                }
                entitytable.BuildFullTree();
                IList<IDataRow> leafNodes = GetLeafNode(entitytable, desEntityKeys[DWZDM].ToString());
                return leafNodes;
            }
        }

        /// <summary>
        /// Keeps only rows without child rows of their own. For example, if the parent has B and C
        /// and B has D, then B is removed and only rows lacking children remain. The loop runs
        /// backwards so that RemoveAt does not shift rows not yet visited.
        /// </summary>
        private IList<IDataRow> GetLeafNode(IEntityTable entityTable, string parentEntityKey)
        {
            IList<IDataRow> leafNodes = new List<IDataRow>();

            leafNodes = entityTable.GetAllChildRows(parentEntityKey);
            //去除非叶子节点
            int leafNodesCount = leafNodes.Count;
            for (int i = leafNodesCount - 1; i >= 0; i--)
            {
                IList<IDataRow> childs = entityTable.GetChildRows(leafNodes[i].EntityKey);
                if (childs != null && childs.Count != 0)
                {
                    leafNodes.RemoveAt(i);
                }
            }
            return leafNodes;
        }

        /// <summary>
        /// Builds a key set for each leaf child from the child's DWZDM value and the destination's
        /// "时期" value. The period key is taken from desEntityKeys, not from the period argument of
        /// CopyData.
        /// </summary>
        private IList<NameValueSet> GetAllEntityChildrensNameValueSet(NameValueSet desEntityKeys, IContext context, int taskId)
        {
            IList<NameValueSet> childsNameValueSetList = new List<NameValueSet>();
            IList<IDataRow> rows = GetAllLeafNodeEntityChildrensDataRow(desEntityKeys, context, taskId);
            foreach (IDataRow row in rows)
            {
                NameValueSet nvs = new NameValueSet();
                nvs[DWZDM] = row.RowKeys[DWZDM];
                nvs["时期"] = desEntityKeys["时期"];
                childsNameValueSetList.Add(nvs);
            }
            return childsNameValueSetList;
        }

        /// <summary>
        /// Only forms of type FORM_TYPE_FLOAT count as floating tables. Any other type disables the
        /// copy.
        /// </summary>
        private bool IsFloatTable(FormDefine formDefine)
        {
            return formDefine.FormType == FormType.FORM_TYPE_FLOAT;
        }

        public FormDefine GetFormDefineById(int formId)
        {
            IRunTimeViewController viewAccess = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            FormDefine form = viewAccess.QueryFormById(formId);
            return form;
        }

        /// <summary>
        /// The per-dimension read-only results filled into the dictionary are discarded. Only the
        /// overall flag is used.
        /// </summary>
        private bool IsFormReadOnly(int formId, IContext context, int taskId, string period, string areaCode, string entityKey)
        {
            IDictionary<string, String> dimReadOnlyDic = new Dictionary<string, string>();
            bool isReadOnly = CaltaFen.ROL.BLL.DataInputCommon.IsFormReadOnly(formId, context, taskId, period, areaCode, entityKey, true, ref dimReadOnlyDic);
            return isReadOnly;
        }

        /// <summary>
        /// Queries all units of the task's entity view, with the master key "时期" taken from the
        /// destination keys. The tree is built before the table is returned, and any query failure
        /// is rethrown unchanged.
        /// </summary>
        private IEntityTable GetEntityTable(IContext context, int taskId, NameValueSet desEntityKeys)
        {
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
            query.DefaultTaskId = taskId;
            query.LoadMode = EntityLoadMode.LOAD_MODE_ALL;
            query.MasterKeys = new NameValueSet();
            query.MasterKeys["时期"] = desEntityKeys["时期"];
            query.EntityView = CaltaFen.ROL.BLL.DataInputCommon.GetEntityViewDefine(taskId, context);
            try
            {
                IEntityTable entityTable = query.ExecuteQuery(context);
                entityTable.BuildFullTree();
                return entityTable;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// One map per instance. IsContainOrderBizKey clears and refills it, and DoCopy reads it
        /// afterwards on the same instance. DoCopy only finds regions if the eligibility check ran
        /// first for the same form.
        /// </summary>
        private IDictionary<int, bool> dataRegionOrderBizKeyDic = new Dictionary<int, bool>();
    }
}
