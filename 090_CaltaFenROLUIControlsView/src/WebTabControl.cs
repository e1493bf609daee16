/*
 * Renders a div with an inner ul for tabs, bound to the client model named after IWebTab, with
 * IWebTabProvider as its provider type.
 */
using System.Web.UI;

namespace CaltaFen.ROL.UI.Controls.View
{
    [ParseChildren(false)]
    [PersistChildren(true)]
    [ToolboxData("<{0}:WebTabControl runat=server></{0}:WebTabControl>")]
    public class WebTabControl : WebControl
    {

        public WebTabControl()
        {
            ProviderType = CaltaFen.ROL.UI.Model.Util.TypeUtil.GetTypeName(typeof(IWebTabProvider));
        }

 
        /// <summary>
        /// 显示样式
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            // Because this is set at render time rather than in the constructor, any value
            // assigned earlier is overwritten.
            ClientModelDefine = typeof(IWebTab).FullName + "Model";

            writer.Write("<div id='" + ClientID + "' class='" + CssClass + "' ");
            RenderModelAttr(writer);
            // The inner ul stays open so child controls render as its items; RenderEndTag closes
            // both tags.
            writer.Write(" ><ul>");
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {
            writer.Write("</ul></div>");
        }
    }
}
