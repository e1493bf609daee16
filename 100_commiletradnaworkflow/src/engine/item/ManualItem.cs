/*
 * Manual-node work item: activation runs no action and completes nothing, so the item stays active
 * until code outside this class completes it.
 */
using System;
namespace com.miletra.dna.workflow.engine.item
{
    [Serializable]
    public class ManualItem : BaseWorkItem
    {
        private const long serialVersionUID = 6623620219679659571L;

        public override define.NodeType NodeType
        {
            get { return define.NodeType.MANUAL; }
        }

        public ManualItem(WorkflowEnv env, WorkflowEngine engine)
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
                // Completes with the item's stored action id rather than 0, unlike the automatic
                // node items; resuming from BREAKOF does nothing.
                this.complete(this.getActionId(), msgProcessor);
            }
            else if (oldStatus == EnumWorkItemState.BREAKOF)
            {
            }
        }
    }
}
