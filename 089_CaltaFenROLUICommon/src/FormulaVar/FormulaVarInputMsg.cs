/*
 * Carries the variable input window's result back as values keyed by variable code, plus a flag.
 * MsgFlag is never null after either constructor, while Values may be.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.Common.FormulaVar
{
    /// <summary>
    /// 参变量输入窗口保存后返回给打开它的模型的消息：输入的变量值（变量Code -> 值，空表示取消），
    /// 以及打开窗口时 IVarInput.OpenWindow 传入的消息标志（未传时为空串）。
    /// </summary>
    public class FormulaVarInputMsg
    {
        public FormulaVarInputMsg()
        {
            // Values stays null in this form.
            MsgFlag = string.Empty;
        }

        public FormulaVarInputMsg(Dictionary<string, string> values, string msgFlag)
        {
            Values = values;
            MsgFlag = msgFlag ?? string.Empty;
        }

        /// <summary>变量Code -> 输入值</summary>
        public Dictionary<string, string> Values { get; set; }

        /// <summary>参变量保存后返回的消息标志</summary>
        public string MsgFlag { get; set; }
    }
}
