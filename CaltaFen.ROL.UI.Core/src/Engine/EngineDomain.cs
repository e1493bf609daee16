/*
 * Holds the models created for one domain of one request, in request order, and lets them find
 * each other by name or type, share the request's user data and exchange messages by name.
 * Listeners last only as long as this object, which is one request. Name lookups return the first
 * match, so when names repeat only the earlier model can be reached.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.Core.Engine
{
    /// <summary>
    /// 引擎中处理一个请求域时的模型集合，供模型相互查找并读取请求的用户数据。
    /// </summary>
    public class EngineDomain : IDomain
    {
        private readonly List<Model> _models = new List<Model>();
        private readonly Dictionary<String, Object> _userData;
        private readonly Dictionary<String, List<MessageListener>> _listeners = new Dictionary<String, List<MessageListener>>();

        /// <summary>构造域</summary>
        /// <param name="name">域名</param>
        /// <param name="userData">请求的用户数据</param>
        public EngineDomain(String name, Dictionary<String, Object> userData)
        {
            Name = name;
            // A null argument gives a private empty dictionary, so reads and writes never fail on
            // null; otherwise writes go straight into the caller's dictionary.
            _userData = userData ?? new Dictionary<String, Object>();
        }

        /// <summary>域名。</summary>
        public String Name { get; private set; }

        /// <summary>处理请求的引擎会话。</summary>
        public EngineSession Session { get; internal set; }

        /// <summary>域中的模型，按请求中的顺序。</summary>
        public IList<Model> Models
        {
            get { return _models; }
        }

        internal void Add(Model model)
        {
            _models.Add(model);
        }

        /// <summary>按实例名查找模型，找不到返回 null。</summary>
        public IModel FindModel(String name)
        {
            foreach (var model in _models)
            {
                if (model.Name == name) return model;
            }
            return null;
        }

        /// <summary>查找第一个实现 T 的模型，找不到返回 null。</summary>
        public IModel FindModel<T>()
        {
            foreach (var model in _models)
            {
                // Matching follows assignability in request order, so a base type or interface
                // returns the first model that implements it.
                if (model is T) return model;
            }
            return null;
        }

        /// <summary>按实例名取模型的数据提供器，找不到返回 null。</summary>
        public IProvider FindProvider(String name)
        {
            var model = FindModel(name);
            return model == null ? null : model.Provider;
        }

        /// <summary>请求的用户数据，随应答返回客户端。</summary>
        public Dictionary<String, Object> UserState
        {
            get { return _userData; }
        }

        /// <summary>设置请求的用户数据。</summary>
        public void SetUserData(String key, Object value)
        {
            _userData[key] = value;
        }

        /// <summary>读取请求的用户数据，没有时返回 null。</summary>
        public Object GetUserData(String key)
        {
            Object value;
            // A missing key and a key stored with null both read as null.
            return _userData.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>按消息名登记接收方法。</summary>
        public void RegMessageListener(String messageName, MessageListener listener)
        {
            if (listener == null) throw new ArgumentNullException("listener");
            List<MessageListener> list;
            // Listeners are kept per name in registration order; registering the same listener
            // twice makes it run twice.
            if (!_listeners.TryGetValue(messageName, out list))
            {
                list = new List<MessageListener>();
                _listeners[messageName] = list;
            }
            list.Add(listener);
        }

        /// <summary>把消息按登记顺序交给以 messageName 登记的方法；没有登记时什么也不做。</summary>
        /// <param name="sender">发送消息的模型的实例名</param>
        /// <param name="messageName">消息名</param>
        /// <param name="message">消息</param>
        public void SendMessage(String sender, String messageName, Object message)
        {
            List<MessageListener> list;
            if (!_listeners.TryGetValue(messageName, out list)) return;
            // Looping over a copy lets a listener register more listeners for the same name
            // without breaking the loop; those run from the next send on. An exception from a
            // listener stops the rest and reaches the sender.
            foreach (var listener in list.ToArray())
            {
                listener(sender, message);
            }
        }
    }
}
