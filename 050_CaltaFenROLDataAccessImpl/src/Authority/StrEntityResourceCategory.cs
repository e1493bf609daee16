/*
 * Exposes the rows of a cached entity table as authority resources whose keys are strings. Each
 * row is a resource, and a row with children also acts as a virtual group keyed "vg__" plus its
 * entity key. "vg__all" is the root group above all rows, and "mg__" keys are manual groups that
 * this code passes over. Every lookup takes the reader lock on the entity cache and calls
 * UpdateCache before reading the table. The OnEntity handlers turn row inserts, updates and
 * deletes into resource and group notifications, with the group flag set to true for groups.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using CaltaFen.Framework;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.Security;
using CaltaFen.Nep.Components;
using IResource = com.miletra.authority.resources.IResource;

// ReSharper disable CheckNamespace
namespace CaltaFen.ROL.DataAccess.Impl.Authority
// ReSharper restore CheckNamespace
{
    public class StrEntityResourceCategory
        : EntityResourceCategory
    {
        /// <summary>
        /// Key prefixes decide the kind of item: "mg__" marks a manual group, "vg__" a virtual
        /// group, and any other string is a plain resource key.
        /// </summary>
        public const string ManualGroupPrefix = "mg__";
        public const string VirtualGroupPrefix = "vg__";
        public const string AllResCode = VirtualGroupPrefix + "all";

        /// <summary>
        /// Public entry point, which always enables condition groups.
        /// </summary>
        public StrEntityResourceCategory(ROLInstance instance, EntityCache cache, int cacheLevel, int entityViewId)
            : this(instance, cache, cacheLevel, entityViewId, true)
        { }

        protected StrEntityResourceCategory(ROLInstance instance, EntityCache cache, int cacheLevel, int entityViewId, bool enableConditionGroup) : 
            base(instance, cache, com.miletra.authority.resources.ResourceKeyType.String, entityViewId)
        {
            // The single root group. Its title is a fixed prefix followed by the entity table's
            // title.
            _root = new VirtualChildrenGroup
            {
                ResKey = AllResCode,
                Title = "\u6240\u6709" + cache.EntityTable.EntityTableDefine.Title
            };
            // Child operations are only possible when the view has a parent pointer field, that is
            // when its ID is above zero.
            enableChildrenOperations = _entityCache.EntityTable.EntityView.ParentPointerFieldID > 0;

            base.EnableLinksCache = true;
            base.EnableConditionGroup = enableConditionGroup;
            // Matching resources collected by the base are copied into the conditional cache only
            // when condition groups are on. The collection is then dropped in either case.
            if (enableConditionGroup)
            {
                foreach (var kv in groupMatchingResources)
                    conditionalCache.setMatchingResources(kv.Key, kv.Value);
            }
            groupMatchingResources = null;
            // The control-string cache is enabled only at cache level 4 or higher.
            setEnableControlStringCache(cacheLevel >= 4);
        }

        public override com.miletra.authority.resources.IResourceGroup getResourceGroup(int operatorKey, Object resGroupKey)
        {
            var resKey = (string)resGroupKey;
            // An admin of "vg__all" gets the shared root object. Other "vg__" keys are stripped to
            // an entity key, so "vg__42" is looked up as entity "42".
            if (resKey == AllResCode && ResourceJudger.canAdmin(operatorKey, resGroupKey, VirtualGroupOpType.Admin))
                return _root;
            if (resKey.StartsWith(VirtualGroupPrefix))
            {
                resKey = resKey.Substring(VirtualGroupPrefix.Length);

                if (ResourceJudger.canAct(operatorKey, resKey, VirtualGroupOpType.Admin))
                {
                    _entityCacheLock.AcquireReaderLock(LockWaitTime);
                    IDataRow entity;
                    try
                    {
                        UpdateCache();
                        entity = _entityCache.EntityTable.FindByEntityKey(resKey);
                    }
                    finally { _entityCacheLock.ReleaseReaderLock(); }
                    // An unknown entity yields null. Plain and "mg__" keys also reach the final
                    // null.
                    if (entity == null)
                        return null;
                    var parentKey = (string)entity.ParentEntityKey;
                    // A parent listed in _missingParents is replaced by null, so the group is
                    // treated as having no parent.
                    if (_missingParents.Contains(parentKey)) parentKey = null;
                    return new VirtualChildrenGroup(entity.EntityKey, entity.RowCaption, parentKey);
                }
            }
            return null;
        }

        public override bool isResGroupKey(Object resItemKey)
        {
            var key = ((string)resItemKey);
            return key.StartsWith(ManualGroupPrefix) || key.StartsWith(VirtualGroupPrefix);
        }

        public override com.miletra.authority.resources.IResItem[] getRootItems(int operatorKey)
        {
            var canAdmin = ResourceJudger.canAdmin(operatorKey, AllResCode, VirtualGroupOpType.Admin);
            var items = new System.Collections.Generic.List<com.miletra.authority.resources.IResItem>();
            if (canAdmin)
                items.Add(_root);

            // Admins see only the root group. Other operators get the root resources they are
            // allowed to see.
            if (!canAdmin)
            {
                GetRootResources(operatorKey, items);
            }

            return items.ToArray();
        }

        public override com.miletra.authority.resources.IResItem[] getChildItems(int operatorKey, Object resItemKey)
        {
            var items = new List<com.miletra.authority.resources.IResItem>();
            var resKey = (string)resItemKey;

            // "vg__all" expands to the root resources. A plain resource key expands to its
            // permitted children. Any other "mg__" or "vg__" key returns an empty array.
            if (resKey == AllResCode)
            {
                GetRootResources(operatorKey, items);
            }
            else if (!resKey.StartsWith(ManualGroupPrefix) && !resKey.StartsWith(VirtualGroupPrefix))
            {
                _entityCacheLock.AcquireReaderLock(LockWaitTime);
                IDataRow parent;
                IList<IDataRow> childrenRows;
                try
                {
                    UpdateCache();
                    parent = _entityCache.EntityTable.FindByResKey(resKey);
                    // This early return still releases the lock through the finally block.
                    if (parent == null)
                        return com.miletra.authority.resources.ResourceCategory.EmptyResItems;
                    childrenRows = _entityCache.EntityTable.GetChildRows(parent.EntityKey);
                }
                finally { _entityCacheLock.ReleaseReaderLock(); }

                if (childrenRows != null)
                {
                    foreach (com.miletra.authority.resources.IResource r in childrenRows)
                    {
                        if (ResourceJudger.canAct(operatorKey, r.ResKey, VirtualGroupOpType.Admin))
                            items.Add(r);
                    }
                }
                // When at least one child passes the permission check, the parent's own virtual
                // group is put first in the list. A parent with no visible children gives an empty
                // array.
                if (items.Count > 0)
                {
                    var parentKey = (string)parent.ParentEntityKey;
                    if (_missingParents.Contains(parentKey)) parentKey = null;
                    items.Insert(0, new VirtualChildrenGroup(parent.EntityKey, parent.RowCaption, parentKey));
                }
            }
            return items.ToArray();
        }

        public override void getResourceLinkGroupsKey(object resourceKey, IList resourceGroupsKey)
        {
            // Resources never belong to link groups here, so the output list is only cleared.
            resourceGroupsKey.Clear();
        }

        public override void getGroupsParentKey(IList resourceGroupsKey, IList parentGroupsKey)
        {
            _entityCacheLock.AcquireReaderLock(LockWaitTime);
            try
            {
                UpdateCache();
                parentGroupsKey.Clear();
                // The output is not aligned with the input. "vg__all" adds an empty string, and
                // each "vg__" key adds exactly one parent. "mg__" and plain keys add nothing. For
                // example, "vg__42" whose row has parent "7" yields "vg__7". A row with no parent,
                // or one that is not found, yields "vg__all".
                foreach (var rgk in resourceGroupsKey)
                {
                    var resGroupKey = (string)rgk;
                    if ((resGroupKey == AllResCode))
                    {
                        parentGroupsKey.Add(string.Empty);
                    }
                    else if ((resGroupKey.StartsWith(ManualGroupPrefix) || resGroupKey.StartsWith(VirtualGroupPrefix)))
                    {
                        if (resGroupKey.StartsWith(VirtualGroupPrefix))
                        {
                            resGroupKey = resGroupKey.Substring(VirtualGroupPrefix.Length);
                            var entity = _entityCache.EntityTable.FindByResKey(resGroupKey);
                            if (entity != null)
                            {
                                var parentKey = entity.ParentEntityKey;
                                if (!string.IsNullOrEmpty((string)parentKey))
                                {
                                    parentGroupsKey.Add(VirtualGroupPrefix + parentKey);
                                }
                                else
                                {
                                    parentGroupsKey.Add(AllResCode);
                                }
                            }
                            else
                                parentGroupsKey.Add(AllResCode);
                        }
                    }
                }
            }
            finally { _entityCacheLock.ReleaseReaderLock(); }
        }

        public override bool isMatching(object resourceKey, object conditionGroupKey)
        {
            string[] parentKeys = null;
            // The condition group key is expected to carry the "vg__" prefix. For "vg__all" the
            // stripped key is "all".
            var parentKey = ((string)conditionGroupKey).Substring(VirtualGroupPrefix.Length);
            _entityCacheLock.AcquireReaderLock(LockWaitTime);
            try
            {
                UpdateCache();
                var entity = _entityCache.EntityTable.FindByResKey(resourceKey);
                if (entity != null)
                    parentKeys = entity.ParentsEntityKeyDataPath;
            }
            finally { _entityCacheLock.ReleaseReaderLock(); }
            if (parentKeys != null)
            {
                // The row's ancestor path is walked. A match with the stripped key returns true.
                // If an ancestor is in _missingParents, only "vg__all" matches. When no ancestor
                // matches, only "vg__all" matches. A resource that is not found matches nothing.
                foreach (var p in parentKeys)
                {
                    if (!string.IsNullOrEmpty(p))
                    {
                        if (_missingParents.Contains(p))
                            return AllResCode.Equals(conditionGroupKey);
                        if (parentKey.Equals(p))
                            return true;
                    }
                }
                return AllResCode.Equals(conditionGroupKey);
            }
            else
                return false;
        }

        public override void getMatchingResources(object conditionGroupKey, IList resourcesKey)
        {
            resourcesKey.Clear();
            IList<IDataRow> childrenRows;
            var parentKey = ((string)conditionGroupKey).Substring(VirtualGroupPrefix.Length);
            _entityCacheLock.AcquireReaderLock(LockWaitTime);
            try
            {
                UpdateCache();
                // "vg__all" takes every row. Any other group takes the rows that GetAllChildRows
                // returns for the stripped entity key. The list is copied into resourcesKey after
                // the lock is released.
                if (AllResCode.Equals(conditionGroupKey))
                {
                    childrenRows = _entityCache.EntityTable.GetAllRows();
                }
                else
                {
                    childrenRows = _entityCache.EntityTable.GetAllChildRows(parentKey);
                }
            }
            finally { _entityCacheLock.ReleaseReaderLock(); }
            foreach (com.miletra.authority.resources.IResource r in childrenRows)
            {
                resourcesKey.Add(r.ResKey);
            }
        }

        public override void getMatchingConditionGroups(object resourceKey, IList conditionGroupsKey)
        {
            conditionGroupsKey.Clear();
            IDataRow entity;
            _entityCacheLock.AcquireReaderLock(LockWaitTime);
            try
            {
                UpdateCache();
                entity = _entityCache.EntityTable.FindByResKey(resourceKey);
            }
            finally { _entityCacheLock.ReleaseReaderLock(); }
            // A row that is found gets exactly one group: its parent's virtual group, or "vg__all"
            // when the parent is empty or missing. A row that is not found gets none.
            if ((entity != null))
            {
                var parentKey = (string)entity.ParentEntityKey;
                if (!string.IsNullOrEmpty(parentKey) && !_missingParents.Contains(parentKey))
                    conditionGroupsKey.Add(VirtualGroupPrefix + parentKey);
                else
                    conditionGroupsKey.Add(AllResCode);
            }
        }

        public override void getIncludingResourceKeys(IList resItemKeys, IList resourcesKey)
        {
            resourcesKey.Clear();
            _entityCacheLock.AcquireReaderLock(LockWaitTime);
            try
            {
                UpdateCache();

                // Item keys are expanded in order, so overlapping groups can add the same key more
                // than once.
                foreach (string itemKey in resItemKeys)
                {
                    // "vg__all" anywhere in the input replaces everything gathered so far with all
                    // rows and stops. The finally block still releases the lock.
                    if (itemKey == AllResCode)
                    {
                        resourcesKey.Clear();
                        foreach (com.miletra.authority.resources.IResource r in _entityCache.EntityTable.GetAllRows())
                            resourcesKey.Add(r.ResKey);
                        return;
                    }
                    // Manual groups contribute nothing. Virtual groups expand to the child rows of
                    // the stripped key. Plain keys are copied as they are.
                    if (!itemKey.StartsWith(ManualGroupPrefix))
                    {
                        if (itemKey.StartsWith(VirtualGroupPrefix))
                        {
                            var entityKey = itemKey.Substring(VirtualGroupPrefix.Length);
                            foreach (com.miletra.authority.resources.IResource r in _entityCache.EntityTable.GetAllChildRows(entityKey))
                                resourcesKey.Add(r.ResKey);
                        }
                        else
                            resourcesKey.Add(itemKey);
                    }
                }
            }
            finally { _entityCacheLock.ReleaseReaderLock(); }
        }

        /// <summary>
        /// Announces the virtual groups that a row needs. With doSelf set, it announces the row's
        /// own group. It then announces the parent's group unless linksCache already knows it. Rows
        /// without a parent are skipped.
        /// </summary>
        private void AssureEntityVirtualGroup(object entityKey, bool doSelf)
        {
            IDataRow parent = null;
            _entityCacheLock.AcquireReaderLock(LockWaitTime);
            try
            {
                UpdateCache();
                var entity = _entityCache.EntityTable.FindByEntityKey(entityKey);
                if (entity != null && entity.ParentEntityKey != null)
                {
                    if (doSelf)
                    {
                        var virtualGroup = new VirtualChildrenGroup(entity.EntityKey, entity.RowCaption, entity.ParentEntityKey);
                        notifyResourceCreated(virtualGroup, true);
                    }
                    if (linksCache != null && linksCache.isGroup(VirtualGroupPrefix + entity.ParentEntityKey)) return;

                    parent = _entityCache.EntityTable.FindByEntityKey(entity.ParentEntityKey);
                }
            }
            finally { _entityCacheLock.ReleaseReaderLock(); }

            // The parent's group is announced only after the reader lock has been released.
            if (parent != null)
            {
                var virtualGroup = new VirtualChildrenGroup(parent.EntityKey, parent.RowCaption, parent.ParentEntityKey);
                notifyResourceCreated(virtualGroup, true);
            }
        }

        public override void OnEntityInsert(object entityKey)
        {
            AssureEntityVirtualGroup(entityKey, true);

            // The row itself is announced as a plain resource, after its groups exist.
            var res = new ResItemParam { ResKey = entityKey };
            notifyResourceCreated(res, false);
        }

        public override void OnEntityUpdate(object entityKey)
        {
            AssureEntityVirtualGroup(entityKey, false);

            var res = new ResItemParam { ResKey = entityKey };
            // After the row is reported as modified, every resource matching its virtual group is
            // reported too. The same ResItemParam instance is reused, with only ResKey changed.
            notifyResourceModified(res, false);
            var list = new com.miletra.lists.PagedArrayList();
            getMatchingResources(VirtualGroupPrefix + entityKey, list);
            foreach (var key in list)
            {
                res.ResKey = key;
                notifyResourceModified(res, false);
            }
        }

        public override void OnEntityDelete(object entityKey)
        {
            // The row is removed both as a plain resource and as its "vg__" virtual group.
            notifyResourceDeleted(entityKey, false);
            notifyResourceDeleted(VirtualGroupPrefix + entityKey, true);
        }
    }
}
