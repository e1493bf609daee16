namespace CaltaFen.ROL.UI.Common.Wizard
{
    /// <summary>
    /// 进行向导条步骤改变时，更改试图的特定设定
    /// </summary>
    /// <param name="currentStepNum">步骤数</param>
    /// <param name="form">窗口</param>
    public delegate void StepChangeEventFun(int currentStepNum, WizardForm form);
}
