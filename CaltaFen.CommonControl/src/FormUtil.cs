/*
 * Shows a form modally, centering it on the owner when one is given and otherwise on the screen,
 * unless the form chose its own position.
 */
using System.Windows.Forms;

namespace CaltaFen.CommonControl
{
    /// <summary>
    /// 窗体显示工具
    /// </summary>
    public static class FormUtil
    {
        /// <summary>
        /// 以模式窗口显示 form；owner 不为空时窗口居中于 owner 并以其为所有者。
        /// </summary>
        /// <param name="owner">所有者，可为空</param>
        /// <param name="form">要显示的窗体</param>
        /// <returns>窗体关闭时的 DialogResult</returns>
        public static DialogResult ShowModalForm(IWin32Window owner, Form form)
        {
            if (owner == null)
            {
                // Only the default location is replaced, so a form set to Manual or another
                // position keeps its choice.
                if (form.StartPosition == FormStartPosition.WindowsDefaultLocation)
                {
                    form.StartPosition = FormStartPosition.CenterScreen;
                }
                return form.ShowDialog();
            }
            form.StartPosition = FormStartPosition.CenterParent;
            // An owned dialog stays out of the taskbar, leaving only the owner's button there.
            form.ShowInTaskbar = false;
            return form.ShowDialog(owner);
        }
    }
}
