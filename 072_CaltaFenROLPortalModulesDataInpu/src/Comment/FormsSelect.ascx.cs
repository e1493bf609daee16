/*
 * Exposes the OperateName and Domain query-string values to a user control bound to
 * FormsSelectModel; the load handler does no work of its own.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Workflow.Report.Comment;
namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.Comment
{
    [UsingModels(typeof(FormsSelectModel))]
    public partial class FormsSelect : ModelUserControl
    {
        public string OperateName
        {
            get
            {
                // Falls back to "default" only when the OperateName key is absent; an empty value
                // is returned unchanged.
                return this.Request.QueryString["OperateName"] ?? "default";
            }
        }
        public string Domain
        {
            get
            {
                // Returns null when the Domain key is absent.
                return this.Request.QueryString["Domain"];
            }
        }


        protected void Page_Load(object sender, EventArgs e)
        {
            
        }

    }
}
