/*
 * Contract for a pool of IConnection objects. Callers get a connection with GetConnection and
 * report activity through Tick so idle cleaning is deferred. They may force cleaning with Clean or
 * shut the pool down through Dispose. Register adds connections created elsewhere, such as sockets
 * a server has accepted.
 */
using System;

namespace CaltaFen.ROL.Remoting.Connection
{
    public interface IConnectionPool<T> : IDisposable
        where T : IConnection
    {
        /// <summary>
        /// 定时回收时间
        /// </summary>
        TimeSpan CleanTimeout { get; }

        /// <summary>
        /// 最大连接数
        /// </summary>
        int MaxConnects { get; }

        /// <summary>
        /// 获取一个连接
        /// </summary>
        /// <returns></returns>
        T GetConnection();

        /// <summary>
        /// 标记上一次访问时间
        /// </summary>
        void Tick();

        /// <summary>
        /// 上次访问时间
        /// </summary>
        DateTime LastTick { get; }

        /// <summary>
        /// 执行清理功能
        /// </summary>
        void Clean();

        /// <summary>
        /// 返回当前是否连接
        /// </summary>
        bool Connected { get; }

        /// <summary>
        /// 注册
        /// </summary>
        /// <param name="connection"></param>
        void Register(T connection);

        /// <summary>
        /// 连接数量
        /// </summary>
        int Connects { get; }
    }
}
