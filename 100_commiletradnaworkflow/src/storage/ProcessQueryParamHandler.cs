namespace com.miletra.dna.workflow.storage
{
	/// <summary>
	/// The conditions of a paged process query (IProcessQuery.QueryForPagination): the filter,
	/// SQL over the process's columns (alias p, WF_PROCESS) placed into the query as given, and the
	/// page, counted from 0, with its size.
	/// </summary>
	public class ProcessQueryParamHandler
	{
		public virtual string Filter { get; set; }

		public virtual int PageIndex { get; set; }

		public virtual int PageSize { get; set; }
	}
}
