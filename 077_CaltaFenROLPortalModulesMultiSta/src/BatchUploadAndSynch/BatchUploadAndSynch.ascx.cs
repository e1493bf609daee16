/*
 * Lists the root entities of servers picked in a server tree, together with their upload state and
 * times, and lets the user submit a batch upload-and-sync request for the rows they tick. The
 * query-string values TaskId, Period and DataAreaCode drive both the page heading and, through the
 * form model, the Domain.UserState entries that the table data set and the toolbar read. Picking a
 * tree node packs server and entity data into one delimited string stored as "ServerRootEntitys"
 * and reloads the table data set. The data set parses that string back, looks up state and times
 * per entity, and yields a 15-row page. The models talk to each other through SendMessage and
 * Register, so the message types they pass are the contract between them.
 */
using System;
using System.Web;
using com.miletra.period;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI2;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.DataAccess;
using System.Collections.Generic;
using System.Linq;
using com.miletra.authority.resources;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.TaskSetting;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.DataState.Type;
using Portal.API;
using System.Web.UI.HtmlControls;
using CaltaFen.ROL.UI.Model.Common;
using System.IO;
using System.Web.UI;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Controls.View;

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy.BatchUploadAndSynch
{
    /// <summary>
    /// 批量上传及同步
    /// </summary>
    [UsingModels(typeof(BatchUploadAndSynchModel),
        typeof(ServerTreeDSModel), typeof(ServerTreeModel), typeof(MyListTable), typeof(MyListTableDs),
        typeof(ToolbarModel))]
    public partial class BatchUploadAndSynch : Module
    {
        /// <summary>
        /// Toolbar item names, used both when the items are added and as the case labels in
        /// BatchUploadAndSynchOperation, so the two uses must stay identical.
        /// </summary>
        private const string ItemName_BatchUploadAndSynch = "BatchUploadAndSynch";
        private const string ItemName_View = "View";
        private const string ItemName_Close = "Close";

        /// <summary>
        /// Set only on the first, non-postback request, from the URL-decoded query string; it is
        /// used here just to look up the task for the heading.
        /// </summary>
        public string taskId { get; set; }

        public string period { get; set; }

        public string dataAreaCode { get; set; }

        /// <summary>
        /// Heading text in the form "task title/period title", built in Page_Load.
        /// </summary>
        public string ShowContent { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request; on postbacks these properties and BaseJsUrl keep
            // their initial values.
            if (!IsPostBack)
            {
                BaseJsUrl = ResolveUrl(DataUploadParameter.BaseJsAddress);
                // When a decoded query value is null, the ?? supplies an empty string, so the
                // later Equals and parseString calls get a non-null string.
                taskId = Server.UrlDecode(Request.QueryString["TaskId"]) ?? string.Empty;
                period = Server.UrlDecode(Request.QueryString["Period"]) ?? string.Empty;
                dataAreaCode = Server.UrlDecode(Request.QueryString["DataAreaCode"]) ?? string.Empty;
                // An empty TaskId becomes 0; any other value must be an integer or int.Parse
                // throws FormatException before the heading is built.
                int tId = taskId.Equals(string.Empty) ? 0 : int.Parse(taskId);
                var task = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(tId);
                PeriodWrapper pe = new PeriodWrapper();
                // The raw period string is parsed into a PeriodWrapper so that toTitleString can
                // render it for display.
                pe.parseString(period);
                ShowContent = task.Title + "/" + pe.toTitleString();
            }
        }

        #region IModule 成员

        /// <summary>
        /// Resolved from DataUploadParameter.BaseJsAddress on the first request only; it stays
        /// empty on postbacks.
        /// </summary>
        protected string BaseJsUrl = "";

        #endregion

        #region 类型自定义

        /// <summary>
        /// 批量上传及同步 Provider
        /// </summary>
        public class BatchUploadAndSynchProvider : WebFromProvider, IBatchUploadAndSynchProvider
        {
            /// <summary>
            /// Holds the values that BatchUploadAndSynchModel.OnLoad copies into Domain.UserState;
            /// the model sees them only through the read-only IBatchUploadAndSynchProvider.
            /// </summary>
            public string TaskId
            {
                get;
                set;
            }
            public string Period
            {
                get;
                set;
            }
            public string DataArea
            {
                get;
                set;
            }
        }

        /// <summary>
        /// 批量上传及同步 Module
        /// </summary>
        [Model]
        public class BatchUploadAndSynchModel : WebForm<IBatchUploadAndSynchProvider>
        {
            #region ctor

            /// <summary>
            /// Passes the name and scope through to the WebForm base without doing anything else.
            /// </summary>
            public BatchUploadAndSynchModel(string name, Model.ScopeCode scopeCode)
                : base(name, scopeCode)
            {
            }

            /// <summary>
            /// On the first load, copies the provider values into Domain.UserState, which is the
            /// state shared with MyListTableDs and ToolbarModel. DataArea is stored under the key
            /// "DataAreaCode", and those readers use that key.
            /// </summary>
            public override void  OnLoad(HttpContext context)
            {
                if (!IsPostBack)
                {
                    Domain.UserState["TaskId"] = Provider.TaskId;
                    Domain.UserState["Period"] = Provider.Period;
                    Domain.UserState["DataAreaCode"] = Provider.DataArea;
                }
            }

            #endregion

            #region ICommand 成员

            /// <summary>
            /// Dispatches client commands by CommandName. The loading-bar hide script is appended
            /// first, but branches that assign AfterScript with = instead of += replace it with
            /// their own alert.
            /// </summary>
            public override void Command()
            {
                Domain.AfterScript += "$(document.body).hideloadingbar();";
                switch (Provider.CommandName)
                {
                    case "ServerTreeSelect":
                        try
                        {
                            //当前树选中项
                            string RootEntityKeys = null;
                            // The current selection is read from the provider of the
                            // "ServerTreeModel" model. A null selection shows an alert, and the
                            // break leaves the switch.
                            HtmlTreeItem item = ((Model<ITreeProvider>)Domain["ServerTreeModel"]).Provider.SelectedItem;
                            if (item == null)
                            {
                                Domain.AfterScript = "jAlert('服务器选择错误！', '系统提示', null);";
                                break;
                            }
                            // The tree item key is parsed as a server ID. Selecting the synthetic
                            // root node, whose key is "RootServer", makes int.Parse throw, so the
                            // catch below shows the exception message.
                            Server serverEntity = MSDManagerFactory.GetDataManageInstance().ServerManager.QueryServer(int.Parse(item.Key));
                            // For a stage-1 server, the entity lists of its children are
                            // concatenated; otherwise only the selected server's own list is used.
                            // RootEntityKeys starts as null, and += treats null as empty. If no
                            // server contributes anything, null is stored, and the data set then
                            // yields only its empty placeholder row.
                            if (serverEntity.Code.Stage == 1)
                            {
                                List<Server> servers = new List<Server>();
                                MSDManagerFactory.GetDataManageInstance().ServerManager.GetChildrenServer(serverEntity.Code, 1, servers);
                                foreach(var servers_Child in servers)
                                {
                                    RootEntityKeys += GetRootEntityList(servers_Child.RootEntityKeys,servers_Child);
                                }
                            }
                            else
                            {
                                RootEntityKeys += GetRootEntityList(serverEntity.RootEntityKeys,serverEntity);
                            }
                            // The packed string is stored for MyListTableDs. PageIndex is reset to
                            // 0 so a new selection starts on the first page, and then a reload
                            // script is set on the data set provider so the client refetches the
                            // table.
                            Domain.UserState["ServerRootEntitys"] = RootEntityKeys;
                            ((WebPageDataSet)Domain["DataUploadAndSynchTableDS"]).PageIndex = 0;
                            ((IResultScriptModelProvider)Domain.GetModel<WebDataSet>("DataUploadAndSynchTableDS").Provider).EvalScript = (string)new WebDataSet.Reload();
                        }
                        catch (Exception ex)
                        {
                            // An exception whose type name is MultiStageAuthException shows a
                            // fixed permission message; any other exception shows its own message.
                            Domain.AfterScript =
                                ex.GetType().Name != "MultiStageAuthException" ?
                                Domain.AfterScript = "jAlert('" + ex.Message + "', '系统提示', null);" :
                                "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                        }
                        break;
                    // CommandArgs carries the page index. It goes out as a "TableShow" PageMsg,
                    // and MyListTableDs.OnPageOperate applies it to PageIndex.
                    case "LoadTablePageData":
                        SendMessage(new PageMsg("TableShow", int.Parse(Provider.CommandArgs)));
                        break;
                    case "selectall":
                        IWebTableProvider provider = ((WebTable)Domain["DataUploadAndSynchTable"]).Provider;
                        // Each entry is expected as gid, ServerCodeSpliter, tag. An entry without
                        // the separator has no second part, so the indexing below throws
                        // IndexOutOfRangeException.
                        List<string> rootEntityList = Provider.CommandArgs.Split(ConstData.SynRootEntityKeySpliter, StringSplitOptions.RemoveEmptyEntries).ToList();      
                        if (provider == null)
                        {
                            provider = new WebTableProvider();
                        }
                        //已经选中项
                        List<WebTableKey> tableKeys = provider.SelectedKeys.ToList();
                        // New keys are appended to the existing selection without checking for
                        // duplicates, so ticking an already selected entity adds a second key with
                        // the same Gid.
                        for (int i = 0; i < rootEntityList.Count; i++)
							 {
                                string[]EntityServerKey = rootEntityList[i].Split(ConstData.ServerCodeSpliter, StringSplitOptions.RemoveEmptyEntries);
                                tableKeys.Add(new WebTableKey() { Gid = EntityServerKey[0], Tag = EntityServerKey[1] });
                             }
                        provider.SelectedKeys = tableKeys.ToArray();
                        break;
                    case "clearall":
                        provider = ((WebTable)Domain["DataUploadAndSynchTable"]).Provider;
                        if (provider == null)
                        {
                            provider = new WebTableProvider();
                        }
                        // Entries have the same gid/tag layout as in selectall, but only the gid
                        // part is compared when removing.
                        List<string> rootEntityUncheckList = Provider.CommandArgs.Split(ConstData.SynRootEntityKeySpliter, StringSplitOptions.RemoveEmptyEntries).ToList();
                        //已经选中项
                        List<WebTableKey> oldtableKeys = provider.SelectedKeys.ToList();
                        //遍历取消选择项
                        foreach(string uncheckRootEntity in rootEntityUncheckList)
                        {
                            string[] uncheckEntityServerKey = uncheckRootEntity.Split(ConstData.ServerCodeSpliter, StringSplitOptions.RemoveEmptyEntries);
                            // Only the first selected key with a matching Gid is removed. The
                            // break right after Remove is required, because continuing to
                            // enumerate a list that has just been modified would throw
                            // InvalidOperationException.
                            foreach(WebTableKey tableKey in oldtableKeys)
                            {
                                if (tableKey.Gid.Equals(uncheckEntityServerKey[0]))
                                {
                                    oldtableKeys.Remove(tableKey);
                                    break;
                                }
                            }
                        }
                        provider.SelectedKeys = oldtableKeys.ToArray();
                        break;
                    // The actual submission happens in ToolbarModel.OnBatchUploadAndSynConfirm,
                    // which is registered for this message.
                    case "BatchUploadAndSynConfirm":
                        SendMessage(new BatchUploadAndSynConfirmMsg());
                        break;
                    default:
                        Domain.AfterScript = "jAlert('未找到对应的后台处理，操作无效', '系统提示', null);";
                        break;
                }
            }

            #endregion


            #region 自身封有环境服务器的获取

            /// <summary>
            /// Packs one server and its root entities into a segment: server title,
            /// ServerNameSpliter, server code, ServerNameSpliter, then for each key the entity key,
            /// EntitySpliter, the entity title, and after every title EntitySpliter, except after
            /// the last title, which gets ServerSpliter. With keys k1 and k2 titled A and B, the
            /// segment reads title|code|k1 A k2 B followed by the server separator. An empty key
            /// list returns "", so that server adds no rows. MyListTableDs splits by exactly these
            /// separators, so titles and keys must not contain them.
            /// </summary>
            public string GetRootEntityList(List<String> rootEntityKeys, CaltaFen.ROL.Definitions.Server entityServer)
            {
                int i = 0;
                string entityList = "";
                foreach (string entityKeyData in rootEntityKeys)
                {
                    IDataRow entityInfo = GetEntityInfoByKey(entityKeyData);
                    if (i == 0)
                    {
                        entityList += entityServer.Title;
                        entityList += ConstData.ServerNameSpliter[0];
                        entityList += entityServer.Code.ToString();
                        entityList += ConstData.ServerNameSpliter[0];
                    }
                    entityList += entityInfo.EntityKeyData;
                    entityList += ConstData.EntitySpliter[0];
                    entityList += entityInfo.Title;
                    // The post-increment compares the old i with the last index, so only the final
                    // entity is closed with ServerSpliter.
                    entityList += (i++ == rootEntityKeys.Count - 1) ? ConstData.ServerSpliter[0] : ConstData.EntitySpliter[0];
                }
                return entityList;
            }

            #endregion

            #region 根据实体key获取实体相关的信息

            /// <summary>
            /// Runs an entity query over the default entity view of the table with code "DW". It
            /// loads all version dates, uses an empty data area and no authority filtering, then
            /// looks the key up in the result. Each call re-executes the query, so
            /// GetRootEntityList runs one query per entity key.
            /// </summary>
            public IDataRow GetEntityInfoByKey(string entityKeyData)
            {
                IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(Context);
                query.MasterKeys = new com.miletra.expression.common.NameValueSet();
                query.LoadMode = EntityLoadMode.TreeByDefinedMasterKey;
                query.FilterRowByAuthority = false;

                IDataDefinitionsRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                //得到机构表定义
                TableDefine table = controller.QueryTableDefineByCode("DW");

                EntityViewDefine view = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().GetDefaultEntityViewByTable(table.ID);
                query.EntityView = view;

                query.DataAreaCode = "";
                query.QueryVersionDate = TableDefine.DateVersionForAll;

                IEntityTable entityTable = query.ExecuteReader(Context);
                return entityTable.FindByEntityKey(entityKeyData);
            }

            #endregion

            #region 通过EntityID获取其底层节点

            /// <summary>
            /// Builds the same "DW" query as GetEntityInfoByKey, but with authority filtering on,
            /// and returns the entity keys of all child rows under the given key.
            /// </summary>
            public List<string> GetAllChildEntitysByKey(string entityKeyData)
            {
                IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(Context);
                query.MasterKeys = new com.miletra.expression.common.NameValueSet();
                query.LoadMode = EntityLoadMode.TreeByDefinedMasterKey;
                query.FilterRowByAuthority = true;

                IDataDefinitionsRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                //得到机构表定义
                TableDefine table = controller.QueryTableDefineByCode("DW");

                EntityViewDefine view = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().GetDefaultEntityViewByTable(table.ID);
                query.EntityView = view;

                query.DataAreaCode = "";
                query.QueryVersionDate = TableDefine.DateVersionForAll;

                IEntityTable entityTable = query.ExecuteReader(Context);
                return entityTable.GetAllChildRows(entityKeyData).Select(allChildEntity => allChildEntity.EntityKeyData).ToList();
            }

            #endregion
        }

        /// <summary>
        /// 服务器级次型TreeDataSet
        /// </summary>
        [Model]
        public class ServerTreeDSModel : TreeDataSet
        {
            /// <summary>
            /// 根节点key
            /// </summary>
            private const string RootKey = "RootServer";

            /// <summary>
            /// 树根节点标题
            /// </summary>
            private const string RootTitle = "全部服务器";


            /// <summary>
            /// Yields tree nodes for one level, which is chosen by ParentId. An empty ParentId
            /// yields only the synthetic root, RootServer yields the top-level servers, and any
            /// other value is parsed as a server ID whose children are fetched for the current
            /// user. Results are produced lazily through yield, and DataItem.ON_SUCCESS is always
            /// the last item.
            /// </summary>
            public override IEnumerable<ResultData> GetScriptObjects()
            {
                int UserId = CaltaFen.Nep.Context.GetRolContext(Context).UserID;
                List<Server> servers = new List<Server>();
                if (string.IsNullOrEmpty(ParentId))
                {
                    TreeItem root = new TreeItem
                    {
                        Key = RootKey,
                        Title = RootTitle,
                        ImgClassName = "ServerTree_RootNodeCss",
                        HasChildren = true,
                        Tag = RootKey,
                        ToolTip = RootKey
                    };
                    yield return root;
                }
                else
                {
                    // Whether GetRootServers or GetRootServer fills the list depends on the
                    // IsRootServer flag of the data manager instance.
                    if (ParentId == RootKey)//父类自动为根机构
                    {
                        if (!MSDManagerFactory.GetDataManageInstance().IsRootServer)
                        {
                            MSDManagerFactory.GetDataManageInstance().ServerManager.GetRootServers(servers);
                        }
                        else
                        {
                            MSDManagerFactory.GetDataManageInstance().ServerManager.GetRootServer(servers);
                        }
                        // Each node's Tag is a JSON object holding the IDs of its previous and
                        // next siblings, with "" at either end. For servers with IDs 4, 7 and 9,
                        // node 7 gets PrevID "4" and NextID "9", node 4 gets PrevID "", and node 9
                        // gets NextID "". A single server gets "" for both.
                        for (int i = 0; i < servers.Count; i++)
                        {
                            JsonObject temp = new JsonObject();
                            if (i == 0)
                            {
                                temp["PrevID"] = "";
                                temp["NextID"] = i == servers.Count - 1 ? "" : servers[i+1].ID.ToString();
                            }
                            else if (i == servers.Count - 1)
                            {
                                temp["NextID"] = "";
                                temp["PrevID"] = i == 0 ? "0" : servers[i-1].ID.ToString();
                            }
                            else
                            {
                                temp["PrevID"] = servers[i - 1].ID.ToString();
                                temp["NextID"] = servers[i + 1].ID.ToString();
                            }
                            TreeItem root = new TreeItem
                            {
                                Key = servers[i].ID.ToString(),
                                Title = servers[i].IsLocal ? servers[i].Title + "(本地服务器)" : servers[i].Title,
                                ImgClassName = servers[i].IsLocal ? "ServerTree_LocalServerNodeCss" : "ServerTree_NormalNodeCss",
                                Tag = (string)temp,
                                HasChildren = true,
                                ToolTip = "RootServer:" + servers[i].ID//提示存储当前树的根节点服务器
                            };
                            yield return root;//返回ResultData类对象
                        }
                    }
                    else//非根机构
                    {
                        // ParentId must be a numeric server ID here, or int.Parse throws and the
                        // tree gets no items for this level.
                        int ParentServerID = int.Parse(ParentId);
                        MSDManagerFactory.GetDataManageInstance().ServerManager.GetChildrenServer(ParentServerID, UserId, servers);
                        for (int i = 0; i < servers.Count; i++)
                        {
                            JsonObject temp = new JsonObject();
                            if (i == 0)
                            {
                                temp["PrevID"] = "";
                                temp["NextID"] = i == servers.Count - 1 ? "" : servers[i + 1].ID.ToString();
                            }
                            else if (i == servers.Count - 1)
                            {
                                temp["NextID"] = "";
                                temp["PrevID"] = i == 0 ? "0" : servers[i - 1].ID.ToString();
                            }
                            else
                            {
                                temp["PrevID"] = servers[i - 1].ID.ToString();
                                temp["NextID"] = servers[i + 1].ID.ToString();
                            }

                            TreeItem item = new TreeItem
                            {
                                Key = servers[i].ID.ToString(),
                                Title = servers[i].IsLocal ? servers[i].Title + "(本地服务器)" : servers[i].Title,
                                ImgClassName = servers[i].IsLocal ? "ServerTree_LocalServerNodeCss" : "ServerTree_NormalNodeCss",
                                Tag = temp.ToString(),
                                HasChildren = true
                            };
                            yield return item;
                        }

                    }
                }

                yield return DataItem.ON_SUCCESS;
            }
        }

        /// <summary>
        /// 服务器树Model
        /// </summary>
        [Model]
        public class ServerTreeModel : Model<ITreeProvider>
        {
            #region ctor

            /// <summary>
            /// Has no behaviour of its own; it is needed so that Command can read the tree
            /// selection through Domain["ServerTreeModel"].
            /// </summary>
            public ServerTreeModel(string name, Model.ScopeCode scope)
                : base(name, scope)
            {
            }


            public override void OnLoad(HttpContext context)
            {
            }

            #endregion
        }

        /// <summary>
        /// 同步中间表自定义表头
        /// </summary>
        [Model]
        public class MyListTable : WebTable
        {
            #region Model 成员
            /// <summary>
            /// 初始化表头
            /// </summary>
            public override void OnLoad(HttpContext context)
            {
                // The custom header is built once on the first request; later it is rebuilt only
                // when a ReloadTableStructMsg arrives. The handler is registered again on every
                // load, because registrations are made per request.
                if (!IsPostBack)
                {
                    ///第一次使用自定义表头
                    Provider.HeadHtml = GenerateTable();
                }
                Register<ReloadTableStructMsg>(OnReloadTableStruct);
            }

            public override void Command()
            {
                // A "Check" command forwards its arguments unchanged as a ViewErrorMsg.
                if (this.Provider.CommandName.Equals("Check"))
                {
                    this.SendMessage(new ViewErrorMsg(this.Provider.CommandArgs));
                }
            }

            #endregion
            /// <summary>
            /// 生成列头模板
            /// </summary>
            /// <returns></returns>
            private static string GenerateTable()
            {

                // Writes a single header row. Each th carries a "format" attribute whose
                // placeholders, such as {Index} or {State}, are the names of MyTableItem
                // properties (Gid and Tag come from WebTableItem), so renaming a property means
                // changing its placeholder here too.
                StringWriter stringWriter = new StringWriter();
                HtmlTextWriter writer = new HtmlTextWriter(stringWriter);
                
                writer.WriteBeginTag("tr");
                writer.Write(HtmlTextWriter.TagRightChar);

                writer.WriteBeginTag("th");
                // The format value is escaped markup for a per-row checkbox that carries the row's
                // gid and tag, the same pair that selectall and clearall send back.
                writer.WriteAttribute("format", "&lt;center&gt;&lt;input type='checkbox' check='check' mark='table_select_multientity' gid='{Gid}' tag='{Tag}'/&gt;&lt;center/&gt;");
                writer.WriteAttribute("style", "width: 50px");
                writer.Write(HtmlTextWriter.TagRightChar);
                // This header checkbox is the client entry point for selecting or clearing all
                // rows; it calls onSelectN on the client-side BatchUploadAndSynchModel.
                writer.Write("<input type='checkbox' selectall = 'selectall' onclick=\"$.m('BatchUploadAndSynchModel').onSelectN();\"/>");writer.Write(" 选择");
                writer.WriteEndTag("th");

                writer.WriteBeginTag("th");
                writer.WriteAttribute("format", "{Index}");
                writer.WriteAttribute("style", "width: 40px");
                writer.Write(HtmlTextWriter.TagRightChar);
                writer.WriteEncodedText("序号");
                writer.WriteEndTag("th");

                writer.WriteBeginTag("th");
                writer.WriteAttribute("format", "{EntityName}");
                writer.WriteAttribute("style", "width: auto");
                writer.Write(HtmlTextWriter.TagRightChar);
                writer.Write("根节点单位名称");
                writer.WriteEndTag("th");

                writer.WriteBeginTag("th");
                writer.WriteAttribute("format", "{ServerName}");
                writer.WriteAttribute("style", "width: auto");
                writer.Write(HtmlTextWriter.TagRightChar);
                writer.Write("所属服务器名称");
                writer.WriteEndTag("th");

                writer.WriteBeginTag("th");
                writer.WriteAttribute("format", "{State}");
                writer.WriteAttribute("style", "width: 8%");
                writer.Write(HtmlTextWriter.TagRightChar);
                writer.Write(StaticName.Upload + "状态");
                writer.WriteEndTag("th");

                writer.WriteBeginTag("th");
                writer.WriteAttribute("format", "{FirstUploadTime}");
                writer.WriteAttribute("style", "width: 10%");
                writer.Write(HtmlTextWriter.TagRightChar);
                writer.Write("首次" + StaticName.Upload);
                writer.WriteEndTag("th");

                writer.WriteBeginTag("th");
                writer.WriteAttribute("format", "{LastUploadTime}");
                writer.WriteAttribute("style", "width: 10%");
                writer.Write(HtmlTextWriter.TagRightChar);
                writer.Write("最后" + StaticName.Upload);
                writer.WriteEndTag("th");

                writer.WriteBeginTag("th");
                writer.WriteAttribute("format", "{LastSynchTime}");
                writer.WriteAttribute("style", "width: 10%");
                writer.Write(HtmlTextWriter.TagRightChar);
                writer.Write("最近同步时间");
                writer.WriteEndTag("th");

                writer.WriteEndTag("tr");
                // The writer is closed before the StringWriter's text is read, so all written
                // output is included.
                writer.Close();

                return stringWriter.ToString();
            }

            private void OnReloadTableStruct(object sender, ReloadTableStructMsg msg)
            {

                Provider.HeadHtml = GenerateTable();
            }
        }

        /// <summary>
        /// 同步中间表表体
        /// </summary>
        public class MyTableItem : WebTableItem
        {
            public string Index { get; private set; }
            public string EntityName { get; private set; }
            public string ServerName { get; private set; }
            public string FirstUploadTime { get; private set; }
            public string LastUploadTime { get; private set; }
            public string LastSynchTime { get; private set; }
            public string State { get; private set; }

            /// <summary>
            /// Builds one row from a Param. Gid becomes the entity key and Tag becomes the server
            /// code; these two form the selection key that ToolbarModel later splits. Index is the
            /// 1-based row number passed in by the data set.
            /// </summary>
            public MyTableItem(int index, Param param)
            {
                Index = MakeContentCenter(index.ToString());
                Gid = param.EntityKey; ;
                EntityName = param.EntityName;
                ServerName = param.ServerName;
                Tag = param.ServerCode;
                
                FirstUploadTime = MakeContentCenter(param.FirstUploadTime);
                LastUploadTime = MakeContentCenter(param.LastUploadTime);
                LastSynchTime = MakeContentCenter(param.LastSynchTime);
                RolDataState state;
                // If reading State throws, the default RolDataState is used, which then falls
                // through to the "not uploaded" label unless that default equals one of the
                // checked states.
                try { state = param.State; }
                catch (Exception) { state = default(RolDataState); }
                if (state == RolDataState.Confirm) { State = MakeContentCenter("已" + StaticName.Confirm); }
                else if (state == RolDataState.Upload) { State = MakeContentCenter("已" + StaticName.Upload); }
                else if (state == RolDataState.Return) { State = MakeContentCenter("已" + StaticName.Return); }
                else if (state == RolDataState.PartReturn) { State = MakeContentCenter("部分" + StaticName.Return); }
                else { State = MakeContentCenter("未" + StaticName.Upload); }
            }
            /// <summary>
            /// Placeholder row, with Index "0" and empty cells, yielded when there is nothing to
            /// list.
            /// </summary>
            public MyTableItem()
            {
                Index = "0";
                Gid = EntityName = ServerName = FirstUploadTime = LastUploadTime = LastSynchTime = Tag = State = string.Empty;
            }

            /// <summary>
            /// 取得居中的HTML数据
            /// </summary>
            /// <param name="content"></param>
            /// <returns></returns>
            private static string MakeContentCenter(string content)
            {
                // Wraps content in center tags as-is; the content is not HTML-encoded here.
                return string.Format("<center>{0}</center>", content);
            }
        }

        /// <summary>
        /// 批量上传表Model
        /// </summary>
        [Model]
        public class MyListTableDs : WebPageDataSet
        {
            /// <summary>
            /// Dash shown in a time column when there is no upload history or no sync record.
            /// </summary>
            private const string CheckStateInReject = "——";
            #region ctor

            public override void OnLoad(HttpContext context)
            {
                // Registered on every load so that "TableShow" page messages from the form model
                // can change PageIndex before the data is fetched.
                Register<PageMsg>(OnPageOperate);
            }

            private void OnPageOperate(object sender, PageMsg msg)
            {
                // Messages for other page names are ignored.
                if (msg.PageName == "TableShow")
                {
                    PageIndex = msg.PageIndex;
                }
            }

            #endregion
            /// <summary>
            /// 负责分页已经数据适配
            /// 分页由一次性获取必要的数据（如果数量超过10W 可能会有性能问题。平均使用一行2K的内存 10W行就200M扯淡了） 再分页的操作逻辑处理。
            /// </summary>
            /// <returns></returns>
            public override IEnumerable<ResultData> GetScriptObjects()
            {
                //可用实体集合，和实体父节点Name集合
                if (Domain.UserState.ContainsKey("TaskId") &&
                    Domain.UserState.ContainsKey("Period") &&
                    Domain.UserState.ContainsKey("DataAreaCode") &&
                    Domain.UserState.ContainsKey("ServerRootEntitys")
                    )
                {
                    // Without all four UserState keys, which includes before any tree node has
                    // been picked, nothing is yielded except ON_SUCCESS, so no rows and no
                    // page-info script are sent.
                    int pageCount = 0, itemCount = 0;
                    List<Param> paramList = new List<Param>();
                    string ErrorMsg = string.Empty;
                    List<OperateHistoryRecord> OperateInformationList;
                    //获取运算书所属环境服务器
                    string ServerRootEntitys = Domain.UserState["ServerRootEntitys"] as string;
                    if (ServerRootEntitys != null)
                    {
                        #region 分页数据适配

                        // A single Param is reused as scratch for every entity, which is why a
                        // fresh copy is added to the list for each row. If the lookups in the try
                        // fail, the state and times left from the previous entity are what get
                        // copied.
                        Param param = new Param();//存储列表信息
                        object userstate = null;
                        userstate = Domain.UserState["TaskId"];
                        // The stored TaskId must parse as an integer; a missing value gives 0.
                        int TaskId = userstate == null ? 0 : int.Parse(userstate.ToString());
                        userstate = Domain.UserState["Period"];
                        string Period = userstate == null ? string.Empty : userstate.ToString();
                        userstate = Domain.UserState["DataAreaCode"];
                        string AreaCode = userstate == null ? string.Empty : userstate.ToString();
                        // Reverses GetRootEntityList: segments split on ServerSpliter, each
                        // segment splits on ServerNameSpliter into name, code and the entity part,
                        // and the entity part splits on EntitySpliter. A segment with fewer than
                        // three parts makes the indexing throw.
                        string[] ServerEntityNames = ServerRootEntitys.Split(ConstData.ServerSpliter, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string ServerEntity in ServerEntityNames)
                        {
                            // The entity parts alternate key, name, key, name. isEntity flips
                            // after each part, so ["k1","A","k2","B"] produces rows k1/A and k2/B.
                            // An odd trailing key with no name produces no row.
                            bool isEntity = true;
                            string[] entityList = ServerEntity.Split(ConstData.ServerNameSpliter, StringSplitOptions.RemoveEmptyEntries);
                            param.ServerName = entityList[0];
                            param.ServerCode = entityList[1];
                            string[] entitys = entityList[2].Split(ConstData.EntitySpliter, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string EntityKey_Name in entitys)
                            {
                                if (isEntity)
                                {
                                    param.EntityKey = EntityKey_Name;
                                }
                                else
                                {
                                    param.EntityName = EntityKey_Name;
                                    //获取最后一次同步时间
                                    DateTime lastTime = MSDManagerFactory.GetDataManageInstance().SynIncRecordManager.QueryLastTime(Convert.ToInt32(TaskId), Period, SynDirection.Upload, SynchType.DWReport, param.EntityKey);
                                    string lastTime_String = lastTime.ToString("yyyy-MM-dd HH:mm:ss");
                                    try
                                    {

                                        List<OperateHistoryRecord> result = DataUploadManager.Instance.GetOperateHistory(Convert.ToInt32(TaskId), Period, AreaCode, param.EntityKey, RolDataState.Upload);
                                        param.State = DataUploadManager.Instance.GetCurrentState(TaskId, Period, AreaCode, param.EntityKey);
                                        OperateInformationList = (result != null ? result.ToList() : new List<OperateHistoryRecord>());
                                        // The history list is taken as ordered, with the last
                                        // element giving the latest upload time and the first
                                        // giving the earliest; an empty list gives the dash for
                                        // both.
                                        param.LastUploadTime = OperateInformationList.Count > 0 ? OperateInformationList[OperateInformationList.Count - 1].OperateTime.ToString() : CheckStateInReject;
                                        param.FirstUploadTime = OperateInformationList.Count > 0 ? OperateInformationList[0].OperateTime.ToString() : CheckStateInReject;
                                        param.LastSynchTime = DateTime.MinValue.Equals(lastTime) ? CheckStateInReject : lastTime_String;
                                    }
                                    catch (Exception e)
                                    {
                                        // Only the most recent error message is kept, and it is
                                        // alerted once after the page has been yielded.
                                        ErrorMsg = e.Message;
                                    }
                                    paramList.Add(new Param(param.EntityKey, param.EntityName, param.ServerName, param.ServerCode, param.State, param.FirstUploadTime, param.LastUploadTime, param.LastSynchTime));
                                }
                                isEntity = !isEntity;
                            }
                        }
                        // Every row is computed before paging, and each page holds 15 rows. With
                        // 31 rows, 31/15 is 2 with remainder 1, so pageCount is 3. Page index 2
                        // then yields only the item at position 30, labelled 31. A PageIndex past
                        // the end yields no rows but still sends the page info.
                        itemCount = paramList.Count;
                        if (paramList.Count > 0)
                        {
                            pageCount = paramList.Count / 15;
                            if (paramList.Count % 15 != 0)
                            {
                                pageCount++;
                            }
                            //填充数据
                            for (int index = 0; index < 15; index++)
                            {
                                int newIndex = PageIndex * 15 + index;
                                if (newIndex < paramList.Count)
                                {
                                    MyTableItem item = new MyTableItem(newIndex + 1, paramList[newIndex]);
                                    yield return item;
                                }
                            }
                        }
                        else
                        {
                            // An empty result still yields one empty placeholder row so the table
                            // renders.
                            MyTableItem item = new MyTableItem();
                            yield return item;
                        }
                    }
                    else
                    {
                        MyTableItem item = new MyTableItem();
                        yield return item;
                    }


                    //设置总页数
                    string o = "$.m('BatchUploadAndSynchModel').onSetPageInfo({" +
                        "pageIndex:" + PageIndex + ", " +
                        "pageCount:" + pageCount + "," +
                        "itemCount:" + itemCount + "});";
                    yield return new EvalScript(o);
                    yield return new EvalScript("$('#DataUploadTableDiv').hideloadingbar();");
                    if (!string.IsNullOrEmpty(ErrorMsg))
                    {
                        yield return new EvalScript (string.Format("jAlert('{0}', '错误', null);", ErrorMsg));
                    }

                    #endregion
                }
                // Always the final item, whether or not any rows were produced.
                yield return DataItem.ON_SUCCESS;
            }

        }

        /// <summary>
        /// 辅助方法中需要用到的Param类
        /// </summary>
        public class Param
        {
            /// <summary>
            /// 任务实体标识
            /// </summary>
            public string EntityKey { get; set; }
            /// <summary>
            /// 任务实体名称
            /// </summary>
            public string EntityName { get; set; }
            /// <summary>
            /// 服务器
            /// </summary>
            public string ServerName { get; set; }
            /// <summary>
            /// 首次上传时间
            /// </summary>
            public string FirstUploadTime { get; set; }
            /// <summary>
            /// 最后上传时间
            /// </summary>
            public string LastUploadTime { get; set; }
            /// <summary>
            /// 最后同步时间
            /// </summary>
            public string LastSynchTime { get; set; }
            /// <summary>
            /// 任务状态
            /// </summary>
            public RolDataState State { get; set; }
            /// <summary>
            /// 服务器CODE
            /// </summary>
            public string ServerCode { get; set; }
            #region ctor
            /// <summary>
            /// Copies every field; the data set uses this so that each row is independent of the
            /// reused scratch Param.
            /// </summary>
            public Param(string entityKey, string entityName, string serverName,string serverCode, RolDataState state, string firstUploadTime, string lastUploadTime, string lastSynchTime)
            {
                EntityKey = entityKey;
                EntityName = entityName;
                ServerName = serverName;
                ServerCode = serverCode;
                State = state;
                FirstUploadTime = firstUploadTime;
                LastUploadTime = lastUploadTime;
                LastSynchTime = lastSynchTime;
            }

            /// <summary>
            /// Starts every string as empty and State as the enum default.
            /// </summary>
            public Param()
            {
                EntityKey = EntityName = ServerName = ServerCode = FirstUploadTime = LastUploadTime = LastSynchTime = string.Empty;
                State = default(RolDataState);
            }
            #endregion
        }


        /// <summary>
        /// 工具栏Model
        /// </summary>
        [Model]
        public class ToolbarModel : WebToolbar
        {
            /// <summary>
            /// 添加工具按钮项
            /// </summary>
            /// <param name="name"></param>
            /// <param name="title"></param>
            /// <param name="imageCss"></param>
            /// <param name="itemStyle"></param>
            /// <param name="target"></param>
            /// <param name="canClick"></param>
            /// <param name="onClick"></param>
            private void AddToolbarItem(string name, string title, string imageCss, string itemStyle, string target, bool canClick, ToolBarItemClick onClick)
            {
                // Wraps ToolItem construction; AddItem binds the click handler for the item's
                // name.
                ToolItem item = new ToolItem()
                {
                    Name = name,
                    Title = title,
                    CanClick = canClick,
                    ImageCssClass = imageCss,
                    Style = itemStyle,
                    Target = target
                };

                AddItem(item, onClick);
            }

            #region WebToolbar 成员

            /// <summary>
            /// Items are added on every load so the click handlers are wired on postbacks too. All
            /// three share BatchUploadAndSynchOperation, which branches on the item name. The
            /// initial Update and the "Initialize" tree toolbar state message are sent only on the
            /// first request.
            /// </summary>
            public override void OnLoad(HttpContext context)
            {
                AddToolbarItem(ItemName_BatchUploadAndSynch, "批量" + StaticName.Upload + "并同步", "datainput datainput-upload1", "none", "default", true, BatchUploadAndSynchOperation);
                AddToolbarItem(ItemName_View, "查看同步结果", "entity btn_search_1", "none", "default", true, BatchUploadAndSynchOperation);
                AddToolbarItem(ItemName_Close, "关闭", "dataupload dataupload_closeButton", "none", "default", true, BatchUploadAndSynchOperation);
                Register<BatchUploadAndSynConfirmMsg>(OnBatchUploadAndSynConfirm);

                if (!IsPostBack)
                {
                    Update();
                    SendMessage(new ServerTree_ToolbarItemStateMsg("Initialize", null, null));
                }
            }

            #endregion

            #region 批量上传并同步

            /// <summary>
            /// Builds and submits the batch request from the shared UserState values and the
            /// table's selected keys. If the table provider is null, nothing is submitted, but the
            /// loading bar is still hidden and the async-started message is still shown.
            /// </summary>
            private void OnBatchUploadAndSynConfirm(object sender, BatchUploadAndSynConfirmMsg msg)
            {
                object userstate = null;
                userstate = Domain.UserState["TaskId"];
                int TaskId = userstate == null ? 0 : int.Parse(userstate.ToString());
                userstate = Domain.UserState["Period"];
                string Period = userstate == null ? string.Empty : userstate.ToString();
                userstate = Domain.UserState["DataAreaCode"];
                string AreaCode = userstate == null ? string.Empty : userstate.ToString();
                IWebTableProvider provider = ((WebTable)Domain["DataUploadAndSynchTable"]).Provider;
                if (provider != null)
                {
                    List<string> EntityKeyList = new List<string>();
                    string EntityKeysServerCode = string.Empty;
                    // Each selected key adds its Gid as a root entity key, and the first part of
                    // its Tag (split on WebTableKeyTagBugSpliter) is added to a server-code
                    // string. Each code is followed by ServerCodeSpliter, so codes C1 and C2 give
                    // "C1", separator, "C2", separator, with a trailing separator. A Tag that
                    // splits into no parts makes the indexing throw.
                    List<WebTableKey> tableKeys = provider.SelectedKeys.ToList();
                    foreach (WebTableKey tableKey in tableKeys)
					{
						EntityKeyList.Add(tableKey.Gid);
                        string[] entityOldServercode = tableKey.Tag.Split(ConstData.WebTableKeyTagBugSpliter, StringSplitOptions.RemoveEmptyEntries);
                        EntityKeysServerCode = EntityKeysServerCode + entityOldServercode[0] + ConstData.ServerCodeSpliter[0];
					}
                    //枚举遍历获取任务实体标识
                    SynchManualPara para = new SynchManualPara
                    {
                        #region Model

                        TaskId = TaskId,
                        Period = Period,
                        AreaCode = AreaCode,
                        RootEntityKeys = EntityKeyList,
                        GroupServerCodeStr = EntityKeysServerCode,
                        SynSource = SynchSource.MSDTask,
                        SynMode = SynchMode.Upload,
                        SynType = SynchType.DWReport,
                        SynTime = DateTime.Now.ToBinary(),
                        UserID = CaltaFen.Nep.Context.GetRolContext(Context).UserID
                    #endregion
                    };
                    {
                        // The request is passed on together with the HTTP context; the message
                        // that follows tells the user it runs asynchronously, so its results are
                        // checked through the View item.
                        MSDManagerFactory.GetDataManageInstance().MSDDataUploadManager.RequestBatchUploadAndSyn(Context, para);
                    }
                }

                Domain.AfterScript += "$.m('BatchUploadAndSynchModel').HideLoadingBar();";
                Provider.AlertMessage = "数据同步操作已经异步执行，请稍后查看同步结果!";

            }

            #endregion

            #region 批量上传及所有同步操作
            /// <summary>
            /// 批量上传及同步操作
            /// 发送消息和发起同步请求
            /// </summary>
            /// <param name="name"></param>
            private void BatchUploadAndSynchOperation(string name)
            {
                // name is the clicked item's Name, matched against the constants it was registered
                // with.
                switch (name)
                {
                    //批量上传及同步操作
                    case ItemName_BatchUploadAndSynch:
                        {
                            // At least one selected key is required. If there is one, the client
                            // is asked to confirm, and the submission itself happens in
                            // OnBatchUploadAndSynConfirm, reached through the
                            // BatchUploadAndSynConfirm command.
                            bool isEntity = ((WebTable)Domain["DataUploadAndSynchTable"]).Provider.SelectedKeys.Length > 0 ? true : false;
                            if (!isEntity)
                            {
                                Domain.AfterScript = "$.m('BatchUploadAndSynchModel').HideLoadingBar();";
                                Provider.AlertMessage = "请选择根节点单位，谢谢合作！";
                            }
                            else
                            {
                                Domain.AfterScript = string.Format("$.m('BatchUploadAndSynchModel').onBatchUploadAndSynConfirm();");
                            }
                        }
                        break;
                    //查看已经同步结果
                    case ItemName_View:
                        // Opens the sync history control in a 1150 by 550 popup window named
                        // "SynResult", which has only a close button.
                        WebWindowDefine window = new WebWindowDefine("同步结果", 
                            ResolveControlUrl("~/Modules/MultiStageDeploy/PopUpWindow/SynchronizationHistory.ascx"), true)
                        {
                            Name = "SynResult",
                            Height = 550,
                            Width = 1150,
                            Buttons = "close"
                        };
                        SendMessage(new MSGWindowOpen(window));
                        break;
                    //关闭操作
                    case ItemName_Close:
                        // Closes the client window named BatchUploadAndSynch.
                        Domain.AfterScript = "$.ui.window.close('BatchUploadAndSynch')";
                        break;
                    default:
                        break;
                }

            }
            #endregion

        }

        #endregion

        #region 实体、事件和参数


        /// <summary>
        /// 数据上报管理界面中的一些常量参数
        /// </summary>
        public class DataUploadParameter
        { 
            /// <summary>
            /// 可聚合查询汇总报表js源代码目录
            /// </summary>
            public const string BaseJsAddress = "~/Modules/MultiStageDeploy/Script/";

            /// <summary>
            /// 指示“已审核通过”的校验状态css样式
            /// </summary>
            public const string CheckStateCss_Correct = "checkstate_ok";

            /// <summary>
            /// 指示“审核未通过”的校验状态css样式
            /// </summary>
            public const string CheckStateCss_Erroe = "checkstate_error";

            /// <summary>
            /// 指示“校验状态未找到”的校验状态css样式
            /// </summary>
            public const string CheckStateCss_UnKnow = "checkstate_null";
        }

        /// <summary>
        /// 提供者接口
        /// </summary>
        [ModelProvider(typeof(BatchUploadAndSynchProvider))]
        public interface IBatchUploadAndSynchProvider : IWebFormProvider
        {
            /// <summary>
            /// Read-only view of BatchUploadAndSynchProvider, bound to it by the ModelProvider
            /// attribute; the model reads these values only on its first load.
            /// </summary>
            string TaskId { get; }
            string Period { get; }
            string DataArea { get; }
        }

        #endregion
    }
}
