/*
 * Each static entry point picks a caption, a button set and an icon, builds a dialog, shows it
 * modally and disposes it before returning the chosen result. The layout is a two-by-two table:
 * the icon and text fill the first row, and a right-to-left button panel spans both columns of the
 * second. The owner is resolved at show time. An explicit owner centres the dialog on itself.
 * Otherwise the active form owns it when that form is visible and on the calling thread, and
 * failing that the dialog is shown unowned.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.CommonControl
{
    /// <summary>
    /// 通用消息对话框：提示、警告、错误与确认（是/否、是/否/取消）。
    /// The static methods build a modal dialog with an icon, the text and the buttons of its kind,
    /// and return the button the user chose.
    /// </summary>
    public class CommonMsgDlg : Form
    {
        /// <summary>
        /// Default captions used by the overloads that take no caption.
        /// </summary>
        private const string DefaultMsgCaption = "提示";
        private const string DefaultWarnCaption = "警告";
        private const string DefaultAskCaption = "确认";

        private readonly PictureBox _picIcon;
        private readonly Label _lblText;
        private readonly FlowLayoutPanel _btnPanel;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="caption">标题</param>
        /// <param name="text">内容</param>
        /// <param name="buttons">按钮</param>
        /// <param name="icon">图标</param>
        public CommonMsgDlg(string caption, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Text = caption ?? string.Empty;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            // With GrowAndShrink, the form's size follows the content, mainly the wrapped label.
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(12);

            TableLayoutPanel layout = new TableLayoutPanel
            {
                ColumnCount = 2,
                RowCount = 2,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Dock = DockStyle.Fill
            };

            _picIcon = new PictureBox
            {
                Size = new Size(32, 32),
                SizeMode = PictureBoxSizeMode.CenterImage,
                Image = GetIconImage(icon),
                Margin = new Padding(3, 3, 12, 3)
            };
            _lblText = new Label
            {
                Text = text ?? string.Empty,
                AutoSize = true,
                MaximumSize = new Size(480, 0),
                MinimumSize = new Size(200, 32),
                TextAlign = ContentAlignment.MiddleLeft
            };
            _btnPanel = new FlowLayoutPanel
            {
                FlowDirection = FlowDirection.RightToLeft,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Dock = DockStyle.Fill,
                Margin = new Padding(0, 12, 0, 0)
            };

            layout.Controls.Add(_picIcon, 0, 0);
            layout.Controls.Add(_lblText, 1, 0);
            layout.Controls.Add(_btnPanel, 0, 1);
            layout.SetColumnSpan(_btnPanel, 2);
            Controls.Add(layout);

            // Runs last because AddButton needs _btnPanel to exist.
            AddButtons(buttons);
        }

        /// <summary>
        /// Each case sets AcceptButton (Enter) and CancelButton (Esc). Any value not listed, such
        /// as AbortRetryIgnore or RetryCancel, falls to a single OK button.
        /// </summary>
        private void AddButtons(MessageBoxButtons buttons)
        {
            // RightToLeft flow: the last button added stands leftmost.
            switch (buttons)
            {
                case MessageBoxButtons.YesNo:
                    // No is added first, so it stands on the right and Yes on the left. Esc
                    // returns No and Enter returns Yes.
                    CancelButton = AddButton("否(&N)", DialogResult.No);
                    AcceptButton = AddButton("是(&Y)", DialogResult.Yes);
                    break;
                case MessageBoxButtons.YesNoCancel:
                    // Order on screen, left to right: Yes, No, Cancel. Esc returns Cancel.
                    CancelButton = AddButton("取消", DialogResult.Cancel);
                    AddButton("否(&N)", DialogResult.No);
                    AcceptButton = AddButton("是(&Y)", DialogResult.Yes);
                    break;
                case MessageBoxButtons.OKCancel:
                    CancelButton = AddButton("取消", DialogResult.Cancel);
                    AcceptButton = AddButton("确定", DialogResult.OK);
                    break;
                default:
                    Button ok = AddButton("确定", DialogResult.OK);
                    AcceptButton = ok;
                    // The one OK button answers both Enter and Esc, so dismissing with Esc also
                    // returns OK.
                    CancelButton = ok;
                    break;
            }
        }

        private Button AddButton(string text, DialogResult result)
        {
            // A fixed 80-pixel width gives every button the same size in the flow panel.
            Button btn = new Button { Text = text, DialogResult = result, Width = 80 };
            _btnPanel.Controls.Add(btn);
            return btn;
        }

        private static Image GetIconImage(MessageBoxIcon icon)
        {
            Icon sysIcon;
            switch (icon)
            {
                case MessageBoxIcon.Warning:
                    sysIcon = SystemIcons.Warning;
                    break;
                case MessageBoxIcon.Error:
                    sysIcon = SystemIcons.Error;
                    break;
                case MessageBoxIcon.Question:
                    sysIcon = SystemIcons.Question;
                    break;
                default:
                    sysIcon = SystemIcons.Information;
                    break;
            }
            // Builds a new bitmap from the system icon on each call.
            return sysIcon.ToBitmap();
        }

        /// <summary>
        /// 显示对话框并返回用户选择的按钮
        /// </summary>
        private static DialogResult ShowDlg(string caption, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // The using block disposes the dialog only after ShowDialog has returned the result.
            using (CommonMsgDlg dlg = new CommonMsgDlg(caption, text, buttons, icon))
            {
                return ShowOverActiveForm(dlg);
            }
        }

        /// <summary>
        /// Shows the dialog owned by the active form when that form can own it, else unowned.
        /// </summary>
        private static DialogResult ShowOverActiveForm(CommonMsgDlg dlg)
        {
            Form owner = Form.ActiveForm;
            // A form on another thread or a hidden form is not used as owner. The dialog then has
            // no owner and stays centred on screen.
            if (owner != null && !owner.InvokeRequired && owner.Visible)
            {
                return dlg.ShowDialog(owner);
            }
            return dlg.ShowDialog();
        }

        /// <summary>
        /// Shows the dialog owned by the given window; without one it falls back to the active form.
        /// </summary>
        private static DialogResult ShowDlg(IWin32Window owner, string caption, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if (owner == null)
            {
                return ShowDlg(caption, text, buttons, icon);
            }
            using (CommonMsgDlg dlg = new CommonMsgDlg(caption, text, buttons, icon))
            {
                // With an explicit owner, the dialog centres on that window instead of on the
                // screen.
                dlg.StartPosition = FormStartPosition.CenterParent;
                return dlg.ShowDialog(owner);
            }
        }

        #region 提示

        public static DialogResult MsgDlg(IWin32Window owner, string text)
        {
            return ShowDlg(owner, DefaultMsgCaption, text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult MsgDlg(string text)
        {
            return MsgDlg(DefaultMsgCaption, text);
        }

        public static DialogResult MsgDlg(string caption, string text)
        {
            return ShowDlg(caption, text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #endregion

        #region 警告

        public static DialogResult WarnDlg(string text)
        {
            return WarnDlg(DefaultWarnCaption, text);
        }

        public static DialogResult WarnDlg(string caption, string text)
        {
            return ShowDlg(caption, text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        #endregion

        #region 错误

        public static DialogResult ErrorDlg(string caption, string text)
        {
            return ShowDlg(caption, text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        #endregion

        #region 确认

        public static DialogResult YesNoDlg(string text)
        {
            return YesNoDlg(DefaultAskCaption, text);
        }

        public static DialogResult YesNoDlg(string caption, string text)
        {
            return ShowDlg(caption, text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        /// <summary>
        /// Yes/No question whose default (Enter, focus) is the given button: Button1 Yes, Button2 No.
        /// </summary>
        public static DialogResult YesNoDlg(string text, MessageBoxDefaultButton defaultButton)
        {
            using (CommonMsgDlg dlg = new CommonMsgDlg(DefaultAskCaption, text, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                // Button1 or any other value keeps the Yes default set by AddButtons.
                if (defaultButton == MessageBoxDefaultButton.Button2)
                {
                    // CancelButton holds the No button here. Making it AcceptButton too means both
                    // Enter and Esc return No.
                    dlg.AcceptButton = dlg.CancelButton;
                    // The cast is needed because CancelButton is typed as IButtonControl. Setting
                    // ActiveControl gives No the initial focus.
                    dlg.ActiveControl = (System.Windows.Forms.Control)dlg.CancelButton;
                }
                return ShowOverActiveForm(dlg);
            }
        }

        public static DialogResult YesNoCancelDlg(string text)
        {
            return YesNoCancelDlg(DefaultAskCaption, text);
        }

        public static DialogResult YesNoCancelDlg(string caption, string text)
        {
            return ShowDlg(caption, text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        }

        #endregion
    }
}
