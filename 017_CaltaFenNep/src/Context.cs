using System;
using CaltaFen.Framework;

namespace CaltaFen.Nep
{
	/// <summary>
	/// Extension helpers that resolve the effective login name and cache a per-user ROLContext in
	/// the request context.
	/// </summary>
	public static class Context
	{
		/// <summary>
		/// Private object keys cannot collide with any string or other key stored in the context.
		/// </summary>
		private static readonly object RolContextKey = new Object();

		private static readonly object TempUserKey = new Object();

		public static string GetLoginName(this IContext context)
		{
			Boolean isTemp;
			return context.GetLoginName(out isTemp);
		}
		
		/// <summary>
		/// A temporary user set by UsingAnotherUser* takes precedence over the session login;
		/// isTemp reports which source won.
		/// </summary>
		private static String GetLoginName(this IContext context, out Boolean isTemp)
		{
			String tempUser = (String)context[TempUserKey];
			if(tempUser != null)
			{
				isTemp = true;
				return tempUser;
			}
			else
			{
				isTemp = false;
				return context.Session.GetLoginName();
			}
		}
		
		public static ROLContext GetRolContext(this IContext context)
		{
			if(context == null)
			{
				throw new ArgumentNullException("context");
			}
			
			// The cached context is reused only while its user still matches the effective login
			// name.
			var rolCtx = (ROLContext)context[RolContextKey];
			if(rolCtx == null)
			{
				Boolean isTemp;
				rolCtx = ROLContext.NewInstance(context.Session.SessionId, context.GetLoginName(out isTemp), isTemp);
				context[RolContextKey] = rolCtx;
			}
			else
			{
				Boolean isTemp;
				Object newUser = context.GetLoginName(out isTemp);
				Object oldUser = rolCtx.UserName;
				// Reference check first skips the string comparison in the common case; otherwise
				// a changed user clears the session manager and rebuilds the context.
				if(newUser != oldUser && newUser.ToString() != oldUser.ToString())
				{
					ROLContextISessionManager.Clear();
					rolCtx = ROLContext.NewInstance(context.Session.SessionId, (String)newUser, isTemp);
					context[RolContextKey] = rolCtx;
				}
			}
			return rolCtx;
		}

		/// <summary>
		/// The ROLContext of the given context. Models call it as Context.GetRolContext(ctx), where
		/// Context is their own IContext property rather than this class.
		/// </summary>
		public static ROLContext GetRolContext(this IContext self, IContext context)
		{
			return context.GetRolContext();
		}
		
		/// <summary>
		/// Runs the handle with the effective user switched to userName, restoring the previous
		/// temp user and cached ROLContext afterwards, even on exceptions.
		/// </summary>
		public static void UsingAnotherUserDoAction(this IContext context, String userName, IActionHandle actionHandle)
		{
			if(context == null)
			{
				throw new ArgumentNullException("context");
			}
			
			if(actionHandle == null)
			{
				throw new ArgumentNullException("actionHandle");
			}
			
			// Null is treated as the empty user name, the same value GetLoginName returns when
			// nobody is logged in.
			if(userName == null)
			{
				userName = String.Empty;
			}
			
			// Already the effective user, so the handle runs directly with no swap.
			if(context.GetLoginName() == userName)
			{
				actionHandle.DoAction(context);
				return;
			}
			
			String oldTempUser = (String)context[TempUserKey];
			ROLContext oldRolCtx = (ROLContext)context[RolContextKey];
			if(oldRolCtx != null)
			{
				// Clearing the cache forces GetRolContext to build a context for the temporary
				// user instead of reusing the caller's.
				context[RolContextKey] = null;
			}
			context[TempUserKey] = userName;
			try
			{
				actionHandle.DoAction(context);
			}
			finally
			{
				// Restore order does not matter; both values are put back exactly as captured, so
				// nested calls unwind correctly.
				context[TempUserKey] = oldTempUser;
				context[RolContextKey] = oldRolCtx;
			}
		}
		
		/// <summary>
		/// Same swap-and-restore as UsingAnotherUserDoAction, returning the function's result.
		/// </summary>
		public static TResult UsingAnotherUserDoFunc<TResult>(this IContext context, String userName, IFuncHandle<TResult> funcHandle)
		{
			if(context == null)
			{
				throw new ArgumentNullException("context");
			}
			
			if(funcHandle == null)
			{
				throw new ArgumentNullException("funcHandle");
			}
			
			if(userName == null)
			{
				userName = String.Empty;
			}
			
			if(context.GetLoginName() == userName)
			{
				return funcHandle.DoFunc(context);
			}
			
			String oldTempUser = (String)context[TempUserKey];
			ROLContext oldRolCtx = (ROLContext)context[RolContextKey];
			if(oldRolCtx != null)
			{
				context[RolContextKey] = null;
			}
			context[TempUserKey] = userName;
			try
			{
				return funcHandle.DoFunc(context);
			}
			finally
			{
				context[TempUserKey] = oldTempUser;
				context[RolContextKey] = oldRolCtx;
			}
		}

		public static void UsingAnotherUserDoAction(this IContext context, String userName, Action<IContext> action)
		{
			context.UsingAnotherUserDoAction(userName, ActionHandles.NewActionHandle(action));
		}
		
		public static void UsingAnotherUserDoAction<TArg>(this IContext context, String userName, Action<IContext, TArg> action, TArg arg)
		{
			context.UsingAnotherUserDoAction(userName, ActionHandles.NewActionHandle(action, arg));
		}
		
		public static void UsingAnotherUserDoAction<TArg1, TArg2>(this IContext context, String userName, Action<IContext, TArg1, TArg2> action, TArg1 arg1, TArg2 arg2)
		{
			context.UsingAnotherUserDoAction(userName, ActionHandles.NewActionHandle(action, arg1, arg2));
		}
		
		public static void UsingAnotherUserDoAction<TArg1, TArg2, TArg3>(this IContext context, String userName, Action<IContext, TArg1, TArg2, TArg3> action, TArg1 arg1, TArg2 arg2, TArg3 arg3)
		{
			context.UsingAnotherUserDoAction(userName, ActionHandles.NewActionHandle(action, arg1, arg2, arg3));
		}
		
		public static TResult UsingAnotherUserDoFunc<TResult>(this IContext context, String userName, Func<IContext, TResult> func)
		{
			return context.UsingAnotherUserDoFunc(userName, FuncHandles.NewFuncHandle(func));
		}
		
		public static TResult UsingAnotherUserDoFunc<TArg, TResult>(this IContext context, String userName, Func<IContext, TArg, TResult> func, TArg arg)
		{
			return context.UsingAnotherUserDoFunc(userName, FuncHandles.NewFuncHandle(func, arg));
		}
		
		public static TResult UsingAnotherUserDoFunc<TArg1, TArg2, TResult>(this IContext context, String userName, Func<IContext, TArg1, TArg2, TResult> func, TArg1 arg1, TArg2 arg2)
		{
			return context.UsingAnotherUserDoFunc(userName, FuncHandles.NewFuncHandle(func, arg1, arg2));
		}

		public static TResult UsingAnotherUserDoFunc<TArg1, TArg2, TArg3, TResult>(this IContext context, String userName, Func<IContext, TArg1, TArg2, TArg3, TResult> func, TArg1 arg1, TArg2 arg2, TArg3 arg3)
		{
			return context.UsingAnotherUserDoFunc(userName, FuncHandles.NewFuncHandle(func, arg1, arg2, arg3));
		}
	}
}
