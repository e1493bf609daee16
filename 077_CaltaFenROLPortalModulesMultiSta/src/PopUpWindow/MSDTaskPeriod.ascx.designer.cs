namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow {
    
    
    /// <summary>
    /// MSDTaskPeriod 的模块类
    /// </summary>
    public partial class MSDTaskPeriod {
    }
}
