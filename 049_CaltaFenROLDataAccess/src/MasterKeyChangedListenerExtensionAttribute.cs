/*
 * Extension attribute that names a listener type and creates one instance of it whenever the
 * attribute itself is constructed. The type must implement IMasterKeyChangedListener and have a
 * parameterless constructor, which may be non-public. The created listener is then exposed
 * read-only.
 */
using System;
using System.Reflection;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.DataAccess
{
	/// <summary>维度筛选条件监听器扩展特性。</summary>
	public sealed class MasterKeyChangedListenerExtensionAttribute : ExtensionAttribute
	{
		/// <summary><see cref="IMasterKeyChangedListener"/> 的类型。</summary>
		private static readonly Type ListenerType = typeof(IMasterKeyChangedListener);

		/// <summary>构造函数调用时传递的空参数数组。</summary>
		private static readonly Type[] EmptyTypes = new Type[0];

		/// <summary>构造函数调用时传递的空参数数组。</summary>
		private static readonly object[] EmptyObjects = new object[0];

		/// <summary><see cref="IMasterKeyChangedListener"/> 实例。</summary>
        private readonly IMasterKeyChangedListener _masterKeyChangedListener;

		/// <summary>使用服务类名称或服务类实例初始化 <see cref="ExtensionAttribute"/> 的实例。</summary>
		/// <param name="masterKeyChangeListenerType">客户端所要获取的服务类的类型。</param>
		public MasterKeyChangedListenerExtensionAttribute(Type masterKeyChangeListenerType)
		{
			if (masterKeyChangeListenerType == null)
			{
				throw new ArgumentNullException("masterKeyChangeListenerType");
			}
			// Rejects any type that is not assignable to the listener interface, naming the
			// interface in the message.
			if (!ListenerType.IsAssignableFrom(masterKeyChangeListenerType))
			{
				throw new ArgumentException("指定的类型未实现接口：" + ListenerType.Namespace + "." + ListenerType.Name);
			}
			// EmptyTypes selects the parameterless constructor, and the NonPublic flag lets
			// private or protected constructors qualify.
			ConstructorInfo ctor = masterKeyChangeListenerType.GetConstructor(
				BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, EmptyTypes, null);
			if (ctor == null)
			{
				throw new ArgumentException("指定的类型未提供无参的构造函数。");
			}

			// Runs once per attribute object. An exception thrown by the listener's constructor
			// reaches the caller wrapped in TargetInvocationException.
			this._masterKeyChangedListener = (IMasterKeyChangedListener)ctor.Invoke(EmptyObjects);
		}

		/// <summary><see cref="IMasterKeyChangedListener"/> 实例。</summary>
		public IMasterKeyChangedListener MasterKeyChangedListener
		{
			get
			{
				return _masterKeyChangedListener;
			}
        }
	}
}
