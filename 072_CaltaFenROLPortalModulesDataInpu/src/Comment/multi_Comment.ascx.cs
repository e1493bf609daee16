/*
 * Reads comment settings from the request and turns the flat WorkItems list into a JavaScript
 * array literal for the page script. The script base address is resolved on each load.
 */
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Workflow.Report.Comment;
using System;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.Comment
{
    [UsingModels(typeof(CommentModel))]
    public partial class multi_Comment : ModelUserControl
    {
        /// <summary>
        /// Set in Page_Load on every request, including postbacks.
        /// </summary>
        public string BaseJsAddress;

        public string OperateName
        {
            get
            {
                return Request["OperateName"] ?? "default";
            }
        }

        public string MustFill
        {
            get
            {
                return Request["MustFill"];
            }
        }
        public string WorkItems
        {
            get
            {
                // Expects id,form pairs, so "7,12,8,x" gives
                // [{WorkItemId:'7',FormId:12},{WorkItemId:'8',FormId:"x"}]. A missing WorkItems
                // makes Split throw, and an odd item count makes items[i + 1] go out of range.
                string info = Request["WorkItems"];
                var items = info.Split(',');
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append("[");
                for (int i = 0; i < items.Length; i+=2)
                {
                    sb.Append("{");
                    sb.Append("WorkItemId:'" + HttpUtility.JavaScriptStringEncode(items[i]) + "'");
                    sb.Append(",");
                    sb.Append("FormId:" + ToScriptValue(items[i + 1]));
                    sb.Append("}");
                    // A comma is added after every pair except the last.
                    if (i < items.Length - 2)
                    {
                        sb.Append(",");
                    }
                }
                sb.Append("]");
                return sb.ToString();
            }
        }

        private static string ToScriptValue(string value)
        {
            double number;
            // Values that parse as numbers in the invariant culture are emitted bare after
            // trimming. Anything else becomes a quoted, escaped JavaScript string.
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return value.Trim();
            }
            return HttpUtility.JavaScriptStringEncode(value, true);
        }
        public string Domain
        {
            get
            {
                return Request["Domain"];

            }
        }
        public int ShowMode
        {
            get
            {
                // An absent or empty ShowMode means 0, and a non-numeric value makes int.Parse
                // throw.
                if (string.IsNullOrEmpty(Request["ShowMode"])) return 0;
                return int.Parse(Request["ShowMode"]);
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            BaseJsAddress = ResolveUrl("~/Modules/DataInput/DataInput/Plugins/FmlPlugin/");
        }
    }
}
