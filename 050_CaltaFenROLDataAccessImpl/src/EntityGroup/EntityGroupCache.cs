/*
 * Keeps, for the whole process, entity group definitions by id, lists of entity names by string
 * key, and an update flag per group, entity view and data area. Instance builds the single object
 * on first use: the constructor empties the static dictionaries, and InitGroupCache loads every
 * group and sets every flag to false. Later reads and writes go through instance methods that take
 * the same lock. GetGroup and GetAllEntityGroup hand out deep copies made by Clone, while the
 * NoClone variants hand out the cached objects. The sub-key methods act on every key whose first
 * underscore-separated segment equals a group id.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.EntityGroup;
using CaltaFen.ROL.Definitions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace CaltaFen.ROL.DataAccess.Impl.EntityGroup
{
   /// <summary>
   /// Process-wide cache of entity groups, group-to-entity mappings and update flags, all held in
   /// static dictionaries. Creation of the instance and reads and writes of the dictionaries are
   /// synchronised on one lock.
   /// </summary>
   internal class EntityGroupCache
    {
        
        /// <summary>
        /// The one lock used for creating the instance and for every dictionary access.
        /// </summary>
        private static readonly object lockhelp = new object();
        
        /// <summary>
        /// Group definitions by group id.
        /// </summary>
        private static Dictionary<int, EntityGroupDefine> _entityGroups = null;
        //分组映射的实体缓存
        private static Dictionary<string, IList<string>> _groupviewentitys = null;

        /// <summary>
        /// Update flags keyed "groupId_entityViewId_dataAreaCode"; false means not updated.
        /// </summary>
        private static Dictionary<string, bool> _groupupdatetag = null;

        /// <summary>
        /// Marked volatile so that the unlocked first check in Instance reads the field freshly.
        /// </summary>
        private static volatile EntityGroupCache _entityGroupCache = null;

        // The instance being filled; only the thread holding the lock sees it set.
        private static EntityGroupCache _creatingCache = null;

        private EntityGroupCache()
        {
            // The dictionaries are static, so constructing an instance reuses and clears them. A
            // retry after a failed load therefore starts from empty dictionaries.
            if (_entityGroups==null)
            {
                _entityGroups = new Dictionary<int, EntityGroupDefine>();
            }
            else
            {
                _entityGroups.Clear();
            }
            if (_groupviewentitys == null)
            {                
                _groupviewentitys = new Dictionary<string, IList<string>>();
            }
            else
            {
                _groupviewentitys.Clear();    
            }
            
            if (_groupupdatetag==null)
            {
                _groupupdatetag=new Dictionary<string, bool>();
            }
            else
            {
                _groupupdatetag.Clear();
            }
        }


        private static void InitGroupCache()
        {
            EntityGroupDao entityGroupDao=new EntityGroupDao();            
            // Groups are read straight from the DAO. An exception here is outside the try and
            // propagates unchanged.
            IList<EntityGroupDefine> groupDefines = entityGroupDao.GetAllGroupsNoCache();
            IContext context = AppUtils.CurrentContext;

            try
            {
                IDataDefinitionsManager dataDefinitionsManager = DataDefinitionsManagerFactory.NewInstance();
                dataDefinitionsManager.GetRuntimeController();
                IEntityViewRuntimeController entityViewController =
                    dataDefinitionsManager.GetEntityViewRuntimeController();
                IRunTimDataAreaCtrlWithAuth datasAreaController = DefaultDataAccessProvider.NewRunTimeDataAreaCtlWithAuth(context);
                // Only active data areas get flags; keys for other areas are absent and read as
                // false.
                List<DataAreaDefine> datAreaDefines = datasAreaController.GetAllActiveDataAreas(); 
                foreach (EntityGroupDefine entityGroupDefine in groupDefines)
                {
                    if (entityGroupDefine != null)
                    {
                        // _groupviewentitys is not loaded here; only UpdateGroupEntiys fills it.
                        _entityGroups[entityGroupDefine.ID] = entityGroupDefine;
                        List<EntityViewDefine> entityViewDefines = entityViewController.GetEntityViewByTable(entityGroupDefine.EntityTableID); //找到需要的实体
                        foreach (EntityViewDefine entityViewDefine in entityViewDefines)
                        {//找到实体对应的分录，不同的分录，是否有数据的更新情况是不一样的
                            foreach (DataAreaDefine datAreaDefine in datAreaDefines)
                            {
                                // There is one flag per group, per entity view on the group's
                                // entity table, per active data area. For example, group 3, view 7
                                // and area "A" give the key "3_7_A".
                                string tablekey = entityGroupDefine.ID + "_" +entityViewDefine.ID+"_"+datAreaDefine.Code;//多实体共享分组，所以分组key中加入实体缓存.
                                _groupupdatetag[tablekey] = false;//默认都是没有更新
                            }   
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure while building the flags is replaced by this exception, with a fixed
                // message and no inner exception.
                throw new ROLDataException("实体分组缓存初始化失败");
            }
            
        }
        /// <summary>
        /// 实体分组缓存
        /// </summary>
        /// <returns></returns>
        public static EntityGroupCache Instance()
        {            
            // Double-checked creation. The instance is assigned only after InitGroupCache has run,
            // so a failed initialisation is tried again on the next call. InitGroupCache creates
            // an EntityGroupDao, which calls back here on the same thread and gets the instance
            // being filled.
            if (_entityGroupCache == null)
            {
                lock (lockhelp)
                {
                    if (_entityGroupCache == null)
                    {
                        // Monitor locks are re-entrant, so a nested call on the filling thread
                        // gets past the lock and reaches this check. Other threads wait at the
                        // lock until creation ends.
                        if (_creatingCache != null)
                            return _creatingCache;
                        _creatingCache = new EntityGroupCache();
                        try
                        {
                            //初始化分组信息
                            InitGroupCache();
                            _entityGroupCache = _creatingCache;
                        }
                        finally
                        {
                            // This is cleared even when loading fails; _entityGroupCache then
                            // stays null and the exception reaches the caller.
                            _creatingCache = null;
                        }
                    }
                }
            }
            return _entityGroupCache;
        }        
        /// <summary>
        /// 获取实体分组缓存信息
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object GetGroup(int key)
        {         
            EntityGroupDefine entityGroupDefine;
            lock (lockhelp)
            {
                if (_entityGroups.TryGetValue(key,out entityGroupDefine))
                {
                    // The copy is made inside the lock, so it never sees a half-updated
                    // dictionary, and callers may change it freely. A missing key gives null.
                    return Clone(entityGroupDefine);
                }
            }
            return null;
        }
        /// <summary>
        /// 获取实体分组缓存信息不作复制
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object GetGroupNoClone(int key)
        {
            EntityGroupDefine entityGroupDefine;
            lock (lockhelp)
            {
                if (_entityGroups.TryGetValue(key, out entityGroupDefine))
                {
                    // Returns the cached object itself, so changes the caller makes to it change
                    // the cache.
                    return entityGroupDefine;
                }
            }
            return null;
        }        
        /// <summary>
        /// 更新实体分组缓存信息
        /// </summary>
        /// <param name="key"> </param>
        /// <param name="value"> </param>
        public void UpdateGroup(int key, EntityGroupDefine value)
        {
            lock (lockhelp)
            {
                // Adds the group, or replaces the one with the same id.
                _entityGroups[key] = value;
            }

        }
        /// <summary>
        /// 移除实体分组缓存
        /// </summary>
        /// <param name="key"></param>
        public void RemoveGroup(int key)
        { 
           lock (lockhelp)
           {
               _entityGroups.Remove(key);
           }
        }
        /// <summary>
        /// 获取实体分组映射的实体缓存
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public IList<string> GetEntitys(string key)
        {
            IList<string> entityTables;
            lock (lockhelp)
            {
                if (_groupviewentitys.TryGetValue(key, out entityTables))
                {
                    // Returns the stored list instance itself; the result is null when the key is
                    // absent.
                    return entityTables;
                }
            }
            return null;
        }
        /// <summary>
        /// 更新实体分组映射的实体缓存
        /// </summary>
        /// <param name="key"> </param>
        /// <param name="value"> </param>
        public void UpdateGroupEntiys(string key, IList<string> value)
        {
            lock (lockhelp)
            {
                _groupviewentitys[key] = value;
            }
        } 
        /// <summary>
        /// 移除实体分组映射的实体缓存
        /// </summary>
        /// <param name="key"></param>
        public void RemoveFromGroup(string key)
        {
            lock (lockhelp)
            {
                _groupviewentitys.Remove(key);
            }
        }
        /// <summary>
        /// 根据子key移除所有映射
        /// </summary>
        /// <param name="subKey"></param>
        public void RemoveFromGroupBySubKey(string subKey)
        {
            lock (lockhelp)
            {
            int counter = 0;   
            // Keys are copied to an array first, because removing entries while enumerating Keys
            // invalidates the enumerator.
            string[] keys = new string[_groupviewentitys.Keys.Count];   
            _groupviewentitys.Keys.CopyTo(keys, 0);   
            while (counter < keys.Length)
            {
                if (MatchesSubKey(keys.GetValue(counter).ToString(), subKey))
                {
                    _groupviewentitys.Remove(keys.GetValue(counter).ToString());
                }
                counter++;
            }
            }
        }
        /// <summary>
        /// 获取实体是否有更新
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool GetGroupEntityTag(string key)
        {
            bool tag;
            lock (lockhelp)
            {
                if (_groupupdatetag.TryGetValue(key, out tag))
                {
                    return tag;
                }
            }
            // Absent keys read as false, the same as the default "not updated" state.
            return false;

        }
        /// <summary>
        /// 更新实体存在和更新标注
        /// </summary>
        /// <param name="key"> </param>
        /// <param name="value"> </param>
        public void UpdateGroupEntityTag(string key, bool value)
        {
            lock (lockhelp)
            {
                // Creates the flag if the key is new.
                _groupupdatetag[key] = value;
            }
        }
        /// <summary>
        /// 更新实体存在和更新标注
        /// </summary>
        /// <param name="value"></param>
       public void UpdateGroupEntityTagBySubKey(string subkey, bool value)
       {
           List<string> tkey=new List<string>();   
           lock (lockhelp)
           {
           // Matching keys are collected first and set afterwards, because writing through the
           // indexer while enumerating Keys invalidates the enumerator. Only existing keys change;
           // none are added.
           foreach (string o in _groupupdatetag.Keys)
           {
               if (MatchesSubKey(o, subkey))
               {
                   tkey.Add(o); 
               }            
           }
           for (int i = 0; i < tkey.Count; i++)
           {
               _groupupdatetag[tkey[i]] = value;
           }
           }
           
       }
        /// <summary>
        /// 移除实体存在和更新标注的根据传入的子key移除所以的标记状态
        /// </summary>
        /// <param name="subkey"></param>
        public void RemoveGroupEntityTagBySubKey(string subkey)
        {
            lock (lockhelp)
            {
            int counter = 0;   
            // This follows the same copy-then-remove pattern as RemoveFromGroupBySubKey.
            string[] keys = new string[_groupupdatetag.Keys.Count];   
            _groupupdatetag.Keys.CopyTo(keys, 0);   
            while (counter < keys.Length)
            {
                if (MatchesSubKey(keys.GetValue(counter).ToString(), subkey))
                {
                    _groupupdatetag.Remove(keys.GetValue(counter).ToString());
                }
                counter++;   
            }
            }
        }
        /// <summary>
        /// Whether the key, "groupId_entityViewId_dataAreaCode", starts with the sub key (a group id)
        /// as its whole first segment.
        /// </summary>
        private static bool MatchesSubKey(string key, string subKey)
        {
            // For example, sub key "12" matches "12_5_A" but not "123_5_A", because "_" must
            // follow the id directly.
            return key.StartsWith(subKey + "_", StringComparison.Ordinal);
        }
        /// <summary>
        /// 移除实体存在和更新标注
        /// </summary>
        /// <param name="key"></param>
        public void RemoveGroupEntityTag(string key)
        {
            lock (lockhelp)
            {
                _groupupdatetag.Remove(key);
            }
        }
        /// <summary>
        /// 获取所有分组缓存
        /// </summary>
        /// <returns></returns>
        public ICollection GetAllEntityGroup()
        {
            lock (lockhelp)
            {
            // Deep-copies all group values in one serialization, inside the lock.
            return Clone(_entityGroups.Values) as ICollection;           
            }
        }
        /// <summary>
        /// 获取所有分组缓存但不克隆，用于高效处理，一定要注意不要修改，否则缓存会被污染
        /// </summary>
        /// <returns></returns>
        public ICollection GetAllEntityGroupNoClone()
        {
            // The list is copied under the lock, but its items are the cached instances; whatever
            // the caller changes in them changes the cache.
            lock (lockhelp)
            {
                return new List<EntityGroupDefine>(_entityGroups.Values);
            }
        }
        /// <summary>
        /// 实体克隆
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public object Clone(object source)
        {
            // Makes a deep copy by a BinaryFormatter round trip through memory, with the Clone
            // streaming context. Every object in the graph must be serializable, or Serialize
            // throws.
            BinaryFormatter bf = new BinaryFormatter(null, new System.Runtime.Serialization.StreamingContext(
                                                               System.Runtime.Serialization.StreamingContextStates.
                                                                   Clone));
            MemoryStream ms = new MemoryStream();
            bf.Serialize(ms, source);
            ms.Position = 0;
            object obj = bf.Deserialize(ms);
            ms.Close();
            return obj;           
        }
    }
}
