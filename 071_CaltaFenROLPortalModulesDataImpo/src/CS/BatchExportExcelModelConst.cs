/*
 * Declares only string constants for the batch Excel export model: a model name and model type,
 * keys for the export option flags, selection results and progress state, and the name of the
 * submit action. Being const, each value is copied into any assembly compiled against it, so
 * changing one means rebuilding those callers as well.
 */
namespace CaltaFen.ROL.Portal.Modules.DataImportExport.CS
{
    public static class BatchExportExcelModelConst
    {
        public const string ModelName = "ModelNBatchExportExcel";
        public const string ModelType = "ModelTBatchExportExcel";
        public const string TaskSelectInfo = "TaskSelectInfo";        // 选择的任务信息列表
        public const string EntityViewId = "EntityViewId";             // 由进度管理模块传入
        public const string EntitySelectKeyDatas = "EntitySelectKeyDatas";    // 对象选择组件选中的对象列表
        public const string FormSelectResult = "FormSelectResult";          //浮动数据项选择结果
        public const string FileNameRuleSelect = "FileNameRuleSelect";        // 文件名生成规则 
        public const string IsEmptyDataExport = "IsEmptyDataExport";          // 是否导出空表
        public const string IsFieldMeaning = "IsFieldMeaning";   //  是否展示数据项含义
        public const string IsContainTheme = "IsContainTheme";        // 是否包含样式
        public const string IsExportBackColor = "IsExportBackColor";     // 是否导出背景色
        public const string IsExportPrintLabel = "IsExportPrintLabel";    // 是否导出打印标签
        public const string FileType = "FileType";                  // 文件类型
        public const string ExportTitle = "ExportTitle";            // 导出进度页面中的表名
        public const string ExportData = "ExportData";              // 正在导出表的数据
        public const string CurStep = "CurStep";                 //当前正在操作的Step
        public const string AlertMessage = "AlertMessage";           //提供给客户端的消息
        public const string LogOtherInfo = "LogOtherInfo";             //提供导出日志信息
        /// <summary>
        /// Like ModelName and ModelType, and unlike the other keys, its value differs from the
        /// member name, so code matching this action must compare with "Submit".
        /// </summary>
        public const string ActionSubmit = "Submit";                //提交的动作
    }
}
