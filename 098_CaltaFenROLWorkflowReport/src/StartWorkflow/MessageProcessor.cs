/*
 * A message processor that does nothing: every callback ignores its arguments and returns nothing,
 * and `getConfiguration` returns null for any key. It satisfies `IMessageProcessor` wherever one
 * must be supplied.
 */
using System;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.event_Renamed;

namespace CaltaFen.ROL.Workflow.Report.StartWorkflow
{
    public class MessageProcessor : IMessageProcessor
    {
        public void error(int id, int rate, string message, object sender)
        {
        }

        public void fatal(string message, object sender)
        {
        }

        public string getConfiguration(string key)
        {
            return null;
        }

        public void info(string message, object sender)
        {
        }

        public void nodity(WorkflowEvent event_Renamed)
        {
        }

        public void report(Exception exc, string message, object sender)
        {
        }
    }
}
