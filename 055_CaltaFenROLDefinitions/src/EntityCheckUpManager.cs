/*
 * Handles the runtime side of entity check-up. The check-up condition for a task is built from the
 * "EntityCheck" section of that task's extension JSON and cached by task id in a static dictionary
 * that all instances share. The cached condition goes to a lazily created record DAO, which runs
 * the current or history check-up and returns records grouped by check type. The analysis step
 * sorts those records into buckets keyed by the rows of two configured views, with "-1" catching
 * empty or unmatched codes. SaveToFMDM writes results back into editable current-year or
 * previous-year tables. Every cached lookup first goes through QueryConditionByTask, and
 * EntityCheckUp clears the whole cache before each run.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 单位核查的运行时控制器
    /// </summary>
    public class EntityCheckUpRuntimeManager : IEntityCheckUpRuntimeController
    {
        /// <summary>
        /// Created on first use by InitRecordDao, and every record and check-up call goes through
        /// that method; this DAO belongs to one instance, while the condition cache is static and
        /// shared.
        /// </summary>
        private IEntityCheckUpRecordDao _recordDao = null;

        /// <summary>
        /// 核查条件的缓存
        /// </summary>
        private static IDictionary<int, EntityCheckUpCondition> _checkUpConditionCache = null;
              
        /// <summary>
        /// 延时初始化数据操作类
        /// </summary>
        /// <returns></returns>
        private IEntityCheckUpRecordDao InitRecordDao()
        {
            // Later calls reuse the same DAO, so each manager instance builds at most one.
            if (_recordDao == null)
            {
                _recordDao = new EntityCheckUpRecordDao(ParamType.Runtime);
            }
            return _recordDao;
        }

        #region 记录操作

        /// <summary>
        /// 保存核查记录
        /// </summary>
        /// <param name="record">核查记录</param>
        /// <returns></returns>
        public bool Save(EntityCheckUpRecord[] record)
        {
            // The whole batch goes to the DAO in one call, and the result is whatever the DAO
            // reports.
            IEntityCheckUpRecordDao recordDao = InitRecordDao();
            return recordDao.Save(record);
        }

        /// <summary>
        /// 保存核查记录
        /// </summary>
        /// <param name="record">核查记录</param>
        /// <returns></returns>
        public bool Save(EntityCheckUpRecord record)
        {
            // The single record goes to the same DAO as the batch overloads.
            IEntityCheckUpRecordDao recordDao = InitRecordDao();
            return recordDao.Save(record);
        }

        /// <summary>
        /// 将核查记录至覆盖至数据库
        /// </summary>
        /// <param name="records">核查记录</param>
        /// <returns></returns>
        public bool SaveToFMDM(int taskId, EntityCheckUpRecord[] records, IContext context)
        {
            // Resolves the condition from the cache, or builds it on first use for this task; the
            // two views and the checked-task id used below all come from it.
            EntityCheckUpCondition condition = QueryConditionByTask(taskId,context);
            EntityViewDefine entityView = null;     //核查表视图
            EntityViewDefine lastYEntityView = null;     //核查表视图
            entityView = condition.CurrentEntityView;
            lastYEntityView = condition.LastYEntityView;
            // Both tables are opened editable (isEdit true), so GetEntityTable runs ExecuteQuery
            // and the rows accept SetValue and CommitChanges; the current table is bound to this
            // task and the previous-year table to condition.CheckTask.
            using (IEntityTable entityTable = GetEntityTable(context, entityView, "", condition.TaskId, true))
            {
                using (IEntityTable lastYentityTable = GetEntityTable(context, lastYEntityView, "", condition.CheckTask, true))
                {
                    // These flags record which tables received changes, so only those tables are
                    // committed after the loop; with an empty records array neither flag is set
                    // and nothing is committed.
                    bool isCurrent = false;
                    bool isLastYear = false;
                    foreach (EntityCheckUpRecord record in records)
                    {
                        IDataRow dataRow = null;

                        // Decrease records belong to the previous-year table and every other check
                        // type to the current one, the same split the single-record overload uses.
                        if (record.Key.CheckType == EntityCheckUpType.Decrease)
                        {
                            isLastYear = true;
                            // Rows are located by their entity key, taken from the record's DWZDM
                            // value.
                            dataRow = lastYentityTable.FindByEntityKey(record.Key.DWZDM);
                        }
                        else
                        {
                            isCurrent = true;
                            dataRow = entityTable.FindByEntityKey(record.Key.DWZDM);
                        }
                        // Both writes use fields resolved against the current-year table in
                        // QueryConditionByTask, and the record's ZJYS value is written into the
                        // XBYS field.
                        dataRow.SetValue(condition.PublicOption.SNDM, record.CheckUpData.SNDM);
                        dataRow.SetValue(condition.PublicOption.XBYS, record.CheckUpData.ZJYS);
                        // Row validation runs with its argument set to true before the commit
                        // below.
                        dataRow.ValidateAll(true);
                    }
                    // Each table is committed once after all rows are set, not once per record.
                    if (isLastYear)
                    {
                        lastYentityTable.CommitChanges(true, false);
                    }
                    if (isCurrent)
                    {
                        entityTable.CommitChanges(true, false);
                    }
                }
            }
            // Returns true once the loop completes; the results of the CommitChanges calls are not
            // inspected here, unlike the single-record overload.
            return true;
            
        }

        /// <summary>
        /// 将核查记录至覆盖至数据库
        /// </summary>
        /// <param name="record">核查记录</param>
        /// <returns></returns>
        public bool SaveToFMDM(EntityCheckUpRecord record, IContext context)
        {
            // The task id comes from the record key, so the caller does not pass one.
            EntityCheckUpCondition condition = QueryConditionByTask(record.Key.TaskId, context);
            EntityViewDefine entityView = null;     //核查表视图
            IEntityTable entityTable = null;
            //调入为核查表，调出始核查表的上一年度
            if (record.Key.CheckType == EntityCheckUpType.Decrease)
            {
                entityView = condition.LastYEntityView;
            }
            else
            {
                entityView = condition.CurrentEntityView;
            }
            // Holds the CommitChanges result, which this overload returns.
            bool re = false;
            // The table is opened under the task that owns the view: the checked task for the
            // previous-year one.
            using (entityTable = GetEntityTable(context, entityView, "", record.Key.CheckType == EntityCheckUpType.Decrease ? condition.CheckTask : condition.TaskId, true))
            {
                IDataRow dataRow = null;
                // The row is found by the record's DWZDM entity key, as in the batch overload.
                dataRow = entityTable.FindByEntityKey(record.Key.DWZDM);
                // Only the SNDM and XBYS fields change; XBYS receives the record's ZJYS value.
                dataRow.SetValue(condition.PublicOption.SNDM, record.CheckUpData.SNDM);
                dataRow.SetValue(condition.PublicOption.XBYS, record.CheckUpData.ZJYS);
                dataRow.ValidateAll(true);
                // A single commit with the same flags as the batch overload, and its result
                // becomes the return value.
                re = entityTable.CommitChanges(true, false);                
            }
            return re;
        }

        /// <summary>
        /// 保存核查记录
        /// </summary>
        /// <param name="record">核查记录</param>
        /// <returns></returns>
        public bool Save(EntityCheckUpDecrease[] record)
        {
            // The decrease-record batch goes to the same DAO as the other Save overloads.
            IEntityCheckUpRecordDao recordDao = InitRecordDao();
            return recordDao.Save(record);
        }

        /// <summary>
        /// 获得所有核查记录
        /// </summary>
        /// <param name="taskid">任务代码</param>
        /// <returns></returns>
        public IDictionary<string, EntityCheckUpDecrease> QueryAllRecordByTask(int taskid, string period)
        {
            // Delegates to the lazily created DAO and returns its dictionary unchanged.
            IEntityCheckUpRecordDao recordDao = InitRecordDao();
            return recordDao.QueryAllRecordByTask(taskid, null);
        }

        #endregion

        #region 排除结果操作

        /// <summary>
        /// 关系户户主核查
        /// </summary>
        /// <param name="taskid">任务代码</param>
        /// <param name="scop">数据范围</param>
        /// <param name="context">数据上下文</param>
        /// <returns></returns>
        public IDictionary<int, IDictionary<string, EntityCheckUpRecord>> EntityCheckUp(int taskid, string scop, IContext context)
        {
            // Replacing the static cache with an empty dictionary forces QueryConditionByTask to
            // rebuild this task's condition from the current task definition, and it also drops
            // the cached conditions of every other task.
            _checkUpConditionCache = new Dictionary<int, EntityCheckUpCondition>();
            EntityCheckUpCondition condition = QueryConditionByTask(taskid, context);
            
            // Null means the task, its extension JSON, its EntityCheck section or the checked task
            // could not be found; nothing was cached then, so this check stops the cache indexer
            // below from failing.
            if(condition == null)
                throw new EntityCheckUpConditionException();

            IEntityCheckUpRecordDao recordDao = InitRecordDao();
            // The false flag selects the current check-up, and EntityCheckUpHistory passes true.
            // The result maps each check type, as an int, to records keyed by string, the shape
            // the analysis reads.
            return  recordDao.EntityCheckUp(_checkUpConditionCache[taskid], scop, false, context);
        }

        /// <summary>
        /// 关系户户主核查
        /// </summary>
        /// <param name="taskid">任务代码</param>
        /// <param name="scop">数据范围</param>
        /// <param name="context">数据上下文</param>
        /// <returns></returns>
        public IDictionary<int, IDictionary<string, EntityCheckUpRecord>> EntityCheckUpHistory(int taskid, string scop, IContext context)
        {
            // Unlike EntityCheckUp, this keeps the cache and builds the condition only on a miss,
            // so a condition loaded earlier is reused.
            if (_checkUpConditionCache == null || !_checkUpConditionCache.ContainsKey(taskid))
            {
                if (_checkUpConditionCache == null)
                { _checkUpConditionCache = new Dictionary<int, EntityCheckUpCondition>(); }
                EntityCheckUpCondition condition = QueryConditionByTask(taskid, context);

                // Once this block passes, the cache is known to hold taskid, so the indexer below
                // cannot miss.
                if (condition == null)
                    throw new EntityCheckUpConditionException();
            }
            
            IEntityCheckUpRecordDao recordDao = InitRecordDao();
            // The true flag asks the DAO for the history check-up with the same condition.
            return recordDao.EntityCheckUp(_checkUpConditionCache[taskid], scop, true, context);
        }
        #endregion

        /// <summary>
        /// 核查分析
        /// </summary>
        /// <param name="taskId">任务代码</param>
        /// <param name="period">日期</param>
        /// <param name="scop">数据域</param>
        /// <param name="record">核查记录</param>
        /// <returns></returns>
        public EntityCheckUpAnalysis AnalysisEntityCheckUpRecord(int taskId , string period , string scop
                                , IDictionary<int, IDictionary<string, EntityCheckUpRecord>> record, IContext context)
        {
            // Makes sure the condition is cached, using the same pattern as EntityCheckUpHistory,
            // and throws EntityCheckUpConditionException if it cannot be built.
            if (_checkUpConditionCache == null || !_checkUpConditionCache.ContainsKey(taskId))
            {
                if (_checkUpConditionCache == null)
                { 
                    _checkUpConditionCache = new Dictionary<int, EntityCheckUpCondition>(); 
                }
                EntityCheckUpCondition condition = QueryConditionByTask(taskId, context);

                if (condition == null)
                    throw new EntityCheckUpConditionException();   
            }
            // The analysis works from the cached condition, so the tables it reads are opened with
            // that condition's TaskId and Period.
            return AnalysisEntityCheckUpRecord(scop, record, _checkUpConditionCache[taskId], context);
        }

        #region 注册框中的实有户数和实有人口数

        /// <summary>
        /// 获得任务中单位得当前数
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="period">日期</param>
        /// <param name="context">应用上下文</param>
        /// <returns>当前数，key 单位代码，Value 当前数</returns>
        public IDictionary<int, string> GetJsyyEntitys(int taskId, string period, IContext context)
        {
            // Makes sure the task's condition is cached before its JSYY view is read.
            if (_checkUpConditionCache == null || !_checkUpConditionCache.ContainsKey(taskId))
            {
                if (_checkUpConditionCache == null)
                { _checkUpConditionCache = new Dictionary<int, EntityCheckUpCondition>(); }
                EntityCheckUpCondition condition = QueryConditionByTask(taskId, context);

                if (condition == null)
                    throw new EntityCheckUpConditionException();
            }
            IDictionary<int,string> re = new Dictionary<int,string>();
            // Opens the JSYY view read-only (isEdit false, so ExecuteReader) under this task.
            using (IEntityTable entityTable = GetEntityTable(context, _checkUpConditionCache[taskId].PublicOption.JSYYEntityView, period, taskId, false))
            {
                IList<IDataRow> dataRows = entityTable.GetAllRows();
                int dwId;
                foreach (IDataRow dataRow in dataRows)
                {
                    // The entity key must be an integer string: for example, "12" becomes 12, and
                    // a non-numeric key makes int.Parse throw FormatException.
                    dwId = int.Parse(dataRow.EntityKeyData);
                    // If two rows share a key, the first row's caption is kept and later rows are
                    // skipped.
                    if (!re.ContainsKey(dwId))
                    {
                        re.Add(dwId, dataRow.RowCaption);
                    }
                    
                }
            }
            return re;
        }

        /// <summary>
        /// 获得任务注册文件的视图
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="period">日期</param>
        /// <param name="context">应用上下文</param>
        /// <returns>视图</returns>
        public EntityViewDefine GetJsyyEntityView(int taskId, string period, IContext context)
        {
            // Uses the same cache-or-build check as the other public lookups.
            if (_checkUpConditionCache == null || !_checkUpConditionCache.ContainsKey(taskId))
            {
                if (_checkUpConditionCache == null)
                { _checkUpConditionCache = new Dictionary<int, EntityCheckUpCondition>(); }
                EntityCheckUpCondition condition = QueryConditionByTask(taskId, context);

                if (condition == null)
                    throw new EntityCheckUpConditionException();
            }
            // This view was resolved from the JSYS_VIEW id in the task's extension JSON.
            return _checkUpConditionCache[taskId].PublicOption.JSYYEntityView;           
        }

        /// <summary>
        /// 获得清查文件的视图
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="period">日期</param>
        /// <param name="context">应用上下文</param>
        /// <returns>视图</returns>
        public EntityViewDefine GetXbyyEntityView(int taskId, string period, IContext context)
        {
            if (_checkUpConditionCache == null || !_checkUpConditionCache.ContainsKey(taskId))
            {
                if (_checkUpConditionCache == null)
                { _checkUpConditionCache = new Dictionary<int, EntityCheckUpCondition>(); }
                EntityCheckUpCondition condition = QueryConditionByTask(taskId, context);

                if (condition == null)
                    throw new EntityCheckUpConditionException();
            }
            // This view was resolved from the XBYS_VIEW id in the task's extension JSON.
            return _checkUpConditionCache[taskId].PublicOption.XBYSEntityView;
        }
        #endregion
                
        #region 分析 


        /// <summary>
        /// 分析核查记录
        /// </summary>
        /// <param name="scop">数据范围</param>
        /// <param name="record">核查记录</param>
        /// <returns></returns>
        private EntityCheckUpAnalysis AnalysisEntityCheckUpRecord(string scop
                                            , IDictionary<int, IDictionary<string, EntityCheckUpRecord>> record
                                            , EntityCheckUpCondition condition, IContext context)
        {
            // InitAnalysis creates an empty bucket for each row key of the two configured views
            // plus a "-1" bucket, so every lookup below finds either a matching bucket or "-1".
            EntityCheckUpAnalysis eAnalysis = InitAnalysis(condition, context);
            IDictionary<string, EntityCheckUpRecord> increase = null;
            IDictionary<string, EntityCheckUpRecord> decrease = null;
            // The record dictionary is keyed by the int value of EntityCheckUpType; a missing type
            // leaves its variable null, and that section is skipped.
            record.TryGetValue((int)EntityCheckUpType.Increase, out increase);
            record.TryGetValue((int)EntityCheckUpType.Decrease, out decrease);
            IDictionary<string, EntityCheckUpRecord> current = null;
            record.TryGetValue((int)EntityCheckUpType.Invariant, out current);

            /**
             * 记录当前和上一年度实有人口数和实实有户数
             */
            if (current != null)
            {
                // Both counts are read from the "-1" entry of the Invariant records; if that entry
                // is absent, the indexer throws KeyNotFoundException.
                eAnalysis.CurrentYCount = current["-1"].CurrentEntityCount;
                eAnalysis.LastYCount = current["-1"].LastEntityCount;
            }

            string zjyy;
            List<EntityCheckUpRecord> recordList;
            //分析调入记录
            if (increase != null)
            {
                // IncreaseCount counts every increase record, including those that end up in the
                // "-1" bucket.
                eAnalysis.IncreaseCount = increase.Count;
                
                foreach (EntityCheckUpRecord value in increase.Values)
                {
                    zjyy = value.CheckUpData.ZJYS;
                    // A null or empty ZJYS code cannot match a bucket, so the record goes to "-1".
                    if (String.IsNullOrEmpty(zjyy))
                    {
                        eAnalysis.Increase["-1"].Add(value);
                    }
                    else
                    {
                        recordList = null;
                        eAnalysis.Increase.TryGetValue(zjyy, out recordList);
                        // A code with no bucket, or the code "0", goes to "-1". For example, with
                        // buckets "1", "2" and "-1", ZJYS "2" lands in Increase["2"], while "7"
                        // and "0" both land in Increase["-1"].
                        if (recordList == null || zjyy == "0")
                        {
                            eAnalysis.Increase["-1"].Add(value);
                        }
                        else
                        {
                            eAnalysis.Increase[zjyy].Add(value); 
                        }
                    }
                }
            }

            //分析调出记录
            if (decrease != null)
            {
                // DecreaseCount likewise counts all decrease records, whichever bucket each one
                // ends up in.
                eAnalysis.DecreaseCount = decrease.Count;
                
                foreach (EntityCheckUpRecord value in decrease.Values)
                {
                    zjyy = value.CheckUpData.ZJYS;
                    if (String.IsNullOrEmpty(zjyy))
                    {
                        eAnalysis.Decrease["-1"].Add(value);
                    }
                    else
                    {
                        recordList = null;
                        eAnalysis.Decrease.TryGetValue(zjyy, out recordList);
                        // Unlike the increase pass, "0" gets no special case here: it goes to its
                        // own bucket when the JSYY view has a row keyed "0", and otherwise to
                        // "-1".
                        if (recordList == null)
                        {
                            eAnalysis.Decrease["-1"].Add(value);
                        }
                        else
                        {
                            eAnalysis.Decrease[zjyy].Add(value);
                        }
                    }
                }
            }

            return eAnalysis;
        }
                
        /// <summary>
        /// 初始化分析类
        /// </summary>
        /// <returns></returns>
        private EntityCheckUpAnalysis InitAnalysis(EntityCheckUpCondition condition, IContext context)
        {
            // Builds the empty bucket dictionaries that the private analysis method fills.
            EntityCheckUpAnalysis analysis = new EntityCheckUpAnalysis();
            /*---------------------------调入分析--------------------------*/
            analysis.Increase = new Dictionary<string, List<EntityCheckUpRecord>>();
            string key;
            // Increase buckets are keyed by the entity keys of the XBYS view rows, read-only,
            // under the condition's task and Period.
            using (IEntityTable entityTable = GetEntityTable(context, condition.PublicOption.XBYSEntityView,condition.Period,condition.TaskId, false))
            {
                IList<IDataRow> dataRows = entityTable.GetAllRows();
                foreach (IDataRow dataRow in dataRows)
                {
                    key = dataRow.EntityKeyData;
                    // Several rows with the same key share one bucket.
                    if (!analysis.Increase.ContainsKey(key))
                    {
                        analysis.Increase.Add(key, new List<EntityCheckUpRecord>());
                    }
                }
            }
            // The catch-all "-1" bucket is added after the rows; Dictionary.Add throws
            // ArgumentException if a view row already used the key "-1".
            analysis.Increase.Add("-1", new List<EntityCheckUpRecord>());
 

            /*---------------------------调出分析--------------------------*/
            analysis.Decrease = new Dictionary<string, List<EntityCheckUpRecord>>();
            // Decrease buckets come from the JSYY view in the same way.
            using (IEntityTable entityTable = GetEntityTable(context, condition.PublicOption.JSYYEntityView, condition.Period, condition.TaskId, false))
            {
                IList<IDataRow> dataRows = entityTable.GetAllRows();
                foreach (IDataRow dataRow in dataRows)
                {
                    key = dataRow.EntityKeyData;
                    if (!analysis.Decrease.ContainsKey(key))
                    {
                        analysis.Decrease.Add(key, new List<EntityCheckUpRecord>());
                    }
                }
            }
            // Same catch-all rule for decreases: Add throws if a JSYY row was keyed "-1".
            analysis.Decrease.Add("-1", new List<EntityCheckUpRecord>());
            return analysis;
        }

        #endregion

        /// <summary>
        /// 创建一个实体表
        /// </summary>
        /// <param name="entityView">实体</param>
        /// <param name="period">日期</param>
        /// <returns></returns>
        private IEntityTable GetEntityTable(IContext context ,EntityViewDefine entityView, string period, int taskId, bool isEdit)
        {
            // The query selects every field of the table that the view is built on.
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
            IDataDefinitionsRuntimeController dataTableController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            ICollection<FieldDefine> fieldDefines = dataTableController.GetAllFieldsInTable(entityView.TableID);
            foreach (FieldDefine fieldDefine in fieldDefines)
            {
                query.AddColumn(fieldDefine);
            }
            // The load mode is left at the enum's default value.
            query.LoadMode = default(EntityLoadMode);
            // Authority filtering is on, while the data area code and row filter are left empty,
            // so they add no further restriction.
            query.FilterRowByAuthority = true;
            query.EntityView = entityView;
            query.DataAreaCode = "";
            query.RowFilter = "";
            // DefaultTaskId decides which task the rows are read under; SaveToFMDM passes
            // condition.CheckTask for the previous-year view.
            query.DefaultTaskId = taskId;
            // Edit mode uses ExecuteQuery to return a table whose rows SaveToFMDM changes and
            // commits, and read-only scans use ExecuteReader. The caller owns the returned table
            // and disposes of it with using.
            if (isEdit)
            {
                return query.ExecuteQuery(context);
            }
            return query.ExecuteReader(context);
        }

        /// <summary>
        /// 返回根据视图Id得到的视图
        /// </summary>
        /// <param name="viewId">视图Id</param>
        /// <returns></returns>
        private EntityViewDefine GetEntityView(int viewId)
        {
            // Each lookup requests a new factory instance and looks the view up by its id.
            IEntityViewRuntimeController viewController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            return viewController.QueryEntityView(viewId);
        }


        /// <summary>
        /// 返回根据表定义得到视图
        /// </summary>
        /// <param name="tableId">表Id</param>
        /// <returns></returns>
        private EntityViewDefine GetEntityViewByTable(int tableId)
        {
            // Returns the table's default view; QueryConditionByTask uses it for both the current
            // and the previous-year table.
            IEntityViewRuntimeController viewController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            return viewController.GetDefaultEntityViewByTable(tableId);
        }

        #region 队员方法

        /// <summary>
        /// 根据任务代码读取核查任务条件
        /// </summary>
        /// <param name="taskid"></param>
        /// <returns></returns>
        private EntityCheckUpCondition QueryConditionByTask(int taskid, IContext context)
        {
            // Builds and caches the condition only on a cache miss; a hit returns the cached
            // object, so later edits to the task definition take effect only after EntityCheckUp
            // resets the cache.
            if (_checkUpConditionCache == null || !_checkUpConditionCache.ContainsKey(taskid))
            {
                if (_checkUpConditionCache == null)
                { _checkUpConditionCache = new Dictionary<int, EntityCheckUpCondition>(); }
                IDataDefinitionsRuntimeController dataTableController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                TaskDefine taskDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(taskid);
                // Each early null return leaves nothing cached, so the next call tries again;
                // callers other than SaveToFMDM turn null into EntityCheckUpConditionException.
                if (taskDefine == null)
                {
                    return null;
                }
                string foolTask = taskDefine.TaskExtensionProperty;

                if (String.IsNullOrEmpty(foolTask))
                {
                    return null;
                }
                // The extension property string is cast to a JsonObject, and its EntityCheck
                // member is read as a string-keyed dictionary.
                CaltaFen.ROL.UI.Model.Types.JsonObject jsUI = (CaltaFen.ROL.UI.Model.Types.JsonObject)foolTask;

                Dictionary<string, object> ep = (Dictionary<string, object>)(object)jsUI["EntityCheck"];

                if (ep == null)
                {
                    return null;
                }
                // Each key read with the indexer is required, so a missing key throws
                // KeyNotFoundException; the two view ids must also parse as Int32.
                string snFieldCode = ep["SNDM_CODE"].ToString();
                string xbysFieldCode = ep["XBYS_CODE"].ToString();
                string dwdmFieldCode = ep["DWDM_CODE"].ToString();
                int xbysViewID = Convert.ToInt32(ep["XBYS_VIEW"].ToString());
                int jsysViewID = Convert.ToInt32(ep["JSYS_VIEW"].ToString());
                string fmdmTableCode = ep["FMDM_CODE"].ToString();
                string snfmdmTableCode = ep["SNFMDM_CODE"].ToString();
                string bblxTableCode = ep["BBLX_CODE"].ToString();
                object fcTableCode = null;
                // FilterCondition_CODE is read with TryGetValue, so when it is absent the filter
                // condition becomes the empty string.
                ep.TryGetValue("FilterCondition_CODE", out fcTableCode);
                string snbblxTableCode = ep["SNBBLX_CODE"].ToString();
                EntityCheckUpCondition condition = new EntityCheckUpCondition();
                condition.CurrentYTask = taskDefine; //应用系统提供

                // SNRW_ID gives the id of the task being checked, which is also the task the
                // previous-year table is looked up in and opened under.
                condition.CheckTask = Convert.ToInt32(ep["SNRW_ID"].ToString());

                condition.LastYTask = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(condition.CheckTask);//待核查的任务

                // Without the checked task's definition, the condition cannot be built, and
                // nothing is cached.
                if (condition.LastYTask == null)
                {
                    return null;
                }

                // Period is always empty for conditions built here, and InitAnalysis opens its
                // tables with it.
                condition.Period = "";
                condition.TaskId = taskid;              
                
                condition.PublicOption = new EntityCheckUpPublic();

                condition.PublicOption.TaskId = taskid;
                condition.PublicOption.XBYSEntityView = GetEntityView(xbysViewID);
                condition.PublicOption.JSYYEntityView = GetEntityView(jsysViewID);

                // The FMDM table is looked up in this task and the SNFMDM table in the checked
                // task.
                TableDefine fmdmTableDefine = dataTableController.QueryTableDefineByCodeInTask(taskid, fmdmTableCode);
                TableDefine snfmdmTableDefine = dataTableController.QueryTableDefineByCodeInTask(condition.CheckTask, snfmdmTableCode);
                
                condition.CurrentEntityView = GetEntityViewByTable(fmdmTableDefine.ID);
                condition.LastYEntityView = GetEntityViewByTable(snfmdmTableDefine.ID);
                condition.CheckTableName = snfmdmTableDefine.TableName;
                
                condition.PublicOption.TableName = fmdmTableDefine.TableName;
                // These fields are resolved on the current table, so SaveToFMDM writes through
                // fields defined for the current table even when it edits the previous-year table.
                condition.PublicOption.SNDM = dataTableController.QueryFieldByCodeInTable(snFieldCode, fmdmTableDefine.ID);
                condition.PublicOption.DWDM = dataTableController.QueryFieldByCodeInTable(dwdmFieldCode, fmdmTableDefine.ID);
                condition.PublicOption.XBYS = dataTableController.QueryFieldByCodeInTable(xbysFieldCode, fmdmTableDefine.ID);
                condition.PublicOption.BBLX = dataTableController.QueryFieldByCodeInTable(bblxTableCode, fmdmTableDefine.ID);
                condition.PublicOption.FilterCondition = fcTableCode == null ? "" : fcTableCode.ToString();
                // LastYBBLX is the only field here resolved against the previous-year table.
                condition.PublicOption.LastYBBLX = dataTableController.QueryFieldByCodeInTable(snbblxTableCode, snfmdmTableDefine.ID);
                
                // DWZDM is the first business-key field of the current table, and DWMC is the
                // first caption field of the current view.
                FieldDefine dwzdm = dataTableController.QueryFieldDefine(fmdmTableDefine.BizKeyFieldsID[0]);
                FieldDefine dwmc = dataTableController.QueryFieldDefine(condition.CurrentEntityView.CaptionFieldsID[0]);
                condition.PublicOption.DWZDM = dwzdm;
                condition.PublicOption.DWMC = dwmc;
                // The condition is cached only after every lookup succeeds; an exception partway
                // through leaves the task uncached.
                _checkUpConditionCache.Add(taskid, condition);
            }
            // On a hit, or after a fresh build, the caller receives the same object that now sits
            // in the cache.
            return _checkUpConditionCache[taskid];
        }

        #endregion       
    }

    /// <summary>
    /// 实体核查的设计时控制器
    /// </summary>
    public class EntityCheckUpDesignTimeManager : IEntityCheckUpDesignTimeController
    {
    }
}
