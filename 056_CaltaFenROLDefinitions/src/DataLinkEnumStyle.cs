namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// 填报数据链接的缺省值。
	/// </summary>
	public enum DataLinkEnumStyle :byte
	{
		/// <summary>
		/// 显示代码
		/// </summary>
		de_Code=0,
		/// <summary>
		/// 显示标题
		/// </summary>
		de_Title=1,
		/// <summary>
		/// 代码标题结合显示
		/// </summary>
		de_CodeTitle=2,
		/// <summary>
		/// 显示名称（标题）
		/// </summary>
		Name=de_Title,
		Code=de_Code,
		Title=de_Title,
		TitleCode=de_CodeTitle,
		CodeAndTitle=de_CodeTitle,
		/// <summary>
		/// 树中选中代码（节点显示标题）
		/// </summary>
		Selected=3,
		/// <summary>
		/// 不关联的普通树（节点显示标题）
		/// </summary>
		NormalNoLinked=4,
	}
}
