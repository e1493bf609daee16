/*
 * On the page's first load, sets up module tab info, resets the CreateType user-state entry to 0,
 * then opens a resizable popup window hosting the data calculation manager control.
 */
namespace CaltaFen.ROL.ModelDefine.CheckCal.CalCulate.Model
{
    using CaltaFen.ROL.UI.Common.Wizard;
    using CaltaFen.ROL.UI.Controls;
    using CaltaFen.ROL.UI.Model.Common;
    using CaltaFen.ROL.UI.Model.Model;
    using System.Web;

    [ModelAttribute]
    public class BlankCalPopWindowModel : WebForm<IBlankCalPopWindowProvider>
    {
        public BlankCalPopWindowModel(string name, ScopeCode scope) : base(name, scope)
        {
        }

        public override void Command()
        {
        }

        public override void OnLoad(HttpContext context)
        {
            // Postbacks skip this block, so the popup is requested only on the initial load, not
            // on every round trip.
            if (!base.IsPostBack)
            {
                ModuleInitPara.SetModuleTabInfo(this);
                string path = "~/Modules/Formula/DataCheck/DataCalManager.ascx";
                WebWindowDefine define = new WebWindowDefine("", base.ResolveControlUrl(path), true) {
                    Width = 0x2d5,
                    Height = 0x205,
                    Resizable = true
                };
                base.Domain.UserState["CreateType"] = 0;
                base.SendMessage(new MSGWindowOpen(define));
            }
        }
    }
}
