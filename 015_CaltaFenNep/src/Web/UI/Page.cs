/*
 * ASP.NET page base that owns one execution context per page request. The context is created at
 * PreInit, or earlier if NepContext is read first, and its disposer mask is kept for later. The
 * Error event records the failing exception, and Unload disposes the context with it and marks the
 * state Disposed. The state field keeps a second context from being created, or one from being
 * created after disposal.
 */
using System;
using System.Web.UI;
using CaltaFen.Nep.Impl;

namespace CaltaFen.Nep.Web.UI
{
    public abstract class Page : System.Web.UI.Page
    {
        private enum ContextState
        {
            NotCreated = 0,
            Created,
            Disposed
        }

        // Page.NepContext 的生命周期：
        // NotCreated: Page.PreInit
        // Created: Page.Unload
        // Disposed: Page.Unload

        private volatile ContextState _contextState;
        private volatile IContext _context;
        private volatile int _contextDisposerMask;
        private volatile Exception _unhandledException;

        protected Page()
        {
            PreInit += OnPagePreInit;
            Error += OnPageError;
            Unload += OnPageUnload;
        }

        /// <summary>
        /// Throws ObjectDisposedException after Unload and AssertionException if a context already
        /// exists, so at most one context is created per page.
        /// </summary>
        private IContext InitContext()
        {
            ContextState contextState = _contextState;

            if (contextState == ContextState.Disposed)
            {
                throw new ObjectDisposedException("上下文对象已销毁。");
            }
            if (contextState != ContextState.NotCreated)
            {
                throw new AssertionException();
            }

            ISession session = AppUtils.GetSession(base.Session);
            IContext context = _context = session.NewContext(out _contextDisposerMask);
            _contextState = ContextState.Created;
            return context;
        }


        protected IContext NepContext
        {
            get
            {
                IContext context = _context;
                if (context == null)
                {
                    context = InitContext();
                }

                return context;
            }
        }

        private void OnPagePreInit(object sender, EventArgs e)
        {
            // Skips creation when a NepContext read has already made the context before PreInit.
            if (_contextState == ContextState.NotCreated)
            {
                InitContext();
            }
        }

        private void OnPageError(object sender, EventArgs e)
        {
            // Falls back to an AssertionException naming the sender and event args when
            // GetLastError returns null, so Unload still passes a non-null exception.
            _unhandledException = Server.GetLastError()
                                  ?? new AssertionException(sender + " :: " + e);
        }

        private void OnPageUnload(object sender, EventArgs e)
        {
            Exception unhandledException = _unhandledException;

            IContext context = _context;
            if (context != null)
            {
                try
                {
                    context.Dispose(_contextDisposerMask, unhandledException);
                }
                finally
                {
                    // The state becomes Disposed even if Dispose throws, so InitContext refuses to
                    // create another context.
                    _contextState = ContextState.Disposed;
                }
            }
        }
    }
}
