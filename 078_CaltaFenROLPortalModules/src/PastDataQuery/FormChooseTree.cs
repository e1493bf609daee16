/*
 * A tree model that does nothing on load. On selection it broadcasts its selected item as
 * MsgFormTreeSelect, which FormChooseForm turns into a form-group lookup.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    [ModelAttribute]
    public class FormChooseTree : TreeModel, ISelect
    {
        public override void OnLoad(System.Web.HttpContext context)
        {

        }

        #region ISelect 成员

        public void Select()
        {
            SendMessage(new MsgFormTreeSelect(Provider.SelectedItem));
        }

        #endregion
    }
}
