/*
 * Lets the user choose between acting on whole units and acting on chosen forms, relabelling or
 * disabling the unit option according to the data state passed in. Clicking either link switches
 * to the form option, opens a FormSelector for TaskId as a modal dialog, copies its result into
 * SelectedForms and refreshes the count label. TaskId must be set before a link is clicked,
 * because the selector is built from it. The selection is emptied whenever the unit option's
 * checked state changes, and OK will not close the dialog while the form option is checked with
 * nothing chosen.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.FmlRun.CS;

namespace CaltaFen.ROL.CS.DataUpload
{
    public partial class SelectUploadType : CaltaFen.ROL.UI.Window.UIForm
    {
        /// <summary>
        /// Keyed by the int key from the selector's result and created empty by both constructors.
        /// </summary>
        public Dictionary<int, ListBoxFormItem> SelectedForms { get; set; }

        public int TaskId { get; set; }

        public RolDataState CurrentState { get; set; }

        public SelectUploadType(RolDataState state)
        {
            InitializeComponent();
            this.SelectedForms = new Dictionary<int, ListBoxFormItem>();

            // In 审核状态 and 审批状态 the radio labels are replaced, and 审批状态 also disables the unit
            // option, which leaves only the form option. Every other state keeps the designer
            // text.
            switch (state)
            {
                case RolDataState.审核状态:
                    this.rbtUploadEntity.Text = "确认单位";
                    this.rbtUploadForm.Text = "确认表单";
                    break;
                case RolDataState.审批状态:
                    this.rbtUploadEntity.Enabled = false;
                    this.rbtUploadEntity.Text = "退回单位";
                    this.rbtUploadForm.Text = "退回表单";
                    break;
                case RolDataState.发布状态:
                case RolDataState.锁定状态:
                    break;
                default:
                    break;
            }
        }
        public SelectUploadType(RolDataState state, string rolDataState)
        {
            InitializeComponent();
            this.SelectedForms = new Dictionary<int, ListBoxFormItem>();

            switch (state)
            {
                case RolDataState.审批状态:
                    // The unit option stays enabled only when rolDataState is neither "" nor
                    // "已退回". Any other text enables it, and so does null, because null is unequal
                    // to both.
                    this.rbtUploadEntity.Enabled = rolDataState != "已退回" && rolDataState != "";
                    this.rbtUploadEntity.Text = "退回单位";
                    this.rbtUploadForm.Text = "退回表单";
                    break;
                case RolDataState.审核状态:
                    this.rbtUploadEntity.Enabled = rolDataState != "已退回" && rolDataState != "";
                    this.rbtUploadEntity.Text = "确认单位";
                    this.rbtUploadForm.Text = "确认表单";
                    break;
                case RolDataState.发布状态:
                case RolDataState.锁定状态:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Checks the form option first and then reopens the selector, so the count shown always
        /// matches the newest pick.
        /// </summary>
        private void llblUploadForms_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.rbtUploadForm.Checked = true;
            this.ShowEntitySelector();
            this.UpdateNum();
        }

        private void llblUploadFormsByNum_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.rbtUploadForm.Checked = true;
            this.ShowEntitySelector();
            this.UpdateNum();
        }

        private void ShowEntitySelector()
        {
            FormSelector formSelector = new FormSelector(TaskId);
            formSelector.SetParentWindow(this);
            DialogResult result = this.OpenModalForm(formSelector, "表单选择", FormBorderStyle.FixedSingle);
            // SelectedForms is cleared before the result is checked, so cancelling the selector
            // throws away the earlier choice and the count drops to 0.
            this.SelectedForms.Clear();
            if (result == DialogResult.OK)
            {
                foreach (var item in formSelector.NewSelector.FormSelectResult)
                {
                    // Keeps the first value for any repeated key, because Dictionary.Add would
                    // throw on a duplicate.
                    if (!this.SelectedForms.ContainsKey(item.Key))
                    {
                        this.SelectedForms.Add(item.Key, item.Value);
                    }
                }
            }
        }

        private void UpdateNum()
        {
            if (this.SelectedForms != null)
            {
                var num = this.SelectedForms.Count.ToString();
                this.llblUploadFormsByNum.Text = string.Format("（已选{0}张）", num);
                var size = TextRenderer.MeasureText(this.llblUploadFormsByNum.Text, this.llblUploadForms.Font);
                // The link starts just past the three leading characters "（已选" and covers only the
                // digits. For example, 12 forms gives "12" of length 2, so LinkArea is (3, 2).
                this.llblUploadFormsByNum.LinkArea = new LinkArea(3, num.Length);
                // The width is measured with llblUploadForms' font and padded by 5 pixels so the
                // new text fits.
                this.llblUploadFormsByNum.Width = size.Width + 5;

            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A selection is required only for the form option. With the unit option checked, OK
            // closes the dialog regardless.
            if (this.rbtUploadForm.Checked && this.SelectedForms.Count == 0)
            {
                CommonMsgDlg.MsgDlg("请至少选择一个表单。");
                return;
            }
            base.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.Cancel;
        }

        private void rbtUploadEntity_CheckedChanged(object sender, EventArgs e)
        {
            // This runs on both checking and unchecking, so a switch in either direction resets
            // the selection and the count to 0.
            this.SelectedForms.Clear();
            this.UpdateNum();
        }
    }
}
