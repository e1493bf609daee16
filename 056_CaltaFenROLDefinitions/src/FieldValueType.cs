namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// 指标数据类型枚举。
	/// </summary>
	public enum FieldValueType :byte
	{
		/// <summary>
		/// 缺省值
		/// </summary>
		fv_Default=0,
		/// <summary>
		/// 时点值
		/// </summary>
		fv_TimePoint=1,
		/// <summary>
		/// 时段值
		/// </summary>
		fv_Periodic=2,
		/// <summary>
		/// 比率值
		/// </summary>
		fv_Percentage=3,
		/// <summary>
		/// 生成的流水号
		/// </summary>
		fv_InputOrder=10,
		/// <summary>
		/// 带时段顺序的值
		/// </summary>
		fv_PeriodValue=11,
		/// <summary>
		/// 带行版本的值
		/// </summary>
		fv_RowVersion=12,
		/// <summary>
		/// 基池编码
		/// </summary>
		fv_BizKeyOrder=13,
		/// <summary>
		/// 数据版本时间
		/// </summary>
		fv_VersionDate=14,
		/// <summary>
		/// 数据版本代码
		/// </summary>
		fv_DataVersion=15,
		/// <summary>
		/// 单位信息
		/// </summary>
		fv_UnitInfo=81
	}
}
