/*
 * Page model for commenting on several work items at once. Action routes "GetComents" and
 * "OnSubmit" by name and ignores any other name. GetComents stores the existing comment text of
 * each work item's form in the provider. OnSubmit packs the operation name, work items, shared
 * text and per-key texts into a MutilCommentMsg and sends it.
 */
using System;
using System.Collections.Generic;
using System.Web;
using HTML = CaltaFen.ROL.UI2;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Model;
using CaltaFen.Nep;
using CaltaFen.ROL.Workflow.Report.Comment;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Workflow.Report.ToDo;

namespace CaltaFen.ROL.Workflow.Report
{
    public class CsCommentModel : Model
    {
        public override void Action(string name)
        {
            switch (name)
            {
                case "OnSubmit":
                    this.OnSubmit();
                    break;
                case "GetComents":
                    this.GetComents();
                    break;
                default:
                    break;
            }
        }
        void GetComents()
        {
            WorkItemsInfo info = (WorkItemsInfo)this.Provider["CurrentWorkInfo"];
            // Result map from form ID to comment text, stored in the provider when the loop ends.
            object coments = new Dictionary<int, string>();
            IRunTimeViewController controler = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            CommentController commentController = new CommentController(this.Context);
            for (int i = 0; i < info.Works.Length; i++)
            {
                WorkItemData item = info.Works[i];
                FormDefine form = controler.QueryFormById(item.FormId);
                // Work items whose form cannot be found, or that have no stored comment, are
                // skipped and get no entry.
                if (form == null)
                {
                    continue;
                }
                Comment.Comment c = commentController.QueryByWorkItemId(item.WorkItemId);
                if (c == null )
                {
                    continue;
                }
                
                (coments as Dictionary<int, string>).Add(form.ID, c.Comment_Content);
            }
            // Stored under the key "Commets", which is spelled differently from the method name;
            // readers must use this exact key.
            this.Provider["Commets"] = coments;
        }

        /// <summary>
        /// 提交
        /// </summary>
        public void OnSubmit()
        {
            try
            {
                // A missing provider entry fails here with NullReferenceException on ToString, and
                // a wrong type fails at the casts below.
                string operateName = this.Provider["OperateName"].ToString();
                List<WorkItemData> currentWorks = (List<WorkItemData>)this.Provider["WorkItems"];
                string MultiContent = this.Provider["MultiContent"].ToString();
                Dictionary<int, string> eachContents = (Dictionary<int, string>)this.Provider["EachContents"];
                // The message type's full name serves as the message key.
                this.SendMessage(typeof(MutilCommentMsg).FullName, new MutilCommentMsg(operateName, currentWorks, MultiContent, eachContents));
            }
            catch (Exception)
            {
                throw;
            }

        }

    }
}
