/*
 * Caches the category's condition-group matching in two maps that fill on demand: group key to
 * matching resource keys, and resource key to matching group keys. Each entry is fetched from the
 * category on first use and kept until a resource or link event wipes both maps. One lock on the
 * group-to-resources dictionary guards both maps. setMatchingResources lets a caller seed one
 * group's result directly.
 */
using System.Collections;
using System.Collections.Generic;

namespace com.miletra.authority.resources
{
    /// <summary>
    /// 资源类别自身的条件组匹配（isMatching、getMatchingResources、getMatchingConditionGroups）之上的缓存：
    /// 每个条件组的资源、每个资源的条件组第一次问到时向类别取得并记下；资源或关联有任何变化时全部清掉。
    /// </summary>
    public class ResourceLinksCacheConditonal : IResourceLinksCacheConditonal
    {
        private readonly ResourceCategory _category;
        /// <summary>
        /// Condition group key to the set of resource keys the category reports as matching it.
        /// </summary>
        private readonly Dictionary<object, HashSet<object>> _groupResources = new Dictionary<object, HashSet<object>>();
        /// <summary>
        /// Resource key to its matching condition groups, kept in the order the category returned
        /// them.
        /// </summary>
        private readonly Dictionary<object, List<object>> _resourceGroups = new Dictionary<object, List<object>>();

        public ResourceLinksCacheConditonal(ResourceCategory category)
        {
            _category = category;
        }

        private HashSet<object> GroupResources(object conditionGroupKey)
        {
            lock (_groupResources)
            {
                HashSet<object> resources;
                if (!_groupResources.TryGetValue(conditionGroupKey, out resources))
                {
                    ArrayList keys = new ArrayList();
                    // The category is queried while the lock is held, so a concurrent first lookup
                    // waits instead of querying a second time.
                    _category.getMatchingResources(conditionGroupKey, keys);
                    resources = new HashSet<object>();
                    foreach (object key in keys)
                        resources.Add(key);
                    _groupResources[conditionGroupKey] = resources;
                }
                return resources;
            }
        }

        public bool isMatching(object resourceKey, object conditionGroupKey)
        {
            // A miss loads the whole group, so even one membership test pulls every matching
            // resource for that group.
            return GroupResources(conditionGroupKey).Contains(resourceKey);
        }

        public void getMatchingResources(object conditionGroupKey, IList resourcesKey)
        {
            foreach (object key in GroupResources(conditionGroupKey))
                resourcesKey.Add(key);
        }

        public void getMatchingConditionGroups(object resourceKey, IList conditionGroupsKey)
        {
            List<object> groups;
            // Uses the same lock object as the group map, so Clear and setMatchingResources cannot
            // interleave with this load.
            lock (_groupResources)
            {
                if (!_resourceGroups.TryGetValue(resourceKey, out groups))
                {
                    ArrayList keys = new ArrayList();
                    _category.getMatchingConditionGroups(resourceKey, keys);
                    groups = new List<object>();
                    foreach (object key in keys)
                        groups.Add(key);
                    _resourceGroups[resourceKey] = groups;
                }
            }
            // A stored list is never modified after it is cached, so reading it outside the lock
            // sees a complete result.
            foreach (object key in groups)
                conditionGroupsKey.Add(key);
        }

        public void setMatchingResources(object conditionGroupKey, HashSet<object> resourcesKey)
        {
            lock (_groupResources)
            {
                // Stores a copy so later changes to the caller's set do not reach the cache. The
                // reverse map is wiped because its lists may no longer agree with this group.
                _groupResources[conditionGroupKey] = new HashSet<object>(resourcesKey);
                _resourceGroups.Clear();
            }
        }

        /// <summary>
        /// Drops every cached entry, so the next lookup of any key asks the category again.
        /// </summary>
        private void Clear()
        {
            lock (_groupResources)
            {
                _groupResources.Clear();
                _resourceGroups.Clear();
            }
        }

        public void resourceCreated(IResItem resItem, bool isGroup)
        {
            // Any change, even to an unrelated resource, empties the whole cache because one
            // change can alter which groups match.
            Clear();
        }

        public void resourceModified(IResItem resItem, bool isGroup)
        {
            Clear();
        }

        public void resourceDeleted(object resItemKey, bool isGroup)
        {
            Clear();
        }

        public void resourceLinkCreated(object resourceKey, object resGroupKey)
        {
            Clear();
        }

        public void resourceLinkDeleted(object resourceKey, object resGroupKey)
        {
            Clear();
        }

        /// <summary>匹配关系与用户无关，不用清</summary>
        public void clearUserCaches(int userKey)
        {
        }
    }
}
