namespace CaltaFen.ROL.DataTransfer.Interface
{
    /// <summary>
    /// 描叙Root节点的接口
    /// </summary>
    public interface IRootInfo
    {
        /// <summary>
        /// 任务的资源
        /// </summary>
        string TaskSign { get; }

        /// <summary>
        /// 会计期间资源
        /// </summary>
        string Period { get; }
        /// <summary>
        /// 是否错误审核
        /// </summary>
        bool IsErrorCheck { get; }
        /// <summary>
        /// 数据区域编码。
        /// </summary>
        string DataAreaCode { get; set; }
        /// <summary>
        /// 客户端数据集编码
        /// </summary>
        string DataFileEncodingName { get; set; }

        /// <summary>
        /// 任务前缀。
        /// </summary>
        /// <returns></returns>
        string TaskPrefix { get;  }
    }
}
