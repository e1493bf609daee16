/*
 * Sink for engine messages: info, numbered errors with a rate, exceptions with a message, fatal
 * messages and WorkflowEvent notices, each with its sender, plus a configuration lookup by key.
 */
namespace com.miletra.dna.workflow.engine
{
	using System;

	using WorkflowEvent = com.miletra.dna.workflow.event_Renamed.WorkflowEvent;

	public interface IMessageProcessor
	{

		void info(string message, object sender);

		void error(int id, int rate, string message, object sender);

		void report(Exception exc, string message, object sender);

		void fatal(string message, object sender);

		void nodity(WorkflowEvent @event);

		string getConfiguration(string key);
	}
}
