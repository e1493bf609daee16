namespace CaltaFen.ROL.Workflow.Report.Comment
{
    /// <summary>
    /// One link of a comment to a work item and a form (a row of SYS_COMMENT_RELATION).
    /// </summary>
    public class CommentRelation
    {
        public CommentRelation(string commentId, string workitemId, int formId)
        {
            this.CommentId = commentId;
            this.WorkitemId = workitemId;
            this.FormId = formId;
        }

        public string CommentId { get; private set; }
        public string WorkitemId { get; private set; }
        public int FormId { get; private set; }
    }
}
