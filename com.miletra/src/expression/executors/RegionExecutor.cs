/*
 * Runs one task across a data region row by row. execute clears the statistics, resets the row
 * flag and sorts the sub-executors once. It then asks disassembleTask for rows until it gets null
 * or an empty name-value set. Each row becomes the current dimension values in the shared
 * ExecContext, and every sub-executor is reset and run on it. All built-in and external
 * sub-executors share that one ExecContext, which is how statistics see the evaluation results of
 * the same row. Combine merges another region's items into this region's four built-in executors,
 * and scheduleChildren runs successor regions.
 */
using System.Collections.Generic;
using com.miletra.expression.common;
using com.miletra.expression.query;

namespace com.miletra.expression.executors
{
    /// <summary>
    /// 区域执行器：对一个数据区域（主维度之外再按 RegionDimensions 逐行展开）执行一个任务。
    /// 任务（主维度值）由 disassembleTask 分解为各行的维度值；每一行依次执行区域内的执行器：
    /// 统计、求值、运算、审核与外部执行器，按先后关系与优先级排序。各行执行完后 doExecution 做收尾。
    /// 没有分解方法的区域只执行一行，即任务本身。
    /// </summary>
    public class RegionExecutor : ExecutorBase
    {
        /// <summary>
        /// Holds the four built-in executors in creation order plus any external ones appended
        /// later; the run order comes from SortByLinks, not from this list.
        /// </summary>
        private readonly List<SubExecutor> _subExecutors = new List<SubExecutor>();
        /// <summary>
        /// Lets the default disassembleTask return the task exactly once; doPreparation clears it
        /// at the start of every execute.
        /// </summary>
        private bool _taskDisassembled;

        public RegionExecutor(ExprGlobalContext context, DimensionSet loopDimensions)
            : base(context)
        {
            // A null dimension set becomes DimensionSet.Empty, so QueryRegion and later code never
            // see null.
            RegionDimensions = loopDimensions ?? DimensionSet.Empty;
            QueryRegion = new QueryRegion(RegionDimensions);
            // One execution context for the whole region, handed to every sub-executor created
            // below.
            ExecContext = context.CreateExecContext();
            EvalExecutor = new EvalExecutor(ExecContext);
            StatExecutor = new StatExecutor(ExecContext);
            CalcExecutor = new CalcExecutor(ExecContext);
            CheckExecutor = new CheckExecutor(ExecContext);
            _subExecutors.Add(StatExecutor);
            _subExecutors.Add(EvalExecutor);
            _subExecutors.Add(CalcExecutor);
            _subExecutors.Add(CheckExecutor);
            // 统计项读取求值项的结果
            createLink(EvalExecutor, StatExecutor);
        }

        /// <summary>逐行展开的维度</summary>
        public virtual DimensionSet RegionDimensions { get; private set; }

        /// <summary>区域读取的查询字段</summary>
        public QueryRegion QueryRegion { get; private set; }

        /// <summary>区域的执行环境（当前行的维度值、局部对象）</summary>
        public ExprExecContext ExecContext { get; private set; }

        public EvalExecutor EvalExecutor { get; private set; }

        public StatExecutor StatExecutor { get; private set; }

        public CalcExecutor CalcExecutor { get; private set; }

        public CheckExecutor CheckExecutor { get; private set; }

        /// <summary>有运算表达式（执行后要保存数据）</summary>
        public bool HasCalcExpr
        {
            // Only calculation items count; evaluation, statistic or check items alone leave this
            // false.
            get { return CalcExecutor.Count > 0; }
        }

        /// <summary>使用统计结果：区域没有数据行时也以任务本身执行一次</summary>
        public bool UseStatResult { get; set; }

        /// <summary>区域内的全部执行器</summary>
        public IList<SubExecutor> SubExecutors
        {
            // The read-only wrapper still reflects executors added later by AddExternalExecutor or
            // Combine.
            get { return _subExecutors.AsReadOnly(); }
        }

        /// <summary>
        /// 加入外部执行器：每一行先调用 prepareHandler，再调用 executeHandler（都可为 null）。
        /// </summary>
        public ExternalExecutor AddExternalExecutor(ExternalExecutorHandler prepareHandler, ExternalExecutorHandler executeHandler)
        {
            // Built on this region's ExecContext and appended last in the list; its place in the
            // run order still comes from SortByLinks.
            ExternalExecutor executor = new ExternalExecutor(ExecContext, prepareHandler, executeHandler);
            _subExecutors.Add(executor);
            return executor;
        }

        /// <summary>把另一个区域执行器的全部内容并入本区域</summary>
        public void Combine(RegionExecutor executor)
        {
            // Items are merged into this region's own executors, so the other region's four
            // built-in executors are not run by this one.
            EvalExecutor.addAll(executor.EvalExecutor);
            StatExecutor.addAll(executor.StatExecutor);
            CalcExecutor.addAll(executor.CalcExecutor);
            CheckExecutor.addAll(executor.CheckExecutor);
            // External executors are shared by reference rather than copied, and the Contains
            // check keeps one instance when the same region is combined more than once.
            foreach (SubExecutor sub in executor._subExecutors)
            {
                if (sub is ExternalExecutor && !_subExecutors.Contains(sub))
                    _subExecutors.Add(sub);
            }
            foreach (KeyValuePair<QueryTable, QueryFields> pair in executor.QueryRegion)
                QueryRegion.AddQueryFields(pair.Value);
            // UseStatResult is OR-ed: once true, it stays true through further combines.
            if (executor.UseStatResult)
                UseStatResult = true;
        }

        public override bool execute(object taskInfo)
        {
            // Initializes lazily, on the first run only.
            if (State == STATE_CREATED)
                initialize(null);
            // Statistics restart from zero for each task, so totals never carry over between
            // tasks.
            StatExecutor.clearAll();
            doPreparation(taskInfo);
            State = STATE_PREPARED;
            // Sorted once per task and stored in _order, so executeChildren does not re-sort for
            // every row.
            List<SubExecutor> order = SortByLinks(_subExecutors);
            object rowInfo;
            // An override of disassembleTask must eventually return null or an empty set, or this
            // loop never ends; with the default disassembly, a null taskInfo runs no rows at all.
            while ((rowInfo = disassembleTask(taskInfo)) != null)
            {
                INameValueProvider keys = rowInfo as INameValueProvider;
                // An empty set of dimension values also ends the rows, so a row with no keys is
                // never executed.
                if (keys != null && keys.Count == 0)
                    break;
                bool somethingDone = false;
                _order = order;
                executeChildren(rowInfo, ref somethingDone);
            }
            // Runs after all rows, so an override sees statistics collected over every row of this
            // task.
            bool result = doExecution(taskInfo);
            State = STATE_EXECUTED;
            return result;
        }

        /// <summary>
        /// Sort order of the current task; while it is null, executeChildren sorts on each call.
        /// </summary>
        private List<SubExecutor> _order;

        /// <summary>
        /// 执行一行：以行的维度值为当前维度值，依次执行区域内的执行器。somethingDone 表示有执行器执行过。
        /// </summary>
        public virtual bool executeChildren(object subTask, ref bool somethingDone)
        {
            // Only name-value rows change the current dimension values; any other subTask leaves
            // the previous row's values in place.
            INameValueProvider keys = subTask as INameValueProvider;
            if (keys != null)
                ExecContext.CurrentDimValues = keys as NameValueSet ?? new NameValueSet(keys);
            foreach (SubExecutor sub in _order ?? SortByLinks(_subExecutors))
            {
                // Reset before each row so that per-row state does not leak from the previous row.
                sub.reset();
                sub.execute(subTask);
                // With the four built-in executors always in the list, this is true after any
                // call.
                somethingDone = true;
            }
            return true;
        }

        /// <summary>
        /// 以 subTask 执行后继的区域执行器（按先后关系）。somethingDone 表示有区域执行过；
        /// 都执行成功时返回 true。
        /// </summary>
        protected bool scheduleChildren(object subTask, ref bool somethingDone)
        {
            bool result = true;
            List<RegionExecutor> children = new List<RegionExecutor>();
            // Only successors that are RegionExecutors are scheduled; other successor kinds are
            // skipped.
            foreach (ExecutorBase successor in Successors)
            {
                RegionExecutor child = successor as RegionExecutor;
                if (child != null)
                    children.Add(child);
            }
            foreach (RegionExecutor child in SortByLinks(children))
            {
                child.reset();
                // A failing child does not stop the rest: with three children where the second
                // returns false, the third still runs and the result is false.
                if (!child.execute(subTask))
                    result = false;
                somethingDone = true;
            }
            return result;
        }

        /// <summary>以 childTask 执行后继的区域执行器，都执行成功时返回 true</summary>
        protected bool scheduleChildrenTask(object childTask)
        {
            bool somethingDone = false;
            return scheduleChildren(childTask, ref somethingDone);
        }

        /// <summary>区域的统计执行器（有统计项时），没有统计项时为 null</summary>
        protected StatExecutor findStatExecutor()
        {
            // Lets callers treat a region without statistic items as having no statistics.
            return StatExecutor.Count > 0 ? StatExecutor : null;
        }

        protected override void doPreparation(object taskInfo)
        {
            _taskDisassembled = false;
        }

        /// <summary>
        /// 取得下一行的维度值，没有更多的行时为 null（或空的维度值）。缺省只有一行：任务本身。
        /// </summary>
        protected virtual object disassembleTask(object taskInfo)
        {
            // The first call returns the task itself and the second returns null, giving exactly
            // one row.
            if (_taskDisassembled)
                return null;
            _taskDisassembled = true;
            return taskInfo;
        }

        /// <summary>各行执行完后的收尾，缺省没有收尾</summary>
        protected override bool doExecution(object taskInfo)
        {
            return true;
        }

        protected override void doReset()
        {
            // Also resets external executors, since they sit in the same list.
            foreach (SubExecutor sub in _subExecutors)
                sub.reset();
        }

        public override string GetName()
        {
            // Appends the string form of QueryRegion to the type name.
            return GetType().Name + QueryRegion;
        }
    }
}
