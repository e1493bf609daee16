using System;
using System.Runtime.Serialization;

namespace CaltaFen.Nep
{
	/// <summary>
	/// 表示从 <see cref="T:System.Reflection.Assembly"/> 中加载类型所抛出的异常。
	/// </summary>
	[Serializable]
	public sealed class TypeNotFoundException : TypeLoadException
	{
		/// <summary>
		/// 初始化<see cref="TypeNotFoundException"/>类的新实例。
		/// </summary>
		/// <param name="message">描述错误的消息。</param>
		public TypeNotFoundException(string message) : base(message)
		{
		}

		/// <summary>
		/// Deserialization constructor required by [Serializable]. Without it, an instance cannot
		/// cross serialization boundaries.
		/// </summary>
		private TypeNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
