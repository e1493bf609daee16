using System.Collections.Generic;

namespace CaltaFen.Nep.Util
{
	/// <summary>
	/// 表示空集合的类型。
	/// </summary>
	/// <remarks>
	/// 该类型是一个空的集合元素的类型(不仅仅表示数组类型的列表)。
	/// </remarks>
	public static class EmptyList<T>
	{
		/// <summary>
		/// 获取空集合对象。
		/// </summary>
		public static IList<T> Instance
		{
			// Returns the shared empty array viewed as IList<T>. It is fixed-size, so Add and
			// Remove throw NotSupportedException.
			get { return EmptyArray<T>.Instance; }
		}
	}
}
