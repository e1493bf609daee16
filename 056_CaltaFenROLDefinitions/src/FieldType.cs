namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// 指标数据类型枚举。
	/// </summary>
	public enum FieldType :byte
	{
		/// <summary>
		/// 错误类型
		/// </summary>
		ft_Error=0,
		/// <summary>
		/// 浮点数类型
		/// </summary>
		ft_Float=1,
		/// <summary>
		/// 字符串类型
		/// </summary>
		ft_String=2,
		/// <summary>
		/// 整数类型
		/// </summary>
		ft_Integer=3,
		/// <summary>
		/// 逻辑类型
		/// </summary>
		ft_Logic=4,
		/// <summary>
		/// 日期类型
		/// </summary>
		ft_Date=5,
		/// <summary>
		/// 日期及时间类型
		/// </summary>
		ft_DateTime=6,
		/// <summary>
		/// GUID类型
		/// </summary>
		ft_Guid=7,
		/// <summary>
		/// 单精度小数数据类型
		/// </summary>
		ft_Decimal=8,
		/// <summary>
		/// 时间戳数据类型
		/// </summary>
		ft_TimeStamp=9,
		/// <summary>
		/// 文本类型
		/// </summary>
		ft_Text=16,
		/// <summary>
		/// IMAGE类型
		/// </summary>
		ft_Picture=17,
		/// <summary>
		/// 二进制类型
		/// </summary>
		ft_Binary=18
	}
}
