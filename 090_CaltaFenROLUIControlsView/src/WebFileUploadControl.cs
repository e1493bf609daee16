using System.Web.UI;

namespace CaltaFen.ROL.UI.Controls.View
{
    /// <summary>
    /// A file upload box whose client model sends the chosen file to the upload model named by
    /// ModelName.
    /// </summary>
    [ToolboxData("<{0}:WebFileUploadControl runat=server></{0}:WebFileUploadControl>")]
    public class WebFileUploadControl : WebControl
    {
        public WebFileUploadControl()
        {
            ClientModelDefine = "CaltaFen.ROL.UI.Controls.IWebFileUploadModel";
        }

        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            writer.Write("<div id='" + ClientID + "' class='" + CssClass + "' ");
            RenderModelAttr(writer);
            writer.Write(" ><input type='file' name='" + UniqueID + "' />");
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {
            writer.Write("</div>");
        }
    }
}
