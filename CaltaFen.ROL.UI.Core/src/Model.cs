/*
 * Base class for engine models, whose hooks the engine calls in a fixed order on each request: the
 * names are set, Provider is filled from the client, then Load, Action for each command, Unload
 * and Dispose. Whatever is in Provider after Unload goes back to the client. Domain is set before
 * Load, so messaging and sibling lookup already work in Load.
 */
using System;
using System.Collections;
using CaltaFen.ROL.UI.Core.Engine;

namespace CaltaFen.ROL.UI.Core
{
    /// <summary>
    /// 引擎模型的基类。引擎按请求中的模型类型创建实例，把提供器的值放入 Provider，
    /// 调用 Load，再按表达式调用 Action；Provider 中的值随应答返回客户端。
    /// </summary>
    public class Model : IModel, IDisposable, Entitys.IModelEntity
    {
        private readonly ProviderValues _provider = new ProviderValues();

        /// <summary>模型实例名。</summary>
        public String Name { get; internal set; }

        /// <summary>模型类型。</summary>
        public String ModelId { get; internal set; }

        /// <summary>false 表示模型第一次加载。</summary>
        public Boolean IsPostBack { get; internal set; }

        /// <summary>数据提供器的值；没有的键读出 null。</summary>
        public ProviderValues Provider
        {
            get { return _provider; }
        }

        IProvider IModel.Provider
        {
            get { return _provider; }
        }

        /// <summary>处理本次请求的上下文；引擎所在进程未启动应用程序时为 null。</summary>
        public CaltaFen.Nep.IContext Context { get; internal set; }

        /// <summary>模型所在的域。</summary>
        public EngineDomain Domain { get; internal set; }

        /// <summary>打开本模型的模型（本模型问不到的数据转问它）；引擎按请求创建的模型为 null。</summary>
        public Model Parent { get; set; }

        /// <summary>每次请求时，在执行命令之前调用。</summary>
        public virtual void Load()
        {
        }

        /// <summary>执行命令。</summary>
        /// <param name="name">命令名</param>
        public virtual void Action(String name)
        {
        }

        /// <summary>命令执行完、提供器的值返回客户端之前调用。</summary>
        public virtual void Unload()
        {
        }

        /// <summary>请求处理完后调用。</summary>
        public virtual void Dispose()
        {
        }

        /// <summary>登记按消息名接收消息的方法；同一域中以此名发送的消息都交给它。</summary>
        /// <param name="messageName">消息名（通常是消息类型的全名）</param>
        /// <param name="listener">接收方法</param>
        public void RegMessageListener(String messageName, MessageListener listener)
        {
            // Needs Domain, which the engine sets before Load; with a null Domain this call
            // throws.
            Domain.RegMessageListener(messageName, listener);
        }

        /// <summary>以本模型的名义向域中按消息名登记的方法发送消息。</summary>
        /// <param name="messageName">消息名</param>
        /// <param name="message">消息</param>
        public void SendMessage(String messageName, Object message)
        {
            // Listeners receive this model's instance name as the sender.
            Domain.SendMessage(Name, messageName, message);
        }

        T IModel.Origin<T>()
        {
            // Returns this model when it is a T, otherwise default(T), which is null for reference
            // types.
            return this is T ? (T)(object)this : default(T);
        }
    }
}
