/*
 * Join-node work item that passes straight through. Activation calls executeAction and then
 * completes with action id 0. Its own doExecuteAction has no body. On resume it completes from
 * SUSPENDED, and from BREAKOF it runs the action again before completing.
 */
using System;
namespace com.miletra.dna.workflow.engine.item
{
    [Serializable]
    public class JoinItem : BaseWorkItem
    {
        private const long serialVersionUID = -8780210353762515845L;

        public override define.NodeType NodeType
        {
            get { return define.NodeType.JOIN; }
        }

        public JoinItem(WorkflowEnv env, WorkflowEngine engine)
            : base(env, engine)
        {
        }

        protected internal override void afterActivate(IMessageProcessor msgProcessor)
        {
            this.executeAction(msgProcessor);
            // Completes only if executeAction left the item ACTIVE; an item whose state changed
            // during the action is left as it is.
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
