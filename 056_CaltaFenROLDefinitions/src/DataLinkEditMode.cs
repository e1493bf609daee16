namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// 填报数据链接的编辑模式。
	/// </summary>
	public enum DataLinkEditMode :byte
	{
		/// <summary>
		/// 不允许编辑
		/// </summary>
		dl_None=0,
		/// <summary>
		/// 取缺省值
		/// </summary>
		dl_Default=1,
		/// <summary>
		/// 下拉列表
		/// </summary>
		dl_DropDown=2,
		/// <summary>
		/// 可输入的下拉列表
		/// </summary>
		dl_DropDownEdit=3,
		/// <summary>
		/// 弹出框
		/// </summary>
		dl_PopupDialog=4,
		/// <summary>
		/// 复选框
		/// </summary>
		dl_CheckBox=5,
        /// <summary>
        /// 只读
        /// </summary>
        dl_ReadOnly=6,
	}
}
