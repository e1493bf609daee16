/*
 * Renders a panel as an empty div with an inner content div, fixing the provider type at
 * construction and naming the IWebPanel client model only when the model options are complete.
 */
using System.Collections.Generic;
using System.Web.UI;
using System.Web;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model.Util;
using CaltaFen.ROL.UI.ResourceManager;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.Controls.View
{
    [ToolboxData("<{0}:WebPanelControl runat=server></{0}:WebPanelControl>")]
    public class WebPanelControl : WebControl
    {
        public WebPanelControl()
        {
            base.ProviderType = TypeUtil.GetTypeName(typeof(IWebPanelProvider));
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // All three of model name, model type and provider type must be set for the client
            // model name to be assigned.
            if (((Dictionary<string, object>)_options).ContainsKey(OPT_MODELNAME) && ((Dictionary<string, object>)_options).ContainsKey(OPT_MODELTYPE) && ((Dictionary<string, object>)_options).ContainsKey(OPT_PROVIDERTYPE))
            {
                ClientModelDefine = typeof(IWebPanel).FullName + "Model";
            }
            writer.Write("<div id='" + this.ClientID + "' class='" + CssClass + "' ");
            RenderModelAttr(writer);
            // RenderModelAttr writes its attributes between the opening text and this close, which
            // adds an empty content div.
            writer.Write(" ><div class='content'></div></div>");
        }
    }
}
