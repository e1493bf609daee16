/*
 * Split-node work item that passes straight through. Activation calls executeAction and, if the
 * item remains ACTIVE, completes it with action id 0; doExecuteAction adds no behaviour. On resume
 * it completes from SUSPENDED, or reruns the action and completes from BREAKOF. Other previous
 * states do nothing.
 */
using System;
namespace com.miletra.dna.workflow.engine.item
{
    [Serializable]
    public class SplitItem : BaseWorkItem
    {
        private const long serialVersionUID = -4228496091378994416L;

        public override define.NodeType NodeType
        {
            get { return define.NodeType.SPLIT; }
        }

        public SplitItem(WorkflowEnv env, WorkflowEngine engine)
            : base(env, engine)
        {
        }

        protected internal override void afterActivate(IMessageProcessor msgProcessor)
        {
            this.executeAction(msgProcessor);
            // Guards against completing an item that executeAction moved out of ACTIVE.
            if (this.getState() == EnumWorkItemState.ACTIVE)
            {
                this.complete(0, msgProcessor);
            }
        }

        protected internal override void doExecuteAction(IMessageProcessor msgProcessor)
        {
        }

        protected internal override void afterResume(EnumWorkItemState oldStatus, IMessageProcessor msgProcessor)
        {
            if (oldStatus == EnumWorkItemState.SUSPENDED)
            {
                this.complete(0, msgProcessor);
            }
            else if (oldStatus == EnumWorkItemState.BREAKOF)
            {
                this.executeAction(msgProcessor);
                this.complete(0, msgProcessor);
            }
        }
    }
}
