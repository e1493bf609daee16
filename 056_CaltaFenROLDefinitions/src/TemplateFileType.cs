namespace CaltaFen.ROL.Definitions {
    /// <summary>
    /// 模板文件类型
    /// </summary>
    public enum TemplateFileType {
        /// <summary>
        /// Zip archive.
        /// </summary>
        Zip,
        /// <summary>
        /// 图像文件
        /// </summary>
        Image,
        /// <summary>
        /// Html文件
        /// </summary>
        Html,
        /// <summary>
        /// Jpg文件
        /// </summary>
        Jpg
    }
}
