namespace CaltaFen.ROL.FmlRun.CheckResult
{
    /// <summary>
    /// 消息：显示错误类型变更
    /// </summary>
    public class MsgShowCheckErrorTypeChange
    {
        /// <summary>
        /// 是否显示错误
        /// </summary>
        public readonly bool IsShowError;

        /// <summary>
        /// 是否显示警告
        /// </summary>
        public readonly bool IsShowWarning;

        /// <summary>
        /// 是否显示提示
        /// </summary>
        public readonly bool IsShowPrompt;

        /// <summary>
        /// 审核报告是否显示
        /// </summary>
        public readonly bool IsShowReport;

        /// <summary>
        /// 构造器
        /// </summary>
        public MsgShowCheckErrorTypeChange(bool isShowError, bool isShowWaring, bool isShowPrompt, bool isShowReport)
        {
            // Each flag is fixed at construction, so a different display filter takes a new
            // message. The warning flag comes from the isShowWaring argument.
            IsShowError = isShowError;
            IsShowWarning = isShowWaring;
            IsShowPrompt = isShowPrompt;
            IsShowReport = isShowReport;
        }
    }
}
