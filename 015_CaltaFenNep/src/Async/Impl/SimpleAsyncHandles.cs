/*
 * Wraps a caller's unit of work into a runnable async handle tied to the context's session and
 * simple map. Each factory overload accepts an action handle, a function handle, or an action or
 * function delegate with zero to three extra arguments. It checks the context and the delegate or
 * handle for null, then builds the matching private subclass. Each subclass stores what it was
 * given in readonly fields and overrides DoWork (action forms) or DoWorkHavingResult (result
 * forms). In those overrides it invokes the stored target with the context passed in plus the
 * captured arguments.
 */
using System;
using CaltaFen.Nep.Impl;

namespace CaltaFen.Nep.Async.Impl
{
    // CaltaFen.Nep.Session (the extension class) would hide the implementation type here.
    using Session = CaltaFen.Nep.Impl.Session;
    using Context = CaltaFen.Nep.Impl.Context;
    /// <summary>
    /// The only ways to build these handles are the New overloads; the nested classes are private,
    /// so callers see only AsyncHandle or AsyncHandle&lt;TResult&gt;.
    /// </summary>
    internal static class SimpleAsyncHandles
    {
        #region Methods with Context

        /// <summary>
        /// Every overload reads context.TheSession and calls context.GetSimpleMap() once, here at
        /// creation time, so the handle is bound to the session and map current when New runs, not
        /// when the work later executes.
        /// </summary>
        internal static AsyncHandle New(Context context, IActionHandle actionHandle)
        {
            if (context == null) { throw new ArgumentNullException("context"); }
            if (actionHandle == null) { throw new ArgumentNullException("actionHandle"); }
            return new ForActionHandle(context.TheSession, context.GetSimpleMap(), actionHandle);
        }

        internal static AsyncHandle New(Context context, Action<IContext> action)
        {
            if (context == null) { throw new ArgumentNullException("context"); }
            if (action == null) { throw new ArgumentNullException("action"); }
            return new ForAction(context.TheSession, context.GetSimpleMap(), action);
        }

        /// <summary>
        /// Only the context and the delegate are null-checked; the extra arguments may be null or
        /// default and are passed to the delegate unchanged.
        /// </summary>
        internal static AsyncHandle New<TArg>(Context context, Action<IContext, TArg> action, TArg arg)
        {
            if (context == null) { throw new ArgumentNullException("context"); }
            if (action == null) { throw new ArgumentNullException("action"); }
            return new ForAction<TArg>(context.TheSession, context.GetSimpleMap(), action, arg);
        }

        internal static AsyncHandle New<TArg1, TArg2>(Context context, Action<IContext, TArg1, TArg2> action, TArg1 arg1, TArg2 arg2)
        {
            if (context == null) { throw new ArgumentNullException("context"); }
            if (action == null) { throw new ArgumentNullException("action"); }
            return new ForAction<TArg1, TArg2>(context.TheSession, context.GetSimpleMap(), action, arg1, arg2);
        }

        /// <summary>
        /// Arguments are copied into fields now, so for value types a later change to the caller's
        /// variable does not reach the work; for reference types the delegate sees the same object
        /// and any later changes to it.
        /// </summary>
        internal static AsyncHandle New<TArg1, TArg2, TArg3>(Context context, Action<IContext, TArg1, TArg2, TArg3> action, TArg1 arg1, TArg2 arg2, TArg3 arg3)
        {
            if (context == null) { throw new ArgumentNullException("context"); }
            if (action == null) { throw new ArgumentNullException("action"); }
            return new ForAction<TArg1, TArg2, TArg3>(context.TheSession, context.GetSimpleMap(), action, arg1, arg2, arg3);
        }

        /// <summary>
        /// The result-returning overloads mirror the action ones but return
        /// AsyncHandle&lt;TResult&gt;, whose subclasses override DoWorkHavingResult instead of
        /// DoWork.
        /// </summary>
        internal static AsyncHandle<TResult> New<TResult>(Context context, IFuncHandle<TResult> funcHandle)
        {
            if (context == null) { throw new ArgumentNullException("context"); }
            if (funcHandle == null) { throw new ArgumentNullException("funcHandle"); }
            return new ForFuncHandle<TResult>(context.TheSession, context.GetSimpleMap(), funcHandle);
        }

        internal static AsyncHandle<TResult> New<TResult>(Context context, Func<IContext, TResult> func)
        {
            if (context == null) { throw new ArgumentNullException("context"); }
            if (func == null) { throw new ArgumentNullException("func"); }
            return new ForFunc<TResult>(context.TheSession, context.GetSimpleMap(), func);
        }

        internal static AsyncHandle<TResult> New<TArg, TResult>(Context context, Func<IContext, TArg, TResult> func, TArg arg)
        {
            if (context == null) { throw new ArgumentNullException("context"); }
            if (func == null) { throw new ArgumentNullException("func"); }
            return new ForFunc<TArg, TResult>(context.TheSession, context.GetSimpleMap(), func, arg);
        }

        internal static AsyncHandle<TResult> New<TArg1, TArg2, TResult>(Context context, Func<IContext, TArg1, TArg2, TResult> func, TArg1 arg1, TArg2 arg2)
        {
            if (context == null) { throw new ArgumentNullException("context"); }
            if (func == null) { throw new ArgumentNullException("func"); }
            return new ForFunc<TArg1, TArg2, TResult>(context.TheSession, context.GetSimpleMap(), func, arg1, arg2);
        }

        internal static AsyncHandle<TResult> New<TArg1, TArg2, TArg3, TResult>(Context context, Func<IContext, TArg1, TArg2, TArg3, TResult> func, TArg1 arg1, TArg2 arg2, TArg3 arg3)
        {
            if (context == null) { throw new ArgumentNullException("context"); }
            if (func == null) { throw new ArgumentNullException("func"); }
            return new ForFunc<TArg1, TArg2, TArg3, TResult>(context.TheSession, context.GetSimpleMap(), func, arg1, arg2, arg3);
        }

        #endregion

        #region AsyncHandle implementations

        /// <summary>
        /// Adapts an IActionHandle object; the handle's own state takes the place of captured
        /// arguments.
        /// </summary>
        sealed class ForActionHandle : AsyncHandle
        {
            readonly IActionHandle _actionHandle;

            internal ForActionHandle(Session session, SimpleMap simpleMap, IActionHandle actionHandle)
                : base(session, simpleMap)
            {
                _actionHandle = actionHandle;
            }

            /// <summary>
            /// The context received here comes from the base class when the work runs; it is the
            /// only argument the handle gets.
            /// </summary>
            protected override void DoWork(IContext context)
            {
                _actionHandle.DoAction(context);
            }
        }

        /// <summary>
        /// Holds a bare Action&lt;IContext&gt;; anything else the action needs must come from its
        /// closure.
        /// </summary>
        sealed class ForAction : AsyncHandle
        {
            readonly Action<IContext> _action;

            internal ForAction(Session session, SimpleMap simpleMap, Action<IContext> action)
                : base(session, simpleMap)
            {
                _action = action;
            }

            protected override void DoWork(IContext context)
            {
                _action(context);
            }
        }

        sealed class ForAction<TArg> : AsyncHandle
        {
            readonly Action<IContext, TArg> _action;
            /// <summary>
            /// Captured at construction and never reassigned, so repeated runs of the same handle
            /// pass the same value.
            /// </summary>
            readonly TArg _arg;

            internal ForAction(Session session, SimpleMap simpleMap, Action<IContext, TArg> action, TArg arg)
                : base(session, simpleMap)
            {
                _action = action;
                _arg = arg;
            }

            protected override void DoWork(IContext context)
            {
                _action(context, _arg);
            }
        }

        sealed class ForAction<TArg1, TArg2> : AsyncHandle
        {
            readonly Action<IContext, TArg1, TArg2> _action;
            readonly TArg1 _arg1;
            readonly TArg2 _arg2;

            internal ForAction(Session session, SimpleMap simpleMap, Action<IContext, TArg1, TArg2> action, TArg1 arg1, TArg2 arg2)
                : base(session, simpleMap)
            {
                _action = action;
                _arg1 = arg1;
                _arg2 = arg2;
            }

            protected override void DoWork(IContext context)
            {
                _action(context, _arg1, _arg2);
            }
        }

        /// <summary>
        /// The three-argument form is the largest arity offered; work needing more inputs must pack
        /// them into one argument or a closure.
        /// </summary>
        sealed class ForAction<TArg1, TArg2, TArg3> : AsyncHandle
        {
            readonly Action<IContext, TArg1, TArg2, TArg3> _action;
            readonly TArg1 _arg1;
            readonly TArg2 _arg2;
            readonly TArg3 _arg3;

            internal ForAction(Session session, SimpleMap simpleMap, Action<IContext, TArg1, TArg2, TArg3> action, TArg1 arg1, TArg2 arg2, TArg3 arg3)
                : base(session, simpleMap)
            {
                _action = action;
                _arg1 = arg1;
                _arg2 = arg2;
                _arg3 = arg3;
            }

            protected override void DoWork(IContext context)
            {
                _action(context, _arg1, _arg2, _arg3);
            }
        }

        /// <summary>
        /// Adapts an IFuncHandle&lt;TResult&gt;; whatever DoFunc returns becomes the handle's
        /// result.
        /// </summary>
        sealed class ForFuncHandle<TResult> : AsyncHandle<TResult>
        {
            readonly IFuncHandle<TResult> _funcHandle;

            internal ForFuncHandle(Session session, SimpleMap simpleMap, IFuncHandle<TResult> funcHandle)
                : base(session, simpleMap)
            {
                _funcHandle = funcHandle;
            }

            /// <summary>
            /// The value returned here is what the AsyncHandle&lt;TResult&gt; base receives as the
            /// work's result; an exception thrown by DoFunc propagates out of this method
            /// unchanged.
            /// </summary>
            protected override TResult DoWorkHavingResult(IContext context)
            {
                return _funcHandle.DoFunc(context);
            }
        }

        sealed class ForFunc<TResult> : AsyncHandle<TResult>
        {
            readonly Func<IContext, TResult> _func;

            internal ForFunc(Session session, SimpleMap simpleMap, Func<IContext, TResult> func)
                : base(session, simpleMap)
            {
                _func = func;
            }

            protected override TResult DoWorkHavingResult(IContext context)
            {
                return _func(context);
            }
        }

        /// <summary>
        /// Same shape as ForAction&lt;TArg&gt; but keeps a Func, so the result of invoking it with
        /// the context and captured argument is returned.
        /// </summary>
        sealed class ForFunc<TArg, TResult> : AsyncHandle<TResult>
        {
            readonly Func<IContext, TArg, TResult> _func;
            readonly TArg _arg;

            internal ForFunc(Session session, SimpleMap simpleMap, Func<IContext, TArg, TResult> func, TArg arg)
                : base(session, simpleMap)
            {
                _func = func;
                _arg = arg;
            }

            protected override TResult DoWorkHavingResult(IContext context)
            {
                return _func(context, _arg);
            }
        }

        sealed class ForFunc<TArg1, TArg2, TResult> : AsyncHandle<TResult>
        {
            readonly Func<IContext, TArg1, TArg2, TResult> _func;
            readonly TArg1 _arg1;
            readonly TArg2 _arg2;

            internal ForFunc(Session session, SimpleMap simpleMap, Func<IContext, TArg1, TArg2, TResult> func, TArg1 arg1, TArg2 arg2)
                : base(session, simpleMap)
            {
                _func = func;
                _arg1 = arg1;
                _arg2 = arg2;
            }

            protected override TResult DoWorkHavingResult(IContext context)
            {
                return _func(context, _arg1, _arg2);
            }
        }

        sealed class ForFunc<TArg1, TArg2, TArg3, TResult> : AsyncHandle<TResult>
        {
            readonly Func<IContext, TArg1, TArg2, TArg3, TResult> _func;
            readonly TArg1 _arg1;
            readonly TArg2 _arg2;
            readonly TArg3 _arg3;

            internal ForFunc(Session session, SimpleMap simpleMap, Func<IContext, TArg1, TArg2, TArg3, TResult> func, TArg1 arg1, TArg2 arg2, TArg3 arg3)
                : base(session, simpleMap)
            {
                _func = func;
                _arg1 = arg1;
                _arg2 = arg2;
                _arg3 = arg3;
            }

            /// <summary>
            /// Arguments are passed in declaration order after the context, matching the
            /// Func&lt;IContext, TArg1, TArg2, TArg3, TResult&gt; signature.
            /// </summary>
            protected override TResult DoWorkHavingResult(IContext context)
            {
                return _func(context, _arg1, _arg2, _arg3);
            }
        }

        #endregion
    }
}
