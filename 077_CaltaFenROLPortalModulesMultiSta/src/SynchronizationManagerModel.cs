/*
 * Server side of the synchronization page: a form model, two toolbars, a group tree loaded one
 * level at a time, and a paged scheme table, which talk through registered messages and the shared
 * Domain. A tree click makes the form send a tree-select message, which stores the group key in
 * the scheme data set's Provider.Tag and resets paging. It also sends a state message that enables
 * or disables toolbar items. Destructive actions first emit a client confirmation whose
 * commandName matches a branch in SynchronizationManagerModel.Command, where the managers do the
 * work and a reload refreshes the view. Popups get their inputs through Domain.UserState keys
 * written just before the open message.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Types;
using Portal.API;
using System.Collections;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model.ProviderHelper;
using System.Web.UI.WebControls;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.MultiStageDeploy.DataManage;
using CaltaFen.ROL.MultiStageDeploy.Resource;
using CaltaFen.ROL.MultiStageDeploy;

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy
{
    public partial class SynchronizationManager
    {

        #region SynchronizationManagerModel
        /// <summary>
        /// Form model for the whole page. It shows the first-load warnings, registers the reload
        /// and execute listeners, and runs the commands that the client sends back after a
        /// confirmation.
        /// </summary>
        [Model]
        public class SynchronizationManagerModel : WebForm<ISynchronizationManagerProvider>, ICommand
        {
            public SynchronizationManagerModel(string name, ScopeCode scope) : base(name, scope) { }
            /// <summary>
            /// The server-table and multi-stage checks run only on the first request. The listeners
            /// are registered outside that check so they are also in place on post-backs, when the
            /// reload and execute messages are sent.
            /// </summary>
            public override void OnLoad(System.Web.HttpContext context)
            {
                if (!IsPostBack)
                {
                    // When the local server table is not initialized, the initialization popup
                    // opens on the first load of the page.
                    if (!MSDManagerFactory.GetDataManageInstance().ServerTableInited)
                    {
                        WebWindowDefine initLocalServerWindow = new WebWindowDefine(
                                                               "初始化服务器",
                                                               base.ResolveControlUrl("~/Modules/MultiStageDeploy/PopUpWindow/InitLocalServer.ascx"), true);

                        initLocalServerWindow.Width = 400;
                        initLocalServerWindow.Height = 100;
                        MSGWindowOpen initLocalServerWindowMsg = new MSGWindowOpen(initLocalServerWindow);
                        SendMessage(initLocalServerWindowMsg);
                    }
                    // The confirm dialog's callback tests if(1), so the default-page snippet from
                    // Config.SSOGetDefultPageUrl runs whichever button is pressed.
                    if (!MSDManagerFactory.GetDataManageInstance().AllowMultiStageDeploy)
                        this.Domain.AfterScript = "jConfirm('本系统不支持多级部署! 如有需要请联系系统管理员。', '系统提示', function callback(result) {if(1){" + Config.SSOGetDefultPageUrl() + "}});";
                }

                //加载同步分组树
                Register<ReLoadSynchronizationGroupMsg>(new MessageListener<ReLoadSynchronizationGroupMsg>(OnReLoadSynchronizationGroupTree));

                //加载同步方案表格
                Register<ReLoadSynchronizationSchemeMsg>(new MessageListener<ReLoadSynchronizationSchemeMsg>(OnReLoadSynchronizationSchemeTable));
                Register<ExecuteSynchSchemeMsg>(new MessageListener<ExecuteSynchSchemeMsg>(OnExecuteSynchScheme));
            }

            /// <summary>
            /// Runs a scheme with the manual parameters carried on the message. The scheme is
            /// queried again by id for the current user before it runs. On success the notice is
            /// appended to AfterScript. On failure AfterScript is replaced, so any script queued
            /// earlier in the response is dropped.
            /// </summary>
            void OnExecuteSynchScheme(object sender, ExecuteSynchSchemeMsg msg)
            {
                try
                {
                    int userId = Context.GetRolContext(Context).UserID;
                    // msg.SchemeId is a string. A non-numeric value makes int.Parse throw, and the
                    // catch below turns that into an alert.
                    SynchScheme synchScheme = MSDManagerFactory.GetDataManageInstance().SchemeManager.QuerySynchronization(int.Parse(msg.SchemeId), userId);
                    MSDManagerFactory.GetDataManageInstance().SchemeManager.Run(Context, synchScheme, msg.SynchManualPara);
                    this.Domain.AfterScript += "jAlert('同步方案已经在后台执行，您可以继续其他操作。', '系统提示', null);";
                }
                catch(Exception e)
                {
                    // The exception is matched by its simple type name, so any class named
                    // MultiStageAuthException in any namespace gets the permission notice. Every
                    // other exception shows its own message, JavaScript-encoded so that quotes or
                    // line breaks in it cannot break the alert string. The same pattern is
                    // repeated in every catch in this file.
                    if (e.GetType().Name == "MultiStageAuthException")
                    {
                        Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                    }
                    else
                        Domain.AfterScript = "jAlert('" + System.Web.HttpUtility.JavaScriptStringEncode(e.Message) + "', '系统提示', null);";
                }
            }

            #region OnReLoadSynchronizationGroupTree

            /// <summary>
            /// Listener for ReLoadSynchronizationGroupMsg. The message's selected key is not used
            /// here; the group toolbar handles that part of the same message.
            /// </summary>
            protected void OnReLoadSynchronizationGroupTree(object sender, ReLoadSynchronizationGroupMsg msg)
            {
                ReLoadSynchronizationGroupTree();
            }

            #endregion

            #region OnReLoadSynchronizationSchemeTable

            protected void OnReLoadSynchronizationSchemeTable(object sender, ReLoadSynchronizationSchemeMsg msg)
            {
                ReLoadSynchronizationSchemeTable();
            }

            #endregion

            #region 方法：刷新同步方案分组树

            /// <summary>
            /// Setting EvalScript to a Reload instance asks the client to reload the tree data. The
            /// string key must match the name under which the group data set model is registered in
            /// Domain.
            /// </summary>
            private void ReLoadSynchronizationGroupTree()
            {
                WebDataSet wds = (WebDataSet)this.Domain["SynchronizationGroupDSModel"];
                wds.Provider.EvalScript = new WebDataSet.Reload();
            }

            #endregion

            #region 方法：刷新同步方案表格

            /// <summary>
            /// Same reload mechanism, applied to the paged scheme data set. That data set then
            /// rebuilds its rows from its current Tag and PageIndex.
            /// </summary>
            private void ReLoadSynchronizationSchemeTable()
            {
                WebDataSet wds = (WebDataSet)this.Domain["SynchronizationSchemeDSModel"];

                wds.Provider.EvalScript = new WebDataSet.Reload();

            }

            #endregion

            /// <summary>
            /// Dispatches on Provider.CommandName; CommandArgs holds an id or a comma-separated
            /// list of ids. Every branch except LoadTablePageData wraps its work in a try, so a
            /// failure becomes a jAlert rather than an error response.
            /// </summary>
            public override void Command()
            {
                if (this.Provider.CommandName == "SynchronizationGroupTreeSelect")
                {
                    try
                    {
                        // Reads the node the user just clicked. The tree model is looked up by
                        // name in Domain, as it is everywhere in this file.
                        HtmlTreeItem item = ((TreeModel)this.Domain["SynchronizationGroupTreeModel"]).Provider.SelectedItem;
                        if (item == null)
                        {
                            this.Domain.AfterScript = "jAlert('服务器选择错误！', '系统提示', null);";
                            return;
                        }
                        // The first message makes the scheme data set show the clicked group. The
                        // second passes the key and the node's Tag to both toolbars. The Tag's
                        // PrevID and NextID decide whether move up and move down are enabled.
                        SendMessage(new SynchronizationGroupTreeSelectMsg(item.Key));
                        SendMessage(new SynchronizationGroup_ToolbarItemStateMsg("Select", item.Key, item.Tag));
                    }
                    catch (Exception e)
                    {
                        if (e.GetType().Name == "MultiStageAuthException")
                        {
                            Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                        }
                        else
                            Domain.AfterScript = "jAlert('" + System.Web.HttpUtility.JavaScriptStringEncode(e.Message) + "', '系统提示', null);";
                    }

                }
                else if (this.Provider.CommandName == ItemName_DeleteSynchronizationGroup)
                {
                    try
                    {
                        int userId = Context.GetRolContext(Context).UserID;
                        // CommandArgs is the group key from the delete confirmation that the group
                        // toolbar emitted. A non-numeric key throws in int.Parse and ends up in
                        // the alert.
                        MSDManagerFactory.GetDataManageInstance().GroupManager.DeleteSynchronizationGroup(int.Parse(this.Provider.CommandArgs), userId);
                        Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Sys, "删除方案分组", "方案分组ID：" + this.Provider.CommandArgs, userId, "多级部署"));
                        // Key 0 makes the group toolbar select and unfold the AllSchemes root,
                        // since the deleted node can no longer be selected.
                        SendMessage(new ReLoadSynchronizationGroupMsg(0));
                    }
                    catch (Exception e)
                    {
                        if (e.GetType().Name == "MultiStageAuthException")
                        {
                            Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                        }
                        else
                            Domain.AfterScript = "jAlert('" + System.Web.HttpUtility.JavaScriptStringEncode(e.Message) + "', '系统提示', null);";
                    }
                }
                else if (this.Provider.CommandName == ItemName_DeleteSynchronizationScheme)
                {
                    try
                    {
                        int userId = Context.GetRolContext(Context).UserID;
                        // Ids are comma-separated. For example "12,15" deletes 12, then 15,
                        // logging and reloading after each one. If one fails, the schemes already
                        // deleted stay deleted and the remaining ids are skipped.
                        string[] ids = this.Provider.CommandArgs.Split(',');
                        foreach (string id in ids)
                        {
                            MSDManagerFactory.GetDataManageInstance().SchemeManager.DeleteSynchronization(int.Parse(id), userId);
                            Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Sys, "删除同步方案", "同步方案ID：" + id, userId, "多级部署"));
                            ReLoadSynchronizationSchemeTable();
                        }
                    }
                    catch (Exception e)
                    {
                        if (e.GetType().Name == "MultiStageAuthException")
                        {
                            Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                        }
                        else
                            Domain.AfterScript = "jAlert('" + System.Web.HttpUtility.JavaScriptStringEncode(e.Message) + "', '系统提示', null);";
                    }
                }
                else if (this.Provider.CommandName == ItemName_RemoveSchemeFromGroup)
                {
                    try
                    {
                        // The group whose links are removed is the node selected in the tree when
                        // the command arrives. Only the scheme ids come from CommandArgs.
                        HtmlTreeItem item = ((TreeModel)this.Domain["SynchronizationGroupTreeModel"]).Provider.SelectedItem;
                        int userId = Context.GetRolContext(Context).UserID;
                        string[] ids = this.Provider.CommandArgs.Split(',');
                        foreach (string id in ids)
                        {
                            // Removes only the link between the group and the scheme, using
                            // DeleteLink, not the scheme itself. Each id is parsed separately, so
                            // one bad id stops the loop at that point.
                            MSDManagerFactory.GetDataManageInstance().LinkManager.DeleteLink(int.Parse(item.Key), int.Parse(id), userId);
                            Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Sys, "移除同步方案", "同步方案ID：" + id, userId, "多级部署"));
                            ReLoadSynchronizationSchemeTable();
                        }
                    }
                    catch (Exception e)
                    {
                        if (e.GetType().Name == "MultiStageAuthException")
                        {
                            Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                        }
                        else
                            Domain.AfterScript = "jAlert('" + System.Web.HttpUtility.JavaScriptStringEncode(e.Message) + "', '系统提示', null);";
                    }
                }
                else if (this.Provider.CommandName == "LoadTablePageData")
                {
                    // Page change from the client. The name "SynchronizationManager" is the only
                    // one SynchronizationSchemeDSModel.OnPageOperate accepts. The argument is the
                    // zero-based page index.
                    SendMessage(new PageMsg("SynchronizationManager", int.Parse(this.Provider.CommandArgs)));
                }
                else if (this.Provider.CommandName == "ConfirmExecuteSynchronization")
                {
                    try
                    {
                        int userId = Context.GetRolContext(Context).UserID;
                        WebWindowDefine checkNeedWindow = null; ;

                        // The scheme id comes from the execute confirmation, which the scheme data
                        // set builds from a row button's commandArgs.
                        int schemeId = int.Parse(this.Provider.CommandArgs);

                        SynchScheme synchScheme = MSDManagerFactory.GetDataManageInstance().SchemeManager.QuerySynchronization(schemeId, userId);
                        // Data schemes need parameters before they run. A full (non-incremental)
                        // scheme opens the parameter wizard, and an incremental one opens the task
                        // selection window. Both windows receive the scheme id in their query
                        // string, and nothing runs in this request. Every other scheme type runs
                        // at once.
                        if (synchScheme.SynchType == SynchType.Data)
                        {
                            if (!synchScheme.IsIncrement)
                            {

                                checkNeedWindow = new WebWindowDefine(
                                                                        "数据同步参数设置向导",
                                                                        base.ResolveControlUrl(string.Format("~/Modules/MultiStageDeploy/PopUpWindow/ParamSettingWizard.ascx?SchemeId={0}", schemeId)), true);
                                // The window name identifies this popup in the window-open
                                // message; the wizard is sized larger than the task selection
                                // window below.
                                checkNeedWindow.Name = "ParamSettingWizard";
                                checkNeedWindow.Height = 520;
                                checkNeedWindow.Width = 720;
                                SendMessage(new MSGWindowOpen(checkNeedWindow));
                            }
                            else
                            {
                                checkNeedWindow = new WebWindowDefine(
                                                                             "数据同步参数设置向导",
                                                                             base.ResolveControlUrl(string.Format("~/Modules/MultiStageDeploy/PopUpWindow/TaskSelect.ascx?SchemeId={0}", schemeId)), true);
                                checkNeedWindow.Name = "TaskSelectModel";
                                checkNeedWindow.Height = 330;
                                checkNeedWindow.Width = 400;
                                SendMessage(new MSGWindowOpen(checkNeedWindow));

                            }
                        }
                        else
                        {
                            // Parameters for a direct run are copied from the scheme, plus the
                            // current user. SynTime is the current local time in DateTime.ToBinary
                            // form, and the source is marked as Import.
                            SynchManualPara param = new SynchManualPara();
                            param.SynMode = synchScheme.SynchMode;
                            param.SynType = synchScheme.SynchType;
                            param.Increment = synchScheme.IsIncrement;
                            param.UserID = userId;
                            param.SynTime = DateTime.Now.ToBinary();
                            param.SynSource = SynchSource.Import;
                            MSDManagerFactory.GetDataManageInstance().SchemeManager.Run(Context, synchScheme, param);
                            // += keeps any script already queued for this response.
                            this.Domain.AfterScript += "jAlert('同步方案已经在后台执行，您可以继续其他操作。', '系统提示', null);";
                        }

                    }
                    catch (Exception e)
                    {
                        if (e.GetType().Name == "MultiStageAuthException")
                        {
                            Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                        }
                        else
                            Domain.AfterScript = "jAlert('" + System.Web.HttpUtility.JavaScriptStringEncode(e.Message) + "', '系统提示', null);";
                    }
                }
            }
        }

        #endregion


        #region 方案分组工具条模块
        /// <summary>
        /// Toolbar above the group tree. Its items are created on every load. Its handler acts on
        /// the selected tree node, and its enabled states follow
        /// SynchronizationGroup_ToolbarItemStateMsg.
        /// </summary>
        [Model]
        public class SynchronizationGroupToolbarModel : WebToolbar
        {

            #region AddToolbarItem
            /// <summary>
            /// Builds a ToolItem from the arguments and registers it with its click handler. Every
            /// item in this toolbar passes the same handler, which switches on the item name.
            /// </summary>
            private void AddToolbarItem(string name, string title, string imageCss, string itemStyle, string target, int width, bool canClick, ToolBarItemClick onClick)
            {
                ToolItem item = new ToolItem();
                item.Name = name;
                item.Title = title;
                item.ImageCssClass = imageCss;
                item.Style = itemStyle;
                item.Target = target;
                item.Width = width;
                item.CanClick = canClick;
                AddItem(item, onClick);
            }
            #endregion

            /// <summary>
            /// Items are re-added on every load so their click handlers exist on post-backs. Update
            /// and the Initialize message run only on the first request. Initialize disables every
            /// group item except New.
            /// </summary>
            public override void OnLoad(System.Web.HttpContext context)
            {
                base.OnLoad(context);
                // 新建方案分组
                AddToolbarItem(ItemName_AddSynchronizationGroup, "新建", "AddItem", "none", "default", 0, true, new ToolBarItemClick(SynchronizationGroupOperate));
                // 编辑方案分组
                AddToolbarItem(ItemName_EditSynchronizationGroup, "编辑", "EditItem", "none", "default", 0, true, new ToolBarItemClick(SynchronizationGroupOperate));
                // 删除方案分组
                AddToolbarItem(ItemName_DeleteSynchronizationGroup, "删除", "DeleteItem", "none", "default", 0, true, new ToolBarItemClick(SynchronizationGroupOperate));
                // 上移方案分组
                AddToolbarItem(ItemName_MoveUpSynchronizationGroup, "上移", "MoveUpItem", "none", "default", 0, true, new ToolBarItemClick(SynchronizationGroupOperate));
                // 下移方案分组
                AddToolbarItem(ItemName_MoveDownSynchronizationGroup, "下移", "MoveDownItem", "none", "default", 0, true, new ToolBarItemClick(SynchronizationGroupOperate));
                // 授权方案分组
                AddToolbarItem(ItemName_ShareSynchronizationGroup, "共享", "ShareItem", "none", "default", 0, true, new ToolBarItemClick(SynchronizationGroupOperate));
                // 管理方案
                AddToolbarItem(ItemName_EditSchemeToGroup, "管理方案", "ManagerItem", "none", "default", 0, true, new ToolBarItemClick(SynchronizationGroupOperate));

                if (!IsPostBack)
                {
                    Update();
                    SendMessage(new SynchronizationGroup_ToolbarItemStateMsg("Initialize", null, null));
                }

                // Listens for state changes from tree selection, and for group reloads so that a
                // moved or deleted node can be re-selected.
                Register<SynchronizationGroup_ToolbarItemStateMsg>(new MessageListener<SynchronizationGroup_ToolbarItemStateMsg>(OnChangeSynchronizationGroupToolbarItemState));
                Register<ReLoadSynchronizationGroupMsg>(new MessageListener<ReLoadSynchronizationGroupMsg>(OnReLoadSynchronizationGroup));
            }

            /// <summary>
            /// Re-selects and unfolds a node after the tree changes. SelectedKeys maps the node key
            /// ("AllSchemes" for 0) to its root-first path, and UnfoldedKeys holds that one path so
            /// every ancestor is expanded. For example, key 7 under top-level group 3 gives {"7":
            /// ["AllSchemes","3","7"]}.
            /// </summary>
            private void OnReLoadSynchronizationGroup(object sender, ReLoadSynchronizationGroupMsg msg)
            {
                string[] itemPath = this.GetItemPath(msg.SelectedKey);
                ITreeProvider prov = ((Model<ITreeProvider>)Domain.GetModel<TreeModel>("SynchronizationGroupTreeModel")).Provider;
                prov.SelectedKeys = new Dictionary<string, string[]> { { (msg.SelectedKey == 0) ? "AllSchemes" : msg.SelectedKey.ToString(), itemPath } };
                prov.UnfoldedKeys = new string[][] { itemPath };
            }

            /// <summary>
            /// Walks up from itemKey, querying each group and its parent for the current user, and
            /// collects keys child-first in a comma-separated string. The walk stops when the key
            /// is 0, where the path is just AllSchemes, or when the parent lookup returns null,
            /// where AllSchemes is appended.
            /// </summary>
            public string[] GetItemPath(int itemKey)
            {
                string path = (itemKey == 0) ? string.Empty : itemKey.ToString();
                ISynchSchemeGroupManager manager = MSDManagerFactory.GetDataManageInstance().GroupManager;
                while (true)
                {
                    if (itemKey == 0)
                    {
                        path = "AllSchemes";
                        break;
                    }
                    // Each step makes two queries: one for the current group to learn its
                    // ParentGroupId, and one for that parent.
                    SynchSchemeGroup item = manager.QuerySynchronizationGroup(itemKey, Context.GetRolContext(Context).UserID);
                    SynchSchemeGroup parentItem = manager.QuerySynchronizationGroup(item.ParentGroupId, Context.GetRolContext(Context).UserID);
                    if (parentItem == null)
                    {
                        path += ",AllSchemes";
                        break;
                    }
                    else if (string.IsNullOrEmpty(parentItem.Id.ToString()))
                    {
                        path += "," + parentItem.Id + ",AllSchemes";
                        break;
                    }
                    else
                    {
                        // The parent becomes the next group to examine, so the path grows by one
                        // key per level.
                        path += "," + parentItem.Id;
                        itemKey = parentItem.Id;
                    }
                }
                // Reverses the child-first string into a root-first array. For example
                // "7,3,AllSchemes" has a count of 3 and yields ["AllSchemes","3","7"].
                int count = path.Split(',').Length;
                string[] itemPath = new string[count];
                for (int i = 0; i < count; i++)
                {
                    itemPath[i] = path.Split(',')[count - 1 - i];
                }
                return itemPath;
            }

            /// <summary>
            /// Initialize disables every item except New. Select does the same for the AllSchemes
            /// root. For a real group, Select enables the other items; move up and move down are
            /// enabled only when the node's Tag has a non-empty PrevID or NextID, as written by
            /// SynchronizationGroupDSModel.
            /// </summary>
            public void OnChangeSynchronizationGroupToolbarItemState(object sender, SynchronizationGroup_ToolbarItemStateMsg msg)
            {
                switch (msg.OperateType)
                {
                    case "Initialize":                                      //初始化state （将工具栏状态均设置为disable）
                        SetItemState(ItemName_EditSynchronizationGroup, true, false);
                        SetItemState(ItemName_DeleteSynchronizationGroup, true, false);
                        SetItemState(ItemName_MoveUpSynchronizationGroup, true, false);
                        SetItemState(ItemName_MoveDownSynchronizationGroup, true, false);
                        SetItemState(ItemName_ShareSynchronizationGroup, true, false);
                        SetItemState(ItemName_ExecuteSynchronizationGroup, true, false);
                        SetItemState(ItemName_EditSchemeToGroup, true, false);
                        break;

                    case "Select":                                          //响应tree控件所发的消息，刷新state
                        if (msg.GroupId == "AllSchemes")
                        {
                            SetItemState(ItemName_EditSynchronizationGroup, true, false);
                            SetItemState(ItemName_DeleteSynchronizationGroup, true, false);
                            SetItemState(ItemName_MoveUpSynchronizationGroup, true, false);
                            SetItemState(ItemName_MoveDownSynchronizationGroup, true, false);
                            SetItemState(ItemName_ShareSynchronizationGroup, true, false);
                            SetItemState(ItemName_ExecuteSynchronizationGroup, true, false);
                            SetItemState(ItemName_EditSchemeToGroup, true, false);
                            break;
                        }
                        else
                        {
                            SetItemState(ItemName_EditSynchronizationGroup, true, true);
                            SetItemState(ItemName_DeleteSynchronizationGroup, true, true);
                            // The Tag is the JsonObject the tree data set attached to this node.
                            // An empty PrevID marks the first sibling, and an empty NextID marks
                            // the last.
                            JsonObject Tag = (JsonObject)msg.GroupTag;
                            if (!string.IsNullOrEmpty((Tag["PrevID"]).ToString()))
                            {
                                SetItemState(ItemName_MoveUpSynchronizationGroup, true, true);
                            }
                            else
                            {
                                SetItemState(ItemName_MoveUpSynchronizationGroup, true, false);
                            }
                            if (!string.IsNullOrEmpty((Tag["NextID"]).ToString()))
                            {
                                SetItemState(ItemName_MoveDownSynchronizationGroup, true, true);
                            }
                            else
                            {
                                SetItemState(ItemName_MoveDownSynchronizationGroup, true, false);
                            }
                            SetItemState(ItemName_ShareSynchronizationGroup, true, true);
                            SetItemState(ItemName_ExecuteSynchronizationGroup, true, true);
                            SetItemState(ItemName_EditSchemeToGroup, true, true);
                        }
                        break;
                }
            }

            /// <summary>
            /// Handles a click on any group toolbar item, using the node currently selected in the
            /// tree. Popups get no arguments in their URLs. What they need is put into
            /// Domain.UserState, under OperateType and SelectedSynchronizationGroupId, just before
            /// the open message.
            /// </summary>
            protected void SynchronizationGroupOperate(string name)
            {
                HtmlTreeItem item = Domain.GetModel<Model<ITreeProvider>>("SynchronizationGroupTreeModel").Provider.SelectedItem;
                WebWindowDefine window = new WebWindowDefine();
                int userId = Context.GetRolContext(Context).UserID;
                switch (name)
                {
                    // 新建分组
                    case ItemName_AddSynchronizationGroup:
                        ((Dictionary<string, object>)Domain.UserState)["OperateType"] = ItemName_AddSynchronizationGroup;
                        // New needs no selection. Only OperateType tells the shared group popup to
                        // create rather than edit.
                        window = new WebWindowDefine(
                            "【新建】方案分组",
                            base.ResolveControlUrl("~/Modules/MultiStageDeploy/PopUpWindow/SynchronizationGroup.ascx"), true);
                        window.Width = 260;
                        window.Height = 120;
                        window.Buttons = "close";
                        SendMessage(new MSGWindowOpen(window));
                        break;

                    // 编辑分组
                    case ItemName_EditSynchronizationGroup:
                        // Edit requires a selected node. Its key is stored so the same popup opens
                        // in edit mode for that group.
                        if (item == null)
                        {
                            Domain.AfterScript = "jAlert('未选择方案分组！', '系统提示', null);";
                            return;
                        }
                        ((Dictionary<string, object>)Domain.UserState)["OperateType"] = ItemName_EditSynchronizationGroup;
                        ((Dictionary<string, object>)Domain.UserState)["SelectedSynchronizationGroupId"] = item.Key;
                        window = new WebWindowDefine(
                            "【编辑】方案分组",
                            base.ResolveControlUrl("~/Modules/MultiStageDeploy/PopUpWindow/SynchronizationGroup.ascx"), true);
                        window.Width = 260;
                        window.Height = 120;
                        window.Buttons = "close";
                        SendMessage(new MSGWindowOpen(window));
                        break;

                    // 删除分组
                    case ItemName_DeleteSynchronizationGroup:
                        // Delete does not act here. It emits the client confirmation with the
                        // encoded group key, and the confirmed command comes back as
                        // DeleteSynchronizationGroup in SynchronizationManagerModel.Command.
                        Domain.AfterScript = "$.m('SynchronizationManagerModel').onOperateComfirm({showInfo:'确定删除选中的方案分组吗？', commandArgs:'" + System.Web.HttpUtility.JavaScriptStringEncode(item.Key) + "', commandName:'DeleteSynchronizationGroup'});";
                        break;

                    // 上移分组
                    case ItemName_MoveUpSynchronizationGroup:
                        if (item == null)
                        {
                            Domain.AfterScript = "jAlert('未选择方案分组！', '系统提示', null);";
                            return;
                        }
                        try
                        {
                            // PrevID is the id of the sibling above. The two groups swap order,
                            // and the reload message re-selects the moved node by its id.
                            JsonObject Tag = (JsonObject)item.Tag;
                            if (((Tag["PrevID"]).ToString() == ""))
                            {
                                Domain.AfterScript = "jAlert('当前节点为第一个节点，无法上移！', '系统提示', null);";
                            }
                            else
                            {
                                int selectItemId = int.Parse(item.Key);
                                int prevItemId = int.Parse((Tag["PrevID"]).ToString());
                                MSDManagerFactory.GetDataManageInstance().GroupManager.ExchangeSynchronizationGroups(selectItemId, prevItemId, userId);
                                SendMessage(new ReLoadSynchronizationGroupMsg(selectItemId));
                            }
                        }
                        catch (Exception e)
                        {
                            if (e.GetType().Name == "MultiStageAuthException")
                            {
                                Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                            }
                            else
                                Domain.AfterScript = "jAlert('" + System.Web.HttpUtility.JavaScriptStringEncode(e.Message) + "', '系统提示', null);";
                        }
                        break;

                    // 下移分组
                    case ItemName_MoveDownSynchronizationGroup:
                        if (item == null)
                        {
                            Domain.AfterScript = "jAlert('未选择方案分组！', '系统提示', null);";
                            return;
                        }
                        try
                        {
                            // Mirror of move up: NextID is the sibling below, and an empty NextID
                            // means the node is already last.
                            JsonObject Tag = (JsonObject)item.Tag;
                            if (((Tag["NextID"]).ToString() == ""))
                            {
                                Domain.AfterScript = "jAlert('当前节点为最后一个节点，无法下移！', '系统提示', null);";
                            }
                            else
                            {
                                int selectItemId = int.Parse(item.Key);
                                int nextItemId = int.Parse((Tag["NextID"]).ToString());
                                MSDManagerFactory.GetDataManageInstance().GroupManager.ExchangeSynchronizationGroups(selectItemId, nextItemId, userId);
                                SendMessage(new ReLoadSynchronizationGroupMsg(selectItemId));
                            }
                        }
                        catch (Exception e)
                        {
                            if (e.GetType().Name == "MultiStageAuthException")
                            {
                                Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                            }
                            else
                                Domain.AfterScript = "jAlert('" + System.Web.HttpUtility.JavaScriptStringEncode(e.Message) + "', '系统提示', null);";
                        }
                        break;

                    // 授权方案分组
                    case ItemName_ShareSynchronizationGroup:
                        if (item == null)
                        {
                            Domain.AfterScript = "jAlert('请选择服务器！', '系统提示', null);";
                            return;
                        }
                        // Sharing works on the group's resource key. The authority popup is handed
                        // the resource category, the resource key and the acting user through the
                        // P_SetAuthorityByResource_ keys in UserState.
                        SynchSchemeGroup group = MSDManagerFactory.GetDataManageInstance().GroupManager.QuerySynchronizationGroup(int.Parse(item.Key), userId);
                        ((Dictionary<string, object>)Domain.UserState)["P_SetAuthorityByResource_ResourceCategoryKey"] = SynchronizationResourceCategory.Code;
                        ((Dictionary<string, object>)Domain.UserState)["P_SetAuthorityByResource_ResourceKey"] = group.ResKey;
                        ((Dictionary<string, object>)Domain.UserState)["P_SetAuthorityByResource_ActorKey"] = userId;
                        window = new WebWindowDefine(
                            "方案分组共享",
                            base.ResolveControlUrl("~/Modules/Authority/RoleManage/UserControl/PopUpWindow/SetAuthorityByResource.ascx"), true);
                        window.Name = ItemName_ShareSynchronizationGroup;
                        window.Height = 540;
                        window.Width = 850;
                        SendMessage(new MSGWindowOpen(window));
                        break;

                    // 执行分组
                    case ItemName_ExecuteSynchronizationGroup:
                        try
                        {
                            // Queries the group for the current user and hands it to
                            // GroupManager.Run. No reload or notice follows on success.
                            int groupKey = int.Parse(item.Key);
                            SynchSchemeGroup synchronizationGroup = MSDManagerFactory.GetDataManageInstance().GroupManager.QuerySynchronizationGroup(groupKey, userId);
                            MSDManagerFactory.GetDataManageInstance().GroupManager.Run(synchronizationGroup, userId);
                        }
                        catch (Exception e)
                        {
                            if (e.GetType().Name == "MultiStageAuthException")
                            {
                                Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                            }
                            else
                                Domain.AfterScript = "jAlert('" + System.Web.HttpUtility.JavaScriptStringEncode(e.Message) + "', '系统提示', null);";
                        }
                        break;

                    // 管理方案
                    case ItemName_EditSchemeToGroup:
                        if (item == null)
                        {
                            Domain.AfterScript = "jAlert('未选择方案分组！', '系统提示', null);";
                            return;
                        }
                        ((Dictionary<string, object>)Domain.UserState)["SelectedSynchronizationGroupId"] = item.Key;
                        window = new WebWindowDefine(
                            "管理分组关联方案",
                            base.ResolveControlUrl("~/Modules/MultiStageDeploy/PopUpWindow/SchemeToGroup.ascx"), true);
                        window.Width = 800;
                        window.Height = 430;
                        window.Buttons = "close";
                        SendMessage(new MSGWindowOpen(window));
                        break;
                }
            }
        }

        #endregion

        #region 方案工具条模块

        /// <summary>
        /// Toolbar above the scheme table. Its actions work on the schemes checked on the client,
        /// and its Remove item follows the tree selection.
        /// </summary>
        [Model]
        public class SynchronizationSchemeToolbarModel : WebToolbar
        {

            #region AddToolbarItem
            private void AddToolbarItem(string name, string title, string imageCss, string itemStyle, string target, int width, bool canClick, ToolBarItemClick onClick)
            {
                ToolItem item = new ToolItem();
                item.Name = name;
                item.Title = title;
                item.ImageCssClass = imageCss;
                item.Style = itemStyle;
                item.Target = target;
                item.Width = width;
                item.CanClick = canClick;
                AddItem(item, onClick);
            }
            #endregion

            /// <summary>
            /// Same load pattern as the group toolbar. No Initialize message is sent from here, so
            /// only Update decides the first state.
            /// </summary>
            public override void OnLoad(System.Web.HttpContext context)
            {
                base.OnLoad(context);
                AddToolbarItem(ItemName_AddSynchronizationScheme, "新建", "AddItem", "none", "default", 0, true, new ToolBarItemClick(SynchronizationSchemeOperate));
                AddToolbarItem(ItemName_DeleteSynchronizationScheme, "删除", "DeleteItem", "none", "default", 0, true, new ToolBarItemClick(SynchronizationSchemeOperate));
                AddToolbarItem(ItemName_RemoveSchemeFromGroup, "移除", "RemoveItem", "none", "default", 0, true, new ToolBarItemClick(SynchronizationSchemeOperate));
                AddToolbarItem(ItemName_ViewSynchronizationHistory, "同步历史信息", "SynchItem", "none", "default", 0, true, new ToolBarItemClick(SynchronizationSchemeOperate));
                AddToolbarItem(ItemName_UpdateLocalServer, "更新服务器", "UpdateItem", "none", "default", 0, true, new ToolBarItemClick(SynchronizationSchemeOperate));
                if (!IsPostBack)
                {
                    Update();
                }
                // Listens for the same state message as the group toolbar. Initialize is ignored
                // here, and only Select changes anything.
                Register<SynchronizationGroup_ToolbarItemStateMsg>(new MessageListener<SynchronizationGroup_ToolbarItemStateMsg>(OnChangeSynchronizationSchemeToolbarItemState));
            }

            //接受tree控件发送的信息，对方案工具栏操作菜单的可用状态进行控制
            public void OnChangeSynchronizationSchemeToolbarItemState(object sender, SynchronizationGroup_ToolbarItemStateMsg msg)
            {
                string Action = msg.OperateType;
                switch (Action)
                {
                    case "Initialize":
                        break;
                    //响应tree控件所发的消息，刷新state
                    case "Select":
                        // Remove is disabled for the AllSchemes root because removing a link needs
                        // a numeric group key from the selected node.
                        if (msg.GroupId == "AllSchemes")
                        {
                            SetEnabled(ItemName_RemoveSchemeFromGroup, false);
                        }
                        else
                        {
                            SetEnabled(ItemName_RemoveSchemeFromGroup, true);
                        }
                        break;
                }
            }

            /// <summary>
            /// ids is the comma-separated list of checked schemes, read from the client through the
            /// form provider's GetSelectedSchemes getter. It is fetched on every click, though only
            /// Delete and Remove use it.
            /// </summary>
            protected void SynchronizationSchemeOperate(string name)
            {
                HtmlTreeItem item = Domain.GetModel<Model<ITreeProvider>>("SynchronizationGroupTreeModel").Provider.SelectedItem;
                WebWindowDefine window = new WebWindowDefine();
                string ids = ((Model<ISynchronizationManagerProvider>)Domain.GetModel<WebForm<ISynchronizationManagerProvider>>("SynchronizationManagerModel")).Provider.GetSelectedSchemes;
                switch (name)
                {
                    // 新建方案
                    case ItemName_AddSynchronizationScheme:
                        // A new scheme is pre-assigned to the selected group when a node is
                        // selected. With no selection, only OperateType is set.
                        if (item != null)
                            ((Dictionary<string, object>)Domain.UserState)["SelectedSynchronizationGroupId"] = item.Key;
                        ((Dictionary<string, object>)Domain.UserState)["OperateType"] = ItemName_AddSynchronizationScheme;
                        window = new WebWindowDefine(
                            "【新建】同步方案",
                            base.ResolveControlUrl("~/Modules/MultiStageDeploy/PopUpWindow/SynchronizationScheme.ascx"), true);
                        window.Name = ItemName_AddSynchronizationScheme;
                        window.Width = 280;
                        window.Height = 310;
                        window.Buttons = "close";
                        SendMessage(new MSGWindowOpen(window));
                        break;

                    // 删除方案
                    case ItemName_DeleteSynchronizationScheme:
                        // Deletion is confirmed on the client first. The confirmed command returns
                        // to SynchronizationManagerModel.Command with the same comma-separated
                        // ids.
                        if (string.IsNullOrEmpty(ids))
                        {
                            Domain.AfterScript = "jAlert('未选择任何方案！', '系统提示', null);";
                            return;
                        }
                        Domain.AfterScript = "$.m('SynchronizationManagerModel').onOperateComfirm({showInfo:'确定删除选中的同步方案吗？', commandArgs:'" + System.Web.HttpUtility.JavaScriptStringEncode(ids) + "', commandName:'DeleteSynchronizationScheme'});";
                        break;

                    // 移除方案
                    case ItemName_RemoveSchemeFromGroup:
                        // Remove follows the same confirm-then-command route, and the group is
                        // taken from the tree selection when the command arrives.
                        if (ids == "")
                        {
                            Domain.AfterScript = "jAlert('未选择任何同步方案！', '系统提示', null);";
                            return;
                        }
                        Domain.AfterScript = "$.m('SynchronizationManagerModel').onOperateComfirm({showInfo:'确定移除选中的同步方案吗？', commandArgs:'" + System.Web.HttpUtility.JavaScriptStringEncode(ids) + "', commandName:'RemoveSchemeFromGroup'});";
                        break;

                    // 导入同步数据
                    case ItemName_ImportSynchronizationData:
                        break;

                    // 导出同步数据
                    case ItemName_ExportSynchronizationData:
                        break;

                    // 查看同步历史信息
                    case ItemName_ViewSynchronizationHistory:
                        // The history window takes no inputs from UserState.
                        window = new WebWindowDefine("查看同步历史信息",
                            base.ResolveControlUrl("~/Modules/MultiStageDeploy/PopUpWindow/SynchronizationHistory.ascx"), true);
                        window.Width = 1000;
                        window.Height = 500;
                        window.Buttons = "close";
                        SendMessage(new MSGWindowOpen(window));
                        break;

                    // 更新服务器
                    case ItemName_UpdateLocalServer:
                        break;
                }
            }
        }
        #endregion
        #region SynchronizationGroupDSModel

        /// <summary>
        /// Tree data loaded one level at a time by ParentId. An empty ParentId yields only the
        /// AllSchemes root. The root yields the top-level groups, and any other value is parsed as
        /// a group id and yields its children. Each batch ends with DataItem.ON_SUCCESS.
        /// </summary>
        [Model]
        public class SynchronizationGroupDSModel : TreeDataSet
        {
            private string RootKey = "AllSchemes";
            private string RootTitle = "全部同步方案";
            public override IEnumerable<ResultData> GetScriptObjects()
            {
                int userId = Context.GetRolContext(Context).UserID;
                List<SynchSchemeGroup> groups = new List<SynchSchemeGroup>();
                if (string.IsNullOrEmpty(ParentId))
                {
                    // HasChildren is true on every node, so each one can be expanded. Whether it
                    // really has children is found out only when the next level is requested.
                    yield return new TreeItem { Key = RootKey, Title = RootTitle, ImgClassName = "SynchronizationGroupTree_RootNodeCss", HasChildren = true, Tag = "Root" };
                    yield return CaltaFen.ROL.UI.Controls.Data.DataItem.ON_SUCCESS;
                    yield break;
                }
                if (ParentId == RootKey)
                {
                    MSDManagerFactory.GetDataManageInstance().GroupManager.GetRootGroups(groups, userId);
                    // Each node's Tag records its neighbours' ids for the move buttons. For ids
                    // [4, 9, 2]: 4 gets PrevID "" and NextID "9", 9 gets "4" and "2", and 2 gets
                    // "9" and "". A single group gets empty values for both.
                    for (int i = 0; i < groups.Count; i++)
                    {
                        JsonObject groupTag = new JsonObject();
                        if (i == 0)
                        {
                            groupTag["PrevID"] = "";
                            if (i == (groups.Count - 1))
                                groupTag["NextID"] = "";
                            else
                            {
                                groupTag["NextID"] = groups[i + 1].Id.ToString();
                            }
                        }
                        else if (i == (groups.Count - 1))
                        {
                            groupTag["NextID"] = "";
                            if (i == 0)
                                groupTag["PrevID"] = "0";
                            else
                                groupTag["PrevID"] = groups[i - 1].Id.ToString();
                        }
                        else
                        {
                            groupTag["PrevID"] = groups[i - 1].Id.ToString();
                            groupTag["NextID"] = groups[i + 1].Id.ToString();
                        }
                        // The node key is the numeric group id as a string. The toolbar handlers
                        // parse it back with int.Parse.
                        yield return new TreeItem { Key = groups[i].Id.ToString(), Title = groups[i].Title, ImgClassName = "SynchronizationGroupTree_NormalNodeCss", Tag = groupTag, HasChildren = true };
                    }
                    yield return CaltaFen.ROL.UI.Controls.Data.DataItem.ON_SUCCESS;
                    yield break;
                }
                else
                {
                    // Child level: the same neighbour tagging, applied over the children of the
                    // parsed group id.
                    int parentIdInt = int.Parse(ParentId);
                    MSDManagerFactory.GetDataManageInstance().GroupManager.GetChildGroups(groups, parentIdInt, userId);
                    for (int i = 0; i < groups.Count; i++)
                    {
                        JsonObject groupTag = new JsonObject();
                        if (i == 0)
                        {
                            groupTag["PrevID"] = "";
                            if (i == (groups.Count - 1))
                                groupTag["NextID"] = "";
                            else
                            {
                                groupTag["NextID"] = groups[i + 1].Id.ToString();
                            }
                        }
                        else if (i == (groups.Count - 1))
                        {
                            groupTag["NextID"] = "";
                            if (i == 0)
                                groupTag["PrevID"] = "0";
                            else
                                groupTag["PrevID"] = groups[i - 1].Id.ToString();
                        }
                        else
                        {
                            groupTag["PrevID"] = groups[i - 1].Id.ToString();
                            groupTag["NextID"] = groups[i + 1].Id.ToString();
                        }
                        yield return new TreeItem { Key = groups[i].Id.ToString(), Title = groups[i].Title, ImgClassName = "SynchronizationGroupTree_NormalNodeCss", Tag = groupTag, HasChildren = true };
                    }
                    yield return CaltaFen.ROL.UI.Controls.Data.DataItem.ON_SUCCESS;
                    yield break;
                }
            }
        }
        #endregion



        #region SynchronizationGroupTreeModel

        /// <summary>
        /// The tree's own model. OnLoad is left empty, so base.OnLoad is not called. Other models
        /// reach it by name in Domain for its SelectedItem and selection keys.
        /// </summary>
        [Model]
        public class SynchronizationGroupTreeModel : TreeModel
        {
            public override void OnLoad(System.Web.HttpContext context)
            {
            }

        }

        #endregion
        #region SynchronizationSchemeDSModel

        /// <summary>
        /// Paged scheme list. Provider.Tag holds the selected group key or AllSchemes, and
        /// PageIndex holds the zero-based page. Message handlers set both, and GetScriptObjects
        /// reads them when the client reloads.
        /// </summary>
        [Model]
        public class SynchronizationSchemeDSModel : WebPageDataSet
        {
            /// <summary>
            /// Number of rows per page. It is also the divisor for the page count sent to the
            /// client.
            /// </summary>
            private const int PageSize = 20;

            public SynchronizationSchemeDSModel(string name, ScopeCode scope) : base(name, scope) { }
            public override void OnLoad(System.Web.HttpContext context)
            {
                Register<SynchronizationGroupTreeSelectMsg>(new MessageListener<SynchronizationGroupTreeSelectMsg>(OnSynchronizationGroupTreeSelect));
                Register<SynchronizationSchemeOperateMsg>(new MessageListener<SynchronizationSchemeOperateMsg>(OnSynchronizationSchemeOperate));

                Register<PageMsg>(new MessageListener<PageMsg>(OnPageOperate));
            }
            /// <summary>
            /// Ignores page messages meant for other lists. Only the name that
            /// SynchronizationManagerModel sends is accepted.
            /// </summary>
            public void OnPageOperate(object sender, PageMsg pageMsg)
            {
                if (pageMsg.PageName == "SynchronizationManager")
                    PageIndex = pageMsg.PageIndex;
            }

            /// <summary>
            /// Switching groups stores the new key and goes back to page 0, so the new group starts
            /// at its first page. The wait window opened here is closed by the script that
            /// GetScriptObjects emits after the rows.
            /// </summary>
            public void OnSynchronizationGroupTreeSelect(object sender, SynchronizationGroupTreeSelectMsg msg)
            {
                Provider.Tag = msg.GroupId;
                PageIndex = 0;

                //打开等待窗口
                Domain.AfterScript = "$.m('SynchronizationManagerModel').onOpenWaitWindow();";
            }

            //对处理同步方案进行操作（码）
            public void OnSynchronizationSchemeOperate(object sender, SynchronizationSchemeOperateMsg msg)
            {
                HtmlTreeItem item = Domain.GetModel<Model<ITreeProvider>>("SynchronizationGroupTreeModel").Provider.SelectedItem;

                WebWindowDefine window = new WebWindowDefine();
                int userId = Context.GetRolContext(Context).UserID;

                switch (msg.CommandName)
                {
                    //编辑同步方案
                    case "EditSynchronizationScheme":
                        ((Dictionary<string, object>)Domain.UserState)["OperateType"] = "EditSynchronizationScheme";
                        ((Dictionary<string, object>)Domain.UserState)["SelectedSynchronizationSchemeId"] = msg.CommandArgs;
                        window = new WebWindowDefine(
                            "【编辑】同步方案",
                            base.ResolveControlUrl("~/Modules/MultiStageDeploy/PopUpWindow/SynchronizationScheme.ascx"), true);
                        window.Name = "EditSynchronizationScheme";
                        window.Width = 280;
                        window.Height = 310;
                        window.Buttons = "close";
                        SendMessage(new MSGWindowOpen(window));
                        break;

                    // 授权同步方案
                    case "ShareSynchronizationScheme":
                        // Sharing a scheme still requires a selected tree node, although the
                        // resource key comes from the scheme in CommandArgs.
                        if (item == null)
                        {
                            Domain.AfterScript = "jAlert('请选择服务器！', '系统提示', null);";
                            return;
                        }
                        SynchScheme scheme = MSDManagerFactory.GetDataManageInstance().SchemeManager.QuerySynchronization(int.Parse(msg.CommandArgs), userId);
                        ((Dictionary<string, object>)Domain.UserState)["P_SetAuthorityByResource_ResourceCategoryKey"] = SynchronizationResourceCategory.Code;
                        ((Dictionary<string, object>)Domain.UserState)["P_SetAuthorityByResource_ResourceKey"] = scheme.ResKey;
                        ((Dictionary<string, object>)Domain.UserState)["P_SetAuthorityByResource_ActorKey"] = userId;
                        window = new WebWindowDefine(
                            "同步方案共享",
                            base.ResolveControlUrl("~/Modules/Authority/RoleManage/UserControl/PopUpWindow/SetAuthorityByResource.ascx"), true);
                        window.Name = "ShareSynchronizationScheme";
                        window.Height = 540;
                        window.Width = 850;
                        SendMessage(new MSGWindowOpen(window));
                        break;

                    // 执行同步方案
                    case "ExecuteSynchronizationScheme":
                        // Execution is confirmed on the client first. The confirmed command,
                        // ConfirmExecuteSynchronization, is handled by
                        // SynchronizationManagerModel.Command.
                        Domain.AfterScript = "$.m('SynchronizationManagerModel').onOperateComfirm({showInfo:'确定要执行选择的同步方案吗？',commandArgs:'" + System.Web.HttpUtility.JavaScriptStringEncode(msg.CommandArgs) + "', commandName:'ConfirmExecuteSynchronization'});";
                        break;

                    // 编辑方案关联的分组
                    case "EditGroupToScheme":
                        ((Dictionary<string, object>)Domain.UserState)["SelectedSynchronizationSchemeId"] = msg.CommandArgs;
                        window = new WebWindowDefine(
                            "管理方案关联分组",
                            base.ResolveControlUrl("~/Modules/MultiStageDeploy/PopUpWindow/GroupLinkScheme.ascx"), true);
                        window.Width = 400;
                        window.Height = 400;
                        window.Buttons = "close";
                        SendMessage(new MSGWindowOpen(window));
                        break;

                    // 移除方案
                    case ItemName_RemoveSchemeFromGroup:
                        // Parsing to int first means only a number is written into the
                        // confirmation script. A non-numeric argument throws before any script is
                        // set.
                        int schemeId = int.Parse(msg.CommandArgs);
                        Domain.AfterScript = "$.m('SynchronizationManagerModel').onOperateComfirm({showInfo:'确定移除该同步方案吗？', commandArgs:'" + schemeId + "', commandName:'RemoveSchemeFromGroup'});";
                        break;

                    // 删除同步方案
                    case ItemName_DeleteSynchronizationScheme:
                        int schemeId1 = int.Parse(msg.CommandArgs);
                        Domain.AfterScript = "$.m('SynchronizationManagerModel').onOperateComfirm({showInfo:'确定删除该同步方案吗？', commandArgs:'" + schemeId1 + "', commandName:'DeleteSynchronizationScheme'});";
                        break;

                    // 上移方案
                    case "MoveUpSynchronizationScheme":
                        try
                        {
                            // For "15-12-18", prevId is 12 and currentId is 15. The first scheme
                            // overall carries "15--18", so prevId is -1 and nothing is swapped.
                            int prevId = SynchronizationManager.GetPreviousId(msg.CommandArgs);
                            int currentId = SynchronizationManager.GetCurrentId(msg.CommandArgs);
                            if (prevId != -1)
                            {
                                // 交换记录
                                MSDManagerFactory.GetDataManageInstance().SchemeManager.ExchangeSynchronizations(prevId, currentId, userId);
                                // 刷新方案表
                                Provider.EvalScript = new WebDataSet.Reload();
                                // The log is written only after the exchange succeeds; a failure
                                // goes straight to the catch.
                                Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Sys, "上移同步方案", "同步方案ID：" + currentId, userId, "多级部署"));
                            }
                        }
                        catch (Exception e)
                        {
                            if (e.GetType().Name == "MultiStageAuthException")
                            {
                                Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                            }
                            else
                                Domain.AfterScript = "jAlert('" + System.Web.HttpUtility.JavaScriptStringEncode(e.Message) + "', '系统提示', null);";
                        }
                        break;

                    // 下移方案
                    case "MoveDownSynchronizationScheme":
                        try
                        {
                            // For "15-12-18", nextId is 18. The last scheme's string ends with a
                            // hyphen, e.g. "18-15-", which gives -1 and no swap.
                            int currentId = SynchronizationManager.GetCurrentId(msg.CommandArgs);
                            int nextId = SynchronizationManager.GetNextId(msg.CommandArgs);

                            if (nextId != -1)
                            {

                                // sort交互
                                MSDManagerFactory.GetDataManageInstance().SchemeManager.ExchangeSynchronizations(currentId, nextId, userId);
                                // 刷新方案表
                                Provider.EvalScript = new WebDataSet.Reload();
                                Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Sys, "下移同步方案", "同步方案ID：" + currentId, userId, "多级部署"));
                            }
                        }
                        catch (Exception e)
                        {
                            if (e.GetType().Name == "MultiStageAuthException")
                            {
                                Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                            }
                            else
                                Domain.AfterScript = "jAlert('" + System.Web.HttpUtility.JavaScriptStringEncode(e.Message) + "', '系统提示', null);";
                        }
                        break;
                }
            }

            /// <summary>
            /// With no group selected (Tag null), it returns only a page count of 0. Otherwise it
            /// loads all schemes, or the selected group's linked schemes, in full for the user. It
            /// sends the page info as a script and turns only the current page's rows into items.
            /// </summary>
            public override IEnumerable<ResultData> GetScriptObjects()
            {
                if (Provider.Tag != null)
                {
                    int userId = Context.GetRolContext(Context).UserID;
                    List<SynchScheme> schemes = new List<SynchScheme>();
                    if (Provider.Tag.ToString() == "AllSchemes")
                    {
                        MSDManagerFactory.GetDataManageInstance().SchemeManager.GetAllSynchronizations(schemes, userId);
                    }
                    else
                    {
                        // Any Tag other than AllSchemes is expected to be a numeric group key, the
                        // tree key stored by OnSynchronizationGroupTreeSelect.
                        int groupId = int.Parse(Provider.Tag.ToString());
                        MSDManagerFactory.GetDataManageInstance().LinkManager.GetGroupLinkedSchemes(groupId, schemes, userId);
                    }
                    int pageIndex = PageIndex;
                    // Ceiling division. For example, 45 schemes give 45 / 20 = 2, plus 1 for the
                    // remainder, so 3 pages. 40 schemes give exactly 2.
                    int pageCount = schemes.Count / PageSize;
                    if (schemes.Count % PageSize != 0)
                        pageCount += 1;
                    int itemCount = schemes.Count;
                    // The page index, page count and total count are sent first so the client's
                    // pager can update before the rows arrive.
                    string evalScriptString = "$.m('SynchronizationManagerModel').onSetPageInfo({pageIndex:" + pageIndex + ", pageCount:" + pageCount + ", itemCount:" + itemCount + "});";
                    yield return new EvalScript(evalScriptString);

                    // For 45 schemes, page 0 covers indexes 0–19 and page 1 covers 20–39. Page 2
                    // starts at 40 and, since fewer than 20 remain, ends at 45 (exclusive).
                    int fromIndex = PageSize * pageIndex;
                    int toIndex = (PageSize > (schemes.Count - fromIndex)) ? schemes.Count : fromIndex + PageSize;
                    for (int i = fromIndex; i < toIndex; i++)
                    {
                        // ids is built as "current-previous-next", and an empty slot means no
                        // neighbour. The first scheme overall gets "id--next", or "id--" when it
                        // is the only one. The last gets "id-prev-". Others use both neighbours,
                        // including across page boundaries.
                        string ids = "";
                        if (i == 0 && pageIndex == 0)
                        {
                            if (i == (schemes.Count - 1))
                                ids = (schemes[i].Id) + "--";
                            else
                            {
                                ids = (schemes[i].Id) + "--" + (schemes[i + 1].Id);
                            }
                        }
                        else if (i == (schemes.Count - 1))
                        {
                            if (i == 0 && pageIndex == 0)
                                ids = (schemes[i].Id) + "--";
                            else
                                ids = (schemes[i].Id) + "-" + (schemes[i - 1].Id) + "-";
                        }
                        else
                        {
                            ids = (schemes[i].Id) + "-" + (schemes[i - 1].Id) + "-" + (schemes[i + 1].Id);
                        }

                        SynchronizationSchemeItem itemResult = new SynchronizationSchemeItem
                        {
                            Gid = schemes[i].Id.ToString(),
                            Code = schemes[i].Code,
                            Title = schemes[i].Title,
                        };
                        // A mode or type with no case here leaves its display field null.
                        switch ((schemes[i].SynchMode))
                        {
                            case SynchMode.UnitToLocal:
                                itemResult.SynchMode = "目标—>本地";
                                break;
                            case SynchMode.LocalToUnit:
                                itemResult.SynchMode = "本地—>目标";
                                break;
                        }
                        switch ((schemes[i].SynchType))
                        {
                            case SynchType.Server:
                                itemResult.SynchronizeType = "服务器信息同步";
                                break;
                            case SynchType.Params:
                                itemResult.SynchronizeType = "参数同步";
                                break;
                            case SynchType.Unit:
                                itemResult.SynchronizeType = "单位同步";
                                break;
                            case SynchType.Data:
                                itemResult.SynchronizeType = "数据同步";
                                break;
                            case SynchType.Rol:
                                itemResult.SynchronizeType = "职责同步";
                                break;
                            case SynchType.Enum:
                                itemResult.SynchronizeType = "枚举数据同步";
                                break;
                            case SynchType.Formula:
                                itemResult.SynchronizeType = "公式同步";
                                break;
                            case SynchType.Print:
                                itemResult.SynchronizeType = "打印同步";
                                break;
                        }
                        itemResult.IsIncrement = (schemes[i].IsIncrement ? "是" : "否");
                        // Each row button carries its command name and the scheme id as
                        // attributes. These names match the cases in
                        // OnSynchronizationSchemeOperate, which receives them through
                        // SynchronizationSchemeModel.Command.
                        itemResult.EditSynchronizationScheme = "<input type=button commandName='EditSynchronizationScheme' commandArgs='" + (schemes[i].Id) + "' class='EditSynchronizationScheme'>";
                        itemResult.ShareSynchronizationScheme = "<input type=button commandName='ShareSynchronizationScheme' commandArgs='" + (schemes[i].Id) + "' class='ShareSynchronizationScheme'>";
                        itemResult.ExecuteSynchronizationScheme = "<input type=button commandName='ExecuteSynchronizationScheme' commandArgs='" + (schemes[i].Id) + "' class='ExecuteSynchronizationScheme'>";
                        itemResult.EditGroupToScheme = "<input type=button commandName='EditGroupToScheme' commandArgs='" + (schemes[i].Id) + "' class='EditGroupToScheme'>";
                        // In the AllSchemes view the Remove button is left out, since the rows are
                        // not tied to one group.
                        if (Provider.Tag.ToString() == "AllSchemes")
                            itemResult.RemoveSchemeFromGroup = "";
                        else
                            itemResult.RemoveSchemeFromGroup = "<input type=button commandName='RemoveSchemeFromGroup' commandArgs='" + (schemes[i].Id) + "' class='RemoveSchemeFromGroup'>";

                        itemResult.DeleteSynchronizationScheme = "<input type=button commandName='DeleteSynchronizationScheme' commandArgs='" + (schemes[i].Id) + "' class='DeleteSynchronizationScheme'>";
                        // Move up is hidden on the first row of every page, not only on the first
                        // scheme overall.
                        if (i == fromIndex)
                        {
                            itemResult.MoveUpSynchronizationScheme = "";
                        }
                        else
                            itemResult.MoveUpSynchronizationScheme = "<input type=button commandName='MoveUpSynchronizationScheme' commandArgs='" + ids + "' class='MoveUpSynchronizationScheme' >";
                        // Move down is hidden only on the last scheme overall, so the last row of
                        // a full page can still swap with the first row of the next page.
                        if (i == (schemes.Count - 1))
                        {
                            itemResult.MoveDownSynchronizationScheme = "";
                        }
                        else
                            itemResult.MoveDownSynchronizationScheme = "<input type=button commandName='MoveDownSynchronizationScheme' commandArgs='" + ids + "' class='MoveDownSynchronizationScheme' >";
                        yield return itemResult;
                    }
                    // Closes the wait window opened by OnSynchronizationGroupTreeSelect. This
                    // script is sent only when a group is selected.
                    yield return new EvalScript("$.m('SynchronizationManagerModel').onCloseWaitWindow();");
                }
                else
                {
                    yield return new WebPageDataSet.PageCount(0);
                }
                yield return CaltaFen.ROL.UI.Controls.Data.DataItem.ON_SUCCESS;
            }


        }
        #endregion

        #region SynchronizationSchemeItem

        /// <summary>
        /// One table row; every property is a display string. The button properties hold raw HTML
        /// input markup, and Gid, set alongside these, comes from WebTableItem.
        /// </summary>
        public class SynchronizationSchemeItem : WebTableItem
        {
            public string Code { get; set; }
            public string Title { get; set; }
            public string SynchMode { get; set; }
            public string SynchronizeType { get; set; }
            public string IsIncrement { get; set; }
            public string EditSynchronizationScheme { get; set; }
            public string ShareSynchronizationScheme { get; set; }
            public string ExecuteSynchronizationScheme { get; set; }
            public string EditGroupToScheme { get; set; }
            public string RemoveSchemeFromGroup { get; set; }
            public string DeleteSynchronizationScheme { get; set; }
            public string MoveUpSynchronizationScheme { get; set; }
            public string MoveDownSynchronizationScheme { get; set; }
        }

        #endregion
        #region SynchronizationSchemeModel

        /// <summary>
        /// Table model that forwards every row command as a SynchronizationSchemeOperateMsg, so the
        /// handling lives in SynchronizationSchemeDSModel.
        /// </summary>
        [Model]
        public class SynchronizationSchemeModel : WebTable
        {
            public SynchronizationSchemeModel(string name, ScopeCode scope) : base(name, scope) { }
            public override void OnLoad(System.Web.HttpContext context)
            {
            }

            public override void Command()
            {
                SendMessage(new SynchronizationSchemeOperateMsg(this.Provider.CommandName, this.Provider.CommandArgs));
            }
        }

        #endregion

    }
}
