/*
 * Handles the confirm command of the add-to-group dialog. It replaces the members of the group
 * selected in the group tree with the comma-separated entities held by the provider. It then
 * reloads the manager's entity tree and queues client script that updates the count, closes the
 * dialog and shows an alert. The group tree selection and the user state's EntityViewId must
 * already be set.
 */
using System;
using System.Collections.Generic;
using System.Web;

using CaltaFen.ROL.DataAccess.EntityGroup;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;

namespace CaltaFen.ROL.UI.EntityTree.EntityGroupManager
{
    [ModelAttribute]
    public class AddEntityToGroupModel : WebForm<IAddEntityToGroupProvider>, ICommand
    {
        public AddEntityToGroupModel(string name, ScopeCode scope) : base(name, scope) {}

        public override void OnLoad(HttpContext context)
        {
        }

        public override void Command()
        {
            if (Provider.CommandName == "OperateConfirm")
            {
                try
                {
                    string entityStr = Provider.SelectedEntities;
                    IEntityGroupQuery instance = EntityGroupFactory.GetEntityGroupQueryInstance();

                    if (instance == null)
                        return;

                    HtmlTreeItem item = Domain.FindModel<EntityGroupTreeModel>().Provider.SelectedItem;

                    // Membership is replaced, not merged: all current entities are removed first
                    // and then the selection is inserted, so an empty selection leaves the group
                    // with no entities.
                    instance.RemoveAllEntityFromGroup(Int32.Parse(item.Key), Nep.Context.GetRolContext(this.Context).UserID);
                    instance.InsertEntitysToGroup(new List<string>(entityStr.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)), Int32.Parse(item.Key), Nep.Context.GetRolContext(this.Context).UserID);
                    Domain.FindModel<EntityGroupManagerModel>().ReloadEntityTree(Int32.Parse(((Dictionary<string, object>)Domain.UserState)["EntityViewId"].ToString()), Int32.Parse(item.Key));
          
                    // The count is the number of non-empty comma pieces, so "a,b,c" reports 3 and an empty
                    // string reports 0.
                    Domain.AfterScript += "$.m('EntityGroupManagerModel').onSetEntityCount('" + (entityStr.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Length) + "');";
                    Domain.AfterScript += "$.ui.window.close('AddEntityToGroup');";
                    Domain.AfterScript += "jAlert('操作成功！', '系统提示', null);";

                }
                catch (Exception e)
                {
                    // Any failure, such as a non-numeric group key or a missing EntityViewId
                    // entry, is shown as an alert, with the message escaped for a JavaScript
                    // string.
                    Domain.AfterScript += "jAlert('" + HttpUtility.JavaScriptStringEncode(e.Message) + "', '系统提示', null);";
                }
            }
        }
    }
}
