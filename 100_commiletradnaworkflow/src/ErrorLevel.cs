namespace com.miletra.dna.workflow
{
	/// <summary>
	/// Rate of an identified workflow error (see WorkflowIdentifiedErrorException.ErrorRate): an
	/// exception raised while a work item runs.
	/// </summary>
	public static class ErrorLevel
	{
		public const int EXCEPTION = 3;
	}
}
