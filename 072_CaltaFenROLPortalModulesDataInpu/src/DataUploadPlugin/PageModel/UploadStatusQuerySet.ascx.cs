/*
 * Drives an upload-status filter dialog: on first load the page copies query-string values into
 * the form's options, and the form model reads them back through the client-side getters on
 * IUploadStatusQueryProvider. Commands from the form open modal pickers for entities or forms. The
 * picker results come back as messages that the two list models catch, each filtering by the
 * operate name or caller title that Command put into the picker request. On confirmation the
 * chosen entity keys and form ids are sent on as a filter message and the window is told to close.
 */
namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.PageModel
{
    using System;
    using CaltaFen.ROL.DataAccess;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.UI.Common.FormSelect;
    using CaltaFen.ROL.UI.Controls;
    using CaltaFen.ROL.UI.Controls.Actions;
    using CaltaFen.ROL.UI.Controls.View;
    using CaltaFen.ROL.UI.EntityTree;
    using CaltaFen.ROL.UI.Model;
    using CaltaFen.ROL.UI.Model.Common;
    using TaskDefine = CaltaFen.ROL.Definitions.TaskDefine;

    [UsingModels(typeof(UploadStatusQueryModel), typeof(SelectedEntityListModel), typeof(SelectedFormsListModel))]
    public class UploadStatusQuerySet : ModelUserControl
    {
        protected WebFormControl UploadStatusQuery;

        protected WebListControl SelectedEntity;

        protected WebListControl SelectedForms;

        public UploadStatusQuerySet()
        {
        }

        protected string OptionTitle { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Options are seeded only on the first request; postbacks keep what the controls
            // already hold.
            if (IsPostBack)
            {
                return;
            }

            var domains = string.Empty;
            // All three controls get the same domain, from the Domains query value or
            // DataUploadDomain when absent, which is what lets the list models fetch the form's
            // provider by name through Domain.
            domains = this.Request.QueryString["Domains"] ?? "DataUploadDomain";
            this.UploadStatusQuery.Domains = domains;
            this.SelectedEntity.Domains = domains;
            this.SelectedForms.Domains = domains;
            // Each missing query value falls back to a default that later code checks, e.g.
            // AreaCode "default" is turned into an empty DataArea in Command. These options are
            // exactly what the TaskId, AreaCode and Period script getters return.
            UploadStatusQuery.Options.Add("TaskId", this.Request.QueryString["TaskId"] ?? "0");
            UploadStatusQuery.Options.Add("AreaCode", this.Request.QueryString["AreaCode"] ?? "default");
            UploadStatusQuery.Options.Add("Period", this.Request.QueryString["Period"] ?? "0");
            UploadStatusQuery.Options.Add("IsTask", this.Request.QueryString["IsTask"] ?? "false");
        }

        public class UploadStatusQueryProvider : WebFromProvider, IUploadStatusQueryProvider
        {
            public int TaskId { get; set; }

            public string AreaCode { get; set; }

            public string Period { get; set; }

            public string[] Entitys { get; set; }

            public int[] Forms { get; set; }

            public string CloseWindow { get; set; }
        }

        [ModelAttribute]
        public class UploadStatusQueryModel : WebForm<IUploadStatusQueryProvider>
        {
            public UploadStatusQueryModel(string name, Model.ScopeCode scope)
                : base(name, scope)
            {
            }

            public override void OnLoad(System.Web.HttpContext context)
            {
            }

            /// <summary>
            /// Scans MasterEntitiesID in order and returns the entity view of the first master
            /// entity whose table is not a period entity; gives 0 when the list is empty or every
            /// entry is period-based.
            /// </summary>
            private int GetEntityViewId()
            {
                var runtimeTask = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                var da = DefaultDataAccessProvider.NewSimpleAccess(this.Context);
                var taskDefine = runtimeTask.QueryTaskDefine(this.Provider.TaskId);
                for (int i = 0, count = taskDefine.MasterEntitiesID.Length; i < count; i++)
                {
                    var entityView = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(taskDefine.MasterEntitiesID[i]);
                    if (!da.IsPeriodEntity(entityView.TableID))
                    {
                        return entityView.ID;
                    }
                }

                return 0;
            }

            /// <summary>
            /// Dispatches on CommandName; the three names are exclusive, and an unknown name does
            /// nothing.
            /// </summary>
            public override void Command()
            {
                var uploadStatusUrl = @"";
                if (this.Provider.CommandName == "EntitySelect")
                {
                    // The picker lists entities as they stood at the end date of the selected task
                    // period, passed on in binary DateTime form.
                    var queryDate = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(this.Provider.TaskId, this.Provider.Period).EndDate;
                    var entitySelect = SelectEntitysUrl.CreateInstanceForEntityView(this.GetEntityViewId(), this.Provider.TaskId);
                    entitySelect.Domains = "['" + this.Domain.Id + "']";
                    entitySelect.QueryVersionDate = queryDate.ToBinary();
                    // OnEntityChoose in SelectedEntityListModel ignores any MSGSelectEntitys whose
                    // OperateName differs from this value, so the two literals must stay equal.
                    entitySelect.OperateName = "UploadStatusEntity";
                    // The Page_Load default "default" means no data area and is sent as an empty
                    // string; any other code passes through unchanged.
                    entitySelect.DataArea = this.Provider.AreaCode == "default" ? "" : this.Provider.AreaCode;
                    uploadStatusUrl = entitySelect.GetSelectEntitysUrl();
                    var @object = new WebWindowDefine
                    {
                        Url = uploadStatusUrl,
                        Width = 700,
                        Height = 500,
                        Title = "选择单位",
                        Name = "DaSelectEntitys",
                        Modal = true
                    };
                    this.SendMessage(new MSGWindowOpen(@object));
                }

                if (this.Provider.CommandName == "FormSelect")
                {
                    // The current selection from CommandArgs is kept in domain state under
                    // InitFormIds, as an empty string when null.
                    this.Domain.UserState["InitFormIds"] = this.Provider.CommandArgs ?? string.Empty;
                    // CallModuleTitle RejectTaskComment is the tag OnGetFormChooseResult in
                    // SelectedFormsListModel checks, so the literal must match there.
                    uploadStatusUrl = string.Format(
                        "~/Modules/DataInput/PastDataQuery/FormContainer.ascx?TaskId={0}&Domain={1}&IsGetFormsByOut={2}&CallModuleTitle={3}&GetResultType={4}",
                        this.Provider.TaskId,
                        this.Domain.Id,
                        1,
                        "RejectTaskComment",
                        1);
                    var define = new WebWindowDefine("表单选择", this.ResolveControlUrl(uploadStatusUrl), true)
                        {
                            Width = 720, 
                            Height = 490, 
                            Buttons = "close"
                        };
                    this.SendMessage(new MSGWindowOpen(define));
                }

                if (this.Provider.CommandName == "ConditionSend")
                {
                    // Entitys and Forms are read through their script getters, i.e. the items
                    // currently selected in the page's lists.
                    var fielterArgs = new UploadStatusFielterMsg();
                    fielterArgs.Entitys = this.Provider.Entitys;
                    fielterArgs.Forms = this.Provider.Forms;
                    this.SendMessage(fielterArgs);

                    //执行完命令赋值关闭窗口标识
                    this.Provider.CloseWindow = "close";
                }
            }
        }

        [ModelAttribute]
        public class SelectedEntityListModel : WebList
        {
            public SelectedEntityListModel(string name, Model.ScopeCode scopeCode)
                : base(name, scopeCode)
            {
            }

            /// <summary>
            /// Period and task are read from the UploadStatusQuery form's provider in the same
            /// domain each time, so they follow that form's current options.
            /// </summary>
            public string CurrentPeriod
            {
                get
                {
                    return this.Domain.GetProvider<IUploadStatusQueryProvider>("UploadStatusQuery").Period;
                }
            }

            public int CurrentTask
            {
                get
                {
                    return this.Domain.GetProvider<IUploadStatusQueryProvider>("UploadStatusQuery").TaskId;
                }
            }

            public override void OnLoad(System.Web.HttpContext context)
            {
                this.Register<MSGSelectEntitys>(this.OnEntityChoose);
            }

            /// <summary>
            /// Rebuilds the list from a picker reply: each selected key is looked up in the entity
            /// table queried at the task period's end date and added with its title and type E.
            /// Keys with no row at that date are dropped, and the list is replaced rather than
            /// appended to.
            /// </summary>
            protected virtual void OnEntityChoose(object sender, MSGSelectEntitys msg)
            {
                if (msg.OperateName != "UploadStatusEntity")
                {
                    return;
                }

                var items = new System.Collections.Generic.List<WebListItem>();
                var defEntityView = EntityUtil.GetEntityViewDefine(msg.EntityViewId);
                var queryTime = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(this.CurrentTask, this.CurrentPeriod).EndDate;
                var entityQuery = EntityUtil.NewEntityQuery(this.Context, defEntityView, queryTime);
                using (var entityTable = entityQuery.ExecuteReader(this.Context))
                {
                    foreach (var entityKey in msg.SelectedEntityKeyDatas)
                    {
                        var dataRow = entityTable.FindByEntityKey(entityKey);
                        if (dataRow != null)
                        {
                            items.Add(new WebListItem(entityKey, dataRow.Title, "E"));
                        }
                    }
                }

                this.Provider.Items = items.ToArray();
            }
        }

        [ModelAttribute]
        public class SelectedFormsListModel : WebList
        {
            public SelectedFormsListModel(string name, Model.ScopeCode scopeCode)
                : base(name, scopeCode)
            {
            }

            public override void OnLoad(System.Web.HttpContext context)
            {
                this.Register<MsgFormChooseResult>(this.OnGetFormChooseResult);
            }

            /// <summary>
            /// Replaces the list with one item per chosen form id, typed F and titled from the form
            /// definition; only replies tagged RejectTaskComment are used. A non-numeric id makes
            /// int.Parse throw.
            /// </summary>
            private void OnGetFormChooseResult(object sender, MsgFormChooseResult msg)
            {
                if (msg.CallFormChooseModule != "RejectTaskComment")
                {
                    return;
                }

                var items = new System.Collections.Generic.List<WebListItem>();
                foreach (var formId in msg.FormIds)
                {
                    var runtimeTask = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                    var formDefine = runtimeTask.QueryFormById(int.Parse(formId));
                    items.Add(new WebListItem(formDefine.ID.ToString(), formDefine.Title, "F"));
                }

                this.Provider.Items = items.ToArray();
            }
        }

        /// <summary>
        /// Each getter is evaluated in the browser: TaskId, AreaCode and Period come from the
        /// options seeded in Page_Load, Entitys and Forms from onGetSelectedItem with the e and f
        /// keys.
        /// </summary>
        [ModelProvider(typeof(UploadStatusQueryProvider))]
        public interface IUploadStatusQueryProvider: IWebFormProvider
        {
            [ModelScriptGetter("return this.options['TaskId'];")]
            int TaskId { get; set; }

            [ModelScriptGetter("return this.options['AreaCode'];")]
            string AreaCode { get; }

            [ModelScriptGetter("return this.options['Period'];")]
            string Period { get; }

            [ModelScriptGetter("return this.onGetSelectedItem('e');")]
            string[] Entitys { get; }

            [ModelScriptGetter("return this.onGetSelectedItem('f');")]
            int[] Forms { get; }

            [ModelScriptSetter("if(value){this.onCloseWindow(value);}")]
            string CloseWindow { get; set; }
        }
    }
}
