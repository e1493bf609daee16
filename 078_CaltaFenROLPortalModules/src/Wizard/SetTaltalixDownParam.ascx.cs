/*
 * Parameter window for a linked-job option. On first load it records the Domain query value and
 * the base script URL. WizardOptionForm reacts only to the "OnOk" command: it sends a MsgOption
 * carrying the provider's CheckOption value, then sets AfterScript to click the input named Cancel
 * within the entry.
 */
using System;
using Portal.API;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Portal.Modules.Wizard
{
    [UsingModels(typeof(WizardOptionForm))]
    public class SetTaltalixDownParam : Module
    {
        /// <summary>
        /// Stays null when the query has no Domain parameter, and on postbacks, since it is
        /// assigned only on first load.
        /// </summary>
        public string DomainId { get; set; }

        public string BaseJsUrl { get; set; }
        protected void Page_Load(Object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (Request.QueryString["Domain"] != null)
                {
                    DomainId = Request.QueryString["Domain"];
                }
                BaseJsUrl = base.ResolveUrl("~/Modules/DataInput/PastDataQuery/");
            }
        }
    }

    #region 联接作业参数选择窗口
    public class WizardOptionFormProvider : WebFromProvider, IWizardOptionFormProvider
    {
        public bool CheckOption { get; set; }
    }


    [ModelAttribute]
    public class WizardOptionForm : WebForm<IWizardOptionFormProvider>
    {
        public WizardOptionForm(string name, ScopeCode scope) : base(name, scope) { }

        public override void OnLoad(System.Web.HttpContext context)
        {
        }

        public override void Command()
        {
            // Any other command name is ignored.
            if (Provider.CommandName == "OnOk")
            {
                SendMessage(new MsgOption(Provider.CheckOption));
                // After the command, this script clicks the Cancel input inside this entry, so the
                // window is dismissed through its own Cancel handling.
                Domain.AfterScript = "$(\"input[name='Cancel']\", this.entry).click();";
            }
        }
    }
    #endregion

    #region 消息
    public class MsgOption
    {
        public bool IsChoose { get; private set; }

        public MsgOption(bool isChoose)
        {
            IsChoose = isChoose;
        }
    }
    #endregion
}
