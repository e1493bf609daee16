/*
 * A window manager control with no rendering of its own. Its constructor sets Domains to a
 * one-element list holding Share, the client model named after IWebWindowManager, and a CSS class.
 */
using System.Web.UI;

namespace CaltaFen.ROL.UI.Controls.View
{
    [ToolboxData("<{0}:WebWindowManager runat=server></{0}:WebWindowManager>")]
    public class WebWindowManager : WebControl
    {
        public WebWindowManager()
        {
            Domains = "['Share']";
            ClientModelDefine = typeof(IWebWindowManager).FullName + "Model";
            CssClass = "ui-window-manager";
        }
    }
}
