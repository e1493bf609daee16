/*
 * Static helpers for the entity tree UI: they look up entity view, table, field and task
 * definitions, build and run entity queries, save one entity row, turn a data row into a tree
 * node, and reset entity caches. The class has no fields, and most lookups make a fresh
 * definitions manager from DataDefinitionsManagerFactory and ask its runtime or entity view
 * controller. Saving a row goes through NewEntityQuery and AddAllFields, writes the values and
 * commits. For new rows it can then grant the current user rights through
 * SetEntityTableDataAuthority. It ends by clearing the static tree caches of views whose tables
 * refer to the saved table's key. The two cache reset methods start at the DW table and use the
 * recursive helper call to follow chains of refer fields, then reset every table they reach.
 */
using System;
using System.Linq;
using com.miletra.expression.common;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.FinalAccountsAudit;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.EntityGroup;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using com.miletra.authority.resources;
using static com.miletra.authority.Integration;
using CaltaFen.ROL.SystemOption;
using System.Collections.Generic;
using System.Collections;
using System.Web.Security;
using CaltaFen.ROL.Security;
using CaltaFen.Nep.Integration.AuthKernel;
using CaltaFen.ROL.UI.EntityTree.StaticTree;
using System.Data;
using com.miletra.authority;
using com.miletra.authority.controlstring;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;

namespace CaltaFen.ROL.UI.EntityTree
{

    /// <summary>
    /// Has no fields. Every method takes what it needs as arguments or gets it from the provider
    /// and factory classes, so calls do not depend on each other's order.
    /// </summary>
    public static class EntityUtil
    {
        /// <summary>
        /// 获取视图定义
        /// </summary>
        /// <param name="viewId"></param>
        /// <returns></returns>
        public static EntityViewDefine GetEntityViewDefine(int viewId)
        {
            // A new definitions manager is made on every call, and the view is looked up by id
            // through its runtime entity view controller.
            var define = DataDefinitionsManagerFactory.NewInstance();
            var entityViewController = define.GetEntityViewRuntimeController();
            EntityViewDefine entityViewDefine = entityViewController.QueryEntityView(viewId);
            return entityViewDefine;
        }

        /// <summary>
        /// 获取任务中的时期实体视图
        /// </summary>
        /// <param name="context"></param>
        /// <param name="taskDefine"></param>
        /// <returns></returns>
        public static EntityViewDefine FindPeriodViewDefine(IContext context, TaskDefine taskDefine)
        {
            // Walks the task's master entity views in order and returns the first one whose table
            // is a period entity, or null when none is. For master views [5, 9] where only view
            // 9's table is a period entity, view 5 is checked and passed over, then view 9 is
            // returned.
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            // MasterEntitiesID is read without a null check, so the task must have it set;
            // GetAllTasks drops tasks where it is null.
            for (int i = 0; i < taskDefine.MasterEntitiesID.Length; i++)
            {
                int viewId = taskDefine.MasterEntitiesID[i];
                EntityViewDefine entityViewDefine = GetEntityViewDefine(viewId);
                if (simpleAccess.IsPeriodEntity(entityViewDefine.TableID))
                    return entityViewDefine;
            }
            return null;
        }

        /// <summary>
        /// 获取表对应的所有实体视图
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        public static List<EntityViewDefine> GetEntityViewDefinesByTableId(int tableId)
        {
            // Returns every view defined on the table, the same lookup that GetAllViewsByTableId
            // performs.
            var define = DataDefinitionsManagerFactory.NewInstance();
            var entityViewController = define.GetEntityViewRuntimeController();
            return entityViewController.GetEntityViewByTable(tableId);
        }

        public static bool IsPeriodView(IContext context, int viewId)
        {
            // Resolves the view to its table and asks the data access layer whether that table is
            // a period entity. The view id must resolve to a definition, because its TableID is
            // read directly.
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            return simpleAccess.IsPeriodEntity(GetEntityViewDefine(viewId).TableID);
        }

        /// <summary>
        /// 获取默认实体视图定义
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        public static EntityViewDefine GetDefaultView(int tableId)
        {
            // The entity view controller picks the table's default view; the result may be null,
            // which GetDefaultViewByFieldDefine checks for.
            var define = DataDefinitionsManagerFactory.NewInstance();
            var entityViewController = define.GetEntityViewRuntimeController();
            return entityViewController.GetDefaultEntityViewByTable(tableId);
        }

        /// <summary>
        /// 获取表对应的所有实体视图
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        public static List<EntityViewDefine> GetAllViewsByTableId(int tableId)
        {
            var define = DataDefinitionsManagerFactory.NewInstance();
            var entityViewController = define.GetEntityViewRuntimeController();
            return entityViewController.GetEntityViewByTable(tableId);
        }

        /// <summary>
        /// 获取字段关联的默认实体视图定义
        /// </summary>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        public static EntityViewDefine GetDefaultViewByFieldDefine(int fieldId)
        {
            // Resolves the field by id and hands off to the FieldDefine overload, which handles a
            // null field.
            FieldDefine fieldDefine = GetFieldDefine(fieldId);
            return GetDefaultViewByFieldDefine(fieldDefine);
        }

        /// <summary>
        /// 获取字段关联的默认实体视图定义
        /// </summary>
        /// <param name="fieldDefine"></param>
        /// <returns></returns>
        public static EntityViewDefine GetDefaultViewByFieldDefine(FieldDefine fieldDefine)
        {
            // A null field, or an owner table id of 0, gives null without any query. Otherwise the
            // result is the owner table's default view, which may itself be null.
            if (fieldDefine != null && fieldDefine.OwnerTableID != 0)
            {
                EntityViewDefine entityViewDefine = GetDefaultView(fieldDefine.OwnerTableID);
                if (entityViewDefine != null)
                {
                    return entityViewDefine;
                }
            }
            return null;
        }

        /// <summary>
        /// 查询任务定义里是时期实体视图定义
        /// </summary>
        /// <param name="context"></param>
        /// <param name="task"></param>
        /// <returns></returns>
        public static EntityViewDefine GetPeriodEntityView(IContext context, TaskDefine task)
        {
            // Performs the same search as FindPeriodViewDefine, written with foreach: the first
            // master view whose table is a period entity, else null.
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            foreach (int viewId in task.MasterEntitiesID)
            {
                EntityViewDefine entityViewDefine = GetEntityViewDefine(viewId);
                if (simpleAccess.IsPeriodEntity(entityViewDefine.TableID))
                {
                    return entityViewDefine;
                }
            }
            return null;
        }

        /// <summary>
        /// 根据任务获取实体视图定义
        /// </summary>
        /// <param name="context"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static EntityViewDefine GetDefaultEntityView(IContext context, int taskId)
        {
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            // The task comes from the profile-aware QueryTaskDefine and must not be null, because
            // its MasterEntitiesID is read.
            TaskDefine task = QueryTaskDefine(context, taskId);
            for (int i = 0; i < task.MasterEntitiesID.Length; i++)
            {
                int viewId = task.MasterEntitiesID[i];
                EntityViewDefine entityViewDefine = GetEntityViewDefine(viewId);
                // Picks the first master view that is not a period entity and that the current
                // user may act on, as judged by EntityViewCanAct. With master views [period view,
                // view A, view B] and the user denied A, view B is returned. When every candidate
                // fails, the result is null.
                if (!simpleAccess.IsPeriodEntity(entityViewDefine.TableID) && EntityViewCanAct(Context.GetRolContext(context).UserID, entityViewDefine))
                {
                    return entityViewDefine;
                }
            }
            return null;
        }

        /// <summary>
        /// 根据任务获取实体视图定义非xml管理模式
        /// </summary>
        /// <param name="context"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static EntityViewDefine GetDefaultEntityViewWithoutProfile(IContext context, int taskId)
        {
            // Differs from GetDefaultEntityView only in loading the task with
            // QueryTaskDefineWithoutProfile; the period filter and the permission check are the
            // same.
            TaskDefine task = QueryTaskDefineWithoutProfile(context, taskId);
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            for (int i = 0; i < task.MasterEntitiesID.Length; i++)
            {
                int viewId = task.MasterEntitiesID[i];
                EntityViewDefine entityViewDefine = GetEntityViewDefine(viewId);
                if (!simpleAccess.IsPeriodEntity(entityViewDefine.TableID) && EntityViewCanAct(Context.GetRolContext(context).UserID, entityViewDefine))
                {
                    return entityViewDefine;
                }
            }
            return null;
        }

        public static string GetBBLXFieldCode()
        {
            // Returns the fixed code without looking at any table. The tableId overload instead
            // reports whichever of BBLX or DWLX the table actually has.
            return "BBLX";
        }

        public static string GetBBLXFieldCode(int tableId)
        {
            //如果实体是单位表，单位类型字段名DWLX或BBLX都是单位类型字段
            ICollection<FieldDefine> fields = EntityUtil.GetAllFieldsInTable(tableId);
            // Returns the code of the first field named BBLX or DWLX, in the order
            // GetAllFieldsInTable yields them, or null when neither exists. A table with fields
            // [MC, DWLX] gives DWLX.
            foreach (FieldDefine field in fields)
            {
                if (field.Code == "BBLX" || field.Code == "DWLX")
                    return field.Code;
            }
            return null;
        }

        public static FieldDefine GetBBLXField(int tableId)
        {
            //如果实体是单位表，单位类型字段名DWLX或BBLX都是单位类型字段
            ICollection<FieldDefine> fields = EntityUtil.GetAllFieldsInTable(tableId);
            // Uses the same match as GetBBLXFieldCode(int) but returns the field definition
            // itself.
            foreach (FieldDefine field in fields)
            {
                if (field.Code == "BBLX" || field.Code == "DWLX")
                    return field;
            }
            return null;
        }

        /// <summary>
        /// 获取表中的所有字段
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        public static ICollection<FieldDefine> GetAllFieldsInTable(int tableId)
        {
            var define = DataDefinitionsManagerFactory.NewInstance();
            // Field definitions come from the runtime controller, not the entity view controller
            // used for views.
            var runtimeController = define.GetRuntimeController();
            return runtimeController.GetAllFieldsInTable(tableId);
        }

        /// <summary>
        /// 获取字段定义
        /// </summary>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        public static FieldDefine GetFieldDefine(int fieldId)
        {
            var define = DataDefinitionsManagerFactory.NewInstance();
            var runtimeController = define.GetRuntimeController();
            return runtimeController.QueryFieldDefine(fieldId);
        }

        /// <summary>
        /// 通过字段定义和业主的主键获取界面显示信息
        /// </summary>
        /// <param name="fieldDefine"></param>
        /// <param name="entityKey"></param>
        /// <returns></returns>
        public static string GetTitleByFieldDefine(IContext context, FieldDefine fieldDefine, string entityKey)
        {
            try
            {
                // Loads the rows of the default view of the field's owner table at the
                // all-versions date, finds the row by entity key and returns its caption.
                EntityViewDefine entityView = EntityUtil.GetDefaultViewByFieldDefine(fieldDefine);
                if (entityView == null)
                    return null;
                // The query has FilterRowByAuthority set to true, unlike
                // QueryEntityTableWithoutAuthority, so the key is searched among the rows that
                // this filter keeps.
                IEntityTable entityTable = EntityUtil.NewEntityQuery(context, entityView, TableDefine.DateVersionForAll).ExecuteReader(context);
                if (entityTable == null)
                {
                    return null;
                }

                IDataRow row = entityTable.FindByEntityKey(entityKey);
                if (row == null)
                {
                    return null;
                }
                return row.RowCaption;
            }
            catch (Exception e)
            {
                // Any exception along the way is turned into null, so callers see the same result
                // for a failure as for a missing view, table or row.
                return null;
            }
        }

        /// <summary>
        /// 通过字段定义和业主的主键获取界面显示信息
        /// </summary>
        /// <param name="context"></param>
        /// <param name="fieldDefineId"></param>
        /// <param name="entityKey"></param>
        /// <returns></returns>
        public static string GetTitleByFieldDefine(IContext context, int fieldDefineId, string entityKey)
        {
            // Resolves the field id first. The FieldDefine overload returns null when the field
            // does not exist.
            return GetTitleByFieldDefine(context, EntityUtil.GetFieldDefine(fieldDefineId), entityKey);
        }

        /// <summary>
        /// 生成实体查找器
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entityViewDefine"></param>
        /// <param name="QueryVersionDate"></param>
        /// <returns></returns>
        public static IEntityQuery NewEntityQuery(IContext context, EntityViewDefine entityViewDefine,
            DateTime QueryVersionDate)
        {
            // Builds a query over the view with empty master keys, row-filter load mode, authority
            // filtering on, and the given version date. The css column is loaded only for
            // BizEntityList tables, which are also the only ones whose EntityCss CreateWebTreeItem
            // reads.
            TableDefine tableDefine = GetTableDefine(entityViewDefine.TableID);
            IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);
            entityQuery.LoadEntityCss = tableDefine.Kind == TableKind.BizEntityList; //加载实体css字段
            // Master keys start empty; callers that need dimension values set them afterwards, as
            // the other overload does with the 时期 key.
            entityQuery.MasterKeys = new NameValueSet();
            entityQuery.LoadMode = EntityLoadMode.FilterRow;
            entityQuery.FilterRowByAuthority = true;
            entityQuery.EntityView = entityViewDefine;
            entityQuery.QueryVersionDate = QueryVersionDate;
            return entityQuery;
        }

        /// <summary>
        /// 生成实体查找器
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entityViewDefine"></param>
        /// <param name="periodKeyData"></param>
        /// <param name="rowFilter"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static IEntityQuery NewEntityQuery(IContext context, EntityViewDefine entityViewDefine, string periodKeyData, string rowFilter, int taskId)
        {

            // Non-period views get a query keyed by periodKeyData under 时期, with the row filter
            // and a task id. Period views instead get the plain all-versions query and the task id
            // as passed, so rowFilter and periodKeyData are not used for them.
            if (!IsPeriodView(context, entityViewDefine.ID))
            {
                TableDefine tableDefine = GetTableDefine(entityViewDefine.TableID);
                IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);
                entityQuery.LoadEntityCss = tableDefine.Kind == TableKind.BizEntityList;         //加载实体css字段
                entityQuery.MasterKeys = new NameValueSet();
                entityQuery.MasterKeys["时期"] = periodKeyData;
                entityQuery.LoadMode = EntityLoadMode.FilterRow;
                entityQuery.FilterRowByAuthority = true;
                entityQuery.EntityView = entityViewDefine;
                entityQuery.RowFilter = rowFilter;
                // A task id of 0 or below falls back to the table's own TaskId: taskId 0 on a
                // table whose TaskId is 12 gives 12, while taskId 7 stays 7.
                entityQuery.DefaultTaskId = taskId > 0 ? taskId : tableDefine.TaskId;    //默认表定义的TaskId(解决 工作区 的 "模板库" 没有审批功能的问题)
                return entityQuery;
            }
            else
            {
                IEntityQuery entityQuery = NewEntityQuery(context, entityViewDefine, TableDefine.DateVersionForAll);
                // Here taskId is used unchanged, with no fallback to the table's TaskId.
                entityQuery.DefaultTaskId = taskId;
                return entityQuery;
            }
        }

        /// <summary>
        /// Adds a column for every field of the view's table. With referTitle set, each field that
        /// refers to another field also gets a caption lookup column taken from the referred
        /// field's default view; the view's parent pointer field is excluded. The result maps each
        /// such field's code to the int returned by AddCaptionLookupColumn, and it stays empty when
        /// referTitle is false.
        /// </summary>
        public static Dictionary<string, int> AddAllFields(IEntityQuery entityQuery, bool referTitle)
        {
            Dictionary<string, int> codes = new Dictionary<string, int>();

            ICollection<FieldDefine> allFields = GetAllFieldsInTable(entityQuery.EntityView.TableID);
            // Fields are added in the order the collection enumerates them, with ElementAt
            // reaching each one by position.
            for (int i = 0; i < allFields.Count; i++)
            {
                FieldDefine fieldDefine = allFields.ElementAt(i);
                entityQuery.AddColumn(fieldDefine);

                // The parent pointer field is skipped, so the tree's parent link column gets no
                // caption lookup.
                if (referTitle && fieldDefine.ReferField > 0 && entityQuery.EntityView.ParentPointerFieldID != fieldDefine.ID)
                {
                    int viewDefId = GetDefaultViewByFieldDefine(fieldDefine.ReferField).ID;     //note:这要求（在entityView没有手动配置EntityValueFieldID的时候）时期实体的名称字段不能建立为引用实体
                    // Dictionary.Add throws if two referring fields share a code. The referred
                    // field's default view must exist, because its ID is read directly.
                    codes.Add(fieldDefine.Code, entityQuery.AddCaptionLookupColumn(fieldDefine, viewDefId));
                }
            }
            return codes;
        }

        /// <summary>
        /// 添加指定字段
        /// </summary>
        /// <param name="entityQuery"></param>
        /// <param name="fieldIds"></param>
        /// <returns></returns>
        public static List<FieldDefine> AddFields(IEntityQuery entityQuery, int[] fieldIds)
        {
            List<FieldDefine> fieldDefines = new List<FieldDefine>();
            // Looks up each requested id among the table's fields and adds columns in the order of
            // fieldIds, skipping ids that are not in the table. For ids [3, 99, 7] where 99 is not
            // a field of the table, columns 3 and 7 are added and both are returned.
            ICollection<FieldDefine> allFields = GetAllFieldsInTable(entityQuery.EntityView.TableID);
            for (int i = 0; i < fieldIds.Length; i++)
            {
                FieldDefine fieldDefine = _GetFieldDefineByID(fieldIds[i], allFields);
                if (fieldDefine != null)
                {
                    entityQuery.AddColumn(fieldDefine);
                    fieldDefines.Add(fieldDefine);
                }
            }
            return fieldDefines;
        }

        /// <summary>
        /// 根据FieldDefine的Id返回Field定义
        /// </summary>
        /// <param name="id"></param>
        /// <param name="fieldDefines"></param>
        /// <returns></returns>
        private static FieldDefine _GetFieldDefineByID(int id, IEnumerable<FieldDefine> fieldDefines)
        {
            // A linear search that returns the first field with a matching id, or null when none
            // matches.
            foreach (FieldDefine fd in fieldDefines)
            {
                if (fd.ID == id)
                {
                    return fd;
                }
            }
            return null;
        }

        /// <summary>
        /// 查询实体表, 不考虑角色配置决定的行过滤
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entityViewDefine"></param>
        /// <param name="masterKey"></param>
        /// <returns></returns>
        public static IEntityTable QueryEntityTableWithoutAuthority(IContext context, EntityViewDefine entityViewDefine, NameValueSet masterKey)
        {
            // As the name says, FilterRowByAuthority is set to false here.
            IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);
            // The caller's master keys are used as given, the version date and css loading keep
            // the query defaults, and the query runs at once with ExecuteReader.
            entityQuery.MasterKeys = masterKey;
            entityQuery.LoadMode = EntityLoadMode.FilterRow;
            entityQuery.FilterRowByAuthority = false;
            entityQuery.EntityView = entityViewDefine;
            return entityQuery.ExecuteReader(context);
        }

        /// <summary>
        /// 判断部门实体表是否支持时点版本
        /// </summary>
        /// <returns></returns>
        public static bool IsDWSupportDatedVersion()
        {
            // Looks up the table coded DW; a missing table counts as not supporting dated
            // versions.
            var define = DataDefinitionsManagerFactory.NewInstance();
            var runtimeController = define.GetRuntimeController();
            var dwTableDefine = runtimeController.QueryTableDefineByCode("DW");
            return dwTableDefine != null && dwTableDefine.SupportDatedVersion;
        }

        /// <summary>
        /// 保存工作事项实体
        /// </summary>
        /// <param name="context"></param>
        /// <param name="fieldsValue">key值是字段编码，value是字段值</param>
        /// <param name="queryVersionDate"></param>
        /// <param name="isNew"></param>
        /// <param name="entityKeyData"></param>
        /// <returns></returns>
        public static IDataRow SaveEntityRow(IContext context, int entityViewId, String[][] fieldsValue,
            DateTime queryVersionDate, bool isNew, String entityKeyData)
        {
            // Logic checks are not skipped, and authority is set for new rows through the next
            // overload.
            return SaveEntityRow(context, entityViewId, fieldsValue, queryVersionDate, isNew, entityKeyData, false);
        }

        /// <summary>
        /// 保存实体表的一条记录
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entityViewId"></param>
        /// <param name="fieldsValue">key值是字段编码，value是字段值</param>
        /// <param name="queryVersionDate"></param>
        /// <param name="isNew"></param>
        /// <param name="entityKeyData"></param>
        /// <param name="ignoreLogicCheck"></param>
        /// <returns></returns>
        public static IDataRow SaveEntityRow(IContext context, int entityViewId, String[][] fieldsValue,
            DateTime queryVersionDate, bool isNew, String entityKeyData, bool ignoreLogicCheck)
        {
            // setAuthority is true, so a newly created row gets the creating user's data
            // authority.
            return SaveEntityRow(context, entityViewId, fieldsValue, queryVersionDate, isNew, entityKeyData, ignoreLogicCheck, true);
        }

        /// <summary>
        /// 保存实体表的一条记录
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entityViewId"></param>
        /// <param name="fieldsValue">key值是字段编码，value是字段值</param>
        /// <param name="queryVersionDate"></param>
        /// <param name="isNew"></param>
        /// <param name="entityKeyData"></param>
        /// <param name="ignoreLogicCheck"></param>
        /// <param name="setAuthority">在非xml管理模式下部门默认把创建人设置为一级，二级是层级总控人</param>
        /// <returns></returns>
        public static IDataRow SaveEntityRow(IContext context, int entityViewId, String[][] fieldsValue,
            DateTime queryVersionDate, bool isNew, String entityKeyData, bool ignoreLogicCheck, bool setAuthority)
        {
            // Loads the whole view at the given version date with all columns and with
            // FilterRowByAuthority turned off after NewEntityQuery had set it on, so finding the
            // row does not depend on the user's row filter.
            EntityViewDefine entityViewDefine = GetEntityViewDefine(entityViewId);
            IEntityQuery entityQuery = EntityUtil.NewEntityQuery(context, entityViewDefine, queryVersionDate);
            entityQuery.FilterRowByAuthority = false;
            AddAllFields(entityQuery, false);
            IEntityTable entityTable;
            ICollection<FieldDefine> fieldDefines = EntityUtil.GetAllFieldsInTable(entityViewDefine.TableID);
            entityTable = entityQuery.ExecuteQuery(context);

            IDataRow row;
            // A new row comes from NewEmptyRow(true), and an existing one is found by key. For an
            // edit the key must match a loaded row, because row is written to below.
            if (isNew)
            {
                row = entityTable.NewEmptyRow(true);
            }
            else
            {
                row = entityTable.FindByEntityKey(entityKeyData);
            }
            // Changes are stamped with the query version date, and the parent-existence check
            // follows the EntityTreeSystemOption setting.
            entityTable.UpdateVersion = queryVersionDate;
            entityTable.CheckParentExists = EntityTreeSystemOption.CheckParentExists;
            // Each entry of fieldsValue is a pair of field code and value as text. A code with no
            // field in the table is skipped, and otherwise the first matching field gets the
            // value. For {{"MC","A"},{"XX","1"}} with no XX field, only MC is set.
            for (int i = 0; i < fieldsValue.Length; i++)
            {
                string fieldCode = fieldsValue[i][0];
                String updateValue = fieldsValue[i][1];
                var enumerable = fieldDefines.Where(f => f.Code == fieldCode);
                if (enumerable.Count() > 0)
                {
                    FieldDefine fieldDefine = enumerable.ElementAt(0);
                    FieldDefineHelper.SetValue(row, entityTable.EntityTableDefine, fieldDefine, updateValue, queryVersionDate, isNew, context);
                }
            }
            // The row is validated before the table commits, and both steps honour
            // ignoreLogicCheck.
            row.ValidateAll(ignoreLogicCheck);
            entityTable.CommitChanges(ignoreLogicCheck, false);
            // Data authority is set only for newly created rows, and only when setAuthority is
            // true; edits never change authority.
            if (isNew)
            {
                if (setAuthority)
                {
                    //设置工作区实体表行的操作权限
                    SetEntityTableDataAuthority(context, entityViewDefine, entityTable.DataAreaCode, row.EntityKeyData);
                }
            }
            // Runs after every save, new or edited, so the static trees of views whose tables
            // refer to this table's key are dropped from the cache.
            ResetStaticEntityTreeCache(entityTable.EntityTableDefine.ID);
            return row;
        }

        public static void SetEntityTableDataAuthority(IContext context, EntityViewDefine entityView, string dataAreaCode, String entityKeyData)
        {
            // Nothing happens when the view and data area have no resource category. Otherwise the
            // current user is linked to the entity if the actor manager reports an iNode link for
            // that user and no user-entity link exists yet. Next, the owner control string is
            // forced for the user on that entity, and the user's authority ticket for the category
            // code is reset.
            ResourceCategory rc = DataAuthority.GetTableResource(entityView, dataAreaCode);
            if (rc != null)
            {
                if (Default.ActorManager.existLink(Context.GetRolContext(context).UserID, ActorItermediateType.iNode))
                {
                    // The existence check stops a second call for the same user and entity from
                    // inserting the link again.
                    if (!Default.UserEntityLinkManager.ExistLink(Context.GetRolContext(context).UserID, entityKeyData))
                        Default.UserEntityLinkManager.InsertUserLink(Context.GetRolContext(context).UserID, entityKeyData);
                }
                rc.ControlStringManager.forceControlString(Context.GetRolContext(context).UserID, entityKeyData, rc.OperationSet.GetOwnerControlString());
                Context.GetRolContext(context).ResetAuthorityTicket(rc.Code);
            }
        }

        /// <summary>
        /// 重置界面实体树相关的缓存
        /// </summary>
        /// <param name="tableId"></param>
        public static void ResetStaticEntityTreeCache(int tableId)
        {
            var define = DataDefinitionsManagerFactory.NewInstance();
            var runtimeController = define.GetRuntimeController();
            TableDefine tableDefine = runtimeController.QueryTableDefine(tableId);
            // Only BizEntityList and BizEntityTree tables are handled; for any other kind the
            // method returns without clearing anything.
            if (tableDefine.Kind == TableKind.BizEntityList || tableDefine.Kind == TableKind.BizEntityTree)
            {
                // Takes the first business key field that is not MASTER_KEY_REFER as the key that
                // other tables refer to. A value of -1 means no such field was found, and nothing
                // is cleared.
                int keyId = -1;
                foreach (int bizKeyFieldID in tableDefine.BizKeyFieldsID)
                {
                    FieldDefine f = runtimeController.QueryFieldDefine(bizKeyFieldID);
                    if (f.ValueType != FieldValueType.MASTER_KEY_REFER)
                    {
                        keyId = bizKeyFieldID;
                        break;
                    }
                }
                if (keyId != -1)
                {
                    List<int> cachedIds = new List<int>();
                    ICollection<TableDefine> allTables = runtimeController.GetAllTableDefine();
                    // Collects every view of each other entity table that has a business key field
                    // referring to that key. If the key field id is 40 and table T has a key field
                    // referring to 40, all of T's view ids are added.
                    foreach (TableDefine td in allTables)
                    {
                        //查找那些表参照了tableid对应的实体表主键
                        if (td.ID != tableDefine.ID && (td.Kind == TableKind.BizEntityList || td.Kind == TableKind.BizEntityTree))
                        {
                            foreach (int bizKeyFieldID in td.BizKeyFieldsID)
                            {
                                FieldDefine f = runtimeController.QueryFieldDefine(bizKeyFieldID);
                                if (f.ReferField == keyId)
                                {
                                    cachedIds.AddRange(GetEntityViewDefinesByTableId(td.ID)
                                        .Select(t => t.ID));
                                }
                            }
                        }
                    }

                    // Cache entries are deleted by a keyword equal to the view id written as a
                    // string; the saved table's own views are not in this list.
                    foreach (int id in cachedIds)
                    {
                        StaticTreeCacheManager.DelStaticTreeCacheByKeyWord(id.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// 判断用户是否有权访问实体视图
        /// </summary>
        /// <param name="operatorKey"></param>
        /// <param name="entityView"></param>
        /// <returns></returns>
        public static bool EntityViewCanAct(int operatorKey, EntityViewDefine entityView)
        {
            // Asks the EntityView judger whether the operator can act on the view's resource key,
            // passing 0 as the third argument.
            AuthorityJudger aj = Default.GetJudger("EntityView");
            bool result = aj.canAct(operatorKey, entityView.ResKey, 0);
            return result;
        }

        /// <summary>
        /// 判断用户是否有权访问实体组定义
        /// </summary>
        /// <param name="actorKey"></param>
        /// <param name="entityGroup"></param>
        /// <returns></returns>
        public static bool EntityGroupCanAct(int actorKey, EntityGroupDefine entityGroup)
        {
            // Uses the same check as EntityViewCanAct, but with the EntityGroupResc judger and the
            // group's resource key.
            AuthorityJudger aj = Default.GetJudger("EntityGroupResc");
            bool result = aj.canAct(actorKey, entityGroup.ResKey, 0);
            return result;
        }

        /// <summary>
        /// 获取实体表定义
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        public static TableDefine GetTableDefine(int tableId)
        {
            // Reads the table definition through a fresh runtime controller; the result may be
            // null for an unknown id.
            var define = DataDefinitionsManagerFactory.NewInstance();
            var runtimeController = define.GetRuntimeController();
            return runtimeController.QueryTableDefine(tableId);
        }

        public static TreeItem CreateWebTreeItem(EntityViewDefine entityViewDefine, IEntityTable entityTable, IDataRow oneentity,
            int childCount, int realChildCount, int index, int count, int taskId, string periodId, string areaCode)
        {

            // These defaults describe the root node. They are kept when oneentity is null, which
            // gives the fixed root id, root text, css entity_root, level 0, no keys and no title.
            string text = "根结点";
            string id = "$root_0AZ$";
            string entitySelectInfo = null;
            int entityViewDefId = entityViewDefine.ID;
            int tableId = entityViewDefine.TableID;
            String entityKeyData = null;
            String[] parentKeyDatas = new String[0];
            String css = "entity_root";
            String customClassName = null;
            int level = 0;

            int rtType = 0;

            String rtTypeRemark = null;
            String title = null;

            // Read once, then used both for the MSD entity check and for the child-server title
            // further down.
            bool isMultiStageDeployEnabled = MSDManagerFactory.GetDataManageInstance().AllowMultiStageDeploy;
            if (oneentity != null)
            {
                // The node id is the entity key, while the row key is stored separately in
                // EntityData.
                id = oneentity.EntityKeyData;
                entitySelectInfo = oneentity.EntitySelectInfo;
                entityKeyData = oneentity.RowKeyData;
                parentKeyDatas = entityTable.GetParentsEntityKeyDataPath(oneentity);
                if (parentKeyDatas != null)
                {
                    // The level is the number of ancestors plus one, so a row with two ancestors
                    // is level 3. When the parent path is null the level stays 0 and the MSD check
                    // is skipped, leaving rtType 0.
                    level = parentKeyDatas.Length + 1;
                    if (isMultiStageDeployEnabled)
                    {
                        //这里先判断是否是多级部署的实体
                        //如何判断当前实体是多级部署的实体呢?
                        //1.是一个要判断是否是实体表，如果不是实体表直接返回默认状态；如果是实体表，继续
                        //2.第二判断其保存的上级实体
                        MSDManagerFactory.GetDataManageInstance().MSDDataUploadManager.IsMsdEntity(parentKeyDatas,
                            oneentity.EntityKeyData,
                            out rtType, out rtTypeRemark);
                    }
                }
                // Only BizEntityList rows get a css class, made from the row's EntityCss: an
                // EntityCss of red gives entity_red. Rows of other kinds leave css null.
                css = null;
                if (entityTable.EntityTableDefine.Kind == TableKind.BizEntityList)
                {
                    css = "entity_" + oneentity.EntityCss;

                    try
                    {
                        // The state is looked up only for a positive task id, trying the approval
                        // status mapping first and falling back to the current upload state.
                        // NotUploaded adds no class, and any other state becomes uploadstate_ plus
                        // its integer value. Any exception here is swallowed, which leaves
                        // customClassName null.
                        if (taskId > 0)
                        {
                            RolDataState stateCode;
                            bool hasResult = FinalAccountsHelper.TryGetApprovalStatusToEntityColorStatus(taskId, periodId, areaCode, oneentity.EntityKeyData, out stateCode);
                            if (!hasResult)
                                stateCode = DataUploadManager.Instance.GetCurrentState(taskId, periodId, areaCode, oneentity.EntityKeyData);
                            if (stateCode != RolDataState.NotUploaded)
                                customClassName = "uploadstate_"+(int)stateCode;
                        }
                    }
                    catch (Exception) { }
                }
                // Nodes that IsChildServer reports for rtType get a ◆ prefix on their text. Their
                // title gets a line with the last upward data sync time, but only when both the
                // task id and the period are known.
                if (isMultiStageDeployEnabled &&
                    MSDManagerFactory.GetDataManageInstance().MSDDataUploadManager.IsChildServer(rtType))
                {
                    string strKeyInfo;
                    if (taskId > 0 && !string.IsNullOrEmpty(periodId))
                    {
                        var dt = MSDManagerFactory.GetDataManageInstance().SynIncRecordManager.QueryLastTime(taskId,
                            periodId, SynDirection.Up, SynchType.Data, rtTypeRemark);
                        strKeyInfo = string.Format("<br/>最近同步时间：{0}", dt.ToString("yyyy-MM-dd HH:mm:ss"));
                    }
                    else
                    {
                        strKeyInfo = string.Empty;
                    }

                    text = "◆" + oneentity.RowCaption;
                    // The child count appears as one number when childCount equals realChildCount,
                    // and as childCount/realChildCount otherwise: 3 and 5 give 3/5.
                    title = string.Format("{0}<br />第{1}级<br />子结点个数:{2}<br/>下级部署单位{3}",
                        text, level,
                        childCount == realChildCount ? childCount.ToString() : childCount + "/" + realChildCount, strKeyInfo);
                }
                else
                {
                    text = oneentity.RowCaption;
                    title = string.Format("{0}<br />第{1}级<br />子结点个数:{2}",
                        text, level,
                        childCount == realChildCount ? childCount.ToString() : childCount + "/" + realChildCount);
                }
            }

            // EntityData packs the node's view and table ids, keys, real child count, parent path,
            // position and MSD result into the string stored on the tree item.
            string entityData = new EntityData(entityViewDefId, tableId, id, entitySelectInfo, entityKeyData,
                realChildCount, parentKeyDatas, index, count, rtType, rtTypeRemark).ToString();

            // The last argument marks the node as expandable only when childCount is above 0.
            TreeItem child = new TreeItem(id, text, css, entityData, title, childCount > 0)
            {
                CustomClassName = customClassName
            };

            return child;
        }

        /// <summary>
        /// 获取当前管理模式下所有有权限的任务定义
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static IList<TaskDefine> GetAllTasks(IContext context)
        {
            IRunTimeViewCtlWithAuthority runtimeViewCtrl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            IList<TaskDefine> tasks = runtimeViewCtrl.GetAllTaskDefines();
            // Removes in place, from the list the controller returned, the tasks whose
            // MasterEntitiesID is null. i moves on only when nothing was removed, so the task that
            // shifts into slot i is still checked: for [A, B(null), C], B is removed at i=1 and C
            // is then checked at i=1.
            for (int i = 0; i < tasks.Count;)
            {
                if (tasks[i].MasterEntitiesID == null) //去掉无效的任务定义
                {
                    tasks.RemoveAt(i);
                    continue;
                }
                i++;
            }
            return tasks;
        }

        /// <summary>
        /// 获取当前管理模式下所有任务定义(不考虑权限)
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static IList<TaskDefine> GetAllTasksWithoutProfile(IContext context)
        {
            IRunTimeViewCtlWithAuthority runtimeViewCtrl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            // Unlike GetAllTasks, no task is removed from the returned list.
            return runtimeViewCtrl.GetAllTaskDefinesWithoutProfile();
        }

        /// <summary>
        /// 查询任务定义
        /// </summary>
        /// <param name="context"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static TaskDefine QueryTaskDefine(IContext context, int taskId)
        {
            IRunTimeViewCtlWithAuthority runtimeViewCtrl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            // Goes through the profile-aware lookup; QueryTaskDefineWithoutProfile is the variant
            // that skips the profile.
            return runtimeViewCtrl.QueryTaskDefine(taskId);
        }

        /// <summary>
        /// 查询任务定义(不考虑权限)
        /// </summary>
        /// <param name="context"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static TaskDefine QueryTaskDefineWithoutProfile(IContext context, int taskId)
        {
            IRunTimeViewCtlWithAuthority runtimeViewCtrl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            return runtimeViewCtrl.QueryTaskDefineWithoutProfile(taskId);
        }

        /// <summary>
        /// 获取当前管理模式下所有有权限的任务定义(无group功能)
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static IList<TaskDefine> GetAllTasksGroup(IContext context)
        {
            IRunTimeViewCtlWithAuthority runtimeViewCtrl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            // Returns the controller's list as it comes, without the null MasterEntitiesID filter
            // that GetAllTasks applies.
            return runtimeViewCtrl.GetAllTaskDefines();
        }

        /// <summary>
        /// 获取当前管理模式下所有有权限的工作区
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static IList<DataAreaDefine> GetAllActiveDataAreas(IContext context)
        {
            IRunTimDataAreaCtrlWithAuth areaCtrl = DefaultDataAccessProvider.NewRunTimeDataAreaCtlWithAuth(context);
            List<DataAreaDefine> areas = areaCtrl.GetAllActiveDataAreas();
            return areas;
        }

        /// <summary>
        /// 查找单位表里记录单位类型的字段
        /// </summary>
        /// <returns></returns>
        public static FieldDefine GetBBLXFieldDefine()
        {
            // Finds the DW table, takes its DWLX field and returns the field that DWLX refers to.
            // DW must exist and have a DWLX field, because ElementAt(0) throws on an empty
            // sequence.
            var define = DataDefinitionsManagerFactory.NewInstance();
            var runtimeController = define.GetRuntimeController();
            var dwTable = runtimeController.QueryTableDefineByCode("DW");
            var dwFields = GetAllFieldsInTable(dwTable.ID);
            var dwTypeField = dwFields.Where(t => t.Code == "DWLX").ElementAt(0);
            return GetFieldDefine(dwTypeField.ReferField);
        }

        /// <summary>
        /// 获取参照实体主键,例如三维主键语句
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="dwzdm"></param>
        /// <param name="period"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static NameValueSet GetMasterKeys(int taskId, String dwzdm, String period, IContext context)
        {
            // The first master dimension other than period gets dwzdm, and the 时期 key gets period,
            // so the set always holds two entries. The dimension set must hold at least one entry
            // for the [0] index.
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            DimensionSet dimensionSet = simpleAccess.GetMasterDimensionsExceptPeriod(taskId);
            NameValueSet masterKey = new NameValueSet();
            masterKey[dimensionSet[0]] = dwzdm;
            masterKey["时期"] = period;
            return masterKey;
        }

        /// <summary>
        /// 重置缓存
        /// </summary>
        public static void ResetCache(IContext context)
        {
            string dataAreaCode = "";
            var define = DataDefinitionsManagerFactory.NewInstance();
            var runtimeController = define.GetRuntimeController();
            runtimeController = define.GetRuntimeController();
            // Entity tables without business key fields are filtered out first, so
            // BizKeyFieldsID[0] is read only where BizKeyFieldCount is above 0.
            var tabelDefs = new List<TableDefine>(runtimeController.GetAllTableDefine());
            var entityTableTableDefs = tabelDefs.Where(n => (n.Kind == TableKind.BizEntityTree || n.Kind == TableKind.BizEntityList) && n.BizKeyFieldCount > 0).ToList();
            var referFieldIds = entityTableTableDefs.Select(n => n.BizKeyFieldsID[0]).Distinct().ToList<int>();

            Dictionary<int, List<int>> fdBizDic = new Dictionary<int, List<int>>();

            // Builds a map from each referred field id to the first key fields that refer to it.
            // If tables X and Y have first key fields 11 and 12, both referring to field 5, the
            // map holds 5 → [11, 12]. Key fields with no ReferField are left out.
            for (int i = 0; i < referFieldIds.Count; i++)
            {
                FieldDefine fdDef = runtimeController.QueryFieldDefine(referFieldIds[i]);
                if (fdDef.ReferField > 0)
                {
                    List<int> list;
                    if (fdBizDic.TryGetValue(fdDef.ReferField, out list))
                    {
                        list.Add(fdDef.ID);
                    }
                    else
                    {
                        fdBizDic[fdDef.ReferField] = new List<int> { fdDef.ID };
                    }
                }
            }
            // Starts from DW and lets call add every table reachable through refer links from DW's
            // first key field. When DW has no key fields, only DW itself is reset.
            List<int> tdIds = new List<int>();
            TableDefine dw = runtimeController.QueryTableDefineByCode("DW");
            tdIds.Add(dw.ID);
            if (dw.BizKeyFieldsID.Length > 0)
            {
                call(dw.BizKeyFieldsID[0], tdIds, tabelDefs, fdBizDic);
            }
            // Distinct removes any repeated table id before resetting, so each table's cache is
            // reset once.
            tdIds = tdIds.Distinct().ToList();
            for (int i = 0; i < tdIds.Count; i++)
            {
                // A new data assist is made for each table, and every reset uses the same
                // dataAreaCode value.
                DefaultDataAccessProvider.NewDataAssist(context).ResetEntityCache(tdIds[i], dataAreaCode);
            }
        }

        /// <summary>
        /// 重置一个table的缓存
        /// </summary>
        /// <param name="context"></param>
        /// <param name="tableId"></param>
        /// <param name="dataAreaCode"></param>
        public static void ResetOneEntityCache(IContext context, int tableId, string dataAreaCode)
        {
            DefaultDataAccessProvider.NewDataAssist(context).ResetEntityCache(tableId, dataAreaCode);
        }

        /// <summary>
        /// 重置实体缓存和实体权限
        /// </summary>
        /// <param name="context"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="entityKeyData"></param>
        public static void ResstEntityCacheAndEntityAuthority(IContext context, String dataAreaCode, String[] entityKeyData)
        {
            // Discovers the tables the same way as ResetCache, then resets each found table's
            // cache for the given data area and collects all views of those tables.
            var define = DataDefinitionsManagerFactory.NewInstance();
            var runtimeController = define.GetRuntimeController();
            runtimeController = define.GetRuntimeController();
            var tableDefines = new List<TableDefine>(runtimeController.GetAllTableDefine());
            var entityTableTableDefs = tableDefines.Where(n => (n.Kind == TableKind.BizEntityTree || n.Kind == TableKind.BizEntityList) && n.BizKeyFieldCount > 0).ToList();
            var referFieldIds = entityTableTableDefs.Select(n => n.BizKeyFieldsID[0]).Distinct().ToList<int>();

            Dictionary<int, List<int>> fdBizDic = new Dictionary<int, List<int>>();

            for (int i = 0; i < referFieldIds.Count; i++)
            {
                FieldDefine fdDef = runtimeController.QueryFieldDefine(referFieldIds[i]);
                if (fdDef.ReferField > 0)
                {
                    List<int> list;
                    if (fdBizDic.TryGetValue(fdDef.ReferField, out list))
                    {
                        list.Add(fdDef.ID);
                    }
                    else
                    {
                        fdBizDic[fdDef.ReferField] = new List<int> { fdDef.ID };
                    }
                }
            }
            List<int> tdIds = new List<int>();
            List<EntityViewDefine> viewDefines = new List<EntityViewDefine>();
            TableDefine dw = runtimeController.QueryTableDefineByCode("DW");
            tdIds.Add(dw.ID);
            if (dw.BizKeyFieldsID.Length > 0)
            {
                call(dw.BizKeyFieldsID[0], tdIds, tableDefines, fdBizDic);
            }
            tdIds = tdIds.Distinct().ToList();
            foreach (int tdid in tdIds)
            {
                DefaultDataAccessProvider.NewDataAssist(context).ResetEntityCache(tdid, dataAreaCode);

                viewDefines.AddRange(GetAllViewsByTableId(tdid).Select(entityView => entityView));
            }

            // Calls SetEntityTableDataAuthority for every pair of view and entity key, always for
            // the current user, so 3 views and 2 keys make 6 calls.
            foreach (EntityViewDefine entityView in viewDefines)
            {
                foreach (String EntityKeyData in entityKeyData)
                {
                    SetEntityTableDataAuthority(context, entityView, dataAreaCode, EntityKeyData);
                }
            }
        }

        ///<summary>
        /// 递归找出有关字段 的fieldId
        /// </summary>
        private static void call(int fieldid, List<int> tdids, ICollection<TableDefine> alltables, Dictionary<int, List<int>> fdBizDic)
        {
            // Depth-first walk: for each key field that refers to fieldid, it adds every table
            // whose business keys contain that field, then recurses from that field. With the map
            // 5 → [11] and 11 → [20], starting at 5 adds the tables keyed by 11 and then those
            // keyed by 20. The Contains check keeps tdids free of repeats as it grows.
            List<int> list;
            if (fdBizDic.TryGetValue(fieldid, out list))
            {
                IEnumerable<TableDefine> dws;
                foreach (int id in list)
                {
                    dws = alltables.Where(n => n.BizKeyFieldsID.Contains(id));
                    foreach (TableDefine dw in dws)
                    {
                        if (!tdids.Contains(dw.ID))
                        {
                            tdids.Add(dw.ID);
                        }
                    }
                    call(id, tdids, alltables, fdBizDic);
                }
            }
        }
    }
}
