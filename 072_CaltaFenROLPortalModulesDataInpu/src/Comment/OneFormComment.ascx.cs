/*
 * Exposes the OperationName, Domain and WorkItemId request values to a user control bound to
 * OneFormCommentModel; the load handler does no work of its own.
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
    [UsingModels(typeof(OneFormCommentModel))]
    public partial class OneFormComment : ModelUserControl
    {
        #region  公开属性
        public string OperationName
        {
            get
            {
                // The Request indexer looks in the query string, form, cookies and server
                // variables, so "default" is used only when none of them has the key.
                return Request["OperationName"] ?? "default";
            }
        }


        public string Domain
        {
            get
            {
                // Domain and WorkItemId are null when the request lacks them.
                return Request["Domain"];
            }
        }
        public string WorkItemId
        {
            get { return Request["WorkItemId"]; }
        }
        #endregion

        #region 页面事件

        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
        #endregion
    }
}
