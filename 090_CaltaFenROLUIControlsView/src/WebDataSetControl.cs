using System.Web.UI;

namespace CaltaFen.ROL.UI.Controls.View
{
    /// <summary>
    /// A data set model on the page: a hidden element that starts the client data set, which other
    /// controls bind to by its model name.
    /// </summary>
    [ToolboxData("<{0}:WebDataSetControl runat=server></{0}:WebDataSetControl>")]
    public class WebDataSetControl : WebControl
    {
        public WebDataSetControl()
        {
            ClientModelDefine = "CaltaFen.ROL.UI.Controls.Data.IWebDataSetModel";
        }

        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            writer.Write("<span id='" + ClientID + "' style='display:none' ");
            RenderModelAttr(writer);
            writer.Write(" >");
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {
            writer.Write("</span>");
        }
    }
}
