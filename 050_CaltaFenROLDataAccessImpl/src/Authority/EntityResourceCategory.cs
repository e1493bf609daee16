/*
 * Exposes one entity table as an authority resource category whose resources are table rows and
 * whose groups are virtual nodes, one for each row that has children. Every read takes a reader
 * lock on the shared entity cache and calls UpdateCache(0) first; if the cache is overdue, that
 * call swaps in a fresh cache and rebuilds the set of parents that root rows point to but that are
 * absent from the table. Subclasses supply the root group and the key scheme. Child groups are
 * built on demand from the parent pointers.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
    /// <summary>实体权限</summary>
    public abstract class EntityResourceCategory : com.miletra.authority.resources.ResourceCategory
    {
        /// <summary>
        /// Timeout in milliseconds for every reader and writer lock request on _entityCacheLock,
        /// which works out to 30 minutes.
        /// </summary>
        protected const int LockWaitTime = 1800000;
        protected readonly Framework.ROLInstance _instance;
        protected readonly string _dataAreaCode;
        private readonly int _entityViewId;
        /// <summary>全部实体垂直结构树根节点</summary>
        protected com.miletra.authority.resources.IResourceGroup _root;
        /// <summary>数据缓存</summary>
        protected EntityCache _entityCache;
        /// <summary>为了保证EntityCache的同步，避免读取时突然更换一个新的引用。用于控制数据缓存的并发。</summary>
        protected readonly System.Threading.ReaderWriterLock _entityCacheLock;
        /// <summary>所有根缓存的外部父指针实体的全系统标识</summary>
        protected System.Collections.Generic.HashSet<object> _missingParents;
        /// <summary>
        /// 动态注册的参与组资源和对应的组资源
        /// </summary> 
        protected System.Collections.Generic.Dictionary<object, System.Collections.Generic.HashSet<object>> groupMatchingResources;

        /// <summary>当实体表插入一行时的处理。</summary>
        public abstract void OnEntityInsert(object entityKey);

        /// <summary>当实体表更新一行时的处理。</summary>
        public abstract void OnEntityUpdate(object entityKey);

        /// <summary>当实体表删除一行时的处理。</summary>
        public abstract void OnEntityDelete(object entityKey);

        /// <summary>权限资源类别构造函数。</summary>
        protected EntityResourceCategory(Framework.ROLInstance instance, EntityCache cache, com.miletra.authority.resources.ResourceKeyType keyType, int entityViewId)
            : base(DataAuthority.GetEntityResKey(cache.EntityTable.EntityView, cache.EntityTable.DataAreaCode), keyType)
        {
            _instance = instance;
            _dataAreaCode = cache.EntityTable.DataAreaCode;
            // Must be assigned before LoadMissingParents, which reads the root rows from this
            // cache.
            _entityCache = cache;
            _entityCacheLock = new System.Threading.ReaderWriterLock();
            _missingParents = new System.Collections.Generic.HashSet<object>();
            LoadMissingParents();
            // The data area code is appended in brackets when present. For example, title "T" with
            // area "A" becomes "T(A)".
            title = cache.EntityTable.EntityView.Title;
            if (cache.EntityTable.DataAreaCode != null)
                title += '(' + cache.EntityTable.DataAreaCode + ')';
            businessGroup = "实体权限";
            // Sorts this category by its code within the 800 band. For example, code "X" gives
            // "800_X".
            ListOrder = "800_" + Code;
            operationSet = new CaltaFen.ROL.DataAccess.Authority.EntityOperations();
            // Filled by getAllGroups while it is non-null. A subclass may copy it elsewhere and
            // then set it to null, which switches getAllGroups to its other branch.
            groupMatchingResources = new System.Collections.Generic.Dictionary<object, System.Collections.Generic.HashSet<object>>();
            _entityViewId = entityViewId;
        }

        /// <summary>
        /// Root rows that still carry a non-empty parent key point outside the loaded table. Those
        /// parent keys are collected so that later group building can treat them as "no parent".
        /// </summary>
        private void LoadMissingParents()
        {
            _missingParents.Clear();
            var rows = _entityCache.EntityTable.GetRootRows();
            foreach (DataAccess.IDataRow row in rows)
            {
                if (row.ParentEntityKey != null && !string.Empty.Equals(row.ParentEntityKey))
                {
                    _missingParents.Add(row.ParentEntityKey);
                }
            }
        }

        /// <summary>
        /// Callers must already hold the reader lock, because this method upgrades it.
        /// UpgradeToWriterLock gives up the reader lock while it waits, so another thread may
        /// refresh the cache in between. The overdue check is repeated after the upgrade so that
        /// the cache is rebuilt only once.
        /// </summary>
        private void UpdateCacheUsingAnotherUser(Nep.IContext context)
        {
            if (_entityCache.IsOverdue)
            {
                var cookie = _entityCacheLock.UpgradeToWriterLock(LockWaitTime);
                try
                {
                    if (_entityCache.IsOverdue)
                    {
                        var manager = (EntityCacheManager)_instance.EntityCache;
                        // Requests a fresh cache for the same view, table definition and data
                        // area, covering all date versions.
                        var newCache = manager.GetCache(context, _entityCache.EntityTable.EntityView, _entityCache.EntityTable.EntityTableDefine, _dataAreaCode, ROL.Definitions.TableDefine.DateVersionForAll, ROL.Definitions.TableDefine.DateVersionInvalidValue);
                        _entityCache = newCache;
                        // Rebuilt under the writer lock, so no reader sees the parent set half filled.
                        LoadMissingParents();
                    }
                }
                finally
                {
                    // Returns to the reader lock the caller held, so the caller's later
                    // ReleaseReaderLock still matches.
                    _entityCacheLock.DowngradeFromWriterLock(ref cookie);
                }
            }
        }

        /// <summary>根据用户ID更新缓存数据。用于多线程环境下保障读写一致性。</summary>
        protected void UpdateCache(int userId = 0)
        {
            // A userId of 0 refreshes in the current context. Any other value is resolved to a
            // user, and the refresh runs as that user's code. An unknown id raises
            // AuthorityException.
            if (userId == 0)
            {
                UpdateCacheUsingAnotherUser(Nep.AppUtils.CurrentContext);
                return;
            }
            var user = com.miletra.authority.Integration.Default.ActorManager.queryUser(userId, userId);
            if (user == null)
            {
                throw new com.miletra.authority.AuthorityException("用户ID " + userId + " 不存在。");
            }
            Nep.Context.UsingAnotherUserDoAction(Nep.AppUtils.CurrentContext, user.Code, UpdateCacheUsingAnotherUser);
        }

        /// <summary>创建关联控制字符串管理器。</summary>
        public override com.miletra.authority.control.ControlStringDAO createControlStringDAO()
        {
            return new ROL.Authority.ControlStringDAOImpl(Code, KeyType);
        }

        /// <summary>获取该类别内对象的个数。</summary>
        public override int GetAllResourceCount()
        {
            _entityCacheLock.AcquireReaderLock(LockWaitTime);
            try
            {
                if (_entityCache == null)
                    UpdateCache(0);
                return _entityCache.EntityTable.Count;
            }
            finally
            {
                _entityCacheLock.ReleaseReaderLock();
            }
        }

        /// <summary>获取该类别内所有的对象（通过将该类别根节点作为孩子的方式）。</summary>
        public override void GetAllResources(int operatorKey, System.Collections.Generic.HashSet<object> resources)
        {
            // Operator keys 0 and 1 receive every row's resource key straight from the cache. All
            // other operators go through the base category's permission-aware listing.
            if (operatorKey == 0 || operatorKey == 1)
            {//检查系统管理员
                _entityCacheLock.AcquireReaderLock(LockWaitTime);
                try
                {
                    UpdateCache(0);
                    for (int i = 0, c = _entityCache.EntityTable.Count; i < c; ++i)
                    {//遍历所有行
                        resources.Add(_entityCache.EntityTable[i].ResKey);
                    }
                }
                finally
                {
                    _entityCacheLock.ReleaseReaderLock();
                }
            }
            else
            {
                base.GetAllResources(operatorKey, resources);
            }
        }

        public override com.miletra.authority.resources.IResource getResource(int operatorKey, object resourceKey)
        {
            // The permission check runs before the lock is taken. A caller who may not act on the
            // key gets null without touching the cache.
            if (!ResourceJudger.canAct(operatorKey, resourceKey, 0))//检查是否有权访问
                return null;
            _entityCacheLock.AcquireReaderLock(LockWaitTime);
            try
            {
                UpdateCache(0);
                var row = _entityCache.EntityTable.FindByResKey(resourceKey);
                // The cached row itself is returned as the resource.
                return row;
            }
            finally
            {
                _entityCacheLock.ReleaseReaderLock();
            }
        }

        /// <summary>在指定用户的上下文中获取该类别内的根资源。</summary>
        private void GetRootResourcesUsingAnotherUser(Nep.IContext context, System.Collections.Generic.List<com.miletra.authority.resources.IResItem> items)
        {
            _entityCacheLock.AcquireReaderLock(LockWaitTime);
            System.Collections.Generic.IList<DataAccess.IDataRow> rootRows;
            try
            {
                UpdateCache(0);
                // A per-context table view is built over the shared cache with authority
                // operations set to 0, so rows come from the cache without further permission
                // filtering. It is initialized across the full date-version range.
                var table = new EntityTableFromCache(context)
                {
                    AuthorityOperations = 0,//禁用权限，继承缓存
                };
                table.Initialize(_entityCache, ROL.Definitions.TableDefine.DateVersionMinValue, ROL.Definitions.TableDefine.DateVersionForAll);
                rootRows = table.GetRootRows();
            }
            finally
            {
                _entityCacheLock.ReleaseReaderLock();
            }
            // The root rows are copied into items only after the lock is released.
            if (rootRows != null)
            {
                foreach (var cached in rootRows)
                {
                    items.Add(cached);
                }
            }
        }

        /// <summary>根据用户ID获取该类别内一组根资源的只读视图。</summary>
        protected void GetRootResources(int operatorKey, System.Collections.Generic.List<com.miletra.authority.resources.IResItem> items)
        {
            // The operator key is treated as a user id. If no user exists, AuthorityException is
            // thrown and nothing is added.
            var user = com.miletra.authority.Integration.Default.ActorManager.queryUser(operatorKey, operatorKey);
            if (user == null)
            {
                throw new com.miletra.authority.AuthorityException("用户ID " + operatorKey + " 不存在。");
            }
            Nep.Context.UsingAnotherUserDoAction(Nep.AppUtils.CurrentContext, user.Code, GetRootResourcesUsingAnotherUser, items);
        }

        /// <summary>子节点中每个节点的所有下级节点构造为一个资源组加入到组里。</summary>
        protected void RecursiveInitChildrenGroup(System.Collections.Generic.ICollection<com.miletra.authority.resources.IResourceGroup> groups
            , System.Collections.Generic.IEnumerable<DataAccess.IDataRow> children, System.Collections.Generic.HashSet<object> allChildrenKey)
        {
            // Walks the tree depth first. Every child's key goes into allChildrenKey, and each
            // child that has children becomes a group. Its descendants are gathered into a fresh
            // set, recorded under the group key, and merged upward. For example, with A→B→C, group
            // B maps to {C}, group A maps to {B, C}, and the caller's set becomes {A, B, C}.
            foreach (var child in children)
            {
                allChildrenKey.Add(child.ResKey);
                var grandChildren = _entityCache.EntityTable.GetChildRows(child.EntityKey);
                if (grandChildren != null && grandChildren.Count > 0)
                {
                    object parent = child.ParentEntityKey;
                    // A parent that lies outside the table becomes null, so the group hangs
                    // directly under the root.
                    if (_missingParents.Contains(parent))
                        parent = null;
                    VirtualChildrenGroup group = new VirtualChildrenGroup(child.EntityKey, child.RowCaption, parent);
                    groups.Add(group);

                    System.Collections.Generic.HashSet<object> allGrandChildrenKeys = new System.Collections.Generic.HashSet<object>();
                    RecursiveInitChildrenGroup(groups, grandChildren, allGrandChildrenKeys);
                    // Dictionary.Add throws when the group key is already recorded, so each group
                    // is registered only once per dictionary.
                    groupMatchingResources.Add(group.ResKey, allGrandChildrenKeys);
                    allChildrenKey.UnionWith(allGrandChildrenKeys);
                }
            }
        }

        /// <summary>获取该类别的根权限组的只读视图。</summary>
        public override com.miletra.authority.resources.IResourceGroup[] getAllGroups()
        {
            var list = new System.Collections.Generic.List<com.miletra.authority.resources.IResourceGroup>();
            // The root group is always first, even when child operations are disabled.
            list.Add(_root);//根节点

            if (this.EnableChildrenOperations)
            {
                _entityCacheLock.AcquireReaderLock(LockWaitTime);
                try
                {
                    UpdateCache(0);
                    if (groupMatchingResources != null) //加载配置时的处理
                    {
                        var allChildrenKey = new System.Collections.Generic.HashSet<object>();
                        RecursiveInitChildrenGroup(list, _entityCache.EntityTable.GetRootRows(), allChildrenKey);
                        // The root maps to every row key found under the root rows.
                        groupMatchingResources.Add(_root.ResKey, allChildrenKey);
                    }
                    else
                    {//事件触发时的处理
                        // This branch only lists the groups and records no membership. Here a
                        // parent outside the table is replaced by 0 rather than null.
                        var allRows = _entityCache.EntityTable.GetAllRows();
                        foreach (var row in allRows)
                        {
                            var children = _entityCache.EntityTable.GetChildRows(row.EntityKey);
                            if (children != null && children.Count > 0)
                            {
                                object parent = row.ParentEntityKey;
                                if (_missingParents.Contains(parent))
                                    parent = 0;
                                list.Add(new VirtualChildrenGroup(row.EntityKey, row.RowCaption, parent));
                            }
                        }
                    }
                }
                finally
                {
                    _entityCacheLock.ReleaseReaderLock();
                }
            }
            return list.ToArray();
        }

        protected override com.miletra.authority.resources.IResourceLinksCacheConditonal GetNewResourceLinksCacheConditonal()
        {
            var manager = ROL.Definitions.DataDefinitionsManagerFactory.NewInstance();
            // Looks up the entity view by id, then the table definition behind it. A missing view
            // raises an exception.
            var view = manager.GetEntityViewRuntimeController().QueryEntityView(_entityViewId);
            if (view == null)
                throw new System.Exception("实体视图" + _entityViewId + "不存在");
            var table = manager.GetRuntimeController().QueryTableDefine(view.TableID);
            // Tables that support date versions get a versioned conditional links cache keyed by
            // the view id. All others use the base implementation.
            if (DataAuthority.TableIsFurtherSurportDateVersion(table))
                return new VersionedEntityResourceLinksCacheConditonal(_entityViewId);
            else
                return base.GetNewResourceLinksCacheConditonal();
        }

        internal com.miletra.authority.resources.IResourceLinksCacheConditonal ConditionGroupCache
        {
            // Gives code in this assembly access to the base category's conditional cache.
            get { return this.conditionalCache; }
        }
    }
}
