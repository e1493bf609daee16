/*
 * Lets the user reset the entity-group cache for the current tree selection, for all automatic
 * groups, or for all groups of the current entity view's table. OnLoad records whether the group
 * tree has a selection yet. Command, on "OperateConfirm", gathers the matching group ids and
 * passes them to ResetCache. On success it queues a client script that shows a confirmation and
 * closes the "ResetGroupCache" window; if an exception is thrown, its message is shown instead.
 */
using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System;
using CaltaFen.ROL.DataAccess.EntityGroup;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.UI.EntityTree.EntityGroupManager
{
    #region Provider
    /// <summary>
    /// Carries the form state. InitGroupItem is set by OnLoad, and SelectedGroupItem is the chosen
    /// scope that Command switches on.
    /// </summary>
    public class ResetGroupCacheProvider : WebFromProvider, CaltaFen.ROL.UI.EntityTree.EntityGroupManager.IResetGroupCacheProvider
    {
        public bool InitGroupItem
        {
            get;
            set;
        }

        public string SelectedGroupItem
        {
            get;
            set;
        }
    }

    #endregion

    [ModelAttribute]
    public class ResetGroupCacheModel : WebForm<IResetGroupCacheProvider>, CaltaFen.ROL.UI.Controls.IWebForm, CaltaFen.ROL.UI.Controls.Actions.ICommand
    {
        public ResetGroupCacheModel(string name, CaltaFen.ROL.UI.Model.Model.ScopeCode scope) : base(name, scope)
        {
        }

        public override void OnLoad(System.Web.HttpContext context)
        {
            // Reads the selection straight from the EntityGroupTreeModel in the same domain, so
            // that model must be registered there.
            HtmlTreeItem item = Domain.FindModel<EntityGroupTreeModel>().Provider.SelectedItem;
            if (item == null)
            {
                // True means no tree node is selected yet.
                Provider.InitGroupItem = true;
                return;
            }

            Provider.InitGroupItem = false;
        }

        public override void Command()
        {
            if (Provider.CommandName == "OperateConfirm")
            {
                try
                {
                    IEntityGroupQuery entityGroupQuery = EntityGroupFactory.GetEntityGroupQueryInstance();
                    if (entityGroupQuery == null)
                    {
                        // This early return, and those below it, leave without adding any script,
                        // so neither an alert nor the window close reaches the client.
                        return;
                    }

                    // A value other than the three cases skips the switch and goes directly to the
                    // success script.
                    switch (Provider.SelectedGroupItem)
                    {
                        case "CurrentGroup":
                            {
                                HtmlTreeItem item = Domain.FindModel<EntityGroupTreeModel>().Provider.SelectedItem;
                                if (item == null)
                                {
                                    return;
                                }

                                // The synthetic root stands for every group, so it resets the same
                                // id set as the "AllGroups" choice below. Any other key is a
                                // single numeric group id.
                                if (item.Key.Equals("AllGroups"))
                                {
                                    if (!Domain.UserState.ContainsKey("EntityViewId"))
                                    {
                                        return;
                                    }

                                    int entityViewId = int.Parse(Domain.UserState["EntityViewId"].ToString());
                                    EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(entityViewId);
                                    if (entityViewDefine == null)
                                    {
                                        return;
                                    }

                                    IList<int> groupIds = entityGroupQuery.GetAllGroupIDsByEntityTable(entityViewDefine.TableID, CaltaFen.Nep.Context.GetRolContext(Context).UserID);
                                    entityGroupQuery.ResetCache(groupIds);

                                }
                                else
                                {
                                    // int.Parse throws on a non-numeric key, and the catch below
                                    // then shows the message.
                                    entityGroupQuery.ResetCache(new List<int>() { int.Parse(item.Key) });
                                }
                                

                                break;
                            }
                        case "AutoGroups":
                            {
                                if (!Domain.UserState.ContainsKey("EntityViewId"))
                                {
                                    return;
                                }

                                int entityViewId = int.Parse(Domain.UserState["EntityViewId"].ToString());
                                EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(entityViewId);
                                if (entityViewDefine == null)
                                {
                                    return;
                                }

                                // Only the ids that GetAllAutoGroup returns for this table and
                                // user are reset.
                                IList<int> groupIds = entityGroupQuery.GetAllAutoGroup(entityViewDefine.TableID, CaltaFen.Nep.Context.GetRolContext(Context).UserID);
                                entityGroupQuery.ResetCache(groupIds);

                                break;
                            }
                        case "AllGroups":
                            {
                                if (!Domain.UserState.ContainsKey("EntityViewId"))
                                {
                                    return;
                                }

                                int entityViewId = int.Parse(Domain.UserState["EntityViewId"].ToString());
                                EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(entityViewId);
                                if (entityViewDefine == null)
                                {
                                    return;
                                }

                                IList<int> groupIds = entityGroupQuery.GetAllGroupIDsByEntityTable(entityViewDefine.TableID, CaltaFen.Nep.Context.GetRolContext(Context).UserID);
                                entityGroupQuery.ResetCache(groupIds);

                                break;
                            }
                    }

                    // Both scripts are appended to AfterScript, so the alert and the window close
                    // run in that order.
                    Domain.AfterScript += "jAlert('重置成功！', '系统提示', null);";
                    Domain.AfterScript += "$.ui.window.close('ResetGroupCache');";
                }
                catch (Exception ex)
                {
                    // JavaScriptStringEncode escapes quotes and line breaks, so the message stays
                    // inside the single-quoted string literal.
                    Domain.AfterScript += "jAlert('" + System.Web.HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                }
            }
        }
    }
}
