/*
 * Delegate that runs over action contexts and returns a BoolResult.
 */
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.Workflow.Report.Workflow
{
    public delegate BoolResult ActionsRunnerDelegate(ActionContextCollection actionContexts);
}
