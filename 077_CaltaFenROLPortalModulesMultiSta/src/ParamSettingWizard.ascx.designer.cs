namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy {
    
    
    /// <summary>
    /// ParamSettingWizard 的模块类
    /// </summary>
    public partial class ParamSettingWizard {
    }
}
