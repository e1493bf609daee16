/*
 * Provider contract bound to FormsSelectProvider: the operation name is settable, and the selected
 * form ids are read back through Forms.
 */
using JetBrains.Annotations;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Extensions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Workflow.Report.Comment
{
    [ModelProvider(typeof(FormsSelectProvider))]
    public interface IFormsSelectProvider
    {

        [UsedImplicitly]
        string OperateName { get; set; }

        [UsedImplicitly]
        int[] Forms { get; }
    }
}
