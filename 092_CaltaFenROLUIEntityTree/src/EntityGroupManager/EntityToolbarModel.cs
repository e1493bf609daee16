/*
 * Runs the entity toolbar of the group manager: adding entities to the selected group, removing
 * the selected entity, and closing the manager window. Button state follows ItemStateUpdateMsg.
 * "Init" and "CreateGroup" disable Add and Remove. "GroupSelect" enables Add only. "EntitySelect"
 * also enables Remove, unless the entity is the "$root_0AZ$" marker. Clicks read the selected
 * group from EntityGroupTreeModel, the selected entity from the EntityGroupManagerModel provider,
 * and the view from Domain.UserState["EntityViewId"]. Both add and remove refuse groups whose
 * IsAuto flag is set.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.EntityGroup;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System;
using System.Web;

namespace CaltaFen.ROL.UI.EntityTree.EntityGroupManager
{
    [Model]
    public class EntityToolbarModel : WebToolbar
    {
        /// <summary>
        /// Items are added on every request so that postback clicks reach OnSchedulerItemClick.
        /// Only the first load calls Update and sends "Init".
        /// </summary>
        public override void OnLoad(HttpContext context)
        {
            base.OnLoad(context);

            AddToolbarItem("AddEntityToGroup", "添加", "", "AddItem", "none", "default", 0, true, OnSchedulerItemClick);
            AddToolbarItem("RemoveEntityFromGroup", "移除", "", "RemoveItem", "none", "default", 0, true, OnSchedulerItemClick);
            AddToolbarItem("QuitGroupManager", "退出", "", "QuitItem", "none", "default", 0, true, OnSchedulerItemClick);

            if (!IsPostBack)
            {
                Update();
  
                SendMessage(new ItemStateUpdateMsg("Init", null));
            }

            Register<ItemStateUpdateMsg>(OnItemStateUpdate);
        }

        /// <summary>
        /// Enables or disables buttons from the message's OperateType. Unknown types are ignored.
        /// </summary>
        private void OnItemStateUpdate(object sender, ItemStateUpdateMsg msg)
        {
            switch (msg.OperateType)
            {
                case "Init":
                    this.SetEnabled("AddEntityToGroup", false);
                    this.SetEnabled("RemoveEntityFromGroup", false);
                    break;
                case "GroupSelect":
                    this.SetEnabled("AddEntityToGroup", true);
                    this.SetEnabled("RemoveEntityFromGroup", false);
                    break;
                case "EntitySelect":
                    this.SetEnabled("AddEntityToGroup", true);
                    // Param carries the selected entity's key as a string. If it is null, Remove
                    // keeps its previous state.
                    string str = msg.Param as string;
                    if (str == null)
                        return;
                    this.SetEnabled("RemoveEntityFromGroup", !str.Equals("$root_0AZ$"));
                    break;
                case "CreateGroup":
                    this.SetEnabled("AddEntityToGroup", false);
                    this.SetEnabled("RemoveEntityFromGroup", false);
                    break;
            }
        }

        protected void OnSchedulerItemClick(string name)
        {
            switch(name)
            {
                // A missing "EntityViewId" is reported with an alert. The other guards, no query
                // instance and no selected group, return silently.
                case "AddEntityToGroup":
                    try
                    {
                        if (!Domain.UserState.ContainsKey("EntityViewId"))
                        {
                            this.Domain.AfterScript += "jAlert('无法获取实体实图ID！', '系统提示', null);";
                            return;
                        }
                        var intEntityViewId = int.Parse(this.Domain.UserState["EntityViewId"].ToString());
                        EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(intEntityViewId);
                        var iEntityGroupQuery = EntityGroupFactory.GetEntityGroupQueryInstance();
                        if (iEntityGroupQuery == null)
                            return;
                        HtmlTreeItem selectItem = this.Domain.FindModel<EntityGroupTreeModel>().Provider.SelectedItem;
                        if (selectItem == null)
                            return;
                        EntityGroupDefine entityGroupDefine = iEntityGroupQuery.QueryGroupByID(int.Parse(selectItem.Key), Nep.Context.GetRolContext(Context).UserID);
                        // Groups with IsAuto set are rejected, because their entities are not
                        // added by hand. The group toolbar's save sets IsAuto together with a
                        // FilterExp.
                        if (entityGroupDefine.IsAuto)
                        {
                            this.Domain.AfterScript += "jAlert('当前选中分组为自动分组，不能手动添加实体！', '系统提示', null);";
                            return;
                        }
                        // The view and context are set on the query instance before
                        // QueryEntitysByGroupID runs.
                        iEntityGroupQuery.EntityView = EntityUtil.GetEntityViewDefine(intEntityViewId);
                        iEntityGroupQuery.Context = Context;
                        // The group's current entities are stored under
                        // "SelectEntitys_DefaultDatas" before the 700×500 dialog opens. The dialog
                        // URL carries EntityViewId as a query parameter.
                        this.Domain.UserState["SelectEntitys_DefaultDatas"] = iEntityGroupQuery.QueryEntitysByGroupID(int.Parse(selectItem.Key), Context, entityViewDefine, Nep.Context.GetRolContext(Context).UserID);
                        WebWindowDefine define = new WebWindowDefine("添加实体到分组", this.ResolveControlUrl(string.Format("~/Modules/Entity/EntityManage/AddEntityToGroup.ascx?EntityViewId={0}", intEntityViewId)), true);
                        define.Name = "AddEntityToGroup";
                        define.Width = 700;
                        define.Height = 500;
                        this.SendMessage(new MSGWindowOpen(define));
                        break;
                    }
                    catch (Exception ex)
                    {
                        ModelDomain ArgScript = this.Domain;
                        string argScript = ArgScript.AfterScript + "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                        ArgScript.AfterScript = argScript;
                        break;
                    }
                case "RemoveEntityFromGroup":
                    try
                    {
                        var componentModel = ((Model<IEntityGroupManagerProvider>)this.Domain.FindModel<EntityGroupManagerModel>()).Provider;
                        HtmlTreeItem selectItem = this.Domain.FindModel<EntityGroupTreeModel>().Provider.SelectedItem;
                        if (selectItem == null)
                            return;
                        var iEntityGroupQuery = EntityGroupFactory.GetEntityGroupQueryInstance();
                        if (iEntityGroupQuery == null)
                            return;
                        EntityGroupDefine entityGroupDefine = iEntityGroupQuery.QueryGroupByID(int.Parse(selectItem.Key), Nep.Context.GetRolContext(Context).UserID);
                        if (entityGroupDefine.IsAuto)
                        {
                            this.Domain.AfterScript += "jAlert('当前选中分组为自动分组，不能手动移除实体！', '系统提示', null);";
                            return;
                        }
                        // With no entity selected, the click returns without an alert.
                        var selectEntityId = componentModel.SelectedEntity;
                        if (selectEntityId == null)
                            return;
                        // The single selected entity is passed as a one-element list.
                        iEntityGroupQuery.RemoveEntityFromGroup(new System.Collections.Generic.List<string>()
                        {
                          selectEntityId
                        }, int.Parse(selectItem.Key), Nep.Context.GetRolContext(Context).UserID);
                        // The removal has already happened by this point. A missing view id or
                        // view still returns early, skipping the count update, the tree reload and
                        // the success alert.
                        if (!Domain.UserState.ContainsKey("EntityViewId"))
                            return;
                        var intEntityViewId = int.Parse(this.Domain.UserState["EntityViewId"].ToString());
                        EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(intEntityViewId);
                        if (entityViewDefine == null)
                            return;
                        iEntityGroupQuery.Context = Context;
                        iEntityGroupQuery.EntityView = entityViewDefine;
                        // The count is queried again after the removal and sent to the client
                        // through onSetEntityCount. The entity tree is then reloaded for the same
                        // group.
                        var entitys = iEntityGroupQuery.QueryEntitysByGroupID(int.Parse(selectItem.Key), Context, entityViewDefine, Nep.Context.GetRolContext(Context).UserID);
                        ModelDomain ArgScript = this.Domain;
                        string argScript = ArgScript.AfterScript + "$.m('EntityGroupManagerModel').onSetEntityCount('" + entitys.Count + "');";
                        ArgScript.AfterScript = argScript;
                        this.Domain.FindModel<EntityGroupManagerModel>().ReloadEntityTree(int.Parse(Domain.UserState["EntityViewId"].ToString()), int.Parse(selectItem.Key));
                        this.Domain.AfterScript += "jAlert('移除成功！', '系统提示', null);";
                        break;
                    }
                    catch (Exception ex)
                    {
                        ModelDomain ArgScript = this.Domain;
                        string argScript = ArgScript.AfterScript + "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                        ArgScript.AfterScript = argScript;
                        break;
                    }
                // AfterScript is assigned rather than appended, which replaces any script queued
                // earlier with the command to close the "EntityGroupManager" window.
                case "QuitGroupManager":
                    this.Domain.Remove("EntityViewId");
                    this.Domain.Remove("OperateType");
                    this.Domain.AfterScript = "$.ui.window.close('EntityGroupManager');";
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
    }
}
