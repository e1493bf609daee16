using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.Common.Wizard
{
    /// <summary>
    /// 当步骤初始化时，
    /// 根据当前的状态以及后续该如何处理该状态，
    /// 这里通过代理提供个性化的初始化参数步骤
    /// </summary>
    /// <param name="currentStepNum">当前步骤</param>
    /// <param name="currentValue">当前value</param>
    /// <param name="initParam">下一步骤的参数</param>
    /// <param name="rolContext">上下文信息</param>
    public delegate void ModifyInitParam(int currentStepNum,
                                                object currentValue,
                                                object initParam,
                                                IContext rolContext);
}
