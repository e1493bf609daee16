/*
 * Base for the formula runners. It drives an execution network for given master dimension values,
 * collects the formula variables to check out, reports region counts for job state, and tears the
 * network down. _runNetwork is not created in this class. TaskId, DataAreaCode, RunFormulas,
 * InitJobState and the thread methods all cast its Context to ROLExecContext, so a network must be
 * set before they are used and cannot be used after Dispose. Batch runs take one lock per
 * dimension-value key, in sorted order, around the run, optionally inside a newly allocated batch
 * job.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.common;
using CaltaFen.Framework.Asm;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Formula.Variable;
using CaltaFen.ROL.SystemOption.Runtime;

namespace CaltaFen.ROL.DataAccess.Impl.Formula
{
    /// <summary>
    /// 公式调度器基类
    /// </summary>
    public abstract class FormulaRunnerBase : IDisposable
    {
        /// <summary>
        /// 创建一个公式调度器
        /// </summary>
        /// <param name="context">流程上下文</param>
        /// <param name="executorCreator">Region执行器构建器</param>
        public FormulaRunnerBase(IContext context, RegionExecutorCreator executorCreator)
        {
            _context = context;
            _executorCreator = executorCreator;
        }

        /// <summary>
        /// 返回流程上下文
        /// </summary>
        public IContext Context
        {
            get { return _context; }
        }

        public DimValueSet TempDimValues { get; protected set; }

        /// <summary>
        /// 新的表达式主维度
        /// </summary>
        public DimensionSet NewMasterDimensions { get; protected set; }

        /// <summary>
        /// 改变公式计算的主维度
        /// </summary>
        /// <param name="newMasterDimensions"></param>
        public void ChangeMasterDimensions(DimensionSet newMasterDimensions)
        {
            NewMasterDimensions = newMasterDimensions;
        }

        /// <summary>
        /// 由主调度器负责初始化的数据程序上下文
        /// </summary>
        protected IContext _context;

        /// <summary>
        /// 公式联网的执行引擎
        ///  (永远是主引擎)
        /// </summary>
        protected ExprExecNetwork _runNetwork;

        /// <summary>
        /// 建构Executor树的工厂实例
        /// </summary>
        protected RegionExecutorCreator _executorCreator;

        /// <summary>
        /// 公式解析器
        /// </summary>
        protected Parser _newParser;

        /// <summary>
        /// 是否进行了公式解析操作
        /// </summary>
        private bool _isPrepared;

        /// <summary>
        /// 公式调度器，使用指定的数据地区及选中的公式集合对指定的主维度上下文计算公式。
        /// 要求在此方法之前应该调用PrepareRunner方法。作为调度器，这两个方法构成调度循环体。
        /// </summary>
        /// <param name="dataAreaCode">数据地区代码</param>
        /// <param name="formulaSelector">公式选择器</param>
        /// <param name="currentPeriod">当前报表期</param>
        public abstract void Prepare(string dataAreaCode,FormulaSelector formulaSelector ,string currentPeriod);

        /// <summary>
        /// 为指定任务创建公式解析器（仅在尚未创建时）
        /// </summary>
        /// <param name="taskId">任务标识</param>
        protected void PrepareNewParse(int taskId)
        {
            // The parser comes from the compiled DefinitionsCache of the ROL context. A later call
            // with a different taskId keeps the first parser.
            if (_newParser == null)
            {
                DefinitionsCache cache = (DefinitionsCache)CaltaFen.Nep.Context.GetRolContext(_context).Instance.CompiledCache;
                _newParser = cache.CreateFormulaParserEBDA(taskId, true);
            }
        }


        #region Support For Variable

        /// <summary>
        /// 执行时需签出的变量代码集合
        /// </summary>
        private HashSet<string> VariablesForSign = new HashSet<string>();

        /// <summary>
        /// 向签出集合中添加变量，方法是名字检测，只检测变量名，不检查是未定义的变量，
        /// 如果是未定义的变量，后续的其他处理过程中会体现
        /// </summary>
        /// <param name="expression"></param>
        protected void AddVariables(Expression expression)
        {
            // Set even when the expression has no variable codes, so GetAllNeedSetVar then returns
            // an empty list instead of throwing. Codes are collected into the VariablesForSign
            // set, one entry per distinct code.
            _isPrepared = true;
            if (expression.VarCodes != null)
            {
                foreach (String varCode in expression.VarCodes)
                {
                    if (!VariablesForSign.Contains(varCode))
                    {
                        VariablesForSign.Add(varCode);
                    }
                }
            }
        }

        /// <summary>
        /// 获取在调度过程中需要签出的变量集合
        /// </summary>
        public ICollection<FormulaVarDefine> GetAllNeedSetVar()
        {
            // This throws until AddVariables has run. It only passes once an expression has
            // been added.
            if (!_isPrepared)
            {
                throw new InvalidOperationException("请调用Prepare方法后进行调用。");
            }

            if (VariablesForSign.Count == 0) //无需要签出变量
            {
                return new List<FormulaVarDefine>(0);
            }

            // Variables are looked up for TaskId, which reads the network's context, so a network
            // must exist at this point.
            var taskVarDictionary = FormulaVarManagerFactory.NewInstance().GetRuntimeController().GetVarByTask(TaskId);
            if (taskVarDictionary == null || taskVarDictionary.Count == 0)
            {
                return new List<FormulaVarDefine>(0);
            }


            // The result keeps the task's variable order, not the order the codes were added, and
            // drops codes with no runtime definition. For example, codes {A, X} against task
            // variables [A, B] give [A].
            var result = new List<FormulaVarDefine>(VariablesForSign.Count);
            foreach (var pair in taskVarDictionary) //过滤出当前公式涉及的变量
            {
                if (VariablesForSign.Contains(pair.VarCode))
                {
                    result.Add(pair);
                }
            }

            return result;
        }
        #endregion

        #region Support For Run

        /// <summary>
        /// 是否构成了有效调度链
        /// </summary>
        public bool HasFormula
        {
            // False both when no network is set and when the network holds nothing.
            get { return _runNetwork != null && _runNetwork.Count > 0; }
        }

        /// <summary>
        /// 指定主维度信息开始公式调度
        /// isNewJob设置为true需要申请新的BatchJob任务
        /// </summary> 
        public void RunFormulas(INameValueProvider masterDimensionValues,bool isNewJob, bool isBatchJob)
        {
            // Non-batch calls run directly, with no job allocation and no lock.
            if (!isBatchJob)
            {
                RunFormulas(masterDimensionValues);
            }
            else
            {
                IList list = null;
                int tmpIndex = -1;
                // The first master value that is an IList marks the batch position; the search
                // stops there.
                for (int j = 0, size = masterDimensionValues.Count; j < size; ++j)
                {
                    list = masterDimensionValues[j] as IList;
                    if (list != null)
                    {
                        tmpIndex = j;
                        break;
                    }
                }
                if (isNewJob)
                {
                    // A new job is allocated before any locking and released in the outer finally,
                    // even if locking or the run throws.
                    BacthJobControl.AllocJob(_context);
                }
                try
                {
                    if (list == null)
                    {
                        // Without a list, the string form of the whole value set is the single
                        // lock key.
                        string key = masterDimensionValues.ToString();
                        BacthJobControl.Lock(_context, key);
                        try
                        {
                            RunFormulas(masterDimensionValues);
                        }
                        finally
                        {
                            // The single key is released even if the run throws.
                            BacthJobControl.Unlock(key);
                        }
                    }
                    else
                    {
                        //批量公式有多个自己定义的维度的情况下，需要逐个加锁
                        //需要全部所有锁都申请到之后才开始执行
                        List<string> keys = new List<string>();
                        // A copy is used so the caller's values are left unchanged while each
                        // batch value is swapped in to build its key. For example, unit [U2, U1]
                        // with period P yields one key per unit, sorted below.
                        DimValueSet tmp = new DimValueSet(masterDimensionValues.Dimensions);
                        tmp.CopyValues(masterDimensionValues, true, true);
                        for (int i = 0, max = list.Count; i < max; ++i)
                        {
                            tmp[tmpIndex] = list[i];
                            keys.Add(tmp.ToString());
                        }
                        //按字符串排序，确保加锁顺序一致
                        keys.Sort();
                        // Tracks the keys actually taken, so the finally unlocks only those when a
                        // Lock call throws part way through.
                        List<string> lockedKeys = new List<string>(keys.Count);
                        try
                        {
                            for (int i = 0, max = keys.Count; i < max; ++i)
                            {
                                var key = keys[i];
                                BacthJobControl.Lock(_context, key);
                                lockedKeys.Add(key);
                            }

                            // The run receives the original values with the whole list, not one
                            // batch value at a time.
                            RunFormulas(masterDimensionValues);
                        }
                        finally
                        {
                            for (int i = 0, max = lockedKeys.Count; i < max; ++i)
                            {
                                string key = lockedKeys[i];
                                BacthJobControl.Unlock(key);
                            }
                        }
                    }
                }
                finally
                {
                    if (isNewJob)
                    {
                        BacthJobControl.ReleaseJob();
                    }
                }
            }
        }

        /// <summary>
        /// 指定主维度信息开始公式调度
        /// </summary>
        /// <param name="masterDimensionValues">主维度信息</param>
        public virtual void RunFormulas(INameValueProvider masterDimensionValues)
        {
            ROLExecContext ctx = (ROLExecContext)_runNetwork.Context;
            // Master keys are set on the shared context before checkRunTask. The function data
            // caches are disposed after the run whether or not it throws.
            ctx.SetMasterKeys(masterDimensionValues);

            try
            {
                _runNetwork.checkRunTask(masterDimensionValues);
            }
            finally
            {
                ctx.FuncDataCaches.DisposeData();
            }

        }

        /// <summary>
        /// 结束调度，重置执行引擎
        /// </summary>
        public void RunFishish()
        {
            // Resets the network so it can be run again; unlike Dispose, it keeps the network.
            _runNetwork.ResetAll();
        }

        /// <summary>
        /// 返回快照任务标识
        /// </summary>
        public int TaskId
        {
            get
            {
                ROLExecContext ctx = (ROLExecContext)_runNetwork.Context;
                return ctx.TaskId;
            }
        }

        /// <summary>
        /// 返回快照数据区域代码
        /// </summary>
        public string DataAreaCode
        {
            get
            {
                ROLExecContext ctx = (ROLExecContext)_runNetwork.Context;
                return ctx.DataAreaCode;
            }
        }

        /// <summary>
        /// 专为域间协作使用
        /// 当主线程为一个数据库连接，子线程为一个数据库连接时，
        /// 子线程的第一个sql语句，需要从主线程语句中获取数据库连接，交付给子线程，
        /// 后继的语句，又采用主线程自己的连接,实现两个数据库连接交替执行，以完成域间协作任务。
        /// 少数特别情况不符合这个规律，比如连接外部数据库的情况，但是这种情况，只能靠禁止域间协作来实现。
        /// </summary>
        /// <param name="context">启动新线程的主线程上下文的副本</param>
        internal void StartUsingInNewThread(IContext context)
        {
            // _context is reread from the network's context after the switch, so the runner and
            // the network refer to the same context.
            ROLExecContext cxt = (ROLExecContext)_runNetwork.Context;
            cxt.StartUsingInNewThread(context);
            _context = cxt.Context;
        }

        /// <summary>
        /// 专为域间协作使用。结束后，主线程要恢复数据库连接
        /// </summary>
        internal void EndUsingInNewThread()
        {
            ROLExecContext cxt = (ROLExecContext)_runNetwork.Context;
            cxt.EndUsingInNewThread();
            // The same resync happens after the network context restores the main thread's state.
            _context = cxt.Context;
        }

        /// <summary>
        /// 为新线程关联的context(接卸管理)
        /// </summary>
        [Obsolete("Context对象已经不需要克隆", true)]
        public void CloneContext()
        {}

        /// <summary>
        /// 被替换的context由调用方负责接卸管理
        /// </summary>
        /// <param name="context"></param>
        [Obsolete("Context对象已经不需要克隆", true)]
        public void ReplaceContext(IContext context)
        {}

        #endregion

        /// <summary>
        /// 初始化作业状态信息用于公式执行状态汇报
        /// </summary>
        /// <param name="jobState"></param>
        /// <returns> </returns>
        public int InitJobState(MemJobState jobState)
        {
            // Stores the job state on the context, then sends a RegionStastic message through the
            // network. It returns whatever count the message handlers filled in; if none adds to
            // it, the count stays 0.
            var ctx = (ROLExecContext) _runNetwork.Context;
            ctx.JobState = jobState;
            var stastic = new RegionStastic();
            _runNetwork.doMessage(RegionStastic.MsgRegionStastic, stastic, true);
            
            return  stastic.RegionCount;
        }

        #region Implementation of IDisposable

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing,
        /// or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // A second call finds _runNetwork null and does nothing.
            if (_runNetwork != null)
            {
                _runNetwork.ResetAll();
                _runNetwork.Dispose();
                _runNetwork = null;
            }
        }

        #endregion
    }
}
