namespace CaltaFen.ROL.DataTransfer.Interface
{
    /// <summary>
    /// Throttling settings for transfer: the size of each block, the total size and the wait
    /// between blocks.
    /// </summary>
    public interface ITransportInfo
    {
        /// <summary>
        /// 传输速度阀值
        /// </summary>
        int BlockLength { get; }
        /// <summary>
        /// 传输总大小
        /// </summary>
        int TotalLength { get; }
        /// <summary>
        /// 传输等待时间
        /// </summary>
        int WaitingTime { get; }
    }
}
