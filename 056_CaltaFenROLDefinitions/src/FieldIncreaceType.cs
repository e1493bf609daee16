namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// 指标递增方式。
	/// </summary>
	public enum FieldIncreaceType :byte
	{
		/// <summary>
		/// 不递增
		/// </summary>
		fi_None=0,
		/// <summary>
		/// 按级次
		/// </summary>
		fi_Level=1,
		/// <summary>
		/// 循环
		/// </summary>
		fg_Round=2,
	}
}
