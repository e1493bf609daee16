namespace CaltaFen.ROL.Definitions
{	
	/// <summary>
	/// 报表类型
	/// </summary>
	public enum FormType
	{
		/// <summary>
		/// 表格型
		/// </summary>
		ft_FixForm=0,
		/// <summary>
		/// 自由型
		/// </summary>
		ft_FloatForm=1,
		/// <summary>
		/// 文本型
		/// </summary>
		ft_TextInfo=2,
		/// <summary>
		/// 附件型
		/// </summary>
		ft_Attached=3,
		/// <summary>
		/// 自由表
		/// </summary>
		ft_Analysis=4,
        /// <summary>
        /// 问卷调查
        /// </summary>
        ft_Survey = 5,
        /// <summary>
        /// 卡片录入
        /// </summary>
        ft_CardInput = 6
	}
}
