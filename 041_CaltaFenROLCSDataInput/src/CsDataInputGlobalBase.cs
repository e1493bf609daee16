using System.Windows.Forms;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.CS.DataInput
{
    /// <summary>
    /// 数据录入的全局基础部分（模型 ModelNGlobalBase / ModelTGlobalBase，窗口 CsDataInputPlugin）：
    /// 录入界面的服务（studio 的 Services）。CsFormSelector.Globe holds it; CsDataInputPlugin calls
    /// ChangeSize/UpdateTitleAndImage for the "FullScreen" tool item. The services themselves
    /// (ICsPFSServices) did not come with the first commit and are not written.
    /// </summary>
    public class CsDataInputGlobalBase : UIControl
    {
        private bool _isFullScreen;
        private FormBorderStyle _oldBorderStyle;
        private FormWindowState _oldWindowState;

        /// <summary>
        /// 全屏/还原切换：全屏时录入窗口去掉边框并最大化，再次调用恢复原来的边框和状态。
        /// </summary>
        public void ChangeSize()
        {
            Form form = ParentForm;
            if (form == null)
            {
                return;
            }
            if (!_isFullScreen)
            {
                _oldBorderStyle = form.FormBorderStyle;
                _oldWindowState = form.WindowState;
                form.FormBorderStyle = FormBorderStyle.None;
                // Maximize after the border change, else the maximized bounds keep the old border.
                form.WindowState = FormWindowState.Normal;
                form.WindowState = FormWindowState.Maximized;
            }
            else
            {
                form.FormBorderStyle = _oldBorderStyle;
                form.WindowState = _oldWindowState;
            }
            _isFullScreen = !_isFullScreen;
        }

        /// <summary>
        /// 按当前全屏状态更新"FullScreen"工具栏项的标题和图标。
        /// </summary>
        public void UpdateTitleAndImage()
        {
            IPFSToolBar toolBar = FindToolBar(this);
            if (toolBar == null)
            {
                return;
            }
            toolBar.UpdateItemTitle("FullScreen", _isFullScreen ? "退出全屏(F11)" : "全屏显示(F11)");
            // value chosen here: the exit icon class beside the 073 twin's "datainput datainput-fullscreen".
            toolBar.UpdateItemIcon("FullScreen", _isFullScreen ? "datainput datainput-exitfullscreen" : "datainput datainput-fullscreen");
        }

        private static IPFSToolBar FindToolBar(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                IPFSToolBar toolBar = child as IPFSToolBar ?? FindToolBar(child);
                if (toolBar != null)
                {
                    return toolBar;
                }
            }
            return null;
        }
    }
}
