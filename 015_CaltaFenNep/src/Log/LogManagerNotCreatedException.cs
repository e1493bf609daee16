using System;
using System.Runtime.Serialization;

namespace CaltaFen.Nep.Log
{
	/// <summary>
	/// 日志管理器未创建异常类
	/// </summary>
	[Serializable]
	public sealed class LogManagerNotCreatedException : Exception
	{
		/// <summary>
		/// 初始化类的新实例
		/// </summary>
		/// <param name="message">描述错误的消息。</param>
		internal LogManagerNotCreatedException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// 初始化类的新实例
		/// </summary>
		/// <param name="message">描述错误的消息。</param>
		/// <param name="innerException">引起当前异常的异常。</param>
		internal LogManagerNotCreatedException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// 初始化类的新实例
		/// </summary>
		/// <param name="info">初始化该实例所需的序列化信息。</param>
		/// <param name="context">有关源或目标的上下文信息。</param>
		private LogManagerNotCreatedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
