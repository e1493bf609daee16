/*
 * Works out period values and finds a task's master entity views for data input. GetCurrentPeriod
 * turns today's date and a period type number into a value through PeriodWrapper. GetNextPeriod
 * and GetPerPeriod scan a task's master views and query the rows of period-entity tables to return
 * the nearest key after or before a given key. IsPeriodEntity judges a table by whether any
 * business key field holds dates. GetEntityViewDefine and GetEntityQuery use that test to pick the
 * task's first non-period master view and build an entity query over it, optionally narrowed to
 * one period.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CaltaFen.Nep;
using CaltaFen.Nep.Extensions;

using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;

using CaltaFen.Library.Common;

using com.miletra.expression.common;
using com.miletra.period;
using CaltaFen.ROL.DataState;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 时期帮助器
    /// </summary>
    public class PeriodHelper
    {
        /// <summary>
        /// 获取当前时期
        /// </summary>
        /// <param name="type">时期类型</param>
        public static string GetCurrentPeriod(int type)
        {
            // Computes the number within the year for the given type from the current local date;
            // any type not listed keeps 1.
            DateTime date = DateTime.Now;
            int count = 1;
            switch (type)
            {
                case 1:
                    // Type 1 uses number 0, so only the year is passed on.
                    count = 0;
                    break;
                case 2:
                    // Months 1 to 6 give 1, and months 7 to 12 give 2.
                    count = date.Month <= 6 ? 1 : 2;
                    break;
                case 3:
                    // August (month 8) gives ceil(8 / 3.0) = 3.
                    count = (int)Math.Ceiling(date.Month / 3.0);
                    break;
                case 4:
                    count = date.Month;
                    break;
                case 5:
                    // Ten-day blocks of the year, for example day 45 gives ceil(45 / 10.0) = 5.
                    // Days after 360 stay in the last period, 36.
                    count = Math.Min((int)Math.Ceiling(date.DayOfYear / 10.0), 36);
                    break;
                case 6:
                    count = date.DayOfYear;
                    break;
                case 7:
                    // Day 15 gives ceil(15 / 7.0) = 3, and days 365 and 366 give 53.
                    count = (int)Math.Ceiling(date.DayOfYear / 7.0);
                    break;
            }
            // The year, type and number go to PeriodWrapper, whose ToString is the returned value.
            PeriodWrapper period = new PeriodWrapper(date.Year, type, count);
            return period.ToString();
        }

        /// <summary>
        /// 获取时期的FORMKEY下一个值
        /// </summary>
        /// <param name="taskId">任务标识</param>
        /// <param name="rolContext">上下文</param>
        /// <param name="periodKeyData">当前时期的FORMKEY值</param>
        public static string GetNextPeriod(int taskId, IContext rolContext, string periodKeyData)
        {
            // Master views are checked in task order, and the search stops at the first period
            // entity that has a later key.
            TaskDefine taskDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(taskId);
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(rolContext);
            for (int i = 0; i < taskDefine.MasterEntitiesID.Length; i++)
            {
                int masterId = taskDefine.MasterEntitiesID[i];
                EntityViewDefine entityView = GetEntityViewDefine(masterId);
                // Only views whose table the data access layer marks as a period entity are
                // searched.
                if (simpleAccess.IsPeriodEntity(entityView.TableID))
                {
                    IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(rolContext);
                    // Rows come from GetEntityTable, with no extra columns added.
                    IEntityTable entityTable = GetEntityTable(rolContext, entityView, false);
                    entityQuery.QueryVersionDate = TableDefine.DateVersionForAll;
                    entityQuery.FilterRowByAuthority = false;
                    if (entityTable != null && entityTable.Count > 0)
                    {
                        ICollection<IDataRow> datas = entityTable.GetAllRows();
                        // Keys are compared as strings and the first row after sorting is taken;
                        // for example, with keys K1, K2 and K3 and current key K2, the result is
                        // K3.
                        var result = from c in datas
                                     where c.EntityKeyData.CompareTo(periodKeyData) > 0
                                     orderby c.EntityKeyData
                                     select c;
                        if (result.Count() > 0)
                        {
                            IDataRow dr = result.ElementAt(0);
                            return dr.EntityKeyData;
                        }
                    }
                }
            }
            // Null means no period master view had a key after the given one.
            return null;
        }

        /// <summary>
        /// 获取时期的FORMKEY前一个值
        /// </summary>
        /// <param name="taskId">任务标识</param>
        /// <param name="rolContext">上下文</param>
        /// <param name="periodKeyData">当前时期的FORMKEY值</param>
        public static string GetPerPeriod(int taskId, IContext rolContext, string periodKeyData)
        {
            TaskDefine taskDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(taskId);
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(rolContext);
            for (int i = 0; i < taskDefine.MasterEntitiesID.Length; i++)
            {
                int masterId = taskDefine.MasterEntitiesID[i];
                EntityViewDefine entityView = GetEntityViewDefine(masterId);
                if (simpleAccess.IsPeriodEntity(entityView.TableID))
                {
                    IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(rolContext);
                    IEntityTable entityTable = GetEntityTable(rolContext, entityView, false);
                    entityQuery.QueryVersionDate = TableDefine.DateVersionForAll;
                    entityQuery.FilterRowByAuthority = false;
                    if (entityTable != null && entityTable.Count > 0)
                    {
                        ICollection<IDataRow> datas = entityTable.GetAllRows();
                        // Mirrors GetNextPeriod: rows with smaller keys are sorted descending, so
                        // the first is the largest key before periodKeyData. Null is returned when
                        // there is none.
                        var result = from c in datas
                                     where c.EntityKeyData.CompareTo(periodKeyData) < 0
                                     orderby c.EntityKeyData descending
                                     select c;
                        if (result.Count() > 0)
                        {
                            IDataRow dr = result.ElementAt(0);
                            return dr.EntityKeyData;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 获取主体查询结果
        /// </summary>
        public static IEntityTable GetEntityTable(IContext context, EntityViewDefine entityViewDefine, bool allColumns)
        {
            IDataDefinitionsManager mgrService = DataDefinitionsManagerFactory.NewInstance();
            IEntityQuery queryDataService = DefaultDataAccessProvider.NewEntityQuery(context);
            // Authority filtering is set to true again further down, and that later value is the
            // one in effect when the query runs.
            queryDataService.FilterRowByAuthority = false;
            queryDataService.QueryVersionDate = TableDefine.DateVersionForAll;
            // With allColumns, every field of the view's table is added as a column; otherwise no
            // columns are added here.
            if (allColumns)
            {
                IDataDefinitionsRuntimeController runtimeController = mgrService.GetRuntimeController();
                ICollection<FieldDefine> allFields = runtimeController.GetAllFieldsInTable(entityViewDefine.TableID);
                foreach (FieldDefine field in allFields)
                {
                    queryDataService.AddColumn(field);
                }
            }
            // No master keys are set, so the query is not narrowed to one key; rows are loaded in
            // tree mode for all version dates.
            queryDataService.MasterKeys = new NameValueSet();
            queryDataService.LoadMode = EntityLoadMode.Tree;
            queryDataService.FilterRowByAuthority = true;
            queryDataService.EntityView = entityViewDefine;
            IEntityTable data = queryDataService.ExecuteQuery(context);
            return data;
        }

        /// <summary>
        /// 获取主体视图
        /// </summary>
        /// <param name="viewId">视图标识</param>
        public static EntityViewDefine GetEntityViewDefine(int viewId)
        {
            IDataDefinitionsManager mgrService = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController entityControl = mgrService.GetEntityViewRuntimeController();
            EntityViewDefine entityView = entityControl.QueryEntityView(viewId);
            return entityView;
        }

        /// <summary>
        /// 检测是否时期实体
        /// </summary>
        /// <param name="tableID">数据表标识</param>
        public static bool IsPeriodEntity(int tableID)
        {
            bool result = false;

            // An exception makes the table count as not a period entity, because result becomes
            // true only just before the loop is left.
            try
            {
                IDataDefinitionsManager mgrService = DataDefinitionsManagerFactory.NewInstance();
                IDataDefinitionsDesignController designController = mgrService.GetDesignTimeController();
                TableDefine table = designController.QueryTableDefine(tableID);
                int[] bizKeys = table.BizKeyFieldsID;
                FieldDefine bizKeyField;
                // A table is a period entity when any one of its business key fields has the Date
                // value type; a table with no business keys is not.
                foreach (int bizKey in bizKeys)
                {
                    bizKeyField = designController.QueryFieldDefine(bizKey);
                    if (bizKeyField.ValueType == FieldValueType.Date)
                    {
                        result = true;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                return result;
            }

            return result;
        }

        public static IEntityQuery GetEntityQuery(TaskDefine task, string period, IContext context)
        {
            IDataDefinitionsRuntimeController dataDefineRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            // The first non-period master view drives the query; if there is none, no query can be
            // built and null is returned.
            EntityViewDefine masterEntityView = GetEntityViewDefine(task);
            if (masterEntityView == null)
            {
                return null;
            }
            TableDefine masterTable = dataDefineRuntimeController.QueryTableDefine(masterEntityView.TableID);

            IEntityQuery queryEntity = DefaultDataAccessProvider.NewEntityQuery(context);
            queryEntity.LoadMode = EntityLoadMode.Tree;
            queryEntity.FilterRowByAuthority = true;
            queryEntity.EntityView = masterEntityView;
            // A task id of 0 or below falls back to the task id stored on the master table.
            queryEntity.DefaultTaskId = task.ID > 0 ? task.ID : masterTable.TaskId;

            // A non-empty period fixes the master key named 时期 to that value; a null or empty
            // period instead asks for all versions.
            if (!string.IsNullOrEmpty(period))
            {
                queryEntity.MasterKeys = new NameValueSet();
                queryEntity.MasterKeys["时期"] = period;
            }
            else
            {
                queryEntity.QueryVersionDate = TableDefine.AllVersionsDate;
            }

            return queryEntity;
        }

        /// <summary> 获得任务定义的主体视图 </summary>
        public static EntityViewDefine GetEntityViewDefine(TaskDefine taskDefine)
        {
            // pid keeps the id of the first master view whose table is not a period entity, and
            // that view is returned. The result is null while pid stays 0, for example when every
            // master table is a period entity or the id list is empty.
            int[] masterEntityIds = taskDefine.MasterEntitiesID;
            int pid = 0;
            IDataDefinitionsManager mgrService = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController entityControl = mgrService.GetEntityViewRuntimeController();
            EntityViewDefine masterEntityView = null;
            for (int i = 0; i < masterEntityIds.Length; i++)
            {
                masterEntityView = entityControl.QueryEntityView(masterEntityIds[i]);
                if (!IsPeriodEntity(masterEntityView.TableID))
                {
                    pid = masterEntityIds[i];
                    break;
                }
            }
            if (pid == 0)
            {
                return null;
            }
            return masterEntityView;
        }
    }
}
