/*
 * Lets the framework's binary client formatter provider build its sink, then wraps that sink in
 * the compressing BinaryClientFormatterSink. The constructors and Next pass straight through to
 * the wrapped provider.
 */
using System.Collections;
using System.Runtime.Remoting.Channels;

namespace CaltaFen.ROL.Remoting.Channels
{
    public class BinaryClientFormatterSinkProvider : IClientFormatterSinkProvider
    {
        private readonly System.Runtime.Remoting.Channels.BinaryClientFormatterSinkProvider _provider;

        public BinaryClientFormatterSinkProvider()
        {
            _provider = new System.Runtime.Remoting.Channels.BinaryClientFormatterSinkProvider();
        }

        public BinaryClientFormatterSinkProvider(IDictionary properties, ICollection providerData)
        {
            _provider = new System.Runtime.Remoting.Channels.BinaryClientFormatterSinkProvider(properties, providerData);
        }

        public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData)
        {
            IClientChannelSink innerSink = _provider.CreateSink(channel, url, remoteChannelData);
            // The cast requires the framework's sink to implement IClientFormatterSink; if it does
            // not, an InvalidCastException is thrown.
            return new BinaryClientFormatterSink((IClientFormatterSink)innerSink);
        }

        public IClientChannelSinkProvider Next
        {
            get
            {
                return _provider.Next;
            }
            set
            {
                _provider.Next = value;
            }
        }
    }
}
