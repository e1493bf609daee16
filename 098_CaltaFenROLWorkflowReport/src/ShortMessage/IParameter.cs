/*
 * Named, titled parameter whose string value is computed from a collection of action contexts.
 */
using CaltaFen.ROL.Workflow.Report.Workflow;

namespace CaltaFen.ROL.Workflow.Report.ShortMessage
{
    public interface IParameter
    {
        string Name { get; }

        string Title { get; }

        string GetValue(ActionContextCollection actionContexts);
    }
}
