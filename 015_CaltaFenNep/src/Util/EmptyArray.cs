namespace CaltaFen.Nep.Util
{
	/// <summary>
	/// 表示空数组的类型。
	/// </summary>
	/// <typeparam name="T">预期的元素类型。</typeparam>
	public static class EmptyArray<T>
	{
		/// <summary>
		/// One shared zero-length array per T. It is safe to share because it has no elements to
		/// modify.
		/// </summary>
		private static readonly T[] TheOnly = new T[0];

		/// <summary>
		/// 获取类型为明确类型的空数组对象(这些元素个数均为 0)。
		/// </summary>
		/// <remarks>
		/// 该方法比较特殊，通常情况下，我们总是避免提供直接获取数组的方法，这可能导致被获取者修改数组内容，
		/// 使数组包含的内容发生变化。由于空数组没有可修改的元素，因此可以安全地共享同一个实例。
		/// </remarks>
		public static T[] Instance
		{
			get { return TheOnly; }
		}
	}
}
