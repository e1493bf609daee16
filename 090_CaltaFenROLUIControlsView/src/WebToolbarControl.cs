/*
 * Renders a toolbar as the base control's tag with an empty ul placeholder inside, bound to the
 * client model named after IWebToolbarOld.
 */
using System.Web.UI;
using System.ComponentModel;

namespace CaltaFen.ROL.UI.Controls.View
{
    [ToolboxData("<{0}:WebToolbarControl runat=server></{0}:WebToolbarControl>")]
    public class WebToolbarControl : WebControl
    {
        /// <summary>
        /// This property is write-only: it stores the bool in Options under "IsHideDropButton" and
        /// offers no getter.
        /// </summary>
        [Browsable(true)]
        public bool IsHideDropButton
        {
            set
            {
                Options["IsHideDropButton"] = value;
            }
        }

        public WebToolbarControl()
        {
            ProviderType = CaltaFen.ROL.UI.Model.Util.TypeUtil.GetTypeName(typeof (IWebToolbarProvider));
            ClientModelDefine = typeof (IWebToolbarOld).FullName + "Model";
        }

        /// <summary>
        /// 显示样式
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            // The base opens the tag first, so the ul sits inside it. The closing tag comes from
            // the base RenderEndTag, because this class does not override it.
            base.RenderBeginTag(writer);

            writer.Write("<ul class='ui-toolbar-old toolbar' target='default'></ul>");
        }
    }
}
