/*
 * Model-attributed contract for a single-form comment exposing one action, OnSubmit.
 */
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Workflow.Report.Comment
{
    [Model]
    public interface IOneFormCommentModel
    {
        void OnSubmit();
    }
}
