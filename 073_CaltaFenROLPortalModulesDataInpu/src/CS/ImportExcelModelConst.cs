/*
 * Names for binding the Excel import dialog: its model name and type, the provider keys that
 * ImportExcelModel.Submit reads, and the "Submit" action it handles.
 */
namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin.CS
{
    /// <summary>
    /// 数据绑定常量
    /// </summary>
    public class ImportExcelModelConst
    {
        public const string ModelName = "ModelNImportExcelForm";//导入窗体模型名称

        public const string ModelType = "ModelTImportExcelForm";//导入窗体模型类名

        public const string TaskId = "TaskId";//任务绑定变量

        public const string Period = "Period";//任务绑定变量

        public const string AreaCode = "AreaCode";//任务绑定变量

        public const string EntityKeyData = "EntityKeyData";//任务绑定变量

        public const string FormId = "FormId";//任务绑定变量

        public const string IsAppend = "IsAppend";//任务绑定变量

        public const string FileGuid = "FileGuid";//任务绑定变量

        /// <summary>
        /// ImportExcelModel writes its success, error or validation text to this key.
        /// </summary>
        public const string AlertMsg = "AlertMsg";//弹出消息变量

        public const string FileName = "FileName";//文件名称

        public const string ActionSubmit = "Submit";//提交操作名称
    }
}
