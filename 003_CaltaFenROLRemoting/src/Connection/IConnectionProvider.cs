namespace CaltaFen.ROL.Remoting.Connection
{
    /// <summary>
    /// 连接对象生产工厂
    /// </summary>
    public interface IConnectionProvider<T>
        where T : IConnection
    {
        /// <summary>
        /// 创建一个
        /// </summary>
        /// <returns></returns>
        T Create();
    }
}
