using System;
using System.Collections;
using System.Collections.Generic;
using CaltaFen.ROL.Remoting.Rtcp;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;

namespace CaltaFen.ROL.Remoting.Channels
{
    public class RtcpClientChannel : IChannelReceiver, IChannelSender, ISecurableChannel, IRtcpMessageHandlerProvider, IDisposable
    {
        private readonly int _priority;
        private readonly RtcpClient _client;

        public RtcpClientChannel(IDictionary properties, IClientChannelSinkProvider clientSinkProvider, IServerChannelSinkProvider serverSinkProvider)
        {
            // The GUID is written back into properties as "portName" and becomes the client id
            // that each new connection sends first.
            string portname = Guid.NewGuid().ToString();
            properties["portName"] = portname;
            _priority = properties.Contains("priority") ? int.Parse((string)properties["priority"]) : 0;
            // Defaults to 10 and is passed to every handler as its maxConnects value.
            int connects = properties.Contains("connects") ? int.Parse((string)properties["connects"]) : 10;
            // The value is read as TimeSpan ticks, so "600000000" means 60 seconds; without it the
            // timeout is one minute.
            TimeSpan timeout = properties.Contains("timeout") ? new TimeSpan(long.Parse((string)properties["timeout"])) : new TimeSpan(0, 0, 1, 0);
            _client = new RtcpClient(connects, this) { ClientId = portname, Timeout = timeout };
        }

        public string Parse(string url, out string objectURI)
        {
            if (url.StartsWith("rtcp://"))
            {
                int index = url.IndexOf('/', 7);
                if (index >= 0)
                {
                    objectURI = url.Substring(index);
                    return url.Substring(7, index-7);
                }
                else
                {
                    objectURI = "/";
                    return url.Substring(7);
                }
            }
            else
            {
                objectURI = url;
                return "";
            }   
        }

        public int ChannelPriority
        {
            get { return _priority; }
        }

        public string ChannelName { get {return "rtcp client"; } }

        public IMessageSink CreateMessageSink(string url, object remoteChannelData, out string objectURI)
        {
            if (!string.IsNullOrEmpty(url) && url.StartsWith("rtcp://"))
            {
                return new RtcpMessageSink(Parse(url, out objectURI), this,this,null);
            }
            ChannelDataStore remoteChannel;
            // When no rtcp url is given, the first rtcp URI in the remote channel data is used; a
            // null return tells remoting this channel cannot reach the target.
            if (remoteChannelData != null && (remoteChannelData is ChannelDataStore))
            {
                remoteChannel = (ChannelDataStore)remoteChannelData;
                foreach (string remoteUrl in remoteChannel.ChannelUris)
                {
                    if (!string.IsNullOrEmpty(remoteUrl) && remoteUrl.StartsWith("rtcp://"))
                    {
                        return new RtcpMessageSink(Parse(remoteUrl, out objectURI),this,this,null);
                    }
                }
            }
            objectURI = null;
            return null;
        }

        public string[] GetUrlsForUri(string objectURI)
        {
            return new[] {"rtcp://"+_client.ClientId + objectURI};
        }

        public void StartListening(object data)
        {
        }

        public void StopListening(object data)
        {
        }

        public object ChannelData
        {
            // A new ChannelDataStore is built on each get and advertises only this client's rtcp
            // address.
            get { return new ChannelDataStore(new[]{"rtcp://" + _client.ClientId}); }
        }

        public bool IsSecured { get; set; }

        public void Clean()
        {
            lock (_client)
            {
            }
        }
        public RtcpMessageHandler GetHandler(string address)
        {
            RtcpMessageHandler handler;
            lock (_client)
            {
                // Locking on _client makes lookups through this channel run one at a time, so two
                // calls for the same address do not both create a handler.
                handler = _client.GetHandler(address);
            }
            return handler;
        }

        public void Dispose()
        {
            lock (_client)
            {
                _client.Dispose();
            }
        }
    }
}
