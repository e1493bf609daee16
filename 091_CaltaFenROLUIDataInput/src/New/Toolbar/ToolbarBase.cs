/*
 * Adapts the shared web toolbar control to the data-input toolbar interfaces. On load it listens
 * for task-change messages and re-runs InitPrivate whenever one arrives. It exposes four priority
 * events for refresh, before upload, after upload and after reject. The other members forward item
 * state, data, title, icon and alert updates to the inherited control, and the explicit
 * IPFSToolBar members send that interface to the same inherited calls.
 */
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Plugin;

namespace CaltaFen.ROL.UI.DataInput.New.Toolbar
{
    public class ToolbarBase : CaltaFen.ROL.UI.Controls.New.WebToolbar, IToolbar, IPFSToolBar
    {
        /// <summary>
        /// Each event is created once with the toolbar and never replaced, so handlers added
        /// through the read-only properties below stay attached for the toolbar's lifetime.
        /// </summary>
        private readonly PriorityEvent<ToolBarRefresh> _onToolBarRefresh = new PriorityEvent<ToolBarRefresh>();
        private readonly PriorityEvent<DataUploadNotify> _onBeforeDataUpload = new PriorityEvent<DataUploadNotify>();
        private readonly PriorityEvent<AfterDataUploadHanlder> _onAfterDataUpload = new PriorityEvent<AfterDataUploadHanlder>();
        private readonly PriorityEvent<AfterDataRejectHanlder> _onAfterDataReject = new PriorityEvent<AfterDataRejectHanlder>();

        public override void Load()
        {

            base.Load();

            RegMessageListener(MSG.TaskChangeMsg.MsgTypeStr, new MessageListener(OnTaskChange));
        }

        private void OnTaskChange(string modelname,object msg)
        {
            InitPrivate();
        }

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

        /// <summary>
        /// The name is ignored: every action, whatever its name, runs the same Command call.
        /// </summary>
        public override void Action(string name)
        {
            Command();
        }

        public void Clear()
        {

        }

        public void SetMessage(string msg)
        {
            // Stored under the provider's AlertMessage key; a later call overwrites the earlier
            // message.
            Provider["AlertMessage"] = msg;
        }

        public void UpdateItemState(string name, bool visible, bool enable)
        {
            SetItemState(name, visible, enable);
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

        void IPFSToolBar.AddItem(ToolItem e, ToolBarItemClick i)
        {
            AddItem(e, i);
        }

        object IPFSToolBar.GetItemData(string e)
        {
            return GetItemData(e);
        }

        void IPFSToolBar.Update()
        {
            Update();
        }
    }
}
