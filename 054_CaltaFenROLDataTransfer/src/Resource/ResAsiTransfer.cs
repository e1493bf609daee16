/*
 * Constant texts for Asi transfer logs, shared by upload and download. Placeholders are
 * positional, so their order in a text can differ from the argument order; for example,
 * TransferFinishSuccess formatted with "3秒", "上传" gives "上传完成，用时3秒。". Because these are const,
 * their values are compiled into calling code, so a changed text reaches other assemblies only
 * after they are rebuilt.
 */
namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// Asi 传输（上传、下载共用）的日志标题与内容。带 {n} 的按各处 string.Format 的参数顺序填写。
    /// </summary>
    public static class ResAsiTransfer
    {
        /// <summary>{0}：传输说明</summary>
        public const string Begin = "开始{0}。";
        /// <summary>{0}：用时；{1}：传输说明</summary>
        public const string TransferFinishSuccess = "{1}完成，用时{0}。";
        /// <summary>{0}：用时；{1}：异常信息；{2}：异常堆栈；{3}：传输说明</summary>
        public const string TransferFinishedWithEx = "{3}出现异常，用时{0}。异常信息：{1}\r\n{2}";
        /// <summary>{0}：用时；{1}：异常信息；{2}：传输说明</summary>
        public const string TransferFinishedWithExShowInUI = "{2}出现异常，用时{0}。异常信息：{1}";
        public const string PrepareFile = "准备文件";
        public const string ParserFile = "解析文件";
        /// <summary>
        /// Fixed text with no placeholders; it can be logged directly.
        /// </summary>
        public const string ParserFileFinished = "Asc参数文件、映射文件解析完成。";
        public const string ParserFileWithRo = "对照系统参数解析";
        public const string ParseFileWithRoFinished = "Asc参数与系统参数对照解析完成。";
        public const string EntityMapParser = "单位映射解析";
        /// <summary>{0}：冲突的映射，每行一条</summary>
        public const string EntityMapConfigConflict = "以下单位映射配置存在冲突：\r\n{0}";
        public const string ParamParser = "参数解析";
        /// <summary>{0}：表代码；{1}：字段代码</summary>
        public const string AscParamNotFind = "Asc参数中找不到字段{0}.{1}。";
        /// <summary>{0}：表代码；{1}：字段代码</summary>
        public const string AscParamNotFindInSelectForm = "字段{0}.{1}不在所选报表中，已略过。";
    }
}
