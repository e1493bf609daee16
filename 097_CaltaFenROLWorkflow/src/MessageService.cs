using CaltaFen.ROL.Workflow.MsgProcessor;

namespace CaltaFen.ROL.Workflow
{
    /// <summary>
    /// The server's message service (ServiceFactory.MessageService, found by LateBindingManager).
    /// </summary>
    public class MessageService : IMessageService
    {
        public IMessageProcessorToLog NewMessageProcessorToLog(string workflowEngineName)
        {
            return new MessageProcessorToLog(ServiceFactory.WorkflowEngineService().GetWorkflowEngine(workflowEngineName));
        }
    }
}
