/*
 * Base class for one category of authorizable resources; subclasses supply the resource tree and a
 * ControlStringDAO. Permission queries are answered by a fixed chain: priority policies, then the
 * actor's own control string, then strings on the resource's groups level by level, then derive
 * definitions into parent categories, and finally standby policies. The class also keeps optional
 * caches for control strings, group links and condition matches. The store, manager and judger are
 * created lazily. Resource change events are relayed to registered listeners, and the caches join
 * those listeners themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.miletra.authority.control;

namespace com.miletra.authority.resources
{
    /// <summary>
    /// 一类可授权的资源：子类给出资源树（根项、下级项、资源组及其上级）与控制串的存取。
    /// 判断权限时先问优先策略（按加入顺序，第一个不为 null 的结果为准），
    /// 再取参与者对资源本身的控制串，没有设置时沿资源所属的组、组的上级组逐层向上找，
    /// 仍没有时按登记的派生定义取父资源上映射操作的权限。
    /// </summary>
    public abstract class ResourceCategory
    {
        /// <summary>
        /// Shared zero-length array that subclasses can return when there are no items, so no new
        /// array is allocated each time.
        /// </summary>
        public static readonly IResItem[] EmptyResItems = new IResItem[0];

        /// <summary>
        /// Set by subclasses; a null title makes ToString fall back to the code.
        /// </summary>
        protected string title;
        protected string businessGroup;
        protected OperationSet operationSet;
        protected bool enableChildrenOperations;

        private readonly string _code;
        /// <summary>
        /// Priority policies are asked before any control string, and standby policies after every
        /// other source. Both keep insertion order, and the first non-null answer wins.
        /// </summary>
        private readonly List<ResourceCategoryPolicy> _priorityPolicies = new List<ResourceCategoryPolicy>();
        private readonly List<ResourceCategoryPolicy> _standbyPolicies = new List<ResourceCategoryPolicy>();
        private ResourceLinksCache _linksCache;
        /// <summary>
        /// Keyed by the actor key, a control-character separator and the invariant-culture text of
        /// the item key. A null value is stored too, recording that no string exists.
        /// </summary>
        private readonly Dictionary<string, string> _controlStringCache = new Dictionary<string, string>();
        /// <summary>
        /// Written under the cache lock but read without it in GetControlString.
        /// </summary>
        private bool _enableControlStringCache;
        private ControlStringDAO _dao;
        /// <summary>
        /// This list also serves as the lock that guards creation of the links cache.
        /// </summary>
        private readonly List<ResourceChangeListener> _listeners = new List<ResourceChangeListener>();
        private readonly List<ResourceCategoryDerive> _derives = new List<ResourceCategoryDerive>();
        private ControlStringManager _controlStringManager;
        private IResourceLinksCacheConditonal _conditionalCache;
        private AuthorityJudger _resourceJudger;

        protected ResourceCategory(string code, ResourceKeyType keyType)
        {
            _code = code;
            KeyType = keyType;
        }

        /// <summary>判断本类别资源权限的判断器</summary>
        public AuthorityJudger ResourceJudger
        {
            get { return _resourceJudger ?? (_resourceJudger = new AuthorityJudger(this)); }
        }

        /// <summary>类别代码</summary>
        public string Code
        {
            get { return _code; }
        }

        public ResourceKeyType KeyType { get; private set; }

        public string Title
        {
            get { return title; }
        }

        /// <summary>所属的业务分组</summary>
        public string BusinessGroup
        {
            get { return businessGroup; }
        }

        /// <summary>排列顺序</summary>
        public string ListOrder { get; set; }

        public OperationSet OperationSet
        {
            get { return operationSet; }
        }

        /// <summary>资源组上的设置是否也作用于组内资源</summary>
        public bool EnableChildrenOperations
        {
            get { return enableChildrenOperations; }
        }

        /// <summary>缓存资源与组的关系</summary>
        public bool EnableLinksCache { get; set; }

        /// <summary>允许条件资源组</summary>
        public bool EnableConditionGroup { get; set; }

        /// <summary>加入优先策略</summary>
        /// <summary>登记监听本类别资源变化的程序</summary>
        public void addResourceChangeListener(ResourceChangeListener listener)
        {
            lock (_listeners)
            {
                // Registering the same listener twice has no effect, so each listener is notified
                // once per event.
                if (!_listeners.Contains(listener))
                    _listeners.Add(listener);
            }
        }

        /// <summary>
        /// Notifications iterate a copy taken under the lock. Listeners therefore run without the
        /// lock held, and a listener added during a notification does not disturb the loop.
        /// </summary>
        private ResourceChangeListener[] Listeners()
        {
            lock (_listeners)
            {
                return _listeners.ToArray();
            }
        }

        protected void notifyResourceCreated(IResItem resItem, bool isGroup)
        {
            foreach (ResourceChangeListener listener in Listeners())
                listener.resourceCreated(resItem, isGroup);
        }

        protected void notifyResourceModified(IResItem resItem, bool isGroup)
        {
            foreach (ResourceChangeListener listener in Listeners())
                listener.resourceModified(resItem, isGroup);
        }

        protected void notifyResourceDeleted(object resItemKey, bool isGroup)
        {
            foreach (ResourceChangeListener listener in Listeners())
                listener.resourceDeleted(resItemKey, isGroup);
        }

        /// <summary>
        /// Not locked and not deduplicated. Later policies are asked only when every earlier one
        /// returns null.
        /// </summary>
        public void addPriorityPolicy(ResourceCategoryPolicy policy)
        {
            _priorityPolicies.Add(policy);
        }

        /// <summary>优先策略的个数</summary>
        public int PriorityPolicySize
        {
            get { return _priorityPolicies.Count; }
        }

        public ResourceCategoryPolicy getPriorityPolicy(int index)
        {
            return _priorityPolicies[index];
        }

        /// <summary>加入后备策略：资源、所属组与派生都没有设置时，依次问后备策略</summary>
        public void addStandbyPolicy(ResourceCategoryPolicy policy)
        {
            _standbyPolicies.Add(policy);
        }

        /// <summary>外部（如定义的维护）告知：资源或资源组已删除</summary>
        public void resourceDeleted(object resItemKey, bool isGroup)
        {
            // Relays the event to every registered listener, which include the caches this class
            // registered.
            notifyResourceDeleted(resItemKey, isGroup);
        }

        /// <summary>外部告知：资源加入了资源组</summary>
        public void resourceLinkCreated(object resourceKey, object resGroupKey)
        {
            foreach (ResourceChangeListener listener in Listeners())
                listener.resourceLinkCreated(resourceKey, resGroupKey);
        }

        /// <summary>外部告知：资源离开了资源组</summary>
        public void resourceLinkDeleted(object resourceKey, object resGroupKey)
        {
            foreach (ResourceChangeListener listener in Listeners())
                listener.resourceLinkDeleted(resourceKey, resGroupKey);
        }

        /// <summary>
        /// 资源与组的关系的缓存（EnableLinksCache 时有，第一次用到时建立并监听本类别的变化），否则为 null。
        /// </summary>
        protected ResourceLinksCache linksCache
        {
            get
            {
                // When links caching is off this returns null and creates nothing, so callers must
                // handle null.
                if (!EnableLinksCache)
                    return null;
                lock (_listeners)
                {
                    // Built once under the lock and added to the listener list directly, since the
                    // lock is already held. From then on it receives every change notification.
                    if (_linksCache == null)
                    {
                        _linksCache = new ResourceLinksCache();
                        _listeners.Add(_linksCache);
                    }
                    return _linksCache;
                }
            }
        }

        public bool removePriorityPolicy(ResourceCategoryPolicy policy)
        {
            return _priorityPolicies.Remove(policy);
        }

        /// <summary>是否缓存控制串；关闭时清空缓存</summary>
        public void setEnableControlStringCache(bool enable)
        {
            // The flag and the cache change together under the lock. Turning caching off also
            // drops every stored string, so turning it back on starts from an empty cache.
            lock (_controlStringCache)
            {
                _enableControlStringCache = enable;
                if (!enable)
                    _controlStringCache.Clear();
            }
        }

        public abstract IResource getResource(int operatorKey, object resourceKey);

        public abstract IResourceGroup getResourceGroup(int operatorKey, object resGroupKey);

        public abstract IResItem[] getRootItems(int operatorKey);

        public abstract IResItem[] getChildItems(int operatorKey, object resItemKey);

        public abstract bool isResGroupKey(object resItemKey);

        /// <summary>把资源项（资源或组）所包含的资源主键加入 resourcesKey</summary>
        public abstract void getIncludingResourceKeys(IList resItemKeys, IList resourcesKey);

        /// <summary>把资源所属的组的主键加入 resourceGroupsKey</summary>
        public abstract void getResourceLinkGroupsKey(object resourceKey, IList resourceGroupsKey);

        /// <summary>把各组的上级组主键加入 parentGroupsKey</summary>
        public abstract void getGroupsParentKey(IList resourceGroupsKey, IList parentGroupsKey);

        /// <summary>
        /// Called from the ControlStringDAO property on first use; the result is kept for the life
        /// of the category.
        /// </summary>
        public abstract ControlStringDAO createControlStringDAO();

        /// <summary>本类别的控制串存储（第一次用到时创建）</summary>
        internal ControlStringDAO ControlStringDAO
        {
            get
            {
                if (_dao == null)
                    _dao = createControlStringDAO();
                return _dao;
            }
        }

        /// <summary>读取控制串所用的加载器；默认即控制串存储，子类可换上合并其他来源的加载器</summary>
        public virtual ControlStringLoader ControlStringLoader
        {
            // GetControlString reads through this property, so an override changes what permission
            // checks see. ControlStringManager still writes to ControlStringDAO.
            get { return ControlStringDAO; }
        }

        /// <summary>控制串的维护</summary>
        public ControlStringManager ControlStringManager
        {
            get
            {
                if (_controlStringManager == null)
                    _controlStringManager = new ControlStringManager(this);
                return _controlStringManager;
            }
        }

        /// <summary>登记权限派生定义：本类别（子类别）的资源可从父类别的资源得到权限</summary>
        public void addAuthorityDeriveDefinition(ResourceCategoryDerive derive)
        {
            // Guarded by the same lock GetControlData takes when copying the list, so a definition
            // can be added while checks are running.
            lock (_derives)
            {
                _derives.Add(derive);
            }
        }

        /// <summary>资源是否属于条件组；没有条件组的类别总为 false</summary>
        public virtual bool isMatching(object resourceKey, object conditionGroupKey)
        {
            return false;
        }

        /// <summary>把条件组下的资源键加入 resourcesKey；没有条件组的类别不加入任何键</summary>
        public virtual void getMatchingResources(object conditionGroupKey, IList resourcesKey)
        {
        }

        /// <summary>把资源所属的条件组键加入 conditionGroupsKey；没有条件组的类别不加入任何键</summary>
        public virtual void getMatchingConditionGroups(object resourceKey, IList conditionGroupsKey)
        {
        }

        /// <summary>新建条件组匹配关系的缓存，默认缓存本类别自身的匹配结果</summary>
        protected virtual IResourceLinksCacheConditonal GetNewResourceLinksCacheConditonal()
        {
            return new ResourceLinksCacheConditonal(this);
        }

        /// <summary>条件组匹配关系的缓存（第一次用到时创建，并监听本类别资源的变化）</summary>
        protected IResourceLinksCacheConditonal conditionalCache
        {
            get
            {
                if (_conditionalCache == null)
                {
                    // The cache is registered as a listener before it is stored, so the stored
                    // instance already receives change events.
                    IResourceLinksCacheConditonal cache = GetNewResourceLinksCacheConditonal();
                    addResourceChangeListener(cache);
                    _conditionalCache = cache;
                }
                return _conditionalCache;
            }
        }

        /// <summary>把操作者可见的所有资源（根项所包含的资源）的键加入 resources</summary>
        public virtual void GetAllResources(int operatorKey, HashSet<object> resources)
        {
            // Root keys are expanded through getIncludingResourceKeys, and the HashSet merges keys
            // reached from several roots.
            IList rootKeys = new ArrayList();
            foreach (IResItem item in getRootItems(operatorKey))
                rootKeys.Add(item.ResKey);
            IList keys = new ArrayList();
            getIncludingResourceKeys(rootKeys, keys);
            foreach (object key in keys)
                resources.Add(key);
        }

        /// <summary>本类别资源的个数</summary>
        public virtual int GetAllResourceCount()
        {
            HashSet<object> resources = new HashSet<object>();
            // Counts with operator key 0, so the total is whatever getRootItems and
            // getIncludingResourceKeys yield for that key.
            GetAllResources(0, resources);
            return resources.Count;
        }

        /// <summary>本类别的所有资源组：从根项起逐层取下级项中的组</summary>
        public virtual IResourceGroup[] getAllGroups()
        {
            List<IResourceGroup> groups = new List<IResourceGroup>();
            HashSet<object> visited = new HashSet<object>();
            Queue<IResItem> pending = new Queue<IResItem>(getRootItems(0));
            while (pending.Count > 0)
            {
                IResItem item = pending.Dequeue();
                // Plain resources are dropped without looking at their children. A group key seen
                // before is skipped, so shared or cyclic subgroups are visited once.
                if (!isResGroupKey(item.ResKey) || !visited.Add(item.ResKey))
                    continue;
                // An item that already is an IResourceGroup is used as it is; otherwise the group
                // is loaded. A null result is left out, but its children are still queued.
                IResourceGroup group = item as IResourceGroup ?? getResourceGroup(0, item.ResKey);
                if (group != null)
                    groups.Add(group);
                foreach (IResItem child in getChildItems(0, item.ResKey))
                    pending.Enqueue(child);
            }
            return groups.ToArray();
        }

        /// <summary>
        /// 参与者对资源的某个操作的控制数据；没有任何设置时返回无设置的 ControlData。
        /// </summary>
        public ControlData GetControlData(int actorKey, object resourceKey, int operationId)
        {
            foreach (ResourceCategoryPolicy policy in _priorityPolicies)
            {
                // A non-null result ends the search at once, even one with no flags set.
                ControlData data = policy.GetControlData(actorKey, resourceKey, operationId);
                if (data != null)
                    return data;
            }

            // A string on the resource itself takes precedence over anything set on its groups.
            ControlData own = FindControlData(actorKey, resourceKey, operationId);
            if (own != null)
                return own;

            // Walks the groups level by level. Example: for resource R in groups G1 and G2, with
            // G1 under P, G1 and then G2 are checked. Only if neither has a setting are the
            // parents of [G1, G2], here [P], checked next. The visited set stops loops, and null
            // keys are skipped.
            HashSet<object> visited = new HashSet<object>();
            IList groups = new ArrayList();
            getResourceLinkGroupsKey(resourceKey, groups);
            while (groups.Count > 0)
            {
                IList next = new ArrayList();
                foreach (object group in groups)
                {
                    if (group == null || !visited.Add(group))
                        continue;
                    ControlData data = FindControlData(actorKey, group, operationId);
                    if (data != null)
                        return data;
                    next.Add(group);
                }
                IList parents = new ArrayList();
                // Parents are looked up only for groups not seen before. When no new group
                // remains, the list becomes empty and the walk ends.
                if (next.Count > 0)
                    getGroupsParentKey(next, parents);
                groups = parents;
            }

            // The list is copied under the lock, so parent categories, which may run their own
            // derive lookups, are consulted without holding it.
            ResourceCategoryDerive[] derives;
            lock (_derives)
            {
                derives = _derives.ToArray();
            }
            foreach (ResourceCategoryDerive derive in derives)
            {
                Operation parentOperation = derive.getParentOperation(operationId);
                if (parentOperation == null)
                    continue;
                foreach (object parentResource in derive.getParentResource(resourceKey))
                {
                    ControlData data = derive.ParentCategory.GetControlData(actorKey, parentResource, parentOperation.Index);
                    // Packing the flags and reading the bits back tests whether any of the four
                    // flags is set. An all-false answer counts as no setting, and the next parent
                    // resource is tried. Example: an empty ControlData packs to '0', giving 0.
                    if (ControlDataPacking.getBits(ControlDataPacking.getPackedData(data)) != 0)
                        return data;
                }
            }
            // Standby policies are reached only when the priority policies, own and group strings
            // and derives gave nothing.
            foreach (ResourceCategoryPolicy policy in _standbyPolicies)
            {
                ControlData data = policy.GetControlData(actorKey, resourceKey, operationId);
                if (data != null)
                    return data;
            }
            // All four flags are false, so isAllowAct and isAllowGrant both return false; callers
            // never receive null from this method.
            return new ControlData();
        }

        private ControlData FindControlData(int actorKey, object resItemKey, int operationId)
        {
            string controlString = GetControlString(actorKey, resItemKey);
            // No string, or a string too short for this operation, means no setting at this level.
            // Example: for "55", operation 3 returns null.
            if (controlString == null || operationId < 0 || operationId >= controlString.Length)
                return null;
            // A '0' character, or any non-hex character, carries no flags and likewise returns
            // null, so the search continues. Any set bit, even a refusal alone, stops the search
            // here.
            if (ControlDataPacking.getBits(controlString[operationId]) == 0)
                return null;
            return new ControlData(controlString[operationId]);
        }

        /// <summary>去掉缓存的参与者对资源的控制串</summary>
        internal void clearControlStringCache(int actorKey, object resItemKey)
        {
            // The key must be built exactly as in GetControlString; otherwise the entry would not
            // be found and a stale string would stay cached.
            string key = actorKey + "\u0001" + Convert.ToString(resItemKey, System.Globalization.CultureInfo.InvariantCulture);
            lock (_controlStringCache)
            {
                _controlStringCache.Remove(key);
            }
        }

        private string GetControlString(int actorKey, object resItemKey)
        {
            ControlStringLoader loader = ControlStringLoader;
            // With caching off, the loader is asked on every call.
            if (!_enableControlStringCache)
                return loader.getControlString(actorKey, resItemKey);
            string key = actorKey + "\u0001" + Convert.ToString(resItemKey, System.Globalization.CultureInfo.InvariantCulture);
            lock (_controlStringCache)
            {
                string value;
                // A miss calls the loader while holding the lock, so concurrent lookups wait for
                // one another. The result, null included, stays until clearControlStringCache
                // removes it or caching is turned off.
                if (!_controlStringCache.TryGetValue(key, out value))
                {
                    value = loader.getControlString(actorKey, resItemKey);
                    _controlStringCache[key] = value;
                }
                return value;
            }
        }

        public override string ToString()
        {
            return title ?? _code;
        }
    }
}
