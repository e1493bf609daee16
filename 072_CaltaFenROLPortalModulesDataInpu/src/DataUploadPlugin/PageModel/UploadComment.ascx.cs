/*
 * Renders a comment form and a list of chosen forms for rejecting a task. On the first request,
 * Page_Load reads the query string and gives both controls the same domain and initial options. A
 * FormSelecte command on the form model saves its argument in the domain's user state and opens a
 * form-chooser window. The list model listens for the chooser's result message and replaces its
 * items with the chosen forms. RejectFormDataSet answers the chooser's queries for forms and
 * groups, leaving out groups that hold no forms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.QueryPanel;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Common.FormSelect;
using CaltaFen.ROL;
namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.PageModel
{
    /// <summary>
    /// Names the two nested model classes this control uses: the comment form and the list of
    /// chosen forms.
    /// </summary>
    [UsingModelsAttribute(typeof(UploadCommentSetModel), typeof(RejectFormsListModel))]
    public class UploadComment : ModelUserControl
    {
        #region Sources
        /// <summary>
        /// 是否是任务
        /// </summary>
        protected bool IsTask = false;

        protected string BaseJsUrl = "";
        protected string Comment = "";
        /// <summary>
        /// Height of the content area: "150" by default, raised to "365" in Page_Load when IsTask
        /// is true.
        /// </summary>
        protected string divHeight = "150";
        public string Reject = StaticName.Return;
        /// <summary>
        /// 填报说明
        /// </summary>
        protected WebFormControl UploadCommentSet;
        /// <summary>
        /// 已选任务
        /// </summary>
        protected WebListControl SelectedTaskList; 
        #endregion

        #region 事件
        protected void Page_Load(object sender, EventArgs e)
        {
            // Setup runs only on the first request; postbacks return without reading the query
            // string again.
            if (IsPostBack)
            {
                return;
            }

            BaseJsUrl = ResolveUrl(@"~/Modules/DataInput/DataInput/Plugins/FmlPlugin/DataUploadPlugin/UploadPlugin/PageModel/");

            string domains = string.Empty;

            #region Models初始化属性
            //模块共享空间（Domain）[如果值为空则使用默认值，且Model可以自行设置需要检索的域]
            domains = Request.QueryString["Domains"] ?? "DataUploadDomain";
            // Both controls get the same domain value, which is DataUploadDomain when the query
            // string has no Domains.
            UploadCommentSet.Domains = domains;
            SelectedTaskList.Domains = domains;

            string isTask = Request.QueryString["IsTask"] ?? "";
            Comment = Request.QueryString["Comment"] ?? "";

            // TaskId falls back to "0" when absent; it and IsTask are handed to the form model as
            // string options.
            UploadCommentSet.Options.Add("TaskId", Request.QueryString["TaskId"] ?? "0");
            UploadCommentSet.Options.Add("IsTask", isTask);
            // Convert.ToBoolean accepts only "true" or "false" (any case) and throws on other
            // text, so IsTask=yes fails here; IsTask=True gives "365", and an empty or missing
            // IsTask keeps "150".
            if (!string.IsNullOrEmpty(isTask) && Convert.ToBoolean(isTask))
            {
                divHeight = "365";
            }
            #endregion
        }
        #endregion

        #region providers
        /// <summary>
        /// Concrete provider behind IUploadCommentSetProvider; TaskId is a plain auto-property.
        /// </summary>
        public class UploadCommentSetProvider : WebFromProvider, IUploadCommentSetProvider
        {
            public int TaskId
            {
                get;
                set;
            }
        }
        #endregion

        /// <summary>
        /// 用来填报说明的Model
        /// </summary>
        [Model]
        public class UploadCommentSetModel : WebForm<IUploadCommentSetProvider>
        {
            public UploadCommentSetModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }

            public override void OnLoad(HttpContext context)
            {

            }

            #region commands

            /// <summary>
            /// Only the FormSelecte command is handled; any other command name does nothing.
            /// </summary>
            public override void Command()
            {
                if (Provider.CommandName == "FormSelecte")
                {
                    // A null argument is stored as an empty string, so InitFormIds is always set
                    // before the window opens.
                    Domain.UserState["InitFormIds"] = Provider.CommandArgs ?? string.Empty;
                    var url = @"~/Modules/DataInput/PastDataQuery/FormContainer.ascx?TaskId={0}&Domain={1}&IsGetFormsByOut={2}&CallModuleTitle={3}&GetResultType={4}";

                    // For TaskId 5 the URL reads TaskId=5&Domain=<domain
                    // id>&IsGetFormsByOut=1&CallModuleTitle=RejectTaskComment&GetResultType=1; the
                    // window is 720 by 490 with only a close button.
                    var window = new WebWindowDefine("表单选择", ResolveControlUrl(string.Format(url, Provider.TaskId, Domain.Id, 1,
                        "RejectTaskComment", 1)), true);
                    window.Width = 720;
                    window.Height = 490;
                    window.Buttons = "close";
                    SendMessage(new MSGWindowOpen(window));
                }
            }
            #endregion
        }

        /// <summary>
        /// 已选择条件列表
        /// </summary>
        [Model]
        public class RejectFormsListModel : WebList
        {
            public RejectFormsListModel(String name, ScopeCode scopeCode)
                : base(name, scopeCode)
            {
            }

            public override void OnLoad(System.Web.HttpContext context)
            {
                // The handler is registered in OnLoad, so results that arrive before the model
                // loads are not seen.
                base.Register<MsgFormChooseResult>(OnGetFormChooseResult);
            }

            private void OnGetFormChooseResult(object sender, MsgFormChooseResult msg)
            {
                // Drops results from other callers; the expected value matches the CallModuleTitle
                // sent in the chooser URL above.
                if (msg.CallFormChooseModule != "RejectTaskComment")
                {
                    return;
                }
                List<WebListItem> webFormItems = new List<WebListItem>();
                // Each id goes through int.Parse, so a non-numeric id throws; a new runtime view
                // controller is made for every id.
                foreach (var item in msg.FormIds)
                {
                    IRunTimeViewController runtimeView = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                    FormDefine formDefine = runtimeView.QueryFormById(int.Parse(item));
                    webFormItems.Add(new WebListItem(formDefine.ID.ToString(), formDefine.Title, "F"));
                }
                // The new array replaces all earlier items rather than adding to them.
                Provider.Items = webFormItems.ToArray();
            }
        }

        #region public form data helper interface

        /// <summary>
        /// Serves form and group data to the form chooser for the task in FormChooseParam.
        /// </summary>
        public class RejectFormDataSet : IFormChoose
        {
            #region IFormChoose 成员

            /// <summary>
            /// 获取选中任务中所有表单 ObservableDefinesCollection
            /// </summary>
            public IList<FormDefine> GetAllFormDefines()
            {
                // Each use of viewController builds a new controller from
                // FormChooseParam.RolContext.
                IList<FormDefine> result = viewController.GetAllFormByTask(FormChooseParam.TaskId);

                return result;
            }

            /// <summary>
            /// 获取选中任务中，指定分组下所有表单
            /// </summary>
            /// <param name="groupId"></param>
            public IList<FormDefine> GetFormDefinesByGroup(int groupId)
            {
                IList<FormDefine> result = viewController.GetAllFormsInGroup(groupId);
                return result;
            }

            /// <summary>
            /// 获取选中任务中 指定分组下 ChildrenGroups
            /// </summary>
            /// <param name="groupId"></param>
            public IList<FormGroup> GetFormGroupByGroup(int groupId)
            {
                IList<FormGroup> childGroups = viewController.GetChildFormGroups(groupId);

                // A null or empty child list gives a new empty list, so callers never get null.
                if (childGroups == null || childGroups.Count == 0)
                {
                    return new List<FormGroup>(0);
                }
                else
                {
                    List<FormGroup> results = new List<FormGroup>(childGroups.Count);

                    foreach (var item in childGroups)
                    {
                        // A group is kept only if GetAllFormsInGroup returns at least one form;
                        // with child groups A (3 forms) and B (0 forms) the result is [A].
                        IList<FormDefine> tempResult = this.GetFormDefinesByGroup(item.ID);

                        if (tempResult == null || tempResult.Count == 0)
                        {
                            continue;
                        }
                        else
                        {
                            results.Add(item);
                        }
                    }

                    return results;
                }
            }

            /// <summary>
            /// 构造函数所需的参数
            /// </summary>
            public IFormChooseParam FormChooseParam
            {
                get;
                set;
            }

            /// <summary>
            /// 读取被参与任务的组，供左侧树状控件编译使用
            /// </summary>
            public FormGroup GetFormTaskGroup()
            {
                // Only this method sets Authority to DataInput; controllers from viewController
                // keep whatever Authority they start with.
                IRunTimeViewCtlWithAuthority viewCtrl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(FormChooseParam.RolContext);
                viewCtrl.Authority = AuthorityOptions.DataInput;

                return viewCtrl.GetFormGroupByTask(FormChooseParam.TaskId);
            }

            /// <summary>
            /// 获取选中任务中所有的 父 分组列表
            /// </summary>
            /// <param name="taskId"></param>
            public IList<FormGroup> GetAllRootFormGroupInTask(int taskId)
            {
                // Uses the taskId argument, not FormChooseParam.TaskId, then applies the same
                // keep-if-it-has-forms filter as GetFormGroupByGroup.
                IList<FormGroup> childGroups = viewController.GetAllRootFormGroupsByTask(taskId);
                if (childGroups == null || childGroups.Count == 0)
                {
                    return new List<FormGroup>(0);
                }
                else
                {
                    List<FormGroup> results = new List<FormGroup>(childGroups.Count);

                    foreach (var item in childGroups)
                    {
                        IList<FormDefine> tempResult = this.GetFormDefinesByGroup(item.ID);

                        if (tempResult == null || tempResult.Count == 0)
                        {
                            continue;
                        }
                        else
                        {
                            results.Add(item);
                        }
                    }

                    return results;
                }
            }

            /// <summary>
            /// FormChooseParam must be set before any query method is called, because every access
            /// reads its RolContext.
            /// </summary>
            private IRunTimeViewCtlWithAuthority viewController
            {
                get
                {
                    return DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(FormChooseParam.RolContext);
                }
            }

            private int TaskId
            {
                get
                {
                    return FormChooseParam.TaskId;
                }
            }

            #endregion
        }
        #endregion
        /// <summary>
        /// 提供给Model层的Provider
        /// </summary>
        [ModelProvider(typeof(UploadCommentSetProvider))]
        public interface IUploadCommentSetProvider : IWebFormProvider
        {
            /// <summary>
            /// Task id read by UploadCommentSetModel when it builds the chooser URL.
            /// </summary>
            int TaskId { get; set; }
        }
    }
}
