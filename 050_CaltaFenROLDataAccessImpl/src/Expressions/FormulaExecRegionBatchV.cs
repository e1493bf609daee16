/*
 * Runs an execution region once per value of a batch dimension, with no shared query. doExecution
 * loops over the IList held under that dimension. For each value it schedules the child tasks,
 * commits calculated data, closes the region's data table and rebuilds the stat cache before
 * moving on. The job state is detached from the context during the loop and restored in a finally
 * block, even if a value throws.
 */
using System.Collections;
using System.Collections.Generic;
using com.miletra.expression.executors;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.nodes;
using com.miletra.expression.query;
using CaltaFen.Framework.Asm;
using CaltaFen.ROL.DataAccess.Impl.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Expressions
{
    public class FormulaExecRegionBatchV : FormulaExecRegion
    {
        private readonly string _batchDimension;

        public FormulaExecRegionBatchV(ExprGlobalContext context, DimensionSet masterDimensions, DimensionSet loopDimensions, DataDefinitionsCache definitionsCache, string batchDimension)
            : base(context, masterDimensions, loopDimensions, definitionsCache)
        {
            _batchDimension = batchDimension;
        }

        protected override bool doExecution(object taskInfo)
        {
            ROLExecContext localContext = (ROLExecContext)Context;
            // Only when FieldsReadWrite exists and the region has no dimensions is it switched on
            // for the first value and off for the rest.
            bool isCopy = (localContext.FieldsReadWrite != null) && (this.RegionDimensions.Count == 0);
            CaltaFen.ROL.DataAccess.State.MemJobState jobState = localContext.JobState;
            try
            {
                // Cleared so that nothing below reports progress through the context. This loop
                // advances CurrentStep itself, once per batch value.
                localContext.JobState = null;
                INameValueProvider dimValues = (INameValueProvider)taskInfo;
                IList batchValues = (IList)dimValues[_batchDimension];

                // One NameValueSet is reused for all values; only the batch dimension's slot is
                // overwritten each time.
                NameValueSet childTask = new NameValueSet(dimValues);
                int index = childTask.IndexOfName(_batchDimension);
                for (int i = 0, size = batchValues.Count; i < size; ++i)
                {
                    if (isCopy)    //多维域
                        //只在第一次计算时才读取定性
                        localContext.FieldsReadWrite.Enabled = i == 0;

                    object item = batchValues[i];
                    childTask[index] = item;

                    ((ExprGlobalContext)Context).StatItemReaders.ActiveCache(item);

                    // A false return is treated as an error, so this region cannot take part in
                    // cross-region cooperation.
                    if (!scheduleChildrenTask(childTask))
                    {
                        throw new ExecuteException("批处理执行不支持域间协作");
                    }

                    if (HasCalcExpr)
                    {
                        CommitData(childTask);
                    }

                    ((IRegionDataProvider)ExecContext.LocalContext).CloseDataTable();

                    // When the region has a stat executor, the stat cache for this value is built
                    // from its items, and the items are then reset so the next value starts empty.
                    StatExecutor statExec = findStatExecutor();
                    if (statExec != null)
                    {
                        ((ExprGlobalContext)Context).StatItemReaders.BuildCache(item, statExec.Items);
                        statExec.resetStatItems();
                    }
                    if (jobState != null)
                    {
                        jobState.CurrentStep++;
                    }
                }
            }
            finally
            {
                localContext.JobState = jobState;
            }
            return true;
        }

        public override bool executeChildren(object subTask, ref bool somethingDone)
        {
            return scheduleChildren(subTask, ref somethingDone);
        }
    }
}
