using Portal.API.Para;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport
{
    /// <summary>
    /// 数据导入导出模块的模块标识与模块参数名
    /// </summary>
    public static class ModuleStaticDef
    {
        /// <summary>
        /// 批量导出模块
        /// </summary>
        public const string BatchExport = "BatchExport";

        /// <summary>
        /// 模块参数：报表归类（任务组）
        /// </summary>
        public const string ParaTaskGroup = ModuleParamConst.ParamName_TaskGrp;
    }
}
