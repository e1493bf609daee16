/*
 * Internal contract for objects that are activated with an IMessageProcessor to report to.
 */
namespace com.miletra.dna.workflow.engine
{

	internal interface Activable
	{
		void activate(IMessageProcessor msgProcessor);
	}
}
