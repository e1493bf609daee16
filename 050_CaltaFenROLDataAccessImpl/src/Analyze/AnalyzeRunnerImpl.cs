/*
 * Runs a data analysis in two expression networks: a base network that fetches values for the base
 * task, and an analysis network for the analysis task. Prepare builds both networks, loads each
 * selected form's fetch formulas into them and initializes them, but skips all of this when equal
 * parameters were already prepared. Execute turns the selected values of every master dimension
 * into loop state, sizes a job state and hands the run to an async thread. That thread runs the
 * base network once per value combination, or per batch of up to 30 values, and then runs the
 * analysis network once. The shared _executing flag blocks Prepare and Execute while a run is in
 * flight, and the background thread clears it when the run ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using com.miletra.expression.common;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.reportdesign.utils;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.Nep.Async;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.Impl.Formula;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.View;

namespace CaltaFen.ROL.DataAccess.Impl.Analyze
{
    /// <summary>
    /// Owns both networks and the per-run loop state and handles one run at a time; _context,
    /// _loopInfos and _jobState are written by both the calling thread and the async thread.
    /// </summary>
    public class AnalyzeRunnerImpl : IAnalRunner, IDisposable
    {
        /// <summary>
        /// Compiled definitions cache taken from the ROL context in the constructor; it supplies
        /// region executors and the formula parser, and it is handed to each form's condition
        /// loader.
        /// </summary>
        private readonly DefinitionsCache _cache;
        /// <summary>
        /// Chooses the async path in RunNetWork: null runs StartExecLoopInNewThread, any other
        /// value runs StartBatchExecInNewThread; SetRunTask resets it to null.
        /// </summary>
        private string _batchDimension;

        /// <summary>
        /// Key values for the base task's master dimensions; RunNetWork writes the first selected
        /// value of each dimension, and the async loop advances the values in place before every
        /// base run.
        /// </summary>
        public DimValueSet BaseTempDimValues { get; protected set; }
        /// <summary>
        /// Key value set for the analysis task's master dimensions, rebuilt by Prepare whenever the
        /// networks are rebuilt.
        /// </summary>
        public DimValueSet AnalTempDimValues { get; protected set; }
        /// <summary>
        /// Replaced by each Prepare and Execute, swapped to the async thread's context while a run
        /// is in flight, and restored by EndAnalInNewThread.
        /// </summary>
        protected IContext _context;
        protected ExprExecNetwork _baseRunNetwork;
        protected ExprExecNetwork _analRunNetwork;
        protected RegionExecutorCreator _baseExecutorCreator;
        protected RegionExecutorCreator _analExecutorCreator;
        /// <summary>
        /// Clone of the last prepared parameters; Prepare compares new parameters against it with
        /// Equals to decide whether to rebuild.
        /// </summary>
        protected FmlRunParams _prepared;

        /// <summary>
        /// 0 when idle, 1 while Execute is starting or a scheduled run is in flight; it is read and
        /// written only through Interlocked.
        /// </summary>
        protected int _executing;

        /// <summary>
        /// One entry per selected master dimension, with the last entry as the innermost loop; set
        /// by RunNetWork and cleared when the async run ends.
        /// </summary>
        private EntityLoopInfo[] _loopInfos;
        /// <summary>
        /// Progress record of the current run; it is registered with JobStateManager and returned
        /// from Execute.
        /// </summary>
        private MemJobState _jobState;
        /// <summary>
        /// Key values passed to Execute and used for the single analysis-network run after all base
        /// runs.
        /// </summary>
        private INameValueProvider _analMasterKeys;

        /// <summary>
        /// Reads the analysis network's context, so it needs a prior Prepare.
        /// </summary>
        public string DataAreaCode { get { return ((ROLExecContext)_analRunNetwork.Context).DataAreaCode; } }
        /// <summary>
        /// True only after Prepare has built both networks and the analysis network holds at least
        /// one entry.
        /// </summary>
        public bool HasFormula
        {
            get
            {
                return _analRunNetwork != null && _baseRunNetwork != null
                    && _analRunNetwork.Count > 0;
            }
        }
        public IParserErrorHandler ParserErrorHandler { get; set; }

        /// <summary>
        /// Builds executor creators for both networks from the compiled cache and installs a
        /// default parser error handler set to ThrowsMatchedAnalFormula; the networks themselves
        /// are built only by Prepare.
        /// </summary>
        public AnalyzeRunnerImpl(IContext context)
        {
            _context = context;
            ROLContext rolContext = Context.GetRolContext(this._context);
            _baseExecutorCreator = new RegionExecutorCreator(((DefinitionsCache)rolContext.Instance.CompiledCache).CreateRegionExecutor);
            _analExecutorCreator = new RegionExecutorCreator(((DefinitionsCache)rolContext.Instance.CompiledCache).CreateAnalRegionExecutor);
            _cache = ((DefinitionsCache)rolContext.Instance.CompiledCache);
            ParserErrorHandler = new AnalyzeParserErrorHandler(context);
            ParserErrorHandler.ErrorHandleType = AnalyzeParserErrorHandleType.ThrowsMatchedAnalFormula;
        }

        /// <summary>
        /// 准备执行，会校验是否已经prepare了相同数据
        /// </summary>
        /// <param name="context">执行的上下文</param>
        /// <param name="param">执行分析和取数的参数，其中包含本单位、分析任务、分析单位、分析期间等</param>
        /// <param name="currentWorkPeriod">当前工作期</param>
        public void Prepare(IContext context, AnalyzeParams param, string currentWorkPeriod)
        {
            // CompareExchange with 0 and 0 never changes the flag and serves as an atomic read, so
            // Prepare refuses to rebuild networks that the async thread is still using.
            if (Interlocked.CompareExchange(ref _executing, 0, 0) == 1)
            {
                throw new ExecuteException("正在执行中，不能重入");
            }

            _context = context;

            string dataAreaCode = string.IsNullOrEmpty(param.AnalDataArea) ? "" : param.AnalDataArea; //分析单位
            string baseDataAreaCode = string.IsNullOrEmpty(param.BaseDataArea) ? "" : param.BaseDataArea;//本单位
            CheckAnalyzeParams(param);
            // Rebuilds only when nothing is prepared yet or the parameters differ by Equals; with
            // equal parameters the existing networks, including their work period, are reused and
            // only _context changes.
            if (this._prepared == null  || !_prepared.Equals(param))
            {
                this._prepared = (AnalyzeParams)param.Clone();
                // Clears _batchDimension and replaces the base executor creator before the base
                // network is built from it.
                this.SetRunTask(param.BaseTaskId);

                DataAssistImpl rp = new DataAssistImpl(this._context);
                DimensionSet analDims = rp.GetMasterDimensions(this._prepared.TaskId);

                // The analysis network runs under TaskId and the analysis data area, with runtime
                // rather than design-time data.
                ROLExecContext exContext = new ROLExecContext(_context);
                exContext.TaskId = this._prepared.TaskId;
                exContext.DataAreaCode = dataAreaCode;
                exContext.DesignTimeData = false;
                this.AnalTempDimValues = new DimValueSet(analDims);

                this._analRunNetwork = new RoExprExecNetwork(exContext,
                    analDims, _analExecutorCreator);
                this._analRunNetwork.CurrentWorkPeriod = currentWorkPeriod;

                DimensionSet dims = param.BaseTaskId != 0 ? rp.GetMasterDimensions(param.BaseTaskId) : DimensionSet.Empty;

                ROLExecContext exContext2 = new ROLExecContext(_context);
                exContext2.TaskId = param.BaseTaskId;
                exContext2.DataAreaCode = baseDataAreaCode;
                exContext2.DesignTimeData = false;
                this.BaseTempDimValues = new DimValueSet(dims);
                this._baseRunNetwork = new RoExprExecNetwork(
                    exContext2, dims, _baseExecutorCreator);
                this._baseRunNetwork.CurrentWorkPeriod = currentWorkPeriod;

                // LoadFormula hands both networks to each form's condition loader, so both must
                // exist first, and initialize is called only after every form is loaded.
                this.LoadFormula(param);
                // This overload initializes the analysis network without master keys; the other
                // overload passes its masterKeys here.
                this._analRunNetwork.initialize(null);
                this._baseRunNetwork.initialize(null);
            }
        }

        /// <summary>
        /// 准备执行，会校验是否已经prepare了相同数据
        /// </summary>
        /// <param name="context">执行的上下文</param>
        /// <param name="param">执行分析和取数的参数，其中包含本单位、分析任务、分析单位、分析期间等</param>
        /// <param name="currentWorkPeriod">当前工作期</param>
        public void Prepare(IContext context, AnalyzeParams param, INameValueProvider masterKeys, string currentWorkPeriod)
        {
            // Same reentry guard and rebuild rule as the first overload.
            if (Interlocked.CompareExchange(ref _executing, 0, 0) == 1)
            {
                throw new ExecuteException("正在执行中，不能重入");
            }

            _context = context;
            string dataAreaCode = string.IsNullOrEmpty(param.AnalDataArea) ? "" : param.AnalDataArea; //分析单位
            string baseDataAreaCode = string.IsNullOrEmpty(param.BaseDataArea) ? "" : param.BaseDataArea;//本单位
            CheckAnalyzeParams(param);
            if (this._prepared == null || !_prepared.Equals(param))
            {
                this._prepared = (AnalyzeParams)param.Clone();
                this.SetRunTask(param.BaseTaskId);

                DataAssistImpl rp = new DataAssistImpl(this._context);
                DimensionSet analDims = rp.GetMasterDimensions(this._prepared.TaskId);
                ROLExecContext exContext = new ROLExecContext(_context);
                exContext.TaskId = this._prepared.TaskId;
                exContext.DataAreaCode = dataAreaCode;
                exContext.DesignTimeData = false;
                this.AnalTempDimValues = new DimValueSet(analDims);

                this._analRunNetwork = new RoExprExecNetwork(exContext,
                    analDims, _analExecutorCreator);
                this._analRunNetwork.CurrentWorkPeriod = currentWorkPeriod;

                DimensionSet dims = param.BaseTaskId != 0 ? rp.GetMasterDimensions(param.BaseTaskId) : DimensionSet.Empty;
                ROLExecContext exContext2 = new ROLExecContext(_context);
                exContext2.TaskId = param.BaseTaskId;
                exContext2.DataAreaCode = baseDataAreaCode;
                exContext2.DesignTimeData = false;
                this.BaseTempDimValues = new DimValueSet(dims);
                this._baseRunNetwork = new RoExprExecNetwork(
                    exContext2, dims, _baseExecutorCreator);
                this._baseRunNetwork.CurrentWorkPeriod = currentWorkPeriod;

                this.LoadFormula(param);
                // Unlike the first overload, the analysis network is initialized with the given
                // masterKeys; the base network still gets null.
                this._analRunNetwork.initialize(masterKeys);
                this._baseRunNetwork.initialize(null);
            }
        }

        /// <summary>
        /// Starts an analysis run and returns at once with the job state that the background thread
        /// updates. Each key of selectEntityInfos is resolved to a master dimension name and mapped
        /// to its selected values. When RunNetWork throws before scheduling, the finally below
        /// releases the flag.
        /// </summary>
        public JobState Execute(IContext context, INameValueProvider masterKeys,
            Dictionary<int, IList> selectEntityInfos, string jobTitle)
        {
            // Sets _executing from 0 to 1 atomically, so only one caller can start a run. The flag
            // is cleared in the finally below if no run was scheduled, otherwise by the background
            // thread when it ends.
            if (Interlocked.CompareExchange(ref _executing, 1, 0) == 1)
            {
                throw new ExecuteException("正在执行中，不能重入");
            }

            _context = context;

            bool scheduled = false;
            try
            {
                this._analMasterKeys = masterKeys;
                this.RunNetWork(selectEntityInfos, jobTitle);
                scheduled = true;

                // The log entry is written only after the run was scheduled, so an exception here
                // leaves clearing the flag to the background thread.
                LogInfo logInfo = LogUtils.NewLogInfo(LogKind.FormulaAnalisys, "数据分析", "执行数据分析功能",
                    Context.GetRolContext(this._context).UserID, "数据分析")
                ;
                this._context.LogOutsideTransaction(logInfo);
            }
            finally
            {
                // Once RunNetWork has scheduled the async work, the background thread clears the
                // flag when it ends.
                if (!scheduled)
                {
                    Interlocked.Exchange(ref _executing, 0);
                }
            }

            // Returns the job state created by RunNetWork; the caller keeps this reference even
            // after the batch path sets the field to null at its end.
            return _jobState;
        }

        /// <summary>
        /// Resets both networks, if built, without discarding them or the prepared parameters.
        /// </summary>
        public void Reset()
        {
            if (_baseRunNetwork != null)
                this._baseRunNetwork.ResetAll();
            if (_analRunNetwork != null)
                this._analRunNetwork.ResetAll();
        }

        /// <summary>
        /// Rejects parameters unless TaskId and BaseTaskId are positive and either RunFormId is
        /// positive or RunFormIds is non-empty.
        /// </summary>
        private static void CheckAnalyzeParams(AnalyzeParams param)
        {
            if (param.TaskId <= 0)
            {
                throw new ExecuteException("不能执行分析：未知的分析任务");
            }
            if (param.BaseTaskId <= 0)
            {
                throw new ExecuteException("不能执行分析：没有绑定正确的分析任务");
            }
            if (param.RunFormId <= 0)
            {
                if (param.RunFormIds == null || param.RunFormIds.Count <= 0)
                {
                    throw new ExecuteException("不能执行分析：没有选择分析表单");
                }
            }
        }

        /// <summary>
        /// Reads each form's analysis definition and hands its conditions to a
        /// FormAnalyzeConditonLoader that fills the two networks. A non-empty RunFormIds replaces
        /// RunFormId: RunFormIds [5, 7] with RunFormId 3 loads forms 5 and 7 only.
        /// </summary>
        private void LoadFormula(AnalyzeParams param)
        {
            List<int> formIds = new List<int>();
            if (param.RunFormIds != null && param.RunFormIds.Count > 0)
            {
                formIds.AddRange(param.RunFormIds);
            }
            else
            {
                formIds.Add(param.RunFormId);
            }

            IRunTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            // Every form uses the same period: the last of BasePeriods for the base task.
            string period = Util.GetLastPeriod(param.BaseTaskId, param.BasePeriods);
            foreach (int formId in formIds)
            {
                var formDef = viewController.QueryFormById(formId);
                // Forms that are not found, or that have no fetch formulas, are skipped without
                // error.
                if (formDef == null) continue;

                var formAnalDefine = FormAnalDefine.ToAnalDefine(formDef.AnalData);
                //-取出表单公式
                if (formAnalDefine == null || formAnalDefine.FetchFormulas == null || formAnalDefine.FetchFormulas.Count == 0)
                    continue;


                //-构建一个分析条件加载器
                FormAnalyzeConditonLoader loader = new FormAnalyzeConditonLoader(formId,
                    param.TaskId, param.BaseTaskId, this._cache, ((ROLExecContext)this._analRunNetwork.Context).Context);
                // All loaders share one handler; FormTitle is reset per form so that a parse error
                // refers to the form being loaded.
                if (this.ParserErrorHandler != null)
                {
                    this.ParserErrorHandler.FormTitle = formDef.Title;
                    loader.ParserErrorHandler = this.ParserErrorHandler;
                }
                loader.EntityGroupId = param.EntityGroupId;
                loader.NeedEntityGroupPlusRow = param.NeedEntityGroupPlusRow;
                loader.BaseDataAreaCode = string.IsNullOrEmpty(param.BaseDataArea) ? "" : param.BaseDataArea;//本单位
                loader.Period = period;

                loader.LoadConditions(this._analRunNetwork, this._baseRunNetwork);
            }
        }

        /// <summary>
        /// Clears _batchDimension, so the next RunNetWork takes the per-combination loop, and
        /// builds a fresh base executor creator from the cache.
        /// </summary>
        protected void SetRunTask(int taskId)
        {
            this._batchDimension = null;
            _baseExecutorCreator = new RegionExecutorCreator(_cache.CreateRegionExecutor);
        }

        /// <summary>
        /// 执行所有公式
        /// </summary>
        private void RunNetWork(Dictionary<int, IList> selectEntityInfos, string jobTitle)
        {
            // Runs on the calling thread: builds the loop state, sizes the job and schedules one
            // async path; an exception thrown here happens before anything is scheduled.
            DimValueSet vs = this.BaseTempDimValues;

            #region 设置每个维度的循环控制--可重构
            int count = selectEntityInfos.Count;
            DefinitionsCache cache = (DefinitionsCache)Context.GetRolContext(this._context).Instance.CompiledCache;
            this._loopInfos = new EntityLoopInfo[count];
            int index = 0;
            int batchIndex = -1;
            foreach (var entry in selectEntityInfos)
            {
                // DimIndex is the dimension's position in the base key set, so it names the slot
                // in outValues that this loop writes.
                string name = cache.DataDefinitions.GetMasterDimensionName(entry.Key);
                EntityLoopInfo info = new EntityLoopInfo();
                info.DimIndex = vs.Dimensions.IndexOf(name);
                info.LoopValues = entry.Value;
                info.CurrentIndex = 0;
                info.TotalCount = entry.Value.Count;

                if (name == "时期")
                {
                    batchIndex = index;
                }

                this._loopInfos[index++] = info;
            }

            //将时期维度挪到最前面，以减少数据库查询次数
            if (batchIndex > 0)
            {
                // Shifts the entries before the period one place right and puts the period first,
                // making it the outermost loop; [A, B, 时期] becomes [时期, A, B]. With batchIndex 0
                // the period is already first, and with -1 there is none.
                EntityLoopInfo info = this._loopInfos[batchIndex];
                for (int i = batchIndex; i > 0; i--)
                {
                    this._loopInfos[i] = this._loopInfos[i - 1];
                }

                this._loopInfos[0] = info;
            }
            #endregion

            this._jobState = new MemJobState(Guid.NewGuid(),jobTitle);
            this._jobState.SetOwnerInfo(Context.GetRolContext(this._context).UserID, "数据分析");

            #region 执行的前准备工作--配置分析、取数、分析补空的异步线程上下文
            // The base network fills baseReadStat through doMessage, and its RegionCount seeds the
            // step count.
            RegionStastic baseReadStat = new RegionStastic();
            _baseRunNetwork.doMessage(100001, baseReadStat, true);
            int executeCount = baseReadStat.RegionCount;

            // Walks from innermost to outermost: each entry's EnclosingCount is RegionCount times
            // the TotalCount of every inner entry, and the final product is the total. RegionCount
            // 2 with [时期 of 3 values, entity of 4 values] gives entity 2, 时期 8 and a total of 24.
            for (index = this._loopInfos.Length - 1; index >= 0; index--)
            {
                EntityLoopInfo info = this._loopInfos[index];
                info.EnclosingCount = executeCount;
                executeCount = executeCount * info.TotalCount;

                // This check follows the multiplication but still throws before scheduling, and it
                // keeps the LoopValues[0] read below from running on an empty list.
                if (info.TotalCount <= 0)
                {
                    throw new ArgumentException(vs.Dimensions[info.DimIndex] + "没有选中任何项，无法执行公式");
                }

                // Seeds each dimension with its first selected value, which forms the starting
                // combination.
                vs[info.DimIndex] = info.LoopValues[info.CurrentIndex];
            }

            // Every base master dimension needs a selection; fewer entries than dimensions throws.
            if (count < vs.Dimensions.Count)
            {
                throw new ArgumentException("一个或多个主体没有提供选择值，无法执行公式");
            }

            // The job is sized and registered before scheduling, and the base context also carries
            // it.
            this._jobState.TotalStepCount = executeCount;
            JobStateManager.AddJobState(this._jobState);

            ((ROLExecContext)this._baseRunNetwork.Context).JobState = this._jobState;

            // AsyncDo passes the new thread's context into the lambda, and StartAnalInNewThread
            // binds both networks to it.
            if (this._batchDimension == null)
            {
                ((IAsyncHandler)_context).AsyncDo((IContext context2) => StartExecLoopInNewThread(context2));
            }
            else
            {
                ((IAsyncHandler)this._context).AsyncDo((IContext context2) => StartBatchExecInNewThread(context2));
            }

            #endregion
        }

        /// <summary>
        /// Runs the base network for every combination of selected values like an odometer. After
        /// each run the innermost entry advances; when it passes its TotalCount it returns to its
        /// first value and the next outer entry advances. The do loop ends when the outermost entry
        /// wraps, after a number of runs equal to the product of all TotalCounts. The analysis
        /// network then runs once with the master keys from Execute.
        /// </summary>
        private void StartExecLoopInNewThread(IContext context)
        {
            Exception ex = null;
            try
            {
                this.StartAnalInNewThread(context);

                DimValueSet outValues = this.BaseTempDimValues;
                bool loopFinish;
                do
                {
                    this.RunNetwork(this._baseRunNetwork, outValues);

                    loopFinish = false;
                    int index = this._loopInfos.Length - 1;
                    while (!loopFinish)
                    {
                        EntityLoopInfo info = this._loopInfos[index];
                        info.CurrentIndex++;
                        // CurrentStep is the advanced entry's index times its EnclosingCount; with
                        // RegionCount 2 and a four-value innermost entry, moving to index 1 sets
                        // CurrentStep to 2.
                        this._jobState.CurrentStep = info.CurrentIndex * info.EnclosingCount;
                        if (info.CurrentIndex < info.TotalCount)
                        {
                            loopFinish = true;
                            outValues[info.DimIndex] = info.LoopValues[info.CurrentIndex];
                        }
                        else
                        {
                            // A wrapped entry gets its first value back before the outer entry
                            // advances, so the key set always holds a complete combination.
                            info.CurrentIndex = 0;
                            outValues[info.DimIndex] = info.LoopValues[info.CurrentIndex];
                            index--;
                            // Breaking while loopFinish is still false ends the do loop, because
                            // every combination has run.
                            if (index < 0)
                                break;
                        }
                    }
                } while (loopFinish);

                this.RunNetwork(this._analRunNetwork, this._analMasterKeys);
            }
            catch (Exception e)
            {
                // On failure both networks are reset and the error is recorded on the context and
                // passed to FinishJob.
                this._baseRunNetwork.ResetAll();
                this._analRunNetwork.ResetAll();
                this._context.MarkException(e);
                ex = e;
            }
            finally
            {
                // In every outcome the contexts are released and the flag is cleared, followed by
                // FinishJob carrying the exception, if any.
                this.EndAnalInNewThread();

                this._loopInfos = null;
                Interlocked.Exchange(ref _executing, 0);
                if (ex == null)
                {
                    this._jobState.FinishJob(0, null, null);
                }
                else
                {
                    this._jobState.FinishJob(0, null, ex);
                }
            }
        }

        /// <summary>
        /// Batch path: the first loop entry is walked one value at a time while the second entry
        /// runs in chunks through RunBatchLoop; a single entry is chunked directly. The analysis
        /// network runs once at the end. A TooManyError goes to FinishJob without MarkException.
        /// </summary>
        private void StartBatchExecInNewThread(IContext context)
        {
            try
            {
                this.StartAnalInNewThread(context);

                DimValueSet outValues = this.BaseTempDimValues;
                if (this._loopInfos.Length > 1)
                {
                    EntityLoopInfo batchLoop = this._loopInfos[0];
                    EntityLoopInfo eachLoop = this._loopInfos[1];
                    int max = batchLoop.LoopValues.Count;
                    for (int i = 0; i < max; i++)
                    {
                        outValues[batchLoop.DimIndex] = batchLoop.LoopValues[i];
                        this._jobState.CurrentStep = i * batchLoop.EnclosingCount;
                        this.RunBatchLoop(eachLoop, outValues);
                    }
                }
                else
                {
                    this.RunBatchLoop(this._loopInfos[0], outValues);
                }
                this.RunNetwork(this._analRunNetwork, this._analMasterKeys);
                this._jobState.FinishJob(0, null, null);
            }
            catch (TooManyError err)
            {
                this._baseRunNetwork.ResetAll();
                this._analRunNetwork.ResetAll();
                this._jobState.FinishJob(0, null, err);
            }
            catch (Exception e)
            {
                this._baseRunNetwork.ResetAll();
                this._analRunNetwork.ResetAll();
                this._context.MarkException(e);
                this._jobState.FinishJob(0, null, e);
            }
            finally
            {
                this.EndAnalInNewThread();

                this._loopInfos = null;
                // Unlike the loop path, this path also clears _jobState in the end.
                this._jobState = null;
                Interlocked.Exchange(ref _executing, 0);
            }
        }

        /// <summary>
        /// Sends the entry's values to the base network in chunks of up to 30, placing the same
        /// ArrayList in the dimension's slot and trimming its tail for the last short chunk. 70
        /// values run as 30, 30 and 10, with slots 29 down to 10 removed before the third run.
        /// </summary>
        private void RunBatchLoop(EntityLoopInfo batchLoop, DimValueSet outKeyValues)
        {
            ArrayList keyValues = new ArrayList();
            for (int i = 0; i < 30; i++)
            {
                keyValues.Add(null);
            }

            int index = 0;
            int max = batchLoop.LoopValues.Count;
            while (index < max)
            {
                int count = 30;
                if ((index + count) > max)
                {
                    count = max - index;
                    for (int i = keyValues.Count - 1; i >= count; i--)
                    {
                        keyValues.RemoveAt(i);
                    }
                }

                for (int i = 0; i < count; i++)
                {
                    keyValues[i] = batchLoop.LoopValues[index + i];
                }

                outKeyValues[batchLoop.DimIndex] = keyValues;
                this.RunNetwork(this._baseRunNetwork, outKeyValues);
                index += count;
            }
        }

        /// <summary>
        /// Sets the keys on the network's context and lets checkRunTask run the network for them;
        /// FuncDataCaches is emptied afterwards even when the run throws, so cached function data
        /// does not carry over into the next key set.
        /// </summary>
        private void RunNetwork(ExprExecNetwork network, INameValueProvider masterDimensionValues)
        {
            ROLExecContext ctx = (ROLExecContext)network.Context;
            ctx.SetMasterKeys(masterDimensionValues);
            try
            {
                network.checkRunTask(masterDimensionValues);
            }
            finally
            {
                ctx.FuncDataCaches.DisposeData();
            }
        }

        /// <summary>
        /// Binds both network contexts to the async thread's context and makes that context
        /// _context for the run.
        /// </summary>
        private void StartAnalInNewThread(IContext context)
        {
            //上下文对象 这里不用在克隆，会在doAsync方法里克隆
            ((ROLExecContext)this._baseRunNetwork.Context).StartUsingInNewThread(context);
            ((ROLExecContext)this._analRunNetwork.Context).StartUsingInNewThread(context);
            this._context = context;
        }

        /// <summary>
        /// Releases both contexts and restores _context to the context held by the base network's
        /// ROLExecContext.
        /// </summary>
        private void EndAnalInNewThread()
        {
            ((ROLExecContext)this._baseRunNetwork.Context).EndUsingInNewThread();
            ((ROLExecContext)this._analRunNetwork.Context).EndUsingInNewThread();
            this._context = ((ROLExecContext)this._baseRunNetwork.Context).Context;
        }

        /// <summary>
        /// Marked obsolete with error true, as is ReplaceContext, so any call fails to compile;
        /// both bodies are empty.
        /// </summary>
        [Obsolete("Context对象已经不需要克隆", true)]
        protected void CloneContext(ExprExecNetwork network)
        {
        }

        [Obsolete("Context对象已经不需要克隆", true)]
        protected void ReplaceContext(ROLContext context, ExprExecNetwork network)
        {
        }

        /// <summary>
        /// Resets, disposes and drops both networks, after which HasFormula is false.
        /// </summary>
        public void Dispose()
        {
            if (this._analRunNetwork != null)
            {
                this._analRunNetwork.ResetAll();
                this._analRunNetwork.Dispose();
                this._analRunNetwork = null;
            }

            if (this._baseRunNetwork != null)
            {
                this._baseRunNetwork.ResetAll();
                this._baseRunNetwork.Dispose();
                this._baseRunNetwork = null;
            }
        }

        /// <summary>
        /// Parses a standalone eval expression with a fresh parser from the cache; the prepared
        /// networks are not used.
        /// </summary>
        public Expression ParserSimpleEvalFormula(string formula)
        {
            Parser parser = this._cache.CreateFormulaParser(0, false);
            return parser.parseEvalExpression(formula);
        }
    }
}
