using System;

namespace CaltaFen.ROL.UI.Core.Action
{
    /// <summary>
    /// 两个动作之间的衔接：决定前一动作结束后是否继续执行后面的动作。
    /// </summary>
    public interface IBetween
    {
        /// <summary>返回 false 时，后面的动作不再执行。</summary>
        Boolean Continue(IContext context);
    }
}
