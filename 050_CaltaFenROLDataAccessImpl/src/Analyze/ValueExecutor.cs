/*
 * Compiles the value arguments of an analysis function node into one region executor and one
 * result eval item per stat item, on the shared network, and records whether each argument spans
 * region dimensions. AppandNode fills the three arrays in parallel, indexed by stat item, and
 * returns an error string or null.
 */
using System;
using System.Linq;

namespace CaltaFen.ROL.DataAccess.Impl.Analyze
{
using com.miletra.expression.common;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.query;    

    /// <summary>
    /// 数值项执行类。（解析时直接添加统计项。。在执行前再拆分到一个一个统计下面）
    /// </summary>
    class ValueExecutor
    {
        public RegionExecutor[] RegionExecutors { get; private set; }
        public EvalItem[] EvalItems { get; private set; }

        /// <summary>
        /// 选定范围是不是浮动的
        /// </summary>
        public bool[] IsFloat { get; private set; }

     

        public int Count { get; private set; }

        /// <summary>
        /// 清空
        /// </summary>
        /// <param name="count"></param>
        private void Clear(int count)
        {
            RegionExecutors = new RegionExecutor[count];
            EvalItems = new EvalItem[count];
            IsFloat = new bool[count];
        }

        /// <summary>
        /// 设置
        /// </summary>
        /// <param name="analNode"></param>
        /// <returns></returns>
        public string AppandNode(AnalFunctionNode analNode, ExprExecNetwork baseNetwork, QueryAllocator allocator)
        {
            // The arrays are resized to the stat-item count before the argument check, so on
            // failure they have the right size but hold no entries.
            this.Count = analNode.StatItems.Count;
            this.Clear(Count);

            var args = analNode.GetAnalSourceNodes();
            // Argument n feeds stat item n. Extra arguments are ignored. Too few returns a
            // message, for example with 3 stat items and 2 arguments.
            if (args.Count < this.Count)
            {
                return string.Format("统计函数参数个数解析冲突");
            }
            for (int n = 0; n < this.Count; n++)
            {
                var arg = args[n];
                com.miletra.expression.nodes.Expression expression = new com.miletra.expression.nodes.Expression(arg);
                expression.AllocAllQueryFields(allocator);

                var regionExecutor = baseNetwork.ArrangeEvalExpressionForRegion(expression);
                // The last arranged evaluator yields the argument's value.
                var evalItem = regionExecutor.EvalExecutor[regionExecutor.EvalExecutor.Count - 1];

                this.RegionExecutors[n] = regionExecutor;
                this.EvalItems[n] = evalItem;

                if (regionExecutor != null)
                {
                    // Floating means the argument's region has at least one dimension.
                    this.IsFloat[n] = regionExecutor.RegionDimensions.Count > 0;
                }
            }
            // Null signals success to the caller.
            return null;
        }


    }
}
