using System;

namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// The code of a server in a multi-stage deployment. A child server's code extends its parent's
	/// code by one segment; the empty code stands for the root. Two codes are equal when their text is.
	/// </summary>
	[Serializable]
	public class ServerCode
	{
		private readonly string _code;

		public ServerCode(string code)
		{
			_code = code ?? string.Empty;
		}

		/// <summary>
		/// The server's stage in the multi-stage tree: the number of CodeLength segments in the
		/// code, so a top-level server is stage 1 and the empty (root) code is stage 0.
		/// </summary>
		public int Stage
		{
			get
			{
				int length = ServerCodeRules.CurrentRule.CodeLength;
				return length <= 0 ? 0 : _code.Length / length;
			}
		}

		public override string ToString()
		{
			return _code;
		}

		public override bool Equals(object obj)
		{
			ServerCode other = obj as ServerCode;
			return (object)other != null && _code == other._code;
		}

		public override int GetHashCode()
		{
			return _code.GetHashCode();
		}

		public static bool operator ==(ServerCode left, ServerCode right)
		{
			if ((object)left == null)
			{
				return (object)right == null;
			}
			return left.Equals(right);
		}

		public static bool operator !=(ServerCode left, ServerCode right)
		{
			return !(left == right);
		}
	}
}
