/*
 * Base for all page models. It holds the instance name, scope, owning domain and request contexts,
 * and it offers lifecycle hooks that derived models override. Messaging, listener registration and
 * the status and to-do refresh scripts all go through Domain. Domain must therefore be set, as
 * ModelDomain.CreateModel does before adding the model, or these calls throw
 * NullReferenceException. The provider is reached through the abstract ProviderObject, which the
 * public Provider, IDomainModel and Core.IModel views all read. URL helpers turn "~/" paths into
 * site-rooted paths.
 */
using System;
using System.Web;

namespace CaltaFen.ROL.UI.Model.Common
{
    /// <summary>
    /// 页面模型的非泛型基类：实例名、生存范围、所在的域与请求上下文；
    /// OnInit、OnLoad 在页面加载时调用，Command 处理页面发来的命令。
    /// 带数据提供器的模型见 <see cref="CaltaFen.ROL.UI.Model.Model{TProvider}"/>。
    /// </summary>
    public abstract class Model : IDomainModel, CaltaFen.ROL.UI.Core.IModel, CaltaFen.ROL.UI.Core.Entitys.IModelEntity
    {
        /// <summary>
        /// 模型实例的生存范围。
        /// </summary>
        public enum ScopeCode
        {
            /// <summary>只在一次页面请求中存在。</summary>
            Page = 0,

            /// <summary>保存在会话中，跨请求存在。</summary>
            Session = 1
        }

        /// <summary>构造模型</summary>
        protected Model()
        {
        }

        /// <summary>构造模型</summary>
        /// <param name="name">实例名</param>
        /// <param name="scope">生存范围</param>
        protected Model(String name, ScopeCode scope)
        {
            // ModelDomain.CreateModel calls this signature by reflection and always passes Page as
            // the scope.
            Name = name;
            Scope = scope;
        }

        /// <summary>实例名。</summary>
        public String Name { get; set; }

        /// <summary>生存范围。</summary>
        public ScopeCode Scope { get; set; }

        /// <summary>所在的域。</summary>
        public ModelDomain Domain { get; set; }

        /// <summary>处理本次请求的上下文。</summary>
        public CaltaFen.Nep.IContext Context { get; set; }

        /// <summary>本次请求的 HTTP 上下文。</summary>
        public HttpContext HttpContext { get; set; }

        /// <summary>false 表示页面第一次加载。</summary>
        public Boolean IsPostBack { get; set; }

        /// <summary>页面初始化时调用。</summary>
        public virtual void OnInit(HttpContext context)
        {
            // Overrides that skip the base call leave HttpContext unset, and ResolveUrl then falls
            // back to the runtime's virtual path.
            HttpContext = context;
        }

        /// <summary>页面加载时调用。</summary>
        public virtual void OnLoad(HttpContext context)
        {
            HttpContext = context;
        }

        /// <summary>处理页面发来的命令。</summary>
        public virtual void Command()
        {
        }

        /// <summary>模型从域中注销时调用：基类移去它在域中登记的消息接收方法。</summary>
        public virtual void OnDestroy()
        {
            // Removes only the listeners whose delegate target is this instance; a model never
            // joined to a domain has nothing to remove.
            if (Domain != null) Domain.RemoveListeners(this);
        }

        /// <summary>
        /// 把应用程序相对地址（"~/..."）变为从站点根开始的地址；其他地址原样返回。
        /// </summary>
        public String ResolveUrl(String url)
        {
            // Null, empty and non-"~" URLs come back unchanged, including absolute and already
            // rooted ones.
            if (String.IsNullOrEmpty(url) || !url.StartsWith("~"))
            {
                return url;
            }
            var appPath = HttpContext != null ? HttpContext.Request.ApplicationPath : HttpRuntime.AppDomainAppVirtualPath;
            // With appPath "/app", "~/Forms/A.ascx" gives "/app/Forms/A.ascx"; with appPath "/"
            // the trim leaves "", so it gives "/Forms/A.ascx"; "~" alone gives "/app/".
            return (appPath ?? "").TrimEnd('/') + "/" + url.Substring(1).TrimStart('/');
        }

        /// <summary>在窗口中加载的用户控件的地址，同 ResolveUrl。</summary>
        public String ResolveControlUrl(String url)
        {
            return ResolveUrl(url);
        }

        /// <summary>同 ResolveControlUrl；encode 为 true 时地址再经 URL 路径编码（查询串中的中文与空格）。</summary>
        public String ResolveControlUrl(String url, bool encode)
        {
            String resolved = ResolveControlUrl(url);
            return encode ? System.Web.HttpUtility.UrlPathEncode(resolved) : resolved;
        }

        /// <summary>在域中登记消息接收方法；模型的管理类（如查询块的 QueryBlockModelManager）也替模型登记。</summary>
        public IMessageHandler<TMessage> Register<TMessage>(MessageListener<TMessage> listener)
        {
            return Domain.Register(listener);
        }

        /// <summary>向域中的模型发送消息。</summary>
        public void SendMessage(Object message)
        {
            Domain.SendMessage(this, message);
        }

        /// <summary>向域中的模型发送 TMessage 类型的消息。</summary>
        public void SendMessage<TMessage>(TMessage message)
        {
            // The cast to Object selects the non-generic overload; without it this call would bind
            // to itself and recurse.
            SendMessage((Object)message);
        }

        /// <summary>向域中发送消息；inherit 为 false 时只有接收此消息类型本身的方法收到它。</summary>
        public void SendMessage(Object message, Boolean inherit)
        {
            // The other overloads pass inherit as true through ModelDomain.
            Domain.SendMessage(this, message, inherit);
        }

        /// <summary>
        /// 刷新页面状态栏：statusTxt 为状态文字（null 时不改），details 为状态明细；脚本在处理后执行。
        /// </summary>
        public void RefreshStatus(String statusTxt, params String[] details)
        {
            // Serializing both arguments makes them valid script literals; a null statusTxt
            // becomes null in the script.
            var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            // Appending lets several refreshes in one request all run, in call order; null details
            // are sent as an empty array.
            Domain.AfterScript += "$.ui.status.refresh(" + serializer.Serialize(statusTxt) + ","
                + serializer.Serialize(details ?? new String[0]) + ");";
        }

        /// <summary>刷新页面上的待办事项；脚本在处理后执行。</summary>
        public void RefreshToDo()
        {
            Domain.AfterScript += "$.ui.todo.refresh();";
        }

        /// <summary>模型加入域时调用：还没有数据提供器时按提供器类型创建。</summary>
        internal virtual void CreateProvider()
        {
        }

        /// <summary>模型的数据提供器。</summary>
        public Object Provider
        {
            get { return ProviderObject; }
        }

        /// <summary>模型的数据提供器。</summary>
        protected abstract Object ProviderObject { get; }

        Object IDomainModel.ProviderObject
        {
            get { return ProviderObject; }
        }

        CaltaFen.ROL.UI.Core.IProvider CaltaFen.ROL.UI.Core.IModel.Provider
        {
            // Null when the provider does not implement Core.IProvider.
            get { return ProviderObject as CaltaFen.ROL.UI.Core.IProvider; }
        }

        /// <summary>本模型作为 T；不是 T 时为 null。</summary>
        public T As<T>() where T : Model
        {
            return this as T;
        }

        T CaltaFen.ROL.UI.Core.IModel.Origin<T>()
        {
            // default(T) is null for reference types and zero-like for value types.
            return this is T ? (T)(object)this : default(T);
        }
    }
}
