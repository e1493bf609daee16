/*
 * Fills an analysis table row by row during formula execution, then groups, sorts and subtotals
 * it. doInitialization takes the executor's local context as the target DataTableWrapper in
 * insert-only mode, and the first suitable doPreparation runs DeleteAllExistingRows once. Each
 * loop step calls AddRow, which adds a row only when every DoListConditions reader is true, and
 * CommitRows, which deletes the rows added since the last commit if any RollBackConditions reader
 * is false. doExecution hands the table either to an enabled EntityGrouper or to
 * DataSheetProcessor, which calls back CreateTotleRow to build subtotal rows.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Analyze
{
    using com.miletra.expression.common;
    using com.miletra.expression.executors;
    using com.miletra.expression.nodes;
    using com.miletra.expression.query;
    using CaltaFen.Nep;
    using CaltaFen.ROL.DataAccess.Impl.Data;
    using CaltaFen.ROL.DataAccess.Impl.Definitions;
    using CaltaFen.ROL.DataAccess.Impl.Expressions;
    using CaltaFen.ROL.DataAccess.Impl.Analyze.SortAndGroup;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.Definitions.View;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;

    public class AnalExecRegion : FormulaExecRegion
    {
        /// <summary>
        /// Task info from the doPreparation call that ran DeleteAllExistingRows. AddRow passes it
        /// to checkRunTask, and it stays null if that branch never ran.
        /// </summary>
        private INameValueProvider _analTaskInfo;
        /// <summary>
        /// Target table, taken from ExecContext.LocalContext in doInitialization. AddRow,
        /// CreateTotleRow and the grouping helpers dereference it, so they need initialization with
        /// name-value task info first.
        /// </summary>
        private DataTableWrapper _tableWrapper;
        /// <summary>
        /// Rows added by AddRow since the last CommitRows. A rollback deletes only these rows, and
        /// CommitRows empties the list either way.
        /// </summary>
        private readonly List<DataRow> _toCommitRows;
        /// <summary>
        /// Kept for casting to ROLExecContext when grouping and when resolving field definitions.
        /// </summary>
        private readonly ExprGlobalContext _context;
        private CalcExecutor _formInnerCalcExecutor;
        /// <summary>
        /// Makes the deletion before the run happen once per instance; doReset leaves it set.
        /// </summary>
        private bool _originalDataDeleted = false;

        public AnalExecRegion(ExprGlobalContext context, DimensionSet masterDimensions, DimensionSet loopDimensions, DataDefinitionsCache definitionsCache)
            : base(context, masterDimensions, loopDimensions, definitionsCache)
        {
            AllExpressions = new NodeSet(null);
            AllExpressionItems = new List<EvalItem>(0);
            DoListConditions = new List<com.miletra.expression.common.DataReader>(0);
            RollBackConditions = new List<com.miletra.expression.common.DataReader>(0);
            _toCommitRows = new List<DataRow>();
            _context = context;
        }

        public NodeSet AllExpressions { get; private set; }

        public List<EvalItem> AllExpressionItems { get; private set; }

        /// <summary>
        /// Every reader must yield true for AddRow to add a row; an empty list adds rows
        /// unconditionally.
        /// </summary>
        public List<DataReader> DoListConditions { get; private set; }

        /// <summary>
        /// If any reader yields false, CommitRows deletes the pending rows. With an empty list
        /// nothing is deleted, and the grouper is neither committed nor rolled back.
        /// </summary>
        public List<DataReader> RollBackConditions { get; private set; }

        /// <summary>
        /// Created on first use over the region's ExecContext with priority 160. It is then reused
        /// for every subtotal row built in CreateTotleRow.
        /// </summary>
        public CalcExecutor FormInnerCalcExecutor
        {
            get
            {
                if (_formInnerCalcExecutor == null)
                {
                    _formInnerCalcExecutor = new CalcExecutor(base.ExecContext);
                    _formInnerCalcExecutor.Priority = 160;
                }
                return _formInnerCalcExecutor;
            }
        }

        /// <summary>
        /// Optional. When set and IsEnable is true, it receives each added row's entity key,
        /// follows commit and rollback, and replaces GroupAndSort in doExecution.
        /// </summary>
        internal EntityGrouper EntityGrouper { get; set; }

        /// <summary>
        /// Builds a separate QuerySqlBuilder flagged ForUpdateOnly. It copies the master
        /// dimensions, query fields, ordering, version dates and a clone of the column filters from
        /// _sqlBuilder. The builder is bound to a fresh DataTableWrapper, so the region's own
        /// _tableWrapper is not touched. The rows matching masterKeys are opened and then committed
        /// with no rows to add.
        /// </summary>
        private void DeleteAllExistingRows(INameValueProvider masterKeys)
        {
            //完成非分行和分行情况下执行前删除已有数据的方法
            DataTableWrapper dataTableWrapper = new DataTableWrapper(base.ExecContext.GlobalContext);
            dataTableWrapper.DataAreaCode = ((ROLExecContext)Context).DataAreaCode;
            dataTableWrapper.DesignTimeData = ((ROLExecContext)Context).DesignTimeData;
            dataTableWrapper.Versions = ((ROLExecContext)Context).Versions;
            QuerySqlBuilder builder = new QuerySqlBuilder(_sqlBuilder.DataDefinitions, ((ROLExecContext)Context).Context.Dao);
            builder.MasterDimensions = _sqlBuilder.MasterDimensions;
            builder.QueryTableFields = QueryRegion;
            builder.OrderByItems.AddRange(_sqlBuilder.OrderByItems);
            builder.QueryVersionDate = _sqlBuilder.QueryVersionDate;
            builder.QueryVersionStartDate = _sqlBuilder.QueryVersionStartDate;
            builder.ForUpdateOnly = true;
            if (_sqlBuilder.ColValueFilters != null)
            {
                // Cloned so the filters are not shared with _sqlBuilder.
                builder.ColValueFilters = _sqlBuilder.ColValueFilters.Clone();
            }
            builder.ResultTable = dataTableWrapper;
            builder.BuildSql();
            ROLExecContext rolContext = (ROLExecContext)Context;
            dataTableWrapper.OpenDataTable(rolContext.Context.Dao, masterKeys);
            List<DataRowImpl> addRows = new List<DataRowImpl>(0);

            // The same empty list is passed for all three row-list arguments.
            dataTableWrapper.CommitDataTable(rolContext.Context, masterKeys, true, addRows, addRows, addRows, null, _sqlBuilder.QueryVersionDate, true);
        }
        /// <summary>
        /// EntityGrouper is initialized before base initialization. Only name-value init info sets
        /// up the table: the task is disassembled first. The local context read afterwards must be
        /// a DataTableWrapper, or an AnalParseException is thrown.
        /// </summary>
        protected override bool doInitialization(object initInfo)
        {
            if (EntityGrouper != null)
            {
                EntityGrouper.Initialization();
            }
            bool initialized = base.doInitialization(initInfo);
            if (initInfo is INameValueProvider)
            {
                disassembleTask(initInfo);
                _tableWrapper = base.ExecContext.LocalContext as DataTableWrapper;
                if (_tableWrapper == null)
                {
                    throw new AnalParseException("分析表罗列指标过多，不支持");
                }
                _tableWrapper.InsertOnly = true;
            }

            return initialized;
        }

        protected override void doPreparation(object taskInfo)
        {
            // Deletion needs name-value task info and an existing _sqlBuilder. Once it has run,
            // later preparations skip it and keep the first task info.
            if (!_originalDataDeleted && taskInfo is INameValueProvider && _sqlBuilder != null)
            {
                _analTaskInfo = (INameValueProvider)taskInfo;
                DeleteAllExistingRows(_analTaskInfo);
                _originalDataDeleted = true;
            }
            base.doPreparation(taskInfo);
        }

        /// <summary>
        /// Returns early, adding nothing, at the first DoListConditions reader that is false.
        /// Otherwise a new row becomes the wrapper's CurrentRow and is queued for CommitRows. The
        /// calc task is then checked with the task info saved in doPreparation, not with the
        /// argument. With an enabled grouper, taskInfo must be a DimValueSet, and its key is
        /// recorded.
        /// </summary>
        public void AddRow(ExecutorContext context, object taskInfo)
        {
            if (DoListConditions.Count > 0)
            {
                for (int i = 0, size = DoListConditions.Count; i < size; ++i)
                {
                    if (!DoListConditions[i].readData().AsBool)
                    {
                        return;
                    }
                }
            }
            _tableWrapper.NewRow(((ROLExecContext)context).Context);
            _toCommitRows.Add(_tableWrapper.CurrentRow);
            base.CalcExecutor.checkRunTask(_analTaskInfo);
            if (EntityGrouper != null && EntityGrouper.IsEnable)
            {
                EntityGrouper.AddEntityKey((DimValueSet)taskInfo);
            }
        }

        /// <summary>
        /// Delegate target for DataSheetProcessor. Copies the given values by column index and
        /// writes groupTag into the group column. When a string title column exists, it also writes
        /// the caption looked up for groupTag, or null if none is found. The row is made with
        /// CreateRow, so it is not queued in _toCommitRows; its formulas are then run through
        /// FormInnerCalcExecutor.
        /// </summary>
        public DataRow CreateTotleRow(IContext context, Dictionary<int, object> values, string groupFieldName, object groupTag)
        {
            DataRow row = _tableWrapper.CreateRow(context);
            foreach (var pair in values)
            {
                row[pair.Key] = pair.Value;
            }
            row[groupFieldName] = groupTag;
            string titleFieldCode = FindTitleFieldCodeForTotleRow();
            if (!string.IsNullOrEmpty(titleFieldCode))
            {
                row[titleFieldCode] = QueryTitleForTotleRow(context, groupFieldName, groupTag.ToString());
            }
            INameValueProvider nv = _tableWrapper.PrepareDataRow(row);
            FormInnerCalcExecutor.runTask(nv);
            return row;
        }

        /// <summary>
        /// Stops at the first RollBackConditions reader that is false; then every pending row is
        /// deleted and an enabled grouper rolls back. Otherwise an enabled grouper commits. Pending
        /// rows are cleared in all cases, so each row is judged by only one commit.
        /// </summary>
        public void CommitRows(ExecutorContext context, object taskInfo)
        {
            if (RollBackConditions.Count > 0)
            {
                bool flag = false;
                for (int i = 0, size = RollBackConditions.Count; i < size; ++i)
                {
                    if (!(RollBackConditions[i].readData().AsBool))
                    {
                        flag = true;
                        break;
                    }
                }
                if (flag)
                {
                    foreach (var item in _toCommitRows)
                    {
                        item.Delete();
                    }
                    if (EntityGrouper != null && EntityGrouper.IsEnable)
                    {
                        EntityGrouper.Rollback();
                    }
                }
                else if (EntityGrouper != null && EntityGrouper.IsEnable)
                {
                    EntityGrouper.Commit();
                }
            }
            _toCommitRows.Clear();
        }

        /// <summary>
        /// Clearing the cached sort clause makes GenerateSortCondition rebuild it from the new
        /// properties.
        /// </summary>
        public void SetListProp(FloatingRowListProp floatingRowListProp)
        {
            _floatingRowListProp = floatingRowListProp;
            _sortCondition = null;
        }

        /// <summary>
        /// An enabled EntityGrouper gets the table with the comma-joined sort clause; otherwise
        /// grouping uses the floating-row properties directly. Always reports success.
        /// </summary>
        protected override bool doExecution(object taskInfo)
        {
            if (EntityGrouper != null && EntityGrouper.IsEnable)
            {
                string sortCondition = GenerateSortCondition();
                EntityGrouper.Group(_tableWrapper, sortCondition);
            }
            else
            {
                GroupAndSort();
            }
            return true;
        }

        protected override void doReset()
        {
        }

        /// <summary>
        /// Splits the field, flag and width lists on commas, semicolons and square brackets, so
        /// "[A],[B]" and "A;B" both give A and B. Does nothing without properties, or when both
        /// field lists are empty.
        /// </summary>
        private void GroupAndSort()
        {
            if (_floatingRowListProp == null)
            {
                return;
            }
            char[] seperators = { ',', ';', '[', ']' };
            string[] groupFields = _floatingRowListProp.ClassifyFields.Split(seperators, StringSplitOptions.RemoveEmptyEntries);
            string[] sortFields = _floatingRowListProp.SortFields.Split(seperators, StringSplitOptions.RemoveEmptyEntries);
            if (groupFields.Length == 0 && sortFields.Length == 0)
            {
                return;
            }
            DataSheetProcessor sheetPrecessor = new DataSheetProcessor(
                _tableWrapper,
                _floatingRowListProp.ClassifySumOnly,
                _floatingRowListProp.MaxRowCount,
                GetFieldGartherTypes(),
                FindTitleFieldCodeForTotleRow()
                );
            // Sort fields and flags are re-joined with commas for the processor.
            if (sortFields.Length != 0)
            {
                string[] sortFlags = _floatingRowListProp.SortFlags.Split(seperators, StringSplitOptions.RemoveEmptyEntries);
                sheetPrecessor.AddSortConditon(string.Join(",", sortFields), string.Join(",", sortFlags));
            }
            if (groupFields.Length != 0)
            {
                string[] classifyWidths = _floatingRowListProp.ClassifyWidths.Split(seperators, StringSplitOptions.RemoveEmptyEntries);
                sheetPrecessor.TotleRowCreator = new CreateTotleRow(CreateTotleRow);
                // Without widths, each group field gets its own grouping. With widths, only the
                // first group field is grouped, using the widths concatenated: "[2][4]" becomes
                // "24".
                if (classifyWidths.Length == 0)
                {
                    foreach (var item in groupFields)
                    {
                        sheetPrecessor.AddFieldGroupConditon(item, GroupType.gt_StatAndOrderly);
                    }
                }
                else
                {
                    string classifyWidth = string.Join(string.Empty, classifyWidths);
                    sheetPrecessor.AddInnerFieldGroupCondition(groupFields[0], classifyWidth, GroupType.gt_StatAndOrderly);
                }
            }
            sheetPrecessor.GroupAndSort(((ROLExecContext)_context).Context);
        }

        /// <summary>
        /// _fieldColumnIndex maps field uid to column index. The result maps column index to gather
        /// type and leaves out FGT_NONE fields.
        /// </summary>
        private Dictionary<int, FieldGatherType> GetFieldGartherTypes()
        {
            Dictionary<int, int> columnFieldIndex = _tableWrapper._fieldColumnIndex;
            Dictionary<int, FieldGatherType> fieldAndGatherTypes = new Dictionary<int, FieldGatherType>(columnFieldIndex.Count);
            int columnIdx;
            int fieldUid;
            FieldDefine field;
            foreach (var pair in columnFieldIndex)
            {
                columnIdx = pair.Value;
                fieldUid = pair.Key;
                field = QueryFieldDefine(fieldUid);
                if (field.GatherType != FieldGatherType.FGT_NONE)
                {
                    fieldAndGatherTypes.Add(columnIdx, field.GatherType);
                }
            }
            return fieldAndGatherTypes;
        }

        /// <summary>
        /// Resolves the uid through the compiled cache's traced query field to a field name, then
        /// looks up that field's definition by code.
        /// </summary>
        private FieldDefine QueryFieldDefine(int fieldUid)
        {
            DefinitionsCache defsCache = (DefinitionsCache)CaltaFen.Nep.Context.GetRolContext(((ROLExecContext)_context).Context).Instance.CompiledCache;
            QueryField queryField = defsCache.QueryAllocator.GetTracedQueryField(fieldUid);
            FieldDefine field = defsCache.DataDefinitions.GetFieldByCode(queryField.FieldName);
            return field;
        }

        #region 函数处理相关

        //排序所依据的字段可能有多个，将多个字段按优先级组织SQL，保证能按第一个排序字段完成最大的分类和排序任务
        private string _sortCondition;
        /// <summary>
        /// Set by SetListProp. When null, GroupAndSort does nothing and GenerateSortCondition
        /// returns null.
        /// </summary>
        protected FloatingRowListProp _floatingRowListProp;

        /// <summary>
        /// Cached after the first build while properties are set. Splits on commas only and skips
        /// fields that are not columns of the table. Flags are paired by each field's original
        /// position: "0" or a missing flag gives ASC, anything else DESC. Example: SortFields
        /// "A,B,C" with SortFlags "1", where C is not a column, gives "A DESC,B ASC".
        /// </summary>
        private string GenerateSortCondition()
        {
            if (_sortCondition != null)
            {
                return _sortCondition;
            }
            StringBuilder queryBuilder = new StringBuilder();
            if (_floatingRowListProp != null)
            {
                string[] sortFields = _floatingRowListProp.SortFields.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] sortFlags = _floatingRowListProp.SortFlags.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0, size = sortFields.Length; i < size; ++i)
                {
                    if (_tableWrapper.DataTable.Columns.Contains(sortFields[i]))
                    {
                        string sortFlag = "0";
                        if (sortFlags.Length > i)
                        {
                            sortFlag = sortFlags[i];
                        }
                        queryBuilder.Append(string.Format("{0} {1},", sortFields[i], sortFlag == "0" ? "ASC" : "DESC"));
                    }
                }
                if (queryBuilder.Length > 0)
                {
                    // Drops the trailing comma.
                    queryBuilder.Remove(queryBuilder.Length - 1, 1);
                }
                _sortCondition = queryBuilder.ToString();
            }
            return _sortCondition;
        }

        #endregion

        /// <summary>
        /// Picks the string field with the largest Size among the table's columns; on a tie the
        /// first one seen wins. An empty string means there is no title column.
        /// </summary>
        private string FindTitleFieldCodeForTotleRow()
        {
            Dictionary<int, int> columnFieldIndex = _tableWrapper._fieldColumnIndex;
            int curMaxCodeName = 0;
            string titleFieldCode = string.Empty;
            int fieldUid;
            FieldDefine field;
            foreach (var pair in columnFieldIndex)
            {
                fieldUid = pair.Key;
                field = QueryFieldDefine(fieldUid);
                if (field.Type == FieldType.FIELD_TYPE_STRING && field.Size > curMaxCodeName)
                {
                    curMaxCodeName = field.Size;
                    titleFieldCode = field.Code;
                }
            }
            return titleFieldCode;
        }

        /// <summary>
        /// Loads the grouped entity's default view in simple mode, with no master keys, across all
        /// date versions. Returns the caption of the row whose head entity key equals keyValue, or
        /// null when there is no view or no match.
        /// </summary>
        private string QueryTitleForTotleRow(IContext context, string groupFieldCode, string keyValue)
        {
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
            query.MasterKeys = new NameValueSet();
            query.LoadMode = EntityLoadMode.Simple;
            query.EntityView = QueryEntityViewByGroupField(groupFieldCode);
            if (query.EntityView == null)
            {
                return null;
            }
            query.QueryVersionDate = TableDefine.DateVersionForAll;
            using (IEntityTable queryData = query.ExecuteReader(context))
            {
                IDataRow row = queryData.FindByHeadEntityKey(keyValue);
                if (row != null)
                {
                    return row.RowCaption;
                }
            }
            return null;
        }

        /// <summary>
        /// The group field must be a table column with a nonzero ReferField. The reference chain is
        /// then followed until FindField returns null: if A refers to B and B to C, the result is
        /// C. The default entity view of C's owner table is returned.
        /// </summary>
        private EntityViewDefine QueryEntityViewByGroupField(string groupFieldCode)
        {
            FieldDefine groupField = QueryGroupFieldByCode(groupFieldCode);
            if (groupField == null)
            {
                return null;
            }
            DefinitionsCache defsCache = (DefinitionsCache)CaltaFen.Nep.Context.GetRolContext(((ROLExecContext)_context).Context).Instance.CompiledCache;
            DataDefinitionsCache dataDefinitions = defsCache.DataDefinitions;
            if (groupField.ReferField == 0)
            {
                return null;
            }
            FieldDefine groupFieldRefer = dataDefinitions.GetField(groupField.ReferField); ;
            if (groupFieldRefer == null)
            {
                return null;
            }
            FieldDefine preGroupFieldRefer;
            while ((preGroupFieldRefer = dataDefinitions.FindField(groupFieldRefer.ReferField)) != null)
            {
                groupFieldRefer = preGroupFieldRefer;
            }
            EntityViewDefine view = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().GetDefaultEntityViewByTable(groupFieldRefer.OwnerTableID);
            return view;
        }

        /// <summary>
        /// Linear search over the table's fields by code; null when absent.
        /// </summary>
        private FieldDefine QueryGroupFieldByCode(string groupFieldCode)
        {
            Dictionary<int, int> columnFieldIndex = _tableWrapper._fieldColumnIndex;
            int fieldUid;
            FieldDefine field;
            foreach (var pair in columnFieldIndex)
            {
                fieldUid = pair.Key;
                field = QueryFieldDefine(fieldUid);
                if (field.Code == groupFieldCode)
                {
                    return field;
                }
            }
            return null;
        }
    }
}
