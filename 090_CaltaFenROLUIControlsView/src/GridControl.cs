using System.Web.UI;

namespace CaltaFen.ROL.UI.Controls.View
{
    /// <summary>
    /// A grid whose cells the client grid model draws from the grid model named by ModelName.
    /// </summary>
    [ToolboxData("<{0}:GridControl runat=server></{0}:GridControl>")]
    public class GridControl : WebControl
    {
        public GridControl()
        {
            ClientModelDefine = "CaltaFen.ROL.UI.Controls.Grid.IGridModel";
        }

        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            writer.Write("<div id='" + ClientID + "' class='" + CssClass + "' ");
            RenderModelAttr(writer);
            writer.Write(" >");
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {
            writer.Write("</div>");
        }
    }
}
