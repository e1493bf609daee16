/*
 * Gives one shared access point for mappings and keeps the database and the in-memory mapping
 * cache in step. Writes go to the data-access object first and then to the cache, so a failed
 * database call leaves the cache as it was. Id and URI lookups answer from the cache when it holds
 * the key, and otherwise query the database and cache the first row found. Type lookups go
 * straight to the database.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.Survey.Mapping
{
    /// <summary>
    ///映射管理类 
    /// </summary>
    public class MappingCtrl : IMapping
    {
        private IMappingDao m_MappingDao;
        private IMappingCacheManager m_MppingCache;


        static readonly object LockObj = new object();
        private static MappingCtrl MappingInstance;

        #region Public Method

        public static MappingCtrl CreateInstance()
        {
            if (MappingInstance == null)
            {
                // The unlocked null check skips locking once the instance exists; inside the lock
                // the ?? creates it only if another thread has not already done so, so at most one
                // MappingCtrl is built.
                lock (LockObj)
                {
                    return MappingInstance ?? (MappingInstance = new MappingCtrl());
                }
            }

            return MappingInstance;
        }

        private MappingCtrl()
        {
            m_MappingDao = new MappingDao();

            m_MppingCache = new MappingCacheManager();
        }

        #endregion

        /// <summary>
        /// 插入映射
        /// </summary>
        public void Insert(Mapping mapping)
        {
            try
            {
                // The DAO runs first because its Insert assigns MappingId from the database
                // sequence; the cache then files the mapping under that new id.
                m_MappingDao.Insert(mapping);
                m_MppingCache.Insert(mapping);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 删除映射
        /// </summary>
        public void Delete(int mappingId)
        {
            try
            {
                m_MappingDao.Delete(mappingId);
                m_MppingCache.Delete(mappingId);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 更新映射
        /// </summary>
        public void Update(Mapping mapping)
        {
            try
            {
                m_MappingDao.Update(mapping);
                m_MppingCache.Update(mapping);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 通过映射代码查询映射对象列表
        /// </summary>
        public IList<Mapping> QueryMappingById(int mappingId)
        {
            try
            {
                IList<Mapping> mapList = new List<Mapping>();

                // On a miss, an empty result is returned as is and nothing is cached, so the next
                // call for that id queries the database again. On a hit, the cache refreshes the
                // entry's access time, which keeps it out of the oldest half that the cache drops
                // at 10000 entries.
                if (!m_MppingCache.IsExist(mappingId))
                {
                    mapList = m_MappingDao.QueryMappingById(mappingId);
                    if (mapList.Count != 0)
                    {
                        // Only the first row is cached; the DAO orders rows by UPDATETIME
                        // ascending, so with several matches this is the least recently updated
                        // one.
                        m_MppingCache.Insert(mapList[0]);
                    }
                }
                else
                {
                    mapList = m_MppingCache.QueryMappingById(mappingId);
                }
                return mapList;

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 通过映射代码查询映射对象列表
        /// </summary>
        public IList<Mapping> QueryMappingByUri(string uri)
        {
            try
            {
                IList<Mapping> mapList = new List<Mapping>();

                if (!m_MppingCache.IsExistUri(uri))
                {
                    mapList = m_MappingDao.QueryMappingByUri(uri);
                    if (mapList.Count != 0)
                    {
                        m_MppingCache.Insert(mapList[0]);
                    }
                }
                else
                {
                    mapList = m_MppingCache.QueryMappingByUri(uri);
                }
                return mapList;

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 通过Type查询映射对象列表
        /// </summary>
        public IList<Mapping> QueryMappingByMappingType(MappingType type)
        {
            return m_MappingDao.QueryMappingByMappingType(type);
        }
    }
}
