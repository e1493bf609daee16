using System;
using System.Collections.Generic;

namespace CaltaFen.Framework.Msg
{
    /// <summary>
    /// Hands messages between the parts of a window: a listener registers for a message type (a
    /// message of a derived type reaches it too), SendMessage gives a message to every listener
    /// registered for its type, in the order they registered, each once.
    /// </summary>
    public class MessageHandler
    {
        private readonly Dictionary<Type, List<IMessageListener>> _listeners = new Dictionary<Type, List<IMessageListener>>();

        public void Register(Type msgType, IMessageListener listener)
        {
            lock (_listeners)
            {
                List<IMessageListener> list;
                if (!_listeners.TryGetValue(msgType, out list))
                {
                    list = new List<IMessageListener>();
                    _listeners.Add(msgType, list);
                }
                if (!list.Contains(listener))
                {
                    list.Add(listener);
                }
            }
        }

        public void UnRegister(Type msgType, IMessageListener listener)
        {
            lock (_listeners)
            {
                List<IMessageListener> list;
                if (_listeners.TryGetValue(msgType, out list))
                {
                    list.Remove(listener);
                }
            }
        }

        /// <summary>
        /// Gives the message to the listeners of its type and of its base types. The listeners
        /// are taken before the first is called, so one may register or unregister meanwhile.
        /// </summary>
        public void SendMessage(object sender, object msg)
        {
            if (msg == null)
            {
                return;
            }
            var receivers = new List<IMessageListener>();
            lock (_listeners)
            {
                for (Type type = msg.GetType(); type != null; type = type.BaseType)
                {
                    List<IMessageListener> list;
                    if (_listeners.TryGetValue(type, out list))
                    {
                        foreach (IMessageListener listener in list)
                        {
                            if (!receivers.Contains(listener))
                            {
                                receivers.Add(listener);
                            }
                        }
                    }
                }
            }
            foreach (IMessageListener listener in receivers)
            {
                listener.OnMessage(sender, msg);
            }
        }
    }
}
