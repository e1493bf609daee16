/*
 * Exposes data areas and their groups as an authority resource category keyed by strings, reading
 * everything through the data-area definition cache and its controller. Group keys are numeric ids
 * written as text, while data areas are keyed by codes that start with a letter; isResGroupKey
 * tells the two apart, and the child, link and including-key methods branch on it before parsing.
 * The reserved key "DefaultAreaResCode" is neither a group nor a resolvable area, so lookups on it
 * return null or add nothing. Browsing goes from root items to child items per group key;
 * permission expansion uses the link, parent and including-key methods.
 */
using System;
using System.Collections.Generic;
using com.miletra.authority.control;
using com.miletra.authority.resources;
using CaltaFen.Nep;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess.Authority;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;
namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
    public class DataAreaResourceCategory : ResourceCategory
    {
        public const string ModalCategoryCode = "sys_dataAreaModals";
        /// <summary>
        /// Source of every area and group lookup; the controller reached through it supplies
        /// groups, ungrouped areas and the area-to-group links.
        /// </summary>
        private readonly DataAreaDefinitionCache _areaCache;

        public DataAreaResourceCategory(DataAreaDefinitionCache cache, int cacheLevel)
            : base(ModalCategoryCode, ResourceKeyType.String)
        {
            _areaCache = cache;
            title = "数据分区";
            businessGroup = null;
            ListOrder = "600";
            operationSet = new DataAreaOperations();
            enableChildrenOperations = false;
            EnableLinksCache = false;
            EnableConditionGroup = false;
            // Control-string caching is on only at cache level 4 or above, so level 3 leaves it
            // off and level 4 or 5 turns it on.
            setEnableControlStringCache(cacheLevel >= 4);
            addPriorityPolicy(new DefaultAreaResourcePolicy(this));
        }

        public override ControlStringDAO createControlStringDAO()
        {
            return new ControlStringDAOImpl(this.Code, ResourceKeyType.String);
        }

        public override IResource getResource(int operatorKey, object resourceKey)
        {
            // The reserved default key has no modal in the cache, so it resolves to no resource;
            // any other key must be a string code or the cast below throws.
            if (resourceKey.Equals("DefaultAreaResCode"))
            {
                return null;
            }
            string modalCode = (string)resourceKey;
            return _areaCache.FindModal(modalCode);
        }

        public override IResourceGroup getResourceGroup(int operatorKey, object resGroupKey)
        {
            // Parsing ToString() accepts a key given as text or as a boxed int, so "12" and 12
            // both give id 12; a non-numeric key throws FormatException.
            int id = int.Parse(resGroupKey.ToString());
            return _areaCache.Contoller.QueryGroupById(id);
        }

        public override bool isResGroupKey(object resItemKey)
        {
            if (resItemKey.ToString().Equals("DefaultAreaResCode"))
            {
                return false;
            }
            // A key whose first character is not a letter is a group id, so "12" is a group and
            // "area1" is a data area; an empty key throws from the [0] index.
            return !char.IsLetter(resItemKey.ToString()[0]);
        }

        public override IResItem[] getRootItems(int operatorKey)
        {
            // The root level lists the top-level groups first, then the areas that belong to no
            // group.
            System.Collections.Generic.List<DataAreaGroup> list1 = this._areaCache.Contoller.GetRootGroup();
            System.Collections.Generic.List<DataAreaDefine> list2 = this._areaCache.Contoller.GetAllUnGroupedDataAreas();
            System.Collections.Generic.List<IResItem> items = new System.Collections.Generic.List<IResItem>();
            foreach (DataAreaGroup item in list1)
            {
                items.Add(item);
            }
            foreach (DataAreaDefine item in list2)
            {
                // Areas with an empty code are left out of the tree.
                if(!item.Code.Equals("")){
                    items.Add(item);
                }
            }
            return items.ToArray();
        }

        /// <summary>
        /// Merges child groups and child areas into one array with the groups first; a null list
        /// counts as empty, and areas with an empty code are dropped.
        /// </summary>
        private static  IResItem[] ToArray(System.Collections.Generic.IList<DataAreaGroup> list1, System.Collections.Generic.ICollection<DataAreaDefine> list2)
        {
            System.Collections.Generic.List<IResItem> items = new System.Collections.Generic.List<IResItem>();
            int num1 = (list1 != null ? list1.Count : 0) + (list2 != null ? list2.Count : 0);
            if (list1 != null)
            {
               
                foreach (DataAreaGroup item in list1)
                {
                    items.Add(item);
                }
            }
            if (list2 != null)
            {
                foreach (DataAreaDefine item in list2)
                {
                    if (!item.Code.Equals(""))
                    {
                        items.Add(item);
                    }
                }
            }
            return items.ToArray();
        }

        public override IResItem[] getChildItems(int operatorKey, object resItemKey)
        {
            // Data areas are leaves, so only group keys have children.
            if (!isResGroupKey(resItemKey))
            {
                return EmptyResItems;
            }
            int id = int.Parse(resItemKey.ToString());
            return ToArray(this._areaCache.Contoller.GetChildGroup(id), this._areaCache.Contoller.GetChildAreasByGroup(id));
        }

        public override void getResourceLinkGroupsKey(object resourceKey, System.Collections.IList resourceGroupsKey)
        {
            // A group key links to its single parent group id; a data-area code links to every
            // group it is attached to.
            if (isResGroupKey(resourceKey))
            {
                int groupId = int.Parse(resourceKey.ToString());
                DataAreaGroup group = _areaCache.Contoller.QueryGroupById(groupId);
                if (group == null)
                {
                    return;
                }
                resourceGroupsKey.Add(group.ParentID);
            }
            else
            {
                //define special key for default Area
                if (resourceKey.ToString().Equals("DefaultAreaResCode"))
                {
                    return;
                }
                string code = (string)resourceKey;
                DataAreaDefine define = this._areaCache.Contoller.QueryDataAreaByCode(code);
               
                // An unknown code has no define, so it links to no groups.
                if (define == null)
                {
                    return;
                }
                System.Collections.Generic.List<int> ids = this._areaCache.Contoller.GetAllLinkGroupIdByAreaId(define.ID);
                foreach(int groupId in ids){
                    resourceGroupsKey.Add(groupId);
                }
               
            }
        }


        public override void getGroupsParentKey(System.Collections.IList resourceGroupsKey, System.Collections.IList parentGroupsKey)
        {
            // The output is cleared, then gets exactly one entry per input key in the same order,
            // with null where the group id is not found, so callers can pair entries by index.
            parentGroupsKey.Clear();
            for (var i = 0; i < resourceGroupsKey.Count; i++)
            {
                object key = resourceGroupsKey[i];
                int id = int.Parse(key.ToString());
                DataAreaGroup define = this._areaCache.Contoller.QueryGroupById(id);
                parentGroupsKey.Add(define != null ? define.ParentGroupKey :null);
            }
        }

        public override void getIncludingResourceKeys(System.Collections.IList resItemKeys, System.Collections.IList resourcesKey)
        {
            // Expands each requested key into plain area keys: area codes pass through unchanged,
            // and each group is replaced by the ResKey of every area GetChildAreasByGroup returns
            // for it with true as its second argument.
            resourcesKey.Clear();
            foreach (object resKey in resItemKeys)
            {
                if (!isResGroupKey(resKey))
                {
                    resourcesKey.Add(resKey);
                }
                else
                {
                    int groupId = int.Parse(resKey.ToString());
                    System.Collections.Generic.List<DataAreaDefine> areas = this._areaCache.Contoller.GetChildAreasByGroup(groupId,true);
                    if (areas != null)
                    {
                        foreach (DataAreaDefine define in areas)
                        {
                            resourcesKey.Add(define.ResKey);
                        }
                    }
                }
            }
        }



    }

}
