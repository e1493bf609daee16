namespace CaltaFen.ROL.UI.DataInput.Plugin
{
    /// <summary>
    /// 当前数据链接的参数描述
    /// </summary>
    public interface ICellParaInfo {
        /// <summary>
        /// 数据链接所在浮动区唯一标识
        /// </summary>
        int DataRegionId { get; set; }
        /// <summary>
        /// 数据链接唯一标识
        /// </summary>
        int DataLinkId { get; set; }
    }
}
