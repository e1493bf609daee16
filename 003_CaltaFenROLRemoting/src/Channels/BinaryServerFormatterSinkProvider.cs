/*
 * Delegates sink creation and channel data to the framework's binary server formatter provider and
 * wraps each sink in the compressing BinaryServerFormatterSink. The "threadDispose" property names
 * static Dispose methods to run after every processed message. The constructor resolves them once,
 * and CreateSink subscribes the handler only when at least one was found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Channels;

namespace CaltaFen.ROL.Remoting.Channels
{
    public class BinaryServerFormatterSinkProvider : IServerFormatterSinkProvider
    {
        private readonly System.Runtime.Remoting.Channels.BinaryServerFormatterSinkProvider _provider;
        /// <summary>
        /// Stays null unless at least one method was resolved; CreateSink and the handler both test
        /// for that null.
        /// </summary>
        private readonly MethodInfo[] _onThreadDisposes;
        public BinaryServerFormatterSinkProvider()
        {
            _provider = new System.Runtime.Remoting.Channels.BinaryServerFormatterSinkProvider();
        }

        public BinaryServerFormatterSinkProvider(IDictionary properties, ICollection providerData)
        {
            _provider = new System.Runtime.Remoting.Channels.BinaryServerFormatterSinkProvider(properties, providerData);

            // Expects a semicolon-separated list of "TypeName,AssemblyName" pairs, so
            // "A.B,Lib;C.D,Lib2" gives two entries; an entry with fewer than two comma parts is
            // skipped.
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
                            // Any exception while loading the assembly, finding the type or
                            // finding its public Dispose method is swallowed, which drops that
                            // entry without stopping the others.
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
        }

        public void GetChannelData(IChannelDataStore channelData)
        {
            _provider.GetChannelData(channelData);
        }

        public IServerChannelSink CreateSink(IChannelReceiver channel)
        {
            var msink=new BinaryServerFormatterSink(_provider.CreateSink(channel));
            if (_onThreadDisposes != null)
            {
                msink.ProcessMessaged += MsinkProcessMessaged;
            }
            return msink;
        }

        public IServerChannelSinkProvider Next
        {
            get
            {
                return _provider.Next;
            }
            set { _provider.Next = value; }
        }

        private void MsinkProcessMessaged(object sender, EventArgs e)
        {
            if (_onThreadDisposes != null)
            {
                foreach (MethodInfo method in _onThreadDisposes)
                {
                    try
                    {
                        // Each method is invoked with a null target and no arguments, so only a
                        // static parameterless Dispose succeeds; exceptions are swallowed so one
                        // failure does not skip the rest.
                        method.Invoke(null,new object[0]);
                    }
                    catch(Exception)
                    { }
                }
            }
        }
    }
}
