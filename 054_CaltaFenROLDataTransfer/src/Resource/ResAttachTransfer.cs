/*
 * Two fixed attachment-import texts with no placeholders.
 */
namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 附件传输的日志标题与内容。
    /// </summary>
    public static class ResAttachTransfer
    {
        public const string AttachImport = "附件导入";
        public const string ImportAttachError = "有附件导入失败，详见日志。";
    }
}
