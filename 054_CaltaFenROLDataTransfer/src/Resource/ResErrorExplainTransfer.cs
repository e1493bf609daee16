/*
 * Texts for error-explanation transfer logs. MultiMatchFml places its arguments out of order:
 * called with form code, ID, expression, sequence number and matched expression, it shows {2}
 * before {1}, so the call must keep that argument order.
 */
namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 错误说明传输的日志标题与内容。带 {n} 的按各处 string.Format 的参数顺序填写。
    /// </summary>
    public static class ResErrorExplainTransfer
    {
        public const string ErrorExplainTransfer = "错误说明传输";
        /// <summary>{0}：公式ID</summary>
        public const string NoFindFml = "没有找到ID为{0}的审核公式。";
        /// <summary>{0}：异常信息</summary>
        public const string GenerateErrorExpainWithEx = "生成错误说明时发生异常：{0}";
        /// <summary>
        /// Fixed text with no placeholders.
        /// </summary>
        public const string NoErrorExplain = "没有可传输的错误说明。";
        /// <summary>{0}：所用时间</summary>
        public const string GenerateErrorExplainFinished = "错误说明生成完成，用时{0}。";
        public const string ExistNoMatchFml = "有错误说明找不到对应的审核公式，详见日志。";
        /// <summary>{0}：表单代码，{1}：公式代码，{2}：公式表达式，{3}：错误信息</summary>
        public const string NoMatchFml = "表单【{0}】中代码为【{1}】、表达式为【{2}】的公式找不到对应的审核公式：{3}";
        /// <summary>{0}：表单代码，{1}：公式ID，{2}：公式表达式，{3}：匹配到的公式的序号，{4}：该公式的表达式</summary>
        public const string MultiMatchFml = "表单【{0}】中表达式为【{2}】的公式匹配到多个审核公式，第{3}个：ID为{1}，表达式【{4}】。";
    }
}
