/*
 * Renders a ul styled as a menu bar, bound to the client model named after IWebMenu, with
 * IWebMenuProvider as its provider type.
 */
using System.Web.UI;


namespace CaltaFen.ROL.UI.Controls.View
{
    [ParseChildren(false)]
    [PersistChildren(true)]
    [ToolboxData("<{0}:WebMenuControl runat=server></{0}:WebMenuControl>")]
    public class WebMenuControl : WebControl
    {

        public WebMenuControl()
        {
            ProviderType = CaltaFen.ROL.UI.Model.Util.TypeUtil.GetTypeName(typeof (IWebMenuProvider));
            ClientModelDefine = typeof (IWebMenu).FullName + "Model";
        }
 

        /// <summary>
        /// 显示样式
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            // The start tag is written by hand, so whatever RenderModelAttr writes lands inside it
            // before " >" closes it. RenderEndTag must write the matching </ul>.
            writer.Write("<ul id='" + this.ClientID + "' class='ui-widget  ui-widget-header ui-menu ui-menubar " + CssClass +
                         "' ");
            RenderModelAttr(writer);
            writer.Write(" >");
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {
            writer.Write("</ul>");
        }
    }
}
