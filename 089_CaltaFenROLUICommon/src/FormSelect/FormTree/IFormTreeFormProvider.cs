using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Common.FormSelect.FormTree
{
    /// <summary>
    /// Values of the form tree's form model: the task whose forms the tree shows.
    /// </summary>
    [ModelProvider(typeof(FormTreeFormProvider))]
    public interface IFormTreeFormProvider : IWebFormProvider
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        int TaskId { get; set; }
    }
}
