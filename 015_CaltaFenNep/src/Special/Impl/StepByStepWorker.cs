/*
 * Runs each step through the wrapped context and turns it into a synchronous call. Every DoStep
 * overload passes the handle or delegate, with up to three arguments, to the context's AsyncDo. It
 * then calls Join on the returned handle and checks the handle for an exception before returning.
 * Overloads taking a Func or IFuncHandle also return the handle's Result, read only after that
 * check passes. The one context given to the constructor is shared by all calls, and the worker
 * holds no other state.
 */
using CaltaFen.Nep.Async;
using CaltaFen.Nep.Impl;
using System;

namespace CaltaFen.Nep.Special.Impl
{
    // CaltaFen.Nep.Context (the extension class) would hide the implementation type here.
    using Context = CaltaFen.Nep.Impl.Context;
	/// <summary>
	/// 表示步骤执行器的类型。
	/// </summary>
	/// <remarks>
	/// 该类型用于表示执行任务过程的步骤执行器。
	/// </remarks>
	internal sealed class StepByStepWorker : IStepByStepWorker
	{
		/// <summary>
		/// The context every step is dispatched to and joined on; it is set once and is never null.
		/// </summary>
		private readonly Context _context;

		/// <summary>
		/// Rejecting a null context here lets every DoStep overload use the field without checking
		/// it.
		/// </summary>
		internal StepByStepWorker(Context context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			_context = context;
		}

		/// <summary>
		/// Turns a failed step into a StepWorkException. When the handle's exception is an
		/// AsyncWorkException, its InnerException becomes the inner exception instead, so callers
		/// see the step's own failure rather than the wrapper. A handle with no exception passes
		/// silently.
		/// </summary>
		private static void CheckException(IAsyncHandle asyncHandle)
		{
			var exception = asyncHandle.Exception;
			if (exception != null)
			{
				throw new StepWorkException("分步任务执行过程出现异常。",
					exception is AsyncWorkException ? exception.InnerException : exception);
			}
		}

		public void DoStep(IActionHandle stepActionHandle)
		{
			var context = _context;

			var stepAsyncHandle = context.AsyncDo(stepActionHandle);
			// Exception and Result are read from the handle only after Join returns, so every
			// overload keeps this order.
			context.Join(stepAsyncHandle);

			CheckException(stepAsyncHandle);
		}

		public void DoStep(Action<IContext> stepAction)
		{
			var context = _context;

			var stepAsyncHandle = context.AsyncDo(stepAction);
			context.Join(stepAsyncHandle);

			CheckException(stepAsyncHandle);
		}

		public void DoStep<TArg>(Action<IContext, TArg> stepAction, TArg arg)
		{
			var context = _context;

			var stepAsyncHandle = context.AsyncDo(stepAction, arg);
			context.Join(stepAsyncHandle);

			CheckException(stepAsyncHandle);
		}

		public void DoStep<TArg1, TArg2>(Action<IContext, TArg1, TArg2> stepAction, TArg1 arg1, TArg2 arg2)
		{
			var context = _context;

			var stepAsyncHandle = context.AsyncDo(stepAction, arg1, arg2);
			context.Join(stepAsyncHandle);

			CheckException(stepAsyncHandle);
		}

		public void DoStep<TArg1, TArg2, TArg3>(Action<IContext, TArg1, TArg2, TArg3> stepAction,
			TArg1 arg1, TArg2 arg2, TArg3 arg3)
		{
			var context = _context;

			var stepAsyncHandle = context.AsyncDo(stepAction, arg1, arg2, arg3);
			context.Join(stepAsyncHandle);

			CheckException(stepAsyncHandle);
		}

		public TResult DoStep<TResult>(IFuncHandle<TResult> stepFuncHandle)
		{
			var context = _context;

			var stepAsyncHandle = context.AsyncDo(stepFuncHandle);
			context.Join(stepAsyncHandle);

			CheckException(stepAsyncHandle);
			// Reached only when CheckException did not throw, so a failed step never hands back a
			// Result.
			return stepAsyncHandle.Result;
		}

		public TResult DoStep<TResult>(Func<IContext, TResult> stepFunc)
		{
			var context = _context;

			var stepAsyncHandle = context.AsyncDo(stepFunc);
			context.Join(stepAsyncHandle);

			CheckException(stepAsyncHandle);
			return stepAsyncHandle.Result;
		}

		public TResult DoStep<TArg, TResult>(Func<IContext, TArg, TResult> stepFunc, TArg arg)
		{
			var context = _context;

			var stepAsyncHandle = context.AsyncDo(stepFunc, arg);
			context.Join(stepAsyncHandle);

			CheckException(stepAsyncHandle);
			return stepAsyncHandle.Result;
		}

		public TResult DoStep<TArg1, TArg2, TResult>(Func<IContext, TArg1, TArg2, TResult> stepFunc, TArg1 arg1, TArg2 arg2)
		{
			var context = _context;

			var stepAsyncHandle = context.AsyncDo(stepFunc, arg1, arg2);
			context.Join(stepAsyncHandle);

			CheckException(stepAsyncHandle);
			return stepAsyncHandle.Result;
		}

		public TResult DoStep<TArg1, TArg2, TArg3, TResult>(Func<IContext, TArg1, TArg2, TArg3, TResult> stepFunc,
			TArg1 arg1, TArg2 arg2, TArg3 arg3)
		{
			var context = _context;

			var stepAsyncHandle = context.AsyncDo(stepFunc, arg1, arg2, arg3);
			context.Join(stepAsyncHandle);

			CheckException(stepAsyncHandle);
			return stepAsyncHandle.Result;
		}
	}
}
