using System;
using System.ComponentModel;

namespace CaltaFen.ROL.Client.CFS
{
    /// <summary>
    /// 子窗口：宿主窗口关闭前通过 InvokeChildFormClosing 询问，处理者置 Cancel 即阻止关闭
    /// </summary>
    public interface IChildForm
    {
        /// <summary>
        /// 子窗口关闭事件
        /// </summary>
        event EventHandler<CancelEventArgs> ChildFormClosing;

        /// <summary>
        /// 触发子窗口关闭事件
        /// </summary>
        void InvokeChildFormClosing(Object sender, CancelEventArgs args);
    }
}
