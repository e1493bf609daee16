/*
 * Provider contract bound to OneFormCommentProvider, with a read-only operation name and work item
 * id, and comment content that can be read and written.
 */
using JetBrains.Annotations;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Workflow.Report.Comment
{
    [ModelProvider(typeof(OneFormCommentProvider))]
    public interface IOneFormCommentProvider
    {
        [UsedImplicitly]
        string OperationName { get; }
        [UsedImplicitly]
        string WorkItemId { get; }
        [UsedImplicitly]
        string Content { get; set; }
    }
}
