namespace com.miletra.dna.workflow.storage
{
	/// <summary>
	/// The conditions of a search of the published workflows, as WorkflowStorage.querySearchPageData
	/// takes them: version (WorkflowStorage_Fields.ALL_VERSION for every one), sub-version,
	/// category, state (OPEN_STATE or CLOSE_STATE) and the size of a page.
	/// </summary>
	public class WorkflowSearchQueryParamHandler
	{
		public virtual int MajorVersion { get; set; }

		public virtual int MinorVersion { get; set; }

		public virtual int CategoryId { get; set; }

		public virtual int Flag { get; set; }

		public virtual int PageSize { get; set; }
	}
}
