namespace CaltaFen.ROL.DataState.HistoryVersion
{
	/// <summary>
	/// The kind of change to a single row or cell, as described on each member.
	/// </summary>
	public enum DataChangedType
	{
        /// <summary>
        /// 无变化
        /// </summary>
		NoChange,
        /// <summary>
        /// 增加一行
        /// </summary>
		Added,
        /// <summary>
        /// 修改一个单元格
        /// </summary>
		Modified,
        /// <summary>
        /// 删除一行
        /// </summary>
		Deleted
	}
}
