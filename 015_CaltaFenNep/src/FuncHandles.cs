/*
 * Wraps a function that takes an IContext plus zero to three fixed arguments into an
 * IFuncHandle<TResult>. The arguments are captured when the handle is created and passed again on
 * every DoFunc call, while the caller supplies the context at call time. Each private handle class
 * rejects a null function in its constructor, so any NewFuncHandle overload throws
 * ArgumentNullException for a null func; the arguments themselves may be null.
 */
using System;

namespace CaltaFen.Nep
{
	public static class FuncHandles
	{
		public static IFuncHandle<TResult> NewFuncHandle<TResult>(Func<IContext, TResult> func)
		{
			return new NoArgFuncHandle<TResult>(func);
		}

		/// <summary>
		/// The argument is stored as given: for a reference type, later changes to that object are
		/// visible when DoFunc runs.
		/// </summary>
		public static IFuncHandle<TResult> NewFuncHandle<TArg, TResult>(Func<IContext, TArg, TResult> func, TArg arg)
		{
			return new OneArgFuncHandle<TArg, TResult>(func, arg);
		}

		public static IFuncHandle<TResult> NewFuncHandle<TArg1, TArg2, TResult>(
			Func<IContext, TArg1, TArg2, TResult> func, TArg1 arg1, TArg2 arg2)
		{
			return new TwoArgsFuncHandle<TArg1, TArg2, TResult>(func, arg1, arg2);
		}

		public static IFuncHandle<TResult> NewFuncHandle<TArg1, TArg2, TArg3, TResult>(
			Func<IContext, TArg1, TArg2, TArg3, TResult> func, TArg1 arg1, TArg2 arg2, TArg3 arg3)
		{
			return new ThreeArgsFuncHandle<TArg1, TArg2, TArg3, TResult>(func, arg1, arg2, arg3);
		}

		#region 支持类

		#region NoArgFuncHandle（类）

		/// <summary>
		/// Holds only the function, and every DoFunc call invokes it afresh with the context passed
		/// in.
		/// </summary>
		private sealed class NoArgFuncHandle<TResult> : IFuncHandle<TResult>
		{
			internal NoArgFuncHandle(Func<IContext, TResult> func)
			{
				if (func == null) throw new ArgumentNullException("func");

				_func = func;
			}

			public TResult DoFunc(IContext context)
			{
				return _func(context);
			}

			private readonly Func<IContext, TResult> _func;
		}

		#endregion

		#region OneArgFuncHandle（类）

		private sealed class OneArgFuncHandle<TArg, TResult> : IFuncHandle<TResult>
		{
			internal OneArgFuncHandle(Func<IContext, TArg, TResult> func, TArg arg)
			{
				if (func == null) throw new ArgumentNullException("func");

				_func = func;
				_arg = arg;
			}

			/// <summary>
			/// May be called any number of times; each call reuses the same stored argument.
			/// </summary>
			public TResult DoFunc(IContext context)
			{
				return _func(context, _arg);
			}

			private readonly Func<IContext, TArg, TResult> _func;
			private readonly TArg _arg;
		}

		#endregion

		#region TwoArgsFuncHandle（类）

		/// <summary>
		/// The arguments are stored in order and passed to the function in the same order after the
		/// context.
		/// </summary>
		private sealed class TwoArgsFuncHandle<TArg1, TArg2, TResult> : IFuncHandle<TResult>
		{
			internal TwoArgsFuncHandle(Func<IContext, TArg1, TArg2, TResult> func, TArg1 arg1, TArg2 arg2)
			{
				if (func == null) throw new ArgumentNullException("func");

				_func = func;
				_arg1 = arg1;
				_arg2 = arg2;
			}

			public TResult DoFunc(IContext context)
			{
				return _func(context, _arg1, _arg2);
			}

			private readonly Func<IContext, TArg1, TArg2, TResult> _func;
			private readonly TArg1 _arg1;
			private readonly TArg2 _arg2;
		}

		#endregion

		#region ThreeArgsFuncHandle（类）

		/// <summary>
		/// Same pattern with three arguments; the handle keeps no state besides the readonly
		/// function and arguments.
		/// </summary>
		private sealed class ThreeArgsFuncHandle<TArg1, TArg2, TArg3, TResult> : IFuncHandle<TResult>
		{
			internal ThreeArgsFuncHandle(Func<IContext, TArg1, TArg2, TArg3, TResult> func, TArg1 arg1, TArg2 arg2, TArg3 arg3)
			{
				if (func == null) throw new ArgumentNullException("func");

				_func = func;
				_arg1 = arg1;
				_arg2 = arg2;
				_arg3 = arg3;
			}

			public TResult DoFunc(IContext context)
			{
				return _func(context, _arg1, _arg2, _arg3);
			}

			private readonly Func<IContext, TArg1, TArg2, TArg3, TResult> _func;
			private readonly TArg1 _arg1;
			private readonly TArg2 _arg2;
			private readonly TArg3 _arg3;
		}

		#endregion

		#endregion
	}
}
