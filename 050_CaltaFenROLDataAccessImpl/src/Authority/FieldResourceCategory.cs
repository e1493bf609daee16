/*
 * Presents data fields as authority resources in a tree of field groups, tables and fields, all
 * keyed by strings made of the prefix "fgd_", "td_" or "fd_" followed by a numeric id. Field
 * groups and tables are the group keys; only "fd_" keys are resources. Lookups go through the data
 * definitions cache and its DataController, except that tables are found by owner group from a map
 * built once in the constructor. Browsing walks root items and then child items by key, while the
 * link, parent and including-key methods translate between fields and the groups and tables that
 * contain them.
 */
using System.Collections.Generic;
using System;
using com.miletra.authority.control;
using com.miletra.authority.resources;
using CaltaFen.Nep;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess.Authority;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
    public class FieldResourceCategory : ResourceCategory
    {
        public const string FieldCategoryCode = "sys_fields";

        public readonly DataDefinitionsCache Cache;

        /// <summary>
        /// Tables bucketed by OwnerGroupID, filled once by InitTableGroups from GetAllTableDefine,
        /// so tables created later are not seen until a new category is built; bucket 0 holds the
        /// tables shown at the root.
        /// </summary>
        private Dictionary<int, List<TableDefine>> _tableGrouping;

        public FieldResourceCategory(DataDefinitionsCache cache, int cacheLevel)
            : base(FieldCategoryCode, ResourceKeyType.String)
        {
            Cache = cache;
            // Must run before any tree method, since GetTablesInGroup reads the map it builds.
            this.InitTableGroups();
            title = "指标";
            businessGroup = null;
            ListOrder = "300";
            operationSet = new FieldOperations();
            enableChildrenOperations = false;
            EnableLinksCache = false;
            EnableConditionGroup = false;
            // Control-string caching is enabled only when cacheLevel is 4 or more.
            setEnableControlStringCache(cacheLevel >= 4);
        }

        private void InitTableGroups()
        {
            _tableGrouping = new Dictionary<int, List<TableDefine>>();
            var tables = Cache.DataController.GetAllTableDefine();
            foreach (TableDefine td in tables)
            {
                List<TableDefine> list;
                // Creates the bucket the first time a group id is seen, so each table lands in
                // exactly one list, the one for its owner group.
                if (!_tableGrouping.TryGetValue(td.OwnerGroupID, out list))
                {
                    list = new List<TableDefine>();
                    _tableGrouping.Add(td.OwnerGroupID, list);
                }
                list.Add(td);
            }
        }

        private List<TableDefine> GetTablesInGroup(int groupId)
        {
            List<TableDefine> result;
            if (!_tableGrouping.TryGetValue(groupId, out result))
            {
                // A group with no tables yields null rather than an empty list; ToArray and the
                // callers treat null as no tables.
                result = null;
            }
            return result;
        }

        private bool IsFieldResource(object resKey)
        {
            if (resKey == null)
            {
                return false;
            }
            // A null key is not a field; otherwise only the "fd_" prefix decides, and the id part
            // is parsed later.
            return resKey.ToString().StartsWith("fd_");
        }

        private bool IsFieldGroupResource(object resKey)
        {
            if (resKey == null)
            {
                return false;
            }
            return resKey.ToString().StartsWith("fgd_");
        }

        private bool IsTableResource(object resKey)
        {
            if (resKey == null)
            {
                return false;
            }
            return resKey.ToString().StartsWith("td_");
        }

        /// <summary>
        /// 只有检测完类型后才能使用.
        /// </summary>
        public static int GetFieldId(object resKey)
        {
            // Drops the three-character prefix and parses the rest, so "fd_42" gives 42; a
            // non-numeric rest throws FormatException.
            return Convert.ToInt32(resKey.ToString().Substring("fd_".Length));
        }

        private int GetFieldGroupId(object resKey)
        {
            // "fgd_7" gives 7 once the four-character prefix is removed.
            return Convert.ToInt32(resKey.ToString().Substring("fgd_".Length));
        }

        private int GetTableId(object resKey)
        {
            return Convert.ToInt32(resKey.ToString().Substring("td_".Length));
        }

        private string GetFieldResKey(int fieldId)
        {
            // Inverse of GetFieldId: 42 becomes "fd_42".
            return "fd_" + fieldId;
        }

        private string GetFieldGroupResKey(int fieldGroupId)
        {
            return "fgd_" + fieldGroupId;
        }

        public override ControlStringDAO createControlStringDAO()
        {
            return new ControlStringDAOImpl(this.Code, ResourceKeyType.String);
        }

        public override IResource getResource(int operatorKey, object resourceKey)
        {
            if (IsFieldResource(resourceKey) == false)
            {
                return null;
            }
            var fieldId = GetFieldId(resourceKey);
            return Cache.FindField(fieldId);
        }

        public override IResourceGroup getResourceGroup(int operatorKey, object resGroupKey)
        {
            if (IsFieldGroupResource(resGroupKey))
            {
                var groupId = GetFieldGroupId(resGroupKey);
                return Cache.DataController.QueryFieldGroup(groupId);
            }
            else
            {
                var tableId = GetTableId(resGroupKey);
                return new TableResourceGroup(Cache, tableId);
            }
        }

        public override bool isResGroupKey(object resItemKey)
        {
            // Tables and field groups are the two group kinds; a null key or an "fd_" field key is
            // neither.
            return IsTableResource(resItemKey) || IsFieldGroupResource(resItemKey);
        }

        private static IResItem[] ToArray(ICollection<FieldGroup> list1, ICollection<TableDefine> list2, ICollection<FieldDefine> list3)
        {
            // Sizes the array from the three lists with null counted as zero, then fills it in the
            // order groups, tables, fields; 2 groups, null tables and 3 fields give a 5-slot array
            // with the groups at 0 and 1.
            var count = (list1 != null ? list1.Count : 0) + (list2 != null ? list2.Count : 0) + (list3 != null ? list3.Count : 0);
            var result = new IResItem[count];
            var i = 0;
            if (list1 != null)
            {
                foreach (var fg in list1)
                {
                    result[i++] = fg;
                }
            }
            if (list2 != null)
            {
                foreach (var td in list2)
                {
                    result[i++] = td;
                }
            }
            if (list3 != null)
            {
                foreach (var fd in list3)
                {
                    result[i++] = fd;
                }
            }
            return result;
        }

        public override IResItem[] getRootItems(int operatorKey)
        {
            // Roots are the root field groups plus the tables whose owner group id is 0; no field
            // sits directly at the root.
            return ToArray(Cache.DataController.QueryAllRootFieldGroups(), GetTablesInGroup(0), null);
        }

        public override IResItem[] getChildItems(int operatorKey, object resItemKey)
        {
            // A field group shows its child groups, its own tables and its fields; every other key
            // is treated as a table, whose only children are its fields.
            if (IsFieldGroupResource(resItemKey))
            {
                var fieldGroupId = GetFieldGroupId(resItemKey);
                return ToArray(Cache.DataController.GetChildFieldGroups(fieldGroupId),
                    GetTablesInGroup(fieldGroupId),
                    Cache.DataController.GetAllFieldsInGroup(fieldGroupId));
            }
            else
            {
                return ToArray(null, null, Cache.DataController.GetAllFieldsInTable(GetTableId(resItemKey)));
            }
        }

        public override void getResourceLinkGroupsKey(object resourceKey, System.Collections.IList resourceGroupsKey)
        {
            // Only field keys have links; group and table keys add nothing.
            if (!IsFieldResource(resourceKey))
            {
                return;
            }
            var fieldId = GetFieldId(resourceKey);
            var fd = Cache.FindField(fieldId);
            if (fd != null)
            {
                // A field whose OwnerTableID is 0 or below belongs to no table, so only its field
                // groups are added for it.
                if (fd.OwnerTableID > 0)
                {
                    resourceGroupsKey.Add(TableResourceGroup.GetTableKey(fd.OwnerTableID));
                }
            }
            var fgs = Cache.DataController.GetAllFieldGroupByFieldId(fieldId);
            if (fgs != null)
            {
                foreach (FieldGroup fg in fgs)
                {
                    resourceGroupsKey.Add(fg.ResKey);
                }
            }
        }

        public override void getGroupsParentKey(System.Collections.IList resourceGroupsKey, System.Collections.IList parentGroupsKey)
        {
            parentGroupsKey.Clear();
            // Unknown groups and tables add no entry here, so the output can be shorter than the
            // input and is not aligned with it by index; field groups give their own
            // ParentGroupKey and tables give the "fgd_" key of their owner group.
            for (int i = 0, len = resourceGroupsKey.Count; i < len; ++i)
            {
                var key = resourceGroupsKey[i];
                if (IsFieldGroupResource(key))
                {
                    var fg = Cache.DataController.QueryFieldGroup(GetFieldGroupId(key));
                    if (fg != null)
                    {
                        parentGroupsKey.Add(fg.ParentGroupKey);
                    }
                }
                else if (IsTableResource(key))
                {
                    var td = Cache.FindTable(GetTableId(key));
                    if (td != null)
                    {
                        // Owner group id 0 still gives a key ("fgd_0"), not null.
                        parentGroupsKey.Add(GetFieldGroupResKey(td.OwnerGroupID));
                    }
                }
            }
        }

        public override void getIncludingResourceKeys(System.Collections.IList resItemKeys, System.Collections.IList resourcesKey)
        {
            resourcesKey.Clear();
            // 从根向下搜索.
            foreach (object resKey in resItemKeys)
            {
                if (IsFieldResource(resKey))
                {
                    // Field keys are already resources and are copied as they are.
                    resourcesKey.Add(resKey);
                    continue;
                }
                var visited = new HashSet<object>();
                // Breadth-first walk: queue holds the keys of one tree level and temp collects the
                // next, so the loop ends once a level adds no child groups or tables. For "fgd_3"
                // with child group 4 and table 7, the first pass adds group 3's fields and queues
                // "fgd_4" and "td_7", and the second pass adds their fields.
                var queue = new List<object>();
                queue.Add(resKey);
                while (queue.Count > 0)
                {
                    var temp = new List<object>(2);
                    for (int i = 0, len = queue.Count; i < len; ++i)
                    {
                        if (IsTableResource(queue[i]))
                        {
                            var td = Cache.FindTable(GetTableId(queue[i]));
                            // A table contributes the fields listed in its table info; a missing
                            // table or missing info adds nothing.
                            var tri = td != null ? Cache.GetTableInfo(td) : null;
                            if (tri != null)
                            {
                                foreach (FieldDefine fd in tri.Fields)
                                {
                                    resourcesKey.Add(fd.ResKey);
                                }
                            }
                        }
                        else
                        {
                            // Any key here that is not a table is parsed as a field group id.
                            var groupId = GetFieldGroupId(queue[i]);
                            var fds = Cache.DataController.GetAllFieldsInGroup(groupId);
                            if (fds != null)
                            {
                                foreach (FieldDefine fd in fds)
                                {
                                    resourcesKey.Add(fd.ResKey);
                                }
                            }
                            var fgs = Cache.DataController.GetChildFieldGroups(groupId);
                            if (fgs != null)
                            {
                                foreach (FieldGroup fg in fgs)
                                {
                                    if (!visited.Contains(fg.ID))
                                    {
                                        temp.Add(GetFieldGroupResKey(fg.ID));
                                    }
                                }
                            }
                            var tables = GetTablesInGroup(groupId);
                            if (tables != null)
                            {
                                foreach (TableDefine td in tables)
                                {
                                    if (!visited.Contains(td.ID + TableResourceGroup.TableOffset))
                                    {
                                        temp.Add(TableResourceGroup.GetTableKey(td.ID));
                                    }
                                }
                            }
                        }
                    }
                    queue = temp;
                }
            }
        }
    }
}
