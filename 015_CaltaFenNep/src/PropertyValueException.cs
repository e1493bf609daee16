using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace CaltaFen.Nep
{
	/// <summary>
	/// 属性值异常类
	/// </summary>
	[Serializable]
	public sealed class PropertyValueException : Exception
	{
		/// <summary>
		/// 属性名称串行化名称
		/// </summary>
		private const string SkPropertyName = "PropertyName";
		/// <summary>
		/// 属性名称
		/// </summary>
		private readonly string _propertyName;

		/// <summary>
		/// 初始化类的新实例
		/// </summary>
		/// <param name="message">描述错误的消息。</param>
		public PropertyValueException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// 初始化类的新实例
		/// </summary>
		/// <param name="message">描述错误的消息。</param>
		/// <param name="innerException">引起当前异常的异常。</param>
		public PropertyValueException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// 初始化类的新实例
		/// </summary>
		/// <param name="message">描述错误的消息</param>
		/// <param name="propertyName">属性名称</param>
		public PropertyValueException(string message, string propertyName)
			: base(message)
		{
			_propertyName = propertyName;
		}

		/// <summary>
		/// 初始化类的新实例
		/// </summary>
		/// <param name="message">描述错误的消息</param>
		/// <param name="propertyName">属性名称</param>
		/// <param name="innerException">引起当前异常的异常。</param>
		public PropertyValueException(string message, string propertyName, Exception innerException)
			: base(message, innerException)
		{
			_propertyName = propertyName;
		}

		/// <summary>
		/// 初始化类的新实例
		/// </summary>
		/// <param name="info">初始化该实例所需的序列化信息。</param>
		/// <param name="context">有关源或目标的上下文信息。</param>
		private PropertyValueException(SerializationInfo info, StreamingContext context)
			:
				base(info, context)
		{
			// The serializer calls this private constructor through reflection. The key must match
			// the one written in GetObjectData, or the name is lost when the exception crosses a
			// boundary.
			this._propertyName = info.GetString(SkPropertyName);
		}

		/// <summary>
		/// 重写获取要在异常中显示的消息文本
		/// </summary>
		public override string Message
		{
			get
			{
				string message = base.Message;
				// A null or empty name leaves the base message as it is. For example, "Bad value"
				// with name "Age" gives "Bad value", a new line, then "属性名称：Age".
				if (!string.IsNullOrEmpty(_propertyName))
				{
					message += Environment.NewLine + "属性名称：" + _propertyName;
				}
				return message;
			}
		}

		/// <summary>
		/// 属性名称
		/// </summary>
		public string PropertyName
		{
			// Callers never get null here, because a missing name becomes an empty string.
			get { return _propertyName ?? string.Empty; }
		}

		/// <summary>
		/// 使用此异常的SerializationInfo信息设置System.Runtime.Serialization.SerializationInfo
		/// </summary>
		/// <param name="info">要填充数据的System.Runtime.Serialization.SerializationInfo</param>
		/// <param name="context">此序列化的目标</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// The base fields are written first and the name is added under the same key. A null
			// name is stored as null and read back as null.
			info.AddValue(SkPropertyName, this._propertyName, typeof (string));
		}
	}
}
