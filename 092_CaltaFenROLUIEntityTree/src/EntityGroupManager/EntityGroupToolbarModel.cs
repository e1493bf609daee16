/*
 * Builds the group toolbar of the entity group manager and turns each click into group operations
 * on the server, plus client script appended to Domain.AfterScript. OnLoad adds six buttons, all
 * routed to OnSchedulerItemClick. On first load it sends an "Init" ItemStateUpdateMsg, which
 * OnItemStateUpdate uses to disable buttons; later "GroupSelect" and "CreateGroup" messages enable
 * them again from the tree selection. Clicks read the selected node from EntityGroupTreeModel and
 * form values from the EntityGroupManagerModel provider, and share the Domain.UserState keys
 * "OperateType" and "EntityViewId". After a save or move, GetItemPath rebuilds the key path so the
 * tree reselects and unfolds that group.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.EntityGroup;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace CaltaFen.ROL.UI.EntityTree.EntityGroupManager
{
    /// <summary>
    /// Button state here depends on the messages sent by this class and by the other models in the
    /// same Domain, so a new operation type must be handled in OnItemStateUpdate to affect these
    /// buttons.
    /// </summary>
    [Model]
    public class EntityGroupToolbarModel : WebToolbar
    {
        /// <summary>
        /// Toolbar items are added on every request, postbacks included, because a click on a
        /// postback is dispatched through the handler attached here. Only the first load calls
        /// Update and sends the "Init" message.
        /// </summary>
        public override void OnLoad(HttpContext context)
        {
            base.OnLoad(context);

            // The first argument is the key that OnSchedulerItemClick switches on and that
            // SetEnabled targets. Renaming a button means changing all three places.
            AddToolbarItem("CreateGroup", "新建", "", "CreateItem", "none", "default", 0, true, OnSchedulerItemClick);
            AddToolbarItem("DeleteGroup", "删除", "", "DeleteItem", "none", "default", 0, true, OnSchedulerItemClick);
            AddToolbarItem("SaveDataChange", "保存", "", "SaveItem", "none", "default", 0, true, OnSchedulerItemClick);
            AddToolbarItem("MoveUpGroup", "上移", "", "MoveUpItem", "none", "default", 0, true, OnSchedulerItemClick);
            AddToolbarItem("MoveDownGroup", "下移", "", "MoveDownItem", "none", "default", 0, true, OnSchedulerItemClick);
            AddToolbarItem("ResetCache", "重置缓存", "", "ResetItem", "none", "default", 0, true, OnSchedulerItemClick);

            if (!IsPostBack)
            {
                Update();

                SendMessage(new ItemStateUpdateMsg("Init", null));
            }

            Register<ItemStateUpdateMsg>(OnItemStateUpdate);
        }

        /// <summary>
        /// Sets which buttons are enabled from the message's OperateType. "EntitySelect" and any
        /// unknown type leave the toolbar unchanged.
        /// </summary>
        private void OnItemStateUpdate(object sender, ItemStateUpdateMsg msg)
        {
            HtmlTreeItem selectItem = this.Domain.FindModel<EntityGroupTreeModel>().Provider.SelectedItem;
            switch (msg.OperateType)
            {
                case "Init":
                    this.SetEnabled("DeleteGroup", false);
                    this.SetEnabled("SaveDataChange", false);
                    this.SetEnabled("MoveUpGroup", false);
                    this.SetEnabled("MoveDownGroup", false);
                    break;
                case "GroupSelect":
                    this.SetEnabled("DeleteGroup", true);
                    // Save stays disabled on the "AllGroups" node, which GetItemPath treats as the
                    // root of every path. Delete is enabled even there.
                    this.SetEnabled("SaveDataChange", !selectItem.Key.Equals("AllGroups"));
                    // With no Param, the move buttons keep whatever state they had before.
                    if (msg.Param == null)
                        return;
                    // Param is a JSON string whose PrevID and NextID name the neighbouring
                    // siblings. An empty value means there is no sibling that way, so PrevID ""
                    // disables Move Up.
                    JsonObject tag = (JsonObject)(msg.Param as string);
                    this.SetEnabled("MoveUpGroup", !string.IsNullOrEmpty(tag["PrevID"].ToString()));
                    this.SetEnabled("MoveDownGroup", !string.IsNullOrEmpty(tag["NextID"].ToString()));
                    break;
                case "EntitySelect":
                    break;
                // While a new group is being filled in, only Save is available, so Delete and the
                // move buttons can't act on the previously selected group.
                case "CreateGroup":
                    this.SetEnabled("DeleteGroup", false);
                    this.SetEnabled("SaveDataChange", true);
                    this.SetEnabled("MoveUpGroup", false);
                    this.SetEnabled("MoveDownGroup", false);
                    break;
            }
        }

        /// <summary>
        /// Receives the name of the clicked toolbar item. If the factory gives no query instance,
        /// every click, including ResetCache, returns silently without showing an alert.
        /// </summary>
        protected void OnSchedulerItemClick(string name)
        {
            var componentModel = ((Model<IEntityGroupManagerProvider>)this.Domain.FindModel<EntityGroupManagerModel>()).Provider;
            HtmlTreeItem selectItem = this.Domain.FindModel<EntityGroupTreeModel>().Provider.SelectedItem;
            WebWindowDefine define = new WebWindowDefine();
            var iEntityGroupQuery = EntityGroupFactory.GetEntityGroupQueryInstance();
            if (iEntityGroupQuery == null)
                return;
            switch (name)
            {
                case "CreateGroup":
                    try
                    {
                        // "AddGroup" tells SaveDataChange to insert rather than update.
                        // SaveDataChange also accepts "EditGroup", which this class never sets.
                        this.Domain.UserState["OperateType"] = "AddGroup";
                        componentModel.GroupName = string.Empty;
                        componentModel.Description = string.Empty;
                        // A selected group other than the root becomes the preset parent of the
                        // new group. With no selection, or with the root selected, the client gets
                        // parent 0 and the root title.
                        if (selectItem != null && !selectItem.Key.Equals("AllGroups"))
                        {
                            EntityGroupDefine entityGroupDefine = iEntityGroupQuery.QueryGroupByID(int.Parse(selectItem.Key), Nep.Context.GetRolContext(Context).UserID);
                            if (entityGroupDefine != null)
                            {
                                ModelDomain ArgScript = this.Domain;
                                // The group name is encoded because it sits inside a single-quoted
                                // JavaScript literal. The ID is an int, so it is inserted as is.
                                string argScript = ArgScript.AfterScript + "$.m('EntityGroupManagerModel').onInitParentGroup({dialogvalue:" + entityGroupDefine.ID + ", dialogtitle:'" + HttpUtility.JavaScriptStringEncode(entityGroupDefine.Name) + "'});";
                                ArgScript.AfterScript = argScript;
                            }
                            else
                                this.Domain.AfterScript += "$.m('EntityGroupManagerModel').onInitParentGroup({dialogvalue:0, dialogtitle:'所有实体分组'});";
                        }
                        else
                            this.Domain.AfterScript += "$.m('EntityGroupManagerModel').onInitParentGroup({dialogvalue:0, dialogtitle:'所有实体分组'});";
                        componentModel.MatchedFormula = string.Empty;
                        // The "CreateGroup" message disables Delete and the move buttons in this
                        // toolbar. The parent tree is reloaded next, and then the client is told
                        // to show content panel 2.
                        this.SendMessage(new ItemStateUpdateMsg("CreateGroup", null));
                        this.Domain.FindModel<EntityGroupManagerModel>().ReloadParentTree(false);
                        this.Domain.AfterScript += "$.m('EntityGroupManagerModel').onShowGroupContent(2);";
                        break;
                    }
                    catch (Exception ex)
                    {
                        // Error messages are encoded into a jAlert and appended to AfterScript, so
                        // script queued earlier in the request still runs.
                        ModelDomain ArgScript = this.Domain;
                        string argScript = ArgScript.AfterScript + "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                        ArgScript.AfterScript = argScript;
                        break;
                    }
                case "DeleteGroup":
                    try
                    {
                        // This case only checks the group and asks for confirmation. The client
                        // gets the key and the command name "DeleteEntityGroup"; the deletion
                        // itself is not done in this method.
                        if (selectItem == null)
                            return;
                        IList<EntityGroupDefine> childGroups = iEntityGroupQuery.GetChildGroups(int.Parse(selectItem.Key), Nep.Context.GetRolContext(Context).UserID);
                        // A group that still has child groups is refused before the confirmation
                        // is even shown.
                        if (childGroups.Count > 0)
                        {
                            this.Domain.AfterScript += "jAlert('当前选中分组存在下级分组，不能删除！', '系统提示', null);";
                            return;
                        }
                        ModelDomain ArgScript = this.Domain;
                        string argScript = ArgScript.AfterScript + "$.m('EntityGroupManagerModel').onOperateComfirm({showInfo:'确定要删除此分组吗？', commandArgs:'" + selectItem.Key + "', commandName:'DeleteEntityGroup'});";
                        ArgScript.AfterScript = argScript;
                        break;
                    }
                    catch (Exception ex)
                    {
                        ModelDomain ArgScript = this.Domain;
                        string argScript = ArgScript.AfterScript + "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                        ArgScript.AfterScript = argScript;
                        break;
                    }
                case "SaveDataChange":
                    try
                    {
                        // Checks run in this order: name and parent, then the formula when auto is
                        // on, then OperateType, then EntityViewId (which fails silently), then the
                        // entity view. Each failure returns and leaves OperateType in place, so
                        // the user can correct the form and save again.
                        if (string.IsNullOrEmpty(componentModel.GroupName) || string.IsNullOrEmpty(componentModel.ParentGroup))
                        {
                            this.Domain.AfterScript += "jAlert('分组名称及上级分组为必填项，请确认是否都已填写！', '系统提示', null);";
                            return;
                        }
                        if(componentModel.GetAutoGroup && string.IsNullOrEmpty(componentModel.MatchedFormula))
                        {
                            this.Domain.AfterScript += "jAlert('请确认匹配公式是否为空！', '系统提示', null);";
                            return;
                        }
                        if (!this.Domain.UserState.ContainsKey("OperateType"))
                        {
                            this.Domain.AfterScript += "jAlert('无法获取操作类型！', '系统提示', null);";
                            return;
                        }
                        if (!this.Domain.UserState.ContainsKey("EntityViewId"))
                            return;
                        int int32 = int.Parse(this.Domain.UserState["EntityViewId"].ToString());
                        EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(int32);
                        if (entityViewDefine == null)
                        {
                            this.Domain.AfterScript += "jAlert('无法获取实体视图！', '系统提示', null);";
                            return;
                        }
                        // num ends as the saved group's ID: the value returned by AddGroup for a
                        // new group, or the existing ID for an edit. If OperateType is neither
                        // value, num stays 0 and the reload and selection below run with key 0.
                        int num = 0;
                        string oprateInfo = string.Empty;
                        EntityGroupDefine groupDefine;
                        if (this.Domain.UserState["OperateType"].ToString().Equals("AddGroup"))
                        {
                            groupDefine = new EntityGroupDefine();
                            groupDefine.Name = componentModel.GroupName;
                            groupDefine.Description = componentModel.Description;
                            // An empty parent selection stores ParentID 0, which places the group
                            // at the top level under "AllGroups".
                            groupDefine.ParentID = string.IsNullOrEmpty(componentModel.SelectedParentGroup) ? 0 : int.Parse(componentModel.SelectedParentGroup);
                            groupDefine.EntityTableID = entityViewDefine.TableID;
                            // For a new group, IsAuto and FilterExp are set only when auto is on.
                            // The edit branch clears them explicitly, so a group switched to
                            // manual loses its formula.
                            if (componentModel.GetAutoGroup)
                            {
                                groupDefine.IsAuto = true;
                                groupDefine.FilterExp = componentModel.MatchedFormula;
                            }
                            num = iEntityGroupQuery.AddGroup(groupDefine, Nep.Context.GetRolContext(Context).UserID);
                            // OperateType is removed only after AddGroup returns. Saving again
                            // without a new Create then alerts that the operation type is missing.
                            this.Domain.UserState.Remove("OperateType");
                            oprateInfo = "新建分组";
                        }
                        else if (this.Domain.UserState["OperateType"].ToString().Equals("EditGroup"))
                        {
                            groupDefine = iEntityGroupQuery.QueryGroupByID(int.Parse(selectItem.Key), Nep.Context.GetRolContext(Context).UserID);
                            groupDefine.Name = componentModel.GroupName;
                            groupDefine.Description = componentModel.Description;
                            groupDefine.ParentID = string.IsNullOrEmpty(componentModel.SelectedParentGroup) ? 0 : int.Parse(componentModel.SelectedParentGroup);
                            groupDefine.EntityTableID = entityViewDefine.TableID;
                            if (componentModel.GetAutoGroup)
                            {
                                groupDefine.IsAuto = true;
                                groupDefine.FilterExp = componentModel.MatchedFormula;
                            }
                            else
                            {
                                groupDefine.IsAuto = false;
                                groupDefine.FilterExp = string.Empty;
                            }
                            iEntityGroupQuery.UpdateGroup(groupDefine, Nep.Context.GetRolContext(Context).UserID);
                            this.Domain.UserState.Remove("OperateType");
                            num = groupDefine.ID;
                            oprateInfo = "编辑分组";
                        }
                        // The entity tree is reloaded for the saved group, and the group tree
                        // dataset gets a Reload script so the client refetches it.
                        this.Domain.FindModel<EntityGroupManagerModel>().ReloadEntityTree(int.Parse(this.Domain.UserState["EntityViewId"].ToString()), num);
                        ((Model<IWebDataSetProvider>)this.Domain.GetModel<WebDataSet>("EntityGroupTreeDataSet")).Provider.EvalScript = (string)new WebDataSet.Reload();
                        // SelectedKeys maps the group's key to its root-first path, and
                        // UnfoldedKeys opens that same path, so the saved group ends up visible
                        // and selected.
                        string[] itemPath = this.GetItemPath(num);
                        ITreeProvider provider = this.Domain.FindModel<EntityGroupTreeModel>().Provider;
                        provider.SelectedKeys = new Dictionary<string, string[]>()
            {
              {
                num.ToString(),
                itemPath
              }
            };
                        provider.UnfoldedKeys = new string[][] { itemPath };
                        ModelDomain ArgScript = this.Domain;
                        // oprateInfo holds the label of whichever branch ran, and it is combined
                        // with the encoded group name to form the success message.
                        string argScript = ArgScript.AfterScript + "jAlert('" + oprateInfo + "【" + HttpUtility.JavaScriptStringEncode(componentModel.GroupName) + "】成功！', '系统提示', null);";
                        ArgScript.AfterScript = argScript;
                        break;
                    }
                    catch (Exception ex)
                    {
                        ModelDomain ArgScript = this.Domain;
                        string argScript = ArgScript.AfterScript + "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                        ArgScript.AfterScript = argScript;
                        break;
                    }
                case "MoveUpGroup":
                    try
                    {
                        if (selectItem == null)
                        {
                            this.Domain.AfterScript += "jAlert('请选择分组 ！', '系统提示', null);";
                            return;
                        }
                        // Here the neighbour IDs come from the node's own Tag object, not from a
                        // message string. An empty PrevID means the node is first among its
                        // siblings.
                        JsonObject tag1 = (JsonObject)selectItem.Tag;
                        if (tag1["PrevID"].ToString() == "")
                        {
                            this.Domain.AfterScript += "jAlert('当前节点为第一个节点，无法上移！', '系统提示', null);";
                            return;
                        }
                        int selfId = int.Parse(selectItem.Key);
                        int destId = int.Parse(tag1["PrevID"].ToString());
                        // Both groups are loaded fresh by ID before ExChangeOrder swaps their
                        // order, so the swap uses the stored records rather than the tree's
                        // copies.
                        iEntityGroupQuery.ExChangeOrder(iEntityGroupQuery.QueryGroupByID(selfId, Nep.Context.GetRolContext(Context).UserID), iEntityGroupQuery.QueryGroupByID(destId, Nep.Context.GetRolContext(Context).UserID), Nep.Context.GetRolContext(Context).UserID);
                        ((Model<IWebDataSetProvider>)this.Domain.GetModel<WebDataSet>("EntityGroupTreeDataSet")).Provider.EvalScript = (string)new WebDataSet.Reload();
                        // The selection stays on the moved group. Its path is recomputed after the
                        // swap, and only its position among siblings changed.
                        string[] itemPath = this.GetItemPath(int.Parse(selectItem.Key));
                        ITreeProvider provider = this.Domain.FindModel<EntityGroupTreeModel>().Provider;
                        provider.SelectedKeys = new Dictionary<string, string[]>()
            {
              {
                selectItem.Key,
                itemPath
              }
            };
                        provider.UnfoldedKeys = new string[][] { itemPath };
                        break;
                    }
                    catch (Exception ex)
                    {
                        ModelDomain ArgScript = this.Domain;
                        string argScript = ArgScript.AfterScript + "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                        ArgScript.AfterScript = argScript;
                        break;
                    }
                case "MoveDownGroup":
                    try
                    {
                        if (selectItem == null)
                        {
                            this.Domain.AfterScript += "jAlert('请选择分组！', '系统提示', null);";
                            return;
                        }
                        JsonObject tag1 = (JsonObject)selectItem.Tag;
                        // This mirrors Move Up, using NextID; an empty NextID means the node is
                        // last.
                        if (tag1["NextID"].ToString() == "")
                        {
                            this.Domain.AfterScript += "jAlert('当前节点为最后一个节点，无法下移！', '系统提示', null);";
                            return;
                        }
                        int selfId = int.Parse(selectItem.Key);
                        int destId = int.Parse(tag1["NextID"].ToString());
                        iEntityGroupQuery.ExChangeOrder(iEntityGroupQuery.QueryGroupByID(selfId, Nep.Context.GetRolContext(Context).UserID), iEntityGroupQuery.QueryGroupByID(destId, Nep.Context.GetRolContext(Context).UserID), Nep.Context.GetRolContext(Context).UserID);
                        ((Model<IWebDataSetProvider>)this.Domain.GetModel<WebDataSet>("EntityGroupTreeDataSet")).Provider.EvalScript = (string)new WebDataSet.Reload();
                        string[] itemPath = this.GetItemPath(int.Parse(selectItem.Key));
                        ITreeProvider provider = this.Domain.FindModel<EntityGroupTreeModel>().Provider;
                        provider.SelectedKeys = new Dictionary<string, string[]>()
            {
              {
                selectItem.Key,
                itemPath
              }
            };
                        provider.UnfoldedKeys = new string[][] { itemPath };
                        break;
                    }
                    catch (Exception ex)
                    {
                        ModelDomain ArgScript = this.Domain;
                        string argScript = ArgScript.AfterScript + "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                        ArgScript.AfterScript = argScript;
                        break;
                    }
                case "ResetCache":
                    // Opens a 300×200 reset dialog through MSGWindowOpen. Nothing is queried here,
                    // but the dialog still opens only if the query-instance check at the top
                    // succeeded.
                    define = new WebWindowDefine("重置分组缓存", this.ResolveControlUrl("~/Modules/Entity/EntityManage/ResetGroupCache.ascx"), true);
                    define.Name = "ResetGroupCache";
                    define.Width = 300;
                    define.Height = 200;
                    this.SendMessage(new MSGWindowOpen(define));
                    break;
            }
        }

        /// <summary>
        /// Wraps ToolItem creation. The name becomes the argument that onClick receives.
        /// </summary>
        private void AddToolbarItem(string name, string title, string group, string imageCss, string itemStyle, string target, int width, bool canClick, ToolBarItemClick onClick)
        {
            ToolItem toolItem = new ToolItem()
            {
                Name = name,
                Title = title,
                Group = group,
                ImageCssClass = imageCss,
                Style = itemStyle,
                Target = target,
                Width = width,
                CanClick = canClick
            };
            this.AddItem(toolItem, onClick);
        }

        /// <summary>
        /// Climbs from the group to the top and returns the keys root first. Example: group 7 under
        /// 3, whose parent lookup gives null, builds "7,3,AllGroups" and returns
        /// ["AllGroups","3","7"]. It returns null when no query instance is available.
        /// </summary>
        public string[] GetItemPath(int itemKey)
        {
            var iEntityGroupQuery = EntityGroupFactory.GetEntityGroupQueryInstance();
            if (iEntityGroupQuery == null)
                return null;
            string str = itemKey.ToString();
            // The loop ends only when GetParentGroup returns null, at which point "AllGroups" is
            // appended as the final key.
            while (true)
            {
                EntityGroupDefine parentGroup = iEntityGroupQuery.GetParentGroup(itemKey, Nep.Context.GetRolContext(Context).UserID);
                if (parentGroup == null)
                {
                    str += ",AllGroups";
                    break;
                }
                if (string.IsNullOrEmpty(parentGroup.ID.ToString()))
                {
                    str = str + "," + parentGroup.ID + ",AllGroups";
                    break;
                }
                str = str + "," + parentGroup.ID;
                itemKey = parentGroup.ID;
            }
            // The keys are collected from the leaf upward, so they are reversed to put the root
            // first, which is the order the tree's path arrays use.
            return Enumerable.Reverse(str.Split(',')).ToArray();
        }
    }
}
