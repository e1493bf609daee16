/*
 * Compile-time string constants only; other assemblies embed their values at build, so a changed
 * text needs those callers rebuilt.
 */
namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// Jio传输准备文件的日志标题与内容。带 {n} 的按各处 string.Format 的参数顺序填写。
    /// </summary>
    public static class ResPrepareFile
    {
        public const string PrepareFile = "准备文件";
        /// <summary>
        /// Title variant for the file-enumeration step, kept separate from the plain PrepareFile
        /// title.
        /// </summary>
        public const string PrepareFiles = "准备文件（枚举文件）";
        public const string PrepareFileStart = "开始准备文件。";
        /// <summary>{0}：用时</summary>
        public const string PrepareFileEnd = "准备文件完成，用时{0}。";
    }
}
