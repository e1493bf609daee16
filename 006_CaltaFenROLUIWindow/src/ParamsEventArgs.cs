using System;

namespace CaltaFen.ROL.UI.Window
{
	/// <summary>
	/// 类ParamsEventArgs提供一个EventArgs派生类，在用于可能不知道要传递的一些类型的情况下很有用。
	/// </summary>
	public class ParamsEventArgs : EventArgs
	{
		/// <summary>
		/// 初始化窗体传递的参数
		/// </summary>
		public Object[] Params { get; set; }
		/// <summary>
		/// 窗体的父窗体
		/// </summary>
		public Object Parent { get; set; }
	}
}
