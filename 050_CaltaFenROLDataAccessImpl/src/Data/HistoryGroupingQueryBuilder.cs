/*
 * Splits one grouping query over several history tasks, runs a separate grouping query for each
 * task and merges the per-task results into one history table. ConvertToHistoryGroupInfo picks the
 * periods to query, drops tasks that hold none of them from HistoryTasks, and rewrites the query
 * for each remaining task through GetHistoryInfo. BuildGroupingQuery then makes one
 * GroupingQueryBuilder per task, SetupRunner makes one runner per builder, and RunnerCheckRunTask
 * runs them with each task's master keys. Everything is keyed by history task ID, and SqList,
 * DwColIndex and the pruned HistoryTasks set during conversion feed GetResultTable, so the calls
 * must come in this order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using System.Collections;
using CaltaFen.Framework;
using com.miletra.expression.common;
using com.miletra.expression.query;
using com.miletra.expression.executors;
using com.miletra.expression.data;
using com.miletra.expression.nodes;
using com.miletra.expression;
using CaltaFen.ROL.DataAccess.Expressions;

namespace CaltaFen.ROL.DataAccess.Impl.Data
{
    /// <summary>
    /// 历史数据表构造器
    /// </summary>
    public class HistoryGroupingQueryBuilder : HistoryQueryBuilder
    {
        /// <summary>
        /// 单表查询构造器，时期作为列过滤
        /// </summary>
        /// <param name="cache">定义缓存对象</param>
        /// <param name="taskId">默认使用的主任务ID，如果下面的历史任务Map不存在，就用这个ID</param>
        /// <param name="context">执行上下文</param> 
        public HistoryGroupingQueryBuilder(DefinitionsCache cache, int taskId, IContext context)
            : base(cache, taskId, context)
        {
        }

        /// <summary>
        /// 计算所有表格的合计字段值
        /// </summary>
        /// <param name="context"></param>
        /// <param name="info"></param>
        public void FixTotalFieldValue(IContext context, DataRegTotalInfo info)
        {
            // ReadOnlyTables is built lazily from the builders, so it stays null until
            // BuildGroupingQuery has run, and then nothing is fixed.
            if (ReadOnlyTables != null)
            {
                foreach (KeyValuePair<int, ReadonlyTableImpl> tb in ReadOnlyTables)
                {
                    tb.Value.FixTotalFieldValue(context, info);
                }
            }
        }

        /// <summary>
        /// 按各历史任务的主键值执行查询
        /// </summary>
        /// <param name="queryInfos"></param>
        public void RunnerCheckRunTask(Dictionary<int, GroupingQueryImpl> queryInfos)
        {
            
            if (_queryRunners != null)
            {
                foreach (KeyValuePair<int, ExprExecNetwork> e in _queryRunners)
                {
                    // Runners and converted queries share task IDs as keys, and a runner whose ID
                    // has no entry in queryInfos makes the dictionary indexer throw
                    // KeyNotFoundException. Each task runs with its own master keys, which may
                    // carry a single period set in GetHistoryInfo.
                    e.Value.checkRunTask(queryInfos[e.Key].MasterKeys);
                }
            }
        }

        public override void SetupRunner(int rowsPerPage, int pageIndex)
        {
            // A fresh dictionary is made on each call, so earlier runners are dropped, not reused.
            // _grpbuilders must already be filled by BuildGroupingQuery, otherwise the foreach
            // meets a null dictionary.
            _queryRunners = new Dictionary<int, ExprExecNetwork>();
            ExprExecNetwork netOne;
            foreach (KeyValuePair<int, GroupingQueryBuilder> e in _grpbuilders)
            {
                netOne = e.Value.SetupRunner(_context, rowsPerPage, pageIndex);
                _queryRunners.Add(e.Key, netOne);
            }
        }

        /// <summary>
        /// 将分组查询转换为各个历史节点分组查询，转换：时期值、DW值、查询列、别名列、汇总列、过滤、时点、分组方式等
        /// </summary> 
        /// <param name="queryInfo">需转换的分组查询</param>
        /// <param name="context">执行上下文</param>
        /// <returns></returns> 
        public Dictionary<int, GroupingQueryImpl> ConvertToHistoryGroupInfo(HistoryDataGroupingQueryImpl queryInfo, IContext context)
        {
            Dictionary<int, GroupingQueryImpl> historyGroupInfos = new Dictionary<int, GroupingQueryImpl>();
            // The code treats any value above -1 as the position of the period column among the
            // query columns.
            int sqIndex = GetSqColIndex(queryInfo.DefaultTaskId, queryInfo._columnObjects);
            SqList = new List<string>();
            //转换列是时期列，HistoryDateMap转为字典返回，使用KEY列表
            if (sqIndex > -1)
            {              
                // Only the filter on the period column is read, and its values are taken as
                // strings.
                foreach (KeyValuePair<int, IList> col in queryInfo._colFilterValues)
                {
                    if (sqIndex == col.Key)
                    {
                        SqList.AddRange(col.Value.Cast<string>().ToList<string>());
                        break;
                    }
                }
            }
            else if (!string.IsNullOrEmpty(CurrentWorkPeriod))
            {
                // Without a period column, the current work period is the only period. If that is
                // empty too, SqList stays empty and every task is kept below.
                SqList.Add(CurrentWorkPeriod);
            }
            GroupingQueryImpl newInfo;
            List<int> removeKeys = new List<int>();
            foreach (KeyValuePair<int, string[]> task in HistoryTasks)
            {
                // A task is kept when it covers any wanted period, or when no period was asked
                // for. Example: with SqList {P1}, where task 1 covers {P1, P2} and task 2 covers
                // {P3}, task 1 gets a converted query and task 2 is marked for removal.
                if (SqList.Intersect(task.Value.ToList()).Any() || SqList.Count == 0)
                {
                    newInfo = GetHistoryInfo(task.Key, queryInfo, context);
                    // A null result means conversion failed with ROLDataException. The task is
                    // left out here but still stays in HistoryTasks.
                    if (newInfo != null)
                    {
                        historyGroupInfos.Add(task.Key, newInfo);
                    }
                }
                else
                {
                    removeKeys.Add(task.Key);  
                }
            }
            // Removal waits until the loop ends, because removing from HistoryTasks while
            // enumerating it would throw. The pruned HistoryTasks later decides the task keys of
            // the result table.
            foreach (int keyOne in removeKeys)
            {
                HistoryTasks.Remove(keyOne);
            }
            return historyGroupInfos;
        }

        protected GroupingQueryImpl GetHistoryInfo(int hisTaskId, HistoryDataGroupingQueryImpl queryInfo, IContext context)
        {
            ArrayList colObjs, orderBys, filters;
            int sqIndex;
            List<string> colKeys;
            Dictionary<string, string> hisDwMap;
            try
            {
                GroupingQueryImpl newInfo = new GroupingQueryImpl(Cache);
                newInfo.DataAreaCode = queryInfo.DataAreaCode;
                newInfo.DefaultTaskId = hisTaskId;
                //转换列、别名列、分组列、汇总类型列
                colObjs = GetAfterConvertQueryCols(queryInfo.DefaultTaskId, hisTaskId, queryInfo._columnObjects, context);
                newInfo._columnObjects.AddRange(colObjs);
                if (queryInfo._orderByFields.Count > 0)
                {
                    orderBys = GetAfterConvertQueryCols(queryInfo.DefaultTaskId, hisTaskId, queryInfo._orderByFields, context);
                    newInfo._orderByFields.AddRange(orderBys);
                }
                newInfo._orderByIsDescending.AddRange(queryInfo._orderByIsDescending.ToList<bool>());
                newInfo.DefaultGroupName = queryInfo.DefaultGroupName;
                //转换维度过滤 
                foreach (KeyValuePair<string, IList> dimFilter in queryInfo._dimFilterValues)
                {
                    // Dimension filters are shared by reference with the source query, not
                    // converted.
                    newInfo._dimFilterValues.Add(dimFilter.Key, dimFilter.Value);
                }

                // Until a single period is found below, the new query shares the source query's
                // master key set.
                newInfo.MasterKeys = queryInfo.MasterKeys;
                if (!string.IsNullOrEmpty(queryInfo.RowFilter))
                {
                    filters = GetAfterConvertQueryCols(queryInfo.DefaultTaskId, hisTaskId, new ArrayList() { queryInfo.RowFilter }, context);
                    newInfo.RowFilter = filters[0].ToString();
                }
                //时期列和dw列的位置
                sqIndex = GetSqColIndex(queryInfo.DefaultTaskId, queryInfo._columnObjects);
                // This is stored in a field rather than a local because GetResultTable passes it
                // to the merged table. Each converted task overwrites it with the same value,
                // since it is computed from the source query.
                DwColIndex = GetDwColIndex(queryInfo.DefaultTaskId, queryInfo._columnObjects);
                //转换列过滤                                
                foreach (KeyValuePair<int, IList> col in queryInfo._colFilterValues)
                {                 
                    if (DwColIndex == col.Key) //转换单位代码
                    {
                        colKeys = col.Value.Cast<string>().ToList<string>();
                        if (queryInfo.DefaultTaskId != hisTaskId)
                        {
                            hisDwMap = GetHistoryDwMapDict(queryInfo.DefaultTaskId, hisTaskId, colKeys, context);
                            // Unit codes are mapped to the history task's codes, and the map's
                            // keys become the filter. When no map comes back, the original codes
                            // are kept.
                            newInfo._colFilterValues.Add(col.Key, hisDwMap != null ? hisDwMap.Keys.ToList<string>() : col.Value);
                        }
                        else
                        {
                            newInfo._colFilterValues.Add(col.Key, col.Value);
                        }
                    }
                    else if (sqIndex == col.Key) //时期列过滤
                    {
                        colKeys = col.Value.Cast<string>().ToList<string>();
                        // Only periods this task covers stay in its filter. Example: a filter of
                        // {P1, P2} on a task covering {P2, P3} becomes {P2}.
                        List<string> suitableHistoryDates = colKeys.Intersect(HistoryTasks[hisTaskId].ToList()).ToList();
                        newInfo._colFilterValues.Add(col.Key, suitableHistoryDates);
                        if (suitableHistoryDates.Count == 1)
                        {
                            // With exactly one period left, the master keys are cloned before the
                            // 时期 entry is set, so the source query's keys are not changed. A null
                            // key set is replaced by an empty one.
                            newInfo.MasterKeys = newInfo.MasterKeys == null ? new NameValueSet() : queryInfo.MasterKeys.Clone1();
                            newInfo.MasterKeys["时期"] = suitableHistoryDates[0];
                        }
                    }
                    else
                    {
                        newInfo._colFilterValues.Add(col.Key, col.Value);
                    }
                }                              
                newInfo.DesignTimeData = queryInfo.DesignTimeData;
                newInfo.WriteDictionary = queryInfo.WriteDictionary;
                newInfo._checkErrorFilterFormulas = new List<int>();
                newInfo._checkErrorFilterRowKeys = new List<string>();
                newInfo.WantDetail = queryInfo.WantDetail;
                newInfo._gatherTypes = new List<FieldGatherType>();
                // Gather types are copied by position from the source query, which relies on the
                // converted column list lining up with the source's.
                for (int i = 0, j = newInfo._columnObjects.Count; i < j;i++ )
                {
                    newInfo._gatherTypes.Add(queryInfo._gatherTypes[i]);//字符型改为保留最后一项
                    object obj=newInfo._columnObjects[i];
                    switch(obj.GetType().Name)
                    {
                        // A column object of type string gets FieldGatherType.Keep, overriding the
                        // source gather type, while other column objects keep theirs.
                        case "String":
                            newInfo._gatherTypes[i] = FieldGatherType.Keep;
                            break;
                    }
                }
                newInfo.GroupingColumns.AddRange(queryInfo.GroupingColumns);
                newInfo.SummarizingMethod = queryInfo.SummarizingMethod;
                return newInfo;
            }
            catch (ROLDataException)
            {
                // A failed conversion yields null, and ConvertToHistoryGroupInfo then leaves this
                // task out of the result.
                return null;
            }
        }

        public override HistoryReadonlyTableImpl GetResultTable()
        {
            if (_table == null && ReadOnlyTables != null && ReadOnlyTables.Count > 0)
            {
                // The first task ID in HistoryTasks is passed as the main task, and the ID list
                // reflects the pruning done in ConvertToHistoryGroupInfo. The table is built once
                // and cached in _table.
                int[] keys = HistoryTasks.Keys.ToArray();
                _table = new HistoryReadonlyTableImpl(_context ,ReadOnlyTables, keys[0], keys, SqList, HistoryDwMap, DwColIndex);
            }
            return _table;
        }

        protected override Dictionary<int, ReadonlyTableImpl> ReadOnlyTables
        {
            get
            {
                // The tables are built once from each builder's ResultTable and cached, keyed by
                // history task ID like the builders.
                if (_readOnlyTables == null && _grpbuilders != null && _grpbuilders.Count > 0)
                {
                    _readOnlyTables = new Dictionary<int, ReadonlyTableImpl>(); 
                    foreach (KeyValuePair<int, GroupingQueryBuilder> bulder in _grpbuilders)
                    {
                        _readOnlyTables.Add(bulder.Key, bulder.Value.ResultTable);
                    }
                }
                return _readOnlyTables;
            }
        }

        /// <summary>
        /// 根据分组查询对象生成历史任务查询链和汇总链
        /// </summary>
        /// <param name="queryImplInfos"></param>
        /// <param name="resultReadOnly">是否仅读</param>
        public void BuildGroupingQuery(Dictionary<int, GroupingQueryImpl> queryImplInfos, bool resultReadOnly)
        {
            _grpbuilders = new Dictionary<int, GroupingQueryBuilder>();
            GroupingQueryBuilder builderOne;
            foreach (KeyValuePair<int, GroupingQueryImpl> impl in queryImplInfos)
            {
                // Each task gets its own builder over the shared cache, built with this builder's
                // stored context rather than one passed in.
                builderOne = new GroupingQueryBuilder(Cache);
                builderOne.BuildGroupingQuery(_context, impl.Value, resultReadOnly);
                _grpbuilders.Add(impl.Key, builderOne);
            }
        }

        /// <summary>
        /// Holds the grouping builders keyed by history task ID. BuildGroupingQuery fills it, and
        /// SetupRunner and ReadOnlyTables read it.
        /// </summary>
        private Dictionary<int, GroupingQueryBuilder> _grpbuilders;
    }
}
