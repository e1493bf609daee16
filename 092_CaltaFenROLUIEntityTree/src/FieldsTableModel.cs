/*
 * A model-marked WebTable that adds no state or behaviour of its own; its constructor passes name
 * and scope to the base table.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 导出对话框的字段表：用户选中的行（SelectedKeys 的 Gid 为字段 ID）即要导出的字段
    /// </summary>
    [Model]
    public class FieldsTableModel : WebTable
    {
        public FieldsTableModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }
    }
}
