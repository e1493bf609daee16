/*
 * Builds entity queries for the data-access layer from an entity view definition, and looks up the
 * view or table each query needs from the definition runtime. GetAllEntityRow resolves the task's
 * non-period view through QueryCommon and runs the query at once. The NewEntityQuery overloads
 * only configure a query and leave running it to the caller. The second overload hands period
 * views to the first one, so both paths share the same base settings. GetTableDefine throws rather
 * than returning null, so every query built here has a known table.
 */
using System;
using com.miletra.expression.common;

using CaltaFen.Nep;
using CaltaFen.Framework;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.UI.Common.DataQuery
{
    /// <summary>
    /// 实体数据查询管理类
    /// </summary>
    public class EntityQueryManager
    {
        /// <summary>
        /// 通过任务标识获取所有的任务实体数据行对象
        /// </summary>
        /// <param name="taskId">操作任务的标识</param>
        /// <param name="rolContext">执行操作的上下文</param>
        /// <param name="isFilterAuthority">是否受权限过滤限制</param>
        /// <returns></returns>
        public static IEntityTable GetAllEntityRow(int taskId, IContext rolContext, bool isFilterAuthority)
        {
            // Throws when the task is missing or the user has no right to it, so the query below
            // always has a view.
            EntityViewDefine evdefine = QueryCommon.GetEntityViewDefine(taskId, rolContext);

            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(rolContext);
            // No master keys and all version dates: the query returns every row of the view across
            // all versions, filtered only by authority when asked.
            query.LoadEntityCss = false;
            query.MasterKeys = new NameValueSet();
            query.LoadMode = EntityLoadMode.LoadCodedData;
            query.FilterRowByAuthority = isFilterAuthority;
            query.EntityView = evdefine;
            query.QueryVersionDate = TableDefine.AllVersionsDate;
            query.DefaultTaskId = taskId;

            // Unlike the NewEntityQuery overloads, this runs the query and returns the loaded
            // table.
            return query.ExecuteReader(rolContext);
        }

        /// <summary>
        /// 描述：初始化一个实体查询
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entityViewDefine"></param>
        /// <param name="QueryVersionDate"></param>
        /// <returns></returns>
        public static IEntityQuery NewEntityQuery(IContext context, EntityViewDefine entityViewDefine, DateTime QueryVersionDate)
        {
            // Looked up first, so a missing table throws before any query object is created.
            TableDefine tableDefine = GetTableDefine(entityViewDefine.TableID);
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);

            // Entity state data is loaded only for state-machine tables.
            query.LoadEntityCss = tableDefine.Kind == TableKind.StateMachine;
            query.MasterKeys = new NameValueSet();
            query.LoadMode = EntityLoadMode.LoadCodedData;
            query.FilterRowByAuthority = true;
            query.EntityView = entityViewDefine;
            query.QueryVersionDate = QueryVersionDate;
            return query;
        }

        /// <summary>
        /// 描述：初始化一个实体查询
        /// </summary>
        /// <param name="context">上下文环境</param>
        /// <param name="entityViewDefine">实体视图定义</param>
        /// <param name="periodKeyData">时期的数据</param>
        /// <param name="rowFilter">数据过滤</param>
        /// <param name="taskId">默认任务标识</param>
        /// <returns></returns>
        public static IEntityQuery NewEntityQuery(IContext context, EntityViewDefine entityViewDefine, string periodKeyData, string rowFilter, int taskId)
        {
            // A period view is not keyed by a period itself, so it takes the other path and
            // ignores periodKeyData and rowFilter.
            if (!QueryCommon.IsPeriodView(context, entityViewDefine.ID))
            {
                TableDefine tableDefine = GetTableDefine(entityViewDefine.TableID);
                IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);

                query.LoadEntityCss = tableDefine.Kind == TableKind.StateMachine;
                query.MasterKeys = new NameValueSet();
                // Limits a non-period view to the rows of the given period.
                query.MasterKeys["时期"] = periodKeyData;
                query.LoadMode = EntityLoadMode.LoadCodedData;
                query.FilterRowByAuthority = true;
                query.EntityView = entityViewDefine;
                query.RowFilter = rowFilter;
                // A taskId of zero or less falls back to the table's own task, e.g. taskId 0 on a
                // table with TaskId 12 gives 12.
                query.DefaultTaskId = taskId>0?taskId:tableDefine.TaskId;
                return query;
            }
            else
            {
                // Period views are read across all version dates, and taskId is set as given, even
                // when it is zero.
                IEntityQuery query = NewEntityQuery(context, entityViewDefine, TableDefine.DateVersionForAll);
                query.DefaultTaskId = taskId;
                return query;
            }
        }

        #region private         
        /// <summary>
        /// 描述：获取表定义
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        private static TableDefine GetTableDefine(int tableId)
        {
            // A new definitions manager is created on every call.
            IDataDefinitionsRuntimeController runCtrl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            TableDefine tableDefine = runCtrl.QueryTableDefine(tableId);
            if (tableDefine == null)
            {
                throw new NullReferenceException(string.Format("没有查找到ID为{0}的存储表", tableId));
            }
            return tableDefine;
        }
        #endregion
    }
}
