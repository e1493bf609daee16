using System;
using System.Configuration;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.event_Renamed;
using com.miletra.dna.workflow.log;

namespace CaltaFen.ROL.Workflow.MsgProcessor
{
    /// <summary>
    /// Writes the messages of one engine to that engine's log (its Logger, over the engine's log
    /// storage); configuration values are the application's settings.
    /// </summary>
    public class MessageProcessorToLog : IMessageProcessorToLog
    {
        private readonly WorkflowEngine engine;

        public MessageProcessorToLog(WorkflowEngine engine)
        {
            if (engine == null)
                throw new ArgumentNullException("engine");
            this.engine = engine;
        }

        public void info(string message, object sender)
        {
            engine.Logger.log(message, LogLevel.INFO);
        }

        public void error(int id, int rate, string message, object sender)
        {
            engine.Logger.log("[" + id + "," + rate + "] " + message, LogLevel.ERROR);
        }

        public void report(Exception exc, string message, object sender)
        {
            if (exc != null)
                engine.Logger.log(exc, LogLevel.ERROR);
            else
                engine.Logger.log(message, LogLevel.ERROR);
        }

        public void fatal(string message, object sender)
        {
            engine.Logger.log(message, LogLevel.ERROR);
        }

        /// <summary>An event is logged with its process and, for a work item's, the item.</summary>
        public void nodity(WorkflowEvent @event)
        {
            string item = @event is WorkItemCompleteEvent ? " " + ((WorkItemCompleteEvent)@event).itemID
                : @event is WorkItemActivateEvent ? " " + ((WorkItemActivateEvent)@event).itemID : string.Empty;
            engine.Logger.log(@event.GetType().Name + " " + @event.instanceID + item, LogLevel.INFO);
        }

        public string getConfiguration(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }
}
