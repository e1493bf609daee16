/*
 * Lets a user filter and page through synchronization history records, and open a detail window
 * for one record. SynchronizationHistoryModel reads the filter values from its client provider and
 * checks the time range. It then sends a SynchRecordSearchMsg to SynchRecordDSModel, which stores
 * the filter in Provider.Tag and resets the page. That data set also takes page messages and
 * row-button messages forwarded by SynchRecordTableModel. Its GetScriptObjects loads the records,
 * emits a page-info script and builds the rows of the current page. SearchServerTreeDSModel fills
 * the target-server tree lazily, one level per ParentId.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using Portal.API;

using CaltaFen.Nep;
using CaltaFen.ROL.MultiStageDeploy;
using Portal.API.Prototype;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Data;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Model.Data.Schema;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Controls.Data.Schema;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.DataState;
using CaltaFen.Nep.Extensions.Services.JavaLib.Sql;


namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy
{
    /// <summary>
    ///     同步历史记录界面
    /// </summary>
    [UsingModels(typeof(SynchronizationHistoryModel), new Type[] { typeof(SearchServerTreeDSModel), typeof(SynchRecordDSModel), typeof(SynchRecordTableModel) })]
    public class SynchronizationHistory : ModelUserControl
    {
        protected WebDataSetControl wdsSearchServerTree;
        protected WebDataSetControl wdsSynchRecord;
        protected WebFormControl wfmSynchronizationHistory;
        protected TreeControl SearchServerTree;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Set only on the first request; on a postback the control is a new instance, so
                // BaseJsUrl keeps its String.Empty initializer.
                BaseJsUrl = ResolveUrl("~/Modules/MultiStageDeploy/Script/");
            }
        }

        // Application-relative URL of the module's script folder, resolved in Page_Load.
        protected string BaseJsUrl = String.Empty;

        // Concrete provider bound to ISynchronizationHistoryProvider by the ModelProvider
        // attribute on that interface; it carries the values posted from the client form.
        public class SynchronizationHistoryProvider : WebFromProvider, ISynchronizationHistoryProvider
        {
            #region ISynchronizationHistoryProvider 成员


            /// <summary>
            /// Read by OnSearchSynchRecordData as five entries in a fixed order: mode, type,
            /// increment flag, state, and the selected tree key.
            /// </summary>
            public string[] GetSelectedCondition { get; set; }



            /// <summary>
            /// An empty string means no lower bound; the search handler turns it into null.
            /// </summary>
            public string FromTime { get; set; }


            public string ToTime { get; set; }
            #endregion
        }


        /// <summary>
        ///     同步历史记录页面模型
        /// </summary>
        [Model]
        public class SynchronizationHistoryModel : WebForm<ISynchronizationHistoryProvider>, ICommand
        {
            public SynchronizationHistoryModel(String name, ScopeCode scope)
                : base(name, scope)
            {
            }

            /// <summary>
            /// The filter picker is preset only on the first request, so a postback keeps whatever
            /// the user chose.
            /// </summary>
            public override void OnLoad(HttpContext context)
            {
                if (!IsPostBack)
                {
                    // The dialogvalue 'AllServers' equals SearchServerTreeDSModel.RootKey, which
                    // the search handler treats as no target-server filter.
                    Domain.AfterScript = ( "$('#TargetServerSelect').attr({value:'全部服务器', dialogvalue:'AllServers', dialogtitle:'全部服务器'});" );
                }
            }

            /// <summary>
            ///     处理来自页面的命令
            /// </summary>
            public override void Command()
            {
                // Three command names are handled: search, load a table page, and reload the
                // record data set; any other name does nothing.
                if (Provider.CommandName == "SearchSynchRecord")
                {
                    //查询同步历史记录
                    String[] selectedCondition = Provider.GetSelectedCondition;
                    String fromTime = Provider.FromTime;
                    String toTime = Provider.ToTime;
                    // The range is checked only when both bounds are filled. DateTime.Parse throws
                    // on text it cannot read. Equal start and end times are rejected as well as
                    // reversed ones.
                    if (fromTime != "" && toTime != "" && DateTime.Parse(fromTime) >= DateTime.Parse(toTime))
                    {
                        Domain.AfterScript = "jAlert('查询区段的开始时间必须小于结束时间！', '系统提示', null);";
                        // Returning here sends no search message, so the previous filter and page
                        // index stay in effect.
                        return;
                    }
                    // Handled by SynchRecordDSModel.OnSearchSynchRecordData, registered in that
                    // model's OnLoad.
                    SendMessage(new SynchRecordSearchMsg(selectedCondition, fromTime, toTime));
                }
                else if (Provider.CommandName == "LoadTablePageData")
                {
                    //通知数据集加载指定页
                    SendMessage(new PageMsg("SynchronizationHistory", Int32.Parse(Provider.CommandArgs)));
                }
                else if (Provider.CommandName == "RefreshSynchRecordData")
                {
                    //从服务器获得数据集，并将刷新数据集信息返回到客户端
                    Domain.GetModel<WebDataSet>("SynchRecordDSModel").Provider.EvalScript =
                        new WebDataSet.Reload();
                }
            }
        }


        /// <summary>
        ///     中间服务器树模型
        /// </summary>
        [Model]
        public class SearchServerTreeDSModel : TreeDataSet
        {
            /// <summary>
            /// Shared with the client preset in SynchronizationHistoryModel.OnLoad and with the
            /// "AllServers" check in the search handler.
            /// </summary>
            private const String RootKey = "AllServers";
            private const String RootTitle = "全部服务器";

            public override void OnLoad(HttpContext context)
            {
            }

            /// <summary>
            ///     为客户端填充数据的方法
            /// </summary>
            /// <returns></returns>
            public override IEnumerable<ResultData> GetScriptObjects()
            {
                // The user ID is passed only when loading the children of a specific server.
                Int32 userID = CaltaFen.Nep.Context.GetRolContext(Context).UserID;
                List<Server> servers = new List<Server>();

                // 根节点
                if (String.IsNullOrEmpty(ParentId))
                {
                    // With no ParentId the tree gets a single root node. HasChildren makes the
                    // client ask for its children next, with ParentId equal to RootKey.
                    yield return new TreeItem() { Key = SearchServerTreeDSModel.RootKey, Title = SearchServerTreeDSModel.RootTitle, ImgClassName = "ServerTree_RootNodeCss", HasChildren = true, Tag = "Root" };
                }
                else if (ParentId == RootKey)
                {
                    // 加载根服务器
                    MSDManagerFactory.GetDataManageInstance().ServerManager.GetRootServers(servers);

                    // 填充前后节点ID
                    for (Int32 i = 0; i < servers.Count; ++i)
                    {
                        // Each node's tag records the IDs of its neighbouring siblings. For
                        // servers with IDs 4, 7 and 9, the first gets PrevID "" and NextID "7",
                        // the middle gets "4" and "9", and the last gets "7" and "". A single
                        // server gets "" for both.
                        JsonObject tag = new JsonObject();
                        if (i == 0)
                        {
                            tag["PrevID"] = "";
                            if (i == servers.Count - 1)
                                tag["NextID"] = "";
                            else
                                tag["NextID"] = servers[i + 1].ID.ToString();
                        }
                        else if (i == servers.Count - 1)
                        {
                            tag["NextID"] = "";
                            if (i == 0)
                                tag["PrevID"] = "0";
                            else
                                tag["PrevID"] = servers[i - 1].ID.ToString();
                        }
                        else
                        {
                            tag["PrevID"] = servers[i - 1].ID.ToString();
                            tag["NextID"] = servers[i + 1].ID.ToString();
                        }
                        
                        // The key is the server ID and the title reads Title(Code). HasChildren is
                        // set on each server node, so expanding one sends its ID back as ParentId
                        // and reaches the branch below.
                        yield return new TreeItem() { Key = servers[i].ID.ToString(), Title = servers[i].Title + "(" + servers[i].Code + ")", ImgClassName = "ServerTree_NormalNodeCss", Tag = tag, HasChildren=true };
                    }
                }
                else
                {
                    // 加载指定服务器的子服务器
                    int parent = int.Parse(ParentId);
                    // int.Parse throws if ParentId is neither empty, RootKey nor a number.
                    MSDManagerFactory.GetDataManageInstance().ServerManager.GetChildrenServer(parent, userID, servers);

                    // 填充前后节点ID
                    for (Int32 i = 0; i < servers.Count; ++i)
                    {
                        // The same neighbour-ID scheme as for the root servers, applied to the
                        // children of one server.
                        JsonObject tag = new JsonObject();
                        if (i == 0)
                        {
                            tag["PrevID"] = "";
                            if (i == servers.Count - 1)
                                tag["NextID"] = "";
                            else
                                tag["NextID"] = servers[i + 1].ID.ToString();
                        }
                        else if (i == servers.Count - 1)
                        {
                            tag["NextID"] = "";
                            if (i == 0)
                                tag["PrevID"] = "0";
                            else
                                tag["PrevID"] = servers[i - 1].ID.ToString();
                        }
                        else
                        {
                            tag["PrevID"] = servers[i - 1].ID.ToString();
                            tag["NextID"] = servers[i + 1].ID.ToString();
                        }

                        yield return new TreeItem() { Key = servers[i].ID.ToString(), Title = servers[i].Title + "(" + servers[i].Code + ")", ImgClassName = "ServerTree_NormalNodeCss", Tag = tag, HasChildren = true };
                    }
                }

                // Every branch ends with the success marker after its items.
                yield return DataItem.ON_SUCCESS;
            }
        }

        /// <summary>
        ///     同步历史记录页面数据集
        /// </summary>
        [Model]
        public class SynchRecordDSModel : WebPageDataSet
        {
            /// <summary>
            /// Rows per page, used both for the page count and for the slice of records shown.
            /// </summary>
            private const Int32 PageSize = 15;

            public SynchRecordDSModel(String name, ScopeCode scope)
                : base(name, scope)
            {
            }

            public override void OnLoad(HttpContext context)
            {
                // The three handlers are registered here, so search, paging and row messages reach
                // this data set from the other models.
                Register<SynchRecordSearchMsg>(OnSearchSynchRecordData);
                Register<PageMsg>(OnPageOperate);
                Register<SynchRecordOperateMsg>(OnSynchRecordTableOperate);
            }

            /// <summary>
            ///     处理来自页面的搜索消息
            /// </summary>
            public void OnSearchSynchRecordData(Object sender, SynchRecordSearchMsg msg)
            {
                Dictionary<String, Object> conditons = new Dictionary<String, Object>();
                // The value "0" means any mode or type and becomes null. For the increment flag,
                // "0" becomes null, "2" becomes "0", and any other value becomes "1". State uses
                // "-1", not "0", for any.
                conditons.Add("SynchMode", (msg.SelectedCondition[0] == "0") ? null : msg.SelectedCondition[0]);
                conditons.Add("SynchType", (msg.SelectedCondition[1] == "0") ? null : msg.SelectedCondition[1]);
                conditons.Add("IsIncrement", (msg.SelectedCondition[2] == "0") ? null : (msg.SelectedCondition[2] == "2") ? "0" : "1");
                conditons.Add("State", (msg.SelectedCondition[3] == "-1") ? null : msg.SelectedCondition[3]);
                // The fifth entry is the tree selection. "AllServers" gives null, an empty string
                // leaves tServer as "", and anything else is taken as a server ID whose Code
                // becomes the filter.
                String treeValue = msg.SelectedCondition[4];
                string tServer="";
                if ( treeValue == "AllServers")
                {
                    tServer = null;
                }
                else if (treeValue != "")
                {
                    // Int32.Parse throws on a non-numeric key.
                    Server targetServer = MSDManagerFactory.GetDataManageInstance().ServerManager.QueryServer(Int32.Parse(treeValue));
                    tServer = targetServer.Code.ToString();

                }
                conditons.Add("TargetServer",  tServer);
                // Empty time bounds are stored as null, matching the other unset filters.
                conditons.Add("FromTime", (msg.FromTime == "") ? null : msg.FromTime);
                conditons.Add("ToTime", (msg.ToTime == "") ? null : msg.ToTime);

                // GetScriptObjects uses this dictionary to choose between filtered and unfiltered
                // loading. The page index goes back to 0, so each new search starts on the first
                // page.
                Provider.Tag = conditons;
                this.PageIndex = 0;
            }

            /// <summary>
            ///     处理来自显示表格数据的命令
            /// </summary>
            public void OnPageOperate(Object sender, PageMsg pageMsg)
            {
                // Page messages meant for other pages are ignored.
                if (pageMsg.PageName == "SynchronizationHistory")
                    this.PageIndex = pageMsg.PageIndex;
            }

            /// <summary>
            ///     处理来自同步历史记录表格的命令请求
            /// </summary>
            public void OnSynchRecordTableOperate(Object sender, SynchRecordOperateMsg msg)
            {
                switch (msg.CommandName)
                {
                    case "ExecuteSynchronizationScheme":
                        break;

                    case "ViewDetail":
                        {
                            // The clicked record's ID is stored in Domain.UserState under
                            // "SynRecordID" before the detail window is opened.
                            Domain.UserState["SynRecordID"] = msg.CommandArgs;
                            // Opens the log-detail control in a 600 by 500 window whose only
                            // button is close.
                            WebWindowDefine windowDefination = new WebWindowDefine("详细日志", ResolveControlUrl("~/Modules/MultiStageDeploy/PopUpWindow/MSDLogInfos.ascx"), true);
                            windowDefination.Name = "MSDLogInfos";
                            windowDefination.Width = 600;
                            windowDefination.Height = 500;
                            windowDefination.Buttons = "close";
                            SendMessage(new MSGWindowOpen(windowDefination));
                            break;
                        }
                }
            }


            public override IEnumerable<ResultData> GetScriptObjects()
            {
                //加载同步记录
                List<SynchRecord> synchRecords = new List<SynchRecord>();
                // Tag stays null until a search has run; until then every record is loaded.
                if (Provider.Tag != null)
                {
                    MSDManagerFactory.GetDataManageInstance().HistoryManager.GetRecords((Dictionary<string, Object>)Provider.Tag, synchRecords);
                }
                else
                {
                    MSDManagerFactory.GetDataManageInstance().HistoryManager.GetAllRecord(synchRecords);
                }

                // 页面信息
                Int32 pageIndex = this.PageIndex;
                // Rounds up. For 31 records, 31 / 15 = 2 with remainder 1, so there are 3 pages.
                // No records give 0 pages.
                Int32 pageCount = synchRecords.Count / PageSize;
                if (synchRecords.Count % PageSize != 0)
                    ++pageCount;
                Int32 itemCount = synchRecords.Count;
                // Page information goes to the client script before any row, and reports the total
                // record count, not just the rows on this page.
                String script = "$.m('SynchronizationHistoryModel').onSetPageInfo({pageIndex:" + pageIndex + ", pageCount:" + pageCount + ", itemCount:" + itemCount + "});";
                yield return new EvalScript(script);

                //构建同步记录表格展示数据
                Int32 startPos = PageSize * pageIndex;
                // If fewer than PageSize records remain, the slice ends at the list end. With 31
                // records, page 2 starts at 30, only 1 remains, so endPos is 31 and one row is
                // sent; page 0 gets rows 0 to 14. A start past the end gives endPos = Count, which
                // is below startPos, so no rows are sent.
                Int32 endPos = (PageSize > (synchRecords.Count - startPos)) ? synchRecords.Count : startPos + PageSize;
                for (Int32 i = startPos; i < endPos; i++)
                {
                    SynchRecordItem item = new SynchRecordItem();
                    item.Gid = synchRecords[i].Id;
                    item.Title = synchRecords[i].Title;

                    // These switches have no default, so an enum value not listed leaves that
                    // display string null.
                    switch (synchRecords[i].SynchMode)
                    {
                        case SynchMode.TargetToLocal:
                            item.SynchMode = "目标—>本地"; break;
                        case SynchMode.LocalToTarget:
                            item.SynchMode = "本地—>目标"; break;
                    }
                    switch (synchRecords[i].SynchType)
                    {
                        case SynchType.ServerInfo:
                            item.SynchronizeType = "服务器信息同步"; break;
                        case SynchType.Parameter:
                            item.SynchronizeType = "参数同步"; break;
                        case SynchType.Unit:
                            item.SynchronizeType = "单位同步"; break;
                        case SynchType.BaseData:
                            item.SynchronizeType = "数据同步"; break;
                        case SynchType.Engage:
                            item.SynchronizeType = "职责同步"; break;
                        case SynchType.EnumData:
                            item.SynchronizeType = "枚举数据同步"; break;
                        case SynchType.Formula:
                            item.SynchronizeType = "公式同步"; break;
                        case SynchType.Print:
                            item.SynchronizeType = "打印同步"; break;
                    }
                    item. IsIncrement = synchRecords[i].IsIncrement ? "是" : "否";               
                    item.TargetServer = synchRecords[i].TargetServer + "";
                    // DateTime.MinValue stands for a missing start time and shows as empty.
                    item.StartTime = (synchRecords[i].StartTime == DateTime.MinValue) ? "" : synchRecords[i].StartTime.ToString("yyyy-MM-dd HH:mm");
                    // A running record shows an empty stop time, whatever EndTime holds.
                    item.StopTime = (synchRecords[i].State == SynchState.Run) ? "" : synchRecords[i].EndTime.ToString("yyyy-MM-dd HH:mm");
                    switch (synchRecords[i].State)
                    {
                        case SynchState.Run:
                            item.State = "执行中"; break;
                        case SynchState.Success:
                            item.State = "成功"; break;
                        case SynchState.Fail:
                            item.State = "失败"; break;
                        case SynchState.NoState:
                            item.State = "未知状态"; break;
                        case SynchState.Warn:
                            item.State = "完成但有异常"; break;
                        case SynchState.TIMEOUT:
                            item.State = "执行超时"; break;
                    }

                    // The commandName and commandArgs attributes on these buttons become
                    // Provider.CommandName and CommandArgs in SynchRecordTableModel.Command. That
                    // method forwards them as a SynchRecordOperateMsg to
                    // OnSynchRecordTableOperate.
                    item.ExecuteAgain = "<input type=button commandName='ExecuteSynchronizationScheme' commandArgs='" + synchRecords[i].Id + "' class='ExecuteSynchronizationScheme'>";
                    item.Detail = "<input type=button commandName='ViewDetail' commandArgs='" + synchRecords[i].Id + "' class='ViewDetail'>";
                    yield return item;
                }

                // The success marker comes after the page-info script and all rows.
                yield return DataItem.ON_SUCCESS;
            }
        }

        // One table row; every column is a display string already formatted by
        // SynchRecordDSModel.GetScriptObjects.
        [Serializable]
        public class SynchRecordItem : WebTableItem
        {
            public String Title { get; set; }

            public String SynchMode { get; set; }

            public String SynchronizeType { get; set; }

            public String IsIncrement { get; set; }

            public String TargetServer { get; set; }

            public String StartTime { get; set; }

            public String StopTime { get; set; }

            public String State { get; set; }

            /// <summary>
            /// Holds raw button HTML, carrying the record ID as its command argument.
            /// </summary>
            public String ExecuteAgain { get; set; }

            public String Detail { get; set; }
        }

        // Table model whose only job is to turn row commands into messages for the data set.
        [Model]
        public class SynchRecordTableModel : WebTable
        {
            public SynchRecordTableModel(String name, ScopeCode scope)
                : base(name, scope)
            {
            }

            public override void OnLoad(HttpContext context)
            {
            }

            public override void Command()
            {
                // Sent even for command names the data set's switch does not handle.
                SendMessage(new SynchRecordOperateMsg(Provider.CommandName, Provider.CommandArgs));
            }
        }

        // Binds this interface to SynchronizationHistoryProvider, the type that receives the
        // posted values.
        [ModelProvider(typeof(SynchronizationHistoryProvider))]
        public interface ISynchronizationHistoryProvider : IWebFormProvider
        {
            /// <summary>
            /// The value comes from running the client-side onGetSelectedCondition function, which
            /// supplies the five-entry array the search handler indexes.
            /// </summary>
            [ModelScriptGetter("return this.onGetSelectedCondition();")]
            String[] GetSelectedCondition { get; }

            String FromTime { get; set; }

            String ToTime { get; set; }

        }
    }
}
