/*
 * Presents the historical tables of several tasks as one read-only IDataTable, each table supplied
 * as a ReadonlyTableImpl keyed by task id. The constructor first rewrites unit-column values
 * through a per-task mapping. It then either folds every row into the default task's table, or
 * keeps the tables apart and chains them in LinkedTaskIds order. When folding, rows that share
 * group-by values are summed through GetMergeRow and SetMergeData. Schema and version properties
 * come from the default task's table, while counts, paging and row indexing span every held table.
 * The SetMerge helpers share the context's DataFormat, whose zero and null display flags decide
 * which values are skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.miletra.expression.nodes;
using com.miletra.expression.common;
using CaltaFen.ROL.Authority;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using System.Linq;
using CaltaFen.ROL.DataAccess.Impl.Data;
using com.miletra.expression.common.sqlmodel;
using com.miletra.expression.data;
using CaltaFen.JavaLib.Util;
using com.miletra.expression.core.iface;
using com.miletra.expression.common.math;
using com.miletra.expression.Query;
using com.miletra.expression.@internal;
namespace CaltaFen.ROL.DataAccess.Impl
{
    //历史数据机构合并等导出时的查询
    public class HistoryReadonlyTableImpl : DataAssistImpl, IDataTable
    {
        /// <summary>
        /// Tables keyed by task id. After construction this holds either only the default task's
        /// table (merged mode) or every table passed in (linked mode).
        /// </summary>
        private readonly Dictionary<int, ReadonlyTableImpl> _dataTables;

        /// <summary>
        /// Key into _dataTables for the table that supplies schema, keys and version dates; it must
        /// be present there, or every delegating property throws KeyNotFoundException.
        /// </summary>
        public int DefaultTaskId { get; set; }
        /// <summary>
        /// Order in which the indexer walks the tables; in merged mode it holds just the default
        /// task id.
        /// </summary>
        public int[] LinkedTaskIds { get; set; }

        /// <summary>
        /// This and the following schema, key and version properties all read from the default
        /// task's table only, so the other tables are assumed to share its field layout.
        /// </summary>
        public string DataAreaCode
        {
            get { return _dataTables[DefaultTaskId].DataAreaCode; }
        }

        public IFieldsInfo FieldsInfo
        {
            get { return _dataTables[DefaultTaskId].FieldsInfo; }
        }

        public INameValueProvider MasterKeys
        {
            get { return _dataTables[DefaultTaskId].MasterKeys; }
        }

        public DimensionSet MasterDimensions
        {
            get { return MasterKeys.Dimensions; }
        }

        public DimensionSet RowDimensions
        {
            get { return _dataTables[DefaultTaskId].RowDimensions; }
        }

        public int SingleOrderByFieldIndex
        {
            get { return _dataTables[DefaultTaskId].SingleOrderByFieldIndex; }
        }

        public DateTime QueryVersionDate
        {
            get { return _dataTables[DefaultTaskId].QueryVersionDate; }
        }

        public DateTime QueryVersionStartDate
        {
            get { return _dataTables[DefaultTaskId].QueryVersionStartDate; }
        }

        public int PageCount
        {
            get
            {
                // Scans tables in dictionary order and returns on the first that matches: an
                // unlimited page size (int.MaxValue) gives one page, and a table not needing a
                // page count gives -1.
                foreach (var kv in _dataTables)
                {
                    if (kv.Value.TableWrapper._dataRowCount == int.MaxValue)
                    {
                        return 1;
                    }
                    else if (!kv.Value.TableWrapper._needPageCount)
                    {
                        return -1;
                    }
                }

                // Ceiling division of the summed total by the default table's page size, e.g.
                // TotalCount 45 and page size 20 gives (45 + 19) / 20 = 3 pages.
                return (TotalCount + _dataTables[DefaultTaskId].TableWrapper._dataRowCount - 1) / _dataTables[DefaultTaskId].TableWrapper._dataRowCount;
            }
        }

        public int TotalCount
        {
            get
            {
                // Sums each table's own TotalCount, which may exceed the rows actually loaded;
                // Count below sums only the loaded _dataRows.
                return _dataTables.Values.Sum(s => s.TotalCount);
            }
        }

        public int Count
        {
            get { return _dataTables.Values.Sum(s => s._dataRows.Count); }
        }

        public virtual IDataRow this[int index]
        {
            // Treats the linked tables as one concatenated list in LinkedTaskIds order and returns
            // null when the index is past the end of all of them.
            get
            {
                IDataRow row = null;

                // Subtracts each table's Count until the index falls inside one, e.g. counts 5 and
                // 3 with index 6: 6 is not below 5, so index becomes 1 and row 1 of the second
                // table is returned.
                for (int i = 0; i < LinkedTaskIds.Length; i++)
                {
                    if (index < _dataTables[LinkedTaskIds[i]].Count)
                    {
                        row = _dataTables[LinkedTaskIds[i]][index];
                        break;
                    }

                    index -= _dataTables[LinkedTaskIds[i]].Count;
                }
                return row;
            }
        }

        /// <summary>
        /// Per-user formatting settings taken from the context in the constructor; ShowZeroAsNull,
        /// ShowNullAsZero, the grouping flag and DefaultFloatFormat steer every merge helper.
        /// </summary>
        internal readonly DataFormat _dataFormat;
        
        /// <summary>
        /// Writes a decimal sum into a field stored in the row's data columns, formatted as display
        /// text. When zeros are shown as null and the first value is zero, the next value is
        /// written on its own.
        /// </summary>
        private void SetMergeDecimalData0(decimal firstDecimal, decimal nextDecimal, DataRowImpl firstRows, int curIndex, string format, int fractionDigits)
        {
            if (_dataFormat.ShowZeroAsNull && firstDecimal == 0.0M)
            {
                // The number format is built from the field's fraction digits, its show format and
                // the grouping flag, so the written text already carries display rounding.
                var firstDecimalObj = nextDecimal.ToString(DataFormat.GetNumberFormat(fractionDigits, format, _dataFormat.UseGroupingForFloat));
                firstRows.SetAsString(curIndex, firstDecimalObj);
                return;
            }

            var decimalObj = firstDecimal + nextDecimal;
            var decimalObjStr = decimalObj.ToString(DataFormat.GetNumberFormat(fractionDigits, format, _dataFormat.UseGroupingForFloat));
            firstRows.SetAsString(curIndex, decimalObjStr);
        }

        /// <summary>
        /// Decimal counterpart for values held in the row's _evalValues array: the sum is formatted
        /// with DefaultFloatFormat and parsed back into a typed value before it is stored.
        /// </summary>
        private void SetMergeDecimalData1(decimal firstDecimal, decimal nextDecimal, DataRowImpl firstRows, int valueIndex)
        {
            if (_dataFormat.ShowZeroAsNull && firstDecimal == 0.0M)
            {
                var nextDecimalObjStr = nextDecimal.ToString(_dataFormat.DefaultFloatFormat);
                // A negative value index n maps to _evalValues slot -1 - n, e.g. -3 maps to slot
                // 2.
                firstRows._evalValues[-1 - valueIndex] = _dataFormat.ParseData(FieldType.FIELDTYPE_DECIMAL, nextDecimalObjStr);
                return;
            }

            var decimalObj = firstDecimal + nextDecimal;
            var decimalObjStr = decimalObj.ToString(_dataFormat.DefaultFloatFormat);
            firstRows._evalValues[-1 - valueIndex] = _dataFormat.ParseData(FieldType.FIELDTYPE_DECIMAL, decimalObjStr);

        }

        /// <summary>
        /// Float counterpart of SetMergeDecimalData0. The zero case writes display text through
        /// SetAsString, while the sum is formatted and then parsed back with the field's fraction
        /// digits and format before InternalSet stores it.
        /// </summary>
        private void SetMergeFloatData0(double firstFloat, double nextFloat, DataRowImpl firstRows, int curIndex, string format, int fractionDigits)
        {
            var fieldDefine = firstRows._table._fieldsInfo.GetFieldDefine(curIndex);
            if (_dataFormat.ShowZeroAsNull && firstFloat == 0)
            {
                var firstFloatObj = nextFloat.ToString(DataFormat.GetNumberFormat(fractionDigits, format, _dataFormat.UseGroupingForFloat));
                firstRows.SetAsString(curIndex, firstFloatObj);
                return;
            }

            var floatObj = firstFloat + nextFloat;
            var floatObjStr = floatObj.ToString(DataFormat.GetNumberFormat(fractionDigits, format, _dataFormat.UseGroupingForFloat));
            firstRows.InternalSet(curIndex, fieldDefine, firstRows._table._dataFormat.ParseData(floatObjStr, FieldType.FIELDTYPE_FLOAT, fractionDigits, format));
        }

        /// <summary>
        /// Float counterpart of SetMergeDecimalData1, storing the parsed sum in the _evalValues
        /// slot.
        /// </summary>
        private void SetMergeFloatData1(double firstFloat, double nextFloat, DataRowImpl firstRows, int valueIndex)
        {
            if (_dataFormat.ShowZeroAsNull && firstFloat == 0)
            {
                var nextFloatObjStr = nextFloat.ToString(_dataFormat.DefaultFloatFormat);
                firstRows._evalValues[-1 - valueIndex] = _dataFormat.ParseData(FieldType.FIELDTYPE_FLOAT, nextFloatObjStr);
                return;
            }

            var floatObj = firstFloat + nextFloat;
            var floatObjStr = floatObj.ToString(_dataFormat.DefaultFloatFormat);
            firstRows._evalValues[-1 - valueIndex] = _dataFormat.ParseData(FieldType.FIELDTYPE_FLOAT, floatObjStr);
        }

        /// <summary>
        /// Adds one field of row into firstRows. There are four branches, chosen by whether each
        /// row's value index is non-negative (a column of _dataRow) or negative (an _evalValues
        /// slot). Only FIELDTYPE_AUTO, summed as decimal, and FIELDTYPE_FLOAT are merged; every
        /// other type keeps firstRows' value.
        /// </summary>
        private void SetMergeData(int curIndex, ReadonlyTableImpl resultTable, DataRowImpl firstRows, DataRowImpl row, string format, int fractionDigits)
        {
            var type = resultTable._fieldsInfo.GetDataType(curIndex);

            // Indices are looked up through each row's own table, because the two rows may come
            // from different tasks' tables with different column layouts.
            var firstValIndex = firstRows._table._fieldsValueIndex[curIndex];
            var valueIndex = row._table._fieldsValueIndex[curIndex];
            if (firstValIndex >= 0)
            {
                var keyInfos1 = new FieldKeyInfos(firstRows, resultTable, curIndex);
                // ReadFieldValue reads the raw stored value of this field, which may be null.
                var firstVal = DataRowWrapper.ReadFieldValue(firstRows._dataRow, firstValIndex, keyInfos1);

                if (valueIndex >= 0)
                {
                    //行或行列合计
                    var keyInfos2 = new FieldKeyInfos(row, resultTable, curIndex);
                    var nextVal = DataRowWrapper.ReadFieldValue(row._dataRow, valueIndex, keyInfos2);

                    switch (type)
                    {
                        case FieldType.FIELDTYPE_AUTO:
                            {
                                // A null next value is skipped unless nulls count as zero; in that
                                // case Convert.ToDecimal(null) yields 0, which the next check then
                                // drops when zeros are shown as null.
                                if (nextVal == null && !_dataFormat.ShowNullAsZero) return;

                                var nextDecimal = Convert.ToDecimal(nextVal);
                                if (_dataFormat.ShowZeroAsNull && nextDecimal == 0.0M) return;

                                // A null first value counts as 0, e.g. first null and next 7.5
                                // gives 7.5, while first 12.5 and next 7.5 writes 20 in the
                                // field's format.
                                var firstDecimal = 0.0M;
                                if (firstVal != null)
                                {
                                    firstDecimal = Convert.ToDecimal(firstVal);
                                }
                                SetMergeDecimalData0(firstDecimal, nextDecimal, firstRows, curIndex, format, fractionDigits);
                            }
                            break;
                        case FieldType.FIELDTYPE_FLOAT:
                            {
                                // Same null and zero rules as the decimal branch, applied to
                                // doubles.
                                if (nextVal == null && !_dataFormat.ShowNullAsZero) return;

                                var nextFloat = Convert.ToDouble(nextVal);
                                if (_dataFormat.ShowZeroAsNull && nextFloat == 0) return;

                                var firstFloat = 0.0;
                                if (firstVal != null)
                                {
                                    firstFloat = Convert.ToDouble(firstVal);
                                }

                                SetMergeFloatData0(firstFloat, nextFloat, firstRows, curIndex, format, fractionDigits);
                            }
                            break;
                    }
                    return;
                }
                else
                {
                    //行全局汇总
                    var nextVal = row._evalValues[-1 - valueIndex];
                    // The next row keeps this field as a computed value, so nullness is read from
                    // isNull rather than by comparing with null.
                    switch (type)
                    {
                        case FieldType.FIELDTYPE_AUTO:
                            {
                                if (nextVal.isNull) return;

                                var nextDecimal = nextVal.AsCurrency;
                                if (_dataFormat.ShowZeroAsNull && nextDecimal == 0.0M) return;

                                var firstDecimal = 0.0M;
                                if (firstVal != null)
                                {
                                    firstDecimal = Convert.ToDecimal(firstVal);
                                }
                                SetMergeDecimalData0(firstDecimal, nextDecimal, firstRows, curIndex, format, fractionDigits);
                            }
                            break;
                        case FieldType.FIELDTYPE_FLOAT:
                            {
                                if (nextVal.isNull) return;

                                var nextFloat = nextVal.AsFloat;
                                if (_dataFormat.ShowZeroAsNull && nextFloat == 0) return;

                                var firstFloat = 0.0;
                                if (firstVal != null)
                                {
                                    firstFloat = Convert.ToDouble(firstVal);
                                }

                                SetMergeFloatData0(firstFloat, nextFloat, firstRows, curIndex, format, fractionDigits);
                            }
                            break;
                    }
                    return;
                }
            }
            else
            {
                // The first row keeps this field in _evalValues, so the sum is written back into
                // that slot through the SetMerge…Data1 helpers, not through SetAsString.
                var firstVal = firstRows._evalValues[-1 - firstValIndex];
                if (valueIndex >= 0)
                {
                    var keyInfos2 = new FieldKeyInfos(row, resultTable, curIndex);
                    var nextVal = DataRowWrapper.ReadFieldValue(row._dataRow, valueIndex, keyInfos2);

                    switch (type)
                    {
                        case FieldType.FIELDTYPE_AUTO:
                            {
                                // Next value from a data column, first value from an evaluated
                                // slot; the same skip rules apply before summing.
                                if (nextVal == null && !_dataFormat.ShowNullAsZero) return;

                                var nextDecimal = Convert.ToDecimal(nextVal);
                                if (_dataFormat.ShowZeroAsNull && nextDecimal == 0.0M) return;

                                var firstDecimal = 0.0M;
                                if (!firstVal.isNull)
                                {
                                    firstDecimal = firstVal.AsCurrency;
                                }
                                // firstValIndex, not valueIndex, selects the slot, because the
                                // result belongs to the first row.
                                SetMergeDecimalData1(firstDecimal, nextDecimal, firstRows, firstValIndex);
                            }
                            break;
                        case FieldType.FIELDTYPE_FLOAT:
                            {
                                if (nextVal == null && !_dataFormat.ShowNullAsZero) return;

                                var nextFloat = Convert.ToDouble(nextVal);
                                if (_dataFormat.ShowZeroAsNull && nextFloat == 0) return;

                                var firstFloat = 0.0;
                                if (firstVal != null)
                                {
                                    firstFloat = firstVal.AsFloat;
                                }

                                SetMergeFloatData1(firstFloat, nextFloat, firstRows, firstValIndex);
                            }
                            break;
                    }
                    return;
                }
                else
                {
                    //行全局汇总
                    var nextVal = row._evalValues[-1 - valueIndex];
                    // Both values are evaluated slots; a null next value leaves the first row
                    // unchanged.
                    switch (type)
                    {
                        case FieldType.FIELDTYPE_AUTO:
                            {
                                if (nextVal.isNull) return;

                                var nextDecimal = nextVal.AsCurrency;
                                if (_dataFormat.ShowZeroAsNull && nextDecimal == 0.0M) return;

                                var firstDecimal = 0.0M;
                                if (!firstVal.isNull)
                                {
                                    firstDecimal = firstVal.AsCurrency;
                                }
                                SetMergeDecimalData1(firstDecimal, nextDecimal, firstRows, firstValIndex);
                            }
                            break;
                        case FieldType.FIELDTYPE_FLOAT:
                            {
                                if (nextVal.isNull) return;

                                var nextFloat = nextVal.AsFloat;
                                if (_dataFormat.ShowZeroAsNull && nextFloat == 0) return;

                                var firstFloat = 0.0;
                                if (firstVal != null)
                                {
                                    firstFloat = firstVal.AsFloat;
                                }

                                SetMergeFloatData1(firstFloat, nextFloat, firstRows, firstValIndex);
                            }
                            break;
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// 根据数据类型赋字段的值
        /// </summary>
        public void SetMergeOtherFormatData(int curIndex, ReadonlyTableImpl resultTable, DataRowImpl firstRows, DataRowImpl row, int valueIndex)
        {
            // Uses one valueIndex for both rows, so both must keep this field in the same
            // _evalValues slot.
            com.miletra.expression.data.AbstractData firstVal = firstRows._evalValues[-1 - valueIndex];
            com.miletra.expression.data.AbstractData nextVal = row._evalValues[-1 - valueIndex];
            if (nextVal.isNull) return;
            // Branches on the next value's own data type, not on the field's declared type; types
            // other than decimal and float are left unchanged.
            switch ((int)nextVal.dataType)
            {
                case (int)FieldType.FIELDTYPE_DECIMAL:
                {
                    var nextDecimal = nextVal.AsCurrency;
                    if (_dataFormat.ShowZeroAsNull && nextDecimal == 0.0M) return;

                    var firstDecimal = 0.0M;
                    if (firstVal != null)
                    {
                        firstDecimal = Convert.ToDecimal(firstVal);
                    }

                    // Zeros shown as null: a zero first value is replaced by the next value's text
                    // parsed back, rather than summed.
                    if (_dataFormat.ShowZeroAsNull && firstDecimal == 0.0M)
                    {
                        var nextDecimalObjStr = nextDecimal.ToString(_dataFormat.DefaultFloatFormat);
                        firstRows._evalValues[-1 - valueIndex] = _dataFormat.ParseData(FieldType.FIELDTYPE_DECIMAL, nextDecimalObjStr);
                        return;
                    }

                    // Sums, formats with DefaultFloatFormat and parses back, so the stored value
                    // goes through the same text round trip as the other slot-based helpers.
                    var decimalObj = firstDecimal + nextDecimal;
                    var decimalObjStr = decimalObj.ToString(_dataFormat.DefaultFloatFormat);
                    firstRows._evalValues[-1 - valueIndex] = _dataFormat.ParseData(FieldType.FIELDTYPE_DECIMAL, decimalObjStr);
                }
                break;
                case (int)FieldType.FIELDTYPE_FLOAT:
                {
                    var nextFloat = nextVal.AsFloat;
                    if (_dataFormat.ShowZeroAsNull && nextFloat == 0) return;

                    var firstFloat = 0.0;
                    if (firstVal != null)
                    {
                        firstFloat = firstVal.AsFloat;
                    }

                    // Float path mirrors the decimal path above, replacing the first value when it
                    // is zero and zeros are shown as null.
                    if (_dataFormat.ShowZeroAsNull && firstFloat == 0)
                    {
                        var nextFloatObjStr = nextFloat.ToString(_dataFormat.DefaultFloatFormat);
                        firstRows._evalValues[-1 - valueIndex] = _dataFormat.ParseData(FieldType.FIELDTYPE_FLOAT, nextFloatObjStr);
                        return;
                    }

                    var floatObj = firstFloat + nextFloat;
                    var floatObjStr = floatObj.ToString(_dataFormat.DefaultFloatFormat);
                    firstRows._evalValues[-1 - valueIndex] = _dataFormat.ParseData(FieldType.FIELDTYPE_FLOAT, floatObjStr);
                }
                break;
            }
        }

        /// <summary>
        /// Merges one field whose raw value sits at the same data-column index in both rows,
        /// combining the skip, zero-replacement and formatting steps of SetMergeData's
        /// column-to-column branch in one method.
        /// </summary>
        private void SetMergeFormatData(int curIndex, ReadonlyTableImpl resultTable, DataRowImpl firstRows, DataRowImpl row, int valueIndex, string format, int fractionDigits)
        {
            var type = resultTable._fieldsInfo.GetDataType(curIndex);

            var keyInfos1 = new FieldKeyInfos(firstRows, resultTable, curIndex);
            // Both reads use valueIndex with the shared resultTable, so the two rows are expected
            // to share one column layout.
            var firstVal = DataRowWrapper.ReadFieldValue(firstRows._dataRow, valueIndex, keyInfos1);

            var keyInfos2 = new FieldKeyInfos(row, resultTable, curIndex);
            var nextVal = DataRowWrapper.ReadFieldValue(row._dataRow, valueIndex, keyInfos2);

            switch (type)
            {
                case FieldType.FIELDTYPE_AUTO:
                    {
                        if (nextVal == null && !_dataFormat.ShowNullAsZero) return;

                        var nextDecimal = Convert.ToDecimal(nextVal);
                        if (_dataFormat.ShowZeroAsNull && nextDecimal == 0.0M) return;

                        var firstDecimal = 0.0M;
                        if (firstVal != null)
                        {
                            firstDecimal = Convert.ToDecimal(firstVal);
                        }

                        // Zeros shown as null: the first value is treated as empty and overwritten
                        // by the next value's text.
                        if (_dataFormat.ShowZeroAsNull && firstDecimal == 0.0M)
                        {
                            var nextDecimalObjStr = nextDecimal.ToString(DataFormat.GetNumberFormat(fractionDigits, format, _dataFormat.UseGroupingForFloat));
                            firstRows.SetAsString(curIndex, nextDecimalObjStr);
                            return;
                        }

                        var decimalObj = firstDecimal + nextDecimal;
                        var decimalObjStr = decimalObj.ToString(DataFormat.GetNumberFormat(fractionDigits, format, _dataFormat.UseGroupingForFloat));
                        firstRows.SetAsString(curIndex, decimalObjStr);

                    }
                    break;
                case FieldType.FIELDTYPE_FLOAT:
                    {
                        if (nextVal == null && !_dataFormat.ShowNullAsZero) return;

                        var nextFloat = Convert.ToDouble(nextVal);
                        if (_dataFormat.ShowZeroAsNull && nextFloat == 0) return;

                        var firstFloat = 0.0;
                        if (firstVal != null)
                        {
                            firstFloat = Convert.ToDouble(firstVal);
                        }

                        if (_dataFormat.ShowZeroAsNull && firstFloat == 0)
                        {
                            var nextFloatObjStr = nextFloat.ToString(DataFormat.GetNumberFormat(fractionDigits, format, _dataFormat.UseGroupingForFloat));
                            firstRows.SetAsString(curIndex, nextFloatObjStr);
                            return;
                        }

                        var floatObj = firstFloat + nextFloat;
                        var floatObjStr = floatObj.ToString(DataFormat.GetNumberFormat(fractionDigits, format, _dataFormat.UseGroupingForFloat));
                        // The float sum is stored as a parsed typed value through InternalSet,
                        // while the zero case above stores text.
                        firstRows.InternalSet(curIndex, firstRows._table._dataFormat.ParseData(floatObjStr, FieldType.FIELDTYPE_FLOAT, fractionDigits, format));
                    }
                    break;
            }
        }

        /// <summary>
        /// 合并行数据
        /// </summary>
        private DataRowImpl GetMergeRow(List<DataRowImpl> dataRows, ReadonlyTableImpl resultTable)
        {
            //统计行行数据以第一个表为基础
            DataRowImpl firstRow = dataRows[0];

            //其余全部表数据合并第一张表中
            List<DataRowImpl> nextRows = dataRows.Skip(1).ToList();

            // Read once per merge; when present it replaces the fraction digits of money-measure
            // fields.
            var amountConversionInfo = resultTable.AmountConversionInfo;
            foreach (DataRowImpl nextRow in nextRows)
            {
                // Every field of the result table is visited for each later row, so a group of n
                // rows runs n - 1 passes. A group of one row returns its row unchanged, and an
                // empty list would fail at dataRows[0].
                for (int curIndex = 0; curIndex < resultTable.FieldsInfo.FieldCount; curIndex++)
                {
                    // Opens read, write and edit access on the first row's table for this field,
                    // so the merge helpers can write into it.
                    firstRow._table._fieldsInfo.SetAccess(curIndex, true, true, true);
                    var fieldDefine = resultTable.FieldsInfo.GetFieldDefine(curIndex);
                    int fractionDigits = -1;
                    string format;
                    if (amountConversionInfo == null)
                    {
                        // Without amount conversion, digits and format come from the field
                        // definition; a missing definition gives -1 digits and a null format.
                        fractionDigits = fieldDefine?.FractionDigits ?? -1;
                        format = fieldDefine != null ? fieldDefine.ShowFormat : null;
                    }
                    else
                    {
                        // Money-measure fields take the conversion's fraction digits so merged
                        // amounts are formatted at the converted scale; other fields keep their
                        // own digits.
                        fractionDigits = fieldDefine != null ? (fieldDefine.IsMoneyMeasure ? amountConversionInfo.FractionDigits : fieldDefine.FractionDigits) : -1;
                        format = fieldDefine != null ? fieldDefine.ShowFormat : null;
                    }
                    // Accumulates in place: firstRow already holds the running total from the
                    // earlier rows of the group.
                    SetMergeData(curIndex, resultTable, firstRow, nextRow, format, fractionDigits);
                }
            }

            return firstRow;
        }

        public HistoryReadonlyTableImpl(IContext context, Dictionary<int, ReadonlyTableImpl> readOnlyTables, int defaultTaskId,
            int[] linkedTaskIds, List<string> sqList, Dictionary<int, Dictionary<string, string>> dwMapDict, int dwColIndex)
            : base(context)
        {
            // The DataFormat is cached on the context per user, so later tables built in the same
            // context reuse the one created here.
            var c = CaltaFen.Nep.Context.GetRolContext(Context);
            _dataFormat = c.Get<DataFormat>();
            if (_dataFormat == null)
            {
                _dataFormat = new DataFormat(c.UserID);
                c.Put(_dataFormat);
            }

            #region 梆单位的历史数据覆盖单位d
            // For each task that has a mapping in dwMapDict, replaces values of the dwColIndex
            // column whose text is a key of that mapping; values without a key stay as they are.
            foreach (var kv in readOnlyTables)
            {
                if (dwMapDict.ContainsKey(kv.Key))
                {
                    var dict = dwMapDict[kv.Key];

                    // The column's physical index is looked up per table, since each task's table
                    // may store the field at a different position.
                    var valIndex = kv.Value._fieldsValueIndex[dwColIndex];
                    foreach (var rowImpl in kv.Value._dataRows)
                    {
                        // Mapping keys are matched against the raw column value's ToString text.
                        var val = rowImpl._dataRow.ItemArray[valIndex].ToString();
                        if (dict.ContainsKey(val))
                        {
                            // Access is opened before SetAsString so the replacement value can be
                            // written into the read-only table's row.
                            rowImpl._table._fieldsInfo.SetAccess(dwColIndex, true, true, true);
                            rowImpl.SetAsString(dwColIndex, dict[val]);
                        }
                    }
                }
            }

            #endregion

            // The default table's group-by settings decide the mode: with no statistics SQL, or
            // with group-by columns set, all rows are folded into this table; otherwise the tables
            // stay separate and are linked.
            var defaultTable = readOnlyTables[defaultTaskId];
            var tableWrapper = defaultTable.TableWrapper;
            var grpByColumn = tableWrapper.GrpByColumns;

            //无来源表或是来源表中没有分组设置，
            if (sqList == null || sqList.Count == 0//无统计sql
                || (grpByColumn != null && grpByColumn.ColumnsCount > 0)//后台设置了存储治理和合并
                )
            {
                var allRows = new List<DataRowImpl>();
                //默认表有行可以合并
                if (grpByColumn != null && grpByColumn.ColumnsCount > 0)
                {
                    //分组条件
                    var hisRows = new Dictionary<string, List<DataRowImpl>>();

                    //按前端传入的分组列进行分组
                    foreach (var kv in readOnlyTables)
                    {
                        //所有分组字段对应dataRow里的行数据值
                        var colList2 = new List<int>();
                        // Field positions come from each table's own FieldsInfo, tested against
                        // the default table's group-by set.
                        for (int i = 0; i < kv.Value.FieldsInfo.FieldCount; i++)
                        {
                            //治理分组条件含有该指标
                            if (grpByColumn.ContainsColumn(i))
                            {
                                // Stores the data-column index, so the group key is read directly
                                // from the row's ItemArray.
                                var index = kv.Value._fieldsValueIndex[i];
                                colList2.Add(index);
                            }
                        }
                        foreach (var row in kv.Value._dataRows)
                        {
                            //分组条件
                            var groupStr = string.Empty;
                            // The key joins the group values with a leading "|", e.g. values A and
                            // B give "|A|B", so rows from any task with equal values land in one
                            // group.
                            foreach (int index in colList2)
                            {
                                groupStr += "|" + row._dataRow.ItemArray[index];
                            }

                            //分组条件相等
                            if (!hisRows.ContainsKey(groupStr))
                            {
                                // A group's first row, which becomes the merge base, is the first
                                // matching row met in table enumeration order.
                                var l = new List<DataRowImpl>() { row };
                                hisRows.Add(groupStr, l);
                            }
                            else
                            {
                                hisRows[groupStr].Add(row);//添加ReadonlyTableImpl里的datarows
                            }
                        }
                    }

                    //清除分组之前的表数据
                    defaultTable._dataRows.Clear();

                    //需要合并的行根据分组条件进行累加操作
                    foreach (var kv in hisRows)
                    {
                        // Each group collapses into its first row; the summed rows replace the
                        // default table's cleared rows.
                        var mergeRow = GetMergeRow(kv.Value, defaultTable);
                        allRows.Add(mergeRow);
                    }

                    //将需要分组的结果集添加到datarows里
                    defaultTable._dataRows.AddRange(allRows);
                }
                else//不设置分组
                {
                    // Without grouping, rows of the other tasks are appended after the default
                    // table's rows with no summing.
                    foreach (var kv in readOnlyTables)
                    {
                        if (kv.Key != defaultTaskId)
                        {
                            defaultTable._dataRows.AddRange(kv.Value._dataRows);
                        }
                    }
                }

                if (_dataTables == null)
                {
                    _dataTables = new Dictionary<int, ReadonlyTableImpl>();
                }

                // In merged mode only the default table is kept, so paging, counts and indexing
                // see the combined rows of that one table.
                _dataTables.Add(defaultTaskId, defaultTable);

                DefaultTaskId = defaultTaskId;
                LinkedTaskIds = new int[] { defaultTaskId };
            }
            else
            {
                // Linked mode keeps every table as passed, and the indexer walks them in the
                // caller's linkedTaskIds order.
                _dataTables = readOnlyTables;
                DefaultTaskId = defaultTaskId;
                LinkedTaskIds = linkedTaskIds;
            }
        }

        #region 系统外调用

        /// <summary>
        /// Disposes each table in _dataTables; in merged mode that is only the default table.
        /// </summary>
        public void Dispose()
        {
            foreach (var table in _dataTables)
            {
                table.Value.Dispose();
            }
        }

        #endregion

        #region  只读明细表不用实现

        /// <summary>
        /// This and the following row search, editing and commit members throw
        /// NotImplementedException, so callers can only read the table.
        /// </summary>
        public void BuildExtraSearch(int fieldIndex)
        {
            throw new NotImplementedException();
        }

        public IDataRow ExtraSearch(string fieldAsStringValue)
        {
            throw new NotImplementedException();
        }

        public IDataRow FindByRowRecID(object rowRecID)
        {
            throw new NotImplementedException();
        }

        public IList<IDataRow> GetMatchRows(string condition)
        {
            throw new NotImplementedException();
        }

        public Expression BuildExpression(string expression)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Returns null, so callers get no version collection from this table.
        /// </summary>
        public CaltaFen.ROL.DataAccess.Versions.VersionCollection Versions
        {
            get
            {
                return null;
            }
        }

        public IDataRow AppendRow(DimValueSet rowKeys)
        {
            throw new NotImplementedException();
        }

        public IDataRow FindRow(DimValueSet rowKeys)
        {
            throw new NotImplementedException();
        }

        public int BackoutRow(string rowKeyData)
        {
            throw new NotImplementedException();
        }

        public int BackoutRow(DimValueSet rowKeys)
        {
            throw new NotImplementedException();
        }

        public bool CommitChanges(bool ignoreLogicCheck, bool abandonDataTable, bool cascadeDeletion, bool doValidateAll = true)
        {
            throw new NotImplementedException();
        }

        public bool CommitChanges(bool ignoreLogicCheck, bool abandonDataTable)
        {
            throw new NotImplementedException();
        }

        public bool CommitChanges(bool abandonDataTable)
        {
            throw new NotImplementedException();
        }

        public void DeleteAll(bool canDeleteEntity)
        {
            throw new NotImplementedException();
        }

        public void DeleteAll()
        {
            throw new NotImplementedException();
        }

        public void DeleteByIndex(int index)
        {
            throw new NotImplementedException();
        }

        public int DeleteRow(string rowKeyData)
        {
            throw new NotImplementedException();
        }

        public int DeleteRow(DimValueSet rowKeys)
        {
            throw new NotImplementedException();
        }

        public IDataRow NewEmptyRow(bool initDefaultValues)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Both accessors throw NotImplementedException, so callers can neither read nor set this
        /// flag on this table.
        /// </summary>
        public bool RecalculateLookupValue
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public int RevokeRow(string rowKeyData)
        {
            throw new NotImplementedException();
        }

        public int RevokeRow(DimValueSet rowKeys)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Both accessors throw NotImplementedException; version information is available only
        /// through QueryVersionDate and QueryVersionStartDate.
        /// </summary>
        public DateTime UpdateVersion
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }


        public IDataRow FindRow(string rowKeyData)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
