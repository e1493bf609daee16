/*
 * Named, titled strategy returning unit rows from a unit table for a given unit and decoded work
 * item.
 */
using CaltaFen.ROL.DataAccess;
using System.Collections.Generic;

namespace CaltaFen.ROL.Workflow.Report.Workflow.AutoWorkItemHandler
{
    public interface ISureUnitsType
    {
        string Name { get; }
        string Title { get; }
        List<IDataRow> GetUnits(string unit, IEntityTable unitTable, WorkItemDecoder workItemDecoder);
    }
}
