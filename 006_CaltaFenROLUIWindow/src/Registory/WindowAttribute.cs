using System;
using System.Windows.Forms;
using CaltaFen.Framework.Asm;
using CaltaFen.ROL.UI.Window.Core;

namespace CaltaFen.ROL.UI.Window.Registory
{
	/// <summary>
	/// 窗体特性
	/// </summary>
	public class WindowAttribute : ExtensionAttribute
	{
		/// <summary>
		/// 模式窗体开启的默认模式对话窗体类
		/// </summary>
		public const String DefaultWindow = "Default";

		/// <summary>
		/// 名称
		/// </summary>
		public String Name { get; private set; }

		/// <summary>
		/// 窗体类型
		/// </summary>
		public Type WindowType { get; private set; }

		/// <summary>
		/// 窗体样式
		/// </summary>
		public EnumWindowStyle WindowStyle { get; private set; }

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="name">文件名</param>
		/// <param name="windowType">窗体类型</param>
		public WindowAttribute(String name, Type windowType) : this(name, windowType, EnumWindowStyle.ModalDialog)
		{
		}

		/// <summary>
		/// 窗体
		/// </summary>
		/// <param name="name">文件名</param>
		/// <param name="windowType">窗体类型</param>
		/// <param name="windowStyle">显示样式</param>
		public WindowAttribute(String name, Type windowType, EnumWindowStyle windowStyle)
		{
			Name = name;
			WindowType = windowType;
			WindowStyle = windowStyle;

			// The check runs when the attribute is constructed, so a type that does not implement
			// IWindow throws as soon as the attribute is read. A null windowType throws
			// NullReferenceException here.
			if (!typeof(IWindow).IsAssignableFrom(windowType))
			{
				throw new ArgumentException(windowType.FullName + " not implements IWindow");
			}
		}
	}

}
