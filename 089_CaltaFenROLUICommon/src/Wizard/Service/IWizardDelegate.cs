namespace CaltaFen.ROL.UI.Common.Wizard.Service
{
    /// <summary>
    /// Supplies the overridable hooks for reloads, result comparison, init parameters, navigation,
    /// view changes and finish.
    /// </summary>
    public interface IWizardDelegate
    {
        /// <summary>
        /// 获取Is操作的方法
        /// </summary>
        IsReLoadNextStep IsReloadNextStep{get;}

        /// <summary>
        /// 获取结果对象相等方法
        /// </summary>
        ResultObjectEquals IsResultObjectEquals{get;}


        /// <summary>
        /// 获取修改对象的方法
        /// </summary>
        ModifyInitParam ModifyInitParamFun{get;}


        /// <summary>
        /// 获取下一步和前进的方法
        /// </summary>
        GetNextPrevStepNum GetNextPrevStepNum{get;}

        /// <summary>
        /// 获取设置状态的方法
        /// </summary>
        StepChangeEventFun GetSetEventChangeFun { get; }

        /// <summary>
        /// 获取完成方法
        /// </summary>
        WizardFinish GetWizardFinishFun { get; }
        
    }
}
