using System;

using com.miletra.dna.workflow;

namespace com.miletra.dna.workflow.engine {
	///工作流引擎的业务异常，用以提示引擎自身的错误。
	///
	///@see <code>WorkflowException</code>
	
	[Serializable]
	public class WorkflowEngineException:WorkflowException
	{
        /// <summary>
        /// A work item id takes precedence over a process id. For example, work item A1 with base
        /// message x gives "工作项A1发生异常:x". With neither id set, the base message is returned alone.
        /// </summary>
        public override System.String Message { get {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (workitemId != null)
            {
                sb.Append("工作项");
                sb.Append(workitemId);
                sb.Append("发生异常:");
            }
            else if (processId != null)
            {
                sb.Append("流程实例");
                sb.Append(processId);
                sb.Append("发生异常:");
            }
            // For the cause-only constructors, the base message is the cause's message.
            sb.Append(base.Message);
            return sb.ToString();

        } }
		private const long serialVersionUID = 6343492519546620952L;
		private System.String workitemId;
		private System.String processId;
		/// <summary>
		/// nodeName, workflowId, workflowVersion and userId never appear in Message; they are
		/// reachable only through the properties.
		/// </summary>
		private System.String nodeName;
		private System.String workflowId;
		/// <summary>
		/// The engine passes 0 here when the version is unknown.
		/// </summary>
		private long workflowVersion;
		private System.String userId;
		
		///创建一个WorkflowEngineException
		public WorkflowEngineException():base()
		{
		}
		
		///创建一个特定描述的WorkflowEngineException
		public WorkflowEngineException(System.String message):base(message)
		{
		}
		
		///创建一个包含原由异常的WorkflowEngineException
		public WorkflowEngineException(System.Exception cause):base(cause)
		{
		}
		
		///创建一个特定描述并包含原由异常的WorkflowEngineException
		public WorkflowEngineException(System.String message, System.Exception cause):base(message, cause)
		{
		}
		
		///带错误描述及详细 Exception 信息的构造方法.
		///@param message 错误描述
		///@param workitemId Associated workitem id
		///@param processId Associated process id
		///@param nodeName Associated activity name
		///@param workflowId Associated workflow id
		///@param workflowVersion Associated workflow version
		///@param userId Associated user id
		public WorkflowEngineException(System.String message, 
			System.String workitemId, System.String processId, 
			System.String nodeName, System.String workflowId, long workflowVersion, 
			System.String userId):base(message)
		{
			this.workitemId = workitemId;
			this.processId = processId;
			this.nodeName = nodeName;
			this.workflowId = workflowId;
			this.workflowVersion = workflowVersion;
			this.userId = userId;
		}
		
		///带详细 Exception 信息的构造方法.
		///@param cause 原异常
		///@param workitemId Associated workitem id
		///@param processId Associated process id
		///@param nodeName Associated activity name
		///@param workflowId Associated workflow id
		///@param workflowVersion Associated workflow version
		///@param userId Associated user id
		public WorkflowEngineException(System.Exception cause, 
			System.String workitemId, System.String processId, System.String nodeName, 
			System.String workflowId, long workflowVersion, 
			System.String userId):base(cause)
		{
			// base(cause) reads cause.Message, so a null cause throws NullReferenceException
			// before any of these fields are set.
			this.workitemId = workitemId;
			this.processId = processId;
			this.nodeName = nodeName;
			this.workflowId = workflowId;
			this.workflowVersion = workflowVersion;
			this.userId = userId;
		}
		
		///带错误描述及详细 Exception 信息的构造方法.
		///@param message 错误描述
		///@param cause 原异常
		///@param workitemId Associated workitem id
		///@param processId Associated process id
		///@param nodeName Associated node name
		///@param workflowId Associated workflow id
		///@param workflowVersion Associated workflow version
		///@param userId Associated user id
		public WorkflowEngineException(System.String message, System.Exception cause, 
			System.String workitemId, System.String processId, System.String nodeName, 
			System.String workflowId, long workflowVersion, 
			System.String userId):base(message, cause)
		{
			this.workitemId = workitemId;
			this.processId = processId;
			this.nodeName = nodeName;
			this.workflowId = workflowId;
			this.workflowVersion = workflowVersion;
			this.userId = userId;
		}
		
		virtual public System.String WorkitemId
		{
            get {
			    return workitemId;
            }
			set {
			    workitemId = value;
			}
		}
		virtual public System.String ProcessId
		{
            get {
			    return processId;
            }
			set {
			    processId = value;
			}
		}
		virtual public System.String WorkflowId
		{
            get {
			    return workflowId;
            }
			set {
			    workflowId = value;
			}
		}
		virtual public long WorkflowVersion
		{
            get {
			    return workflowVersion;
            }
			set {
			    workflowVersion = value;
			}
		}
		virtual public System.String UserId
		{
            get {
			    return userId;
            }
			set {
			    userId = value;
			}
		}
		virtual public System.String NodeName
		{
            get {
			    return nodeName;
            }
			set {
			    nodeName = value;
			}
		}
    }
}
