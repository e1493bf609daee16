using System;

namespace CaltaFen.ROL.UI.Core.Action
{
    /// <summary>
    /// 应答表达式中的动作，ActionName 指明动作种类（如 "Window"、"Redirect"）。
    /// </summary>
    [Serializable]
    public class Action
    {
        /// <summary>动作种类。</summary>
        public String ActionName { get; set; }
    }
}
