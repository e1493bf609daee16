/*
 * Base for ASMX web services that run each web method body inside an execution context. Every Do
 * overload ends in either the action-handle or the func-handle version. Those get a session,
 * either the ASP.NET one or a per-call one when Session is null, and create a WebService-kind
 * context. They then run the handle, dispose the context with any caught exception, and abandon
 * the per-call session afterwards. The delegate overloads only wrap the delegate and its arguments
 * into a handle first.
 */
using System;
using CaltaFen.Nep.Impl;

namespace CaltaFen.Nep.Web.Services
{
    // CaltaFen.Nep.Context (the extension class) would hide the implementation type here.
    using Context = CaltaFen.Nep.Impl.Context;
    public abstract class WebService : System.Web.Services.WebService
    {
        /// <summary>
        /// External session used when no ASP.NET session exists: its id is "WS_" plus a GUID,
        /// Timeout is -1 and Abandon does nothing.
        /// </summary>
        private sealed class SessionX4WebService : ISessionX
        {
            #region ISessionX 成员

            public void Abandon()
            {
            }

            public string SessionId
            {
                get
                {
                    return _sessionId;
                }
            }

            public int Timeout
            {
                get
                {
                    return -1;
                }
            } 
            #endregion
            private readonly string _sessionId;

            public SessionX4WebService()
            {
                // GUID format "N" gives 32 hex digits without hyphens, and each instance gets a
                // new id.
                _sessionId = "WS_" + Guid.NewGuid().ToString("N");
            }
        }
        #region WebService 相关
        
        protected WebService()
        {
        }

        /// <summary>
        /// ISession.NewContext takes no ContextKind, so the session is cast to Impl.Session to
        /// request a WebService-kind context; disposerMask is filled in by that call.
        /// </summary>
        private Context GetContext(out int disposerMask)
        {
            var sessionX = Session == null
                               ? (Impl.Session) AppUtils.GetSession(new SessionX4WebService())
                               : (Impl.Session) AppUtils.GetSession(Session);
            return sessionX.NewContext(Impl.Context.ContextKind.WebService, out disposerMask);

        }


        protected void Do(IActionHandle actionHandle)
        {
            if (actionHandle == null)
            {
                throw new ArgumentNullException("actionHandle");
            }

            int disposerMask;
            Context context = GetContext(out disposerMask);

            // Any exception from the handle is captured here and given to Dispose, which receives
            // null when the action succeeds.
            Exception unhandledException = null;
            try
            {
                actionHandle.DoAction(context);
            }
            catch (Exception exp)
            {
                unhandledException = exp;
            }
            finally
            {
                // The nested finally abandons the per-call session even if Dispose throws; Session
                // is read again, and null means GetContext built a session for this call only.
                try
                {
                    context.Dispose(disposerMask, unhandledException);
                    //清除会话对象。
                }
                finally
                {
                    if (Session == null)
                    {
                        context.Session.Abandon();
                    }
                }
            }
        }

        protected TResult Do<TResult>(IFuncHandle<TResult> funcHandle)
        {
            if (funcHandle == null)
            {
                throw new ArgumentNullException("funcHandle");
            }

            int disposerMask;
            Context context = GetContext(out disposerMask);

            Exception unhandledException = null;
            try
            {
                // Returning inside try still runs the finally, so the context is disposed on
                // success too; the throw after the block is reached only when DoFunc threw.
                return funcHandle.DoFunc(context);
            }
            catch (Exception exp)
            {
                unhandledException = exp;
            }
            finally
            {
                try
                {
                    context.Dispose(disposerMask, unhandledException);
                    //清除会话对象。
                }
                finally
                {
                    if (Session == null)
                    {
                        context.Session.Abandon();
                    }
                }
            }

            throw unhandledException;
        }

        /// <summary>
        /// Wraps the delegate into an action handle so context disposal and session cleanup stay in
        /// the handle overload.
        /// </summary>
        protected void Do(Action<IContext> action)
        {
            Do(ActionHandles.NewActionHandle(action));
        }

        protected void Do<TArg>(Action<IContext, TArg> action, TArg arg)
        {
            Do(ActionHandles.NewActionHandle(action, arg));
        }

        protected void Do<TArg1, TArg2>(Action<IContext, TArg1, TArg2> action, TArg1 arg1, TArg2 arg2)
        {
            Do(ActionHandles.NewActionHandle(action, arg1, arg2));
        }

        protected void Do<TArg1, TArg2, TArg3>(Action<IContext, TArg1, TArg2, TArg3> action, TArg1 arg1, TArg2 arg2, TArg3 arg3)
        {
            Do(ActionHandles.NewActionHandle(action, arg1, arg2, arg3));
        }

        /// <summary>
        /// The func overloads likewise wrap into a func handle and return whatever the handle
        /// overload returns.
        /// </summary>
        protected TResult Do<TResult>(Func<IContext, TResult> func)
        {
            return Do(FuncHandles.NewFuncHandle(func));
        }

        protected TResult Do<TArg, TResult>(Func<IContext, TArg, TResult> func, TArg arg)
        {
            return Do(FuncHandles.NewFuncHandle(func, arg));
        }

        protected TResult Do<TArg1, TArg2, TResult>(Func<IContext, TArg1, TArg2, TResult> func, TArg1 arg1, TArg2 arg2)
        {
            return Do(FuncHandles.NewFuncHandle(func, arg1, arg2));
        }

        protected TResult Do<TArg1, TArg2, TArg3, TResult>(Func<IContext, TArg1, TArg2, TArg3, TResult> func, TArg1 arg1, TArg2 arg2, TArg3 arg3)
        {
            return Do(FuncHandles.NewFuncHandle(func, arg1, arg2, arg3));
        } 
        #endregion
    }
}
