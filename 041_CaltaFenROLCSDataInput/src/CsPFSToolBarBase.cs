/*
 * Builds a WinForms tool bar from tool item definitions that arrive through bound properties, and
 * keeps the item states, texts, icons and data in step with later bound updates. Assigning a
 * property only stores the value and marks it as set. When the bound ProviderSource raises
 * OnSetted, the normal items are rebuilt into one ToolStrip per target panel, with sub-groups
 * folded into split buttons. The multi-dimension items are then rebuilt on the "data" strip, and
 * the pending visibility, enabled, data, title and icon changes are applied before the set flags
 * are cleared. Item clicks record the clicked name and raise OnToolItemClick, and Command later
 * turns the recorded item into an action string and runs it. SetPanel must register the host
 * panels before the first binding round, because building a strip looks up its panel by target
 * name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using CaltaFen.ROL.Client.GuideCommon;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.DataInput.Plugin;
using System.Collections.Generic;
using CaltaFen.CommonControl.Control.ToolItemText;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.Window.DataBind;
using System.Linq;
using CaltaFen.ROL.ResourceManager;

namespace CaltaFen.ROL.CS.DataInput
{
    /// <summary>
    /// 工具栏
    /// </summary>
    public class CsPFSToolBarBase : UIControl, ICsPfsToolBarBaseBinds, IPFSToolBarEx
    {

        #region 公开属性

        #region  数据绑定

        /// <summary>
        /// Keeps InitResourceManager from setting the resource path and theme again on this
        /// instance.
        /// </summary>
        private bool _isInitResourceManager = false;
        /// <summary>
        /// True only while ToolBarProviderSour_OnSetted runs. OnToolBarItemClick checks it, so
        /// combo or tree changes made while bound data is applied are not reported as clicks.
        /// </summary>
        private bool _isServerSetted = false;

        /// <summary>
        /// Each bound setter below pairs its value with a flag like this one. SetOtherToolItemInfo
        /// applies a dictionary only when its flag is set (or when items were rebuilt), and
        /// initAllSetPrivate clears the flags after every binding round.
        /// </summary>
        private bool _isItemDataSet = false;
        private Dictionary<string, object> _itemDataSet;
        /// <summary>
        /// 更新工具项的数据
        /// </summary>
        public Dictionary<string, object> ItemDataSet
        {
            get { return _itemDataSet; }
            set
            {
                _itemDataSet = value;
                _isItemDataSet = true;
            }
        }

        /// <summary>
        /// Filled by ComboBoxToolItemClick and TreeViewToolItemClick with one entry keyed by the
        /// control name, replaced on each such click, and exposed through the "ItemDataGet"
        /// binding.
        /// </summary>
        public Dictionary<string, object> ItemDataGet
        {
            get;
            private set;
        }

        private bool _isVisibleStatesSet = false;

        /// <summary>
        /// Maps item name to visibility. Bound values land here, and UpdateItemState(name, ...)
        /// also writes into it, so single-item changes survive the next reapply from
        /// UpdateItemAfterButtonClick.
        /// </summary>
        private Dictionary<string, bool> _visibleStates;
        /// <summary>
        /// 更新工具项的显示状态
        /// </summary>
        public Dictionary<string, bool> VisibleStates
        {
            get { return _visibleStates; }
            set
            {
                _visibleStates = value;
                _isVisibleStatesSet = true;
            }
        }

        private bool _isEnabledStatesSet = false;

        private Dictionary<string, bool> _enabledStates;
        /// <summary>
        /// 更新工具项的开关状态
        /// </summary>
        public Dictionary<string, bool> EnabledStates
        {
            get { return _enabledStates; }
            set
            {
                _enabledStates = value;
                _isEnabledStatesSet = true;
            }
        }

        /// <summary>
        /// Set by Command to the item name just before the action runs, so the "CommandName"
        /// binding can read which item fired; the constructor starts it at null.
        /// </summary>
        public string CommandName
        {
            get;
            set;
        }

        private bool _isItemTitlesSet = false;
        private Dictionary<string, object> _itemTitles;
        /// <summary>
        /// 更新工具项的标题
        /// </summary>
        public Dictionary<string, object> ItemTitles
        {
            get { return _itemTitles; }
            set
            {
                _itemTitles = value;
                _isItemTitlesSet = true;
            }
        }

        private bool _isItemIconsSet = false;
        private Dictionary<string, object> _itemIcons;
        /// <summary>
        /// 更新工具项的图标
        /// </summary>
        public Dictionary<string, object> ItemIcons
        {
            get
            {
                return _itemIcons;
            }
            set
            {
                _itemIcons = value;
                _isItemIconsSet = true;
            }
        }

        /// <summary>
        /// 绑定工具栏项
        /// </summary>
        private bool _isItemsSet = false;
        private ToolItem[] _bindItems;
        /// <summary>
        /// Write-only. Only this setter raises _isItemsSet, and that flag is what lets
        /// UpdateNormalToolItem rebuild the normal strips in the next binding round.
        /// </summary>
        public ToolItem[] Items
        {
            set
            {
                _bindItems = value;
                _isItemsSet = true;
            }
        }

        // 含有维度的工具项
        private ToolItem[] _multiDimBindItems;
        /// <summary>
        /// Carries no set flag: any non-null value is consumed by UpdateMultiDimToolItem and reset
        /// to null, so each assignment is applied once.
        /// </summary>
        public ToolItem[] MultiDimItems
        {
            set
            {
                _multiDimBindItems = value;
            }
        }

        #endregion

        #endregion

        #region 数据块

        /// <summary>
        /// 数据块:所有工具栏项
        /// </summary>
        private List<CsToolItem> _items;
        /// <summary>
        /// 数据块:工具栏项的Codename查看器
        /// </summary>
        private Dictionary<string, ToolItem> _itemsDic;
        /// <summary>
        /// 数据块:工具栏的查看器
        /// </summary>
        private Dictionary<string, ToolStrip> _toolStripDic = new Dictionary<string, ToolStrip>(4);
        /// <summary>
        /// 数据块:工具栏承载容器的查看器
        /// </summary>
        private Dictionary<string, string> _panelDic = new Dictionary<string, string>(4);
        /// <summary>
        /// 数据块:工具栏承载容器
        /// </summary>
        private Dictionary<string, Control> _toolBarPanel = new Dictionary<string, Control>(4);
        /// <summary>
        /// 数据块:工具栏ItemCodeName查看表
        /// </summary>
        private Dictionary<string, ToolStripItem> _toolStripItemDic;
        /// <summary>
        /// Last visibility applied per item name. Update seeds true for every item it builds, and
        /// HiddenGroupToolItem reads this to decide whether a split button shows.
        /// </summary>
        private Dictionary<string, bool> _itemVisible = new Dictionary<string, bool>();
        /// <summary>
        /// Holds only names that received an enabled state. EnabledGroupToolItem treats a missing
        /// name as disabled.
        /// </summary>
        private Dictionary<string, bool> _itemEnabled = new Dictionary<string, bool>();
        /// <summary>
        /// 存储多维Item对应的CodeName
        /// </summary>
        private HashSet<string> _multiDimNames;
        /// <summary>
        /// Depth counter for the recursive UpdateItemState. It starts at 1 and is raised around
        /// each per-item call in the all-items pass, so the group refresh runs once, at the
        /// outermost call.
        /// </summary>
        private int _loopCount = 1;

        private List<ToolItem> _itemListSource = new List<ToolItem>();

        /// <summary>
        /// These four constants are the control Names of the host panels. The constructor maps each
        /// one to a target string ("title", "form", "default", "data"), and that string is both
        /// ToolItem.Target and the ToolStrip's Name.
        /// </summary>
        public const string ToolBarPanelDefault = "ToolBarPanelDefault";
        public const string ToolBarPanelForm = "ToolBarPanelFormEdit";
        public const string ToolBarPanelTitle = "ToolBarPanelTitle";
        public const string ToolBarPanelData = "ToolBarPanelData";

        /// <summary>
        /// Created in InitializeComponent with the ten property bindings. Its OnSetted event drives
        /// every rebuild and state update.
        /// </summary>
        public CaltaFen.ROL.UI.Window.DataBind.ProviderSource ToolBarProviderSour;

        #endregion

        #region 公开处理者

        #region 公开处理者(Common)

        /// <summary>
        /// Raised when the selection changes in the form strip's "GoToRegion" combo.
        /// </summary>
        private EventHandler _toolItemCommonEvent;
        /// <summary>
        /// 公开工具栏右下角的显示lang统一处理者
        /// </summary>
        public event EventHandler ToolItemCommonEvent
        {
            add { _toolItemCommonEvent += value; }
            remove { _toolItemCommonEvent -= value; }
        }
        /// <summary>
        /// Called by the title strip's "Hide" button after the button text has been toggled.
        /// </summary>
        private EntityVisible _hideTreeHandler;

        public delegate void EntityVisible();
        /// <summary>
        /// 公开控制单位树显隐的显示lang统一处理者
        /// </summary>
        public event EntityVisible EventHideTree
        {
            add { _hideTreeHandler += value; }
            remove { _hideTreeHandler -= value; }
        }
        #endregion

        #region 将工具栏菜单项改变值公开
        private readonly PriorityEvent<ToolBarRefresh> _onToolBarRefresh = new PriorityEvent<ToolBarRefresh>();
        /// <summary>
        /// 工具栏初始化完成之后事件处理
        /// </summary>
        public PriorityEvent<ToolBarRefresh> OnToolBarRefresh
        {
            get { return _onToolBarRefresh; }
        }
        #endregion
        #region 将数据上传前事件公开
        /// <summary>
        /// 公开工具栏的数据上传前获得数据的处理者
        /// </summary>
        private readonly PriorityEvent<DataUploadNotify> _onBeforeDataUpload = new PriorityEvent<DataUploadNotify>();
        public PriorityEvent<DataUploadNotify> BeforeDataUpload
        {
            get { return _onBeforeDataUpload; }
        }

        private readonly PriorityEvent<AfterDataUploadHanlder> _onAfterDataUpload = new PriorityEvent<AfterDataUploadHanlder>();
        public PriorityEvent<AfterDataUploadHanlder> AfterDataUpload
        {
            get { return _onAfterDataUpload; }
        }

        private readonly PriorityEvent<AfterDataRejectHanlder> _onAfterDataReject = new PriorityEvent<AfterDataRejectHanlder>();
        public PriorityEvent<AfterDataRejectHanlder> AfterDataReject
        {
            get { return _onAfterDataReject; }
        }
        #endregion
        #region 工具栏的鼠标点击该控件处理
        /// <summary>
        /// Builds the ToolStripItems for tool items and wires the click handler passed in by
        /// GetChildToolStrip.
        /// </summary>
        private MenuScriptServer _menuScriptServer = new MenuScriptServer();
        /// <summary>
        /// Name of the last clicked item; Command() reads it and clears it after a successful run.
        /// </summary>
        private string _currentItemCode = string.Empty;

        /// <summary>
        /// Raised with the item name, its numeric code from ItemCode and the event args.
        /// </summary>
        private readonly PriorityEvent<ActiveToolItemClick> _onToolItemClick = new PriorityEvent<ActiveToolItemClick>();

        /// <summary>
        /// 公开工具栏项点击事件
        /// </summary>
        public PriorityEvent<ActiveToolItemClick> OnToolItemClick
        {
            get { return _onToolItemClick; }
        }
        #endregion

        #region 公开事件：工具栏的初始化完成
        /// <summary>
        /// Raised after each rebuild of the normal items, with the built items and the shared click
        /// handler.
        /// </summary>
        private readonly PriorityEvent<ToolBarInitFinished> _eventToolBarFinishedInit = new PriorityEvent<ToolBarInitFinished>();

        /// <summary>
        /// 公开：工具栏的初始化完成
        /// </summary>
        public PriorityEvent<ToolBarInitFinished> EventToolBarFinishedInit
        {
            get { return _eventToolBarFinishedInit; }
        }
        #endregion

        #region 公开工具项状态发生改变时的事件
        /// <summary>
        /// Raised for every known item whose state is reapplied, with the tool item, its Available
        /// value and its Enabled value.
        /// </summary>
        private readonly PriorityEvent<ToolItemStatusChange> _eventToolItemStatuChange = new PriorityEvent<ToolItemStatusChange>();
        /// <summary>
        /// 工具项状态发生改变时的事件
        /// </summary>
        public PriorityEvent<ToolItemStatusChange> EventToolItemStatuChange
        {
            get { return _eventToolItemStatuChange; }
        }
        #endregion

        #endregion

        #region 公开方法

        /// <summary>
        /// 工具栏构造函数
        /// </summary>
        public CsPFSToolBarBase()
        {
            // Must run first: it creates ToolBarProviderSour, and the subscription at the end of
            // the constructor needs that object.
            InitializeComponent();
            CommandName = null;

            this._enabledStates = null;
            this._visibleStates = null;
            this._itemDataSet = null;
            this._itemIcons = null;
            this._itemTitles = null;
            this._multiDimNames = new HashSet<string>();

            //初始化字典
            _panelDic.Add(ToolBarPanelTitle, "title");
            // SetPanel uses this table to turn a panel's Name into the target key of
            // _toolBarPanel.
            _panelDic.Add(ToolBarPanelForm, "form");
            _panelDic.Add(ToolBarPanelDefault, "default");
            _panelDic.Add(ToolBarPanelData, "data");

            // Every binding round reaches the tool bar through this handler.
            this.ToolBarProviderSour.OnSetted += ToolBarProviderSour_OnSetted;
        }

        /// <summary>
        /// Clears every set flag so the next binding round applies only the properties assigned
        /// after this point. MultiDimItems has no flag and is not covered.
        /// </summary>
        private void initAllSetPrivate()
        {
            _isEnabledStatesSet = false;
            _isVisibleStatesSet = false;
            _isItemDataSet = false;
            _isItemIconsSet = false;
            _isItemsSet = false;
            _isItemTitlesSet = false;
        }

        /// <summary>
        /// Each control's Name must be one of the four panel constants or the lookup throws, and
        /// registering the same target twice throws from Dictionary.Add. Call this before the first
        /// binding round.
        /// </summary>
        public void SetPanel(Control[] panel)
        {
            foreach (var control in panel)
            {
                _toolBarPanel.Add(_panelDic[control.Name], control);
            }
        }

        public void AddItem(ToolItem item, ToolBarItemClick onClick)
        {
        }

        /// <summary>
        /// Returns null before the first rebuild or for a name that was not built.
        /// </summary>
        public ToolItem GetToolItemByName(string name)
        {
            if (_itemsDic != null && _itemsDic.ContainsKey(name))
            {
                return _itemsDic[name];
            }
            return null;
        }

        /// <summary>
        /// Filtered names and names without a built control are ignored. The change is applied to
        /// the control, recorded in _visibleStates and _enabledStates (both must already exist,
        /// e.g. after ClearItemState), and then run through the dictionary path so the tracking
        /// tables, separators and parent split button follow.
        /// </summary>
        public void UpdateItemState(string name, bool visible, bool enable)
        {
            if (FilterToolStrip(name))
                return;

            var item = GetToolStripItemByName(name);
            if (item == null)
            {
                return;
            }
            item.Enabled = enable;
            item.Visible = visible;

            if (_visibleStates.ContainsKey(name))
            {
                _visibleStates[name] = visible;
            }
            else
            {
                _visibleStates.Add(name, visible);
            }
            if (_enabledStates.ContainsKey(name))
            {
                _enabledStates[name] = enable;
            }
            else
            {
                _enabledStates.Add(name, enable);
            }
            UpdateItemState(_visibleStates, _enabledStates, item);
        }

        /// <summary>
        /// Walks the owner strip in order. A separator is shown only if some item between it and
        /// the previous separator is Available, and the trailing separator is always hidden.
        /// Example: [A hidden, Sep1, B, Sep2, C] hides Sep1 and shows Sep2.
        /// </summary>
        private void CheckToolSpeShow(ToolStripItem item)
        {
            bool isSeparatorShow = false;
            if (item.Owner != null)
            {
                foreach (ToolStripItem items in item.Owner.Items)
                {
                    if (items is ToolStripSeparator)
                    {
                        items.Visible = isSeparatorShow;
                        isSeparatorShow = false;
                    }
                    else
                    {
                        // The flag resets at every separator, so two separators in a row leave the
                        // second one hidden.
                        isSeparatorShow = items.Available | isSeparatorShow;
                    }
                }

                if (item.Owner.Items[item.Owner.Items.Count - 1] is ToolStripSeparator)
                {
                    item.Owner.Items[item.Owner.Items.Count - 1].Visible = false;
                }
            }
        }

        /// <summary>
        /// Goes through the setters, so both flags are raised. SetOtherToolItemInfo skips empty
        /// dictionaries, so this starts the tracking over without changing any control.
        /// </summary>
        public void ClearItemState()
        {
            VisibleStates = new Dictionary<string, bool>();
            EnabledStates = new Dictionary<string, bool>();
        }

        //递归处理完成item状态的 修改
        private void UpdateItemState(Dictionary<string, bool> visibleStates,
            Dictionary<string, bool> enabledStates, ToolStripItem item)
        {
            // Returns without action when called off the UI thread; nothing is marshalled.
            if (InvokeRequired)
            {
                return;
            }
            // A null item means "process every built item"; a filtered name stops here.
            if (item != null && FilterToolStrip(item.Name))
                return;
            //根节点为NULL时代表处理所有item
            if (item != null)
            {
                string name = item.Name;
                if (_itemsDic.ContainsKey(name))
                {
                    // Either dictionary may be null or may lack the name; only the states present
                    // are applied, so a visibility-only pass leaves Enabled alone.
                    if (visibleStates != null && visibleStates.ContainsKey(name))
                    {
                        this._itemVisible[name] = visibleStates[name];
                        item.Visible = visibleStates[name];
                        // Visibility changes can empty or fill a run of items, so the separators
                        // of the owning strip are recomputed each time.
                        CheckToolSpeShow(item);
                    }
                    if (enabledStates != null && enabledStates.ContainsKey(name))
                    {
                        this._itemEnabled[name] = enabledStates[name];
                        item.Enabled = enabledStates[name];
                    }
                    EventToolItemStatuChange.Invoke(_itemsDic[name], item.Available, item.Enabled);
                }
                else
                {
                    // Controls that are built but have no tool item, such as the "GoToRegion"
                    // combo, are forced visible and enabled.
                    item.Visible = item.Enabled = true;
                }
            }
            else
            {
                if (_toolStripItemDic == null)
                {
                    return;
                }

                // Recursing with each control as the root; the counter keeps the inner calls from
                // running the group refresh themselves.
                foreach (var items in _toolStripItemDic)
                {
                    if (items.Value != null)
                    {
                        this._loopCount++;
                        UpdateItemState(visibleStates, enabledStates, items.Value);
                        this._loopCount--;
                    }
                }
            }
            // At the outermost call only. With a single item, just that item's split button is
            // refreshed; with null, every split button is.
            if (_loopCount == 1)
            {
                HiddenGroupToolItem(item);
                EnabledGroupToolItem(item);
            }
        }

        private bool GetVisibleFromTarget(string name)
        {
            List<ToolItem> lstSource = new List<ToolItem>();
            if (_items != null)
            {
                ButtonConfig.ModelButtonConfig config = ButtonConfig.ModelButtonConfig.CreateInstance;
                List<CsToolItem> tempItem = _items.ToList();
                if (config.Source != null)
                {
                    foreach (var item in tempItem)
                    {
                        if (config.Source.Find(o => o.Key == item.Name) != null)
                        {
                            lstSource.Add(item);
                        }
                    }
                }
            }
            return null == lstSource.Find(o => o.Name == name);
        }

        //隐藏分组项中获得所有不可见的属性
        private void HiddenGroupToolItem(ToolStripItem item)
        {
            if (item == null)
            {
                if (_toolStripItemDic == null)
                {
                    return;
                }
                //处理所有item
                foreach (var items in _toolStripItemDic)
                {
                    HiddenGroupToolItem(items.Value);
                }
            }
            else
            {
                if (FilterToolStrip(item.Name))
                    return;
                if (item.Tag == null && !(item.Tag is ToolStripSplitButton))
                {
                    return;
                }
                var splitButton = item.Tag as ToolStripSplitButton;
                if (splitButton == null)
                {
                    return;
                }
                foreach (ToolStripItem tsItem in splitButton.DropDown.Items)
                {
                    // Every drop-down child needs an _itemVisible entry; Update seeds one for each
                    // item it builds.
                    if (this._itemVisible[tsItem.Name])
                    {
                        splitButton.Visible = true;
                        return;
                    }
                }
                splitButton.Visible = false;
            }
        }

        //隐藏分组项中获得所有不可用的属性
        private void EnabledGroupToolItem(ToolStripItem item)
        {
            if (item == null)
            {
                if (_toolStripItemDic == null)
                {
                    return;
                }
                //处理所有item
                foreach (var items in _toolStripItemDic)
                {
                    EnabledGroupToolItem(items.Value);
                }
            }
            else
            {
                if (FilterToolStrip(item.Name))
                    return;
                if (item.Tag == null && !(item.Tag is ToolStripSplitButton))
                {
                    return;
                }
                var splitButton = item.Tag as ToolStripSplitButton;
                if (splitButton == null)
                {
                    return;
                }
                foreach (ToolStripItem tsItem in splitButton.DropDown.Items)
                {
                    if (this._itemEnabled.ContainsKey(tsItem.Name) && this._itemEnabled[tsItem.Name])
                    {
                        splitButton.Enabled = true;
                        return;
                    }
                }
                splitButton.Enabled = false;
            }
        }

        /// <summary>
        /// Null when no controls have been built yet or when the name is unknown.
        /// </summary>
        internal ToolStripItem GetToolStripItemByName(string name)
        {
            ToolStripItem tsItem = null;
            if (_toolStripItemDic != null)
            {
                _toolStripItemDic.TryGetValue(name, out tsItem);
            }

            if (tsItem == null)
                return null;
            return tsItem;
        }

        /// <summary>
        /// Sets Text and ToolTipText from data.ToString(), and also the label of a hosted
        /// ToolItemSelect; data must be non-null.
        /// </summary>
        public void UpdateItemData(string name, object data)
        {
            ToolStripItem item = GetToolStripItemByName(name);
            if (item == null)
            {
                return;
            }

            if (FilterToolStrip(name))
                return;
            item.Text = data.ToString();
            item.ToolTipText = data.ToString();
            if (item is ToolStripControlHost && ((ToolStripControlHost)item).Control is ToolItemSelect)
            {
                ((ToolItemSelect)((ToolStripControlHost)item).Control).LblText = data.ToString();
            }
        }

        /// <summary>
        /// Hosted select and text controls get the title on their own label or Title property;
        /// plain items get it as Text and tooltip.
        /// </summary>
        public void UpdateItemTitle(string name, string title)
        {
            ToolStripItem item = GetToolStripItemByName(name);
            if(item == null)
            {
                return;
            }

            if (FilterToolStrip(name))
                return;
            if (item is ToolStripControlHost)
            {
                if (((ToolStripControlHost)item).Control is ToolItemSelect)
                {
                    ((ToolItemSelect)((ToolStripControlHost)item).Control).LblText = title;
                }
                if (((ToolStripControlHost)item).Control is ToolItemText)
                {
                    ((ToolItemText)((ToolStripControlHost)item).Control).Title = title;
                }
            }
            else
            {
                item.Text = title;
                item.ToolTipText = title;
            }
        }

        /// <summary>
        /// The icon string is a resource name for ResourceManage.GetImage, and opaque white is made
        /// transparent, the same as for the built items.
        /// </summary>
        public void UpdateItemIcon(string name, string icon)
        {
            if (FilterToolStrip(name))
                return;

            ToolStripItem item = GetToolStripItemByName(name);
            if (item == null) return;


            Image image = ResourceManage.GetImage(icon);
            item.Image = image;
            item.ImageTransparentColor = Color.FromArgb(255, 255, 255, 255);
        }

        /// <summary>
        /// Reads from the bound ItemDataSet input, not from the controls, so ItemDataSet must be
        /// non-null; filtered names give null.
        /// </summary>
        public object GetItemData(string name)
        {
            if (FilterToolStrip(name))
                return null;
            object obj;
            if (this.ItemDataSet.TryGetValue(name, out obj))
            {
                return obj;
            }
            return null;
        }


        public void Clear()
        {
        }

        public void SetMessage(string msg)
        {
            CommonMsgDlg.MsgDlg(msg);
        }

        #endregion

        #region private方法

        /// <summary>
        /// Registers each item in _itemsDic and _itemVisible, then splits the list into runs that
        /// end where Group or Target changes. Each run goes to the strip of its first item's
        /// Target. Example: A(g1,form), B(g1,form), C(g2,form), D(g2,title) gives runs [A,B], [C],
        /// [D].
        /// </summary>
        public void Update(List<CsToolItem> toolItems)
        {
            if (toolItems == null || toolItems.Count == 0)
            {
                return;
            }

            string lastGroup = string.Empty;
            string lastTarget = string.Empty;

            //将前面的项分组放进去
            List<ToolItem> preItems = new List<ToolItem>();
            foreach (var toolItem in toolItems)
            {
                if (toolItem != null)
                {
                    _itemVisible[toolItem.Name] = true;
                    this._itemsDic[toolItem.Name] = toolItem;
                    // A change away from an empty Group does not split a run on its own, because
                    // the check needs the previous group to be non-empty; a Target change still
                    // splits it.
                    if ((!string.IsNullOrEmpty(lastGroup) && toolItem.Group != lastGroup) || (!string.IsNullOrEmpty(lastTarget) && toolItem.Target != lastTarget))
                    {
                        var itemTab = GetOrCreateToolStrip(preItems[0]);
                        AddToolItemToToolScript(preItems, itemTab);
                        preItems.Clear();
                    }
                    preItems.Add(toolItem);
                    lastGroup = toolItem.Group;
                    lastTarget = toolItem.Target;
                }
            }

            //将最后一个分组的所有项放进去
            if (preItems.Count > 0)
            {
                var itemTab = GetOrCreateToolStrip(preItems[0]);
                AddToolItemToToolScript(preItems, itemTab);
            }
        }

        // 去除重复Name的工具项
        private List<ToolItem> RemoveSameToolItem(List<ToolItem> toolItems)
        {
            HashSet<string> hashset = new HashSet<string>();
            List<ToolItem> items = new List<ToolItem>();
            foreach (var toolItem in toolItems)
            {
                if (!hashset.Contains(toolItem.Name))
                {
                    hashset.Add(toolItem.Name);
                    items.Add(toolItem);
                }
            }
            return items;
        }

        //转换一个工具项
        private List<CsToolItem> AdapterToolItems(List<ToolItem> items)
        {
            List<CsToolItem> temp = new List<CsToolItem>(items.Count);
            CsToolItem copyItem = null;
            CsToolItem recode = null;
            CsToolItem state = null;
            CsToolItem comment = null;
            foreach (ToolItem toolItem in items)
            {
                if (FilterToolStrip(toolItem))
                {
                    continue;
                }

                var item = new CsToolItem(toolItem);
                switch (toolItem.Name)
                {
                    case "DataInput_CellCode":
                        item.BackColor = Color.Transparent;
                        copyItem = item;
                        continue;
                    case "file_upload":
                        item.ImageCssClass = "AttachUpLoad";
                        break;
                    case "file_delete":
                        item.ImageCssClass = "AttachDelete";
                        break;
                    case "file_download":
                        item.ImageCssClass = "AttachDownLoad";
                        break;
                    case "CurrentFormState":
                        state = item;
                        continue;
                    case "Comment":
                        comment = item;
                        continue;
                    default:
                        //文本类的设置背景
                        if (toolItem.Style == "text")
                            item.BackColor = Color.Transparent;
                        break;
                }

                if (item != null)
                    temp.Add(item);
            }

            // Because Update groups consecutive items, appending these three at the end places
            // them in the last runs of their target strips.
            if (copyItem != null)
            {
                temp.Add(copyItem);
            }
            if (comment != null)
            {
                temp.Add(comment);
            }
            if (state != null)
            {
                temp.Add(state);
            }



            return temp;
        }

        private bool FilterToolStrip(ToolItem item)
        {
            return FilterToolStrip(item.Name);
        }

        /// <summary>
        /// 过滤掉不在 工具栏显示的属性
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private bool FilterToolStrip(string name)
        {
            switch (name)
            {
                case "DataInput_NextPage":
                case "DataInput_UpPage":
                case "DataInput_PageSetting":
                case "DataInput_PerPage":
                case "DataInput_FirstPage":
                case "DataInput_LastPage":
                case "DataInput_Go":
                case "DataInput_Fml_BatchCheck_Children":
                case "DataInput_Fml_BatchCheck_AllChildren":
                    return true;
            }
            return false;
        }

        //生成或者获取tabStrip
        private ToolStrip GetOrCreateToolStrip(ToolItem toolItem)
        {
            Control parent = _toolBarPanel[toolItem.Target];
            if (toolItem.Target.Equals("data"))
            {
                parent.Visible = true;
            }
            if (_toolStripDic.ContainsKey(toolItem.Target))
            {
                return _toolStripDic[toolItem.Target];
            }
            ToolStrip toolStrip = new ToolStrip() { Name = toolItem.Target };
            AddExtItem2ToolStrip(toolStrip);
            SetStyleToToolStrip(toolStrip);
            _toolBarPanel[toolItem.Target].Controls.Add(toolStrip);
            _toolStripDic.Add(toolItem.Target, toolStrip);
            return toolStrip;
        }

        /// <summary>
        /// 获取菜单项的样式和该菜单项的工具项
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public ToolStripItem SetToolItemStyle(string name, out ToolItem toolItem)
        {
            if (_toolStripItemDic == null || !_toolStripItemDic.ContainsKey(name)
                || !_itemsDic.ContainsKey(name))
            {
                toolItem = null;
                return null;
            }
            ToolStripItem item = _toolStripItemDic[name];
            toolItem = _itemsDic[name];
            return item;
        }

        /// <summary>
        /// 额外添加button等
        /// </summary>
        /// <param name="toolStrip"></param>
        private void AddExtItem2ToolStrip(ToolStrip toolStrip)
        {

            switch (toolStrip.Name)
            {
                case "title":  //表头
                    //添加隐藏按钮
                    ToolStripButton tssHiddenButton = new ToolStripButton();
                    tssHiddenButton.Text = "隐藏单位树";
                    tssHiddenButton.Name = "Hide";
                    tssHiddenButton.Click += new EventHandler(ChangeText);
                    tssHiddenButton.Click += new EventHandler(HideTree);
                    tssHiddenButton.Image = ResourceManage.GetImage("Hide");
                    toolStrip.Items.Insert(0, tssHiddenButton);
                    break;
                case "form": //表单
                    //定位到选中的行政区划
                    ToolStripComboBox cmbItem = new ToolStripComboBox();
                    cmbItem.Name = "GoToRegion";
                    cmbItem.DropDownStyle = ComboBoxStyle.DropDownList;
                    cmbItem.SelectedIndexChanged += new EventHandler(cmbItem_SelectedIndexChanged);
                    // _toolStripItemDic must exist before any form strip is created;
                    // UpdateNormalToolItem creates it just before building.
                    _toolStripItemDic.Add(cmbItem.Name, cmbItem);
                    toolStrip.Items.Add(cmbItem);
                    cmbItem.Alignment = ToolStripItemAlignment.Right;
                    break;
            }
        }

        /// <summary>
        /// 上传右下角
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uploadtoolItem_Click(object sender, EventArgs e)
        {
            using (FileUploadCtrl fileUploadCtrl = new FileUploadCtrl()
            {
                StartPosition = FormStartPosition.CenterScreen,
                retryCount = 2
            })
            {
                fileUploadCtrl.ShowDialog();
            }
        }

        /// <summary>
        /// 定位到选中的行政区划
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbItem_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Forwards the selection change to the subscribers of ToolItemCommonEvent.
            _toolItemCommonEvent(sender, e);
        }

        private void ChangeText(object sender, EventArgs e)
        {
            ToolStripButton tsmButton = sender as ToolStripButton;
            if (tsmButton != null)
            {
                // Toggles between the two labels on each click.
                tsmButton.Text = (tsmButton.Text == "隐藏单位树") ? "显示单位树" : "隐藏单位树";
            }
        }
        /// <summary>
        /// 控制右下角单位树的显隐，传递实体到单位树对应的显示界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HideTree(object sender, EventArgs e)
        {
            // ChangeText is attached before this handler, so the button text has already flipped
            // when subscribers run.
            _hideTreeHandler();
        }
        /// <summary>
        /// 设置表单和表头的背景色
        /// </summary>
        /// <param name="toolStrip"></param>
        private void SetStyleToToolStrip(ToolStrip toolStrip)
        {
            toolStrip.BackgroundImageLayout = ImageLayout.Tile;
            toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            Image image = null;
            switch (toolStrip.Name)
            {
                case "title":
                    image = ResourceManage.GetImage("ClientTheme_ToolBar_UpLoad");
                    break;
                case "form":
                    image = ResourceManage.GetImage("ClientTheme_ToolBar_Sub.jpg");
                    break;
                case "default":
                    image = ResourceManage.GetImage("ClientTheme_ToolBar_Main");
                    break;
            }

            if (image != null)
            {
                toolStrip.BackgroundImage = image;
                if (toolStrip.Parent != null && toolStrip.Parent is Panel)
                {
                    toolStrip.Parent.Height = image.Height;
                }
                toolStrip.Height = image.Height;
            }
        }

        private ToolStripItem GetSplitToolItem()
        {
            ToolStripItem item = new ToolStripSeparator();
            return item;
        }

        /// <summary>
        /// The menu script server creates the item with the shared click handler. The Style then
        /// picks the display style, or swaps in a text, select or tree control. "checkbox" and
        /// "textbox" keep the created item as it is. The image comes from ImageCssClass and is null
        /// when that is empty or the name is filtered.
        /// </summary>
        public ToolStripItem GetChildToolStrip(ToolItem toolItem, bool isMenu)
        {
            ToolStripItem item = _menuScriptServer.CreateMenuItem(toolItem, new EventHandler(OnToolBarItemClick), isMenu);
            item.BackColor = Color.Transparent;
            switch (toolItem.Style)
            {
                case "none":
                    item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    break;
                case "image":  //文本不需要
                    item.DisplayStyle = ToolStripItemDisplayStyle.Image;
                    break;
                case "text":  //文本
                    item = _menuScriptServer.CreateTextItem(toolItem, new EventHandler(OnToolBarItemClick), false);
                    break;
                //扩展类型
                case "grouptext":  //文本
                    item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    break;

                case "group":  //文本
                    item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    break;
                case "select":  //标题选择框
                    item = _menuScriptServer.CreateSelectItem(toolItem, new EventHandler(OnToolBarItemClick));
                    break;
                case "statictree":  //树
                    item = _menuScriptServer.CreateStaticTreeItem(toolItem, new TreeViewEventHandler(OnToolBarItemClick));
                    break;
                case "checkbox":   //复选框
                    break;
                case "textbox"://文本框

                    break;
                default:

                    item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    break;
            }

            //设置图标
            Image image = GetToolItemImage(toolItem.Name, toolItem.ImageCssClass);
            item.Image = image;
            item.ImageTransparentColor = Color.FromArgb(255, 255, 255, 255);

            return item;
        }

        /// <summary>
        /// The split button takes the item's Name, so a click on its main part, routed through
        /// OnToolBarItemClick, reports this item. Text comes from SubGroupTitle, and text is shown
        /// only for the "grouptext" and "defaultGroupStyle" styles.
        /// </summary>
        public ToolStripSplitButton GetMenuStripItemParent(ToolItem toolItem)
        {
            ToolStripSplitButton item
                = new ToolStripSplitButton();
            item.DisplayStyle = (toolItem.Style == "grouptext" || toolItem.Style == "defaultGroupStyle")
                ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image;

            //设置图标
            Image image = GetToolItemImage(toolItem.Name, toolItem.ImageCssClass);
            item.Image = image;
            item.ImageTransparentColor = Color.FromArgb(255, 255, 255, 255);

            item.Name = toolItem.Name;
            item.ToolTipText = toolItem.Title;
            //如果是分组设置分组名称
            item.Text = toolItem.SubGroupTitle;
            item.ButtonClick += new EventHandler(OnToolBarItemClick);
            return item;
        }

        /// <summary>
        /// Used when a "defaultGroupStyle" group has no item marked IsClickByGroup: a text-only
        /// split button with the group title and no click handler of its own.
        /// </summary>
        public ToolStripSplitButton GetMenuStripItemForDefaultGroup(string title)
        {
            ToolStripSplitButton item
                = new ToolStripSplitButton();
            item.DisplayStyle = ToolStripItemDisplayStyle.Text;
            //如果是分组设置分组名称
            item.ToolTipText = item.Text = title;
            return item;
        }


        /// <summary>
        /// The filtered and reordered list from the last rebuild; null before the first one.
        /// </summary>
        public List<CsToolItem> GetAllItem()
        {
            return _items;
        }

        public Dictionary<string, bool> GetItemsVisible()
        {
            return _itemVisible;
        }

        /// <summary>
        /// Splits one run into consecutive SubGroup blocks and hands each block to AddGroupItem.
        /// Example: SubGroups null, null, "x", "x", null give blocks [1,2], [3,4], [5].
        /// </summary>
        private void AddToolItemToToolScript(List<ToolItem> items, ToolStrip strip)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }

            if (strip == null)
                return;

            // A strip that already has items gets a separator before the new run. This includes
            // the title strip, whose Hide button is already present.
            if (strip.Items.Count != 0)
            {
                if (!(items[0].Target == "form" && strip.Items.Count == 2))
                    strip.Items.Add(GetSplitToolItem());
            }

            string curSubGroup = string.Empty;
            List<ToolItem> currTemp = new List<ToolItem>();

            foreach (ToolItem toolItem in items)
            {
                if (toolItem.SubGroup != curSubGroup && currTemp.Count != 0)
                {
                    AddGroupItem(currTemp, strip);
                    currTemp.Clear();
                }

                currTemp.Add(toolItem);
                curSubGroup = toolItem.SubGroup;
            }

            if (currTemp.Count > 0)
            {
                AddGroupItem(currTemp, strip);
            }
        }

        //添加分组模式的菜单项
        private void AddGroupItem(List<ToolItem> items, ToolStrip strip)
        {
            string style = items[0].Style;
            //针对分组的处理
            if (items[0].SubGroup != null)
            {
                // Drops a trailing separator so the split button follows the previous items
                // directly.
                if (strip.Items.Count > 1
                    && strip.Items[strip.Items.Count - 1] is ToolStripSeparator)
                {
                    strip.Items.RemoveAt(strip.Items.Count - 1);
                }
                ToolStripSplitButton button;
                if (style == "defaultGroupStyle")
                {
                    ToolItem defaultItem = items.Find(o => o.IsClickByGroup);
                    if (defaultItem != null)
                    {
                        button = GetMenuStripItemParent(defaultItem);
                    }
                    else
                    {
                        button = GetMenuStripItemForDefaultGroup(items[0].SubGroupTitle);
                    }
                }
                else
                {
                    button = GetMenuStripItemParent(items[0]);
                }


                // maxWidth is the widest measured title plus 5 pixels, and each entry is then
                // sized to maxWidth + 16. Example: titles measuring 40.6 and 62.3 give 45, then
                // 67, so every entry is 83 wide.
                int maxWidth = 0;
                //第一项
                int firstIndex = 0;

                List<ToolStripItem> tempStrips = new List<ToolStripItem>();
                foreach (ToolItem child in items)
                {
                    ToolStripItem childStrip = GetChildToolStrip(child, true);
                    if (childStrip != null)
                    {
                        SizeF size;
                        using (Graphics graphics = CreateGraphics())
                        {
                            size = graphics.MeasureString(child.Title, SystemFonts.DefaultFont);
                        }
                        if ((int)size.Width > maxWidth)
                        {
                            maxWidth = (int)size.Width + 5;
                        }
                        childStrip.Image = GetToolItemImage(child.Name, child.ImageCssClass);
                        childStrip.ImageTransparentColor
                            = Color.FromArgb(255, 255, 255, 255);
                        childStrip.TextAlign = ContentAlignment.MiddleLeft;
                        // This back-link from child to button is what HiddenGroupToolItem and
                        // EnabledGroupToolItem follow.
                        childStrip.Tag = button;
                        tempStrips.Add(childStrip);
                        // firstIndex rises for every child, so only the first child becomes the
                        // DefaultItem and lends its image and text to the button, unless the style
                        // is "defaultGroupStyle".
                        if (firstIndex++ == 0 && style != "defaultGroupStyle")
                        {
                            button.Image = childStrip.Image;
                            button.ImageTransparentColor
                                = Color.FromArgb(255, 255, 255, 255);
                            button.DefaultItem = childStrip;
                            //原始数据(默认为第一个)
                            button.Text = childStrip.Text;
                        }
                        // Dictionary.Add throws on a repeated name within one build.
                        _toolStripItemDic.Add(child.Name, childStrip);
                    }
                }
                button.DropDownItems.AddRange(tempStrips.ToArray());
                foreach (ToolStripItem item in button.DropDown.Items)
                {
                    item.Width = maxWidth + 16;
                }
                strip.Items.Add(button);
            }
            else
            {
                List<ToolStripItem> tempStrips = new List<ToolStripItem>();
                foreach (ToolItem child in items)
                {
                    ToolStripItem childStrip = GetChildToolStrip(child, false);
                    if (childStrip != null)
                    {
                        tempStrips.Add(childStrip);
                        _toolStripItemDic.Add(child.Name, childStrip);
                    }
                }

                strip.Items.AddRange(tempStrips.ToArray());
            }
        }

        /// <summary>
        /// Sets the static ResourceManage path to the configuration XML under the application base
        /// directory and sets the theme name, once per instance.
        /// </summary>
        public void InitResourceManager()
        {
            if (!_isInitResourceManager)
            {
                ResourceManage.xmlPath
                    = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "resourceCfg.xml");
                ResourceManage.ThemeName = "theme1";
                _isInitResourceManager = true;
            }
        }

        /// <summary>
        /// Returns null for an empty class name or a filtered item; otherwise it makes sure the
        /// resource manager is set up before loading.
        /// </summary>
        private Image GetToolItemImage(string name, string cssName)
        {
            if (string.IsNullOrEmpty(cssName))
                return null;

            if (FilterToolStrip(name))
                return null;

            InitResourceManager();

            Image image = ResourceManage.GetImage(cssName);

            return image;
        }
        #endregion

        #region 事件及其处理方法
        #region 触发工具项的点击时间
        /// <summary>
        /// Combo and tree senders raise their own click, unless a binding round is in progress, and
        /// then stop because they are not ToolStripItems. For a ToolStripItem, the clicked name is
        /// recorded for Command and the control itself is passed in OtherInfo.
        /// </summary>
        private void OnToolBarItemClick(object sender, EventArgs e)
        {
            if (sender is ComboBox)
            {
                ComboBox cmb = (ComboBox)sender;
                // A combo that is cleared while being refilled has no selection; that is not
                // reported.
                if (cmb.SelectedIndex == -1)//无任何选择
                {
                    return;
                }
                if (!_isServerSetted)
                {
                    ComboBoxToolItemClick(cmb);
                }
            }
            if (sender is TreeView)
            {
                if (!_isServerSetted)
                {
                    TreeViewToolItemClick((TreeView)sender);
                }
            }
            ToolStripItem clsender = sender as ToolStripItem;
            if (clsender == null)
            {
                return;
            }
            ToolItem item = GetToolItemByName(clsender.Name);



            CsDataInputEventArgs cs = new CsDataInputEventArgs();
            _currentItemCode = clsender.Name;
            cs.OtherInfo = clsender;
            this.OnToolItemClick.Invoke(clsender.Name, ItemCode(item), cs);
        }

        /// <summary>
        /// 树形工具栏项的点击事件处理器
        /// </summary>
        /// <param name="sender"></param>
        private void TreeViewToolItemClick(TreeView sender)
        {
            string keyName = sender.Name;
            ToolItem item = GetToolItemByName(keyName);
            ToolItemTree controlTree = (ToolItemTree)(((ToolStripControlHost)_toolStripItemDic[keyName]).Control);
            ItemDataGet = new Dictionary<string, object>();
            ItemDataGet.Add(keyName, new[] { controlTree.ViewId.ToString(), controlTree.Code, controlTree.Title });
            _currentItemCode = keyName;
            this.OnToolItemClick.Invoke(keyName, ItemCode(item), new CsDataInputEventArgs());
        }

        /// <summary>
        /// Combox 工具栏项的点击事件处理器
        /// </summary>
        /// <param name="sender"></param>
        private void ComboBoxToolItemClick(ComboBox sender)
        {
            string keyName = sender.Name;
            ToolItem item = GetToolItemByName(keyName);
            ItemDataGet = new Dictionary<string, object>();
            ItemDataGet.Add(keyName, sender.Text);
            _currentItemCode = keyName;
            this.OnToolItemClick.Invoke(keyName, ItemCode(item), new CsDataInputEventArgs());

        }

        #endregion

        /// <summary>
        /// The click handlers (ActiveToolItemClick) take the item's code as a number; the tool
        /// item carries it as text (043's upload tool bar keys its items by it), so a code that is
        /// not a number gives 0.
        /// </summary>
        private static int ItemCode(ToolItem item)
        {
            int code;
            int.TryParse(item.Code, out code);
            return code;
        }

        #region 解释事件到WebAction
        /// <summary>
        /// Runs the action of the last clicked item and returns false when there is none, the name
        /// is unknown, or the item cannot be clicked. In those cases the recorded name is left as
        /// it was.
        /// </summary>
        public bool Command()
        {
            if (string.IsNullOrEmpty(_currentItemCode) || !_itemsDic.ContainsKey(_currentItemCode))
            {
                return false;
            }
            ToolItem toolItem = _itemsDic[_currentItemCode];

            //半闭合状态下,结点是不可选中的,所以工具栏项是可见的,但是也不可点击
            if (!toolItem.CanClick)
            {
                return false;
            }

            // The action string is looked up by item name under the "ModelNCsToolBarBase" key.
            string action = ActionServer.NewInstance().ReturnActionStr("ModelNCsToolBarBase", toolItem.Name);

            // CommandName is set before Action so that bound consumers see which item triggered
            // it.
            CommandName = toolItem.Name;

            this.Action(action);

            _currentItemCode = string.Empty;
            return true;
        }

        /// <summary>
        /// Same lookup for an explicit code, with no result value; it neither reads nor clears the
        /// recorded click.
        /// </summary>
        public void Command(string toolBarCode)
        {
            if (!_itemsDic.ContainsKey(toolBarCode))
            {
                return;
            }

            ToolItem toolItem = _itemsDic[toolBarCode];

            //半闭合状态下,结点是不可选中的,所以工具栏项是可见的,但是也不可点击
            if (!toolItem.CanClick)
            {
                return;
            }

            string action = ActionServer.NewInstance()
                .ReturnActionStr("ModelNCsToolBarBase", toolItem.Name);

            CommandName = toolItem.Name;

            this.Action(action);
        }
        #endregion

        private System.ComponentModel.IContainer components;

        #endregion

        #region 公开绑定提供源

        /// <summary>
        /// Bound setter. A non-empty message ends the progress animation and then shows the dialog;
        /// null or empty is ignored.
        /// </summary>
        public string AlertMessage
        {
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    ShowGIFProc.End();
                    SetMessage(value);
                }
            }
        }

        /// <summary>
        /// Reapplies only the stored visibility to every item (enabled is passed as null), which
        /// also refreshes separators and split buttons.
        /// </summary>
        public void UpdateItemAfterButtonClick()
        {
            //处理击中按钮之后的处理
            UpdateItemState(_visibleStates,null,null);
        }

        /// <summary>
        /// 执行DataBing之后才会知道当前类型
        /// </summary>
        /// <param name="isInitItem"></param>
        private void SetOtherToolItemInfo(bool isInitItem)
        {
            //处理通用的内容
            if (_isVisibleStatesSet || isInitItem)
            {
                if (_visibleStates != null && _visibleStates.Count > 0)
                {
                    UpdateItemState(_visibleStates, null, null);
                }
            }
            if (_isEnabledStatesSet || isInitItem)
            {
                if (_enabledStates != null && _enabledStates.Count > 0)
                {
                    UpdateItemState(null, _enabledStates, null);
                }
            }
            if (_itemDataSet != null)
            {
                if (_isItemDataSet || isInitItem)
                {
                    SetItemDataSet();
                }
            }
            if (_isItemTitlesSet || isInitItem)
            {
                SetItemTitles();
            }
            if (_isItemIconsSet || isInitItem)
            {
                if (_itemIcons != null && _itemIcons.Count != 0)
                {
                    SetItemIcons();
                }
            }
        }

        private void GetListHidden()
        {
            if (_items != null)
            {
                ButtonConfig.ModelButtonConfig config = ButtonConfig.ModelButtonConfig.CreateInstance;
                List<CsToolItem> tempItem = _items.ToList();
                if (config.Source != null)
                {
                    foreach (var item in tempItem)
                    {
                        if (config.Source.Find(o => o.Key == item.Name) != null)
                        {
                            _itemListSource.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Off the UI thread the round is skipped entirely. The order matters: normal items first,
        /// because it resets the lookup tables that the multi-dimension pass then adds to; stored
        /// state last; flags cleared at the end.
        /// </summary>
        private void ToolBarProviderSour_OnSetted(object sender, ProviderSourceEvent e)
        {
            if (InvokeRequired)
            {
                return;
            }
            _isServerSetted = true;
            UpdateNormalToolItem();
            UpdateMultiDimToolItem();

            SetOtherToolItemInfo(_isItemsSet);

            //当同时需要处理多个特殊设置的时候,则不起作用
            initAllSetPrivate();

            _isServerSetted = false;
        }

        /// <summary>
        /// Items targeted at "data" are dropped here because that strip belongs to the
        /// multi-dimension items. Nothing is rebuilt unless Items were assigned this round.
        /// </summary>
        private void UpdateNormalToolItem()
        {
            var temp = _bindItems == null ? new List<ToolItem>() : new List<ToolItem>(_bindItems);
            temp = RemoveToolItemOfDataTarget(temp);
            if (_isItemsSet && temp != null)
            {
                Control dataParent = _toolBarPanel["data"];
                dataParent.Visible = false;
                temp = RemoveSameToolItem(temp);
                _items = AdapterToolItems(temp);
                // The strip, item and control tables are all replaced, so a rebuild never sees
                // controls from the previous build.
                _toolStripDic = new Dictionary<string, ToolStrip>(4);
                _itemsDic = new Dictionary<string, ToolItem>(_items.Count);
                _toolStripItemDic = new Dictionary<string, ToolStripItem>();
                Update(_items);
                // New strips are appended to their panel, so a panel holding more than one child
                // keeps only the last one. Example: an old strip followed by a new one leaves only
                // the new one.
                if (_toolBarPanel != null)
                {
                    //多维情况下,去除多维款多余的項
                    foreach (var item in _toolBarPanel)
                    {
                        var controlCollection = item.Value.Controls;
                        if (controlCollection.Count > 1)
                        {
                            for (int i = controlCollection.Count - 2; i >= 0; i--)
                            {
                                controlCollection.RemoveAt(i);
                            }
                        }
                    }
                }
                if (EventToolBarFinishedInit != null)
                {
                    // Subscribers receive the rebuilt items and the click handler used by the
                    // built controls.
                    EventToolBarFinishedInit.Invoke(_items.ToArray(), new EventHandler(OnToolBarItemClick));
                }
            }
        }

        /// <summary>
        /// A null value means no change this round. A non-empty array replaces the previous
        /// multi-dimension items, and an empty array removes them and hides the "data" panel.
        /// </summary>
        private void UpdateMultiDimToolItem()
        {
            if (_multiDimBindItems == null)
            {
                //不绑定任何特殊项
                return;
            }

            if (_multiDimBindItems != null && _multiDimBindItems.Length > 0)
            {
                Control dataParent = _toolBarPanel["data"];
                dataParent.Visible = true;

                // 删除老的MultiDim， 并更新_itemsDic
                foreach (var item in _multiDimNames)
                {
                    if (_toolStripItemDic.ContainsKey(item))
                        _toolStripItemDic.Remove(item);
                    if (_itemsDic.ContainsKey(item))
                        _itemsDic.Remove(item);
                }

                ToolStrip toolStrip;
                if (_toolStripDic.ContainsKey("data"))
                {
                    toolStrip = _toolStripDic["data"];
                    toolStrip.Items.Clear();
                }

                // Built through the same filtering and run grouping as the normal items, and added
                // to the existing lookup tables.
                var temp = AdapterToolItems(new List<ToolItem>(_multiDimBindItems));
                Update(temp);

                _multiDimNames.Clear();
                foreach (var csItem in temp)
                {
                    _multiDimNames.Add(csItem.Name);

                    ToolStripItem item;
                    item = GetToolStripItemByName(csItem.Name);
                    if (item != null)
                    {
                        // Every stored visibility and enabled state is applied to the new controls
                        // right away, since SetOtherToolItemInfo may skip them this round.
                        UpdateItemState(_visibleStates,
                                        _enabledStates, item);
                    }
                }

                // Consumed, so a later round without a new assignment leaves these items alone.
                _multiDimBindItems = null;
            }
            else //没有多维工具项
            {
                Control dataParent = _toolBarPanel["data"];
                dataParent.Visible = false;

                //删除老的MultiDim， 并更新_itemsDic
                foreach (var item in _multiDimNames)
                {
                    if (_toolStripItemDic.ContainsKey(item))
                        _toolStripItemDic.Remove(item);
                    if (_itemsDic.ContainsKey(item))
                        _itemsDic.Remove(item);
                }

                ToolStrip toolStrip;
                if (_toolStripDic.ContainsKey("data"))
                {
                    toolStrip = _toolStripDic["data"];
                    toolStrip.Items.Clear();
                }
            }
        }

        #region 去除工具栏中undertarget=data类的工具项
        /// <summary>
        /// Removes matching items from the given list in place. Walking backwards keeps the
        /// remaining indexes valid, and each item's Target must be non-null.
        /// </summary>
        private List<ToolItem> RemoveToolItemOfDataTarget(List<ToolItem> bindItems)
        {
            if (bindItems == null) { return null; }
            for (int i = bindItems.Count - 1; i >= 0; i--)
            {
                ToolItem item = bindItems[i];
                if (item.Target.Equals("data"))
                {
                    bindItems.RemoveAt(i);
                }
            }

            return bindItems;
        }
        #endregion

        /// <summary>
        /// Only keys with a built tool item are used. "text" items get the value on the hosted
        /// control, the tooltip and the item text. "select" and "statictree" items are refilled as
        /// described below.
        /// </summary>
        private void SetItemDataSet()
        {
            if (_itemDataSet != null && _itemsDic != null)
            {
                foreach (var item in _itemDataSet)
                {
                    string key = item.Key;
                    if (_itemsDic.ContainsKey(key))
                    {
                        if (_itemsDic[key].Style == "text" && _toolStripItemDic.ContainsKey(key) && _toolStripItemDic[key] is ToolStripControlHost)
                        {
                            ((ToolStripControlHost)_toolStripItemDic[key]).Control.Text = item.Value.ToString();
                            ((ToolStripControlHost)_toolStripItemDic[key]).ToolTipText = item.Value.ToString();
                            _toolStripItemDic[key].Text = item.Value.ToString();
                        }
                        if (_itemsDic[key].Style == "select")
                        {
                            var cmb = ((ToolItemSelect)(((ToolStripControlHost)_toolStripItemDic[key]).Control)).Combox;
                            var itemCollectons = cmb.Items;
                            // The combo is emptied before the value's type is checked, so a value
                            // that is not a list of dictionaries leaves it empty.
                            itemCollectons.Clear();
                            var dictSource =
                                item.Value as List<Dictionary<string, object>>;
                            if (dictSource == null)
                            {
                                continue;
                            }
                            foreach (var prop in dictSource)
                            {
                                // Each dictionary goes through the explicit conversion to
                                // ToolItemSelectCombo. When several entries are flagged Selected,
                                // the last one is the selection; during a binding round this
                                // selection is not reported as a click.
                                ToolItemSelectCombo itemSource = (ToolItemSelectCombo)prop;
                                int index = itemCollectons.Add(itemSource);
                                if (itemSource.Selected)
                                {
                                    _toolStripItemDic[key].ToolTipText = itemSource.Title;
                                    cmb.SelectedIndex = index;
                                }

                            }
                        }
                        if (_itemsDic[key].Style == "statictree")
                        {
                            // Expects three strings: a view id (integer text, or Convert.ToInt32
                            // throws), the code of the node to select, and the text to display.
                            string[] staticArr = item.Value as string[];
                            if (staticArr != null && staticArr.Length == 3)
                            {
                                var treeControl =
                                 ((ToolItemTree)(((ToolStripControlHost)_toolStripItemDic[key]).Control));
                                var viewId = Convert.ToInt32(staticArr[0]);
                                treeControl.ViewId = viewId;
                                var xmlEntities = CaltaFen.ROL.Client.EntityTree.StaticTreeClass.GetEntityStr(viewId, true);
                                treeControl.TreeView.Nodes.Clear();
                                EntityDataManager.StaticEntityTree.GenerateTree(treeControl.TreeView, xmlEntities,
                                                                               Definitions.DataLinkEnumStyle.Selected, false, staticArr[1]);
                                if (treeControl.SelectedNode != null)
                                {
                                    treeControl.SelectedNode.BackColor = SystemColors.ActiveCaption;
                                    treeControl.SelectedNode.ForeColor = Color.White;
                                }
                                // With no display text given, the label comes from the part of the
                                // selected node's text after the first '|', e.g. "001|Name" shows
                                // "Name"; otherwise the given text is used.
                                if (treeControl.SelectedNode != null && string.IsNullOrEmpty(staticArr[2]))
                                {
                                    //显示选中的单位,这样就可以在初始化单位树时把选中的单位加载工具栏的treeName上
                                    treeControl.TreeViewText = treeControl.SelectedNode.Text.Split('|')[1];
                                }
                                else
                                {
                                    treeControl.TreeViewText = staticArr[2];
                                }

                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Each value is passed as ToString(); unknown or filtered names are skipped inside
        /// UpdateItemTitle.
        /// </summary>
        private void SetItemTitles()
        {
            if (_itemTitles == null)
            {
                return;
            }
            foreach (var item in _itemTitles)
            {
                UpdateItemTitle(item.Key, item.Value.ToString());
            }
        }

        /// <summary>
        /// Each value is used as a resource name; unknown or filtered names are skipped inside
        /// UpdateItemIcon.
        /// </summary>
        private void SetItemIcons()
        {
            if (_itemIcons == null)
            {
                return;
            }
            foreach (var item in _itemIcons)
            {
                UpdateItemIcon(item.Key, item.Value.ToString());
            }
        }
        #endregion

        #region 依赖承诺

        /// <summary>
        /// The interface's parameterless Update maps to Control.Update, which repaints invalidated
        /// areas; it does not rebuild any items.
        /// </summary>
        void IPFSToolBar.Update()
        {
            base.Update();
        }



        #endregion

        #region 释放资源块
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the container holding ToolBarProviderSour before the base control is
            // disposed.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            PropertyBinding propertyBinding1 = new PropertyBinding();
            PropertyBinding propertyBinding2 = new PropertyBinding();
            PropertyBinding propertyBinding3 = new PropertyBinding();
            PropertyBinding propertyBinding4 = new PropertyBinding();
            PropertyBinding propertyBinding5 = new PropertyBinding();
            PropertyBinding propertyBinding6 = new PropertyBinding();
            PropertyBinding propertyBinding7 = new PropertyBinding();
            PropertyBinding propertyBinding8 = new PropertyBinding();
            PropertyBinding propertyBinding9 = new PropertyBinding();
            PropertyBinding propertyBinding10 = new PropertyBinding();
            this.ToolBarProviderSour = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.SuspendLayout();
            // 
            // ToolBarProviderSour
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "AlertMessage";
            propertyBinding1.Name = "AlertMessage";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "ItemDataSet";
            propertyBinding2.Name = "ItemDataSet";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "ItemDataGet";
            propertyBinding3.Name = "ItemDataGet";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "EnabledStates";
            propertyBinding4.Name = "EnabledStates";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "VisibleStates";
            propertyBinding5.Name = "VisibleStates";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "CommandName";
            propertyBinding6.Name = "CommandName";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "ItemTitles";
            propertyBinding7.Name = "ItemTitles";
            propertyBinding8.Control = this;
            propertyBinding8.Member = "ItemIcons";
            propertyBinding8.Name = "ItemIcons";
            propertyBinding9.Control = this;
            propertyBinding9.Member = "Items";
            propertyBinding9.Name = "Items";
            propertyBinding10.Control = this;
            propertyBinding10.Member = "MultiDimItems";
            propertyBinding10.Name = "MultiDimItems";
            this.ToolBarProviderSour.Bindings.Add(propertyBinding1);
            this.ToolBarProviderSour.Bindings.Add(propertyBinding2);
            this.ToolBarProviderSour.Bindings.Add(propertyBinding3);
            this.ToolBarProviderSour.Bindings.Add(propertyBinding4);
            this.ToolBarProviderSour.Bindings.Add(propertyBinding5);
            this.ToolBarProviderSour.Bindings.Add(propertyBinding6);
            this.ToolBarProviderSour.Bindings.Add(propertyBinding7);
            this.ToolBarProviderSour.Bindings.Add(propertyBinding8);
            this.ToolBarProviderSour.Bindings.Add(propertyBinding9);
            this.ToolBarProviderSour.Bindings.Add(propertyBinding10);
            this.ToolBarProviderSour.CanSetNull = false;
            // 
            // CsPFSToolBarBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CsPFSToolBarBase";
            this.Size = new System.Drawing.Size(232, 129);
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }
}
