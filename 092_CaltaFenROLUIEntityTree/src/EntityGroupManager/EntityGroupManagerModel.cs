/*
 * Drives the entity group manager page: client commands select a group or an entity, open the
 * formula builder, or delete a group, and each answer is queued as JavaScript on
 * Domain.AfterScript. Selecting a group reads it through the IEntityGroupQuery factory, fills the
 * provider, marks the user state as editing, notifies other models with ItemStateUpdateMsg, and
 * reloads the parent-group and entity trees. The formula builder's result comes back as a
 * MsgFormulaResultReturn, which is registered in OnLoad and copied into MatchedFormula. The shared
 * Domain.UserState dictionary carries EntityViewId, OperateType and the formula-builder inputs
 * between models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.EntityGroup;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;

namespace CaltaFen.ROL.UI.EntityTree.EntityGroupManager
{
    [ModelAttribute]
    public class EntityGroupManagerModel : WebForm<IEntityGroupManagerProvider>, ICommand
    {
        public EntityGroupManagerModel(string name, ScopeCode scope) : base(name, scope) {}

        public override void OnLoad(HttpContext context)
        {
            // Registration happens on load so the formula builder's reply, tagged below with the
            // "MatchedFormula" identify flag, reaches this model.
            this.Register<MsgFormulaResultReturn>(this.OnGetMatchedFormula);
        }

        private void OnGetMatchedFormula(object sender, MsgFormulaResultReturn msg)
        {
            // Formula results with any other flag are ignored, and only the first formula of a
            // matching result is kept.
            if (msg.FormulaAccessList.IdentifyFlag != null &&
                msg.FormulaAccessList.IdentifyFlag == "MatchedFormula")
            {
                Provider.MatchedFormula = msg.FormulaAccessList.FormulaList[0].FormulaExpr;
            }
        }

        /// <summary>
        /// AddEntityToGroupModel also calls this after membership changes. It rebuilds the tree
        /// model registered as EntityGroupModel for today's date, then queues the client call that
        /// closes the wait window.
        /// </summary>
        public void  ReloadEntityTree(int entityViewId, int entityGroupId)
        {
            ((EntityTreeModel)Domain["EntityGroupModel"]).Reload(entityViewId, DateTime.Today, entityGroupId);
            Domain.AfterScript += "$.m('EntityGroupManagerModel').onCloseWaitWindow();";
        }

        /// <summary>
        /// With isFilter true, the selected group's key goes into the parent-group data set's Tag;
        /// if nothing is selected, or AllGroups is selected, Tag keeps its earlier value. With
        /// false, Tag is cleared. The client reload is requested in every case.
        /// </summary>
        public void ReloadParentTree(bool isFilter)
        {
            IWebDataSetProvider provider = ((Model<IWebDataSetProvider>)Domain.GetModel<WebDataSet>("ParentGroupTreeDataSet")).Provider;

            if (isFilter)
            {
                HtmlTreeItem item = Domain.FindModel<EntityGroupTreeModel>().Provider.SelectedItem;

                if (item != null && !item.Key.Equals("AllGroups"))
                    provider.Tag = item.Key;
            }
            else
                provider.Tag = null;

            provider.EvalScript = new WebDataSet.Reload();
        }

        public override void Command()
        {
            if (Provider.CommandName == "GroupTreeSelect")
            {
                try
                {
                    HtmlTreeItem item = Domain.FindModel<EntityGroupTreeModel>().Provider.SelectedItem;
                    if (item != null)
                    {
                        // AllGroups is not a stored group and its key would not parse as an id, so
                        // it only resets the other models with an Init message.
                        if (item.Key == "AllGroups")
                        {
                            SendMessage(new ItemStateUpdateMsg("Init", null));
                            return;
                        }
                        
                        IEntityGroupQuery instance = EntityGroupFactory.GetEntityGroupQueryInstance();
                        if (instance == null)
                            return;
                        
                        EntityGroupDefine define = instance.QueryGroupByID(Int32.Parse(item.Key), Nep.Context.GetRolContext(this.Context).UserID);

                        if (define == null)
                        {
                            Domain.AfterScript += "jAlert('分组信息读取失败！', '系统提示', null);";
                            return;
                        }

                        Provider.GroupName = define.Name;
                        Provider.Description = define.Description;
                        // A ParentID of 0 is shown under the all-groups label without a query; any
                        // other value needs a second lookup to get the parent's name.
                        string parentName = define.ParentID == 0 ? "所有实体分组" : instance.QueryGroupByID(define.ParentID, Nep.Context.GetRolContext(this.Context).UserID).Name;
                        // ParentID is written as a bare number and the name is escaped, so a quote
                        // in the name cannot end the script string.
                        Domain.AfterScript += "$.m('EntityGroupManagerModel').onInitParentGroup({dialogvalue:" + define.ParentID + ", dialogtitle:'" + HttpUtility.JavaScriptStringEncode(parentName) + "'});";

                        // Auto groups show their stored filter expression, while manual groups set
                        // MatchedFormula to empty so no earlier value remains.
                        if (define.IsAuto)
                        {
                            Domain.AfterScript += "$.m('EntityGroupManagerModel').onInitCheckBox(true);";
                            Provider.MatchedFormula = define.FilterExp;
                        }
                        else
                        {
                            Domain.AfterScript += "$.m('EntityGroupManagerModel').onInitCheckBox(false);";
                            Provider.MatchedFormula = String.Empty;
                        }
                        
                        ((Dictionary<string, object>)Domain.UserState)["OperateType"] = "EditGroup";
                        // This runs before the EntityViewId check below, so the selection message
                        // and the parent-tree reload happen even when no entity view is stored.
                        SendMessage(new ItemStateUpdateMsg("GroupSelect", item.Tag));
                        ReloadParentTree(true);

                        //加载实体列表
                        if (!((Dictionary<string, object>)Domain.UserState).ContainsKey("EntityViewId"))
                            return;
                        
                        int entityViewId = Int32.Parse(((Dictionary<string, object>)Domain.UserState)["EntityViewId"].ToString());

                        EntityViewDefine entityDefine = EntityUtil.GetEntityViewDefine(entityViewId);

                        if (entityDefine == null)
                            return;

                        // Context and EntityView are set on the query object before
                        // QueryEntitysByGroupID, which also receives them as arguments.
                        instance.Context = this.Context;
                        instance.EntityView = entityDefine;
                        IList<string> entityList =instance.QueryEntitysByGroupID(Int32.Parse(item.Key), this.Context, entityDefine, Nep.Context.GetRolContext(this.Context).UserID);
                   
                        // The count comes from the stored membership: a group with 3 entities
                        // sends '3', and the tree reload after it shows those entities.
                        Domain.AfterScript +="$.m('EntityGroupManagerModel').onSetEntityCount('" + (entityList.Count) + "');";
                        ReloadEntityTree(entityViewId, Int32.Parse(item.Key));
                    }
                }
                catch (Exception e)
                {
                    // The wait window, which the success path closes through ReloadEntityTree, is
                    // closed here as well, and the entity tree container is hidden.
                    Domain.AfterScript += "jAlert('" + HttpUtility.JavaScriptStringEncode(e.Message) + "', '系统提示', null);";
                    Domain.AfterScript += "$.m('EntityGroupManagerModel').onCloseWaitWindow();";
                    Domain.AfterScript += "$('.EntityTreeDiv', this.entry).hide();";
                }
            }
            else if (Provider.CommandName == "EntityTreeSelect")
            {
                // An argument equal to this literal is ignored, so no selection is stored and no
                // message is sent.
                if(Provider.CommandArgs.Equals("$root_0AZ$"))
                    return;

                Provider.SelectedEntity = Provider.CommandArgs;
                SendMessage(new ItemStateUpdateMsg("EntitySelect", Provider.CommandArgs));
            }
            else if (Provider.CommandName == "MatchedFormulaSetting")
            {
                try
                {
                    // Wraps the current MatchedFormula text as a single float formula and hands it
                    // to the formula builder through user state.
                    List<FormulaAccess> allFormulas = new List<FormulaAccess>();
                    FormulaDefine fmlDefine = new FormulaDefine();
                    fmlDefine.Expression = Provider.MatchedFormula;
                    FormulaAccess fmlAccess = new FormulaAccess(fmlDefine.Expression, fmlDefine.Description, ExprType.Float);
                    allFormulas.Add(fmlAccess);
                    int formulaFormId = -1;
                    List<int> taskIds = new List<int>();
                    EntityManage parent = Domain.FindModel<EntityManage>();
                    int taskId = 0;
                    // Task ids come from the EntityManage model: a positive TaskId is used alone;
                    // otherwise every task the context can see is listed and the first task's id
                    // becomes taskId. Without that model, an alert is queued and nothing opens.
                    if (parent != null)
                    {
                        taskId = Domain.FindModel<EntityManage>().Provider.TaskId;
                        if (taskId > 0)
                        {
                            taskIds.Add(taskId);
                        }
                        else
                        {
                            List<TaskDefine> tasks = CaltaFen.ROL.DataAccess.DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context).GetAllTaskDefines();
                            foreach (TaskDefine task in tasks)
                            {
                                taskIds.Add(task.ID);
                            }
                            taskId = tasks[0].ID;
                        }
                    }
                    else
                    {
                        Domain.AfterScript += "jAlert('获取当前任务出错！', '系统提示', null);";
                        return;
                    }

                    FormulaAccessList allFormulaList = new FormulaAccessList(allFormulas, taskId, false, true, formulaFormId, fmlAccess.EType);
                    taskIds.Add(taskId);
                    allFormulaList.TaskIds = taskIds;
                    allFormulaList.SetFmlFormId(formulaFormId);
                    // OnGetMatchedFormula checks for this identify flag when the builder's result
                    // comes back.
                    allFormulaList.SetIdentify("MatchedFormula");

                    ((Dictionary<string, object>)Domain.UserState)["FormulaInputParam"] = (Dictionary<string, object>)allFormulaList;
                    // The builder opens full screen under the name MatchedFormula, with
                    // ShareDomain=EntityManage in its URL.
                    WebWindowDefine encode = new WebWindowDefine("公式生成器", ResolveControlUrl("~/Modules/Common/FormulaBuild/FormulaBuildCtrl.ascx?ShareDomain=EntityManage"), true);
                    encode.FullScreen = true;
                    encode.Name = "MatchedFormula";
                    ((Dictionary<string, object>)Domain.UserState)["CreateType"] = FormulaCreateType.Create;
                    this.SendMessage(new MSGWindowOpen(encode));
                }
                catch (Exception e)
                {
                    Domain.AfterScript += "jAlert('" + HttpUtility.JavaScriptStringEncode(e.Message) + "', '系统提示', null);";
                }
            }
            else if (Provider.CommandName == "DeleteEntityGroup")
            {
                try
                {
                    IEntityGroupQuery instance = EntityGroupFactory.GetEntityGroupQueryInstance();
                    if (instance == null)
                        return;

                    // CommandArgs carries the group id here, while GroupTreeSelect reads the group
                    // from the tree's selection.
                    instance.DeleteGroupByID(Int32.Parse(Provider.CommandArgs), Nep.Context.GetRolContext(this.Context).UserID);
                     
                    ((IResultScriptModelProvider)((Model<IWebDataSetProvider>)Domain.GetModel<WebDataSet>("EntityGroupTreeDataSet")).Provider).EvalScript = new WebDataSet.Reload();

                    // After the group tree data set is told to reload, Init resets the other
                    // models and the client's onShowGroupContent is called with 0.
                    SendMessage(new ItemStateUpdateMsg("Init", null)); 
                   
                    Domain.AfterScript +="$.m('EntityGroupManagerModel').onShowGroupContent(0);";
                }
                catch (Exception e)
                {
                    Domain.AfterScript += "jAlert('" + HttpUtility.JavaScriptStringEncode(e.Message) + "', '系统提示', null);";
                }
            }
        }
    }
}
