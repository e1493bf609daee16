/*
 * Validates actor names and holds GlobalUser, a mutable record of a user's ID, key, code and
 * server code. CheckCode and CheckTitle accept any string that is neither null nor empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaltaFen.ROL.Authority.Actors
{
	public class ActorNameChecker
	{
		private static readonly List<char> AllowCharInCode = new List<char>() { '_' };

		/// <summary>
		/// The exception carries no message, so a caller cannot tell a failed code from a failed
		/// title by the exception alone.
		/// </summary>
		public static void CheckCode(string code)
		{
			if (string.IsNullOrEmpty(code))
				throw new ActorNameException();
		}

		public static void CheckTitle(string title)
		{
			if (string.IsNullOrEmpty(title))
				throw new ActorNameException();
		}

		private static bool IsNum(char c)
		{
			return (c >= '0') && (c <= '9');
		}
		private static bool IsLetter(char c)
		{
			return ((c >= 'a') && (c <= 'z')) || ((c >= 'A') && (c <= 'Z'));
		}
		private static bool IsOtherCodeChar(char c)
		{
			return ActorNameChecker.AllowCharInCode.Contains(c);
		}
	}
	public class ActorNameException : Exception
	{
		public ActorNameException()
		{
		}
	}

	public class GlobalUser
	{
		private int id;
		private int key;
		private string code;

		private Definitions.ServerCode servercode;

		public int ID
		{
			get { return id; }
			set { this.id = value; }
		}
		public int Key
		{
			get { return this.key; }
			set { this.key = value; }
		}
		public string Code
		{
			get { return this.code; }
			set { this.code = value; }
		}

		public Definitions.ServerCode ServerCode
		{
			get { return this.servercode; }
			set { this.servercode = value; }
		}
	}
}
