/*
 * Builds the multi-stage deployment server page from four parts: a form model for one server's
 * details, a tree data set that loads servers one level at a time, a tree model, and a toolbar
 * that drives edits. Control enters in two ways: toolbar clicks reach
 * ServerTreeToolbarModel.ServerOperate, and named commands posted by the page reach
 * ServerManagerModel.Command. Both share state through the Domain: they look up sibling models by
 * name, read and write the IServerManagerProvider fields, and set Domain.AfterScript to send a
 * script back to the browser. Destructive actions take two round trips: the toolbar only asks the
 * page to confirm, and the page then posts the RemoveServer or ResetServerList command that does
 * the work. A ServerTree_ToolbarItemStateMsg sent on selection links the form to the toolbar,
 * which enables buttons from the node's neighbours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.EntityTree;

using Portal.API;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Controls.View.Services;
using CaltaFen.ROL.UI.Controls.Html;
using CaltaFen.ROL.UI.Controls.Actions;
using System.ComponentModel;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy;
using System.Text;

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy
{
    [UsingModels(typeof(ServerManagerModel),
    typeof(ServerTreeDSModel),
    typeof(ServerTreeModel),
    typeof(ServerTreeToolbarModel))]
    public partial class ServerManager : Module
    {
        /// <summary>
        /// Control path of the pop-up opened by the share action, which edits authority for the
        /// selected server as a resource.
        /// </summary>
        private const string AuthorityWindowAddress = "~/Modules/Authority/RoleManage/UserControl/PopUpWindow/SetAuthorityByResource.ascx";
        /// <summary>
        /// Toolbar item names. Each is used both as the item's name and as its image CSS class, and
        /// ServerOperate switches on it to choose the action.
        /// </summary>
        private const string ItemName_AssignServer = "AssignServer";
        private const string ItemName_EditServer = "EditServer";
        private const string ItemName_RemoveServer = "RemoveServer";
        private const string ItemName_ShareServer = "ShareServer";
        private const string ItemName_MoveUpServer = "MoveUpServer";
        private const string ItemName_MoveDownServer = "MoveDownServer";
        private const string ItemName_ImportServer = "ImportServer";
        private const string ItemName_ExportServer = "ExportServer";
        /// <summary>
        /// OperateState and ServerState are text-only items. They are not clickable, have no click
        /// handler, and get the placeholder 无 on first load.
        /// </summary>
        private const string ItemName_OperateState = "OperateState";
        private const string ItemName_ServerState = "ServerState";
        private const string ItemName_ResetServerList = "ResetServerList";
        private const string ItemName_ServerTaskConfig = "ServerTaskConfig";

        protected CaltaFen.ROL.UI.Controls.View.WebDataSetControl wdsServerTree;
        protected CaltaFen.ROL.UI.Controls.View.TreeControl ServerTree;
        protected CaltaFen.ROL.UI.Controls.View.TreeControl TaskGroupTree;

        /// <summary>
        /// Base URL of the module's script folder. It is resolved only on the first request, so on
        /// a postback it keeps its empty initial value.
        /// </summary>
        protected string BaseJsUrl = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                //加载js文件的路径
                this.BaseJsUrl = this.ResolveUrl("~/Modules/MultiStageDeploy/Script/");
            }
        }

        /// <summary>
        /// 服务器管理提供者
        /// </summary>
        public class ServerManagerProvider : WebFromProvider, IServerManagerProvider
        {
            /// <summary>
            /// Plain auto-properties implement every interface member. Members the interface
            /// declares get-only or set-only get both accessors here, so the server side can hold
            /// their values whichever direction they travel.
            /// </summary>
            public string Id { get; set; }
            public string Code { get; set; }
            public string Title { get; set; }
            public string IP { get; set; }
            public string ServerUrl { get; set; }
            public string Backup_ServerUrl { get; set; }
            public string Description { get; set; }
            public string UserCode { get; set; }
            public string UserPwd { get; set; }
            public string KeyStart { get; set; }
            public string KeyEnd { get; set; }
            public string ParentServerCode { get; set; }
            public string EntityCodePrefix { get; set; }
            public string GetOpenState { get; set; }
            public string InitRootEntityKeys { get; set; }
            public string GetRootEntityKeys { get; set; }
            public string BindRootEntityKeys { get; set; }
        }

        /// <summary>
        /// 服务器管理
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.Model]
        public class ServerManagerModel : WebForm<ServerManager.IServerManagerProvider>
        {
            public ServerManagerModel(string name, ScopeCode scope) : base(name, scope) { }


            /// <summary>
            /// The entity-selection listener is registered before the permission check, so it is in
            /// place even when the page is about to send the user away.
            /// </summary>
            public override void OnLoad(HttpContext context)
            {
                this.Register<MSGSelectEntitys>(new MessageListener<MSGSelectEntitys>(OnSelectEntitys));

                // When multi-stage deployment is not allowed, the after-script shows a confirm
                // box. Its callback runs the text returned by SSOGetDefultPageUrl as script. The
                // JavaScript condition if(1) is always true, so either button leads there.
                if (!MSDManagerFactory.GetDataManageInstance().AllowMultiStageDeploy)
                {
                    //提示并跳转到主页
                    this.Domain.AfterScript = "jConfirm('本系统不支持多级部署! 如有需要请联系系统管理员。', '系统提示', function callback(result) {if(1){"
                    + global::Portal.API.Config.SSOGetDefultPageUrl() + "}});";
                }
            }

            /// <summary>
            /// Handles the entity picker's result. It appends an option only for entities not
            /// already bound, each with text key|title and the key as value, then hands the markup
            /// to BindRootEntityKeys. Example: bound keys 'A,B' and selection [B, C] yield a single
            /// option for C.
            /// </summary>
            public void OnSelectEntitys(object sender, MSGSelectEntitys msg)
            {
                // A null or empty selection shows an alert and returns before the operation name
                // is even checked.
                if ((msg.SelectedEntityKeyDatas == null) || (msg.SelectedEntityKeyDatas.Length <= 0))
                {
                    this.Domain.AfterScript = "jAlert('没有选择任何单位！', '系统提示', null);";
                    return;
                }
                // Messages carrying any other operation name are ignored.
                if (msg.OperateName.Equals("ServerManager"))
                {
                    //获取已选的单位列表
                    string[] entityKeyDatas = msg.SelectedEntityKeyDatas;

                    //获取已绑定的单位列表
                    string[] entityKeyDatasBinded = string.IsNullOrEmpty(this.Provider.GetRootEntityKeys) ? new string[0] : this.Provider.GetRootEntityKeys.Split(',');

                    //获取要绑定的列表
                    StringBuilder bindRootEntityKeys = new StringBuilder();
                    // The bound list comes from the page's current keys via GetRootEntityKeys, so
                    // entities added earlier in this session but not yet saved also count as
                    // bound.
                    foreach (string entityKeyData in entityKeyDatas)
                    {
                        // Contains is an exact, case-sensitive LINQ match against the comma-split
                        // keys. Duplicates inside the new selection are not filtered, so a key
                        // selected twice yields two options.
                        if (!entityKeyDatasBinded.Contains(entityKeyData))
                        {
                            IDataRow entity = GetEntityInfoByKey(entityKeyData);
                            // StringBuilder.Append takes the OptionHtml object and appends its
                            // string form, one option after another with no separator.
                            bindRootEntityKeys.Append(new OptionHtml(entityKeyData + "|" + entity.Title, entityKeyData));
                        }
                    }

                    //绑定列表
                    this.Provider.BindRootEntityKeys = bindRootEntityKeys.ToString();
                }
            }

            /// <summary>
            /// Runs a query over the default entity view of the table whose code is DW, then
            /// returns the row matching the given key. Command skips a key when this returns null.
            /// Every call runs a fresh query, so Command's loop over a server's root keys issues
            /// one query per key.
            /// </summary>
            public CaltaFen.ROL.DataAccess.IDataRow GetEntityInfoByKey(string entityKeyData)
            {
                IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(Context);
                query.MasterKeys = new com.miletra.expression.common.NameValueSet();
                query.LoadMode = EntityLoadMode.NoEntityCodeSort;
                query.FilterRowByAuthority = true;

                var entityDefRuntime = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                // The table is found by its code, and its default entity view becomes the query's
                // view.
                var DWTableDef = entityDefRuntime.QueryTableDefineByCode("DW");
                var DWEntityDef = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().GetDefaultEntityViewByTable(DWTableDef.ID);
                query.EntityView = DWEntityDef;
                query.DataAreaCode = string.Empty;
                query.QueryVersionDate = TableDefine.DateVersionForAll;    //无时期

                var dst = query.ExecuteReader(Context);

                IDataRow dr = dst.FindByEntityKey(entityKeyData);
                return dr;
            }

            /// <summary>
            /// Dispatches on Provider.CommandName, which the page posts. Each branch reports back
            /// by setting Domain.AfterScript, and each branch catches its own exceptions and turns
            /// them into alerts instead of letting them propagate.
            /// </summary>
            public override void Command()
            {
                // The user ID is read once and passed to the server-manager calls and log entries
                // that need it.
                var userID = Nep.Context.GetRolContext(Context).UserID;
                // ServerTreeSelect fills the whole form from the clicked node. It reads the
                // selection from the sibling ServerTreeModel, loads the server by its numeric key,
                // and copies each field. It then rebuilds the root-entity options, sends the open
                // state to the page, and tells the toolbar which node was chosen.
                if (Provider.CommandName == "ServerTreeSelect")//点击某台服务器
                {
                    try
                    {
                        // The Domain indexer returns the sibling model by name, and the cast
                        // exposes the tree provider's selected item.
                        HtmlTreeItem selectedItem = ((Model<ITreeProvider>)this.Domain["ServerTreeModel"]).Provider.SelectedItem;
                        if (selectedItem == null)
                        {
                            this.Domain.AfterScript = "jAlert('服务器选择错误！', '系统提示', null);";
                            return;
                        }
                        // The node key must be an integer server ID. A non-numeric key such as the
                        // root's throws here and is reported through the catch block below.
                        Server selectedServer = MSDManagerFactory.GetDataManageInstance().ServerManager.QueryServer(int.Parse(selectedItem.Key));
                        // If no server exists for that ID, the command ends without an alert and
                        // leaves the form as it was.
                        if (selectedServer == null)
                        {
                            return;
                        }

                        this.Provider.Id = selectedServer.ID.ToString();
                        // An empty code is shown as the label 顶级服务器, and the same label is used
                        // below for a parent with an empty code. This matches GetSelectedItemPath,
                        // which treats a parent with an empty code as sitting directly under the
                        // root.
                        if (string.IsNullOrEmpty(selectedServer.Code.ToString()))
                        {
                            this.Provider.Code = "顶级服务器";
                        }
                        else
                        {
                            this.Provider.Code = selectedServer.Code.ToString();
                        }
                        this.Provider.Title = selectedServer.Title;
                        this.Provider.IP = selectedServer.Ip;
                        this.Provider.ServerUrl = selectedServer.ServerUrl;
                        this.Provider.Backup_ServerUrl = selectedServer.BackupServerUrl;
                        this.Provider.Description = selectedServer.Description;
                        this.Provider.UserCode = selectedServer.UserCode;
                        this.Provider.UserPwd = selectedServer.UserPwd;
                        // The key bounds are converted to strings because every provider field is
                        // a string.
                        this.Provider.KeyStart = selectedServer.KeyStart.ToString();
                        this.Provider.KeyEnd = selectedServer.KeyEnd.ToString();
                        // The parent field gets one of three values: the no-parent label, the
                        // top-level label for a parent with an empty code, or the parent's own
                        // code.
                        if (MSDManagerFactory.GetDataManageInstance().ServerManager.GetParentServer(selectedServer.ID) != null)
                        {
                            var code = MSDManagerFactory.GetDataManageInstance().ServerManager.GetParentServer(selectedServer.ID).Code.ToString();
                            if (string.IsNullOrEmpty(code))
                            {
                                this.Provider.ParentServerCode = "顶级服务器";
                            }
                            else
                            {
                                this.Provider.ParentServerCode = code;
                            }
                        }
                        else
                        {
                            this.Provider.ParentServerCode = "（无上级服务器）";
                        }

                        // Builds one option per stored root key whose entity row is still found.
                        // Keys with no matching row are left out of the displayed list.
                        StringBuilder rootEntityKeyDatas = new StringBuilder();

                        foreach (string entityKeyData in selectedServer.RootEntityKeys)
                        {
                            var EntityInfo = this.GetEntityInfoByKey(entityKeyData);
                            if (EntityInfo != null)
                            {
                                rootEntityKeyDatas.Append(new OptionHtml(entityKeyData + "|" + EntityInfo.Title, entityKeyData));
                            }
                        }

                        // By the interface's setter script, onInitRootEntityKeys runs only for
                        // non-empty markup.
                        this.Provider.InitRootEntityKeys = rootEntityKeyDatas.ToString();
                        this.Provider.EntityCodePrefix = selectedServer.EntityCodePrefix;

                        // The open flag is shown as 开启 or 锁定 through the page's onSetOpenState. On
                        // save, EditServer reads it back through GetOpenState and expects 1 for
                        // open.
                        var GetOpenState = (selectedServer.IsOpen ? "开启" : "锁定");
                        this.Domain.AfterScript = "$.m('ServerManagerModel').onSetOpenState('" + GetOpenState + "');";

                        // Tells the toolbar a node was selected, passing its key and tag so that
                        // the move buttons can follow the tag's PrevID and NextID.
                        this.SendMessage(new ServerTree_ToolbarItemStateMsg("Select", selectedItem.Key, selectedItem.Tag));
                    }
                    catch (Exception ex)
                    {
                        // The permission error is matched by the exception's simple type name
                        // rather than by type. Any other message is encoded with
                        // JavaScriptStringEncode because it is placed inside a single-quoted
                        // script string, and a raw quote there would end the string early.
                        if (ex.GetType().Name == "MultiStageAuthException")
                        {
                            this.Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                        }
                        else
                        {
                            this.Domain.AfterScript = "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                        }

                    }

                }
                else if (Provider.CommandName == "ParentServerTreeSelect")
                {
                    //上级服务器下拉树选择触发
                    try
                    {
                        // ParentServerTreeSelect reads the selection from the model named
                        // ParentServerTreeModel. It then asks for an unused slot under that
                        // server, and the slot's ID, code and key range replace the form's values
                        // while the other fields stay as they are.
                        HtmlTreeItem selectedItem = ((Model<ITreeProvider>)this.Domain["ParentServerTreeModel"]).Provider.SelectedItem;
                        if (selectedItem == null)
                        {
                            this.Domain.AfterScript = "jAlert('上级服务器选择错误！', '系统提示', null);";
                            return;
                        }

                        // GetAUnussdServer takes the parent's code, not its ID, and a null result
                        // is treated as no free slot left under that server.
                        var selectedServerCode = MSDManagerFactory.GetDataManageInstance().ServerManager.QueryServer(int.Parse(selectedItem.Key)).Code;
                        var sAssignServer = MSDManagerFactory.GetDataManageInstance().ServerManager.GetAUnussdServer(selectedServerCode);
                        if (sAssignServer == null)
                        {
                            this.Domain.AfterScript = "jAlert('所选服务器下的服务器分配已尽，请选择其它服务器！', '系统提示', null);";
                            return;
                        }

                        this.Provider.Id = sAssignServer.ID.ToString();
                        this.Provider.Code = sAssignServer.Code.ToString();
                        this.Provider.KeyStart = sAssignServer.KeyStart.ToString();
                        this.Provider.KeyEnd = sAssignServer.KeyEnd.ToString();
                    }
                    catch (Exception ex)
                    {
                        if (ex.GetType().Name== "MultiStageAuthException")
                        {
                            this.Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                        }
                        else
                        {
                            this.Domain.AfterScript = "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                        }
                    }
                }
                else if (Provider.CommandName == "AddRootEntity")
                {
                    //构造弹出窗体
                    WebWindowDefine window_define = new WebWindowDefine("选择版本时期", this.ResolveControlUrl("~/Modules/MultiStageDeploy/PopUpWindow/PeriodSelect.ascx"), true);
                    // AddRootEntity only opens a small period-selection dialog with a close button
                    // and changes no data here.
                    window_define.Width = 260; window_define.Height = 80;
                    window_define.Buttons = "close";
                    // 发送消息，打开窗口
                    this.SendMessage(new MSGWindowOpen(window_define));
                }
                else if (Provider.CommandName == "RemoveServer")
                {
                    try
                    {
                        // CommandArgs carries the server ID that the toolbar's confirm script put
                        // there. Deletion goes by code, so the ID is first resolved to a server.
                        var theServer = MSDManagerFactory.GetDataManageInstance().ServerManager.QueryServer(int.Parse(Provider.CommandArgs));
                        MSDManagerFactory.GetDataManageInstance().ServerManager.DeleteServer(theServer.Code, userID);

                        //记录日志
                        Context.LogOutsideTransaction(Definitions.LogUtils.NewLogInfo(LogKind.SystemMain, "移除服务器", "服务器ID：" + Provider.CommandArgs, userID, "多级部署"));

                        // The page's onServerTreeOperateType receives 3 after a removal. The move
                        // actions use 1 for up and 2 for down.
                        this.Domain.AfterScript = "$.m('ServerManagerModel').onServerTreeOperateType(3);";

                        // Resets the synchronization-group toolbar, which is separate from the
                        // server tree toolbar, to its initial state once the server is gone.
                        this.SendMessage(new SynchronizationGroup_ToolbarItemStateMsg("Initialize", null, null));
                    }
                    catch (Exception ex)
                    {
                        if (ex.GetType().Name == "MultiStageAuthException")
                        {
                            this.Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                        }
                        else
                        {
                            this.Domain.AfterScript = "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                        }

                    }

                }
                else if (Provider.CommandName == "ResetServerList")
                {
                    try
                    {
                        //记录日志
                        Context.LogOutsideTransaction(Definitions.LogUtils.NewLogInfo(LogKind.SystemMain, "重置服务器", string.Format("用户:{0}", Nep.Context.GetLoginName(Context)), userID, "多级部署"));
                        // The reset is logged outside the transaction and before it runs, so a
                        // reset that fails still leaves its log entry.
                        MSDManagerFactory.GetDataManageInstance().ServerManager.InitServerTableForce();
                        this.Domain.AfterScript = "jAlert('重置完成！', '系统提示', null);";
                    }
                    catch (Exception ex)
                    {
                        if (ex.GetType().Name == "MultiStageAuthException")
                        {
                            this.Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                        }
                        else
                        {
                            this.Domain.AfterScript = "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                        }

                    }

                }
            }
        }

        [CaltaFen.ROL.UI.Model.Common.Model]
        public class ServerTreeDSModel : TreeDataSet, IResultScriptModel
        {
            /// <summary>
            /// Key and title of the synthetic top node. Its key is the string RootServer, which
            /// other code compares against to tell it apart from real servers, whose keys are
            /// numeric IDs.
            /// </summary>
            private string RootKey = "RootServer";
            private string RootTitle = "全部服务器";

            public override void OnLoad(HttpContext context)
            {
            }

            /// <summary>
            /// Returns one tree level per call, chosen by ParentId. An empty ParentId yields only
            /// the synthetic root, the root key yields the top-level servers, and any other value
            /// is parsed as a server ID whose children are listed. Every call ends with ON_SUCCESS
            /// after its items.
            /// </summary>
            public override IEnumerable<ResultData> GetScriptObjects()
            {
                var userID = Nep.Context.GetRolContext(Context).UserID;
                List<Server> serverArray = new List<Server>();

                if (string.IsNullOrEmpty(ParentId))
                {
                    //根节点
                    yield return new TreeItem() { Key = RootKey, Title = RootTitle, ImgClassName = "ServerTree_RootNodeCss", HasChildren = true, Tag = RootKey, ToolTip = RootKey };
                }
                else
                {
                    if (ParentId == RootKey)//RootServer节点
                    {
                        if (!MSDManagerFactory.GetDataManageInstance().IsRootServer)
                        {
                            MSDManagerFactory.GetDataManageInstance().ServerManager.GetRootServers(serverArray);
                        }
                        else
                        {
                            MSDManagerFactory.GetDataManageInstance().ServerManager.GetRootServer(serverArray);
                        }

                        // Each item's tag records its neighbours' IDs, left empty at either end,
                        // and the toolbar uses them for moving. Example with IDs 5, 7, 9: 5 gets
                        // Prev '' and Next 7, 7 gets Prev 5 and Next 9, and 9 gets Prev 7 and Next
                        // ''.
                        for (var i = 0; i < serverArray.Count; i++)
                        {
                            JsonObject jsonTag = new JsonObject();
                            // The first-item branch also checks for the last item, so a
                            // single-server list gets two empty neighbours instead of reaching the
                            // middle case and indexing outside the list.
                            if (i == 0)
                            {
                                jsonTag["PrevID"] = "";
                                if (i == (serverArray.Count - 1))
                                {
                                    jsonTag["NextID"] = "";
                                }
                                else
                                {
                                    jsonTag["NextID"] = serverArray[i + 1].ID.ToString();
                                }
                            }
                            else if (i == (serverArray.Count - 1))
                            {
                                jsonTag["NextID"] = "";
                                jsonTag["PrevID"] = serverArray[(i-1)].ID.ToString();
                            }
                            else
                            {
                                jsonTag["PrevID"] = serverArray[i - 1].ID.ToString();
                                jsonTag["NextID"] = serverArray[i + 1].ID.ToString();
                            }

                            // A local server gets a suffix on its title and a different icon
                            // class. Every node is marked as having children, so whether a server
                            // really has any is only found out when its level is requested.
                            yield return new TreeItem()
                            {
                                Key = serverArray[i].ID.ToString(),
                                Title = (serverArray[i].IsLocal ? serverArray[i].Title + "(本地服务器)" : serverArray[i].Title),
                                ImgClassName = (serverArray[i].IsLocal ? "ServerTree_LocalServerNodeCss" : "ServerTree_NormalNodeCss"),
                                Tag = jsonTag,
                                HasChildren = true,
                                ToolTip = RootKey + ":" + serverArray[i].ID.ToString()
                            };
                        }
                    }
                    else
                    {
                        // Any ParentId other than the root key must be a numeric server ID. The
                        // current user's ID is passed along with it to GetChildrenServer.
                        int parentId = int.Parse(ParentId);
                        MSDManagerFactory.GetDataManageInstance().ServerManager.GetChildrenServer(parentId, userID, serverArray);
                        for (var i = 0; i < serverArray.Count; i++)
                        {
                            JsonObject jsonTag = new JsonObject();
                            if (i == 0)
                            {
                                jsonTag["PrevID"] = "";
                                if (i == (serverArray.Count - 1))
                                {
                                    jsonTag["NextID"] = "";
                                }
                                else
                                {
                                    jsonTag["NextID"] = serverArray[i + 1].ID.ToString();
                                }
                            }
                            else if (i == (serverArray.Count - 1))
                            {
                                jsonTag["NextID"] = "";
                                jsonTag["PrevID"] = serverArray[(i - 1)].ID.ToString();
                            }
                            else
                            {
                                jsonTag["PrevID"] = serverArray[i - 1].ID.ToString();
                                jsonTag["NextID"] = serverArray[i + 1].ID.ToString();
                            }

                            // Child nodes are built the same way as top-level ones but carry no
                            // tooltip, whereas top-level nodes use RootServer:ID.
                            yield return new TreeItem()
                            {
                                Key = serverArray[i].ID.ToString(),
                                Title = (serverArray[i].IsLocal ? serverArray[i].Title + "(本地服务器)" : serverArray[i].Title),
                                ImgClassName = (serverArray[i].IsLocal ? "ServerTree_LocalServerNodeCss" : "ServerTree_NormalNodeCss"),
                                Tag = jsonTag,
                                HasChildren = true
                            };
                        }
                    }
                }

                yield return DataItem.ON_SUCCESS;
            }
        }

        [CaltaFen.ROL.UI.Model.Common.Model]
        public class ServerTreeModel : TreeModel
        {
            public override void OnLoad(HttpContext context)
            {
            }
        }

        [CaltaFen.ROL.UI.Model.Common.Model]
        public class ServerTreeToolbarModel : WebToolbar
        {
            /// <summary>
            /// Creates and adds one toolbar item. The onClick handler may be null for display-only
            /// items.
            /// </summary>
            private void AddToolbarItem(string name, string title, string imageCss, string itemStyle, string target, int width, bool canClick, ToolBarItemClick onClick)
            {
                ToolItem toolbarItem = new ToolItem();

                toolbarItem.Name = name;
                toolbarItem.Title = title;
                toolbarItem.ImageCssClass = imageCss;
                toolbarItem.Style = itemStyle;
                toolbarItem.Target = target;
                toolbarItem.Width = width;
                toolbarItem.CanClick = canClick;

                this.AddItem(toolbarItem, onClick);
            }
            /// <summary>
            /// Items are added on every request. Only the first request calls Update, fills the two
            /// text items with 无, and sends Initialize so that the editing buttons start disabled.
            /// </summary>
            public override void OnLoad(HttpContext context)
            {
                base.OnLoad(context);

                this.AddToolbarItem(ServerManager.ItemName_AssignServer, "分配", ServerManager.ItemName_AssignServer, "none", "default", 100, true, this.ServerOperate);
                this.AddToolbarItem(ServerManager.ItemName_EditServer, "保存", ServerManager.ItemName_EditServer, "none", "default", 100, true, this.ServerOperate);
                this.AddToolbarItem(ServerManager.ItemName_RemoveServer, "移除", ServerManager.ItemName_RemoveServer, "none", "default", 100, true, this.ServerOperate);
                this.AddToolbarItem(ServerManager.ItemName_ShareServer, "共享", ServerManager.ItemName_ShareServer, "none", "default", 100, true, this.ServerOperate);
                this.AddToolbarItem(ServerManager.ItemName_MoveUpServer, "上移", ServerManager.ItemName_MoveUpServer, "none", "default", 100, true, this.ServerOperate);
                this.AddToolbarItem(ServerManager.ItemName_MoveDownServer, "下移", ServerManager.ItemName_MoveDownServer, "none", "default", 100, true, this.ServerOperate);
                this.AddToolbarItem(ServerManager.ItemName_OperateState, "操作状态", "", "text", "default", 40, false, null);
                this.AddToolbarItem(ServerManager.ItemName_ServerState, "服务器状态", "", "text", "default", 40, false, null);
                this.AddToolbarItem(ServerManager.ItemName_ResetServerList, "重置服务器列表", ServerManager.ItemName_ResetServerList, "none", "default", 200, true, this.ServerOperate);
                this.AddToolbarItem(ServerManager.ItemName_ServerTaskConfig, "同步开关设置", ServerManager.ItemName_ServerTaskConfig, "none", "default", 200, true, this.ServerOperate);

                if (!this.IsPostBack)
                {
                    this.Update();

                    this.SetItemData(ItemName_OperateState, "无");
                    this.SetItemData(ItemName_ServerState, "无");

                    this.SendMessage(new ServerTree_ToolbarItemStateMsg("Initialize", null, null));
                }

                // The listener is registered on every request, so selection messages sent from
                // ServerManagerModel.Command during postbacks still reach the toolbar.
                this.Register<ServerTree_ToolbarItemStateMsg>(new MessageListener<ServerTree_ToolbarItemStateMsg>(OnChangeServerTreeToolbarItemState));
            }

            /// <summary>
            /// Initialize disables edit, remove, share and both moves. Select on the root enables
            /// only edit and share. Select on a real server enables edit, remove and share, and
            /// enables each move only when the tag names a neighbour in that direction. Only
            /// SetItemState's third argument changes between the enabled and disabled cases.
            /// </summary>
            public void OnChangeServerTreeToolbarItemState(object sender, ServerTree_ToolbarItemStateMsg msg)
            {
                switch ((string)msg.OperateType)
                {
                    case "Initialize":
                        this.SetItemState(ServerManager.ItemName_EditServer, true, false);
                        this.SetItemState(ServerManager.ItemName_RemoveServer, true, false);
                        this.SetItemState(ServerManager.ItemName_ShareServer, true, false);
                        this.SetItemState(ServerManager.ItemName_MoveUpServer, true, false);
                        this.SetItemState(ServerManager.ItemName_MoveDownServer, true, false);
                        break;
                    case "Select":
                        // The root node's key is RootServer, so it can be edited and shared but
                        // never removed or moved.
                        if ((string)msg.ServerId == "RootServer")
                        {
                            this.SetItemState(ServerManager.ItemName_EditServer, true, true);
                            this.SetItemState(ServerManager.ItemName_RemoveServer, true, false);
                            this.SetItemState(ServerManager.ItemName_ShareServer, true, true);
                            this.SetItemState(ServerManager.ItemName_MoveUpServer, true, false);
                            this.SetItemState(ServerManager.ItemName_MoveDownServer, true, false);
                        }
                        else
                        {
                            // Both move buttons are enabled here and then overridden just below
                            // from the tag, so only the tag-based state takes effect.
                            this.SetItemState(ServerManager.ItemName_EditServer, true, true);
                            this.SetItemState(ServerManager.ItemName_RemoveServer, true, true);
                            this.SetItemState(ServerManager.ItemName_ShareServer, true, true);
                            this.SetItemState(ServerManager.ItemName_MoveUpServer, true, true);
                            this.SetItemState(ServerManager.ItemName_MoveDownServer, true, true);

                            // The tag is the JsonObject that GetScriptObjects built for this node,
                            // carrying PrevID and NextID.
                            JsonObject jsonTag = (JsonObject)msg.ServerTag;
                            if (!string.IsNullOrEmpty(jsonTag["PrevID"].ToString()))
                            {
                                this.SetItemState(ServerManager.ItemName_MoveUpServer, true, true);
                            }
                            else
                            {
                                this.SetItemState(ServerManager.ItemName_MoveUpServer, true, false);
                            }

                            if (!string.IsNullOrEmpty(jsonTag["NextID"].ToString()))
                            {
                                this.SetItemState(ServerManager.ItemName_MoveDownServer, true, true);
                            }
                            else
                            {
                                this.SetItemState(ServerManager.ItemName_MoveDownServer, true, false);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// 获得指定服务器在树中的[RootServer,.....父节点,本节点]路径
            /// </summary>
            /// <returns>[本节点,父节点,....RootServer]路径数组,倒序后为[RootServer,.....父节点,本节点]</returns>
            public string[] GetSelectedItemPath(int selectedServerId)
            {
                // Climbs from the server through its ancestors and appends each ID to a comma
                // list. It stops at a missing parent or a parent with an empty code, adds
                // RootServer, and reverses. Example: server 12 whose parent 8 has a code and whose
                // grandparent 3 has an empty code gives 12,8,3,RootServer, returned as
                // [RootServer, 3, 8, 12]. A server with no parent gives [RootServer, 12].
                string server_path = selectedServerId.ToString();
                int current_serverId = selectedServerId;
                // The loop ends only at one of the two stop conditions, so it depends on the
                // parent chain reaching a server with no parent or with an empty code.
                do
                {
                    Server parentServer = MSDManagerFactory.GetDataManageInstance().ServerManager.GetParentServer(current_serverId);
                    if (parentServer == null)
                    {
                        server_path += ",RootServer";
                        break;
                    }
                    else if (string.IsNullOrEmpty(parentServer.Code.ToString()))
                    {
                        server_path += "," + parentServer.ID.ToString() + ",RootServer";
                        break;
                    }
                    else
                    {
                        server_path += "," + parentServer.ID.ToString();
                        current_serverId = parentServer.ID;
                    }
                } while (true);
                return Enumerable.Reverse(server_path.Split(',')).ToArray();
            }

            /// <summary>
            /// 服务器操作
            /// </summary>
            protected void ServerOperate(string name)
            {
                // Every click first reads the current tree selection and the form's provider.
                // selectedItem is null when nothing is selected, and each case checks for that as
                // it needs.
                var userID = Nep.Context.GetRolContext(Context).UserID;
                HtmlTreeItem selectedItem = ((Model<ITreeProvider>)Domain["ServerTreeModel"]).Provider.SelectedItem;
                IServerManagerProvider manageDataProvider = this.Domain.GetModel<WebForm<IServerManagerProvider>>("ServerManagerModel").Provider;

                switch (name)
                {
                    // Opens the sync-switch dialog for the local server, passing its code to the
                    // dialog through Domain.UserState under ServerCode.
                    case ServerManager.ItemName_ServerTaskConfig:
                        Server localServer = MSDManagerFactory.GetDataManageInstance().LocalServer;
                        if (localServer == null)
                        {
                            this.Domain.AfterScript = "jAlert('获取本地服务器失败！', '系统提示', null);";
                            return;
                        }
                        //构造弹出窗体
                        WebWindowDefine window_define = new WebWindowDefine("同步开关配置", this.ResolveControlUrl("~/Modules/MultiStageDeploy/PopUpWindow/ServerTaskConfig.ascx"), true);
                        window_define.Width = 600;
                        window_define.Height = 500; window_define.Buttons = "close";
                        Domain.UserState["ServerCode"] = localServer.Code.ToString();//本地服务器编码
                                                                                     // 发送消息，打开窗口
                        this.SendMessage(new MSGWindowOpen(window_define));

                        break;
                    case ServerManager.ItemName_AssignServer://分配服务器
                        try
                        {
                            // Assign prepares the form for a new server. With no selection or the
                            // root selected, ID, code and key range are cleared; otherwise the
                            // next unused slot under the selected server fills them. The
                            // descriptive fields are then cleared, and the page's onAssignServer
                            // takes over.
                            if ((selectedItem == null) || (selectedItem.Key == "RootServer"))
                            {
                                manageDataProvider.Id = "";
                                manageDataProvider.Code = "";
                                manageDataProvider.KeyStart = "";
                                manageDataProvider.KeyEnd = "";
                            }
                            else
                            {
                                var selectedServerCode = MSDManagerFactory.GetDataManageInstance().ServerManager.QueryServer(int.Parse(selectedItem.Key)).Code;
                                var sAssignServer = MSDManagerFactory.GetDataManageInstance().ServerManager.GetAUnussdServer(selectedServerCode);
                                if (sAssignServer == null)
                                {
                                    this.Domain.AfterScript = "jAlert('所选服务器下的服务器分配已尽，请选择其它服务器！', '系统提示', null);";
                                    return;
                                }

                                manageDataProvider.Id = sAssignServer.ID.ToString();
                                manageDataProvider.Code = sAssignServer.Code.ToString();
                                manageDataProvider.KeyStart = sAssignServer.KeyStart.ToString();
                                manageDataProvider.KeyEnd = sAssignServer.KeyEnd.ToString();
                            }

                            manageDataProvider.Title = "";
                            manageDataProvider.IP = "";
                            manageDataProvider.ServerUrl = "";
                            manageDataProvider.Description = "";
                            manageDataProvider.UserCode = "";
                            manageDataProvider.UserPwd = "";
                            manageDataProvider.ParentServerCode = "";
                            manageDataProvider.EntityCodePrefix = "";

                            //记录日志
                            Context.LogOutsideTransaction(Definitions.LogUtils.NewLogInfo(LogKind.SystemMain, "分配服务器", string.Format("用户:{0}，服务器:{1}", Nep.Context.GetLoginName(Context), manageDataProvider.Id), userID, "多级部署"));

                            this.Domain.AfterScript = "$.m('ServerManagerModel').onAssignServer();";
                        }
                        catch (Exception ex)
                        {
                            if (ex.GetType().Name == "MultiStageAuthException")
                            {
                                this.Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                            }
                            else
                            {
                                this.Domain.AfterScript = "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                            }
                        }
                        break;
                    case ServerManager.ItemName_EditServer://修改服务器
                        // Saving needs a code, which Assign or a tree selection supplies. A
                        // top-level server's code holds the label text, so it passes this check.
                        if (string.IsNullOrEmpty(manageDataProvider.Code))
                        {
                            this.Domain.AfterScript = "jAlert('请选择上级服务器进行服务器分配！', '系统提示', null);";
                            return;
                        }
                        try
                        {
                            //记录日志
                            Context.LogOutsideTransaction(Definitions.LogUtils.NewLogInfo(LogKind.SystemMain, "修改服务器", string.Format("用户:{0}，服务器:{1}", Nep.Context.GetLoginName(Context), manageDataProvider.Id), userID, "多级部署"));

                            // Loads the stored server by the form's ID and overwrites it with the
                            // form's values. Code, key range and parent are not copied back, so
                            // editing cannot change them.
                            Server theserver = MSDManagerFactory.GetDataManageInstance().ServerManager.QueryServer(int.Parse(manageDataProvider.Id));
                            theserver.Title = manageDataProvider.Title;
                            theserver.Ip = manageDataProvider.IP;
                            theserver.ServerUrl = manageDataProvider.ServerUrl;
                            theserver.Description = manageDataProvider.Description;
                            theserver.UserCode = manageDataProvider.UserCode;
                            theserver.UserPwd = manageDataProvider.UserPwd;
                            theserver.BackupServerUrl = manageDataProvider.Backup_ServerUrl;
                            theserver.IsUsed = true;
                            // GetOpenState must be an integer string, with 1 meaning open and any
                            // other number meaning locked. A non-numeric value throws into the
                            // catch block.
                            theserver.IsOpen = int.Parse(manageDataProvider.GetOpenState) == 1;
                            // An empty root-key list is stored as null rather than as an empty
                            // list; otherwise the page's comma list becomes the list.
                            theserver.RootEntityKeys = string.IsNullOrEmpty(manageDataProvider.GetRootEntityKeys) ? null : manageDataProvider.GetRootEntityKeys.Split(',').ToList();
                            theserver.EntityCodePrefix = manageDataProvider.EntityCodePrefix;

                            MSDManagerFactory.GetDataManageInstance().ServerManager.UpdateServer(theserver, userID);
                            // When the edited server is the local one, ResetLocalServer is called
                            // so the data manager's local server reflects the edit.
                            if (theserver.IsLocal)
                            {
                                MSDManagerFactory.GetDataManageInstance().ResetLocalServer();//重设本地服务器
                            }

                            // The path feeds both SelectedKeys, keyed by the server's ID, and
                            // UnfoldedKeys. After the tree reloads, the edited node is selected
                            // again with its ancestors opened.
                            var selectedServerPath = GetSelectedItemPath(theserver.ID);
                            ((IResultScriptModelProvider)(((Model<IWebDataSetProvider>)(ServerTreeDSModel)Domain["ServerTreeDSModel"]).Provider)).EvalScript = (string)new WebDataSet.Reload();
                            //必须先执行Reload()以更新Domain["ServerTreeDSModel"]的数据结构
                            ((Model<ITreeProvider>)(TreeModel)Domain["ServerTreeModel"]).Provider.SelectedKeys = new Dictionary<string, string[]>() { { theserver.ID.ToString(), selectedServerPath } };
                            ((Model<ITreeProvider>)(TreeModel)Domain["ServerTreeModel"]).Provider.UnfoldedKeys = new string[][] { selectedServerPath };

                            this.Domain.AfterScript = "jAlert('保存成功！', '系统提示', null);";
                        }
                        catch (Exception ex)
                        {
                            if (ex.GetType().Name == "MultiStageAuthException")
                            {
                                this.Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                            }
                            else
                            {
                                this.Domain.AfterScript = "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                            }
                        }
                        break;
                    case ServerManager.ItemName_RemoveServer://移除服务器
                        // Removal only asks the page to confirm. The page then posts the
                        // RemoveServer command with the encoded node key as CommandArgs, which
                        // ServerManagerModel.Command handles.
                        if (selectedItem == null)
                        {
                            this.Domain.AfterScript = "jAlert('请选择服务器！', '系统提示', null);";
                        }
                        else
                        {
                            this.Domain.AfterScript = "$.m('ServerManagerModel').onOperateComfirm({showInfo:'确定移除选中的服务器吗？', commandArgs:'" + HttpUtility.JavaScriptStringEncode(selectedItem.Key) + "', commandName:'RemoveServer'});";
                        }
                        break;
                    case ServerManager.ItemName_ShareServer://共享服务器
                        if (selectedItem == null)
                        {
                            this.Domain.AfterScript = "jAlert('请选择服务器！', '系统提示', null);";
                        }
                        else
                        {
                            // Sharing gives the authority window the resource category, the
                            // server's resource key and the current user through the
                            // P_SetAuthorityByResource entries in Domain.UserState.
                            var theServer = MSDManagerFactory.GetDataManageInstance().ServerManager.QueryServer(int.Parse(selectedItem.Key));

                            Domain.UserState["P_SetAuthorityByResource_ResourceCategoryKey"] = CaltaFen.ROL.MultiStageDeploy.Resource.ServerResourceCategory.Code;
                            Domain.UserState["P_SetAuthorityByResource_ResourceKey"] = theServer.ResKey;
                            Domain.UserState["P_SetAuthorityByResource_ActorKey"] = userID;

                            // window_define reuses the variable declared in the ServerTaskConfig
                            // case, which C# allows because all switch sections share one scope.
                            window_define = new WebWindowDefine("服务器共享", ResolveControlUrl(AuthorityWindowAddress), true);
                            window_define.Name = ServerManager.ItemName_ShareServer;
                            window_define.Height = 540;
                            window_define.Width = 850;

                            // 发送消息，打开窗口
                            SendMessage(new MSGWindowOpen(window_define));

                        }
                        break;
                    case ServerManager.ItemName_MoveUpServer://服务器上移
                        try
                        {
                            if (selectedItem == null)
                            {
                                this.Domain.AfterScript = "jAlert('请选择服务器！', '系统提示', null);";
                            }
                            else
                            {
                                // Move up passes the node and the previous sibling named in its
                                // tag to ExchangeServer. An empty PrevID means the node is already
                                // first, and the user is told so.
                                JsonObject jsonTag = (JsonObject)selectedItem.Tag;
                                if ((string)(jsonTag["PrevID"].ToString()) == "")
                                {
                                    this.Domain.AfterScript = "jAlert('当前节点为第一个节点，无法上移！', '系统提示', null);";
                                }
                                else
                                {
                                    int resubmitServerId = int.Parse(selectedItem.Key);
                                    int swopServerId = int.Parse((string)(jsonTag["PrevID"].ToString()));
                                    MSDManagerFactory.GetDataManageInstance().ServerManager.ExchangeServer(resubmitServerId, swopServerId, userID);

                                    this.Domain.AfterScript = "$.m('ServerManagerModel').onServerTreeOperateType(1);";
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            if (ex.GetType().Name == "MultiStageAuthException")
                            {
                                this.Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                            }
                            else
                            {
                                this.Domain.AfterScript = "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                            }
                        }
                        break;
                    case ServerManager.ItemName_MoveDownServer://服务器下移
                        try
                        {
                            if (selectedItem == null)
                            {
                                this.Domain.AfterScript = "jAlert('请选择服务器！', '系统提示', null);";
                            }
                            else
                            {
                                // Mirrors move up, using NextID and reporting operate type 2 to
                                // the page.
                                JsonObject jsonTag = (JsonObject)selectedItem.Tag;
                                if ((string)(jsonTag["NextID"].ToString()) == "")
                                {
                                    this.Domain.AfterScript = "jAlert('当前节点为最后一个节点，无法下移！', '系统提示', null);";
                                }
                                else
                                {
                                    int resubmitServerId = int.Parse(selectedItem.Key);
                                    int swopServerId = int.Parse((string)(jsonTag["NextID"].ToString()));
                                    MSDManagerFactory.GetDataManageInstance().ServerManager.ExchangeServer(resubmitServerId, swopServerId, userID);

                                    this.Domain.AfterScript = "$.m('ServerManagerModel').onServerTreeOperateType(2);";
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            if (ex.GetType().Name == "MultiStageAuthException")
                            {
                                this.Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                            }
                            else
                            {
                                this.Domain.AfterScript = "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                            }
                        }
                        break;
                    case ItemName_ResetServerList:
                        try
                        {
                            // Reset only requests confirmation, with commandArgs 0. The reset
                            // itself runs in Command's ResetServerList branch after the user
                            // agrees.
                            this.Domain.AfterScript = "$.m('ServerManagerModel').onOperateComfirm({showInfo:'此操作将导致所有已配置的服务器信息及其关联方案丢失，确定吗？', commandArgs:'0', commandName:'ResetServerList'});";
                        }
                        catch (Exception ex)
                        {
                            if (ex.GetType().Name == "MultiStageAuthException")
                            {
                                this.Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                            }
                            else
                            {
                                this.Domain.AfterScript = "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                            }
                        }
                        break;
                    case ServerManager.ItemName_ImportServer://导入服务器列表
                        break;
                    case ServerManager.ItemName_ExportServer://导出服务器列表
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
