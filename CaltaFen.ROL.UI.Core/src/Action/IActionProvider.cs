using System;

namespace CaltaFen.ROL.UI.Core.Action
{
    /// <summary>
    /// 把一条表达式解释为动作。
    /// </summary>
    public interface IActionProvider
    {
        /// <summary>由表达式生成动作；不能解释时返回 null。</summary>
        IAction NewAction(String expression);
    }
}
