/*
 * Gathers row changes for one DataTableImpl and writes them in a single commit. The Add* methods
 * append keyed rows to the table and queue them in insert, delete or update lists. CommitChanges
 * validates the rows, reports deletions to any change tracer, and hands all three lists to the
 * table wrapper. When the updator is opened with deleteAllExistingData, every existing row is
 * queued for deletion at once, and queued updates are dropped at commit.
 */
using System;
using System.Collections.Generic;
using com.miletra.expression.common;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Impl.Cache;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Expressions;

namespace CaltaFen.ROL.DataAccess.Impl
{
    public class DataUpdatorImpl : DataAssistImpl, IDataUpdator
    {
        /// <summary>
        /// The table this updator writes through. It is nulled by Dispose, after which the
        /// table-backed members throw NullReferenceException.
        /// </summary>
        private DataTableImpl _table;
        private bool _deleteAll;
        /// <summary>
        /// The lists start at capacity 0 and get 100 slots on their first use, so an updator that
        /// never touches a list allocates nothing for it.
        /// </summary>
        private List<DataRowImpl> _insertRows = new List<DataRowImpl>(0);
        private List<DataRowImpl> _deleteRows = new List<DataRowImpl>(0);
        private List<DataRowImpl> _updateRows = new List<DataRowImpl>(0);

        public DataUpdatorImpl(DataTableImpl table, bool deleteAllExistingData)
            : base(table.Context)
        {
            _table = table;
            _deleteAll = deleteAllExistingData;
            // Queues every row loaded so far; later Add calls therefore skip the delete list in
            // this mode.
            if (_deleteAll)
                _deleteRows.AddRange(_table._dataRows);
        }

        #region IDataUpdator 成员

        public IFieldsInfo FieldsInfo
        {
            get { return _table.FieldsInfo; }
        }

        public INameValueProvider MasterKeys
        {
            get { return _table.MasterKeys; }
        }

        public DimensionSet MasterDimensions
        {
            get { return _table.MasterDimensions; }
        }

        public DimensionSet RowDimensions
        {
            get { return _table.RowDimensions; }
        }

        public DateTime UpdateVersion
        {
            get { return _table.UpdateVersion; }
            set { _table.UpdateVersion = value; }
        }

        public IDataRow AddInsertedRow()
        {
            if (_insertRows.Count == 0)
                _insertRows.Capacity = 100;

            // The new row comes from the table, so it belongs to the table from the start and is
            // also tracked here for validation and commit.
            DataRowImpl newRow = (DataRowImpl) _table.NewEmptyRow(true);
            _insertRows.Add(newRow);
            return newRow;
        }

        public IDataRow AddDeletedRow(DimValueSet rowKeys)
        {
            if (_deleteRows.Count == 0)
                _deleteRows.Capacity = 100;

            // The row is appended with the given keys and its pending changes are accepted
            // immediately, so it starts as an existing row rather than a new one.
            DataRowImpl newRow = (DataRowImpl) _table.AppendRow(rowKeys);
            newRow._dataRow.AcceptChanges();
            if (_deleteAll == false)
                _deleteRows.Add(newRow);

            return newRow;
        }

        public IDataRow AddBackoutedRow(DimValueSet rowKeys)
        {
            if (_updateRows.Count == 0)
                _updateRows.Capacity = 100;

            DataRowImpl newRow = (DataRowImpl) _table.AppendRow(rowKeys);
            newRow._dataRow.AcceptChanges();
            // The backed-out row is queued with the deletions and is marked Backout, so the commit
            // can tell it apart from a plain delete.
            newRow._changeAction = DataRowChangeAction.Backout;
            if (_deleteAll == false)
                _deleteRows.Add(newRow);

            return newRow;
        }

        public IDataRow AddRevokedRow(DimValueSet rowKeys)
        {
            if (_updateRows.Count == 0)
                _updateRows.Capacity = 100;

            DataRowImpl newRow = (DataRowImpl) _table.AppendRow(rowKeys);
            newRow._dataRow.AcceptChanges();
            // A revoked row is queued as an update marked Revoke, even in delete-all mode,
            // although CommitChanges clears the update list in that mode.
            newRow._changeAction = DataRowChangeAction.Revoke;
            _updateRows.Add(newRow);

            return newRow;
        }

        public IDataRow AddModifiedRow(DimValueSet rowKeys)
        {
            if (_updateRows.Count == 0)
                _updateRows.Capacity = 100;

            DataRowImpl row = (DataRowImpl) _table.AppendRow(rowKeys, false);
            row._dataRow.AcceptChanges();
            _updateRows.Add(row);
            return row;
        }

        public void DeleteAll()
        {
            DeleteAll(false);
        }

        public void DeleteAll(bool canDeleteEntity)
        {
            // Delete-all must be chosen when the updator is created, because only the constructor
            // queues the existing rows for deletion.
            if (_deleteAll == false)
                throw new ROLDataException("全部删除数据，需要在DataUpdator打开时预先指定");

            if (canDeleteEntity == false)
            {
                TableRunInfo ti;
                // Unless entity deletion is allowed, any target table of kind Master or
                // MasterDetails blocks the operation with an exception.
                foreach (TableUpdateInfo item in _table.TableWrapper._tableUpdateInfos)
                {
                    ti = Cache.DataDefinitions.GetTableInfo(item.QueryTable.TableName);
                    if (ti.TableDefine.Kind == TableKind.Master || ti.TableDefine.Kind == TableKind.MasterDetails)
                    {
                        throw new ROLDataException("不能用该方法删除“" + ti.TableDefine.Title + "”");
                    }
                }
            }

            _deleteAll = true;
        }

        public bool CommitChanges()
        {
            return CommitChanges(false, true);
        }

        public bool CommitChanges(bool ignoreLogicCheck)
        {
            return CommitChanges(ignoreLogicCheck, true);
        }

        /// <summary>
        /// Order matters: keys of updated rows are taken before the commit, and validation and
        /// tracer notices run before AcceptChanges and the commit itself. Order key values are read
        /// back only afterwards. Failures surface as exceptions, since the only return is true.
        /// </summary>
        public bool CommitChanges(bool ignoreLogicCheck, bool cascadeDeletion)
        {
            DataChangeTracerList tracerList = CaltaFen.Nep.Context.GetRolContext(Context).Get<DataChangeTracerList>();

            _table.BeforeDataCommit();
            // A full delete makes queued updates pointless, so their keys are neither collected
            // nor validated.
            if (_deleteAll)
                _updateRows.Clear();

            List<INameValueProvider> updateRowKeys = new List<INameValueProvider>(_updateRows.Count);
            foreach (DataRowImpl row in _updateRows)
            {
                updateRowKeys.Add(row.RowKeys);
                if (ignoreLogicCheck == false)
                    row.ValidateAll();
            }
            if (ignoreLogicCheck == false)
            {
                foreach (DataRowImpl row in _insertRows)
                {
                    row.ValidateAll();
                }
            }
            if (tracerList != null)
            {
                // Tracers hear about each deletion before it is committed, while the rows still
                // hold their values.
                foreach (DataRowImpl row in _deleteRows)
                {
                    tracerList.OnRecordDelete(_table, row);
                }
            }

            _table.TableWrapper.DataTable.AcceptChanges();
            _table.TableWrapper.CommitDataTable(Context, MasterKeys, false, _insertRows, _deleteRows, _updateRows, updateRowKeys, UpdateVersion, cascadeDeletion);

            foreach (DataRowImpl row in _insertRows)
            {
                // Inserted rows read back their order key, which is only known once the commit has
                // finished.
                row.RetriveOrderKeyValue();
            }
            _table.AfterDataCommit(true);
            return true;
        }

        #endregion

        #region IDisposable 成员

        public void Dispose()
        {
            // A second call does nothing, because _table is already null.
            if (_table != null)
                _table.Dispose();
            _table = null;
        }

        #endregion
    }
}
