/*
 * Model-attributed contract for review comments exposing one action, OnSubmit.
 */
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Workflow.Report.Comment
{
    [Model]
    public interface ICommentModel
    {
        void OnSubmit();

    }
}
