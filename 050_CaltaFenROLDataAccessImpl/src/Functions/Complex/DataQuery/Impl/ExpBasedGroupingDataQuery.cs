/*
 * Builds a grouping query from a data-query definition and wraps its result table for keyed row
 * lookups. ExpBasedGroupingDataQuery acts as a visitor: each definition callback adds expression
 * columns, group-by columns, master keys, a row filter, a summarizing method or per-field gather
 * types to one GroupingQueryImpl. It keeps a map from field name to column so later callbacks can
 * refer to fields by name. ExecuteQuery runs the query against the execution context and hands the
 * table to GroupingQueryResult. GetValue then finds the row whose group-by values match the
 * caller's row ID, indexing rows lazily so that each row is hashed at most once across calls.
 */
using System;
using System.Collections.Generic;
using com.miletra.expression.common;
using com.miletra.expression.data;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.Nep;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery.Impl
{
    /// <summary>表达式支持的分组数据查询类。</summary>
    internal sealed class ExpBasedGroupingDataQuery : IExpBasedDataQuery, IEBDQDefiningFuncVisitor
    {
        private readonly DataQueryDefine _dataQueryDefine;
        private readonly ROLExecContext _execContext;

        private readonly GroupingQueryImpl groupingQuery;

        /// <summary>
        /// Filled by OnAddField and OnAddFields. The group-by and gather-type callbacks look names
        /// up here, so a field must be added before it is referenced, or the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, int> _fieldName2Index = new Dictionary<string, int>();        // 字段名称→序号
        /// <summary>
        /// Counter for fields added without a name. They are named "1", "2", ... in order, and the
        /// count continues across OnAddFields calls.
        /// </summary>
        private int _nextAutoFieldName = 1;

        /// <summary>初始化一个表达式支持的分组数据查询类的实例。</summary>
        /// <param name="dataQueryDefine">数据查询的定义。</param>
        /// <param name="rolExecContext">ROL插件表达式执行上下文对象。</param>
        internal ExpBasedGroupingDataQuery(DataQueryDefine dataQueryDefine, ROLExecContext rolExecContext)
        {
            if (dataQueryDefine == null)
                throw new ArgumentNullException("dataQueryDefine");
            if (rolExecContext == null)
                throw new ArgumentNullException("rolExecContext");
            _dataQueryDefine = dataQueryDefine;
            _execContext = rolExecContext;
            // The grouping query compiles against the definitions cache of the ROL context that
            // the execution context belongs to.
            groupingQuery = new GroupingQueryImpl((Definitions.DefinitionsCache)CaltaFen.Nep.Context.GetRolContext(rolExecContext.Context).Instance.CompiledCache);
        }

        public CaltaFen.ROL.DataAccess.ICommonQuery GetQueryInfo()
        {
            return groupingQuery;
        }

        public IDataQueryResult ExecuteQuery()
        {
            // If the query result is not a ReadonlyTableImpl, the as-cast yields null and the
            // GroupingQueryResult constructor throws ArgumentNullException.
            return new GroupingQueryResult(_dataQueryDefine, groupingQuery.ExecuteQuery(_execContext.Context) as ReadonlyTableImpl);
        }


        /// <summary>
        /// Ignored here; only the other callbacks change the grouping query.
        /// </summary>
        void IEBDQDefiningFuncVisitor.OnDefineDataQuery(DefineDataQueryNode queryDefineNode)
        {
            // doing nothing
        }

        void IEBDQDefiningFuncVisitor.OnAddField(DQ_AddFieldNode addFieldNode)
        {
            // Dictionary.Add throws on a repeated field name, including a name such as "1" that
            // OnAddFields also produces.
            _fieldName2Index.Add(addFieldNode.FieldName, groupingQuery.AddExpressionColumn(addFieldNode.FieldExpression));
        }

        public void OnAddFields(DQ_AddFieldsNode addFieldsNode)
        {
            foreach (string expr in addFieldsNode.FieldExpressions)
            {
                _fieldName2Index.Add(_nextAutoFieldName.ToString(), groupingQuery.AddExpressionColumn(expr));
                _nextAutoFieldName++;
            }
        }

        void IEBDQDefiningFuncVisitor.OnSetGroupByFields(DQ_SetGroupByFieldsNode groupByNode)
        {
            // Each name resolves to the column index returned when the field was added. For
            // example, if fields a and b became columns 0 and 1, group-by (b) adds column 1.
            foreach (string fieldName in groupByNode.FieldNames)
                groupingQuery.GroupingColumns.Add(_fieldName2Index[fieldName]);
        }

        void IEBDQDefiningFuncVisitor.OnSetMasterKey(DQ_SetMasterKeyNode masterKeyNode)
        {
            NameValueSet masterKeys;
            // The master-key set is created on first use; a repeated key overwrites its earlier
            // value.
            if ((masterKeys = groupingQuery.MasterKeys) == null)
            {
                masterKeys = new NameValueSet();
                groupingQuery.MasterKeys = masterKeys;
            }
            masterKeys[masterKeyNode.Key] = masterKeyNode.Value;
        }

        void IEBDQDefiningFuncVisitor.OnSetRowFilter(DQ_SetRowFilterNode rowFilterNode)
        {
            groupingQuery.RowFilter = rowFilterNode.FilterExpression;
        }

        /// <summary>
        /// Entity scope has no effect on this grouping query.
        /// </summary>
        void IEBDQDefiningFuncVisitor.OnSetEntityScope(DQ_SetEntityScopeNode entityScopeNode)
        {
            // doing nothing
        }

        void IEBDQDefiningFuncVisitor.OnSetSummarizingMethod(DQ_SetSummarizingMethodNode summarizingMethodNode)
        {
            // Converts the expression-level enumeration to the data-access one before storing it.
            groupingQuery.SummarizingMethod = summarizingMethodNode.SummarizingMethod.ToDataAccessSummarizingMethod();
        }

        void IEBDQDefiningFuncVisitor.OnSetFieldGatherType(DQ_SetFieldGatherTypeNode fieldGatherTypeNode)
        {
            // The gather type applies to the column that the named field was assigned to.
            groupingQuery.SetGatherType(_fieldName2Index[fieldGatherTypeNode.FieldName], fieldGatherTypeNode.GatherType.ToFieldGatherType());
        }
    }

    /// <summary>表达式支持的分组数据查询结果。</summary>
    internal sealed class GroupingQueryResult : IDataQueryResult
    {
        private readonly DataQueryDefine _dataQueryDefine;
        private readonly ReadonlyTableImpl _data;

        /// <summary>
        /// Lazy index of result rows by their group-by values. Its Count is also the number of
        /// leading rows already scanned.
        /// </summary>
        private Dictionary<RowIdInfos, DataRowImpl> _rowId2DataRow;
        /// <summary>
        /// Column positions of the group-by fields in the result rows, computed on the first scan
        /// and then reused.
        /// </summary>
        private int[] _rowIdFieldIndexes;

        /// <summary>初始化一个表达式支持的数据查询结果的实例。</summary>
        /// <param name="dataQueryDefine">数据查询的定义。</param>
        /// <param name="data">对应的查询结果数据。</param>
        internal GroupingQueryResult(DataQueryDefine dataQueryDefine, ReadonlyTableImpl data)
        {
            if (dataQueryDefine == null)
                throw new ArgumentNullException("dataQueryDefine");
            if (data == null)
                throw new ArgumentNullException("data");

            _dataQueryDefine = dataQueryDefine;
            _data = data;
        }

        public DataQueryDefine DataQueryDefine { get { return _dataQueryDefine; } }

        public AbstractData GetValue(ROLExecContext rolExecContext, string fieldName, int fieldType, AbstractData[] rowIdInfos)
        {
            // An empty table answers every lookup with the null value of the requested type.
            int dataCount = _data.Count;
            if (dataCount == 0)
                return AbstractData.getNullValue(fieldType);

            var dataQueryDefine = _dataQueryDefine;
            var groupByFieldNames = dataQueryDefine.GetGroupByFieldNames();
            int rowIdFieldCount = groupByFieldNames.Count;

            // The caller may give fewer row ID values than there are group-by fields; the missing
            // trailing ones count as null.
            var rowId = BuildRowId(rowIdFieldCount, rowIdInfos);

            DataRowImpl dataRow;
            // Fast path for a row that an earlier call already indexed.
            if (_rowId2DataRow != null
                && _rowId2DataRow.TryGetValue(rowId, out dataRow))
                return dataRow.GetValue(dataQueryDefine.GetFieldIndex(fieldName));

            // Once every row is indexed, a cache miss means no row matches, so the scan is
            // skipped.
            if (_rowId2DataRow == null)
                _rowId2DataRow = new Dictionary<RowIdInfos, DataRowImpl>();
            else if (_rowId2DataRow.Count == dataCount)
                return AbstractData.getNullValue(fieldType);

            int[] _rowIdFieldIndexes;
            if ((_rowIdFieldIndexes = this._rowIdFieldIndexes) == null)
            {
                _rowIdFieldIndexes = new int[rowIdFieldCount];
                for (int i = 0; i < rowIdFieldCount; i++)
                    _rowIdFieldIndexes[i] = dataQueryDefine.GetFieldIndex(groupByFieldNames[i]);
                this._rowIdFieldIndexes = _rowIdFieldIndexes;
            }
            var tmpRowId2DataRow = _rowId2DataRow;
            var tmpDataRows = _data._dataRows;
            // Resumes scanning where the last call stopped. For example, with 5 rows, a lookup
            // matching row 2 indexes rows 0–2 and returns. A later lookup starts at row 3. Once
            // all 5 rows are indexed, a miss returns null at once.
            for (int i = tmpRowId2DataRow.Count; i < dataCount; i++)
            {
                var tmpDataRow = tmpDataRows[i];
                var tmpRowId = GetRowId(_rowIdFieldIndexes, tmpDataRow);
                // Every row's group-by values must differ from every other row's, because
                // Dictionary.Add throws on a duplicate key.
                tmpRowId2DataRow.Add(tmpRowId, tmpDataRow);
                if (rowId.Equals(tmpRowId))
                    return tmpDataRow.GetValue(dataQueryDefine.GetFieldIndex(fieldName));
            }

            // All remaining rows were scanned without a match.
            return AbstractData.getNullValue(fieldType);
        }

        private static RowIdInfos BuildRowId(int rowIdFieldCount, AbstractData[] rowIdInfos)
        {
            // Caller values fill the leading positions in group-by order. For example, 3 group-by
            // fields and 2 values give [v0, v1, null].
            object[] values = new object[rowIdFieldCount];
            int i = 0;
            for (int ci = rowIdInfos.Length; i < ci; i++)
                values[i] = rowIdInfos[i].AsObject;
            for (; i < rowIdFieldCount; i++)
                values[i] = null;
            return new RowIdInfos(values);
        }

        private static RowIdInfos GetRowId(int[] rowIdFieldIndexes, DataRowImpl dataRow)
        {
            // Reads each group-by column's raw value from the row in group-by order, matching the
            // layout that BuildRowId produces.
            object[] values = new object[rowIdFieldIndexes.Length];
            for (int i = 0, ci = values.Length; i < ci; i++)
                values[i] = dataRow.InternalGetValue(rowIdFieldIndexes[i]);
            return new RowIdInfos(values);
        }

        /// <summary>
        /// Composite key of group-by values, compared position by position with object.Equals.
        /// </summary>
        private class RowIdInfos
        {
            private readonly object[] _fieldValues;
            private readonly int _hash;

            internal RowIdInfos(object[] fieldValues)
            {
                _fieldValues = fieldValues;
                object ov = fieldValues[0];
                // The hash XORs the per-value hashes, with null counting as 0, and is computed
                // once in the constructor.
                int hash = (ov == null ? 0 : ov.GetHashCode());
                for (int i = 1, ci = fieldValues.Length; i < ci; i++)
                {
                    ov = fieldValues[i];
                    hash ^= (ov == null ? 0 : ov.GetHashCode());
                }
                _hash = hash;
            }

            public override bool Equals(object obj)
            {
                var other = obj as RowIdInfos;
                // A differing cached hash rejects quickly, before the element-wise comparison.
                if (other == null || other._hash != _hash)
                    return false;

                object[] values = _fieldValues, otherValues = other._fieldValues;
                for (int i = 0, ci = values.Length; i < ci; i++)
                {
                    if (!object.Equals(values[i], otherValues[i]))
                        return false;
                }
                return true;
            }

            public override int GetHashCode()
            {
                return _hash;
            }
        }

        public void Dispose()
        {
            // Clearing the cache sits inside try so that the table is still disposed in finally if
            // clearing throws.
            try
            {
                if (_rowId2DataRow != null)
                    _rowId2DataRow.Clear();
                _rowId2DataRow = null;
                _rowIdFieldIndexes = null;
            }
            finally
            {
                _data.Dispose();
            }
        }
    }
}
