/*
 * Exception type whose constructors pass a message, an inner exception, or both to Exception.
 */
using System;

namespace CaltaFen.ROL.Client.DataSource
{
	public class MethodInvokeException:Exception
	{
		public MethodInvokeException(string argStr):base(argStr)
		{
		}
		/// <summary>
		/// A null message makes Exception supply its default message text.
		/// </summary>
		public MethodInvokeException(Exception argEx):base(null,argEx)
		{
		}
		public MethodInvokeException(string argStr,Exception argEx):base(argStr, argEx)
		{
		}
	}
}
