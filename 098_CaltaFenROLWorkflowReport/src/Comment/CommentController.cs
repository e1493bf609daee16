/*
 * Wraps CommentDAO for reading and saving comments: each query passes its filters to one DAO call
 * and returns that call's list or object unchanged, except the single-form lookup, which filters
 * in memory. Each controller creates its own CommentDAO, and the context passed in is only stored.
 */
using System.Collections.Generic;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Workflow.Report.Comment
{
    /// <summary>
    /// 批注的查询与保存，经由 CommentDAO
    /// </summary>
    public class CommentController
    {
        private IContext _context;
        private CommentDAO _dao = new CommentDAO();

        public CommentController(IContext context)
        {
            this._context = context;
        }

        /// <summary>
        /// 某任务、时期、数据区、单位在该表单上的批注，新的在前
        /// </summary>
        public List<Comment> Query(int taskId, string period, string dataAreaCode, string unit, int formId)
        {
            return _dao.QueryByContent(taskId, period, dataAreaCode, unit, formId);
        }

        /// <summary>
        /// 一次操作（同一批注组）写下的批注
        /// </summary>
        public List<Comment> Query(string groupId)
        {
            return _dao.QueryCommentsByGroupId(groupId);
        }

        /// <summary>
        /// 工作项的单表批注（每个工作项至多一条），没有时为 null
        /// </summary>
        public Comment QueryByWorkItemId(string workItemId)
        {
            // Fetches every comment of the work item and returns the first whose Comment_Type is
            // OneForm, in the order the DAO returns them; a work item with no comment of that
            // type, or with no comments at all, gives null.
            foreach (Comment comment in _dao.QueryCommentsByWorkItemId(workItemId))
            {
                if (comment.Comment_Type == CommentType.OneForm)
                {
                    return comment;
                }
            }
            return null;
        }

        /// <summary>
        /// 工作项的全部批注
        /// </summary>
        public List<Comment> QueryListByWorkItemId(string workItemId)
        {
            return _dao.QueryCommentsByWorkItemId(workItemId);
        }

        public Comment Insert(Comment comment)
        {
            return _dao.InsertComment(comment);
        }

        public Comment Update(Comment comment)
        {
            return _dao.UpdateComment(comment);
        }
    }
}
