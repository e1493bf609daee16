/*
 * Fixed texts for entity-check transfer logs. Only NoEntityCheckConditionInTask takes an argument,
 * the task title; the others are logged as they stand. Being const, their values are copied into
 * callers at compile time.
 */
namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 单位核对信息传输的日志标题与内容。带 {n} 的按各处 string.Format 的参数顺序填写。
    /// </summary>
    public static class ResEntityCheck
    {
        public const string EntityCheckTransfer = "单位核对信息传输";
        /// <summary>{0}：任务标题</summary>
        public const string NoEntityCheckConditionInTask = "任务【{0}】没有设置单位核对条件。";
        public const string EntityCheckUploadSuccess = "单位核对信息上传成功。";
        public const string SaveEntityCheckFailure = "单位核对信息保存失败。";
        public const string NoEntityCheckInfoCanUpload = "没有可上传的单位核对信息。";
        public const string CreateEntityCheckFileSuccess = "单位核对文件生成成功。";
        public const string NoEntityCheckInRo = "系统中没有单位核对信息。";
        public const string JsyyEnumConflictInRoNb = "JSYY枚举在系统与上报文件中不一致。";
        public const string CanntReadJsyyEnumInfo = "无法读取JSYY枚举信息。";
    }
}
