/*
 * Wraps a delegate that takes an IContext plus up to three extra values into an IActionHandle, so
 * a caller can hold a parameterized action and later run it through the single DoAction(IContext)
 * call. Each public overload passes its delegate and values to a matching private sealed class,
 * whose constructor rejects a null delegate and stores everything in readonly fields. When
 * DoAction runs, the stored values are passed together with the context given at that moment. One
 * handle can therefore be run repeatedly against different contexts with the same bound arguments.
 */
using System;

namespace CaltaFen.Nep
{
    public static class ActionHandles
    {
        /// <summary>
        /// 返回一个不接受任何参数的动作句柄。
        /// </summary>
        /// <param name="action">动作对象</param>
        /// <returns>不接受任何参数的动作句柄</returns>
        /// <exception cref="ArgumentNullException">传入的参数引用为空。</exception>
        public static IActionHandle NewActionHandle(Action<IContext> action)
        {
            // The null check promised by the doc comment happens in the NoArgActionHandle
            // constructor, so the ArgumentNullException is thrown from there.
            return new NoArgActionHandle(action);
        }

        /// <summary>
        /// 返回一个需要接受一个参数的动作句柄。
        /// </summary>
        /// <typeparam name="TArg">参数类型。</typeparam>
        /// <param name="action">动作对象</param>
        /// <param name="arg">参数值</param>
        /// <returns>返回一个需要接受一个参数的动作句柄。</returns>
        /// <exception cref="ArgumentNullException">传入的参数引用为空。</exception>
        public static IActionHandle NewActionHandle<TArg>(Action<IContext, TArg> action, TArg arg)
        {
            // Only the delegate is checked; arg may be null or default and is stored exactly as
            // given.
            return new OneArgActionHandle<TArg>(action, arg);
        }

        /// <summary>
        /// 返回一个需要接受两个参数的动作句柄。
        /// </summary>
        /// <typeparam name="TArg1">参数1类型。</typeparam>
        /// <typeparam name="TArg2">参数2类型。</typeparam>
        /// <param name="action">动作对象。</param>
        /// <param name="arg1">参数1值。</param>
        /// <param name="arg2">参数2值。</param>
        /// <returns>返回一个需要接受两个参数的动作句柄。</returns>
        /// <exception cref="ArgumentNullException">传入的参数引用为空。</exception>
        public static IActionHandle NewActionHandle<TArg1, TArg2>(
            Action<IContext, TArg1, TArg2> action, TArg1 arg1, TArg2 arg2)
        {
            // The extra values are bound now and reused unchanged on every later DoAction call.
            return new TwoArgsActionHandle<TArg1, TArg2>(action, arg1, arg2);
        }

        /// <summary>
        /// 返回一个需要接受三个参数的动作句柄。
        /// </summary>
        /// <typeparam name="TArg1">参数1类型。</typeparam>
        /// <typeparam name="TArg2">参数2类型。</typeparam>
        /// <typeparam name="TArg3">参数3类型。</typeparam>
        /// <param name="action">动作对象。</param>
        /// <param name="arg1">参数1值。</param>
        /// <param name="arg2">参数2值。</param>
        /// <param name="arg3">参数3值。</param>
        /// <returns>返回一个需要接受三个参数的动作句柄。</returns>
        /// <exception cref="ArgumentNullException">传入的参数引用为空。</exception>
        public static IActionHandle NewActionHandle<TArg1, TArg2, TArg3>(
            Action<IContext, TArg1, TArg2, TArg3> action,
            TArg1 arg1, TArg2 arg2, TArg3 arg3)
        {
            // As with the other overloads, only the delegate is validated.
            return new ThreeArgsActionHandle<TArg1, TArg2, TArg3>(action, arg1, arg2, arg3);
        }

        /// <summary>
        /// Holds only the delegate; DoAction forwards the caller's context unchanged.
        /// </summary>
        private sealed class NoArgActionHandle : IActionHandle
        {
            private readonly Action<IContext> _action;

            internal NoArgActionHandle(Action<IContext> action)
            {
                // Rejecting null at construction means DoAction never meets a null delegate later,
                // far from where the handle was built.
                if (action == null)
                {
                    throw new ArgumentNullException("action");
                }
                _action = action;
            }

            public void DoAction(IContext context)
            {
                _action(context);
            }
        }

        /// <summary>
        /// Binds one value at creation; for a reference-type TArg the handle keeps the reference,
        /// so changes made to that object afterwards are seen when DoAction runs.
        /// </summary>
        private sealed class OneArgActionHandle<TArg> : IActionHandle
        {
            private readonly Action<IContext, TArg> _action;
            private readonly TArg _arg;

            internal OneArgActionHandle(Action<IContext, TArg> action, TArg arg)
            {
                if (action == null)
                {
                    throw new ArgumentNullException("action");
                }
                _action = action;
                _arg = arg;
            }

            public void DoAction(IContext context)
            {
                // The context comes from the DoAction caller while _arg stays fixed, so the same
                // handle can run against many contexts.
                _action(context, _arg);
            }
        }

        private sealed class TwoArgsActionHandle<TArg1, TArg2> : IActionHandle
        {
            private readonly Action<IContext, TArg1, TArg2> _action;
            private readonly TArg1 _arg1;
            private readonly TArg2 _arg2;

            internal TwoArgsActionHandle(Action<IContext, TArg1, TArg2> action, TArg1 arg1, TArg2 arg2)
            {
                if (action == null)
                {
                    throw new ArgumentNullException("action");
                }
                _action = action;
                _arg1 = arg1;
                _arg2 = arg2;
            }

            public void DoAction(IContext context)
            {
                // Arguments are passed in the order they were given to the factory method.
                _action(context, _arg1, _arg2);
            }
        }

        private sealed class ThreeArgsActionHandle<TArg1, TArg2, TArg3> : IActionHandle
        {
            private readonly Action<IContext, TArg1, TArg2, TArg3> _action;
            private readonly TArg1 _arg1;
            private readonly TArg2 _arg2;
            private readonly TArg3 _arg3;

            internal ThreeArgsActionHandle(Action<IContext, TArg1, TArg2, TArg3> action, 
                TArg1 arg1, TArg2 arg2, TArg3 arg3)
            {
                if (action == null)
                {
                    throw new ArgumentNullException("action");
                }
                _action = action;
                _arg1 = arg1;
                _arg2 = arg2;
                _arg3 = arg3;
            }

            public void DoAction(IContext context)
            {
                // Same pattern as the smaller handles, with three bound values.
                _action(context, _arg1, _arg2, _arg3);
            }
        }
    }
}
