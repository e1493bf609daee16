/*
 * Wraps a TcpClient with a use count so several users can share one socket; the socket is closed
 * when the count drops to zero.
 */
using System.Net.Sockets;

namespace CaltaFen.ROL.Remoting.Connection
{
    /// <summary>
    /// tcp链接对象
    /// </summary>
    public class TcpConnection : IConnection
    {
        private readonly TcpClient _tcpClient;

        /// <summary>
        /// Starts at 0, so a Release without a matching Retion closes the client immediately.
        /// </summary>
        private int _refs;

        public TcpClient Client { get { return this._tcpClient; } }

        public TcpConnection(TcpClient tcpClient)
        {
            this._tcpClient = tcpClient;
        }

        /// <summary>
        /// 标记获取
        /// </summary>
        public void Retion()
        {
            this._refs++;
        }

        /// <summary>
        /// 标记释放
        /// </summary>
        public void Release()
        {
            this._refs--;
            // Any count at or below zero closes the client; a later Retion does not reopen it.
            if (this._refs <= 0)
            {
                //可以关闭
                this._tcpClient.Close();
            }
        }


        public bool Connected { get { return this._tcpClient.Connected; } }

    }
}
