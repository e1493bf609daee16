using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Common.Mapping.Msg;

namespace CaltaFen.ROL.UI.Common.FormSelect.FormTree
{
    /// <summary>
    /// The tree of a form tree: its nodes are the forms of the task (key = form ID). Selecting a
    /// node tells the page, with MsgFormTreeSelect under the form model's name, which form was
    /// picked.
    /// </summary>
    [ModelAttribute]
    public class FormTreeModel : TreeModel, ISelect
    {
        public FormTreeModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        public void Select()
        {
            if (Provider.SelectedItem != null)
            {
                SendMessage(new MsgFormTreeSelect(Provider.SelectedItem, FormTreeConst.GetFormModelName(Name)));
            }
        }
    }
}
