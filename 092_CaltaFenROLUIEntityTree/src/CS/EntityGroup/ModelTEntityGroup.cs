/*
 * Handles the entity-group tree screen: Action maps a command name to a handler, and each handler
 * reads its inputs from the shared Provider dictionary (SelectedItem, EntityViewId, ParentId,
 * GroupName, SelectedEntities and others), calls an IEntityGroupQuery from EntityGroupFactory, and
 * writes results back to Provider keys such as GroupTreeItems, EntitiesCount, NewItemKey,
 * CurrentItemPath and AlertMessage. GetAllGroups loads one tree level and stores each node's
 * previous and next sibling IDs in its Tag, which MoveUpGroup and MoveDownGroup read later to swap
 * order. After adding, editing or moving a group, GetItemPath gives the root-to-node key path for
 * that group. Every handler except GroupTreeSelect catches exceptions and reports ex.Message
 * through AlertMessage.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.DataAccess.EntityGroup;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI2;
using CaltaFen.ROL.BLL;
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.EntityTree.CS.EntityGroup
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    public class ModelTEntityGroup: Model
    {
        /// <summary>
        /// Unknown names fall through to default and do nothing. Only GetAllGroups returns a value,
        /// which is stored under GroupTreeItems; every other handler writes Provider itself.
        /// </summary>
        public override void Action(string name)
        {
            switch (name)
            {
                case "GetAllGroups":
                    this.Provider["GroupTreeItems"] = GetAllGroups();
                    break;
                case "GroupTreeSelect":
                    GroupTreeSelect();
                    break;
                case "AddGroup":
                    AddGroup();
                    break;
                case "EditGroup":
                    EditGroup();
                    break;
                case "DeleteGroup":
                    DeleteGroup();
                    break;
                case "MoveUpGroup":
                    MoveUpGroup();
                    break;
                case "MoveDownGroup":
                    MoveDownGroup();
                    break;
                case "GetEntities":
                    GetEntities();
                    break;
                case "AddEntityToGroup":
                    AddEntityToGroup();
                    break;
                case "RemoveEntityFromGroup":
                    RemoveEntityFromGroup();
                    break;
                case "ResetGroupCache":
                    ResetGroupCache();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// SelectedGroupItem chooses the scope of the cache reset. "CurrentGroup" resets the
        /// selected group, or every group of the view's table when the root node is selected.
        /// "AutoGroups" resets only the IDs from GetAllAutoGroup. "AllGroups" resets every group ID
        /// for the table. Any other value resets nothing and leaves AlertMessage as it was.
        /// </summary>
        private void ResetGroupCache()
        {
            try
            {
                if (!String.IsNullOrEmpty(this.Provider["SelectedGroupItem"].ToString()))
                {
                    IEntityGroupQuery entityQueryInstance = EntityGroupFactory.GetEntityGroupQueryInstance();
                    if (entityQueryInstance == null)
                    {
                        return;
                    }
                    switch (this.Provider["SelectedGroupItem"].ToString())
                    {
                        case "CurrentGroup":
                            GroupTreeItem dataSource = (GroupTreeItem)this.Provider["SelectedItem"];
                            if (null == dataSource)
                            {
                                return;
                            }
                            // "AllGroups" is the ID of the root node, not a number, so it cannot
                            // go through Convert.ToInt32; the reset is widened to every group of
                            // the view's table instead.
                            if (dataSource.ID.Equals("AllGroups"))
                            {
                                int entityViewID1 = Convert.ToInt32(this.Provider["EntityViewId"]);
                                EntityViewDefine entityViewDefine1 = EntityUtil.GetEntityViewDefine(entityViewID1);
                                if (entityViewDefine1 == null)
                                {
                                    return;
                                }
                                entityQueryInstance.ResetCache(entityQueryInstance.GetAllGroupIDsByEntityTable(entityViewDefine1.TableID, Context.GetRolContext(this.Context).UserID));
                            }
                            else
                            {
                                // A numeric node ID becomes a one-element list; for example, ID
                                // "42" resets the cache for group 42 only.
                                entityQueryInstance.ResetCache(new List<int> { Convert.ToInt32(dataSource.ID) });
                            }
                            this.Provider["AlertMessage"] = string.Empty;
                            break;
                        case "AutoGroups":
                            int entityViewID2 = Convert.ToInt32(this.Provider["EntityViewId"]);
                            EntityViewDefine entityViewDefine2 = EntityUtil.GetEntityViewDefine(entityViewID2);
                            if (entityViewDefine2 == null)
                            {
                                return;
                            }
                            entityQueryInstance.ResetCache(entityQueryInstance.GetAllAutoGroup(entityViewDefine2.TableID, Context.GetRolContext(this.Context).UserID));
                            this.Provider["AlertMessage"] = string.Empty;
                            break;
                        case "AllGroups":
                            int entityViewID3 = Convert.ToInt32(this.Provider["EntityViewId"]);
                            EntityViewDefine entityViewDefine3 = EntityUtil.GetEntityViewDefine(entityViewID3);
                            if (entityViewDefine3 == null)
                            {
                                return;
                            }
                            entityQueryInstance.ResetCache(entityQueryInstance.GetAllGroupIDsByEntityTable(entityViewDefine3.TableID, Context.GetRolContext(this.Context).UserID));
                            this.Provider["AlertMessage"] = string.Empty;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                this.Provider["AlertMessage"] = ex.Message;
            }
        }

        /// <summary>
        /// Removes the SelectedEntities list from the selected group, then queries the group's
        /// members again so EntitiesCount holds the number of members left after the removal.
        /// </summary>
        private void RemoveEntityFromGroup()
        {
            try
            {
                GroupTreeItem dataSource = (GroupTreeItem)this.Provider["SelectedItem"];
                if (null == dataSource)
                {
                    return;
                }

                IEntityGroupQuery entityQueryInstance = EntityGroupFactory.GetEntityGroupQueryInstance();
                if (entityQueryInstance == null)
                {
                    return;
                }

                int groupID = Convert.ToInt32(dataSource.ID);
                entityQueryInstance.QueryGroupByID(groupID, Context.GetRolContext(this.Context).UserID);
                List<string> entityIDArray = (List<string>)this.Provider["SelectedEntities"];
                entityQueryInstance.RemoveEntityFromGroup(entityIDArray, groupID, Context.GetRolContext(this.Context).UserID);

                int entityViewID = Convert.ToInt32(this.Provider["EntityViewId"]);
                EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(entityViewID);
                if (entityViewDefine == null)
                {
                    return;
                }
                // The query object gets the current context and entity view before the member
                // query, as GroupTreeSelect also does.
                entityQueryInstance.Context = this.Context;
                entityQueryInstance.EntityView = entityViewDefine;

                IList<string> entities = entityQueryInstance.QueryEntitysByGroupID(groupID, this.Context, entityViewDefine, Context.GetRolContext(this.Context).UserID);
                this.Provider["EntitiesCount"] = entities.Count;
                this.Provider["AlertMessage"] = string.Empty;
            }
            catch (Exception ex)
            {
                this.Provider["AlertMessage"] = ex.Message;
            }
        }

        /// <summary>
        /// Replaces the group's membership instead of appending. All members are removed first and
        /// the selected list is then inserted, so the two calls must stay in this order. For
        /// example, members A, B, C with selection B, D leave B, D and set EntitiesCount to 2. The
        /// count comes from the list itself, not from a new query.
        /// </summary>
        private void AddEntityToGroup()
        {
            try
            {
                List<string> selectedEntities = (List<string>)this.Provider["SelectedEntities"];
                GroupTreeItem dataSource = (GroupTreeItem)this.Provider["SelectedItem"];

                IEntityGroupQuery entityQueryInstance = EntityGroupFactory.GetEntityGroupQueryInstance();
                if (entityQueryInstance == null)
                {
                    return;
                }

                int groupID = Convert.ToInt32(dataSource.ID);
                entityQueryInstance.RemoveAllEntityFromGroup(groupID, Context.GetRolContext(this.Context).UserID);
                entityQueryInstance.InsertEntitysToGroup(selectedEntities, groupID, Context.GetRolContext(this.Context).UserID);
                this.Provider["EntitiesCount"] = selectedEntities.Count;
                this.Provider["AlertMessage"] = string.Empty;
            }
            catch (Exception ex)
            {
                this.Provider["AlertMessage"] = ex.Message;
            }
        }

        /// <summary>
        /// Writes the selected group's member IDs into SelectedEntities, the same key that
        /// AddEntityToGroup and RemoveEntityFromGroup read back.
        /// </summary>
        private void GetEntities()
        {
            try
            {
                int entityViewID = Convert.ToInt32(this.Provider["EntityViewId"]);
                EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(entityViewID);
                IEntityGroupQuery entityQueryInstance = EntityGroupFactory.GetEntityGroupQueryInstance();
                if (entityQueryInstance == null)
                {
                    return;
                }
                GroupTreeItem dataSource = (GroupTreeItem)this.Provider["SelectedItem"];
                this.Provider["SelectedEntities"] = entityQueryInstance.QueryEntitysByGroupID(Convert.ToInt32(dataSource.ID), this.Context, entityViewDefine, Context.GetRolContext(this.Context).UserID);
                this.Provider["AlertMessage"] = string.Empty;
            }
            catch (Exception ex)
            {
                this.Provider["AlertMessage"] = ex.Message;
            }
        }

        /// <summary>
        /// NextID comes from the Tag that GetAllGroups built when the level was loaded. An empty
        /// value marks the last sibling and produces the "last node, cannot move down" message.
        /// Otherwise the two groups swap order through ExChangeOrder. NewItemKey and
        /// CurrentItemPath then point at the group that moved.
        /// </summary>
        private void MoveDownGroup()
        {
            try
            {
                IEntityGroupQuery entityQueryInstance = EntityGroupFactory.GetEntityGroupQueryInstance();
                GroupTreeItem dataSource = (GroupTreeItem)this.Provider["SelectedItem"];
                JsonObject jsonObj = (JsonObject)dataSource.Tag;
                if (((jsonObj["NextID"]).ToString()) == "")
                {
                    this.Provider["AlertMessage"] = "当前节点为最后一个节点，无法下移！";
                    return;
                }
                int currentID = Convert.ToInt32(dataSource.ID);
                int nextID = Convert.ToInt32(jsonObj["NextID"]);
                EntityGroupDefine current = entityQueryInstance.QueryGroupByID(currentID, Context.GetRolContext(this.Context).UserID);
                EntityGroupDefine next = entityQueryInstance.QueryGroupByID(nextID, Context.GetRolContext(this.Context).UserID);
                entityQueryInstance.ExChangeOrder(current, next, Context.GetRolContext(this.Context).UserID);
                this.Provider["NewItemKey"] = currentID;
                this.Provider["CurrentItemPath"] = GetItemPath(currentID);
                this.Provider["AlertMessage"] = string.Empty;
            }
            catch (Exception ex)
            {
                this.Provider["AlertMessage"] = ex.Message;
            }
        }

        /// <summary>
        /// Works like MoveDownGroup, but uses PrevID: an empty value marks the first sibling and
        /// produces the "first node, cannot move up" message.
        /// </summary>
        private void MoveUpGroup()
        {
            try
            {
                IEntityGroupQuery entityQueryInstance = EntityGroupFactory.GetEntityGroupQueryInstance();
                GroupTreeItem dataSource = (GroupTreeItem)this.Provider["SelectedItem"];
                JsonObject jsonObj = (JsonObject)dataSource.Tag;
                if ((jsonObj["PrevID"]).ToString() == "")
                {
                    this.Provider["AlertMessage"] = "当前节点为第一个节点，无法上移！";
                    return;
                }
                int currentID = Convert.ToInt32(dataSource.ID);
                int prevID = Convert.ToInt32(jsonObj["PrevID"]);
                EntityGroupDefine current = entityQueryInstance.QueryGroupByID(currentID, Context.GetRolContext(this.Context).UserID);
                EntityGroupDefine prev = entityQueryInstance.QueryGroupByID(prevID, Context.GetRolContext(this.Context).UserID);
                entityQueryInstance.ExChangeOrder(current, prev, Context.GetRolContext(this.Context).UserID);
                this.Provider["NewItemKey"] = currentID;
                this.Provider["CurrentItemPath"] = GetItemPath(currentID);
                this.Provider["AlertMessage"] = string.Empty;
            }
            catch (Exception ex)
            {
                this.Provider["AlertMessage"] = ex.Message;
            }
        }

        /// <summary>
        /// Loads the stored group and overwrites its name, description, parent, table and auto
        /// settings with the form values. Turning auto off also clears FilterExp, so a formula left
        /// in the form is not kept. A ParentId of 0 means top level, as in GetAllGroups.
        /// </summary>
        private void EditGroup()
        {
            try
            {
                int entityViewID = Convert.ToInt32(this.Provider["EntityViewId"]);
                EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(entityViewID);
                GroupTreeItem dataSource = (GroupTreeItem)this.Provider["SelectedItem"];
                IEntityGroupQuery entityQueryInstance = EntityGroupFactory.GetEntityGroupQueryInstance();
                EntityGroupDefine group = entityQueryInstance.QueryGroupByID(Convert.ToInt32(dataSource.ID), Context.GetRolContext(this.Context).UserID);
                group.Name = this.Provider["GroupName"].ToString();
                group.Description = this.Provider["Description"].ToString();
                group.ParentID = Convert.ToInt32(this.Provider["ParentId"]);
                group.EntityTableID = entityViewDefine.TableID;
                if ((bool)this.Provider["IsAuto"])
                {
                    group.IsAuto = true;
                    group.FilterExp = this.Provider["MatchedFormula"].ToString();
                }
                else
                {
                    group.IsAuto = false;
                    group.FilterExp = string.Empty;
                }
                entityQueryInstance.UpdateGroup(group, Context.GetRolContext(this.Context).UserID);
                this.Provider["NewItemKey"] = group.ID;
                this.Provider["CurrentItemPath"] = GetItemPath(group.ID);
                this.Provider["AlertMessage"] = string.Empty;
            }
            catch (Exception ex)
            {
                this.Provider["AlertMessage"] = ex.Message;
            }
        }

        /// <summary>
        /// Refuses to delete a group that has any child groups and shows the "has subgroups, cannot
        /// delete" message. Group membership is not checked. On success, AlertMessage is not
        /// cleared and no NewItemKey is set.
        /// </summary>
        private void DeleteGroup()
        {
            try
            {
                GroupTreeItem dataSource = (GroupTreeItem)this.Provider["SelectedItem"];
                IEntityGroupQuery entityQueryInstance = EntityGroupFactory.GetEntityGroupQueryInstance();
                if (entityQueryInstance == null)
                {
                    return;
                }

                if (dataSource != null)
                {
                    IList<EntityGroupDefine> childGroups = entityQueryInstance.GetChildGroups(Convert.ToInt32(dataSource.ID), Context.GetRolContext(this.Context).UserID);
                    if (childGroups.Count > 0)
                    {
                        this.Provider["AlertMessage"] = "当前选中分组存在下级分组，不能删除！";
                        return;
                    }
                    entityQueryInstance.DeleteGroupByID(Convert.ToInt32(dataSource.ID), Context.GetRolContext(this.Context).UserID);
                }
            }
            catch (Exception ex)
            {
                this.Provider["AlertMessage"] = ex.Message;
            }
        }

        /// <summary>
        /// Builds a new group from the form fields. FilterExp is assigned only when IsAuto is true;
        /// otherwise it keeps the EntityGroupDefine default. The key returned by AddGroup becomes
        /// NewItemKey, and its path is computed for the view.
        /// </summary>
        private void AddGroup()
        {
            try
            {
                int newGroupKey = 0;
                IEntityGroupQuery entityQueryInstance = EntityGroupFactory.GetEntityGroupQueryInstance();
                int entityViewID = Convert.ToInt32(this.Provider["EntityViewId"]);
                EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(entityViewID);
                if (entityViewDefine == null)
                {
                    this.Provider["AlertMessage"] = "无法获取实体视图！";
                    return;
                }
                EntityGroupDefine group = new EntityGroupDefine();
                group.Name = this.Provider["GroupName"].ToString();
                group.Description = this.Provider["Description"].ToString();
                group.ParentID = Convert.ToInt32(this.Provider["ParentId"]);
                group.EntityTableID = entityViewDefine.TableID;
                if ((bool)this.Provider["IsAuto"])
                {
                    group.IsAuto = true;
                    group.FilterExp = this.Provider["MatchedFormula"].ToString();
                }

                newGroupKey = entityQueryInstance.AddGroup(group, Context.GetRolContext(this.Context).UserID);
                this.Provider["NewItemKey"] = newGroupKey;
                this.Provider["CurrentItemPath"] = GetItemPath(newGroupKey);
                this.Provider["AlertMessage"] = string.Empty;
            }
            catch (Exception ex)
            {
                this.Provider["AlertMessage"] = ex.Message;
            }
        }

        /// <summary>
        /// Fills the form fields from the selected group. The root node only sets the "root node"
        /// message. ParentGroup shows the fixed "all entity groups" label for top-level groups and
        /// otherwise the parent's name, which takes a second lookup. This handler has no try/catch,
        /// so exceptions reach the caller of Action.
        /// </summary>
        private void GroupTreeSelect()
        {
            GroupTreeItem dataSource = (GroupTreeItem)this.Provider["SelectedItem"];
            if (dataSource != null)
            {
                if (dataSource.ID == "AllGroups")
                {
                    this.Provider["AlertMessage"] = "根节点";
                    return;
                }
                IEntityGroupQuery entityQueryInstance = EntityGroupFactory.GetEntityGroupQueryInstance();
                if (entityQueryInstance == null)
                {
                    return;
                }
                EntityGroupDefine group = entityQueryInstance.QueryGroupByID(Convert.ToInt32(dataSource.ID), Context.GetRolContext(this.Context).UserID);
                if (group == null)
                {
                    this.Provider["AlertMessage"] = "分组信息读取失败！";
                    return;
                }
                this.Provider["GroupName"] = group.Name;
                this.Provider["Description"] = group.Description;
                this.Provider["ParentGroup"] = group.ParentID == 0 ? "所有实体分组" : entityQueryInstance.QueryGroupByID(group.ParentID, Context.GetRolContext(this.Context).UserID).Name;
                this.Provider["ParentId"] = group.ParentID;

                if (group.IsAuto)
                {
                    this.Provider["IsAuto"] = true;
                    this.Provider["MatchedFormula"] = group.FilterExp;
                }
                else
                {
                    this.Provider["IsAuto"] = false;
                    this.Provider["MatchedFormula"] = string.Empty;
                }

                // With no entity view, or view ID 0, the member count is skipped and EntitiesCount
                // keeps its previous value.
                if (null == this.Provider["EntityViewId"] || Convert.ToInt32(this.Provider["EntityViewId"]) == 0)
                {
                    return;
                }
                int entityViewID = Convert.ToInt32(this.Provider["EntityViewId"]);
                EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(entityViewID);
                if (entityViewDefine == null)
                {
                    return;
                }
                entityQueryInstance.Context = this.Context;
                entityQueryInstance.EntityView = entityViewDefine;

                IList<string> entities = entityQueryInstance.QueryEntitysByGroupID(Convert.ToInt32(dataSource.ID), this.Context, entityViewDefine, Context.GetRolContext(this.Context).UserID);
                this.Provider["EntitiesCount"] = entities.Count;
            }
        }
        /// <summary>
        /// Returns the nodes of a single level: root groups of the view's table when ParentId is 0,
        /// otherwise the children of ParentId. A null EntityViewId returns an empty list without a
        /// message. HasChildren is the negation of QueryIsEndGroup, so each node costs one extra
        /// query.
        /// </summary>
        private List<GroupTreeItem> GetAllGroups()
        {
            try
            {
                List<GroupTreeItem> categories = new List<GroupTreeItem>();
                if (null == this.Provider["EntityViewId"])
                {
                    return categories;
                }
                int entityViewID = Convert.ToInt32(this.Provider["EntityViewId"]);
                EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(entityViewID);
                if (entityViewDefine == null)
                {
                    this.Provider["AlertMessage"] = "实体视图有误，获取实体分组失败！";
                    return categories;
                }
                IEntityGroupQuery enityQueryInstance = EntityGroupFactory.GetEntityGroupQueryInstance();
                if (enityQueryInstance == null)
                {
                    this.Provider["AlertMessage"] = "实体分组获取失败，请联系管理员！";
                    return categories;
                }

                if (Convert.ToInt32(this.Provider["ParentId"]) == 0)
                {
                    IList<EntityGroupDefine> rootGroups = enityQueryInstance.GetRootGroupsByEntityTable(entityViewDefine.TableID, Context.GetRolContext(this.Context).UserID);
                    for (int i = 0; i < rootGroups.Count; i++)
                    {
                        JsonObject jsonObj = new JsonObject();
                        // The Tag links each sibling to its neighbours by ID string, with "" at
                        // both ends. For example, siblings 5, 8, 9 give 5:(prev "", next "8"),
                        // 8:("5","9") and 9:("8",""). A single sibling gets "" for both.
                        if (i == 0)
                        {
                            jsonObj["PrevID"] = "";
                            if (i == rootGroups.Count - 1)
                            {
                                jsonObj["NextID"] = "";
                            }
                            else
                            {
                                jsonObj["NextID"] = rootGroups[i + 1].ID.ToString();
                            }
                        }
                        else if (i == rootGroups.Count - 1)
                        {
                            jsonObj["NextID"] = "";
                            if (i == 0)
                            {
                                jsonObj["PrevID"] = "0";
                            }
                            else
                            {
                                jsonObj["PrevID"] = rootGroups[i - 1].ID.ToString();
                            }
                        }
                        else
                        {
                            jsonObj["PrevID"] = rootGroups[i - 1].ID.ToString();
                            jsonObj["NextID"] = rootGroups[i + 1].ID.ToString();
                        }
                        GroupTreeItem group = new GroupTreeItem();
                        group.ID = rootGroups[i].ID.ToString();
                        group.Name = rootGroups[i].Name;
                        group.HasChildren = !enityQueryInstance.QueryIsEndGroup(rootGroups[i].ID, Context.GetRolContext(this.Context).UserID);
                        group.Tag = jsonObj;
                        categories.Add(group);
                    }
                    return categories;
                }
                else
                {
                    // Child levels use the same prev/next linking as root levels.
                    IList<EntityGroupDefine> childGroups = enityQueryInstance.GetChildGroups(Convert.ToInt32(this.Provider["ParentId"]), Context.GetRolContext(this.Context).UserID);
                    for (int i = 0; i < childGroups.Count; i++)
                    {
                        JsonObject jsonObj = new JsonObject();
                        if (i == 0)
                        {
                            jsonObj["PrevID"] = "";
                            if (i == childGroups.Count - 1)
                            {
                                jsonObj["NextID"] = "";
                            }
                            else
                            {
                                jsonObj["NextID"] = childGroups[i + 1].ID.ToString();
                            }
                        }
                        else if (i == childGroups.Count - 1)
                        {
                            jsonObj["NextID"] = "";
                            if (i == 0)
                            {
                                jsonObj["PrevID"] = "0";
                            }
                            else
                            {
                                jsonObj["PrevID"] = childGroups[i - 1].ID.ToString();
                            }
                        }
                        else
                        {
                            jsonObj["PrevID"] = childGroups[i - 1].ID.ToString();
                            jsonObj["NextID"] = childGroups[i + 1].ID.ToString();
                        }
                        GroupTreeItem group = new GroupTreeItem();
                        group.ID = childGroups[i].ID.ToString();
                        group.Name = childGroups[i].Name;
                        group.HasChildren = !enityQueryInstance.QueryIsEndGroup(childGroups[i].ID, Context.GetRolContext(this.Context).UserID);
                        group.Tag = jsonObj;
                        categories.Add(group);
                    }
                    return categories;
                }
            }
            catch (Exception ex)
            {
                // On failure the error is shown and an empty list is returned, so Action stores an
                // empty GroupTreeItems.
                this.Provider["AlertMessage"] = ex.Message;
                return new List<GroupTreeItem>();
            }
        }

        /// <summary>
        /// Walks GetParentGroup upward from itemKey until it returns null, building a child-first
        /// list that ends in "AllGroups", then reverses it. For example, group 12 under 7 under
        /// top-level 3 builds "12,7,3,AllGroups" and returns ["AllGroups","3","7","12"]. The loop
        /// ends only when a null parent is returned. Returns null if no query instance is
        /// available.
        /// </summary>
        public string[] GetItemPath(int itemKey)
        {
            IEntityGroupQuery entityGroupQueryInstance = EntityGroupFactory.GetEntityGroupQueryInstance();
            if (entityGroupQueryInstance == null)
            {
                return null;
            }
            string result = itemKey.ToString();
            EntityGroupDefine parentGroupDefine;
            while (true)
            {
                parentGroupDefine = entityGroupQueryInstance.GetParentGroup(itemKey, Context.GetRolContext(this.Context).UserID);
                if (null == parentGroupDefine)
                {
                    result = result + ",AllGroups";
                    break;
                }
                if (string.IsNullOrEmpty(parentGroupDefine.ID.ToString()))
                {
                    result = result + "," + parentGroupDefine.ID + ",AllGroups";
                    break;
                }
                result = result + "," + parentGroupDefine.ID;
                itemKey = parentGroupDefine.ID;
            }
            // Splits the comma list and fills the array back to front, so index 0 holds the root
            // key.
            string[] tempArrary1 = result.Split(new char[] { ',' });
            string[] tempArrary2 = new string[tempArrary1.Length];
            for (int i = 0; i < tempArrary1.Length; i++ )
            {
                tempArrary2[tempArrary1.Length - i - 1] = tempArrary1[i];
            }
            return tempArrary2;
        }

        #region GroupTreeItem
        /// <summary>
        /// Node sent to the tree view. ID is the group ID as a string, or "AllGroups" for the root.
        /// Tag holds the JsonObject with PrevID and NextID set by GetAllGroups.
        /// </summary>
        [Serializable]
        public class GroupTreeItem
        {
            public string ID { get; set; }
            public string Name { get; set; }
            public bool HasChildren { get; set; }
            public object Tag { get; set; }
        }
        #endregion
    }
}
