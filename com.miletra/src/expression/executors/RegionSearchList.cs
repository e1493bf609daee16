/*
 * Keeps an insertion-ordered map from data regions to region executors: _keys holds the order and
 * _map the lookup. Every method changes both together, so they always hold the same regions.
 * Several regions may point to the same executor, and RemoveExecutor handles that case.
 */
using System.Collections.Generic;
using com.miletra.expression.query;

namespace com.miletra.expression.executors
{
    /// <summary>
    /// 数据区域到区域执行器的对照，保持加入的顺序，可按位置或按区域取得。
    /// </summary>
    public class RegionSearchList
    {
        private readonly List<DataRegion> _keys = new List<DataRegion>();
        private readonly Dictionary<DataRegion, RegionExecutor> _map = new Dictionary<DataRegion, RegionExecutor>();

        public int Count
        {
            get { return _keys.Count; }
        }

        public DataRegion GetKey(int index)
        {
            return _keys[index];
        }

        public RegionExecutor GetValue(int index)
        {
            // Throws when index is outside 0..Count-1, as List indexing does.
            return _map[_keys[index]];
        }

        /// <summary>按区域取得（没有时为 null）或设置（已有的区域替换执行器，位置不变）</summary>
        public RegionExecutor this[DataRegion region]
        {
            get
            {
                RegionExecutor executor;
                _map.TryGetValue(region, out executor);
                return executor;
            }
            set
            {
                // Only a new region is appended to the order; replacing an existing one keeps its
                // position.
                if (!_map.ContainsKey(region))
                    _keys.Add(region);
                _map[region] = value;
            }
        }

        public bool Remove(DataRegion region)
        {
            _keys.Remove(region);
            // Returns whether the region was present.
            return _map.Remove(region);
        }

        /// <summary>去掉指向 executor 的各项</summary>
        public void RemoveExecutor(RegionExecutor executor)
        {
            // Walks backwards so that RemoveAt does not shift entries still to be visited; every
            // region mapped to the executor is removed.
            for (int i = _keys.Count - 1; i >= 0; i--)
            {
                if (_map[_keys[i]] == executor)
                {
                    _map.Remove(_keys[i]);
                    _keys.RemoveAt(i);
                }
            }
        }
    }
}
