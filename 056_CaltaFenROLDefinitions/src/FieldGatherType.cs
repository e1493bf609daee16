namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// 指标汇总方式。
	/// </summary>
	public enum FieldGatherType :byte
	{
		/// <summary>
		/// 不汇总
		/// </summary>
		fg_None=0,
		/// <summary>
		/// 求和
		/// </summary>
		fg_Sum=1,
		/// <summary>
		/// 计数
		/// </summary>
		fg_Count=2,
		/// <summary>
		/// 平均值
		/// </summary>
		fg_Avg=3,
		/// <summary>
		/// 最小值
		/// </summary>
		fg_Min=4,
		/// <summary>
		/// 最大值
		/// </summary>
		fg_Max=5,
		/// <summary>
		/// 重新计算
		/// </summary>
		fg_ReCalculate=6,
		/// <summary>
		/// 预设：没有指标可取汇总方式时
		/// </summary>
		ForeSee=7,
	}
}
