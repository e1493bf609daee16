using System;

namespace CaltaFen.ROL.UI.Core.Action
{
    /// <summary>
    /// 由表达式生成的一个动作。
    /// </summary>
    public interface IAction
    {
        /// <summary>执行动作。</summary>
        void Action(IContext context);

        /// <summary>动作被中止时调用。</summary>
        void Termination(IContext context);

        /// <summary>动作正常结束后调用。</summary>
        void Finish(IContext context);

        /// <summary>动作出错时调用。</summary>
        void Error(IContext context, Exception exception);

        /// <summary>本动作与下一动作之间的衔接。</summary>
        IBetween NextBetween { get; set; }
    }
}
