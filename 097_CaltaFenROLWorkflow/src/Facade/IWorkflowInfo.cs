/*
 * Read-only summary of a workflow definition: id, name, title and two flags.
 */
using System;

namespace CaltaFen.ROL.Workflow.Facade
{
    public interface IWorkflowInfo
    {
        Guid Id { get; }
        string IdString { get; }
        string Name { get; }
        string Title { get; }
        /// <summary>
        /// Marked obsolete, so each use raises a build warning.
        /// </summary>
        [Obsolete("提供的数据不准确")]
        bool Deployed { get; }

        bool ForDesign { get; }
    }
}
