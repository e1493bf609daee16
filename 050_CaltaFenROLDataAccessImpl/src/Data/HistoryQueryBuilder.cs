/*
 * Turns one query against the current task into parallel queries, one for each linked history task
 * whose periods overlap the requested ones, and gathers their results into one history table.
 * HistoryTasks lazily finds the current task and its period-linked tasks, each with its periods
 * that fall in range. ConvertToHistoryInfo filters those tasks by the requested periods. Through
 * GetHistoryInfo and GetAfterConvertQueryCols it rewrites columns, order-by fields, the row filter
 * and column filters into each history task's fields using field links. Callers run
 * ConvertToHistoryInfo, then BuildDataQuery, then SetupRunner and the Runner methods, then
 * GetResultTable. The builder, runner and read-only table dictionaries all share the task-id keys
 * produced by the conversion step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using com.miletra.expression.common;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.query;
using com.miletra.period;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Versions;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Data
{
    /// <summary>
    /// Holds per-query state: SqList, DwColIndex, HistoryDwMap and the pruned HistoryTasks are left
    /// by the conversion step and read later by GetResultTable. Later calls therefore see whatever
    /// earlier calls stored.
    /// </summary>
    public class HistoryQueryBuilder
    {
        /// <summary>
        /// Built once by GetResultTable and then returned unchanged, even if the builders are
        /// rebuilt later.
        /// </summary>
        protected HistoryReadonlyTableImpl _table = null;
        /// <summary>
        /// Per-task result tables, keyed like _builders and filled lazily by the ReadOnlyTables
        /// property.
        /// </summary>
        protected Dictionary<int, ReadonlyTableImpl> _readOnlyTables = null;
        private Dictionary<int, DataQueryBuilder> _builders = null; //每个执行计划对应一个builder builder中包括queryrunner 和 resultreadonlytable
        /// <summary>
        /// One expression runner per builder key, created by SetupRunner. It stays null until then,
        /// which the Runner methods treat as nothing to do.
        /// </summary>
        protected Dictionary<int, ExprExecNetwork> _queryRunners = null;
        protected IContext _context = null;

        /// <summary>
        /// Handed to every DataQueryBuilder in BuildDataQuery, so it must be set before that call.
        /// </summary>
        public VersionCollection Versions { get; set; }
        public readonly DefinitionsCache Cache;
        /// <summary>
        /// The task id becomes the root of HistoryTasks: its own periods are loaded first, and its
        /// links decide which other tasks join.
        /// </summary>
        public HistoryQueryBuilder(DefinitionsCache cache, int taskId, IContext context)
        {
            Cache = cache;
            _defaultTaskId = taskId;
            _context = context;

        }

        /// <summary>
        /// Returns null until builders with tables exist. It uses the first key of HistoryTasks as
        /// the primary task id and passes every key, along with SqList, HistoryDwMap and
        /// DwColIndex. It must therefore run after ConvertToHistoryInfo has pruned HistoryTasks and
        /// set those values.
        /// </summary>
        public virtual HistoryReadonlyTableImpl GetResultTable()
        {
            if (_table == null && ReadOnlyTables != null && ReadOnlyTables.Count > 0)
            {
                var tasks = HistoryTasks.Keys.ToArray();
                _table = new HistoryReadonlyTableImpl(_context, ReadOnlyTables, tasks[0], tasks, SqList, HistoryDwMap, DwColIndex);
            }
            return _table;
        }
        protected virtual Dictionary<int, ReadonlyTableImpl> ReadOnlyTables
        {
            get
            {
                // This is a snapshot taken on the first access where builders exist; a later
                // BuildDataQuery does not refresh it.
                if (_readOnlyTables == null && _builders != null && _builders.Count > 0)
                {
                    _readOnlyTables = new Dictionary<int, ReadonlyTableImpl>();
                    foreach (KeyValuePair<int, DataQueryBuilder> builder in _builders)
                    {
                        _readOnlyTables.Add(builder.Key, builder.Value.ResultTable);
                    }
                }
                return _readOnlyTables;
            }
        }
        /// <summary>
        /// Replaces any earlier builders with one builder per entry of queryImplInfos, normally the
        /// dictionary from ConvertToHistoryInfo, and keeps the same task-id keys. An empty
        /// dictionary leaves _builders empty, so ReadOnlyTables and GetResultTable both stay null.
        /// </summary>
        public void BuildDataQuery(Dictionary<int, CommonQueryImpl> queryImplInfos, bool resultReadOnly)
        {
            _builders = new Dictionary<int, DataQueryBuilder>();
            foreach (KeyValuePair<int, CommonQueryImpl> pair in queryImplInfos)
            {
                DataQueryBuilder builder = new DataQueryBuilder(Cache);
                builder.Versions = this.Versions;
                builder.BuildQuery(_context, pair.Value, resultReadOnly);
                _builders.Add(pair.Key, builder);
            }

        }
        public static EntityViewDefine GetEntityViewDefine(int viewId)
        {
            // Creates a fresh definitions manager on each call, so callers that loop over ids pay
            // that cost once per id.
            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController viewCont = manager.GetEntityViewRuntimeController();
            EntityViewDefine viewDef = viewCont.QueryEntityView(viewId);
            return viewDef;
        }
        /// <summary>
        /// Returns the first master entity view, in MasterEntitiesID order, whose table is a period
        /// entity, or null when none is.
        /// </summary>
        public static EntityViewDefine GetPeriodEntityView(IContext context, TaskDefine task)
        {
            ISimpleAccess da = DefaultDataAccessProvider.NewSimpleAccess(context);
            var ids = task.MasterEntitiesID;
            foreach (var id in ids)
            {
                EntityViewDefine viewDef = GetEntityViewDefine(id);
                if (da.IsPeriodEntity(viewDef.TableID))
                {
                    return viewDef;
                }
            }
            return null;
        }
        /// <summary>
        /// Mirror of GetPeriodEntityView: returns the first master entity view whose table is not a
        /// period entity, or null.
        /// </summary>
        public static EntityViewDefine GetDwEntityView(IContext context, TaskDefine task)
        {
            var da = DefaultDataAccessProvider.NewSimpleAccess(context);
            var ids = task.MasterEntitiesID;
            foreach (var id in ids)
            {
                var viewDef = GetEntityViewDefine(id);
                if (!da.IsPeriodEntity(viewDef.TableID))
                {
                    return viewDef;
                }
            }
            return null;
        }
        public static TableDefine GetTableDefine(int tableId)
        {
            IDataDefinitionsManager managerDs = DataDefinitionsManagerFactory.NewInstance();
            IDataDefinitionsRuntimeController rtControllerDs = managerDs.GetRuntimeController();
            return rtControllerDs.QueryTableDefine(tableId);
        }
        /// <summary>
        /// Loads master rows only, filtered by authority, at the given version date. CSS loading is
        /// switched on only for tables of kind Css. Master keys start empty, so no row key narrows
        /// the result.
        /// </summary>
        private IEntityQuery NewEntityQuery(IContext context, EntityViewDefine entityViewDefine, DateTime QueryVersionDate)
        {
            TableDefine tableDef = GetTableDefine(entityViewDefine.TableID);
            var query = DefaultDataAccessProvider.NewEntityQuery(context);
            query.LoadEntityCss = (tableDef.Kind == TableKind.Css);
            query.MasterKeys = new NameValueSet();
            query.LoadMode = EntityLoadMode.Master;
            query.FilterRowByAuthority = true;
            query.EntityView = entityViewDefine;
            query.QueryVersionDate = QueryVersionDate;
            return query;
        }

        /// <summary>
        /// The requested periods. ConvertToHistoryInfo resets the list on each call, and
        /// GetResultTable passes it on to the result table.
        /// </summary>
        protected List<string> SqList { get; set; }
        /// <summary>
        /// Decides which history tasks take part, builds one converted query per kept task and
        /// prunes HistoryTasks to match. The returned dictionary is keyed by task id and is what
        /// BuildDataQuery, RunnerCheckRunTask and SetupRunner expect.
        /// </summary>
        public Dictionary<int, CommonQueryImpl> ConvertToHistoryInfo(CommonQueryImpl queryInfo, IContext context)
        {
            var queryInfos = new Dictionary<int, CommonQueryImpl>();
            // Index of the column holding the current task's period key expression, or -1 when
            // there is none.
            var sqColIndex = GetSqColIndex(queryInfo.DefaultTaskId, queryInfo._columnObjects);
            SqList = new List<string>();
            // Period values come from the filter on the period column when that column exists;
            // CurrentWorkPeriod is used only when there is no such column. A period column with no
            // filter leaves SqList empty even when CurrentWorkPeriod is set.
            if (sqColIndex > -1)
            {
                foreach (KeyValuePair<int, IList> pair in queryInfo._colFilterValues)
                {
                    if (sqColIndex == pair.Key)
                    {
                        // Filter values must be strings; any other type makes Cast throw.
                        SqList.AddRange(pair.Value.Cast<string>().ToList());
                        break;
                    }
                }
            }
            else if (!string.IsNullOrEmpty(CurrentWorkPeriod))
            {
                SqList.Add(CurrentWorkPeriod);
            }
            var delHisIds = new List<int>();
            foreach (var his in HistoryTasks)
            {
                // An empty SqList means no period restriction, so every task is kept. Example:
                // with SqList {P1,P2}, a task with periods {P2,P3} overlaps and is converted,
                // while a task with {P4} is queued for removal.
                if (SqList.Intersect(his.Value.ToList()).Any() || SqList.Count == 0)
                {
                    var newCommonQueryImpl = GetHistoryInfo(his.Key, queryInfo, context);
                    // A null result means GetHistoryInfo caught a ROLDataException while mapping.
                    // The task is then left out of the returned queries but stays in HistoryTasks.
                    if (newCommonQueryImpl != null)
                        queryInfos.Add(his.Key, newCommonQueryImpl);
                }
                else
                {
                    delHisIds.Add(his.Key);
                }
            }
            // Removal waits until after the loop because changing a dictionary while enumerating
            // it throws.
            foreach (var id in delHisIds)
            {
                HistoryTasks.Remove(id);
            }
            return queryInfos;
        }
        /// <summary>
        /// BuildDataQuery must run first. Each builder gets its own runner with the same page size
        /// and page index, keyed by the builder's task id.
        /// </summary>
        public virtual void SetupRunner(int rowsPerPage, int pageIndex)
        {
            _queryRunners = new Dictionary<int, ExprExecNetwork>();
            foreach (KeyValuePair<int, DataQueryBuilder> builder in _builders)
            {
                ExprExecNetwork queryRunner = builder.Value.SetupRunner(_context, rowsPerPage, pageIndex);
                _queryRunners.Add(builder.Key, queryRunner);
            }
        }
        /// <summary>
        /// queryInfos must hold a key for every runner, or the indexer throws; the dictionary given
        /// to BuildDataQuery meets this. Each runner is checked against its own converted master
        /// keys, which may carry the single-period override set by GetHistoryInfo.
        /// </summary>
        public void RunnerCheckRunTask(Dictionary<int, CommonQueryImpl> queryInfos)
        {
            if (_queryRunners != null)
            {
                foreach (KeyValuePair<int, ExprExecNetwork> runner in _queryRunners)
                {
                    runner.Value.checkRunTask(queryInfos[runner.Key].MasterKeys);
                }
            }
        }
        public void DoAmountConversion(AmountConversionInfo info)
        {
            // Applies the same conversion to every per-task table. Reading ReadOnlyTables here
            // also builds its snapshot if it does not exist yet.
            if (ReadOnlyTables != null)
            {
                foreach (KeyValuePair<int, ReadonlyTableImpl> pair in ReadOnlyTables)
                {
                    pair.Value.DoAmountConversion(info);
                }
            }
        }
        /// <summary>
        /// Does nothing before SetupRunner; afterwards it resets every runner.
        /// </summary>
        public void RunnerResetAll()
        {
            if (_queryRunners != null)
            {
                foreach (KeyValuePair<int, ExprExecNetwork> runner in _queryRunners)
                {
                    runner.Value.ResetAll();
                }
            }
        }
        /// <summary>
        /// Disposes every runner but keeps the dictionary, so its entries remain after this call.
        /// </summary>
        public void RunnerDispose()
        {
            if (_queryRunners != null)
            {
                foreach (KeyValuePair<int, ExprExecNetwork> runner in _queryRunners)
                {
                    runner.Value.Dispose();
                }
            }
        }
        /// <summary>
        /// If set before HistoryTasks is first read, it narrows that property to one task and one
        /// period. ConvertToHistoryInfo also uses it as the period filter when the query has no
        /// period column.
        /// </summary>
        public string CurrentWorkPeriod { get; set; }
        /// <summary>
        /// Lists the period key values of a task's period entity whose first date lies between the
        /// first dates of the task's FromPeriod and ToPeriod.
        /// </summary>
        private List<string> GetTaskLinkedPeriods(int task)
        {
            List<string> linkedPeriods = new List<string>();
            IRunTimeViewCtlWithAuthority rt = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(_context);
            var hisTaskDef = rt.QueryTaskDefine(task);
            // A null task definition yields no periods, so any SqList intersection with this task
            // later comes out empty.
            if (hisTaskDef == null)
            {
                return linkedPeriods;
            }
            EntityViewDefine viewDef = GetPeriodEntityView(_context, hisTaskDef);

            IEntityQuery query = NewEntityQuery(_context, viewDef, TableDefine.DateVersionForAll);
            query.DefaultTaskId = task;
            query.DataAreaCode = "";
            query.LoadMode = EntityLoadMode.Master;
            IEntityTable tb = query.ExecuteReader(_context);

            var rows = tb.GetRootRows().ToList();

            // Both bounds use first dates, and the test is inclusive at both ends. A period
            // starting exactly on ToPeriod's first date is kept; any later one is dropped.
            var hisTimeFrom = new PeriodWrapper(hisTaskDef.FromPeriod).GetFirstDate();
            var hisTimeTo = new PeriodWrapper(hisTaskDef.ToPeriod).GetFirstDate();
            for (int j = 0; j < rows.Count; ++j)
            {
                // The date is parsed from the EntityKey text, but the value stored is
                // EntityKeyData, so HistoryTasks holds key data values.
                DateTime dt = new PeriodWrapper(rows[j].EntityKey.ToString()).GetFirstDate();
                if (dt < hisTimeFrom || dt > hisTimeTo) continue;
                linkedPeriods.Add(rows[j].EntityKeyData);
            }

            return linkedPeriods;
        }
        /// <summary>
        /// The current task id: it starts at -1 and is set once by the constructor.
        /// </summary>
        private int _defaultTaskId = -1;
        /// <summary>
        /// Created empty on first read and filled by GetHistoryDwMapDict, keyed by history task id.
        /// </summary>
        protected Dictionary<int, Dictionary<string, string>> HistoryDwMap
        {
            get
            {
                if (_historyDwMap == null)
                {
                    _historyDwMap = new Dictionary<int, Dictionary<string, string>>();
                }
                return _historyDwMap;
            }
        }

        /// <summary>
        /// Set by GetHistoryInfo from the current query's columns. It is -1 when no column carries
        /// the non-period master entity's key expression.
        /// </summary>
        protected int DwColIndex { get; set; }

        /// <summary>
        /// Maps each task id to its period key values: the current task plus every period-linked
        /// task, or a single task and period when CurrentWorkPeriod is set.
        /// </summary>
        protected Dictionary<int, string[]> HistoryTasks
        {
            get
            {
                // The set is built only while no cached value exists. A null result from the
                // CurrentWorkPeriod branch leaves the cache empty, so the next read rebuilds it
                // from the services.
                if (_historyTasks == null)
                {
                      var allTasks = new Dictionary<int, string[]>();
                      //查询历史任务
                       ITaskLinkControllerManager manager = TaskLinkManagerFactory.NewInstance();
                       ITaskLinkRuntimeController controller = manager.GetRuntimeController();
                       var taskLinks = controller.QueryLinksByTask(_defaultTaskId);
                       allTasks.Add(_defaultTaskId, GetTaskLinkedPeriods(_defaultTaskId).ToArray());

                       // Only links flagged IsLinkPeriod add a task. Add throws if a link repeats
                       // a task id already present, including the current task's.
                       foreach (var ln in taskLinks)
                       {
                           if (ln.IsLinkPeriod)
                           {
                               allTasks.Add(ln.LinkTaskId, GetTaskLinkedPeriods(ln.LinkTaskId).ToArray());
                           }
                       }

                    // With a work period, the result keeps only the first task, in enumeration
                    // order, whose periods contain it, mapped to that one period. Periods are
                    // queried again here instead of taken from allTasks. If no task matches,
                    // _historyTasks stays null.
                    if (!string.IsNullOrEmpty(CurrentWorkPeriod))
                    {
                        foreach (var pair in allTasks)
                        {
                            var periods = GetTaskLinkedPeriods(pair.Key);
                            if (periods.Contains(CurrentWorkPeriod))
                            {
                                _historyTasks = new Dictionary<int, string[]>();
                                _historyTasks.Add(pair.Key, new string[]{ CurrentWorkPeriod });
                                break;
                            }
                        }
                    }
                    else
                    {
                        _historyTasks = allTasks;
                    }
                }
                return _historyTasks;
            }
            // Setting the property replaces the cache outright; setting null forces a rebuild on
            // the next read.
            set
            {
                _historyTasks = value;
            }
        }
        /// <summary>
        /// Sets the flag directly on every per-task table's wrapper. It does nothing while no
        /// tables exist.
        /// </summary>
        public void KeepTableAsQueryResult(bool isKeep)
        {
            if (ReadOnlyTables != null)
            {
                foreach (var pair in ReadOnlyTables)
                {
                    pair.Value.TableWrapper._keepTableAsQueryResult = isKeep;
                }
            }
        }

        private bool IsNumberic(string _string)
        {
            if (string.IsNullOrEmpty(_string)) return false;

            int temp = 0;

            return Int32.TryParse(_string, out temp);
        }
        /// <summary>
        /// Copies the columns and, when the tasks differ, rewrites them for the history task in
        /// phases: direct field links, then expression rewriting, then key-field and dimension
        /// matching. Columns still unconverted at the end are either blanked or cause a
        /// ROLDataException.
        /// </summary>
        protected ArrayList GetAfterConvertQueryCols(int curTaskId, int hisTaskId, ArrayList columnObjects, IContext context)
        {
            // queryCols starts as a copy in the same order. Conversions overwrite entries by
            // index, so positions never shift.
            var queryCols = new ArrayList(columnObjects.Count);
            // dict maps a key (field id text, raw expression text, lookup key field id or sort
            // field id) to the column indexes using it and their kind. fids gathers the keys sent
            // to the field-link service. Example: columns [field 12, "T[A]", field 12] give dict
            // {"12": {0,2}, "T[A]": {1}}.
            var dict = new Dictionary<string, Dictionary<int, string>>();
            var idsDict = new Dictionary<int, int>();
            var sortTypeDict = new Dictionary<int, bool>();
            var sortNoDict = new Dictionary<int, int>();
            var fids = new List<string>();
            var curDimension = string.Empty;
            for (int i = 0; i < columnObjects.Count; i++)
            {
                object obj = columnObjects[i];
                // The switch uses the exact runtime type name, so subclasses of these types fall
                // to default and are copied unconverted.
                switch (obj.GetType().Name)
                {
                    case "FieldDefine":
                        var fid = ((FieldDefine)obj).ID.ToString(CultureInfo.InvariantCulture);
                        fids.Add(fid);
                        if (!dict.ContainsKey(fid))
                        {
                            dict.Add(fid, new Dictionary<int, string> { { i, "FieldDefine" } });
                        }
                        else
                        {
                            dict[fid].Add(i, "FieldDefine");
                        }
                        break;

                    case "String":
                        var strCol = obj.ToString();
                        fids.Add(strCol);
                        if (!dict.ContainsKey(strCol))
                        {
                            dict.Add(strCol, new Dictionary<int, string> { { i, "String" } });
                        }
                        else
                        {
                            dict[strCol].Add(i, "String");
                        }
                        break;

                    case "LookupColumnInfo":
                        var lookInfo = (LookupColumnInfo)obj;
                        // Lookup columns are tracked only when keyed by a FieldDefine and bound to
                        // a positive view id. Others pass through unchanged and later count as
                        // unconverted.
                        if (lookInfo.KeyInfo is FieldDefine && lookInfo.EntityViewID > 0)
                        {
                            var lookupId = ((FieldDefine)lookInfo.KeyInfo).ID.ToString(CultureInfo.InvariantCulture);
                            fids.Add(lookupId);
                            idsDict.Add(i, lookInfo.EntityViewID);
                            if (!dict.ContainsKey(lookupId))
                            {
                                dict.Add(lookupId, new Dictionary<int, string> { { i, "LookupColumnInfo" } });
                            }
                            else
                            {
                                dict[lookupId].Add(i, "LookupColumnInfo");
                            }
                        }
                        break;

                    case "SortNoInfo":
                        var sortInfo = (SortNoInfo)obj;
                        var sortId = sortInfo.SortField.ID.ToString(CultureInfo.InvariantCulture);
                        fids.Add(sortId);
                        // The original sort type and direction are kept by index so that the
                        // rebuilt SortNoInfo can reuse them.
                        sortNoDict.Add(i, sortInfo.SortType);
                        sortTypeDict.Add(i, sortInfo.Descending);
                        if (!dict.ContainsKey(sortId))
                        {
                            dict.Add(sortId, new Dictionary<int, string> { { i, "SortNoInfo" } });
                        }
                        else
                        {
                            dict[sortId].Add(i, "SortNoInfo");
                        }
                        break;
                    default:
                        break;
                }

                queryCols.Add(obj);
            }
            // For the same task the copy is returned as it is; conversion runs only across tasks.
            if (hisTaskId != curTaskId)
            {
                var convertedCols = new List<int>();
                int convertedCount = 0;
                var fieldLinkController = FieldLinkControllerManagerFactory.CreateFieldLinkDAO(context);
                // One field-link lookup covers all distinct keys. The result for hisTaskId maps
                // each linked key to a FieldDefine or to another object, which is used by its
                // string form.
                var paramsMap = fieldLinkController.GetFieldLinksByTaskAndParamObj(curTaskId, fids.Distinct().ToList(), new List<int> { hisTaskId });
                if (paramsMap.ContainsKey(hisTaskId))
                {
                    foreach (var pair in paramsMap[hisTaskId])
                    {
                        if (dict.ContainsKey(pair.Key))
                        {
                            foreach (var no in dict[pair.Key])
                            {

                                switch (no.Value)
                                {
                                    case "FieldDefine":
                                        if (pair.Value is FieldDefine)
                                        {
                                            var fieldDefine = (FieldDefine)pair.Value;
                                            queryCols[no.Key] = fieldDefine;
                                            // curDimension records the table of the last mapped
                                            // FieldDefine column. The expression step in the third
                                            // phase needs it and is skipped when no such column
                                            // was mapped.
                                            curDimension = fieldDefine.TableName;
                                        }
                                        else
                                        {
                                            queryCols[no.Key] = pair.Value.ToString();
                                        }
                                        break;
                                    case "String":
                                        queryCols[no.Key] = pair.Value.ToString();
                                        break;
                                    case "LookupColumnInfo":

                                        var liInfo = new LookupColumnInfo();
                                        // The linked value must be a FieldDefine here, or the cast
                                        // throws.
                                        var fd = (FieldDefine)pair.Value;
                                        liInfo.KeyInfo = fd;
                                        // When the linked field references another field, the
                                        // lookup view becomes the default view of the referenced
                                        // field's owner table. Otherwise the original column's
                                        // view id is kept.
                                        if (fd.ReferField > 0)
                                        {
                                            var refFd = Cache.DataDefinitions.DataController.QueryFieldDefine(fd.ReferField);
                                            var view = Cache.DataDefinitions.EntityViewController.GetDefaultEntityViewByTable(refFd.OwnerTableID);
                                            liInfo.EntityViewID = view.ID;
                                        }
                                        else
                                        {
                                            liInfo.EntityViewID = idsDict[no.Key];
                                        }
                                        queryCols[no.Key] = liInfo;
                                        break;
                                    case "SortNoInfo":

                                        var soInfo = new SortNoInfo();
                                        soInfo.SortField = (FieldDefine)pair.Value;
                                        soInfo.Descending = sortTypeDict[no.Key];
                                        soInfo.SortType = sortNoDict[no.Key];
                                        queryCols[no.Key] = soInfo;
                                        break;
                                    default:
                                        break;
                                }
                                // Each index is recorded once, since every column sits under only
                                // one key.
                                convertedCols.Add(no.Key);
                            }
                        }
                    }
                }
                // Second phase: unconverted string columns are parsed as expressions, and their
                // field references are rewritten through field links. A column counts as converted
                // once at least one reference maps, even when isAllMapped has turned false.
                if (convertedCols.Count != columnObjects.Count)
                {
                    //尝试表达式内的替换
                    for (int i = 0; i < queryCols.Count; i++)
                    {
                        if (!convertedCols.Contains(i))
                        {
                            var col = queryCols[i];
                            switch (col.GetType().Name)
                            {
                                case "String":
                                    var exp = col.ToString();
                                    bool isAllMapped = true;
                                    var mappingDict = GetCrossTaskExpMappingDict(exp, curTaskId, hisTaskId, context, ref isAllMapped);
                                    if (mappingDict.Count > 0)
                                    {
                                        queryCols[i] = GetAfterConvertExpression(exp, mappingDict);
                                        convertedCols.Add(i);
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
                // Third phase: the remaining string columns are compared with the key field
                // expressions of both tasks' master entities.
                if (convertedCols.Count != columnObjects.Count)
                {
                    var task = Cache.ViewDefinitions.GetTask(curTaskId);
                    var entities = task.MasterEntitiesID;
                    var curSqField = new FieldDefine();
                    var curDwField = new FieldDefine();
                    // Takes the first business key field of each master entity's table. With
                    // several period or several non-period entities, the last one seen wins. A
                    // task lacking one keeps an empty FieldDefine.
                    for (int i = 0; i < entities.Length; i++)
                    {
                        FieldDefine field = null;
                        EntityViewDefine view = Cache.DataDefinitions.EntityViewController.QueryEntityView(entities[i]);
                        if (Cache.DataDefinitions.IsPeriodEntity(view.TableID))
                        {
                            var table = Cache.DataDefinitions.DataController.QueryTableDefine(view.TableID);
                            if (table.BizKeyFieldCount > 0)
                            {
                                field = Cache.DataDefinitions.DataController.QueryFieldDefine(table.BizKeyFieldsID[0]);
                                curSqField = field;
                            }
                        }
                        else
                        {
                            var table = Cache.DataDefinitions.DataController.QueryTableDefine(view.TableID);
                            if (table.BizKeyFieldCount > 0)
                            {
                                field = Cache.DataDefinitions.DataController.QueryFieldDefine(table.BizKeyFieldsID[0]);
                                curDwField = field;
                            }
                        }
                    }
                    var hisTask = Cache.ViewDefinitions.GetTask(hisTaskId);
                    var hisEntities = hisTask.MasterEntitiesID;
                    var hisSqField = new FieldDefine();
                    var hisDwField = new FieldDefine();
                    for (int i = 0; i < hisEntities.Length; i++)
                    {
                        FieldDefine field = null;
                        EntityViewDefine view = Cache.DataDefinitions.EntityViewController.QueryEntityView(hisEntities[i]);
                        if (Cache.DataDefinitions.IsPeriodEntity(view.TableID))
                        {
                            var table = Cache.DataDefinitions.DataController.QueryTableDefine(view.TableID);
                            if (table.BizKeyFieldCount > 0)
                            {
                                field = Cache.DataDefinitions.DataController.QueryFieldDefine(table.BizKeyFieldsID[0]);
                                hisSqField = field;
                            }
                        }
                        else
                        {
                            var table = Cache.DataDefinitions.DataController.QueryTableDefine(view.TableID);
                            if (table.BizKeyFieldCount > 0)
                            {
                                field = Cache.DataDefinitions.DataController.QueryFieldDefine(table.BizKeyFieldsID[0]);
                                hisDwField = field;
                            }
                        }
                    }
                    // The names are used as they stand: curSqName comes from the non-period field
                    // and curFixName from the period field, and the history names cross the same
                    // way.
                    var curSqName = Cache.DataDefinitions.GetDimensionName(curDwField);
                    var curFixName = Cache.DataDefinitions.GetDimensionName(curSqField);
                    var hisSqName = Cache.DataDefinitions.GetDimensionName(hisDwField);
                    var hisFixName = Cache.DataDefinitions.GetDimensionName(hisSqField);

                    for (int i = 0; i < queryCols.Count; i++)
                    {
                        if (!convertedCols.Contains(i))
                        {
                            var col = queryCols[i];
                            switch (col.GetType().Name)
                            {
                                case "String":
                                    var exp = col.ToString();
                                    // The match is on exact Table[Code] text. Example: with period
                                    // key field code CODE in table PERIODS, the column
                                    // "PERIODS[CODE]" becomes the history period field's
                                    // Table[Code] text.
                                    if (curSqField.TableName + "[" + curSqField.Code + "]" == exp)
                                    {
                                        queryCols[i] = hisSqField.TableName + "[" + hisSqField.Code + "]";
                                        convertedCols.Add(i);
                                        // convertedCount counts only these key-field swaps, so the
                                        // final check can tell whether anything besides key
                                        // columns was converted.
                                        convertedCount++;
                                    }
                                    else if (curDwField.TableName + "[" + curDwField.Code + "]" == exp)
                                    {
                                        queryCols[i] = hisDwField.TableName + "[" + hisDwField.Code + "]";
                                        convertedCols.Add(i);
                                        convertedCount++;
                                    }
                                    else
                                    {
                                        // Otherwise the expression's fields must all belong to one
                                        // table, and curDimension must be set, before
                                        // dimension-by-dimension rewriting is tried.
                                        var fds = this.Cache.GetRelatedFields(exp, curTaskId, null);
                                        if (fds.Count > 0 && !string.IsNullOrEmpty(curDimension))
                                        {
                                            if (fds.Select(s => s.OwnerTableID).Distinct().Count() == 1)
                                            {
                                                var fieldTable = fds[0].TableName;
                                                var dimensions = Cache.DataDefinitions.GetTableDimensions(fieldTable);
                                                var curDimensions = Cache.DataDefinitions.GetTableDimensions(curDimension);
                                                // Rewriting happens only when the field's table has
                                                // more dimensions than the current task has master
                                                // entities.
                                                if (entities.Length < dimensions.Count)//[已经实现]如果是关联的多个时期实体进行表格关联，只实现关联单张表
                                                {
                                                    var curFixExp = string.Empty;
                                                    var curSqExp = string.Empty;
                                                    var curOtherExp = string.Empty;
                                                    // From the field's table, this collects three
                                                    // expressions: the one for the dimension named
                                                    // curSqName, the one named curFixName, and one for a
                                                    // Char-valued dimension (the last one wins).
                                                    // Dimensions without a field are skipped.
                                                    for (int j = 0; j < dimensions.Count; j++)
                                                    {
                                                        var field = Cache.DataDefinitions.GetDimensionField(fieldTable, dimensions[j]);
                                                        if (field == null) continue;
                                                        if (dimensions[j].Equals(curSqName))
                                                        {
                                                            curFixExp = field.TableName + "[" + field.Code + "]";
                                                            continue;
                                                        }
                                                        if (dimensions[j].Equals(curFixName))
                                                        {
                                                            curSqExp = field.TableName + "[" + field.Code + "]";
                                                            continue;
                                                        }
                                                        if (field.ValueType == FieldValueType.Char)
                                                        {
                                                            curOtherExp = field.TableName + "[" + field.Code + "]";
                                                            continue;
                                                        }
                                                    }
                                                    // Next, walking curDimension's dimensions, each
                                                    // collected expression is replaced by that table's
                                                    // field for the dimension named hisSqName,
                                                    // hisFixName or the Char-valued one. The result is
                                                    // marked converted but not counted in
                                                    // convertedCount.
                                                    for (int k = 0; k < curDimensions.Count; k++)
                                                    {
                                                        var field = Cache.DataDefinitions.GetDimensionField(curDimension, curDimensions[k]);
                                                        if (field == null) continue;
                                                        if (curDimensions[k].Equals(hisSqName))
                                                        {
                                                            exp = exp.Replace(curFixExp, field.TableName + "[" + field.Code + "]");
                                                            continue;
                                                        }
                                                        if (curDimensions[k].Equals(hisFixName))
                                                        {
                                                            exp = exp.Replace(curSqExp, field.TableName + "[" + field.Code + "]");
                                                            continue;
                                                        }
                                                        if (field.ValueType == FieldValueType.Char)
                                                        {
                                                            exp = exp.Replace(curOtherExp, field.TableName + "[" + field.Code + "]");
                                                            continue;
                                                        }
                                                    }
                                                    queryCols[i] = exp;
                                                    convertedCols.Add(i);
                                                }
                                            }
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
                // Example: with four columns where only the two key columns were swapped,
                // convertedCols and convertedCount are both 2, so ROLDataException is thrown and
                // GetHistoryInfo drops the task. If one data field had also mapped (3 > 2), the
                // remaining column would be blanked to an empty string instead.
                if (convertedCols.Count != columnObjects.Count)
                {
                    if (convertedCols.Count <= convertedCount)
                    {
                        throw new ROLDataException("历史任务的指标没有做关联映射！");
                    }
                    else
                    {
                        for (int i = 0; i < queryCols.Count; i++)
                        {
                            if (!convertedCols.Contains(i))
                            {
                                queryCols[i] = "";
                            }
                        }
                    }
                }
            }
            return queryCols;
        }

        /// <summary>
        /// Finds the first non-period master entity whose table has a business key and takes its
        /// first key field. It returns the index of the first string column equal to that field's
        /// Table[Code] text, or -1. Only plain strings are compared, so FieldDefine columns never
        /// match.
        /// </summary>
        protected int GetDwColIndex(int curTaskId, ArrayList columnObjects)
        {
            var index = -1;
            var task = Cache.ViewDefinitions.GetTask(curTaskId);
            var entities = task.MasterEntitiesID;
            var curDwField = new FieldDefine();
            for (int i = 0; i < entities.Length; i++)
            {
                FieldDefine field = null;
                EntityViewDefine view = Cache.DataDefinitions.EntityViewController.QueryEntityView(entities[i]);
                if (!Cache.DataDefinitions.IsPeriodEntity(view.TableID))
                {
                    var table = Cache.DataDefinitions.DataController.QueryTableDefine(view.TableID);
                    if (table.BizKeyFieldCount > 0)
                    {
                        field = Cache.DataDefinitions.DataController.QueryFieldDefine(table.BizKeyFieldsID[0]);
                        curDwField = field;
                        break;
                    }
                }
            }

            for (int i = 0; i < columnObjects.Count; i++)
            {
                object obj = columnObjects[i];
                if (obj is string)
                {
                    var strCol = obj.ToString();
                    if (curDwField.TableName + "[" + curDwField.Code + "]" == strCol)
                    {
                        index = i;
                        break;
                    }
                }
            }

            return index;
        }
        /// <summary>
        /// Returns CurrentFormula of the first link from defaultTaskId to hisTaskId, or an empty
        /// string when there is none.
        /// </summary>
        private string GetHistoryDwMapExp(int defaultTaskId, int hisTaskId)
        {
            ITaskLinkControllerManager manager = TaskLinkManagerFactory.NewInstance();
            ITaskLinkRuntimeController controller = manager.GetRuntimeController();
            var taskLinks = controller.QueryLinksByTask(defaultTaskId);
            foreach (var ln in taskLinks)
            {
                if (ln.LinkTaskId == hisTaskId)
                {
                    return ln.CurrentFormula;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Backing field of HistoryDwMap, keyed by history task id.
        /// </summary>
        private Dictionary<int, Dictionary<string, string>> _historyDwMap;
        /// <summary>
        /// Backing field of HistoryTasks: each task id mapped to its period key values.
        /// </summary>
        private  Dictionary<int, string[]> _historyTasks;




        /// <summary>
        /// Builds a map from the link formula's values to code values for the given codes by
        /// querying the history task. It returns null when any needed task, view, table, key field
        /// or link formula is missing.
        /// </summary>
        protected Dictionary<string, string> GetHistoryDwMapDict(int defaultTaskId, int hisTaskId, List<string> curDwList, IContext context)
        {
            var dRt = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            var vRt = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            var hisTask = vRt.QueryTaskDefine(hisTaskId);
            if (hisTask == null)
            {
                return null;
            }
            var view = GetDwEntityView(_context, hisTask);
            if (view == null)
            {
                return null;
            }
            var hisTable = dRt.QueryTableDefine(view.TableID);
            if (hisTable == null)
            {
                return null;
            }
            string hisCodeFieldCode = string.Empty;
            // Takes the first business key field that is not the table's period field. Here its
            // code only has to exist.
            foreach (var fldId in hisTable.BizKeyFieldsID)
            {
                if (fldId != hisTable.PeriodFieldID)
                {
                    var hisCodeFieldDef = dRt.QueryFieldDefine(fldId);
                    if (hisCodeFieldDef == null)
                    {
                        return null;
                    }
                    hisCodeFieldCode = hisCodeFieldDef.Code;
                    break;
                }
            }
            if (string.IsNullOrEmpty(hisCodeFieldCode))
            {
                return null;
            }

            var curTask = vRt.QueryTaskDefine(defaultTaskId);
            if (curTask == null)
            {
                return null;
            }
            var curDwView = GetDwEntityView(_context, curTask);
            if (curDwView == null)
            {
                return null;
            }
            var curDwTable = dRt.QueryTableDefine(curDwView.TableID);
            if (curDwTable == null)
            {
                return null;
            }
            string curCodeFieldCode = string.Empty;
            foreach (var fldId in curDwTable.BizKeyFieldsID)
            {
                if (fldId != curDwTable.PeriodFieldID)
                {
                    var curCodeFieldDef = dRt.QueryFieldDefine(fldId);
                    if (curCodeFieldDef == null)
                    {
                        return null;
                    }
                    curCodeFieldCode = curCodeFieldDef.Code;
                    break;
                }
            }
            if (string.IsNullOrEmpty(curCodeFieldCode))
            {
                return null;
            }
            // Column 0 evaluates the current task's code field expression in the history task and
            // is filtered by curDwList. Column 1 evaluates the link's formula.
            string hisExp = string.Format("{0}[{1}]", curDwTable.TableName, curCodeFieldCode);
            string curExp = GetHistoryDwMapExp(defaultTaskId, hisTaskId);
            if (string.IsNullOrEmpty(curExp))
            {
                return null;
            }
            var query = DefaultDataAccessProvider.NewDataQuery(context);
            query.DefaultTaskId = hisTaskId;
            query.DataAreaCode = "";
            int hisExpCol = query.AddExpressionColumn(hisExp);
            query.AddExpressionColumn(curExp);
            query.SetColumnFilterValueList(hisExpCol, curDwList);
            var dict = new Dictionary<string, string>();
            using (var dataTable = query.ExecuteReader(context))
            {
                for (int i = 0; i < dataTable.Count; i++)
                {
                    IDataRow row = (IDataRow)dataTable[i];
                    string hisCodeVal = row.GetAsString(0);
                    string latestCodeVal = row.GetAsString(1);
                    // Rows without a formula value are skipped, and the first row wins for a
                    // repeated formula value. Example: curDwList {U1} and a row (U1, X9) give {X9:
                    // U1}.
                    if (!string.IsNullOrEmpty(latestCodeVal) && !dict.ContainsKey(latestCodeVal))
                    {
                        dict.Add(latestCodeVal, hisCodeVal);
                    }
                }
            }
            // Only the first dictionary computed for a history task is kept in HistoryDwMap; later
            // calls still return their fresh result.
            if (!HistoryDwMap.ContainsKey(hisTaskId))
                HistoryDwMap.Add(hisTaskId, dict);
            return dict;
        }
        /// <summary>
        /// Mirror of GetDwColIndex for the period entity: returns the index of the first string
        /// column equal to the period key field's Table[Code] text, or -1.
        /// </summary>
        protected int GetSqColIndex(int curTaskId, ArrayList columnObjects)
        {
            var index = -1;
            var task = Cache.ViewDefinitions.GetTask(curTaskId);
            var entities = task.MasterEntitiesID;
            var curFixField = new FieldDefine();
            for (int i = 0; i < entities.Length; i++)
            {
                FieldDefine field = null;
                EntityViewDefine view = Cache.DataDefinitions.EntityViewController.QueryEntityView(entities[i]);
                if (Cache.DataDefinitions.IsPeriodEntity(view.TableID))
                {
                    var table = Cache.DataDefinitions.DataController.QueryTableDefine(view.TableID);
                    if (table.BizKeyFieldCount > 0)
                    {
                        field = Cache.DataDefinitions.DataController.QueryFieldDefine(table.BizKeyFieldsID[0]);
                        curFixField = field;
                        break;
                    }
                }
            }

            for (int i = 0; i < columnObjects.Count; i++)
            {
                object obj = columnObjects[i];
                if (obj is string)
                {
                    var strCol = obj.ToString();
                    if (curFixField.TableName + "[" + curFixField.Code + "]" == strCol)
                    {
                        index = i;
                        break;
                    }
                }
            }

            return index;
        }
        /// <summary>
        /// Builds the history-task copy of the query: converted columns, order-by fields and row
        /// filter, plus column filters translated per column kind. It returns null when column
        /// conversion throws ROLDataException.
        /// </summary>
        protected CommonQueryImpl GetHistoryInfo(int hisTaskId, CommonQueryImpl queryInfo, IContext context)
        {
            try
            {
                var cQueryInfo = new CommonQueryImpl(Cache);
                cQueryInfo.DataAreaCode = queryInfo.DataAreaCode;
                cQueryInfo.DefaultTaskId = hisTaskId;
                var cQueryCols = GetAfterConvertQueryCols(queryInfo.DefaultTaskId, hisTaskId, queryInfo._columnObjects, context);
                cQueryInfo._columnObjects.AddRange(cQueryCols);
                // Order-by fields are converted only when present. The descending flags are copied
                // unchanged and must stay aligned by index with the converted fields.
                if (queryInfo._orderByFields.Count > 0)
                {
                    var cOrderCols = GetAfterConvertQueryCols(queryInfo.DefaultTaskId, hisTaskId, queryInfo._orderByFields, context);
                    cQueryInfo._orderByFields.AddRange(cOrderCols);
                }
                cQueryInfo._orderByIsDescending.AddRange(queryInfo._orderByIsDescending.ToList());
                cQueryInfo.DefaultGroupName = queryInfo.DefaultGroupName;
                // Dimension filters and MasterKeys are shared with the source query, not rebuilt.
                foreach (KeyValuePair<string, IList> pair in queryInfo._dimFilterValues)
                {
                    cQueryInfo._dimFilterValues.Add(pair.Key, pair.Value);
                }
                cQueryInfo.MasterKeys = queryInfo.MasterKeys;

                // The row filter is converted as a single string column, so a failed mapping
                // either blanks it or throws like any other column.
                if (!string.IsNullOrEmpty(queryInfo.RowFilter))
                {
                    var cRowFilters = GetAfterConvertQueryCols(queryInfo.DefaultTaskId, hisTaskId,
                                                               new ArrayList { queryInfo.RowFilter }, context);
                    cQueryInfo.RowFilter = cRowFilters[0].ToString();
                }

                var sqIndex = GetSqColIndex(queryInfo.DefaultTaskId, queryInfo._columnObjects);
                // Sets the shared DwColIndex as a side effect; every call computes it from the
                // same current-task columns.
                DwColIndex = GetDwColIndex(queryInfo.DefaultTaskId, queryInfo._columnObjects);

                foreach (KeyValuePair<int, IList> pair in queryInfo._colFilterValues)
                {
                    if (DwColIndex == pair.Key)
                    {
                        List<string> curDwList = pair.Value.Cast<string>().ToList();
                        // Code filter values are translated only across tasks, and the original
                        // values are reused when GetHistoryDwMapDict returns null. Otherwise the
                        // history filter takes the dictionary keys, which are the formula values.
                        if (queryInfo.DefaultTaskId != hisTaskId)
                        {
                            Dictionary<string, string> mapDwDict = GetHistoryDwMapDict(queryInfo.DefaultTaskId, hisTaskId, curDwList, context);
                            cQueryInfo._colFilterValues.Add(pair.Key, mapDwDict != null ? mapDwDict.Keys.ToList() : (IList)pair.Value);
                        }
                        else
                        {
                            cQueryInfo._colFilterValues.Add(pair.Key, pair.Value);
                        }
                    }
                    else
                        if (sqIndex == pair.Key)
                        {
                            // The period filter is narrowed to the periods this history task owns.
                            // Example: filter {P1,P2} with task periods {P2,P3} gives {P2}.
                            var periods = pair.Value.Cast<string>().ToList();
                            var intersectPeriods = periods.Intersect(HistoryTasks[hisTaskId].ToList()).ToList();
                            cQueryInfo._colFilterValues.Add(pair.Key, intersectPeriods);

                            // With exactly one period left, the master keys are cloned before the
                            // "时期" entry is set, so the source query's keys stay unchanged. A null
                            // source gets a fresh set.
                            if (intersectPeriods.Count == 1)
                            {
                                cQueryInfo.MasterKeys = cQueryInfo.MasterKeys == null ? new NameValueSet() : queryInfo.MasterKeys.Clone1();
                                cQueryInfo.MasterKeys["时期"] = intersectPeriods[0];
                            }
                        }
                        else
                        {
                            cQueryInfo._colFilterValues.Add(pair.Key, pair.Value);
                        }
                }

                cQueryInfo.DesignTimeData = queryInfo.DesignTimeData;
                cQueryInfo.WriteDictionary = queryInfo.WriteDictionary;
                // Error-check filters are not carried over; the converted query starts with empty
                // lists.
                cQueryInfo._checkErrorFilterFormulas = new List<int>();
                cQueryInfo._checkErrorFilterRowKeys = new List<string>();
                return cQueryInfo;
            }
            catch (ROLDataException)
            {
                return null;
            }
        }
        private string GetAfterConvertExpression(string expression, Dictionary<string, string> mappingDict)
        {
            // Applies each mapping with plain text Replace in dictionary enumeration order, each
            // on the output of the previous one. Example: "A+B" with {A→X, B→Y} gives "X+Y".
            // Because this is substring replacement, a key that occurs inside a longer name is
            // replaced there too.
            return mappingDict.Aggregate(expression, (current, item) => current.Replace(item.Key, item.Value));
        }
        /// <summary>
        /// Maps the token text of each field referenced in the expression to its linked replacement
        /// text in linkedTaskId. Tokens without a link are left out, and isAllMapped is cleared.
        /// </summary>
        private Dictionary<string, string> GetCrossTaskExpMappingDict(string expression, int defaultTaskId, int linkedTaskId, IContext context, ref bool isAllMapped)
        {
            Dictionary<string, string> mappingDict = new Dictionary<string, string>();
            Dictionary<string, string> expMappingDict = GetExpMappingOnFieldsInTask(expression, defaultTaskId);
            if (expMappingDict.Count > 0)
            {
                IFieldLinkController fieldLinkController = FieldLinkControllerManagerFactory.CreateFieldLinkDAO(context);
                Dictionary<int, Dictionary<string, object>> fieldLinks = fieldLinkController.GetFieldLinksByTaskAndParamObj(defaultTaskId, expMappingDict.Values.ToList(), new List<int> { linkedTaskId });
                if (fieldLinks.ContainsKey(linkedTaskId))
                {
                    var thereRow = fieldLinks[linkedTaskId];
                    foreach (var item in expMappingDict)
                    {
                        if (thereRow.ContainsKey(item.Value))
                        {
                            // A linked FieldDefine maps the token to the linked field's
                            // Table[Code]; any other linked object maps it to its string form.
                            if (thereRow[item.Value] is FieldDefine)
                            {
                                var fd = (FieldDefine)thereRow[item.Value];
                                if (fd.ReferField > 0)
                                {
                                    var refFd = Cache.DataDefinitions.DataController.QueryFieldDefine(fd.ReferField);
                                    var view =
                                        Cache.DataDefinitions.EntityViewController.GetDefaultEntityViewByTable(
                                            refFd.OwnerTableID);
                                    // When both the linked field and the current field are key
                                    // fields referencing another table, an extra mapping rewrites
                                    // the current field's caption expression into the linked one.
                                    // Example: caption fields C1 and C2 on field F of table T
                                    // build T[F][C1]+"|"+T[F][C2].
                                    if (Cache.DataDefinitions.IsKeyField(fd))
                                    {
                                        string s_refKeyInfo = "";
                                        for (int index = 0; index < view.CaptionFieldCount; index++)
                                        {
                                            var id = view.CaptionFieldsID[index];
                                            var temp_fd = Cache.DataDefinitions.GetField(id);
                                            s_refKeyInfo += fd.TableName + "[" + fd.FieldName + "][" + temp_fd.FieldName + "]";
                                            if (index < view.CaptionFieldCount - 1)
                                            {
                                                s_refKeyInfo += "+\"|\"" + "+";
                                            }
                                        }
                                        var cur_fd = Cache.DataDefinitions.DataController.QueryFieldDefine(Convert.ToInt32(item.Value));
                                        if (cur_fd.ReferField > 0)
                                        {
                                            var cur_refFd = Cache.DataDefinitions.DataController.QueryFieldDefine(cur_fd.ReferField);
                                            var cur_view =
                                                Cache.DataDefinitions.EntityViewController.GetDefaultEntityViewByTable(
                                                    cur_refFd.OwnerTableID);
                                            if (Cache.DataDefinitions.IsKeyField(cur_fd))
                                            {
                                                string cur_s_refKeyInfo = "";
                                                for (int index = 0; index < cur_view.CaptionFieldCount; index++)
                                                {
                                                    var id = cur_view.CaptionFieldsID[index];
                                                    var temp_fd = Cache.DataDefinitions.GetField(id);
                                                    cur_s_refKeyInfo += cur_fd.TableName + "[" + cur_fd.FieldName + "][" + temp_fd.FieldName + "]";
                                                    if (index < cur_view.CaptionFieldCount - 1)
                                                    {
                                                        cur_s_refKeyInfo += "+\"|\"" + "+";
                                                    }
                                                }

                                                // Add throws if an earlier token already mapped the
                                                // same caption expression.
                                                mappingDict.Add(cur_s_refKeyInfo, s_refKeyInfo);
                                            }
                                        }
                                    }

                                }
                                mappingDict.Add(item.Key, fd.TableName + "[" + fd.Code + "]");
                            }
                            else
                            {
                                var tempExp = thereRow[item.Value].ToString();
                                mappingDict.Add(item.Key, tempExp);
                            }
                        }
                        else
                        {
                            isAllMapped = false;
                        }
                    }
                }
            }
            return mappingDict;
        }
        /// <summary>
        /// Parses the expression with the task's formula parser and allocates its query fields, so
        /// each data node carries a resolved QueryField before the walk.
        /// </summary>
        private Dictionary<string, string> GetExpMappingOnFieldsInTask(string expression, int defaultTaskId)
        {
            var parser = Cache.CreateFormulaParser(defaultTaskId, true);
            Expression exp = parser.parseExpression(expression);
            exp.AllocAllQueryFields(Cache.QueryAllocator);
            var mappingDict = new Dictionary<string, string>();
            var addedFields = new HashSet<int>();
            RecursiveGetExpMappingOnFields(exp, mappingDict, addedFields, expression);
            return mappingDict;
        }
        /// <summary>
        /// Depth-first walk: data nodes without statistic info map their source token text to the
        /// field id, while statistic nodes recurse into their condition and value nodes instead.
        /// Related nodes and all children are visited afterwards. Each field is mapped once, by the
        /// first token met, so a second spelling of the same field is not recorded.
        /// </summary>
        private void RecursiveGetExpMappingOnFields(Node node, Dictionary<string, string> mappingDict, HashSet<int> addedFields, string expression)
        {
            if (node == null)
                return;
            DynamicDataNode ddn = node as DynamicDataNode;
            if (ddn != null)
            {
                var statisticInfo = ddn.StatisticInfo;
                if (statisticInfo == null)
                {
                    var qf = ddn.QueryField;
                    if (qf != null)
                    {
                        FieldDefine fd = Cache.DataDefinitions.GetFieldByColumnName(qf.TableName, qf.FieldName);
                        if (!addedFields.Contains(fd.ID))
                        {
                            // Token text is pulled from the original expression so that the key
                            // matches the text later replaced.
                            ddn.Token.retrieveData(expression);
                            if (!mappingDict.ContainsKey(ddn.Token.data))
                            {
                                mappingDict.Add(ddn.Token.data, fd.ID.ToString());
                                addedFields.Add(fd.ID);
                            }
                        }
                    }
                }
                else
                {
                    RecursiveGetExpMappingOnFields(statisticInfo.condNode, mappingDict, addedFields, expression);
                    RecursiveGetExpMappingOnFields(statisticInfo.valueNode, mappingDict, addedFields, expression);
                }
                RecursiveGetExpMappingOnFields(ddn.RelatedNode, mappingDict, addedFields, expression);
            }
            for (int i = 0, count = node.ChildCount; i < count; i++)
            {
                Node child = node.GetChild(i);
                RecursiveGetExpMappingOnFields(child, mappingDict, addedFields, expression);
            }
        }
        /// <summary>
        /// queryInfos needs a key for every builder, with non-null MasterKeys holding a string "时期"
        /// entry; that value is copied onto each builder. Nothing happens before BuildDataQuery.
        /// </summary>
        public void SetBuildersWorkPeriod(Dictionary<int, CommonQueryImpl> queryInfos)
        {
            if (_builders!=null)
            {
                foreach (var builder in _builders)
                {
                    builder.Value.CurrentWorkPeriod = (string) queryInfos[builder.Key].MasterKeys["时期"];
                }
            }
        }
    }
}
