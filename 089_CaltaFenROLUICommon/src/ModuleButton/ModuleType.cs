namespace CaltaFen.ROL.UI.Common.ModuleButton
{
    /// <summary>
    /// 模块代码: the names under which modules register their buttons (ModulePlugin.Code,
    /// ModuleConfigration.ModuleName).
    /// </summary>
    public static class ModuleType
    {
        /// <summary>
        /// 数据录入
        /// </summary>
        public const string DataInput = "DataInput";
    }
}
