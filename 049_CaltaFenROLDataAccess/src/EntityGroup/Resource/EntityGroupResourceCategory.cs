/*
 * Registers entity groups with the authority framework as a resource category and answers its tree
 * queries. Every lookup goes through the shared IEntityGroupQuery from EntityGroupFactory. The
 * framework's object keys are converted with Convert.ToInt32, and EntityGroupDefine objects are
 * returned as resources, groups and items. The constructor sets fixed category options, keeps the
 * ControlStringDAO it is given and adds an administrator policy for actor key 1.
 */
using System;
using System.Collections.Generic;

using com.miletra.authority.resources;
using com.miletra.authority.control;

namespace CaltaFen.ROL.DataAccess.EntityGroup.Resource
{
    public class EntityGroupResourceCategory : ResourceCategory
    {
        public static readonly String Code = "EntityGroupResc";
        private readonly ControlStringDAO _controlStringDAO;
        public string OwnerControlString
        {
            get
            {
                String value = String.Empty;
                // The result repeats the packed full-access character once per operation; with the
                // two EntityGroupOperations it is two identical characters.
                Char secChar = ControlDataPacking.getPackedData(ControlData.FullAccess);
                for (int i = 0, n = operationSet.Size; i < n; i++)
                {
                    value += secChar;
                }
                return value;
            }
        }

        public EntityGroupResourceCategory(String key, ResourceKeyType keyType, ControlStringDAO controlStringDAO):base(key ,keyType)
        {
            title = "实体分组";
            businessGroup = null;  // 表示与业务体系无关
            ListOrder = "1100";  // 权限定义列表排序
            // OwnerControlString sizes its result from operationSet, which is set here.
            operationSet = new EntityGroupOperations();
            enableChildrenOperations = false;
            EnableLinksCache = false;
            EnableConditionGroup = false;
            _controlStringDAO = controlStringDAO;
            // Actor key 1 is hard-wired as the administrator who always gets full access.
            addPriorityPolicy(new AdminEntityGroupResourcePolicy(1, this));
        }

        public override ControlStringDAO createControlStringDAO()
        {
            // Returns the DAO passed to the constructor, the same instance on each call.
            return _controlStringDAO;
        }

        public override bool isResGroupKey(object resItemKey)
        {
            // Answers with QueryIsEndGroup for the key under the LIST group type. A key that
            // Convert.ToInt32 cannot convert makes this throw.
            return EntityGroupFactory.GetEntityGroupQueryInstance().QueryIsEndGroup(Convert.ToInt32(resItemKey), (int)EntityGroupType.LIST);
        }

        public override IResource getResource(int operatorKey, object resourceKey)
        {
            // Resources and resource groups resolve through the same QueryGroupByID lookup, with
            // the operator key as the second argument.
            return EntityGroupFactory.GetEntityGroupQueryInstance().QueryGroupByID(Convert.ToInt32(resourceKey),operatorKey);
        }

        public override IResourceGroup getResourceGroup(int operatorKey, object resGroupKey)
        {
            return EntityGroupFactory.GetEntityGroupQueryInstance().QueryGroupByID(Convert.ToInt32(resGroupKey), operatorKey);
        }

        public override IResItem[] getRootItems(int operatorKey)
        {
            IList<EntityGroupDefine> groups = EntityGroupFactory.GetEntityGroupQueryInstance().GetRootGroups(operatorKey);
            // A null root list becomes an empty array, never null.
            if (groups == null)
            {
                return new IResItem[0];
            }

            IResItem[] itms = new IResItem[groups.Count];
            for (int i = 0; i < groups.Count; i++)
            {
                // The cast holds because EntityGroupDefine implements IResItem.
                itms[i] = (IResItem)groups[i];
            }

            return itms;
        }

        public override IResItem[] getChildItems(int operatorKey, object resItemKey)
        {
            // Child groups are fetched for the parent key and copied into an array of the same
            // length.
            IList<EntityGroupDefine> groups = EntityGroupFactory.GetEntityGroupQueryInstance().GetChildGroups(Convert.ToInt32(resItemKey), operatorKey);
            if (groups.Count == 0)
            {
                return new IResItem[0];
            }

            IResItem[] itms = new IResItem[groups.Count];
            for (int i = 0; i < groups.Count; i++)
            {
                itms[i] = (IResItem)groups[i];
            }

            return itms;
        }

        public override void getResourceLinkGroupsKey(Object resourceKey, System.Collections.IList resourceGroupsKey)
        {
            // Adds at most one key, the parent group's ResKey, and adds nothing when no parent is
            // found.
            EntityGroupDefine group = EntityGroupFactory.GetEntityGroupQueryInstance().GetParentGroup(Convert.ToInt32(resourceKey), (int)EntityGroupType.LIST);
            if (group == null)
            {
                return;
            }
            resourceGroupsKey.Add(group.ResKey);
        }

        public override void getGroupsParentKey(System.Collections.IList resourceGroupsKey, System.Collections.IList parentGroupsKey)
        {            
            // One parent lookup runs per key and keys without a parent are skipped, so
            // parentGroupsKey can gain fewer keys than resourceGroupsKey holds. Duplicates are not
            // removed.
            foreach (object key in resourceGroupsKey)
            {
                EntityGroupDefine pGroup = EntityGroupFactory.GetEntityGroupQueryInstance().GetParentGroup(Convert.ToInt32(key), (int)EntityGroupType.LIST);
                if (pGroup != null)
                {
                    parentGroupsKey.Add(pGroup.ResKey);
                }
            }
        }

        public override void getIncludingResourceKeys(System.Collections.IList resItemKeys, System.Collections.IList resourcesKey)
        {            
            foreach (object key in resItemKeys)
            {
                // Keys whose group is not found are skipped; each group found adds its own ResKey,
                // boxed from its ID.
                EntityGroupDefine group = EntityGroupFactory.GetEntityGroupQueryInstance().QueryGroupByID(Convert.ToInt32(key), (int)EntityGroupType.LIST);
                if (group != null)
                {
                    resourcesKey.Add(group.ResKey);
                }
            }
        }
    }
}
