using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Common.FormSelect.FormTree
{
    /// <summary>
    /// Values of the form tree's form model: the task whose forms the tree shows, and the form
    /// node the client selected (its Key is the form ID).
    /// </summary>
    [ModelProvider(typeof(FormTreeFormProvider))]
    public interface IFormTreeFormProvider : IWebFormProvider
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        int TaskId { get; set; }

        /// <summary>
        /// 选中的表单节点
        /// </summary>
        HtmlTreeItem SelectedItem { get; set; }
    }
}
