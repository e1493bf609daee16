/*
 * Keeps an ordered list of EvalItems and evaluates them one after another for each task, so an
 * item can read the results of items added before it. A failed item is cleared and reported, and a
 * reset clears every item back to VOID.
 */
using System.Collections.Generic;

namespace com.miletra.expression.executors
{
    /// <summary>
    /// 求值执行器：依次计算各求值项（后加入的项可以读取先加入的项的结果）。
    /// </summary>
    public class EvalExecutor : SubExecutor
    {
        private readonly List<EvalItem> _items = new List<EvalItem>();

        public EvalExecutor(ExprExecContext execContext)
            : base(execContext)
        {
            Priority = 100;
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        public EvalItem this[int index]
        {
            get { return _items[index]; }
        }

        public void add(EvalItem item)
        {
            if (!_items.Contains(item))
                _items.Add(item);
        }

        /// <summary>把另一个求值执行器的项移到这里</summary>
        public void addAll(EvalExecutor other)
        {
            foreach (EvalItem item in other._items)
                add(item);
        }

        protected override bool doExecution(object taskInfo)
        {
            foreach (EvalItem item in _items)
            {
                try
                {
                    item.evaluate(ExecContext);
                }
                catch (System.Exception e)
                {
                    // Clearing before reporting makes readers see VOID instead of a value left
                    // from an earlier task; when no handler is set the exception propagates after
                    // the clear.
                    item.clear();
                    Context.handleException(item.EvalNode, e);
                }
            }
            return true;
        }

        protected override void doReset()
        {
            foreach (EvalItem item in _items)
                item.clear();
        }
    }
}
