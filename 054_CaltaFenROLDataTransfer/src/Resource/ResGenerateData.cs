/*
 * Texts for data-generation logs, including the jio package steps. Those with placeholders take at
 * most two arguments; the table-level texts take the table code as {0}. ModifyCultureSuccess takes
 * the old culture name first and the new one second, matching the wording.
 */
namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 生成（下发）数据的日志标题与内容。带 {n} 的按各处 string.Format 的参数顺序填写。
    /// </summary>
    public static class ResGenerateData
    {
        public const string GenerateData = "生成数据";
        /// <summary>
        /// Fixed text; the jio name is used as it stands.
        /// </summary>
        public const string GenerateTaltalixWithEntityError = "jio生成时单位有错误";
        /// <summary>{0}：表代码，{1}：用时</summary>
        public const string GenerateDataFinished = "表【{0}】数据生成完成，用时{1}。";
        /// <summary>{0}：表代码</summary>
        public const string NoDataInTable = "表【{0}】没有数据。";
        /// <summary>{0}：表代码</summary>
        public const string CanntFindDwzdmField = "表【{0}】中找不到单位主代码字段。";
        /// <summary>{0}：表代码，{1}：原单位代码</summary>
        public const string CanntFindMapInEntityMap = "表【{0}】：单位【{1}】在单位对照中找不到对应的单位。";
        /// <summary>{0}：单位代码，{1}：异常信息</summary>
        public const string GenerateAttachWithEx = "单位【{0}】生成附件时发生异常：{1}";
        public const string DataTransferFinish = "数据传输完成。";
        /// <summary>
        /// Same text as ResImportData.GenerateCanceled, but the two are separate constants, so
        /// changing one leaves the other as it is.
        /// </summary>
        public const string GenerateCanceled = "生成已取消。";
        /// <summary>{0}：用时</summary>
        public const string GenerateAllFileFinished = "全部数据文件生成完成，用时{0}。";
        /// <summary>{0}：用时</summary>
        public const string GenerateFinished = "生成完成，用时{0}。";
        /// <summary>{0}：用时</summary>
        public const string GenerateTaltalixByDataFileFinished = "由数据文件生成jio数据包完成，用时{0}。";
        /// <summary>{0}：异常信息</summary>
        public const string GenerateWithEx = "生成时发生异常：{0}";
        /// <summary>{0}：原区域设置名，{1}：当前区域设置名</summary>
        public const string ModifyCultureSuccess = "区域设置已由【{0}】改为【{1}】。";
        /// <summary>{0}：异常信息</summary>
        public const string ModifyCultureFailure = "修改区域设置失败：{0}";
    }
}
