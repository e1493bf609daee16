namespace com.miletra.dna.workflow
{
	/// <summary>
	/// Severity of a workflow event passed as the rate of an identified error: an error that stops
	/// the work item.
	/// </summary>
	public static class EventSeverities
	{
		public const int ERROR = 2;
	}
}
