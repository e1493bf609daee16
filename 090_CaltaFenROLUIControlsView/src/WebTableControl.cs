/*
 * Renders a table control as an outer div with a center region holding the table and a bottom
 * pager bar. It is bound to the client model named after IWebTable, with IWebTableProvider as its
 * provider type. Child content is written inside the table.
 */
using System.Web.UI;

using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.Controls.View
{
    [PersistChildren(true), ParseChildren(false), ToolboxData("<{0}:WebTableControl runat=server></{0}:WebTableControl>")]
    public class WebTableControl : WebControl
    {
        /// <summary>
        /// 用于绑定操作的JSON类型数据。
        /// </summary>
        public const string OPT_BINDS = "binds";

        public WebTableControl()
        {
            ProviderType = CaltaFen.ROL.UI.Model.Util.TypeUtil.GetTypeName(typeof(IWebTableProvider));
            ClientModelDefine = typeof(IWebTable).FullName + "Model";
        }

        /// <summary>
        /// 显示样式
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            // The outer div carries layout='border', and its inner divs carry center and bottom
            // marker attributes, the same markers WebFormControl writes.
            writer.Write("<div id='" + ClientID + "' class='ui-widget " + CssClass + "' layout='border' ");
            RenderModelAttr(writer);
            writer.Write(" >");
            // The center div and the table stay open so child controls render as table content;
            // RenderEndTag closes them.
            writer.Write("<div center='center' class='ui-widget ui-table'><table>");
        }

        public string Binds
        {
            // Binds is stored in Options as a JsonObject and converted to and from string through
            // JsonObject's cast operators.
            get { return (string)(Options[OPT_BINDS] as JsonObject); }
            set {  Options[OPT_BINDS] = (JsonObject)value; }
        }


        public override void RenderEndTag(HtmlTextWriter writer)
        {
            writer.Write("</table></div>");
            // The pager has a fixed 22px height. Its empty spans differ only by class name: first,
            // prev, prevmore, page, nextmore, next and last.
            writer.Write("<div bottom='bottom' style='height: 22px;' class='ui-widget ui-state-default ui-corner-all ui-pagebar'>");
            writer.Write("<span class='ui-icon ui-icon-arrowstop-1-w first'></span><span class='ui-icon ui-icon-arrow-1-w prev'></span>");
            writer.Write("<span class='ui-icon ui-icon-grip-dotted-horizontal prevmore'></span>");
            writer.Write("<span class='page'></span><span class='ui-icon ui-icon-grip-dotted-horizontal nextmore'></span>");
            writer.Write("<span class='ui-icon ui-icon-arrow-1-e next'></span><span class='ui-icon ui-icon-arrowstop-1-e last'></span>");
            writer.Write("</div>");
            // Closes the outer div opened in RenderBeginTag.
            writer.Write("</div>");
        }
    }
}
