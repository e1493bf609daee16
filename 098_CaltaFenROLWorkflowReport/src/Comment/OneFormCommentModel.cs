/*
 * Loads and submits the comment of a single work item. On a first load, OnLoad asks
 * CommentController for the comment of the provider's WorkItemId and, if one exists, prefills
 * Content with its text. OnSubmit wraps the provider in a OneFormCommentSumbitMessage and sends it
 * to listeners.
 */
using System.Web;

using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.Workflow.Report.Comment
{
    public class OneFormCommentProvider : IOneFormCommentProvider
    {
        public string OperationName { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// 当前操作的事项
        /// </summary>
        public string WorkItemId { get; set; }
    }

    public class OneFormCommentModel : Model<IOneFormCommentProvider>, IOneFormCommentModel
    {
        public override void OnLoad(HttpContext context)
        {
            base.OnLoad(context);
            // Only the first load prefills Content; on a postback the posted value is kept rather
            // than replaced by the stored comment.
            if (this.IsPostBack)
            {
                return;
            }
            CommentController controller = new CommentController(this.Context);
            Comment comment = controller.QueryByWorkItemId(this.Provider.WorkItemId);
            if (comment!=null)
            {
                this.Provider.Content = comment.Comment_Content;
            }
        }

        public void OnSubmit()
        {
            this.SendMessage(new OneFormCommentSumbitMessage(this.Provider));
        }        
    }
   
    public class OneFormCommentSumbitMessage
    {
        /// <summary>
        /// The message keeps the provider itself and reads each property on access, so it reports
        /// the provider's values at read time, not at construction.
        /// </summary>
        IOneFormCommentProvider _descriptionProvider;


        public OneFormCommentSumbitMessage(IOneFormCommentProvider descriptionProvider)
        {
            _descriptionProvider = descriptionProvider;
       
        }

        public string OperationName
        {
            get { return _descriptionProvider.OperationName; }
        }

        public string Content
        {
            get { return _descriptionProvider.Content; }
        }

        public string WorkItemId
        {
            get { return _descriptionProvider.WorkItemId; }
        }
    }

 

}
