/*
 * Carries one remote workflow action as a read-only bundle: the action, target server, sponsor,
 * item and instance identifiers, workflow and business payloads as sbyte arrays, and request
 * arguments. All values are fixed by the constructor and exposed through getters only.
 */
namespace com.miletra.dna.workflow.engine.remote
{
	using IDictionary = System.Collections.IDictionary;
	
	public class ExportedData
	{
		public virtual System.String Action
		{
			get
			{
				return fAction;
			}
			
		}
		public virtual System.String TargetServerID
		{
			get
			{
				return fTargetServerID;
			}
			
		}
		public virtual System.String Sponsor
		{
			get
			{
				return fSponsor;
			}
			
		}
		public virtual System.String ItemID
		{
			get
			{
				return fItemID;
			}
			
		}
		public virtual System.String InstanceID
		{
			get
			{
				return fInstanceID;
			}
			
		}
		/// <summary>
		/// Returned as the stored array itself; it is null when the constructor was given null.
		/// </summary>
		public virtual sbyte[] WorkflowData
		{
			get
			{
				return fWorkflowData;
			}
			
		}
		public virtual sbyte[] BusinessData
		{
			get
			{
				return fBusinessData;
			}
			
		}
		public virtual IDictionary RequestArguments
		{
			get
			{
				return fRequestArguments;
			}
			
		}
		
		private System.String fAction;
		private System.String fTargetServerID;
		private System.String fSponsor;
		private System.String fItemID;
		private System.String fInstanceID;
		private sbyte[] fWorkflowData;
		private sbyte[] fBusinessData;
		private IDictionary fRequestArguments;
		
		/// <summary>
		/// Arrays and the dictionary are stored by reference, not copied, so a caller that keeps
		/// them can still change what this object returns.
		/// </summary>
		public ExportedData(System.String action, System.String targetServerID, System.String sponsor, System.String itemID, System.String instanceID, sbyte[] workflowData, sbyte[] businessData, IDictionary requestArguments)
		{
			fAction = action;
			fTargetServerID = targetServerID;
			fSponsor = sponsor;
			fItemID = itemID;
			fInstanceID = instanceID;
			fWorkflowData = workflowData;
			fBusinessData = businessData;
			fRequestArguments = requestArguments;
		}
	}
}
