/*
 * Toolbar contract for plugins. Items are added together with a click delegate and are then
 * addressed by name to change their state, data, title or icon, while Update and Clear act on the
 * whole bar. Four PriorityEvent properties expose hooks for refresh, before upload, after upload
 * and after reject.
 */
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.Model;
using System.Web.UI.WebControls;
using System.Web.UI;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.DataInput.Plugin
{
    public interface IPFSToolBar : IPluginModel
    {
        void AddItem(ToolItem item, ToolBarItemClick onClick);

        void UpdateItemState(string name, bool visible, bool enable);

        void UpdateItemData(string name, object data);

        void UpdateItemTitle(string name, string title);

        void UpdateItemIcon(string name, string icon);

        object GetItemData(string name);

        void Update();

        void Clear();

        void SetMessage(string msg);

        PriorityEvent<ToolBarRefresh> OnToolBarRefresh { get; }
        PriorityEvent<DataUploadNotify> BeforeDataUpload { get; }
        PriorityEvent<AfterDataUploadHanlder> AfterDataUpload { get; }
        PriorityEvent<AfterDataRejectHanlder> AfterDataReject { get; }

    }
}
