using System;

namespace CaltaFen.Nep.Special
{
	/// <summary>
	/// Runs work inside a throwaway session that is abandoned as soon as the work ends.
	/// </summary>
	public static class AppUtilx
	{
		private sealed class SessionX : ISessionX
		{
			/// <summary>
			/// A fresh GUID per instance keeps each throwaway session id unique; the prefix marks
			/// its origin.
			/// </summary>
			private readonly String _sessionId = String.Concat("APPUTILX_", Guid.NewGuid().ToString("N"));
			
			public void Abandon()
			{
			}
			
			public String SessionId
			{
				get
				{
					return _sessionId;
				}
			}

			public Int32 Timeout
			{
				get
				{
					// -1 is reported as the timeout for this throwaway session.
					return -1;
				}
			}
		}
		
		public static void ExecProcedure(Action<IContext> action)
		{
			ExecProcedure(ActionHandles.NewActionHandle(action));
		}
		
		public static void ExecProcedure<TArg>(Action<IContext, TArg> action, TArg arg)
		{
			ExecProcedure(ActionHandles.NewActionHandle(action, arg));
		}
		
		public static void ExecProcedure<TArg1, TArg2>(Action<IContext, TArg1, TArg2> action, TArg1 arg1, TArg2 arg2)
		{
			ExecProcedure(ActionHandles.NewActionHandle(action, arg1, arg2));
		}
		
		public static void ExecProcedure<TArg1, TArg2, TArg3>(Action<IContext, TArg1, TArg2, TArg3> action, TArg1 arg1, TArg2 arg2, TArg3 arg3)
		{
			ExecProcedure(ActionHandles.NewActionHandle(action, arg1, arg2, arg3));
		}
		
		public static void ExecProcedure(IActionHandle actionHandle)
		{
			if(actionHandle == null)
			{
				throw new ArgumentNullException("actionHandle");
			}
			ISessionX sx = new SessionX();
			ISession session;
			// 必须是新会话。
			AppUtils.TheApp.TryNewSession(sx, out session);
			try
			{
				// 使新会话生效。
				AppUtils.DoRequest(sx, DoActionHandle, actionHandle);
			}
			finally
			{
				// 不需要保存会话了，销毁之。
				session.Abandon();
			}
		}
		
		private static void DoActionHandle(IContext ctx, IActionHandle actionHandle)
		{
			actionHandle.DoAction(ctx);
		}
	}
}
