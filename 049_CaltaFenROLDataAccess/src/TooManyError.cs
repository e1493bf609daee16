/*
 * Declares a parameterless exception type with no message or data of its own.
 */
using System;

namespace CaltaFen.ROL.DataAccess
{
	public class TooManyError : Exception
	{
		public TooManyError()
		{
		}
	}
}
