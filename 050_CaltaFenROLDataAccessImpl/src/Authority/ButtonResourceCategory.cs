/*
 * Exposes toolbar buttons as an authority resource category with string keys, taking every button
 * from an AuthorityButtonResources instance that each category creates for itself. Root items are
 * one entry per button, and the children of a key are the buttons whose Group contains that key.
 * Resource groups are not used, so parent lookups answer with a single null root. The constructor
 * sets the title, order, operations and cache switches, and turns on the control string cache only
 * from cache level 4 upward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.miletra.authority;
using com.miletra.authority.resources;
using com.miletra.authority.control;

using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess.Authority;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
    public class ButtonResourceCategory : ResourceCategory
    {
        public const string ButtonCategoryCode = "sys_buttons";
        public const int TaskKeyOffset = 1879048192;//2^28 + 2^29 + 2^30

        /// <summary>
        /// Source of all button definitions; every lookup goes through it.
        /// </summary>
        private readonly AuthorityButtonResources _viewCache;

        #region 构造
        public ButtonResourceCategory(int cacheLevel)
            : base(ButtonCategoryCode, ResourceKeyType.String)
        {
            _viewCache = new AuthorityButtonResources();

            //缺省的一些信息
            this.title = "按钮";
            this.businessGroup = null;
            this.ListOrder = "1200";

            //操作集合
            this.operationSet = new ButtonOperations();

            //是否支持子项操作
            enableChildrenOperations = false;

            //是否启用资源对象关系缓存
            this.EnableLinksCache = false;
            //是否启用条件资源缓存，需要配置制定缓存的等级
            this.EnableConditionGroup = false;

            //是否启用只读访问控制数据字符串缓存
            this.setEnableControlStringCache(cacheLevel >= 4);
        }
        #endregion

        public override ControlStringDAO createControlStringDAO()
        {
            // Control strings are stored under this category's code with string keys.
            return new ControlStringDAOImpl(this.Code, ResourceKeyType.String);
        }

        #region ResourceCategory 成员

        public override IResource getResource(int operatorKey, object resourceKey)
        {
            // Resource keys must be strings; the cast fails for any other type.
            string strPlanCode = (string)resourceKey;

            return _viewCache.GetButtonResource(strPlanCode);
        }

        public override IResourceGroup getResourceGroup(int operatorKey, object resGroupKey)
        {
            //没有资源组
            return null;
        }

        public override bool isResGroupKey(object resItemKey)
        {
            return false;
        }

        public override IResItem[] getRootItems(int operatorKey)
        {
            List<ToolBarButton> list = _viewCache.GetAllButtonResources();
            // A null list from the cache gives an empty array rather than null.
            int length = list == null ? 0 : list.Count;
            IResItem[] tbs = new IResItem[length];

            if (list == null)
                return tbs;

            for (int i = 0; i < length; i++)
            {
                // Each root item uses the button's Name as its key and shows its Title.
                tbs[i] = new ResourceGroupImpl { ResKey = list[i].Name, Title = list[i].Title };
            }

            return tbs;
        }

        private static IResItem[] ToArray(IList<ToolBarButton> items, string code)
        {
            //分组按钮仅支持一级
            List<IResItem> resItems = new List<IResItem>();
            if (items != null)
            {
                foreach (ToolBarButton tb in items)
                {
                    // Only Group membership is tested, so a button is a child of every key its
                    // Group contains.
                    if (tb.Group.Contains(code))
                    {
                        resItems.Add((IResItem)tb);
                    }
                }
            }
            return resItems.ToArray();
        }

        public override IResItem[] getChildItems(int operatorKey, object resItemKey)
        {
            string planCode = (string)resItemKey;

            // A null or empty key yields the shared EmptyResItems.
            if (string.IsNullOrEmpty(planCode))
                return EmptyResItems;

            return ToArray(_viewCache.GetAllButtonResources(), planCode);
        }

        /// <summary>
        /// No link groups are added; the list passed in is left as it is.
        /// </summary>
        public override void getResourceLinkGroupsKey(object resourceKey, IList resourceGroupsKey)
        {
        }

        public override void getGroupsParentKey(IList resourceGroupsKey, IList parentGroupsKey)
        {
            //父资源组都是根
            parentGroupsKey.Clear();
            // The list is cleared and then given one null entry, so the root is reported as the
            // only parent for any input.
            parentGroupsKey.Add(null);
        }

        public override void getIncludingResourceKeys(IList resItemKeys, IList resourcesKey)
        {
            //翻译包含的资源
            resourcesKey.Clear();
            // Each item key becomes a resource key of the same value, cast to string.
            foreach (object resItemKey in resItemKeys)
            {
                string planCode = (string)resItemKey;

                resourcesKey.Add(planCode);
            }
        }

        #endregion
    }
}
