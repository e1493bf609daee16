/*
 * Declares a call returning an IMessageProcessorToLog for a named workflow engine.
 */
using CaltaFen.ROL.Workflow.MsgProcessor;

namespace CaltaFen.ROL.Workflow
{
    public interface IMessageService
    {
        IMessageProcessorToLog NewMessageProcessorToLog(string workflowEngineName);
    }

}
