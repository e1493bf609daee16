namespace com.miletra.dna.workflow.storage
{
	using IList = System.Collections.IList;

	/// <summary>
	/// 工作流任务查询
	/// </summary>
	public interface IWorkItemQuery
	{
		/// <summary>
		/// 设置分页时每页的记录数 </summary>
		/// <param name="value"> 每页的记录数 </param>
		int PageRecordCount { get; set; }

		/// <summary>
		/// Follows from TotalRecordCount and PageRecordCount.
		/// </summary>
		int PageCount { get; }

		int TotalRecordCount { get; }

		/// <summary>
		/// Returns the items on page pageIndex.
		/// </summary>
		IList loadPage(int pageIndex);
	}

}
