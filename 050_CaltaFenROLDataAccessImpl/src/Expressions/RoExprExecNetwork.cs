/*
 * Specialises the expression execution network for ROL contexts. The constructor takes the query
 * allocator from the compiled DefinitionsCache. While State is 0, initialize combines region
 * executors and swaps batch executors whose region must be divided for FormulaExecRegionBatchV
 * executors. ResetAll also disposes function data caches.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Functions.Data;
using com.miletra.commons.data;
using com.miletra.expression.common;
using com.miletra.expression.executors;
using com.miletra.expression.parsing;
using com.miletra.expression.query;

namespace CaltaFen.ROL.DataAccess.Impl.Expressions
{
    public class RoExprExecNetwork : ExprExecNetwork
    {
        public RoExprExecNetwork(ExprGlobalContext context, DimensionSet masterDimensions, RegionExecutorCreator executorCreator)
            : base(context, masterDimensions, executorCreator)
        {
            // Requires the global context to be a ROLExecContext whose compiled cache is a
            // DefinitionsCache; either cast throws otherwise.
            this.QueryAllocator = ((DefinitionsCache)CaltaFen.Nep.Context.GetRolContext(((ROLExecContext)context).Context).Instance.CompiledCache).QueryAllocator;
        }

        public override bool initialize(object initInfo)
        {
            // Combining goes through the base implementation explicitly, because the override
            // below is empty. Replacement then runs over the executors left after combining.
            if (this.State == 0)
            {
                base.CombineRegionExecutors();
                this.ReplaceBatchDividedRegions();
            }

            return base.initialize(initInfo);
        }

        /// <summary>
        /// Left empty so any call through the virtual method does nothing; combining happens only
        /// in initialize.
        /// </summary>
        protected override void CombineRegionExecutors()
        {
        }

        public override void ResetAll()
        {
            base.ResetAll();
            ROLExecContext ropRoExprExecContext = (ROLExecContext)this.Context;
            DataCachesForFuncs dataCachesFuncs = ropRoExprExecContext.FuncDataCaches;
            // Function data caches are optional on the context, so a missing one is skipped.
            if (dataCachesFuncs != null)
            {
                dataCachesFuncs.DisposeData();
            }
        }

        private void ReplaceBatchDividedRegions()
        {
            ROLExecContext context = (ROLExecContext)this.Context;
            DefinitionsCache definitionsCache = (DefinitionsCache)CaltaFen.Nep.Context.GetRolContext(context.Context).Instance.CompiledCache;

            for (int i = 0, icount = this._regionSearch.Count; i < icount; ++i)
            {
                DataRegion queryRegion = this._regionSearch.GetKey(i);
                RegionExecutor executor = this._regionSearch.GetValue(i);

                // Only batch executors whose query region sets NeedDivideIfLoop are replaced. The
                // new executor is driven by the region's first dimension, so such a region needs
                // at least one.
                if (executor is FormulaExecRegionBatch && executor.QueryRegion.NeedDivideIfLoop)
                {
                    string wantDimension = executor.QueryRegion.Dimensions[0];
                    FormulaExecRegionBatchV executorV = new FormulaExecRegionBatchV(context, this.MasterDimensions, DimensionSet.Empty,
                        definitionsCache.DataDefinitions, wantDimension);
                    executorV.Combine(executor);

                    executorV.CombineProcursors(executor);

                    // Children are re-pointed to the new executor before the old one leaves the
                    // network. The lookup entry is overwritten in place, so the cached count
                    // icount stays valid.
                    base.replaceChildrenPrecursor(executor, executorV);
                    base.remove(executor);
                    base.add(executorV);
                    _regionSearch[queryRegion] = executorV;
                }
            }
        }
    }
}
