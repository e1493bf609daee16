/*
 * A list control that fills its items from MsgAddListItem messages and reports what the user
 * selected. OnLoad registers the handler, so items change only after load. Select passes the
 * selected item names on in a MsgListSelect, while GetEntityKeys returns the same names straight
 * to a caller, treating each item name as an entity key.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FmlCheck;
using com.miletra.expression.common;
using CaltaFen.Framework;
using CaltaFen.ROL.ModelDefine.CheckCal;
using CaltaFen.Nep.Modeling;
using CaltaFen.ROL.UI.Controls.Controls;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    [ModelAttribute]
    public class EntitySelectList : WebList, ISelect
    {
        public const string ModelName = "EntitySelectList";

        /// <summary>
        /// 初始化  EntitySelectList  控件
        /// </summary>
        /// <param name="name"></param>
        /// <param name="scope"></param>
        public EntitySelectList(string name, global::CaltaFen.ROL.UI.Model.Model.ScopeCode scope)
            : base(name, scope)
        {

        }

        public override void OnLoad(HttpContext context)
        {
            this.Register<MsgAddListItem>(onAddListItem);
        }

        protected void onAddListItem(object sender, MsgAddListItem msg)
        {
            // A null message, a null item collection or an empty collection clears the list
            // instead of keeping the old items.
            if (msg == null || msg.Items == null || msg.Items.Count == 0)
            {
                base.Provider.Items = new WebListItem[0];
                return;
            }
            WebListItem[] items = new WebListItem[msg.Items.Count];
            int i = 0;
            foreach (var item in msg.Items)
            {
                // Each source item must supply name, html and tag entries. The name is the value
                // that Select and GetEntityKeys later read back.
                items[i] = new WebListItem(item["name"], item["html"], item["tag"]);
                i ++;
            }
            base.Provider.Items = items;
        }

        public void Select()
        {
            // No message is sent when nothing is selected, so receivers never get an empty
            // selection.
            if (base.Provider.SelectedItems == null)
            {
                return;
            }
            if (base.Provider.SelectedItems.Length == 0)
            {
                return;
            }
            string[] names = new string[base.Provider.SelectedItems.Length];
            for(int i=0;i<names.Length;i++)
            {
                names[i] = base.Provider.SelectedItems[i].Name;
            }
            base.SendMessage(new MsgListSelect(names));
           
        }

        public string[] GetEntityKeys()
        {
            // Returns null, not an empty array, when nothing is selected, so callers must check
            // for null.
            if (base.Provider.SelectedItems == null || base.Provider.SelectedItems.Length == 0)
            {
                return null;
            }
            string[] keys = new string[base.Provider.SelectedItems.Length];
            int idx = 0;
            foreach (var item in base.Provider.SelectedItems)
            {
                keys[idx++] = item.Name;
            }
            return keys;
        }
    }
}
