namespace com.miletra.dna.workflow.storage
{
	using IList = System.Collections.IList;

	/// <summary>
	/// 工作流流程查询
	/// </summary>
	public interface IProcessQuery
	{
		/// <summary>
		/// PageCount depends on the records per page set here.
		/// </summary>
		int PageRecordCount { get; set; }

		int PageCount { get; }

		int TotalRecordCount { get; }

		/// <summary>
		/// Returns the records on page pageIndex.
		/// </summary>
		IList loadPage(int pageIndex);
	}

}
