/*
 * Handles one client request from start to finish. It checks or issues the session, then for each
 * requested domain it builds models, fills them with the client's provider values, calls Load,
 * runs the domain's "model.command" expressions, calls Unload and copies each model's provider
 * into the reply. ReConnect resolves the session and define services, remote when a configured URL
 * answers and in-process otherwise. Model types are resolved per id and cached. Any exception
 * turns the whole reply into a 500.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Configure;
using CaltaFen.ROL.UI.Core.Action;
using CaltaFen.ROL.UI.Core.Defines;
using CaltaFen.ROL.UI.Expressions;
using ClientDomain = CaltaFen.ROL.UI.Core.Client.Domain;
using ClientModel = CaltaFen.ROL.UI.Core.Client.Model;
using ClientRequest = CaltaFen.ROL.UI.Core.Client.Request;
using ClientResponse = CaltaFen.ROL.UI.Core.Client.Response;

namespace CaltaFen.ROL.UI.Core.Engine
{
    /// <summary>
    /// 模型引擎：为请求中的每个域创建其模型，写入提供器的值，调用 Load，
    /// 执行域的表达式（"模型名.命令"），把各模型设置的值随应答返回。
    /// 模型类型按配置项 "UI.Model.类型名" 指定的类型查找，没有配置时按类名查找 <see cref="Model"/> 的子类。
    /// </summary>
    public class Engine : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// The constructor sets this and Dispose clears it only while it still points at that
        /// engine, so disposing an older engine leaves a newer one current.
        /// </summary>
        private static Engine _current;
        /// <summary>
        /// Maps a model id to its resolved type, null results included, so a missing type is
        /// searched for only once.
        /// </summary>
        private readonly Dictionary<String, Type> _modelTypes = new Dictionary<String, Type>();
        /// <summary>
        /// Holds one session shell per session id, shared across requests and removed when the
        /// shell is abandoned; access is guarded by locking the dictionary itself.
        /// </summary>
        private readonly Dictionary<String, EngineSessionX> _sessions = new Dictionary<String, EngineSessionX>();

        /// <summary>
        /// 构造引擎，成为当前引擎。
        /// </summary>
        /// <param name="fileName">配置文件</param>
        /// <param name="ensureSecurity">为 true 时只接受本引擎发放的会话号</param>
        public Engine(String fileName, Boolean ensureSecurity)
        {
            FileName = fileName;
            EnsureSecurity = ensureSecurity;
            // Settings must be loaded before ReConnect, which reads the server URLs from them.
            AppSettings = new AppSettings(fileName);
            ReConnect();
            _current = this;
        }

        /// <summary>
        /// 重新连接会话服务与定义服务：配置了地址且能连通时用远程服务，否则用进程内的服务。
        /// </summary>
        public void ReConnect()
        {
            // Exists(null) returns false without touching the session table; here it only forces a
            // round trip to a remote server.
            SessionServer = Connect(AppSettings["UI.SessionServerUrl"], () => new SessionServer(), s => s.Exists(null));
            DefineServer = Connect(AppSettings["UI.DefineServerUrl"], () => new DefineServer(), s => s.GetDefine(null));
        }

        /// <summary>最后创建且未释放的引擎。</summary>
        public static Engine Current
        {
            get { return _current; }
        }

        /// <summary>配置文件。</summary>
        public String FileName { get; private set; }

        /// <summary>是否只接受本引擎发放的会话号。</summary>
        public Boolean EnsureSecurity { get; private set; }

        /// <summary>配置项。</summary>
        public AppSettings AppSettings { get; private set; }

        /// <summary>会话服务。</summary>
        public SessionServer SessionServer { get; private set; }

        /// <summary>定义服务。</summary>
        public DefineServer DefineServer { get; private set; }

        /// <summary>
        /// Activator.GetObject only builds a proxy and does not contact the server, so probe makes
        /// one real call. If the URL is empty, the proxy cannot be made or the probe throws, the
        /// in-process object from local is used instead.
        /// </summary>
        private static T Connect<T>(String url, Func<T> local, Action<T> probe) where T : MarshalByRefObject
        {
            if (!String.IsNullOrEmpty(url))
            {
                try
                {
                    var remote = (T)Activator.GetObject(typeof(T), url);
                    probe(remote);
                    return remote;
                }
                catch (Exception)
                {
                }
            }
            return local();
        }

        /// <summary>
        /// 处理请求，返回应答。
        /// </summary>
        public ClientResponse ProcessRequest(Request request, ClientRequest contentRequest)
        {
            var response = new ResponseHolder();
            // ResponseHolder captures the result that the other overload writes, so it can be
            // returned here.
            ProcessRequest(request, contentRequest, response);
            return response.Response;
        }

        /// <summary>
        /// 处理请求，把应答写入 response。出错时应答的 StatusCode 为 500，
        /// Status 为 "Error :消息" 与堆栈两行。
        /// </summary>
        public void ProcessRequest(Request request, ClientRequest contentRequest, IResponse response)
        {
            // The reply echoes the request Id on both the success path and the error path.
            var result = new ClientResponse { Id = contentRequest.Id };
            try
            {
                var sessionId = request.SessionId;
                // A null or unknown id normally gets a fresh session, but with EnsureSecurity a
                // non-null unknown id is refused. Example: for id "abc", which SessionServer does
                // not know, the reply is a 500 under EnsureSecurity; otherwise a new 32-digit id
                // is issued and returned in SessionId.
                if (!SessionServer.Exists(sessionId))
                {
                    if (sessionId != null && EnsureSecurity)
                    {
                        throw new InvalidOperationException("会话 " + sessionId + " 不存在或已失效");
                    }
                    sessionId = SessionServer.NewSession();
                }
                // All domains of this request share one user-data dictionary, which is returned to
                // the client, so a value set in one domain is visible in the next.
                var userData = contentRequest.UserData ?? new Dictionary<String, Object>();
                var domains = new List<ClientDomain>();
                // With no domains requested, no model runs and the reply is a plain OK carrying
                // the session id.
                if (contentRequest.Domains != null)
                {
                    if (ApplicationStarted())
                    {
                        // 应用程序已启动时，请求在引擎会话对应的应用程序会话与上下文中处理。
                        CaltaFen.Nep.AppUtils.DoRequest(GetSessionX(sessionId),
                            (context, arg) => ProcessDomains(contentRequest.Domains, userData, context, domains, sessionId), 0);
                    }
                    else
                    {
                        // Without a hosting application, models see a null Context.
                        ProcessDomains(contentRequest.Domains, userData, null, domains, sessionId);
                    }
                }
                result.StatusCode = 200;
                result.Status = "OK";
                result.SessionId = sessionId;
                result.UserData = userData;
                result.Domains = domains.ToArray();
            }
            catch (Exception ex)
            {
                // Activator.CreateInstance wraps errors thrown by a model constructor in
                // TargetInvocationException, so the inner exception is reported instead.
                var error = ex is System.Reflection.TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                result.StatusCode = 500;
                // StackTrace is null for an exception that was never thrown, so the type name is
                // used in its place.
                result.Status = "Error :" + error.Message + "\r\n" + (error.StackTrace ?? error.GetType().FullName);
                // The reply carries the id sent by the client, not any session created earlier in
                // this call, and it returns no domains even if some had completed.
                result.SessionId = request.SessionId;
                result.UserData = contentRequest.UserData;
                result.Domains = new ClientDomain[0];
            }
            // Write and Flush run on both paths, so the caller always gets exactly one reply.
            response.Write(result);
            response.Flush();
        }

        private void ProcessDomains(ClientDomain[] requested, Dictionary<String, Object> userData, CaltaFen.Nep.IContext context, List<ClientDomain> domains, String sessionId)
        {
            foreach (var domain in requested)
            {
                domains.Add(ProcessDomain(domain, userData, context, sessionId));
            }
        }

        /// <summary>
        /// Returns false both when no application is set and when reading TheApp throws, so the
        /// engine also works outside a hosting application.
        /// </summary>
        private static Boolean ApplicationStarted()
        {
            try
            {
#pragma warning disable 618
                return CaltaFen.Nep.AppUtils.TheApp != null;
#pragma warning restore 618
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the same shell for every request of a session and creates it on first use; the
        /// lock makes concurrent requests share a single shell.
        /// </summary>
        private CaltaFen.Nep.ISessionX GetSessionX(String sessionId)
        {
            lock (_sessions)
            {
                EngineSessionX sessionX;
                if (!_sessions.TryGetValue(sessionId, out sessionX))
                {
                    sessionX = new EngineSessionX(this, sessionId);
                    _sessions.Add(sessionId, sessionX);
                }
                return sessionX;
            }
        }

        private ClientDomain ProcessDomain(ClientDomain domain, Dictionary<String, Object> userData, CaltaFen.Nep.IContext context, String sessionId)
        {
            // The domain and its session wrapper are rebuilt on every request, so models keep
            // nothing between requests through them.
            var engineDomain = new EngineDomain(domain.Name, userData) { Session = new EngineSession(sessionId) };
            var results = new List<ClientModel>();
            // Only models that were actually created go into this list, so Load, Unload and
            // Dispose never reach skipped ones.
            var created = new List<KeyValuePair<Model, ClientModel>>();
            try
            {
                foreach (var requested in domain.Models ?? new ClientModel[0])
                {
                    // Every requested model gets a reply entry in request order, even when it is
                    // skipped; the entry's Provider stays empty until after Unload.
                    var result = new ClientModel
                    {
                        ModelId = requested.ModelId,
                        Name = requested.Name,
                        ProviderId = requested.ProviderId,
                        IsPostBack = requested.IsPostBack,
                        Provider = new Dictionary<String, Object>()
                    };
                    results.Add(result);

                    // An empty id or "default" needs no define. Any other id must map to a
                    // ProviderDefine, or the model is skipped with State "not found provider".
                    if (!String.IsNullOrEmpty(requested.ProviderId) && "default" != requested.ProviderId
                        && !(DefineServer.GetDefine(requested.ProviderId) is ProviderDefine))
                    {
                        result.State = "not found provider";
                        continue;
                    }
                    var type = FindModelType(requested.ModelId);
                    if (type == null)
                    {
                        result.State = "not found";
                        continue;
                    }
                    // Types derived from Model are created directly; a type that FindModelType
                    // admits only through configuration is wrapped in EngineModelHost.
                    var model = typeof(Model).IsAssignableFrom(type) ? (Model)Activator.CreateInstance(type)
                        : new CaltaFen.ROL.UI.Model.Common.EngineModelHost(type);
                    model.Name = requested.Name;
                    model.ModelId = requested.ModelId;
                    model.IsPostBack = requested.IsPostBack;
                    model.Domain = engineDomain;
                    model.Context = context;
                    // Client values are copied in before Load, so Load can already read them.
                    if (requested.Provider != null)
                    {
                        foreach (var item in requested.Provider)
                        {
                            model.Provider[item.Key] = item.Value;
                        }
                    }
                    // Every model joins the domain before any Load runs, so a model can look up
                    // its siblings by name during Load.
                    engineDomain.Add(model);
                    created.Add(new KeyValuePair<Model, ClientModel>(model, result));
                }

                // 引用关系由客户端排定顺序，模型按请求中的顺序加载。
                foreach (var pair in created)
                {
                    pair.Key.Load();
                }

                // Expressions run with a null context. If a command throws, the copy loop below
                // never runs and the exception fails the whole request.
                ExpressionRunner.Run(domain.Expressions, new CommandProvider(engineDomain, domain), null);

                foreach (var pair in created)
                {
                    // Unload runs before the copy, so values a model sets in Unload are still
                    // returned.
                    pair.Key.Unload();
                    foreach (System.Collections.DictionaryEntry entry in pair.Key.Provider)
                    {
                        pair.Value.Provider[(String)entry.Key] = entry.Value;
                    }
                }
            }
            finally
            {
                // Every created model is disposed, even when Load, a command or Unload throws.
                foreach (var pair in created)
                {
                    pair.Key.Dispose();
                }
            }
            return new ClientDomain { Name = domain.Name, Models = results.ToArray() };
        }

        /// <summary>
        /// 按模型类型名找模型类：先看配置项 "UI.Model.类型名"，再在已加载的程序集中按类名或全名查找。
        /// </summary>
        protected virtual Type FindModelType(String modelId)
        {
            // Empty ids are not cached and always give null.
            if (String.IsNullOrEmpty(modelId)) return null;
            lock (_modelTypes)
            {
                Type type;
                if (_modelTypes.TryGetValue(modelId, out type)) return type;

                // Example: for model id "Order" the key "UI.Model.Order" is read; a configured
                // name is resolved by DefineServer and takes precedence over the assembly scan.
                var configured = AppSettings["UI.Model." + modelId];
                if (!String.IsNullOrEmpty(configured))
                {
                    type = DefineServer.FindType(configured);
                }
                if (type == null)
                {
                    foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type[] types;
                        try
                        {
                            // When some types fail to load, ReflectionTypeLoadException still
                            // carries the loadable ones, with null entries for the rest, which is
                            // why candidates are checked for null.
                            types = assembly.GetTypes();
                        }
                        catch (System.Reflection.ReflectionTypeLoadException ex)
                        {
                            types = ex.Types;
                        }
                        foreach (var candidate in types)
                        {
                            // Either the short name or the full name counts as a match. The first
                            // concrete Model subclass in assembly order wins, so a short name
                            // shared by classes in two assemblies resolves to whichever assembly
                            // comes first.
                            if (candidate == null || (candidate.Name != modelId && candidate.FullName != modelId)) continue;
                            if (!candidate.IsAbstract && typeof(Model).IsAssignableFrom(candidate))
                            {
                                type = candidate;
                                break;
                            }
                        }
                        if (type != null) break;
                    }
                }
                // 配置项指向的页面模型由 EngineModelHost 承载
                var hosted = !String.IsNullOrEmpty(configured) && typeof(CaltaFen.ROL.UI.Model.Common.Model).IsAssignableFrom(type);
                // A type that is abstract, or that is neither a Model nor a configured hosted page
                // model, is rejected and cached as null.
                if (type != null && ((!typeof(Model).IsAssignableFrom(type) && !hosted) || type.IsAbstract)) type = null;
                // The cache is never cleared, so a type loaded after the first miss stays unfound
                // for this engine.
                _modelTypes[modelId] = type;
                return type;
            }
        }

        /// <summary>释放引擎。</summary>
        public virtual void Dispose()
        {
            if (_current == this) _current = null;
        }

        /// <summary>远程对象不过期。</summary>
        public override Object InitializeLifetimeService()
        {
            // A null lease means the remoting object does not expire while the process runs.
            return null;
        }

        /// <summary>
        /// 把域表达式 "模型名.命令" 解释为对该模型 Action(命令) 的调用。
        /// </summary>
        private class CommandProvider : IActionProvider
        {
            private readonly EngineDomain _domain;
            private readonly ClientDomain _request;

            public CommandProvider(EngineDomain domain, ClientDomain request)
            {
                _domain = domain;
                _request = request;
            }

            public IAction NewAction(String expression)
            {
                // The split is at the first dot: "grid.Save" gives model "grid" and command
                // "Save", and "a.b.c" gives model "a" and command "b.c". A dot at the start or at
                // the end is a format error.
                var dot = expression.IndexOf('.');
                if (dot <= 0 || dot == expression.Length - 1)
                {
                    throw new FormatException("表达式应为\"模型名.命令\"：" + expression);
                }
                var name = expression.Substring(0, dot).Trim();
                var command = expression.Substring(dot + 1).Trim();
                var model = _domain.FindModel(name) as Model;
                // Only a name missing from the request altogether is treated as an error.
                if (model == null)
                {
                    foreach (var requested in _request.Models ?? new ClientModel[0])
                    {
                        // 请求中有此模型但未能创建（其状态已随应答返回），跳过它的命令。
                        if (requested.Name == name) return null;
                    }
                    throw new InvalidOperationException("域 " + _domain.Name + " 中没有模型 " + name);
                }
                return new CommandAction(model, command);
            }
        }

        private class CommandAction : IAction
        {
            private readonly Model _model;
            private readonly String _command;

            public CommandAction(Model model, String command)
            {
                _model = model;
                _command = command;
            }

            /// <summary>
            /// The context from the runner is ignored and the command goes straight to the model.
            /// NextBetween stays null, so the runner never stops early after this action.
            /// </summary>
            public void Action(IContext context)
            {
                _model.Action(_command);
            }

            public void Termination(IContext context)
            {
            }

            public void Finish(IContext context)
            {
            }

            public void Error(IContext context, Exception exception)
            {
            }

            public IBetween NextBetween { get; set; }
        }

        /// <summary>
        /// 引擎会话在应用程序中的会话外壳；废弃时引擎会话一并释放。
        /// </summary>
        private class EngineSessionX : CaltaFen.Nep.ISessionX
        {
            private readonly Engine _engine;

            public EngineSessionX(Engine engine, String sessionId)
            {
                _engine = engine;
                SessionId = sessionId;
            }

            /// <summary>
            /// The shell is removed from the engine before the session is released, so a later
            /// request with this id finds no session and is handled like an unknown id.
            /// </summary>
            public void Abandon()
            {
                lock (_engine._sessions)
                {
                    _engine._sessions.Remove(SessionId);
                }
                _engine.SessionServer.RelsaseSession(SessionId);
            }

            public String SessionId { get; private set; }

            /// <summary>会话超时（分钟），取配置项 "UI.SessionTimeout"，缺省 20。</summary>
            public Int32 Timeout
            {
                get
                {
                    Int32 timeout;
                    // Example: "45" gives 45, while a missing value, non-numeric text, "0" or a
                    // negative number gives 20.
                    return Int32.TryParse(_engine.AppSettings["UI.SessionTimeout"], out timeout) && timeout > 0 ? timeout : 20;
                }
            }
        }

        /// <summary>
        /// Keeps the last ClientResponse written; the callback overload and Flush do nothing.
        /// </summary>
        private class ResponseHolder : IResponse
        {
            public ClientResponse Response { get; private set; }

            public void Write(ClientResponse response)
            {
                Response = response;
            }

            public void Write(String callback, Data.DataItem dataItem)
            {
            }

            public void Flush()
            {
            }
        }
    }
}
