/*
 * Runs one execution region over a batch of values of a single dimension, using one SQL query per
 * batch. On the first task after construction or a reset, it builds a query filtered to all the
 * batch values and opens the result table. It then hands back one dimension value set per batch
 * value that has a matching row, or every value when UseStatResult is set. disassembleTask,
 * executeChildren and doReset share _loopBatchIndex, _sqlBuilder and _dataTableWrapper, so a reset
 * has to come before a new batch starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Framework.Asm;
using com.miletra.expression;
using com.miletra.expression.data;
using com.miletra.expression.nodes;
using com.miletra.expression.executors;
using com.miletra.expression.function;
using com.miletra.expression.query;
using com.miletra.expression.common;
using com.miletra.expression.jql.executors;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Authority;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.Data;
using CaltaFen.Library;
using CaltaFen.ROL.DataAccess.Data;
using CaltaFen.ROL.DataAccess.Authority;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Expressions
{
    /// <summary>
    /// 一个表达式执行域对同行多组数据进行批处理,可以是BTree的一个叶子节点,外加其上的表达式执行树
    /// </summary>
    public class FormulaExecRegionBatch : FormulaExecRegion
    {
        private DataDefinitionsCache _definitionsCache;

        /// <summary>
        /// Master dimensions minus the batch dimension. The batch dimension is applied as a value
        /// filter rather than as a query key.
        /// </summary>
        private DimensionSet _queryDimensions;
        /// <summary>
        /// Reused result: each disassembleTask call overwrites its batch dimension value and
        /// returns this same instance.
        /// </summary>
        private DimValueSet _loopDimValues;

        /// <summary>
        /// Position in the batch list. It is -1 before the first value and is incremented before
        /// each lookup.
        /// </summary>
        private int _loopBatchIndex;
        private DataTableWrapper _dataTableWrapper;
        private readonly string _batchDimension;
        public FormulaExecRegionBatch(ExprGlobalContext context, DimensionSet masterDimensions, DimensionSet loopDimensions, DataDefinitionsCache definitionsCache,string batchDimension) : base(context, masterDimensions, loopDimensions, definitionsCache)
        {
            _sqlBuilder = null;
            _definitionsCache = definitionsCache;
            _batchDimension = batchDimension;

            _loopDimValues = new DimValueSet(masterDimensions);

            _queryDimensions = DimensionSet.Remove(masterDimensions, batchDimension);
        }
        public override DimensionSet RegionDimensions
        {
            get
            {
                return DimensionSet.Empty;
            }
        }
        protected override object disassembleTask(object taskInfo)
        {
            // The task must hold an IList of values under the batch dimension name; any other
            // value makes this cast throw.
            var list = (IList)(object)((INameValueProvider)taskInfo)[_batchDimension];

            //开始批处理
            if (_sqlBuilder == null)
            {
                // A null builder marks the start of a batch. The index starts at -1 so that the
                // increment below lands on element 0.
                _loopBatchIndex = -1;
                _loopDimValues.CopyValues((INameValueProvider)taskInfo, true, true);
                _sqlBuilder = new QuerySqlBuilder(_definitionsCache, ((ROLExecContext)Context).Context.Dao);
                _sqlBuilder.MasterDimensions = _queryDimensions;
                _sqlBuilder.QueryTableFields = this.QueryRegion;

                // The query allocator comes from the compiled DefinitionsCache of the ROL context,
                // not from _definitionsCache.
                DefinitionsCache cache = (DefinitionsCache)(CaltaFen.Nep.Context.GetRolContext(((ROLExecContext)Context).Context)).Instance.CompiledCache;
                _sqlBuilder.QueryAllocator = cache.QueryAllocator;

                if (_sqlBuilder.ColValueFilters == null)
                {
                    _sqlBuilder.ColValueFilters = new QueryFilterValueClassify();
                }
                // Restricts the query to rows whose batch dimension is one of the list's values,
                // so one query fetches the whole batch.
                _sqlBuilder.ColValueFilters.DimensionFilterValues = new Dictionary<string, IList>();

                _sqlBuilder.ColValueFilters.DimensionFilterValues[_batchDimension] = list;

                _sqlBuilder.UseDefaultOrderBy = false;

                _sqlBuilder.ResultTable = new DataTableWrapper(ExecContext.GlobalContext);
                _sqlBuilder.ResultTable.DataAreaCode = ((ROLExecContext)Context).DataAreaCode;
                _sqlBuilder.ResultTable.DesignTimeData = ((ROLExecContext)Context).DesignTimeData;
                _sqlBuilder.ResultTable.Versions = ((ROLExecContext)Context).Versions;

                _sqlBuilder.BuildSql();
                // The first wrapper becomes the execution context's LocalContext. Later batches
                // keep that object and only swap in the new SQL strings and temp tables, so the
                // LocalContext reference stays valid.
                if (_dataTableWrapper == null)
                {
                    _dataTableWrapper = _sqlBuilder.ResultTable;
                    ExecContext.LocalContext = _dataTableWrapper;
                }
                else
                {
                    _dataTableWrapper.FreeDataCommand();
                    _dataTableWrapper._sqlString = _sqlBuilder.ResultTable._sqlString;
                    _dataTableWrapper._sqlCountString=_sqlBuilder.ResultTable._sqlCountString;
                    _dataTableWrapper._tempTables = _sqlBuilder.ResultTable._tempTables;
                }

                // Opens the result table once per batch with the first task's values; later calls
                // only move within it.
                _dataTableWrapper.OpenDataTable(((ROLExecContext)Context).Context.Dao, (INameValueProvider)taskInfo);
            }

            // Each call resumes after the value returned last time and skips values with no row
            // unless UseStatResult is set. For example, list [A, B, C] with rows only for A and C
            // returns A, then C, then null.
            _loopBatchIndex++;
            while (_loopBatchIndex < list.Count)
            {
                object item = list[_loopBatchIndex];
                _loopDimValues[_batchDimension] = item;

                if (_dataTableWrapper.GotoRow(_batchDimension, item) || UseStatResult)
                {
                    return _loopDimValues;
                }
                _loopBatchIndex++;
            }

            // Null tells the caller that the batch is exhausted.
            return null;
        }

        protected override void doReset()
        {
            base.doReset();

            // Clearing the builder makes the next disassembleTask start a new batch. The wrapper
            // object is kept and only its table is closed.
            _sqlBuilder = null;
            if (_dataTableWrapper != null)
            {
                _dataTableWrapper.CloseDataTable();
            }
        }

        public override bool executeChildren(object subTask, ref bool somethingDone)
        {
            var rolExecCxt = ((ROLExecContext)Context);
            // FieldsReadWrite is enabled only while _loopBatchIndex is 0 and is disabled for later
            // values in the batch.
            if (rolExecCxt.FieldsReadWrite != null)    //多维域
                //只在第一次计算时才读取定性
                rolExecCxt.FieldsReadWrite.Enabled = _loopBatchIndex == 0;

            // Switches the stat item readers to the cache for this batch value before the children
            // run.
            object batchValue = ((INameValueProvider)subTask)[_batchDimension];
            (rolExecCxt).StatItemReaders.ActiveCache(batchValue);

            return base.executeChildren(subTask, ref somethingDone);
        }

    }
}
