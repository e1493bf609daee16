/*
 * Announces that a work item became active, carrying its id, node type and the item itself, while
 * the instance id and process instance go to the WorkflowEvent base.
 */
namespace com.miletra.dna.workflow.event_Renamed {
	
	using NodeType = com.miletra.dna.workflow.define.NodeType;
	using ProcessInstance = com.miletra.dna.workflow.engine.ProcessInstance;
	using WorkItem = com.miletra.dna.workflow.engine.WorkItem;
	
	public class WorkItemActivateEvent:WorkflowEvent {
		public System.String itemID;
		public NodeType itemType;
		public WorkItem item;
		
		public WorkItemActivateEvent(System.String insId, ProcessInstance instance, System.String itemID, NodeType itemType, WorkItem item):base(insId, instance) {
			this.itemID = itemID;
			this.itemType = itemType;
			this.item = item;
		}
	}
}
