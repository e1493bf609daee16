/*
 * Hosts the batch upload view: an entity tree on the left, a DataUploadToolBar on top and a
 * DataUploadTab on the right, all created and wired together in Statistics_Load. TaskId, Period
 * and DataArea are read from the tree's current state. They are pushed into the toolbar and the
 * tab when these are created, and again on each later node selection. Events relay between the
 * parts: toolbar updates refresh the tab, tab updates pass a state string into the toolbar
 * statistics, and entity state changes from the toolbar update the entity cache and recolour the
 * matching tree nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using com.miletra.expression.common;
using CaltaFen.CommonControl;
using CaltaFen.Library.UIClient.TreeControlEx;
using CaltaFen.ROL.Client.Cache.UI;
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.Client.WinMain.Common.WorkFlow;
using CaltaFen.ROL.UI.EntityTree.New;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.Registory;

// 主界面"批量上报"菜单(DataState)打开的窗口，嵌在主界面里（工作流待办由 IniChildForm 接上）
[assembly: Window("DataUpload", typeof(CaltaFen.ROL.CS.DataUpload.Statistics), EnumWindowStyle.InnerChild)]

namespace CaltaFen.ROL.CS.DataUpload
{
    public partial class Statistics : UIControl, IWorkFlowCtrl
    {
        /// <summary>
        /// Both this and ServerId come from the most recently selected tree node and are copied
        /// into the toolbar.
        /// </summary>
        public bool IsSecond;
        public int ServerId;
        public Statistics()
        {
            InitializeComponent();
            this.Text = "批量上报";
        }
        /// <summary>
        /// This is created along with the control, so the null fallbacks in the properties below
        /// only apply if the field is later set to null.
        /// </summary>
        private DataInputEntityTree dataInputEntityTree = new DataInputEntityTree();
        public int TaskId
        {
            get
            {
                return dataInputEntityTree == null
                    ? 0
                    : this.dataInputEntityTree.EntityTree.TaskIdMember;
            }
        }
        public string Period
        {
            get
            {
                return dataInputEntityTree == null
                    ? string.Empty
                    : this.dataInputEntityTree.EntityTree.PeriodIdMember;
            }
        }

        public string DataArea
        {
            get
            {
                return dataInputEntityTree == null
                    ? string.Empty
                    : this.dataInputEntityTree.EntityTree.AreaCodeMember;
            }
        }
        private DataUploadTab _dataUploadTab { get; set; }

        private DataUploadToolBar _dataUploadToolBar { get; set; }
        /// <summary>
        /// Stays true until Load has created the tab. While it is true, tree selection events skip
        /// the tab refresh, because _dataUploadTab does not yet exist.
        /// </summary>
        private bool firsttime = true;
        private void Statistics_Load(object sender, EventArgs e)
        {
            try
            {
                dataInputEntityTree.SetParentWindow(this);
                dataInputEntityTree.Dock = DockStyle.Fill;
                // Subscribed before OnInitTree, so a selection raised while the tree is being
                // built still records IsSecond and ServerId. The toolbar null check in the handler
                // covers that stage.
                dataInputEntityTree.EntitySelectAfterEvent +=
                    DataInputEntityTreeEntitySelectAfterEvent;
                this.leftpanel.Controls.Add(dataInputEntityTree);
                dataInputEntityTree.OnInitTree(false,true);
                this._dataUploadToolBar = new DataUploadToolBar();
                this.toppanel.Controls.Add(_dataUploadToolBar);
                // The waiting indicator is ended in finally, so it closes even when setup throws.
                ShowGIFProc.Start("", "系统正在处理当前请求，请稍候");
                _dataUploadToolBar.SetParentWindow(this);
                // These are read after OnInitTree, so they reflect the initialised tree.
                _dataUploadToolBar.TaskId = TaskId;
                _dataUploadToolBar.Period = Period;
                _dataUploadToolBar.DataAreaCode = DataArea;
                _dataUploadToolBar.Dock = DockStyle.Fill;
                _dataUploadToolBar.DoRefreshWorkFlow += DoRefreshWorkFlow;
                _dataUploadToolBar.UpdateTabAfterEvent += DataUploadToolBarUpdateTabAfterEvent;
                _dataUploadToolBar.ToolItemClickAfterEvent += _dataUploadToolBar_ToolItemClickAfterEvent;
                _dataUploadToolBar.EventHideTree += _dataUploadToolBar_EventHideTree;
                this._dataUploadTab = new DataUploadTab(this);
                this._dataUploadTab.TaskId = TaskId;
                this._dataUploadTab.Period = Period;
                this._dataUploadTab.DataAreaCode = DataArea;

                this._dataUploadTab.SetParentWindow(this);
                _dataUploadTab.UpdateToolBarAfterEvent += DataUploadTabUpdateToolBarAfterEvent;
                this.rightpanel.Controls.Add(this._dataUploadTab);
                this._dataUploadTab.Dock = DockStyle.Fill;
                firsttime = false;
                _dataUploadToolBar.EventEntityStateChange += _dataUploadToolBar_EventEntityStateChange;
            }
            catch (Exception ex)
            {
                // Only the message text thrown by _dataUploadToolBar_ToolItemClickAfterEvent is
                // rethrown. Any other exception raised during setup is absorbed here.
                if (ex.Message.Equals("Oops,something wrong!", StringComparison.OrdinalIgnoreCase))
                {
                    throw new Exception(ex.Message);
                }
            }
            finally
            {

                ShowGIFProc.End();
            }
          
        }

        private void _dataUploadToolBar_EventHideTree()
        {
            leftpanel.Visible = !leftpanel.Visible;
        }

        private void _dataUploadToolBar_ToolItemClickAfterEvent()
        {
            if (_dataUploadTab.SelectedKeys == null || _dataUploadTab.SelectedKeys.Count==0)
            {
                CommonMsgDlg.MsgDlg("请至少选择一个单位");
                // Throwing stops the code that raised the event unless that code catches it. The
                // message text is the same one Statistics_Load matches.
                throw new Exception("Oops,something wrong!");

            }
                
        }
        void _dataUploadToolBar_EventEntityStateChange(Dictionary<int, string[]> dic)
        {
            int entitystate;
            string[] entitykeys;
            // Only the first dictionary entry is read: its key is the new state and its value is
            // the entity keys. An empty dictionary makes ElementAt throw.
            entitystate = dic.ElementAt(0).Key;
            entitykeys = dic.ElementAt(0).Value;
            if (entitykeys != null && entitykeys.Length > 0)
            {

                foreach (string entity in entitykeys)
                {


                    // The cache is updated for every key, even keys with no node in the tree. Only
                    // the nodes that are found get recoloured.
                    CacheMgr.EntityCache.UpdateEntityState(entity, entitystate);

                    TreeNode currentNode;
                    dataInputEntityTree.EntityTree.UserTreeMember.TreeControlBase.EntityTreeNodes.TryGetValue(entity, out currentNode);
                    if (currentNode != null)
                    {
                        dataInputEntityTree.EntityTree.SetTreeNodeFontColor(currentNode, entitystate);
                    }
                }


            }
        }

        private void DataUploadToolBarUpdateTabAfterEvent()
        {

            _dataUploadTab.Refresh();

        }
        private void DataUploadTabUpdateToolBarAfterEvent(string state)
        {

            _dataUploadToolBar.UpdataStatistics(state);

        }
        private void DataInputEntityTreeEntitySelectAfterEvent(NameValueSet currententitykeys, EventArgs e)
        {

            // Node details are read only when the args are TreeViewEventArgs. Any other args go
            // straight to the refresh step.
            TreeViewEventArgs args = e as TreeViewEventArgs;

            if (args != null)
            {
                CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem data = args.Node.Tag as CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem;
                if (data != null)
                {
                    this.IsSecond = data.IsMsdServer;
                    var stander = data.Tag as EntityData;
                    // ServerId keeps its previous value when the node's Tag is not EntityData, but
                    // IsSecond is always overwritten.
                    if (stander != null)
                        ServerId = stander.Server;
                    if (this._dataUploadToolBar != null)
                    {
                        this._dataUploadToolBar.ServerId = this.ServerId;
                        this._dataUploadToolBar.IsSecond = data.IsMsdServer;
                    }
                }
            }
            // After load, each selection refreshes the tab, copies the tree's current task, period
            // and area into it, clears its selected keys and recomputes the toolbar statistics.
            // The refresh runs before the new values are assigned.
            if (!firsttime)
            {

                _dataUploadTab.Refresh();
                this._dataUploadTab.TaskId = TaskId;
                this._dataUploadTab.Period = Period;
                this._dataUploadTab.DataAreaCode = DataArea;
                this._dataUploadTab.SelectedKeys = new List<CaltaFen.ROL.UI.Controls.WebTableKey>();
                this._dataUploadToolBar.UpdataStatistics();
            }
        }
        private void Splitter1DoubleClick(object sender, EventArgs e)
        {
            // Toggles the tree panel, just as the toolbar's EventHideTree does.
            leftpanel.Visible = !leftpanel.Visible;
        }
        /// <summary>
        /// Load adds the value this property holds at that moment to the toolbar's delegate. It
        /// must therefore be set before Load, because a later assignment does not reach the
        /// toolbar.
        /// </summary>
        public DelegateRefreshWorkFlow DoRefreshWorkFlow { get; set; }
    }
}
