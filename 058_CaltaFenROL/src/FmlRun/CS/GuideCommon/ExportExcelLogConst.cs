namespace CaltaFen.ROL.FmlRun.CS.GuideCommon
{
    /// <summary>
    /// 导出Excel日志常量类
    /// </summary>
    public class ExportExcelLogConst
    {
        /// <summary>
        /// 导出Excel日志类名称
        /// </summary>
        public const string ModelName = "ModelNExportExcelLog";
        /// <summary>
        /// 导出Excel日志类型号
        /// </summary>
        public const string ModelType = "ModelTExportExcelLog";
    }
}
