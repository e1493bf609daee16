namespace CaltaFen.ROL.UI.Model.Types
{
    /// <summary>
    /// 附件单元格所存文件的种类：普通文件或图片。
    /// </summary>
    public enum FileItemType
    {
        /// <summary>普通文件。</summary>
        File = 0,

        /// <summary>同 File。</summary>
        Normal = File,

        /// <summary>同 File。</summary>
        FT_FILE = File,

        /// <summary>图片。</summary>
        Picture = 1,

        /// <summary>同 Picture。</summary>
        Image = Picture,

        /// <summary>同 Picture。</summary>
        FT_IMAGE = Picture
    }
}
