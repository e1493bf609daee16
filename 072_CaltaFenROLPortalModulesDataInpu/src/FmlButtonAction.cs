/*
 * Lists the actions a formula button can trigger, with explicit values 1 to 6, and a struct that
 * pairs one action with its scheme id; a default struct holds 0, which names no action.
 */
using System;

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin
{
    /// <summary>
    /// 公式按钮动作
    /// </summary>
    public enum FmlButtonAction : int
    {
        CalcForm = 1,
        CalcAll = 2,
        CheckForm = 3,
        CheckAll = 4,
        ViewFormulas = 5,
        Warnning = 6,
    }

    /// <summary>
    /// 公式按钮参数
    /// </summary>
    public struct FmlButtonParam
    {
        public int SchemeId;
        public FmlButtonAction Action;
    }
}
