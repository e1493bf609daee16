/*
 * Holds the one application instance per AppDomain and a context bound to each thread, and wraps
 * application startup and each request so that they run inside a session-bound context.
 * DoApplicationStart creates the instance through InitApplication and runs the supplied starter in
 * a startup session and context. It records success, or a wrapped failure, in the shared status
 * and error fields that GetTheApp later reads. DoRequest resolves an ISession from HTTP session
 * state or a supplied ISessionX; InternalDoRequest then opens a context, runs the handler and
 * disposes the context with any caught exception. LoadFrom resolves relative assembly names by
 * probing a fixed list of directories without repeats.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using CaltaFen.Nep.Log;
using CaltaFen.Nep.Util;

using UXLog =CaltaFen.Nep.Impl.XLog.XLog;
using HttpSessionState=System.Web.SessionState.HttpSessionState;
using HttpContext = System.Web.HttpContext;

namespace CaltaFen.Nep
{
    /// <summary>
    /// 应用程序工具类。
    /// </summary>
    public static class AppUtils
    {
        /// <summary>
        /// 代表应用程序启动时刻的时间。此时间为UTC时间。
        /// </summary>
        public static readonly DateTime LaunchTimeInUtc = DateTime.UtcNow;

        /// <summary>
        /// Transaction id used for log entries written when no real context exists, as in the
        /// CurrentContext getter.
        /// </summary>
        internal const long NepPseudoContextXid = -1;
        internal const Impl.Context.ContextKind NepPseudoContextKind = Impl.Context.ContextKind.System;
        /// <summary>
        /// Key under which the ISessionX built for an HTTP session is stored in that session's
        /// state, so that later requests reuse the same wrapper.
        /// </summary>
        private const string SessionXKeyInSsnState = "`sk%sx%in%ssn%stt`";

        /// <summary>
        /// Serializes creation of the application instance in InitApplication.
        /// </summary>
        private static readonly Object AppLock = new Object();
        /// <summary>
        /// Goes from NotCreated to Created and Starting, then to Runing or ErrorInStart, and to
        /// Shutdown when the instance is cleared; GetTheApp reads it to choose which exception to
        /// throw when no instance exists.
        /// </summary>
        private static volatile AppStatus _theAppStatus = AppStatus.NotCreated;
        /// <summary>
        /// Defaults to the AppDomain base directory until DoApplicationStart replaces it;
        /// _appBinPath is its bin subdirectory and is recomputed whenever this path changes.
        /// </summary>
        private static volatile string _appPath = AppDomain.CurrentDomain.BaseDirectory;
        private static volatile string _appBinPath = Path.Combine(_appPath, "bin");
        /// <summary>
        /// Set only by InitApplication and cleared only through CompareAndSetNullApp.
        /// </summary>
        private static volatile Impl.Application _theApp;
        /// <summary>
        /// Holds the wrapped startup failure that GetTheApp rethrows while the status is
        /// ErrorInStart.
        /// </summary>
        private static volatile Exception _theAppStartingError;

        /// <summary>
        /// ThreadStatic gives every thread its own value, so binding a context on one thread never
        /// affects another.
        /// </summary>
        [ThreadStatic] private static volatile Impl.Context _currentContext;

        #region Log

        /// <summary>
        /// 在事务之外记录日志信息。
        /// </summary>
        /// <typeparam name="TLogInfo">日志信息的类型。</typeparam>
        /// <param name="logInfo">日志信息。</param>
        /// <exception cref="ArgumentNullException">logInfo 为 null。</exception>
        /// <exception cref="IllegalOperationException">
        /// 应用程序尚未启动，参见异常信息中的描述说明。
        /// </exception>
        public static void LogOutsideTransaction<TLogInfo>(TLogInfo logInfo)
            where TLogInfo : LogInfo
        {
            if (logInfo == null)
            {
                throw new ArgumentNullException("logInfo");
            }

            // One LogManager per log info type comes from its Instance method, and the record goes
            // through a static Application method, so no IContext is needed.
            LogManager<TLogInfo> logManager = LogManager<TLogInfo>.Instance();
            Impl.Application.AppendLog(logInfo, logManager);
        }
        #endregion

        /// <summary>
        /// 获取当前的应用程序实例。
        /// 应用程序应通过 IContext.Session.Application 来获取 IApplication 的实例。
        /// </summary>
        /// <exception cref="IllegalOperationException">应用程序未能启动。</exception>
        [Obsolete("应用程序应通过 IContext.Session.Application 来获取 IApplication 的实例。")]
        public static IApplication TheApp
        {
            // Delegates to GetTheApp, so it throws the same status-dependent exceptions when no
            // instance exists.
            get { return GetTheApp(); }
        }

        /// <summary>
        /// 获取当前的上下文实例。
        /// 应用程序应在需要上下文对象的程序中传递上下文的实例。
        /// </summary>
        /// <exception cref="IllegalOperationException">
        /// 不存在与当前线程绑定的上下文。
        /// </exception>
        [Obsolete("应用程序应在需要上下文对象的程序中传递上下文的实例。")]
        public static IContext CurrentContext
        {
            get
            {
                // Read once into a local so that the null check and the returned value are the
                // same reference.
                IContext context = _currentContext;
                if (context == null)
                {
                    // There is no context to log against, so the failure is logged under the
                    // pseudo id and System kind before it is thrown.
                    var exception = new ObjectDisposedException("当前上下文", "上下文对象已销毁或尚未构建。");
                    UXLog.Log(NepPseudoContextXid, NepPseudoContextKind,
                        Impl.XLog.XLogType.Error, "获取当前上下文时出现错误", exception,
                        StackTrace.ToString(true, 1));
                    throw exception;
                }
                return context;
            }
        }

        /// <summary>
        /// 将一次请求处理过程包裹在会话和上下文的管理环境中，
        /// 使得此请求能获取到事务会话和上下文对象。
        /// </summary>
        /// <typeparam name="TArg">
        /// <paramref name="requestHandler"/> 方法的参数类型。
        /// </typeparam>
        /// <param name="httpSessionState">
        /// http 请求处理中的会话状态对象。
        /// </param>
        /// <param name="requestHandler">
        /// 一次请求处理。
        /// </param>
        /// <param name="arg">
        /// <paramref name="requestHandler"/> 方法的参数值。
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="httpSessionState"/> 为 null 或者
        /// <paramref name="requestHandler"/> 为 null。
        /// </exception>
        public static void DoRequest<TArg>(HttpSessionState httpSessionState,
            RequestHandler<TArg> requestHandler, TArg arg)
        {
            // The handler is validated first; a null httpSessionState is rejected inside
            // GetSession, which also throws if the application has no instance.
            if (requestHandler == null)
            {
                throw new ArgumentNullException("requestHandler");
            }

            ISession session = GetSession(httpSessionState);
            InternalDoRequest(session, requestHandler, arg);
        }

        /// <summary>
        /// 将一次请求处理过程包裹在会话和上下文的管理环境中，
        /// 使得此请求能获取到事务会话和上下文对象。
        /// </summary>
        /// <typeparam name="TArg">
        /// <paramref name="requestHandler"/> 方法的参数类型。
        /// </typeparam>
        /// <param name="sessionX">
        /// 需要绑定到当前请求处理过程的虚拟会话对象。
        /// </param>
        /// <param name="requestHandler">
        /// 一次请求处理。
        /// </param>
        /// <param name="arg">
        /// <paramref name="requestHandler"/> 方法的参数值。
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="sessionX"/> 为 null 或者
        /// <paramref name="requestHandler"/> 为 null。
        /// </exception>
        public static void DoRequest<TArg>(ISessionX sessionX, RequestHandler<TArg> requestHandler, TArg arg)
        {
            if (requestHandler == null)
            {
                throw new ArgumentNullException("requestHandler");
            }

            // Unlike the HTTP overload, there is no FindSession lookup here; the application is
            // asked directly for a session for sessionX.
            ISession session = GetSession(sessionX);
            InternalDoRequest(session, requestHandler, arg);
        }

        /// <summary>
        /// 执行应用程序启动并保持运行的动作。
        /// </summary>
        /// <param name="appPath">
        /// 应用程序执行路径。
        /// 允许为空引用或空字符串，代表主程序执行路径。
        /// </param>
        /// <param name="applicationStarter">应用程序启动处理过程。</param>
        /// <exception cref="ObjectAlreadyExistsException">应用程序已经被启动。</exception>
        /// <exception cref="ArgumentNullException">参数 applicationStarter 是 null 引用。</exception>
        /// <exception cref="ObjectDisposedException">应用程序启动失败。</exception>
        public static void DoApplicationStart(string appPath, ApplicationStarter applicationStarter)
        {
            if (applicationStarter == null)
            {
                throw new ArgumentNullException("applicationStarter");
            }

            // Null or empty falls back to the AppDomain base directory; both paths are set before
            // the instance check, so they change even if InitApplication then throws.
            _appPath = string.IsNullOrEmpty(appPath) ? AppDomain.CurrentDomain.BaseDirectory : appPath;
            _appBinPath = Path.Combine(_appPath, "bin");

            // Called outside the try, so the ObjectAlreadyExistsException from a second start
            // propagates directly and the running instance's status and error are left untouched.
            Impl.Application theApp = InitApplication();
            ISession session = null;
            IContext context = null;
            int contextStatus = 0;
            Exception exception = null;

            try
            {
                // From here on, a failure in session creation, context creation or the starter
                // lands in the catch block.
                _theAppStatus = AppStatus.Starting;
                // The startup session uses SessionX4AppStart, whose Abandon does nothing and whose
                // timeout is 0.
                theApp.TryNewSession(new SessionX4AppStart(), out session);
                context = session.NewContext(out contextStatus);
                applicationStarter(context);
                _theAppStatus = AppStatus.Runing;
            }
            catch (Exception e)
            {
                exception = e;
                _theAppStatus = AppStatus.ErrorInStart;
                try
                {
                    // Errors from Shutdown are swallowed, so the original startup failure remains
                    // the one reported.
                    theApp.Shutdown();
                }
                catch
                { }
            }
            finally
            {
                // The startup session is abandoned on success as well, because it exists only for
                // the starter.
                if (session != null)
                {
                    try
                    {
                        session.Abandon();
                    }
                    catch (Exception throwed)
                    {
                        // An Abandon failure is kept only when nothing failed earlier, so the
                        // first cause wins.
                        if (exception == null)
                        {
                            exception = throwed;
                        }
                    }
                }
                if (context != null)
                {
                    try
                    {
                        // Dispose receives any earlier exception; if Dispose itself throws, that
                        // exception replaces the recorded one.
                        context.Dispose(contextStatus, exception);
                    }
                    catch (Exception throwed)
                    {
                        exception = throwed;
                    }
                }
                if (exception != null)
                {
                    // Whatever failed, the caller gets an ObjectDisposedException whose message
                    // carries the cause's message and whose inner exception is the cause.
                    var e = new ObjectDisposedException("应用程序启动失败：" + exception.Message, exception);
                    // Note: In C# 2.0, each assignment is atomic, we do not need a lock here.
                    _theAppStartingError = e;
                    _theAppStartingError = e;
                }
            }

            // The stored startup error is thrown to the caller here; when it is set, GetTheApp
            // throws the same object for ErrorInStart.
            Exception appStartingError = _theAppStartingError;
            if (appStartingError != null)
            {
                throw appStartingError;
            }
        }

        /// <summary>
        /// Uses double-checked creation: the unlocked read rejects a second start cheaply, and the
        /// locked re-read stops two racing callers from both creating an instance. Exactly one of
        /// them succeeds and sets the status to Created.
        /// </summary>
        private static Impl.Application InitApplication()
        {
            Impl.Application theApp = _theApp;
            if (theApp != null)
            {
                throw new ObjectAlreadyExistsException("应用程序已经启动。");
            }
            lock (AppLock)
            {
                theApp = _theApp;
                if (theApp != null)
                {
                    throw new ObjectAlreadyExistsException("应用程序已经启动。");
                }
                var newApp = new Impl.Application();
                theApp = newApp;
                _theApp = newApp;
                _theAppStatus = AppStatus.Created;
                return theApp;
            }
        }

        /// <summary>
        /// With no instance, the status picks the exception: NotCreated gives
        /// ObjectNotExistsException, ErrorInStart rethrows the stored startup error, and Shutdown
        /// gives ObjectDisposedException. Created, Starting or Runing without an instance gives
        /// AssertionException.
        /// </summary>
        internal static Impl.Application GetTheApp()
        {
            Impl.Application theApp = _theApp;
            if (theApp == null)
            {
                switch (_theAppStatus)
                {
                    case AppStatus.NotCreated:
                        throw new ObjectNotExistsException("应用程序实例尚未创建。");
                    case AppStatus.ErrorInStart:
                        throw _theAppStartingError;
                    case AppStatus.Shutdown:
                        throw new ObjectDisposedException("IApplication", "应用程序实例已被销毁。");
                    default:
                        throw new AssertionException("应用程序实现错误。");
                }
            }
            return theApp;
        }

        internal static bool CompareAndSetNullApp(Impl.Application comparand)
        {
            // ErrorInStart is kept, so later GetTheApp calls go on reporting the startup failure
            // rather than a plain shutdown.
            if (_theAppStatus != AppStatus.ErrorInStart)
            {
                _theAppStatus = AppStatus.Shutdown;
            }

            // The instance is cleared only if it is still comparand, and the result is true
            // exactly when this call cleared it; the status change above happens in either case.
            return (Interlocked.CompareExchange(ref _theApp, null, comparand) == comparand);
        }

        /// <summary>
        /// A thread holds at most one bound context, and it must be released with
        /// CompareAndSetNullContext before another can be bound on that thread.
        /// </summary>
        internal static void BindCurrentContext(Impl.Context context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (_currentContext != null)
            {
                throw new ObjectAlreadyExistsException("上下文对象已存在，不能重置");
            }

            // The compare-exchange stores context only if the field is still null; a non-null
            // result leaves the existing context in place and throws.
            if (Interlocked.CompareExchange(ref _currentContext, context, null) != null)
            {
                throw new ObjectAlreadyExistsException("上下文对象已存在，不能重置");
            }
        }

        /// <summary>
        /// Clears the thread's context only if it is the given one, so a caller cannot release a
        /// context it did not bind; returns true when cleared.
        /// </summary>
        internal static bool CompareAndSetNullContext(Impl.Context comparand)
        {
            return (Interlocked.CompareExchange(ref _currentContext, null, comparand) == comparand);
        }

        internal static string AppPath
        {
            get { return _appPath; }
        }

        internal static ISession GetSession(HttpSessionState httpSessionState)
        {
            if (httpSessionState == null)
            {
                throw new ArgumentNullException("httpSessionState");
            }

            Impl.Application theApp = GetTheApp();

            // A session already registered under this HTTP session id is reused; only when none is
            // found is a new one requested.
            ISession session = theApp.FindSession(httpSessionState.SessionID);
            if (session == null)
            {
                // A wrapper stored by an earlier request is reused before a new SessionX4Http is
                // built, so one HTTP session keeps one ISessionX.
                ISessionX sessionX = (ISessionX)httpSessionState[SessionXKeyInSsnState];
                if (sessionX == null)
                {
                    sessionX = new SessionX4Http(httpSessionState);
                }

                // The wrapper is saved into session state only when TryNewSession reports success.
                if (theApp.TryNewSession(sessionX, out session))
                {
                    httpSessionState[SessionXKeyInSsnState] = sessionX;
                }
            }

            // The out value from TryNewSession is returned whether or not it reported success.
            return session;
        }

        internal static ISession GetSession(ISessionX sessionX)
        {
            if (sessionX == null)
            {
                throw new ArgumentNullException("sessionX");
            }

            Impl.Application theApp = GetTheApp();
            ISession session;
            // The success flag from TryNewSession is ignored here; the out value is returned as
            // is.
            theApp.TryNewSession(sessionX, out session);
            return session;
        }

        internal static void InternalDoRequest<TArg>(ISession session,
            RequestHandler<TArg> requestHandler, TArg arg)
        {
            int contextStatus;
            Exception exception = null;
            // NewContext runs before the try, so if it throws there is no context to dispose and
            // the exception propagates directly.
            IContext context = session.NewContext(out contextStatus);
            try
            {
                requestHandler(context, arg);
            }
            catch (Exception e)
            {
                // The handler's exception is not rethrown here; it is passed to Dispose with the
                // status from NewContext.
                exception = e;
            }
            finally
            {
                context.Dispose(contextStatus, exception);
            }
        }

        /// <summary>
        /// Folds exceptions into one value. Starting with a null target, adding A makes the target
        /// A; adding B wraps both into a new MultiInnersException [A, B]; adding C appends to give
        /// [A, B, C]. A null another leaves target unchanged.
        /// </summary>
        internal static void CombineExceptions(ref Exception target, Exception another)
        {
            if (another == null)
            {
                return;
            }
            if (target == null)
            {
                target = another;
            }
            else
            {
                var exceptionsContainer = target as MultiInnersException;
                if (exceptionsContainer == null)
                {
                    exceptionsContainer = new MultiInnersException();
                    exceptionsContainer.Add(target);
                    target = exceptionsContainer;
                }
                exceptionsContainer.Add(another);
            }
        }

        internal static Assembly LoadFrom(string assemblyFilename)
        {
            if (string.IsNullOrEmpty(assemblyFilename))
            {
                throw new ArgumentException("指定的程序集名称为空引用或空字符串","assemblyFilename");
            }

            // A rooted path is loaded as given, with no probing and no error collection.
            if (Path.IsPathRooted(assemblyFilename))
            {
                return Assembly.LoadFrom(assemblyFilename);
            }

            Exception errorOnLast = null;
            Assembly assembly;
            // Records every directory string already tried, so no directory is probed twice;
            // matching is by exact string, so the default _appPath, which equals the base
            // directory, is tried only once.
            var searchedPaths = new HashSet<string>();

            // 优先在应用程序的 bin 目录下查找。
            // 此条至关重要：避免先加载了存在于（如）补丁目录中的同名程序集。
            if (Directory.Exists(_appBinPath))
            {
                // Skipped entirely when the bin directory does not exist, so it adds no error.
                if (TryLoadFrom(_appBinPath, assemblyFilename, searchedPaths, out assembly, ref errorOnLast))
                {
                    return assembly;
                }
            }

            // 从应用程序执行根目录搜索。
            if (TryLoadFrom(_appPath, assemblyFilename, searchedPaths, out assembly, ref errorOnLast))
            {
                return assembly;
            }                        

            // The AppDomain base directory, relative search path and private bin path are probed
            // in that order; TryLoadFrom skips any that are null or empty.
            AppDomain currentDomain = AppDomain.CurrentDomain;
            // 从搜索路径列表查找。
            if (TryLoadFrom(currentDomain.BaseDirectory, assemblyFilename, searchedPaths, out assembly, 
                ref errorOnLast))
            {
                return assembly;
            }
            // 从搜索路径列表查找。
            if (TryLoadFrom(currentDomain.RelativeSearchPath, assemblyFilename, searchedPaths, out assembly, 
                ref errorOnLast))
            {
                return assembly;
            }
            // 从搜索路径列表查找。
            if (TryLoadFrom(currentDomain.SetupInformation.PrivateBinPath, assemblyFilename, searchedPaths, out assembly, 
                ref errorOnLast))
            {
                return assembly;
            }

            // 在 Web.Config 里的地址 bin 里查找。
            HttpContext httpContext = HttpContext.Current;
            // Probed only inside an ASP.NET request; failures from MapPath are swallowed so
            // probing goes on with the current directory.
            if (httpContext != null)
            {
                try
                {
                    if (TryLoadFrom(httpContext.Server.MapPath("~/bin"), assemblyFilename, searchedPaths, out assembly, 
                        ref errorOnLast))
                    {
                        return assembly;
                    }
                }
                catch
                {
                }
            }
            // 当前目录
            if (TryLoadFrom(Environment.CurrentDirectory, assemblyFilename, searchedPaths, out assembly, 
                ref errorOnLast))
            {
                return assembly;
            }

            // 作为相对路径尝试从当前目录下查找
            if (TryLoadFromNoChecking(string.Empty, assemblyFilename, searchedPaths, out assembly, ref errorOnLast))
            {
                return assembly;
            }

            // More than one failed attempt has already produced a MultiInnersException, which is
            // thrown as is; a single failure, or none, is wrapped in an IOException that names the
            // file.
            if (errorOnLast is MultiInnersException)
            {
                throw errorOnLast;
            }

            throw new IOException("未能加载程序集：" + assemblyFilename, errorOnLast);
        }

        private static bool TryLoadFrom(
            string searchPath,
            string assemblyFilename, HashSet<string> searchedPaths,
            out Assembly assembly, ref Exception errors)
        {
            // A null or empty search path returns false without being recorded or adding an error.
            if (!string.IsNullOrEmpty(searchPath))
            {
                return TryLoadFromNoChecking(searchPath, assemblyFilename, searchedPaths, out assembly, ref errors);
            }
            assembly = null;
            return false;
        }

        private static bool TryLoadFromNoChecking(
            string searchPath,
            string assemblyFilename, HashSet<string> searchedPaths,
            out Assembly assembly, ref Exception errors)
        {
            // The path is recorded before the attempt, so a directory that failed is not retried
            // later in the same search.
            if (!searchedPaths.Contains(searchPath))
            {
                searchedPaths.Add(searchPath);
                try
                {
                    assembly = Assembly.LoadFrom(Path.Combine(searchPath, assemblyFilename));
                    return true;
                }
                catch (Exception exception)
                {
                    // The load failure is folded into errors and the method falls through to
                    // return false.
                    CombineExceptions(ref errors, exception);
                }
            }
            assembly = null;
            return false;
        }

        #region Internal members

        /// <summary>
        /// Lifecycle status of the single application instance; _theAppStatus describes the
        /// transitions.
        /// </summary>
        private enum AppStatus
        {
            NotCreated,
            Created,
            Starting,
            Runing,
            ErrorInStart,
            Shutdown
        }

        /// <summary>
        /// Adapts an HttpSessionState to ISessionX by forwarding abandon, session id and timeout to
        /// it.
        /// </summary>
        private sealed class SessionX4Http : ISessionX
        {
            private readonly HttpSessionState _httpSessionState;

            internal SessionX4Http(HttpSessionState httpSessionState)
            {
                _httpSessionState = httpSessionState;
            }

            public void Abandon()
            {
                _httpSessionState.Abandon();
            }

            public string SessionId
            {
                get { return _httpSessionState.SessionID; }
            }

            public int Timeout
            {
                get { return _httpSessionState.Timeout; }
            }
        }

        /// <summary>
        /// ISessionX for the startup session: Abandon does nothing, the id is a fixed string and
        /// the timeout is 0.
        /// </summary>
        private sealed class SessionX4AppStart : ISessionX
        {
            public void Abandon()
            {
                return;
            }

            public string SessionId
            {
                get { return "caltafen_app_start_session"; }
            }

            public int Timeout
            {
                get { return 0; }
            }
        }
        #endregion

        /// <summary>
        /// 自定义处理过程的程序。
        /// </summary>
        /// <param name="context">
        /// 用于操作事务对象的上下文。 <p />
        /// </param>
        public delegate void ApplicationStarter(IContext context);

        /// <summary>
        /// 自定义处理过程的程序。
        /// </summary>
        /// <typeparam name="TArg">
        /// <paramref name="arg"/> 参数的类型。
        /// </typeparam>
        /// <param name="context">
        /// 用于操作事务对象的上下文。 <p />
        /// </param>
        /// <param name="arg">
        /// 供处理过程使用的用户自定义数据。
        /// 用户的数据是保存在 <c>IApplicationHandle</c> 对象里，供工作线程使用。
        /// </param>
        public delegate void RequestHandler<in TArg>(IContext context, TArg arg);
    }
}
