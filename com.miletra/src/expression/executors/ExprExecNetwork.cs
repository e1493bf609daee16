/*
 * Builds and runs a network of region executors. Setup methods find the data region that an
 * expression, condition or statistic reads, fetch or create that region's executor through the
 * creator delegate, register its query fields and add the item to the matching sub-executor; links
 * make statistic regions run before the regions that use them. On first initialize, executors with
 * equal row dimensions and no ordering between them are merged, and each task then resets and
 * executes every region in SortByLinks order with the same task value.
 */
using System.Collections;
using System.Collections.Generic;
using com.miletra.expression.common;
using com.miletra.expression.nodes;
using com.miletra.expression.query;

namespace com.miletra.expression.executors
{
    /// <summary>
    /// 表达式执行网络：按表达式读取的数据区域把表达式安排到区域执行器（每个区域一个，由 RegionExecutorCreator 建立），
    /// 一个任务（主维度值）按区域之间的先后关系与优先级依次执行各区域。
    /// </summary>
    public class ExprExecNetwork : ExecutorBase
    {
        private readonly List<RegionExecutor> _executors = new List<RegionExecutor>();
        private readonly RegionExecutorCreator _executorCreator;
        /// <summary>
        /// Executors found by code rather than by data region; they are also added to _executors,
        /// so they take part in ordering and execution.
        /// </summary>
        private readonly Dictionary<string, RegionExecutor> _namedRegions = new Dictionary<string, RegionExecutor>();

        /// <summary>数据区域到区域执行器</summary>
        protected readonly RegionSearchList _regionSearch = new RegionSearchList();

        public ExprExecNetwork(ExprGlobalContext context, DimensionSet masterDimensions, RegionExecutorCreator executorCreator)
            : base(context)
        {
            // A null master dimension set becomes DimensionSet.Empty, so MasterDimensions is never
            // null.
            MasterDimensions = masterDimensions ?? DimensionSet.Empty;
            _executorCreator = executorCreator;
        }

        /// <summary>主维度（一个任务给出它们的值）</summary>
        public DimensionSet MasterDimensions { get; private set; }

        /// <summary>分配查询字段所用的分配器</summary>
        public QueryAllocator QueryAllocator { get; set; }

        /// <summary>当前工作时期</summary>
        public string CurrentWorkPeriod { get; set; }

        /// <summary>区域执行器的个数</summary>
        public int Count
        {
            get { return _executors.Count; }
        }

        /// <summary>全部区域执行器</summary>
        public IList<RegionExecutor> RegionExecutors
        {
            get { return _executors.AsReadOnly(); }
        }

        public void add(RegionExecutor executor)
        {
            if (!_executors.Contains(executor))
                _executors.Add(executor);
        }

        public void remove(RegionExecutor executor)
        {
            _executors.Remove(executor);
            _regionSearch.RemoveExecutor(executor);
            // The link lists are copied because removeLink changes them during the loop;
            // afterwards the removed executor has no links in either direction.
            foreach (ExecutorBase p in new List<ExecutorBase>(executor.Precursors))
                removeLink(p, executor);
            foreach (ExecutorBase s in new List<ExecutorBase>(executor.Successors))
                removeLink(executor, s);
        }

        /// <summary>以 oldExecutor 为前驱的执行器改以 newExecutor 为前驱</summary>
        public void replaceChildrenPrecursor(RegionExecutor oldExecutor, RegionExecutor newExecutor)
        {
            foreach (ExecutorBase s in new List<ExecutorBase>(oldExecutor.Successors))
            {
                removeLink(oldExecutor, s);
                // Skipping newExecutor avoids linking it to itself, which createLink rejects.
                if (s != newExecutor)
                    createLink(newExecutor, s);
            }
        }

        /// <summary>登记一个区域的执行器</summary>
        public void AddRegionExecutor(DataRegion region, RegionExecutor executor)
        {
            _regionSearch[region] = executor;
            add(executor);
        }

        /// <summary>取得区域的执行器，没有时建立</summary>
        public RegionExecutor GetRegionExecutor(DataRegion region)
        {
            // A null lookup result means the region has no executor yet; the new one gets the
            // network context, the master dimensions and the region's dimensions, and is
            // registered under the region.
            RegionExecutor executor = _regionSearch[region];
            if (executor == null)
            {
                if (_executorCreator == null)
                    throw new ExecuteException("执行网络没有区域执行器的建立方法");
                executor = _executorCreator(Context, MasterDimensions, region.Dimensions);
                AddRegionExecutor(region, executor);
            }
            return executor;
        }

        /// <summary>为节点容器（表达式、查询）读取的字段所在区域取得执行器，字段加入该区域的查询</summary>
        public RegionExecutor CreateExecutorFor(NodeContainer container)
        {
            QueryFields fields = container.QueryFields;
            // The region comes from the container's query fields relative to the master
            // dimensions, and the fields are added to that executor's query so they are fetched
            // when it runs.
            RegionExecutor executor = GetRegionExecutor(fields.GetExecRegion(MasterDimensions));
            executor.QueryRegion.AddQueryFields(fields);
            return executor;
        }

        /// <summary>
        /// 取得以 code 命名的区域执行器（按 regionDimensions 逐行展开），没有时建立。
        /// 命名区域不按数据区域查找，如多个统计共用的区域。
        /// </summary>
        public RegionExecutor GetRegionByCode(DimensionSet regionDimensions, string code)
        {
            RegionExecutor executor;
            // The first call for a code fixes its executor; later calls with the same code return
            // it and ignore regionDimensions.
            if (!_namedRegions.TryGetValue(code, out executor))
            {
                if (_executorCreator == null)
                    throw new ExecuteException("执行网络没有区域执行器的建立方法");
                executor = _executorCreator(Context, MasterDimensions, regionDimensions ?? DimensionSet.Empty);
                _namedRegions.Add(code, executor);
                add(executor);
            }
            return executor;
        }

        /// <summary>
        /// 为 nodes 中各启用的分析节点建立统计：每个源节点在其区域求值，由节点的统计项统计；
        /// 返回这些区域执行器（要先于使用统计结果的区域执行）。
        /// </summary>
        public ArrayList CreateStatItems(NodeContainer nodes)
        {
            ArrayList precursors = new ArrayList();
            CreateStatItems(nodes, precursors);
            return precursors;
        }

        /// <summary>同上，统计所在的区域执行器加入 precursors</summary>
        public void CreateStatItems(NodeContainer nodes, ArrayList precursors)
        {
            for (int i = 0, n = nodes.ChildCount; i < n; i++)
            {
                Node child = nodes.GetChild(i);
                if (child == null)
                    continue;
                // Only an enabled analysis node gets statistics; a disabled one, like any other
                // node, is searched recursively for nested analysis nodes.
                AnalFunctionNode analNode = child as AnalFunctionNode;
                if (analNode != null && analNode.IsEnable)
                {
                    List<Node> sources = analNode.GetAnalSourceNodes();
                    for (int j = 0; j < sources.Count; j++)
                    {
                        // Source j pairs with StatItems[j]: the source is appended as the last
                        // EvalItem of its region, so that last item holds this source's row value
                        // and becomes the statistic's data source. A region shared by several
                        // sources is listed once in precursors.
                        RegionExecutor executor = ArrangeCondExpressionForRegion(sources[j]);
                        StatItem statItem = analNode.StatItems[j];
                        statItem.setDataSource(executor.EvalExecutor[executor.EvalExecutor.Count - 1]);
                        executor.StatExecutor.add(statItem);
                        if (!precursors.Contains(executor))
                            precursors.Add(executor);
                    }
                }
                else
                {
                    CreateStatItems(child, precursors);
                }
            }
        }

        /// <summary>
        /// 安排 nodes 读取的字段所在区域的执行器，precursors 中的执行器都排在它之前；返回该执行器。
        /// </summary>
        public RegionExecutor SetupExepression(NodeContainer nodes, ArrayList precursors)
        {
            RegionExecutor executor = CreateExecutorFor(nodes);
            if (precursors != null)
            {
                foreach (object precursor in precursors)
                {
                    ExecutorBase p = precursor as ExecutorBase;
                    // Entries that are not executors, the executor itself and existing precursors
                    // are skipped; createLink still throws if a link would form a cycle.
                    if (p != null && p != executor && !executor.Precursors.Contains(p))
                        createLink(p, executor);
                }
            }
            return executor;
        }

        /// <summary>安排求值表达式：在其区域的每一行求值，结果是区域求值执行器的最后一项</summary>
        public RegionExecutor ArrangeEvalExpressionForRegion(Expression expression)
        {
            RegionExecutor executor = CreateExecutorFor(expression);
            executor.EvalExecutor.add(new EvalItem(expression));
            return executor;
        }

        /// <summary>安排条件节点：在其区域的每一行求值，结果是区域求值执行器的最后一项</summary>
        public RegionExecutor ArrangeCondExpressionForRegion(Node node)
        {
            RegionExecutor executor = CreateExecutorFor(node);
            executor.EvalExecutor.add(new EvalItem(node));
            return executor;
        }

        /// <summary>安排运算表达式</summary>
        public RegionExecutor ArrangeCalcExpression(Expression expression)
        {
            RegionExecutor executor = CreateExecutorFor(expression);
            executor.CalcExecutor.add(expression);
            return executor;
        }

        /// <summary>安排审核表达式</summary>
        public RegionExecutor ArrangeCheckExpression(Expression expression)
        {
            // Only a CheckExpression can be arranged; anything else throws before any region or
            // query field is set up.
            CheckExpression check = expression as CheckExpression;
            if (check == null)
                throw new ExecuteException("<" + expression + ">不是审核表达式");
            RegionExecutor executor = CreateExecutorFor(expression);
            executor.CheckExecutor.add(check);
            return executor;
        }

        public override bool initialize(object initInfo)
        {
            if (State != STATE_CREATED)
                return true;
            // Merging happens before the region executors are initialized and only on the first
            // call, since later calls return at the state check.
            CombineRegionExecutors();
            bool result = true;
            foreach (RegionExecutor executor in _executors)
            {
                // Every executor is initialized even after one fails; the failure only turns the
                // combined result false.
                if (!executor.initialize(initInfo))
                    result = false;
            }
            State = STATE_INITIALIZED;
            return result;
        }

        /// <summary>
        /// 合并逐行展开维度相同、彼此没有先后关系的区域执行器：后者并入前者。
        /// </summary>
        protected virtual void CombineRegionExecutors()
        {
            for (int i = 0; i < _executors.Count; i++)
            {
                RegionExecutor first = _executors[i];
                // j runs downward so removing executor j does not shift the indices still to be
                // visited, and the executor at i can absorb several others.
                for (int j = _executors.Count - 1; j > i; j--)
                {
                    RegionExecutor other = _executors[j];
                    // Only executors of the same type with equal row dimensions are merged, and
                    // never when one runs after the other, since the merged executor would then
                    // have to precede itself.
                    if (other.GetType() != first.GetType() || !other.RegionDimensions.Equals(first.RegionDimensions)
                        || other.isSuccessorOf(first) || first.isSuccessorOf(other))
                        continue;
                    // The order matters: first takes other's content and precursors, other's
                    // successors are moved to first, and region lookups are repointed before
                    // remove drops other's remaining links and lookup entries, so every region
                    // still finds an executor.
                    first.Combine(other);
                    first.CombineProcursors(other);
                    replaceChildrenPrecursor(other, first);
                    for (int k = 0; k < _regionSearch.Count; k++)
                    {
                        if (_regionSearch.GetValue(k) == other)
                            _regionSearch[_regionSearch.GetKey(k)] = first;
                    }
                    remove(other);
                }
            }
        }

        /// <summary>以主维度值执行全部区域（前驱在前）</summary>
        protected override bool doExecution(object taskInfo)
        {
            bool result = true;
            // The order is recomputed on each task; each region is reset before executing so it
            // runs afresh, and all regions run even after one returns false.
            foreach (RegionExecutor executor in SortByLinks(_executors))
            {
                executor.reset();
                if (!executor.execute(taskInfo))
                    result = false;
            }
            return result;
        }

        /// <summary>以主维度值执行一个任务（每次都重新执行全部区域）</summary>
        public override bool checkRunTask(object taskInfo)
        {
            // Unlike the base version this never skips, so a repeated call reruns every region.
            reset();
            return execute(taskInfo);
        }

        public override void ResetAll()
        {
            // The network's own reset comes first, then every region releases its resources.
            base.ResetAll();
            foreach (RegionExecutor executor in _executors)
                executor.ResetAll();
        }

        public override bool doMessage(int code, object data, bool recurse)
        {
            bool handled = false;
            // The network handles no message itself; with recurse false nothing is forwarded and
            // the result is false, otherwise it is true when any region handled the message.
            if (recurse)
            {
                foreach (RegionExecutor executor in _executors)
                {
                    if (executor.doMessage(code, data, recurse))
                        handled = true;
                }
            }
            return handled;
        }
    }
}
