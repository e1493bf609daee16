namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 描述：扩充数据定义管理器接口.
    /// </summary>
    public interface IDataDefintionsManagerExtend : IDataDefinitionsManager
    {
        /// <summary>获取设计阶段检查规则使用SQL的控制器</summary>
        ICheckRegulationUseSQL GetDesignTimeCheckRegulationUseSQLCtrl();
        /// <summary>获取运行阶段检查规则使用SQL的控制器</summary>
        ICheckRegulationUseSQL GetRuntimeCheckRegulationUseSQLCtrl();
    }
}
