/*
 * Drives calc and check formula runs, either once for one set of master key values or as a
 * background batch job over selected entity values. FormulaRunnerImpl keeps one prepared
 * FormulaRunnerBase and rebuilds it only when the calc or check parameters change. Prepare,
 * Execute and BatchExecute share the _executing flag, so a run cannot be entered twice.
 * FormulaBatchRunnerImpl adds BatchExecute, which builds nested loop descriptors over the chosen
 * dimension values, registers a MemJobState for progress and queues the work on another thread.
 * That thread either visits every value combination one at a time or, when SetRunTask found a
 * single batch dimension, passes that dimension's values in groups of 30.
 */
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;

using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.Nep.DataAccess;
using CaltaFen.Nep.Async;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Impl;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Script;
using com.miletra.expression.common;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.executors;

namespace CaltaFen.ROL.DataAccess.Impl.Formula
{
    /// <summary>
    /// Loop state for one master dimension in a batch job: its slot in TempDimValues, the values to
    /// visit, the current position and the value count. EnclosingCount is the initial step unit
    /// from InitJobState multiplied by the totals of all loops nested inside this one.
    /// </summary>
    internal class EntityLoopInfo
    {
        public Int32 DimIndex;
        public IList LoopValues;
        public Int32 CurrentIndex;
        public Int32 TotalCount;
        public Int32 EnclosingCount;
    }

    public class FormulaRunnerImpl : IFormulaRunner
    {
        protected readonly IContext _context;
        /// <summary>
        /// Holds 0 when idle and 1 while running. It is read and changed only through Interlocked,
        /// so callers on different threads see the same value.
        /// </summary>
        protected Int32 _executing;

        protected RegionExecutorCreator _executorCreator;
        /// <summary>
        /// True when the prepared parameters have a negative RunFormId. Execute passes it on to
        /// RunFormulas.
        /// </summary>
        protected Boolean _isBatchJob;

        /// <summary>
        /// A clone of the parameters last prepared with. Prepare skips rebuilding when the new
        /// parameters equal it.
        /// </summary>
        protected FmlRunParams _prepared;

        protected FormulaRunnerBase _fmlRunner;

        public FormulaRunnerImpl(IContext context)
        {
            this._context = context;

            DefinitionsCache viewCache = (DefinitionsCache)Context.GetRolContext(context).Instance.CompiledCache;
            // The default executor factory. FormulaBatchRunnerImpl.SetRunTask may replace it
            // before a runner is built.
            this._executorCreator = new RegionExecutorCreator(viewCache.CreateRegionExecutor);
        }

        /// <summary>
        /// Called just before each new runner is created, so an override can change
        /// _executorCreator in time for the runner's constructor.
        /// </summary>
        protected virtual void SetRunTask(Int32 taskId)
        { }

        public DimensionSet NewMasterDimensions
        {
            get;
            protected set;
        }

        /// <summary>
        /// Only stored here. It takes effect when a later Prepare builds a new runner and hands the
        /// value to it.
        /// </summary>
        public void ChangeMasterDimensions(DimensionSet newMasterDimensions)
        {
            this.NewMasterDimensions = newMasterDimensions;
        }

        public void Prepare(String dataAreaCode, FmlCalcParams param)
        {
            this.Prepare(dataAreaCode, param, null);
        }

        public void Prepare(String dataAreaCode, FmlCalcParams param, String currentPeriod)
        {
            // CompareExchange with 0 and 0 only reads the flag atomically. Preparing while a run
            // is active throws.
            if (Interlocked.CompareExchange(ref this._executing, 0, 0) == 1)
            {
                throw new ExecuteException("正在执行中，不能重入");
            }
            // A matching earlier preparation is reused as it is; otherwise a new calc runner
            // replaces any previous runner.
            if (this._prepared == null || !this._prepared.Equals(param))
            {
                this.SetRunTask(param.TaskId);
                this._fmlRunner = new FormulaCalcRunner(this._context, this._executorCreator);
                this._fmlRunner.ChangeMasterDimensions(this.NewMasterDimensions);
                this._fmlRunner.Prepare(dataAreaCode, new FormulaSelector(param), currentPeriod);
                // Cloned so that later changes to the caller's object cannot make the stored copy
                // compare equal to parameters it was not prepared with.
                this._prepared = (FmlCalcParams)param.Clone();
                this._isBatchJob = (this._prepared.RunFormId < 0);
            }
        }

        public void Prepare(String dataAreaCode, FmlCheckParams param, ICheckErrorProcessor errorProcessor)
        {
            this.Prepare(dataAreaCode, param, errorProcessor, null, 0);
        }

        public void Prepare(String dataAreaCode, FmlCheckParams param, ICheckErrorProcessor errorProcessor, String currentPeriod)
        {
            this.Prepare(dataAreaCode, param, errorProcessor, currentPeriod, 0);
        }

        public void Prepare(String dataAreaCode, FmlCheckParams param, ICheckErrorProcessor errorProcessor, Int32 maxErrorCount)
        {
            this.Prepare(dataAreaCode, param, errorProcessor, null, maxErrorCount);
        }

        public void Prepare(String dataAreaCode, FmlCheckParams param, ICheckErrorProcessor errorProcessor, String currentPeriod, Int32 maxErrorCount)
        {
            if (Interlocked.CompareExchange(ref this._executing, 0, 0) == 1)
            {
                throw new ExecuteException("正在执行中，不能重入");
            }
            // Same reuse rule as the calc overload, but the error limit is set on a fresh runner
            // before its Prepare. Overloads without a count pass 0, which keeps the configured
            // default. The error processor is assigned after this block on every call, even when
            // the runner is reused.
            if (this._prepared == null || !this._prepared.Equals(param))
            {
                this.SetRunTask(param.TaskId);
                this._fmlRunner = new FormulaCheckRunner(this._context, this._executorCreator);
                ((FormulaCheckRunner)this._fmlRunner).MaxErrorsCount = maxErrorCount;
                this._fmlRunner.ChangeMasterDimensions(this.NewMasterDimensions);
                this._fmlRunner.Prepare(dataAreaCode, new FormulaSelector(param), currentPeriod);
                this._prepared = (FmlCheckParams)param.Clone();
                this._isBatchJob = (this._prepared.RunFormId < 0);
            }
            ((FormulaCheckRunner)this._fmlRunner)._errorProcessor = errorProcessor;
        }

        public Boolean HasFormula
        {
            get
            {
                // False before any Prepare, as well as when the prepared runner has no formula.
                return (this._fmlRunner != null && this._fmlRunner.HasFormula);
            }
        }

        public void Execute(INameValueProvider masterKeys)
        {
            // Atomically moves the flag from 0 to 1. A second caller that finds 1 throws.
            if (Interlocked.CompareExchange(ref this._executing, 1, 0) == 1)
            {
                throw new ExecuteException("正在执行中，不能重入");
            }
            try
            {
                // Requires a prior Prepare, because _fmlRunner is used without a null check.
                this._fmlRunner.RunFormulas(masterKeys, true, this._isBatchJob);
            }
            finally
            {
                // The run is always finished and the flag released, even when RunFormulas throws.
                this._fmlRunner.RunFishish();

                Interlocked.Exchange(ref this._executing, 0);
            }
        }

        public void Dispose()
        {
            this._fmlRunner.Dispose();
        }

        public void ResetScript(Int32 taskId)
        {
            // Drops the task's registered script, restores the parser's default syntax and then
            // registers that syntax for the task again in the compiled cache.
            ScriptManager scriptCache = (ScriptManager)Context.GetRolContext(this._context).Instance.ScriptCache;
            scriptCache.UnRegisterTaskScript(taskId);
            
            Parser.ReSetDefaultSyntax();
            DefinitionsCache viewCache = (DefinitionsCache)Context.GetRolContext(this._context).Instance.CompiledCache;
            viewCache.RegisterScript(taskId, Parser.DEFAULT_SYNTAX);
        }

        public void ResetFormulaCache(Int32 taskId)
        {
            FormulaCacheManager formulaCache = (FormulaCacheManager)Context.GetRolContext(this._context).Instance.FormulaCache;
            // Clearing all of a task's formulas also resets its script. The three-argument
            // overload below clears only one scheme and form and leaves the script alone.
            formulaCache.ResetCache(taskId);
            this.ResetScript(taskId);
        }

        public void ResetFormulaCache(Int32 taskId, Int32 schemeId, Int32 formId)
        {
            FormulaCacheManager formulaCache = (FormulaCacheManager)Context.GetRolContext(this._context).Instance.FormulaCache;
            formulaCache.ResetCache(taskId, schemeId, formId);
        }
    }

    public class FormulaBatchRunnerImpl : FormulaRunnerImpl, IFormulaBatchRunner
    {
        private readonly DefinitionsCache _cache;

        /// <summary>
        /// The single dimension whose values are run in groups, or null for one-at-a-time looping.
        /// SetRunTask chooses it.
        /// </summary>
        private String _batchDimension;
        private DimensionSet _batchDimensions;

        private EntityLoopInfo[] _loopInfos;
        private MemJobState _jobState;

        public FormulaBatchRunnerImpl(IContext context)
            : base(context)
        {
            this._cache = (DefinitionsCache)Context.GetRolContext(context).Instance.CompiledCache;
        }

        protected override void SetRunTask(Int32 taskId)
        {
            // Starts as null and stays null when the one-by-one option is set.
            this._batchDimension = null;
            if (!DataOptions.OneByOneRunOnBatchFormula)
            {
                TaskDefine taskDefine = this._cache.ViewDefinitions.ViewController.QueryTaskDefine(taskId);
                for (Int32 i = 0, count = taskDefine.MasterEntitiyCount; i < count; i++)
                {
                    String masterDimension = this._cache.DataDefinitions.GetMasterDimensionName(taskDefine.MasterEntitiesID[i]);
                    // Dimensions other than "时期" are counted. The first becomes the candidate, and
                    // a second one clears it and ends the scan, so batching needs exactly one such
                    // dimension.
                    if (!masterDimension.Equals("时期"))
                    {
                        if (this._batchDimension == null)
                        {
                            this._batchDimension = masterDimension;
                        }
                        else
                        {
                            this._batchDimension = null;
                            break;
                        }
                    }
                }
            }
            // The factory chosen here is the one Prepare hands to the runner it builds right after
            // SetRunTask returns.
            if (this._batchDimension == null)
            {
                this._batchDimensions = DimensionSet.Empty;
                this._executorCreator = new RegionExecutorCreator(this._cache.CreateRegionExecutor);
            }
            else
            {
                this._batchDimensions = DimensionSet.Add(DimensionSet.Empty, this._batchDimension);
                this._executorCreator = new RegionExecutorCreator(this.CreateBatchExecutor);
            }
        }

        private RegionExecutor CreateBatchExecutor(ExprGlobalContext context, DimensionSet masterDimensions, DimensionSet loopDimensions)
        {
            // A region with no loop dimensions of its own whose masters include the batch
            // dimension gets FormulaExecRegionBatch, looping over the batch dimension. Every other
            // region gets FormulaExecRegionBatchV with its own loop dimensions.
            if (loopDimensions.Count == 0 && masterDimensions.Contains(this._batchDimension))
            {
                loopDimensions = this._batchDimensions;
                return new FormulaExecRegionBatch(context, masterDimensions, loopDimensions,this._cache.DataDefinitions,
                    this._batchDimension);
            }
            else
            {
                return new FormulaExecRegionBatchV(context, masterDimensions, loopDimensions, this._cache.DataDefinitions,
                    this._batchDimension);
            }
        }

        public JobState BatchExecute(Dictionary<Int32, IList> selectEntityInfos, String jobTitle)
        {
            // Claims the flag. On success it stays set after this method returns, and the
            // background thread clears it.
            if (Interlocked.CompareExchange(ref this._executing, 1, 0) == 1)
            {
                throw new ExecuteException("正在执行中，不能重入");
            }
            try
            {
                ROLContext rolContext = Context.GetRolContext(this._context);

                DimValueSet tempDimValueSet = this._fmlRunner.TempDimValues;

                // There is one loop for each selected master entity, taken in dictionary
                // enumeration order.
                Int32 loopDimCount = selectEntityInfos.Count;

                DefinitionsCache cache = (DefinitionsCache)rolContext.Instance.CompiledCache;
                this._loopInfos = new EntityLoopInfo[loopDimCount];
                Int32 loopIndex = 0;
                Int32 periodLoopIndex = -1;
                foreach(KeyValuePair<Int32,IList> loopInfo in selectEntityInfos)
                {
                    String masterDimension = cache.DataDefinitions.GetMasterDimensionName(loopInfo.Key);
                    EntityLoopInfo info = new EntityLoopInfo();
                    info.DimIndex = tempDimValueSet.Dimensions.IndexOf(masterDimension);
                    info.LoopValues = loopInfo.Value;
                    info.CurrentIndex = 0;
                    info.TotalCount = loopInfo.Value.Count;
                    if (masterDimension == "时期")
                    {
                        periodLoopIndex = loopIndex;
                    }
                    this._loopInfos[loopIndex++] = info;
                }
                // At index 0 the period loop is already first. Otherwise, for example, [A, B, P]
                // becomes [P, A, B]: P is saved, A and B shift one place right, and P goes into
                // slot 0.
                if (periodLoopIndex > 0)
                {
                    //调整单位主体和时期主体的顺序：时期主体放在前面
                    EntityLoopInfo info = this._loopInfos[periodLoopIndex];
                    for (Int32 i = periodLoopIndex; i > 0; i--)
                    {
                        this._loopInfos[i] = this._loopInfos[i - 1];
                    }
                    this._loopInfos[0] = info;
                }

                this._jobState = new MemJobState(Guid.NewGuid(), jobTitle);
                this._jobState.SetOwnerInfo(rolContext.UserID, "公式服务");

                // The runner's initial step unit becomes the multiplier for the innermost loop.
                Int32 enclosingCount = this._fmlRunner.InitJobState(this._jobState);

                // Walking from the innermost loop outward, each loop's EnclosingCount is the unit
                // times all inner totals. With a unit of 1 and loops P (2 values) then A (3
                // values), A gets 1, P gets 3 and the job has 6 steps. Each dimension also starts
                // at its first value.
                for (Int32 i = this._loopInfos.Length - 1; i >= 0; i--)
                {
                    EntityLoopInfo loopInfo = this._loopInfos[i];
                    loopInfo.EnclosingCount = enclosingCount;
                    enclosingCount = enclosingCount * loopInfo.TotalCount;

                    // An empty selection for any dimension stops the job before it is registered.
                    if (loopInfo.TotalCount <= 0)
                    {
                        throw new ArgumentException(tempDimValueSet.Dimensions[loopInfo.DimIndex] + "没有选中任何项，无法执行公式");
                    }
                    tempDimValueSet[loopInfo.DimIndex] = loopInfo.LoopValues[loopInfo.CurrentIndex];
                }
                // The check compares counts, so it fails when fewer dimensions were selected than
                // the master set holds.
                if (loopDimCount < tempDimValueSet.Dimensions.Count)
                {
                    throw new ArgumentException("一个或多个主体没有提供选择值，无法执行公式");
                }

                this._jobState.TotalStepCount = enclosingCount;
                JobStateManager.AddJobState(this._jobState);

                // The thread routine is chosen by whether a batch dimension exists. Both routines
                // use the _loopInfos, _jobState and TempDimValues set up above.
                if (this._batchDimension == null)
                {
                    ((IAsyncHandler)this._context).AsyncDo(this.StartExecLoopInNewThread);
                }
                else
                {
                    ((IAsyncHandler)this._context).AsyncDo(this.StartBatchExecInNewThread);
                }
            }
            catch (Exception)
            {
                // Only failures during setup release the flag here. Once the work is queued, the
                // background thread releases it.
                Interlocked.Exchange(ref this._executing, 0);
                throw;
            }
            // Returned at once while the formulas still run, so callers follow progress through
            // it.
            return this._jobState;
        }

        private void StartExecLoopInNewThread(IContext context)
        {
            try
            {
                // Binds the runner to this thread's context and takes a batch job slot before any
                // formula runs. The outer finally ends the binding.
                this._fmlRunner.StartUsingInNewThread(context);
                BacthJobControl.AllocJob(this._fmlRunner.Context);
                try
                {
                    DimValueSet tempDimValueSet = this._fmlRunner.TempDimValues;

                    Boolean flag;
                    // Works like an odometer. After each run the innermost loop advances, and when
                    // it passes its last value it goes back to the first and the next outer loop
                    // advances. Looping ends when the outermost loop passes its end, leaving flag
                    // false.
                    do
                    {
                        this._fmlRunner.RunFormulas(tempDimValueSet,false,true);
                        
                        flag = false;
                        Int32 loopIndex = this._loopInfos.Length - 1;
                        while(!flag)
                        {
                            EntityLoopInfo loopInfo = this._loopInfos[loopIndex];
                            loopInfo.CurrentIndex ++;
                            // Progress is the advanced loop's index times its EnclosingCount. With
                            // P (2 values) and A (3 values), when A wraps and P reaches index 1
                            // the step is 3. After the last combination, P reaches 2 and the step
                            // is 6, the total.
                            this._jobState.CurrentStep = loopInfo.CurrentIndex * loopInfo.EnclosingCount;
                            if(loopInfo.CurrentIndex < loopInfo.TotalCount)
                            {
                                flag = true;
                                tempDimValueSet[loopInfo.DimIndex] = loopInfo.LoopValues[loopInfo.CurrentIndex];
                            }
                            else
                            {
                                loopInfo.CurrentIndex = 0;
                                tempDimValueSet[loopInfo.DimIndex] = loopInfo.LoopValues[loopInfo.CurrentIndex];
                                loopIndex --;
                                if (loopIndex < 0) break;
                            }
                        }
                    }
                    while(flag);

                    this._fmlRunner.RunFishish();
                    // Only check runs notify their error processor that checking has finished.
                    if (this._fmlRunner is FormulaCheckRunner)
                    {
                        ((FormulaCheckRunner)this._fmlRunner)._errorProcessor.CheckFinished(this._fmlRunner.Context);
                    }
                    this._jobState.FinishJob(0, null, null);
                }
                catch (TooManyError te)
                {
                    // Hitting the error limit still ends the check normally: the processor is
                    // notified, and the job finishes carrying the TooManyError.
                    this._fmlRunner.RunFishish();
                    if (this._fmlRunner is FormulaCheckRunner)
                    {
                        ((FormulaCheckRunner)this._fmlRunner)._errorProcessor.CheckFinished(this._fmlRunner.Context);
                    }
                    this._jobState.FinishJob(0, null, te);
                }
                catch (Exception e)
                {
                    // Other failures finish the run and the job with the exception, without
                    // notifying a check error processor.
                    this._fmlRunner.RunFishish();
                    this._jobState.FinishJob(0, null, e);
                }
                finally
                {
                    // Runs on every exit from the inner block: the job slot is released, the loop
                    // state dropped and the flag cleared, so the runner can be prepared or run
                    // again.
                    BacthJobControl.ReleaseJob();

                    this._loopInfos = null;
                    Interlocked.Exchange(ref this._executing, 0);
                }
            }
            catch(Exception e)
            {
                // Reached when binding the thread or allocating the job slot fails, or when a
                // handler above throws. The flag is cleared, the job ends with the error and the
                // context records it.
                Interlocked.Exchange(ref this._executing, 0);
                this._jobState.FinishJob(0, null, e);
                context.MarkException(e);
            }
            finally
            {
                this._fmlRunner.EndUsingInNewThread();
            }
        }

        private void StartBatchExecInNewThread(IContext context)
        {
            try
            {
                this._fmlRunner.StartUsingInNewThread(context);
                BacthJobControl.AllocJob(this._fmlRunner.Context);
                try
                {
                    DimValueSet tempDimValueSet = this._fmlRunner.TempDimValues;

                    // With two or more loops, the first loop, which is the period when one was
                    // selected, is stepped one value at a time and the second is run in groups.
                    // Loops after the second keep the first value set in BatchExecute. With a
                    // single loop, that loop is run in groups.
                    if (this._loopInfos.Length > 1)
                    {
                        EntityLoopInfo firstLoop = this._loopInfos[0];
                        EntityLoopInfo secondLoop = this._loopInfos[1];
                        for (Int32 i = 0,count = firstLoop.LoopValues.Count; i < count; i ++)
                        {
                            tempDimValueSet[firstLoop.DimIndex] = firstLoop.LoopValues[i];
                            // Progress is set at the start of each outer value.
                            this._jobState.CurrentStep = i * firstLoop.EnclosingCount;
                            this.RunBatchLoop(secondLoop, tempDimValueSet);
                        }
                    }
                    else
                    {
                        this.RunBatchLoop(this._loopInfos[0],tempDimValueSet);
                    }

                    this._fmlRunner.RunFishish();
                    if (this._fmlRunner is FormulaCheckRunner)
                    {
                        ((FormulaCheckRunner)this._fmlRunner)._errorProcessor.CheckFinished(this._fmlRunner.Context);
                    }
                    this._jobState.FinishJob(0, null, null);
                }
                catch (TooManyError te)
                {
                    this._fmlRunner.RunFishish();
                    if (this._fmlRunner is FormulaCheckRunner)
                    {
                        ((FormulaCheckRunner)this._fmlRunner)._errorProcessor.CheckFinished(this._fmlRunner.Context);
                    }
                    this._jobState.FinishJob(0, null, te);
                }
                catch (Exception e)
                {
                    this._fmlRunner.RunFishish();
                    this._jobState.FinishJob(0, null, e);
                }
                finally
                {
                    BacthJobControl.ReleaseJob();

                    this._loopInfos = null;
                    Interlocked.Exchange(ref this._executing, 0);
                }
            }
            catch (Exception e)
            {
                Interlocked.Exchange(ref this._executing, 0);
                this._jobState.FinishJob(0, null, e);
                context.MarkException(e);
            }
            finally
            {
                this._fmlRunner.EndUsingInNewThread();
            }
        }
           
        /// <summary>
        /// 不断的 对 上述的公式进行批量计算。
        /// 一次计算三十个单位或其他，所以叫批量运算。
        /// </summary>
        /// <param name="batchLoop"></param>
        /// <param name="outKeyValues"></param>
        private void RunBatchLoop(EntityLoopInfo batchLoop, DimValueSet outKeyValues)
        {
            // Holds up to 30 values. The same list object is reused and written into the batch
            // dimension slot for every group, with new contents each time.
            ArrayList values = new ArrayList();
            for (Int32 i = 0; i < 30; i++)
            {
                values.Add(null);
            }
            Int32 index = 0, count = batchLoop.LoopValues.Count;
            while (index < count)
            {
                Int32 subCount = 30;
                // Only the last group can be short. With 70 values the groups are 30, 30 and 10,
                // and for the third group the list is trimmed from the end, from 30 entries down
                // to 10.
                if (index + subCount > count )
                {
                    subCount = count - index;

                    for (Int32 i = values.Count - 1; i >= subCount;i --)
                    {
                        values.RemoveAt(i);
                    }
                }
                for (Int32 i = 0; i < subCount; i++)
                {
                    values[i] = batchLoop.LoopValues[index + i];
                }

                // The batch dimension's slot receives the whole list rather than a single value.
                outKeyValues[batchLoop.DimIndex] = values;

                this._fmlRunner.RunFormulas(outKeyValues, false, true);

                index = index + subCount;

                // Progress is the number of values done times EnclosingCount. For example, after
                // 60 of 70 values with an EnclosingCount of 1, the step is 60.
                this._jobState.CurrentStep = index * batchLoop.EnclosingCount;
            }
        }
    }
}
