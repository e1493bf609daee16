/*
 * Exposes one event, carrying a CompletedCalcEvent, for the presenter to subscribe to.
 */
using System;

namespace CaltaFen.ROL.Client.CFS.Presentation.View
{
    /// <summary>
    /// 完成合并界面：点"完成合并"时发出运行或取消的请求
    /// </summary>
    public interface ICompletedCalcView
    {
        event EventHandler<CompletedCalcEvent> BtnCompletedCalcClick;
    }
}
