/*
 * Model-attributed contract for plan task settings exposing one action, OnSubmit.
 */
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Workflow.Report.StartWorkflow
{
    [Model()]
    public interface IPlanTaskSettingModel
    {
        void OnSubmit();
    }
}
