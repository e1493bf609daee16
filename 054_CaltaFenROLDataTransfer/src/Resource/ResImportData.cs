/*
 * Texts for jio import logs, from data generation through database import, calculation, check and
 * attachment import. The placeholder counts range from none to five, with
 * LineValueCountNotEqualFieldsCount using all five in its listed order. UpdateEntityError leaves
 * out its own separator because its argument already starts with one; for example "：超长" gives
 * "更新单位数据时发生错误：超长". The timeout texts take a count of queries, not a time span.
 */
namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 导入数据（jio上报）的日志标题与内容。带 {n} 的按各处 string.Format 的参数顺序填写。
    /// </summary>
    public static class ResImportData
    {
        public const string ImportData = "导入数据";
        public const string ImportAttach = "导入附件";
        public const string GenerateDataByTaltalix = "jio生成数据";
        /// <summary>{0}：用时</summary>
        public const string GenerateDataByTaltalixFinished = "jio生成数据完成，用时{0}。";
        /// <summary>{0}：错误信息</summary>
        public const string GenerateDataByTaltalixHasError = "jio生成数据时发生错误：{0}";
        /// <summary>{0}：用时</summary>
        public const string GenerateClientXml = "生成客户端xml文件完成，用时{0}。";
        /// <summary>
        /// Same text as ResGenerateData.GenerateCanceled, kept as a separate constant.
        /// </summary>
        public const string GenerateCanceled = "生成已取消。";
        public const string AllEntityHasError = "所有单位都有错误，没有可以导入的单位。";
        /// <summary>
        /// Fixed text with no placeholders, unlike the shorter TooManyError on the next line.
        /// </summary>
        public const string CanntUploadForTooManyError = "错误过多，不能上报。";
        public const string TooManyError = "错误过多。";
        /// <summary>{0}：用时</summary>
        public const string ImportFinished = "导入完成，用时{0}。";
        /// <summary>{0}：用时</summary>
        public const string ImportToDbFinished = "数据导入数据库完成，用时{0}。";
        /// <summary>{0}：异常信息</summary>
        public const string ImportWithEx = "导入时发生异常：{0}";
        /// <summary>{0}：以“:”开头的异常信息</summary>
        public const string UpdateEntityError = "更新单位数据时发生错误{0}";
        /// <summary>{0}：存储表代码</summary>
        public const string UpdateEntitySuccess = "存储表【{0}】更新单位数据成功。";
        /// <summary>{0}：存储表代码</summary>
        public const string UpdateEntityFinishedWithWarning = "存储表【{0}】更新单位数据完成，有无法增加的单位，详见日志。";
        /// <summary>{0}：单位代码，{1}：错误信息</summary>
        public const string EntityImportWithError = "单位【{0}】导入时有错误：{1}";
        /// <summary>{0}：用时</summary>
        public const string CalFinishedSuccess = "运算完成，用时{0}。";
        /// <summary>{0}：用时，{1}：错误信息</summary>
        public const string CalFinishedWithError = "运算完成，用时{0}，有错误：{1}";
        /// <summary>{0}：等待的查询次数</summary>
        public const string CalOutTime = "运算等待超时（已查询{0}次），运算仍未完成。";
        /// <summary>{0}：用时，{1}：有错误的单位数</summary>
        public const string CheckFinishedSuccess = "审核完成，用时{0}，{1}个单位有审核错误。";
        /// <summary>{0}：用时，{1}：错误信息</summary>
        public const string CheckFinishedWithError = "审核完成，用时{0}，有错误：{1}";
        /// <summary>{0}：等待的查询次数</summary>
        public const string CheckOutTime = "审核等待超时（已查询{0}次），审核仍未完成。";
        /// <summary>{0}：表代码，{1}：删除行数，{2}：插入行数，{3}：用时</summary>
        public const string ImportTableDataFinish = "表【{0}】导入完成：删除{1}行，插入{2}行，用时{3}。";
        /// <summary>{0}：表代码</summary>
        public const string ImportTableFailure = "表【{0}】导入失败。";
        /// <summary>{0}：表代码，{1}：异常信息</summary>
        public const string ImportTableHasException = "表【{0}】导入时发生异常：{1}";
        /// <summary>{0}：文件路径，{1}：行号，{2}：行内容，{3}：行中值的个数，{4}：指标个数</summary>
        public const string LineValueCountNotEqualFieldsCount = "文件【{0}】第{1}行【{2}】有{3}个值，与指标个数{4}不等，已跳过。";
        /// <summary>{0}：表代码</summary>
        public const string NoDataFileForTable = "表【{0}】没有数据文件。";
        /// <summary>{0}：表代码</summary>
        public const string NoValidDataInFileForTable = "表【{0}】的数据文件中没有有效数据。";
        /// <summary>{0}：表代码</summary>
        public const string NoDwzdmField = "表【{0}】没有单位主代码字段。";
        /// <summary>{0}：表代码</summary>
        public const string NoSqField = "表【{0}】没有时期字段。";
        /// <summary>{0}：表代码</summary>
        public const string NoNormalFieldCanImport = "表【{0}】没有可以导入的普通指标。";
        /// <summary>{0}：指标全名，{1}：异常信息</summary>
        public const string ImportAttachFailureWithException = "指标【{0}】的附件导入失败：{1}";
        /// <summary>
        /// Fixed attachment-outcome texts with no placeholders.
        /// </summary>
        public const string ImportAttachSuccess = "附件导入成功。";
        public const string NoAttachCanImport = "没有可以导入的附件。";
    }
}
