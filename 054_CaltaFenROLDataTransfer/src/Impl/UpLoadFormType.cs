namespace CaltaFen.ROL.DataTransfer.Impl
{
    /// <summary>
    /// 上报的表格类型
    /// </summary>
    public enum UpLoadFormType : byte
    {
        /// <summary>
        /// 一般表格
        /// </summary>
        Normal,
        /// <summary>
        /// 文本类型表格
        /// </summary>
        ft_TextInfo = 2,
        /// <summary>
        /// 附件类型表格
        /// </summary>
        ft_Attached,
        /// <summary>
        /// Compose: the value ServerXmlCach.AddPropertyToDwInfo and ServerXmlCach.CreateFmdmTable use.
        /// </summary>
        Compose = 4,
    }
}
