using System.Collections.Generic;
using System.Linq;

namespace CaltaFen.ROL.Survey.Mapping
{
    /// <summary>
    /// 映射代码缓存管理类
    /// </summary>
    internal class MappingCacheManager : IMappingCacheManager
    {
        /// <summary>
        /// 静态哈希表缓存mappingCode和MappingEntry对应关系
        /// </summary>
        static readonly Dictionary<int, Mapping> MappingIdDic = new Dictionary<int, Mapping>(10000);
        /// <summary>
        /// The three dictionaries are static, so every instance shares one cache. The other two
        /// dictionaries are meant to hold the same set of mappings as the id dictionary.
        /// </summary>
        static readonly Dictionary<string, Mapping> MappingUriDic = new Dictionary<string, Mapping>(10000);
        /// <summary>
        /// Holds the last access time per id. This is what eviction sorts on.
        /// </summary>
        static readonly Dictionary<int, System.DateTime> AccessDic = new Dictionary<int, System.DateTime>(10000);
        /// <summary>
        /// Shared lock object for the three static dictionaries.
        /// </summary>
        static readonly object SyncRoot = new object();

        public MappingCacheManager()
        {
        }

        /// <summary>
        /// 插入映射
        /// </summary>
        /// <param name="mapping">插入映射对象</param>
        public void Insert(Mapping mapping)
        {
            //如果MappingId不存在则添加
            lock (SyncRoot)
            if (!MappingIdDic.ContainsKey(mapping.MappingId))
            {
                //检查容量
                CheckCapacity();

                // URIs are keys here, so a new id whose URI is already cached takes over
                // that URI key.
                MappingIdDic.Add(mapping.MappingId, mapping);
                MappingUriDic[mapping.MappingUri] = mapping;
                AccessDic.Add(mapping.MappingId, System.DateTime.Now);
            }
        }

        /// <summary>
        /// 检查容量
        /// </summary>
        private void CheckCapacity()
        {
            // Eviction runs only when the count is exactly 10000. It then drops the 5000 entries
            // with the oldest access times, halving the cache before the new entry goes in.
            if (AccessDic.Count == 10000)
            {
                //按更新时间重小到大排序
                var entrySequence = (from o in AccessDic orderby o.Value select o.Key).ToList();

                for (int i = 0; i < 5000; i++)
                {
                    //获取最少更新时间对应的映射Id
                    int mappingId = entrySequence[i];

                    //获取最少更新时间对应的映射Id对应的Uri
                    string uri = this.QueryMappingUriById(mappingId);
                    // The URI is looked up through the id dictionary before that id is removed.
                    // Reversing this order would lose the URI key.
                    MappingUriDic.Remove(uri);

                    AccessDic.Remove(mappingId);
                    MappingIdDic.Remove(mappingId);
                }
            }
        }

        /// <summary>
        /// 删除映射
        /// </summary>
        /// <param name="mappingId">映射id</param>
        public void Delete(int mappingId)
        {
            // Ids that are not cached are ignored.
            lock (SyncRoot)
            if (IsExist(mappingId))
            {
                string uri = MappingIdDic[mappingId].MappingUri;

                MappingIdDic.Remove(mappingId);
                MappingUriDic.Remove(uri);
                AccessDic.Remove(mappingId);

            }
        }

        /// <summary>
        /// 更新映射
        /// </summary>
        /// <param name="mapping">映射</param>
        public void Update(Mapping mapping)
        {
            lock (SyncRoot)
            if (IsExist(mapping.MappingId))
            {
                // If the URI changed, the old URI key is removed from the URI dictionary first.
                MappingUriDic.Remove(MappingIdDic[mapping.MappingId].MappingUri);
                MappingIdDic[mapping.MappingId] = mapping;
                MappingUriDic[mapping.MappingUri] = mapping;
                AccessDic[mapping.MappingId] = System.DateTime.Now;

            }
        }

        /// <summary>
        /// 依据映射Id查询对应的映射返回映射列表
        /// </summary>
        /// <returns>映射列表</returns>
        public IList<Mapping> QueryMappingById(int mappingId)
        {
            List<Mapping> list = new List<Mapping>();

            // The indexer throws KeyNotFoundException when the id is not cached. Callers check
            // IsExist first.
            lock (SyncRoot)
            {
                list.Add(MappingIdDic[mappingId]);

                AccessDic[mappingId] = System.DateTime.Now;    //更新访问时间
            }

            return list;
        }

        /// <summary>
        /// 依据映射uri查询对应的映射返回映射列表
        /// </summary>
        public IList<Mapping> QueryMappingByUri(string uri)
        {
            List<Mapping> list = new List<Mapping>();

            // Same rule as above: callers must check IsExistUri first, or this throws.
            lock (SyncRoot)
            {
                list.Add(MappingUriDic[uri]);

                AccessDic[MappingUriDic[uri].MappingId] = System.DateTime.Now;   //更新访问时间
            }

            return list;
        }

        /// <summary>
        /// 依据映射类型查询对应的映射返回映射列表
        /// </summary>
        public IList<Mapping> QueryMappingByMappingType(MappingType type)
        {
            // Always returns an empty list.
            List<Mapping> list = new List<Mapping>();

            return list;
        }

        /// <summary>
        /// 通过映射Id查询对应的映射的Uri
        /// </summary>
        public string QueryMappingUriById(int mappingId)
        {
            // Returns null for an uncached id. A hit also refreshes that entry's access time.
            string uri = null;

            lock (SyncRoot)
            if (IsExist(mappingId))
            {
                Mapping mapping = MappingIdDic[mappingId];

                uri = mapping.MappingUri;

                AccessDic[mappingId] = System.DateTime.Now;

            }
            return uri;
        }

        /// <summary>
        /// 判断指定Id的映射是否存在
        /// </summary>
        public bool IsExist(int mappingId)
        {
            lock (SyncRoot) { return MappingIdDic.ContainsKey(mappingId); }
        }

        /// <summary>
        /// 判断指定Uri的映射是否存在
        /// </summary>
        public bool IsExistUri(string uri)
        {
            lock (SyncRoot) { return MappingUriDic.ContainsKey(uri); }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // The lock is the shared lock object, as the dictionaries are shared across all
            // instances. Clear empties the whole cache for everyone.
            lock (SyncRoot)
            {
                MappingIdDic.Clear();
                MappingUriDic.Clear();
                AccessDic.Clear();
            }
        }
    }
}
