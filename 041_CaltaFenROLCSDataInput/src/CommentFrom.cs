/*
 * Hosts a comment editor that exchanges values with the ModelNCsSingleCommentModel model through
 * bound properties. GetCommet runs the model's OnGetComment action and shows the resulting
 * Comment. OK stores the trimmed text in Context before running OnSubmit. Both buttons close the
 * hosting form when there is one.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.Workflow.Report.ToDo;
using ListView=CaltaFen.ROL.UI.Window.ListView;
using TreeView=CaltaFen.ROL.UI.Window.TreeView;

namespace CaltaFen.ROL.CS.DataInput
{
    public partial class CommentFrom : UIControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.RichTextBox rhtContext;
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerSource1;
        public string OperateName { get; set; }
        public WorkItemsInfo CurrentWork { get; set; }
        public string Context { get; set; }
        public int ActiveFormId { get; set; }
         
        public string Comment { get; set; }
        /// <summary>
        /// 当前先的工作项
        /// </summary>
        public WorkItemData CurrentWorkItem { get; set; }

        public CommentFrom()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Comment is read only after the action returns, so the text box shows whatever the action
        /// leaves in that bound property.
        /// </summary>
        public void GetCommet()
        {
            Action("ModelNCsSingleCommentModel.OnGetComment");
            rhtContext.Text = Comment;
        }

        private void BtnOkClick(object sender, EventArgs e)
        {
            // Context is set before the submit action so that action sees the edited text;
            // whitespace-only input becomes an empty string.
            Context = this.rhtContext.Text.Trim();
            this.Hide();
            Action("ModelNCsSingleCommentModel.OnSubmit");
            if (ParentForm != null)
            {
                ParentForm.Close();
            }
        }

        private void BtnCancelClick(object sender, EventArgs e)
        {
            // Cancel runs no model action, and it does nothing when the control has no parent
            // form.
            if (ParentForm != null)
            {
                ParentForm.Close();
            }
        }
    }
}
