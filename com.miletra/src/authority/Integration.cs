/*
 * Holds the authority setup: the actor manager, the user-entity link manager, a user link source,
 * and a case-insensitive registry of resource categories, plus a settable static Default instance.
 * Lookups by code go through getResourceCategory, and each GetJudger call wraps the found category
 * in a new AuthorityJudger. Every access to the category dictionary is locked on the dictionary
 * itself.
 */
using System.Collections.Generic;
using com.miletra.authority.actors;
using com.miletra.authority.resources;

namespace com.miletra.authority
{
    /// <summary>
    /// 权限的集成点：参与者管理与已登记的资源类别（按代码，不区分大小写）。Default 为系统所用的集成。
    /// </summary>
    public class Integration : ResourceRegistry
    {
        /// <summary>
        /// OrdinalIgnoreCase makes "Budget" and "BUDGET" the same code, so registering either
        /// replaces the other.
        /// </summary>
        private readonly Dictionary<string, ResourceCategory> _categories =
            new Dictionary<string, ResourceCategory>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Nothing here assigns it; it stays null until some caller sets it.
        /// </summary>
        public static Integration Default { get; set; }

        public ActorManager ActorManager { get; protected set; }

        public UserEntityLinkManager UserEntityLinkManager { get; protected set; }

        private IUserLinkCache _userLinkCache;

        /// <summary>用户所关联的参与者；没有另行设置时取参与者管理中用户的角色</summary>
        public IUserLinkCache UserLinkCache
        {
            get
            {
                // Built lazily from ActorManager. If ActorManager is assigned after a read that
                // returned null, the next read still builds it; once built, it is kept even if
                // ActorManager later changes.
                if (_userLinkCache == null && ActorManager != null)
                    _userLinkCache = new UserRoleLinks(ActorManager);
                return _userLinkCache;
            }
            protected set { _userLinkCache = value; }
        }

        /// <summary>按资源类别代码取权限判断器，类别未登记时返回 null</summary>
        public virtual AuthorityJudger GetJudger(string code)
        {
            ResourceCategory category = getResourceCategory(code);
            return category == null ? null : new AuthorityJudger(category);
        }

        /// <summary>登记资源类别，同代码的类别被替换</summary>
        public virtual void register(ResourceCategory category)
        {
            lock (_categories)
            {
                // The indexer setter replaces an existing entry where Add would throw.
                _categories[category.Code] = category;
            }
        }

        public virtual void unRegister(string code)
        {
            lock (_categories)
            {
                // Removing a code that is not registered does nothing.
                _categories.Remove(code);
            }
        }

        /// <summary>把登记的全部资源类别加入 categories</summary>
        public virtual void getAllResourceCategories(System.Collections.IList categories)
        {
            lock (_categories)
            {
                // Copies into the caller's list while locked, so the caller gets a snapshot to
                // iterate without holding the lock.
                foreach (ResourceCategory category in _categories.Values)
                    categories.Add(category);
            }
        }

        public virtual ResourceCategory getResourceCategory(string code)
        {
            lock (_categories)
            {
                ResourceCategory category;
                // When the code is absent, TryGetValue leaves category null, and that null is
                // returned.
                _categories.TryGetValue(code, out category);
                return category;
            }
        }
    }
}
