using com.miletra.dna.workflow.engine;

namespace CaltaFen.ROL.Workflow.MsgProcessor
{
    /// <summary>
    /// An engine message processor that writes the messages of one workflow engine to the log
    /// (IMessageService.NewMessageProcessorToLog builds it); it is handed to the engine wherever
    /// an IMessageProcessor is taken.
    /// </summary>
    public interface IMessageProcessorToLog : IMessageProcessor
    {
    }
}
