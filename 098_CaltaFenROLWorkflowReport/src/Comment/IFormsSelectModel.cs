/*
 * Model-attributed contract for form selection exposing one action, OnSubmit.
 */
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Workflow.Report.Comment
{
    [Model]
    public interface IFormsSelectModel
    {
        void OnSubmit();
    }
}
