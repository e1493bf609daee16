/*
 * Provides the statistics AVG, COUNT, MAX, MIN and SUM, computed over an in-memory sample or over
 * the rows returned by data queries. Each stater except count creates a fresh handler from the
 * shared statistics utilities for every call, feeds it each value, and returns the handler's
 * result. The count stater overrides every DoStat and counts sample entries or query rows
 * directly, so it never creates a handler. StatMode2StaterVisitor maps a stat mode to one of the
 * five shared instances, which hold no state of their own and can be reused across calls.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Functions;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using com.miletra.expression;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using DataAccumulator = CaltaFen.Util.Statistics.DataAccumulator;
using DataAverager = CaltaFen.Util.Statistics.DataAverager;
using DataSelector = CaltaFen.Util.Statistics.DataSelector;
using IDataHandler = CaltaFen.Util.Statistics.IDataHandler;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Util
{
    /// <summary>
    /// The private constructor means only the nested subclasses can derive from it, so the five
    /// static fields are the only instances.
    /// </summary>
    internal abstract class Stater
    {
        internal static readonly Stater Avg = new AvgStater();
        internal static readonly Stater Count = new CountStater();
        internal static readonly Stater Max = new MaxStater();
        internal static readonly Stater Min = new MinStater();
        internal static readonly Stater Sum = new SumStater();

        private Stater()
        {
        }

        /// <summary>
        /// Called once per DoStat call, so handlers are never shared between calls; dataType tells
        /// the handler which result type to produce.
        /// </summary>
        protected abstract IDataHandler NewDataHandler(int dataType);

        /// <summary>
        /// Feeds every sample value to a new handler in array order; a null sample throws here,
        /// unlike the count override.
        /// </summary>
        internal virtual AbstractData DoStat(AbstractData[] sample, int dataType)
        {
            IDataHandler dataHandler = NewDataHandler(dataType);
            foreach (var d in sample)
            {
                dataHandler.Handle(d);
            }
            return dataHandler.Result;
        }

        /// <summary>
        /// Runs one query with a single expression column and a row filter, and passes that
        /// column's value from every returned row to the handler.
        /// </summary>
        internal virtual AbstractData DoStat(DefinitionsCache definitionsCache, IContext context,
            NameValueSet masterKeys, string exp, string con, int resultDataType, int taskId,
            string defaultGroupName)
        {
            IDataHandler dataHandler = NewDataHandler(resultDataType);
            var query = new DataQueryImpl(definitionsCache);
            // The returned column index is used below to read the expression's value from each
            // row.
            int index = query.AddExpressionColumn(exp);
            query.RowFilter = con;
            query.MasterKeys = masterKeys;
            query.DefaultTaskId = taskId;
            // A null or empty group name leaves the query's default group untouched.
            if (!String.IsNullOrEmpty(defaultGroupName))
            {
                query.DefaultGroupName = defaultGroupName;
            }

            // The reader is disposed by the using block even when the handler throws partway
            // through the rows.
            using (var dataTable = query.ExecuteReader(context))
            {
                for (int i = 0, count = dataTable.Count; i < count; i++)
                {
                    dataHandler.Handle(dataTable[i].GetValue(index));
                }
            }
            return dataHandler.Result;
        }

        /// <summary>
        /// Runs one query per entity key and accumulates every row from every query into one
        /// handler, so AVG over two entities averages all their rows together, not the per-entity
        /// averages.
        /// </summary>
        internal virtual AbstractData DoStat(DefinitionsCache definitionsCache, IContext rolContext,
            NameValueSet masterKeys, string exp, string con, IList<object> entityKeys,
            string masterDimName, int resultDataType, int taskId, string defaultGroupName)
        {
            IDataHandler dataHandler = NewDataHandler(resultDataType);

            foreach (object entityKey in entityKeys)
            {
                var query = new DataQueryImpl(definitionsCache);
                int index = query.AddExpressionColumn(exp);
                query.RowFilter = con;
                // The caller's masterKeys is changed in place: its entry for the master dimension
                // is overwritten with each key in turn and keeps the last key after return.
                masterKeys[masterDimName] = entityKey;
                query.MasterKeys = masterKeys;
                query.DefaultTaskId = taskId;
                if (!String.IsNullOrEmpty(defaultGroupName))
                {
                    query.DefaultGroupName = defaultGroupName;
                }

                using (var dataTable = query.ExecuteReader(rolContext))
                {
                    for (int i = 0, count = dataTable.Count; i < count; i++)
                    {
                        dataHandler.Handle(dataTable[i].GetValue(index));
                    }
                }
            }
            return dataHandler.Result;
        }

        private class AvgStater : Stater
        {
            protected override IDataHandler NewDataHandler(int dataType)
            {
                return DataAverager.NewInstance(dataType);
            }
        }

        private class MaxStater : Stater
        {
            protected override IDataHandler NewDataHandler(int dataType)
            {
                return DataSelector.NewInstance(dataType, DataSelector.Mode.Max);
            }
        }

        private class MinStater : Stater
        {
            protected override IDataHandler NewDataHandler(int dataType)
            {
                return DataSelector.NewInstance(dataType, DataSelector.Mode.Min);
            }
        }

        private class SumStater : Stater
        {
            protected override IDataHandler NewDataHandler(int dataType)
            {
                return DataAccumulator.NewInstance(dataType);
            }
        }

        private class CountStater : Stater
        {
            protected override IDataHandler NewDataHandler(int dataType)
            {
                // The count stater overrides all three DoStat methods, so nothing in this class
                // ever calls this.
                throw new NotSupportedException();
            }

            internal override AbstractData DoStat(AbstractData[] sample, int dataType)
            {
                // A null sample gives an integer null value, while an empty array gives 0.
                if (sample == null)
                {
                    return AbstractData.getNullValue(DataType.INTEGER);
                }
                return new IntData(sample.Length);
            }

            internal override AbstractData DoStat(DefinitionsCache definitionsCache, IContext rolContext,
                NameValueSet masterKeys, string exp, string con, int resultDataType, int taskId,
                string defaultGroupName)
            {
                // Count only produces integer results, and any other requested type is rejected
                // before a query runs.
                if (resultDataType != DataType.INTEGER)
                {
                    throw new ArgumentException("结果数据类型不匹配");
                }
                var query = new DataQueryImpl(definitionsCache);
                // The expression column is still added, but only the number of rows returned is
                // used.
                query.AddExpressionColumn(exp);
                query.RowFilter = con;
                query.MasterKeys = masterKeys;
                query.DefaultTaskId = taskId;
                if (!String.IsNullOrEmpty(defaultGroupName))
                {
                    query.DefaultGroupName = defaultGroupName;
                }
                using (var dataTable = query.ExecuteReader(rolContext))
                {
                    AbstractData dataCount = new IntData(dataTable.Count);
                    return dataCount;
                }
            }

            internal override AbstractData DoStat(DefinitionsCache definitionsCache, IContext rolContext,
                NameValueSet masterKeys, string exp, string con, IList<object> entityKeys,
                string masterDimName, int resultDataType, int taskId, string defaultGroupName)
            {
                if (resultDataType != DataType.INTEGER)
                {
                    throw new ArgumentException("结果数据类型不匹配");
                }
                // Row counts add up across entities; three entities returning 2, 0 and 5 rows give
                // 7.
                int count = 0;
                foreach (object entityKey in entityKeys)
                {
                    var query = new DataQueryImpl(definitionsCache);
                    query.AddExpressionColumn(exp);
                    query.RowFilter = con;
                    // As in the base overload, the caller's masterKeys is overwritten in place
                    // with each entity key.
                    masterKeys[masterDimName] = entityKey;
                    query.MasterKeys = masterKeys;
                    query.DefaultTaskId = taskId;
                    if (!String.IsNullOrEmpty(defaultGroupName))
                    {
                        query.DefaultGroupName = defaultGroupName;
                    }
                    using (var dataTable = query.ExecuteReader(rolContext))
                    {
                        count += dataTable.Count;
                    }
                }

                return new IntData(count);
            }
        }
    }

    /// <summary>
    /// Maps each stat mode to its stater through the visitor; every method returns a shared static
    /// instance, so no stater is created per call.
    /// </summary>
    internal sealed class StatMode2StaterVisitor : StatMode.IStatModeVisitor<Stater>
    {
        internal static readonly StatMode2StaterVisitor Instance = new StatMode2StaterVisitor();

        private StatMode2StaterVisitor()
        {
        }

        public Stater DoAvg()
        {
            return Stater.Avg;
        }

        public Stater DoCount()
        {
            return Stater.Count;
        }

        public Stater DoMax()
        {
            return Stater.Max;
        }

        public Stater DoMin()
        {
            return Stater.Min;
        }

        public Stater DoSum()
        {
            return Stater.Sum;
        }
    }
}
