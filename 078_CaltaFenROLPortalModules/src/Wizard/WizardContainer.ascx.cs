/*
 * Hosts a form-selection window used by the wizard and routes the user's choice one of several
 * ways. On first load Page_Load copies domain, task id, result type, pick type and caller settings
 * from the query string. The model then stores the domain id and task id in the domain's UserState
 * and asks the client to load the forms. On confirmation, a set PickType opens either an options
 * window (H) or the extraction progress window. With no PickType, the selected form ids are sent
 * as MsgFormChooseResult or stored in UserState, depending on GetResultType. Replies from the
 * options windows arrive as MsgOption or MsgFinanceOption and are forwarded as wizard return
 * messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Common.FormSelect;
using CaltaFen.ROL.BasicBizServices;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.DataAccess.Impl;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Portal.Modules.PastDataQuery;

namespace CaltaFen.ROL.Portal.Modules.Wizard
{
    [UsingModels(typeof(FormContainerModel))]
    public class FormContainer : ModelUserControl
    {
        /// <summary>
        /// Values for GetResultType: 1 sends the result as a message and 2 stores it in domain
        /// UserState; the GetResultType query key picks one and defaults to 1.
        /// </summary>
        public const string GetResultTypeByMsg = "1";
        public const string GetResultTypeByDomainUserData = "2";
        public const string GetResultTypeUrlKey = "GetResultType";

        protected WebFormControl ContainerWindow1;

        public string Domain { get; set; }

        public string BaseUrl { get; set; }
        public string BaseCheckCalUrl { get; set; }
        public string TaskId { get; set; }
        public string PickType { get; set; }
        public string GetResultType { get; set; }

        public string IsGetFormsByOut { get; set; }

        public string CallModuleTitle { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (Request.QueryString["Domain"] != null)
                {
                    // Set only when the Domain parameter is present; the ?? turns a null decode
                    // result into an empty string.
                    ContainerWindow1.Domains = Server.UrlDecode(Request.QueryString["Domain"]) ?? "";
                }

                if (Request.QueryString["TaskId"] != null)
                {
                    this.TaskId = Server.UrlDecode(Request.QueryString["TaskId"]) ?? "";
                }
                
                GetResultType = Request.QueryString[GetResultTypeUrlKey] ?? GetResultTypeByMsg;
                PickType = Request.QueryString["PickType"] ?? "";



                BaseUrl = this.ResolveUrl("~/Modules/DataInput/PastDataQuery/");
                BaseCheckCalUrl = this.ResolveUrl("~/Modules/Formula/DataCheck/js/");

                IsGetFormsByOut = Request.QueryString["IsGetFormsByOut"] ?? "";

                CallModuleTitle = Request.QueryString["CallModuleTitle"] ?? "";
            }
        }
    }
    public class FormContainerProvider : WebFromProvider, IFormContainerProvider
    {
        public string TaskId
        {
            get;
            set;
        }

        public string AlertMsg
        {
            get;
            set;
        }

        public string CloseWindow
        {
            get;
            set;
        }

        public string LoadForm
        {
            get;
            set;
        }

        public string PickType
        {
            get;
            set;
        }


        public string GetResultType { get; set; }

        public string IsGetFormByEx { get; set; }
        
        public string CallFormChooseModule { get; set; }

    }
    [Model]
    public class FormContainerModel : WebForm<IFormContainerProvider>
    {
        public FormContainerModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        public override void OnLoad(System.Web.HttpContext context)
        {
            // Handlers are registered on every load so option replies are handled on postbacks
            // too.
            this.Register<MsgOption>(OnGetOption);
            this.Register<MsgFinanceOption>(OnGetFormulaOption);
            if (!IsPostBack)
            {
                // Stored under DomainId and FormChooseTaskId in the domain's shared UserState on
                // the first load only.
                this.Domain.UserState["DomainId"] = this.Domain.Id;
                this.Domain.UserState["FormChooseTaskId"] = this.Provider.TaskId;
                this.Provider.LoadForm = "loadform";
            }
        }

        public override void Command()
        {

            switch (Provider.CommandName)
            {
                // OnInit passes the caller title and IsGetFormByEx flag on to the form chooser
                // through MsgInitFormData.
                case "OnInit": this.SendMessage(new MsgInitFormData(null) { CallModuleTitle = this.Provider.CallFormChooseModule, IsGetFormByOut = this.Provider.IsGetFormByEx });
                    break;
                case "OnOk":
                    // Reads the selection from the FormChooseForm model in the same domain; an
                    // empty or null selection shows an alert and keeps the window open.
                    string[] formIdStrs = ((FormChooseForm)this.Domain["FormChooseForm"]).Provider.ResultId;
                    if (formIdStrs == null || formIdStrs.Length == 0)
                    {
                        Provider.AlertMsg = "请选择表单";
                        return;
                    }
                    // PickType H opens the 300x150 options window and any other non-empty value
                    // opens the progress window; neither branch closes this window here.
                    if (!string.IsNullOrEmpty(Provider.PickType))
                    {
                        if (Provider.PickType.Equals("H"))
                        {
                            PopOptionWindow("~/Modules/DataInput/PastDataQuery/WizardOption.ascx?Domain=" + this.Domain.Id, 300, 150);
                        }
                        else
                        {
                            PopProcessWnd();
                        }
                    }
                    else
                    {
                        List<int> formIdInts = new List<int>(formIdStrs.Length);
                        foreach (string strs in formIdStrs)
                        {
                            // Convert.ToInt32 throws on a non-numeric id; ids "3" and "7" become 3
                            // and 7, kept in the same order as the string array.
                            formIdInts.Add(Convert.ToInt32(strs));
                        }

                        // A result type other than 1 or 2 sends nothing and stores nothing, yet
                        // the window still closes with success.
                        if (Provider.GetResultType == FormContainer.GetResultTypeByMsg)
                        {
                            this.SendMessage(new MsgFormChooseResult
                                                 {
                                                     FormIds = formIdStrs,
                                                     FormIdInts = formIdInts.ToArray(),
                                                     CallFormChooseModule = this.Provider.CallFormChooseModule
                                                 });
                        }
                        else if (Provider.GetResultType == FormContainer.GetResultTypeByDomainUserData)
                        {
                            this.Domain.UserState["FormChooseResult"] = formIdStrs;
                            this.Domain.UserState["FormChooseResultInt"] = formIdInts.ToArray();
                        }
                        Provider.CloseWindow = "success";
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 打开处理窗口
        /// </summary>
        private void PopProcessWnd()
        {
            // Opens PickUpFinanceProcess for this domain in a 230x200 resizable window with only a
            // close button.
            string targeturl = "~/Modules/DataInput/PastDataQuery/PickUpFinanceProcess.ascx?Domain=" + this.Domain.Id;
            WebWindowDefine windowsP = new WebWindowDefine("", ResolveControlUrl(targeturl), true);
            windowsP.Width = 230;
            windowsP.Height = 200;
            windowsP.Title = "数据提取中.......";
            windowsP.Buttons = "close";
            windowsP.Resizable = true;
            this.SendMessage(new MSGWindowOpen(windowsP));
        }

        /// <summary>
        /// 打开选项窗口
        /// </summary>
        /// <param name="targeturl"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        private void PopOptionWindow(string targeturl, int width, int height)
        {
            WebWindowDefine windowsP = new WebWindowDefine("提示", ResolveControlUrl(targeturl), true);
            windowsP.Width = width;
            windowsP.Height = height;
            windowsP.Buttons = "close";
            windowsP.Resizable = true;
            // CreateType is set to 0 in domain state before the options window opens.
            this.Domain.UserState["CreateType"] = 0;
            this.SendMessage(new MSGWindowOpen(windowsP));
        }


        protected void OnGetOption(object sender, MsgOption msg)
        {
            bool isChoose = msg.IsChoose;
            // Re-reads the current selection and forwards it with the user's choice as
            // WizardReturnInfo, then closes this window.
            string[] formIdStrs = ((FormChooseForm)this.Domain["FormChooseForm"]).Provider.ResultId;
            PastDataQuery.WizardReturnInfo infoMsg = new PastDataQuery.WizardReturnInfo(null, formIdStrs, isChoose);
            this.SendMessage(infoMsg);
            Provider.CloseWindow = "success";
        }

        protected void OnGetFormulaOption(object sender, MsgFinanceOption msg)
        {
            string[] formIdStrs = ((FormChooseForm)this.Domain["FormChooseForm"]).Provider.ResultId;
            // FinanceDataSaveMsg(true) goes out before the return info, and the finance option's
            // scheme, document, BestrowData flag, account range and date range pass through
            // unchanged.
            this.SendMessage(new FinanceDataSaveMsg(true));
            this.SendMessage(new WizardFinanceReturnInfo(null, formIdStrs, msg.FinanceScheme, msg.ContainerDoc, msg.BestrowData, msg.StartAccount, msg.EndAccount, msg.StartDateTime, msg.EndDateTime));
            Provider.CloseWindow = "success";
        }
    }
}
