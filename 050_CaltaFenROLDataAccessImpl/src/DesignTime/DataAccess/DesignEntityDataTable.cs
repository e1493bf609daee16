/*
 * Wraps the first DataTable of a design-time entity query result as an editable row set. Each
 * DataRow gets a DesignEntityRow wrapper, held in a list plus two lookup maps: one by row key
 * values and one by row id. The constructor leaves the list and maps unset, so InitAllIDataRows
 * must run before any lookup. Appends, deletes and field edits go only to the DataTable and are
 * reported to any DataChangeTracerList in the ROL context. Nothing reaches the database until
 * DoCommitChanges sorts rows by DataRowState, hands them to the committer, then trims the indexes
 * and accepts the changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using com.miletra.expression.common;
using com.miletra.expression.nodes;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Design;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.DesignTime.Cache;
using CaltaFen.ROL.DataAccess.Versions;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.DesignTime.DataAccess {
    /// <summary>
    /// _rowKeySearch and _recidSearch become null after ClearAllRows or a large delete, and a null
    /// key map is what makes LoadAllRows rebuild. _emptyDataRows holds NewEmptyRow rows whose
    /// DataRows are already in the table but are absent from the list and maps. DoCommitChanges
    /// calls the overridable BeforeCommitChanges, WholeTableCheck, CommitterTable and
    /// AfterDataCommit in that order.
    /// </summary>
    internal class DesignEntityDataTable : DesignEntityDataAssist, IDesignDataTable {
        /// <summary>
        /// 实体表顺序表达式构造后的下标
        /// </summary>
        protected int _singleOrderByFieldIndex = -1;
        /// <summary>
        /// 查询使用的 帮助工具
        /// </summary>
        protected readonly DesignEntityQueryHelper _entityQueryHelper;

        /// <summary>
        /// 快速列表， 通过关键字值集寻找DataRow
        /// </summary>
        private Dictionary<DimValueSet, DesignEntityRow> _rowKeySearch;

        /// <summary>
        /// 数据提交 帮助者
        /// </summary>
        private readonly DesignEntityTableCommitter _committer;
        /// <summary>
        /// EntityDataRow 行列表
        /// </summary>
        private List<DesignEntityRow> _designDataRows;

        /// <summary>
        /// 被包装的数据对象
        /// </summary>
        protected readonly DataTable _dataTable;

        /// <summary>
        /// 数据格式化对象
        /// </summary>
        protected readonly DataFormat _dataFormat;

        /// <summary>
        /// 空行
        /// </summary>
        private List<DesignEntityEmptyRow> _emptyDataRows = new List<DesignEntityEmptyRow>();

        /// <summary>
        /// 通过rowid快速定位DataRow的内存数据
        /// </summary>
        private Dictionary<object, DesignEntityRow> _recidSearch;

        /// <summary>
        /// Set true once InitAllIDataRows has loaded the rows; it is never reset to false in this
        /// class.
        /// </summary>
        protected bool IsInitAllIDataRows = false;

        /// <summary>
        /// 查询使用的 帮助工具
        /// </summary>
        internal DesignEntityQueryHelper EntityQueryHelper {
            get { return _entityQueryHelper; }
        }

        protected ICollection<FieldDefine> DimFields {
            get {
                return EntityTableRunInfo.DimFields;
            }
        }

        /// <summary>
        /// 数据格式化对象
        /// </summary>
        public DataFormat DataFormat {
            get { return _dataFormat; }
        }

        public CaltaFen.ROL.DataAccess.Impl.Definitions.TableRunInfo EntityTableRunInfo {
            get { return _entityQueryHelper.EntityTableRunInfo; }
        }

        public bool IsReadOnly {
            get { return _entityQueryHelper.IsResultReadOnly; }
        }

        /// <summary>
        /// The DataChangeTracerList is fetched from this context again on every append, delete and
        /// field edit, so a tracer list put into the context later is still notified.
        /// </summary>
        internal IContext Context;

        /// <summary>
        /// Reuses the DataFormat stored in the ROL context. When none exists, it creates one for
        /// the current user and stores it, so later tables share it. Rows are not loaded here;
        /// InitAllIDataRows must be called before FindRow, Count or the indexer.
        /// </summary>
        internal DesignEntityDataTable(IContext context, DesignDefinitionsProvider cache,
            DesignEntityResultAfterQuery entityResult)
            : base(cache) {
            if (entityResult == null) {
                throw new ArgumentNullException("entityResult");
            }
            if (cache == null) {
                throw new ArgumentNullException("cache");
            }
            _entityQueryHelper = entityResult._entityQueryHelper;

            // 数据集
            _dataTable = _entityQueryHelper.EntityDataSet.Tables[0];
            ROLContext rolContext = Nep.Context.GetRolContext(context);

            // 数据格式化对象
            _dataFormat = rolContext.Get<DataFormat>();
            if (_dataFormat == null) {
                _dataFormat = new DataFormat(rolContext.UserID);
                rolContext.Put(_dataFormat);
            }
            Context = context;
            // The committer gets its own result wrapper around the same query helper, so it works
            // on the same data set and field information as this table.
            _committer = new DesignEntityTableCommitter(new DesignEntityResultAfterQuery(_entityQueryHelper), context);

        }
        /// <summary>
        /// 加载所有的内存数据行到列表
        /// </summary>
        internal void InitAllIDataRows() {
            // LoadAllRows returns at once when the list and key map already exist, so after a
            // commit this only rebuilds indexes that DoCommitChanges dropped.
            this.LoadAllRows();
            IsInitAllIDataRows = true;
        }

        /// <summary>
        /// Empties the list but keeps it allocated, while setting both maps to null; the DataTable
        /// itself is not touched.
        /// </summary>
        protected virtual void ClearAllRows() {
            _designDataRows.Clear();
            if (_rowKeySearch != null) {
                _rowKeySearch.Clear();
                _rowKeySearch = null;
            }
            if (_recidSearch != null) {
                _recidSearch.Clear();
                _recidSearch = null;
            }
        }

        protected virtual void LoadAllRows() {
            // Both conditions are needed: after ClearAllRows the list exists but the key map is
            // null, and that must still trigger a reload.
            if (_designDataRows != null && _rowKeySearch != null) {
                return;
            }

            DataRowCollection rows = _entityQueryHelper.EntityDataSet.Tables[0].Rows;
            // All three collections are replaced, discarding old wrappers, and sized to the
            // current row count.
            _rowKeySearch = new Dictionary<DimValueSet, DesignEntityRow>(rows.Count);
            _designDataRows = new List<DesignEntityRow>(rows.Count);
            _recidSearch = new Dictionary<object, DesignEntityRow>(rows.Count);
            foreach (DataRow dataRow in _entityQueryHelper.EntityDataSet.Tables[0].Rows) {
                // Every row in the collection gets a wrapper whatever its RowState, and
                // DataRowAdded throws if two rows carry equal key values.
                DesignEntityRow designEntityRow = DesignEntityRow.NewEntityRowWithAllValue(this, dataRow);
                DataRowAdded(designEntityRow);
            }
        }

        /// <summary>
        /// 数据行内存对象添加到内存索引中
        /// </summary>
        /// <param name="designEntityRow"></param>
        protected virtual void DataRowAdded(DesignEntityRow designEntityRow) {
            if (designEntityRow == null) {
                return;
            }
            // Dictionary.Add throws ArgumentException on a repeated key set, so callers check
            // CheckNewRowKeysIsExistInDataTable first. The maps must already exist, which
            // LoadAllRows ensures.
            _rowKeySearch.Add(designEntityRow.RowKeys, designEntityRow);
            _designDataRows.Add(designEntityRow);
            // When the result has no valid row id column, no id is indexed and FindByRowRecID
            // refuses to search.
            if (!_entityQueryHelper.IsColumnIndexInvalid(_entityQueryHelper.RowFieldColumnIndex)) {
                _recidSearch.Add(designEntityRow.GetRowIdValue(), designEntityRow);
            }
        }

        /// <summary>
        /// 数据行内存对象从内存索引中删除
        /// </summary>
        /// <param name="designEntityRow"></param>
        protected virtual void DataRowRemoved(DesignEntityRow designEntityRow) {
            if (designEntityRow == null) {
                return;
            }
            // DoCommitChanges may already have set the maps to null after a large delete, so each
            // map is skipped when null.
            if (_rowKeySearch != null) {
                _rowKeySearch.Remove(designEntityRow.RowKeys);
            }
            // Matches by reference to the same RowKeys object, not by value, and removes at most
            // the first such entry.
            for (int i = 0, count = _designDataRows.Count; i < count; i++) {
                if (ReferenceEquals(_designDataRows[i].RowKeys, designEntityRow.RowKeys)) {
                    _designDataRows.RemoveAt(i);
                    break;
                }
            }
            if (_recidSearch != null && !_entityQueryHelper.IsColumnIndexInvalid(_entityQueryHelper.RowFieldColumnIndex)) {
                // ADO.NET gives a deleted DataRow no Current version, so the id is read from the
                // Original values. These still exist because AcceptChanges has not yet run.
                object rowRecId = DataRowWrapper.ReadKeyFieldValue(designEntityRow.DataRow,
                    _entityQueryHelper.RowFieldColumnIndex, DataRowVersion.Original);
                _recidSearch.Remove(rowRecId);
            }
        }

        /// <summary>
        /// Each mutating entry point calls this first; the message names the operation through
        /// UpdateModeStr.
        /// </summary>
        protected void CheckIsReadOnlyTableAndThrowEx(UpdateMode updateMode) {
            if (IsReadOnly) {
                throw new InvalidOperationException(
                    string.Format("只读表不允许{0}行", updateMode.UpdateModeStr));
            }
        }

        /// <summary>
        /// Returns false for a null id instead of letting the dictionary throw; expects
        /// _recidSearch to be loaded.
        /// </summary>
        protected bool TryGetDesignEntityRowByRowId(object rowId, out DesignEntityRow result) {
            result = null;
            if (rowId == null) {
                return false;
            }
            return _recidSearch.TryGetValue(rowId, out result);
        }

        protected bool TryGetDesignEntityRowByRowKey(DimValueSet rowKeys, out DesignEntityRow result) {
            result = null;
            if (rowKeys == null) {
                return false;
            }
            return _rowKeySearch.TryGetValue(rowKeys, out result);
        }

        /// <summary>
        /// List.AsReadOnly returns a live view, not a snapshot, so callers see later additions and
        /// removals.
        /// </summary>
        protected IList<DesignEntityRow> GetDesignEntityRow() {
            return _designDataRows.AsReadOnly();
        }

        private bool CheckNewRowKeysIsExistInDb(DimValueSet rowKeys) {
            // Asks the committer whether the key set already exists in the database, covering rows
            // that are not in this result.
            return _committer.CheckRowIsExistInDb(rowKeys);
        }

        private bool CheckNewRowKeysIsExistInDataTable(DimValueSet rowKeys) {
            return _rowKeySearch.ContainsKey(rowKeys);
        }

        public void Dispose() {
            // Clears the rows and maps, then disposes the query helper that supplies the data set
            // this table wraps.
            this.ClearAllRows();
            _entityQueryHelper.Dispose();
        }

        public string DataAreaCode {
            get { return _entityQueryHelper.DataAreaCode; }
        }

        public IFieldsInfo FieldsInfo {
            get { return _entityQueryHelper.FieldInfos; }
        }

        public int DefaultTaskId {
            get { return _entityQueryHelper.TaskId; }
            // The task id always comes from the query helper; assigning it throws.
            set { throw new ApplicationException("不能进行设置值"); }
        }

        public INameValueProvider MasterKeys {
            get { return _entityQueryHelper.MasterKeys; }
        }

        public DimensionSet MasterDimensions {
            get {
                // A result without master keys reports no master dimensions, so SetKey and GetKey
                // then treat every mapped dimension as a row dimension.
                if (MasterKeys == null) {
                    return DimensionSet.Empty;
                }
                return MasterKeys.Dimensions;
            }
        }

        public DimensionSet RowDimensions {
            get { return _entityQueryHelper.RowDimensions; }
        }

        public int PageCount {
            // The whole result is held in memory as a single page.
            get { return 1; }
        }

        public int Count {
            // Counts only rows in the list, so empty rows from NewEmptyRow are excluded;
            // TotalCount gives the same number because there is no paging.
            get { return this.GetDesignEntityRow().Count; }
        }

        public int TotalCount {
            get { return this.GetDesignEntityRow().Count; }
        }

        public TableDefine EntityTableDefine {
            get { return this.EntityTableRunInfo.TableDefine; }
        }

        public IDataRow this[int index] {
            get {
                var dataRows = this.GetDesignEntityRow();
                if (index >= dataRows.Count || index < 0) {
                    throw new ArgumentOutOfRangeException("index");
                }
                return dataRows[index];
            }
        }

        public IDataRow FindRow(DimValueSet rowKeys) {
            DesignEntityRow designEntityRow;
            // Lookup compares the whole key set by value. A null rowKeys makes TryGetValue throw
            // ArgumentNullException, whereas TryGetDesignEntityRowByRowKey returns false.
            if (_rowKeySearch.TryGetValue(rowKeys, out designEntityRow)) {
                return designEntityRow;
            }
            return null;
        }

        public IDataRow FindRow(string rowKeyData) {
            // The text is parsed against this table's row dimensions before the same key lookup.
            DimValueSet dimValueSet = new DimValueSet(RowDimensions);
            dimValueSet.ParseString(rowKeyData);
            return this.FindRow(dimValueSet);
        }

        public IDataRow FindByRowRecID(object rowRecId) {
            // Without a row id column _recidSearch holds no entries, so the search throws rather
            // than returning null for every id.
            if (_entityQueryHelper.IsColumnIndexInvalid(_entityQueryHelper.RowFieldColumnIndex)) {
                throw new InvalidOperationException("当前结果集没有行标识，不能使用该方法进行查找");
            }
            DesignEntityRow designEntityRow;
            if (_recidSearch.TryGetValue(rowRecId, out designEntityRow)) {
                return designEntityRow;
            }
            return null;
        }

        public bool RecalculateLookupValue {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public IDataRow AppendRow(DimValueSet rowKeys) {
            // Checks run in this order, with the database query last: read-only, null key values,
            // dimension match, duplicate in memory, duplicate in the database. Any failure throws
            // before the DataTable is touched.
            this.CheckIsReadOnlyTableAndThrowEx(UpdateMode.Insert);

            if (rowKeys.HasAnyNull()) {
                throw new ArgumentException(string.Format("键值集{0}存在空值", rowKeys));
            }

            if (!rowKeys.Dimensions.Equals(RowDimensions)) {
                throw new ArgumentException(
                    string.Format("参数的键集合{0}有误，与{1}不等", rowKeys.Dimensions, RowDimensions));
            }
            if (CheckNewRowKeysIsExistInDataTable(rowKeys)) {
                throw new KeyConflictException(string.Format("数据{0}已经存在，不允许重复添加", rowKeys), rowKeys);
            }
            if (CheckNewRowKeysIsExistInDb(rowKeys)) {
                throw new KeyConflictException(string.Format("数据{0}已经存在，不允许重复添加", rowKeys), rowKeys);
            }

            // Rows.Add puts the new DataRow in the Added state, which is how DoCommitChanges later
            // picks it up as an insert.
            DataRow dataRow = _dataTable.NewRow();
            _dataTable.Rows.Add(dataRow);

            DesignEntityRow designEntityRow = DesignEntityRow.NewEntityRowWithKeyValueSet(this, rowKeys, dataRow);
            this.DataRowAdded(designEntityRow);

            // The tracer is told only after the row is indexed, so it sees a row that FindRow can
            // already return.
            DataChangeTracerList dataChangeTracerList = Nep.Context.GetRolContext(Context).Get<DataChangeTracerList>();
            if (dataChangeTracerList != null) {
                dataChangeTracerList.OnRecordInsert(this, designEntityRow);
            }
            return designEntityRow;
        }

        public IDataRow NewEmptyRow(bool initDefaultValues) {
            // initDefaultValues is ignored; both overloads behave the same.
            return this.NewEmptyRow();
        }

        public IDataRow NewEmptyRow() {
            // The DataRow joins the table at once, but the wrapper is kept only in _emptyDataRows.
            // It is outside Count, FindRow and the maps until AddEmptyRowAfterSetAllValues accepts
            // its keys.
            DimValueSet dimValueSet = new DimValueSet(RowDimensions);
            DataRow newDataRow = _dataTable.NewRow();
            DesignEntityEmptyRow designEntityEmptyRow = DesignEntityRow.NewEmptyRow(this, dimValueSet, newDataRow);
            _emptyDataRows.Add(designEntityEmptyRow);
            _dataTable.Rows.Add(newDataRow);

            DataChangeTracerList dataChangeTracerList = Nep.Context.GetRolContext(Context).Get<DataChangeTracerList>();
            if (dataChangeTracerList != null) {
                dataChangeTracerList.OnRecordInsert(this, designEntityEmptyRow);
            }
            return designEntityEmptyRow;
        }

        internal void AddEmptyRowAfterSetAllValues(DesignEntityEmptyRow emptyRow) {
            // Runs once the empty row's key values are filled in. It repeats AppendRow's dimension
            // and duplicate checks, then moves the row from the pending list into the list and
            // maps.
            DimValueSet rowKeys = emptyRow.RowKeys;

            if (!rowKeys.Dimensions.Equals(RowDimensions)) {
                throw new ArgumentException(
                    string.Format("参数的键集合{0}有误，与{1}不等", rowKeys.Dimensions, RowDimensions));
            }
            if (CheckNewRowKeysIsExistInDataTable(rowKeys)) {
                throw new KeyConflictException(string.Format("数据{0}已经存在，不允许重复添加", rowKeys), rowKeys);
            }
            if (CheckNewRowKeysIsExistInDb(rowKeys)) {
                throw new KeyConflictException(string.Format("数据{0}已经存在，不允许重复添加", rowKeys), rowKeys);
            }

            _emptyDataRows.Remove(emptyRow);
            this.DataRowAdded(emptyRow);
        }

        internal void DeleteEmptyRow(DesignEntityEmptyRow emptyRow) {
            // Only drops the row from the pending list, which lets DoCommitChanges proceed.
            _emptyDataRows.Remove(emptyRow);
        }

        public int DeleteRow(DimValueSet rowKeys) {
            CheckIsReadOnlyTableAndThrowEx(UpdateMode.Delete);

            // An all-null key set is refused, so removing every row requires DeleteAll(true).
            if (rowKeys.IsAllNull()) {
                throw new ArgumentException("不支持删除所有记录");
            }

            DataChangeTracerList dataChangeTracerList = Nep.Context.GetRolContext(Context).Get<DataChangeTracerList>();
            // With every key value set, a row with exactly those keys is deleted directly and 1 is
            // returned. Otherwise, or when no such row exists, the loop deletes each row whose
            // keys rowKeys.IsWiderOrEqual accepts.
            if (!rowKeys.HasAnyNull()) {
                DesignEntityRow d = (DesignEntityRow)this.FindRow(rowKeys);
                if (d != null) {
                    if (dataChangeTracerList != null) {
                        dataChangeTracerList.OnRecordDelete(this, d);
                    }
                    d.Delete();
                    return 1;
                }
            }
            // Counts the rows passed to Delete; each one is reported to the tracer before Delete
            // is called.
            int rev = 0;
            int count = Count;
            var designEntityRow = this.GetDesignEntityRow();
            for (int i = 0; i < count; i++) {
                DesignEntityRow dataRow = designEntityRow[i];
                if (rowKeys.IsWiderOrEqual(dataRow.RowKeys)) {
                    if (dataChangeTracerList != null) {
                        dataChangeTracerList.OnRecordDelete(this, dataRow);
                    }
                    dataRow.Delete();
                    rev++;
                }
            }
            return rev;
        }

        public int DeleteRow(string rowKeyData) {
            CheckIsReadOnlyTableAndThrowEx(UpdateMode.Delete);
            DimValueSet dimValueSet = new DimValueSet(RowDimensions);
            dimValueSet.ParseString(rowKeyData);
            return DeleteRow(dimValueSet);
        }

        public void DeleteByIndex(int index) {
            CheckIsReadOnlyTableAndThrowEx(UpdateMode.Delete);
            if (index >= Count || index < 0) {
                throw new ArgumentOutOfRangeException("index", string.Format("索引越界，{0}>={1} 或者 {0} < 0", index, Count));
            }

            DesignEntityRow designEntityRow = this.GetDesignEntityRow()[index];
            DataChangeTracerList dataChangeTracerList = Nep.Context.GetRolContext(Context).Get<DataChangeTracerList>();
            if (dataChangeTracerList != null) {
                dataChangeTracerList.OnRecordDelete(this, designEntityRow);
            }
            designEntityRow.Delete();
        }

        public void DeleteAll() {
            this.CheckIsReadOnlyTableAndThrowEx(UpdateMode.Delete);
            // This overload passes false, so after the read-only check it always ends in
            // ROLDataException.
            DeleteAll(false);
        }

        public void DeleteAll(bool canDeleteEntity) {

            CheckIsReadOnlyTableAndThrowEx(UpdateMode.Delete);
            // canDeleteEntity must be true before any row of the entity table is deleted through
            // this method.
            if (!canDeleteEntity) {
                ROLDataException rolException = new
                    ROLDataException("不能用该方法删除“" + this.EntityTableRunInfo.TableDefine.Title + "”");
                throw rolException;
            }

            DataChangeTracerList dataChangeTracerList = Nep.Context.GetRolContext(Context).Get<DataChangeTracerList>();
            var designEntityRow = this.GetDesignEntityRow();
            foreach (DesignEntityRow dataRow in designEntityRow) {
                if (dataChangeTracerList != null) {
                    dataChangeTracerList.OnRecordDelete(this, dataRow);
                }
                dataRow.Delete();
            }
        }

        public bool CommitChanges(bool abandonDataTable) {
            CheckIsReadOnlyTableAndThrowEx(UpdateMode.TableCommit);
            return CommitChanges(false, abandonDataTable);
        }

        public bool CommitChanges(bool ignoreLogicCheck, bool abandonDataTable) {
            CheckIsReadOnlyTableAndThrowEx(UpdateMode.TableCommit);
            return DoCommitChanges(ignoreLogicCheck, abandonDataTable);
        }

        public bool CommitChanges(bool ignoreLogicCheck, bool abandonDataTable, bool cascadeDeletion, bool doValidateAll = true) {
            // Cascading deletion is unavailable at design time whatever the arguments, so this
            // overload always throws.
            throw new NotSupportedException("设计期实体访问不支持级联删除");
        }

        protected bool DoCommitChanges(bool ignoreLogicCheck, bool abandonDataTable) {
            CheckIsReadOnlyTableAndThrowEx(UpdateMode.TableCommit);
            // Pending empty rows already have DataRows in the table but no indexed keys, so the
            // commit waits until each one is accepted or deleted.
            if (_emptyDataRows.Count != 0) {
                throw new InvalidOperationException("请对NewEmptyRow返回的空行进行ValidateAll()校验！");
            }

            this.BeforeCommitChanges();

            List<DesignEntityRow> insertRows = new List<DesignEntityRow>(64);
            List<DesignEntityRow> deleteRows = new List<DesignEntityRow>(64);
            List<DesignEntityRow> updateRows = new List<DesignEntityRow>(64);
            List<INameValueProvider> updateRowsKey = new List<INameValueProvider>(64);
            bool hasChange = false;
            for (int i = 0, count = _designDataRows.Count; i < count; i++) {
                DesignEntityRow designEntityRow = _designDataRows[i];
                // Rows are sorted by ADO.NET row state. Added and Modified rows go through
                // ValidateAll, and an exception there stops the commit before any database write.
                // Deleted rows are not validated. For updates, the key set is recorded before
                // validation, in the same order as updateRows.
                switch (designEntityRow.DataRow.RowState) {
                    case DataRowState.Detached:
                        break;
                    case DataRowState.Unchanged:
                        break;
                    case DataRowState.Detached | DataRowState.Unchanged:
                        break;
                    case DataRowState.Added:
                        hasChange = true;
                        designEntityRow.ValidateAll(ignoreLogicCheck);
                        insertRows.Add(designEntityRow);
                        break;
                    case DataRowState.Modified:
                        hasChange = true;
                        updateRowsKey.Add(designEntityRow.RowKeys);
                        designEntityRow.ValidateAll(ignoreLogicCheck);
                        updateRows.Add(designEntityRow);
                        break;
                    case DataRowState.Deleted:
                        hasChange = true;
                        deleteRows.Add(designEntityRow);
                        break;
                }
            }

            // With no Added, Modified or Deleted row, nothing is sent and the method returns
            // false.
            if (!hasChange) {
                return false;
            }

            // WholeTableCheck sees every changed row at once, after per-row validation and before
            // CommitterTable writes to the database.
            this.WholeTableCheck(insertRows, deleteRows, updateRows, updateRowsKey);
            CommitterTable(Context, insertRows, deleteRows, updateRows, updateRowsKey);

            // When the caller abandons the table, in-memory state stays as it is: no index cleanup
            // and no AcceptChanges, only the AfterDataCommit(true) hook.
            if (abandonDataTable) {
                AfterDataCommit(true);
                return true;
            }

            if (deleteRows.Count > 0) {
                // When every row was deleted, the list and maps are cleared and later rebuilt from
                // the table.
                if (deleteRows.Count == _designDataRows.Count) {
                    ClearAllRows();
                } else {
                    // Integer division sets the limit. With 9 rows and 4 deleted, 4 > 9 / 3 = 3,
                    // so both maps are dropped and InitAllIDataRows rebuilds them. With 3 deleted,
                    // the maps stay and DataRowRemoved updates them row by row.
                    if (deleteRows.Count > _designDataRows.Count / 3) {
                        // 删除了三分之一，直接清个精光
                        _recidSearch = null;
                        _rowKeySearch = null;
                    }

                    // 重新计算需要删除的行的对象
                    int deleteIndex = deleteRows.Count;
                    // deleteRows follows the order of _designDataRows. One backward pass that
                    // always looks for the last unmatched deleted row therefore finds them all,
                    // and RemoveAt never shifts the indexes still to be visited.
                    DesignEntityRow lastDataRow = deleteRows[--deleteIndex];
                    // 从实体行列表的倒数第一个往前匹配，是否为deleteRows里的对象
                    // 因为deleteRows的顺序是按照GetDesignEntityRow()从小到大推出来的
                    // 所以倒序找出来比较快
                    for (int designEntityRowsIndex = _designDataRows.Count - 1; designEntityRowsIndex >= 0;
                        designEntityRowsIndex--) {
                        DesignEntityRow rowsDataRow = _designDataRows[designEntityRowsIndex];
                        if (ReferenceEquals(rowsDataRow, lastDataRow)) {
                            _designDataRows.RemoveAt(designEntityRowsIndex);
                            // Called before AcceptChanges, so the Original row id is still
                            // readable when the entry is removed from any map that remains.
                            this.DataRowRemoved(rowsDataRow);
                            if (deleteIndex == 0) {
                                break;
                            }
                            // 获取上一个进行匹配
                            lastDataRow = deleteRows[--deleteIndex];
                        }
                    }
                }
            }
            // Added and Modified rows become Unchanged and Deleted rows leave the DataTable,
            // matching what was just written.
            _dataTable.AcceptChanges();

            AfterDataCommit(false);

            // Rebuilds the list and maps only if they were dropped above; otherwise LoadAllRows
            // returns at once.
            InitAllIDataRows();

            return true;
        }

        protected virtual void CommitterTable(IContext context, List<DesignEntityRow> insertRows,
            List<DesignEntityRow> deleteRows, List<DesignEntityRow> updateRows, List<INameValueProvider> updateRowsKey) {
            CheckIsReadOnlyTableAndThrowEx(UpdateMode.TableCommit);
            // Subclasses may override this to change how the four collected lists are written;
            // this version hands them all to the committer.
            _committer.CommitDataTable(insertRows, deleteRows, updateRows, updateRowsKey);
        }

        /// <summary>
        /// Empty hook for checks that need all inserted, deleted and updated rows together.
        /// </summary>
        protected virtual void WholeTableCheck(List<DesignEntityRow> insertRows, List<DesignEntityRow> deleteRows,
            List<DesignEntityRow> updateRows, List<INameValueProvider> updateRowsKey) { }

        protected virtual void BeforeCommitChanges() {
        }

        protected virtual void AfterDataCommit(bool abandonDataTable) {
        }

        public override bool SetKey(DimValueSet keySet, FieldDefine keyField, object keyValue) {
            if (keySet == null) {
                throw new ArgumentNullException("keySet");
            }
            if (keyField == null) {
                throw new ArgumentNullException("keyField");
            }
            // A field that maps to no dimension is not a key, so false is returned. Unlike the
            // NameValueSet overload, this one does not first require the field to be among
            // DimFields.
            string dimensionName = EntityTableRunInfo.GetDimensionName(keyField.FieldName);
            if (string.IsNullOrEmpty(dimensionName)) {
                return false;
            }
            // Master dimension values come from the master keys, so they are reported as handled
            // without being written into the set.
            if (MasterDimensions.Contains(dimensionName)) {
                return true;
            }
            keySet[dimensionName] = keyValue;
            return true;
        }

        public override bool SetKey(NameValueSet keySet, FieldDefine keyField, object keyValue) {
            if (keySet == null) {
                throw new ArgumentNullException("keySet");
            }
            if (keyField == null) {
                throw new ArgumentNullException("keyField");
            }
            if (!IsKeyField(keyField)) {
                return false;
            }
            string dimensionName = EntityTableRunInfo.GetDimensionName(keyField.FieldName);
            if (string.IsNullOrEmpty(dimensionName)) {
                return false;
            }
            if (MasterDimensions.Contains(dimensionName)) {
                return true;
            }
            keySet[dimensionName] = keyValue;
            return true;
        }

        private bool IsKeyField(FieldDefine keyField) {
            bool isKeyField = false;
            // Compares by ID and keeps scanning after a match, so every dimension field is
            // visited.
            foreach (FieldDefine dimField in DimFields) {
                if (dimField.ID == keyField.ID) {
                    isKeyField = true;
                }
            }
            return isKeyField;
        }

        public override object GetKey(INameValueProvider keySet, FieldDefine keyField) {
            if (keyField == null) {
                throw new ArgumentNullException("keyField");
            }
            if (keySet == null) {
                return null;
            }
            if (!IsKeyField(keyField)) {
                return null;
            }
            string dimensionName = EntityTableRunInfo.GetDimensionName(keyField.FieldName);
            // Master dimensions give null, matching SetKey, which never writes them into a key
            // set.
            if (MasterDimensions.Contains(dimensionName)) {
                return null;
            }

            if (!keySet.Dimensions.Contains(dimensionName)) {
                return null;
            }
            return keySet[dimensionName];
        }

        public override object GetKey(string entitySelectInfo, FieldDefine keyField) {
            // An empty selection string gives null without parsing.
            if (string.IsNullOrEmpty(entitySelectInfo)) {
                return null;
            }
            DimValueSet valueSet = new DimValueSet(this.RowDimensions);
            valueSet.ParseString(entitySelectInfo);
            return GetKey(valueSet, keyField);
        }

        /// <summary>
        /// Ordering, extra search, condition matching and expression building are not available for
        /// design-time tables.
        /// </summary>
        public int SingleOrderByFieldIndex {
            get { throw new NotSupportedException(); }
        }
        public void BuildExtraSearch(int fieldIndex) {
            throw new NotSupportedException();
        }
        public IDataRow ExtraSearch(string fieldAsStringValue) {
            throw new NotSupportedException();
        }
        public IList<IDataRow> GetMatchRows(string condition) {
            throw new NotSupportedException();
        }

        public Expression BuildExpression(string expression) {
            throw new NotSupportedException();
        }

        #region 版本相关内容

        public VersionCollection Versions {
            // There is no version data at design time; callers get null here rather than an
            // exception.
            get { return null; }
        }

        public DateTime QueryVersionDate {
            get { throw new NotSupportedException("设计期不支持版本"); }
        }

        public DateTime QueryVersionStartDate {
            get { throw new NotSupportedException("设计期不支持版本"); }
        }

        public DateTime UpdateVersion {
            get {
                // Always reports the table's minimum date version, and assignments are ignored.
                return TableDefine.DateVersionMinValue;
            }
            set{ }
        }
        public int RevokeRow(DimValueSet rowKeys) {
            throw new NotSupportedException("不支持版本");
        }

        public int RevokeRow(string rowKeyData) {
            throw new NotSupportedException("不支持版本");
        }

        public int BackoutRow(DimValueSet rowKeys) {
            throw new NotSupportedException("不支持版本");
        }

        public int BackoutRow(string rowKeyData) {
            throw new NotSupportedException("不支持版本");
        }

        #endregion


        /// <summary>
        /// Refuses the change on a read-only result and tells the tracer the pending value. It
        /// always returns null.
        /// </summary>
        public object BeforeFieldModify(DesignEntityRow designEntityRow, int fieldIndex, object newValue) {

            if (IsReadOnly) {
                throw new InvalidOperationException("数据集只读");
            }

            DataChangeTracerList dataChangeTracerList = Nep.Context.GetRolContext(Context).Get<DataChangeTracerList>();
            if (dataChangeTracerList != null) {
                dataChangeTracerList.BeforeFieldModify(this, designEntityRow, fieldIndex, newValue);
            }
            return null;
        }

        /// <summary>
        /// Passes the old value on to the tracer; modifyInfo is not used.
        /// </summary>
        public void AfterFieldModify(DesignEntityRow designEntityRow, int fieldIndex, object oldValue, object modifyInfo) {

            DataChangeTracerList dataChangeTracerList = Nep.Context.GetRolContext(Context).Get<DataChangeTracerList>();
            if (dataChangeTracerList != null) {
                dataChangeTracerList.AfterFieldModify(this, designEntityRow, fieldIndex, oldValue);
            }
        }

        /// <summary>
        /// No per-row verification is done for design-time tables.
        /// </summary>
        public void VerifyDataRow(DesignEntityRow designEntityRow, DataRow dataRow) {

        }
    }
}
