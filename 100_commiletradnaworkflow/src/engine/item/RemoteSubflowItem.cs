/*
 * Remote-subflow work item: doExecuteAction hands the item and a message processor to the engine's
 * RemoteWorkflowManager, using the engine's processor when none is passed. The item completes
 * right away only when its active node is marked Async; otherwise it stays ACTIVE after the call.
 * Errors are logged, and any exception that is not a WorkflowException is wrapped in a
 * WorkflowEngineException.
 */
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.engine.remote;
using System;
namespace com.miletra.dna.workflow.engine.item
{
    [Serializable]
    public class RemoteSubflowItem : BaseWorkItem
    {
        private const long serialVersionUID = 2409199166222607027L;

        public override define.NodeType NodeType
        {
            get { return define.NodeType.REMOTESUBFLOW; }
        }

        public RemoteSubflowItem(WorkflowEnv env, WorkflowEngine engine)
            : base(env, engine)
        {
        }

        protected internal override void afterActivate(IMessageProcessor msgProcessor)
        {
            this.executeAction(msgProcessor);
            if (this.getState() == EnumWorkItemState.ACTIVE)
            {
                // A synchronous node is left ACTIVE here; nothing in this class completes it.
                if (this.getActiveNode().Async)
                {
                    this.complete(0, msgProcessor);
                }
            }
        }

        protected internal override void doExecuteAction(IMessageProcessor msgProcessor)
        {
            if (msgProcessor == null) msgProcessor = this.engine.MessageProcessor;
            RemoteWorkflowManager remoteManager = this.engine.RemoteManager;
            if (remoteManager == null)
            {
                String message = "『工作流引擎』【远程模式未启用】";
                // 17825793 equals 0x1100001, the value of ERROR_RW_REMOTE_NOT_ENABLE, and the
                // message says remote mode is not enabled.
                throw new WorkflowIdentifiedErrorException(17825793, EventSeverities.ERROR, message, this);
            }

            try
            {
                remoteManager.invoke(this, msgProcessor);
            }
            catch (WorkflowException e)
            {
                logException(e);
                throw e;
            }
            catch (Exception e)
            {
                // Catch order matters: WorkflowException is caught first and rethrown unchanged,
                // so only other exceptions get this wrapper.
                WorkflowEngineException wfe = new WorkflowEngineException("执行远程子流程调用工作项发生异常", e);
                logException(wfe);
                throw wfe;
            }
        }
    

        protected internal override void afterResume(EnumWorkItemState oldStatus, IMessageProcessor msgProcessor)
        {
            if (oldStatus == EnumWorkItemState.SUSPENDED)
            {
                this.complete(0, msgProcessor);
            }
            else if (oldStatus == EnumWorkItemState.BREAKOF)
            {
                // Unlike activation, this path calls doExecuteAction directly rather than
                // executeAction.
                this.doExecuteAction(msgProcessor);
                if (this.getActiveNode().Async)
                {
                    this.complete(0, msgProcessor);
                }
            }
        }
    }
}
