/*
 * Shows a two-level tab strip: the upper strip holds form groups and the lower strip holds the
 * forms of the selected group. InitFormSelector and SetToDoTabDisplay first load the display flags
 * from Profile_FormShowFormat. InitGroup then filters FormGroupItem through GroupHidden into
 * GroupItemss and builds the group tabs. Selecting a group runs the BeforeFormChange handlers,
 * flattens that group's forms through FormHidden into FormItemss, and InitItems rebuilds the form
 * tabs. Selecting a form moves Code to OldCode, stores the new id in Code, sends the model's
 * "Select" action and raises AfterFormChange. Flag fields suppress or force this handler work
 * while tabs are cleared and rebuilt, and two dictionaries map ids to tab positions for GoForm,
 * the context menu and the modal form picker dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CaltaFen.Library.UIClient;
using CaltaFen.ROL.UI.DataInput.FormSelector;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Workflow.Report.ToDo;
using com.miletra.expression.common;
using CaltaFen.ROL.BLL;


namespace CaltaFen.ROL.CS.DataInput
{
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;
    using IFormSelector = CaltaFen.ROL.UI.DataInput.Plugin.IFormSelector;
    /// <summary>
    /// The IFormSelector event properties are explicit implementations that return null, so
    /// listeners subscribe through the public PriorityEvent&lt;ActiveCsFormChange&gt; properties
    /// instead.
    /// </summary>
    public class CsFormSelector : UIControl, ICsFormSelector, IFormSelector, IPluginModel, IFormSelectorProvider
    {
        public int GroupCode { get; set; }

        public ICsPluggableFormStudio Studio { get; set; }

        public CsDataInputGlobalBase Globe { get; set; }
        /// <summary>
        /// Gives outside code access to the private lower strip that holds the form tabs.
        /// </summary>
        public TabControlExtend TabFormSelectorEx
        {
            get
            {
                return TabFormSelector;
            }
        }
        /// <summary>
        /// Ids of the to-do group's forms that appear in the current work items, rebuilt by
        /// GetTodoFroms. DrawOnTab paints these tabs red, and AttachMarkOneItem appends the ☆ mark
        /// to them.
        /// </summary>
        private List<int> _todoForms = new List<int>();
        /// <summary>
        /// Per-form flags received from the picker dialog. Under HideNull, forms flagged true are
        /// skipped; under HideNotNull, forms flagged false are skipped; under StartNotNull, forms
        /// flagged false get ★. InitItems and AttachMarkOneItem index this dictionary directly, so
        /// in those states it must hold every listed form id, or a KeyNotFoundException is thrown.
        /// </summary>
        private Dictionary<int, bool> _filterDic = new Dictionary<int, bool>();
        /// <summary>
        ///     当前窗体选择器状态
        /// </summary>
        private FormState _myState = FormState.Cancel;

        /// <summary>
        /// Defaults to showing only the title until profile values are copied in.
        /// </summary>
        private FormShowStyle _showstyle = new FormShowStyle { ShowTitle = true };

        /// <summary>
        /// Style captured when the picker dialog opens; the dialog callbacks compare against it to
        /// decide whether the format must be saved.
        /// </summary>
        private FormShowStyle _initialValue = new FormShowStyle();

        private FormItem[] _formItems;
        private List<FormGroupItem> _groupItems;
        /// <summary>
        /// String form of the last entity key, passed on to the picker dialog.
        /// </summary>
        private string _entityKeys;
        private bool _initItemByHiddens;
        /// <summary>
        /// Buffer for the pages InitItems builds, so they are added to the strip in one AddRange
        /// call.
        /// </summary>
        private List<TabPage> _tabPages = new List<TabPage>();
        /// <summary>
        /// Handlers receive the old form id, the new form id and the tab event args; a handler that
        /// throws cancels the tab change.
        /// </summary>
        private PriorityEvent<ActiveCsFormChange> _beforeFormChange = new PriorityEvent<ActiveCsFormChange>();
        private PriorityEvent<ActiveCsFormChange> _afterFormChagne = new PriorityEvent<ActiveCsFormChange>();

        /// <summary>
        /// Both strips share the group-button handler, so either button opens the same picker
        /// dialog.
        /// </summary>
        public CsFormSelector()
        {
            InitializeComponent();
            TabFormSelector.BeforeSelected += OnBeforeFormSelector;
            TabFormSelector.AfterSelected += OnAfterFormChange;
            TabGroupSelector.BeforeSelected += OnBeforeGroupSelector;
            TabGroupSelector.AfterSelected += OnAfterGroupChange;
            TabFormSelector.GroupButtonClicked += OnGroupButtonClick;
            TabGroupSelector.GroupButtonClicked += OnGroupButtonClick;
            contextMenuStrip1.Opening += contextMenuStrip1_Opening;
        }

        /// <summary>
        /// 鼠标点击右键弹出菜单，列出所有分组和表单
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The menu is built lazily; InitGroup and ChangeItemStatu clear _isInitMenu so the
            // next opening rebuilds it from the current groups.
            if (!_isInitMenu)
            {
                InitContextMenu();
            }
            // The strip starts empty, so the first Opening can arrive already cancelled; once
            // items exist the cancellation is lifted so the menu appears.
            if (contextMenuStrip1.Items.Count > 0 && e.Cancel)
            {
                e.Cancel = false;
            }
            // MousePosition is in screen coordinates, so the menu opens at the cursor.
            contextMenuStrip1.Show(MousePosition.X, MousePosition.Y);
        }

        /// <summary>
        /// Maps a top-level group id to its tab position in TabGroupSelector; it is cleared and
        /// refilled each time the group tabs are rebuilt or filtered.
        /// </summary>
        private readonly Dictionary<int, int> _groupIdToIndex = new Dictionary<int, int>();
        /// <summary>
        /// Maps a visible form id to its tab position in TabFormSelector. Positions count only the
        /// tabs actually added, so hidden forms leave no gaps.
        /// </summary>
        private Dictionary<int, int> _formIdToIndex = new Dictionary<int, int>();
        /// <summary>
        /// While false, InitServerFormEdit skips the "Select" action. SetInitFormDate clears it
        /// before a rebuild, and the first form selection sets it back to true.
        /// </summary>
        private bool _isInitFormData = true;


        private readonly Dictionary<RectangleF, string> _Rcts = new Dictionary<RectangleF, string>();
        /// <summary>
        /// 对Tab的文本进行着色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DrawOnTab(object sender, DrawItemEventArgs e)
        {
            Graphics gp = e.Graphics;

            Font myFont = new Font("宋体", 9);
            SolidBrush sobr = new SolidBrush(Color.Red);
            SolidBrush sblk = new SolidBrush(Color.Black);
            try
            {
                // Walks every form tab and draws its caption over the tab rectangle taken from the
                // underlying control; to-do forms are drawn red and the rest black.
                for (int i = 0; i < TabFormSelector.TabItems.Count; i++)
                {
                    StringFormat sf = new StringFormat();
                    FormItem item = FormItemTabPage.GetFormItemByTabPage(TabFormSelector.TabItems[i]);
                    var tabRect = (RectangleF)TabFormSelector.MyControl.GetTabRect(i);

                    if (_todoForms.Contains(item.FormId))
                    {
                        gp.DrawString(TabFormSelector.TabItems[i].Text, myFont, sobr, tabRect, sf);
                    }
                    else
                    {
                        gp.DrawString(TabFormSelector.TabItems[i].Text, myFont, sblk, tabRect, sf);
                    }
                }
            }
            catch (Exception)
            {
                // Any drawing failure is rethrown as a new Exception that carries only the fixed
                // message.
                throw new Exception("页签绘制出现错误！");
            }
            finally
            {
                // The font and brushes are created on every call, so they are released here even
                // when drawing throws.
                myFont.Dispose();
                sobr.Dispose();
                sblk.Dispose();
            }
        }

        /// <summary>
        /// 设置待办表单在Tab页上面的显示形式
        /// </summary>
        public void SetToDoTabDisplay()
        {
            // Resetting the selected group id to 0 makes InitGroup select the first group tab
            // instead of restoring the previous one.
            NewFormGroupSelectId = 0;
            // The four profile keys must exist and hold bools; a missing key or another value type
            // throws.
            if (Profile_FormShowFormat != null)
            {
                _showstyle.ShowTitle = (bool)Profile_FormShowFormat["Title"];
                _showstyle.ShowCode = (bool)Profile_FormShowFormat["Code"];
                _showstyle.ShowNumber = (bool)Profile_FormShowFormat["SerialNumber"];
                _showstyle.ShowSubTitle = (bool)Profile_FormShowFormat["SubTitle"];
            }
            // Stops the first form selection during this rebuild from sending the "Select" action.
            SetInitFormDate();
            // With this flag set, OnBeforeGroupSelector reloads a group even when its id matches
            // the current one, and OnBeforeFormSelector skips the BeforeFormChange handlers.
            _isGroupChange = true;
            InitGroup();
            _isGroupChange = false;
        }

        /// <summary>
        /// Returns the forms, in their original order, whose id appears in the given work items; a
        /// null work array gives an empty list.
        /// </summary>
        private List<FormItem> GetTodoFormItems(List<FormItem> formItemss, WorkItemData[] curItem)
        {
            List<FormItem> BackFormItems = new List<FormItem>();
            foreach (FormItem item in formItemss)
            {
                if (Judege(item.FormId, curItem))
                {
                    BackFormItems.Add(item);
                }
            }
            return BackFormItems;
        }

        /// <summary>
        /// 点击右上角的“表单设置”，弹出“表单选择器”窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnGroupButtonClick(object sender, EventArgs e)
        {
            // Captures the style before the dialog can change it, so the OK handler can tell
            // whether anything changed.
            _initialValue = _showstyle;
            FormSelector formselect = new FormSelector(_showstyle, 0, 0);
            formselect.SetParentWindow(this);
            formselect.GroupFormItems = FormGroupItem;
            formselect.GroupHidden = GroupHidden;
            formselect.FormHidden = FormHidden;
            // The dialog receives the last task, period and data area, plus the current filter
            // state, so it opens showing the same context.
            formselect.InitFormSelector(_entityKeys, _oldTaskId, _oldPeriod, _oldDataAreaCode, _myState);
            // The four callbacks cover four outcomes: jump to a form, change the caption style,
            // hide forms by flag, or mark forms with a star.
            formselect.GoTheFormEvent += FormSelectGoForm;
            formselect.ChangeStyleEvent += formselect_ChangeStyleEvent;
            formselect.HidenFormEvent += formselect_HidenFormEvent;
            formselect.StarTheFormEvent += formselect_StarTheFormEvent;
            // Opens the dialog modally, so the callbacks run before control returns here.
            OpenModalForm(formselect, "表单选择器", FormBorderStyle.FixedSingle);
        }

        private void formselect_StarTheFormEvent(Dictionary<int, bool> dictionary)
        {
            // StartNotNull keeps every form visible; AttachMarkOneItem then stars the forms whose
            // flag is false.
            _myState = FormState.StartNotNull;
            _filterDic = dictionary;
            // InitGroup can already rebuild the form tabs through the group selection handler, so
            // InitItems here rebuilds them a second time with the new state.
            InitGroup();
            InitItems();//界面渲染
        }

        private void formselect_HidenFormEvent(bool IsNull, Dictionary<int, bool> dictionary,bool cancel)
        {
            // Cancel keeps the previous dictionary, but the Cancel state makes InitItems ignore
            // it, so all forms show again.
            if (cancel)
            {
                _myState = FormState.Cancel;
            }
            else if (IsNull)
            {
                _myState = FormState.HideNull;
                _filterDic = dictionary;
            }
            else
            {
                _myState = FormState.HideNotNull;
                _filterDic = dictionary;
            }
            InitGroup();
            InitItems();
        }

        /// <summary>
        /// 点击表单选择器的“确定”按钮
        /// </summary>
        /// <param name="showStyle"></param>
        private void formselect_ChangeStyleEvent(FormShowStyle showStyle)
        {
            _showstyle = showStyle;
            // Updates the captions of the existing tabs in place; the tabs are not rebuilt.
            ShowFormItem();
            // An existing profile dictionary is updated in place; otherwise a new one is created
            // with the same four keys.
            if (Profile_FormShowFormat != null)
            {
                Profile_FormShowFormat["Code"] = _showstyle.ShowCode;
                Profile_FormShowFormat["SerialNumber"] = _showstyle.ShowNumber;
                Profile_FormShowFormat["Title"] = _showstyle.ShowTitle;
                Profile_FormShowFormat["SubTitle"] = _showstyle.ShowSubTitle;
            }
            else
            {
                Profile_FormShowFormat = new Dictionary<string, object>();
                Profile_FormShowFormat.Add("Code", _showstyle.ShowCode);
                Profile_FormShowFormat.Add("SerialNumber", _showstyle.ShowNumber);
                Profile_FormShowFormat.Add("Title", _showstyle.ShowTitle);
                Profile_FormShowFormat.Add("SubTitle", _showstyle.ShowSubTitle);
            }
            // The format is saved only when a flag changed. For example, if the snapshot showed
            // only titles and the user turned on codes, the styles differ and SaveFormShowFormat
            // is sent.
            if (!CompareShowStyle(_showstyle, _initialValue))
            {
                Action("ModelNFormSelectorBase.SaveFormShowFormat");
            }
        }

        //判断改前和改后的值是否相等
        public bool CompareShowStyle(FormShowStyle source, FormShowStyle target)
        {
            // Returns true only when all four display flags match.
            return (source.ShowCode == target.ShowCode
                    && source.ShowNumber == target.ShowNumber
                    && source.ShowSubTitle == target.ShowSubTitle
                    && source.ShowTitle == target.ShowTitle);
        }

        /// <summary>
        /// 在表单选择器中选中表单后，打开该表单
        /// </summary>
        /// <param name="formgroupid"></param>
        /// <param name="formid"></param>
        /// <param name="showstyle"></param>
        private void FormSelectGoForm(int formgroupid, int formid, FormShowStyle showstyle)
        {
            // Navigates before the style changes, so the tabs it builds get their captions
            // refreshed by ShowFormItem just below.
            GoForm(formgroupid, formid);
            _showstyle = showstyle;
            ShowFormItem();
            if (Profile_FormShowFormat != null)
            {
                Profile_FormShowFormat["Code"] = _showstyle.ShowCode;
                Profile_FormShowFormat["SerialNumber"] = _showstyle.ShowNumber;
                Profile_FormShowFormat["Title"] = _showstyle.ShowTitle;
                Profile_FormShowFormat["SubTitle"] = _showstyle.ShowSubTitle;
            }
            else
            {
                Profile_FormShowFormat = new Dictionary<string, object>();
                Profile_FormShowFormat.Add("Code", _showstyle.ShowCode);
                Profile_FormShowFormat.Add("SerialNumber", _showstyle.ShowNumber);
                Profile_FormShowFormat.Add("Title", _showstyle.ShowTitle);
                Profile_FormShowFormat.Add("SubTitle", _showstyle.ShowSubTitle);
            }
            if (!CompareShowStyle(_showstyle, _initialValue))
            {
                // Same save as in the OK handler, but the action string is built through
                // ActionServer.
                Action(ActionServer.NewInstance().ReturnActionStr("ModelNFormSelectorBase", "SaveFormShowFormat"));
            }
        }

        private void ShowFormItem()
        {
            // Does nothing when no form tabs exist yet.
            if (TabFormSelector.TabItems == null || TabFormSelector.TabItems.Count == 0)
            {
                return;
            }
            foreach (TabPage item in TabFormSelector.TabItems)
            {
                GeneralTextForTabPage(item);
            }
        }

        /// <summary>
        /// 根据表单窗体设置，修改Tab页上的文本
        /// </summary>
        /// <param name="tabItem"></param>
        /// <returns></returns>
        private TabPage GeneralTextForTabPage(TabPage tabItem)
        {
            // Without a style, the tab keeps its current text.
            if (_showstyle == null)
            {
                return tabItem;
            }
            FormItem formItem = FormItemTabPage.GetFormItemByTabPage(tabItem);
            // The base caption is assembled from the form's code, title, serial number and
            // subtitle, according to the four flags.
            var sb = CommonMethod.CreateInstance.GetTabPageTitle(formItem, _showstyle.ShowCode, _showstyle.ShowTitle,
                                                                 _showstyle.ShowNumber, _showstyle.ShowSubTitle);
            // The marker (☆ or ★, or an empty string) is appended after the caption.
            string mark = AttachMarkOneItem(tabItem);
            if (mark.Length != 0)
            {
                sb.Append(mark);
            }
            tabItem.Text = sb.ToString();
            return tabItem;
        }

        [Category("页签和按钮大小"), Browsable(true)]
        public Size TabSize
        {
            get
            {
                return Size;
            }
            set
            {
                Size = value;
                // Each strip gets half the control height; for example, a height of 50 gives two
                // tab rows of 25, which matches the layout set in InitializeComponent.
                TabFormSelector.TabHeight = value.Height / 2;
                TabGroupSelector.TabHeight = value.Height / 2;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _ = DesignMode;
        }

        public void GoForm(int groupId, int codeId)
        {
            // Does nothing when the requested form is already the current one.
            if (codeId == Code)
            {
                return;
            }
            // Clears the entity-key flag so that re-selecting the same form does not send the
            // "Select" action again.
            _isEntityKeyChange = false;
            // Remembered for InitItems: when the group tab changes, the rebuilt form tabs select
            // this form instead of Code.
            _goFormId = codeId;
            // A group id of -1 means "unknown". Any other id is mapped to its top-level ancestor,
            // because only top-level groups have tabs.
            int findingGroupId = groupId == -1 ? groupId : GetTopGroup(groupId);
            // For a different top group, selecting its tab runs OnBeforeGroupSelector, which
            // rebuilds the form tabs and picks _goFormId.
            if (findingGroupId != NewFormGroupSelectId)
            {
                _isGroupChange = true;
                // Example: GoForm(-1, 42). -1 is not a tab key, so FindGroup(42) returns the top
                // group containing form 42 (say 7), and tab 7's index is selected.
                if (!_groupIdToIndex.ContainsKey(findingGroupId))
                {
                    if (findingGroupId == -1)
                    {
                        findingGroupId = FindGroup(codeId);
                    }
                    else
                    {
                        findingGroupId = -1;
                    }
                }
                // If no group tab matches, nothing is selected and the current form stays.
                if (_groupIdToIndex.ContainsKey(findingGroupId))
                {
                    TabGroupSelector.SetSelectedIndex(_groupIdToIndex[findingGroupId]);
                }
                _isGroupChange = false;
            }
            else
            {
                // Same group: the form tab is selected directly; OnBeforeFormSelector then runs
                // the BeforeFormChange handlers because _isGroupChange is false.
                if (codeId != Code)
                {
                    _isGroupChange = false;
                    if (_formIdToIndex.ContainsKey(codeId))
                    {
                        TabFormSelector.SetSelectedIndex(_formIdToIndex[codeId]);
                    }
                }
            }
            // Cleared so a later rebuild does not jump to this form again.
            _goFormId = 0;
        }

        /// <summary>
        /// 当鼠标点击右键菜单列表中最底层节点时，查找父分组
        /// </summary>
        /// <param name="formId">表单Id，用于搜索父级分组的依据</param>
        /// <returns></returns>
        private int FindGroup(int formId)
        {
            // Looks through the visible top-level groups and returns the first whose own forms or
            // nested groups contain the form; returns -1 when no group matches.
            foreach (FormGroupItem formItem in GroupItemss)
            {
                if (formItem.Forms.Length > 0)
                {
                    foreach (FormItem form in formItem.Forms)
                    {
                        if (form.FormId == formId)
                        {
                            return formItem.GroupId;
                        }
                    }
                }
                // Nested groups are searched with CheckFormGroup; a match returns the top-level
                // id, not the id of the nested group.
                if (formItem.Groups.Length > 0)
                {
                    if (CheckFormGroup(formItem.Groups, formId))
                    {
                        return formItem.GroupId;
                    }
                }
            }
            return -1;
        }

        private bool CheckFormGroup(IEnumerable<FormGroupItem> formGroupItems, int formId)
        {
            foreach (FormGroupItem groupItem in formGroupItems)
            {
                if (groupItem.Forms != null && groupItem.Forms.Length > 0)
                {
                    foreach (FormItem formItem in groupItem.Forms)
                    {
                        if (formItem.FormId == formId)
                        {
                            return true;
                        }
                    }
                }
                if (groupItem.Groups != null && groupItem.Groups.Length > 0)
                {
                    return CheckFormGroup(groupItem.Groups, formId);
                }
            }
            return false;
        }

        /// <summary>
        /// 在GroupItemss中查找相应表单所属的顶层分组
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        private int GetTopGroup(int groupId)
        {
            foreach (FormGroupItem group in GroupItemss)
            {
                if (group.GroupId == groupId)
                {
                    return groupId;
                }
                else
                {
                    if (group.Groups != null && group.Groups.Length != 0 && TrxdyersalChildren(group.Groups.ToList(), groupId))
                    {
                        return group.GroupId;
                    }
                }
            }
            return -1;
        }

        private bool TrxdyersalChildren(List<FormGroupItem> groupItems, int groupId)
        {
            foreach (FormGroupItem item in groupItems)
            {
                if (item.GroupId == groupId)
                {
                    return true;
                }
                else
                {
                    if (item.Groups != null && item.Groups.Length != 0)
                    {
                        return TrxdyersalChildren(item.Groups.ToList(), groupId);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 获取显示的分组列表
        /// </summary>
        private void GetGroupItemsByGroupFormItems()
        {
            // A supplied to-do group replaces the first entry of the full group array and is then
            // set to null, so later calls do not apply it again.
            if (ToDoWorksGroup != null)
            {
                if (FormGroupItem != null && FormGroupItem.Length > 0)
                {
                    FormGroupItem[0] = ToDoWorksGroup;
                    ToDoWorksGroup = null;
                }
            }
            // GroupHidden keys are group ids as strings, and an empty dictionary shows every
            // group. A null GroupHidden or an empty group array clears both lists, and InitGroup
            // then returns early.
            if (FormGroupItem != null && FormGroupItem.Length != 0)
            {
                if (GroupHidden != null)
                {
                    if (GroupHidden.Count == 0)
                    {
                        GroupItemss = FormGroupItem.ToList();
                    }
                    else
                    {
                        var formGroupItems = new List<FormGroupItem>(FormGroupItem.Length);
                        foreach (FormGroupItem formGroupItem in FormGroupItem)
                        {
                            if (!GroupHidden.ContainsKey(formGroupItem.GroupId.ToString()))
                            {
                                formGroupItems.Add(formGroupItem);
                            }
                        }
                        GroupItemss = formGroupItems;
                    }
                }
                else
                {
                    GroupItemss = null;
                    FormItemss = null;
                }
            }
            else
            {
                GroupItemss = null;
                FormItemss = null;
            }
        }

        private void GetFormItemsByGroupFormItems(FormGroupItem newFormGroupItem)
        {
            // The selected group is flattened, including its subgroups, and forms whose id string
            // is a key of FormHidden are dropped. A missing FormHidden yields a null list, and
            // InitItems then does nothing.
            if (FormGroupItem != null && FormGroupItem.Length != 0 && FormHidden != null)
            {
                var formItemss = GetAllFormItem(newFormGroupItem);
                // A group with no forms anywhere in its subtree throws.
                if (formItemss == null || formItemss.Count == 0)
                    throw new NullReferenceException("程序有误，表单分组下没有任何表单！");
                if (FormHidden.Count == 0)
                {
                    FormItemss = formItemss;
                }
                else
                {
                    var newFormItemss = new List<FormItem>(formItemss.Count);
                    foreach (FormItem formItem in formItemss)
                    {
                        if (!FormHidden.ContainsKey(formItem.FormId.ToString()))
                        {
                            newFormItemss.Add(formItem);
                        }
                    }
                    FormItemss = newFormItemss;
                }
            }
            else
                FormItemss = null;
        }

        /// <summary>
        /// Depth-first: the group's own forms come first, then each subgroup in order. For example,
        /// A with forms [1,2], subgroup B with [3], and B's subgroup C with [4] gives [1,2,3,4].
        /// Forms must not be null.
        /// </summary>
        private List<FormItem> GetAllFormItem(FormGroupItem groupItem)
        {
            var complexFormItems = new List<FormItem>();

            complexFormItems.AddRange(groupItem.Forms);

            if (groupItem.Groups == null || groupItem.Groups.Length == 0)
                return complexFormItems;
            foreach (FormGroupItem subGroupItem in groupItem.Groups)
            {
                complexFormItems.AddRange(GetAllFormItem(subGroupItem));
            }
            return complexFormItems;
        }

        private List<FormItem> GetFormItemByGroupItem(FormGroupItem groupItem)
        {
            // Returns null when no groups are loaded or no group is given.
            if (FormGroupItem == null || FormGroupItem.Length == 0)
            {
                return null;
            }
            if (groupItem == null)
            {
                return null;
            }
            return GetAllFormItem(groupItem);
        }

        private void SetInitFormDate()
        {
            _isInitFormData = false;
        }

        private void ReSetInitFormData()
        {
            _isInitFormData = true;
        }

        /// <summary>
        /// Reloads the display flags and rebuilds the groups while the entity-key flag is set. That
        /// flag makes InitItems drop any filter and makes OnBeforeFormSelector re-send "Select"
        /// even for the form already shown.
        /// </summary>
        private void ChangeFormSelector(bool isEntityChange)
        {
            if (Profile_FormShowFormat != null)
            {
                _showstyle.ShowTitle = (bool)Profile_FormShowFormat["Title"];
                _showstyle.ShowCode = (bool)Profile_FormShowFormat["Code"];
                _showstyle.ShowNumber = (bool)Profile_FormShowFormat["SerialNumber"];
                _showstyle.ShowSubTitle = (bool)Profile_FormShowFormat["SubTitle"];
            }
            SetInitFormDate();
            _isEntityKeyChange = isEntityChange;
            ChangeGroupItemStatus();
            _isEntityKeyChange = false;
        }

        /// <summary>
        /// 页签分组控件界面渲染处理
        /// </summary>
        public void InitFormSelector(NameValueSet entityKey, int taskId, string period, string dataAreaCode)
        {
            try
            {
                // The previous group, form, task, period and data area are kept so that a change
                // of period alone can return to the same form afterwards.
                var oldFormGroupSelectId = NewFormGroupSelectId;
                var oldCode = ActiveFormId;
                var oldTaskId = _oldTaskId;
                var oldperiod = _oldPeriod;
                var oldDataAreaCode = _oldDataAreaCode;

                // Any change of task, period or data area takes this branch; only a task change
                // raises TaskChanged.
                if (_oldTaskId != taskId || period != _oldPeriod || _oldDataAreaCode != dataAreaCode)
                {
                    if (_oldTaskId != taskId)
                    {
                        // TaskChanged is visible to handlers only while the tabs rebuild; the
                        // finally block resets it.
                        TaskChanged = true;
                    }
                    try
                    {
                        _entityKeys = entityKey.ToString();
                        // Clears the bound EntityKeys property; the key itself is kept in
                        // _entityKeys for the dialog.
                        EntityKeys = "";
                        //窗体选择器显示设置
                        if (Profile_FormShowFormat != null)
                        {
                            _showstyle.ShowTitle = (bool)Profile_FormShowFormat["Title"];
                            _showstyle.ShowCode = (bool)Profile_FormShowFormat["Code"];
                            _showstyle.ShowNumber = (bool)Profile_FormShowFormat["SerialNumber"];
                            _showstyle.ShowSubTitle = (bool)Profile_FormShowFormat["SubTitle"];
                        }
                        SetInitFormDate();
                        _oldTaskId = taskId;
                        _oldPeriod = period;
                        _oldDataAreaCode = dataAreaCode;
                        _isGroupChange = true;
                        //页签控件界面渲染
                        InitGroup();
                        _isGroupChange = false;
                        // Example: task 5 and data area "A" stay the same but the period changes,
                        // so after the rebuild GoForm restores the previous group and form. GoForm
                        // does nothing if that form is already current.
                        if (oldTaskId == taskId && oldDataAreaCode == dataAreaCode && period != oldperiod)
                        {
                            GoForm(oldFormGroupSelectId, oldCode);
                        }
                    }
                    finally
                    {
                        TaskChanged = false;
                    }
                }
                else
                {
                    // With unchanged context, the same rebuild runs without TaskChanged and
                    // without restoring the previous form.
                    _entityKeys = entityKey.ToString();
                    EntityKeys = "";
                    //窗体选择器显示设置
                    if (Profile_FormShowFormat != null)
                    {
                        _showstyle.ShowTitle = (bool)Profile_FormShowFormat["Title"];
                        _showstyle.ShowCode = (bool)Profile_FormShowFormat["Code"];
                        _showstyle.ShowNumber = (bool)Profile_FormShowFormat["SerialNumber"];
                        _showstyle.ShowSubTitle = (bool)Profile_FormShowFormat["SubTitle"];
                    }
                    SetInitFormDate();
                    _oldTaskId = taskId;
                    _oldPeriod = period;
                    _oldDataAreaCode = dataAreaCode;
                    _isGroupChange = true;
                    //页签控件界面渲染
                    InitGroup();
                    _isGroupChange = false;
                } 
            }
            catch (Exception)
            {

            }
        }

        private void InitContextMenu()
        {
            contextMenuStrip1.Items.Clear();
            var cacheItems = new List<ToolStripMenuItem>();
            // Adds one top-level item per non-empty group, tagged with the group id. Its children
            // are the visible forms from the whole subtree, labelled "[code]title" and tagged with
            // the form id.
            foreach (FormGroupItem groupItem in GroupItemss)
            {
                if (groupItem.Forms.Length == 0 && groupItem.Groups.Length == 0)
                {
                    continue;
                }
                var pItem = new ToolStripMenuItem();
                pItem.Text = groupItem.Title;
                pItem.Tag = groupItem.GroupId;
                cacheItems.Add(pItem);
                List<FormItem> formItem = GetVisibleFormsByGroup(groupItem);
                var childItems = new List<ToolStripItem>();
                foreach (FormItem item in formItem)
                {
                    var cItem = new ToolStripMenuItem();
                    cItem.Text = "[" + item.Code + "]" + item.Title;
                    cItem.Tag = item.FormId;
                    cItem.Click += contextMenuStrip1_ItemClick;
                    childItems.Add(cItem);
                }
                pItem.DropDownItems.AddRange(childItems.ToArray());
            }
            contextMenuStrip1.Items.AddRange(cacheItems.ToArray());
            // Marks the menu as current until the next group rebuild clears the flag.
            _isInitMenu = true;
        }


        private List<FormItem> GetVisibleFormsByGroup(FormGroupItem formGroupItem)
        {
            var visibleForms = new List<FormItem>();
            // Returns the flattened forms of the group, minus those listed in FormHidden. It
            // throws when groups or FormHidden are not loaded, or when the group has no forms at
            // all.
            if (FormGroupItem != null && FormGroupItem.Length != 0 && FormHidden != null)
            {
                var formItemss = GetAllFormItem(formGroupItem);
                if (formItemss == null || formItemss.Count == 0)
                    throw new NullReferenceException("程序有误，表单分组下没有任何表单！");
                if (FormHidden.Count == 0)
                {
                    return formItemss;
                }
                else
                {
                    foreach (FormItem formItem in formItemss)
                    {
                        if (!FormHidden.ContainsKey(formItem.FormId.ToString()))
                        {
                            visibleForms.Add(formItem);
                        }
                    }
                    return visibleForms;
                }
            }
            else
            {
                throw new NullReferenceException("程序有误，表单分组表单字典为空！");
            }
        }

        /// <summary>
        /// 鼠标点击右键弹出菜单中的节点，打开相应表单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void contextMenuStrip1_ItemClick(object sender, EventArgs e)
        {
            var menuItem = (ToolStripMenuItem)sender;
            // Form items carry the form id in Tag, and their parent menu item carries the
            // top-level group id, which GetTopGroup returns unchanged.
            int formId = Convert.ToInt32(menuItem.Tag);
            int groupId = Convert.ToInt32(menuItem.OwnerItem.Tag);
            GoForm(groupId, formId);
        }
        /// <summary>
        /// 页签分组渲染
        /// </summary>
        private void InitGroup()
        {
            // Refreshes GroupItemss and invalidates the context menu before the tabs are rebuilt.
            GetGroupItemsByGroupFormItems();
            _isInitMenu = false;
            // With no visible groups, the existing tabs and the id map are left untouched.
            if (GroupItemss == null || GroupItemss.Count == 0)
            {
                return;
            }
            if (TabGroupSelector.TabItems != null)
            {
                // The flag makes OnBeforeGroupSelector ignore selection events raised while the
                // tabs are cleared.
                _isGroupItemClear = true;
                TabGroupSelector.TabItems.Clear();
                _groupIdToIndex.Clear();
                _isGroupItemClear = false;
            }
            int i = 0; TabPage item;
            foreach (FormGroupItem group in GroupItemss)
            {
                // Groups with no direct forms and no subgroups get no tab, and tab indexes count
                // only the groups added.
                if (group.Forms.Length != 0 || group.Groups.Length != 0)
                {
                    item = FormItemTabPage.GetTabPageByFormItem(group);
                    // Remembers the tab whose caption equals the to-do title literal.
                    if (item.Text == "待办事项")
                    {
                        _todoPage = item;
                    }
                    TabGroupSelector.AddTabPage(item);
                    _groupIdToIndex.Add(group.GroupId, i);
                    i++;
                }
            }
            if (TabGroupSelector.TabItems == null)
            {
                return;
            }
            int tabIndex = 0;
            // Restores the previously selected group if it still has a tab; otherwise the first
            // tab is selected.
            if (NewFormGroupSelectId != 0 && _groupIdToIndex.ContainsKey(NewFormGroupSelectId))
            {
                tabIndex = _groupIdToIndex[NewFormGroupSelectId];
            }
            TabGroupSelector.SetSelectedIndex(tabIndex);
            // The handlers are called directly for index 0, so the first group's forms load
            // whether or not setting the index raised selection events.
            if (tabIndex == 0)
            {
                OnBeforeGroupSelector(this,
                     new TabControlCancelEventArgs(TabGroupSelector.TabItems[0], 0, false,
                                                   TabControlAction.Selecting));
                OnAfterGroupChange(this,
                                   new TabControlEventArgs(TabGroupSelector.TabItems[0], 0, TabControlAction.Selected));
            }
        }

        /// <summary>
        /// 更新分组列表
        /// </summary>
        private void ChangeGroupItemStatus()
        {
            // Works like InitGroup but keeps empty groups as tabs, refreshes the to-do id list,
            // and calls only the before-selection handler for the first tab.
            GetGroupItemsByGroupFormItems();
            if (GroupItemss == null || GroupItemss.Count == 0)
            {
                return;
            }
            _isGroupItemClear = true;
            TabGroupSelector.TabItems.Clear();
            _isGroupItemClear = false;
            _groupIdToIndex.Clear();
            int i = 0;
            // Cleared first, so the list stays empty when no group carries the to-do title.
            _todoForms.Clear();
            foreach (FormGroupItem group in GroupItemss)
            {
                if (group.Title == "待办事项")
                {
                    _formItems = group.Forms;
                    _todoForms = GetTodoFroms(_formItems);
                }
                TabGroupSelector.TabItems.Add(FormItemTabPage.GetTabPageByFormItem(group));
                _groupIdToIndex.Add(group.GroupId, i);
                i++;
            }
            if (TabGroupSelector.TabItems.Count == 0)
            {
                return;
            }
            // Forces OnBeforeGroupSelector to reload the group even if its id is unchanged.
            _isGroupChange = true;
            // A previously selected group at a position other than 0 is reselected through the
            // control; position 0 or a missing group runs the handler directly.
            if (_groupIdToIndex.ContainsKey(NewFormGroupSelectId) && _groupIdToIndex[NewFormGroupSelectId] != 0)
            {
                TabGroupSelector.SetSelectedIndex(_groupIdToIndex[NewFormGroupSelectId]);
            }
            else
            {
                OnBeforeGroupSelector(this,
                                      new TabControlCancelEventArgs(TabGroupSelector.TabItems[0], 0, false,
                                                                    TabControlAction.Selecting));
            }
            _isGroupChange = false;
        }
        private bool _isGroupItemClear;
        private bool _isFormItemClear;
        private bool _isEntityKeyChange;
        private bool _isGroupChange;
        private int _goFormId;
        private int _oldTaskId;
        private string _oldPeriod;
        private string _oldDataAreaCode;
        private bool _isInitMenu;
        /// <summary>
        /// True only while InitFormSelector rebuilds after a task change.
        /// </summary>
        public bool TaskChanged = false;

        /// <summary>
        /// 获取待办数据所有的表单
        /// </summary>
        /// <param name="formItems">表单项</param>
        /// <returns></returns>
        private List<int> GetTodoFroms(FormItem[] formItems)
        {
            // Work items come from the studio services' current work; with no current work, Judege
            // receives null and the result is empty.
            List<int> todoForms = new List<int>();
            WorkItemData[] curItem = null;
            if (((IPFSServices)Studio.Services).CurrentWork != null)
            {
                curItem = ((IPFSServices)Studio.Services).CurrentWork.Works;
            }

            foreach (FormItem item in formItems)
            {
                if (Judege(item.FormId, curItem))
                {
                    todoForms.Add(item.FormId);
                }
            }
            return todoForms;
        }

        /// <summary>
        /// Linear search for a work item with the form id; a null array returns false.
        /// </summary>
        private bool Judege(int p, WorkItemData[] curItem)
        {
            if (curItem == null)
            {
                return false;
            }
            for (int i = 0; i < curItem.Length; i++)
            {
                if (curItem[i].FormId == p)
                {
                    return true;
                }
            }
            return false;
        }

        #region 分组Tab控件加载相关的事件

        /// <summary>
        /// Set by InitGroup to the tab whose caption equals the to-do title literal.
        /// </summary>
        private TabPage _todoPage { get; set; }

        /// <summary>
        /// 用户点击Tab分组TabControl中的一个TabPage页签
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBeforeGroupSelector(object sender, TabControlCancelEventArgs e)
        {
            // Ignores events raised while the tabs are being cleared.
            if (e.TabPage == null || _isGroupItemClear)
            {
                return;
            }
            FormGroupItem formGroup = FormItemTabPage.GetGroupItemByTabPage(e.TabPage);
            // Entering the to-do group recomputes which of its forms have work items, before their
            // tabs are built.
            if (formGroup.Title == "待办事项")
            {
                _todoForms.Clear();
                _formItems = formGroup.Forms;
                _todoForms = GetTodoFroms(_formItems);
            }
            // Reacts only when the group really changes or a rebuild forces it.
            if (formGroup.GroupId != NewFormGroupSelectId || _isGroupChange)
            {
                _isGroupChange = true;
                if (BeforeFormChange != null)
                {
                    try
                    {
                        // The handlers get the current form id, 0 as the target form (not known
                        // yet for a group change), and the event args.
                        BeforeFormChange.Invoke(new object[] { Code, 0, e });
                    }
                    catch (Exception exception)
                    {
                        // A failing handler cancels the tab change, and the exception is then
                        // rethrown to the caller.
                        e.Cancel = true;
                        throw exception;
                    }
                }
                if (!e.Cancel)
                {
                    // Updates the three group ids and loads FormItemss for the new group.
                    InitServerFormItems(formGroup);
                    if (NewFormGroupSelectId != CurFormGroupSelectId)
                    {
                        OldFormGroupSelectId = CurFormGroupSelectId;
                        CurFormGroupSelectId = NewFormGroupSelectId;
                        //这里需要取消
                        e.Cancel = true;
                    }
                    else
                    {
                        // Builds the form tabs for the new group; the group flag set above keeps
                        // the form handlers from running BeforeFormChange again.
                        InitItems();                        
                    }
                }
                // Reset here, so callers that set the flag before selecting must not rely on it
                // afterwards.
                _isGroupChange = false;
            }
        }

        //选择分组后需要后台处理相关的两个字段
        private void InitServerFormItems(FormGroupItem newFormGroupItem)
        {
            // Shifts the previous selection into OldFormGroupSelectId; Cur and New then both hold
            // the new group id.
            OldFormGroupSelectId = NewFormGroupSelectId;
            NewFormGroupSelectId = newFormGroupItem.GroupId;
            CurFormGroupSelectId = NewFormGroupSelectId;
            GetFormItemsByGroupFormItems(newFormGroupItem);
        }

        /// <summary>
        /// 选择了分组控件Tab中的一个页签后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnAfterGroupChange(object sender, TabControlEventArgs e)
        {
            if (e.TabPage != null)
            {
                _ = _isGroupItemClear;
            }
        }

        /// <summary>
        /// 用户点击表单TabControl中一个TabPage页签触发该事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBeforeFormSelector(object sender, TabControlCancelEventArgs e)
        {
            if (e.TabPage == null || _isFormItemClear)
            {
                return;
            }
            FormItem formItem = FormItemTabPage.GetFormItemByTabPage(e.TabPage);
            // A real form change runs the handlers; clicking the current form runs them only after
            // an entity-key change.
            if (formItem.FormId != Code)
            {
                // During a group rebuild, the form switch is allowed without consulting the
                // BeforeFormChange handlers.
                if (_isGroupChange)
                {
                    e.Cancel = false;
                }
                else
                {
                    try
                    {
                        if (BeforeFormChange != null)
                        {
                            // The handlers get the current form id, the requested form id and the
                            // event args, and can cancel the change through e.Cancel.
                            BeforeFormChange.Invoke(new object[] { Code, formItem.FormId, e });
                        }
                    }
                    catch (Exception exception)
                    {
                        e.Cancel = true;
                        throw exception;
                    }
                }
                if (!e.Cancel)
                {
                    // Moves Code to OldCode, stores the new id in Code, and may send "Select".
                    InitServerFormEdit(formItem.FormId);
                    if (_curCode != Code)
                    {
                        OldCode = _curCode;
                        _curCode = Code;
                        e.Cancel = true;
                    }
                }
            }
            else
            {
                // The same form with a changed entity key still goes through InitServerFormEdit so
                // the model reloads it.
                if (_isEntityKeyChange)
                {
                    InitServerFormEdit(formItem.FormId);
                }
            }
            // Every selection ends with the flag set, so later user selections do send "Select".
            ReSetInitFormData();
        }


        //选择表单后需要后台处理的工作
        private void InitServerFormEdit(int newFormId)
        {
            OldCode = Code;
            Code = newFormId;
            _curCode = Code;
            // "Select" is skipped during an initial load (flag false) and while InitItemByHiddens
            // drives a rebuild.
            if (_isInitFormData && !InitItemByHiddens)
            {
                Action(ActionServer.NewInstance().ReturnActionStr("ModelNFormSelectorBase", "Select"));
            }
            ReSetInitFormData();
        }

        private void OnAfterFormChange(object sender, TabControlEventArgs e)
        {
            if (e.TabPage == null || _isFormItemClear)
            {
                return;
            }
            // Handlers get the previous and current form ids; they are not raised during a rebuild
            // driven by InitItemByHiddens.
            if (AfterFormChange != null && !InitItemByHiddens)
            {
                AfterFormChange.Invoke(new object[] { OldCode, Code, e });
            }
        }

        #endregion

        #region 表单控件Tab渲染相关的事件

        /// <summary>
        /// 表单页签渲染
        /// </summary>
        private void InitItems()
        {
            // With no forms, the existing tabs stay as they are.
            if (FormItemss == null || FormItemss.Count == 0)
            {
                return;
            }
            // Both clear flags stop the selection handlers from reacting to events raised while
            // the tabs are removed.
            _isGroupItemClear = true;
            _isFormItemClear = true;
            TabFormSelector.TabItems.Clear();
            _formIdToIndex.Clear();
            _isGroupItemClear = false;
            _isFormItemClear = false;
            // An entity-key change drops any dialog filter, so all forms show.
            if (_isEntityKeyChange)
            {
                _myState = FormState.Cancel;
            }
            int index = 0;
            _tabPages.Clear();
            foreach (FormItem formItem in FormItemss)
            {
                // Example: flags {10:true, 11:false} under HideNull. Form 10 is skipped and form
                // 11 is added at index 0. Under HideNotNull the result is the opposite.
                bool hiddenAsNull = _myState == FormState.HideNull && _filterDic[formItem.FormId];
                if (hiddenAsNull)
                {
                    continue;
                }
                bool hiddenAsNotNull = _myState == FormState.HideNotNull && !_filterDic[formItem.FormId];
                if (hiddenAsNotNull)
                {
                    continue;
                }
                _formIdToIndex.Add(formItem.FormId, index);
                index++;
                AddTabPage2TabControl(formItem);
            }
            TabFormSelector.TabItems.AddRange(_tabPages.ToArray());
            // While a filter is active, a group tab stays only if one of its direct forms is
            // flagged false. Tabs still not visible are removed, and the index steps back so the
            // next tab is not skipped.
            if (_myState != FormState.Cancel && _filterDic.Count > 0)
            {
                for (int groupIndex = 0; groupIndex < TabGroupSelector.TabItems.Count; groupIndex++)
                {
                    FormGroupItem groupItem = FormItemTabPage.GetGroupItemByTabPage(TabGroupSelector.TabItems[groupIndex]);
                    foreach (FormItem form in groupItem.Forms)
                    {
                        if (_filterDic.ContainsKey(form.FormId) && !_filterDic[form.FormId])
                        {
                            TabGroupSelector.TabItems[groupIndex].Visible = true;
                            break;
                        }
                    }
                    if (!TabGroupSelector.TabItems[groupIndex].Visible)
                    {
                        TabGroupSelector.TabItems.RemoveAt(groupIndex);
                        groupIndex--;
                    }
                }
                // Positions shift after removals, so the group map is rebuilt from the remaining
                // tabs.
                _groupIdToIndex.Clear();
                for (int groupIndex = 0; groupIndex < TabGroupSelector.TabItems.Count; groupIndex++)
                {
                    _groupIdToIndex.Add(FormItemTabPage.GetGroupItemByTabPage(TabGroupSelector.TabItems[groupIndex]).GroupId, groupIndex);
                }
            }
            if (TabFormSelector.TabItems.Count == 0)
            {
                return;
            }
            int selectIndex = 0;
            // Keeps the current form selected if it is still listed. Otherwise Code moves to the
            // first listed form and "Select" is sent; for example, Code 42 with map {11:0, 12:1}
            // becomes 11.
            if (Code != 0 && _formIdToIndex.ContainsKey(Code))
            {
                selectIndex = _formIdToIndex[Code];
            }
            else if (!_formIdToIndex.ContainsKey(Code))
            {
                OldCode = Code;
                Code = _formIdToIndex.Keys.ElementAt(0);
                _curCode = Code;
                Action(ActionServer.NewInstance().ReturnActionStr("ModelNFormSelectorBase", "Select"));
            }
            // A target form set by GoForm takes precedence over Code.
            if (_goFormId != 0 && _formIdToIndex.ContainsKey(_goFormId))
            {
                selectIndex = _formIdToIndex[_goFormId];
            }
            _goFormId = 0;
            TabFormSelector.SetSelectedIndex(selectIndex);
            // As in InitGroup, index 0 runs the handlers directly, so the first form is processed.
            if (selectIndex == 0)
            {
                OnBeforeFormSelector(this,
                     new TabControlCancelEventArgs(TabFormSelector.TabItems[0], 0, false,
                                                   TabControlAction.Selecting));
                OnAfterFormChange(this,
                                  new TabControlEventArgs(TabFormSelector.TabItems[0], 0, TabControlAction.Selecting));
            }
        }

        private void AddTabPage2TabControl(FormItem formItem)
        {
            // Each page gets its styled caption and marker before it is buffered.
            _tabPages.Add(GeneralTextForTabPage(FormItemTabPage.GetTabPageByFormItem(formItem)));
        }

        /// <summary>
        /// 获取页签文本后附加的标记
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private string AttachMarkOneItem(TabPage item)
        {
            string mark = string.Empty;
            FormItem formItem = FormItemTabPage.GetFormItemByTabPage(item);
            // Under StartNotNull, a form flagged false gets ★; a to-do form gets ☆ instead,
            // because that check runs second and overwrites the mark.
            if (_myState == FormState.StartNotNull && !_filterDic[formItem.FormId])
            {
                mark = "★";
            }
            if (_todoForms.Contains(formItem.FormId))
            {
                mark = "☆";
            }
            return mark;
        }

        private void ChangeItemStatu(FormGroupItem groupItem)
        {
            // Reloads FormItemss for the group and invalidates the context menu.
            GetFormItemsByGroupFormItems(groupItem);
            _isInitMenu = false;
            if (FormItemss == null || FormItemss.Count == 0)
            {
                return;
            }
            _isFormItemClear = true;
            TabFormSelector.TabItems.Clear();
            _formIdToIndex.Clear();
            _isFormItemClear = false;
            if (TabFormSelector.TabItems.Count == 0)
            {
                return;
            }
            if (_formIdToIndex.ContainsKey(Code) && _formIdToIndex[Code] != 0)
            {
                TabFormSelector.SetSelectedIndex(_formIdToIndex[Code]);
            }
            else
            {
                OnBeforeFormSelector(this,
                     new TabControlCancelEventArgs(TabFormSelector.TabItems[0], 0, false,
                                                   TabControlAction.Selecting));
                OnAfterFormChange(this,
                                  new TabControlEventArgs(TabFormSelector.TabItems[0], 0, TabControlAction.Selected));
            }
        }

        /// <summary>
        /// Visible forms of the selected group, after FormHidden filtering.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<FormItem> FormItemss { get; set; }

        /// <summary>
        /// Visible top-level groups, after GroupHidden filtering and the to-do substitution.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<FormGroupItem> GroupItemss { get; set; }

        public FormGroupItem[] FormGroupItem { get; set; }

        /// <summary>
        /// Group selected before the most recent change; the binding exposes it to the model.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] public int OldFormGroupSelectId { get; private set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] public int CurFormGroupSelectId { get; private set; }
        int _curCode;
        /// <summary>
        /// Currently selected group id. 0 makes InitGroup and SetToDoTabDisplay start at the first
        /// group tab.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] public int NewFormGroupSelectId { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] public int DefaultShowFormId { get; private set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] public int DefaultShowGroupId { get; private set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ActiveFormId
        {
            get
            {
                return Code;
            }
            set
            {
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FormType ActiveFormType
        {
            get
            {
                return ActiveFormDefine.FormType;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] public FormDefine ActiveFormDefine { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] public FormShowFilter ExternalFormFilter { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PriorityEvent<ActiveCsFormChange> BeforeFormChange
        {
            get
            {
                return _beforeFormChange;
            }
        }

        public PriorityEvent<ActiveCsFormChange> AfterFormChange
        {
            get
            {
                return _afterFormChagne;
            }
        }

        public void RefreshGroupAndForm()
        {
        }

        /// <summary>
        /// Current form id, bound to the model. InitItems treats 0 as "no form" and picks the first
        /// listed form.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Code { get; set; }

        /// <summary>
        /// Form id that was current before the last change; only this class sets it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int OldCode
        {
            get; private set;
        }

        /// <summary>
        /// Display flags under the keys Title, Code, SerialNumber and SubTitle, each holding a
        /// bool. The OK and go-to handlers write them back.
        /// </summary>
        public Dictionary<string, object> Profile_FormShowFormat { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string EntityKeys { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dictionary<string, object> TitlePrefix { private get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dictionary<string, object> TitleSuffix { private get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dictionary<string, object> FontColor { private get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dictionary<string, object> BackgroundColor { private get; set; }


        public bool GetActiveConditionValue(FormDefine formDefine)
        {
            return false;
        }
        public void UpdateFormTitlePrefix(int formId, string titlePrefix)
        {
        }

        public void UpdateFormTitleSuffix(int formId, string titleSuffix)
        {
        }

        public void UpdateFormFontColor(int formId, string fontColor)
        {

        }

        public void UpdateIsEmptyFormList(Dictionary<string, bool> dictionary)
        {
        }

        public void UpdateFormBackgroundColor(int formId, string backgroundColor)
        {

        }

        public bool IsFormReadOnly(int formId)
        {
            return false;
        }

        public void IntiGroupHidden()
        {
        }

        public void InitFormHidden()
        {
        }

        PriorityEvent<ActiveFormChange> IFormSelector.AfterFormChange
        {
            get
            {
                return null;
            }
        }
        PriorityEvent<ActiveFormChange> IFormSelector.BeforeFormChange
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Keys are form ids as strings. A null dictionary stops form tabs from loading, and the
        /// context menu throws.
        /// </summary>
        public Dictionary<string, object> FormHidden { get; set; }

        /// <summary>
        /// Keys are group ids as strings; null leaves no visible groups.
        /// </summary>
        public Dictionary<string, object> GroupHidden { get; set; }

        public FormGroupItem[] FormGroups
        {
            set
            {

            }
        }

        /// <summary>
        /// Consumed by the next group refresh, which puts it in place of the first group and then
        /// sets this property to null.
        /// </summary>
        public FormGroupItem ToDoWorksGroup { get; set; }

        public Dictionary<string, bool> IsEmptyForm
        {
            get { return null; }
            set { }
        }

        public bool GroupTabsShow { get; set; }

        public bool GroupTabsHide { get; set; }

        public bool FormTabsShow { get; set; }

        public bool FormTabsHide { get; set; }

        public List<BLL.MultiDimInput.MultiDimItem> MultiDimSet { get; set; }

        public bool IsCurFormReadOnly { get; set; }

        /// <summary>
        /// Setting true runs ChangeGroupItemStatus with the flag on, which suppresses "Select" and
        /// AfterFormChange, then resets the flag; reading it afterwards returns false.
        /// </summary>
        public bool InitItemByHiddens
        {
            get
            {
                return _initItemByHiddens;
            }
            set
            {
                if (value)
                {
                    _initItemByHiddens = value;
                    ChangeGroupItemStatus();
                }
                _initItemByHiddens = false;
            }
        }

        public string FormsHTML
        {
            set { }
        }

        public string GroupsHTML
        {
            set { }
        }
        #endregion

        /// <summary>
        /// Filter mode chosen in the picker dialog; InitItems and AttachMarkOneItem branch on it
        /// together with _filterDic.
        /// </summary>
        public enum FormState
        {
            HideNull = 0,
            HideNotNull = 1,
            StartNotNull = 2,
            Cancel = 3,
        }

        #region 组件设计器生成的代码

        private IContainer components;
        private TabControlExtend TabFormSelector;
        private ProviderSource CsFormSelectorProviderSour;
        private TabControlExtend TabGroupSelector;
        private ContextMenuStrip contextMenuStrip1;

        /// <summary>
        /// Releases the provider source and the context menu, both of which were registered in the
        /// components container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Binds the listed properties to the model named ModelNFormSelectorBase through the
        /// provider source. FormHidden and GroupHidden are bound under the names FormHiddens and
        /// GroupHiddens. The form strip sits at y 24 below the group strip, and each strip is 25
        /// high.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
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
            PropertyBinding propertyBinding11 = new PropertyBinding();
            PropertyBinding propertyBinding12 = new PropertyBinding();
            PropertyBinding propertyBinding13 = new PropertyBinding();
            PropertyBinding propertyBinding14 = new PropertyBinding();
            PropertyBinding propertyBinding15 = new PropertyBinding();
            PropertyBinding propertyBinding16 = new PropertyBinding();
            PropertyBinding propertyBinding17 = new PropertyBinding();
            ModelDefine modelDefine1 = new ModelDefine();
            CsFormSelectorProviderSour = new ProviderSource(components);
            TabFormSelector = new TabControlExtend();
            contextMenuStrip1 = new ContextMenuStrip(components);
            TabGroupSelector = new TabControlExtend();
            SuspendLayout();
            // 
            // CsFormSelectorProviderSour
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "Code";
            propertyBinding1.Name = "Code";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "OldCode";
            propertyBinding2.Name = "OldCode";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "EntityKeys";
            propertyBinding3.Name = "EntityKeys";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "TitlePrefix";
            propertyBinding4.Name = "TitlePrefix";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "TitleSuffix";
            propertyBinding5.Name = "TitleSuffix";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "FontColor";
            propertyBinding6.Name = "FontColor";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "BackgroundColor";
            propertyBinding7.Name = "BackgroundColor";
            propertyBinding8.Control = this;
            propertyBinding8.Member = "OldFormGroupSelectId";
            propertyBinding8.Name = "OldFormGroupSelectId";
            propertyBinding9.Control = this;
            propertyBinding9.Member = "NewFormGroupSelectId";
            propertyBinding9.Name = "NewFormGroupSelectId";
            propertyBinding10.Control = this;
            propertyBinding10.Member = "ActiveFormDefine";
            propertyBinding10.Name = "ActiveFormDefine";
            propertyBinding11.Control = this;
            propertyBinding11.Member = "FormHidden";
            propertyBinding11.Name = "FormHiddens";
            propertyBinding12.Control = this;
            propertyBinding12.Member = "GroupHidden";
            propertyBinding12.Name = "GroupHiddens";
            propertyBinding13.Control = this;
            propertyBinding13.Member = "FormGroupItem";
            propertyBinding13.Name = "FormGroupItem";
            propertyBinding14.Control = this;
            propertyBinding14.Member = "InitItemByHiddens";
            propertyBinding14.Name = "InitItemByHiddens";
            propertyBinding15.Control = this;
            propertyBinding15.Member = "Profile_FormShowFormat";
            propertyBinding15.Name = "Profile_FormShowFormat";
            propertyBinding16.Control = this;
            propertyBinding16.Member = "ToDoWorksGroup";
            propertyBinding16.Name = "ToDoWorksGroup";
            propertyBinding17.Control = this;
            propertyBinding17.Member = "MultiDimSet";
            propertyBinding17.Name = "MultiDimSet";
            CsFormSelectorProviderSour.Bindings.Add(propertyBinding1);
            CsFormSelectorProviderSour.Bindings.Add(propertyBinding2);
            CsFormSelectorProviderSour.Bindings.Add(propertyBinding3);
            CsFormSelectorProviderSour.Bindings.Add(propertyBinding4);
            CsFormSelectorProviderSour.Bindings.Add(propertyBinding5);
            CsFormSelectorProviderSour.Bindings.Add(propertyBinding6);
            CsFormSelectorProviderSour.Bindings.Add(propertyBinding7);
            CsFormSelectorProviderSour.Bindings.Add(propertyBinding8);
            CsFormSelectorProviderSour.Bindings.Add(propertyBinding9);
            CsFormSelectorProviderSour.Bindings.Add(propertyBinding10);
            CsFormSelectorProviderSour.Bindings.Add(propertyBinding11);
            CsFormSelectorProviderSour.Bindings.Add(propertyBinding12);
            CsFormSelectorProviderSour.Bindings.Add(propertyBinding13);
            CsFormSelectorProviderSour.Bindings.Add(propertyBinding14);
            CsFormSelectorProviderSour.Bindings.Add(propertyBinding15);
            CsFormSelectorProviderSour.Bindings.Add(propertyBinding16);
            CsFormSelectorProviderSour.Bindings.Add(propertyBinding17);
            CsFormSelectorProviderSour.CanSetNull = false;
            // 
            // TabFormSelector
            // 
            TabFormSelector.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            TabFormSelector.ButtonGroupFlatStyle = FlatStyle.Standard;
            TabFormSelector.ContentPanelVisible = true;
            TabFormSelector.ContextMenuStrip = contextMenuStrip1;
            TabFormSelector.ImageFirstButton = null;
            TabFormSelector.ImageLastButton = null;
            TabFormSelector.ImageMiddleButton = null;
            TabFormSelector.Location = new Point(0, 24);
            TabFormSelector.Name = "TabFormSelector";
            TabFormSelector.PanelGroupButtonVisible = true;
            TabFormSelector.Size = new Size(742, 26);
            TabFormSelector.TabHeight = 25;
            TabFormSelector.TabIndex = 1;
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new Size(61, 4);
            // 
            // TabGroupSelector
            // 
            TabGroupSelector.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            TabGroupSelector.ButtonGroupFlatStyle = FlatStyle.Standard;
            TabGroupSelector.ContentPanelVisible = true;
            TabGroupSelector.ImageFirstButton = null;
            TabGroupSelector.ImageLastButton = null;
            TabGroupSelector.ImageMiddleButton = null;
            TabGroupSelector.Location = new Point(0, 0);
            TabGroupSelector.Name = "TabGroupSelector";
            TabGroupSelector.PanelGroupButtonVisible = true;
            TabGroupSelector.Size = new Size(742, 26);
            TabGroupSelector.TabHeight = 25;
            TabGroupSelector.TabIndex = 0;
            // 
            // CsFormSelector
            // 
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(TabFormSelector);
            Controls.Add(TabGroupSelector);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTFormSelectorBase";
            modelDefine1.Name = "ModelNFormSelectorBase";
            modelDefine1.Provider = CsFormSelectorProviderSour;
            modelDefine1.ProviderType = "UI.CS.DataInput.FormSelector.Provider";
            modelDefine1.References = null;
            modelDefine1.State = default(ModelStateCode);
            Models.Add(modelDefine1);
            Name = "CsFormSelector";
            Size = new Size(742, 50);
            ResumeLayout(false);
        }

        #endregion
    }
}
