namespace CaltaFen.ROL.UI.Common
{
    /// <summary>
    /// 文件类型
    /// </summary>
    public enum FileType
    {
        /// <summary>
        /// The numbering starts at 1, so default(FileType) matches no member.
        /// </summary>
        Zip = 1,
        Image = 2
    }
}
