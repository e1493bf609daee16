/*
 * Starts an RtcpServer on the configured port as soon as it is constructed and advertises the
 * server's URLs as its channel data. Object URLs are those server URLs with the object URI
 * appended. Outgoing calls to rtcp URLs get an RtcpMessageSink that takes handlers from the server
 * by address. Configured static Dispose methods run each time the server reports a closed
 * connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using CaltaFen.ROL.Remoting.Rtcp;

namespace CaltaFen.ROL.Remoting.Channels
{
    public class RtcpServerChannel : IChannelReceiver, IChannelSender, ISecurableChannel, IRtcpMessageHandlerProvider
    {
        private readonly string _machineName;
        private readonly bool _useIpAddress;
        private readonly int _priority;
        private readonly RtcpServer _server;
        private readonly ChannelDataStore _channelData;
        private readonly MethodInfo[] _onThreadDisposes;

        public RtcpServerChannel(IDictionary properties, IClientChannelSinkProvider clientSinkProvider, IServerChannelSinkProvider serverSinkProvider)
        {
            // Every channel instance writes a fresh GUID into properties as portName.
            properties["portName"] = Guid.NewGuid().ToString();
            // machineName and useIpAddress are stored here and handed to the server before it
            // starts listening.
            _machineName = properties.Contains("machineName") ? (string)properties["machineName"] : null;
            _useIpAddress = properties.Contains("useIpAddress") ? bool.Parse((string)properties["useIpAddress"]) : false;
            _priority = properties.Contains("priority") ? int.Parse((string)properties["priority"]) : 0;
            int port = properties.Contains("port") ? int.Parse((string)properties["port"]) : 0;
            // Uses the same "TypeName,AssemblyName;..." format and silent skipping of bad entries
            // as BinaryServerFormatterSinkProvider.
            string dispose = properties.Contains("threadDispose") ? (string)properties["threadDispose"] : null;
            if (!string.IsNullOrEmpty(dispose))
            {
                List<MethodInfo> methods = new List<MethodInfo>();
                foreach (string info in dispose.Split(';'))
                {
                    string[] f = info.Split(',');
                    if (f.Length >= 2)
                    {
                        try
                        {
                            Assembly assembly = Assembly.Load(f[1].Trim());
                            Type type = assembly.GetType(f[0].Trim());
                            MethodInfo m = type.GetMethod("Dispose");
                            methods.Add(m);
                        }
                        catch (Exception)
                        { }
                    }
                }
                if (methods.Count>0)
                {
                    _onThreadDisposes = methods.ToArray();
                }
            }

            // The server is configured and started inside the constructor, so listening begins
            // before StartListening is ever called; _channelData is built afterwards from the Urls
            // the server reports at that point.
            _server = new RtcpServer(port,this);
            _server.UseIpAddress = this._useIpAddress;
            _server.MachineName = this._machineName;
            _server.StartListener();
            if (_onThreadDisposes != null)
            {
                // Attached only when dispose methods were found, and only after StartListener, so
                // no hooks run for a connection that closes before this line.
                _server.OnConnectClosed += ServerOnConnectClosed;
            }
            _channelData = new ChannelDataStore(_server.Urls);
        }

        private void ServerOnConnectClosed(object sender, EventArgs e)
        {
            if (_onThreadDisposes != null)
            {
                foreach (MethodInfo method in _onThreadDisposes)
                {
                    try
                    {
                        // Static parameterless Dispose methods are invoked with no target;
                        // exceptions are swallowed so each method still gets its turn.
                        method.Invoke(null, new object[0]);
                    }
                    catch (Exception)
                    { }
                }
            }
        }

        public string Parse(string url, out string objectURI)
        {
            if (url.StartsWith("rtcp://"))
            {
                int index = url.IndexOf('/', 7);
                if (index >= 0)
                {
                    objectURI = url.Substring(index);
                    return url.Substring(7, index - 7);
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

        public string ChannelName
        {
            get { return "rtcp server"; }
        }

        public IMessageSink CreateMessageSink(string url, object remoteChannelData, out string objectURI)
        {
            if (!string.IsNullOrEmpty(url) &&url.StartsWith("rtcp://"))
            {
                // Only explicit rtcp URLs are handled; unlike the client channel, remote channel
                // data is never consulted and null is returned.
                return new RtcpMessageSink(Parse(url, out objectURI),this,this,null);
            }
            objectURI = null;
            return null;
        }

        public string[] GetUrlsForUri(string objectURI)
        {
            List<string> urls=new List<string>();
            foreach (string url in _channelData.ChannelUris)
            {
                urls.Add(url+objectURI);
            }
            return urls.ToArray();
        }

        public void StartListening(object data)
        {
            _server.StartListener();
        }

        public void StopListening(object data)
        {
            _server.StopListener();
        }

        public object ChannelData { get { return _channelData; } }

        public bool IsSecured { get; set; }

        public RtcpMessageHandler GetHandler(string address)
        {
            return _server.GetHandler(address);
        }
    }
}
