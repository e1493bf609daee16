/*
 * Serves as the query toolbar model and adds no logic of its own: each plugin-facing call is
 * forwarded by item name to the matching WebToolbar method, to set state, data, title or icon, or
 * to read data back.
 */
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.Model;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.QueryPanel.Plugin;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.QueryPanel.Toolbar
{
    /// <summary>
    /// 查询工具条模型
    /// </summary>
    [ModelAttribute]
    public class QueryToolbar : WebToolbar, IQueryToolBarPlugin, IPluginModel
    {
        public void UpdateItemState(string name, bool enable, bool visible)
        {
            SetItemState(name, enable, visible);
        }

        public void UpdateItemData(string name, object data)
        {
            SetItemData(name, data);
        }

        public void UpdateItemTitle(string name, string title)
        {
            SetItemTitle(name, title);
        }

        public void UpdateItemIcon(string name, string icon)
        {
            SetItemIcon(name, icon);
        }

        public object GetSelItemData(string name)
        {
            return GetItemData(name);
        }


        ///<inheritDoc />
        void IQueryToolBarPlugin.Update()
        {
            // Reached only through an IQueryToolBarPlugin reference, because the interface member
            // is implemented explicitly; it runs WebToolbar's Update.
            base.Update();
        }
    }
}
