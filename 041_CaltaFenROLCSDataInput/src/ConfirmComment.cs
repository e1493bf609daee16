/*
 * A comment-entry control bound to a comment upload model through the provider set up in its
 * designer; Comment, CommentType and HasError are the bound members. Confirm checks the text,
 * copies it into Comment, runs the model action unless IsPlugin is set, and closes the hosting
 * form with OK. Cancel closes the form with Cancel.
 */
using System;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;
using CaltaFen.ROL.UI.Window;
using CaltaFen.CommonControl;
using System.Text.RegularExpressions;
namespace CaltaFen.ROL.CS.DataInput
{
    public partial class ConfirmComment : UIControl
    {
        string Info;
        public bool IsPlugin=false;
        public ConfirmComment()
        {
            InitializeComponent();
            // When a parent form already exists, the cancel button becomes that form's
            // CancelButton.
            Form form = this.ParentForm;
            if (form != null)
            {
                form.CancelButton = this.btnCancle;
            }
        }

        public ConfirmComment(string type)
        {
            InitializeComponent();
            Form form = this.ParentForm;
            if (form != null)
            {
                form.CancelButton = this.btnCancle;
            }
            this.CommentType = type;
        }

        public string CommentType { get; set; }

        public string Comment { get; set; }

        public bool HasError { get; set; }

        private void btnConfirm_Click(object sender, EventArgs e)
        {
            // If CommentType is not set, the click does nothing.
            if (CommentType != null)
            {
                if (string.IsNullOrEmpty(txtComment.Text))
                {
                    Info = "评注不能为空，请重新填写！";
                    CommonMsgDlg.WarnDlg("提示信息", Info);
                    this.txtComment.Focus();
                    return;
                }
                // The limit is counted in MixLen units, where each CJK ideograph counts as 2, so
                // 1000 allows about 500 such characters.
                if (MixLen(this.txtComment.Text) > 1000)
                {
                    Info = "评注内容不能超过500个汉字，请适量精简！";
                    CommonMsgDlg.WarnDlg("提示信息", Info);
                    this.txtComment.Focus();
                    return;
                }                
                // Comment is assigned before the action because it is the property the provider
                // binding reads.
                Comment = txtComment.Text;
                if (!IsPlugin)
                {
                    this.Action("ModelNDataUploadComment.Comment");
                }
                Form frm = this.ParentForm;
                if (frm != null)
                {
                    frm.DialogResult = DialogResult.OK;
                    frm.Close();
                }
            }
        }

        private void btnCancle_Click(object sender, EventArgs e)
        {
            Form frm = this.ParentForm;
            if (frm != null)
            {
                frm.DialogResult = DialogResult.Cancel;
                frm.Close();
            }
        }

        /// <summary>
        /// 得到str混合字符长度（每个汉字2个长度）
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        int MixLen(string str)
        {
            // Counts each character in U+4E00–U+9FA5 as 2 and every other character, including
            // spaces and line breaks, as 1; for example, "ab中" gives 4.
            int len = 0;
            for (int i = 0; i < str.Length; i++)
            {
                if (Regex.IsMatch(str.Substring(i, 1), @"[\u4e00-\u9fa5]+"))
                    len = len + 2;
                else
                    len++;
            }
            return len;
        }
    }
}
