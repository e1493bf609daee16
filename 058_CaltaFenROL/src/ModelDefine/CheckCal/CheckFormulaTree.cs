/*
 * A tree model whose selected node key drives the error detail view. Select sends that key as a
 * MsgCheckTreeSelect message. The two getters pull a formula or form id out of the key, and return
 * -2 when nothing is selected or the node has another type.
 */
using System.Web;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    [ModelAttribute]
    public class CheckFormulaTree : TreeModel, ISelect
    {
        public const string ModelName = "CheckResultTree";
        public override void OnLoad(HttpContext context)
        {
        }
        public void Select()
        {
            if (Provider.SelectedItem != null)
            {
                // With no selection, no message is sent.
                SendMessage(new MsgCheckTreeSelect(Provider.SelectedItem.Key));
            }
        }


        public int GetSelectFmlId()
        {
            // -2 means "no formula": nothing selected, or a node whose type is not "FM".
            if (Provider.SelectedItem == null)
                return -2;
            string key = Provider.SelectedItem.Key;
            if (CheckResultTreeType.GetTreeItemType(key) == "FM")
            {
                return CheckResultTreeType.GetId(key);
            }
            else
            {
                return -2;
            }
        }

        public int GetSelectFormId()
        {
            if (Provider.SelectedItem == null)
                return -2;
            string key = Provider.SelectedItem.Key;
            // Same rule as GetSelectFmlId, but for "FD" form nodes.
            if (CheckResultTreeType.GetTreeItemType(key) == "FD")
            {
                return CheckResultTreeType.GetId(key);
            }
            else
            {
                return -2;
            }
        }
    }
}
