using System;
using System.Configuration;

namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// The rule by which server codes of a multi-stage deployment nest: each level adds one segment
	/// of CodeLength characters to its parent's code. The segment length is the appSettings value
	/// "ServerCodeLength" (2 when it is not set).
	/// </summary>
	public class ServerCodeRules
	{
		private static ServerCodeRules _currentRule;

		private readonly int _codeLength;

		public ServerCodeRules(int codeLength)
		{
			if (codeLength <= 0)
			{
				throw new ArgumentOutOfRangeException("codeLength");
			}
			_codeLength = codeLength;
		}

		/// <summary>
		/// 每一级服务器代码的长度
		/// </summary>
		public int CodeLength
		{
			get { return _codeLength; }
		}

		/// <summary>
		/// 当前的服务器代码规则
		/// </summary>
		public static ServerCodeRules CurrentRule
		{
			get
			{
				if (_currentRule == null)
				{
					int length;
					string setting = ConfigurationManager.AppSettings["ServerCodeLength"];
					_currentRule = new ServerCodeRules(int.TryParse(setting, out length) ? length : 2);
				}
				return _currentRule;
			}
		}
	}
}
