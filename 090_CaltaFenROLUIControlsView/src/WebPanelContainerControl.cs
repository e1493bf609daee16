/*
 * Renders an empty div for a panel container that is built on the client, passing the options and
 * the client model name through RenderModelAttr.
 */
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Util;
using System.Web.UI;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.ResourceManager;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.Controls.View
{
    [ToolboxData("<{0}:WebPanelContainerControl runat=server></{0}:WebPanelContainerControl>")]
    public class WebPanelContainerControl : WebControl
    {
        public int TitleActiveWidth
        {
            get;
            set;
        }
        public WebPanelContainerControl()
        {
            // Fixes the provider type at construction.
            base.ProviderType = TypeUtil.GetTypeName(typeof(IWebPanelContainerProvider));
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // The client model is named only when the model name, model type and provider type
            // options are all present.
            if (((Dictionary<string, object>)_options).ContainsKey(OPT_MODELNAME) && ((Dictionary<string, object>)_options).ContainsKey(OPT_MODELTYPE) && ((Dictionary<string, object>)_options).ContainsKey(OPT_PROVIDERTYPE))
            {
                ClientModelDefine = typeof(IWebPanelContainer).FullName + "Model";
            }
            ((Dictionary<string, object>)_options).Add("TitleActiveWidth", TitleActiveWidth);
            // Before this, TitleActiveWidth is added with Dictionary.Add, which requires that key
            // to be absent from the options.
            writer.Write("<div id='" + this.ClientID + "' class='" + CssClass + "' ");
            RenderModelAttr(writer);
            writer.Write(" ></div>");
        }
    }
}
