/*
 * Keeps an in-memory cache of business configuration records beside a data-access object, so reads
 * come from memory and writes go to storage and cache together. The constructor loads every record
 * from the DAO into one list and three lookup tables: by ID, by config key and by task ID. The
 * typed methods turn each cached record into a BusinessConfig<T> through caller-supplied serialize
 * and convert delegates; the proxy methods work on the record objects directly. Every write method
 * must keep the list and all three tables in step, or later lookups return stale or missing
 * entries.
 */
#region

using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions.BusinessConfig;
using CaltaFen.ROL.DefinitionImpl.BusinessConfig;

#endregion

namespace CaltaFen.ROL.Definitions
{
    internal class BusinessConfigControllerImpl : IBusinessConfigController
    {
        /// <summary>
        /// Set only at the end of InitCache; a new instance starts with it false.
        /// </summary>
        private bool hasInit;

        /// <summary>
        /// Storage access; each controller instance creates its own DAO.
        /// </summary>
        private readonly IBusinessConfigDAO m_dao = new BusinessConfigDAO();

        /// <summary>
        /// Holds every cached record; QueryAllConfig hands out this list object itself.
        /// </summary>
        private List<BusinessConfigIOProxy> m_businessList = new List<BusinessConfigIOProxy>();

        /// <summary>
        /// ID lookup; the first record seen for an ID wins, and later ones with the same ID are not
        /// indexed here.
        /// </summary>
        private Dictionary<int, BusinessConfigIOProxy> m_businessById = new Dictionary<int, BusinessConfigIOProxy>();

        /// <summary>
        /// Config key to records; a key may map to several records, and a list can be left empty
        /// after removals.
        /// </summary>
        private Dictionary<string, List<BusinessConfigIOProxy>> m_bussnessByKey =
            new Dictionary<string, List<BusinessConfigIOProxy>>();

        /// <summary>
        /// Task ID to records, shared by task-scoped queries and DeleteConfigsByTaskId.
        /// </summary>
        private Dictionary<int, List<BusinessConfigIOProxy>> m_businessByTaskId =
            new Dictionary<int, List<BusinessConfigIOProxy>>();

        public BusinessConfigControllerImpl()
        {
            // hasInit is still false for a freshly built instance, so each construction loads the
            // cache from the DAO.
            if (!hasInit)
            {
                InitCache();
            }
        }

        private void InitCache()
        {
            // The DAO's returned list becomes the master list directly, and the loop below builds
            // the three indexes from it.
            m_businessList = m_dao.QueryAllConfig();
            foreach (BusinessConfigIOProxy proxy in m_businessList)
            {
                if (!m_businessById.ContainsKey(proxy.ID))
                {
                    m_businessById.Add(proxy.ID, proxy);
                }
                if (!m_bussnessByKey.ContainsKey(proxy.ConfigKey))
                {
                    m_bussnessByKey.Add(proxy.ConfigKey, new List<BusinessConfigIOProxy> {proxy});
                }
                else
                {
                    // The Contains check stops the same record from being listed twice under one
                    // key.
                    if (!m_bussnessByKey[proxy.ConfigKey].Contains(proxy))
                    {
                        m_bussnessByKey[proxy.ConfigKey].Add(proxy);
                    }
                }
                if (!m_businessByTaskId.ContainsKey(proxy.TaskID))
                {
                    m_businessByTaskId.Add(proxy.TaskID, new List<BusinessConfigIOProxy> {proxy});
                }
                else
                {
                    if (!m_businessByTaskId[proxy.TaskID].Contains(proxy))
                    {
                        m_businessByTaskId[proxy.TaskID].Add(proxy);
                    }
                }
            }
            hasInit = true;
        }

        /// <summary>
        /// Must run before the proxy's fields are overwritten, because it reads the old key and
        /// task from the proxy. Example: a proxy with key "A" and task 3, updated to key "B" and
        /// task 3, is moved from the "A" list to the "B" list, and its task list is untouched.
        /// </summary>
        private void ReindexProxy(BusinessConfigIOProxy proxy, string configKey, int taskID)
        {
            if (proxy.ConfigKey != configKey)
            {
                // Assumes the old key still has a list, which holds while every cached record is
                // indexed under its current key.
                m_bussnessByKey[proxy.ConfigKey].Remove(proxy);
                if (!m_bussnessByKey.ContainsKey(configKey))
                {
                    m_bussnessByKey.Add(configKey, new List<BusinessConfigIOProxy>());
                }
                m_bussnessByKey[configKey].Add(proxy);
            }
            if (proxy.TaskID != taskID)
            {
                m_businessByTaskId[proxy.TaskID].Remove(proxy);
                if (!m_businessByTaskId.ContainsKey(taskID))
                {
                    m_businessByTaskId.Add(taskID, new List<BusinessConfigIOProxy>());
                }
                m_businessByTaskId[taskID].Add(proxy);
            }
        }

        /// <summary>
        /// 获取一个可配置业务对象
        /// </summary>
        /// <returns>可操作对象</returns>
        public BusinessConfig<T> CreateConfig<T>()
        {
            var config = new BusinessConfig<T>();
            // Takes the next ID from the parameter sequence table; the config is not stored or
            // cached until it is inserted.
            config.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.BusinessConfig);
            return config;
        }

        /// <summary>
        /// 根据配置ID删除配置
        /// </summary>
        public void DeleteConfig(int configID)
        {
            // Storage is deleted first, so a DAO exception leaves the cache unchanged. An ID not
            // in the cache still reaches the DAO.
            m_dao.DeleteConfig(configID);
            if (!m_businessById.ContainsKey(configID))
            {
                return;
            }
            // Removes the record from the master list and from all three indexes, so none of them
            // still point to it.
            BusinessConfigIOProxy taskProxy = m_businessById[configID];
            m_businessList.Remove(taskProxy);
            m_businessById.Remove(taskProxy.ID);
            m_bussnessByKey[taskProxy.ConfigKey].Remove(taskProxy);
            m_businessByTaskId[taskProxy.TaskID].Remove(taskProxy);
        }

        public void DeleteConfigsByTaskId(int taskId)
        {
            // The DAO call runs even when no records for the task are cached.
            m_dao.DeleteConfigsByTaskId(taskId);
            if (!m_businessByTaskId.ContainsKey(taskId))
            {
                return;
            }
            var list = m_businessByTaskId[taskId];
            if (m_businessByTaskId.ContainsKey(taskId))
            {
                // The whole task entry is dropped, and then each of its records is removed from
                // the master list, the ID table and its key list.
                m_businessByTaskId.Remove(taskId);
            }
            foreach (BusinessConfigIOProxy proxy in list)
            {
                m_businessList.Remove(proxy);
                m_businessById.Remove(proxy.ID);
                m_bussnessByKey[proxy.ConfigKey].Remove(proxy);
            }
        }

        /// <summary>
        /// 插入一条配置
        /// </summary>
        /// <param name="config">配置类</param>
        /// <param name="serializeDelegate">序列化委托</param>
        /// <returns>配置ID</returns>
        public int InsertConfig<T>(BusinessConfig<T> config, Serialize<T> serializeDelegate)
        {
            int id = -1;
            try
            {
                // The cache uses the ID returned by the DAO, not any ID already set on config. If
                // the DAO throws, nothing is cached.
                id = m_dao.InsertConfig(config, serializeDelegate);
                var proxy = new BusinessConfigIOProxy();
                proxy.ID = id;
                proxy.ConfigKey = config.ConfigKey;
                proxy.TaskID = config.TaskID;
                proxy.Title = config.Title;
                // The serializer runs again here, so the cached string matches what the DAO was
                // given only if serialization is deterministic.
                proxy.ConfigString = serializeDelegate(config.Config);
                proxy.Desc = config.Desc;
                // If the ID is already cached, the new proxy is kept out of the list and the ID
                // table, but the key and task steps below still index it.
                if (!m_businessById.ContainsKey(proxy.ID))
                {
                    m_businessList.Add(proxy);
                    m_businessById.Add(proxy.ID, proxy);
                }
                if (!m_bussnessByKey.ContainsKey(proxy.ConfigKey))
                {
                    m_bussnessByKey.Add(proxy.ConfigKey, new List<BusinessConfigIOProxy> {proxy});
                }
                else
                {
                    if (!m_bussnessByKey[proxy.ConfigKey].Contains(proxy))
                    {
                        m_bussnessByKey[proxy.ConfigKey].Add(proxy);
                    }
                }
                if (!m_businessByTaskId.ContainsKey(proxy.TaskID))
                {
                    m_businessByTaskId.Add(proxy.TaskID, new List<BusinessConfigIOProxy> {proxy});
                }
                else
                {
                    if (!m_businessByTaskId[proxy.TaskID].Contains(proxy))
                    {
                        m_businessByTaskId[proxy.TaskID].Add(proxy);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return id;
        }

        /// <summary>
        /// 根据配置Key查询配置
        /// </summary>
        /// <param name="configKey">配置key</param>
        /// <param name="convertDelegate">转换委托</param>
        /// <returns>配置集合</returns>
        public List<BusinessConfig<T>> QueryConfigByConfigKey<T>(string configKey, ConfigConvert<T> convertDelegate)
        {
            var list = new List<BusinessConfig<T>>();
            // An unknown key gives a new empty list, never null.
            if (!m_bussnessByKey.ContainsKey(configKey))
            {
                return new List<BusinessConfig<T>>();
            }
            List<BusinessConfigIOProxy> proxys = m_bussnessByKey[configKey];
            // Builds a fresh BusinessConfig<T> for each record, in key-list order, running the
            // convert delegate on each stored string.
            foreach (BusinessConfigIOProxy proxy in proxys)
            {
                var config = new BusinessConfig<T>();
                config.ID = proxy.ID;
                config.ConfigKey = proxy.ConfigKey;
                config.TaskID = proxy.TaskID;
                config.Title = proxy.Title;
                config.Config = convertDelegate(proxy.ConfigString);
                config.Desc = proxy.Desc;
                list.Add(config);
            }
            return list;
        }

        /// <summary>
        /// 根据ID查询配置
        /// </summary>
        /// <param name="configID">配置ID</param>
        /// <param name="convertDelegate">转换委托</param>
        /// <returns>配置</returns>
        public BusinessConfig<T> QueryConfigByID<T>(int configID, ConfigConvert<T> convertDelegate)
        {
            var config = new BusinessConfig<T>();
            // Unlike the key query, a missing ID returns null.
            if (!m_businessById.ContainsKey(configID))
            {
                return null;
            }
            BusinessConfigIOProxy proxy = m_businessById[configID];
            config.ID = proxy.ID;
            config.ConfigKey = proxy.ConfigKey;
            config.TaskID = proxy.TaskID;
            config.Title = proxy.Title;
            config.Config = convertDelegate(proxy.ConfigString);
            config.Desc = proxy.Desc;
            return config;
        }

        /// <summary>
        /// 更新配置
        /// </summary>
        /// <param name="config">配置类</param>
        /// <param name="serializeDelegate">序列化委托</param>
        public void Update<T>(BusinessConfig<T> config, Serialize<T> serializeDelegate)
        {
            // An uncached ID throws before storage is touched.
            if (!m_businessById.ContainsKey(config.ID))
            {
                throw new Exception("找不到对应的配置");
            }
            // Storage is written first; if it throws, the cache keeps the old values.
            m_dao.Update(config, serializeDelegate);
            BusinessConfigIOProxy proxy = m_businessById[config.ID];
            // Moves the proxy between key and task lists while its fields still hold the old
            // values; the copies below then make it current.
            ReindexProxy(proxy, config.ConfigKey, config.TaskID);
            proxy.ID = config.ID;
            proxy.ConfigKey = config.ConfigKey;
            proxy.TaskID = config.TaskID;
            proxy.Title = config.Title;
            proxy.ConfigString = serializeDelegate(config.Config);
            proxy.Desc = config.Desc;
            m_businessById[config.ID] = proxy;
        }

        /// <summary>
        /// 根据业务点ID查询他的配置
        /// </summary>
        /// <returns>扩展配置</returns>
        public List<BusinessConfigIOProxy> QueryConfigsByTaskID(int taskID)
        {
            // Returns the cached list object itself, so a caller that changes it changes the task
            // index.
            if (!m_businessByTaskId.ContainsKey(taskID))
            {
                return new List<BusinessConfigIOProxy>();
            }
            return m_businessByTaskId[taskID];
        }

        /// <summary>
        /// 插入一条配置
        /// </summary>
        public int InsertConfig(BusinessConfigIOProxy config)
        {
            // The DAO-issued ID is written back onto the caller's object, and that same object is
            // what gets cached, so later changes to it show in the cache.
            int id = m_dao.InsertConfig(config);
            config.ID = id;
            if (!m_businessById.ContainsKey(config.ID))
            {
                m_businessList.Add(config);
                m_businessById.Add(config.ID, config);
            }
            if (!m_bussnessByKey.ContainsKey(config.ConfigKey))
            {
                m_bussnessByKey.Add(config.ConfigKey, new List<BusinessConfigIOProxy> {config});
            }
            else
            {
                if (!m_bussnessByKey[config.ConfigKey].Contains(config))
                {
                    m_bussnessByKey[config.ConfigKey].Add(config);
                }
            }
            if (!m_businessByTaskId.ContainsKey(config.TaskID))
            {
                m_businessByTaskId.Add(config.TaskID, new List<BusinessConfigIOProxy> {config});
            }
            else
            {
                if (!m_businessByTaskId[config.TaskID].Contains(config))
                {
                    m_businessByTaskId[config.TaskID].Add(config);
                }
            }
            return id;
        }

        /// <summary>
        /// 更新配置
        /// </summary>
        public void UpdateConfig(BusinessConfigIOProxy config)
        {
            // An uncached ID returns without calling the DAO, so the record is not updated in
            // storage either.
            if (!m_businessById.ContainsKey(config.ID))
            {
                return;
            }
            BusinessConfigIOProxy proxy = m_businessById[config.ID];
            // Same order as Update<T>: reindex first, then copy fields. Here the cache changes
            // before the DAO call, so a DAO failure leaves the cache already updated.
            ReindexProxy(proxy, config.ConfigKey, config.TaskID);
            proxy.ID = config.ID;
            proxy.ConfigKey = config.ConfigKey;
            proxy.TaskID = config.TaskID;
            proxy.Title = config.Title;
            proxy.ConfigString = config.ConfigString;
            proxy.Desc = config.Desc;
            m_businessById[config.ID] = proxy;
            m_dao.UpdateConfig(config);
        }

        public BusinessConfig<T> QueryConfigByKeyInTask<T>(string configKey, int taskID, ConfigConvert<T> convertDelegate)
        {
            // Scans only the task's list and returns the first record whose key matches, or null
            // if the task or key is absent.
            if (m_businessByTaskId.ContainsKey(taskID))
            {
                List<BusinessConfigIOProxy> list = m_businessByTaskId[taskID];
                foreach (BusinessConfigIOProxy proxy in list)
                {
                    if (proxy.ConfigKey == configKey)
                    {
                        var config = new BusinessConfig<T>();
                        config.ID = proxy.ID;
                        config.ConfigKey = proxy.ConfigKey;
                        config.TaskID = proxy.TaskID;
                        config.Title = proxy.Title;
                        config.Config = convertDelegate(proxy.ConfigString);
                        config.Desc = proxy.Desc;
                        return config;
                    }
                }
            }
            return null;
        }

        public List<BusinessConfigIOProxy> QueryAllConfig()
        {
            // Returns the master list itself, in load and insert order; callers share it with the
            // cache.
            return m_businessList;
        }
    }
}
