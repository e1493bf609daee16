/*
 * Adds a name and title to the engine's WorkItemHandler contract.
 */
using com.miletra.dna.workflow.engine;

namespace CaltaFen.ROL.Workflow.Handler
{
    public interface IAutoWorkItemHandler : WorkItemHandler
    {
        string Name { get; }
        string Title { get; }
    }
}
