using System;

namespace com.miletra.dna.workflow.engine.exception
{
	/// <summary>
	/// Raised when a process or work item is not in a state that allows the requested change.
	/// </summary>
	[Serializable]
	public class StatusException : WorkflowException
	{
		public StatusException()
		{
		}

		public StatusException(String message) : base(message)
		{
		}

		public StatusException(String message, Exception cause) : base(message, cause)
		{
		}
	}
}
