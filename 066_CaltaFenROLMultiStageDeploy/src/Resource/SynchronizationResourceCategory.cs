/*
 * Presents synchronization schemes, and the groups that hold them, as one resource category tree.
 * A key counts as a group whenever GroupManager knows it, and any other key is treated as a
 * scheme; this test steers child, link-group and inclusion lookups. Root items are the operator's
 * root groups followed by schemes that belong to no group. A group's children are its sub-groups
 * followed by its linked schemes. Access decisions come only from the admin policy for actor key
 * 1, and group lookups run with operator key 1.
 */
using System;
using System.Collections;
using com.miletra.authority.control;
using com.miletra.authority.resources;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.MultiStageDeploy.DataManage;
using System.Collections.Generic;

namespace CaltaFen.ROL.MultiStageDeploy.Resource
{
    public class SynchronizationResourceCategory : ResourceCategory
    {
        public new static readonly string Code = "SynchronizationResc";

        /// <summary>
        /// Builds the admin's full control string: one FullAccess character for each slot of the
        /// operation set.
        /// </summary>
        public string OwnerControlString
        {
            get
            {
                string result = string.Empty;
                char ch = ControlDataPacking.getPackedData(ControlData.FullAccess);
                for (int i = 0, j = this.operationSet.Size; i < j; i++)
                {
                    result += ch;
                }
                return result;
            }
        }

        public SynchronizationResourceCategory(string key, ResourceKeyType keyType, ControlStringDAO controlStringDAO, int cacheLevel)
            : base(key, keyType)
        {
            this.title = "同步方案";
            this.businessGroup = null;
            this.ListOrder = "999";
            this.operationSet = new SynchronizationOperations();
            this.enableChildrenOperations = false;
            this.EnableLinksCache = false;
            this.EnableConditionGroup = false;
            _controlStringDAO = controlStringDAO;
            // Only the admin policy is registered, so this category's own policies decide nothing
            // for actors other than key 1.
            this.addPriorityPolicy(new AdminSynchronizationResourcePolicy(1, this));

            // The cache is enabled only at cacheLevel 4 or above, the same threshold the server
            // category uses.
            this.setEnableControlStringCache(cacheLevel >= 4);
        }

        private readonly ControlStringDAO _controlStringDAO;

        public override ControlStringDAO createControlStringDAO()
        {
            return this._controlStringDAO;
        }

        public override bool isResGroupKey(object resItemKey)
        {
            // Group ids are checked first everywhere, so a key that exists both as a group and as
            // a scheme is treated as a group.
            return MSDManagerFactory.GetDataManageInstance().GroupManager.ExistGroup(Convert.ToInt32(resItemKey));
        }

        public override IResource getResource(int operatorKey, object resourceKey)
        {
            return MSDManagerFactory.GetDataManageInstance().SchemeManager.QuerySynchronization(Convert.ToInt32(resourceKey), operatorKey);
        }

        public override IResourceGroup getResourceGroup(int operatorKey, object resGroupKey)
        {
            return MSDManagerFactory.GetDataManageInstance().GroupManager.QuerySynchronizationGroup(Convert.ToInt32(resGroupKey),
                operatorKey);
        }

        public override IResItem[] getRootItems(int operatorKey)
        {
            List<SynchSchemeGroup> idents = new List<SynchSchemeGroup>();
            MSDManagerFactory.GetDataManageInstance().GroupManager.GetRootGroups(idents, operatorKey);

            // Schemes linked to no group are listed at the root, next to the root groups.
            List<SynchScheme> result = MSDManagerFactory.GetDataManageInstance().LinkManager.GetSchemeNoInGroup(operatorKey);

            // The array is sized for both lists, with groups at the front and schemes after them.
            // For example, 2 groups and 3 loose schemes fill indexes 0 to 1 with groups and 2 to 4
            // with schemes.
            IResItem[] items = new IResItem[idents.Count + result.Count];
            int i = 0;
            foreach (SynchSchemeGroup group in idents)
            {
                items[i++] = group;
            }
            foreach (SynchScheme ident in result)
            {
                items[i++] = ident;
            }

            return items;
        }

        public override IResItem[] getChildItems(int operatorKey, object resItemKey)
        {
            // Only groups have children; a scheme key yields an empty array.
            if (isResGroupKey(resItemKey))
            {
                IMSDDataManager dm = MSDManagerFactory.GetDataManageInstance();
                List<SynchSchemeGroup> idents = new List<SynchSchemeGroup>();
                dm.GroupManager.GetChildGroups(idents, Convert.ToInt32(resItemKey), operatorKey);
                List<SynchScheme> schemes = new List<SynchScheme>();
                dm.LinkManager.GetGroupLinkedSchemes(Convert.ToInt32(resItemKey), schemes, operatorKey);

                IResItem[] items = new IResItem[idents.Count + schemes.Count];
                int i = 0;
                foreach (SynchSchemeGroup group in idents)
                {
                    items[i++] = group;
                }
                foreach (SynchScheme ident in schemes)
                {
                    items[i++] = ident;
                }

                return items;
            }
            else
            {
                return new IResItem[0];
            }
        }

        public override void getResourceLinkGroupsKey(object resourceKey, IList resourceGroupsKey)
        {
            IMSDDataManager dm = MSDManagerFactory.GetDataManageInstance();
            if (isResGroupKey(resourceKey))
            {
                // For a group key, the group's own Id is added rather than its parent's id. Parent
                // ids come from getGroupsParentKey.
                SynchSchemeGroup group = dm.GroupManager.QuerySynchronizationGroup(Convert.ToInt32(resourceKey), 1);
                if (group == null)
                {
                    return;
                }
                resourceGroupsKey.Add(group.Id);
            }
            else
            {
                // A scheme key adds every group the scheme is linked to, once the scheme is
                // confirmed to exist. An unknown key adds nothing.
                SynchScheme scheme = dm.SchemeManager.QuerySynchronization(Convert.ToInt32(resourceKey), 1);
                if (scheme == null)
                {
                    return;
                }
                dm.LinkManager.GetSchemeLinkedGroupIds(Convert.ToInt32(resourceKey), resourceGroupsKey);
            }
        }

        public override void getGroupsParentKey(IList resourceGroupsKey, IList parentGroupsKey)
        {
            IMSDDataManager dm = MSDManagerFactory.GetDataManageInstance();
            foreach (object groupKey in resourceGroupsKey)
            {
                SynchSchemeGroup group = dm.GroupManager.QuerySynchronizationGroup(Convert.ToInt32(groupKey), 1);
                // Missing or top-level groups are skipped, and the remaining keys in the list are
                // still examined.
                if (group == null || group.ParentGroupId == 0)
                {
                    continue;
                }
                // Each call climbs only one level, so sibling groups add the same parent id once
                // each.
                parentGroupsKey.Add(group.ParentGroupId);
            }
        }

        public override void getIncludingResourceKeys(IList resItemKeys, IList resourcesKey)
        {
            IMSDDataManager dm = MSDManagerFactory.GetDataManageInstance();
            foreach (object resItemKey in resItemKeys)
            {
                // Keys are copied exactly as given, without converting them to int. Keys that
                // match neither a group nor a scheme are dropped.
                if (dm.GroupManager.ExistGroup(Convert.ToInt32(resItemKey)))
                {
                    resourcesKey.Add(resItemKey);
                }
                else if (dm.SchemeManager.ExistSynchronization(Convert.ToInt32(resItemKey)))
                {
                    resourcesKey.Add(resItemKey);
                }
            }
        }
    }
}
