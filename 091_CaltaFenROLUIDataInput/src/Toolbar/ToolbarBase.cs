using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Plugin;

namespace CaltaFen.ROL.UI.DataInput.Toolbar
{
    /// <summary>
    /// Toolbar of the web data-entry studio (GlobalBase): the plug-ins add their items through
    /// IPFSToolBar, a click of the client runs the item's handler; upload, reject and refresh are
    /// exposed as priority events. The client studio's counterpart is New.Toolbar.ToolbarBase.
    /// </summary>
    public class ToolbarBase : WebToolbar, IPFSToolBar
    {
        private readonly PriorityEvent<ToolBarRefresh> _onToolBarRefresh = new PriorityEvent<ToolBarRefresh>();
        private readonly PriorityEvent<DataUploadNotify> _onBeforeDataUpload = new PriorityEvent<DataUploadNotify>();
        private readonly PriorityEvent<AfterDataUploadHanlder> _onAfterDataUpload = new PriorityEvent<AfterDataUploadHanlder>();
        private readonly PriorityEvent<AfterDataRejectHanlder> _onAfterDataReject = new PriorityEvent<AfterDataRejectHanlder>();

        public PriorityEvent<ToolBarRefresh> OnToolBarRefresh
        {
            get { return _onToolBarRefresh; }
        }

        public PriorityEvent<DataUploadNotify> BeforeDataUpload
        {
            get { return _onBeforeDataUpload; }
        }

        public PriorityEvent<AfterDataUploadHanlder> AfterDataUpload
        {
            get { return _onAfterDataUpload; }
        }

        public PriorityEvent<AfterDataRejectHanlder> AfterDataReject
        {
            get { return _onAfterDataReject; }
        }

        /// <summary>Nothing calls it; as in the client studio's toolbar, the items stay.</summary>
        public void Clear()
        {
        }

        public void SetMessage(string msg)
        {
            Provider.AlertMessage = msg;
        }

        public void UpdateItemState(string name, bool visible, bool enable)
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
    }
}
