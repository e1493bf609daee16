/*
 * Lets a user pick uploaded tasks, enter a rejection comment for each and submit them. Page_Load
 * binds the form, the data set and the table to one domain and copies query-string values into
 * form options, which the provider's script getters read. On first load the form model asks the
 * upload plugin for the tasks and stores them as either a child list or a parent list in a cache
 * controller. It then sets the data set's Tag so the right list is paged. Later commands and
 * MSGRejectComment messages edit the check and comment state of the cached rows, and a submit
 * sends the checked rows' comments in an MSGComment before closing. The data set model pages the
 * chosen list six rows at a time, and the table model supplies the header and the cell templates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using Model = CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.UI.Common;

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin
{
    /// <summary>
    /// 上报数据审批意见
    /// </summary>
    [UsingModels(typeof(UploadPluginRejectCommentsModel), typeof(UploadedTaskTableModel), typeof(UploadedTaskTableDsModel))]
    public class UploadPluginRejectComment : ModelUserControl
    {
        /// <summary>
        /// The three controls below get the same Domains value in Page_Load, so the form, its data
        /// set and the table share one domain.
        /// </summary>
        protected WebDataSetControl UploadedTaskTableDs;
        protected WebFormControl UploadPluginRejectComments;
        protected WebTableControl UploadedTaskTable;

        protected string _currentDomain = "";
        /// <summary>
        /// Base URL of the plugin's page-model scripts, resolved against the application root on
        /// every load.
        /// </summary>
        protected string _baseJsUrl = "";
        //驳回的参数名称
        public string Reject = StaticName.Return;

        protected void Page_Load(object sender, EventArgs e)
        {
            //初始化路径
            _baseJsUrl = ResolveUrl("~/Modules/DataInput/DataInput/Plugins/FmlPlugin/DataUploadPlugin/UploadPlugin/PageModel/");
            // A missing "Domains" query value falls back to "DataUploadDomain".
            _currentDomain = Request.QueryString["Domains"] ?? "DataUploadDomain";
            UploadPluginRejectComments.Domains = _currentDomain;
            UploadedTaskTableDs.Domains = _currentDomain;
            UploadedTaskTable.Domains = _currentDomain;
            // The ModelScriptGetter scripts on the provider interface read these options back
            // through this.options. A missing query value becomes an empty string rather than
            // null.
            UploadPluginRejectComments.Options.Add("EntityKey", Request.QueryString["EntityKey"] ?? "");
            UploadPluginRejectComments.Options.Add("TaskId", Request.QueryString["TaskId"] ?? "");
            UploadPluginRejectComments.Options.Add("Period", Request.QueryString["Period"] ?? "");
            UploadPluginRejectComments.Options.Add("AreaCode", Request.QueryString["AreaCode"] ?? "");
        }

        /// <summary>
        /// Provider contract for the form model. Its getters carry client scripts that read the
        /// options set in Page_Load, and its setters carry scripts that run when a value is
        /// assigned.
        /// </summary>
        [ModelProvider(typeof(UploadPluginRejectCommentsProvider))]
        public interface IUploadPluginRejectCommentsProvider : IWebFormProvider
        {
            [ModelScriptGetter("return this.options['EntityKey'];")]
            string EntityKey { get; }

            [ModelScriptGetter("return this.options['Period'];")]
            string Period { get; }

            [ModelScriptGetter("return this.options['AreaCode'];")]
            string AreaCode { get; }

            /// <summary>
            /// PluginTask reads the "TaskId" option, not an option of its own name.
            /// </summary>
            [ModelScriptGetter("return this.options['TaskId'];")]
            int PluginTask { get; }
             
            /// <summary>
            /// Holds the task whose comment is being edited. A value of 0 means every checked task,
            /// and SetItemComment and PopConfirmComment both treat it that way.
            /// </summary>
            int CurrentTask
            {
                get;
                set;
            }

            /// <summary>
            /// Assigning any non-empty string runs this.onClose with it; the model uses "close".
            /// </summary>
            [ModelScriptSetter("if(value){this.onClose(value);}")]
            string CloseWindow
            {
                set;
            }

            /// <summary>
            /// A non-empty value is shown through jAlert. The model assigns this before CloseWindow
            /// so the message goes out with the close.
            /// </summary>
            [ModelScriptSetter("if(value){jAlert(value,'提示',null);}")]
            string ShowMessage
            {
                set;
            }
        }

        /// <summary>
        /// Server-side implementation made of plain auto-properties that hold the values the
        /// interface exposes.
        /// </summary>
        public class UploadPluginRejectCommentsProvider : WebFromProvider, IUploadPluginRejectCommentsProvider
        {
            public string EntityKey { get; set; }
            public string Period { get; set; }
            public string AreaCode { get; set; }
            public int CurrentTask
            {
                get;
                set;
            }
            /// <summary>
            /// 上报数据插件TaskID
            /// </summary>
            public int PluginTask
            {
                get;
                set;
            }
            /// <summary>
            /// 关闭界面
            /// </summary>
            public string CloseWindow
            {
                get;
                set;
            }

            /// <summary>
            /// 提示
            /// </summary>
            public string ShowMessage
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Form model that runs the reject workflow. It fills the cached task lists, changes their
        /// check and comment state in response to commands and messages, and submits the result.
        /// </summary>
        [Model.Common.Model]
        public class UploadPluginRejectCommentsModel : WebForm<IUploadPluginRejectCommentsProvider>
        {
            public UploadPluginRejectCommentsModel(string name, Model.Model.ScopeCode scope)
                : base(name, scope)
            { }

            //当前元素缓存控制器
            public RejectCommentCache ParamCacheController
            {
                get
                {
                    // Calls the manager on each access. The task lists and the IsParent flag
                    // edited here are what the data set model reads from its own controller when
                    // it reloads.
                    return ParamCacheManager.GetCacheController();
                }
            }

            public override void OnLoad(System.Web.HttpContext context)
            {
                //接收驳回意见的消息
                Register<MSGRejectComment>(OnComment);

                // The message handler is registered above this return, so comments from the
                // confirm window are still handled on postbacks. Only the task lookup is limited
                // to the first load.
                if (IsPostBack) return;

                // The tasks come from a plugin instance created for this request. ConvertToItem
                // turns each task into a row whose Gid and Code are both the task ID.
                IUploadPlugin plugin = UploadPluginManager.NewInstance(Context);
                bool isParent;
                var taskList = plugin.GetAllUploadedTasks(Provider.PluginTask, Provider.Period, Provider.AreaCode,
                    Provider.EntityKey, out isParent);
                //初始化驳回意见选择项
                var displayTaskList = ConvertToItem(taskList);
                if (displayTaskList.Count > 0)
                {
                    // This result decides which cached list gets the rows. A value of 2 fills the
                    // child list with IsParent false, and 1 fills the parent list with IsParent
                    // true. Any other value shows a message and closes the window without storing
                    // anything.
                    int direct = plugin.IsChildEntity(Provider.PluginTask, Provider.Period, Provider.AreaCode, Provider.EntityKey, null);
                    if (direct == 2)
                    {
                        ParamCacheController.IsParent = false;
                        ParamCacheController.SetSelectedChildTask(displayTaskList);
                        // ReloadDs runs after IsParent is set, because it copies that flag into
                        // the data set's Tag to choose which list to page.
                        ReloadDs();
                    }
                    else if (direct == 1)
                    {
                        ParamCacheController.SetSelectedParentTask(displayTaskList);
                        ParamCacheController.IsParent = true;
                        ReloadDs();
                    }
                    else
                    {
                        Provider.ShowMessage = "只允许" + StaticName.Return + "非直接下级与本单位任务，请与管理员联系！";
                        Provider.CloseWindow = "close";
                    }
                }
                else
                {
                    // With no tasks, the user is told there is nothing uploaded and the window
                    // closes.
                    Provider.ShowMessage = "暂无" + StaticName.Upload + "任务！";
                    Provider.CloseWindow = "close";
                }
            }

            //驳回意见消息响应
            private void OnComment(object sender, MSGRejectComment msg)
            {
                //如果是驳回所有任务
                if (msg.IsAll)
                {
                    // An all-tasks comment resets CurrentTask to 0, so SetItemComment applies it
                    // to every checked row instead of one task.
                    Provider.CurrentTask = 0;
                }
                SetItemComment(Provider.CurrentTask, msg.Comment);
                // Reloads so the table shows the new, possibly shortened, comment text.
                ReloadDs();
            }

            /// <summary>
            /// Maps each task definition to a table row. Check, Comment and CommentDesc are not
            /// assigned here.
            /// </summary>
            private IList<CommonWebTableItem> ConvertToItem(IList<TaskDefine> taskDefines)
            {
                var list = new List<CommonWebTableItem>();
                foreach (var item in taskDefines)
                {
                    CommonWebTableItem temp = new CommonWebTableItem();
                    temp.Gid = item.ID.ToString();
                    temp.Title = item.Title;
                    temp.Code = item.ID.ToString();
                    list.Add(temp);
                }
                return list;
            }

            /// <summary>
            /// Dispatches client commands by name. Depending on the command, CommandArgs holds
            /// comma-separated codes, a code plus a flag, or a task ID.
            /// </summary>
            public override void Command()
            {
                switch (Provider.CommandName)
                {
                    //全选
                    case "CheckAll":
                        // CheckAll and ClearCheck both receive the codes to change. Clearing
                        // stores an empty string, which GetTaskCommentResult treats as unchecked.
                        var itemArr = Provider.CommandArgs.Split(',');
                        SetItemCheckStatus(itemArr, "Checked");
                        break;
                    //全不选
                    case "ClearCheck":
                        var checkItem = Provider.CommandArgs.Split(',');
                        SetItemCheckStatus(checkItem, "");
                        break;
                    //选择单个
                    case "CheckOne":
                        // CheckOne expects "code,flag". For example, "15,0" unchecks row 15 and
                        // "15,1" checks it.
                        var itemStr = Provider.CommandArgs.Split(',');
                        string[] oneStr = new string[] { itemStr[0] };
                        SetItemCheckStatus(oneStr, Convert.ToInt32(itemStr[1]) == 0 ? "" : "Checked");
                        break;
                    //查看驳回意见
                    case "ViewComment":
                        // The argument is the row's task ID. Flag 1 opens the window for that one
                        // task with its current comment filled in.
                        Provider.CurrentTask = Convert.ToInt32(Provider.CommandArgs);
                        PopConfirmComment(1);
                        break;
                    //提交
                    case "RejectSubmit":
                        // The dictionary gets one entry: key 0 when the parent list is shown, 1
                        // for the child list. Its value maps task ID to full comment for each
                        // checked row. For example, checked child tasks 7 and 9 give {1: {7: c7,
                        // 9: c9}}.
                        int type = ParamCacheController.IsParent == true ? 0 : 1;
                        var taskList = new Dictionary<int, IDictionary<int, string>>();
                        var taskResult = GetTaskCommentResult();
                        taskList.Add(type, taskResult);
                        // The message name is the same string as the CommentType passed to the
                        // confirm window.
                        SendMessage(new MSGComment("DataUpLoadPlugin_Reject", taskList, false));
                        Provider.CloseWindow = "close";
                        break;
                    //全部意见
                    case "AllComment":
                        // Flag 2 opens the window for all checked tasks, with an empty comment to
                        // start from.
                        Provider.CurrentTask = 0;
                        PopConfirmComment(2);
                        break;
                }
            }

            //弹出确认意见界面
            private void PopConfirmComment(int flag)
            {
                // The URL carries this domain's ID, the flag and the comment type.
                // Domain.UserState passes PostBack "false" and the comment to fill in, which is
                // empty when CurrentTask is 0.
                string title = StaticName.Return + "说明";
                string commentType = "DataUpLoadPlugin_Reject";
                var url = ResolveControlUrl("~/Modules/DataState/ConfirmComment.ascx?Domains=['" + Domain.Id + "']&Flag=" + flag + "&CommentType=" + commentType);
                Domain.UserState["PostBack"] = "false";
                Domain.UserState["Comment"] = Provider.CurrentTask == 0 ? "" : GetItemComment(Provider.CurrentTask);
                var options = new WebWindowDefine(title, url, true)
                {
                    Width = 400,
                    Height = 260
                };
                // The 400 by 260 window is opened by sending a message, not directly.
                SendMessage(new MSGWindowOpen(options));   
            }
            /// <summary>
            /// 获取当前需要呈现的列表 父或子
            /// </summary>
            private IList<CommonWebTableItem> GetCurrentItems()
            {
                // The child list is the default, and IsParent switches to the parent list. Either
                // list may be null if nothing was stored, which every caller checks.
                var currentItems = ParamCacheController.ChildTasks;
                if (ParamCacheController.IsParent)
                {
                    currentItems = ParamCacheController.ParentTasks;
                }
                return currentItems;
            }
            /// <summary>
            /// 获取驳回意见列表
            /// </summary>
            /// <returns></returns>
            private IDictionary<int, string> GetTaskCommentResult()
            {
                Dictionary<int, string> dic = new Dictionary<int, string>();
                var selectedItems = GetCurrentItems();
                if (selectedItems == null) return dic;
                // Only rows with a non-empty Check are included. Each is keyed by the numeric
                // value of its Gid and carries the full CommentDesc, not the shortened Comment.
                foreach (var item in selectedItems.ToList())
                {
                    if (!string.IsNullOrEmpty(item.Check))
                    {
                        dic.Add(Convert.ToInt32(item.Gid), item.CommentDesc);
                    }
                }
                return dic;
            }

            //设置列表选中状态
            private void SetItemCheckStatus(string[] items, string checkstr)
            {
                // Rows are matched on Code, which ConvertToItem set equal to Gid.
                var selItems = GetCurrentItems();
                if (items == null) return;
                if (selItems == null) return;//收集列表为空 不能选择
                foreach (var item in selItems.ToList())
                {
                    if (items.Contains(item.Code))
                    {
                        item.Check = checkstr;
                    }
                }
                // The edited list is written back to the same list it came from, chosen again by
                // IsParent.
                SetCurrentItems(selItems);
            }

            //设置驳回意见
            private void SetItemComment(int taskId, string comment)
            {
                // Stores both a display text and the full text. A comment longer than 20
                // characters is shown as its first 20 characters plus "....". So a 25-character
                // comment loses its last 5 in the table, while CommentDesc keeps all 25.
                var selectedItems = GetCurrentItems();
                if (selectedItems == null) return;
                foreach (var item in selectedItems.ToList())
                {
                    // A row matches when its Gid equals the task ID, or, when the task ID is 0,
                    // when the row is checked.
                    if (item.Gid == taskId.ToString() || (taskId == 0 && !string.IsNullOrEmpty(item.Check)))
                    {
                        //设置显示状态
                        item.Comment = comment.Length > 20 ? comment.Substring(0, 20) + "...." : comment;
                        //设置驳回意见
                        item.CommentDesc = comment;
                    }
                }
                // Saves the changed rows back into the cache so the next reload and the submit see
                // them.
                SetCurrentItems(selectedItems);
            }
            //获取驳回意见
            private string GetItemComment(int taskId)
            {
                // Returns the full comment of the first row whose Gid matches. It returns an empty
                // string when no row matches or no list is cached.
                var selectedItems = GetCurrentItems();
                if (selectedItems == null) return "";
                foreach (var item in selectedItems.ToList())
                {
                    if (item.Gid == taskId.ToString())
                    {
                        return item.CommentDesc;
                    }
                }
                return string.Empty;
            }
            /// <summary>
            /// 保存表格数据
            /// </summary>
            /// <param name="itemList"></param>
            private void SetCurrentItems(IList<CommonWebTableItem> itemList)
            {

                // Uses the same IsParent test as GetCurrentItems, so a list is never saved into
                // the other slot.
                if (ParamCacheController.IsParent)
                {
                    ParamCacheController.SetSelectedParentTask(itemList);
                }
                else
                {
                    ParamCacheController.SetSelectedChildTask(itemList);
                }
            }
            //重新加载数据集
            private void ReloadDs()
            {
                // The data set is found in the domain by its control ID. Its Tag tells
                // GetScriptObjects which list to page, and a WebDataSet.Reload object is assigned
                // to EvalScript to refresh it.
                var ds = (WebDataSet)Domain["UploadedTaskTableDs"];
                ds.Provider.Tag = ParamCacheController.IsParent;
                ds.Provider.EvalScript = new WebDataSet.Reload();
            }

        }
        //选项卡切换消息
        public class TabSelectedChangeMsg
        {
            /// <summary>
            /// Carries whether a tab selection refers to the parent list or the child list.
            /// </summary>
            public bool IsParent { get; set; }

            public TabSelectedChangeMsg(bool isParent)
            {
                this.IsParent = isParent;
            }
        }

        /// <summary>
        /// 任务列表表格模型
        /// </summary>
        [Model.Common.Model]
        public class UploadedTaskTableModel : WebTable
        {
            public UploadedTaskTableModel(string name, Model.Model.ScopeCode scope)
                : base(name, scope)
            { }

            public override void OnLoad(System.Web.HttpContext context)
            {
                // The header HTML is set only on the first load.
                if (!IsPostBack)
                {
                    Provider.HeadHtml = GetHeader();
                }
            }
            //头部信息
            private string GetHeader()
            {
                // Prefix for theme images. An application at "/" gives "/App_Themes/Default/", and
                // one at "/rol" gives "/rol/App_Themes/Default/", so there is no double slash.
                var url = (System.Web.HttpContext.Current.Request.ApplicationPath != "/" ? System.Web.HttpContext.Current.Request.ApplicationPath : "") + "/App_Themes/Default/";

                StringWriter sw = new StringWriter();
                HtmlTextWriter writer = new HtmlTextWriter(sw);
                // Each th carries a format attribute holding an HTML-encoded cell template. The
                // template's {Gid}, {Check}, {Title} and {Comment} placeholders match the
                // properties of TaskWebTableItem.
                writer.WriteBeginTag("tr");
                writer.WriteAttribute("gid", "{Gid}");
                writer.Write(HtmlTextWriter.TagRightChar);
                //选择
                writer.WriteBeginTag("th");
                // {Check} is placed inside the input tag. A row whose Check is "Checked" renders a
                // ticked box, and an empty Check leaves it clear.
                writer.WriteAttribute("format", @"&lt;center &gt;&lt;input  type='checkbox' class='chkcharacter' value='{Gid}' {Check}  onclick=&quot;$.m('UploadPluginRejectComments').CheckIsAll(this);&quot; /&gt;&lt;/center &gt;");
                writer.WriteAttribute("style", "width: 30px;");
                writer.WriteAttribute("align", "center");
                writer.WriteAttribute("title", "选择");
                writer.Write(HtmlTextWriter.TagRightChar);
                // The header cell itself holds a select-all checkbox wired to the form model's
                // client-side CheckAll.
                writer.WriteBeginTag("input ");
                writer.WriteAttribute("type", "checkbox");
                writer.WriteAttribute("class", "damscheckall");
                writer.Write(
                    "onclick='$.m(\"UploadPluginRejectComments\").CheckAll(this);'");
                writer.Write("/>");
                writer.WriteEncodedText("选择");
                writer.WriteEndTag("th");
                //任务名称
                writer.WriteBeginTag("th");
                writer.WriteAttribute("format", @"&lt;center &gt;&lt;span gid={Gid} tag='任务名称' &gt; {Title} &lt;/span &gt;&lt;/center &gt;");
                writer.WriteAttribute("style", "width: 100px;");
                writer.WriteAttribute("align", "center");
                writer.WriteAttribute("title", "任务名称");
                writer.Write(HtmlTextWriter.TagRightChar);
                writer.WriteEncodedText("任务名称");
                writer.WriteEndTag("th");
                //驳回记录
                writer.WriteBeginTag("th");
                writer.WriteAttribute("format", "&lt;center &gt;&lt;span gid={Gid} tag='" + StaticName.Return + "说明' &gt; {Comment} &lt;/span &gt;&lt;/center &gt;");
                writer.WriteAttribute("style", "width: 100px;");
                writer.WriteAttribute("align", "center");
                writer.WriteAttribute("title", StaticName.Return + "说明");
                writer.Write(HtmlTextWriter.TagRightChar);
                writer.WriteEncodedText( StaticName.Return + "说明");
                writer.WriteEndTag("th");
                //查看记录
                writer.WriteBeginTag("th");
                // The view icon passes the row's Gid to ViewCommonInfor on the form model's client
                // object.
                writer.WriteAttribute("format", "&lt;span class='querymodal_tablespan' &gt;&lt;center &gt;&lt;img src='" + url + @"images/fmlview-01.gif' gid='{Gid}' style='cursor:hand;' class='querylog_view' onclick=&quot;$.m('UploadPluginRejectComments').ViewCommonInfor('{Gid}');&quot;  &gt;&lt;/center &gt;&lt;/span &gt;");
                writer.WriteAttribute("style", "width: 50px;");
                writer.WriteAttribute("align", "center");
                writer.WriteAttribute("title", "填写" + StaticName.Return + "说明");
                writer.Write(HtmlTextWriter.TagRightChar);
                writer.WriteEncodedText("填写" + StaticName.Return + "说明");
                writer.WriteEndTag("th");
                writer.WriteEndTag("tr");
                writer.Close();
                return sw.ToString();
            }

        }

        /// <summary>
        /// 表格
        /// </summary>
        [Model.Common.Model]
        public class UploadedTaskTableDsModel : WebPageDataSet
        {
            //每页显示行数
            private const int PageSize = 6;

            public UploadedTaskTableDsModel(string name, Model.Model.ScopeCode scope)
                : base(name, scope)
            { }

            //当前元素缓存控制器
            public RejectCommentCache ParamCacheController
            {
                get
                {
                    return ParamCacheManager.GetCacheController();
                }
            }

            /// <summary>
            /// Yields a page count, then the rows of the current page, then ON_SUCCESS. When Tag is
            /// null, or the chosen list is null, only ON_SUCCESS is yielded.
            /// </summary>
            public IEnumerable<ResultData> GetScriptObjects()
            {
                if (Provider.Tag != null)
                {
                    int pageIndex = this.PageIndex;
                    // Tag holds the IsParent flag set by ReloadDs: true pages the parent list,
                    // false the child list.
                    var loadType = (bool)(Provider.Tag);
                    if (loadType)
                    {
                        if (ParamCacheController.ParentTasks != null)
                        {
                            var _allActiveDataAreas = ParamCacheController.ParentTasks;
                            // Rounds up when dividing by PageSize 6. For example, 13 rows give
                            // 13/6 = 2, plus 1 for the remainder, so 3 pages.
                            int pageCount = _allActiveDataAreas.Count() / PageSize;
                            if (_allActiveDataAreas.Count() % PageSize != 0)
                            {
                                pageCount++;
                            }
                            yield return new WebPageDataSet.PageCount(pageCount);

                            // The page index is zero-based here. With 13 rows, index 2 starts at
                            // row 12, and the Count bound stops the loop after one row.
                            int startPos = PageSize * pageIndex;
                            for (int j = startPos; j < startPos + PageSize && j < _allActiveDataAreas.Count(); j++)
                            {
                                CommonWebTableItem item = _allActiveDataAreas[j];
                                yield return GetItem(item);
                            }
                        }
                    }
                    else
                    {
                        if (ParamCacheController.ChildTasks != null)
                        {
                            var selectedEntitys =ParamCacheController.ChildTasks;

                            // Same paging as the parent branch, applied to the child list.
                            int pageCount = selectedEntitys.Count() / PageSize;
                            if (selectedEntitys.Count() % PageSize != 0)
                            {
                                pageCount++;
                            }
                            yield return new WebPageDataSet.PageCount(pageCount);

                            int startPos = PageSize * pageIndex;
                            for (int i = startPos; i < startPos + PageSize && i < selectedEntitys.Count(); i++)
                            {
                                yield return GetItem(selectedEntitys[i]);
                            }
                        }
                    }
                }
                yield return DataItem.ON_SUCCESS;
            }

            //转换为表格数据
            private TaskWebTableItem GetItem(CommonWebTableItem commonItem)
            {
                // Each row is a new TaskWebTableItem copied field by field, so the yielded objects
                // are separate from the cached items.
                var item = new TaskWebTableItem
                {
                    Gid = commonItem.Gid,
                    Title = commonItem.Title,
                    Code = commonItem.Code,
                    Check = commonItem.Check,
                    CommentDesc = commonItem.CommentDesc,
                    Comment = commonItem.Comment
                };
                return item;
            }

            public override void OnLoad(System.Web.HttpContext context)
            {

            }

            /// <summary>
            /// Row type whose property names match the placeholders in the header templates.
            /// </summary>
            [Model.Common.Model]
            public class TaskWebTableItem : WebTableItem
            {
                public string Title { get; set; }
                public string Code { get; set; }

                public string Comment { get; set; }

                public string CommentDesc { get; set; }

                public string Check { get; set; }
            }
        }
    }
}
