using System.Windows.Forms;

namespace CaltaFen.CommonControl
{
    /// <summary>
    /// 状态栏管理：主界面把它的数据状态栏交给这里，打开的模块在其上放置的数据项由
    /// ClearAllStatusBarData 一并清除。The last strip handed over is the one managed.
    /// </summary>
    public class StatusBarManager
    {
        private static StatusStrip _statusStrip;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="statusStrip">被管理的状态栏</param>
        public StatusBarManager(StatusStrip statusStrip)
        {
            _statusStrip = statusStrip;
        }

        /// <summary>
        /// 清除状态栏上的所有数据项
        /// </summary>
        public static void ClearAllStatusBarData()
        {
            StatusStrip strip = _statusStrip;
            if (strip == null || strip.IsDisposed)
            {
                return;
            }
            if (strip.InvokeRequired)
            {
                strip.Invoke(new MethodInvoker(ClearAllStatusBarData));
                return;
            }
            strip.Items.Clear();
        }
    }
}
