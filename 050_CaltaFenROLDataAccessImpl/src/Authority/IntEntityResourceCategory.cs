/*
 * Encodes integer entity keys into one key space. Non-negative values up to GroupStartId are row
 * resources, ~entityKey (always negative) names the virtual group of that row, and int.MaxValue
 * names the root group of all rows. Tree walks such as children, parents, matching and inclusion
 * each decode these keys, read the shared cache under the base class's reader lock, and map
 * parents outside the table to the root. Insert, update and delete hooks turn table changes into
 * resource and group notifications.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
    /// <summary>整型资产编号可控资源类别。</summary>
    public class IntEntityResourceCategory : EntityResourceCategory
    {
        /// <summary>全部资源的标识</summary>
        public const int AllResId = int.MaxValue;

        /// <summary>
        /// int.MaxValue minus 2^28 plus 1, which is 1879048192. Keys above it, AllResId included,
        /// are reserved for groups.
        /// </summary>
        public const int GroupStartId = AllResId - (1 << 28) + 1;

        /// <summary>构造整型资产编号可控资源类别。</summary>
        public IntEntityResourceCategory(Framework.ROLInstance instance, EntityCache cache, int cacheLevel, int entityViewId)
            : base(instance, cache, com.miletra.authority.resources.ResourceKeyType.Integer, entityViewId)
        {
            // The root group uses AllResId as its key and takes its title from the entity table
            // definition.
            _root = new VirtualChildrenGroup { ResKey = AllResId, Title = "所有" + cache.EntityTable.EntityTableDefine.Title };
            // Child groups are enabled only when the view defines a parent pointer field.
            enableChildrenOperations = _entityCache.EntityTable.EntityView.ParentPointerFieldID > 0;
            this.EnableLinksCache = true;
            this.EnableConditionGroup = true;

            // Hands every group-to-members set recorded so far to the conditional cache. Setting
            // the dictionary to null then makes later getAllGroups calls take its listing-only
            // branch.
            foreach (var kv in groupMatchingResources)
            {
                conditionalCache.setMatchingResources(kv.Key, kv.Value);
            }
            groupMatchingResources = null;

            // The control string cache is enabled for cache level 4 and above.
            setEnableControlStringCache(cacheLevel >= 4);
        }

        #region implement ResourceCategory.getResource
        /// <summary>指定父资源组中包含一个指定的ResKey的子资源值对象的只读视图。</summary>
        public override com.miletra.authority.resources.IResourceGroup getResourceGroup(int operatorKey, object resGroupKey)
        {
            int resGroupKeyValue = (int)resGroupKey;
            // The root is returned only to an operator who can administer it. AllResId itself is
            // not negative, so when that check fails the method returns null.
            if (resGroupKeyValue == AllResId && ResourceJudger.canAdmin(operatorKey, resGroupKey, 0))
            {
                return _root;
            }
            else if (resGroupKeyValue < 0)
            {
                // Decodes the group key back to its entity key. For example, ~5 is -6, and ~(-6)
                // gives 5 again. The permission check then runs against that entity key.
                resGroupKeyValue = ~resGroupKeyValue;
                if (ResourceJudger.canAct(operatorKey, resGroupKeyValue, 0))
                {
                    _entityCacheLock.AcquireReaderLock(LockWaitTime);
                    DataAccess.IDataRow row;
                    try
                    {
                        UpdateCache(0);
                        row = _entityCache.EntityTable.FindByEntityKey(resGroupKeyValue);
                    }
                    finally
                    {
                        _entityCacheLock.ReleaseReaderLock();
                    }
                    // An unknown key has no group.
                    if (row == null)
                        return null;
                    // A parent outside the table becomes 0, which places the group under the root.
                    var parent = (int)row.ParentEntityKey;
                    if (_missingParents.Contains(parent))
                        parent = 0;
                    return new VirtualChildrenGroup((int)row.EntityKey, row.RowCaption, parent);
                }
            }
            return null;
        }
        #endregion

        #region implement ResourceCategory.isResGroupKey
        /// <summary>判断指定的资源键值是否为资源组的键值</summary>
        public override bool isResGroupKey(object resItemKey)
        {
            int itemKeyValue = (int)resItemKey;
            // For example, -6 and AllResId are group keys, while 42 and GroupStartId itself are
            // not.
            return itemKeyValue < 0 || itemKeyValue > GroupStartId;
        }
        #endregion

        #region implement ResourceCategory.getRootItems
        /// <summary>获得该资源类别的根资源条目。</summary>
        public override com.miletra.authority.resources.IResItem[] getRootItems(int operatorKey)
        {
            // An administrator sees the single root group. Anyone else sees the root rows as seen
            // in their own user context.
            bool canAdmin = ResourceJudger.canAdmin(operatorKey, AllResId, 0);
            var list = new System.Collections.Generic.List<com.miletra.authority.resources.IResItem>();
            if (canAdmin)
                list.Add(_root);
            if (!canAdmin)
                GetRootResources(operatorKey, list);
            return list.ToArray();
        }
        #endregion

        #region implement ResourceCategory.getChildItems
        /// <summary>根据用户ID和父节点获取一组根资源的只读视图。</summary>
        public override com.miletra.authority.resources.IResItem[] getChildItems(int operatorKey, object resItemKey)
        {
            var items = new System.Collections.Generic.List<com.miletra.authority.resources.IResItem>();
            int itemKeyValue = (int)resItemKey;
            // AllResId expands to the root rows as seen by the operator. Negative group keys and
            // other keys above GroupStartId fall through and yield an empty array.
            if (itemKeyValue == AllResId)
            {
                GetRootResources(operatorKey, items);
            }
            else if (itemKeyValue <= GroupStartId && itemKeyValue >= 0)
            {
                _entityCacheLock.AcquireReaderLock(LockWaitTime);
                try
                {
                    UpdateCache(0);
                    var row = _entityCache.EntityTable.FindByResKey(itemKeyValue);
                    if (row == null)
                    {
                        // EmptyResItems is returned from inside the try block, so the finally
                        // block still releases the lock.
                        return EmptyResItems;
                    }
                    {
                        var children = _entityCache.EntityTable.GetChildRows(row.EntityKey);
                        if (children != null)
                        {
                            foreach (var child in children)
                            {
                                var cachedChild = child;
                                // Only children the operator can act on are listed.
                                if (ResourceJudger.canAct(operatorKey, cachedChild.ResKey, 0))
                                {
                                    items.Add(cachedChild);
                                }
                            }
                        }
                    }
                    if (items.Count > 0)
                    {
                        var parent = (int)row.ParentEntityKey;
                        if (_missingParents.Contains(parent))
                            parent = 0;
                        // When at least one child is visible, the row's own virtual group is
                        // placed first so the list carries its parent node.
                        items.Insert(0, new VirtualChildrenGroup((int)row.EntityKey, row.RowCaption, parent));
                    }
                }
                finally
                {
                    _entityCacheLock.ReleaseReaderLock();
                }
            }
            return items.ToArray();
        }
        #endregion

        #region implement ResourceCategory.getResourceLinkGroupsKey
        /// <summary>
        /// 获得根据资源键值获得该资源所属资源组列表.
        /// 结果为空时，它是受该资源类别保护的对象。
        /// </summary>
        /// <param name="resourceKey">要查询的资源键值。</param>
        /// <param name="resourceGroupsKey">用来保存资源值对象所属资源组键值的列表。</param>
        public override void getResourceLinkGroupsKey(object resourceKey, System.Collections.IList resourceGroupsKey)
        {
            // Always empty, so no resource here is linked to any group through this method.
            resourceGroupsKey.Clear();
        }
        #endregion

        #region implement ResourceCategory.getGroupsParentKey
        /// <summary>根据资源组键值获得该资源组父资源组键值，一次获取多个。</summary>
        /// <param name="resourceGroupsKey">用来提供被查询的资源组键值列表的列表，可以直接使用ArrayList等类实现。</param>
        /// <param name="parentGroupsKey">用来保存对应的父资源组键值的。</param>
        public override void getGroupsParentKey(System.Collections.IList resourceGroupsKey, System.Collections.IList parentGroupsKey)
        {
            _entityCacheLock.AcquireReaderLock(LockWaitTime);
            try
            {
                UpdateCache(0);
                parentGroupsKey.Clear();
                foreach (object resKey in resourceGroupsKey)
                {
                    int itemKeyValue = (int)resKey;
                    if (itemKeyValue == AllResId)
                    {
                        // The root has no parent, which is reported as 0.
                        parentGroupsKey.Add(0);
                    }
                    else if (itemKeyValue <= GroupStartId && itemKeyValue < 0)
                    {
                        // The negative group key is decoded, and the row is looked up by that
                        // value. A row that is missing, or whose parent is not positive, reports
                        // the root as its parent. A positive parent p reports ~p.
                        var row = _entityCache.EntityTable.FindByResKey(~itemKeyValue);
                        if (row != null)
                        {
                            object parent = row.ParentEntityKey;
                            if (parent != null && (int)parent > 0)
                            {
                                parentGroupsKey.Add(~(int)parent);
                            }
                            else
                            {
                                // Non-negative keys other than AllResId add nothing, so
                                // parentGroupsKey can end up shorter than the input list.
                                parentGroupsKey.Add(AllResId);
                            }
                        }
                        else
                        {
                            parentGroupsKey.Add(AllResId);
                        }
                    }
                }
            }
            finally
            {
                _entityCacheLock.ReleaseReaderLock();
            }
        }
        #endregion

        #region implement ResourceCategory.isMatching
        /// <summary>判断资源是否包含在指定资源组内</summary>
        public override bool isMatching(object resourceKey, object conditionGroupKey)
        {
            string[] parents = null;
            // Decodes the condition group to its entity key. For example, -8 gives 7.
            int parent = ~(int)conditionGroupKey;
            _entityCacheLock.AcquireReaderLock(LockWaitTime);
            try
            {
                UpdateCache(0);
                var row = _entityCache.EntityTable.FindByResKey(resourceKey);
                if (row != null)
                {
                    parents = row.ParentsEntityKeyDataPath;
                }
            }
            finally
            {
                _entityCacheLock.ReleaseReaderLock();
            }
            if (parents != null)
            {
                // Walks the row's ancestor path in order. The first entry that is a parent outside
                // the table ends the walk and matches only the root group. Otherwise, the first
                // entry equal to the condition entity matches. For example, the path ["", "3",
                // "7"] against group -8 returns true at "7".
                foreach (string entityKey in parents)
                {
                    if (!string.IsNullOrEmpty(entityKey))
                    {
                        int entityKeyValue = System.Convert.ToInt32(entityKey);
                        if (_missingParents.Contains(entityKeyValue))
                        {
                            return AllResId.Equals(conditionGroupKey);
                        }
                        else if (parent == entityKeyValue)
                        {
                            return true;
                        }
                    }
                }
                // When no ancestor decides the result, only the root group matches. A row missing
                // from the cache matches no group.
                return AllResId.Equals(conditionGroupKey);
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region implement ResourceCategory.getMatchingResources
        /// <summary>
        /// The root group yields every row. Any other key is decoded with ~, and all descendants of
        /// that entity are returned as resource keys.
        /// </summary>
        public override void getMatchingResources(object conditionGroupKey, System.Collections.IList resourcesKey)
        {
            resourcesKey.Clear();
            _entityCacheLock.AcquireReaderLock(LockWaitTime);
            System.Collections.Generic.IList<DataAccess.IDataRow> rows;
            try
            {
                UpdateCache(0);
                if (AllResId.Equals(conditionGroupKey))
                {
                    rows = _entityCache.EntityTable.GetAllRows();
                }
                else
                {
                    rows = _entityCache.EntityTable.GetAllChildRows(~(int)conditionGroupKey);
                }
            }
            finally
            {
                _entityCacheLock.ReleaseReaderLock();
            }
            foreach (var cached in rows)
            {
                var r = cached;
                resourcesKey.Add(r.ResKey);
            }
        }
        #endregion

        #region implement ResourceCategory.getMatchingConditionGroups
        /// <summary>获取指定的资源符合条件的资源组的列表。可由框架性能优化用途。</summary>
        public override void getMatchingConditionGroups(object resourceKey, System.Collections.IList conditionGroupsKey)
        {
            conditionGroupsKey.Clear();
            _entityCacheLock.AcquireReaderLock(LockWaitTime);
            DataAccess.IDataRow row;
            try
            {
                UpdateCache(0);
                row = _entityCache.EntityTable.FindByResKey(resourceKey);
            }
            finally
            {
                _entityCacheLock.ReleaseReaderLock();
            }
            if (row != null)
            {
                object parent = row.ParentEntityKey;
                // A row whose parent is not positive, or lies outside the table, belongs to the
                // root group. Otherwise it belongs to ~parent.
                if (parent != null && (int)parent > 0 && !_missingParents.Contains(parent))
                {
                    conditionGroupsKey.Add(~(int)parent);
                }
                else
                {
                    conditionGroupsKey.Add(AllResId);
                }
            }
        }
        #endregion

        #region implement ResourceCategory.getIncludingResourceKeys
        /// <summary>根据资源组条目键值，获取其包含的所有资源键值。</summary>
        /// <value>结果放在<c>resourcesKey</c>中。</value>
        /// <remarks>需要明确的是，这个名字是<c>Including</c>，而不是<c>Matching</c>，它们之间是有区别的，并且在WebAP的交互上也有差异。</remarks>
        public override void getIncludingResourceKeys(System.Collections.IList resItemKeys, System.Collections.IList resourcesKey)
        {
            resourcesKey.Clear();
            _entityCacheLock.AcquireReaderLock(LockWaitTime);
            try
            {
                UpdateCache(0);
                foreach (var resItemKey in resItemKeys)
                {
                    int itemKeyValue = (int)resItemKey;
                    if (itemKeyValue == AllResId)
                    {
                        // AllResId clears anything already collected, adds every row key, and
                        // stops processing the rest of the list.
                        resourcesKey.Clear();
                        foreach (var row in _entityCache.EntityTable.GetAllRows())
                        {
                            var r = row;
                            resourcesKey.Add(r.ResKey);
                        }
                        break;
                    }
                    else if (itemKeyValue <= GroupStartId)
                    {
                        if (itemKeyValue < 0)
                        {
                            foreach (var row in _entityCache.EntityTable.GetAllChildRows(~itemKeyValue))
                            {
                                var cachedRow = row;
                                resourcesKey.Add(cachedRow.ResKey);
                            }
                        }
                        else
                        {
                            resourcesKey.Add(itemKeyValue);
                        }
                    }
                }
            }
            finally
            {
                _entityCacheLock.ReleaseReaderLock();
            }
        }
        #endregion

        #region 实体数据管理处理
        /// <summary>
        /// Announces the virtual groups that a changed row needs. This applies only when the row
        /// has a positive parent. When doSelf is set, the row's own group is announced. The
        /// parent's group is announced only if the links cache does not already know ~parent.
        /// </summary>
        private void AssureEntityVirtualGroup(object entityKey, bool doSelf)
        {
            DataAccess.IDataRow parentRow = null;
            _entityCacheLock.AcquireReaderLock(LockWaitTime);
            try
            {
                UpdateCache(0);
                var entityCache = _entityCache.EntityTable;
                var row = entityCache.FindByEntityKey(entityKey);
                if (row != null && row.ParentEntityKey != null && (int)row.ParentEntityKey > 0)
                {
                    if (doSelf)
                    {
                        VirtualChildrenGroup group = new VirtualChildrenGroup(row.EntityKey, row.RowCaption, row.ParentEntityKey);
                        notifyResourceCreated(group, true);
                    }

                    if (linksCache != null && linksCache.isGroup(~(int)row.ParentEntityKey))
                    {//已经有父节点的记录了
                        // Returning here still releases the reader lock through the finally block,
                        // and the parent notification is skipped.
                        return;
                    }
                    parentRow = entityCache.FindByEntityKey(row.ParentEntityKey);
                }
            }
            finally { _entityCacheLock.ReleaseReaderLock(); }

            // The parent group is announced after the lock is released.
            if (parentRow != null)
            {
                var group = new VirtualChildrenGroup(parentRow.EntityKey, parentRow.RowCaption, parentRow.ParentEntityKey);
                notifyResourceCreated(group, true);
            }
        }

        /// <summary>当实体表插入一行时的处理。</summary>
        public override void OnEntityInsert(object entityKey)
        {
            // The groups are announced before the new row itself.
            AssureEntityVirtualGroup(entityKey, true);
            var resItem = new ResItemParam() { ResKey = entityKey };
            notifyResourceCreated(resItem, false);
        }

        /// <summary>当实体表更新一行时的处理。</summary>
        public override void OnEntityUpdate(object entityKey)
        {
            AssureEntityVirtualGroup(entityKey, false);
            var resItem = new ResItemParam() { ResKey = entityKey };
            notifyResourceModified(resItem, false);
            var groups = new com.miletra.lists.PagedArrayList();
            // Collects the keys of all descendant rows of the updated entity, and each is reported
            // as modified. The same ResItemParam is reused by changing its key.
            getMatchingResources(~(int)entityKey, groups);
            foreach (var group in groups)
            {
                resItem.ResKey = group;
                notifyResourceModified(resItem, false);
            }
        }

        /// <summary>当实体表删除一行时的处理。</summary>
        public override void OnEntityDelete(object entityKey)
        {
            notifyResourceDeleted(entityKey, false);
            // Both the row and its virtual group ~entityKey are reported as deleted.
            notifyResourceDeleted(~(int)entityKey, true);//链接时能访问到上级根节点，删除了需要通知标题
        }
        #endregion
    }
}
