/*
 * Hosts the consolidation workspace: a left panel with a version combo box and an entity tree, and
 * a right-hand tab control whose pages show calculation, adjustment entries, work papers, segment
 * reports and completion. The constructor logs in through Proxy and checks the operator right
 * before it builds any controls. Load builds the entity tree and binds the version list. Choosing
 * a task in the tree sets TaskId, Period and DataArea, looks up the consolidation system and
 * resets the tabs. Choosing a node sets the current company, and tab switches check that company's
 * state in the CompanyStatus and CompanyTreeNode maps before they create page controls from a
 * shared CttQueryArgs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Web.Services.Protocols;
using System.Linq;
using System.Xml.Linq;
using com.miletra.expression.common;
using CaltaFen.CommonControl;
using CaltaFen.Framework.Msg;
using CaltaFen.JavaLib;
using CaltaFen.Library.UIClient.TreeControlEx;
using CaltaFen.ROL.CFS.Service;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.Client.CFS.CalcEventArgs;
using CaltaFen.ROL.Client.CFS.Task;
using CaltaFen.ROL.Client.CFS.Task.Task;
using CaltaFen.ROL.Client.CFS.Task.Web_References;
using CaltaFen.ROL.Client.CFS.View;
using CaltaFen.ROL.Client.CFS.View.CldCalc;
using CaltaFen.ROL.Client.CFS.View.ProBar;
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.Client.Query;
using CaltaFen.ROL.Client.WinMain.Common;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.Registory;
using System.Threading;
using CaltaFen.ROL.Client.CFS.Task.Service;
using CaltaFen.ROL.Communicate;
using CaltaFen.ROL.Client.WinMain.Common.Login;
using CaltaFen.ROL.Client.CFS.View.Controls;
using CaltaFen.Framework.Logger;
using CaltaFen.Framework;

// 主界面"合并计算"菜单(CfsMainForm)打开的窗口，嵌在主界面里（关闭时把主界面标题改回"主界面"）
[assembly: Window("CfsMainForm", typeof(CaltaFen.ROL.Client.CFS.CalcMainForm), EnumWindowStyle.InnerChild)]

namespace CaltaFen.ROL.Client.CFS
{
    /// <summary>
    /// 合并计算主界面
    /// </summary>
    public class CalcMainForm : CfsUserControlBaseNew,IChildForm
    {
        #region 变量

        /// <summary>
        /// 实体取消异常信息
        /// </summary>
        private string EntityCancelException = "Oops,something wrong!";

        /// <summary>
        /// Two splitter distances used by CalcMainForm_Resize while Panel1 is collapsed; tag picks
        /// which one is applied next.
        /// </summary>
        List<int> distance = new List<int>() { 363, 364 };
        List<int> collapsed = new List<int>() { 1, 0 };
        /// <summary>
        /// True makes the next collapsed-panel resize use distance[1] (364), false uses distance[0]
        /// (363); it flips each time a distance is applied.
        /// </summary>
        bool tag = true;

        /// <summary>
        /// Set to true only at the end of CalcMainFormLoad; until then EntityTreeTaskSelectEvent
        /// leaves version binding to the Load handler.
        /// </summary>
        private bool _isLoaded;
        /// <summary>
        /// Re-entry guard for the Selecting handler, which itself sets SelectedIndex and so can
        /// raise Selecting again.
        /// </summary>
        private bool _isLoading;
        /// <summary>
        /// Index of the last accepted tab page; its first control is asked to confirm closing, and
        /// the tab lock returns to it.
        /// </summary>
        private int _lastTabPageIndex;
        /// <summary>
        /// The entity tree control placed in pnlEntity; InitEntityTree replaces it with a new
        /// instance each time it runs.
        /// </summary>
        protected DataInputEntityTree _entityTree;
        /// <summary>
        /// Set per tab page in the Selecting handler and reset to false when the control is
        /// disposed.
        /// </summary>
        private bool _isCollapsedEntityTree;


        /// <summary>
        /// Backing delegate for ChildFormClosing; the public event's add and remove accessors
        /// forward to it.
        /// </summary>
        private event EventHandler<System.ComponentModel.CancelEventArgs> ChildFormClosingEvent;
        /// <summary>
        /// 子窗口关闭事件
        /// </summary>
        public event EventHandler<System.ComponentModel.CancelEventArgs> ChildFormClosing
        {
            add { this.ChildFormClosingEvent += value; }
            remove { this.ChildFormClosingEvent -= value; }
        }

        /// <summary>
        /// 触发子窗口窗口关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void InvokeChildFormClosing(Object sender, System.ComponentModel.CancelEventArgs args)
        {
            // The delegate is null while nothing is subscribed; CalcMainFormLoad subscribes
            // CldCalcForm_ChildFormClosing.
            if (this.ChildFormClosingEvent != null)
                this.ChildFormClosingEvent(sender, args);
        }

        /// <summary>
        /// 子窗口关闭时检测当前页签操作是否完成
        /// </summary>
        private void CldCalcForm_ChildFormClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs only while a tab is selected and the last accepted page holds at least one
            // control; only that page's first control is consulted.
            if (CalcApplicationTab.SelectedIndex >= 0 && CalcApplicationTab.TabPages[_lastTabPageIndex].Controls.Count > 0)
            {
                // Pages whose first control is not a CfsUserControlBaseNew are not asked and never
                // block closing.
                CfsUserControlBaseNew control = CalcApplicationTab.TabPages[_lastTabPageIndex].Controls[0] as CfsUserControlBaseNew;
                if (control != null)
                {
                    System.ComponentModel.CancelEventArgs args = new System.ComponentModel.CancelEventArgs();
                    // The page control sets Cancel on the fresh args to veto; that veto is copied
                    // into the closing args so the host window stays open.
                    control.InvokeFunTabClosing(this, args);
                    if (args.Cancel)
                        e.Cancel = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// 合并计算
        /// </summary>
        public CalcMainForm()
        {
            // Any exception from login, the rights check or InitializeComponent lands in the
            // catch, which reports the server as unreachable and disposes this control.
            try
            {
                string userId;
                string userCode;
                string password;
                // Reads the current user's id, code and password so the same credentials can log
                // in to the service proxy.
                LoginInfoMgr.GetCurInfo(out userId, out userCode, out password);
                // Subscribes before logging in; the handler logs the proxy out whenever LoginUtil
                // raises LoginSuccessEvent.
                LoginUtil.LoginSuccessEvent += this.LoginUtil_LoginSuccessEvent;
                var result = Proxy.Login(userId, userCode, password);
                // On a failed login the parent form is closed if one exists and
                // InitializeComponent is never reached, so no child controls are created.
                if (!result.Result)
                {
                    if (ParentForm != null)
                        ParentForm.Close();
                    return;
                }
                // Operator right check: without it the user sees a message and the control
                // disposes itself before building the UI.
                if (!ManualCalcServiceNew.CanOperaor())
                {
                    MessageBox.Show("您没有该功能的权限", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Dispose();
                    return;
                }
                // Reached only after a successful login and a passed rights check.
                InitializeComponent();
            }
            catch (Exception ex)
            {
                MessageBox.Show("远程服务器无法连接\n" + ex.Message,"警告",MessageBoxButtons.OK,MessageBoxIcon.Information);
                Dispose();
                return;
            }
        }

        /// <summary>
        /// Handler of LoginUtil.LoginSuccessEvent; it ends the proxy session opened in the
        /// constructor.
        /// </summary>
        void LoginUtil_LoginSuccessEvent()
        {
            Proxy.Logout();
        }

        /// <summary>
        /// 界面加载事件
        /// </summary>
        void CalcMainFormLoad(object sender, EventArgs e)
        {
            // Hidden until EntityTreeTaskSelectEvent finds a consolidation system for the chosen
            // task and sets Visible back to true.
            Visible = false;

            // -1 selects the default tree load; any value above 0 is treated elsewhere as a
            // version id and switches to version loading.
            CmpVersionId = -1;//默认显示层级

            // The Disposed hook clears the shared task, period, system and company context and
            // restores the parent form title.
            Disposed += new EventHandler(CalcMainFormDispose);

            ChildFormClosing += new EventHandler<System.ComponentModel.CancelEventArgs>(CldCalcForm_ChildFormClosing);
            // Hooks Selecting rather than SelectedIndexChanged because the handler needs
            // TabControlCancelEventArgs to cancel a switch.
            CalcApplicationTab.Selecting += CalcApplicationTabSelectedIndexChanged;

            spcMainForm.Panel1.Padding = new Padding(6, 6, 0, 6);

            // Only an exception carrying EntityCancelException disposes the control and
            // propagates; any other failure is swallowed and loading continues without a usable
            // tree.
            try
            {
                InitEntityTree();

            }
            catch (Exception ex)
            {
                if (ex.Message == EntityCancelException)
                {
                    Dispose();
                    throw ex;
                }
            }
            // Binds the version combo; selecting index 0 there raises
            // CmbCompVersionSelectedIndexChanged, which loads the tree data.
            InitControl();
            // Hides the tree's entity-select buttons, hooks node expansion and rebuilds the status
            // maps from the current tree nodes.
            this.ChangeEntityState();
            _isLoaded = true;

            // Applied as the last step of Load, after the tree and combo are in place.
            spcMainForm.SplitterDistance = 362;
        }

        private void InitControl()
        {
            BindCompVersionData();//绑定体系相关层级
            // Selecting index 0 raises CmbCompVersionSelectedIndexChanged. Index 0 (or less)
            // always maps CmpVersionId to -1, meaning default loading. If BindCompVersionData
            // found no versions, the list is empty and no index is selected.
            if (this._cmbCompVersion.Items.Count > 0)
                this._cmbCompVersion.SelectedIndex = 0;//默认显示层级
        }

        /// <summary>
        /// Reloads the entity tree when a different version is chosen; the combo's Tag must hold
        /// the CldProject array that BindCompVersionData bound, in the same order as the items.
        /// </summary>
        private void CmbCompVersionSelectedIndexChanged(object sender, EventArgs e)
        {
            // No-op when the Id at the new index already equals CmpVersionId, so re-selecting the
            // current version does not reload the tree.
            if (CmpVersionId == ((CldProject[])this._cmbCompVersion.Tag)[this._cmbCompVersion.SelectedIndex].Id)
            {
                return;
            }
            // Fresh maps so status and node references from the previous version are not reused
            // for the new tree.
            CompanyTreeNode = new Dictionary<string, TreeNode>();
            CompanyStatus = new Dictionary<string, CompanyStatusData>();
            // Example: SelectedIndex 0 gives -1 (default load) whatever its Id; SelectedIndex 2
            // with Tag[2].Id = 15 gives 15.
            CmpVersionId = _cmbCompVersion.SelectedIndex <= 0 ? -1 : ((CldProject[])this._cmbCompVersion.Tag)[this._cmbCompVersion.SelectedIndex].Id;
            // Returns to the first tab because the pages depend on the company and version being
            // shown.
            CalcApplicationTab.SelectedIndex = 0;
            // The tree control is told which load type applies, matching the branch below.
            this._entityTree.EntityTree.UserTreeMember.TreeControlBase.CurrentLoadType = (CmpVersionId > 0) ? TreeControlBase.LoadType.CompVersion : TreeControlBase.LoadType.Default;
            bool isVisible;
            // Default mode lets the entity tree load its own data; version mode clears the nodes
            // and rebuilds them from the service's company list.
            if (CmpVersionId <= 0)
            {
                isVisible = true;
                InitDefaultData();
            }
            else
            {
                this._entityTree.EntityTree.UserTreeMember.TreeView.Nodes.Clear();
                isVisible = false;
                InitCompVersionData();
            }
            // The filter picture is shown only in default mode and hidden for version trees.
            Control[] controls = _entityTree.Controls.Find("picFilter", true);
            foreach (var control in controls)
            {
                control.Visible = isVisible;
            }
            ChangeEntityState();
        }
        /// <summary>
        /// Returns at once when no entity tree exists yet; otherwise re-applies the UI tweaks and
        /// rebuilds both status maps from the root nodes.
        /// </summary>
        private void ChangeEntityState()
        {
            if (_entityTree == null)
            {
                return;
            }
            // Each btnEntitySelect is hidden and its parent, which must be a TableLayoutPanel, is
            // cut to one column so the remaining controls fill the row.
            Control[] btns = _entityTree.Controls.Find("btnEntitySelect", true);
            for (int i = 0; i < btns.Length; i++)
            {
                btns[i].Visible = false;
                ((TableLayoutPanel)btns[i].Parent).ColumnCount = 1;
            }

            // Expanding a node loads its children in version mode and refreshes their status
            // through TreeViewAfterExpand.
            _entityTree.EntityTree.UserTreeMember.TreeView.AfterExpand += new TreeViewEventHandler(TreeViewAfterExpand);
            TreeNodeCollection nodes = _entityTree.EntityTree.UserTreeMember.TreeView.Nodes;
            // Both maps are recreated, then each root node and its named descendants are recorded
            // and their states fetched from the service.
            CompanyStatus = new Dictionary<string, CompanyStatusData>();
            CompanyTreeNode = new Dictionary<string, TreeNode>();
            for (int i = 0; i < nodes.Count; i++)
            {
                InitCompanyStatus(nodes[i]);
            }
        }
        /// <summary>
        /// 初始化层级数据
        /// </summary>
        private void InitCompVersionData()
        {
            // Asks the service for companies of the selected version, passing an empty parent
            // code, and builds the whole tree from that list.
            CldCompanyModel[] companyModels = ManualCalcServiceNew.GetCompanys(TaskId, Period, DataArea, CmpVersionId, "");
            TreeView treeView = this._entityTree.EntityTree.UserTreeMember.TreeView;
            CompanyTreeLoad(treeView, companyModels.ToList());
        }

        /// <summary>
        /// Builds tree nodes from a company list. Every company with a nonempty name becomes a
        /// top-level node, and GetChildrenNode attaches beneath it each company whose ParentDwzdm
        /// equals its code, recursively.
        /// </summary>
        public void CompanyTreeLoad(TreeView treeView, List<CldCompanyModel> companyTreeNode)
        {
            // Image indices 0, 1 and 2 used below refer to this image list.
            treeView.ImageList = imgListTreeNodeIcon;
            // BeginUpdate suspends repainting until EndUpdate after the loop, so adding many nodes
            // draws once.
            treeView.BeginUpdate();
            // Unnamed companies are mapped to null rather than dropped, so the list keeps the
            // source length.
            List<CldCompanyModel> rootcompanys = companyTreeNode.Select(company =>
            {
                if (string.IsNullOrEmpty(company.CompanyName)) { return null; }

                return company;
            }).ToList();
            // List.Remove deletes only the first null; any remaining nulls are skipped by the
            // check inside the loop.
            rootcompanys.Remove(null);
            for (int i = 0; i < rootcompanys.Count; i++)
            {
                if (rootcompanys[i] != null)
                {
                    TreeNode rootnode = new TreeNode() { Text = rootcompanys[i].CompanyName };

                    int imageIndex;
                    // Icon from the code's last character. Example: "1001" gives 1, "2009" gives
                    // 2, "3005" gives 0.
                    if (rootcompanys[i].DWZDM.EndsWith("1"))
                    {
                        imageIndex = 1;
                    }
                    else if (rootcompanys[i].DWZDM.EndsWith("9"))
                    {
                        imageIndex = 2;
                    }
                    else
                    {
                        imageIndex = 0;
                    }

                    rootnode.ImageIndex = imageIndex;
                    rootnode.SelectedImageIndex = imageIndex;
                    // The TreeNodeDataItem carries the company code, parent code and name; later
                    // handlers cast Tag to TreeNodeDataItem and read EntityKeyData from it.
                    TreeNodeDataItem rootnodedataitem = new TreeNodeDataItem("", rootcompanys[i].DWZDM, new string[] { rootcompanys[i].ParentDwzdm }, rootcompanys[i].CompanyName, 0, 0, 0,
                        new CaltaFen.ROL.UI.EntityTree.New.EntityData() { EntityId = rootcompanys[i].DWZDM });
                    rootnode.Tag = rootnodedataitem;
                    // Calculated companies are drawn green; a reported company is set blue
                    // afterwards, so blue wins when both flags are true.
                    if (rootcompanys[i].IsCalculate)
                    {
                        rootnode.ForeColor = Color.Green;
                    }
                    if (rootcompanys[i].IsUpSb)
                    {
                        rootnode.ForeColor = Color.Blue;
                        rootnode.ToolTipText = "已上报";
                    }

                    //获取子层级
                    GetChildrenNode(companyTreeNode, rootnode);
                    // These nodes are given no Name, and InitCompanyStatus and GetAllTreeNodes
                    // only record nodes whose Name is nonempty.
                    treeView.Nodes.Add(rootnode);
                }
            }
            treeView.EndUpdate();
        }

        /// <summary>
        /// Recursively attaches children of parentnode from the full source list, matching each
        /// company's ParentDwzdm to the parent's EntityKeyData; recursion depth equals the depth of
        /// the company hierarchy.
        /// </summary>
        public void GetChildrenNode(List<CldCompanyModel> source, TreeNode parentnode)
        {
            // Non-children become null; Distinct collapses those nulls into one entry, which the
            // loop's null check skips.
            List<CldCompanyModel> childrencompanys = source.Select(company =>
           {
               if (company.ParentDwzdm != ((TreeNodeDataItem)parentnode.Tag).EntityKeyData) { return null; }

               return company;
           }).Distinct().ToList();//非重复列表
            for (int i = 0; i < childrencompanys.Count; i++)
            {
                if (childrencompanys[i] != null)
                {
                    // Tag is first set to the model and then replaced by a TreeNodeDataItem, so
                    // later code must treat Tag as TreeNodeDataItem.
                    TreeNode childrennode = new TreeNode() { Text = childrencompanys[i].CompanyName, Tag = childrencompanys[i] };
                    parentnode.Nodes.Add(childrennode);
                    TreeNodeDataItem childrennodedataitem = new TreeNodeDataItem("", childrencompanys[i].DWZDM, new string[] { childrencompanys[i].ParentDwzdm }, childrencompanys[i].CompanyName, 0, 0, 0,
                        new CaltaFen.ROL.UI.EntityTree.New.EntityData() { EntityId = childrencompanys[i].DWZDM });
                    childrennode.Tag = childrennodedataitem;
                    // Same colouring rule as for top-level nodes: green when calculated, blue with
                    // a "reported" tooltip when reported.
                    if (childrencompanys[i].IsCalculate)
                    {
                        childrennode.ForeColor = Color.Green;
                    }
                    if (childrencompanys[i].IsUpSb)
                    {
                        childrennode.ForeColor = Color.Blue;
                        childrennode.ToolTipText = "已上报";
                    }

                    //加载子层级：递归调用
                    GetChildrenNode(source, childrennode);
                }
            }
        }



        /// <summary>
        /// 初始化默认数据
        /// </summary>
        private void InitDefaultData()
        {
            // Default mode: the entity tree loads itself from the task, period and data area.
            this._entityTree.EntityTree.Init(TaskId, Period, DataArea);
        }

        /// <summary>
        /// Subscribes this control to enable-change and node-selected messages, which OnMessage
        /// handles.
        /// </summary>
        public override void RegisterMessage()
        {
            MessageHandler.Register(typeof(FormEnableChangedEventArgs), this);
            MessageHandler.Register(typeof(EntityNodeSelectedEventArgs), this);
        }

        /// <summary>
        /// Counterpart of RegisterMessage; removes the same two subscriptions.
        /// </summary>
        public override void UnRegisterMessage()
        {
            MessageHandler.UnRegister(typeof(FormEnableChangedEventArgs), this);
            MessageHandler.UnRegister(typeof(EntityNodeSelectedEventArgs), this);
        }

        /// <summary>
        /// Lazy loading for version mode: a node with exactly one child is treated as not yet
        /// loaded, its children are cleared and fetched from the service by the node's code, then
        /// rebuilt.
        /// </summary>
        private void LoadCmpCompanyData(TreeViewEventArgs e)
        {
            TreeView treeView = this._entityTree.EntityTree.UserTreeMember.TreeView;
            TreeNodeCollection treeNodes = e.Node.Nodes;
            // Example: a node holding one placeholder child reloads; a node with zero or two or
            // more children is left as it is.
            bool isInitNode = treeNodes.Count == 1;
            if (isInitNode)
            {
                e.Node.Nodes.Clear();
                string parentDWZDM = ((TreeNodeDataItem)e.Node.Tag).EntityKeyData;
                this._entityTree.EntityTree.UserTreeMember.TreeView.BeginUpdate();
                // The service returns companies for this parent code; the same list also feeds
                // GetChildrenNode for deeper levels.
                var treeNodeModels = ManualCalcServiceNew.GetCompanys(TaskId, Period, DataArea, CmpVersionId, parentDWZDM).ToList();
                // Keeps only direct children of the expanded node; the rest become null and
                // Distinct leaves at most one null.
                var closeModels = treeNodeModels.Select(company =>
                {
                    if (company.ParentDwzdm != parentDWZDM)
                    {
                        return null;
                    }
                    return company;
                }).Distinct().ToList();
                for (int i = 0; i < closeModels.Count; i++)
                {
                    if (closeModels[i] != null)
                    {
                        var node = new TreeNode { Text = closeModels[i].CompanyName, Tag = closeModels[i] };
                        if (closeModels[i].IsCalculate)
                        {
                            node.ForeColor = Color.Green;
                        }
                        if (closeModels[i].IsUpSb)
                        {
                            node.ForeColor = Color.Blue;
                            node.ToolTipText = "已上报";
                        }
                        int type;
                        // Same icon rule as CompanyTreeLoad: code ending in "1" uses image 1,
                        // ending in "9" uses image 2, otherwise image 0.
                        if (closeModels[i].DWZDM.EndsWith("1"))
                        {
                            type = 1;
                        }
                        else if (closeModels[i].DWZDM.EndsWith("9"))
                        {
                            type = 2;
                        }
                        else
                        {
                            type = 0;
                        }
                        var nodedata = new TreeNodeDataItem("", closeModels[i].DWZDM, //迭代查找子节点【rootNode.EntityKeyData=TreeNodeDataItem.EntityKeyData_
                                    new string[] { closeModels[i].ParentDwzdm }, closeModels[i].CompanyName, 0, 0, 0,
                                    new CaltaFen.ROL.UI.EntityTree.New.EntityData() { EntityId = closeModels[i].DWZDM });
                        node.Tag = nodedata;
                        node.ImageIndex = type;
                        node.SelectedImageIndex = type;

                        // Grandchildren are attached from the same service result before the node
                        // is added, so one expansion can fill several levels.
                        GetChildrenNode(treeNodeModels, node);

                        e.Node.Nodes.Add(node);
                    }
                }
                // Paired with the BeginUpdate above; both run only when the node was reloaded.
                this._entityTree.EntityTree.UserTreeMember.TreeView.EndUpdate();
            }
        }
        /// <summary>
        /// 单位树节点展开事件
        /// </summary>
        private void TreeViewAfterExpand(object sender, TreeViewEventArgs e)
        {
            // Version trees load children on expansion; in both modes the expanded subtree's
            // status is refreshed afterwards.
            if (CmpVersionId > 0)
            {
                this.LoadCmpCompanyData(e);
            }
            InitCompanyStatus(e.Node);
        }

        /// <summary>
        /// Called on every accepted tab switch to clear the session held by CttSIHandler.
        /// </summary>
        private void TabLeave()
        {
            //离开Tab切换线程清空
            CttSIHandler.ClearSession();
        }
        /// <summary>
        /// Tab控件切换事件
        /// </summary>
        private void CalcApplicationTabSelectedIndexChanged(object sender, TabControlCancelEventArgs e)
        {
            // Ignores Selecting events raised while this handler is already switching tabs.
            if (_isLoading)
            {
                return;
            }

            //子窗口关闭时，触发子窗口关闭事件
            if (CalcApplicationTab.SelectedIndex != _lastTabPageIndex &&//TAB控件索引更改页签时触发
                CalcApplicationTab.TabPages.Count > _lastTabPageIndex + 1 &&
                CalcApplicationTab.TabPages[_lastTabPageIndex].Controls.Count > 0)
            {
                if (CalcApplicationTab.TabPages[_lastTabPageIndex].Controls[0] as CfsUserControlBaseNew != null)
                {
                    //子窗口关闭事件执行前。先检测子窗口操作是否完成
                    System.ComponentModel.CancelEventArgs re = new System.ComponentModel.CancelEventArgs();
                    (CalcApplicationTab.TabPages[_lastTabPageIndex].Controls[0] as CfsUserControlBaseNew).InvokeFunTabClosing(this, re);
                    if (re.Cancel)
                    {
                        // Cancelling the Selecting event keeps the current page shown when its
                        // control refuses to close.
                        e.Cancel = true;
                        return;
                    }
                }
            }

            TabLeave();

            // Set before any programmatic SelectedIndex change below; the finally block clears it
            // even on return or exception.
            _isLoading = true;
            try
            {

                // While IsLockTab is set, any move to another page shows a wait message and
                // selects the previous page again.
                if (IsLockTab && CalcApplicationTab.SelectedIndex != _lastTabPageIndex)
                {
                    System.Windows.Forms.MessageBox.Show("操作没有完成，请耐心等待", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.CalcApplicationTab.SelectedIndex = this._lastTabPageIndex;
                    return;
                }
                // Export is hidden by default and re-shown only for the common and investment work
                // paper pages.
                tsBtnExport.Visible = false;
                this._lastTabPageIndex = CalcApplicationTab.SelectedIndex;
                // Dispatch by page Name; named pages validate the current company first, while the
                // default case (such as tpCalc) only ensures a control exists.
                switch (e.TabPage.Name)
                {
                    // Completion page: validated, and an existing control is reused instead of
                    // replaced.
                    case "tpComplete"://完成合并
                        this._isCollapsedEntityTree = true;
                        LoadTabControl(e.TabPage, true, false);
                        break;
                    // Adjustment page: validated and its control is rebuilt on each visit.
                    case "tpAdjuest"://调整抵销分录
                        this._isCollapsedEntityTree = false;
                        LoadTabControl(e.TabPage, true, true);
                        break;
                    case "tabSDSI"://说明
                        LoadTabControl(e.TabPage, true, false);
                        break;
                    case "tpCommonPaper"://普通工作底稿
                        this._isCollapsedEntityTree = false;
                        LoadTabControl(e.TabPage, true, true);
                        this.tsBtnExport.Visible = true;
                        break;
                    case "tabSDWP"://说明底稿
                        this._isCollapsedEntityTree = false;
                        LoadTabControl(e.TabPage, true, true);
                        break;
                    case "tpInvestPaper"://投资工作底稿
                        this._isCollapsedEntityTree = false;
                        LoadTabControl(e.TabPage, true, true);
                        this.tsBtnExport.Visible = true;
                        break;
                    case "tpSegmentReport"://分部报告
                        this._isCollapsedEntityTree = false;
                        LoadTabControl(e.TabPage, true, true);
                        break;
                    case "tabClose":
                        break;
                    default:
                        this._isCollapsedEntityTree = true;
                        LoadTabControl(e.TabPage, false, false);
                        break;
                }
            }
            finally
            {
                _isLoading = false;
            }
        }
        /// <summary>
        /// 基类方法
        /// </summary>
        private bool ImplBaseControl(Type t)
        {
            if (t == null)
                return false;
            if (t.BaseType.Name.Contains("UIControl"))
                return true;
            return ImplBaseControl(t.BaseType);
        }
        /// <summary>
        /// isvalid false only makes sure the page has a suitable control; isvalid true checks the
        /// current company's state and builds the page's control with query arguments; isAddNew
        /// replaces an existing control.
        /// </summary>
        private void LoadTabControl(TabPage tabpage, bool isvalid, bool isAddNew)
        {
            if (!isvalid)//、完成合并
            {
                // A control is created only when the page is empty or its first control does not
                // derive from a type named like UIControl.
                if (!((tabpage.Controls.Count != 0) && ImplBaseControl(tabpage.Controls[0].GetType())))
                {
                    Control c;
                    switch (tabpage.Name)
                    {
                        case "tpComplete":
                            // CompletedCalc.IsLoaded is static; while set, no further
                            // CompletedCalc is created on any page.
                            if (CompletedCalc.IsLoaded)
                            {
                                return;
                            }
                            c = new CompletedCalc();
                            break;
                        default:
                            c = new UcManualCttNew();
                            break;
                    }
                    c.Dock = DockStyle.Fill;
                    tabpage.Controls.Add(c);
                }
            }
            else
            {
                string message = "";
                // The first matching rule sets the message: no company, company already reported
                // (completion page only), or margin company reported (completion page only).
                if (CurrentCompanyNode == null)
                {
                    message = "请选择一个合并单位";
                }
                else if (CompanyStatus.ContainsKey(CurrentCompanyNode) && CompanyStatus[CurrentCompanyNode].UploadState && tabpage.Name == "tpComplete")
                {
                    message = "当前单位已经上报，不能进行完成合并";
                }
                else if (MarginCompanyNodeUpSbState && tabpage.Name == "tpComplete")
                {
                    message = "差额单位已经上报，不能进行完成合并";
                }
                // This check runs after the others and overwrites their message: a company without
                // CalcState always gets the "not calculated" message.
                if (CurrentCompanyNode != null)
                {
                    if (!CompanyStatus.ContainsKey(CurrentCompanyNode) || !CompanyStatus[CurrentCompanyNode].CalcState)
                    {
                        message = "当前选择单位没有做过合并计算";
                    }
                }
                // An empty message means a company is selected, has been calculated and, for the
                // completion page, neither it nor the margin company is reported.
                if (string.IsNullOrEmpty(message))
                {
                    if (CurrentCompanyNode != null && CompanyStatus.ContainsKey(CurrentCompanyNode) && CompanyStatus[CurrentCompanyNode].CalcState)
                    {
                        // Only these five pages get a control here; any other page passes
                        // validation without changes.
                        if (tabpage.Name == "tpCommonPaper" || tabpage.Name == "tpInvestPaper" || tabpage.Name == "tpAdjuest" || tabpage.Name == "tpSegmentReport" || tabpage.Name == "tpComplete")//调整分录,普通工作底稿，投资工作底稿,分部报告
                        {
                            Control c;
                            // With isAddNew the old control is removed and disposed so each visit
                            // starts a fresh control.
                            if (isAddNew && tabpage.Controls.Count > 0)
                            {
                                Control control = tabpage.Controls[0];
                                tabpage.Controls.Clear();
                                control.Dispose();
                            }

                            // One query object is filled per case from the shared context: task,
                            // period, current, main and margin companies, join list and version
                            // id.
                            CttQueryArgs query = new CttQueryArgs();
                            switch (tabpage.Name)
                            {
                                case "tpComplete":
                                    if (CompletedCalc.IsLoaded)
                                    {
                                        return;
                                    }
                                    c = new CompletedCalc();
                                    break;
                                case "tpAdjuest"://调整分录
                                    c = new CttSIUserControl();
                                    query.TaskID = TaskId;
                                    query.CurrentPeriod = Period;
                                    // IsUpSb for the current company falls back to false when the
                                    // code has no status entry.
                                    query.CldCompInfo = new CldCompanyModel()
                                    {
                                        DWZDM = CurrentCompanyNode,
                                        IsUpSb = CompanyStatus.ContainsKey(CurrentCompanyNode) ? CompanyStatus[CurrentCompanyNode].UploadState : false,
                                        CompanyName = CurrentCompanyName
                                    };
                                    query.CldSystemID = CldSysId.ToString();
                                    query.DataAreaCode = DataArea;
                                    // IsUpSb is true only when the main company code is nonempty,
                                    // present in CompanyStatus and marked uploaded.
                                    query.MainCompInfo = new CldCompanyModel()
                                                            {
                                                                DWZDM = MainCompInfo,
                                                                IsUpSb = !string.IsNullOrEmpty(MainCompInfo) && ((CompanyStatus.ContainsKey(MainCompInfo) && CompanyStatus[MainCompInfo].UploadState) ? true : false)
                                                            };

                                    // Companies taking part in the consolidation, as computed by
                                    // GetCurrentCompanyInfo for the current node.
                                    query.JoinCldCompList = JoinCldCompList;
                                    query.CompVersionId = CmpVersionId;
                                    query.MarginCompInfo = new CldCompanyModel()
                                    {
                                        DWZDM = MarginCompInfo,
                                        IsUpSb = !string.IsNullOrEmpty(MarginCompInfo) && ((CompanyStatus.ContainsKey(MarginCompInfo) && CompanyStatus[MarginCompInfo].UploadState) ? true : false)
                                    };
                                    ((CttSIUserControl)c).QueryArgs = query;

                                    break;
                                case "tpCommonPaper"://普通工作底稿
                                    c = new WorkPaperUserControl();
                                    query.TaskID = TaskId;
                                    query.CurrentPeriod = Period;
                                    // Same query layout as the adjustment page, passed to the
                                    // common work paper control.
                                    query.CldCompInfo = new CldCompanyModel()
                                    {
                                        DWZDM = CurrentCompanyNode,
                                        IsUpSb = CompanyStatus.ContainsKey(CurrentCompanyNode) ? CompanyStatus[CurrentCompanyNode].UploadState : false,
                                        CompanyName = CurrentCompanyName
                                    };
                                    query.CldSystemID = CldSysId.ToString();
                                    query.DataAreaCode = DataArea;
                                    query.MainCompInfo = new CldCompanyModel()
                                    {
                                        DWZDM = MainCompInfo,
                                        IsUpSb = !string.IsNullOrEmpty(MainCompInfo) && ((CompanyStatus.ContainsKey(MainCompInfo) && CompanyStatus[MainCompInfo].UploadState) ? true : false)
                                    };
                                    query.MarginCompInfo = new CldCompanyModel()
                                    {
                                        DWZDM = MarginCompInfo,
                                        IsUpSb = !string.IsNullOrEmpty(MarginCompInfo) && (CompanyStatus.ContainsKey(MarginCompInfo) && CompanyStatus[MarginCompInfo].UploadState)
                                    };
                                    query.JoinCldCompList = JoinCldCompList;
                                    query.CompVersionId = CmpVersionId;
                                    ((WorkPaperUserControl)c).QueryArgs = query;
                                    break;
                                case "tpInvestPaper"://投资工作底稿
                                    c = new InvestWorkPaperUserControl();
                                    query.TaskID = TaskId;
                                    query.CurrentPeriod = Period;
                                    // Here IsUpSb is also false when the current company code is
                                    // null or empty.
                                    query.CldCompInfo = new CldCompanyModel()
                                    {
                                        DWZDM = CurrentCompanyNode,
                                        IsUpSb = !string.IsNullOrEmpty(CurrentCompanyNode) && (CompanyStatus.ContainsKey(CurrentCompanyNode) ? CompanyStatus[CurrentCompanyNode].UploadState : false),
                                        CompanyName = CurrentCompanyName
                                    };
                                    query.CldSystemID = CldSysId.ToString();
                                    query.DataAreaCode = DataArea;
                                    query.MainCompInfo = new CldCompanyModel()
                                    {
                                        DWZDM = MainCompInfo,
                                        IsUpSb = !string.IsNullOrEmpty(MainCompInfo) && (CompanyStatus.ContainsKey(MainCompInfo) && CompanyStatus[MainCompInfo].UploadState)
                                    };
                                    query.MarginCompInfo = new CldCompanyModel()
                                    {
                                        DWZDM = MarginCompInfo,
                                        IsUpSb = !string.IsNullOrEmpty(MarginCompInfo) && (CompanyStatus.ContainsKey(MarginCompInfo) && CompanyStatus[MarginCompInfo].UploadState)
                                    };
                                    query.JoinCldCompList = JoinCldCompList;
                                    query.CompVersionId = CmpVersionId;
                                    ((InvestWorkPaperUserControl)c).QueryArgs = query;
                                    break;
                                case "tpSegmentReport"://分部报告
                                    // If the segment report control cannot be constructed, the
                                    // first tab is selected again and the exception is rethrown.
                                    try
                                    {
                                        c = new SegmentReportUserControl();
                                    }
                                    catch (Exception err)
                                    {
                                        CalcApplicationTab.SelectedIndex = 0;
                                        throw err;
                                    }

                                    break;
                                default:
                                    c = new Button();
                                    break;
                            }

                            // A new control is added when it replaces the old one or the page is
                            // empty; otherwise the existing control is refreshed through an
                            // EntityNodeSelectedEventArgs message.
                            if (isAddNew || tabpage.Controls.Count == 0)
                            {
                                c.Dock = DockStyle.Fill;
                                tabpage.Controls.Add(c);
                            }
                            else
                            {
                                MessageHandler.SendMessage(_entityTree, new EntityNodeSelectedEventArgs(CurrentCompanyNode, CurrentCompanyName, CalcApplicationTab.SelectedTab.Controls[0]));
                            }
                            TsBtnDisplayClick(tsBtnDisplay, null);

                        }
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show(message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        CalcApplicationTab.SelectedIndex = 0;
                        return;
                    }
                }
                else
                {
                    // Validation failed: the message is shown and the first tab is selected again.
                    System.Windows.Forms.MessageBox.Show(message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    CalcApplicationTab.SelectedIndex = 0;
                }
            }
        }




        /// <summary>
        /// Records a node and its named descendants in CompanyStatus and CompanyTreeNode, then asks
        /// the service for their calculation and completion status and applies it to the maps and
        /// node colours.
        /// </summary>
        private void InitCompanyStatus(TreeNode treenode)
        {
            List<TreeNode> treeNodes = new List<TreeNode>();//所有TreeNode
            // Either map may be null on the first call, so both are created on demand.
            if (CompanyStatus == null)
                CompanyStatus = new Dictionary<string, CompanyStatusData>();
            if (CompanyTreeNode == null)
                CompanyTreeNode = new Dictionary<string, TreeNode>();

            int state;
            // Only nodes with a nonempty Name are recorded; their Name is used as the company code
            // key.
            if (!string.IsNullOrEmpty(treenode.Name))
            {
                state = ((TreeNodeDataItem)treenode.Tag).State; //根节点
                if (!CompanyStatus.ContainsKey(treenode.Name))
                {
                    // The first CompanyStatusData argument is true when the node's State is 2 or
                    // 4; the next two flags start false. Existing entries are kept, so duplicates
                    // are ignored.
                    CompanyStatus.Add(treenode.Name, new CompanyStatusData(state == 2 || state == 4, false, false, treenode.Name));
                }
                if (!CompanyTreeNode.ContainsKey(treenode.Name))
                {
                    CompanyTreeNode.Add(treenode.Name, treenode);
                }
                treeNodes.Add(treenode);
            }

            // Adds every named descendant to the list and to both maps.
            GetAllTreeNodes(treeNodes, treenode);//递归调用

            List<string> dwzdmlist = treeNodes.Select(node => node.Name).ToList();
            // One service call covers the node and all collected descendants, passing the period,
            // version, codes, task and data area.
            CompCldStatus[] CompletedStatus = ManualCalcServiceNew.GetCompanyCldStatus(Period, CmpVersionId, dwzdmlist, TaskId, DataArea);//获取完成合并单位记录CALC,CLD
            if (CompletedStatus != null)
            {
                for (int i = 0; i < CompletedStatus.Count(); i++)
                {
                    // A returned company turns green only when it is in both maps and not recorded
                    // as uploaded.
                    if (CompanyStatus.ContainsKey(CompletedStatus[i].DWZDM) && !CompanyStatus[CompletedStatus[i].DWZDM].UploadState && CompanyTreeNode.ContainsKey(CompletedStatus[i].DWZDM))//完成单位且为上报单位
                    {
                        TreeNode tempNode = CompanyTreeNode[CompletedStatus[i].DWZDM];
                        tempNode.ForeColor = Color.Green;
                    }
                    // A status value of 1 sets the flag; any other value leaves the existing flag
                    // as it is.
                    if (CompletedStatus[i].Ccct_Calcstatus == 1)
                    {
                        CompanyStatus[CompletedStatus[i].DWZDM].CalcState = true;
                    }
                    if (CompletedStatus[i].Ccct_Cldstatus == 1)
                    {
                        CompanyStatus[CompletedStatus[i].DWZDM].CompleteState = true;
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first walk; a child with an empty Name is skipped together with its whole subtree,
        /// since recursion happens only inside the name check.
        /// </summary>
        private void GetAllTreeNodes(ICollection<TreeNode> treeNodes, TreeNode node)
        {
            //遍历treeview
            for (int iChildCount = 0; iChildCount < node.Nodes.Count; iChildCount++)
            {
                if (!string.IsNullOrEmpty(node.Nodes[iChildCount].Name))
                {
                    int state = ((TreeNodeDataItem)node.Nodes[iChildCount].Tag).State; //根节点
                    if (!CompanyStatus.ContainsKey(node.Nodes[iChildCount].Name))
                    {
                        CompanyStatus.Add(node.Nodes[iChildCount].Name, new CompanyStatusData(state == 2 || state == 4, 
                            false, false, node.Nodes[iChildCount].Name));
                    }
                    if (!CompanyTreeNode.ContainsKey(node.Nodes[iChildCount].Name))
                    {
                        CompanyTreeNode.Add(node.Nodes[iChildCount].Name, node.Nodes[iChildCount]);
                    }
                    treeNodes.Add(node.Nodes[iChildCount]);
                    if (node.Nodes[iChildCount].Nodes.Count > 0)
                    {
                        GetAllTreeNodes(treeNodes, node.Nodes[iChildCount]); //递归调用
                    }
                }
            }
        }
        /// <summary>
        /// 界面卸载事件
        /// </summary>
        void CalcMainFormDispose(object sender, EventArgs e)
        {
            // Handler for Disposed: clears task, period, system and company context, unlocks tab
            // switching and resets the parent window title.
            TaskId = 0;
            Period = "";
            CldSysId = 0;
            CldSys = null;
            DataArea = "";
            MainCompInfo = null;
            CurrentCompanyNode = null;
            _joinCldCompList = null;
            _marginCompInfo = null;
            _mainCompInfo = null;
            _isCollapsedEntityTree = false ;
            IsLockTab = false;

            if (ParentForm != null)
            {
                ParentForm.Text = "主界面";
            }
        }
        /// <summary>
        /// 初始化菜单
        /// </summary>
        private void InitTabMenu()
        {
            // Selects the first tab, hides the investment paper page when the system option
            // IsUseIvtWP is true, and empties every page after the first so each is rebuilt on its
            // next visit.
            CalcApplicationTab.SelectedIndex = 0;
            if (CldSys.Option.IsUseIvtWP == true)//不使用投资底稿
            {
                this.tpInvestPaper.Visible = false;
            }
            // Starts at 1 so the calculation page at index 0 keeps its control.
            for (int i = 1; i < CalcApplicationTab.TabPages.Count; i++)//清除tab控件内部控件
            {
                CalcApplicationTab.TabPages[i].Controls.Clear();
            }


        }
        /// <summary>
        /// 任务选择事件
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="taskInfo"></param>
        protected void EntityTreeTaskSelectEvent(Int32 taskId, string period, string dataAreaCode, CaltaFen.ROL.UI.EntityTree.DataInputEntityTreeModel.TaskInfo taskInfo)
        {
            // Stores the task context that the version list, tree loading and page queries all
            // read.
            TaskId = taskId;
            Period = period;
            DataArea = dataAreaCode;
            //将时期上下文保存在公共类中，供投资提示信息模块调用
            CldSys = ManualCalcServiceNew.GetSysIdByTaskAndPeriod(TaskId, Period,dataAreaCode);
            // Reset so the completion page may create a CompletedCalc again for the new task.
            CompletedCalc.IsLoaded = false;
            //检查是否关联合并体系,若无则退出
            if (CldSys == null)
            {
                CloseProcessBar();
                System.Windows.Forms.MessageBox.Show("当前选择的时期没有关联任何合并体系，请关联合并体系后操作", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this._entityTree = null;
                try
                {
                    InitEntityTree();
                }
                catch (Exception ex)
                {
                    if (ex.Message == EntityCancelException)
                    {
                        Dispose();
                        throw ex;
                    }
                }
                return;
            }
            // The system id is stored for the pages' CldSystemID query field.
            CldSysId = CldSys.CldSysId;
            this.InitTabMenu();
            // Before Load has finished, CalcMainFormLoad binds the version list itself; afterwards
            // the list is rebound here for the new task and period.
            if (this._isLoaded)
            {
                this.InitControl();
            }
            // When the system option asks for corporate codes, the tree reloads with codes and
            // each chkCode checkbox is ticked to match.
            if (CldSys.Option != null && CldSys.Option.IsShowCorpCode)
            {
                _entityTree.EntityTree.UserTreeMember.Reload(CldSys.Option.IsShowCorpCode);
                Control[] controls = _entityTree.EntityTree.Controls.Find("chkCode", true);
                foreach (var control in controls)
                {
                    if (control is CheckBox)
                    {
                        ((CheckBox)control).Checked = true;
                    }
                }
            }
            //调整CalcApplicationTab,使位于第一个TabPage
            CalcApplicationTab.SelectedIndex = 0;
            // Tells the tree's task info part which task, period and data area were chosen.
            MessageHandler.SendMessage(_entityTree.TaskInfoMember, new TaskSelectEventArgs(taskId, period, dataAreaCode));
            // Shows the control, which CalcMainFormLoad hid.
            Visible = true;

            spcMainForm.SplitterDistance = 363;
        }
        /// <summary>
        /// 绑定体系版本数据
        /// </summary>
        private void BindCompVersionData()
        {
            // Rebinds the combo from the service; a null result leaves the list empty and keeps
            // the previous Tag.
            this._cmbCompVersion.Items.Clear();
            CldProject[] cldProjects = ManualCalcServiceNew.GetCompanyVersions(TaskId, Period);
            if (cldProjects == null)
                return;
            foreach (CldProject item in cldProjects)
            {
                // Items are added in array order, so SelectedIndex also indexes the CldProject
                // array stored in Tag.
                this._cmbCompVersion.Items.Add(item.Name);
            }
            this._cmbCompVersion.Tag = cldProjects;
        }
        /// <summary>
        /// Click handler attached to the tree's picSearch controls; re-applies ChangeEntityState
        /// after a refresh.
        /// </summary>
        private void ControlClick(Object sender, EventArgs e)
        {
            ChangeEntityState();
        }

        /// <summary>
        /// 初始化实体树
        /// </summary>
        protected void InitEntityTree()
        {
            // Creates a new entity tree each call and wires its task and entity selection events
            // to this control.
            this._entityTree = new DataInputEntityTree();
            this._entityTree.TaskSelectEvent += this.EntityTreeTaskSelectEvent;//任务选择事件
            this._entityTree.EntitySelectAfterEvent += this.EntityTreeEntitySelectAfterEvent;//实体选择事件

            //绑定打开任务选择界面事件
            Control[] controls = _entityTree.Controls.Find("btnTaskSelect", true);
            foreach (var control in controls)
            {
                control.Click += CalcMainFormClick;
            }
            this._entityTree.Dock = DockStyle.Fill;
            // Replaces whatever tree the panel held before with the new one.
            this.pnlEntity.Controls.Clear();
            this.pnlEntity.Controls.Add(this._entityTree);
            _entityTree.SetParentWindow(this);

            try
            {
                // Initialises the tree; any exception propagates to the caller.
                _entityTree.OnInitTree(true, false);
            }
            catch (Exception err)
            {
                throw err;
            }
            //类的实体树对象为空，判断下，抛异常，关闭当前页面。
            if ((_entityTree.EntityTree == null))
            {
                throw new Exception(EntityCancelException);
            }
            // Sets the load type from the current CmpVersionId before any node is read.
            _entityTree.EntityTree.UserTreeMember.TreeControlBase.CurrentLoadType = (CmpVersionId > 0) ? TreeControlBase.LoadType.CompVersion : TreeControlBase.LoadType.Default;
            TreeNode node = _entityTree.EntityTree.UserTreeMember.TreeView.SelectedNode;
            // If the tree starts with a selected node, the selection handler runs once by hand
            // with an empty NameValueSet.
            if (node != null)
            {
                this.EntityTreeEntitySelectAfterEvent(new NameValueSet(), new TreeViewEventArgs(node));
            }
            
            //刷新按钮
            Control[] picFilter = _entityTree.Controls.Find("picSearch", true);
            foreach (var control in picFilter)
            {
                control.Click +=new EventHandler(ControlClick);
            }



        }
        /// <summary>
        /// 树菜单点击事件
        /// </summary>
        private void CalcMainFormClick(Object sender, EventArgs e)
        {
            ChangeEntityState();
        }
        /// <summary>
        /// 激活选择单位事件
        /// </summary>
        protected void EntityTreeEntitySelectAfterEvent(NameValueSet nameValueSet, EventArgs e)
        {
            // The event args must be TreeViewEventArgs and the node's Tag a TreeNodeDataItem; its
            // EntityKeyData becomes the current company code.
            TreeNode EntityTree_Node = ((TreeViewEventArgs)e).Node;
            CurrentCompanyNode = ((TreeNodeDataItem)EntityTree_Node.Tag).EntityKeyData;
            string CompanyName = EntityTree_Node.Text;

            txtEntityTitle.Text = CompanyName;
            txtEntityTitle.Width = 200;

            // Loads the join list and the margin and main company codes for the new current
            // company.
            GetCurrentCompanyInfo();

            //为了显示
            if (EntityTree_Node.Nodes.Count > 0 || CalcApplicationTab.SelectedIndex == 0)
            {
                InitCompanyStatus(EntityTree_Node);
                MessageHandler.SendMessage(this._entityTree, new EntityNodeSelectedEventArgs(CurrentCompanyNode, CompanyName, CalcApplicationTab.SelectedTab.Controls[0]));
            }
            else
            {
                CalcApplicationTab.SelectedIndex = 0;
                MessageHandler.SendMessage(this._entityTree, new EntityNodeSelectedEventArgs(CurrentCompanyNode, CompanyName, CalcApplicationTab.SelectedTab.Controls[0]));
            }
        }


        /// <summary>
        /// Rebuilds the join list from the service's companies for the current code, keeping named
        /// ones and removing the margin company; margin and main codes are updated only when the
        /// service returns them.
        /// </summary>
        protected void GetCurrentCompanyInfo()
        {
            _joinCldCompList = new List<CldCompanyModel>();
            
            var companyModels = ManualCalcServiceNew.GetCompanys(TaskId, Period, DataArea, CmpVersionId, CurrentCompanyNode);
            var currentcompany = ManualCalcServiceNew.GetCompanyByEntityCode(TaskId, Period, DataArea, CmpVersionId, CurrentCompanyNode);
            _joinCldCompList = companyModels.Where(
                t => !string.IsNullOrEmpty(t.CompanyName)
                ).ToList();//所有合并单位
            // Example: MarginCode "X9" removes the entry with DWZDM "X9" from the join list and
            // stores "X9" as the margin code.
            if (currentcompany.MarginCode != null)
            {
                _joinCldCompList = _joinCldCompList.Where(t => t.DWZDM != currentcompany.MarginCode).ToList();
                _marginCompInfo = currentcompany.MarginCode;
            }
            // When SelfCode is null, the main company code from an earlier selection is kept.
            if (currentcompany.SelfCode != null)
            {
                _mainCompInfo = currentcompany.SelfCode;
            }
        }

        /// <summary>
        /// 消息处理
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="msg">消息参数</param>
        public override void OnMessage(object sender, object msg)
        {
            // The three message types are checked independently; EntityCalcStateChangedEventArgs
            // marks the current company's node green when it is in the node map.
            if (msg is EntityCalcStateChangedEventArgs)
            {
                if (CompanyTreeNode.ContainsKey(CurrentCompanyNode))
                {
                    TreeNode tempNode = CompanyTreeNode[CurrentCompanyNode];
                    tempNode.ForeColor = Color.Green;
                }
            }
            
            // Lock or unlock the form, then mark the selected node green and its status as
            // calculated.
            if (msg is FormEnableChangedEventArgs)//Tab控件屏蔽
            {
                SetFormControlEnable((FormEnableChangedEventArgs)msg);
                this._entityTree.EntityTree.UserTreeMember.TreeView.SelectedNode.ForeColor = Color.Green;
                TreeNode tempNode = this._entityTree.EntityTree.UserTreeMember.TreeView.SelectedNode;
                string dwzdm = ((TreeNodeDataItem)tempNode.Tag).EntityKeyData;
                if (CompanyStatus.ContainsKey(dwzdm))
                        CompanyStatus[dwzdm].CalcState = true;
               
            }


            // Node selection: re-validate the company for the shown page, then rebuild the
            // adjustment or segment report control with the new company.
            if (msg is EntityNodeSelectedEventArgs)
            {
                EntityNodeSelectedEventArgs entityNodeSelectedEventArgs = (EntityNodeSelectedEventArgs)msg;
                Control tabPageControl = ((EntityNodeSelectedEventArgs)msg).CurrentTabPage;

                string message = "";
                // With no status map, validation is skipped and the page is rebuilt directly.
                if (CompanyStatus != null)
                {
                    if (CompanyStatus.ContainsKey(entityNodeSelectedEventArgs.EntityCode) && CompanyStatus[entityNodeSelectedEventArgs.EntityCode].UploadState && tabPageControl.Parent.Name == "tpComplete")
                    {
                        message = "当前单位已经上报，不能进行完成合并";

                    }
                    else if (MarginCompanyNodeUpSbState && tabPageControl.Parent.Name == "tpComplete")
                    {
                        message = "差额单位已经上报，不能进行完成合并";
                    }
                    // Checked after the message is set and takes precedence: a company without
                    // CalcState silently returns to the first tab.
                    if (!CompanyStatus.ContainsKey(entityNodeSelectedEventArgs.EntityCode) || !CompanyStatus[entityNodeSelectedEventArgs.EntityCode].CalcState)
                    {
                        CalcApplicationTab.SelectedIndex = 0;
                        return;
                    }
                    else if (!string.IsNullOrEmpty(message))
                    {
                        System.Windows.Forms.MessageBox.Show(message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        CalcApplicationTab.SelectedIndex = 0;
                        return;
                    }
                }



                // The adjustment control is reset, removed and replaced by a new one whose query
                // reflects the current company.
                if (tabPageControl is CttSIUserControl)//切换刷新
                {
                    ((CttSIUserControl)tabPageControl).ResetInfo();

                    CalcApplicationTab.SelectedTab.Controls.Clear();
                    CttSIUserControl c = new CttSIUserControl();

                    CttQueryArgs query = new CttQueryArgs();
                    query.TaskID = TaskId;
                    query.CurrentPeriod = Period;
                    query.CldCompInfo = new CldCompanyModel()
                    {
                        DWZDM = CurrentCompanyNode,
                        IsUpSb = CompanyStatus.ContainsKey(CurrentCompanyNode) ? CompanyStatus[CurrentCompanyNode].UploadState : false,
                        CompanyName = CurrentCompanyName
                    };
                    query.CldSystemID = CldSysId.ToString();
                    query.DataAreaCode = DataArea;
                    query.MainCompInfo = new CldCompanyModel()
                                            {
                                                DWZDM = MainCompInfo,
                                                IsUpSb = !string.IsNullOrEmpty(MainCompInfo) && (CompanyStatus.ContainsKey(MainCompInfo) && CompanyStatus[MainCompInfo].UploadState)
                                            };

                    query.JoinCldCompList = JoinCldCompList;
                    query.CompVersionId = CmpVersionId;
                    query.MarginCompInfo = new CldCompanyModel()
                    {
                        DWZDM = MarginCompInfo,
                        IsUpSb = !string.IsNullOrEmpty(MarginCompInfo) && (CompanyStatus.ContainsKey(MarginCompInfo) && CompanyStatus[MarginCompInfo].UploadState)
                    };
                    c.QueryArgs = query;
                    c.Dock = DockStyle.Fill;
                    CalcApplicationTab.SelectedTab.Controls.Add(c);
                }

                // The segment report control is rebuilt; if construction fails, the first tab is
                // selected again and the exception is rethrown.
                if (tabPageControl is SegmentReportUserControl)
                {
                    try
                    {
                        CalcApplicationTab.SelectedTab.Controls.Clear();
                        SegmentReportUserControl c = new SegmentReportUserControl();
                        c.Dock = DockStyle.Fill;
                        CalcApplicationTab.SelectedTab.Controls.Add(c);
                    }
                    catch (Exception err)
                    {
                        CalcApplicationTab.SelectedIndex = 0;
                        throw err;
                    }
                }
            }
        }





        /// <summary>
        /// 设置菜单栏
        /// </summary>
        private void SetFormControlEnable(FormEnableChangedEventArgs e)
        {
            // Locking disables the tree and version combo and detaches five pages by clearing
            // their Parent, which leaves only the calculation page; unlocking reattaches them
            // after it in designer order.
            _entityTree.Enabled = !e.Lock;
            this._cmbCompVersion.Enabled = !e.Lock;
            if (e.Lock)
            {
                this.tpAdjuest.Parent = null;
                this.tpCommonPaper.Parent = null;
                this.tpInvestPaper.Parent = null;
                this.tpSegmentReport.Parent = null;
                this.tpComplete.Parent = null;
            }
            else
            {
                this.tpAdjuest.Parent = this.CalcApplicationTab;
                this.tpCommonPaper.Parent = this.CalcApplicationTab;
                this.tpInvestPaper.Parent = this.CalcApplicationTab;
                this.tpSegmentReport.Parent = this.CalcApplicationTab;
                this.tpComplete.Parent = this.CalcApplicationTab;
            }
        }
        /// <summary>
        /// 退出按钮点击事件
        /// </summary>
        void TsBtnCloseClick(object sender, EventArgs e)
        {
            // Closes the form that contains this control, if there is one.
            Form frm = FindForm();
            if (frm != null)
            {
                frm.Close();
            }
        }
        /// <summary>
        /// 显示（按钮）点击事件
        /// </summary>
        void TsBtnDisplayClick(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// 导出按钮
        /// </summary>
        void TsBtnExportClick(object sender, EventArgs e)
        {
            // Asks the export handler to export the first control on the selected page; the button
            // is passed as sender.
            MessageHandler.SendMessage(sender, new ExportEventArgs() { CurrentTabPageControl = this.CalcApplicationTab.SelectedTab.Controls[0] });
        }


        /// <summary>
        /// While Panel1 is collapsed, each resize sets the splitter to 364 or 363 alternately, if
        /// the value fits.
        /// </summary>
        private void CalcMainForm_Resize(object sender, EventArgs e)
        {
            if (spcMainForm.Panel1Collapsed)
            {
                var currentdistance = tag ? distance[1] : distance[0];

                // Example: tag true gives 364; it is applied only when 364 exceeds Panel1MinSize
                // (0 in the designer) and the split container is wider than 364 plus
                // Panel2MinSize.
                if (currentdistance > spcMainForm.Panel1MinSize && spcMainForm.Width - spcMainForm.Panel2MinSize > currentdistance)
                {
                    spcMainForm.SplitterDistance = currentdistance;
                    tag = !tag;
                }
            }
        }





        #region designer
        /// <summary>
        /// Disposes resources used by the control.
        /// </summary>
        /// <param name="disposing">true if managed resources should be
        /// disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container, which holds the tree node image list,
            // before the base class disposes the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer runtime method
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalcMainForm));
            this.tsToolBar = new System.Windows.Forms.ToolStrip();
            this.tsBtnDisplay = new System.Windows.Forms.ToolStripButton();
            this.tsBtnExport = new System.Windows.Forms.ToolStripButton();
            this.tsBtnClose = new System.Windows.Forms.ToolStripButton();
            this.txtEntityTitle = new System.Windows.Forms.ToolStripTextBox();
            this.spcMainForm = new CaltaFen.ROL.Client.CFS.View.Controls.MSplitContainer();
            this.pnlEntity = new System.Windows.Forms.Panel();
            this._cmbCompVersion = new System.Windows.Forms.ComboBox();
            this.CalcApplicationTab = new System.Windows.Forms.TabControl();
            this.tpCalc = new System.Windows.Forms.TabPage();
            this.ucManualCttNew1 = new CaltaFen.ROL.Client.CFS.View.CldCalc.UcManualCttNew();
            this.tpAdjuest = new System.Windows.Forms.TabPage();
            this.tpCommonPaper = new System.Windows.Forms.TabPage();
            this.tpInvestPaper = new System.Windows.Forms.TabPage();
            this.tpSegmentReport = new System.Windows.Forms.TabPage();
            this.tpComplete = new System.Windows.Forms.TabPage();
            this.imgListTreeNodeIcon = new System.Windows.Forms.ImageList(this.components);
            this.tsToolBar.SuspendLayout();
            this.spcMainForm.Panel1.SuspendLayout();
            this.spcMainForm.Panel2.SuspendLayout();
            this.spcMainForm.SuspendLayout();
            this.CalcApplicationTab.SuspendLayout();
            this.tpCalc.SuspendLayout();
            this.SuspendLayout();
            // 
            // tsToolBar
            // 
            this.tsToolBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsBtnDisplay,
            this.tsBtnExport,
            this.tsBtnClose,
            this.txtEntityTitle});
            this.tsToolBar.Location = new System.Drawing.Point(0, 0);
            this.tsToolBar.Name = "tsToolBar";
            this.tsToolBar.Padding = new System.Windows.Forms.Padding(8, 2, 1, 2);
            this.tsToolBar.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.tsToolBar.Size = new System.Drawing.Size(1047, 27);
            this.tsToolBar.TabIndex = 0;
            this.tsToolBar.Text = "toolStrip1";
            this.tsToolBar.Visible = false;
            // 
            // tsBtnDisplay
            // 
            this.tsBtnDisplay.Image = CFS.Properties.Resources.隐藏;
            this.tsBtnDisplay.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnDisplay.Name = "tsBtnDisplay";
            this.tsBtnDisplay.Size = new System.Drawing.Size(49, 20);
            this.tsBtnDisplay.Text = "隐藏";
            this.tsBtnDisplay.Click += new System.EventHandler(this.TsBtnDisplayClick);
            // 
            // tsBtnExport
            // 
            this.tsBtnExport.Image = CFS.Properties.Resources.导出;
            this.tsBtnExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnExport.Name = "tsBtnExport";
            this.tsBtnExport.Size = new System.Drawing.Size(49, 20);
            this.tsBtnExport.Text = "导出";
            this.tsBtnExport.Visible = false;
            this.tsBtnExport.Click += new System.EventHandler(this.TsBtnExportClick);
            // 
            // tsBtnClose
            // 
            this.tsBtnClose.Image = CFS.Properties.Resources.close;
            this.tsBtnClose.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnClose.Name = "tsBtnClose";
            this.tsBtnClose.Size = new System.Drawing.Size(49, 20);
            this.tsBtnClose.Text = "退出";
            this.tsBtnClose.Click += new System.EventHandler(this.TsBtnCloseClick);
            // 
            // txtEntityTitle
            // 
            this.txtEntityTitle.Enabled = false;
            this.txtEntityTitle.Name = "txtEntityTitle";
            this.txtEntityTitle.Size = new System.Drawing.Size(400, 23);
            // 
            // spcMainForm
            // 
            this.spcMainForm.BackColor = System.Drawing.SystemColors.Control;
            this.spcMainForm.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.spcMainForm.Cursor = System.Windows.Forms.Cursors.Default;
            this.spcMainForm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spcMainForm.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.spcMainForm.Location = new System.Drawing.Point(0, 0);
            this.spcMainForm.Name = "spcMainForm";
            // 
            // spcMainForm.Panel1
            // 
            this.spcMainForm.Panel1.BackColor = System.Drawing.SystemColors.Control;
            this.spcMainForm.Panel1.Controls.Add(this.pnlEntity);
            this.spcMainForm.Panel1.Controls.Add(this._cmbCompVersion);
            this.spcMainForm.Panel1.Padding = new System.Windows.Forms.Padding(4, 4, 6, 4);
            this.spcMainForm.Panel1MinSize = 0;
            // 
            // spcMainForm.Panel2
            // 
            this.spcMainForm.Panel2.Controls.Add(this.CalcApplicationTab);
            this.spcMainForm.Panel2.Padding = new System.Windows.Forms.Padding(4, 4, 6, 4);
            this.spcMainForm.Panel2MinSize = 0;
            this.spcMainForm.Size = new System.Drawing.Size(1047, 540);
            this.spcMainForm.SplitterButtonBackGround = CFS.Properties.Resources.arrow_left01;
            this.spcMainForm.SplitterButtonBackGroundHover = CFS.Properties.Resources.arrow_right02;
            this.spcMainForm.SplitterDistance = 252;
            this.spcMainForm.SplitterFX = CaltaFen.ROL.Client.CFS.View.Controls.splitterFangXiang.Left;
            this.spcMainForm.SplitterMinvalue = 200;
            this.spcMainForm.SplitterShouQi = false;
            this.spcMainForm.SplitterWidth = 9;
            this.spcMainForm.TabIndex = 1;
            this.spcMainForm.TabStop = false;
            // 
            // pnlEntity
            // 
            this.pnlEntity.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlEntity.Location = new System.Drawing.Point(4, 24);
            this.pnlEntity.Name = "pnlEntity";
            this.pnlEntity.Size = new System.Drawing.Size(240, 510);
            this.pnlEntity.TabIndex = 1;
            // 
            // _cmbCompVersion
            // 
            this._cmbCompVersion.Dock = System.Windows.Forms.DockStyle.Top;
            this._cmbCompVersion.Location = new System.Drawing.Point(4, 4);
            this._cmbCompVersion.Name = "_cmbCompVersion";
            this._cmbCompVersion.Size = new System.Drawing.Size(240, 20);
            this._cmbCompVersion.TabIndex = 0;
            this._cmbCompVersion.SelectedIndexChanged += new System.EventHandler(this.CmbCompVersionSelectedIndexChanged);
            // 
            // CalcApplicationTab
            // 
            this.CalcApplicationTab.Controls.Add(this.tpCalc);
            this.CalcApplicationTab.Controls.Add(this.tpAdjuest);
            this.CalcApplicationTab.Controls.Add(this.tpCommonPaper);
            this.CalcApplicationTab.Controls.Add(this.tpInvestPaper);
            this.CalcApplicationTab.Controls.Add(this.tpSegmentReport);
            this.CalcApplicationTab.Controls.Add(this.tpComplete);
            this.CalcApplicationTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CalcApplicationTab.HotTrack = true;
            this.CalcApplicationTab.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CalcApplicationTab.ItemSize = new System.Drawing.Size(90, 25);
            this.CalcApplicationTab.Location = new System.Drawing.Point(4, 4);
            this.CalcApplicationTab.Name = "CalcApplicationTab";
            this.CalcApplicationTab.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.CalcApplicationTab.SelectedIndex = 0;
            this.CalcApplicationTab.Size = new System.Drawing.Size(774, 530);
            this.CalcApplicationTab.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.CalcApplicationTab.TabIndex = 0;
            // 
            // tpCalc
            // 
            this.tpCalc.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.tpCalc.Controls.Add(this.ucManualCttNew1);
            this.tpCalc.Location = new System.Drawing.Point(4, 29);
            this.tpCalc.Name = "tpCalc";
            this.tpCalc.Padding = new System.Windows.Forms.Padding(3);
            this.tpCalc.Size = new System.Drawing.Size(766, 497);
            this.tpCalc.TabIndex = 0;
            this.tpCalc.Text = "合并计算";
            this.tpCalc.UseVisualStyleBackColor = true;
            // 
            // ucManualCttNew1
            // 
            this.ucManualCttNew1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.ucManualCttNew1.CompCanCalculate = false;
            this.ucManualCttNew1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucManualCttNew1.DomainName = null;
            this.ucManualCttNew1.ErrorMsg = null;
            this.ucManualCttNew1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ucManualCttNew1.IsCancelCalculate = false;
            this.ucManualCttNew1.Location = new System.Drawing.Point(3, 3);
            this.ucManualCttNew1.Name = "ucManualCttNew1";
            this.ucManualCttNew1.RuleCanCalculate = false;
            this.ucManualCttNew1.Size = new System.Drawing.Size(760, 491);
            this.ucManualCttNew1.TabIndex = 0;
            this.ucManualCttNew1.WindowStyle = CaltaFen.ROL.UI.Window.Registory.EnumWindowStyle.Default;
            // 
            // tpAdjuest
            // 
            this.tpAdjuest.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.tpAdjuest.Location = new System.Drawing.Point(4, 29);
            this.tpAdjuest.Margin = new System.Windows.Forms.Padding(5, 3, 6, 3);
            this.tpAdjuest.Name = "tpAdjuest";
            this.tpAdjuest.Size = new System.Drawing.Size(766, 497);
            this.tpAdjuest.TabIndex = 1;
            this.tpAdjuest.Text = "调整抵销分录";
            this.tpAdjuest.UseVisualStyleBackColor = true;
            // 
            // tpCommonPaper
            // 
            this.tpCommonPaper.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.tpCommonPaper.Location = new System.Drawing.Point(4, 29);
            this.tpCommonPaper.Margin = new System.Windows.Forms.Padding(5, 3, 6, 3);
            this.tpCommonPaper.Name = "tpCommonPaper";
            this.tpCommonPaper.Size = new System.Drawing.Size(766, 497);
            this.tpCommonPaper.TabIndex = 2;
            this.tpCommonPaper.Text = "普通工作底稿";
            this.tpCommonPaper.UseVisualStyleBackColor = true;
            // 
            // tpInvestPaper
            // 
            this.tpInvestPaper.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.tpInvestPaper.Location = new System.Drawing.Point(4, 29);
            this.tpInvestPaper.Margin = new System.Windows.Forms.Padding(5, 3, 6, 3);
            this.tpInvestPaper.Name = "tpInvestPaper";
            this.tpInvestPaper.Size = new System.Drawing.Size(766, 497);
            this.tpInvestPaper.TabIndex = 3;
            this.tpInvestPaper.Text = "投资工作底稿";
            this.tpInvestPaper.UseVisualStyleBackColor = true;
            // 
            // tpSegmentReport
            // 
            this.tpSegmentReport.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.tpSegmentReport.Location = new System.Drawing.Point(4, 29);
            this.tpSegmentReport.Margin = new System.Windows.Forms.Padding(5, 3, 6, 3);
            this.tpSegmentReport.Name = "tpSegmentReport";
            this.tpSegmentReport.Size = new System.Drawing.Size(766, 497);
            this.tpSegmentReport.TabIndex = 4;
            this.tpSegmentReport.Text = "分部报告";
            this.tpSegmentReport.UseVisualStyleBackColor = true;
            // 
            // tpComplete
            // 
            this.tpComplete.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.tpComplete.Location = new System.Drawing.Point(4, 29);
            this.tpComplete.Margin = new System.Windows.Forms.Padding(5, 3, 6, 3);
            this.tpComplete.Name = "tpComplete";
            this.tpComplete.Size = new System.Drawing.Size(766, 497);
            this.tpComplete.TabIndex = 5;
            this.tpComplete.Text = "完成合并";
            this.tpComplete.UseVisualStyleBackColor = true;
            // 
            // imgListTreeNodeIcon
            // 
            this.imgListTreeNodeIcon.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListTreeNodeIcon.ImageStream")));
            this.imgListTreeNodeIcon.TransparentColor = System.Drawing.Color.Transparent;
            this.imgListTreeNodeIcon.Images.SetKeyName(0, "单户表.gif");
            this.imgListTreeNodeIcon.Images.SetKeyName(1, "集团差额表.gif");
            this.imgListTreeNodeIcon.Images.SetKeyName(2, "集团合并表.gif");
            // 
            // CalcMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.spcMainForm);
            this.Controls.Add(this.tsToolBar);
            this.Name = "CalcMainForm";
            this.Size = new System.Drawing.Size(1047, 540);
            this.Load += new System.EventHandler(this.CalcMainFormLoad);
            this.Resize += new System.EventHandler(this.CalcMainForm_Resize);
            this.tsToolBar.ResumeLayout(false);
            this.tsToolBar.PerformLayout();
            this.spcMainForm.Panel1.ResumeLayout(false);
            this.spcMainForm.Panel2.ResumeLayout(false);
            this.spcMainForm.ResumeLayout(false);
            this.CalcApplicationTab.ResumeLayout(false);
            this.tpCalc.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The designer sets Visible to false on this strip, so its display, export and close
        /// buttons and the title box stay hidden unless other code shows it.
        /// </summary>
        private System.Windows.Forms.ToolStrip tsToolBar;
        private System.Windows.Forms.ToolStripButton tsBtnDisplay;
        private System.Windows.Forms.ToolStripButton tsBtnClose;
        /// <summary>
        /// Panel1 holds the version combo docked at the top and the entity panel filling the rest;
        /// Panel2 holds the tab control.
        /// </summary>
        private CaltaFen.ROL.Client.CFS.View.Controls.MSplitContainer spcMainForm;
        private System.Windows.Forms.TabControl CalcApplicationTab;
        private System.Windows.Forms.TabPage tpCalc;
        private System.Windows.Forms.TabPage tpAdjuest;
        private System.Windows.Forms.TabPage tpCommonPaper;
        private System.Windows.Forms.TabPage tpInvestPaper;
        private System.Windows.Forms.TabPage tpSegmentReport;
        private System.Windows.Forms.TabPage tpComplete;
        private System.Windows.Forms.ToolStripTextBox txtEntityTitle;
        private CaltaFen.ROL.Client.CFS.View.CldCalc.UcManualCttNew ucManualCttNew1;
        /// <summary>
        /// Holds images 0, 1 and 2 used for tree nodes by the last character of the company code.
        /// </summary>
        private System.Windows.Forms.ImageList imgListTreeNodeIcon;
        /// <summary>
        /// Its Tag holds the CldProject array bound by BindCompVersionData, indexed like the items.
        /// </summary>
        private System.Windows.Forms.ComboBox _cmbCompVersion;
        private System.Windows.Forms.Panel pnlEntity;
        private System.Windows.Forms.ToolStripButton tsBtnExport;

        #endregion
    }
}
