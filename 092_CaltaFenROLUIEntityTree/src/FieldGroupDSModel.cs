/*
 * Supplies the entity-management tree with one page of child nodes for a parent node id, as a lazy
 * iterator of tree items. An empty parent id lists the root field groups. A "g_" id lists that
 * group's child groups and then its entity tables. Any other id is read as a two-character prefix
 * followed by a table id, and lists that table's entity views. Groups and tables share one page of
 * at most 20 items, resumed from the provider's Index. Each table or view node gets a Tag chosen
 * from its dated-version setup and the task definitions.
 */
using CaltaFen.Nep.Security;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace CaltaFen.ROL.UI.EntityTree
{
    [CaltaFen.ROL.UI.Model.Common.Model]
    public class FieldGroupDSModel : CaltaFen.ROL.UI.Controls.Data.TreeDataSet, CaltaFen.ROL.UI.Controls.Data.IWebDataSet, CaltaFen.ROL.UI.Model.IResultScriptModel
    {
        /// <summary>
        /// Page size checked by the group loop and the entity-table loop in GetScriptObjects.
        /// </summary>
        private const int maxRenderSize = 20;

        /// <summary>
        /// Nothing is prepared on load; all data is read when GetScriptObjects is enumerated.
        /// </summary>
        public override void OnLoad(HttpContext context) { }

        /// <summary>
        /// As an iterator, none of this runs until the caller enumerates the result, and each
        /// definitions lookup happens per yielded item.
        /// </summary>
        public override IEnumerable<ResultData> GetScriptObjects()
        {
            // Index is the number of items already delivered for this parent, so a later request
            // resumes after them; group positions come first, then table positions.
            int currentIndex = ((IResultScriptModelProvider)Provider).Index;
            int renderCount = 0;
            // Cleared when a loop stops at maxRenderSize, which suppresses the closing ON_SUCCESS
            // marker for this page.
            bool pagingEnabled = true;
            IDataDefinitionsManager manager = CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance();
            CaltaFen.ROL.Definitions.IDataDefinitionsRuntimeController controller = manager.GetRuntimeController();
            CaltaFen.ROL.Definitions.IEntityViewRuntimeController evController = manager.GetEntityViewRuntimeController();
            ICollection<FieldGroup> fields = null;
            // Child groups are looked up only under the root or a group node; for table nodes
            // fields stays null and the group loop is skipped. The text after "g_" must parse as
            // an int.
            if (string.IsNullOrEmpty(this.ParentId) || this.ParentId.Substring(0, 2) == "g_")
            {
                fields = string.IsNullOrEmpty(this.ParentId) ? controller.QueryAllRootFieldGroups() :
                    controller.GetChildFieldGroups(int.Parse(this.ParentId.Substring(2)));
            }
            if (fields != null)
            {
                // renderCount is still 0 here, so the loop starts at the paging offset; with 20
                // already yielded, the check stops on the 21st candidate.
                for (int i = currentIndex + renderCount; i < fields.Count; i++)
                {
                    if (renderCount >= maxRenderSize)
                    {
                        pagingEnabled = false;
                        break;
                    }
                    FieldGroup field = fields.ElementAt(i);

                    // Groups with no master entity table anywhere beneath them are skipped and not
                    // counted toward the page, yet they still occupy a position in fields and so
                    // in the paging index.
                    ICollection<TableDefine> childEntities = QueryAllEntityTableDefinesByGroupId(field.ID, controller);
                    if (childEntities == null || childEntities.Count == 0)
                    {
                        continue;
                    }

                    // The tooltip is HTML, so the free-text description is encoded while the
                    // counts are plain numbers; 3 child groups and 12 tables add the lines
                    // "子分组:3个" and "实体:12个".
                    string groupDesc = "描述:" + HttpUtility.HtmlEncode(field.Description);
                    ICollection<FieldGroup> childGroups = controller.GetChildFieldGroups(field.ID);
                    groupDesc += "<br />子分组:" + (childGroups == null ? 0 : childGroups.Count) + "个";
                    groupDesc += "<br />实体:" + childEntities.Count + "个";
                    // The "g_" prefix on the id is what routes a later request for this node's
                    // children back into the group branch.
                    TreeItem groupItem = new TreeItem("g_" + field.ID, field.Title,
                        "entitymanage_treeitem_folder", null, groupDesc, true);
                    renderCount++;
                    yield return groupItem;
                }
            }
            // Entity tables are added only if the groups left room on the page.
            if (renderCount < maxRenderSize)
            {
                // The root level shows groups only, never tables.
                if (string.IsNullOrEmpty(this.ParentId))
                {
                }
                else if (this.ParentId.Substring(0, 1) == "g")
                {
                    // The entity list continues the index after the groups, and shares the page
                    // limit with the groups already yielded.
                    int entityStart = Math.Max(0, currentIndex - (fields == null ? 0 : fields.Count));
                    // Only tables directly in this group are listed, as filtered by
                    // FindEntityTableDefines; tables in subgroups appear when those subgroups are
                    // expanded. Example: with 10 groups and Index 25, listing starts at table 15.
                    ICollection<TableDefine> childEntities = FindEntityTableDefines(controller.QueryTableDefineByGroupId(int.Parse(this.ParentId.Substring(2))));
                    for (int i = entityStart; i < childEntities.Count; i++)
                    {
                        if (renderCount >= maxRenderSize)
                        {
                            pagingEnabled = false;
                            break;
                        }

                        TableDefine table = childEntities.ElementAt(i);
                        bool isPeriod = false;

                        // isPeriod is passed as the last TreeItem argument. It is true only for a
                        // non-period master table with more than one entity view, which is the
                        // same condition under which the table branch below lists that table's
                        // views.
                        if (table.Kind == TableKind.MasterEntity && !PeriodHelper.IsPeriodEntity(table.ID))
                        {
                            IList<EntityViewDefine> entityViews = evController.GetEntityViewByTable(table.ID);

                            if (entityViews != null && entityViews.Count > 1)
                            {
                                isPeriod = true;
                            }
                        }


                        string tableDesc = "描述:" + HttpUtility.HtmlEncode(table.Description);

                        // The id is "1_" for dated-version tables or "0_" otherwise, followed by
                        // the table id; undated table 42 gets "0_42".
                        TreeItem item = new TreeItem((table.SupportDatedVersion ? "1_" : "0_") + table.ID, table.Title,
                        "entitymanage_treeitem_file", null, tableDesc, isPeriod);

                        // Tag is "1_" when the table has dated versions, "0_" when neither it nor
                        // its key's source table has them, and "2_<periodId>_<taskId>" when the
                        // source table is dated and a task uses this table as its master.
                        if (table.SupportDatedVersion)
                        {
                            item.Tag = "1_";
                        }
                        else
                        {
                            // Follows the first business-key field through ReferField links until
                            // a field with ReferField of 0 or less is reached, then takes the
                            // table behind that field's default view; BizKeyFieldsID needs at
                            // least one entry.
                            int firstFieldId = table.BizKeyFieldsID[0];
                            while (EntityUtil.GetFieldDefine(firstFieldId).ReferField > 0)
                            {
                                firstFieldId = EntityUtil.GetFieldDefine(firstFieldId).ReferField;
                            }
                            TableDefine tableDefine = EntityUtil.GetTableDefine(EntityUtil.GetDefaultViewByFieldDefine(firstFieldId).TableID);

                            if (tableDefine.SupportDatedVersion)
                            {
                                IList<TaskDefine> allTasks = EntityUtil.GetAllTasks(base.Context);
                                // Only tasks with two or more master entities count. Of the first
                                // two entities, index 0 is the period if IsPeriodView accepts it,
                                // otherwise index 1 is. Every matching task overwrites Tag, so the
                                // last match wins; with no match, Tag keeps whatever the TreeItem
                                // started with.
                                foreach (TaskDefine eachTask in allTasks)
                                {
                                    if (eachTask.MasterEntitiesID.Count() >= 2)
                                    {
                                        int masterId = 0;
                                        int periodId = 0;
                                        if (EntityUtil.IsPeriodView(base.Context, eachTask.MasterEntitiesID[0]))
                                        {
                                            masterId = eachTask.MasterEntitiesID[1];
                                            periodId = eachTask.MasterEntitiesID[0];
                                        }
                                        else
                                        {
                                            masterId = eachTask.MasterEntitiesID[0];
                                            periodId = eachTask.MasterEntitiesID[1];
                                        }
                                        if (EntityUtil.GetEntityViewDefine(masterId).TableID == table.ID)
                                        {
                                            // Period view 7 in task 3 gives "2_7_3".
                                            item.Tag = "2_" + periodId + "_" + eachTask.ID;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                item.Tag = "0_";
                            }
                        }
                        // Period status is reported as "1" or "0", because Convert.ToInt16 maps
                        // true to 1 and false to 0. This check goes through the data access layer,
                        // apart from the definition-based checks above.
                        Dictionary<string, string> customData = new Dictionary<string, string>();
                        ISimpleAccess access = DefaultDataAccessProvider.NewSimpleAccess(base.Context);
                        bool isPeriodEntity = access.IsPeriodEntity(table.ID);
                        customData.Add("TableKind", table.Kind.ToString());
                        customData.Add("isPeriod", Convert.ToInt16(isPeriodEntity).ToString());
                        item.CustomDatas = customData;
                        renderCount++;
                        yield return item;
                    }
                }
                else
                {
                    // The two-character prefix ("0_" or "1_") is stripped and the rest is parsed
                    // as the table id; a missing table or one failing the non-period master check
                    // yields no children.
                    TableDefine table = controller.QueryTableDefine(int.Parse(this.ParentId.Substring(2)));
                    if (table != null && table.Kind == TableKind.MasterEntity && !PeriodHelper.IsPeriodEntity(table.ID))
                    {
                        IList<EntityViewDefine> evDefines = evController.GetEntityViewByTable(table.ID);
                        // Views resume from the paging offset, and this loop compares renderCount
                        // with no page size, so every remaining view is yielded in one pass.
                        for (int i = currentIndex + renderCount; i < evDefines.Count; i++)
                        {
                            string entityViewDesc = "描述:" + evDefines[i].Title;

                            // View ids take the form "3_<0|1>_<tableId>_<viewId>"; view 5 of
                            // undated table 42 gets "3_0_42_5".
                            TreeItem item = new TreeItem(
                                "3_" + (table.SupportDatedVersion ? "1_" : "0_") +
                                table.ID + "_" +
                                evDefines[i].ID.ToString(), evDefines[i].Title,
                                "entitymanage_treeitem_file", null, entityViewDesc, false);
                            // Tag is derived exactly as for table nodes above, from the owning
                            // table.
                            if (table.SupportDatedVersion)
                            {
                                item.Tag = "1_";
                            }
                            else
                            {
                                int firstFieldId = table.BizKeyFieldsID[0];
                                while (EntityUtil.GetFieldDefine(firstFieldId).ReferField > 0)
                                {
                                    firstFieldId = EntityUtil.GetFieldDefine(firstFieldId).ReferField;
                                }
                                TableDefine tableDefine = EntityUtil.GetTableDefine(EntityUtil.GetDefaultViewByFieldDefine(firstFieldId).TableID);

                                if (tableDefine.SupportDatedVersion)
                                {
                                    IList<TaskDefine> allTasks = EntityUtil.GetAllTasks(base.Context);
                                    foreach (TaskDefine eachTask in allTasks)
                                    {
                                        if (eachTask.MasterEntitiesID.Count() < 2)
                                        {
                                            continue;
                                        }
                                        int masterId = 0;
                                        int periodId = 0;
                                        if (EntityUtil.IsPeriodView(base.Context, eachTask.MasterEntitiesID[0]))
                                        {
                                            masterId = eachTask.MasterEntitiesID[1];
                                            periodId = eachTask.MasterEntitiesID[0];
                                        }
                                        else
                                        {
                                            masterId = eachTask.MasterEntitiesID[0];
                                            periodId = eachTask.MasterEntitiesID[1];
                                        }
                                        if (EntityUtil.GetEntityViewDefine(masterId).TableID == table.ID)
                                        {
                                            item.Tag = "2_" + periodId + "_" + eachTask.ID;
                                        }
                                    }
                                }
                                else
                                {
                                    item.Tag = "0_";
                                }
                            }
                            renderCount++;
                            yield return item;
                        }
                    }
                }
            }
            // ON_SUCCESS is yielded last only when no loop stopped at maxRenderSize.
            if (pagingEnabled)
            {
                yield return DataItem.ON_SUCCESS;
            }
            yield break;
        }

        /// <summary>
        /// 寻找实体表定义
        /// </summary>
        private List<TableDefine> FindEntityTableDefines(IEnumerable<TableDefine> allTableDefines)
        {
            // Keeps a table only if it has a default view, is a MasterEntity, and that default
            // view is not a period view; null input yields an empty list, never null.
            List<TableDefine> tableDefines = new List<TableDefine>();
            if (allTableDefines != null)
            {
                foreach (TableDefine item in allTableDefines)
                {
                    if (EntityUtil.GetDefaultView(item.ID) != null &&
                        item.Kind == TableKind.MasterEntity && !EntityUtil.IsPeriodView(Context, EntityUtil.GetDefaultView(item.ID).ID))
                    {
                        tableDefines.Add(item);
                    }
                }
            }
            return tableDefines;
        }

        /// <summary>
        /// 根据父结点id获取直接关联实体定义，递归查询所有子节点
        /// </summary>
        private List<TableDefine> QueryAllEntityTableDefinesByGroupId(int groupId, IDataDefinitionsRuntimeController dataDefinitionsRuntimeController)
        {
            // Works depth-first: the tables of all descendant groups come first, then this group's
            // own tables, each filtered by FindEntityTableDefines; the caller uses the result to
            // skip empty groups and to show the count.
            List<TableDefine> tableDefines = new List<TableDefine>();

            ICollection<FieldGroup> childGroups = dataDefinitionsRuntimeController.GetChildFieldGroups(groupId);
            if (childGroups != null && childGroups.Count > 0)
            {
                foreach (var item in childGroups)
                {
                    tableDefines.AddRange(QueryAllEntityTableDefinesByGroupId(item.ID, dataDefinitionsRuntimeController));
                }
            }
            tableDefines.AddRange(FindEntityTableDefines(dataDefinitionsRuntimeController.QueryTableDefineByGroupId(groupId)));
            return tableDefines;
        }
    }
}
