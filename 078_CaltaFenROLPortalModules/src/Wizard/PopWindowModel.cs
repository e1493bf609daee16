/*
 * Opens the past-data wizard in a popup on the first load. It builds a WizardManager.ascx URL from
 * fixed domain, task and entity view values, stores log text, a create type and the task id in the
 * domain's user state, and then sends MSGWindowOpen. A WizardReturnInfo reply only sets the
 * provider's warning.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Portal.Modules.PastDataQuery;

namespace CaltaFen.ROL.Portal.Modules.Wizard
{
    [ModelAttribute]
    public class PopWindowModel : WebForm<IPopWindowProvider>, IWebForm, ICommand
    {
        public PopWindowModel(string name, UI.Model.Model.ScopeCode scope) : base(name, scope)
        {
            
        }

        public override void OnLoad(System.Web.HttpContext context)
        {
            Register<WizardReturnInfo>(OnGetInfo);
            if (!IsPostBack)
            {
                CaltaFen.ROL.UI.Common.Wizard.ModuleInitPara.SetModuleTabInfo(this);
                int taskId = 10000;
                int entityViewId = 10022;
                string strTitle = "PastDataQuery";
                // {0}, {1} and {2} become Domain=PastDataQuery, TaskId=10000 and
                // EntityViewId=10022 in the query string.
                string url = string.Format("~/Modules/DataInput/PastDataQuery/WizardManager.ascx?Domain={0}&TaskId={1}&EntityViewId={2}", strTitle, taskId, entityViewId);
                Domain.UserState["LogInfo"] =
                    @"abcdefgh
abcdefg
aaaa
abcdefg
aaaa
abcdefg
aaaa
abcdefg
aaaa
abcdefg
aaaa
abcdefg
aaaa
abcdefg
aaaa
abcdefg
aaaa
abcdefg
aaaa
abcdefg
aaaa
abcdefg
aaaa
abcdefg
aaaa";
                // ResolveControlUrl turns the "~" path into a path the browser can request.
                var win = new WebWindowDefine("", ResolveControlUrl(url), true);

                win.Width = 720;
                win.Height = 517;
                win.Buttons = "close";
                win.Resizable = true;

                // The user state is written before the open message is sent, so it is in place
                // when the window's content loads.
                Domain.UserState["CreateType"] = 0;
                Domain.UserState["FormChooseTaskId"] = taskId;

                SendMessage(new MSGWindowOpen(win));

            }
        }

        private void OnGetInfo(object sender, WizardReturnInfo msg)
        {
			// The reply's contents are ignored; any WizardReturnInfo sets the same fixed value.
			Provider.warning = "11";
        }

        public override void Command()
        {

        }

    }
}
