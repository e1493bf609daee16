using System.Collections.Generic;

namespace CaltaFen.Nep.Util
{
	/// <summary>
	/// 表示空枚举器的类型。
	/// </summary>
	/// <remarks>
	/// 该类型是用于空序列元素的枚举器，对方法 MoveNext() 的调用总是返回 false，允许反复重置枚举器对象。
	/// </remarks>
	public static class EmptyEnumerator<T>
	{
		/// <summary>
		/// One shared enumerator over the empty array. It never yields elements, so sharing it
		/// across callers is harmless.
		/// </summary>
		private static readonly IEnumerator<T> TheOnly = EmptyList<T>.Instance.GetEnumerator();

		/// <summary>
		/// 获取空的枚举器对象。
		/// </summary>
		public static IEnumerator<T> Instance
		{
			get { return TheOnly; }
		}
	}
}
