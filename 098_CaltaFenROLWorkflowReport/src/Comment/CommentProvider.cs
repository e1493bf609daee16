/*
 * Holds the comment dialog's state. CommentModel fills FormTitles and EachContents on first load,
 * and CommentSumbitMessage reads the same properties on submit.
 */
using CaltaFen.ROL.Workflow.Report.ToDo;
using CaltaFen.ROL.Workflow.Report.Comment;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.Workflow.Report.Comment
{
    public class CommentProvider : ICommentProvider
    {
        #region ICommentProvider 成员

        public string OperateName { get; set; }

        public WorkItemData[] WorkItems { get; set; }
        public string[] FormTitles { get; set; }

        public Mode ShowMode { get; set; }

        public string MultiContent { get; set; }

        public JsonObject EachContents { get; set; }
        #endregion
    }
}
