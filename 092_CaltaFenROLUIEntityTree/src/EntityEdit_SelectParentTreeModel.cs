/*
 * Tree model for the popup that picks a parent entity; after the base load it sets the unfolded
 * keys to one path that holds only the root key.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Event.Item;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Types;
using System.Web;

namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 补录里录入数据时弹出窗口获取父级的树
    /// </summary>
    [Model]
    public class EntityEdit_SelectParentTreeModel : TreeModel
    {
        public override void OnLoad( HttpContext context )
        {
            base.OnLoad( context );
            // Assigned after base.OnLoad, so this value replaces any unfolded keys set during the
            // base load.
            Provider.UnfoldedKeys = new string[][] {
                new string[] { "$root_0AZ$" }
            };
        }
    }
}
