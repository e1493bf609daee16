namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery.Enums
{
	/// <summary>
	/// 指汇总的类型
	/// </summary>
	internal enum EGatherType : byte
	{
		/// <summary>
		/// 汇总方式为平均数
		/// </summary>
		Avg,
		/// <summary>
		/// 汇总方式为计数
		/// </summary>
		Count,
		/// <summary>
		/// 汇总方式为最大
		/// </summary>
		Max,
		/// <summary>
		/// 汇总方式为最小
		/// </summary>
		Min,
		/// <summary>
		/// 汇总方式为求和
		/// </summary>
		Sum,
		/// <summary>
		/// 按照关联表达式重新计算
		/// </summary>
		ReCalculate
	}
}
