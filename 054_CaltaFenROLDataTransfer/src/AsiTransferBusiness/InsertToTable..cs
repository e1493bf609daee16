/*
 * Buffers Asi upload values column by column and writes them to one table in batches. Callers
 * register columns with AddAsiFieldInfoWithTableInfo and then call AddAsiFieldInfoEnd once; it
 * appends the dwzdm and sq columns where needed and creates one value list per column. Each row is
 * fed through AddColumnValue, AddSqValue and AddDwzdmValue and then closed by AddEnd, which moves
 * the row into the column lists, or discards it on error. After every 500 accepted rows,
 * ImportData deletes existing rows for the batch's keys and sq value and bulk-inserts the batch;
 * FinishInsert flushes what is left and logs the totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess.Impl;
using CaltaFen.ROL.DataTransfer.AscParamMap;
using CaltaFen.ROL.DataTransfer.AscParam;
using CaltaFen.ROL.DataTransfer.PublicClass;

namespace CaltaFen.ROL.DataTransfer.AsiTransferBusiness
{
    internal class InsertToTable
    {
        /// <summary>
        /// Batch size: AddEnd flushes when _rowIndex reaches it, and GetParamValues uses it to turn
        /// a position in the batch into an overall row number.
        /// </summary>
        private const int CommitCount = 500;
        /// <summary>
        /// Key of each buffered row, in order, aligned with every list in _values.
        /// </summary>
        protected readonly List<string> _allDwzdm = new List<string>();
        /// <summary>
        /// Keys whose rows are skipped; SetInvalidEntitys can replace this with a set shared with
        /// other importers.
        /// </summary>
        internal HashSet<string> InvalidEntitys = new HashSet<string>();
        private readonly TableInfos _tableInfos;
        protected readonly TableDefine _tableDefine;
        protected readonly List<AsiFieldInfoWithTableInfo> _asiFieldInfos;
        private AsiFieldInfoWithTableInfo _dwzdmFieldInfo;
        private AsiFieldInfoWithTableInfo _sqFieldInfos;
        private bool _hasAddDwzdmField;
        private bool _hasAddSqField;
        /// <summary>
        /// Values of the row being added; Dictionary.Add throws if the same column is set twice in
        /// one row.
        /// </summary>
        private readonly Dictionary<AsiFieldInfoWithTableInfo, string> _eachRowValues = new Dictionary<AsiFieldInfoWithTableInfo, string>();
        internal event RecordLogInfo RecordLog;
        protected readonly DateTime _startTime = DateTime.Now;
        protected void Log(object sender, LogInfoForShow logInfo)
        {
            if (RecordLog != null)
            {
                RecordLog(sender, logInfo);
            }
        }
        /// <summary>
        /// If the caller passes a set, this instance adopts it; if the caller passes null, it
        /// receives this instance's set, so one set can be handed from importer to importer.
        /// </summary>
        internal void SetInvalidEntitys(ref HashSet<string> invalidEntitys)
        {
            if (invalidEntitys != null)
            {
                InvalidEntitys = invalidEntitys;
                return;
            }
            invalidEntitys = InvalidEntitys;
        }
        internal InsertToTable(TableInfos tableInfos)
        {
            // Tables with more than two business key fields are rejected with ArgumentException.
            if (tableInfos.TableDefine.BizKeyFieldCount > 2)
            {
                throw new ArgumentException("Asi上传不支持超过2个的主键表。");
            }
            this._tableInfos = tableInfos;
            this._tableDefine = tableInfos.TableDefine;
            _asiFieldInfos = new List<AsiFieldInfoWithTableInfo>();
        }
        public void AddAsiFieldInfoWithTableInfo(AsiFieldInfoWithTableInfo asiFieldInfo)
        {
            _asiFieldInfos.Add(asiFieldInfo);
            // Compares field IDs to record that the table's dwzdm field was registered; its value
            // then arrives through AddColumnValue, and AddDwzdmValue(string) only records the key.
            if (asiFieldInfo.TableInfos.DwzdmField.ID == asiFieldInfo.FieldDefine.ID)
            {
                _hasAddDwzdmField = true;
            }
        }
        /// <summary>
        /// Call once, after all columns are registered and before any values are added; a second
        /// call would make _values.Add throw for keys that already exist. The sq column is appended
        /// whenever the table has an SqField.
        /// </summary>
        public void AddAsiFieldInfoEnd()
        {
            if (!_hasAddDwzdmField)
            {
                _dwzdmFieldInfo = new DwzdmSqFieldInfoWithTableInfo(this._tableInfos.DwzdmField, this._tableInfos);
                _asiFieldInfos.Add(_dwzdmFieldInfo);
            }
            if (!_hasAddSqField && _tableInfos.SqField != null)
            {
                _sqFieldInfos = new DwzdmSqFieldInfoWithTableInfo(this._tableInfos.SqField, this._tableInfos);
                _asiFieldInfos.Add(_sqFieldInfos);
            }
            foreach (AsiFieldInfoWithTableInfo asiFieldInfoWithTableInfo in _asiFieldInfos)
            {
                _values.Add(asiFieldInfoWithTableInfo, new List<string>());
            }
        }
        protected readonly Dictionary<AsiFieldInfoWithTableInfo, List<string>> _values = new Dictionary<AsiFieldInfoWithTableInfo, List<string>>();
        private string _sq;
        private int _currentRowCount = 0;
        public virtual void AddColumnValue(AsiFieldInfoWithTableInfo asiFieldInfo, string value)
        {
            _eachRowValues.Add(asiFieldInfo, value);
        }

        /// <summary>
        /// _sq keeps the first non-empty value, and DeleteDataInTable uses it for every batch; the
        /// value is also put into the row when the sq column was appended.
        /// </summary>
        public void AddSqValue(string value)
        {
            if (string.IsNullOrEmpty(_sq))
            {
                _sq = value;
            }
            if (!_hasAddSqField && _tableInfos.SqField != null)
            {
                _eachRowValues.Add(_sqFieldInfos, value);
            }
        }

        internal void AddDwzdmValue(AsiFieldInfoWithTableInfo asiFieldInfo, string value)
        {
            AddColumnValue(asiFieldInfo, value);
        }

        /// <summary>
        /// When dwzdm is an appended column, its value goes into the row here.
        /// </summary>
        internal void AddDwzdmValue(string dwzdmValue)
        {
            if (!_hasAddDwzdmField)
            {
                _eachRowValues.Add(_dwzdmFieldInfo, dwzdmValue);
            }
            // Recorded for every row; AddEnd removes the entry again when the row has an error.
            _allDwzdm.Add(dwzdmValue);
        }

        /// <summary>
        /// Accepted rows since the last flush.
        /// </summary>
        int _rowIndex = 0;

        public virtual void AddEnd(bool hasError, IContext context)
        {
            if (hasError)
            {
                // Removes the last key only when there are more keys than accepted rows in the
                // batch, i.e. when AddDwzdmValue ran for the failing row: with _rowIndex 10 and 11
                // keys, the 11th is removed.
                if (_allDwzdm.Count > _rowIndex)
                {
                    _allDwzdm.RemoveAt(_allDwzdm.Count - 1);
                }
                _eachRowValues.Clear();
                return;
            }

            // Every column needs a value in every accepted row, or the lists fall out of step with
            // _allDwzdm.
            foreach (KeyValuePair<AsiFieldInfoWithTableInfo, string> valuePair in _eachRowValues)
            {
                _values[valuePair.Key].Add(valuePair.Value);
            }
            _eachRowValues.Clear();
            _currentRowCount++;

            if (++_rowIndex >= CommitCount)
            {
                _rowIndex = 0;
                ImportData(context);
            }
        }
        protected int _deleteCount = 0, _addCount = 0;
        private DataFormat _dataFormat;
        private string _sql;
        /// <summary>
        /// Does nothing when no keys are buffered. Existing rows for the valid keys and _sq are
        /// deleted before the insert; the rows of invalid keys are then removed from each column
        /// list, and the remaining strings are parsed into typed arrays for one bulk insert.
        /// </summary>
        protected virtual int ImportData(IContext context)
        {
            if (this._allDwzdm.Count == 0)
            {
                return 0;
            }
            if (_dataFormat == null)
            {
                // Taken from the context, or created for the current user, once per instance.
                _dataFormat = context.GetRolContext().Get<DataFormat>() ?? new DataFormat(context.GetRolContext().UserID);
            }
            var invalidRowIndex = new List<int>();
            var recordRowIndex = 0;
            var dwzdmValid = new List<string>(_allDwzdm.Count);
            foreach (string dwzdm in _allDwzdm)
            {
                if (InvalidEntitys.Contains(dwzdm))
                {
                    invalidRowIndex.Add(recordRowIndex);
                }
                else
                {
                    dwzdmValid.Add(dwzdm);
                }
                recordRowIndex++;
            }
            int deleteCount = DeleteDataInTable(context, dwzdmValid, _sq);
            var paras = new List<BulkValuesParameter>(_asiFieldInfos.Count);
            foreach (AsiFieldInfoWithTableInfo asiFieldInfoWithTableInfo in _asiFieldInfos)
            {
                List<string> list = _values[asiFieldInfoWithTableInfo];
                // Removes from the highest index down so earlier removals don't shift later ones:
                // removing 2 before 5 would turn 5 into 4.
                for (int i = invalidRowIndex.Count - 1; i >= 0; i--)
                {
                    list.RemoveAt(invalidRowIndex[i]);
                }
                var paramValues = GetParamValues(asiFieldInfoWithTableInfo, _values[asiFieldInfoWithTableInfo], _dataFormat);
                paras.Add(new BulkValuesParameter(asiFieldInfoWithTableInfo.FieldDefine.FieldName, ROLConvert.ToDbType(asiFieldInfoWithTableInfo.FieldDefine.Type), paramValues));
            }
            IBulkOps bulkOps = context.Dao.ForBulkOps();
            // The insert is skipped when every key is invalid, but the lists below are still
            // cleared.
            int addCount = dwzdmValid.Count == 0 ? 0 : bulkOps.ExecuteNonQuery(GetInsertSqlStr(), paras.ToArray());

            foreach (AsiFieldInfoWithTableInfo asiFieldInfoWithTableInfo in _asiFieldInfos)
            {
                List<string> list = _values[asiFieldInfoWithTableInfo];
                list.Clear();
            }
            _allDwzdm.Clear();
            _deleteCount += deleteCount;
            _addCount += addCount;
            return addCount;
        }

        /// <summary>
        /// Only AbstractData results of ParseData are converted, by field type, to a plain value;
        /// any other value is returned as it is, and an unlisted field type throws
        /// ArgumentException.
        /// </summary>
        private object GetValueByFieldDefine(FieldDefine fieldDefine, object value)
        {
            if (!(value is com.miletra.expression.data.AbstractData))
            {
                return value;
            }
            var data = value as com.miletra.expression.data.AbstractData;
            switch (fieldDefine.Type)
            {
                case FieldType.Float:
                    return data.AsFloat;
                case FieldType.Currency:
                    return data.AsCurrency;
                case FieldType.String:
                case FieldType.ShortString:
                case FieldType.Memo:
                    return data.AsString;
                case FieldType.Bool:
                    return data.AsBool;
                case FieldType.Integer:
                    return data.AsInt;
                case FieldType.Date:
                    return data.AsDate;
                case FieldType.Datetime:
                    return data.AsDateTime;
                default:
                    throw new ArgumentException(string.Format("不支持将值【{0}】转换成指标类型【{1}】对应的值。", value, fieldDefine.Type));
            }
        }
        private Array GetParamValues(AsiFieldInfoWithTableInfo fieldInfo, List<string> list, DataFormat dataFormat)
        {
            int index = 0;
            try
            {
                object[] values = new object[list.Count];
                foreach (string value in list)
                {
                    object data = dataFormat.ParseData(fieldInfo.FieldDefine, value);
                    values[index++] = GetValueByFieldDefine(fieldInfo.FieldDefine, data);
                }
                return values;
            }
            catch (Exception ex)
            {
                // Once more than 500 rows have been accepted, the batch position is shifted to an
                // overall row: _currentRowCount 1200 and a failure at index 7 gives 1200 - 500 + 7
                // = 707.
                if (_currentRowCount > CommitCount)
                {
                    index = _currentRowCount - CommitCount + index;
                }
                throw new ArgumentException(string.Format("解析第【{0}】行第【{1}】列数据时，出错：{2}。", index, fieldInfo.ColumnIndex, ex.Message));
            }
        }


        protected virtual void LogImportTableFinished()
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Detail, ResAsiUpTransfer.UpdateForm, string.Format(ResAsiUpTransfer.UpdateFormFinish, _tableDefine.TableName, _deleteCount, _addCount, LogInfoForShow.GetTimeSpanStr(DateTime.Now - _startTime)));
            logInfo.IsShowInUi = false;
            this.Log(this, logInfo);
        }

        /// <summary>
        /// Returns 0 when there are no keys. Otherwise the keys are put into the statement as
        /// quoted literals, with single quotes doubled, e.g. O'K becomes 'O''K'. The table must
        /// have an SqField.
        /// </summary>
        private int DeleteDataInTable(IContext context, IEnumerable<string> dwzdmValid, string sq)
        {
            if (!dwzdmValid.Any())
            {
                return 0;
            }
            var strBuilder = new StringBuilder();
            strBuilder.Append("delete from ").Append(_tableDefine.TableName).Append(" where ").Append(this._tableInfos.DwzdmStr).Append(" in (");
            foreach (string temp_dwzdm in dwzdmValid)
            {
                strBuilder.Append("'").Append(EscapeSqlValue(temp_dwzdm)).Append("',");
            }
            // Drops the trailing comma after the last key.
            strBuilder.Length -= ",".Length;
            strBuilder.Append(") and ").Append(_tableInfos.SqField.FieldName).Append(" ='").Append(EscapeSqlValue(sq)).Append("'");
            return context.Dao.ExecuteNonQuery(strBuilder.ToString());
        }

        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Call once, after the last AddEnd, to write the remaining rows and log the totals.
        /// </summary>
        internal void FinishInsert(IContext context)
        {
            ImportData(context);
            LogImportTableFinished();
        }

        /// <summary>
        /// Built once and cached. Columns and colon-prefixed parameter names follow _asiFieldInfos
        /// order, the same order as the parameters in ImportData; e.g. columns A and B give "insert
        /// into T(A,B) values(:A,:B)".
        /// </summary>
        private string GetInsertSqlStr()
        {
            if (string.IsNullOrEmpty(_sql))
            {
                var p1 = new StringBuilder();
                p1.Append("insert into ").Append(_tableDefine.TableName).Append("(");
                var p2 = new StringBuilder();
                p2.Append("(");
                foreach (AsiFieldInfoWithTableInfo asiFieldInfoWithTableInfo in _asiFieldInfos)
                {
                    p1.Append(asiFieldInfoWithTableInfo.FieldDefine.FieldName).Append(",");
                    p2.Append(":").Append(asiFieldInfoWithTableInfo.FieldDefine.FieldName).Append(",");
                }
                p1.Length -= ",".Length;
                p2.Length -= ",".Length;
                p1.Append(") values").Append(p2).Append(")");
                _sql = p1.ToString();
            }
            return _sql;
        }
    }
}
