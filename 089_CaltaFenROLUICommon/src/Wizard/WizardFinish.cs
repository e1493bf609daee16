using CaltaFen.ROL.DataAccess.State;


namespace CaltaFen.ROL.UI.Common.Wizard
{
    /// <summary>
    /// 按钮finish是否可用
    /// </summary>
    /// <param name="eachStepResult">每一步步骤的结果</param>
    /// <param name="otherInfo">其它预留参数</param>
    /// <returns>如果指定返回值将会终止任务，否则会继续进行下去</returns>
    public delegate JobState WizardFinish(object[] eachStepResult, object otherInfo);
}
