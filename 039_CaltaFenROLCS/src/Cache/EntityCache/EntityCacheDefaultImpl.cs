/*
 * Keeps a tree of entity nodes per query context in front of an IEntityDataProvider, so that tree
 * reads go to the provider only for branches not yet loaded. Reset, or the lazy Cache property,
 * picks the current CacheTree by a key built from task, period, query date, data area and entity
 * view. Trees are stored in _cacheFinder and registered with CacheCenter. Read methods return the
 * TreeNodeDataItem held in each node's Tag, or fetch from the provider, graft the result into the
 * tree and set ChildLoaded so later calls skip the provider. Insert, update and delete methods
 * edit the cached tree and rewrite the stored parent-key paths to match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.CS.Cache.Common;
using CaltaFen.ROL.CS.Gache.Tree;
using CaltaFen.ROL.UI.EntityTree.New;
using CaltaFen.ROL.UI.EntityTree.New;

namespace CaltaFen.ROL.CS.Cache.EntityCache
{
    /// <summary>
    /// SetDataProvider must run before any method that reaches the provider, because those calls
    /// dereference _dataProvider without a null check.
    /// </summary>
    public class EntityCacheDefaultImpl : IEntityCacheUpdate
    {
        /// <summary>
        /// The placeholders are filled by GetCacheKey in the order task id, period plus date text,
        /// data area code, entity view id. For example, task 5, period "P1", no query date, area
        /// "A" and view 3 give "Entity5-P1-A-3".
        /// </summary>
        private const string CacheKeyFormat = "Entity{0}-{1}-{2}-{3}";

        /// <summary>
        /// Receives a copy of the current context in both Reset and SetDataProvider, so either call
        /// order leaves the provider with the same query parameters.
        /// </summary>
        private IEntityDataProvider _dataProvider;
        /// <summary>
        /// Holds the cache keys whose root level has already been fetched from the provider. Only
        /// the presence of a key is read; the bool value is not used.
        /// </summary>
        private readonly Dictionary<String, bool> _loadedRootFinder = new Dictionary<string, bool>();
        /// <summary>
        /// Holds every tree created while setCache was true, and trees made by the Cache property.
        /// Each one is also registered with CacheCenter, and both ClearCache overloads unregister
        /// by these keys.
        /// </summary>
        private readonly Dictionary<String, CacheTree> _cacheFinder = new Dictionary<string, CacheTree>();
        /// <summary>
        /// The current key and tree. _curCache can be null after ClearCache, and the Cache property
        /// then builds a new tree for the current context.
        /// </summary>
        private string _curCacheKey;
        private CacheTree _curCache;

        /// <summary>
        /// DateTime.MinValue means no version date, and GetCacheKey then leaves the date out of the
        /// key.
        /// </summary>
        private DateTime _queryDateTime = DateTime.MinValue;
        public int CurEntityViewId { get; internal set; }
        public int CurTaskId { get; internal set; }
        public String CurDataAreaCode { get; internal set; }
        public String CurPeriodStr { get; internal set; }

        public DateTime QueryDateTime
        {
            get { return this._queryDateTime; }
            internal set { this._queryDateTime = value; }
        }

        /// <summary>
        /// Set to true by the constructor. When false, most reads go straight to the provider and
        /// the tree is not touched.
        /// </summary>
        public bool CacheOn { get; set; }
        public TimeSpan SlidingExpiration { get; set; }

        public EntityCacheDefaultImpl()
        {
            CacheOn = true;
        }

        /// <summary>
        /// Uses no version date and setCache true, so the tree for this context is reused if one
        /// exists or created and registered if not.
        /// </summary>
        public void Reset(int entityViewId, int taskId, String periodStr, String dataAreaCode)
        {
            Reset(entityViewId, taskId, periodStr, dataAreaCode, DateTime.MinValue, true);
        }

        /// <summary>
        /// Stores the context, then switches the current tree by the resulting key. A task id of 0
        /// with a real version date and an empty period is stored as -1. For example, Reset(3, 0,
        /// "", "A", someDate, true) gives CurTaskId -1 and a key starting "Entity-1-". Note that
        /// the provider is handed the raw taskId here.
        /// </summary>
        public void Reset(int entityViewId, int taskId, String periodStr, String dataAreaCode, DateTime queryVerDateTime, bool setCache)
        {
            //固化后处理
            this.CurTaskId = taskId == 0 && queryVerDateTime != DateTime.MinValue && String.IsNullOrEmpty(periodStr) ? -1 : taskId;
            this.CurPeriodStr = periodStr;
            this.CurDataAreaCode = dataAreaCode;
            this.CurEntityViewId = entityViewId;
            this.QueryDateTime = queryVerDateTime;
            // The provider is optional at this point. SetDataProvider copies the same context
            // later.
            if (_dataProvider != null)
            {
                _dataProvider.TaskId = taskId;
                _dataProvider.QueryVerDateTime = queryVerDateTime;
                _dataProvider.DataAreaCode = dataAreaCode;
                _dataProvider.PeriodStr = periodStr;
                _dataProvider.EntityViewId = entityViewId;
            }
            // The key is computed from the values just stored, so it reflects the new context and
            // not the old one.
            string newCacheKey = GetCacheKey();
            // Returns early when the context is unchanged, which keeps the loaded tree and its
            // root mark. On the first call _curCacheKey is null, so this test fails.
            if (newCacheKey.Equals(this._curCacheKey))
            {
                return;
            }
            if (!String.IsNullOrEmpty(this._curCacheKey))
            {
                // A previous tree that was never stored (setCache false) is discarded, so its root
                // mark is dropped. Returning to that context then refetches the roots instead of
                // reading an empty new tree.
                if (!this._cacheFinder.ContainsKey(this._curCacheKey))
                {
                    this._loadedRootFinder.Remove(this._curCacheKey);
                }
            }
            this._curCacheKey = newCacheKey;
            // TryGetValue writes straight into _curCache. When the lookup fails, the field is null
            // until the branch below replaces it. With setCache false the lookup is skipped, and a
            // fresh unregistered tree is made on each context change.
            if (!setCache || !this._cacheFinder.TryGetValue(newCacheKey, out this._curCache))
            {
                this._curCache = new CacheTree();
                this._curCache.CacheName = newCacheKey;
                // Passes two new empty dictionaries to InternalSetFinder. The lazy Cache property
                // creates trees without this call.
                this._curCache.InternalSetFinder(new Dictionary<string, CacheTreeItemBase>(), new Dictionary<string, CacheTreeItemBase>());
                if (setCache)
                {
                    // Only trees created with setCache are registered and stored, so ClearCache
                    // can later unregister them by key.
                    CacheCenter.RegCache(this._curCache);
                    this._cacheFinder.Add(newCacheKey, this._curCache);
                }
            }
            List<String> names = new List<string>();

            foreach (string item in _curCache.KeyFinder.Keys)
            {
                names.Add(item);
            }
        }

        public void SetDataProvider(IDataProvider dataProvider)
        {
            // The cast throws InvalidCastException for a provider that is not an
            // IEntityDataProvider. The copied task id is CurTaskId, which can be -1 after Reset.
            this._dataProvider = (IEntityDataProvider)dataProvider;
            this._dataProvider.TaskId = this.CurTaskId;
            this._dataProvider.QueryVerDateTime = this.QueryDateTime;
            this._dataProvider.DataAreaCode = this.CurDataAreaCode;
            this._dataProvider.PeriodStr = this.CurPeriodStr;
            this._dataProvider.EntityViewId = this.CurEntityViewId;
        }

        public List<TreeNodeDataItem> GetRootItems()
        {
            // GetChildItems(null) is the provider's request for the root level.
            if (!CacheOn)
            {
                return _dataProvider.GetChildItems(null);
            }
            // The key is recomputed from the context rather than read from _curCacheKey. After
            // Reset the two are equal.
            string cacheName = GetCacheKey();
            if (_loadedRootFinder.ContainsKey(cacheName))
            {
                List<TreeNodeDataItem> rtn = new List<TreeNodeDataItem>();
                // A root mark means the cached roots are complete, so the list is rebuilt from
                // their Tags without calling the provider.
                foreach (CacheTreeItemBase item in this.Cache.GetRootItems())
                {
                    rtn.Add(item.Tag as TreeNodeDataItem);
                }
                return rtn;
            }
            else
            {
                List<TreeNodeDataItem> childItems = _dataProvider.GetChildItems(null);
                // The mark is set before the null check, so a null provider result leaves the root
                // level recorded as loaded, and later calls return the cached, empty root list.
                this._loadedRootFinder.Add(cacheName, true);
                if (childItems == null)
                {
                    return new List<TreeNodeDataItem>();
                }
                foreach (TreeNodeDataItem item in childItems)
                {
                    // Each provider item is wrapped in an EntityTreeItem keyed by EntityKeyData.
                    // The item itself is kept as Tag, so the returned list and the cache share the
                    // same objects.
                    EntityTreeItem entityItem = new EntityTreeItem(this.Cache, item.EntityKeyData, item.RowCaption);
                    entityItem.Tag = item;
                    this.Cache.AddRootItem(entityItem);
                }
                return childItems;
            }
        }

        private string[] GetPathWithoutSelectedNode(string[] expandedKeys)
        {
            // Copies every element except the last. For example, ["a","b","c"] gives ["a","b"]. An
            // empty array would ask for a negative array size and throw.
            int pathCount = expandedKeys.Length;
            string[] expandPath = new string[pathCount - 1];
            for (int i = 0; i < pathCount - 1; i++)
            {
                expandPath[i] = expandedKeys[i];
            }
            return expandPath;
        }
        /// <summary>
        /// 重新加载当前视图缓存
        /// </summary>
        public void ReloadCurrentCache()
        {
            // Empties the current tree and drops its root mark, so the next GetRootItems call
            // fetches the roots from the provider again. Going through the Cache property creates
            // a tree first if none exists.
            Cache.ClearCache();
            _loadedRootFinder.Remove(GetCacheKey());
        }

        /// <summary>
        /// 获取节点
        /// </summary>
        /// <param name="parentEntityKey">父节点</param>
        /// <returns></returns>
        public List<TreeNodeDataItem> GetChildItems(String parentEntityKey)
        {
            // There are three cases. A cached node whose children are loaded is answered from the
            // cache. A cached node that is not loaded fetches its children and attaches them. An
            // uncached key first has its ancestor path loaded and then attaches the fetched
            // children.
            if (!CacheOn)
            {
                return _dataProvider.GetChildItems(parentEntityKey);
            }

            EntityTreeItem item = this.Cache.FindSingChildByKey(parentEntityKey) as EntityTreeItem;
            if (item != null)
            {
                if (item.ChildLoaded)
                {
                    List<TreeNodeDataItem> rtn = new List<TreeNodeDataItem>();
                    foreach (CacheTreeItemBase stItem in item.GetChildItems())
                    {
                        rtn.Add(stItem.Tag as TreeNodeDataItem);
                    }
                    return rtn;
                }
                else
                {
                    // The fetched children are attached one level below the node, and ChildLoaded
                    // is then set so the next call takes the cached branch above.
                    List<TreeNodeDataItem> childs = _dataProvider.GetChildItems(parentEntityKey);
                    foreach (TreeNodeDataItem child in childs)
                    {
                        EntityTreeItem childItem = new EntityTreeItem(this.Cache, child.EntityKeyData, child.RowCaption);
                        childItem.Tag = child;
                        item.AddChildItem(childItem);
                    }
                    item.ChildLoaded = true;
                    return childs;
                }
            }

            String[] entityPath = _dataProvider.GetPathByEntityKey(parentEntityKey);
            // Loads the path down to the key and returns the deepest node that was already cached
            // before the first uncached key. It returns null when the path is empty, when caching
            // is off, when every key is cached, or when even the first key was uncached.
            EntityTreeItem existSameEntity = this.DoLocalEntityByEntityPath(entityPath);
            List<TreeNodeDataItem> rtnItems = _dataProvider.GetChildItems(parentEntityKey);
            if (existSameEntity != null)
            {
                foreach (TreeNodeDataItem rtnItem in rtnItems)
                {
                    EntityTreeItem entityItem = new EntityTreeItem(this.Cache, rtnItem.EntityKeyData, rtnItem.RowCaption);
                    entityItem.Tag = rtnItem;
                    existSameEntity.AddChildItem(entityItem);
                }
                existSameEntity.ChildLoaded = true;
            }
            else
            {
                // With no ancestor to hang them on, the items are treated as the root level, and
                // they are added only if roots were not loaded yet. This keeps the root list from
                // being duplicated.
                string rk = GetCacheKey();
                if (!this._loadedRootFinder.ContainsKey(rk))
                {
                    this._loadedRootFinder.Add(rk, true);
                    foreach (TreeNodeDataItem rtnItem in rtnItems)
                    {
                        EntityTreeItem entityItem = new EntityTreeItem(this.Cache, rtnItem.EntityKeyData, rtnItem.RowCaption);
                        entityItem.Tag = rtnItem;
                        this.Cache.AddRootItem(entityItem);
                    }
                }
            }
            return rtnItems;
        }

        private void GetAllUnloadedParentEntityKeys(EntityTreeItem parentTreeItem, ref List<string> unloadedParentEntityKeys, ref List<EntityTreeItem> unloadedParentEntityTreeNodes)
        {
            // An unloaded start node is itself the only frontier entry. Nothing below it is
            // visited.
            if (!parentTreeItem.ChildLoaded)
            {
                unloadedParentEntityTreeNodes.Add(parentTreeItem);
                unloadedParentEntityKeys.Add(parentTreeItem.Key);
                return;
            }
            // Collects the topmost unloaded nodes under a loaded node, and descends only through
            // loaded ones. The two lists stay aligned by index. For example, A with children B
            // (loaded, with unloaded child D) and C (unloaded) yields D, then C.
            foreach (CacheTreeItemBase item in parentTreeItem.GetChildItems())
            {
                if (!(item as EntityTreeItem).ChildLoaded)
                {
                    unloadedParentEntityTreeNodes.Add(item as EntityTreeItem);
                    unloadedParentEntityKeys.Add(item.Key);
                }
                else
                {
                    GetAllUnloadedParentEntityKeys(item as EntityTreeItem, ref unloadedParentEntityKeys, ref unloadedParentEntityTreeNodes);
                }
            }
        }

        private void GetAllChildItemsInCache(EntityTreeItem parentTreeItem, ref List<TreeNodeDataItem> childs)
        {
            // Walks the cached subtree depth-first, adding each node before its descendants. For
            // example, A with children B (child D) and C gives [B, D, C]. A node is entered only
            // when Count is greater than zero.
            foreach (CacheTreeItemBase item in parentTreeItem.GetChildItems())
            {
                childs.Add((item as EntityTreeItem).Tag as TreeNodeDataItem);
                if (item.Count > 0)
                {
                    this.GetAllChildItemsInCache(item as EntityTreeItem, ref childs);
                }
            }
        }

        /// <summary>
        /// 获取所有子节点
        /// </summary>
        /// <param name="parentEntityKey">父节点</param>
        /// <returns></returns>
        public List<TreeNodeDataItem> GetAllChildItems(String parentEntityKey)
        {
            // Returns the whole subtree under the key. A loaded node fetches only its unloaded
            // frontier nodes, in one batch, and then reads the full subtree back from the cache.
            // An unloaded node fetches all descendants at once and builds them in with
            // BuildTreeAt.
            if (!CacheOn)
            {
                return _dataProvider.GetAllChildItems(parentEntityKey);
            }

            EntityTreeItem item = this.Cache.FindSingChildByKey(parentEntityKey) as EntityTreeItem;
            if (item != null)
            {
                if (item.ChildLoaded)
                {
                    List<String> unloadedParentEntityKeys = new List<string>();
                    List<EntityTreeItem> unloadedParentEntityTreeNodes = new List<EntityTreeItem>();
                    this.GetAllUnloadedParentEntityKeys(item, ref unloadedParentEntityKeys, ref unloadedParentEntityTreeNodes);
                    int i = 0;
                    if (unloadedParentEntityKeys.Count > 0)
                    {
                        // The i-th list returned must belong to the i-th key. Lists are paired
                        // with frontier nodes by position, so a different order attaches subtrees
                        // under the wrong nodes, and extra lists run past the node list.
                        foreach (List<TreeNodeDataItem> loadedItems in _dataProvider.GetAllChildItemsEx(unloadedParentEntityKeys.ToArray()))
                        {
                            this.BuildTreeAt(unloadedParentEntityTreeNodes[i++], loadedItems);
                        }
                    }
                    List<TreeNodeDataItem> rtn = new List<TreeNodeDataItem>();
                    // Reads from the cache after the batch build, so the result covers both
                    // previously cached branches and newly loaded ones.
                    this.GetAllChildItemsInCache(item, ref rtn);
                    return rtn;
                }
                else
                {
                    // The provider's flat descendant list is returned as given. BuildTreeAt places
                    // each item under the last key of its ParentsEntityKeyDataPath.
                    List<TreeNodeDataItem> childs = _dataProvider.GetAllChildItems(parentEntityKey);
                    this.BuildTreeAt(item, childs);
                    item.ChildLoaded = true;
                    return childs;
                }
            }

            // Unlike GetChildItems, there is no fallback to the root level here. Nothing is cached
            // when existSameEntity is null, and otherwise only direct children are cached.
            String[] entityPath = _dataProvider.GetPathByEntityKey(parentEntityKey);
            EntityTreeItem existSameEntity = this.DoLocalEntityByEntityPath(entityPath);

            // Direct children of the key are fetched and, when an ancestor was found, attached
            // under that ancestor node.
            List<TreeNodeDataItem> rtnItems = _dataProvider.GetChildItems(parentEntityKey);
            if (existSameEntity != null)
            {
                foreach (TreeNodeDataItem rtnItem in rtnItems)
                {
                    EntityTreeItem entityItem = new EntityTreeItem(this.Cache, rtnItem.EntityKeyData, rtnItem.RowCaption);
                    entityItem.Tag = rtnItem;
                    existSameEntity.AddChildItem(entityItem);
                }
                existSameEntity.ChildLoaded = true;
            }
            return rtnItems;
        }

        /// <summary>
        /// 获取自动展开节点
        /// </summary>
        /// <param name="expandKey">要展开的节点</param>
        /// <returns></returns>
        public void GetExpandNodes(String expandKey, out List<string> expandNodesPath)
        {
            // When the key is cached, the expand path is the cached item's
            // ParentsEntityKeyDataPath, or an empty list if the Tag is not a TreeNodeDataItem.
            // Otherwise the provider supplies the path and the nodes, and each cached, unloaded
            // node on the path gets its matching children attached.
            if (!CacheOn)
            {
                _dataProvider.GetExpandNodes(expandKey, out expandNodesPath);
                return;
            }
            List<string> pathLst = new List<string>();
            CacheTreeItemBase item = this.Cache.FindSingChildByKey(expandKey);
            if (item != null)
            {
                if (item.Tag != null && item.Tag is TreeNodeDataItem)
                {
                    // ToList copies the cached array, so the caller can change the returned list
                    // without altering the cached path.
                    pathLst = (item.Tag as TreeNodeDataItem).ParentsEntityKeyDataPath.ToList();
                }
                expandNodesPath = pathLst;
                return;
            }

            // The out path is filled by the provider. The loop that follows only adds nodes to the
            // cache and leaves the path as the provider returned it.
            List<TreeNodeDataItem> childs = _dataProvider.GetExpandNodes(expandKey, out expandNodesPath);
            foreach (string path in expandNodesPath)
            {
                EntityTreeItem parentItem = this.Cache.FindSingChildByKey(path) as EntityTreeItem;
                if (parentItem == null)
                {
                    // Stops at the first path key that is not cached, which leaves the deeper
                    // levels uncached. expandNodesPath is already set, so the caller still gets
                    // the full path.
                    return;
                }
                if (!parentItem.ChildLoaded)
                {
                    foreach (TreeNodeDataItem child in childs)
                    {
                        // A child belongs under the path key when that key is the last entry of
                        // the child's parent path, which means it is the child's direct parent.
                        if (child.ParentsEntityKeyDataPath.Last() == path)
                        {
                            EntityTreeItem childItem = new EntityTreeItem(this.Cache, child.EntityKeyData, child.RowCaption);
                            childItem.Tag = child;
                            parentItem.AddChildItem(childItem);
                        }
                    }
                    parentItem.ChildLoaded = true;
                }
            }
        }

        public List<TreeNodeDataItem> CacheTreeItemBase2TreeNodeDataItem(List<CacheTreeItemBase> items)
        {
            List<TreeNodeDataItem> rtn = new List<TreeNodeDataItem>();
            foreach (CacheTreeItemBase item in items)
            {
                // A Tag that is not a TreeNodeDataItem becomes a null entry, so the output keeps
                // the input's length and order.
                rtn.Add(item.Tag as TreeNodeDataItem);
            }
            return rtn;
        }

        /// <summary>
        /// 查询树
        /// </summary>
        /// <param name="entityKey">实体key</param>
        /// <returns></returns>
        public bool QueryItemByEntityKey(String entityKey)
        {
            // Checks the cache only and never calls the provider, so an entity that exists but is
            // not loaded yields false. The direct cast throws if the cached node is not an
            // EntityTreeItem.
            EntityTreeItem item = (EntityTreeItem)this.Cache.FindSingChildByKey(entityKey);
            if (item != null)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// 查询树,eg entityKeys为 tast,obj ,out 为 task,obj 对应的实体节点
        /// </summary>
        /// <param name="EntityKeys">实体key集</param>
        /// <returns></returns>
        public List<TreeNodeDataItem> QueryItemsByEntityKeys(String[] entityKeys)
        {
            // Collects cached items, fetches all missing keys in one provider call, then puts them
            // back at their original positions. For example, keys [a,b,c,d] with b and d uncached
            // give items [A,C] and indices [1,3]. Inserting B at 1 gives [A,B,C], and 3 is past
            // the end, so D is appended. Null or empty input returns an empty list.
            List<TreeNodeDataItem> items = new List<TreeNodeDataItem>();
            List<Int32> notFoundIndex = new List<Int32>();
            List<String> notFoundKeys = new List<String>();
            Int32 i = 0;
            if (entityKeys != null && entityKeys.Length > 0)
            {
                foreach (String entityKey in entityKeys)
                {
                    EntityTreeItem findItem = (EntityTreeItem)this.Cache.FindSingChildByKey(entityKey);
                    if (findItem != null)
                    {
                        items.Add(findItem.Tag as TreeNodeDataItem);
                    }
                    else
                    {
                        notFoundIndex.Add(i);
                        notFoundKeys.Add(entityKey);
                    }
                    i++;
                }
                if (notFoundIndex.Count > 0)
                {
                    // The provider must return the missing items in the order of notFoundKeys and
                    // at least one per key, since findItems is read by the same index j.
                    List<CaltaFen.ROL.UI.EntityTree.New.TreeNodeDataItem> findItems = this._dataProvider.QueryEntityByEntityKeys(notFoundKeys.ToArray());
                    //为了维持顺序，特殊处理
                    for (Int32 j = 0; j < notFoundIndex.Count; j++)
                    {
                        Int32 idx = notFoundIndex[j];
                        if (idx > items.Count - 1)
                        {
                            items.Add(findItems[j]);
                        }
                        else
                        {
                            items.Insert(idx, findItems[j]);
                        }
                    }
                }
            }
            return items;
        }


        /// <summary>
        /// 根据条件查询树，自动展开到基层节点
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public List<TreeNodeDataItem> QueryItemByFilter(string filter)
        {
            // Filter and formula queries always go to the provider and are never cached, whatever
            // CacheOn is.
            return this._dataProvider.QueryItemByFilter(filter);
        }


        public List<TreeNodeDataItem> QueryItemByFormula(string fml)
        {
            return this._dataProvider.QueryItemByFormula(fml);
        }

        /// <summary>
        /// 根据实体key获取实体路径
        /// </summary>
        /// <param name="loadEntity"></param>
        /// <returns></returns>
        public string[] QueryPathByEntityKey(string loadEntity)
        {
            // With caching on, an uncached key returns null and the provider is not called.
            // CheckNewParentValid relies on this null to fall back to the provider.
            if (!CacheOn)
            {
                return _dataProvider.GetPathByEntityKey(loadEntity);
            }
            EntityTreeItem treeItem = this.Cache.FindSingChildByKey(loadEntity) as EntityTreeItem;
            if (treeItem != null)
            {
                // Returns the cached model's own array, so changes made by the caller change the
                // cached path.
                return (treeItem.Tag as TreeNodeDataItem).ParentsEntityKeyDataPath;
            }
            return null;
        }

        public void LocalEntityByEntityPath(string[] entityKeys)
        {
            // Loads the path into the cache and discards the ancestor node returned by
            // DoLocalEntityByEntityPath.
            DoLocalEntityByEntityPath(entityKeys);
        }

        public List<TreeNodeDataItem> UpdateAllEntityState()
        {
            List<TreeNodeDataItem> rtn = new List<TreeNodeDataItem>();
            if (!CacheOn)
            {
                return rtn;
            }
            // Snapshots every key in the current tree. The provider's state list is paired with
            // these keys by index, and the loop stops at the shorter of the two.
            string[] entityKeys = this.Cache.KeyFinder.Keys.ToArray();
            List<StateItem> stateItems = _dataProvider.QueryEntityStateItems(entityKeys);
            for (int i = 0; i < entityKeys.Length && i < stateItems.Count; i++)
            {
                CacheTreeItemBase item = this.Cache.FindSingChildByKey(entityKeys[i]);
                if (item != null && item.Tag != null && item.Tag is TreeNodeDataItem)
                {
                    TreeNodeDataItem dataItem = (TreeNodeDataItem)item.Tag;
                    // Copies state, server flag and last time onto the cached model. When the
                    // model's Tag is an EntityData, the server and root key are copied onto it as
                    // well.
                    dataItem.State = stateItems[i].State;
                    dataItem.IsMsdSever = stateItems[i].IsMsdSever;
                    dataItem.LastMsdTime = stateItems[i].LastMsdTime;
                    if (dataItem.Tag != null && dataItem.Tag is EntityData)
                    {
                        EntityData data = dataItem.Tag as EntityData;
                        data.Server = stateItems[i].Server;
                        data.RootEntity = stateItems[i].RootKey;
                    }
                    rtn.Add(item.Tag as TreeNodeDataItem);
                }
            }
            return rtn;
        }
        /// <summary>
        /// 根据节点更新节点最新状态
        /// </summary>
        /// <param name="entityKeyString">节点</param>
        /// <param name="state">状态</param>
        /// <returns>更新成功则返回最新的状态，否则返回状态值</returns>
        public int UpdateEntityState(string entityKeyString, int state)
        {
            // An empty key returns the given state unchanged. With caching off, the provider's
            // state is returned and the argument is not used.
            if (string.IsNullOrEmpty(entityKeyString))
            {
                return state;
            }
            int newUpdateState;
            if (!CacheOn)
            {
                return _dataProvider.QueryEntityStates(new[] { entityKeyString })[0];
            }
            newUpdateState = state ;
            // With caching on, -1 asks the provider for the current state, and any other value is
            // taken as given. For example, state 2 stores and returns 2.
            if (state == -1)
            {
                newUpdateState = _dataProvider.QueryEntityStates(new[] { entityKeyString })[0];
            }
            CacheTreeItemBase item = this.Cache.FindSingChildByKey(entityKeyString);
            // A node that is not cached is left alone, and the value is returned either way.
            if (item != null)
            {
                (item.Tag as TreeNodeDataItem).State = newUpdateState;
            }
            return newUpdateState;
        }

        /// <summary>
        /// 查询节点状态
        /// </summary>
        /// <param name="entityKeys"></param>
        /// <returns></returns>
        public List<int> UpdateEntityStates(List<string> entityKeys)
        {
            // Only queries the provider. The cache is not written and CacheOn is not checked.
            return this._dataProvider.QueryEntityStates(entityKeys.ToArray());
        }


        public List<CaltaFen.ROL.UI.EntityTree.New.TreeNodeDataItem> QueryEntityStateItems(string[] entityKeys)
        {
            List<TreeNodeDataItem> rtn = new List<TreeNodeDataItem>();
            if (!CacheOn)
            {
                return rtn;
            }
            string[] entityKeys2 = this.Cache.KeyFinder.Keys.ToArray();
            List<StateItem> stateItems = _dataProvider.QueryEntityStateItems(entityKeys2);
            for (int i = 0; i < entityKeys2.Length && i < stateItems.Count; i++)
            {
                CacheTreeItemBase item = this.Cache.FindSingChildByKey(entityKeys2[i]);
            }
            return rtn;
        }


        /// <summary>
        /// 根据路径更新本地缓存
        /// </summary>
        /// <param name="entityKeys">entityKeys[0]为父EnityKey,从entityKeys[1]开始为从父节点到要加载的节点的全路径</param>
        /// <returns></returns>
        private EntityTreeItem DoLocalEntityByEntityPath(string[] entityKeys)
        {
            // Walks the keys from the top until one is not cached. It then asks the provider for
            // items along [last cached key or "ROOT", remaining keys...] and builds them into the
            // tree. For example, [a,b,c,d] with a and b cached builds from [b,c,d] and returns b.
            if (!CacheOn || entityKeys == null || entityKeys.Length == 0)
            {
                return null;
            }
            EntityTreeItem item = null;
            EntityTreeItem lastItem = null;
            for (int i = 0; i < entityKeys.Length; i++)
            {
                lastItem = item;
                string entityKey = entityKeys[i];
                item = this.Cache.FindSingChildByKey(entityKey) as EntityTreeItem;
                if (item == null)
                {
                    // The remaining keys plus one leading slot for the anchor. With four keys and
                    // i = 2, the length is 4 - 2 + 1 = 3.
                    string[] fullPath = new string[entityKeys.Length - i + 1];
                    if (lastItem == null)
                    {
                        fullPath[0] = "ROOT";
                    }
                    else
                    {
                        fullPath[0] = lastItem.Key;
                    }
                    Array.Copy(entityKeys, i, fullPath, 1, entityKeys.Length - i);
                    List<TreeNodeDataItem> items = _dataProvider.GetItemsByPath(fullPath);
                    BuildTreeByPath(lastItem, fullPath, items);
                    return lastItem;
                }
            }
            return null;
        }

        /// <summary>
        /// 根据路径构建缓存树
        /// </summary>
        /// <param name="parentTreeItem">父节点</param>
        /// <param name="entityPath">实体路径</param>
        /// <param name="childEntitys">子实体</param>
        private void BuildTreeByPath(EntityTreeItem parentTreeItem, string[] entityPath, List<TreeNodeDataItem> childEntitys)
        {
            if (childEntitys == null || childEntitys.Count == 0)
            {
                return;
            }
            // Expects the items grouped by depth, shallowest first. The first group are the
            // children of parentTreeItem, and the depth of a group is the length of its parent
            // path.
            int parentLevel = childEntitys[0].ParentsEntityKeyDataPath.Count();
            List<EntityTreeItem> allLoadedParent = new List<EntityTreeItem>();
            allLoadedParent.Add(parentTreeItem);
            int i = 0;
            for (int childIdx = 0; childIdx < childEntitys.Count; childIdx++)
            {
                TreeNodeDataItem child = childEntitys[childIdx];
                int childLevel = child.ParentsEntityKeyDataPath.Count();
                if (childLevel == parentLevel)
                {
                    EntityTreeItem itemToCache = new EntityTreeItem(this.Cache, child.EntityKeyData, child.RowCaption);
                    itemToCache.Tag = child;
                    parentTreeItem.AddChildItem(itemToCache);
                    // Within each group, the child whose key equals the next path key becomes the
                    // parent of the next deeper group. It is marked loaded because its children
                    // follow in the list.
                    if (itemToCache.Key.Equals(entityPath[i + 1]))
                    {
                        allLoadedParent.Add(itemToCache);
                        itemToCache.ChildLoaded = true;
                    }
                }
                else
                {
                    // A change in depth moves to the path node found in the previous group, so
                    // later items of the new depth attach under it.
                    parentLevel = childLevel;
                    parentTreeItem = allLoadedParent[i + 1];
                    i++;
                }
            }
        }


        private void BuildTreeAt(EntityTreeItem parentTreeItemStart, List<TreeNodeDataItem> childEntitys)
        {
            // An empty result still marks the start node as loaded, so the provider is not asked
            // again for a node with no descendants.
            if (childEntitys == null || childEntitys.Count == 0)
            {
                parentTreeItemStart.ChildLoaded = true;
                return;
            }
            Dictionary<string, EntityTreeItem> finder = new Dictionary<string, EntityTreeItem>(childEntitys.Count);
            List<EntityTreeItem> entityTreeItems = new List<EntityTreeItem>();
            // Duplicate keys in the provider list are kept once, with the first occurrence
            // winning. The finder is filled completely before any attaching, so a child listed
            // before its parent still finds it.
            foreach (TreeNodeDataItem model in childEntitys)
            {
                if (!finder.ContainsKey(model.EntityKeyData))
                {
                    EntityTreeItem item = new EntityTreeItem(this.Cache, model.EntityKeyData, model.RowCaption);
                    item.Tag = model;
                    entityTreeItems.Add(item);
                    finder.Add(model.EntityKeyData, item);
                }
            }
            Dictionary<string, EntityTreeItem> curLoadParentFinder = new Dictionary<string, EntityTreeItem>();
            if (parentTreeItemStart != null)
            {
                curLoadParentFinder.Add(parentTreeItemStart.Key, parentTreeItemStart);
            }
            foreach (EntityTreeItem item in entityTreeItems)
            {
                TreeNodeDataItem model = item.Tag as TreeNodeDataItem;
                if (model.ParentsEntityKeyDataPath != null && model.ParentsEntityKeyDataPath.Length > 0)
                {
                    string parentKey = model.ParentsEntityKeyDataPath[model.ParentsEntityKeyDataPath.Length - 1];
                    // A node whose NodesCount is 0 has no children, so it is marked loaded and
                    // never triggers a provider call.
                    if (model.NodesCount == 0)
                    {
                        item.ChildLoaded = true;
                    }
                    EntityTreeItem parent;
                    // Parents already used in this build, or the start node, are checked first. An
                    // item whose parent is in neither this map nor the batch is left unattached.
                    if (curLoadParentFinder.TryGetValue(parentKey, out parent))
                    {
                        parent.AddChildItem(item);
                        parent.ChildLoaded = true;
                        continue;
                    }

                    // Without a start node, an item whose parent is not already known is added as
                    // a root.
                    if (parentTreeItemStart == null)
                    {
                        this.Cache.AddRootItem(item);
                        curLoadParentFinder.Add(parentKey, parent);
                    }
                    else if (finder.TryGetValue(parentKey, out parent))
                    {
                        parent.AddChildItem(item);
                        parent.ChildLoaded = true;
                        curLoadParentFinder.Add(parentKey, parent);
                    }

                }
                else
                {
                    // An item with no parent path is a root.
                    this.Cache.AddRootItem(item);
                }
            }
            if (parentTreeItemStart != null)
            {
                parentTreeItemStart.ChildLoaded = true;
            }
        }

        public void ClearCache()
        {
            // Unregisters and forgets every stored tree and resets the current key, tree and
            // version date. The context properties are kept, so the next Cache access builds a new
            // tree from them. Clearing the date changes that key, because the date part is then
            // left out.
            foreach (String cacheName in this._cacheFinder.Keys)
            {
                CacheCenter.UnRegCache(cacheName);
            }
            this._cacheFinder.Clear();
            this._curCache = null;
            this._loadedRootFinder.Clear();
            this._queryDateTime = DateTime.MinValue;
            this._curCacheKey = null;
        }



        public void ClearCache(string entityViewId)
        {

            // ToList takes a copy of the keys, because removing entries from the dictionary while
            // enumerating it directly would throw InvalidOperationException.
            foreach (String cacheName in this._cacheFinder.Keys.ToList())
            {
                // Matches keys whose text ends with entityViewId, the last field of
                // CacheKeyFormat.
                if (this.HasEntityViewId(cacheName, entityViewId))
                {
                    CacheCenter.UnRegCache(cacheName);
                    this._cacheFinder.Remove(cacheName);
                    // When the matched tree is the current one, the current tree and key are
                    // reset. The next access rebuilds from the current context.
                    if (this._curCache != null && cacheName.Equals(this._curCache.CacheName))
                    {
                        this._curCache = null;
                        this._queryDateTime = DateTime.MinValue;
                        this._curCacheKey = null;
                    }
                    // The root mark is dropped so that a rebuilt tree for this key fetches its
                    // roots again.
                    this._loadedRootFinder.Remove(cacheName);
                }
            }
        }


        private CacheTree Cache
        {
            // Creates a tree lazily under the current key and stores and registers it, without the
            // InternalSetFinder call that Reset makes. The Add throws if a tree under that key is
            // already stored.
            get
            {
                if (this._curCache != null)
                {
                    return _curCache;
                }
                this._curCache = new CacheTree();
                this._curCache.CacheName = GetCacheKey();
                this._cacheFinder.Add(this._curCache.CacheName, this._curCache);
                CacheCenter.RegCache(this._curCache);
                return _curCache;
            }
        }

        private String GetCacheKey()
        {
            // The middle field is the period followed by the short date text, and either part can
            // be empty. For example, an empty period and no date give "Entity5--A-3".
            // ToShortDateString follows the current culture, so the key text depends on it.
            string rtn = "";
            if (!string.IsNullOrEmpty(CurPeriodStr))
            {
                rtn += CurPeriodStr;
            }
            if (QueryDateTime > DateTime.MinValue)
            {
                rtn += QueryDateTime.ToShortDateString();
            }
            return String.Format(CacheKeyFormat, CurTaskId, rtn, CurDataAreaCode, CurEntityViewId);
        }

        private bool HasEntityViewId(String cacheKey, String entityViewId)
        {
            // A plain suffix match on the key text.
            return cacheKey.EndsWith(entityViewId);
        }


        public TreeNodeDataItem InserChildItem(string parentEntityKey, string caption, string entityKey, string bblx)
        {
            // With caching off, nothing is inserted and null is returned. An empty parentEntityKey
            // inserts a root. Otherwise the parent's path is loaded when it is not cached, and
            // CacheLoadException is thrown if the parent is still missing.
            if (!CacheOn)
            {
                return null;
            }
            CacheTreeItemBase parent = this.Cache.FindSingChildByKey(parentEntityKey);
            if (!string.IsNullOrEmpty(parentEntityKey) && parent == null)
            {
                string[] path = _dataProvider.GetPathByEntityKey(parentEntityKey);
                this.LocalEntityByEntityPath(path);
                parent = this.Cache.FindSingChildByKey(parentEntityKey);
                if (parent == null)
                {
                    throw new CacheLoadException("缓存加载错误，EntityKey为" + parentEntityKey + "的父节点不存在");
                }
            }
            TreeNodeDataItem parentModel = string.IsNullOrEmpty(parentEntityKey) ? null : parent.Tag as TreeNodeDataItem;
            // The provider's model is used when it already knows the key. Otherwise a model is
            // built from the arguments.
            List<TreeNodeDataItem> childItems = _dataProvider.QueryEntityByEntityKeys(new[] { entityKey });

            TreeNodeDataItem childModel = null;
            if (childItems.Count > 0)
            {
                childModel = childItems[0];
            }
            // A key that the provider does not return yet gets a new model built here.
            if (childModel == null)
            {
                childModel = new TreeNodeDataItem();
                // The type code gets a "BBLX_" prefix unless it already starts with "BBLX". For
                // example, "X" becomes "BBLX_X".
                childModel.EntityCss = bblx.StartsWith("BBLX") ? bblx : "BBLX_" + bblx;
                childModel.EntityKeyData = entityKey;
                childModel.Level = parentModel == null ? 0 : parentModel.Level + 1;
                childModel.NodesCount = 0;

                // The child's path is the parent's path plus the parent key. For example, parent b
                // with path [a] gives [a,b], and the level is the parent's level plus 1.
                String[] parentPath = new string[parentModel == null ? 0 : parentModel.ParentsEntityKeyDataPath.Length + 1];
                if (parentModel != null)
                {
                    parentModel.ParentsEntityKeyDataPath.CopyTo(parentPath, 0);
                    parentPath[parentPath.Length - 1] = parentEntityKey;
                }
                childModel.ParentsEntityKeyDataPath = parentPath;
                childModel.RowCaption = caption;
                childModel.State = 0;
                if (parentModel != null)
                {
                    // String.Replace swaps every occurrence of the parent key in the parent's row
                    // key for the new key. A new root uses the first cached root's row key the
                    // same way.
                    childModel.RowKeyData = parentModel.RowKeyData.Replace(parentEntityKey, entityKey);
                }
                else
                {
                    List<CacheTreeItemBase> roots = this.Cache.GetRootItems();
                    if (roots.Count > 0)
                    {
                        childModel.RowKeyData = (roots[0].Tag as TreeNodeDataItem).RowKeyData.Replace((roots[0].Tag as TreeNodeDataItem).EntityKeyData, entityKey);
                    }
                }
            }
            if (parentModel != null)
            {
                parent.AddChildItem(new EntityTreeItem(this.Cache, childModel.EntityKeyData, childModel.RowCaption) { Tag = childModel });
            }
            else
            {
                EntityTreeItem il = new EntityTreeItem(this.Cache, childModel.EntityKeyData, childModel.RowCaption);
                il.Tag = childModel;
                this.Cache.AddRootItem(il);
            }

            return childModel;
        }

        public TreeNodeDataItem UpdateChildItem(string oldEntityKey, string newParentEntityKey, string newCaption, string newEntityKey, string newBblx)
        {
            // With caching off, nothing is changed and null is returned. The node is loaded
            // through its path when not cached, and CacheLoadException is thrown if it is still
            // missing.
            if (!CacheOn)
            {
                return null;
            }
            CacheTreeItemBase item = this.Cache.FindSingChildByKey(oldEntityKey);
            if (item == null)
            {
                string[] path = _dataProvider.GetPathByEntityKey(oldEntityKey);
                this.LocalEntityByEntityPath(path);
                item = this.Cache.FindSingChildByKey(oldEntityKey);
                if (item == null)
                {
                    throw new CacheLoadException("缓存加载错误，EntityKey为" + oldEntityKey + "的节点不存在");
                }
            }
            TreeNodeDataItem model = item.Tag as TreeNodeDataItem;
            model.RowCaption = newCaption;
            model.EntityCss = newBblx.StartsWith("BBLX") ? newBblx : "BBLX_" + newBblx;
            if (!oldEntityKey.Equals(newEntityKey))
            {
                // For a key change, the row key text is rewritten, and every descendant's path has
                // the old key replaced at the matching depth.
                model.RowKeyData = model.RowKeyData.Replace(oldEntityKey, newEntityKey);
                this.UpdateChildItemParentPath(item, 0, newEntityKey);
            }
            // A move is needed when a root gets a non-empty new parent, or when a non-root's
            // direct parent, the last entry of its path, differs from newParentEntityKey.
            if ((model.ParentsEntityKeyDataPath == null || model.ParentsEntityKeyDataPath.Length == 0) && !String.IsNullOrEmpty(newParentEntityKey)
                || (model.ParentsEntityKeyDataPath != null && model.ParentsEntityKeyDataPath.Length > 0
                && !model.ParentsEntityKeyDataPath[model.ParentsEntityKeyDataPath.Length - 1].Equals(newParentEntityKey)))
            {
                // When the node was a root, its path is empty and it is removed from the roots.
                if (model.ParentsEntityKeyDataPath == null || model.ParentsEntityKeyDataPath.Length == 0)
                {
                    this.Cache.RemoveItem(item);
                }
                else
                {
                string oldParentEntityKey = model.ParentsEntityKeyDataPath[model.ParentsEntityKeyDataPath.Length - 1];
                CacheTreeItemBase oldParent = this.Cache.FindSingChildByKey(oldParentEntityKey);
                if (oldParent == null)
                {
                    throw new CacheLoadException("缓存加载异常，EntityKey为" + oldParentEntityKey + "的父节点找不到");
                }
                // The node is detached from its old parent, whose NodesCount is then reduced by
                // one. A missing old parent throws CacheLoadException.
                oldParent.RemoveItem(item);
                (oldParent.Tag as TreeNodeDataItem).NodesCount -= 1;
                }

                // The new parent is loaded through its path when not cached, and
                // CacheLoadException is thrown if it is still missing.
                CacheTreeItemBase newParent = this.Cache.FindSingChildByKey(newParentEntityKey);
                if (newParent == null)
                {
                    String[] paths = _dataProvider.GetPathByEntityKey(newParentEntityKey);
                    this.LocalEntityByEntityPath(paths);
                    newParent = this.Cache.FindSingChildByKey(newParentEntityKey);
                    if (newParent == null)
                    {
                        throw new CacheLoadException("缓存加载异常，EntityKey为" + newParentEntityKey + "的父节点找不到");
                    }
                }
                newParent.AddChildItem(item);

                // Despite the variable's name, this is the new parent's model. The moved node's
                // path becomes that model's path plus its key. For example, a new parent p with
                // path [r] gives [r,p].
                TreeNodeDataItem childModel = newParent.Tag as TreeNodeDataItem;
                string[] parentPath = new string[childModel.ParentsEntityKeyDataPath.Length + 1];
                childModel.ParentsEntityKeyDataPath.CopyTo(parentPath, 0);
                parentPath[parentPath.Length - 1] = newParentEntityKey;
                model.ParentsEntityKeyDataPath = parentPath;
                // The moved node's descendants are then rebuilt from that new path.
                this.UpdateChildItemParentPath(item, model.ParentsEntityKeyDataPath);
            }
            return model;
        }

        private void UpdateChildItemParentPath(CacheTreeItemBase cacheItem, string[] newParentPath)
        {
            // Each child's path becomes the new path plus the child's old last entry, which is the
            // moved node's key. For example, a node now at [r,p] with child path [x,k] gives
            // [r,p,k].
            List<CacheTreeItemBase> childItems = cacheItem.GetChildItems();
            foreach (CacheTreeItemBase childItem in childItems)
            {
                TreeNodeDataItem childModel = childItem.Tag as TreeNodeDataItem;
                string[] childPath = new string[newParentPath.Length + 1];
                newParentPath.CopyTo(childPath, 0);
                childPath[childPath.Length - 1] = childModel.ParentsEntityKeyDataPath[childModel.ParentsEntityKeyDataPath.Length - 1];
                childModel.ParentsEntityKeyDataPath = childPath;
                this.UpdateChildItemParentPath(childItem, childPath);
            }
        }

        private void UpdateChildItemParentPath(CacheTreeItemBase cacheItem, int idx, string newEntityKey)
        {
            // Writes the new key at position length-1-idx, so direct children change their last
            // entry and grandchildren the second-to-last. For example, for key k renamed to k',
            // child [r,k] becomes [r,k'] and grandchild [r,k,c] becomes [r,k',c].
            List<CacheTreeItemBase> childItems = cacheItem.GetChildItems();
            foreach (CacheTreeItemBase childItem in childItems)
            {
                TreeNodeDataItem childModel = childItem.Tag as TreeNodeDataItem;
                childModel.ParentsEntityKeyDataPath[childModel.ParentsEntityKeyDataPath.Length - 1 - idx] = newEntityKey;
                this.UpdateChildItemParentPath(childItem, idx + 1, newEntityKey);
            }
        }

        /// <summary>
        /// 新的父实体不能是实体自己，也不能在实体的下级中；合法返回空串，否则返回原因
        /// </summary>
        public string CheckNewParentValid(string entityKey, string newParentKey)
        {
            // An empty new parent is valid. The entity cannot be its own parent.
            if (string.IsNullOrEmpty(newParentKey))
            {
                return string.Empty;
            }
            if (newParentKey.Equals(entityKey))
            {
                return "实体" + entityKey + "不能作为自己的父节点";
            }
            // The path comes from the cache first and from the provider when the cache returns
            // null. When the entity appears among the new parent's ancestors, the move would
            // create a cycle. For example, entity a with a new parent at [r,a,b] is rejected.
            string[] parentPath = this.QueryPathByEntityKey(newParentKey) ?? _dataProvider.GetPathByEntityKey(newParentKey);
            if (parentPath != null && Array.IndexOf(parentPath, entityKey) >= 0)
            {
                return "实体" + newParentKey + "是实体" + entityKey + "的下级，不能作为它的父节点";
            }
            return string.Empty;
        }

        public void DeleteChildItem(String entityKey, EntityDeleteType delType)
        {
            // Unlike the other write methods, this one does not check CacheOn. The node is loaded
            // through its path when missing, and CacheLoadException is thrown if it is still
            // missing.
            CacheTreeItemBase item = this.Cache.FindSingChildByKey(entityKey);
            if (item == null)
            {
                String[] paths = _dataProvider.GetPathByEntityKey(entityKey);
                this.LocalEntityByEntityPath(paths);
                item = this.Cache.FindSingChildByKey(entityKey);
                if (item == null)
                {
                    throw new CacheLoadException("缓存加载异常，EntityKey为" + entityKey + "的节点找不到");
                }
            }
            if (string.IsNullOrEmpty(item.ParentKey))
            {
                switch (delType)
                {
                    // Only the node is removed, and its children become roots. Each subtree's
                    // paths lose one leading entry, so a child [k] becomes [] and a grandchild
                    // [k,c] becomes [c].
                    case EntityDeleteType.ed_OnlySelf:
                        this.Cache.RemoveItem(item);
                        foreach (CacheTreeItemBase child in item.GetChildItems())
                        {
                            this.Cache.AddRootItem(child);
                            this.UpdateChildItemParentPath(child, 1);
                        }
                        break;
                    // The node is removed together with its whole subtree.
                    case EntityDeleteType.ed_SelfAllChild:
                        this.Cache.RemoveItem(item);
                        break;
                    // The node and its direct children are removed. Grandchildren become roots,
                    // with two leading path entries dropped from each subtree.
                    case EntityDeleteType.ed_SelfDirectChild:
                        this.Cache.RemoveItem(item);
                        foreach (CacheTreeItemBase child in item.GetChildItems())
                        {
                            foreach (CacheTreeItemBase directChild in child.GetChildItems())
                            {
                                this.Cache.AddRootItem(directChild);
                                this.UpdateChildItemParentPath(directChild, 2);
                            }
                        }
                        break;
                    default: break;
                }
            }
            else
            {
                CacheTreeItemBase parent = this.Cache.FindSingChildByKey(item.ParentKey);
                string[] parentsPath = (parent.Tag as TreeNodeDataItem).ParentsEntityKeyDataPath;
                // parentLevel equals the deleted node's path length. For example, a parent with
                // path [r] gives 2, the deleted node's path being [r,p].
                int parentLevel = (parentsPath == null ? 0 : parentsPath.Length) + 1;
                switch (delType)
                {
                    case EntityDeleteType.ed_OnlySelf:
                        parent.RemoveItem(item);
                        foreach (CacheTreeItemBase child in item.GetChildItems())
                        {
                            // Promoted children are added as roots, not under the parent. Trimming
                            // parentLevel+1 entries empties their paths: a child [r,p,k] with 3
                            // removed becomes [].
                            this.Cache.AddRootItem(child);
                            this.UpdateChildItemParentPath(child, parentLevel + 1);
                        }
                        break;
                    case EntityDeleteType.ed_SelfAllChild:
                        parent.RemoveItem(item);
                        break;
                    case EntityDeleteType.ed_SelfDirectChild:
                        parent.RemoveItem(item);
                        foreach (CacheTreeItemBase child in item.GetChildItems())
                        {
                            foreach (CacheTreeItemBase directChild in child.GetChildItems())
                            {
                                // Grandchildren are promoted to roots, and parentLevel+2 leading
                                // entries are trimmed from every path in their subtrees.
                                this.Cache.AddRootItem(directChild);
                                this.UpdateChildItemParentPath(directChild, parentLevel + 2);
                            }
                        }
                        break;
                    default: break;
                }
            }
        }

        private void UpdateChildItemParentPath(CacheTreeItemBase cacheItem, int delCount)
        {
            TreeNodeDataItem model = cacheItem.Tag as TreeNodeDataItem;
            // Drops the first delCount entries from this node's path and from every descendant's
            // path. A path that is no longer than delCount becomes empty. For example, delCount 3
            // turns [r,p,k,c] into [c].
            if (model.ParentsEntityKeyDataPath != null && model.ParentsEntityKeyDataPath.Length > delCount)
            {
                string[] parentKeys = new string[model.ParentsEntityKeyDataPath.Length - delCount];
                Array.Copy(model.ParentsEntityKeyDataPath, delCount, parentKeys, 0, parentKeys.Length);
                model.ParentsEntityKeyDataPath = parentKeys;
            }
            else
            {
                model.ParentsEntityKeyDataPath = new string[0];
            }
            foreach (CacheTreeItemBase child in cacheItem.GetChildItems())
            {
                this.UpdateChildItemParentPath(child, delCount);
            }
        }
    }
}
