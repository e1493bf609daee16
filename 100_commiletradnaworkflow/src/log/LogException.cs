/*
 * Declares a serializable exception type that Logger throws when reading stored logs fails; its
 * four constructors forward their arguments unchanged to WorkflowException.
 */
namespace com.miletra.dna.workflow.log
{
	/// <summary>
/// ãæ¥å¿é©å¨å¼å¸¸ç±».
/// </summary>
[System.Serializable]
	public class LogException:WorkflowException
	{
		
		private const long serialVersionUID = - 385654346330828017L;
		
		public LogException():base()
		{
		}
		
		public LogException(System.String message):base(message)
		{
		}
		
		public LogException(System.Exception cause):base(cause)
		{
		}
		
		public LogException(System.String message, System.Exception cause):base(message, cause)
		{
		}
	}
}
