/*
 * Page model for the comment of one work item. "OnGetComment" loads the stored comment text of the
 * provider's CurrentWorkItem into the provider entry "Comment". "OnSubmit" sends the operation
 * name, current work info and entered text as a SingleCommentMsg keyed by that type's full name.
 */
using System;
using System.Web;
using HTML = CaltaFen.ROL.UI2;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Model;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Workflow.Report.Comment;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.Workflow.Report.ToDo;
namespace CaltaFen.ROL.Workflow.Report
{
    public class CsSingleCommentModel : Model
    {
     

        public override void Action(string name)
        {
            switch (name)
            {
                case "OnSubmit":
                    this.OnSubmit();
                    break;
                case "OnGetComment":
                    this.OnGetComment();
                    break;
                default:
                    break;
            }
        }

        void OnGetComment()
        {
            CommentController controller = new CommentController(this.Context);
            WorkItemData currentWork = (WorkItemData)this.Provider["CurrentWorkItem"];
            // Returns without touching "Comment" when there is no current work item or no stored
            // comment, so the entry keeps any earlier value.
            if (currentWork == null)
            {
                return;
            }
            Comment.Comment comment = controller.QueryByWorkItemId(currentWork.WorkItemId);
            if (comment == null)
            {
                return;
            }
            this.Provider["Comment"] = comment.Comment_Content;
        }

        /// <summary>
        /// 提交
        /// </summary>
        public void OnSubmit()
        {
            try
            {
                string operateName = this.Provider["OperateName"].ToString();
                WorkItemsInfo currentWork = (WorkItemsInfo)this.Provider["CurrentWorkInfo"];
                // The text is read from the entry "Context" and carried in the message's Context
                // property.
                string context = this.Provider["Context"].ToString();
                this.SendMessage(typeof(SingleCommentMsg).FullName, new SingleCommentMsg(operateName, currentWork, context));
            }
            catch (Exception)
            {
                throw;
            }

        }
    }
}
