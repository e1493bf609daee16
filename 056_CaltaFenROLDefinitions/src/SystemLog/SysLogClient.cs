using System;
using System.Net;
using System.Net.Sockets;
using CaltaFen.Nep;
using CaltaFen.Nep.DataAccess.Objects;


namespace CaltaFen.ROL.Definitions.SystemLog
{
    public class SysLogClient
    {
        public void AsyncSend(SyslogMessage message, IPEndPoint endPoint)
        {
            // Each send uses a new UdpClient, which the callback closes. Send errors raised by
            // EndSend are handled on the callback thread, and Close still runs.
            UdpClient sender = new UdpClient();
            sender.BeginSend(message.Text, message.Text.Length, endPoint, DefaultCallBack, sender);
        }

        private void DefaultCallBack(IAsyncResult asyncResult)
        {
            UdpClient sender = (UdpClient)asyncResult.AsyncState;
            try
            {
                sender.EndSend(asyncResult);
            }
            catch (SocketException)
            {
            }
            finally
            {
                sender.Close();
            }
        }
    }
}
