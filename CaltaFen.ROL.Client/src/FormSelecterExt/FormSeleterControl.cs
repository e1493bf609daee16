/*
 * Builds its layout in code: the selector fills the area above a 36-pixel button strip whose
 * Resize handler keeps the buttons right-aligned. The host should read FormDefineList only after
 * an OK result, since Cancel leaves it untouched.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.Client.FormSelecterExt
{
    /// <summary>
    /// 表单选择控件: the form selection with OK/Cancel. OK takes the checked forms into
    /// FormDefineList and closes the host window with OK; Cancel closes it with Cancel.
    /// </summary>
    public class FormSeleterControl : UIControl
    {
        private readonly Button _btnOk;
        private readonly Button _btnCancel;

        public FormSeleterControl()
        {
            FormSelect = new FormSelecter();
            FormSelect.Dock = DockStyle.Fill;

            Panel buttons = new Panel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 36;
            _btnOk = new Button();
            _btnOk.Text = "确定";
            _btnOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _btnOk.Click += new EventHandler(BtnOkClick);
            _btnCancel = new Button();
            _btnCancel.Text = "取消";
            _btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _btnCancel.Click += new EventHandler(BtnCancelClick);
            buttons.Controls.Add(_btnOk);
            buttons.Controls.Add(_btnCancel);
            // Each resize places Cancel 8 pixels from the right edge and OK 8 pixels left of
            // Cancel, both 6 pixels down. With a 400-pixel panel and 75-pixel buttons, Cancel
            // lands at x 317 and OK at x 234.
            buttons.Resize += delegate
            {
                _btnCancel.Location = new System.Drawing.Point(buttons.Width - _btnCancel.Width - 8, 6);
                _btnOk.Location = new System.Drawing.Point(_btnCancel.Left - _btnOk.Width - 8, 6);
            };

            // FormSelect is added first, so it sits at the front of the z-order; docking runs from
            // the back, so the bottom strip takes its 36 pixels before the Fill control claims the
            // rest.
            this.Controls.Add(FormSelect);
            this.Controls.Add(buttons);
            this.Name = "FormSeleterControl";
        }

        /// <summary>
        /// 表单选择
        /// </summary>
        public FormSelecter FormSelect { get; private set; }

        /// <summary>
        /// 选中的表单（确定后）
        /// </summary>
        public List<FormDefine> FormDefineList { get; set; }

        private void BtnOkClick(object sender, EventArgs e)
        {
            // Assigned before FormClose so the list is already in place when the host gets the
            // dialog result.
            FormDefineList = FormSelect.SelectedForms;
            FormClose(DialogResult.OK);
        }

        private void BtnCancelClick(object sender, EventArgs e)
        {
            FormClose(DialogResult.Cancel);
        }
    }
}
