/*
 * Constant message texts for the export log. Because they are const, their values are compiled
 * into each caller, so a changed text reaches other assemblies only after they are rebuilt.
 * Placeholders are positional, so a text may use them in any order as long as the callers'
 * argument positions stay the same. The Detail variants use \r\n to put the stack on its own line.
 */
namespace CaltaFen.ROL.Export
{
    /// <summary>
    /// 导出 Excel（及 PDF）的日志标题与内容。带 {n} 的按各处 string.Format 的参数顺序填写。
    /// </summary>
    public static class ResExportExcel
    {
        /// <summary>
        /// Texts with {n} must go through string.Format with more arguments than the highest index,
        /// or a FormatException is thrown. Plain texts like these two can be used directly.
        /// </summary>
        public const string ExportExcel = "导出Excel";
        public const string ExportFinished = "导出完成。";
        /// <summary>{0}：异常信息</summary>
        public const string ExportExcelWithEx = "导出时发生异常：{0}";
        /// <summary>{0}：异常信息，{1}：异常堆栈</summary>
        public const string ExportExcelWithExDetail = "导出时发生异常：{0}\r\n{1}";
        /// <summary>{0}：用时</summary>
        public const string ExportPdfFinished = "PDF导出完成，用时{0}。";
        /// <summary>{0}：单位，{1}：表单</summary>
        public const string FormNoData = "单位【{0}】的表单【{1}】没有数据。";
        /// <summary>{0}：单位，{1}：表单</summary>
        public const string FormNotActive = "单位【{0}】的表单【{1}】未启用，不导出。";
        /// <summary>{0}：用时</summary>
        public const string GenerateAllExcelAndZipFinished = "全部Excel文件生成并压缩完成，用时{0}。";
        /// <summary>{0}：用时</summary>
        public const string GenerateAllExcelFinish = "全部Excel文件生成完成，用时{0}。";
        /// <summary>{0}：单位，{1}：表单，{2}：用时，{3}：文件类型</summary>
        public const string GenerateDatFileFinish = "单位【{0}】的表单【{1}】生成{3}完成，用时{2}。";
        /// <summary>{0}：单位，{1}：错误信息</summary>
        public const string GenerateExcelFailure = "单位【{0}】生成Excel文件失败：{1}";
        /// <summary>{0}：单位，{1}：用时</summary>
        public const string GenerateExcelFinish = "单位【{0}】的Excel文件生成完成，用时{1}。";
        /// <summary>{0}：单位，{1}：表单，{2}：异常信息，{3}：异常堆栈</summary>
        public const string GenerateGridWithEx = "单位【{0}】的表单【{1}】生成表格数据时发生异常：{2}\r\n{3}";
        /// <summary>{0}：单位，{1}：表单</summary>
        public const string GenerateGridWithExForShow = "单位【{0}】的表单【{1}】生成表格数据时发生异常，详见日志。";
        /// <summary>{0}：单位，{1}：表单</summary>
        public const string GenerateGridWithNullGrid = "单位【{0}】的表单【{1}】没有生成表格数据。";
        /// <summary>{0}：错误信息</summary>
        public const string LoadEnumConfigFailure = "读取枚举导出设置失败：{0}";
        /// <summary>
        /// Has no placeholders or braces, so string.Format would leave it unchanged.
        /// </summary>
        public const string NoGridData = "没有可导出的表格数据。";
        /// <summary>{0}：单位</summary>
        public const string NoNullFormCanExport = "单位【{0}】没有可导出的非空表单。";
        /// <summary>{0}：文件，{1}：异常信息</summary>
        public const string SaveDatFileFailure = "保存dat文件【{0}】失败：{1}";
        /// <summary>{0}：文件，{1}：异常信息，{2}：异常堆栈</summary>
        public const string SaveDatFileFailureDetail = "保存dat文件【{0}】失败：{1}\r\n{2}";
        /// <summary>{0}：单位，{1}：表单，{2}：错误信息</summary>
        public const string SaveDatFileFailureWithEntityForm = "单位【{0}】的表单【{1}】保存dat文件失败：{2}";
        /// <summary>{0}：单位，{1}：表单，{2}：错误信息</summary>
        public const string SaveFormToExcelFailure = "单位【{0}】的表单【{1}】写入Excel失败：{2}";
        /// <summary>{0}：单位序号，{1}：单位，{2}：单位总数，{3}：表单总数</summary>
        public const string StartExportEntity = "开始导出第{0}个单位【{1}】（共{2}个单位，每个单位{3}张表单）。";
        /// <summary>{0}：表单序号，{1}：表单</summary>
        public const string StartExportForm = "开始导出第{0}张表单【{1}】。";
        /// <summary>{0}：序号，{1}：提示</summary>
        public const string DataLinkTotalWarning = "{0}：{1}；";
        /// <summary>{0}：单位，{1}：表单，{2}：各项提示</summary>
        public const string TotalInfoWarning = "单位【{0}】的表单【{1}】合计信息有误：{2}";
        /// <summary>{0}：单位，{1}：表单</summary>
        public const string TotalInfoWarningForShow = "单位【{0}】的表单【{1}】合计信息有误，详见日志。";
        /// <summary>
        /// File-type names without placeholders, suited to a slot such as {3} in
        /// GenerateDatFileFinish.
        /// </summary>
        public const string TempFileType = "dat文件";
        public const string PdfFileType = "PDF文件";
    }
}
