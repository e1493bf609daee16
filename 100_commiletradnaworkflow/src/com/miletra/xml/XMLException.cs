/*
 * Exception type for XML errors, with the standard set of four constructors.
 */
using System;

namespace com.miletra.xml
{
	[Serializable]
	public class XMLException : System.Exception
	{
		public XMLException()
		{
		}

		public XMLException(string s) : base(s)
		{
		}

		/// <summary>
		/// Takes the cause's message as its own, so the cause must not be null.
		/// </summary>
		public XMLException(System.Exception throwable) : base(throwable.Message, throwable)
		{
		}

		public XMLException(string s, System.Exception throwable) : base(s, throwable)
		{
		}
	}

}
