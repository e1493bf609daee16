/*
 * Backs a page for managing print-template schemes. It has a tree of template groups, a toolbar
 * that adds and deletes groups, a table of a task's forms, and a dataset that fills that table.
 * The tree model loads groups only on the first request and hides any group whose
 * semicolon-separated ActiveCondition names the current TaskId. It points the dataset at a task by
 * writing the task id into the dataset's Tag. Toolbar, table and tree actions all read the tree
 * provider's SelectedKey through the shared Domain, so most template operations do nothing or
 * alert until a group is selected. The table's design command opens the printer designer, whose
 * save script calls the tree's "design" action to store the template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.Nep;
using com.miletra.grid;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.DataInput.WorkFlow;
using CaltaFen.ROL.UI.DataInput.FormEditor;

namespace CaltaFen.ROL.Portal.Modules.DataInput.PrintPlugin
{
    [UsingModels(typeof(FormPrinter), typeof(TemplateGroupTree), typeof(Toolbar), typeof(Table), typeof(TableDataSet))]
    public class PrintTemplate : ModelUserControl
    {
        /// <summary>
        /// Holds the TaskId query-string value read on the first request, or "0" when it is absent;
        /// on postbacks the field keeps its initial "0".
        /// </summary>
        protected string TaskId = "0";
        /// <summary>
        /// BaseUrl is resolved before the postback check, so it is set on every request; only the
        /// TaskId lookup is limited to the first request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            BaseUrl = this.ResolveUrl("~/Modules/DataInput/DataInput/Plugins/PrintPlugin/");
            if (IsPostBack)
                return;
            TaskId = Request.QueryString["TaskId"] ?? "0";
        }

        public string BaseUrl { get; set; }

        /// <summary>
        /// Plain property bag behind the tree provider interface. The interface exposes each member
        /// as get-only or set-only, and that decides which side the server reads and which it
        /// writes.
        /// </summary>
        public class TemplateGroupTreeProivder : ITemplateGroupTreeProivder
        {
            #region ITemplateGroupTreeProivder 成员

            public Dictionary<string, object> ActionArgs { get; set; }

            public string ActionName { get; set; }

            public object ActionResult { get; set; }

            public List<Dictionary<string, object>> Data { get; set; }

            public int SelectedKey { get; set; }

            public Dictionary<string, object> Append { get; set; }

            public Dictionary<string, object> Update { get; set; }

            public string Delete { get; set; }

            public string DeleteAll { get; set; }

            public object Flags { get; set; }

            public string TaskId { get; set; }

            public string AlertMesseage { get; set; }

            #endregion

        }

        /// <summary>
        /// Tree model over print-template groups: it builds the tree data, points the template
        /// dataset at a task, and runs the client's named actions against the group and template
        /// stores.
        /// </summary>
        [Model]
        public class TemplateGroupTree : Model<ITemplateGroupTreeProivder>
        { 
            readonly IPrintTempletRunTimeController _runtime =
               PrintTempletManagerFactory.NewInstance().GetRuntimeController();
            readonly IRunTimeViewController _formRuntime = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            /// <summary>
            /// Filters the groups for the current task and arranges them by ID and ParentID,
            /// ordering siblings by comparing Order as strings. Each root node is then converted
            /// into a dictionary with key, title, default and des fields.
            /// </summary>
            protected virtual List<Dictionary<string, object>> LoadData()
            {
                var dataSource = _runtime.GetAllPrintTempletGroup();

                List<PrintTempletGroup> tempList = new List<PrintTempletGroup>();
                foreach (PrintTempletGroup temp in dataSource)
                {
                    // Example: ActiveCondition "3;7" with TaskId "7" splits into ["3","7"], which
                    // contains "7", so the group is skipped. A null ActiveCondition leaves flag
                    // false, so that group shows for every task.
                    bool flag = false;
                    if (temp.ActiveCondition != null)
                    {
                        string[] flags = temp.ActiveCondition.Split(";".ToCharArray());
                        flag = flags.Contains(Provider.TaskId);
                    }
                    if (flag)
                        continue;
                    else
                        tempList.Add(temp);
                }

                // The ID, ParentID and Order getters are passed as MethodInfo for TreeBulider to
                // read. The comparer casts Order values to string, so sorting is textual: "10"
                // sorts before "9".
                TreeBulider target = new TreeBulider(tempList.ToArray(),
                                                     typeof(PrintTempletGroup).GetProperty("ID").GetGetMethod(),
                                                     typeof(PrintTempletGroup).GetProperty("ParentID").GetGetMethod(),
                                                     typeof(PrintTempletGroup).GetProperty("Order").GetGetMethod(),
                                                     (object order1, object order2) =>
                                                     {
                                                         return string.Compare((string)order1, (string)order2);
                                                     });

                List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();
                foreach (var node in target.Root)
                {
                    // ToJson asks the lambda for each listed field name; any name other than the
                    // four maps to null.
                    data.Add((Dictionary<string, object>)node.ToJson(
                        (source, name) =>
                        {
                            if (name == "key")
                                return ((PrintTempletGroup)source).ID;
                            if (name == "title")
                                return ((PrintTempletGroup)source).Title;
                            // "default" carries CurGroup, the same field the update action sets
                            // from args["default"].
                            if (name == "default")
                                return ((PrintTempletGroup)source).CurGroup;
                            if (name == "des")
                                return ((PrintTempletGroup)source).Description;
                            return null;
                        },
                        "key",
                        "title",
                        "default",
                        "des"
                    ));
                }
                return data;
            }

            /// <summary>
            /// The task-select handler is registered before the postback check, so task changes are
            /// handled on postbacks as well. Loading the tree data and the initial dataset reload
            /// happen only on the first request.
            /// </summary>
            public override void OnLoad(System.Web.HttpContext context)
            {
                base.OnLoad(context);

                //当前选项变化消息
                this.Register<CaltaFen.ROL.UI.EntityTree.MSGTaskSelect>(this.ReloadDs);
                
                if (IsPostBack) return;
                Provider.Data = LoadData();
                ReloadDs();
            }

            /// <summary>
            /// Writes the TaskId as an int into the Tag of the pt_table_dataset provider and sends
            /// a Reload script so the client refetches rows. With TaskId "0" nothing changes and
            /// the Tag keeps its earlier value.
            /// </summary>
            void ReloadDs()
            {
                if (Provider.TaskId != "0")
                {
                    WebDataSet webdataset = (WebDataSet)this.Domain["pt_table_dataset"];
                    webdataset.Provider.Tag = Convert.ToInt32(Provider.TaskId);

                    //将通知脚本返回给前台
                    webdataset.Provider.EvalScript = new WebDataSet.Reload();
                }
            }

            /// <summary>
            /// MSGTaskSelect handler: does the same as the parameterless overload but takes the
            /// task from the message and has no "0" check.
            /// </summary>
            void ReloadDs(object sender, CaltaFen.ROL.UI.EntityTree.MSGTaskSelect msg)
            {
                WebDataSet WebDataSet = (WebDataSet)this.Domain["pt_table_dataset"];
                WebDataSet.Provider.Tag = Convert.ToInt32(msg.TaskId);
                WebDataSet.Provider.EvalScript = new WebDataSet.Reload();
            }

            /// <summary>
            /// Dispatches on ActionName and returns results through Provider setters such as
            /// Update, ActionResult and Flags. The checks are separate ifs on the same name, so at
            /// most one branch runs, and unknown names do nothing.
            /// </summary>
            public void Action()
            {
                if (Provider.ActionName == "update")
                {
                    // These placeholders keep the log text filled when the key is missing or the
                    // group is not found. The configuration log below is still written in those
                    // cases.
                    String groupName = "空";
                    Int32 InfoId = 0;
                    try
                    {
                        var args = Provider.ActionArgs;
                        if (args != null && args.ContainsKey("key"))
                        {
                            // (int) unboxes args["key"], so the value must arrive as a boxed int;
                            // any other type throws InvalidCastException, which the catch records
                            // as an error log.
                            var target = _runtime.QueryPrintTempletGroupById((int)args["key"]);
                            if (target != null)
                            {
                                // The old title is captured before it is overwritten, so the log
                                // names the group as it was before the edit.
                                groupName = target.Title;
                                InfoId = (Int32)args["key"];

                                target.Title = args["title"] as string;
                                target.Description = args["des"] as string;
                                target.CurGroup = (bool)args["default"];
                                _runtime.UpdatePrintTempletGroup(target);
                                // Echoes the received arguments back to the client as the update
                                // result.
                                Provider.Update = args;
                            }
                        }
                        //记录日志
                        Context.LogOutsideTransaction<LogInfo>(LogUtils.NewLogInfo(LogKind.Configuration, "修改打印方案", "用户(" + Nep.Context.GetLoginName(Context) + ")修改名称为" + groupName + "的方案[ID为:" + InfoId.ToString() + "]", Nep.Context.GetRolContext(Context).UserID, "打印方案管理"));
                    }
                    catch (Exception ex)
                    {
                        //记录日志
                        Context.LogOutsideTransaction<LogInfo>(LogUtils.NewLogInfo(LogKind.Error, "修改打印方案", "用户(" + Nep.Context.GetLoginName(Context) + ")修改名称为" + groupName + "的方案[ID为:" + InfoId.ToString() + "]出现异常，异常信息：" + ex.Message, Nep.Context.GetRolContext(Context).UserID, "打印方案管理"));
                    }
                }
                // Reparents a group by setting ParentID to args["pid"]. This branch has no
                // try/catch and writes no log, unlike update.
                if (Provider.ActionName == "move")
                {
                    var args = Provider.ActionArgs;
                    if (args != null && args.ContainsKey("key") && args.ContainsKey("pid"))
                    {
                        PrintTempletGroup target = _runtime.QueryPrintTempletGroupById((int)args["key"]);
                        if (target != null)
                        {
                            target.ParentID = (int)args["pid"];
                            _runtime.UpdatePrintTempletGroup(target);
                        }
                    }
                }
                // Creates an empty template for a form in the selected group and sets ActionResult
                // instead when the group already has one for that form or the form does not exist.
                // SelectedKey 0 means no selection and skips the action.
                if (Provider.ActionName == "addform")
                {
                    var args = Provider.ActionArgs;
                    if (args != null && args.ContainsKey("FormId") && Provider.SelectedKey != 0)
                    {
                        int FormId = (int)args["FormId"];
                        PrintTemplet target = _runtime.QueryPrintTempletByFormId(Provider.SelectedKey, FormId);
                        if (target == null)
                        {
                            FormDefine Fd = _formRuntime.QueryFormById(FormId);
                            if (Fd != null)
                            {
                                target = _runtime.CreatePrintTemplet();
                                target.FormId = Fd.ID;
                                target.Title = Fd.Title;
                                target.TempletGroupId = Provider.SelectedKey;
                                _runtime.InsertPrintTemplet(target);

                                // Adds the new row on the client through an Insert script, using
                                // the new template's ID as the row's Gid.
                                IWebDataSetProvider compositeProvider = Domain.GetProvider<IWebDataSetProvider>("pt_table_dataset");
                                if (compositeProvider != null)
                                    compositeProvider.EvalScript = new  WebDataSet.Insert(new TemplateItem() { Gid = target.ID.ToString(), Title = target.Title });
                            }
                            else
                            {
                                Provider.ActionResult = "没有找到表单。";
                            }
                        }
                        else
                        {
                            Provider.ActionResult = "表单已经存在打印模板。";
                        }
                    }
                }

                // Reached from the designer save script built in Table.Command with id (form ID),
                // template and optional labels. It updates the existing template for that form in
                // the tree's selected group, or inserts a new one.
                if (Provider.ActionName == "design")
                {
                    ITemplateGroupTreeProivder Tree = Domain.GetProvider<ITemplateGroupTreeProivder>("pt_tree");
                    if (Tree.SelectedKey != 0)
                    {
                        var args = Provider.ActionArgs;
                        if (args != null && args.ContainsKey("id") && args.ContainsKey("template"))
                        {
                            int FormId = (int)args["id"];
                            FormDefine Fd = _formRuntime.QueryFormById(FormId);
                            if (Fd != null)
                            {
                                //取出模板，取出则存储，未取出则新建
                                PrintTemplet target = _runtime.QueryPrintTempletByFormId(Tree.SelectedKey, (int)args["id"]);
                                if (target != null)
                                {
                                    target.PrintData = (string)args["template"];
                                    if (args.ContainsKey("labels"))
                                        target.PrintLabels = (string)args["labels"];

                                    // The title is refreshed from the form definition on every
                                    // save, so it follows the form's current title.
                                    target.Title = Fd.Title;
                                    _runtime.UpdatePrintTemplet(target);
                                }
                                else
                                {
                                    target = _runtime.CreatePrintTemplet();
                                    target.PrintData = (string)args["template"];
                                    if (args.ContainsKey("labels"))
                                        target.PrintLabels = (string)args["labels"];
                                    target.TempletGroupId = Tree.SelectedKey;
                                    target.FormId = FormId;
                                    target.Title = Fd.Title;
                                    // Under multi-stage deploy only newly inserted templates get
                                    // the local server code; the update path leaves ServerCode as
                                    // stored.
                                    if (MSDManagerFactory.GetDataManageInstance().AllowMultiStageDeploy)
                                    {
                                        target.ServerCode = MSDManagerFactory.GetDataManageInstance().LocalServer.Code.ToString();
                                    }
                                    _runtime.InsertPrintTemplet(target);
                                }
                                Provider.ActionResult = "保存成功";
                            }
                            else
                            {
                                Provider.ActionResult = "表单存在";
                            }
                        }
                    }
                }

                // Maps form ID (as a string) to template ID for every template in the selected
                // group. For example, templates {ID 12, FormId 5} and {ID 13, FormId 8} give
                // {"5":12,"8":13}. If two templates share a FormId, the later one wins.
                if (Provider.ActionName == "flags")
                {
                    ITemplateGroupTreeProivder Tree = Domain.GetProvider<ITemplateGroupTreeProivder>("pt_tree");
                    if (Tree.SelectedKey != 0)
                    {
                        List<PrintTemplet> target = _runtime.GetPrintTempletByGroup(Tree.SelectedKey);
                        Dictionary<string, object> flags = new Dictionary<string, object>();
                        foreach (PrintTemplet p in target)
                        {
                            flags[p.FormId.ToString()] = p.ID;
                        }
                        Provider.Flags = flags;
                    }
                }
            }
        }

        /// <summary>
        /// Toolbar for group management. Items are added on every load so their click handlers are
        /// bound on postbacks too, while Update() runs only on the first request.
        /// </summary>
        [Model]
        public class Toolbar : WebToolbar
        {
            readonly IPrintTempletRunTimeController _runtime =
                PrintTempletManagerFactory.NewInstance().GetRuntimeController();
            public override void OnLoad(System.Web.HttpContext context)
            {
                base.OnLoad(context);
                AddItem(new ToolItem()
                {
                    Name = "pt_append",
                    ImageCssClass = "Icon_Add",
                    Title = "添加方案",
                    Group = "group",
                    Target = "default"
                }, OnClick);

                // Registered with a null handler, so clicking it does not reach OnClick on the
                // server.
                AddItem(new ToolItem()
                {
                    Name = "pt_update",
                    ImageCssClass = "Icon_Edit",
                    Title = "修改方案",
                    Group = "group",
                    Target = "default"
                }, null);

                AddItem(new ToolItem()
                {
                    Name = "pt_delete",
                    ImageCssClass = "Icon_Delete",
                    Title = "删除方案",
                    Group = "group",
                    Target = "default",
                    ConfirmMessage = "确认要删除该方案吗？"
                }, OnClick);

                AddItem(new ToolItem()
                {
                    Name = "pt_deleteall",
                    ImageCssClass = "Icon_DeleteAll",
                    Title = "删除方案及子方案",
                    Group = "group",
                    Target = "default",
                    ConfirmMessage = "确认要删除当前方案及子方案吗？"
                }, OnClick);

                AddItem(new ToolItem()
                {
                    Name = "pt_close",
                    ImageCssClass = "Icon_Close",
                    Title = "关闭",
                    FloatRight = true,
                    Order = "19",
                    Group = "group",
                    Target = "default"

                }, OnClick);

                if (!IsPostBack)
                    Update();
            }

            /// <summary>
            /// Dispatches on the clicked item's name. The add and delete branches catch exceptions
            /// and write an error log in place of the configuration log.
            /// </summary>
            public void OnClick(string name)
            {
                if (name == "pt_append")
                {
                    try
                    {
                        var tree = Domain.GetProvider<ITemplateGroupTreeProivder>("pt_tree");
                        PrintTempletGroup target = _runtime.CreatePrintTempletGroup();
                        // The new group goes under the selected group; with nothing selected
                        // SelectedKey is 0, so it becomes a child of 0.
                        target.ParentID = tree.SelectedKey;
                        target.Title = "新建方案";
                        if (MSDManagerFactory.GetDataManageInstance().AllowMultiStageDeploy)
                        {
                            target.ServerCode = MSDManagerFactory.GetDataManageInstance().LocalServer.Code.ToString();
                        }
                        // Titles must be unique within a parent. Every new group starts with the
                        // same fixed title, so a second add under the same parent before renaming
                        // the first hits the alert branch.
                        var td = _runtime.QueryPrintTempletGroupByTitleInGroup(target.ParentID, target.Title);
                        if (td == null)
                        {
                            _runtime.InsertPrintTempletGroup(target);

                            // The client node gets key, pid and title, and edit=true opens it for
                            // renaming.
                            Dictionary<string, object> data = new Dictionary<string, object>();
                            data["key"] = target.ID;
                            data["pid"] = target.ParentID;
                            data["title"] = target.Title;
                            data["edit"] = true;
                            tree.Append = data;
                            //记录日志
                            Context.LogOutsideTransaction<LogInfo>(LogUtils.NewLogInfo(LogKind.Configuration, "新建打印方案", "用户(" + Nep.Context.GetRolContext(Context).UserName + ")新增名称为" + target.Title + "的方案[ID:为" + target.ID.ToString() + "]", Nep.Context.GetRolContext(Context).UserID, "打印方案管理"));
                        }
                        else
                        {
                            // Goes through AlertMesseage, whose setter script shows the text as a
                            // jAlert.
                            var TreeModel = Domain.GetProvider<ITemplateGroupTreeProivder>("pt_tree");
                            if (TreeModel != null)
                                TreeModel.AlertMesseage = "当前分组下已存在标题为【" + target.Title + "】的方案！";
                        }
                    }
                    catch (Exception ex)
                    {
                        //记录日志
                        Context.LogOutsideTransaction<LogInfo>(LogUtils.NewLogInfo(LogKind.Error, "新建打印方案", "用户(" + Nep.Context.GetRolContext(Context).UserName + ")新增打印方案出现异常，异常信息：" + ex.Message, Nep.Context.GetRolContext(Context).UserID, "打印方案管理"));
                    }
                }
                else if (name == "pt_delete")
                {
                    // Defaults used in the log text when nothing is selected or the lookup fails.
                    int id = 0;
                    String sid = "空";
                    try
                    {
                        var tree = Domain.GetProvider<ITemplateGroupTreeProivder>("pt_tree");
                        if (tree.SelectedKey != 0)
                        {
                            id = tree.SelectedKey;
                            // The title is read before deletion so the log can still name the
                            // group.
                            sid = _runtime.QueryPrintTempletGroupById(tree.SelectedKey).Title;
                            _runtime.DelPrintTempletGroup(tree.SelectedKey);

                            // Setting Delete to the key tells the client which node to remove.
                            tree.Delete = tree.SelectedKey.ToString();
                        }
                        //记录日志
                        Context.LogOutsideTransaction<LogInfo>(LogUtils.NewLogInfo(LogKind.Configuration, "删除打印方案", "用户(" + Nep.Context.GetRolContext(Context).UserName + ")删除名称为" + sid + "的打印方案[ID为:" + id.ToString() + "]", Nep.Context.GetRolContext(Context).UserID, "打印方案管理"));
                    }
                    catch (Exception ex)
                    {
                        //记录日志
                        Context.LogOutsideTransaction<LogInfo>(LogUtils.NewLogInfo(LogKind.Error, "删除打印方案", "用户(" + Nep.Context.GetRolContext(Context).UserName + ")删除名称为" + sid + "的打印方案[ID为:" + id.ToString() + "]出现异常，异常信息：" + ex.Message, Nep.Context.GetRolContext(Context).UserID, "打印方案管理"));
                    }
                }
                else if (name == "pt_deleteall")
                {
                    int id = 0;
                    String sid = "空";
                    try
                    {
                        var tree = Domain.GetProvider<ITemplateGroupTreeProivder>("pt_tree");
                        if (tree.SelectedKey != 0)
                        {
                            id = tree.SelectedKey;
                            sid = _runtime.QueryPrintTempletGroupById(tree.SelectedKey).Title;
                            // Deletes the group itself, then the groups whose parent is that key,
                            // and reports the key through DeleteAll.
                            _runtime.DelPrintTempletGroup(tree.SelectedKey);
                            _runtime.DelChildPrintTempletGroup(tree.SelectedKey);

                            tree.DeleteAll = tree.SelectedKey.ToString();
                        }
                        //记录日志
                        Context.LogOutsideTransaction<LogInfo>(LogUtils.NewLogInfo(LogKind.Configuration, "删除打印方案", "用户(" + Nep.Context.GetRolContext(Context).UserName + ")删除名称为" + sid + "打印方案及子方案[ID为:" + id.ToString() + "]", Nep.Context.GetRolContext(Context).UserID, "打印方案管理"));
                    }
                    catch (Exception ex)
                    {
                        //记录日志
                        Context.LogOutsideTransaction<LogInfo>(LogUtils.NewLogInfo(LogKind.Error, "删除打印方案", "用户(" + Nep.Context.GetRolContext(Context).UserName + ")删除名称为" + sid + "打印方案及子方案[ID为:" + id.ToString() + "]出现异常，异常信息：" + ex.Message, Nep.Context.GetRolContext(Context).UserID, "打印方案管理"));
                    }
                }
                else if (name == "pt_test")
                {
                    // Sends an Update script that retitles the first template of the selected
                    // group to "test". Nothing is sent when the group has no templates.
                    var tree = Domain.GetProvider<ITemplateGroupTreeProivder>("pt_tree");
                    List<PrintTemplet> target = _runtime.GetPrintTempletByGroup(tree.SelectedKey);
                    if (target.Count > 0)
                    {
                        var compositeProvider = Domain.GetProvider<IWebDataSetProvider>("pt_table_dataset");

                        compositeProvider.EvalScript =
                            new WebDataSet.Update((WebDataSet.Query)new string[] { target[0].ID.ToString() }, (DataItem)new TemplateItem() { Gid = target[0].ID.ToString(), Title = "test" });
                    }
                }
                else if (name == "pt_close")
                {
                    // Closes the helper windows, then under single sign-on (sso=1) goes to the URL
                    // after "returnurl=" (10 characters skipped) when it is a path on this site,
                    // closes the tab when it is empty or elsewhere, or uses the configured default page.
                    Domain.AfterScript += "$.ui.window.close('TaskSelector');$.ui.window.close('PrintSchemeManager');" +
                    "var CurrentUrl=window.location.href;" +
                    "if(CurrentUrl.toLowerCase().indexOf('sso=1')!=-1){" +
                    "if(CurrentUrl.toLowerCase().indexOf('returnurl=')!=-1){" +
                    "var jumpUrl=CurrentUrl.substring(CurrentUrl.toLowerCase().indexOf('returnurl=')+10);"+
                    "if(jumpUrl!=''&&((jumpUrl.charAt(0)=='/'&&jumpUrl.charAt(1)!='/'&&jumpUrl.charAt(1)!='\\\\')||jumpUrl.indexOf(window.location.protocol+'//'+window.location.host+'/')==0)){"+
                    "window.location.href=jumpUrl;" +
                    "}else{"+
                    "window.open('','_self','');"+
                    "window.close();"+
                    "}}else{"+
                    global::Portal.API.Config.SSOGetDefultPageUrl() +
                    "}"+
                    "}else{"+
                    global::Portal.API.Config.GetDefultPageUrl() +
                    "}";
                }
            }
        }

        /// <summary>
        /// Handles the forms table's commands. "design" opens the printer designer for a form, and
        /// "delete" clears that form's template in the selected group and refreshes the flags.
        /// </summary>
        [Model]
        public class Table : WebTable
        {
            readonly IPrintTempletRunTimeController _runtime =
                PrintTempletManagerFactory.NewInstance().GetRuntimeController();
            readonly IRunTimeViewController _formRuntime = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            public override void Command()
            {
                base.Command();
                if (Provider.CommandName == "design" && Provider.CommandArgs != null)
                {
                    ITemplateGroupTreeProivder Tree = Domain.GetProvider<ITemplateGroupTreeProivder>("pt_tree");
                    if (Tree.SelectedKey != 0)
                    {
                        // CommandArgs carries the form ID as text, and int.Parse throws on
                        // non-numeric input.
                        int FormId = int.Parse(Provider.CommandArgs);
                        PrintTemplet target = _runtime.QueryPrintTempletByFormId(Tree.SelectedKey, FormId);
                        IPrinter Printer = Domain.FindModel<IPrinter>();
                        if (Printer != null)
                        {
                            // A saved PrintData is preferred. Otherwise the form's grid bytes are
                            // loaded as the starting layout, and when neither exists no Load is
                            // sent before Design.
                            if (target != null && !string.IsNullOrEmpty(target.PrintData))
                            {
                                Printer.Action(new PrintAction.Load("", target.PrintData));
                            }
                            else
                            {
                                FormDefine Fd = _formRuntime.QueryFormById(FormId);
                                if (Fd != null && Fd.BinaryData != null)
                                {
                                    GridData gridData = (GridData.bytesToGrid(Fd.BinaryData));
                                    Printer.Action(new PrintAction.Load(gridData, ""));
                                }
                            }
                            // The script runs on the client after the designer closes. When result
                            // is truthy it reloads the saved string, then posts id, labels and
                            // template to the tree's "design" action and shows any message it
                            // returns. FormId is embedded as a number literal.
                            Printer.Action(new PrintAction.Design("if(result){ printer.Load('',printer.SaveToStr()); var args={id:" + FormId + "}; args['labels']=printer.LabelsToXML();args['template']=printer.SaveToStr();  $.m('pt_tree').action('design',args,function(name,args,r){if(r)jAlert(r);});}"));
                        }
                    }
                    else
                        this.Domain.AfterScript = "jAlert('请选择打印方案','提示');";
                }

                if (Provider.CommandName == "delete" && Provider.CommandArgs != null)
                {
                    ITemplateGroupTreeProivder Tree = Domain.GetProvider<ITemplateGroupTreeProivder>("pt_tree");
                    if (Tree.SelectedKey != 0)
                    {
                        // After deletion the form-to-template flags are rebuilt the same way as
                        // the tree's "flags" action, so the client can update its marks.
                        _runtime.DelPrintTempletByFormId(Tree.SelectedKey, int.Parse(Provider.CommandArgs));
                        List<PrintTemplet> target = _runtime.GetPrintTempletByGroup(Tree.SelectedKey);
                        Dictionary<string, object> flags = new Dictionary<string, object>();
                        foreach (PrintTemplet p in target)
                        {
                            flags[p.FormId.ToString()] = p.ID;
                        }
                        Tree.Flags = flags;
                        this.Domain.AfterScript = "jAlert('清除成功','提示');";
                    }
                    else
                    {
                        // With no group selected the client gets empty flags plus an alert.
                        Tree.Flags = new Dictionary<string, object>();
                        
                        this.Domain.AfterScript = "jAlert('请选择打印方案','提示');";
                    }
                }
            }
        }

        /// <summary>
        /// Table row type: Gid, inherited from WebTableItem, holds an ID, and Title is the
        /// displayed column.
        /// </summary>
        public class TemplateItem : WebTableItem
        {
            #region Columns

            public string Title { get; set; }

            #endregion
        }

        /// <summary>
        /// Feeds the forms table for the task whose id is in Tag. When Tag is null nothing is
        /// yielded, and only Main and Module forms become rows, keyed by form ID.
        /// </summary>
        [Model]
        public class TableDataSet : CaltaFen.ROL.UI.Controls.Data.WebPageDataSet
        {
            readonly IPrintTempletRunTimeController _runtime =
                PrintTempletManagerFactory.NewInstance().GetRuntimeController();
            readonly IRunTimeViewController _runTimeViewControl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            public override IEnumerable<ResultData> GetScriptObjects()
            {
                if (Provider.Tag != null)
                {
                    // Tag must hold a boxed int, as both ReloadDs overloads store it. Because this
                    // is an iterator, the query runs only when the rows are enumerated.
                    int tid = (int)Provider.Tag;
                    var fds = _runTimeViewControl.QueryAllFormDefinesByTask(tid);

                    foreach (var fd in fds)
                    {
                        if (fd.FormType == FormType.Main || fd.FormType == FormType.Module)
                            yield return new TemplateItem() { Gid = fd.ID.ToString(), Title = fd.Title };
                    }
                }
            }
        }

        /// <summary>
        /// Contract between the tree model and its client, implemented by
        /// TemplateGroupTreeProivder. Server code reads the get-only members and assigns the
        /// set-only ones.
        /// </summary>
        [ModelProvider(typeof(TemplateGroupTreeProivder))]
        public interface ITemplateGroupTreeProivder
        {
            /// <summary>
            /// The value is read by client script from the model's options, not from the page's
            /// TaskId field.
            /// </summary>
            [ModelScriptGetter("return this.options['TaskId']")]
            string TaskId { get; }

            Dictionary<string, object> ActionArgs { get; }

            string ActionName { get; }

            object ActionResult { set; }

            List<Dictionary<string, object>> Data { set; }

            int SelectedKey { get; }

            Dictionary<string, object> Append { set; }

            Dictionary<string, object> Update { set; }

            string Delete { set; }

            string DeleteAll { set; }

            object Flags { set; }

            /// <summary>
            /// The setter script alerts only for a truthy value, so assigning null or an empty
            /// string shows nothing.
            /// </summary>
            [ModelScriptSetter("if(value){jAlert(value,'提示',null);}")]
            string AlertMesseage { set; }
        }
    }
}
