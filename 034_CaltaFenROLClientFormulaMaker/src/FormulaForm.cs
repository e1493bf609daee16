using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AxJQGridViewControl;
using CaltaFen.CommonControl;
using CaltaFen.Library.UIClient.TreeControlEx;
using CaltaFen.ROL.BM.BusinessInterface;
using CaltaFen.ROL.Client.FormulaMaker.Comm;
using CaltaFen.ROL.Client.FormulaMaker.CommonClass;
using CaltaFen.ROL.Definitions;
using JQGridViewControl;

namespace CaltaFen.ROL.Client.FormulaMaker
{
    using BusinessInterface = CaltaFen.ROL.BM.BusinessInterface;

    public partial class FormulaForm : Form
    {
        /// <summary>
        /// Callbacks the caller supplies before showing the form. Several are called without a null
        /// check: GetAllTableDefine in FormulaForm_Load, QueryRootGroups or QueryRootGroupsByTask
        /// when tabs are built, and GetAllFormsInGroup and QueryAllFormDefines through the group
        /// cache. Those must be set. The ones forwarded to FormsFrm instances are attached with +=,
        /// which adds nothing while the property is still null.
        /// </summary>
        public CommonClass.GetAllFieldsInTable GetAllFieldsInTable { get; set; }
        public CommonClass.GetAllFieldsInGroup GetAllFieldsInGroup { get; set; }
        public CommonClass.QueryFieldDefine QueryFieldDefine { get; set; }
        public CommonClass.GetAllLinksInForm GetAllLinksInForm { get; set; }
        public CommonClass.QueryAllFormDefinesByTask QueryAllFormDefinesByTask { get; set; }
        public CommonClass.QueryAllFormDefines QueryAllFormDefines { get; set; }
        public CommonClass.GetAllTaskDefines GetAllTaskDefines { get; set; }
        public CommonClass.QueryRootGroups QueryRootGroups { get; set; }
        public CommonClass.QueryRootGroupsByTask QueryRootGroupsByTask { get; set; }
        public CommonClass.GetAllFormsInGroup GetAllFormsInGroup { get; set; }
        public CommonClass.QueryDataLinkDefine QueryDataLinkDefine { get; set; }
        public CommonClass.QueryDataRegionDefine QueryDataRegionDefine { get; set; }
        /// <summary>
        /// Returns null or an empty string when the expression passes and the error text otherwise;
        /// every check path reads it that way. When it is null, OK and the check button report that
        /// no check method is available and set CheckFormulaStr to "false".
        /// </summary>
        public CommonClass.CheckFormula CheckFormula { get; set; }
        /// <summary>
        /// Used instead of CheckFormula only when the analysis constructor set fromAnalForm. It
        /// receives the default or current task ID, SubFormid, the trimmed expression and
        /// analFetchFormula.
        /// </summary>
        public CommonClass.AnalFetchFormulaCheck AnalFetchFormulaCheck { get; set; }
        /// <summary>
        /// Fills enumTree for the SelectorViewID of the selected grid cell's link;
        /// _formsFrm_AfterSelectCell calls it only while CB_showEnum is checked.
        /// </summary>
        public CommonClass.LoadTreeView LoadTreeView { get; set; }
        /// <summary>
        /// Fills enumTree for a listed field's ReferField and returns whether it did;
        /// fieldList_Click clears the tree when it returns false. Whether this is set also decides
        /// if CB_showEnum stays enabled on the field-tree tab.
        /// </summary>
        public CommonClass.LoadTreeViewByField LoadTreeViewByFieldId { get; set; }
        public CommonClass.GetReportDataFromForm GetReportDataFromForm { get; set; }
        public CommonClass.GetAllFieldsInForm GetAllFieldsInForm { get; set; }
        /// <summary>
        /// Returns the flat list of function items that Load_Formula_TreeFormServer arranges into a
        /// tree by matching each item's ParentCode to a group's TreeCode.
        /// </summary>
        public CommonClass.LoadFormulaFun LoadFormulaFun { get; set; }
        // 指标分组
        public CommonClass.QueryAllFieldGroups QueryAllFieldGroups { get; set; }
        /// <summary>
        /// Tables for the field tree. The same list is handed to every FormsFrm, so it is loaded in
        /// FormulaForm_Load before loadChildGroup runs.
        /// </summary>
        public CommonClass.GetAllTableDefine GetAllTableDefine { get; set; }
        /// <summary>
        /// When set, the task combo is shown and filled. With a default task it returns that task's
        /// linked tasks and fills _LinkId through the ref argument. When null, the task box is
        /// hidden.
        /// </summary>
        public CommonClass.QueryLinkTasksByTask QueryLinkTasksByTask { get; set; }
        /// <summary>
        /// Called by BT_Down_Click to append a new formula when the user moves past the last one.
        /// When null, the down arrow stops at the last formula.
        /// </summary>
        public CommonClass.CreateFormulaDefine CreateFormulaDefine { get; set; }

        /// <summary>
        /// Tasks listed in the task combo, taken from GetAllTaskDefines or QueryLinkTasksByTask.
        /// </summary>
        private IList<TaskDefine> _taskDefines = null;
        /// <summary>
        /// Filled by QueryLinkTasksByTask. References taken from a task other than the default task
        /// get "@" plus the entry at the task combo's SelectedIndex, but only when the list is long
        /// enough to have that index.
        /// </summary>
        private List<int> _LinkId = null;

        // 当前任务的Id
        private int _currentTaskId = -1;
        // 默认任务的Id
        private int _defaultTaskId = -1;

        // 链接编号是否可用
        private bool _linkNumAvailable = true;

        /// <summary>
        /// Stays false until loadForm has built the all-groups FormsFrm, and the combo handlers do
        /// nothing while it is false. This keeps the selections made by InitComBox and the
        /// constructors from touching FormsFrm instances that do not exist yet. The task handler
        /// also clears it while reloading, so change events raised during the rebuild are ignored.
        /// </summary>
        private bool _loadFinished = false;

        /// <summary>
        /// Images keyed by the names CreateTree writes into ImageKey and SelectedImageKey; InitForm
        /// attaches it to fieldTree.
        /// </summary>
        private ImageList imageList = null;

        /// <summary>
        /// Forms passed in by the formDefines constructor, kept for the all-groups tab when
        /// IsFormDefines is set. In every other mode loadForm clears it and passes null instead.
        /// </summary>
        private IList<FormDefine> _formDefines = new List<FormDefine>();

        /// <summary>
        /// Every FormsFrm built by loadChildGroup, with the all-groups one first; the display
        /// combos apply their setting to each entry. Cleared and refilled on each rebuild.
        /// </summary>
        private List<FormsFrm> FormsFrms = new List<FormsFrm>();
        /// <summary>
        /// Tab pages added by loadChildGroup, kept so a rebuild can remove exactly those. fieldPage
        /// is not in this list and survives a task change.
        /// </summary>
        private List<TabPage> pages = new List<TabPage>();

        /// <summary>
        /// Maps a group ID to its form list, filled by GetAllFromsInGroupFromCache. Key 0 holds the
        /// combined list for the current task and is the only key removed when the task changes;
        /// per-group entries stay.
        /// </summary>
        private Dictionary<int, IList<FormDefine>> formsByGroupCache = new Dictionary<int, IList<FormDefine>>();
        /// <summary>
        /// Period suffix inserted before the closing bracket of a reference. The double-click
        /// handlers rebuild it from the period controls on every insertion; it is empty while
        /// CB_Period is unchecked.
        /// </summary>
        private string PeriodStr = "";

        /// <summary>
        /// Loaded in FormulaForm_Load. Groups stays null unless ShowFieldTree is set, and
        /// CreateTree, which iterates it, also runs only in that case.
        /// </summary>
        private List<TableDefine> Tables = null;
        private List<FieldGroup> Groups = null;

        /// <summary>
        /// Last display choices from the two combos. The tab-change handler reapplies
        /// _formShowContent to the newly shown FormsFrm, and _fieldShowMode decides whether the row
        /// and column wildcards are applied.
        /// </summary>
        private FormShowContent _formShowContent = FormShowContent.fsc_Title;
        private FieldShowMode _fieldShowMode = FieldShowMode.fsm_LinkNum;


        /// <summary>
        /// True when the formula box was the last one focused, so insertion handlers write into
        /// TB_Formula; otherwise they write into TB_explain. Set by the GotFocus helpers, which run
        /// from the Enter and Click handlers.
        /// </summary>
        private bool formula_explain = true;
        public bool IfFieldCell = false;


        private FormsFrm _formsFrm = null;

        /// <summary>
        /// Caret index where the next insertion goes. It is re-read from SelectionStart on focus,
        /// click and key-up and advanced by each insertion's length. Both text boxes share it, so
        /// what it points into follows formula_explain.
        /// </summary>
        private int curInx = 0;

        /// <summary>
        /// Separate caret for TB_explain, used by the Ctrl+Alt click on a reference in TB_Formula,
        /// because at that moment curInx points into the formula box.
        /// </summary>
        private int curExplainInx = 0;

        /// <summary>
        /// Root form groups from GetFormGroups; the group-0 cache entry combines the forms of every
        /// group in this list.
        /// </summary>
        private List<FormGroup> GroupList;

        /// <summary>
        /// Third entry of getReturn. It becomes "true" only after a check that returns no error,
        /// and "false" when there is no check delegate.
        /// </summary>
        private string CheckFormulaStr = "false";
        private string YearStr = "";
        private string SQStr = "";
        /// <summary>
        /// Mirrors of the row, column and float check boxes. Row and column wildcards are applied
        /// only when the field show mode is link numbers; the float flag applies in every mode.
        /// </summary>
        private bool RowFlag = false;
        private bool ColFlag = false;
        private bool FloatFlag = false;
        /// <summary>
        /// Sign state of the year and period buttons, cycling from null to add to subtract and
        /// back. The button text becomes the sign written into the period suffix.
        /// </summary>
        private BTType YearBtFalg = BTType.bt_Null;
        private BTType SQBtFlag = BTType.bt_Null;
        /// <summary>
        /// Code of the table selected in fieldTree, written before the bracket of references
        /// inserted from fieldList; selecting a group sets it to empty.
        /// </summary>
        private string TableCode = "";
        /// <summary>
        /// Set only by the formDefines constructor. loadForm then keeps the supplied list, and
        /// loadChildGroup stops after the all-groups tab.
        /// </summary>
        private bool IsFormDefines = false;
        /// <summary>
        /// Form to preselect after loading, and the form ID sent to the checkers in default mode; 0
        /// means none.
        /// </summary>
        private int SubFormid = 0;


        /// <summary>
        /// Stays -1 until a cell reference is inserted or a check runs. The first insertion stores
        /// the cell's owner form, and a cell from a different form sets it to 0. The next insertion
        /// after that stores that cell's form again. OK passes this value to CheckFormula in
        /// default mode.
        /// </summary>
        private int CurFormID = -1;
        /// <summary>
        /// Set when the check button is pressed and cleared by any edit of TB_Formula. While it is
        /// set, OK closes with DialogResult.OK without checking again.
        /// </summary>
        private bool CheckFlag = false;

        /// <summary>
        /// 处理循环哈希表数据造成无限获取子节点
        /// 限制递归循环次数
        /// </summary>
        private int diguinum = 0;

        /// <summary>
        /// Must be set before the form loads. True adds the field-group query, builds fieldTree and
        /// keeps fieldPage as tab 0; false removes fieldPage.
        /// </summary>
        public bool ShowFieldTree = false;

        /// <summary>
        /// One grid shared by every FormsFrm. loadChildGroup creates it and wires its events once,
        /// and each event is forwarded to the FormsFrm of the selected tab.
        /// </summary>
        private AxJQGridView gV_Form;

        /// <summary>
        /// False while FormulaForm_Load runs, so GropuPage_SizeChanged ignores the resizes caused
        /// by building tabs; set to true at the end of Load.
        /// </summary>
        private bool loadFirst;

        /// <summary>
        /// Task from the analysis constructor, added to the task combo when QueryLinkTasksByTask
        /// does not return it.
        /// </summary>
        private TaskDefine AnalSourceTask;

        /// <summary>
        /// True only when built by the analysis constructor; it routes checks to
        /// AnalFetchFormulaCheck when that delegate is set.
        /// </summary>
        private bool fromAnalForm;

        /// <summary>
        /// Passed unchanged to AnalFetchFormulaCheck.
        /// </summary>
        private bool analFetchFormula;

        /// <summary>
        /// Set by the four-argument formula-manager constructor. Checks then run once with exprType
        /// instead of once for each enabled use flag of the formula.
        /// </summary>
        private bool _setCheckType;

        /// <summary>
        /// Set when OK is pressed. If it is still false at close, FormulaForm_FormClosed clears
        /// ReturnListID, so a cancelled session reports no changed formulas.
        /// </summary>
        private bool _isConfrim;

        /// <summary>
        /// 调用公式生成器类型
        /// </summary>
        private CallInType CallInType = CallInType.Ct_Default;

        private string _subExpression = "";

        /// <summary>
        /// Rebinds the expression-mode combo. With true its keys are 0, 1 and 2; with false key 0
        /// is left out, so index 0 means key 1 and CurFieldShowMode then yields code mode.
        /// InitComBox has already bound the combo from _linkNumAvailable during construction, so
        /// this setter is how a caller changes the list afterwards.
        /// </summary>
        public bool LinkNumAvailable
        {
            set
            {
                if (value)
                {
                    Dictionary<int, string> source = new Dictionary<int, string>();
                    source.Add(0, "用编号表示");
                    source.Add(1, "用标识表示");
                    source.Add(2, "用中文表示");
                    BindingSource bdSource = new BindingSource();
                    bdSource.DataSource = source;
                    comboBox_expressMode.DisplayMember = "Value";
                    comboBox_expressMode.ValueMember = "Key";
                    comboBox_expressMode.DataSource = bdSource;
                }
                else
                {
                    Dictionary<int, string> source = new Dictionary<int, string>();
                    source.Add(1, "用标识表示");
                    source.Add(2, "用中文表示");
                    BindingSource bdSource = new BindingSource();
                    bdSource.DataSource = source;
                    comboBox_expressMode.DisplayMember = "Value";
                    comboBox_expressMode.ValueMember = "Key";
                    comboBox_expressMode.DataSource = bdSource;
                }
                _linkNumAvailable = value;
                // Selecting index 0 raises the combo's change handler, which acts only once
                // _loadFinished is true.
                comboBox_expressMode.SelectedIndex = 0;
            }
        }

        private BusinessInterface.CheckExprType exprType;
        private List<BusinessInterface.CheckExprType> exprTypes;


        /// <summary>
        /// 原有公式定义
        /// </summary>
        private Dictionary<int, FormulaDefine> oldFormulas;

        /// <summary>
        /// 现有公式定义（编辑对象）
        /// </summary>
        private Dictionary<int, FormulaDefine> Formulas;

        /// <summary>
        /// 公式ID集合用于上下移动
        /// </summary>
        private List<int> FormulaIDList;

        /// <summary>
        /// 公式下标
        /// </summary>
        private int FormulaIndex;
        /// <summary>
        /// IDs of formulas changed in this session, each listed at most once. The text-changed and
        /// option-click handlers add to it, and getReturnListID uses it to copy changes back.
        /// </summary>
        private List<int> ReturnListID;


        /// <summary>
        /// 控制treeview展开加载树节点 
        /// </summary>
        private bool LoadTreeViewEnableFlag = true;
        /// <summary>
        /// 初始化公式生成器
        /// </summary>
        /// <param name="exprType">检查类型</param>
        /// <param name="oldString">公式表达式</param>
        public FormulaForm(BusinessInterface.CheckExprType exprType, string oldString)
        {
            this.exprType = exprType;
            // InitForm runs InitializeComponent, so TB_Formula exists only after this call, which
            // is why its text is assigned afterwards.
            InitForm();
            TB_Formula.Text = oldString;
            // With fromAnalForm false, checks go to CheckFormula with exprType rather than to
            // AnalFetchFormulaCheck.
            fromAnalForm = false;
            analFetchFormula = false;
        }

        /// <summary>
        /// 通用初始化方法
        /// </summary>
        private void InitForm()
        {
            // _formDefines and _LinkId start empty so later code can clear or index them; the
            // formDefines constructor replaces _formDefines after this method returns.
            _formDefines = new List<FormDefine>();
            _LinkId = new List<int>();
            // The image keys must match the strings CreateTree assigns to each node's ImageKey and
            // SelectedImageKey.
            imageList = new ImageList();
            imageList.Images.Add("VirtualGroupPic", Comm.ResourcePicture.VirtualGroupPic);
            imageList.Images.Add("VirtualGroupPicSelect", Comm.ResourcePicture.VirtualGroupPicSelect);
            imageList.Images.Add("GroupPic", Comm.ResourcePicture.GroupPic);
            imageList.Images.Add("GroupPicSelect", Comm.ResourcePicture.GroupPicSelect);
            imageList.Images.Add("TablePic", Comm.ResourcePicture.TablePic);
            imageList.Images.Add("TablePicSelect", Comm.ResourcePicture.TablePicSelect);
            // Creates all designer controls; every statement below uses them.
            InitializeComponent();
            // Binds both display combos. It reads _linkNumAvailable and raises change events,
            // which _loadFinished still blocks.
            InitComBox();
            // Reads CallInType, which the manager constructors set before calling InitForm.
            SetCheckTypeVisible();
            fieldTree.ImageList = imageList;
            _formShowContent = FormShowContent.fsc_Title;
            _fieldShowMode = FieldShowMode.fsm_LinkNum;
            CB_Period.Checked = false;
            this.dataTimePanel.Visible = false;
            // The designer hides CB_showEnum. LoadTreeViewEnableFlag starts true, so it is shown
            // here, unchecked.
            if (LoadTreeViewEnableFlag)
            {
                CB_showEnum.Visible = true;
            }
            CB_showEnum.Checked = false;
            // The enumeration panel stays hidden until CB_showEnum is checked.
            b_right_panel.Visible = false;

            // Wildcard, float and task options stay disabled until a tab hosting a FormsFrm is
            // selected in GrouptabCon_SelectedIndexChanged.
            CB_Col.Enabled = false;
            CB_Row.Enabled = false;
            CB_Float.Enabled = false;
            // Index 0 of the period-unit combo maps to "N" in getChar.
            CB_Char.SelectedIndex = 0;

            taskgroupBox.Enabled = false;
            showgroupBox.Enabled = false;
            expressgroupBox.Enabled = false;
        }

        private void SetCheckTypeVisible()
        {
            // Default mode hides the usage-range strip, with its verify, calculate, balance and
            // auto-run boxes and the check-kind radios; formula-manager mode shows them. Both
            // paths dock the explanation row at the top.
            if (CallInType == CallInType.Ct_Default)
            {
                panel14.Visible = false;
                groupBox5.Visible = false;
                groupBox3.Visible = false;
                panel6.Dock = DockStyle.Top;
                TB_explain.Dock = DockStyle.None;
                return;
            }
            panel14.Visible = true;
            panel14.Dock = DockStyle.Top;
            groupBox5.Visible = true;
            groupBox3.Visible = true;
            panel6.Dock = DockStyle.Top;
            TB_explain.Dock = DockStyle.None;

        }

        /// <summary>
        /// 初始化公式生成器
        /// </summary>
        /// <param name="taskid">当前任务ID</param>
        /// <param name="exprType">检查类型</param>
        /// <param name="oldString">公式表达式</param>
        public FormulaForm(int taskid, BusinessInterface.CheckExprType exprType, string oldString)
        {
            this.exprType = exprType;
            // Default and current task start equal. A default task above 0 makes Load list the
            // linked tasks, and lets insertions add the "@" link suffix when another task is
            // chosen.
            this._currentTaskId = taskid;
            this._defaultTaskId = taskid;
            InitForm();
            TB_Formula.Text = oldString;
            fromAnalForm = false;
            analFetchFormula = false;
        }
        /// <summary>
        /// 初始化公式生成器
        /// </summary>
        /// <param name="formDefines">子表单</param>
        /// <param name="exprType">检查类型</param>
        /// <param name="oldString">公式表达式</param>
        public FormulaForm(IList<FormDefine> formDefines, BusinessInterface.CheckExprType exprType, string oldString)
        {
            this.exprType = exprType;
            InitForm();
            // Assigned after InitForm, which resets _formDefines to an empty list.
            _formDefines = formDefines;
            TB_Formula.Text = oldString;
            // Makes loadForm pass this list through and makes loadChildGroup build only the
            // all-groups tab.
            IsFormDefines = true;
            fromAnalForm = false;
            analFetchFormula = false;
        }
        public FormulaForm(int taskid, int formid, BusinessInterface.CheckExprType _exprTypes, string oldString)
        {
            this.CallInType = CallInType.Ct_Default;
            // Load selects this form in the all-groups tab, and BT_Check_Click sends it to the
            // checker.
            SubFormid = formid;
            this.exprType = _exprTypes;
            this._currentTaskId = taskid;
            this._defaultTaskId = taskid;
            InitForm();
            TB_Formula.Text = oldString;
            fromAnalForm = false;
            analFetchFormula = false;
        }

        public FormulaForm(int taskId, TaskDefine analSourceTask, int formId, BusinessInterface.CheckExprType exprType, string oldString, bool analFetch)
        {
            this.CallInType = CallInType.Ct_Default;
            SubFormid = formId;
            this.exprType = exprType;
            this._currentTaskId = taskId;
            this._defaultTaskId = taskId;
            // InitCBTask1 adds this task to the task list if the linked tasks do not include it.
            this.AnalSourceTask = analSourceTask;
            InitForm();
            TB_Formula.Text = oldString;
            // Routes OK and the check button to AnalFetchFormulaCheck when that delegate is set.
            fromAnalForm = true;
            analFetchFormula = analFetch;
        }

        /// <summary>
        /// 公式管理器加载检查规则
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <param name="formlas">公式集合</param>
        /// <param name="curFormulaID">当前公式ID</param>
        public FormulaForm(int taskID, Dictionary<int, FormulaDefine> formlas, int curFormulaID)
        {
            // Formulas holds copies, so edits stay out of the caller's dictionary until
            // getReturnListID copies them back.
            Formulas = new Dictionary<int, FormulaDefine>();
            FormulaIDList = new List<int>();
            ReturnListID = new List<int>();
            this.CallInType = CallInType.Ct_FormulaManager;
            oldFormulas = formlas;

            // Each copy is keyed by its own ID; two copies with the same ID make Dictionary.Add
            // throw.
            foreach (KeyValuePair<int, FormulaDefine> item in formlas)
            {
                FormulaDefine formulaDefine = new FormulaDefine();
                formulaDefine.CopyFrom(item.Value);
                this.Formulas.Add(formulaDefine.ID, formulaDefine);
            }

            _currentTaskId = taskID;
            _defaultTaskId = taskID;
            // Navigation order is the key order of Formulas.
            this.FormulaIDList = Formulas.Keys.ToList();
            // IndexOf returns -1 when curFormulaID is not a key, and that is clamped to 0, the
            // first formula. An empty dictionary has no index 0, so InitTextBox then throws.
            this.FormulaIndex = this.FormulaIDList.IndexOf(curFormulaID);
            this.FormulaIndex = this.FormulaIndex < 0 ? 0 : this.FormulaIndex;
            // Runs after CallInType is set, so the usage-range strip is shown.
            InitForm();
            InitTextBox(this.FormulaIndex);
            {
                FormulaDefine curFormulaDefine = Formulas[FormulaIDList[this.FormulaIndex]];
                // Loads the use flags and check kind of the starting formula into the option
                // controls.
                InitCheckType(curFormulaDefine);
                fromAnalForm = false;
                analFetchFormula = false;
            }
        }

        public FormulaForm(int taskID, Dictionary<int, FormulaDefine> formlas, int curFormulaID, BusinessInterface.CheckExprType _exprTypes)
        {
            Formulas = new Dictionary<int, FormulaDefine>();
            FormulaIDList = new List<int>();
            ReturnListID = new List<int>();
            this.CallInType = CallInType.Ct_FormulaManager;
            oldFormulas = formlas;

            foreach (KeyValuePair<int, FormulaDefine> item in formlas)
            {
                FormulaDefine formulaDefine = new FormulaDefine();
                formulaDefine.CopyFrom(item.Value);
                this.Formulas.Add(formulaDefine.ID, formulaDefine);
            }

            _currentTaskId = taskID;
            _defaultTaskId = taskID;
            this.FormulaIDList = Formulas.Keys.ToList();
            this.FormulaIndex = this.FormulaIDList.IndexOf(curFormulaID);
            this.FormulaIndex = this.FormulaIndex < 0 ? 0 : this.FormulaIndex;
            InitForm();
            // Unlike the three-argument variant, this constructor does not call InitCheckType, so
            // the option controls keep their defaults.
            InitTextBox(this.FormulaIndex);

            this.exprType = _exprTypes;
            // Checks in this mode run once with exprType rather than once per use flag.
            this._setCheckType = true;
            fromAnalForm = false;
            analFetchFormula = false;
        }

        private void InitTextBox(int FormulaIndex)
        {
            // The arrows are shown only with more than one formula. Up is disabled at index 0.
            // Down stays enabled even at the last index, because BT_Down_Click either creates a
            // new formula there or returns. Both callers pass the field's own value, so the
            // parameter and this.FormulaIndex agree.
            if (FormulaIDList.Count > 1)
            {
                BT_UP.Visible = true;
                BT_Down.Visible = true;
                if (this.FormulaIndex == 0)
                {
                    BT_UP.Enabled = false;
                    BT_Down.Enabled = true;
                }
                else if (FormulaIDList.Count - 1 == FormulaIndex)
                {
                    BT_UP.Enabled = true;
                    BT_Down.Enabled = true;
                }
                else
                {
                    BT_UP.Enabled = true;
                    BT_Down.Enabled = true;
                }
            }
            else
            {
                BT_UP.Visible = false;
                BT_Down.Visible = false;
            }

            // Assigning the stored text raises TB_Formula_TextChanged. When the stored expression
            // has no surrounding spaces the two match, so the formula is not marked as changed.
            TB_Formula.Text = Formulas[FormulaIDList[FormulaIndex]].Expression;
            TB_explain.Text = Formulas[FormulaIDList[FormulaIndex]].Description;
        }

        private void InitCheckType(FormulaDefine formula)
        {
            // Only in formula-manager mode. Setting Checked in code raises CheckedChanged but not
            // Click, and the option handlers are wired to Click, so loading a formula does not
            // mark it changed.
            if (CallInType == CallInType.Ct_FormulaManager)
            {
                checkBox_calculate.Checked = formula.UseCalculate;
                checkBox_balanceAjdust.Checked = formula.UseBalance;
                checkBox_autoRun.Checked = formula.AutoExecute;
                switch (formula.CheckType)
                {
                    case FormulaCheckKind.Verify:
                        radioButton_checkVerify.Checked = true;
                        break;
                    case FormulaCheckKind.Reasonable:
                        radioButton_checkReasonable.Checked = true;
                        break;
                    case FormulaCheckKind.Logic:
                        radioButton_checkLogic.Checked = true;
                        break;
                    // None clears all three radios and disables their group.
                    case FormulaCheckKind.None:
                        radioButton_checkLogic.Checked = false;
                        radioButton_checkReasonable.Checked = false;
                        radioButton_checkVerify.Checked = false;
                        groupBox5.Enabled = false;
                        break;
                    default:
                        break;
                }
                checkBox_verify.Checked = formula.UseCheck;
            }
        }

        private void FormulaForm_Load(object sender, EventArgs e)
        {
            // Keeps GropuPage_SizeChanged idle while tabs are created below.
            loadFirst = false;
            // Loaded before loadChildGroup, because every FormsFrm receives this list.
            Tables = GetAllTableDefine();
            if (ShowFieldTree)
            {
                Groups = QueryAllFieldGroups();
            }
            // Defaults the year and period boxes to the current year and month.
            TB_Year.Text = DateTime.Now.Year.ToString();
            TB_SQ.Text = DateTime.Now.Month.ToString();

            // The task combo exists only when QueryLinkTasksByTask is set. With a default task it
            // lists that task's linked tasks; otherwise it lists all tasks plus the -1 entry.
            if ((this.QueryLinkTasksByTask) != null)
            {
                if (_defaultTaskId > 0)
                {
                    InitCBTask1();
                }
                else
                {
                    InitCBTask();
                }
            }
            else
            {
                taskgroupBox.Visible = false;
            }
            // Exceptions raised inside are caught there, so a failing LoadFormulaFun leaves the
            // function tree empty or partly built.
            Load_Formula_TreeFormServer();
            WindowState = FormWindowState.Maximized;
            // Builds the tabs for _currentTaskId and sets _loadFinished, which lets the task combo
            // selection below reach its handler.
            loadChildGroup();

            if (ShowFieldTree)
            {
                // fieldPage is tab 0 here and the all-groups tab follows it. The list column takes
                // the list width minus a few pixels, and Nodes[0] is the virtual root that
                // CreateTree adds.
                CreateTree(fieldTree, Tables, Groups);
                fieldList.Columns.Add("key1", "指标名称", fieldList.Width - 6);
                fieldTree.Nodes[0].Expand();
            }
            else
            {
                // Without the field tree, the all-groups tab becomes tab 0, which is why the index
                // below depends on ShowFieldTree.
                this.GrouptabCon.TabPages.Remove(this.fieldPage);
            }

            // In manager mode, when the current formula has a form, the all-groups tab is shown
            // (index 1 when fieldPage exists, 0 otherwise) and that form is selected.
            if (CallInType == CallInType.Ct_FormulaManager && Formulas[FormulaIDList[FormulaIndex]].FormID > 0)
            {
                if (ShowFieldTree)
                {
                    GrouptabCon.SelectedIndex = 1;
                }
                else
                {
                    GrouptabCon.SelectedIndex = 0;
                }

                if (_formsFrm != null)
                {
                    _formsFrm.SelectForm(Formulas[FormulaIDList[FormulaIndex]].FormID);
                }
            }

            if (_defaultTaskId > 0)
            {
                // Combo items are the KeyValuePair entries of the bound dictionary. Selecting a
                // different index here reaches comboBox_currentTask_SelectedIndexChanged, which
                // reloads the tabs for that task. With no task combo the item list is empty and
                // nothing happens.
                for (int i = 0; i < this.comboBox_currentTask.Items.Count; i++)
                {
                    KeyValuePair<int, string> kv = (KeyValuePair<int, string>)this.comboBox_currentTask.Items[i];
                    if (_defaultTaskId == kv.Key)
                    {
                        this.comboBox_currentTask.SelectedIndex = i;
                        break;
                    }
                }
            }
            if (CallInType == CallInType.Ct_Default)
            {
                if (ShowFieldTree)
                {
                    GrouptabCon.SelectedIndex = 1;
                }
                else
                {
                    GrouptabCon.SelectedIndex = 0;
                }

                // A SubFormid above 0 is preselected in the all-groups FormsFrm.
                if (SubFormid > 0)
                {
                    if (_formsFrm != null)
                    {
                        _formsFrm.SelectForm(SubFormid);
                    }
                }
            }

            // From here on, tab-page resizes reach GropuPage_SizeChanged.
            loadFirst = true;
        }

        #region 初始化及其辅助方法
        private FieldShowMode CurFieldShowMode
        {
            get
            {
                // Maps the expression-mode key: 1 is code, 0 is link number and 2 is title, and
                // any other key also gives link number. The cast needs the combo to be bound,
                // which InitComBox does during construction.
                if ((int)comboBox_expressMode.SelectedValue == 1)
                {
                    return FieldShowMode.fsm_Code;
                }
                else if ((int)comboBox_expressMode.SelectedValue == 0)
                {
                    return FieldShowMode.fsm_LinkNum;
                }
                else if ((int)comboBox_expressMode.SelectedValue == 2)
                {
                    return FieldShowMode.fsm_Title;
                }
                return FieldShowMode.fsm_LinkNum;
            }
        }

        private void loadForm(TabPage page, Dictionary<CaltaFen.ROL.Definitions.FormGroup, System.Collections.Generic.IList<CaltaFen.ROL.Definitions.FormDefine>> caches)
        {
            // Builds the FormsFrm for the all-groups tab, stores it in _formsFrm and in the page
            // Tag, and sets _loadFinished at the end.
            try
            {
                // With IsFormDefines the supplied list is passed through; otherwise _formDefines
                // is emptied and null is passed, whatever the task ID.
                IList<FormDefine> formsDefines = _formDefines;
                if (!IsFormDefines)
                {
                    _formDefines.Clear();
                    if (_formsFrm != null)
                    {
                        _formsFrm = null;
                    }
                    if (_currentTaskId < 0)
                    {
                        formsDefines = null;
                    }
                    else
                    {
                        formsDefines = null;
                    }
                }

                // Group ID 0 is the key that GetAllFromsInGroupFromCache resolves to every form of
                // the current task, or to all forms when no task is chosen.
                _formsFrm = new FormsFrm(Tables, _currentTaskId, formsDefines,
                    FormShowContent.fsc_Title, CurFieldShowMode, 0);
                // All FormsFrm instances draw into the one shared grid.
                _formsFrm.GV_Form = gV_Form;

                _formsFrm.QueryFieldDefine += QueryFieldDefine;
                _formsFrm.GetAllLinksInForm += GetAllLinksInForm;
                _formsFrm.GetReportDataFromForm += GetReportDataFromForm;
                _formsFrm.GetAllFieldsInForm += GetAllFieldsInForm;
                // Form lookups go through the cache instead of straight to GetAllFormsInGroup.
                _formsFrm.GetAllFormsInGroup += GetAllFromsInGroupFromCache;

                // A form that is not top-level can sit in the tab page like a control; with no
                // border or control box it fills the page.
                _formsFrm.TopLevel = false;
                _formsFrm.Parent = page;
                page.Controls.Add(_formsFrm);
                page.SizeChanged += GropuPage_SizeChanged;

                // GetCurrentFromsFrm and the event handlers use this Tag to find the FormsFrm from
                // the selected tab.
                page.Tag = _formsFrm;
                _formsFrm.Dock = DockStyle.Fill;
                _formsFrm.ControlBox = false;
                _formsFrm.FormBorderStyle = FormBorderStyle.None;
                // The cell and key events of every FormsFrm go to the same handlers. Apart from
                // TabClick, these handlers look up the selected tab instead of using the sender.
                _formsFrm.AfterSelectCell += _formsFrm_AfterSelectCell;
                _formsFrm.CellDoubleClick += _formsFrm_CellDoubleClick;
                _formsFrm.CellClick += _formsFrm_CellClick;
                _formsFrm.KeyDown += _formsFrm_KeyDown;
                _formsFrm.KeyUp += _formsFrm_KeyUp;
                _formsFrm.TabClick += _formsFrm_TabClick;
                // Hides row 0 and column 0 of the grid.
                _formsFrm.SetColZeroVisible(false);
                _formsFrm.SetRowZeroVisible(false);
            }
            catch (Exception err)
            {
                throw err;
            }
            // Enables the combo handlers now that _formsFrm exists.
            _loadFinished = true;
        }

        private void InitCBTask()
        {
            // Lists every task under a -1 entry meaning all tasks. There is no duplicate check
            // here, so a task ID that appears twice makes Dictionary.Add throw.
            Dictionary<int, string> source = new Dictionary<int, string>();
            _taskDefines = new List<TaskDefine>();
            try
            {
                _taskDefines = GetAllTaskDefines();
            }
            catch (Exception err)
            {
                throw err;
            }
            source.Add(-1, "全部任务");
            for (int i = 0; i < _taskDefines.Count; i++)
            {
                source.Add(_taskDefines[i].ID, _taskDefines[i].Title);
            }
            BindingSource bdSource = new BindingSource();
            bdSource.DataSource = source;
            comboBox_currentTask.DisplayMember = "Value";
            comboBox_currentTask.ValueMember = "Key";
            comboBox_currentTask.DataSource = bdSource;

            // With at least one task, -1 is selected, so the tabs then cover all root groups.
            if (_taskDefines.Count > 0)
            {
                _currentTaskId = -1;
                comboBox_currentTask.SelectedIndex = 0;
            }
        }

        private void InitCBTask1()
        {
            // Lists the default task's linked tasks, skipping repeated IDs, then appends
            // AnalSourceTask if it is missing. Index 0 is selected, and _LinkId is read by combo
            // position.
            Dictionary<int, string> source = new Dictionary<int, string>();
            _taskDefines = new List<TaskDefine>();
            _taskDefines = QueryLinkTasksByTask(this._defaultTaskId, ref this._LinkId);
            for (int i = 0; i < _taskDefines.Count; i++)
            {
                if (!source.ContainsKey(_taskDefines[i].ID))
                {
                    source.Add(_taskDefines[i].ID, _taskDefines[i].Title);
                }
            }
            if (AnalSourceTask != null)
            {
                if (!source.ContainsKey(AnalSourceTask.ID))
                {
                    source.Add(AnalSourceTask.ID, AnalSourceTask.Title);
                }
            }

            BindingSource bdSource = new BindingSource();
            bdSource.DataSource = source;
            comboBox_currentTask.DisplayMember = "Value";
            comboBox_currentTask.ValueMember = "Key";
            comboBox_currentTask.DataSource = bdSource;

            comboBox_currentTask.SelectedIndex = 0;
        }

        /// <summary>
        /// 从服务器得到公式函数树
        /// </summary>
        private void Load_Formula_TreeFormServer()
        {
            try
            {
                // Builds the function tree under one root node. Top-level groups (IsGroup with an
                // empty ParentCode) become children of the root, named by their TreeCode; a group
                // whose title is already present is skipped. Each added group is removed from the
                // list and i is decremented, so the item that shifts into slot i is still visited.
                TV_FormulaTree.TreeView.Nodes.Clear();
                List<FormulaFunItem> formulas = LoadFormulaFun();
                TreeNode grandpa = new TreeNode("公式");
                TreeNode father = new TreeNode();
                for (int i = 0; i < formulas.Count; i++) // 得到所有的顶层分组
                {
                    FormulaFunItem file = formulas[i];
                    if (file.IsGroup && file.ParentCode == "")
                    {
                        father = new TreeNode(file.Title);
                        father.Name = file.TreeCode;

                        bool flag = false;
                        foreach (TreeNode t in grandpa.Nodes)
                        {
                            if (t.Text == file.Title)
                                flag = true;
                        }

                        if (!flag)
                        {
                            formulas.Remove(file);
                            i--;
                            grandpa.Nodes.Add(father);
                        }
                    }
                }

                // Fills each top-level group recursively from the items left in the list.
                foreach (TreeNode node in grandpa.Nodes)
                {
                    AddChildNode(node, formulas);
                }

                TV_FormulaTree.TreeView.Nodes.Add(grandpa);
                // Expands the root and its first group. With no groups, Nodes[0].Nodes[0] throws
                // and the catch below swallows it, leaving only the root.
                TV_FormulaTree.TreeView.Nodes[0].Expand();
                TV_FormulaTree.TreeView.Nodes[0].Nodes[0].Expand();
            }
            catch (Exception)
            {
            }
        }

        private void AddChildNode(TreeNode node, List<FormulaFunItem> formulas)
        {
            TreeNode child;
            List<FormulaFunItem> childFormulas = new List<FormulaFunItem>();

            // The children of a node are the items whose ParentCode equals the node's Name, which
            // holds the group's TreeCode. Leaves carry a Formula in Tag for the insertion and
            // description handlers; groups recurse.
            for (int i = 0; i < formulas.Count; i++)
            {
                FormulaFunItem file = formulas[i];
                if (node.Name == file.ParentCode)
                {
                    childFormulas.Add(file);
                }
            }
            if (childFormulas.Count == 0)
            {
                return;
            }

            foreach (FormulaFunItem file in childFormulas)
            {
                // The label is the code alone when code and title are equal, and "code title"
                // otherwise.
                if (file.Code.Equals(file.Title))
                {
                    child = new TreeNode(file.Title);
                }
                else
                {
                    child = new TreeNode(file.Code + " " + file.Title);
                }

                if (!file.IsGroup)
                {
                    // Sign is the text inserted on double-click; Position and MoveNum, set by
                    // Replace, place the caret after the insertion.
                    Formula formula = new Formula();
                    formula.Name = file.Code;
                    int pos = 0;
                    int move = 0;
                    formula.Sign = Replace(file.Code, ref pos, ref move);
                    formula.Position = pos;
                    formula.MoveNum = move;
                    // Falls back to the title when the item has no description.
                    if (string.IsNullOrEmpty(file.Description))
                    {
                        formula.Description = file.Title;
                    }
                    else
                    {
                        formula.Description = file.Description;
                    }
                    child.Tag = formula;
                }
                else
                {
                    // diguinum is not reset per branch, so it counts group nodes across the whole
                    // build. The group that pushes it past 10 is not added, and counting restarts
                    // at 0. This bounds the recursion when ParentCode and TreeCode form a loop.
                    diguinum++;
                    if (diguinum > 10)
                    {
                        diguinum = 0;
                        continue;
                    }
                    else
                    {
                        child.Name = file.TreeCode;
                        AddChildNode(child, formulas);
                    }
                }
                node.Nodes.Add(child);
            }
        }

        /// <summary>
        /// 归整字符串，以括号开始和结束为一个归整单位
        /// </summary>
        /// <param name="str">要归整的字符串</param>
        /// <returns>归整后的字符串</returns>
        private string Replace(string str, ref int pos, ref int move)
        {
            string Resultstr = str;
            // Splits at every '(' and ')'. With at least two parts, it keeps the text before the
            // first '(' and strips word characters, dots, slashes and square brackets from the
            // text inside the first pair, so only separators such as commas remain. Anything after
            // ')' is dropped.
            string[] split = Resultstr.Split(new char[] { '(', ')' });
            string split1 = "";
            if (split.Length >= 2)
            {
                split1 = System.Text.RegularExpressions.Regex.Replace(split[1], @"[\w]|[.]|[/[]|[\]]", "");
                string split2 = "";
                split2 = split[0] + "(" + split1 + ")";
                // pos counts back from the end to the first comma, and move is 1. Example:
                // "SUM(a,b)" gives "SUM(,)", with length 6 and the comma at 4, so pos is 2 and the
                // caret lands between '(' and ','. Without a comma, "ABS(x)" gives "ABS()" with
                // pos 1, just before ')'.
                int index = split2.IndexOf(',');
                if (index >= 0)
                {
                    pos = split2.Length - index;
                    move = 1;
                }
                else
                {
                    pos = 1;
                    move = 1;
                }
                return split2;
            }
            // Without parentheses the code is returned unchanged and pos and move stay 0, so the
            // caret ends after the inserted text.
            return str;
        }
        #endregion

        #region 事件
        private void TB_explain_GotFocus(object sender, EventArgs e)
        {
            // Makes TB_explain the insertion target and records its caret in both curInx and
            // curExplainInx.
            curInx = TB_explain.SelectionStart;
            formula_explain = false;
            curExplainInx = curInx;
        }

        private void TB_Formula_GotFocus(object sender, EventArgs e)
        {
            // Makes TB_Formula the target and records its caret; curExplainInx keeps its last
            // value.
            curInx = TB_Formula.SelectionStart;
            formula_explain = true;
        }

        private void loadChildGroup()
        {
            // Rebuilds the form tabs for _currentTaskId. It removes the pages added last time,
            // adds the all-groups tab, then adds one tab per root group, each with its own
            // FormsFrm over the shared grid. fieldPage is not touched.
            FormsFrms.Clear();
            if (pages.Count > 0)
            {
                foreach (TabPage page in pages)
                {
                    GrouptabCon.TabPages.Remove(page);
                }
                pages.Clear();
            }
            {
                TabPage page = new TabPage("所有表单分组");
                {
                    // The grid is created and wired only on the first build, so later rebuilds do
                    // not add duplicate handlers.
                    if (gV_Form == null)
                    {
                        gV_Form = new AxJQGridViewControl.AxJQGridView();
                        gV_Form.AfterSelectCell += GV_Form_AfterSelectCell;
                        gV_Form.OnKeyDown += gV_Form_OnKeyDown;
                        gV_Form.OnKeyUp += gV_Form_OnKeyUp;
                        gV_Form.OnDblClick += GV_Form_OnDblClick;
                        gV_Form.OnCellClick += gV_Form_OnCellClick;
                        gV_Form.BeforeSelectCell += gV_Form_BeforeSelectCell;
                    }
                    // Also sets GroupList, which the group-0 cache entry relies on.
                    Dictionary<FormGroup, IList<FormDefine>> caches = GetFormGroups();
                    loadForm(page, caches);

                    pages.Add(page);
                    GrouptabCon.TabPages.Add(page);
                    FormsFrms.Add(_formsFrm);
                    // With supplied form definitions, only the all-groups tab is built.
                    if (IsFormDefines)
                    {
                        return;
                    }

                    foreach (KeyValuePair<FormGroup, IList<FormDefine>> item in caches)
                    {
                        FormGroup group = item.Key;
                        TabPage p = new TabPage(group.Title);
                        p.BackColor = Color.Gray;

                        IList<FormDefine> fds = item.Value;
                        IList<FormDefine> ifds = null;
                        // GetFormGroups stores null for every group, so ifds stays null here and
                        // each group's FormsFrm receives only its group.ID.
                        if (fds != null)
                        {
                            ifds = new List<FormDefine>();
                            foreach (FormDefine fd in fds)
                            {
                                ifds.Add(fd);
                            }
                        }

                        // Group tabs are built like the all-groups tab, but with the group's ID in
                        // place of 0.
                        FormsFrm f = new FormsFrm(Tables, _currentTaskId, ifds, FormShowContent.fsc_Title, CurFieldShowMode, group.ID);
                        f.GV_Form = gV_Form;
                        f.QueryFieldDefine += QueryFieldDefine;
                        f.GetAllLinksInForm += GetAllLinksInForm;
                        f.GetReportDataFromForm += GetReportDataFromForm;
                        f.GetAllFieldsInForm += GetAllFieldsInForm;
                        f.GetAllFormsInGroup += GetAllFromsInGroupFromCache;

                        f.TopLevel = false;
                        f.Parent = p;
                        p.Controls.Add(f);
                        f.Dock = DockStyle.Fill;
                        f.ControlBox = false;
                        f.FormBorderStyle = FormBorderStyle.None;

                        f.AfterSelectCell += _formsFrm_AfterSelectCell;
                        f.CellDoubleClick += _formsFrm_CellDoubleClick;
                        f.CellClick += _formsFrm_CellClick;
                        f.KeyDown += _formsFrm_KeyDown;
                        f.KeyUp += _formsFrm_KeyUp;
                        f.TabClick += _formsFrm_TabClick;
                        f.SetColZeroVisible(false);
                        f.SetRowZeroVisible(false);
                        FormsFrms.Add(f);
                        p.Tag = f;
                        p.SizeChanged += GropuPage_SizeChanged;
                        GrouptabCon.TabPages.Add(p);
                        pages.Add(p);
                    }
                }
            }
        }
        private Dictionary<FormGroup, IList<FormDefine>> GetFormGroups()
        {
            // Collects the root groups of the current task, or of all tasks when the ID is -1.
            // Each is mapped to a null form list; the forms are fetched later through the cache.
            Dictionary<FormGroup, IList<FormDefine>> caches = new Dictionary<FormGroup, IList<FormDefine>>();
            if (_currentTaskId >= 0)
            {
                GroupList = QueryRootGroupsByTask(_currentTaskId);
            }
            else
            {
                GroupList = QueryRootGroups();
            }
            IList<FormDefine> formsDefines = null;
            foreach (FormGroup group in GroupList)
            {
                formsDefines = null;
                caches.Add(group, formsDefines);
            }
            return caches;
        }

        private IList<FormDefine> GetAllFromsInGroupFromCache(int groupId, bool flag)
        {
            // Cached per group ID. The key does not include flag, so later calls get the list
            // cached by the first call whatever flag they pass. A null result is cached too.
            IList<FormDefine> forms = null;
            if (formsByGroupCache.TryGetValue(groupId, out forms))
            {
                return forms;
            }
            if (groupId != 0)
            {
                forms = GetAllFormsInGroup(groupId, flag);
            }
            else
            {
                // Group 0 means all forms. With no task chosen it returns every form definition;
                // otherwise it concatenates each root group's forms, fetching and caching those
                // groups along the way.
                if (_currentTaskId < 0)
                {
                    forms = QueryAllFormDefines();
                }
                else
                {
                    List<FormDefine> allForms = new List<FormDefine>();
                    forms = allForms;
                    foreach (FormGroup group in GroupList)
                    {
                        allForms.AddRange(GetAllFromsInGroupFromCache(group.ID, flag));
                    }
                }
            }
            formsByGroupCache.Add(groupId, forms);
            return forms;
        }
        private void CreateTree(TreeView Treeview, List<TableDefine> tables, List<FieldGroup> groups)
        {
            // Builds the field tree under a virtual root named "0". Tables are indexed by
            // OwnerGroupID and groups by ParentID, so AddGroupAndTableToNode can find the children
            // at each level; ID 0 marks the top level.
            Treeview.Nodes.Clear();
            TreeNode rootNode = new TreeNode();
            rootNode.Name = "0";
            rootNode.Text = "指标";
            NodeTag tag = new NodeTag();
            tag.nodeType = NodeType.nt_VirtualNode;
            rootNode.Tag = tag;
            rootNode.ImageKey = "VirtualGroupPic";
            rootNode.SelectedImageKey = "VirtualGroupPicSelect";
            Treeview.Nodes.Add(rootNode);
            // 表
            Dictionary<int, List<TableDefine>> owerTables = new Dictionary<int, List<TableDefine>>();
            // 分组
            Dictionary<int, List<FieldGroup>> owerGroups = new Dictionary<int, List<FieldGroup>>();
            List<TableDefine> temTables = null;
            foreach (TableDefine table in tables)
            {
                if (!owerTables.TryGetValue(table.OwnerGroupID, out temTables))
                {
                    temTables = new List<TableDefine>();
                    owerTables.Add(table.OwnerGroupID, temTables);
                }
                temTables.Add(table);
            }
            List<FieldGroup> temGroups = null;
            foreach (FieldGroup group in groups)
            {
                if (!owerGroups.TryGetValue(group.ParentID, out temGroups))
                {
                    temGroups = new List<FieldGroup>();
                    owerGroups.Add(group.ParentID, temGroups);

                }
                temGroups.Add(group);
            }
            AddGroupAndTableToNode(rootNode, tables, groups, owerTables, owerGroups);
        }

        private void AddGroupAndTableToNode(TreeNode rootNode, List<TableDefine> tables, List<FieldGroup> groups, Dictionary<int, List<TableDefine>> owerTables, Dictionary<int, List<FieldGroup>> owerGroups)
        {
            // Adds child groups and then tables under rootNode, recursing into each group. The
            // node Name holds the ID as text, which fieldTree_AfterSelect parses back. The Tag
            // holds a NodeTag with the node type and, for tables, the table code.
            NodeTag rootTag = (NodeTag)rootNode.Tag;
            List<FieldGroup> childGroups;
            TreeNode childNode;
            NodeTag childTag;
            int parentId;
            List<FieldGroup> groupsTemp;
            List<TableDefine> tablesTemp;
            switch (rootTag.nodeType)
            {
                // At the virtual root the tables and groups arguments are not used; the top level
                // is read from the lookups under key 0. Example: group 5 with ParentID 0 and table
                // 12 with OwnerGroupID 5 give the root, then node "5", then node "12".
                case NodeType.nt_VirtualNode:
                    if (owerGroups.TryGetValue(0, out childGroups))
                    {
                        foreach (FieldGroup group in childGroups)
                        {
                            childNode = new TreeNode();
                            childNode.Name = group.ID.ToString();
                            childNode.Text = group.Title;
                            childTag = new NodeTag();
                            childTag.nodeType = NodeType.nt_Group;
                            childNode.Tag = childTag;
                            childNode.ImageKey = "GroupPic";
                            childNode.SelectedImageKey = "GroupPicSelect";
                            rootNode.Nodes.Add(childNode);
                            groupsTemp = null;
                            if (!owerGroups.TryGetValue(group.ID, out groupsTemp))
                            {
                                groupsTemp = new List<FieldGroup>();
                            }
                            tablesTemp = null;
                            if (!owerTables.TryGetValue(group.ID, out tablesTemp))
                            {
                                tablesTemp = new List<TableDefine>();
                            }
                            AddGroupAndTableToNode(childNode, tablesTemp, groupsTemp, owerTables, owerGroups);
                        }
                    }
                    List<TableDefine> t = null;
                    if (owerTables.TryGetValue(0, out t))
                    {
                        foreach (TableDefine table in t)
                        {
                            childNode = new TreeNode();
                            childTag = new NodeTag();
                            childNode.Name = table.ID.ToString();
                            childNode.Text = table.Title;
                            childTag.nodeType = NodeType.nt_Table;
                            childTag.tableCade = table.Code;
                            childNode.Tag = childTag;
                            childNode.ImageKey = "TablePic";
                            childNode.SelectedImageKey = "TablePicSelect";
                            rootNode.Nodes.Add(childNode);
                        }
                    }
                    break;
                // Below a group, the passed lists already hold that group's children, looked up by
                // the caller; a group with no entries arrives with empty lists.
                case NodeType.nt_Group:
                    parentId = Convert.ToInt32(rootNode.Name);
                    foreach (FieldGroup group in groups)
                    {
                        childNode = new TreeNode();
                        childNode.Name = group.ID.ToString();
                        childNode.Text = group.Title;
                        childTag = new NodeTag();
                        childTag.nodeType = NodeType.nt_Group;
                        childNode.Tag = childTag;
                        childNode.ImageKey = "GroupPic";
                        childNode.SelectedImageKey = "GroupPicSelect";
                        rootNode.Nodes.Add(childNode);
                        groupsTemp = null;
                        if (!owerGroups.TryGetValue(group.ID, out groupsTemp))
                        {
                            groupsTemp = new List<FieldGroup>();
                        }
                        tablesTemp = null;
                        if (!owerTables.TryGetValue(group.ID, out tablesTemp))
                        {
                            tablesTemp = new List<TableDefine>();
                        }
                        AddGroupAndTableToNode(childNode, tablesTemp, groupsTemp, owerTables, owerGroups);
                    }
                    foreach (TableDefine table in tables)
                    {
                        childNode = new TreeNode();
                        childTag = new NodeTag();
                        childNode.Name = table.ID.ToString();
                        childNode.Text = table.Title;
                        childTag.nodeType = NodeType.nt_Table;
                        childTag.tableCade = table.Code;
                        childNode.Tag = childTag;
                        childNode.ImageKey = "TablePic";
                        childNode.SelectedImageKey = "TablePicSelect";
                        rootNode.Nodes.Add(childNode);
                    }
                    break;
            }

        }


        private void InitComBox()
        {
            // Binds the show-content combo (keys 0 code, 1 title, 2 both) and the expression-mode
            // combo, which includes key 0 only while _linkNumAvailable is true. The default
            // selections raise change events, which do nothing yet because _loadFinished is false.
            Dictionary<int, string> source = new Dictionary<int, string>();
            source.Add(0, "显示表标识");
            source.Add(1, "显示表标题");
            source.Add(2, "显示表标识和标题");
            BindingSource bdSource = new BindingSource();
            bdSource.DataSource = source;
            comboBox_showContent.DisplayMember = "Value";
            comboBox_showContent.ValueMember = "Key";
            comboBox_showContent.DataSource = bdSource;

            source = new Dictionary<int, string>();
            if (_linkNumAvailable)
            {
                source.Add(0, "用编号表示");
            }
            source.Add(1, "用标识表示");
            source.Add(2, "用中文表示");
            bdSource = new BindingSource();
            bdSource.DataSource = source;
            comboBox_expressMode.DisplayMember = "Value";
            comboBox_expressMode.ValueMember = "Key";
            comboBox_expressMode.DataSource = bdSource;

            Dictionary<int, string> source1 = new Dictionary<int, string>();
            source1.Add(0, "按指标选择");
            source1.Add(1, "整行整列选择");

            comboBox_showContent.SelectedIndex = 1;
            comboBox_expressMode.SelectedIndex = 0;


        }

        private void comboBox_showContent_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Applies the chosen content to _formsFrm and to each FormsFrm with false, then to the
            // selected tab's FormsFrm with true. _formsFrm is also in FormsFrms, so it receives
            // the call twice.
            if (_loadFinished)
            {
                if ((int)comboBox_showContent.SelectedValue == 0)
                {
                    _formShowContent = FormShowContent.fsc_Code;
                    _formsFrm.SetFormShowContent(FormShowContent.fsc_Code, false);
                    foreach (FormsFrm frm in FormsFrms)
                    {
                        frm.SetFormShowContent(FormShowContent.fsc_Code, false);
                    }
                }
                else if ((int)comboBox_showContent.SelectedValue == 1)
                {
                    _formShowContent = FormShowContent.fsc_Title;
                    _formsFrm.SetFormShowContent(FormShowContent.fsc_Title, false);
                    foreach (FormsFrm frm in FormsFrms)
                    {
                        frm.SetFormShowContent(FormShowContent.fsc_Title, false);
                    }
                }
                else if ((int)comboBox_showContent.SelectedValue == 2)
                {
                    _formShowContent = FormShowContent.fsc_CodeAndTitle;
                    _formsFrm.SetFormShowContent(FormShowContent.fsc_CodeAndTitle, false);
                    foreach (FormsFrm frm in FormsFrms)
                    {
                        frm.SetFormShowContent(FormShowContent.fsc_CodeAndTitle, false);
                    }
                }

                FormsFrm formsFrm = GetCurrentFromsFrm();
                if (formsFrm != null)
                {
                    formsFrm.SetFormShowContent(_formShowContent, true);
                }
            }
        }

        private void comboBox_expressMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps _fieldShowMode in step with the chosen key. It enables the row and column
            // wildcards only for link numbers, since the insertion handlers apply them only in
            // that mode. Disabling the boxes does not clear RowFlag or ColFlag.
            if (_loadFinished)
            {
                if ((int)comboBox_expressMode.SelectedValue == 1)
                {
                    _formsFrm.SetFieldShowMode(FieldShowMode.fsm_LinkNum, false);
                    _fieldShowMode = FieldShowMode.fsm_Code;
                    foreach (FormsFrm frm in FormsFrms)
                    {
                        frm.SetFieldShowMode(FieldShowMode.fsm_Code, false);
                    }

                    CB_Col.Enabled = false;
                    CB_Row.Enabled = false;
                }
                else if ((int)comboBox_expressMode.SelectedValue == 0)
                {
                    _formsFrm.SetFieldShowMode(FieldShowMode.fsm_LinkNum, false);
                    _fieldShowMode = FieldShowMode.fsm_LinkNum;
                    foreach (FormsFrm frm in FormsFrms)
                    {
                        frm.SetFieldShowMode(FieldShowMode.fsm_LinkNum, false);
                    }
                    CB_Col.Enabled = true;
                    CB_Row.Enabled = true;
                }
                else if ((int)comboBox_expressMode.SelectedValue == 2)
                {
                    _formsFrm.SetFieldShowMode(FieldShowMode.fsm_Title, false);
                    _fieldShowMode = FieldShowMode.fsm_Title;
                    foreach (FormsFrm frm in FormsFrms)
                    {
                        frm.SetFieldShowMode(FieldShowMode.fsm_Title, false);
                    }
                    CB_Col.Enabled = false;
                    CB_Row.Enabled = false;
                }

                FormsFrm formsFrm = GetCurrentFromsFrm();
                if (formsFrm != null)
                {
                    formsFrm.SetFieldShowMode(_fieldShowMode, true);
                }
            }
        }

        private void comboBox_currentTask_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reloads all form tabs for the chosen task. _loadFinished is cleared meanwhile, so
            // change events raised by the rebuild are ignored. Only the combined group-0 cache
            // entry is dropped; per-group entries stay. Tab 0 is then selected, which is fieldPage
            // when it exists.
            if (_loadFinished)
            {
                _loadFinished = false;
                if (formsByGroupCache.ContainsKey(0))
                {
                    formsByGroupCache.Remove(0);
                }
                _currentTaskId = (int)comboBox_currentTask.SelectedValue;
                loadChildGroup();
                this.GrouptabCon.SelectedIndex = 0;
                _loadFinished = true;
            }
        }
        private void GV_Form_AfterSelectCell(object sender, IJQGridViewEvents_AfterSelectCellEvent e)
        {
            // All FormsFrm instances share gV_Form, so grid events go to the FormsFrm of the
            // selected tab; on a tab without one they are dropped.
            FormsFrm formsFrm = GetCurrentFromsFrm();
            if (formsFrm != null)
            {
                formsFrm.axJQGridView1_AfterSelectCell(sender, e);
            }
        }

        private void gV_Form_BeforeSelectCell(object sender, IJQGridViewEvents_BeforeSelectCellEvent e)
        {
            FormsFrm formsFrm = GetCurrentFromsFrm();
            if (formsFrm != null)
            {
                // _formsFrm_CellClick treats Ctrl+Alt as the request to copy a field name into the
                // explanation, so with both keys held the grid selection is cleared here.
                if ((Control.ModifierKeys & (Keys.Control | Keys.Alt)) == (Keys.Control | Keys.Alt))
                {
                    gV_Form.SelectNone();
                }
            }
        }
        private void GV_Form_OnDblClick(object sender, EventArgs e)
        {
            FormsFrm formsFrm = GetCurrentFromsFrm();
            if (formsFrm != null)
            {
                formsFrm.axJQGridView1_OnDblClick(sender, e);
            }
        }

        private void gV_Form_OnCellClick(object sender, IJQGridViewEvents_OnCellClickEvent e)
        {
            FormsFrm formsFrm = GetCurrentFromsFrm();
            if (formsFrm != null)
            {
                formsFrm.axJQGridView1_OnCellClick(sender, e);
            }
        }

        private void gV_Form_OnKeyUp(object sender, IJQGridViewEvents_OnKeyUpEvent e)
        {
            FormsFrm formsFrm = GetCurrentFromsFrm();
            if (formsFrm != null)
            {
                formsFrm.axJQGridView1_OnKeyUp(sender, e);
            }
        }

        private void gV_Form_OnKeyDown(object sender, IJQGridViewEvents_OnKeyDownEvent e)
        {
            FormsFrm formsFrm = GetCurrentFromsFrm();
            if (formsFrm != null)
            {
                formsFrm.axJQGridView1_OnKeyDown(sender, e);
            }
        }

        private FormsFrm GetCurrentFromsFrm()
        {
            // Returns null when no tab is selected or the tab has no FormsFrm in its Tag, as with
            // fieldPage.
            FormsFrm formsFrm = null;
            if (GrouptabCon.SelectedTab != null
                && GrouptabCon.SelectedTab.Tag != null)
            {
                formsFrm = (FormsFrm)GrouptabCon.SelectedTab.Tag;
            }
            return formsFrm;
        }
        private void reloadForm()
        {
            IList<FormDefine> formsDefines = QueryAllFormDefinesByTask(_currentTaskId);
            _formsFrm.Reload(formsDefines);
        }


        private void fieldTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            fieldList.Items.Clear();
            // A group node clears TableCode, so references built from its fields carry no table
            // prefix; a table node stores its code. The virtual root leaves the list empty and
            // TableCode unchanged. The node Name is parsed back to the ID.
            if (((NodeTag)fieldTree.SelectedNode.Tag).nodeType == NodeType.nt_Group)
            {
                TableCode = "";
                fieldList.Items.AddRange(ReadFieldsForListView(NodeType.nt_Group, Convert.ToInt32(fieldTree.SelectedNode.Name)));
            }

            if (((NodeTag)fieldTree.SelectedNode.Tag).nodeType == NodeType.nt_Table)
            {
                TableCode = ((NodeTag)fieldTree.SelectedNode.Tag).tableCade;
                fieldList.Items.AddRange(ReadFieldsForListView(NodeType.nt_Table, Convert.ToInt32(fieldTree.SelectedNode.Name)));
            }
            fieldList.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
        }


        /// <summary>
        /// 取得字段信息
        /// </summary>
        /// <param name="nodeType"></param>
        /// <param name="parentId"></param>
        public ListViewItem[] ReadFieldsForListView(NodeType nodeType, int parentId)
        {
            // Items show "[code]title", with the FieldDefine in Tag and the ID as Name. Image
            // fields are left out for tables but not for groups; a null field list gives an empty
            // array.
            List<ListViewItem> fieldItems = new List<ListViewItem>();
            if (nodeType == NodeType.nt_Group)
            {
                List<FieldDefine> fields = GetAllFieldsInGroup(parentId);
                if (fields != null)
                {
                    for (int i = 0; i < fields.Count; i++)
                    {
                        ListViewItem item = new ListViewItem("[" + fields[i].Code + "]" + fields[i].Title);
                        item.Tag = fields[i];
                        item.Name = fields[i].ID.ToString();
                        fieldItems.Add(item);
                    }
                }
            }
            else if (nodeType == NodeType.nt_Table)
            {
                List<FieldDefine> fields = GetAllFieldsInTable(parentId);
                if (fields != null)
                {
                    for (int i = 0; i < fields.Count; i++)
                    {
                        if (fields[i].Type != FieldType.fdt_Image)
                        {
                            ListViewItem item = new ListViewItem("[" + fields[i].Code + "]" + fields[i].Title);
                            item.Tag = fields[i];
                            item.Name = fields[i].ID.ToString();
                            fieldItems.Add(item);
                        }
                    }
                }
            }
            return fieldItems.ToArray();
        }

        private void _formsFrm_AfterSelectCell(object sender, EventArgs e)
        {
            // Shows the selected field's name and code and refreshes enumTree.
            if (GrouptabCon.SelectedTab != null
                   && GrouptabCon.SelectedTab.Tag != null)
            {
                FormsFrm formsFrm = (FormsFrm)GrouptabCon.SelectedTab.Tag;
                enumTree.Nodes.Clear();

                if (formsFrm.IfFieldCell)
                {
                    textBox_currentField.Text = formsFrm.CurFieldInfo.FieldName + formsFrm.CurFieldInfo.FieldCodeStr;
                }
                else
                {
                    textBox_currentField.Text = "";
                }

                // The enumeration tree is filled only when loading is allowed, the delegate is
                // set, the cell has a link with a SelectorViewID above 0, and CB_showEnum is
                // checked. Otherwise it stays empty after the Clear above.
                if (LoadTreeViewEnableFlag && LoadTreeView != null && formsFrm.CurFieldInfo != null && formsFrm.CurFieldInfo.link != null
                    && formsFrm.CurFieldInfo.link.SelectorViewID > 0
                    && CB_showEnum.Checked)
                {
                    // EndUpdate runs in finally, so the tree repaints even if LoadTreeView throws.
                    try
                    {
                        enumTree.BeginUpdate();
                        LoadTreeView(enumTree.Nodes, formsFrm.CurFieldInfo.link.SelectorViewID);
                    }
                    finally
                    {
                        enumTree.EndUpdate();
                    }
                }
            }
        }
        private void _formsFrm_CellClick(object sender, EventArgs e)
        {
            // Acts only on cells that have a script. When the FormsFrm reports Ctrl+Alt, the
            // selection in TB_explain is deleted and the cell's field name is inserted at the
            // caret with a leading space, or replaces the selected text; curInx then advances by
            // the inserted length.
            var formsFrm = (FormsFrm)GrouptabCon.SelectedTab.Tag;
            var cell = formsFrm.GV_Form.GridData.GetCell(formsFrm.GV_Form.CurCol, formsFrm.GV_Form.CurRow);
            if (cell.CellScript == null)
                return;
            List<ReturnFieldsInfo> Info = formsFrm.GetCellsSelectedInfo();
            if ((formsFrm.keyEnsure & (Keys.Alt | Keys.Control)) == (Keys.Alt | Keys.Control))
            {
                string FieldName = formsFrm.CurFieldInfo.FieldName;
                TB_explain.Text = TB_explain.Text.Remove(TB_explain.SelectionStart, TB_explain.SelectionLength);
                if (TB_explain.SelectionLength == 0 && FieldName.Trim() != null)
                {
                    TB_explain.Text = TB_explain.Text.Insert(TB_explain.SelectionStart, " " + FieldName.Trim());
                    curInx = curInx + FieldName.Trim().Length + 1;
                }
                else
                {
                    TB_explain.Text = TB_explain.Text.Replace(TB_explain.SelectedText, FieldName.Trim());
                    curInx = curInx + FieldName.Trim().Length;
                }
                setCursorLocation(TB_explain, curInx);
            }
        }

        private void _formsFrm_CellDoubleClick(object sender, EventArgs e)
        {
            #region 账期改动
            // Main insertion path: builds a reference for the first selected cell and writes it
            // into the target box. The period suffix joins a year part and a period part, each
            // included only when its value is a positive integer. Example: year button "+" with 1,
            // period button blank with 3 and unit index 3 give ",+1N,3Y".
            if (CB_Period.Checked)
            {
                PeriodStr = "";
                if (IsPositiveNumber(TB_Year.Text))
                {
                    PeriodStr = PeriodStr = "," + this.Year_bt.Text + TB_Year.Text.Trim() + "N";
                }
                if (IsPositiveNumber(TB_SQ.Text))
                {
                    PeriodStr = PeriodStr + "," + this.Bt_SQ.Text + TB_SQ.Text.Trim() + getChar();
                }
            }
            else
            {
                PeriodStr = "";
            }
            #endregion
            List<ReturnFieldsInfo> Info = new List<ReturnFieldsInfo>();

            FormsFrm formsFrm = (FormsFrm)GrouptabCon.SelectedTab.Tag;

            Info = formsFrm.GetCellsSelectedInfo();

            String str;

            if (formula_explain == true && Info.Count > 0)
            {
                TB_Formula.Text = TB_Formula.Text.Remove(TB_Formula.SelectionStart, TB_Formula.SelectionLength);

                // Tracks which form the formula refers to. -1 or 0 takes the first cell's owner
                // form, and a cell from another form sets 0. Example: form 7, then form 9 gives 0,
                // and a further cell of form 9 gives 9.
                if (CurFormID <= 0)
                {
                    CurFormID = Info[0].OwnerId;
                }
                else if (CurFormID != Info[0].OwnerId)
                {
                    CurFormID = 0;
                }

                // Adopts the cell's task when none is set, or when the cell names a different
                // positive task.
                if (_currentTaskId <= 0)
                {
                    _currentTaskId = Info[0].TaskID;
                }
                else if (Info[0].TaskID > 0 && _currentTaskId != Info[0].TaskID)
                {
                    _currentTaskId = Info[0].TaskID;
                }

                str = Info[0].FieldCodeStr;
                // Wildcards apply only to link-number references. Splitting "T1[3,4]" on '[', ','
                // and ']' gives "T1", "3" and "4". The column wildcard gives "T1[3,*]", the row
                // wildcard "T1[*,4]", and both together "T1[*]", because the last check overrides
                // the others.
                if (_fieldShowMode == FieldShowMode.fsm_LinkNum)
                {
                    string[] str1 = str.Split(new char[] { '[', ',', ']' });
                    if (ColFlag)
                    {
                        str = str1[0] + "[" + str1[1] + ",*]";
                    }
                    if (RowFlag)
                    {
                        str = str1[0] + "[*," + str1[2] + "]";
                    }
                    if (ColFlag == true && RowFlag == true)
                    {
                        str = str1[0] + "[*]";
                    }
                }
                // For a cell in a float-row or float-column region, ",SUM" goes before the first
                // ']', for example "T1[3,4,SUM]".
                if (FloatFlag)
                {
                    if (isFloatRow(Info[0]) == 1)
                    {
                        int index = str.IndexOf(']');
                        str = str.Insert(index, ",SUM");
                    }
                    if (isFloatRow(Info[0]) == 2)
                    {
                        int index = str.IndexOf(']');
                        str = str.Insert(index, ",SUM");
                    }
                }
                // The period suffix also goes before the first ']', for example "T1[3,4,SUM,+1N]".
                int k = str.IndexOf(']');
                if (k >= 0)
                {
                    str = str.Insert(k, PeriodStr);
                }

                // A reference into a task other than the default one gets "@" plus the _LinkId
                // entry at the combo's index, provided _LinkId has that index.
                if (_defaultTaskId > 0)
                {
                    if (_currentTaskId != _defaultTaskId)
                    {
                        if (_LinkId.Count > this.comboBox_currentTask.SelectedIndex)
                        {
                            str = str + "@" + _LinkId[this.comboBox_currentTask.SelectedIndex];
                        }
                    }
                }

                // After any selection is deleted, the reference is inserted at the caret or
                // replaces the selected text, and curInx moves past it.
                if (TB_Formula.SelectionLength == 0)
                {
                    TB_Formula.Text = TB_Formula.Text.Insert(TB_Formula.SelectionStart, str);
                    curInx = curInx + str.Length;
                }
                else
                {
                    TB_Formula.Text = TB_Formula.Text.Replace(TB_Formula.SelectedText, str);
                    curInx = curInx + str.Length;
                }
                setCursorLocation(TB_Formula, curInx);
            }
            else if (Info.Count > 0)
            {
                // When the explanation is the target, the same reference is built, but the form
                // and task tracking above is skipped and a plain insertion adds a leading space.
                TB_explain.Text = TB_explain.Text.Remove(TB_explain.SelectionStart, TB_explain.SelectionLength);
                str = Info[0].FieldCodeStr;
                if (_fieldShowMode == FieldShowMode.fsm_LinkNum)
                {
                    string[] str1 = str.Split(new char[] { '[', ',', ']' });
                    if (ColFlag)
                    {
                        str = str1[0] + "[" + str1[1] + ",*]";
                    }
                    if (RowFlag)
                    {
                        str = str1[0] + "[*," + str1[2] + "]";
                    }
                    if (ColFlag == true && RowFlag == true)
                    {
                        str = str1[0] + "[*]";
                    }
                }
                if (FloatFlag)
                {
                    switch (isFloatRow(Info[0]))
                    {
                        case 1:
                            {
                                int index = str.IndexOf(']');
                                str = str.Insert(index, ",SUM");
                                break;
                            }
                        case 2:
                            {
                                int index = str.IndexOf(']');
                                str = str.Insert(index, ",SUM");
                                break;
                            }
                    }
                }
                int k = str.IndexOf(']');
                if (k >= 0)
                {
                    str = str.Insert(k, PeriodStr);
                }

                if (_defaultTaskId > 0)
                {
                    if (_currentTaskId != _defaultTaskId)
                    {
                        if (_LinkId.Count > this.comboBox_currentTask.SelectedIndex)
                        {
                            str = str + "@" + _LinkId[this.comboBox_currentTask.SelectedIndex];
                        }
                    }
                }

                if (TB_explain.SelectionLength == 0)
                {

                    TB_explain.Text = TB_explain.Text.Insert(TB_explain.SelectionStart, " " + str);
                    curInx = curInx + str.Length + 1;
                }
                else
                {
                    TB_explain.Text = TB_explain.Text.Replace(TB_explain.SelectedText, str);
                    curInx = curInx + str.Length;
                }
                setCursorLocation(TB_explain, curInx);
            }
            else
            {
                // When no field cell is selected, the cell's text without its link is copied into
                // TB_explain, with a leading space when nothing is selected.
                TB_explain.Focus();

                TB_explain.Text = TB_explain.Text.Remove(TB_explain.SelectionStart, TB_explain.SelectionLength);
                if (TB_explain.SelectionLength == 0)
                {
                    TB_explain.Text = TB_explain.Text.Insert(TB_explain.SelectionStart, " " + formsFrm.CellDataWithoutLink.Trim());
                    curInx = curInx + formsFrm.CellDataWithoutLink.Trim().Length + 1;
                }
                else
                {
                    TB_explain.Text = TB_explain.Text.Replace(TB_explain.SelectedText, formsFrm.CellDataWithoutLink.Trim());
                    curInx = curInx + formsFrm.CellDataWithoutLink.Trim().Length;
                }
                setCursorLocation(TB_explain, curInx);
            }
            TB_Formula.ScrollToCaret();
        }

        private void _formsFrm_KeyDown(object sender, EventArgs e)
        {

        }

        private void _formsFrm_KeyUp(object sender, EventArgs e)
        {

        }

        private void _formsFrm_TabClick(object sender, EventArgs e)
        {
            // Inserts the title of the form whose tab was clicked into TB_explain; the caret is
            // moved even when no form is returned.
            FormsFrm f = (FormsFrm)sender;
            FormDefine fd = f.GetSelectedTabInfo();
            if (fd != null)
            {
                if (TB_explain.SelectionLength == 0)
                {
                    TB_explain.Text = TB_explain.Text.Insert(TB_explain.SelectionStart, " " + fd.Title);
                    curInx = curInx + fd.Title.Length + 1;
                }
                else
                {
                    TB_explain.Text = TB_explain.Text.Replace(TB_explain.SelectedText, fd.Title);
                    curInx = curInx + fd.Title.Length;
                }
            }
            setCursorLocation(TB_explain, curInx);
        }
        private int isFloatRow(ReturnFieldsInfo FieldsInfo)
        {
            // Returns 1 for a float-row region, 2 for a float-column region, and 0 when the cell
            // has no data link or another region kind. Callers add ",SUM" for 1 and 2 alike.
            DataLinkDefine dataLinkDefine = QueryDataLinkDefine(FieldsInfo.OwnerId, FieldsInfo.FieldPosX, FieldsInfo.FieldPosY);
            if (dataLinkDefine != null)
            {
                DataRegionDefine dataRegionDefine = QueryDataRegionDefine(dataLinkDefine.DataRegionID);
                if (dataRegionDefine.RegionKind == DataRegionKind.drt_FloatRow)
                {
                    return 1;
                }
                else if (dataRegionDefine.RegionKind == DataRegionKind.drt_FloatCol)
                {
                    return 2;
                }
            }
            return 0;
        }

        private void fieldList_Click(object sender, EventArgs e)
        {
            // Shows the field's code and title. The enumeration tree is loaded from ReferField
            // only when the field has one, LoadTreeViewByFieldId is set and CB_showEnum is
            // checked. It is cleared when there is no reference, no delegate, no Tag, or the load
            // returns false. It is left as is when the box is unchecked.
            bool flag = false;
            FieldDefine fieldDefine = (FieldDefine)fieldList.Items[fieldList.SelectedIndices[0]].Tag;
            if (fieldDefine != null)
            {
                textBox_currentField.Text = fieldDefine.Code + fieldDefine.Title;
                flag = fieldDefine.ReferField > 0 && this.LoadTreeViewByFieldId != null;
                if (flag && CB_showEnum.Checked)
                {
                    flag = this.LoadTreeViewByFieldId(this.enumTree.Nodes, fieldDefine.ReferField);
                }
            }
            else
            {
                textBox_currentField.Text = "";
            }
            if (!flag)
            {
                enumTree.Nodes.Clear();
            }
        }

        private void fieldList_DoubleClick(object sender, EventArgs e)
        {
            // Builds the same period suffix as the grid path, adding the unit letter only when it
            // is not empty.
            if (CB_Period.Checked)
            {
                PeriodStr = "";
                if (IsPositiveNumber(TB_Year.Text))
                {
                    PeriodStr = PeriodStr = "," + this.Year_bt.Text + TB_Year.Text.Trim() + "N";
                }
                if (IsPositiveNumber(TB_SQ.Text))
                {
                    PeriodStr = PeriodStr + "," + this.Bt_SQ.Text + TB_SQ.Text.Trim();
                    if (getChar() != "")
                    {
                        PeriodStr = PeriodStr + getChar();
                    }

                }
            }
            else
            {
                PeriodStr = "";
            }
            string str;
            // Builds TableCode, '[', the field code, the period suffix and ']', for example
            // "T1[F01,+1N]", and inserts it at curInx. Wildcards, float sums and task suffixes are
            // not applied to list fields.
            if (formula_explain)
            {
                TB_Formula.Text = TB_Formula.Text.Remove(TB_Formula.SelectionStart, TB_Formula.SelectionLength);
                str = "";
                string[] ss = new string[5];
                ss[0] = TableCode;
                ss[1] = "[";
                ss[2] = ((FieldDefine)fieldList.Items[fieldList.SelectedIndices[0]].Tag).Code;
                ss[3] = PeriodStr;
                ss[4] = "]";
                str = String.Concat(ss);
                TB_Formula.Text = TB_Formula.Text.Insert(curInx, str);
                curInx = curInx + str.Length;
                setCursorLocation(TB_Formula, curInx);
            }
            else
            {
                TB_explain.Text = TB_explain.Text.Remove(TB_explain.SelectionStart, TB_explain.SelectionLength);
                str = "";
                string[] ss = new string[5];
                ss[0] = TableCode;
                ss[1] = "[";
                ss[2] = ((FieldDefine)fieldList.Items[fieldList.SelectedIndices[0]].Tag).Code;
                ss[3] = PeriodStr;
                ss[4] = "]";
                str = String.Concat(ss);
                TB_explain.Text = TB_explain.Text.Insert(curInx, str);
                curInx = curInx + str.Length;
                setCursorLocation(TB_explain, curInx);
            }
            TB_Formula.ScrollToCaret();
        }

        private void setCursorLocation(TextBox text, int location)
        {
            // Moves the caret, then focuses the box. When focus arrives from another control, the
            // box's Enter handler re-reads SelectionStart into curInx, which matches the value
            // just set.
            text.SelectionStart = location;
            text.Focus();
            int len = text.Text.Length;
        }
        private void TB_Formula_Enter(object sender, EventArgs e)
        {
            // Enter and Click both run the GotFocus helpers, which keep formula_explain and curInx
            // current.
            TB_Formula_GotFocus(sender, e);
        }

        private void TB_explain_Enter(object sender, EventArgs e)
        {
            TB_explain_GotFocus(sender, e);
        }

        private void TB_Formula_Click(object sender, EventArgs e)
        {
            TB_Formula_GotFocus(sender, e);
            // A Ctrl+Alt click inside a "[row,col]" reference adds a readable form of it to
            // TB_explain.
            if ((Control.ModifierKeys & (Keys.Control | Keys.Alt)) == (Keys.Control | Keys.Alt)
                && !string.IsNullOrEmpty(TB_Formula.Text))
            {
                string strFormulaText = TB_Formula.Text;
                int curInffalg = curInx;
                int nextfalg = curInx;
                int strlen = strFormulaText.Length;
                int index = strFormulaText.IndexOf('=');
                string pdstr = index >= 0 ? strFormulaText.Substring(0, index) : strFormulaText;
                // Scans right from the caret. A '[' found first means the caret is not inside a
                // reference; a ']' found first starts a scan left to the matching '['. With no
                // ']', the right index runs to the end of the text while the left one stays at the
                // caret, so the test below fails.
                for (; nextfalg < strFormulaText.Length; nextfalg++)
                {
                    string zfstr = null;
                    zfstr = strFormulaText[nextfalg].ToString();
                    if (strFormulaText[nextfalg].Equals('['))
                    {
                        nextfalg = curInx;
                        break;
                    }
                    else if (strFormulaText[nextfalg].Equals(']'))
                    {
                        for (; curInffalg > 0; curInffalg--)
                        {
                            if (strFormulaText[curInffalg].Equals('['))
                            {
                                break;
                            }
                        }
                        break;
                    }

                }
                // Example: in "A[3,4]=B[5,6]" with the caret at 2, the scans give 1 and 5, the
                // substring is "[3,4]", the row is "3" and the column "4". Since the caret is left
                // of '=' at 6, the text "3行4列" is inserted.
                if (curInx > curInffalg && curInx < nextfalg)
                {
                    string str = strFormulaText.Substring(curInffalg, nextfalg - curInffalg + 1);
                    int strindex = str.IndexOf(",");
                    string hang = str.Substring(1, strindex - 1);
                    string lie = str.Substring(strindex + 1, str.Length - 2 - strindex);
                    string explain = "";
                    if (curInx < index)
                    {
                        explain = hang + "行" + lie + "列";
                    }
                    else
                    {
                        // Right of '=', the column's header text is read from the grid at column
                        // col plus GIndex plus 1 and row GDiff minus 1, both taken from
                        // GetDataLinkPosDiff.
                        string fieldValueExpress = "";
                        int hangnumber = int.Parse(hang);
                        int liennumber = int.Parse(lie);
                        FormsFrm formsFrm = (FormsFrm)GrouptabCon.SelectedTab.Tag;
                        int GIndex = 0;
                        int GDiff = formsFrm.GetDataLinkPosDiff(ref GIndex);
                        fieldValueExpress = formsFrm.GV_Form.GridData.GetCell(liennumber + GIndex + 1, GDiff - 1).CellData;
                        explain = hang + "行" + fieldValueExpress;
                    }
                    // Insertion uses curExplainInx, because curInx belongs to the formula box
                    // here.
                    if (TB_explain.SelectionLength == 0)
                    {
                        TB_explain.Text = TB_explain.Text.Insert(curExplainInx, " " + explain);
                        curExplainInx = curExplainInx + explain.Length + 1;
                    }
                    else
                    {
                        TB_explain.Text = TB_explain.Text.Replace(TB_explain.SelectedText, explain);
                        curExplainInx = curExplainInx + explain.Length;
                    }
                    setCursorLocation(TB_explain, curExplainInx);
                }
            }
        }

        private void TB_explain_Click(object sender, EventArgs e)
        {
            TB_explain_GotFocus(sender, e);
        }

        private void checkBox4_CheckedChanged(object sender, EventArgs e)
        {
            // The enumeration panel is visible exactly while CB_showEnum is checked.
            b_right_panel.Visible = CB_showEnum.Checked;
        }

        private void Formula_Tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (TV_FormulaTree.TreeView.SelectedNode.Tag != null)
            {
                Formula formula = (Formula)TV_FormulaTree.TreeView.SelectedNode.Tag;
                TB_Description.Text = formula.Description;
                if ((Control.ModifierKeys & (Keys.Control | Keys.Alt)) == (Keys.Control | Keys.Alt))
                {
                    if (TB_explain.SelectionLength == 0)
                    {
                        TB_explain.Text = TB_explain.Text.Insert(TB_explain.SelectionStart, " " + formula.Description);
                        curInx = curInx + formula.Description.Length + 1;
                    }
                    else
                    {
                        TB_explain.Text = TB_explain.Text.Replace(TB_explain.SelectedText, formula.Description);
                        curInx = curInx + formula.Description.Length;
                    }
                    setCursorLocation(TB_explain, curInx);
                }
            }
        }

        private void TB_Formula_KeyUp(object sender, KeyEventArgs e)
        {
            // Keeps curInx at the caret after typing or arrow keys.
            curInx = TB_Formula.SelectionStart;
        }

        private void TB_explain_KeyUp(object sender, KeyEventArgs e)
        {
            curInx = TB_explain.SelectionStart;
        }

        private void enumTree_DoubleClick(object sender, EventArgs e)
        {
            // Inserts the node's Tag, which must be a string, wrapped in double quotes at curInx;
            // for example, Tag 01 becomes "01" with the quotes. Nodes without a Tag are ignored.
            if (enumTree.SelectedNode.Tag != null)
            {
                string str;
                if (formula_explain)
                {
                    TB_Formula.Text = TB_Formula.Text.Remove(TB_Formula.SelectionStart, TB_Formula.SelectionLength);
                    str = "\"" + (string)enumTree.SelectedNode.Tag + "\"";
                    TB_Formula.Text = TB_Formula.Text.Insert(curInx, str);
                    curInx = curInx + str.Length;
                    setCursorLocation(TB_Formula, curInx);
                }
                else
                {
                    TB_explain.Text = TB_explain.Text.Remove(TB_explain.SelectionStart, TB_explain.SelectionLength);
                    str = "\"" + (string)enumTree.SelectedNode.Tag + "\"";
                    TB_explain.Text = TB_explain.Text.Insert(curInx, str);
                    curInx = curInx + str.Length;
                    setCursorLocation(TB_explain, curInx);
                }
            }
        }

        private void CB_Period_CheckedChanged(object sender, EventArgs e)
        {
            // Shows the year and period inputs only while the period option is checked.
            if (((CheckBox)sender).Checked)
            {
                dataTimePanel.Visible = true;
            }
            else
            {
                dataTimePanel.Visible = false;
            }
        }

        private static bool IsPositiveNumber(string text)
        {
            int value;
            // True only for an integer above 0 after trimming: " 12 " passes, while "0", "-1", ""
            // and "1.5" fail.
            return int.TryParse(text.Trim(), out value) && value > 0;
        }

        private string getChar()
        {
            // Maps the period-unit combo index to a one-letter suffix; index 8, the empty item,
            // and no selection give an empty string.
            switch (CB_Char.SelectedIndex)
            {
                case 0: return "N";
                case 1: return "H";
                case 2: return "J";
                case 3: return "Y";
                case 4: return "X";
                case 5: return "R";
                case 6: return "Z";
                case 7: return "B";
                default: return "";
            }
        }

        private void CB_Row_CheckedChanged(object sender, EventArgs e)
        {
            // Mirrors the check box into RowFlag, which the grid double-click handlers read.
            if (((CheckBox)sender).Checked)
            {
                RowFlag = true;
            }
            else
            {
                RowFlag = false;
            }
        }

        private void CB_Col_CheckedChanged(object sender, EventArgs e)
        {
            // Mirrors the check box into ColFlag, which the grid double-click handlers read.
            if (((CheckBox)sender).Checked)
            {
                ColFlag = true;
            }
            else
            {
                ColFlag = false;
            }
        }

        private void CB_Float_CheckedChanged(object sender, EventArgs e)
        {
            // Mirrors the check box into FloatFlag, which the grid double-click handlers read.
            if (((CheckBox)sender).Checked)
            {
                FloatFlag = true;
            }
            else
            {
                FloatFlag = false;
            }
        }
        private void GrouptabCon_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Enables the grid-only options for tabs that host a FormsFrm and disables them for
            // fieldPage.
            if (GrouptabCon.SelectedTab != null)
            {
                if (GrouptabCon.SelectedTab.Tag == null)
                {
                    CB_Col.Enabled = false;
                    CB_Row.Enabled = false;
                    CB_Float.Enabled = false;
                    taskgroupBox.Enabled = false;
                    showgroupBox.Enabled = false;
                    expressgroupBox.Enabled = false;

                    // On fieldPage the enumeration option stays usable only when
                    // LoadTreeViewByFieldId is set, and the panel shows only when that option is
                    // both checked and enabled.
                    CB_showEnum.Enabled = false || (this.LoadTreeViewByFieldId != null);
                    b_right_panel.Visible = CB_showEnum.Checked && CB_showEnum.Enabled;
                    return;
                }
                this.CB_Col.Enabled = true;
                this.CB_Row.Enabled = true;
                this.CB_Float.Enabled = true;
                taskgroupBox.Enabled = true;
                showgroupBox.Enabled = true;
                expressgroupBox.Enabled = true;

                this.CB_showEnum.Enabled = true;
                this.b_right_panel.Visible = this.CB_showEnum.Checked;
                FormsFrm formsFrm = (FormsFrm)GrouptabCon.SelectedTab.Tag;
                // Shows the tab's FormsFrm. When showing it leaves FormSelIndex unchanged,
                // ChangeFormSel(true) is called; then the current show content is applied.
                int selIndex = formsFrm.FormSelIndex;
                // The wait cursor covers the possibly slow Show and is reset once the tab is
                // ready.
                Cursor.Current = Cursors.WaitCursor;
                formsFrm.Show();
                if (selIndex == formsFrm.FormSelIndex)
                {
                    formsFrm.ChangeFormSel(true);
                }
                formsFrm.SetFormShowContent(_formShowContent, true);
                Cursor.Current = Cursors.Default;
            }
        }
        #endregion

        private void GrouptabCon_Click(object sender, EventArgs e)
        {
            // A Ctrl+Alt click on a group tab inserts the tab's text into TB_explain; fieldPage,
            // which has no FormsFrm, is ignored.
            FormsFrm formsFrm = null;
            if (GrouptabCon.SelectedTab.Tag != null)
            {
                formsFrm = (FormsFrm)GrouptabCon.SelectedTab.Tag;
            }
            if ((Control.ModifierKeys & (Keys.Control | Keys.Alt)) == (Keys.Control | Keys.Alt)
                && formsFrm != null)
            {
                string tp = GrouptabCon.SelectedTab.Text;
                if (TB_explain.SelectionLength == 0)
                {
                    TB_explain.Text = TB_explain.Text.Insert(TB_explain.SelectionStart, " " + tp);
                    curInx = curInx + tp.Length + 1;
                }
                else
                {
                    TB_explain.Text = TB_explain.Text.Replace(TB_explain.SelectedText, tp);
                    curInx = curInx + tp.Length;
                }
                setCursorLocation(TB_explain, curInx);
            }
        }
        private void GrouptabCon_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void TB_Formula_TextChanged(object sender, EventArgs e)
        {
            // Any edit clears CheckFlag, so OK checks again.
            CheckFlag = false;
            // In manager mode the formula is marked changed once its trimmed text differs from the
            // stored expression, and its ID is added at most once.
            if (CallInType == CallInType.Ct_FormulaManager)
            {
                int formulaId = FormulaIDList[FormulaIndex];
                if (!TB_Formula.Text.Trim().Equals(Formulas[formulaId].Expression))
                    if (ReturnListID.IndexOf(formulaId) < 0)
                        ReturnListID.Add(FormulaIDList[FormulaIndex]);
            }
            TB_Formula.ScrollToCaret();
        }
        #region 数据输出
        public List<string> getReturn()
        {
            // Returns the trimmed formula, the trimmed explanation and CheckFormulaStr, in that
            // order.
            List<string> strs = new List<string>();
            strs.Add(TB_Formula.Text.Trim());
            strs.Add(TB_explain.Text.Trim());
            strs.Add(CheckFormulaStr);
            return strs;
        }

        public List<int> getReturnListID()
        {
            // Meant for the formula-manager constructors, which create ReturnListID and
            // oldFormulas. Each changed copy is written into the caller's dictionary. New IDs from
            // CreateFormulaDefine are added as the objects themselves; existing ones are updated
            // with CopyFrom, so the caller's objects keep their identity. After a close without OK
            // the list is empty and nothing is copied.
            foreach (int id in ReturnListID)
            {
                if (!oldFormulas.ContainsKey(id))
                {
                    oldFormulas.Add(id, Formulas[id]);
                }
                else
                {
                    oldFormulas[id].CopyFrom(Formulas[id]);
                }
            }
            return ReturnListID;
        }
        #endregion
        private void button4_Click(object sender, EventArgs e)
        {
            // Cycles the year button: blank with the current year (an absolute year), then "+"
            // with 0, then "-" with 0, then back to blank. The button text becomes the sign in the
            // period suffix, so "+" with 2 gives ",+2N".
            switch (YearBtFalg)
            {
                case BTType.bt_Null:
                    YearBtFalg = BTType.bt_Add;
                    Year_bt.Text = "+";
                    TB_Year.Text = "0";
                    break;
                case BTType.bt_Add:
                    YearBtFalg = BTType.bt_Sub;
                    Year_bt.Text = "-";
                    TB_Year.Text = "0";
                    break;
                case BTType.bt_Sub:
                    YearBtFalg = BTType.bt_Null;
                    Year_bt.Text = "";
                    TB_Year.Text = DateTime.Now.Year.ToString();
                    break;
            }
        }

        private void Bt_SQ_Click(object sender, EventArgs e)
        {
            // Same cycle for the period button, which resets to the current month when it returns
            // to blank.
            switch (SQBtFlag)
            {
                case BTType.bt_Null:
                    SQBtFlag = BTType.bt_Add;
                    Bt_SQ.Text = "+";
                    TB_SQ.Text = "0";
                    break;
                case BTType.bt_Add:
                    SQBtFlag = BTType.bt_Sub;
                    Bt_SQ.Text = "-";
                    TB_SQ.Text = "0";
                    break;
                case BTType.bt_Sub:
                    SQBtFlag = BTType.bt_Null;
                    Bt_SQ.Text = "";
                    TB_SQ.Text = DateTime.Now.Month.ToString();
                    break;
            }

        }

        private void button1_Click(object sender, EventArgs e)
        {
            // OK. If the check button has run and the formula has not changed since, it closes
            // with OK without another check, whatever that check returned.
            this._isConfrim = true;
            if (!CheckFlag)
            {
                if (CheckFormula != null)
                {
                    // Checks run against the default task when there is one, and otherwise against
                    // the current task.
                    int exprAreaId = _defaultTaskId > 0 ? _defaultTaskId : _currentTaskId;
                    try
                    {
                        string result;
                        switch (CallInType)
                        {
                            case CallInType.Ct_Default:
                                // In default mode a form ID of -1 becomes 0 before checking.
                                if (CurFormID == -1)
                                {
                                    CurFormID = 0;
                                }
                                result = string.Empty;
                                if (AnalFetchFormulaCheck != null && fromAnalForm)
                                {
                                    result = AnalFetchFormulaCheck(exprAreaId, SubFormid, TB_Formula.Text.Trim(), analFetchFormula);
                                }
                                else
                                {
                                    result = CheckFormula(exprType, exprAreaId, CurFormID, TB_Formula.Text.Trim(), String.Empty);
                                }
                                // Success sets CheckFormulaStr and closes with OK. On an error the
                                // user may still close with OK, which leaves CheckFormulaStr
                                // unchanged.
                                if (string.IsNullOrEmpty(result))
                                {
                                    CommonMsgDlg.MsgDlg("提示", "公式正确！");
                                    CheckFormulaStr = "true";
                                    this.DialogResult = DialogResult.OK;
                                    Close();
                                }
                                else
                                {
                                    CommonMsgDlg.MsgDlg("提示", "公式错误:" + result);
                                    if (CommonMsgDlg.YesNoDlg("提示", "是否要退出公式生成器？") == DialogResult.Yes)
                                    {
                                        this.DialogResult = DialogResult.OK;
                                        Close();
                                    }
                                }
                                break;
                            case CallInType.Ct_FormulaManager:
                                // Manager mode first saves the box texts into the current copy, so
                                // the check sees the edited expression.
                                int formulaId = FormulaIDList[FormulaIndex];
                                Formulas[formulaId].Expression = TB_Formula.Text.Trim();
                                Formulas[formulaId].Description = TB_explain.Text.Trim();

                                FormulaDefine formulaDefine = Formulas[formulaId];
                                result = string.Empty;

                                // Without _setCheckType, each enabled use of the formula (check,
                                // calculate, balance) gets its own CheckFormula call. The
                                // non-empty verify and calculate messages are labelled into
                                // result, and a calculate message already contained in result is
                                // not added again.
                                if (!this._setCheckType)
                                {
                                    string messageVerify = string.Empty;
                                    if (formulaDefine.UseCheck)
                                    {
                                        messageVerify = CheckFormula(BusinessInterface.CheckExprType.CET_Verify, exprAreaId, formulaDefine.FormID, formulaDefine.Expression, formulaDefine.DataItems);// 审核检查
                                    }
                                    string messageCalc = string.Empty;
                                    if (formulaDefine.UseCalculate)
                                    {
                                        messageCalc = CheckFormula(BusinessInterface.CheckExprType.CET_Calc, exprAreaId, formulaDefine.FormID, formulaDefine.Expression, formulaDefine.DataItems);// 运算检查
                                    }
                                    string messageAdjust = string.Empty;
                                    if (formulaDefine.UseBalance)
                                    {
                                        result += CheckFormula(BusinessInterface.CheckExprType.CET_Balance, exprAreaId, formulaDefine.FormID, formulaDefine.Expression, formulaDefine.DataItems);// 平衡调整检查
                                    }
                                    if (!string.IsNullOrEmpty(messageVerify))
                                    {
                                        result = string.Format("[审核检查]{0}", messageVerify);
                                    }
                                    if (!string.IsNullOrEmpty(messageCalc) && (result.IndexOf(messageCalc) < 0))
                                    {
                                        result += string.Format(";[运算检查]{0}", messageCalc);
                                    }
                                    if (!string.IsNullOrEmpty(messageAdjust) && (result.IndexOf(messageAdjust) < 0))
                                    {
                                        result += string.Format(";[平衡调整检查]{0}", messageAdjust);
                                    }
                                }
                                else
                                {
                                    result += CheckFormula(exprType, exprAreaId, formulaDefine.FormID, formulaDefine.Expression, formulaDefine.DataItems);
                                }

                                // On errors the user is asked whether to leave: yes closes with
                                // OK, and no keeps the dialog open. Success sets CheckFormulaStr
                                // and closes.
                                if (!string.IsNullOrEmpty(result))
                                {
                                    if (CommonMsgDlg.YesNoDlg("提示", "公式中存在错误" + result + "\n是否要退出公式生成器") == DialogResult.Yes)
                                    {
                                        this.DialogResult = DialogResult.OK;
                                        Close();
                                        return;
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                                else
                                {
                                    CommonMsgDlg.MsgDlg("提示", "公式正确！");
                                    CheckFormulaStr = "true";
                                    this.DialogResult = DialogResult.OK;
                                    Close();
                                }
                                break;
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from the checkers shows a server error and leaves the
                        // dialog open.
                        CommonMsgDlg.ErrorDlg("出错", "错误:服务器无法处理请求！");
                    }
                }
                else
                {
                    // Without a checker the result is "false", and the user may still close with
                    // OK.
                    CheckFormulaStr = "false";

                    if (CommonMsgDlg.YesNoDlg("提示", "检查失败，没有可调用的检查方法\n是否要退出公式生成器？") == DialogResult.Yes)
                    {
                        this.DialogResult = DialogResult.OK;
                        Close();
                    }
                }
            }
            else
            {
                this.DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Cancel reports DialogResult.No to the caller.
            this.DialogResult = DialogResult.No;
            Close();
        }


        private void BT_Check_Click(object sender, EventArgs e)
        {
            // Checks without closing and sets CheckFlag, so a following OK skips its own check.
            CheckFlag = true;
            if (CheckFormula != null)
            {
                int exprAreaId = _defaultTaskId > 0 ? _defaultTaskId : _currentTaskId;

                // Picks the form ID. -1 becomes SubFormid when one is set, otherwise 0; a known
                // form that differs from a set SubFormid becomes 0. The default-mode call below
                // passes SubFormid itself.
                if (CurFormID == -1)
                {
                    CurFormID = 0;
                    if (SubFormid > 0)
                    {
                        CurFormID = SubFormid;
                    }
                }
                else if (SubFormid > 0 && CurFormID >= 0 && SubFormid != CurFormID)
                {
                    CurFormID = 0;
                }
                try
                {
                    string result;
                    switch (CallInType)
                    {
                        case CallInType.Ct_Default:
                            result = string.Empty;
                            if (AnalFetchFormulaCheck != null && fromAnalForm)
                            {
                                result = AnalFetchFormulaCheck(exprAreaId, SubFormid, TB_Formula.Text.Trim(), analFetchFormula);
                            }
                            else
                            {
                                result = CheckFormula(exprType, exprAreaId, SubFormid, TB_Formula.Text.Trim(), String.Empty);
                            }
                            if (string.IsNullOrEmpty(result))
                            {
                                CommonMsgDlg.MsgDlg("提示", "公式正确！");
                                CheckFormulaStr = "true";

                            }
                            else
                            {
                                CommonMsgDlg.MsgDlg("提示", ("公式错误:" + result));
                            }
                            break;
                        case CallInType.Ct_FormulaManager:
                            result = "";

                            // The edited texts are saved into the current copy before checking.
                            FormulaDefine formulaDefine = Formulas[FormulaIDList[FormulaIndex]];
                            formulaDefine.Expression = TB_Formula.Text.Trim();
                            formulaDefine.Description = TB_explain.Text.Trim();

                            // Each enabled use gets its own call. The messages are labelled and
                            // joined with ';', and a message already contained in the text is
                            // skipped. Example: verify "x" and calculate "y" give
                            // "[审核检查]x;[运算检查]y".
                            if (!this._setCheckType)
                            {
                                string messageVerify = string.Empty;
                                if (formulaDefine.UseCheck)
                                {
                                    messageVerify = CheckFormula(BusinessInterface.CheckExprType.CET_Verify, exprAreaId, formulaDefine.FormID, formulaDefine.Expression, formulaDefine.DataItems);// 审核检查
                                }
                                string messageCalc = string.Empty;
                                if (formulaDefine.UseCalculate)
                                {
                                    messageCalc = CheckFormula(BusinessInterface.CheckExprType.CET_Calc, exprAreaId, formulaDefine.FormID, formulaDefine.Expression, formulaDefine.DataItems);// 运算检查
                                }
                                string messageAdjust = string.Empty;
                                if (formulaDefine.UseBalance)
                                {
                                    messageAdjust = CheckFormula(BusinessInterface.CheckExprType.CET_Balance, exprAreaId, formulaDefine.FormID, formulaDefine.Expression, formulaDefine.DataItems);// 平衡调整检查
                                }
                                if (!string.IsNullOrEmpty(messageVerify))
                                {
                                    result = string.Format("[审核检查]{0}", messageVerify);
                                }
                                if (!string.IsNullOrEmpty(messageCalc) && (result.IndexOf(messageCalc) < 0))
                                {
                                    if (!string.IsNullOrEmpty(result))
                                    {
                                        result += ";";
                                    }
                                    result += string.Format("[运算检查]{0}", messageCalc);
                                }
                                if (!string.IsNullOrEmpty(messageAdjust) && (result.IndexOf(messageAdjust) < 0))
                                {
                                    if (!string.IsNullOrEmpty(result))
                                    {
                                        result += ";";
                                    }
                                    result += string.Format("[平衡调整检查]{0}", messageAdjust);
                                }
                            }
                            else
                            {
                                result = CheckFormula(exprType, exprAreaId, formulaDefine.FormID, formulaDefine.Expression, formulaDefine.DataItems);
                            }

                            if (!string.IsNullOrEmpty(result))
                            {
                                CommonMsgDlg.MsgDlg("提示", "公式错误:" + result);
                            }
                            else
                            {
                                CommonMsgDlg.MsgDlg("提示", "公式正确！");
                                CheckFormulaStr = "true";
                            }
                            break;
                    }
                }
                catch (Exception err)
                {
                    // Exceptions are shown with their message, and the dialog stays open.
                    MessageDialogEx.Show(this, "错误", "服务器无法处理请求！", err.Message);
                }
            }
            else
            {
                CheckFormulaStr = "false";
                CommonMsgDlg.MsgDlg("提示", "检查失败，没有可调用的检查方法！");
            }
        }

        private void Bt_Year_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (TV_FormulaTree.TreeView.SelectedNode != null && TV_FormulaTree.TreeView.SelectedNode.Tag != null)
            {
                if (formula_explain)
                {
                    string selectText = TB_Formula.SelectedText;
                    string str = ((Formula)TV_FormulaTree.TreeView.SelectedNode.Tag).Sign;
                    if (selectText != "")
                    {
                        curInx = TB_Formula.SelectionStart;
                        string s = TB_Formula.Text;
                        string s1 = s.Remove(curInx, selectText.Length);
                        TB_Formula.Text = s1.Insert(curInx, str);
                        curInx = curInx + str.Length - ((Formula)TV_FormulaTree.TreeView.SelectedNode.Tag).Position;
                        TB_Formula.Text = TB_Formula.Text.Insert(curInx, selectText);
                        curInx = curInx + selectText.Length + ((Formula)TV_FormulaTree.TreeView.SelectedNode.Tag).MoveNum;
                        setCursorLocation(TB_Formula, curInx);
                    }
                    else
                    {
                        TB_Formula.Text = TB_Formula.Text.Insert(curInx, str);
                        curInx = curInx + str.Length - ((Formula)TV_FormulaTree.TreeView.SelectedNode.Tag).Position;
                        setCursorLocation(TB_Formula, curInx);
                    }
                }
                else
                {
                    string selectText = TB_explain.SelectedText;
                    string str = ((Formula)TV_FormulaTree.TreeView.SelectedNode.Tag).Sign;
                    if (selectText != "")
                    {
                        curInx = TB_explain.SelectionStart;
                        string s = TB_explain.Text;
                        string s1 = s.Remove(curInx, selectText.Length);
                        TB_explain.Text = s1.Insert(curInx, str);
                        curInx = curInx + str.Length - ((Formula)TV_FormulaTree.TreeView.SelectedNode.Tag).Position;
                        TB_explain.Text = TB_explain.Text.Insert(curInx, selectText);
                        curInx = curInx + selectText.Length + ((Formula)TV_FormulaTree.TreeView.SelectedNode.Tag).MoveNum;
                        setCursorLocation(TB_explain, curInx);
                    }
                    else
                    {
                        TB_explain.Text = TB_explain.Text.Insert(curInx, str);
                        curInx = curInx + str.Length - ((Formula)TV_FormulaTree.TreeView.SelectedNode.Tag).Position;
                        setCursorLocation(TB_explain, curInx);
                    }
                }
            }
        }

        private void BT_UP_Click(object sender, EventArgs e)
        {
            // Saves and checks the current formula, then moves to the previous one.
            Formulas[FormulaIDList[FormulaIndex]].Expression = TB_Formula.Text.Trim();
            Formulas[FormulaIDList[FormulaIndex]].Description = TB_explain.Text.Trim();

            string messageBoxShow = "";

            FormulaDefine formulaDefine = Formulas[FormulaIDList[FormulaIndex]];
            formulaDefine.Expression = TB_Formula.Text.Trim();
            formulaDefine.Description = TB_explain.Text.Trim();

            // Checks here use _currentTaskId and skip any use whose checker is missing; messages
            // are joined as in BT_Check_Click.
            string messageVerify = string.Empty;
            if (formulaDefine.UseCheck && CheckFormula != null)
            {
                messageVerify = CheckFormula(BusinessInterface.CheckExprType.CET_Verify, _currentTaskId, formulaDefine.FormID, formulaDefine.Expression, formulaDefine.DataItems);// 审核检查
            }
            string messageCalc = string.Empty;
            if (formulaDefine.UseCalculate && CheckFormula != null)
            {
                messageCalc = CheckFormula(BusinessInterface.CheckExprType.CET_Calc, _currentTaskId, formulaDefine.FormID, formulaDefine.Expression, formulaDefine.DataItems);// 运算检查
            }
            string messageAdjust = string.Empty;
            if (formulaDefine.UseBalance && CheckFormula != null)
            {
                messageAdjust = CheckFormula(BusinessInterface.CheckExprType.CET_Balance, _currentTaskId, formulaDefine.FormID, formulaDefine.Expression, formulaDefine.DataItems);// 平衡调整检查
            }
            if (!string.IsNullOrEmpty(messageVerify))
            {
                messageBoxShow = string.Format("[审核检查]{0}", messageVerify);
            }
            if (!string.IsNullOrEmpty(messageCalc) && (messageBoxShow.IndexOf(messageCalc) < 0))
            {
                if (!string.IsNullOrEmpty(messageBoxShow))
                {
                    messageBoxShow += ";";
                }
                messageBoxShow += string.Format("[运算检查]{0}", messageCalc);
            }
            if (!string.IsNullOrEmpty(messageAdjust) && (messageBoxShow.IndexOf(messageAdjust) < 0))
            {
                if (!string.IsNullOrEmpty(messageBoxShow))
                {
                    messageBoxShow += ";";
                }
                messageBoxShow += string.Format("[平衡调整检查]{0}", messageAdjust);
            }

            // On errors, answering No to the prompt keeps the current formula; any other answer
            // moves on.
            if (!string.IsNullOrEmpty(messageBoxShow))
            {
                if (CommonMsgDlg.YesNoDlg("提示", "公式错误:" + messageBoxShow + "\n 是否继续编辑") == DialogResult.No)
                {
                    return;
                }
            }

            // Up is disabled on reaching index 0, and Down is re-enabled since there is now a
            // formula below.
            FormulaIndex--;
            if (FormulaIndex == 0)
            {
                BT_UP.Enabled = false;
                BT_Down.Focus();
            }

            BT_Down.Enabled = true;
            // Refreshes the option controls without raising their Click handlers, so the formula
            // is not marked changed.
            InitCheckType(Formulas[FormulaIDList[FormulaIndex]]);
            // The loaded text equals the stored expression, so this is not marked as a change
            // either. The caret goes to the end of the formula.
            TB_Formula.Text = Formulas[FormulaIDList[FormulaIndex]].Expression;
            TB_explain.Text = Formulas[FormulaIDList[FormulaIndex]].Description;
            curInx = TB_Formula.Text.Length;


        }

        private void BT_Down_Click(object sender, EventArgs e)
        {
            // At the last formula, a new one is created through CreateFormulaDefine and the ID
            // list is rebuilt; without the delegate the click does nothing. A new formula whose ID
            // is already a key makes Dictionary.Add throw. The new formula enters ReturnListID
            // only once it is edited.
            if (FormulaIndex == Formulas.Count - 1)
            {

                FormulaDefine newFormula = null;
                if (CreateFormulaDefine != null)
                {
                    newFormula = CreateFormulaDefine();
                    Formulas.Add(newFormula.ID, newFormula);
                    FormulaIDList = Formulas.Keys.ToList();
                }
                else
                {
                    return;
                }
            }
            // Saves and checks the current formula as BT_UP_Click does, using _currentTaskId.
            Formulas[FormulaIDList[FormulaIndex]].Expression = TB_Formula.Text.Trim();
            Formulas[FormulaIDList[FormulaIndex]].Description = TB_explain.Text.Trim();

            string messageBoxShow = "";
            FormulaDefine formulaDefine = Formulas[FormulaIDList[FormulaIndex]];
            formulaDefine.Expression = TB_Formula.Text.Trim();
            formulaDefine.Description = TB_explain.Text.Trim();

            string messageVerify = string.Empty;
            if (formulaDefine.UseCheck && CheckFormula != null)
            {
                messageVerify = CheckFormula(BusinessInterface.CheckExprType.CET_Verify, _currentTaskId, formulaDefine.FormID, formulaDefine.Expression, formulaDefine.DataItems);// 审核检查
            }
            string messageCalc = string.Empty;
            if (formulaDefine.UseCalculate && CheckFormula != null)
            {
                messageCalc = CheckFormula(BusinessInterface.CheckExprType.CET_Calc, _currentTaskId, formulaDefine.FormID, formulaDefine.Expression, formulaDefine.DataItems);// 运算检查
            }
            string messageAdjust = string.Empty;
            if (formulaDefine.UseBalance && CheckFormula != null)
            {
                messageAdjust = CheckFormula(BusinessInterface.CheckExprType.CET_Balance, _currentTaskId, formulaDefine.FormID, formulaDefine.Expression, formulaDefine.DataItems);// 平衡调整检查
            }
            if (!string.IsNullOrEmpty(messageVerify))
            {
                messageBoxShow = string.Format("[审核检查]{0}", messageVerify);
            }
            if (!string.IsNullOrEmpty(messageCalc) && (messageBoxShow.IndexOf(messageCalc) < 0))
            {
                if (!string.IsNullOrEmpty(messageBoxShow))
                {
                    messageBoxShow += ";";
                }
                messageBoxShow += string.Format("[运算检查]{0}", messageCalc);
            }
            if (!string.IsNullOrEmpty(messageAdjust) && (messageBoxShow.IndexOf(messageAdjust) < 0))
            {
                if (!string.IsNullOrEmpty(messageBoxShow))
                {
                    messageBoxShow += ";";
                }
                messageBoxShow += string.Format("[平衡调整检查]{0}", messageAdjust);
            }

            if (!string.IsNullOrEmpty(messageBoxShow))
            {
                if (CommonMsgDlg.YesNoDlg("提示", "公式错误:" + messageBoxShow + "\n 是否继续编辑") == DialogResult.No)
                {
                    return;
                }
            }

            // After moving, Down stays enabled unless there is no creator and this is the last
            // formula; Up is always enabled.
            FormulaIndex++;
            if (FormulaIndex == Formulas.Count - 1)
            {
                BT_Down.Focus();

            }
            if (CreateFormulaDefine == null && FormulaIndex == Formulas.Count - 1)
            {
                BT_Down.Enabled = false;
            }
            else
            {
                BT_Down.Enabled = true;
            }
            BT_UP.Enabled = true;
            InitCheckType(Formulas[FormulaIDList[FormulaIndex]]);
            TB_Formula.Text = Formulas[FormulaIDList[FormulaIndex]].Expression;
            TB_explain.Text = Formulas[FormulaIDList[FormulaIndex]].Description;
            // The caret goes to the end of the newly loaded formula.
            curInx = TB_Formula.Text.Length;

        }

        private void TB_explain_TextChanged(object sender, EventArgs e)
        {
            // In manager mode the formula is marked changed once the trimmed explanation differs
            // from the stored description.
            if (CallInType == CallInType.Ct_FormulaManager)
            {
                int formulaId = FormulaIDList[FormulaIndex];
                if (!TB_explain.Text.Trim().Equals(Formulas[formulaId].Description))
                    if (ReturnListID.IndexOf(formulaId) < 0)
                        ReturnListID.Add(FormulaIDList[FormulaIndex]);
            }
        }

        private void fieldTree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
        }

        private void GropuPage_SizeChanged(object sender, EventArgs e)
        {
            // After loading, a resized tab resizes its FormsFrm, the page's only child control, to
            // the page and shows it in the normal window state.
            if (loadFirst == false) return;
            TabPage page = (TabPage)sender;
            FormsFrm frm = (FormsFrm)page.Controls[0];
            frm.Location = new Point(0, 0);
            frm.Size = page.Size;
            frm.WindowState = FormWindowState.Normal;
            frm.Show();
        }

        private void GrouptabCon_SizeChanged(object sender, EventArgs e)
        {
        }

        private void FormulaForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closing without pressing OK empties ReturnListID, so getReturnListID copies nothing
            // back.
            if (!this._isConfrim && this.ReturnListID != null)
                this.ReturnListID.Clear();
        }

        private void checkBox_verify_Click(object sender, EventArgs e)
        {
            // Checking enables the check-kind radios and defaults the kind to Logic; unchecking
            // sets the kind to None and clears the radios. Either way the formula is marked
            // changed.
            if (checkBox_verify.Checked)
            {
                groupBox5.Enabled = true;
                radioButton_checkLogic.Checked = true;
                Formulas[FormulaIDList[FormulaIndex]].CheckType = FormulaCheckKind.Logic;
            }
            else
            {
                groupBox5.Enabled = false;
                Formulas[FormulaIDList[FormulaIndex]].CheckType = FormulaCheckKind.None;
                radioButton_checkLogic.Checked = false;
                radioButton_checkReasonable.Checked = false;
                radioButton_checkVerify.Checked = false;
            }
            int formulaId = FormulaIDList[FormulaIndex];
            if (ReturnListID.IndexOf(formulaId) < 0)
                ReturnListID.Add(FormulaIDList[FormulaIndex]);
        }

        private void checkBox_calculate_Click(object sender, EventArgs e)
        {
            // Mirrors the box into the current copy's UseCalculate, which decides whether the
            // calculate check runs, and marks the formula changed.
            if (checkBox_calculate.Checked)
            {
                Formulas[FormulaIDList[FormulaIndex]].UseCalculate = true;
            }
            else
            {
                Formulas[FormulaIDList[FormulaIndex]].UseCalculate = false;
            }
            int formulaId = FormulaIDList[FormulaIndex];
            if (ReturnListID.IndexOf(formulaId) < 0)
                ReturnListID.Add(FormulaIDList[FormulaIndex]);
        }

        private void checkBox_balanceAjdust_Click(object sender, EventArgs e)
        {
            // Mirrors the box into the current copy's UseBalance, which decides whether the
            // balance check runs, and marks the formula changed.
            if (checkBox_balanceAjdust.Checked)
            {
                Formulas[FormulaIDList[FormulaIndex]].UseBalance = true;
            }
            else
            {
                Formulas[FormulaIDList[FormulaIndex]].UseBalance = false;
            }
            int formulaId = FormulaIDList[FormulaIndex];
            if (ReturnListID.IndexOf(formulaId) < 0)
                ReturnListID.Add(FormulaIDList[FormulaIndex]);
        }

        private void checkBox_autoRun_Click(object sender, EventArgs e)
        {
            // Mirrors the box into the current copy's AutoExecute and marks the formula changed.
            if (checkBox_autoRun.Checked)
            {
                Formulas[FormulaIDList[FormulaIndex]].AutoExecute = true;
            }
            else
            {
                Formulas[FormulaIDList[FormulaIndex]].AutoExecute = false;
            }
            int formulaId = FormulaIDList[FormulaIndex];
            if (ReturnListID.IndexOf(formulaId) < 0)
                ReturnListID.Add(FormulaIDList[FormulaIndex]);
        }

        private void radioButton_checkLogic_Click(object sender, EventArgs e)
        {
            // Sets the current copy's check kind when this radio becomes checked.
            if (radioButton_checkLogic.Checked)
            {
                Formulas[FormulaIDList[FormulaIndex]].CheckType = FormulaCheckKind.Logic;
            }
        }

        private void radioButton_checkReasonable_Click(object sender, EventArgs e)
        {
            // Sets the current copy's check kind when this radio becomes checked.
            if (radioButton_checkReasonable.Checked)
            {
                Formulas[FormulaIDList[FormulaIndex]].CheckType = FormulaCheckKind.Reasonable;
            }
        }

        private void radioButton_checkVerify_Click(object sender, EventArgs e)
        {
            // Sets the current copy's check kind when this radio becomes checked.
            if (radioButton_checkVerify.Checked)
            {
                Formulas[FormulaIDList[FormulaIndex]].CheckType = FormulaCheckKind.Verify;
            }
        }

        private void TV_FormulaTree_DoubleClick(object sender, EventArgs e)
        {
        }

        private void TV_FormulaTree_TreeViewNodeMouseDoubleClick(TreeNode e)
        {
            // Inserts the function's Sign into the target box; group nodes carry no Tag and are
            // ignored.
            if (TV_FormulaTree.TreeView.SelectedNode != null && TV_FormulaTree.TreeView.SelectedNode.Tag != null)
            {
                if (formula_explain)
                {
                    string selectText = TB_Formula.SelectedText;
                    string str = ((Formula)TV_FormulaTree.TreeView.SelectedNode.Tag).Sign;
                    // With text selected, the selection is replaced by Sign and the caret moves
                    // back by Position. The selected text is put there as the argument, and the
                    // caret ends MoveNum past it. Example: "x+A1" with "A1" selected and Sign
                    // "SUM(,)" (Position 2, MoveNum 1) becomes "x+SUM(A1,)", with the caret at 9,
                    // after the comma.
                    if (selectText != "")
                    {
                        curInx = TB_Formula.SelectionStart;
                        string s = TB_Formula.Text;
                        string s1 = s.Remove(curInx, selectText.Length);
                        TB_Formula.Text = s1.Insert(curInx, str);
                        curInx = curInx + str.Length - ((Formula)TV_FormulaTree.TreeView.SelectedNode.Tag).Position;
                        TB_Formula.Text = TB_Formula.Text.Insert(curInx, selectText);
                        curInx = curInx + selectText.Length + ((Formula)TV_FormulaTree.TreeView.SelectedNode.Tag).MoveNum;
                        setCursorLocation(TB_Formula, curInx);
                    }
                    else
                    {
                        // Without a selection, Sign goes in at curInx and the caret lands Position
                        // characters before its end, for example inside the parentheses of
                        // "ABS()".
                        TB_Formula.Text = TB_Formula.Text.Insert(curInx, str);
                        curInx = curInx + str.Length - ((Formula)TV_FormulaTree.TreeView.SelectedNode.Tag).Position;
                        setCursorLocation(TB_Formula, curInx);
                    }
                }
                else
                {
                    // The explanation box gets the same treatment when it is the target.
                    string selectText = TB_explain.SelectedText;
                    string str = ((Formula)TV_FormulaTree.TreeView.SelectedNode.Tag).Sign;
                    if (selectText != "")
                    {
                        curInx = TB_explain.SelectionStart;
                        string s = TB_explain.Text;
                        string s1 = s.Remove(curInx, selectText.Length);
                        TB_explain.Text = s1.Insert(curInx, str);
                        curInx = curInx + str.Length - ((Formula)TV_FormulaTree.TreeView.SelectedNode.Tag).Position;
                        TB_explain.Text = TB_explain.Text.Insert(curInx, selectText);
                        curInx = curInx + selectText.Length + ((Formula)TV_FormulaTree.TreeView.SelectedNode.Tag).MoveNum;
                        setCursorLocation(TB_explain, curInx);
                    }
                    else
                    {
                        TB_explain.Text = TB_explain.Text.Insert(curInx, str);
                        curInx = curInx + str.Length - ((Formula)TV_FormulaTree.TreeView.SelectedNode.Tag).Position;
                        setCursorLocation(TB_explain, curInx);
                    }
                }
            }
        }

        private void TV_FormulaTree_TreeViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            // Function groups have no Tag and are ignored.
            if (TV_FormulaTree.TreeView.SelectedNode.Tag != null)
            {
                Formula formula = (Formula)TV_FormulaTree.TreeView.SelectedNode.Tag;
                // A multiline TextBox breaks lines only at "\r\n", so each bare "\n" is converted
                // for display.
                string s = formula.Description.Replace("\n", "\r\n");
                TB_Description.Text = s;

                // With Ctrl and Alt held, the raw description is also inserted into TB_explain.
                if ((Control.ModifierKeys & (Keys.Control | Keys.Alt)) == (Keys.Control | Keys.Alt))
                {
                    if (TB_explain.SelectionLength == 0)
                    {
                        TB_explain.Text = TB_explain.Text.Insert(TB_explain.SelectionStart, " " + formula.Description);
                        curInx = curInx + formula.Description.Length + 1;
                    }
                    else
                    {
                        TB_explain.Text = TB_explain.Text.Replace(TB_explain.SelectedText, formula.Description);
                        curInx = curInx + formula.Description.Length;
                    }
                    setCursorLocation(TB_explain, curInx);
                }
            }
        }

    }
}
