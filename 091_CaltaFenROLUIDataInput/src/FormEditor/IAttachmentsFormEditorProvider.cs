/*
 * Extends the form editor provider with a read-only file index; the ModelProvider attribute binds
 * it to AttachmentsFormEditorProvider.
 */
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.DataInput.FormEditor {
    /// <summary>
    /// 附件报表编辑器代理接口
    /// </summary>
    [ModelProvider(typeof(AttachmentsFormEditorProvider))]
    public interface IAttachmentsFormEditorProvider : IFormEditorProvider {
        int FileIndex { get; }
    }
}
