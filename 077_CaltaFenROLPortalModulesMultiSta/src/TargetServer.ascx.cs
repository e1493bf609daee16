/*
 * Runs a target-server picker built from a lazily loaded server tree and a client-side list of
 * chosen servers. ServerDSModel supplies tree nodes: a synthetic root, then root servers, then
 * direct children of whichever node is expanded. TargetServerModel.Command turns a tree selection,
 * or a range around it, into option HTML for servers not yet chosen, and pushes it through
 * BindServerList. Local servers are filtered out and reported with one alert. "SetFinish" sends
 * the chosen ids to the parent with AddTargetServerMsg, and "LoadTablePageData" forwards a page
 * number with PageMsg.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Text;
using CaltaFen.ROL.Portal.Modules.MultiStageDeploy;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.Definitions;


using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Extends.Positions;
using CaltaFen.ROL.UI.Controls.Html;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Types;
using Portal.API;


namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy
{
    [UsingModels(typeof(TargetServer.TargetServerModel), typeof(TargetServer.ServerDSModel), typeof(TreeModel))]
    public partial class TargetServer : CaltaFen.ROL.UI.Model.ModelUserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy
{
    public partial class TargetServer
    {
        /// <summary>
        /// Server-side store for the two interface values; GetSelectedServers holds what the
        /// client's onGetSelectedServers returned, and BindServerList holds the option HTML to send
        /// back.
        /// </summary>
        public class TargetServerProvider : WebFromProvider, ITargetServerProvider
        {
            public string BindServerList { get; set; }
            public string GetSelectedServers { get; set; }

        }

        [Model]
        public class TargetServerModel : WebForm<ITargetServerProvider>
        {
            public TargetServerModel(string name, ScopeCode scope) : base(name, scope) { }
            public override void OnLoad(System.Web.HttpContext context)
            {
                var bool_IsPostBack = base.IsPostBack;
            }

            public override void Command()
            {
                // Adds just the clicked tree node; unlike "SelectServer", this path catches
                // exceptions and turns them into alerts.
                if (Provider.CommandName == "ServerTreeSelect")
                {
                    try
                    {
                        // Reads the selection from the tree model registered in the domain as
                        // "ServerTreeModel".
                        var item = ((Model<ITreeProvider>)Domain["ServerTreeModel"]).Provider.SelectedItem;
                        if (item == null)
                        {
                            Domain.AfterScript = "jAlert('服务器选择错误！', '系统提示', null);";
                            return;
                        }
                        // The root key is rejected here, before int.Parse, because "RootServer" is
                        // the only non-numeric key the tree emits.
                        if(item.Key == "RootServer")
                        {
                            Domain.AfterScript = "jAlert('不允许选择根节点！', '系统提示', null);";
                            return;
                        }
                        var server = MSDManagerFactory.GetDataManageInstance().ServerManager.QueryServer(int.Parse(item.Key));
                        if(server.IsLocal)
                        {
                            Domain.AfterScript += "jAlert('本地服务器不能作为目标服务器，已被过滤！', '系统提示', null);";
                            return;
                        }
                        // The client returns the chosen ids as a comma-separated string; an empty
                        // string splits into one empty entry, which matches no server id.
                        string[] servers = Provider.GetSelectedServers.Split(',');
                        var ServerBuilder = new StringBuilder();
                        // Ids are compared as whole strings, so with "3,15" already chosen, server
                        // 5 is still added, while server 15 is skipped.
                        if (!servers.ToList().Contains(server.ID.ToString()))
                        {
                            // A server with an empty code is shown with a placeholder, so each
                            // option reads "code | title" with the server id as its value.
                            string code = string.IsNullOrEmpty(server.Code.ToString()) ? "(代码为空)" : server.Code.ToString();
                            ServerBuilder.Append(new OptionHtml(code + " | " + server.Title, server.ID.ToString(), false));
                        }
                        Provider.BindServerList = ServerBuilder.ToString();
                    }
                    catch (Exception ex)
                    {
                        // Matches on the exception's type name rather than its type, so any
                        // exception class named MultiStageAuthException gets the permission alert;
                        // every other exception shows its own message.
                        if (ex.GetType().Name == "MultiStageAuthException")
                        {
                            Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                        }
                        else
                        {
                            Domain.AfterScript = "jAlert('" + ex.Message + "', '系统提示', null);";
                        }
                    }
                }
                else if (Provider.CommandName == "SelectServer")
                {
                    // CommandArgs picks the range: the current node, its direct children, all its
                    // descendants, or every server the user can see.
                    var item = ((Model<ITreeProvider>)Domain["ServerTreeModel"]).Provider.SelectedItem;
                    var range = Provider.CommandArgs;
                    string[] servers = Provider.GetSelectedServers.Split(',');
                    var serverList = new List<Server>();
                    var userId = CaltaFen.Nep.Context.GetRolContext(Context).UserID;
                    var ServerBuilder = new StringBuilder();
                    // Local servers are skipped inside each range and only flagged here, so one
                    // alert follows the switch however many were skipped.
                    bool bool_IsSelectedLocalServer = false;
                    switch (range)
                    {
                        // Each range that reads the tree selection first checks for a missing
                        // selection or the root node.
                        case "CurrentItem":
                            if (item == null)
                            {
                                Domain.AfterScript += "jAlert('请先选中某个服务器！', '系统提示', null);";
                                return;
                            }
                            if (item.Key == "RootServer")
                            {
                                Domain.AfterScript += "jAlert('不允许选择根节点！', '系统提示', null);";
                                return;
                            }
                            var server = MSDManagerFactory.GetDataManageInstance().ServerManager.QueryServer(int.Parse(item.Key));
                            if (server == null)
                            {
                                Domain.AfterScript += "jAlert('获取服务器失败，可能本地配置存在问题！', '系统提示', null);";
                                return;
                            }
                            // A local current node adds nothing, but BindServerList is still
                            // assigned the empty builder, which the setter script ignores.
                            if (server.IsLocal)
                            {
                                bool_IsSelectedLocalServer = true;
                            }
                            else
                            {
                                if (!servers.ToList().Contains(server.ID.ToString()))
                                {
                                    string code = string.IsNullOrEmpty(server.Code.ToString()) ? "(代码为空)" : server.Code.ToString();
                                    ServerBuilder.Append(new OptionHtml(code + " | " + server.Title, server.ID.ToString(), false));
                                }
                            }
                            Provider.BindServerList = ServerBuilder.ToString();
                            break;
                        case "DirectChildren":
                            // A missing selection or the root node is rejected before int.Parse.
                            if (item == null)
                            {
                                Domain.AfterScript += "jAlert('请先选中某个服务器！', '系统提示', null);";
                                return;
                            }
                            if (item.Key == "RootServer")
                            {
                                Domain.AfterScript += "jAlert('不允许选择根节点！', '系统提示', null);";
                                return;
                            }
                            // Fills serverList with the node's direct children for the current
                            // user; AllChildren below uses GetAllChildrenServer for the whole
                            // subtree.
                            MSDManagerFactory.GetDataManageInstance().ServerManager.GetChildrenServer(int.Parse(item.Key), userId, serverList);
                            // With no servers returned, BindServerList is left unassigned, so no
                            // option HTML is pushed to the client.
                            if (serverList.Count == 0) break;
                            foreach (var s in serverList)
                            {
                                if (s.IsLocal)
                                {
                                    bool_IsSelectedLocalServer = true;
                                    continue;
                                }
                                if (!servers.ToList().Contains(s.ID.ToString()))
                                {
                                    string code = string.IsNullOrEmpty(s.Code.ToString()) ? "(代码为空)" : s.Code.ToString();
                                    ServerBuilder.Append(new OptionHtml(code + " | " + s.Title, s.ID.ToString(), false));
                                }
                            }
                            Provider.BindServerList = ServerBuilder.ToString();
                            break;
                        case "AllChildren":
                            if (item == null)
                            {
                                Domain.AfterScript += "jAlert('请先选中某个服务器！', '系统提示', null);";
                                return;
                            }
                            if (item.Key == "RootServer")
                            {
                                Domain.AfterScript += "jAlert('不允许选择根节点！', '系统提示', null);";
                                return;
                            }
                            MSDManagerFactory.GetDataManageInstance().ServerManager.GetAllChildrenServer(int.Parse(item.Key), userId, serverList);
                            if (serverList.Count == 0) break;
                            foreach (var s in serverList)
                            {
                                if(s.IsLocal)
                                {
                                    bool_IsSelectedLocalServer = true;
                                    continue;
                                }
                                if (!servers.ToList().Contains(s.ID.ToString()))
                                {
                                    string code = string.IsNullOrEmpty(s.Code.ToString()) ? "(代码为空)" : s.Code.ToString();
                                    ServerBuilder.Append(new OptionHtml(code + " | " + s.Title, s.ID.ToString(), false));
                                }
                            }
                            Provider.BindServerList = ServerBuilder.ToString();
                            break;
                        // Does not depend on the tree selection, so no missing-node or root check
                        // is needed before listing every server for the user.
                        case "All":
                            MSDManagerFactory.GetDataManageInstance().ServerManager.GetAllServer(serverList, userId);
                            if (serverList.Count == 0) break;
                            foreach (var s in serverList)
                            {
                                if (s.IsLocal)
                                {
                                    bool_IsSelectedLocalServer = true;
                                    continue;
                                }
                                if (!servers.ToList().Contains(s.ID.ToString()))
                                {
                                    string code = string.IsNullOrEmpty(s.Code.ToString()) ? "(代码为空)" : s.Code.ToString();
                                    ServerBuilder.Append(new OptionHtml(code + " | " + s.Title, s.ID.ToString(), false));
                                }
                            }
                            Provider.BindServerList = ServerBuilder.ToString();
                            break;
                        default:
                            break;
                    }
                    // The alert is appended after any alert already queued, so one request may
                    // show both.
                    if (bool_IsSelectedLocalServer)
                    {
                        Domain.AfterScript += "jAlert('本地服务器不能作为目标服务器，已被过滤！', '系统提示', null);";
                    }
                }
                else if(Provider.CommandName == "SetFinish")
                {
                    // Reading GetSelectedServers runs the client's onGetSelectedServers, so the
                    // ids sent to the parent are those shown on the page at submit time.
                    var result = Provider.GetSelectedServers;
                    Domain.AfterScript = "$.m('TargetServerModel').onCloseWindow(true);";
                    //刷新父页面数据
                    SendMessage(new AddTargetServerMsg("TargetServer", result));
                }
                else if (Provider.CommandName == "LoadTablePageData")
                {
                    // CommandArgs must be an integer page number; int.Parse throws on anything
                    // else.
                    SendMessage(new PageMsg("TargetServer", int.Parse(Provider.CommandArgs)));
                }
            }
        }

        /// <summary>
        /// Tree data source read lazily: GetScriptObjects is an iterator, so no server query runs
        /// until the caller enumerates it. ResultScriptData is reassigned before each yield and
        /// ends up holding the last item produced.
        /// </summary>
        [Model]
        public class ServerDSModel : TreeDataSet, IResultScriptModel
        {
            /// <summary>
            /// The root node's key; TargetServerModel checks for the same literal so the root is
            /// never parsed as a server id.
            /// </summary>
            string RootKey = "RootServer";
            string RootTitle = "全部服务器";
            public override void OnLoad(System.Web.HttpContext context)
            {
                 
            }
            public override IEnumerable<ResultData> GetScriptObjects()
            {
                var userId = CaltaFen.Nep.Context.GetRolContext(Context).UserID;
                var serverList = new List<Server>();
                // An empty ParentId is the first request, which yields only the synthetic root
                // marked HasChildren, so the client then asks for its children using RootKey.
                if(string.IsNullOrEmpty(ParentId))
                {
                    this.ResultScriptData = new TreeItem
                    {
                        Key = RootKey,
                        Title = RootTitle,
                        ImgClassName = "ServerTree_RootNodeCss",
                        HasChildren = true,
                        Tag = "Root",
                    };
                    yield return this.ResultScriptData;
                }
                else
                {
                    // Expanding the synthetic root lists root servers; any other ParentId is
                    // treated as a numeric server id.
                    if (ParentId == RootKey)
                    {
                        //提取根服务器
                        MSDManagerFactory.GetDataManageInstance().ServerManager.GetRootServers(serverList);
                        // Each node's Tag carries its siblings' ids for client ordering. For ids
                        // [4,7,9]: 4 gets PrevID "" and NextID "7", 7 gets "4" and "9", and 9 gets
                        // "7" and "". A single server [4] gets "" for both.
                        for (int i = 0; i < serverList.Count; i++)
                        {
                            JsonObject json = new JsonObject();
                            if (i == 0)
                            {
                                json["PrevID"] = "";
                                if (i == serverList.Count - 1)
                                {
                                    json["NextID"] = "";
                                }
                                else
                                {
                                    json["NextID"] = serverList[i + 1].ID.ToString();
                                }
                            }
                            else if (i == serverList.Count - 1)
                            {
                                json["NextID"] = "";
                                if (i == 0)
                                {
                                    json["PrevID"] = "0";
                                }
                                else
                                {
                                    json["PrevID"] = serverList[i - 1].ID.ToString();
                                }
                            }
                            else
                            {
                                json["PrevID"] = serverList[i - 1].ID.ToString();
                                json["NextID"] = serverList[i + 1].ID.ToString();
                            }

                            // Every server node claims HasChildren, so the client can always try
                            // to expand it; local servers get a title suffix and their own CSS
                            // class.
                            this.ResultScriptData = new TreeItem
                            {
                                Key = serverList[i].ID.ToString(),
                                Title = serverList[i].IsLocal ? serverList[i].Title + "(本地服务器)" : serverList[i].Title,
                                ImgClassName = serverList[i].IsLocal ? "ServerTree_LocalServerNodeCss" : "ServerTree_NormalNodeCss",
                                Tag = json,
                                HasChildren = true,
                            };
                            yield return this.ResultScriptData;
                        }
                    }
                    else
                    {
                        // ParentId here is a server id produced by an earlier call; a non-numeric
                        // value makes int.Parse throw.
                        var parentId = int.Parse(ParentId);
                        //提取parentId的所有直属子服务器
                        MSDManagerFactory.GetDataManageInstance().ServerManager.GetChildrenServer(parentId, userId, serverList);
                        for (int i = 0; i < serverList.Count; i++)
                        {
                            JsonObject json = new JsonObject();
                            if (i == 0)
                            {
                                json["PrevID"] = "";
                                if (i == serverList.Count - 1)
                                {
                                    json["NextID"] = "";
                                }
                                else
                                {
                                    json["NextID"] = serverList[i + 1].ID.ToString();
                                }
                            }
                            else if (i == serverList.Count - 1)
                            {
                                json["NextID"] = "";
                                if (i == 0)
                                {
                                    json["PrevID"] = "0";
                                }
                                else
                                {
                                    json["PrevID"] = serverList[i - 1].ID.ToString();
                                }
                            }
                            else
                            {
                                json["PrevID"] = serverList[i - 1].ID.ToString();
                                json["NextID"] = serverList[i + 1].ID.ToString();
                            }

                            this.ResultScriptData = new TreeItem
                            {
                                Key = serverList[i].ID.ToString(),
                                Title = serverList[i].IsLocal ? serverList[i].Title + "(本地服务器)" : serverList[i].Title,
                                ImgClassName = serverList[i].IsLocal ? "ServerTree_LocalServerNodeCss" : "ServerTree_NormalNodeCss",
                                Tag = json,
                                HasChildren = true,
                            };
                            yield return this.ResultScriptData;
                        }
                    }
                    // ON_SUCCESS is yielded after the child nodes, even when none were found; the
                    // first root-only request does not yield it.
                    this.ResultScriptData = CaltaFen.ROL.UI.Controls.Data.DataItem.ON_SUCCESS;
                    yield return this.ResultScriptData;
                }
               
            }
        }

        [ModelProvider(typeof(TargetServerProvider))]
        public interface ITargetServerProvider : IWebFormProvider
        {
            /// <summary>
            /// The setter script binds only a truthy value, so an empty option string leaves the
            /// client list unchanged.
            /// </summary>
            [ModelScriptSetter(@"if(value) this.onBindServerList(value);")]
            string BindServerList { set; }

            /// <summary>
            /// Each read of GetSelectedServers evaluates this client script.
            /// </summary>
            [ModelScriptGetter(@"return this.onGetSelectedServers();")]
            string GetSelectedServers { get; }

        }
    }
}
