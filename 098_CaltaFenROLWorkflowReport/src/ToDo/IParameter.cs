/*
 * Named, titled parameter whose string value is computed from a work item group.
 */
using CaltaFen.ROL.Workflow.Report.Workflow;

namespace CaltaFen.ROL.Workflow.Report.ToDo
{
    public interface IParameter
    {
        string Name { get; }

        string Title { get; }

        string GetValue(WorkItemGroup workItemGroup);
    }
}
