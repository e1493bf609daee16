/*
 * Answers permission questions for the user of the current context by requesting authority tickets
 * from the ROL context. Field checks use the "sys_fields" ticket, and form and task checks use the
 * "sys_forms" ticket. Entity and record checks first resolve an entity view to a resource key,
 * using GetRealTableResKey to fall back through key-field references. They then check each
 * dimension value against that resource, passing version dates when the table supports date
 * versioning. MarkCurEntityView stores a chosen entity view per task and master dimension in a
 * context environment variable, and TryGetCurAuthEntityView reads it back, so a marked view takes
 * precedence in later CanOperateEntitys and CanOperateRecord calls on the same context.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep.Extensions;
using con = com.miletra.authority.control;

namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
    /// <summary>
    /// 数据访问授权助理的默认实现 
    /// </summary>
    public class DataAuthAssistImpl :DataAssistImpl, IDataAuthAssist
    {
        /// <summary>
        /// DataCache is taken from Cache.DataDefinitions once, at construction; several methods
        /// below still read Cache.DataDefinitions directly at call time.
        /// </summary>
        public DataAuthAssistImpl(IContext context) : base(context)
        {
            DataCache = Cache.DataDefinitions;
        }
        /// <summary>
        /// 运行时缓存
        /// </summary>
        public DataDefinitionsCache DataCache { get; private set; }

        /// <summary>
        /// Returns the authority resource key for an entity view in a data area. If the authority
        /// integration has no resource category for the view's own key, that key is dropped. The
        /// method then takes the view table's single key field, or its row ID field when there is
        /// none, follows it down its ReferField chain, and uses the default entity view of the
        /// table that owns the last field. Returns null when the table has neither field. The
        /// returned key can still lack a category; the entity and record checks here then skip the
        /// check.
        /// </summary>
        public string GetRealTableResKey(EntityViewDefine entityView, string dataAreaCode)
        {
            //得到表的授权资源
            com.miletra.authority.Integration aut =com.miletra.authority.Integration.Default;
            string resKey = DataAuthority.GetEntityResKey(entityView, dataAreaCode);
            com.miletra.authority.resources.ResourceCategory resCategory = aut.getResourceCategory(resKey);
            //资源不存在，从子表找资源类型
            if (resCategory == null)
            {
                // Cleared so that null comes back when no key field is found below.
                resKey = null;
                //获取父表的实体资源
                TableDefine table = DataCache.GetTable(entityView.TableID);
                TableRunInfo tableInfo = Cache.DataDefinitions.GetTableInfo(table.TableName);
                // The row ID field stands in when the table has no single key field.
                FieldDefine keyField = tableInfo.SingleKeyField ?? tableInfo.RowIDField;
                if (keyField != null)
                {
                    //追踪到最底层的字段
                    while (keyField.ReferField > 0)
                    {
                        // Each step moves to the field this one refers to, and a ReferField of
                        // zero or less ends the chain. Example: a key field referring to field 20,
                        // which refers to nothing, stops at field 20.
                        keyField = DataCache.GetField(keyField.ReferField);
                    }
                    //用主键字段的所属表的默认实体视图进行判断
                    EntityViewDefine parentView = DataCache.EntityViewController.GetDefaultEntityViewByTable(keyField.OwnerTableID);
                    // The base table's default view key replaces the original key that had no
                    // category.
                    resKey = DataAuthority.GetEntityResKey(parentView, dataAreaCode);
                }  
            }
            return resKey;
        }

        /// <summary>
        /// Reads are checked as operation 0 on the field's ResKey; CanWriteField below is identical
        /// except for operation 1.
        /// </summary>
        public bool CanReadField(FieldDefine fieldDefine)
        {
            var ticket = Context.GetRolContext().GetAuthorityTicket("sys_fields");
            return ticket.canAct(fieldDefine.ResKey, 0);
        }

        public bool CanWriteField(FieldDefine fieldDefine)
        {
            var ticket = Context.GetRolContext().GetAuthorityTicket("sys_fields");
            return ticket.canAct(fieldDefine.ResKey, 1);
        }

        /// <summary>
        /// Forms pass their numeric ID as the resource key under "sys_forms", whereas tasks below
        /// pass their ResKey; operation 0 is read and 1 is write.
        /// </summary>
        public bool CanReadForm(int formId)
        {
            var ticket = Context.GetRolContext().GetAuthorityTicket("sys_forms");
            return ticket.canAct(formId, 0);
        }

        public bool CanWriteForm(int formId)
        {
            var ticket = Context.GetRolContext().GetAuthorityTicket("sys_forms");
            return ticket.canAct(formId, 1);
        }

        /// <summary>
        /// Any operation ID is forwarded to the ticket unchanged.
        /// </summary>
        public bool CanOperateForm(int formId, int operationId)
        {
            var ticket = Context.GetRolContext().GetAuthorityTicket("sys_forms");
            return ticket.canAct(formId, operationId);
        }

        /// <summary>
        /// An unknown task ID yields false instead of an exception. A known task is checked by its
        /// ResKey under the same "sys_forms" ticket that forms use.
        /// </summary>
        public bool CanOperateTask(int taskId, int operationId)
        {
            TaskDefine taskView = Cache.ViewDefinitions.FindTask(taskId);
            if (taskView == null)
                return false;
            var ticket = Context.GetRolContext().GetAuthorityTicket("sys_forms");
            return ticket.canAct(taskView.ResKey, operationId);
        }

        /// <summary>
        /// Lists the forms of a task on which the operation is allowed, with 0 standing for the
        /// task itself when the task's own resource allows it. Returns null for an unknown task and
        /// an empty list when nothing is allowed. Example: the task is allowed, and of its forms 12
        /// and 15 only 15 is allowed, giving [0, 15].
        /// </summary>
        public List<int> GetCanOperateFormsInTask(int taskId, int operationId)
        {
            TaskDefine taskView = Cache.ViewDefinitions.FindTask(taskId);
            if (taskView == null)
                return null;
            IList<FormDefine> formDefList = Cache.ViewDefinitions.ViewController.QueryAllFormDefinesByTask(taskView.ID);
            var list = new List<int>(formDefList.Count + 1);//这里加一，可能会有任务本身的操作
            var ticket = Context.GetRolContext().GetAuthorityTicket("sys_forms");
            if (ticket.canAct(taskView.ResKey, operationId))
                list.Add(0);//任务则加上0 
            // Forms are checked and added in the order QueryAllFormDefinesByTask returns them.
            for (int i = 0, c = formDefList.Count; i < c; i++)
            {
                if (ticket.canAct(formDefList[i].ResKey, operationId))
                    list.Add(formDefList[i].ID);
            }
            return list;
        }

        /// <summary>
        /// Checks each non-null value in entityKeys, taken as a dimension name and an entity key,
        /// against the resource of that dimension's entity view. The first denied value makes the
        /// result false. An empty or all-null provider, or values whose view has no resource
        /// category, give true.
        /// </summary>
        public bool CanOperateEntitys(string dataAreaCode, com.miletra.expression.common.INameValueProvider entityKeys, int operationId, int taskId)
        {
            // Without a "时期" value these two defaults are the range passed to date-versioned
            // tables.
            DateTime fromDate = TableDefine.DateVersionForAll;
            DateTime toDate = TableDefine.DateVersionMinValue;
            object datevalue = entityKeys["时期"];
            if (datevalue != null)
            {
                // The period value must be a string naming a period of the task. The period's end
                // goes into fromDate and its start into toDate; the canAct call below passes
                // toDate first, so the ticket receives start, then end.
                TaskPeriodDurDefine period = Cache.ViewDefinitions.ViewController.GetTaskPeriodDurDefine(taskId, (string)datevalue);
                fromDate = period.EndDate;
                toDate = period.StartDate;
            }
            // A missing task is tolerated here: no master dimensions are collected, and each
            // dimension falls back to a marked view or a default view.
            TaskDefine taskView = Cache.ViewDefinitions.FindTask(taskId);
            DataDefinitionsCache dataCache = Cache.DataDefinitions;
            //找到当前任务所引用的主维度对应的实体视图
            var memEntities = new Dictionary<string, EntityViewDefine>();
            if (taskView != null)
            {
                foreach (int entityViewId in taskView.MasterEntitiesID)
                {
                    EntityViewDefine entityView = dataCache.EntityViewController.QueryEntityView(entityViewId);
                    // A master entity view ID that does not resolve throws instead of being
                    // skipped.
                    if (entityView == null)
                        throw new NullReferenceException("实体视图" + entityViewId + "不存在");
                    TableDefine tableDef = dataCache.GetTable(entityView.TableID);
                    string dimensionName = dataCache.GetMasterDimensionName(tableDef.TableName);//vgd__entity1
                    if (dimensionName != null)
                    {
                        // Dictionary.Add throws if two master views of the task map to the same
                        // dimension name.
                        memEntities.Add(dimensionName, entityView);
                    }
                }
            }
            for (int i = 0, c = entityKeys.Count; i < c; i++)
            {
                object entityKey = entityKeys[i];
                if (entityKey == null)
                    continue;
                string dimensionName = entityKeys.GetName(i);
                //获取它对应的实体视图,其中主维度需要用它自己的实体视图，而不是默认实体视图
                EntityViewDefine entityView = null;
                // The view is chosen in this order: first the one marked for this task and
                // dimension by MarkCurEntityView, then the task's own master view for the
                // dimension, then the default view of the table owning the dimension field. A
                // dimension without a field is skipped.
                if (!TryGetCurAuthEntityView(taskId, dimensionName, out entityView)) //优先
                {
                    if (!memEntities.TryGetValue(dimensionName, out entityView))//其次
                    {
                        FieldDefine field = Cache.DataDefinitions.GetDimensionField(dimensionName);
                        if (field == null)
                            continue;
                        entityView = dataCache.EntityViewController.GetDefaultEntityViewByTable(field.OwnerTableID);
                    }
                }
                if (entityView != null)
                {
                    //通过数据访问助理,获取实体视图对应资源
                    string resKey = GetRealTableResKey(entityView, dataAreaCode);
                    // A resource key with no category puts the dimension under no control, and it
                    // is passed over.
                    com.miletra.authority.resources.ResourceCategory resCategory = com.miletra.authority.Integration.Default.getResourceCategory(resKey);
                    if (resCategory != null)
                    {
                        // The ticket is requested by the category code here, while
                        // CanOperateRecord requests it by the resource key.
                        com.miletra.authority.AuthorityTicket ticket = Context.GetRolContext().GetAuthorityTicket(resCategory.Code);
                        TableDefine tableDef = Cache.DataDefinitions.GetTable(entityView.TableID);
                        // Date-versioned tables are checked over the period range; other tables
                        // are checked without dates.
                        if (DataAuthority.TableIsFurtherSurportDateVersion(tableDef))
                        {
                            if (!ticket.canAct(entityKey, operationId, toDate, fromDate)) //操作
                                return false;
                        }
                        else
                        {
                            if (!ticket.canAct(entityKey, operationId))
                                return false;
                        }
                    }

                }
            }
            // Reached only when no checked value was denied.
            return true;
        }
        /// <summary>
        /// 判断当前(环境中)用户是否可以对(指定的)实体档案进行只读操作
        /// </summary>
        /// <param name="entityView">实体视图</param>
        /// <param name="dataAreaCode">数据范围</param>
        /// <param name="versionDate">版本</param>
        /// <param name="entityKey">实体值</param>
        /// <returns>是否可以对实体进行只读操作</returns>
        public bool CanReadEntity(EntityViewDefine entityView,string dataAreaCode,DateTime versionDate,object entityKey)
        {
            return CanOperateEntity(entityView, dataAreaCode, versionDate, entityKey, 0);
        }

        /// <summary>
        /// 判断当前(环境中)用户是否可以对(指定的)实体档案进行写操作
        /// 在非严格授权模式时,如果对所有维度都没有单独授权读写时,将不会导致数据服务调用此方法
        /// </summary>
        /// <param name="entityView">实体视图</param>
        /// <param name="dataAreaCode">数据范围</param>
        /// <param name="versionDate">版本</param>
        /// <param name="entityKey">实体值</param>
        /// <returns>是否可以对实体进行写操作</returns>
        public bool CanWriteEntity(EntityViewDefine entityView, string dataAreaCode, DateTime versionDate, object entityKey)
        {
            return CanOperateEntity(entityView, dataAreaCode, versionDate, entityKey, 1);
        }

        /// <summary>
        /// 判断当前(环境中)用户是否可以对(指定的)实体档案进行操作
        /// 在非严格授权模式时,如果对所有维度都没有单独授权读写时,将不会导致数据服务调用此方法
        /// </summary>
        /// <param name="entityView">实体视图</param>
        /// <param name="dataAreaCode">数据范围</param>
        /// <param name="versionDate">版本</param>
        /// <param name="entityKey">实体值</param>
        /// <param name="operationId">具体的操作标识,可以传</param>
        /// <returns>是否可以对实体进行操作</returns>
        public bool CanOperateEntity(EntityViewDefine entityView, string dataAreaCode, DateTime versionDate, object entityKey,int operationId)
        {
            // The ticket comes straight from the view's own resource key, without the key-field
            // fallback of GetRealTableResKey and without a category test.
            var ticket = Context.GetRolContext().GetAuthorityTicket(DataAuthority.GetEntityResKey(entityView,dataAreaCode));

            //判断是否支持日期版本化
            TableDefine tableDefine = DataCache.GetTable(entityView.TableID);
            // Date-versioned tables are checked at the single versionDate; other tables ignore it.
            if (!DataAuthority.TableIsFurtherSurportDateVersion(tableDefine))
                return ticket.canAct(entityKey, operationId);
            else
                return ticket.canAct(entityKey, operationId, versionDate);
        }

        /// <summary>
        /// 判断当前(环境中)用户是否可以对(指定的)数据表进行只读操作
        /// </summary>
        /// <param name="taskId">当前操作所属的任务ID</param>
        /// <param name="tableId">数据表ID</param>
        /// <param name="dataAreaCode">数据范围</param>
        /// <param name="fromDate">版本开始日期</param>
        /// <param name="toDate">版本终止日期</param>
        /// <param name="recordDimensionValues">记录维度值</param>
        /// <returns>是否可以对数据进行只读操作</returns>
        public bool CanReadRecord(int taskId,int tableId,string dataAreaCode,DateTime fromDate,DateTime toDate,com.miletra.expression.common.INameValueProvider recordDimensionValues)
        {
            return CanOperateRecord(taskId, tableId, dataAreaCode, fromDate, toDate, recordDimensionValues, 0);
        }

        /// <summary>
        /// 判断当前(环境中)用户是否可以对(指定的)数据表进行写操作
        /// 在非严格授权模式时,如果对所有维度都没有单独授权读写时,将不会导致数据服务调用此方法
        /// </summary>
        /// <param name="taskId">当前操作所属的任务ID</param>
        /// <param name="tableId">数据表ID</param>
        /// <param name="dataAreaCode">数据范围</param>
        /// <param name="fromDate">版本开始日期</param>
        /// <param name="toDate">版本终止日期</param>
        /// <param name="recordDimensionValues">记录维度值</param>
        /// <returns>是否可以对数据进行写操作</returns>
        public bool CanWriteRecord(int taskId, int tableId, string dataAreaCode, DateTime fromDate, DateTime toDate, com.miletra.expression.common.INameValueProvider recordDimensionValues)
        {
            return CanOperateRecord(taskId, tableId, dataAreaCode, fromDate, toDate, recordDimensionValues, 1);
        }

        /// <summary>
        /// 判断当前(环境中)用户是否可以对(指定的)数据表进行删除操作
        /// 在非严格授权模式时,如果对所有维度都没有单独授权读写时,将不会导致数据服务调用此方法
        /// </summary>
        /// <param name="taskId">当前操作所属的任务ID</param>
        /// <param name="tableId">数据表ID</param>
        /// <param name="dataAreaCode">数据范围</param>
        /// <param name="fromDate">版本开始日期</param>
        /// <param name="toDate">版本终止日期</param>
        /// <param name="recordDimensionValues">记录维度值</param>
        /// <returns>是否可以对数据进行删除操作</returns>
        public bool CanDeleteRecord(int taskId, int tableId, string dataAreaCode, DateTime fromDate, DateTime toDate, com.miletra.expression.common.INameValueProvider recordDimensionValues)
        {
            // Delete is operation 3, after read 0 and write 1 in the wrappers above.
            return CanOperateRecord(taskId, tableId, dataAreaCode, fromDate, toDate, recordDimensionValues, 3);
        }

        /// <summary>
        /// 判断当前(环境中)用户是否可以对(指定的)数据表进行操作
        /// 在非严格授权模式时,如果对所有维度都没有单独授权读写时,将不会导致数据服务调用此方法
        /// </summary>
        /// <param name="taskId">当前操作所属的任务ID</param>
        /// <param name="tableId">数据表ID</param>
        /// <param name="dataAreaCode">数据范围</param>
        /// <param name="fromDate">版本开始日期</param>
        /// <param name="toDate">版本终止日期</param>
        /// <param name="recordDimensionValues">记录维度值</param>
        /// <param name="operationId">具体的操作标识,可以传</param>
        /// <returns>是否可以对数据进行操作</returns>
        public bool CanOperateRecord(int taskId, int tableId, string dataAreaCode, DateTime fromDate, DateTime toDate, com.miletra.expression.common.INameValueProvider recordDimensionValues,int operationId)
        {
            // The table definition drives the mode and date handling, and the runtime info
            // supplies the key fields and the fields checked in the derived modes.
            TableDefine tableDefine = DataCache.GetTable(tableId);
            TableRunInfo tableInfo = DataCache.GetTableInfo(tableDefine);

            //获取此表的授权模式
            TableAuthMode tableMode = DataAuthority.GetTableAuthMode(tableDefine, tableInfo.SingleKeyField != null && tableInfo.SingleKeyField.ReferField <= 0);
            // The mode was computed with a flag that is true only when the table has a single key
            // field whose ReferField is zero or less. None and Table modes return true, as does
            // any mode not listed in this switch.
            switch (tableMode)
            {
                case TableAuthMode.None:
                case TableAuthMode.Table:
                    //对表控制时,单独判断不了
                    return true;
                case TableAuthMode.HasRowIDDimension:
                    // Row-ID mode checks the record's own row dimension value against the table's
                    // resource in this data area.
                    var tablerTicket =  Context.GetRolContext().GetAuthorityTicket(DataAuthority.GetTableResKey(tableDefine, dataAreaCode));
                    string rowDimensionName = DataCache.GetTableDimension(tableId);
                    object rowDimensionValue = recordDimensionValues[rowDimensionName];
                    // A record with no value for the row dimension is allowed without a ticket
                    // check.
                    if (rowDimensionValue == null)
                        return true;
                    // Versioned tables are checked over the caller's fromDate to toDate range.
                    if (!DataAuthority.TableIsFurtherSurportDateVersion(tableDefine))
                        return tablerTicket.canAct(rowDimensionValue, operationId);
                    else
                        return tablerTicket.canAct(rowDimensionValue, operationId, fromDate, toDate);

                // Default and DeriveFields modes use the same view resolution as
                // CanOperateEntitys. They apply it only to the table's AuthDeriveFields, each
                // mapped to its dimension name through the table info, and the first denial
                // returns false.
                case TableAuthMode.Default:
                case TableAuthMode.DeriveFields:
                    {
                        TaskDefine taskView = Cache.ViewDefinitions.FindTask(taskId);
                        DataDefinitionsCache dataCache = Cache.DataDefinitions;
                        //找到当前任务所引用的主维度对应的实体视图
                        Dictionary<string, EntityViewDefine> memEntities = new Dictionary<string, EntityViewDefine>();
                        if (taskView != null)
                        {
                            foreach (int entityViewId in taskView.MasterEntitiesID)
                            {
                                EntityViewDefine entityView = dataCache.EntityViewController.QueryEntityView(entityViewId);
                                if (entityView == null)
                                    throw new NullReferenceException("实体视图" + entityViewId + "不存在");
                                TableDefine memTableDef = dataCache.GetTable(entityView.TableID);
                                string dimensionName = dataCache.GetMasterDimensionName(memTableDef.TableName);//vgd__entity1
                                if (dimensionName != null)
                                {
                                    memEntities.Add(dimensionName, entityView);
                                }
                            }
                        }
                        //判断所有的认定字段
                        foreach (FieldDefine fieldDef in tableInfo.AuthDeriveFields)
                        {
                            string dimensionName =  tableInfo.GetDimensionName(fieldDef.FieldName);
                            object dimensionKey = recordDimensionValues[dimensionName];
                            // Fields whose dimension has no value in this record are skipped.
                            if (dimensionKey == null)
                                continue;
                            //获取它对应的实体视图,其中主维度需要用它自己的实体视图，而不是默认实体视图
                            EntityViewDefine entityView = null;
                            if (!TryGetCurAuthEntityView(taskId, dimensionName, out entityView)) //优先
                            {
                                if (!memEntities.TryGetValue(dimensionName, out entityView)) //其次
                                {
                                    FieldDefine dimensionField = Cache.DataDefinitions.GetDimensionField(dimensionName);
                                    if (dimensionField == null)
                                        continue;
                                    entityView = dataCache.EntityViewController.GetDefaultEntityViewByTable(dimensionField.OwnerTableID);
                                }
                            }
                            if (entityView != null)
                            {
                                //通过数据访问助理,获取实体视图对应资源
                                string resKey = GetRealTableResKey(entityView, dataAreaCode);
                                com.miletra.authority.resources.ResourceCategory resCategory = com.miletra.authority.Integration.Default.getResourceCategory(resKey);
                                if (resCategory != null)
                                {
                                    TableDefine entityTable = Cache.DataDefinitions.FindTable(entityView.TableID);
                                    // Here the ticket is requested by the resource key itself, and
                                    // the versioned check uses the caller's fromDate and toDate.
                                    bool ok = DataAuthority.TableIsFurtherSurportDateVersion(entityTable) ?
                                        Context.GetRolContext().GetAuthorityTicket(resKey).canAct(dimensionKey, operationId, fromDate, toDate)
                                        : Context.GetRolContext().GetAuthorityTicket(resKey).canAct(dimensionKey, operationId);
                                    if (!ok)
                                        return false;
                                }
                            }
                        }
                    }
                    // Leaving the switch means every derived field passed or was skipped.
                    break;
            }
            return true;
        }

        /// <summary>
        /// 获取当前授权的实体视图的标记变量
        /// </summary>
        /// <param name="taskId">任务</param>
        /// <param name="dimensionName">维度名称</param>
        /// <param name="createIfNotFound">是否创建新的</param>
        /// <returns>返回变量对象</returns>
        private com.miletra.expression.var.Variable GetCurEntityViewIdVariable(int taskId,string dimensionName,bool createIfNotFound)
        {
            // The name is scoped by task and dimension. Example: task 7 and dimension d1 give
            // SYS_I_CurEntityViewId_7_d1, so marks for different tasks are kept apart within one
            // context.
            string varName = "SYS_I_CurEntityViewId_" + taskId + "_" + dimensionName;
            com.miletra.expression.var.Variable var = Context.GetRolContext().EnvVariables.find(varName);
            if (var == null)
            {
                if (createIfNotFound)
                {
                    // The variable is created with type code 3 and added to the context so that
                    // later lookups find it; with createIfNotFound false, a missing variable
                    // yields null.
                    var = new com.miletra.expression.var.Variable(varName, 3);
                    Context.GetRolContext().EnvVariables.add(var);
                }
            }
            return var;
        }

        /// <summary>
        /// Marks entityView as the current view for the master dimension its table fills in the
        /// task, so later entity and record checks on this context try it first. Only the first
        /// master view sharing the table is used. Nothing is stored when the table is not a master
        /// entity of the task.
        /// </summary>
        public void MarkCurEntityView(int taskId,EntityViewDefine entityView)
        {
            if (entityView == null)
                throw new ArgumentNullException("entityView");
            //根据任务获取相应的维度
            TaskDefine taskView = Cache.ViewDefinitions.GetTask(taskId);
            DataDefinitionsCache dataCache = Cache.DataDefinitions;
            string dimensionName = null;
            foreach (int entityViewId in taskView.MasterEntitiesID)
            {
                EntityViewDefine masterView =  dataCache.EntityViewController.QueryEntityView(entityViewId);
                if (masterView == null)
                    throw new NullReferenceException("实体视图" + entityViewId + "不存在");
                if (masterView.TableID == entityView.TableID)
                {
                    TableDefine tableDef = dataCache.GetTable(entityView.TableID);
                    dimensionName = dataCache.GetMasterDimensionName(tableDef.TableName);
                    break;
                }
            }
            if (dimensionName == null)
                return;
            com.miletra.expression.var.Variable viewIdVar = GetCurEntityViewIdVariable(taskId, dimensionName, true);//SYS_I_CurEntityViewId_tid_dimName
            // The view's ID is stored and later read back with AsInt in TryGetCurAuthEntityView.
            viewIdVar.Value = entityView.ID;
        }

        /// <summary>
        /// Returns false when no view was marked for this task and dimension, or when the marked ID
        /// no longer resolves to an entity view.
        /// </summary>
        private bool TryGetCurAuthEntityView(int taskId,string dimensionName, out EntityViewDefine entityView)
        {
            entityView = null;
            com.miletra.expression.var.Variable viewIdVar = GetCurEntityViewIdVariable(taskId, dimensionName, false);
            if (viewIdVar == null)
                return false;
            int entityViewId = viewIdVar.VarValue.AsInt;
            // The lookup goes through a runtime controller from a new
            // DataDefinitionsManagerFactory instance rather than through DataCache.
            entityView =  DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(entityViewId);
            return entityView != null;
        }
    }
}
