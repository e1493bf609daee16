/*
 * Maps an address to the RtcpMessageHandler that should carry calls for it.
 */
using CaltaFen.ROL.Remoting.Rtcp;

namespace CaltaFen.ROL.Remoting.Channels
{
    /// <summary>
    /// 消息处理提供器
    /// </summary>
    public interface IRtcpMessageHandlerProvider
    {
        RtcpMessageHandler GetHandler(string address);
    }
}
