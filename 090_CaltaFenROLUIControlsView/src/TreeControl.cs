using System.Web.UI;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.Controls.View
{
    /// <summary>
    /// A tree bound to a data set: Binds names the data set model and the query of the nodes, e.g.
    /// {model:'Tasks',query:'> *'}.
    /// </summary>
    [ToolboxData("<{0}:TreeControl runat=server></{0}:TreeControl>")]
    [ParseChildren(false)]
    [PersistChildren(true)]
    public class TreeControl : WebControl
    {
        public TreeControl()
        {
            ClientModelDefine = "CaltaFen.ROL.UI.Controls.ITreeModel";
        }

        public string Binds
        {
            get { return (string)(Options[OPT_BINDS] as JsonObject); }
            set { Options[OPT_BINDS] = (JsonObject)value; }
        }

        /// <summary>
        /// How the tree shows its nodes, sent to the client as the option "treeMode" (the enum's
        /// number); unset means ShowID.
        /// </summary>
        public TreeMode Mode
        {
            get { return Options.ContainsKey("treeMode") ? (TreeMode)System.Enum.Parse(typeof(TreeMode), Options["treeMode"].ToString()) : TreeMode.ShowID; }
            set { Options["treeMode"] = ((int)value).ToString(); }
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
