/*
 * Texts for entity upload logs. Most take the entity code as {0} and the name as {1}; for example
 * "001" and "甲单位" give "单位【001】甲单位上报成功。". CanntUploadEntityWithScriptEx instead takes the
 * exception message and stack.
 */
namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 单位上报的日志标题与内容。带 {n} 的按各处 string.Format 的参数顺序填写。
    /// </summary>
    public static class ResUploadEntity
    {
        public const string UploadEntity = "单位上报";
        /// <summary>{0}：单位代码，{1}：单位名称</summary>
        public const string UploadEntitySuccess = "单位【{0}】{1}上报成功。";
        /// <summary>{0}：单位代码，{1}：单位名称，{2}：异常信息</summary>
        public const string UploadEntityWithException = "单位【{0}】{1}上报时发生异常：{2}";
        /// <summary>{0}：单位代码，{1}：单位名称</summary>
        public const string UploadEnittyWithoutAuth = "单位【{0}】{1}没有上报权限，不能上报。";
        /// <summary>{0}：单位代码，{1}：单位名称</summary>
        public const string CanntUploadEntityForNoGather = "单位【{0}】{1}未汇总，不能上报。";
        /// <summary>{0}：单位代码，{1}：单位名称，{2}：原因</summary>
        public const string CanntUploadEntityWithMsg = "单位【{0}】{1}不能上报：{2}";
        /// <summary>{0}：单位代码，{1}：单位名称</summary>
        public const string CanntUploadForTimeOutDeadTime = "单位【{0}】{1}已超过上报截止时间，不能上报。";
        /// <summary>{0}：单位代码，{1}：单位名称</summary>
        public const string CanntUploadEntityWithScriptError = "单位【{0}】{1}上报脚本执行出错，不能上报。";
        /// <summary>{0}：异常信息，{1}：堆栈</summary>
        public const string CanntUploadEntityWithScriptEx = "上报脚本执行时发生异常：{0}；{1}";
        /// <summary>
        /// Script-failure text without entity details.
        /// </summary>
        public const string CanntUploadForScriptError = "上报脚本执行出错，不能上报。";
        public const string NoFormulaCanCheck = "没有可以审核的公式。";
    }
}
