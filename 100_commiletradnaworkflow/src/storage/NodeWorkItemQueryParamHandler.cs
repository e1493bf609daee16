namespace com.miletra.dna.workflow.storage
{
	/// <summary>
	/// The conditions of a paged work item query (IWorkItemQuery.QueryForPagination): the filter,
	/// SQL over the item's columns (alias i, WF_WORKITEM) and its process's (alias p, WF_PROCESS)
	/// placed into the query as given, and the page, counted from 0, with its size.
	/// </summary>
	public class NodeWorkItemQueryParamHandler
	{
		public virtual string Filter { get; set; }

		public virtual int PageIndex { get; set; }

		public virtual int PageSize { get; set; }
	}
}
