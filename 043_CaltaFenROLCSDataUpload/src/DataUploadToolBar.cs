/*
 * Builds and runs a workflow toolbar for data upload: on load it triggers the model's Init action,
 * copies IsSecond and ServerId from a parent Statistics window, turns the ToolItem array in Items
 * into menu-strip items, and then refreshes captions and enabled states. The properties bound to
 * DataUploadToolBarProvider in InitializeComponent carry data to and from the model. Before
 * calling Action, the code sets CommandName, Comment, NowCommentState and FormList. After the
 * call, it reads ItemDataSet, EnableDic, VisibleDic, AlertMessage, NeedSelectForm and
 * EntityTreeChangeState. Every click goes through OnToolBarItemClick, which dispatches on the
 * clicked item's Name and then runs a shared refresh-and-notify tail.
 */
using CaltaFen.ROL.Client.WinMain.Common;
using CaltaFen.ROL.Client.WinMain.Common.WorkFlow;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.ResourceManager;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;
using CaltaFen.CommonControl;
using CaltaFen.ROL.CS.DataInput;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace CaltaFen.ROL.CS.DataUpload
{
    public partial class DataUploadToolBar : UIControl, IWorkFlowCtrl
    {

        /// <summary>
        /// Factory used by GetChildToolStrip; every item it creates has OnToolBarItemClick as its
        /// click handler.
        /// </summary>
        MenuScriptServer _menuScriptServer = new MenuScriptServer();

        /// <summary>
        /// Keyed by ToolItem.Code, but UpdateItems and both UpdataStatistics overloads match
        /// dictionary keys against each value's Name, not against this key. Grouped and ungrouped
        /// items are added with Add, so a duplicate Code throws ArgumentException; only the close
        /// items check ContainsKey first.
        /// </summary>
        Dictionary<string, ToolStripItem> _toolStripItemDic = new Dictionary<string, ToolStripItem>();

        /// <summary>
        /// Items whose Order is "99999" or "99998"; AddGroupItem sets them aside and appends them
        /// after all other items.
        /// </summary>
        private List<ToolItem> _closeItem = new List<ToolItem>();

        public DataUploadToolBar()
        {
            // Builds the provider bindings, the menu strip and the Load hookup; the workflow
            // buttons are added later in DataUploadToolBar_Load.
            InitializeComponent();
        }

        /// <summary>
        /// 提示消息
        /// </summary>
        public string AlertMessage { get; set; }
        /// <summary>
        /// 统计事项的当前状态[Code,Num]
        /// </summary>
        public Dictionary<string, object> ItemDataSet { get; set; }
        /// <summary>
        /// 点击的事项Code
        /// </summary>
        public string CommandName { get; set; }

        /// <summary>
        /// 统计的代办事项
        /// </summary>
        public ToolItem[] Items { get; set; }
        /// <summary>
        /// 意见
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// 当前操作的类型()
        /// </summary>
        public CommantState NowCommentState { get; set; }

        /// <summary>
        /// Keyed by item Name; UpdateItems copies each value to the Visible property of matching
        /// items, and keys with no matching item are ignored.
        /// </summary>
        public Dictionary<string, bool> VisibleDic { get; set; }
        /// <summary>
        /// Keyed by item Name and applied to Enabled by UpdateItems. Several methods write into it
        /// through the indexer, which adds missing keys but throws if the dictionary itself is
        /// null.
        /// </summary>
        public Dictionary<string, bool> EnableDic { get; set; }
        /// <summary>
        /// After a click is handled, a non-empty value is passed to EventEntityStateChange
        /// subscribers.
        /// </summary>
        public Dictionary<int, string[]> EntityTreeChangeState { get; set; }
        public int ServerId { get; set; }

        /// <summary>
        /// Read right after the NeedSelectForm or Command action to decide whether the
        /// SelectUploadType dialog is shown.
        /// </summary>
        public bool NeedSelectForm { get; set; }

        /// <summary>
        /// Set to the keys of SelectUploadType.SelectedForms before the Command or Upload action
        /// runs.
        /// </summary>
        public List<int> FormList { get; set; }

        /// <summary>
        /// Not bound to the provider; copied from a parent Statistics window on load. When true,
        /// UpdateItemState() disables Return, Submit, Upload and UploadAll.
        /// </summary>
        public bool IsSecond { get; set; }

        /// <summary>
        /// Status label compared against literal strings in UpdateItemState and
        /// UpdataStatistics(string), and passed to SelectUploadType for Confirm and Reject.
        /// </summary>
        public string State { get; set; }

        #region IWorkFlowCtrl 成员

        /// <summary>
        /// Raised in the click tail after the statistics refresh, but only when it has subscribers.
        /// </summary>
        public event EventUpdateTab UpdateTabAfterEvent;

        public delegate void EventUpdateTab();

        /// <summary>
        /// Invoked with no null check before the Upload, Confirm, Reject and UploadAndSyn handling.
        /// A subscriber can cancel the click by throwing an exception whose Message is exactly
        /// "Oops,something wrong!". Any other exception is swallowed and the command goes on,
        /// including the NullReferenceException raised when there is no subscriber.
        /// </summary>
        public event EventToolItemClick ToolItemClickAfterEvent;

        public delegate void EventToolItemClick();

        /// <summary>
        /// Passed to each SelectUploadType dialog this toolbar opens.
        /// </summary>
        public int TaskId { get; set; }
        public string Period { get; set; }
        public string DataAreaCode { get; set; }

        #endregion

        #region 界面生命周期刷新界面

        private void DataUploadToolBar_Load(object sender, EventArgs e)
        {
            // Runs first because the code below reads Items, ItemDataSet and EnableDic. Items must
            // be non-null here, or ToList throws.
            this.Action("ModelNDataUploadToolBar.Init");
            if (this.ParentWindow != null)
            {
                // If the parent is not a Statistics window, IsSecond stays false and ServerId
                // keeps its bound value.
                var sta = this.ParentWindow as Statistics;
                if (sta != null)
                {
                    IsSecond = sta.IsSecond;
                    ServerId = sta.ServerId;
                }
            }
            // With this initial State and IsSecond false, UpdateItemState takes its final else
            // branch. That disables Return and Submit and enables the UploadAll split button.
            State = "未上报(不包含退回)";
            var toolItems = Items;
            // Items must be added before UpdataStatistics, which finds buttons through
            // _toolStripItemDic and menuStrip.Items["UploadAll"].
            AddToolItemToToolScript(toolItems.ToList(), menuStrip);
            menuStrip.BackgroundImage = ResourceManage.GetImage("ClientTheme_ToolBar_Main");
            menuStrip.CanOverflow = true;
            this.HideToolStrip.Image = ResourceManage.GetImage("Hide");
            this.UpdataStatistics();
        }

        /// <summary>
        /// Chosen by UpdataStatistics for the "待办事项" state. It enables all five workflow commands
        /// whatever IsSecond is, then applies both dictionaries.
        /// </summary>
        public void UpdateItemState(bool bBool)
        {
            EnableDic["Upload"] = true;
            EnableDic["Confirm"] = true;
            EnableDic["Reject"] = true;
            EnableDic["Return"] = true;
            EnableDic["Submit"] = true;
            UpdateItems();
        }

        /// <summary>
        /// IsSecond overrides everything else. Otherwise only Return and Submit are always set,
        /// plus Upload, Confirm and Reject for "已退回". Other keys keep the values set earlier by
        /// UpdataStatistics(string) or the model. Example: state "已上报(不包含确认)" with IsSecond false
        /// leaves Upload false from the switch, sets Return and Submit false, and does not change
        /// Confirm or Reject.
        /// </summary>
        public void UpdateItemState()
        {
            if (IsSecond)
            {
                EnableDic["Return"] = false;
                EnableDic["Submit"] = false;
                EnableDic["Upload"] = false;
                EnableDic["UploadAll"] = false;
            }
            else
            {
                if (State == "待办事项")
                {
                    EnableDic["Return"] = true;
                    EnableDic["Submit"] = true;
                }
                else
                {
                    if (State == "已退回")
                    {
                        EnableDic["Upload"] = true;
                        EnableDic["Confirm"] = true;
                        EnableDic["Reject"] = true;
                    }
                    EnableDic["Return"] = false;
                    EnableDic["Submit"] = false;
                }
                // Sets the split button directly. The button itself is not a value in
                // _toolStripItemDic, so EnableDic["UploadAll"] never reaches it through
                // UpdateItems; that key is read only by the default click branch.
                // menuStrip.Items[...] searches only top-level items and returns null when none
                // has that name.
                menuStrip.Items["UploadAll"].Enabled = true;
            }
            UpdateItems();
        }

        /// <summary>
        /// Compares every dictionary entry against every created item, so all items sharing a Name
        /// get the same value. Visibility is applied before enablement, and neither dictionary is
        /// changed.
        /// </summary>
        private void UpdateItems()
        {
            foreach (var item in VisibleDic)
            {
                foreach (var toolStrip in _toolStripItemDic)
                {
                    if (item.Key == toolStrip.Value.Name)
                    {
                        toolStrip.Value.Visible = item.Value;
                    }
                }
            }
            foreach (var item in EnableDic)
            {
                foreach (var toolStrip in _toolStripItemDic)
                {
                    if (item.Key == toolStrip.Value.Name)
                    {
                        toolStrip.Value.Enabled = item.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the state, rewrites captions from ItemDataSet, adjusts EnableDic by state and
        /// applies it. A state not listed in the switch only runs UpdateItemState().
        /// </summary>
        public void UpdataStatistics(string state)
        {
            this.State = state;
            //刷新显示数据
            foreach (var itemDataSet in ItemDataSet)
            {
                foreach (var toolStrip in _toolStripItemDic)
                {
                    if (itemDataSet.Key == toolStrip.Value.Name)
                    {
                        // The count shown as the caption comes from Value.ToString(), so a null
                        // value in ItemDataSet throws here.
                        toolStrip.Value.Text = itemDataSet.Value.ToString();
                    }
                }
            }
            // In second mode this button stays enabled, because UpdateItemState() only clears
            // EnableDic["UploadAll"]. The default click branch then does nothing when IsSecond is
            // set.
            menuStrip.Items["UploadAll"].Enabled = true;

            switch (state)
            {
                case "上报统计":
                    EnableDic["Upload"] = false;
                    EnableDic["Confirm"] = false;
                    EnableDic["Reject"] = false;
                    break;
                case "已上报(不包含确认)":
                    EnableDic["Upload"] = false;
                    break;
                case "已确认":
                    EnableDic["Upload"] = false;
                    EnableDic["Confirm"] = false;
                    break;
                case "已退回":
                    EnableDic["Confirm"] = true;
                    EnableDic["Reject"] = true;
                    break;
                // Trace with IsSecond true: Upload is set to true here, UploadAndSyn is enabled
                // directly, and then UpdateItemState() sets Upload back to false. The net result
                // is Upload disabled and UploadAndSyn enabled.
                case "未上报(不包含退回)":
                    EnableDic["Upload"] = true;
                    EnableDic["Confirm"] = false;
                    EnableDic["Reject"] = false;
                    if (IsSecond)
                    {
                        // Found only if UploadAndSyn is a top-level item, meaning ungrouped or a
                        // close item, since the key lookup does not search split-button
                        // drop-downs.
                        menuStrip.Items["UploadAndSyn"].Enabled = true;
                    }
                    break;
                case "待办事项":
                    // Returns here so the IsSecond-dependent overload does not disable what was
                    // just enabled.
                    this.UpdateItemState(true);
                    return;
            }
            this.UpdateItemState();
        }

        /// <summary>
        /// Same caption refresh as the overload above, but State and the per-state switch are left
        /// as they are; used on load and after every click.
        /// </summary>
        public void UpdataStatistics()
        {
            //刷新显示数据
            foreach (var itemDataSet in ItemDataSet)
            {
                foreach (var toolStrip in _toolStripItemDic)
                {
                    if (itemDataSet.Key == toolStrip.Value.Name)
                    {
                        toolStrip.Value.Text = itemDataSet.Value.ToString();
                    }
                }
            }
            this.UpdateItemState();
        }

        /// <summary>
        ///添加toolitem到controler
        /// </summary>
        /// <param name="items">item</param>
        /// <param name="strip">要加载的容器</param>
        private void AddToolItemToToolScript(List<ToolItem> items, ToolStrip strip)
        {
            // Empty or missing input builds nothing, so the strip keeps only the hide-tree item
            // added in InitializeComponent.
            if (items == null || items.Count == 0)
            {
                return;
            }
            if (strip == null)
            {
                return;
            }
            if (items.Count > 0)
            {
                AddGroupItem(items, strip);
            }
        }

        /// <summary>
        /// Walks items in order. Ungrouped items become top-level entries. Consecutive items with
        /// the same Group share one split button, and each change of Group starts a new one.
        /// Example: groups A, A, B, A give three split buttons (A, B, A), not two. Close items are
        /// appended last.
        /// </summary>
        private void AddGroupItem(List<ToolItem> items, ToolStrip strip)
        {
            string tempGroupContent = string.Empty;
            var splitBtn = new ToolStripSplitButton();

            foreach (var item in items)
            {
                if (item.Order == "99999" || item.Order == "99998")
                {
                    _closeItem.Add(item);
                    continue;
                }
                // Only an exactly empty Group counts as ungrouped. A null Group is not equal to
                // string.Empty, so it reaches the branch that starts a new split button.
                if (item.Group == string.Empty)
                {
                    var tool = GetChildToolStrip(item, true);
                    if (tool != null)
                    {
                        strip.Items.Add(tool);
                        _toolStripItemDic.Add(item.Code, tool);
                    }
                    continue;
                }
                if (item.Group == tempGroupContent)
                {
                    // Reset for each item, so the width applied to every drop-down entry comes
                    // from the current title alone. Example: titles measuring 70 and then 30
                    // pixels leave every entry 35 pixels wide after the second one.
                    int btnItemWidth = 0;

                    var tool = GetChildToolStrip(item, false);

                    if (tool == null)
                    {
                        continue;
                    }
                    // A Graphics object is created and disposed for each measured item; the width
                    // is measured with SystemFonts.DefaultFont.
                    using (var graphics = this.CreateGraphics())
                    {
                        var size = graphics.MeasureString(item.Title, SystemFonts.DefaultFont);
                        if ((int)size.Width > btnItemWidth)
                        {
                            btnItemWidth = (int)size.Width + 5;
                        }
                    }
                    tool.AutoSize = false;
                    tool.TextAlign = ContentAlignment.MiddleLeft;
                    splitBtn.DropDown.Items.Add(tool);
                    _toolStripItemDic.Add(item.Code, tool);
                    foreach (ToolStripItem childItem in splitBtn.DropDown.Items)
                    {
                        childItem.Width = btnItemWidth;
                    }
                }
                else
                {
                    // The first item of a new group supplies the split button's image and caption
                    // and also becomes its first drop-down entry. This entry is never measured, so
                    // its width is not set here.
                    splitBtn = GetMenuStripItemParent(item);

                    var tool = GetChildToolStrip(item, false);

                    if (tool == null)
                    {
                        continue;
                    }
                    tool.AutoSize = false;
                    tool.TextAlign = ContentAlignment.MiddleLeft;
                    splitBtn.DropDown.Items.Add(tool);

                    // Every split button gets this same Name, so clicking the main part of any
                    // group sends CommandName "UploadAll" to the default click branch.
                    splitBtn.Name = "UploadAll";
                    splitBtn.ButtonClick += new EventHandler(this.OnToolBarItemClick);
                    _toolStripItemDic.Add(item.Code, tool);
                    strip.Items.Add(splitBtn);
                    tempGroupContent = item.Group;
                }
            }

            // Close items are added after every group, whatever their position in Items.
            foreach (var item in _closeItem)
            {
                var tool = GetChildToolStrip(item, true);

                if (tool == null)
                {
                    continue;
                }
                strip.Items.Add(tool);
                if (!_toolStripItemDic.ContainsKey(item.Code))
                    _toolStripItemDic.Add(item.Code, tool);
            }
        }

        /// <summary>
        /// Shows image and text only for the "grouptext" style; any other style shows the image
        /// alone.
        /// </summary>
        public ToolStripSplitButton GetMenuStripItemParent(ToolItem toolItem)
        {
            //暂定为按钮类型
            var parent = new ToolStripSplitButton();
            parent.DisplayStyle = toolItem.Style == "grouptext" ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image;
            parent.Image = GetToolItemImage(toolItem.Name, toolItem.ImageCssClass);
            parent.ToolTipText = toolItem.Title;
            parent.Text = toolItem.Title;
            return parent;
        }

        /// <summary>
        /// The "text" style replaces the created item with a text item. "checkbox" and "textbox"
        /// keep whatever DisplayStyle the factory gave, and unknown styles get image and text.
        /// Every style then gets the image, which is null when ImageCssClass is empty.
        /// </summary>
        public ToolStripItem GetChildToolStrip(ToolItem toolItem, bool autoSize)
        {
            var toolStripItem = _menuScriptServer.CreateMenuItem(toolItem, OnToolBarItemClick, false);
            switch (toolItem.Style)
            {
                case "none":
                    toolStripItem.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    break;
                case "image":
                    toolStripItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
                    break;
                case "text":
                    toolStripItem = _menuScriptServer.CreateTextItem(toolItem, OnToolBarItemClick, false);
                    break;
                case "grouptext":
                    toolStripItem.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    break;
                case "group":
                    toolStripItem.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    break;
                case "checkbox":
                    break;
                case "textbox":
                    break;
                default:
                    toolStripItem.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    break;
            }
            var image = GetToolItemImage(toolItem.Name, toolItem.ImageCssClass);
            toolStripItem.Image = image;
            toolStripItem.BackColor = Color.Transparent;
            return toolStripItem;
        }

        /// <summary>
        /// Points ResourceManage at resourceCfg.xml in the application base folder with theme
        /// "theme1". The flag is per instance, so each toolbar sets these static values again the
        /// first time it loads an image.
        /// </summary>
        public void InitResourceManager()
        {
            if (!_isInitResourceManager)
            {
                ResourceManage.xmlPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "resourceCfg.xml");
                ResourceManage.ThemeName = "theme1";
                _isInitResourceManager = true;
            }
        }

        private bool _isInitResourceManager = false;

        /// <summary>
        /// Returns null without touching ResourceManage when there is no style class name.
        /// </summary>
        private Image GetToolItemImage(string name, string cssName)
        {
            if (string.IsNullOrEmpty(cssName))
            {
                return null;
            }
            InitResourceManager();
            return ResourceManage.GetImage(cssName);
        }

        /// <summary>
        /// Dispatches on the clicked item's Name, which is stored in CommandName first so the
        /// model's Command action can tell which button was clicked. Each branch either returns
        /// early, skipping the refresh tail, or breaks to the shared tail below.
        /// </summary>
        void OnToolBarItemClick(Object sender, EventArgs e)
        {
            var btn = sender as ToolStripItem;
            if (btn == null)
                return;
            this.CommandName = btn.Name;
            switch (CommandName)
            {
                case "UploadAndSyn":
                    // Here the confirmation comes before the pre-click event, the reverse of the
                    // Upload branch.
                    if (CommonMsgDlg.YesNoDlg("强制上报下级服务器的单位数据并同步到本级服务，是否继续？") ==
                        DialogResult.Yes)
                    {
                        try
                        {
                            ToolItemClickAfterEvent();
                        }
                        catch (Exception ex)
                        {
                            if (ex.Message == "Oops,something wrong!")
                                return;
                        }
                        try
                        {
                            // The wait indicator is closed in finally, so it ends even if the
                            // action throws; the exception then leaves the handler and skips the
                            // tail.
                            ShowGIFProc.Start("", "系统正在处理当前请求，请稍候");
                            this.Action("ModelNDataUploadToolBar.Command");
                        }
                        finally
                        {
                            ShowGIFProc.End();
                        }
                    }
                    else
                    {
                        return;
                    }
                    break;
                // Unlike Confirm, this branch raises no pre-click event and never asks for forms.
                // Cancelling the dialog or leaving Comment null aborts the click.
                case "ConfirmAll"://确认所有下级
                    {
                        //确认
                        ConfirmComment confirmComment = new ConfirmComment("DataUpLoad_ConfirmAll");
                        confirmComment.Text = "确认当前单位及所有下级 — 填写意见";
                        if (this.OpenModalForm(confirmComment, "确认当前单位及所有下级 — 填写意见",
                            FormBorderStyle.FixedSingle) == DialogResult.OK &&
                            confirmComment.Comment != null)
                        {
                            this.Comment = confirmComment.Comment;
                            this.NowCommentState = CommantState.CONFIRM_ALL;
                            //调用确认逻辑
                            try
                            {
                                ShowGIFProc.Start("", "系统正在处理当前请求，请稍候");
                                this.Action("ModelNDataUploadToolBar.Command");
                            }
                            finally
                            {
                                ShowGIFProc.End();
                            }
                        }
                        else
                        {
                            return;
                        }
                        break;
                    }

                case "Confirm":
                    {
                        try
                        {
                            ToolItemClickAfterEvent();
                        }
                        catch (Exception ex)
                        {
                            if (ex.Message == "Oops,something wrong!")
                                return;
                        }
                        //确认
                        ConfirmComment confirmComment = new ConfirmComment("DataUpLoad_Confirm");
                        confirmComment.Text = "确认勾选单位 — 填写意见";

                        // Runs before NeedSelectForm is read so the property holds the model's
                        // answer for this click.
                        this.Action("ModelNDataUploadToolBar.NeedSelectForm");
                        // If the form-selection dialog is cancelled, or the parent is not a
                        // Statistics window, nothing is confirmed, but the branch still breaks to
                        // the refresh tail.
                        if (this.NeedSelectForm)
                        {
                            SelectUploadType select = new SelectUploadType(RolDataState.Confirm, State);
                            select.TaskId = TaskId;
                            if (this.ParentWindow != null)
                            {
                                var sta = this.ParentWindow as Statistics;
                                if (sta != null)
                                {
                                    select.SetParentWindow(sta);
                                    var result = sta.OpenModalForm(select, "上报选项", FormBorderStyle.FixedSingle);
                                    if (result == DialogResult.OK)
                                    {
                                        FormList = select.SelectedForms.Keys.ToList();
                                        if (!ConfirmComment(confirmComment))
                                            return;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (!ConfirmComment(confirmComment))
                                return;
                        }
                        break;
                    }
                // Mirrors Confirm, using RolDataState.Return and RejectConfirm.
                case "Reject"://退回
                    {
                        try
                        {
                            ToolItemClickAfterEvent();
                        }
                        catch (Exception ex)
                        {
                            if (ex.Message == "Oops,something wrong!")
                                return;
                        }
                        //退回
                        ConfirmComment rejectComment = new ConfirmComment("DataUpLoad_Reject");
                        rejectComment.Text = "退回勾选单位 — 填写意见";

                        this.Action("ModelNDataUploadToolBar.NeedSelectForm");
                        if (this.NeedSelectForm)
                        {
                            SelectUploadType select = new SelectUploadType(RolDataState.Return, State);
                            select.TaskId = TaskId;
                            if (this.ParentWindow != null)
                            {
                                var sta = this.ParentWindow as Statistics;
                                if (sta != null)
                                {
                                    select.SetParentWindow(sta);
                                    var result = sta.OpenModalForm(select, "上报选项", FormBorderStyle.FixedSingle);
                                    if (result == DialogResult.OK)
                                    {
                                        FormList = select.SelectedForms.Keys.ToList();
                                        if (!RejectConfirm(rejectComment))
                                            return;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (!RejectConfirm(rejectComment))
                                return;
                        }
                        break;
                    }
                case "RejectAll"://退回所有下级
                    {
                        //退回所有下级前先验证，是否有下级已经上报
                        Action("ModelNDataUploadToolBar.CheckZhuJi");
                        // Only the exact text "CheckPassed" lets the branch continue; any other
                        // value, including null, is shown to the user and the click ends.
                        if (AlertMessage != "CheckPassed")
                        {
                            CommonMsgDlg.MsgDlg(AlertMessage);
                            return;
                        }
                        //退回
                        ConfirmComment rejectComment = new ConfirmComment("DataUpLoad_Reject");
                        rejectComment.Text = "退回当前单位的所有下级 — 填写意见";
                        if (
                            this.OpenModalForm(rejectComment, "退回当前单位的所有下级 — 填写意见", FormBorderStyle.FixedSingle) ==
                            DialogResult.OK && rejectComment.Comment != null)
                        {
                            this.Comment = rejectComment.Comment;
                            this.NowCommentState = CommantState.RETURN_ALL;
                            try
                            {
                                ShowGIFProc.Start("", "系统正在处理当前请求，请稍候");
                                this.Action("ModelNDataUploadToolBar.Command");
                            }
                            finally
                            {
                                ShowGIFProc.End();
                            }
                        }
                        else
                        {
                            return;
                        }
                        break;
                    }
                case "Close":
                    // Returns without the refresh tail because the hosting form is being closed.
                    this.ParentForm.Close();
                    return;

                // Raises the pre-click event, asks for confirmation, and then runs Command without
                // the wait indicator. Only when NeedSelectForm is set, a Statistics parent exists
                // and the user accepts the dialog does it fill FormList and run the Upload action
                // under the indicator. End still runs in finally on paths where Start was never
                // called.
                case "Upload":
                    {
                        try
                        {
                            ToolItemClickAfterEvent();
                        }
                        catch (Exception ex)
                        {
                            if (ex.Message == "Oops,something wrong!")
                                return;
                        }

                        if (
                            CommonMsgDlg.YesNoDlg("数据上报后将不能进行修改，是否继续上报？") ==
                            DialogResult.Yes)
                        {
                            try
                            {
                                this.Action("ModelNDataUploadToolBar.Command");
                                if (this.NeedSelectForm)
                                {

                                    SelectUploadType select = new SelectUploadType(RolDataState.Upload);
                                    select.TaskId = TaskId;
                                    if (this.ParentWindow != null)
                                    {
                                        var sta = this.ParentWindow as Statistics;
                                        if (sta != null)
                                        {
                                            select.SetParentWindow(sta);
                                            var result = sta.OpenModalForm(select, "上报选项", FormBorderStyle.FixedSingle);
                                            if (result == DialogResult.OK)
                                            {
                                                FormList = select.SelectedForms.Keys.ToList();
                                                ShowGIFProc.Start("", "系统正在处理当前请求，请稍候");
                                                this.Action("ModelNDataUploadToolBar.Upload");
                                            }
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                ShowGIFProc.End();
                            }
                        }
                        else
                        {
                            return;
                        }
                        break;
                    }
                // Reached by the split buttons, whose Name is "UploadAll", and by any item name
                // not listed above. It proceeds only outside second mode with
                // EnableDic["UploadAll"] present and true; otherwise it returns without
                // refreshing.
                default:
                    {
                        if (!IsSecond && EnableDic.ContainsKey("UploadAll") && EnableDic["UploadAll"])
                        {
                            if (
                            CommonMsgDlg.YesNoDlg("数据上报后将不能进行修改，是否继续上报？") ==
                            DialogResult.Yes)
                            {
                                try
                                {
                                    ShowGIFProc.Start("", "系统正在处理当前请求，请稍候");
                                    this.Action("ModelNDataUploadToolBar.Command");
                                }
                                finally
                                {
                                    ShowGIFProc.End();
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }
                        break;
                    }
            }
            // The tail runs in a fixed order: captions and states first, then the tab update, the
            // tree-state event, the alert and finally the workflow refresh. EntityTreeChangeState
            // is read after the refresh.
            UpdataStatistics();
            var state = this.EntityTreeChangeState;
            if (UpdateTabAfterEvent != null)
                UpdateTabAfterEvent();
            if (state != null && state.Count > 0)
            {
                if (EventEntityStateChange != null)
                    EventEntityStateChange(state);
            }
            // The message is cleared after it is shown, so the next click does not show it again.
            if (!string.IsNullOrEmpty(this.AlertMessage))
            {
                CommonMsgDlg.MsgDlg(this.AlertMessage);
                this.AlertMessage = string.Empty;
            }
            if (DoRefreshWorkFlow != null)
            {
                DoRefreshWorkFlow();
            }
        }

        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="confirmComment"></param>
        private bool ConfirmComment(ConfirmComment confirmComment)
        {
            // Returns false and changes nothing if the dialog is not confirmed with OK or Comment
            // is null. Otherwise it sets Comment and CONFIRM and runs Command. It returns true
            // without checking what the action did.
            if (this.OpenModalForm(confirmComment, "确认勾选单位 — 填写意见",
                    FormBorderStyle.FixedSingle) == DialogResult.OK && confirmComment.Comment != null)
            {
                this.Comment = confirmComment.Comment;
                this.NowCommentState = CommantState.CONFIRM;
                try
                {
                    ShowGIFProc.Start("", "系统正在处理当前请求，请稍候");
                    this.Action("ModelNDataUploadToolBar.Command");
                }
                finally
                {
                    ShowGIFProc.End();
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 退回
        /// </summary>
        /// <param name="rejectComment"></param>
        private bool RejectConfirm(ConfirmComment rejectComment)
        {
            // Same flow as ConfirmComment, but sets NowCommentState to RETURN.
            if (this.OpenModalForm(rejectComment, "退回勾选单位 — 填写意见",
                    FormBorderStyle.FixedSingle) == DialogResult.OK && rejectComment.Comment != null)
            {
                this.Comment = rejectComment.Comment;
                this.NowCommentState = CommantState.RETURN;
                try
                {
                    ShowGIFProc.Start("", "系统正在处理当前请求，请稍候");
                    this.Action("ModelNDataUploadToolBar.Command");
                }
                finally
                {
                    ShowGIFProc.End();
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 点击上报或退回、确认按钮后同步刷新树
        /// </summary>
        public delegate void DelegateEntityStateChange(Dictionary<int, string[]> dic);

        /// <summary>
        /// 点击上报或退回、确认按钮后同步刷新树
        /// </summary>
        public event DelegateEntityStateChange EventEntityStateChange;

        #endregion 界面生命周期刷新界面

        #region 显隐单位树

        /// <summary>
        /// 显隐单位树
        /// </summary>
        public delegate void DelegateHideTree();

        /// <summary>
        /// 显隐单位树
        /// </summary>
        public event DelegateHideTree EventHideTree;

        private void HideToolStrip_Click(object sender, EventArgs e)
        {
            // The caption is the only record of whether the tree is shown, so changing this text
            // elsewhere flips the toggle. Both branches raise EventHideTree; subscribers are not
            // told which way it switched.
            if (this.HideToolStrip.Text == "隐藏单位树")
            {
                this.HideToolStrip.Text = "显示单位树";
                if (EventHideTree != null)
                    EventHideTree();
            }
            else
            {
                this.HideToolStrip.Text = "隐藏单位树";
                if (EventHideTree != null)
                    EventHideTree();
            }
        }

        #endregion 显隐单位树

        #region IWorkFlowCtrl 成员

        /// <summary>
        /// Called last in the click tail, and only when set.
        /// </summary>
        public DelegateRefreshWorkFlow DoRefreshWorkFlow { get; set; }

        #endregion
    }
}
