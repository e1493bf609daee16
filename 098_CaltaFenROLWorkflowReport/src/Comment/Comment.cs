using System;

namespace CaltaFen.ROL.Workflow.Report.Comment
{
    /// <summary>
    /// A review comment (a row of SYS_COMMENT), with the work items and forms it is linked to
    /// (SYS_COMMENT_RELATION): WorkItemId[i] goes with Comment_FormIds[i].
    /// </summary>
    public class Comment
    {
        public string Comment_Id { get; set; }
        public int ActionId { get; set; }
        public int TaskId { get; set; }
        public string Period { get; set; }
        public string DataAreaCode { get; set; }
        public string Unit { get; set; }
        public CommentType Comment_Type { get; set; }
        public string Comment_Content { get; set; }
        public DateTime Comment_CreateTime { get; set; }
        public string Comment_Creator { get; set; }
        public string Comment_NodeTitle { get; set; }
        public string GroupId { get; set; }
        public string[] WorkItemId { get; set; }
        public int[] Comment_FormIds { get; set; }
    }
}
