namespace CaltaFen.ROL.DataModel.Impl
{
    /// <summary>
    /// 缓存的刷新模式(与数据源的连接方式)
    /// </summary>
    public enum ConnectMode
    {
        /// <summary>
        /// 未指定(默认)
        /// </summary>
        cn_none = 0,
        /// <summary>
        /// 保持连接,随数据源刷新
        /// </summary>
        cn_Connected = 1,
        /// <summary>
        /// 断开连接,按需刷新
        /// </summary>
        cn_Disconnected = 2
    }
}
