/*
 * Provider contract for review comments, bound to CommentProvider through the ModelProvider
 * attribute, carrying the operation name, the work items being processed, form titles for the
 * client, the display mode, and comment text either as one value for all forms or as a JSON object
 * per form.
 */
using JetBrains.Annotations;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Extensions;

using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Events;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.Workflow.Report.ToDo;

namespace CaltaFen.ROL.Workflow.Report.Comment
{
    /// <summary>
    /// 审核意见模型投提供者接口，用于为审核意见提供数据和实现逻辑
    /// </summary>
    [ModelProvider(typeof(CommentProvider))]
    public interface ICommentProvider
    {
        /// <summary>
        /// 操作类型：任务撤销/退回填报/下发/审核
        /// </summary>
        [UsedImplicitly]
        string OperateName { get; set; }
        /// <summary>
        /// 要处理的工作项集合
        /// </summary>
        [UsedImplicitly]
        WorkItemData[] WorkItems { get; set; }

        /// <summary>
        /// Write-only here; its ModelScriptSetter script assigns the value to numberTitles on the
        /// client-side model object.
        /// </summary>
        [UsedImplicitly]
        [ModelScriptSetter("this.numberTitles = value;")]
        string[] FormTitles { set; }

        /// <summary>
        /// Read-only choice among Both, OnlyMutil and OnlyEach.
        /// </summary>
        [UsedImplicitly]
        Mode ShowMode { get; }
        /// <summary>
        /// API调用设置全部审核意见
        /// </summary>
        [UsedImplicitly]
        string MultiContent { get; }
        /// <summary>
        /// API调用设置每张报表分别批文
        /// </summary>
        [UsedImplicitly]
        JsonObject EachContents { set; get; }
    }
}
