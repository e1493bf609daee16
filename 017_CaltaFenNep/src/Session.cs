using System;

namespace CaltaFen.Nep
{
	/// <summary>
	/// Stores the login name in the session's key-value store under a private key.
	/// </summary>
	public static class Session
	{
		private static readonly Object LoginNameKey = new Object();

		public static void Login(this ISession session, String loginName)
		{
			// Empty names are refused so that String.Empty can mean "not logged in".
			if(String.IsNullOrEmpty(loginName))
			{
				throw new ArgumentException("登录名为空", "loginName");
			}
			((IKeyValue)session)[LoginNameKey] = loginName;
		}
		
		/// <summary>
		/// Returns the removed name, or String.Empty when no one was logged in.
		/// </summary>
		public static String Logoff(this ISession session)
		{
			IKeyValue kv = (IKeyValue)session;
			String loginName = (String)kv[LoginNameKey];
			if(loginName != null)
			{
				kv.Remove(LoginNameKey);
				return loginName;
			}
			return String.Empty;
		}
		
		public static String GetLoginName(this ISession session)
		{
			String loginName = (String)((IKeyValue)session)[LoginNameKey];
			if(loginName == null)
			{
				return String.Empty;
			}
			return loginName;
		}
	}
}
