/*
 * Start-node work item: activation and doExecuteAction do nothing, so the item waits to be
 * completed elsewhere; resuming from SUSPENDED completes it with action id 0.
 */
using System;
namespace com.miletra.dna.workflow.engine.item
{
    [Serializable]
    public class StartItem : BaseWorkItem
    {
        private const long serialVersionUID = -5599238769918474119L;

        public override define.NodeType NodeType
        {
            get { return define.NodeType.START; }
        }

        public StartItem(WorkflowEnv env, WorkflowEngine engine)
            : base(env, engine)
        {
        }

        protected internal override void afterActivate(IMessageProcessor msgProcessor)
        {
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
                // doExecuteAction has an empty body here, so resuming from BREAKOF neither does
                // work nor completes the item.
                this.doExecuteAction(msgProcessor);
            }
        }
    }
}
