/*
 * Form selector model whose single operation, Select, performs the form choice.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.DataInput.FormSelector {
    [ModelAttribute]
    public interface IFormSelector {

        /// <summary>
        /// 表单选择
        /// </summary>
        void Select();
    }
}
