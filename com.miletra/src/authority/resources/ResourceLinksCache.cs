/*
 * Keeps in memory which keys are known groups and which groups each resource is linked to, and
 * changes only through the listener callbacks. Every read and write locks on the instance.
 * getResourceGroups returns a copy, so callers never hold the cache's own set. Deleting a group
 * also strips it from every resource's set, while deleting a resource drops that resource's whole
 * entry.
 */
using System.Collections.Generic;

namespace com.miletra.authority.resources
{
    /// <summary>
    /// 资源类别中资源组与资源—组关联的缓存，随类别发出的变化（作为 ResourceChangeListener）更新：
    /// 记下已建立的资源组与各资源所属的组。
    /// </summary>
    public class ResourceLinksCache : ResourceChangeListener
    {
        /// <summary>
        /// Known group keys. A key is added by group create or modify events and also by any link
        /// creation, so a group can become known without its create event.
        /// </summary>
        private readonly HashSet<object> _groups = new HashSet<object>();
        /// <summary>
        /// Resource key to the set of group keys it is linked to; a resource that was never linked
        /// has no entry.
        /// </summary>
        private readonly Dictionary<object, HashSet<object>> _resourceGroups = new Dictionary<object, HashSet<object>>();

        /// <summary>key 是否是已知的资源组</summary>
        public bool isGroup(object key)
        {
            lock (this)
            {
                return key != null && _groups.Contains(key);
            }
        }

        /// <summary>资源所属的已知的组</summary>
        public object[] getResourceGroups(object resourceKey)
        {
            lock (this)
            {
                HashSet<object> groups;
                if (resourceKey == null || !_resourceGroups.TryGetValue(resourceKey, out groups))
                    return new object[0];
                // Copies into a fresh array so the caller never holds the live set; the order
                // follows HashSet enumeration, which is unspecified.
                object[] result = new object[groups.Count];
                groups.CopyTo(result);
                return result;
            }
        }

        public void resourceCreated(IResItem resItem, bool isGroup)
        {
            if (isGroup && resItem != null && resItem.ResKey != null)
            {
                lock (this)
                {
                    _groups.Add(resItem.ResKey);
                }
            }
        }

        public void resourceModified(IResItem resItem, bool isGroup)
        {
            // Modification is handled like creation: a group key is added again, and a modified
            // plain resource changes nothing.
            resourceCreated(resItem, isGroup);
        }

        public void resourceDeleted(object resItemKey, bool isGroup)
        {
            if (resItemKey == null)
                return;
            lock (this)
            {
                if (isGroup)
                {
                    _groups.Remove(resItemKey);
                    // A deleted group is removed from every resource's set, but a set left empty
                    // stays in the dictionary.
                    foreach (HashSet<object> groups in _resourceGroups.Values)
                        groups.Remove(resItemKey);
                }
                else
                {
                    // Deleting a plain resource drops all its links at once and leaves the
                    // known-group set untouched.
                    _resourceGroups.Remove(resItemKey);
                }
            }
        }

        public void resourceLinkCreated(object resourceKey, object resGroupKey)
        {
            if (resourceKey == null || resGroupKey == null)
                return;
            lock (this)
            {
                HashSet<object> groups;
                if (!_resourceGroups.TryGetValue(resourceKey, out groups))
                {
                    groups = new HashSet<object>();
                    _resourceGroups.Add(resourceKey, groups);
                }
                groups.Add(resGroupKey);
                // Linking also registers the group key as known; for example,
                // resourceLinkCreated(r1, g1) makes isGroup(g1) return true.
                _groups.Add(resGroupKey);
            }
        }

        public void resourceLinkDeleted(object resourceKey, object resGroupKey)
        {
            if (resourceKey == null || resGroupKey == null)
                return;
            lock (this)
            {
                HashSet<object> groups;
                // Unlinking leaves the group known and keeps an empty set if that was the
                // resource's last link.
                if (_resourceGroups.TryGetValue(resourceKey, out groups))
                    groups.Remove(resGroupKey);
            }
        }

        /// <summary>
        /// No per-user state is held here, so there is nothing to clear.
        /// </summary>
        public void clearUserCaches(int userKey)
        {
        }
    }
}
