/*
 * Route-node work item with no work of its own: activation runs executeAction, whose
 * doExecuteAction step is empty here, and completes with action id 0 if the item is still ACTIVE.
 * Resuming from SUSPENDED completes it; resuming from BREAKOF runs the action again and then
 * completes.
 */
using System;
namespace com.miletra.dna.workflow.engine.item
{
    [Serializable]
    public class RouteItem : BaseWorkItem
    {
        private const long serialVersionUID = 7774066796630456240L;

        public override define.NodeType NodeType
        {
            get { return define.NodeType.ROUTE; }
        }

        public RouteItem(WorkflowEnv env, WorkflowEngine engine)
            : base(env, engine)
        {
        }

        protected internal override void afterActivate(IMessageProcessor msgProcessor)
        {
            this.executeAction(msgProcessor);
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
                // Here completion does not depend on the state after executeAction, unlike in
                // afterActivate.
                this.executeAction(msgProcessor);
                this.complete(0, msgProcessor);
            }
        }
    }
}
