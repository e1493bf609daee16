/*
 * Caches statistic results per batch value. BuildCache snapshots each item's readData after a
 * batch. ActiveCache pushes that snapshot back into the items through restoreResult, so later
 * reads see that batch's results.
 */
using System.Collections.Generic;
using com.miletra.expression.data;

namespace com.miletra.expression.executors
{
    /// <summary>
    /// 按批值缓存统计结果：批处理中每个批值统计完后 BuildCache 记下各统计项的结果，
    /// ActiveCache 把某个批值的结果交回各统计项，使读取统计项的表达式得到该批值的结果。
    /// </summary>
    public class StatItemReaders
    {
        private readonly Dictionary<object, Dictionary<StatItem, AbstractData>> _caches = new Dictionary<object, Dictionary<StatItem, AbstractData>>();

        /// <summary>记下 batchValue 的各统计项结果</summary>
        public void BuildCache(object batchValue, IList<StatItem> items)
        {
            Dictionary<StatItem, AbstractData> cache = new Dictionary<StatItem, AbstractData>();
            foreach (StatItem item in items)
                cache[item] = item.readData();
            // A null batch value is stored under string.Empty because Dictionary keys cannot be
            // null; building the same batch again replaces its snapshot.
            _caches[batchValue ?? string.Empty] = cache;
        }

        /// <summary>以 batchValue 缓存的结果为各统计项的结果；没有缓存时不变</summary>
        public void ActiveCache(object batchValue)
        {
            Dictionary<StatItem, AbstractData> cache;
            // An unknown batch leaves every item's current result as it is, including any earlier
            // restored one.
            if (!_caches.TryGetValue(batchValue ?? string.Empty, out cache))
                return;
            foreach (KeyValuePair<StatItem, AbstractData> pair in cache)
                pair.Key.restoreResult(pair.Value);
        }

        /// <summary>清除全部缓存</summary>
        public void Clear()
        {
            // Drops snapshots only; results already restored into items stay until those items are
            // cleared.
            _caches.Clear();
        }
    }
}
