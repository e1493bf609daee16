/*
 * Serves the lazily loaded entity-group trees for the entity view whose id is kept in the user
 * state under "EntityViewId". Each data set answers one expand request by reading its ParentId: an
 * empty value yields a single synthetic "AllGroups" root, "AllGroups" yields the user's root
 * groups for the view's table, and a numeric id yields that group's children. Every group node
 * carries its neighbouring siblings' ids in a JSON tag, and the sequence ends with a success
 * marker. The parent-group variant also leaves out the group whose id sits in the provider tag.
 */
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using System.Web;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.DataAccess.EntityGroup;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI2.NodeManager;
using CaltaFen.ROL.UI.EntityTree;

namespace CaltaFen.ROL.UI.EntityTree.EntityGroupManager
{
    /// <summary>
    /// Feeds the main group tree. HasChildren for each group comes from QueryIsEndGroup, one query
    /// per yielded item, so expand arrows can appear without loading grandchildren.
    /// </summary>
    [ModelAttribute]
    public class EntityGroupTreeDataSet : TreeDataSet, IWebDataSet, IResultScriptModel
    {
        #region IResultScriptModel 成员
        public override IEnumerable<CaltaFen.ROL.UI.Model.ResultData> GetScriptObjects()
        {
            // Without an entity view id in the user state the iterator yields nothing at all, not
            // even the success marker. The id is stored as an object and reparsed, so a
            // non-numeric value makes int.Parse throw.
            if (Domain.UserState.ContainsKey("EntityViewId"))
            {
                int entityViewId = int.Parse(Domain.UserState["EntityViewId"].ToString());
                EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(entityViewId);
                if (entityViewDefine == null)
                {
                    // An unknown view here, or a missing query instance below, ends the sequence
                    // early, again with no ON_SUCCESS item.
                    yield break;
                }

                IEntityGroupQuery entityGroupQuery = CaltaFen.ROL.DataAccess.EntityGroup.EntityGroupFactory.GetEntityGroupQueryInstance();
                if (entityGroupQuery == null)
                {
                    yield break;
                }

                // An empty ParentId is the first request, so only the synthetic root is returned.
                // Its expand arrow shows only if the user has at least one root group for the
                // view's table.
                if (string.IsNullOrEmpty(this.ParentId))
                {
                    TreeItem treeItem = new TreeItem();
                    // "AllGroups" is both this node's key and the ParentId that comes back when
                    // the client expands it, which is what the next branch matches.
                    treeItem.Key = "AllGroups";
                    treeItem.Title = "所有实体分组";
                    treeItem.ImgClassName = "TreeRootNode";
                    IList<EntityGroupDefine> rootGroups = entityGroupQuery.GetRootGroupsByEntityTable(entityViewDefine.TableID, CaltaFen.Nep.Context.GetRolContext(Context).UserID);
                    treeItem.HasChildren = rootGroups.Count > 0;
                    yield return treeItem;
                }
                else if (this.ParentId == "AllGroups")
                {
                    IList<EntityGroupDefine> rootGroups = entityGroupQuery.GetRootGroupsByEntityTable(entityViewDefine.TableID, CaltaFen.Nep.Context.GetRolContext(Context).UserID);
                    // Each root group becomes a node whose tag records the ids of its neighbours
                    // in list order. Example: groups 5, 8 and 12 give PrevID/NextID of ""/"8",
                    // "5"/"12" and "8"/"". A single group 5 gets ""/"".
                    for (int i = 0; i < rootGroups.Count; ++i)
                    {
                        #region 构建序列信息

                        JsonObject nodeTag = new JsonObject();
                        // The first item is handled here for both one-item and longer lists, so
                        // the next branch only sees the last item of a list with two or more
                        // entries.
                        if (i == 0)
                        {
                            nodeTag["PrevID"] = "";
                            if (i == rootGroups.Count - 1)
                            {
                                nodeTag["NextID"] = "";
                            }
                            else
                            {
                                nodeTag["NextID"] = rootGroups[i + 1].ID.ToString();
                            }
                        }
                        else if (i == rootGroups.Count - 1)
                        {
                            nodeTag["NextID"] = "";
                            if (i == 0)
                            {
                                nodeTag["PrevID"] = "0";
                            }
                            else
                            {
                                nodeTag["PrevID"] = rootGroups[i - 1].ID.ToString();
                            }
                        }
                        else
                        {
                            nodeTag["PrevID"] = rootGroups[i - 1].ID.ToString();
                            nodeTag["NextID"] = rootGroups[i + 1].ID.ToString();
                        }

                        #endregion

                        TreeItem treeItem = new TreeItem();
                        treeItem.Key = rootGroups[i].ID.ToString();
                        treeItem.Title = rootGroups[i].Name;
                        treeItem.ImgClassName = "TreeNormalNode";
                        // HasChildren is the negation of QueryIsEndGroup for this group and the
                        // current user.
                        treeItem.HasChildren = !entityGroupQuery.QueryIsEndGroup(rootGroups[i].ID, CaltaFen.Nep.Context.GetRolContext(Context).UserID);
                        // The neighbour ids travel to the client with the node in its Tag.
                        treeItem.Tag = nodeTag;
                        yield return treeItem;
                    }
                }
                else
                {
                    // Any other ParentId must be a numeric group id, because int.Parse throws on
                    // anything else. Its children get the same neighbour-id tags as root groups.
                    IList<EntityGroupDefine> entityGroups = entityGroupQuery.GetChildGroups(int.Parse(this.ParentId), CaltaFen.Nep.Context.GetRolContext(Context).UserID);
                    for (int i = 0; i < entityGroups.Count; ++i)
                    {
                        #region 构建序列信息

                        JsonObject nodeTag = new JsonObject();
                        if (i == 0)
                        {
                            nodeTag["PrevID"] = "";
                            if (i == entityGroups.Count - 1)
                            {
                                nodeTag["NextID"] = "";
                            }
                            else
                            {
                                nodeTag["NextID"] = entityGroups[i + 1].ID.ToString();
                            }
                        }
                        else if (i == entityGroups.Count - 1)
                        {
                            nodeTag["NextID"] = "";
                            if (i == 0)
                            {
                                nodeTag["PrevID"] = "0";
                            }
                            else
                            {
                                nodeTag["PrevID"] = entityGroups[i - 1].ID.ToString();
                            }
                        }
                        else
                        {
                            nodeTag["PrevID"] = entityGroups[i - 1].ID.ToString();
                            nodeTag["NextID"] = entityGroups[i + 1].ID.ToString();
                        }

                        #endregion

                        TreeItem treeItem = new TreeItem();
                        treeItem.Key = entityGroups[i].ID.ToString();
                        treeItem.Title = entityGroups[i].Name;
                        treeItem.ImgClassName = "TreeNormalNode";
                        treeItem.HasChildren = !entityGroupQuery.QueryIsEndGroup(entityGroups[i].ID, CaltaFen.Nep.Context.GetRolContext(Context).UserID);
                        treeItem.Tag = nodeTag;
                        yield return treeItem;
                    }
                }

                // Appended once, after all items of whichever branch ran.
                yield return DataItem.ON_SUCCESS;
            }
        }
        #endregion 
    }

    /// <summary>
    /// Hosts the tree provider whose SelectedItem other models read, for example the cache reset
    /// form. Its OnLoad does nothing.
    /// </summary>
    [ModelAttribute]
    public class EntityGroupTreeModel : Model<ITreeProvider>
    {
        #region 构造函数
        public EntityGroupTreeModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }
        #endregion

        public override void OnLoad(HttpContext context)
        {
            
        }
    }

    /// <summary>
    /// 实体分组【上级分组】树
    /// </summary>
    [ModelAttribute]
    public class ParentGroupTreeDataSet : TreeDataSet, IWebDataSet, IResultScriptModel
    {
        #region IResultScriptModel 成员
        /// <summary>
        /// Follows the same three-level flow as the group tree above. When Provider.Tag is set, it
        /// holds the id of a group to leave out. It is parsed with int.Parse at every comparison,
        /// so it must be numeric.
        /// </summary>
        public override IEnumerable<CaltaFen.ROL.UI.Model.ResultData> GetScriptObjects()
        {
            if (Domain.UserState.ContainsKey("EntityViewId"))
            {
                int entityViewId = int.Parse(Domain.UserState["EntityViewId"].ToString());
                EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(entityViewId);
                if (entityViewDefine == null)
                {
                    yield break;
                }

                IEntityGroupQuery entityGroupQuery = CaltaFen.ROL.DataAccess.EntityGroup.EntityGroupFactory.GetEntityGroupQueryInstance();
                if (entityGroupQuery == null)
                {
                    yield break;
                }

                if (string.IsNullOrEmpty(this.ParentId))
                {
                    TreeItem treeItem = new TreeItem();
                    treeItem.Key = "AllGroups";
                    treeItem.Title = "所有实体分组";
                    treeItem.ImgClassName = "TreeRootNode";
                    IList<EntityGroupDefine> rootGroups = entityGroupQuery.GetRootGroupsByEntityTable(entityViewDefine.TableID, CaltaFen.Nep.Context.GetRolContext(Context).UserID);
                    bool hasChildren = rootGroups.Count > 0;
                    // Example: with Tag "7" and a single root group 7, the root shows no expand
                    // arrow, because expanding it would list nothing.
                    if (rootGroups.Count == 1 && this.Provider.Tag != null && rootGroups[0].ID == int.Parse(this.Provider.Tag.ToString()))
                    { //主要用于判断，当前实体分组只有根节点，根节点不能选择非根节点即父节点
                        hasChildren = false;
                    }
                    treeItem.HasChildren = hasChildren;
                    yield return treeItem;
                }
                else if (this.ParentId == "AllGroups")
                {
                    IList<EntityGroupDefine> rootGroups = entityGroupQuery.GetRootGroupsByEntityTable(entityViewDefine.TableID, CaltaFen.Nep.Context.GetRolContext(Context).UserID);
                    for (int i = 0; i < rootGroups.Count; ++i)
                    {
                        // Skipping the group also hides its whole subtree here, since children are
                        // fetched only when a shown node is expanded.
                        if (this.Provider.Tag != null && rootGroups[i].ID == int.Parse(this.Provider.Tag.ToString()))
                        {   //排除当前节点
                            continue;
                        }

                        #region 构建序列信息

                        JsonObject nodeTag = new JsonObject();
                        if (i == 0)
                        {
                            nodeTag["PrevID"] = "";
                            if (i == rootGroups.Count - 1)
                            {
                                nodeTag["NextID"] = "";
                            }
                            else
                            {
                                nodeTag["NextID"] = rootGroups[i + 1].ID.ToString();
                            }
                        }
                        else if (i == rootGroups.Count - 1)
                        {
                            nodeTag["NextID"] = "";
                            if (i == 0)
                            {
                                nodeTag["PrevID"] = "0";
                            }
                            else
                            {
                                nodeTag["PrevID"] = rootGroups[i - 1].ID.ToString();
                            }
                        }
                        else
                        {
                            nodeTag["PrevID"] = rootGroups[i - 1].ID.ToString();
                            nodeTag["NextID"] = rootGroups[i + 1].ID.ToString();
                        }

                        #endregion

                        TreeItem treeItem = new TreeItem();
                        treeItem.Key = rootGroups[i].ID.ToString();
                        treeItem.Title = rootGroups[i].Name;
                        treeItem.ImgClassName = "TreeNormalNode";
                        treeItem.Tag = nodeTag;

                        // Here HasChildren needs the child list itself rather than
                        // QueryIsEndGroup, because a group whose only child is the excluded one
                        // must show as a leaf.
                        IList<EntityGroupDefine> childGroups = entityGroupQuery.GetChildGroups(rootGroups[i].ID, CaltaFen.Nep.Context.GetRolContext(Context).UserID);
                        bool hasChildren = childGroups.Count > 0;
                        // Example: with Tag "7", a group 3 whose only child is 7 gets HasChildren
                        // false. With children 7 and 9 it stays true.
                        if (childGroups.Count == 1 && this.Provider.Tag != null && childGroups[0].ID == int.Parse(this.Provider.Tag.ToString()))
                        { //主要用于判断，当前实体分组只有根节点，根节点不能选择非根节点即父节点
                            hasChildren = false;
                        }

                        treeItem.HasChildren = hasChildren;
                        yield return treeItem;
                    }
                }
                else
                {
                    // A numeric ParentId lists that group's children with the same exclusion and
                    // leaf test as the root level.
                    IList<EntityGroupDefine> entityGroups = entityGroupQuery.GetChildGroups(int.Parse(this.ParentId), CaltaFen.Nep.Context.GetRolContext(Context).UserID);
                    for (int i = 0; i < entityGroups.Count; ++i)
                    {
                        if (this.Provider.Tag != null && entityGroups[i].ID == int.Parse(this.Provider.Tag.ToString()))
                        {   //排除当前节点
                            continue;
                        }
                       
                        #region 构建序列信息

                        JsonObject nodeTag = new JsonObject();
                        if (i == 0)
                        {
                            nodeTag["PrevID"] = "";
                            if (i == entityGroups.Count - 1)
                            {
                                nodeTag["NextID"] = "";
                            }
                            else
                            {
                                nodeTag["NextID"] = entityGroups[i + 1].ID.ToString();
                            }
                        }
                        else if (i == entityGroups.Count - 1)
                        {
                            nodeTag["NextID"] = "";
                            if (i == 0)
                            {
                                nodeTag["PrevID"] = "0";
                            }
                            else
                            {
                                nodeTag["PrevID"] = entityGroups[i - 1].ID.ToString();
                            }
                        }
                        else
                        {
                            nodeTag["PrevID"] = entityGroups[i - 1].ID.ToString();
                            nodeTag["NextID"] = entityGroups[i + 1].ID.ToString();
                        }

                        #endregion

                        TreeItem treeItem = new TreeItem();
                        treeItem.Key = entityGroups[i].ID.ToString();
                        treeItem.Title = entityGroups[i].Name;
                        treeItem.ImgClassName = "TreeNormalNode";
                        treeItem.Tag = nodeTag;

                        IList<EntityGroupDefine> childGroups = entityGroupQuery.GetChildGroups(entityGroups[i].ID, CaltaFen.Nep.Context.GetRolContext(Context).UserID);
                        bool hasChildren = childGroups.Count > 0;
                        if (childGroups.Count == 1 && this.Provider.Tag != null && childGroups[0].ID == int.Parse(this.Provider.Tag.ToString()))
                        { //主要用于判断，当前实体分组只有根节点，根节点不能选择非根节点即父节点
                            hasChildren = false;
                        }
                       
                        treeItem.HasChildren = hasChildren;
                        yield return treeItem;
                    }
                }

                // Appended after the items of whichever branch ran, and only when the view and
                // query instance were found.
                yield return DataItem.ON_SUCCESS;
            }
        }
        #endregion
    }

    /// <summary>
    /// Pairs an operation-type string with an untyped parameter. The constructor sets both, and
    /// nothing here constrains either value.
    /// </summary>
    public class ItemStateUpdateMsg
    {
        public string OperateType { get; set; }

        public object Param { get; set; }

        public ItemStateUpdateMsg(string operateType, object param)
        { 
            this.OperateType = operateType;
            this.Param = param;
        }
    }
}
