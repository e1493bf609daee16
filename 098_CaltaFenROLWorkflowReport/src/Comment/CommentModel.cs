/*
 * Prepares the comment dialog for a batch of work items and passes the user's input on when it is
 * submitted. On first load it resolves each work item's form through the runtime view controller
 * and keeps the form title in an array parallel to WorkItems. It also preloads any stored comment,
 * keyed by the form id as a string. OnSubmit wraps the provider in a CommentSumbitMessage, whose
 * EachContents turns those string keys back into integer form ids.
 */
using System.Web;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Definitions;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.Workflow.Report.ToDo;

namespace CaltaFen.ROL.Workflow.Report.Comment
{
    public class CommentModel:Model<ICommentProvider>,ICommentModel
    {
 

		#region Model 成员

		public override void OnLoad(System.Web.HttpContext context)
		{
            base.OnLoad(context);

            // On postback the method returns before touching the provider, so the titles and
            // comments from the first load are not rebuilt.
            if (IsPostBack)
            {
                return;
            }
            
            Provider.EachContents = new JsonObject();
            //获取任务列表
            string[] titles = new string[Provider.WorkItems.Length];
            IRunTimeViewController rt = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            CommentController cm = new CommentController(Context);
            for (int i = 0; i < Provider.WorkItems.Length; i++)
            {
                var item = Provider.WorkItems[i];
                FormDefine formdefine = rt.QueryFormById(item.FormId);
                if (formdefine != null)
                {
                    Comment comment = cm.QueryByWorkItemId(item.WorkItemId);
                    if (comment != null)
                    {
                        // Keys are form ids, not work item ids, so two work items on the same form
                        // produce the same key.
                        Provider.EachContents.Add(formdefine.ID.ToString(),comment.Comment_Content) ;
                    }
                    titles[i] = formdefine.Title;
                }
                else
                {
                    titles[i] = "";
                }
            }
            Provider.FormTitles = titles;
        }
        #region 管理批注消息
 
        /// <summary>
        /// 批量批注
        /// </summary>
        public void OnSubmit()
        {
            SendMessage(new CommentSumbitMessage(Provider));
        }

        #endregion

        #endregion
    }

    public class CommentSumbitMessage
    {
        private ICommentProvider _descriptionProvider;
        /// <summary>
        /// Only a reference to the provider is kept, so each property reads the provider's values
        /// at the moment it is accessed.
        /// </summary>
        public CommentSumbitMessage(ICommentProvider descriptionProvider)
        {
            _descriptionProvider = descriptionProvider;
        }

        public string OperateName
        {
            get
            {
                return _descriptionProvider.OperateName;
            }
        }

        public Mode ShowMutilFormDescrip
        {
            get
            {
                return _descriptionProvider.ShowMode;
            }
        }

        public string MultiContent
        {
            get
            {
                return _descriptionProvider.MultiContent;
            }
        }

        public Dictionary<int, string> EachContents
        {
            get
            {
                // Builds a new dictionary on each read, and a null EachContents gives an empty
                // one. Keys that don't parse as int are dropped, so "12" becomes 12 while "abc" is
                // skipped. The explicit string cast throws InvalidCastException for a value that
                // is not a string.
                Dictionary<int, string> dict = new Dictionary<int, string>();
                if (_descriptionProvider.EachContents != null)
                {
                    foreach (string key in _descriptionProvider.EachContents.Keys)
                    {
                        int id;
                        if (int.TryParse(key, out id))
                        {
                            dict.Add(id, (string)_descriptionProvider.EachContents[key]);
                        }
                    }
                }
                return dict;
            } 
        }

        public WorkItemData[] WorkItems
        {
            get
            {
                return _descriptionProvider.WorkItems;
            }
        }
    }
}
