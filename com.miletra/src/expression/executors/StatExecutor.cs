/*
 * Holds a region's statistic items and, on each execution, makes each one collect the current row;
 * clearAll zeroes them for a new task. Each item is kept only once, and items may be shared with
 * other StatExecutors through addAll.
 */
using System.Collections.Generic;

namespace com.miletra.expression.executors
{
    /// <summary>
    /// 统计执行器：区域的每一行把各统计项计入；区域复位时清除统计结果。
    /// 排在求值之后（统计项读取求值项的结果）。
    /// </summary>
    public class StatExecutor : SubExecutor
    {
        private readonly List<StatItem> _items = new List<StatItem>();

        public StatExecutor(ExprExecContext execContext)
            : base(execContext)
        {
            // Priority used when RegionExecutor sorts its sub-executors; ExternalExecutor uses
            // 200.
            Priority = 110;
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        public StatItem this[int index]
        {
            get { return _items[index]; }
        }

        /// <summary>全部统计项</summary>
        public IList<StatItem> Items
        {
            get { return _items.AsReadOnly(); }
        }

        public void add(StatItem item)
        {
            // Duplicates are dropped, so merging the same region twice does not count rows twice.
            if (!_items.Contains(item))
                _items.Add(item);
        }

        public void addAll(StatExecutor other)
        {
            // Adds the same item objects, not copies, so both executors collect into them.
            foreach (StatItem item in other._items)
                add(item);
        }

        /// <summary>清除各统计项（新任务开始时）</summary>
        public void clearAll()
        {
            foreach (StatItem item in _items)
                item.clear();
        }

        /// <summary>清除各统计项（一批数据统计完并取走结果后）</summary>
        public void resetStatItems()
        {
            // Does the same as clearAll, which also drops any restored result.
            clearAll();
        }

        protected override bool doExecution(object taskInfo)
        {
            foreach (StatItem item in _items)
                item.collect();
            return true;
        }
    }
}
