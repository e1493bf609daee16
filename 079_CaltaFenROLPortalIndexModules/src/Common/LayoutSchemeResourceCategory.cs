/*
 * Exposes layout schemes to the authority framework as a resource category with read, update and
 * delete operations. Each scheme is both a resource, keyed by its ID, and a group, keyed by the
 * bitwise complement of its ID. Group keys are therefore negative, and isResGroupKey tells the two
 * apart by sign. Scheme lookups go through the cache's controller, and getRootItems returns one
 * group per scheme. Control-string caching is enabled only when the configured cache level reaches
 * the group level.
 */
using System;
using System.Collections.Generic;
using com.miletra.authority.control;
using com.miletra.authority.resources;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.PortalIndexModules.Common
{
    public class LayoutSchemeOperations : OperationSet
    {
        public const int Read = 0;
        public const int Update = 1;
        public const int Delete = 2;

        public LayoutSchemeOperations()
            : base(3)
        {
            // Each Operation's int array lists the indexes of other operations it refers to:
            // Update lists Read, and Delete lists Read and Update.
            this.setOperation(0, new Operation(0, "读取", null));
            this.setOperation(1, new Operation(1, "修改", new int[] { 0 }));
            this.setOperation(2, new Operation(2, "删除", new int[] { 0, 1 }));
        }
    }

    /// <summary>
    /// Plain holder for the group items built by getRootItems, which sets only ResKey and Title.
    /// </summary>
    class LayoutSchemeResourceGroup : IResourceGroup
    {
        public Object ParentGroupKey
        {
            get;
            set;
        }


        public bool IsConditional
        {
            get;
            set;
        }


        public String ConditionExpression
        {
            get;
            set;
        }


        public Object VirtualChildrenRootKey
        {
            get;
            set;
        }


        public Object ResKey
        {
            get;
            set;
        }


        public String Title
        {
            get;
            set;
        }
    }

    public class LayoutSchemeResourceCategory : ResourceCategory
    {
        private readonly LayoutSchemeDefinitionCache _layoutSchemeCache;

        public const String LayoutSchemeCategoryCode = "sys_LayoutSchemes";

        /// <summary>
        /// cacheLevel is compared with ControlCacheLevel.Group, and control-string caching is
        /// enabled at that level or above.
        /// </summary>
        public LayoutSchemeResourceCategory(LayoutSchemeDefinitionCache cache, int cacheLevel)
            : base(LayoutSchemeResourceCategory.LayoutSchemeCategoryCode, ResourceKeyType.Integer)
        {
            this._layoutSchemeCache = cache;

            this.title = "首页方案1.0";
            this.businessGroup = null;
            this.operationSet = new LayoutSchemeOperations();
            this.enableChildrenOperations = false;

            this.EnableLinksCache = false;

            this.EnableConditionGroup = false;

            this.setEnableControlStringCache(cacheLevel >= (int)ControlCacheLevel.Group);
        }


        public override ControlStringDAO createControlStringDAO()
        {
            return new ControlStringDAOImpl(this.Code, ResourceKeyType.Integer);
        }

        public override IResource getResource(int operatorKey, Object resourceKey)
        {
            // The key is unboxed straight to int, so a key of any other type throws
            // InvalidCastException.
            int nkey = (int)resourceKey;

            LayoutScheme.LayoutScheme layoutScheme = this._layoutSchemeCache.FindLayoutScheme(nkey);
            return layoutScheme;
        }

        public override IResourceGroup getResourceGroup(int operatorKey, Object resGroupKey)
        {
            // Group keys are complements of scheme IDs. For example, key -6 gives ~(-6) = 5, so
            // scheme 5 is returned as the group.
            int nkey = ~(int)resGroupKey;
            LayoutScheme.LayoutScheme layoutScheme = this._layoutSchemeCache.Contoller.GetOneLayoutScheme(nkey);
            return layoutScheme;
        }

        public override bool isResGroupKey(Object resItemKey)
        {
            int nkey = (int)resItemKey;
            // Any ID of 0 or more complements to a negative number, so a negative key marks a
            // group; for example, ~0 is -1.
            return nkey < 0;
        }

        public override IResItem[] getRootItems(int operatorKey)
        {
            List<LayoutScheme.LayoutScheme> layoutSchemeModuleCategorys = this._layoutSchemeCache.Contoller.GetAllLayoutScheme();
            // A null list from the controller yields an empty array rather than null. For schemes
            // with IDs 3 and 7, the groups get ResKey -4 and -8.
            int count = layoutSchemeModuleCategorys == null ? 0 : layoutSchemeModuleCategorys.Count;

            IResItem[] reslist = new IResItem[count];

            if (layoutSchemeModuleCategorys != null)
            {
                for (int i = 0; i < count; i++)
                {
                    LayoutScheme.LayoutScheme layoutScheme = layoutSchemeModuleCategorys[i];

                    reslist[i] = new LayoutSchemeResourceGroup()
                    {
                        ResKey = (~layoutScheme.ID),
                        Title = layoutScheme.Title,
                    };
                }
            }

            return reslist;
        }

        /// <summary>
        /// Copies the schemes into an IResItem array in list order; null input gives a zero-length
        /// array.
        /// </summary>
        private static IResItem[] ToArray(IList<LayoutScheme.LayoutScheme> list1)
        {
            int count = list1 != null ? list1.Count : 0;

            IResItem[] reslist = new IResItem[count];
            int idx = 0;

            if (list1 != null)
            {
                foreach (LayoutScheme.LayoutScheme layoutScheme in list1)
                {
                    reslist[idx++] = layoutScheme;
                }
            }

            return reslist;
        }

        public override IResItem[] getChildItems(int operatorKey, Object resItemKey)
        {
            // For group key -6, nkey is 5 and ToArray receives null, so the result is a
            // zero-length array. A complement of 0 or less returns EmptyResItems.
            int nkey = ~(int)resItemKey;

            if (nkey <= 0)
                return EmptyResItems;

            List<LayoutScheme.LayoutScheme> list1 = null;

            return LayoutSchemeResourceCategory.ToArray(list1);
        }

        public override void getResourceLinkGroupsKey(Object resourceKey, System.Collections.IList resourceGroupsKey)
        {
            int nKey = (int)resourceKey;

            LayoutScheme.LayoutScheme layoutScheme = null;

            // A scheme is looked up only for a resource key, and its group key (the complemented
            // ID) is added; a group key adds nothing to the list.
            if (!this.isResGroupKey(nKey))
            {
                layoutScheme = this._layoutSchemeCache.Contoller.GetOneLayoutScheme(nKey);
            }

            if (layoutScheme != null)
            {
                resourceGroupsKey.Add(~layoutScheme.ID);
            }
        }

        public override void getGroupsParentKey(System.Collections.IList resourceGroupsKey, System.Collections.IList parentGroupsKey)
        {
            // The list is cleared and nothing is added back, so callers always receive an empty
            // parent list. The loop only unboxes each key to int.
            parentGroupsKey.Clear();

            for (int i = 0, count = resourceGroupsKey.Count; i < count; i++)
            {
                Object resGroupKey = resourceGroupsKey[i];
                int nResGroupKey = (int)resGroupKey;
            }
        }

        public override void getIncludingResourceKeys(System.Collections.IList resItemKeys, System.Collections.IList resourcesKey)
        {
            resourcesKey.Clear();

            foreach (Object resKey in resItemKeys)
            {
                int nResKey = (int)resKey;

                // A positive key is a scheme ID and is kept as is. A zero or negative key adds the
                // ResKey of every scheme, and each such key adds the whole list again.
                if (nResKey > 0)
                {
                    resourcesKey.Add(resKey);
                }
                else
                {
                    List<LayoutScheme.LayoutScheme> layoutSchemes = this._layoutSchemeCache.Contoller.GetAllLayoutScheme();

                    if (layoutSchemes != null)
                    {
                        foreach (LayoutScheme.LayoutScheme layoutScheme in layoutSchemes)
                        {
                            resourcesKey.Add(layoutScheme.ResKey);
                        }
                    }
                }
            }
        }
    }
}
