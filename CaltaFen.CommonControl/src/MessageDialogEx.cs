/*
 * Shows an error message box with an OK button; its text is the message, followed by the detail
 * after a blank line when there is one.
 */
using System;
using System.Windows.Forms;

namespace CaltaFen.CommonControl
{
    /// <summary>
    /// 带详细信息的错误对话框：提示文字之下给出详细信息（如异常消息）。
    /// </summary>
    public static class MessageDialogEx
    {
        /// <summary>
        /// 显示错误信息及其详细内容
        /// </summary>
        /// <param name="owner">所属窗口</param>
        /// <param name="caption">标题</param>
        /// <param name="message">提示文字</param>
        /// <param name="detail">详细信息</param>
        public static DialogResult Show(IWin32Window owner, string caption, string message, string detail)
        {
            // With detail "Timeout" the text is the message, an empty line, then "Timeout"; a null
            // or empty detail shows the message alone.
            string text = string.IsNullOrEmpty(detail) ? message : message + Environment.NewLine + Environment.NewLine + detail;
            return MessageBox.Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
