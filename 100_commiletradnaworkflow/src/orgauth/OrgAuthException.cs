/*
 * Declares a serializable WorkflowException subtype in the orgauth namespace; its four
 * constructors (none, message, cause, message and cause) forward their arguments to
 * WorkflowException unchanged.
 */
namespace com.miletra.dna.workflow.orgauth
{
	/// <summary>
/// ãç»ç»è§è²ä½ç½®ç®¡çå¨å¼å¸¸ç±».
/// ãå¨ç»ç»è§è²ä½ç½®æä½æä¸ç¨éå¼å¸¸åå¯¹åºçåç§æä½éè¯¯å°æååºè¯¥åºæ­¤å¼å¸¸.<br>
/// </summary>
[System.Serializable]
	public class OrgAuthException:WorkflowException
	{
		public OrgAuthException():base()
		{
		}
		
		public OrgAuthException(System.String message):base(message)
		{
		}
		
		public OrgAuthException(System.Exception cause):base(cause)
		{
		}
		
		public OrgAuthException(System.String message, System.Exception cause):base(message, cause)
		{
		}
	}
}
