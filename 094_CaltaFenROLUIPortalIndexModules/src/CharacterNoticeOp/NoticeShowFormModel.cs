/*
 * Form model typed to INoticeShowFormProvider, whose only member here is LayoutSchemeWindowId.
 * OnLoad returns at once on postback and otherwise reads that id; Command does nothing.
 * NoticeShowFormProvider is the concrete provider carrying the id as a settable property.
 */
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model.Router;
using System.Web;
using CaltaFen.ROL.UI.Model.Router.Query;
using CaltaFen.ROL.UI.Plugin.Authority;
using CaltaFen.ROL.UI.PortalIndexModules.Common;

namespace CaltaFen.ROL.UI.PortalIndexModules.CharacterNoticeOp
{
    [ModelAttribute]
    public class NoticeShowFormModel : WebForm<INoticeShowFormProvider>
    {
        public override void OnLoad(System.Web.HttpContext context)
        {
            if (IsPostBack)
            {
                return;
            }

            int layoutSchemeWindowId = this.Provider.LayoutSchemeWindowId;
        }
        public NoticeShowFormModel(string name, ScopeCode scope) : base(name, scope) { }
        public override void Command()
        {
        }
    }
    /// <summary>
    /// The concrete provider: a WebFromProvider plus the window id the form reads.
    /// </summary>
    public class NoticeShowFormProvider : WebFromProvider, INoticeShowFormProvider
    {
        public int LayoutSchemeWindowId { get; set; }
    }
}
