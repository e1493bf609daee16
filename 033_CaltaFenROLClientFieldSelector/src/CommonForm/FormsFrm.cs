/*
 * Lets a user pick fields or links from the report forms of a task, shown as a read-only grid. The
 * constructor stores the task and the display modes. When the form loads, `load` gets the form
 * definitions through the host's callbacks (or uses the list passed in), keeps the two report
 * types, adds one tab per definition and fills the grid from the first one. Each tab change
 * refills the grid from the matching entry of `_formDefines`. Each field or link cell is tagged
 * with a script "Field,<fieldId>" or "Link,<linkIndex>", and the selection and double-click
 * handlers decode it into `ReturnFieldsInfo` before raising the public events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using AxJQGridViewControl;
using JQGridViewControl;
using CaltaFen.ROL.Client.FieldSelector.CommonClass;
using CaltaFen.ROL.Definitions;
using CaltaFen.CommonControl;

namespace CaltaFen.ROL.Client.FieldSelector.CommonForm
{
    /// <summary>
    /// 报表选值窗口
    /// </summary>
    public partial class FormsFrm : Form
    {   
        #region 事件
        /// <summary>
        /// 报表窗口双击事件
        /// </summary>
        public event EventHandler CellDoubleClick;
        /// <summary>
        /// 报表窗口选择格子事件
        /// </summary>
        public event EventHandler AfterSelectCell;
        #endregion

        #region 回调方法
        /// <summary>
        /// 获取表中的字段
        /// </summary>
        public GetAllFieldsInForm GetAllFieldsInForm { get; set; }
        /// <summary>
        /// 获取报表中的链接
        /// </summary>
        public GetAllLinksInForm GetAllLinksInForm { get; set; }
        /// <summary>
        /// 根据任务获取报表
        /// </summary>
        public QueryAllFormDefinesByTask QueryAllFormDefinesByTask { get; set; }
        /// <summary>
        /// 获取所有定义的表
        /// </summary>
        public QueryAllFormDefines QueryAllFormDefines { get; set; }
        /// <summary>
        /// 从表中获取表数据
        /// </summary>
        public GetReportDataFromForm GetReportDataFromForm { get; set; }
        #endregion

        #region 常量字符串
        /// <summary>
        /// A link whose expression equals this text is not relabelled by
        /// `FillFieldsInAxJQGridView`, so its cell keeps whatever the loaded grid data holds.
        /// </summary>
        private const string FilterString = "GETROWNUM(1,1,\"\")";
        #endregion

        #region 表格操作选项
        /// <summary>
        /// Single-bit flags in the grid's `ActOptions`: 256 is bit 8, 2048 is bit 11 and 4096 is
        /// bit 12. `SetAllReadOnly` and `SetAllCanReSize` clear or set them one at a time.
        /// </summary>
        private const int ActEditData = 256;
        private const int ActSelRowScale = 2048;
        private const int ActSelColScale = 4096;
        #endregion

        #region 成员变量
        /// <summary>
        /// Only the constructor that receives no definitions sets this to true; `load` then gets
        /// the definitions through the query callbacks.
        /// </summary>
        private bool _ifNeedVisitDataBase;
        /// <summary>
        /// 表格的定义
        /// </summary>
        IList<FormDefine> _formDefines;
        /// <summary>
        /// 当前任务下
        /// </summary>
        int _taskId;
        /// <summary>
        /// 当前表中数据空间
        /// </summary>
        IList<DataRegionDefine> _dataRegionDefinesInCurrentForm;
        /// <summary>
        /// 当前表中链接集
        /// </summary>
        IList<DataLinkDefine> _dataLinkDefinesInCurrentForm;
        /// <summary>
        /// 当前表中字段集
        /// </summary>
        Dictionary<int, FieldDefine> _fieldDefinesInCurrentForm;
        /// <summary>
        /// 格子中显示类型
        /// </summary>
        FormShowContent _formShowContent;
        /// <summary>
        /// 格子中字段显示类型
        /// </summary>
        FieldShowMode _fieldShowMode;
        #endregion

        #region 公用变量

        /// <summary>
        /// 当前选中信息
        /// </summary>
        public ReturnFieldsInfo CurFieldInfo;
        /// <summary>
        /// 当前是否是字段
        /// </summary>
        public bool IfFieldCell = false;
        /// <summary>
        /// 当前是否是链接
        /// </summary>
        public bool IfLinkCell = false;
        /// <summary>
        /// 当前选择的字段信息
        /// </summary>
        List<ReturnFieldsInfo> _selectedFieldsInfo;
        /// <summary>
        /// 所有的字段信息
        /// </summary>
        List<ReturnFieldsInfo> _allFieldsInfo;

        /// <summary>
        /// The two flags are applied to row 0 and column 0 on each `FillAxJQGridView`, not when
        /// they are set.
        /// </summary>
        private bool _ifShowRowZero = true;
        private bool _ifShowColZero = true;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="formShowContent"></param>
        /// <param name="fieldShowMode"></param>
        public FormsFrm(int taskId, FormShowContent formShowContent, FieldShowMode fieldShowMode)
        {
            // Nothing here calls the host callbacks, so they can be assigned after construction as
            // long as it happens before the Load event runs `load`.
            _taskId = taskId;
            _formShowContent = formShowContent;
            _fieldShowMode = fieldShowMode;
            _ifNeedVisitDataBase = true;
            InitializeComponent();
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="formDefines"></param>
        /// <param name="formShowContent"></param>
        /// <param name="fieldShowMode"></param>
        public FormsFrm(int taskId, IList<FormDefine> formDefines, FormShowContent formShowContent, FieldShowMode fieldShowMode)
        {
            // `load` skips the query callbacks and uses the given list.
            _ifNeedVisitDataBase = false;

            _taskId = taskId;
            _formDefines = new List<FormDefine>();
            // The caller's list object itself is stored, so the type filter in `load` removes
            // entries from that same list.
            _formDefines = formDefines;
            _formShowContent = formShowContent;
            _fieldShowMode = fieldShowMode;

            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormsFrm_Load(object sender, EventArgs e)
        {
            // All setup waits until the form loads, so callbacks and modes assigned after
            // construction are in effect.
            load();
        }

        /// <summary>
        /// 装载
        /// </summary>
        public void load()
        {
            #region 初始化
            //初始化成员变量
            CurFieldInfo = new ReturnFieldsInfo();
            // These containers are recreated on each call, so results from an earlier load are
            // dropped.
            _selectedFieldsInfo = new List<ReturnFieldsInfo>();
            _allFieldsInfo = new List<ReturnFieldsInfo>();
            _fieldDefinesInCurrentForm = new Dictionary<int, FieldDefine>();
            #endregion
            
            #region 获取本任务下所有定义格子的定义
            // A negative task id means no task filter, so every form definition is queried.
            if (_ifNeedVisitDataBase)
            {
                _formDefines = new List<FormDefine>();
                try
                {
                    if (_taskId < 0)
                    {
                        _formDefines = QueryAllFormDefines();
                    }
                    else
                    {
                        _formDefines = QueryAllFormDefinesByTask(_taskId);
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            //去除表单模板表格
            for (int i = 0; i < _formDefines.Count; i++)
            {
                // Keeps only HTML-editor and original-report definitions; the index steps back
                // after a removal so the item that slid into position i is also checked.
                if ((_formDefines[i].FormType != FormType.ftHtmlEditor) && (_formDefines[i].FormType != FormType.ftOriginalReport))
                {
                    _formDefines.RemoveAt(i);
                    i--;
                }
            }

            // With no usable definitions, the tab strip and the grid are hidden instead of being
            // filled.
            if (_formDefines.Count > 0)
            {
                #region 表格标签内容的显示方式
                // After the filter, each remaining definition gets exactly one tab, in list order,
                // so tab i always matches `_formDefines[i]`. `SetFormShowContent`, `setFieldInfo`,
                // `setLinkInfo` and the tab-change handler rely on this.
                if (_formShowContent == FormShowContent.fsc_Title)
                {
                    foreach (FormDefine tempFormDefine in _formDefines)
                    {
                        if (tempFormDefine.FormType == FormType.ftHtmlEditor || tempFormDefine.FormType == FormType.ftOriginalReport)
                        {
                            tabControl_form.TabPages.Add(tempFormDefine.Title);
                        }
                    }
                }
                else if (_formShowContent == FormShowContent.fsc_Code)
                {
                    foreach (FormDefine tempFormDefine in _formDefines)
                    {
                        if (tempFormDefine.FormType == FormType.ftHtmlEditor || tempFormDefine.FormType == FormType.ftOriginalReport)
                        {
                            tabControl_form.TabPages.Add(tempFormDefine.Code);
                        }
                    }
                }
                else if (_formShowContent == FormShowContent.fsc_CodeAndTitle)
                {
                    foreach (FormDefine tempFormDefine in _formDefines)
                    {
                        if (tempFormDefine.FormType == FormType.ftHtmlEditor || tempFormDefine.FormType == FormType.ftOriginalReport)
                        {
                            // In this mode a definition with Code "B1" and Title "Sales" gets the
                            // tab text "[B1] Sales".
                            tabControl_form.TabPages.Add( "[" + tempFormDefine.Code + "] " + tempFormDefine.Title );
                        }
                    }
                }
                #endregion
                #region 开始填充格子
                // The first definition is loaded explicitly; editing is then switched off and row
                // and column resizing switched on through the grid option flags.
                FillAxJQGridView(_formDefines[0]);
                SetAllReadOnly();
                SetAllCanReSize();
                #endregion
            }
            else
            {
                tabControl_form.Visible = false;
                GV_Form.Visible = false;

            }
            #endregion
        }
        /// <summary>
        /// 设置表格标签内容的显示方式
        /// </summary>
        /// <param name="formShowContent">显示内容</param>
        public void SetFormShowContent(FormShowContent formShowContent)
        {
            // Only the tab texts change here, relabelled by index against `_formDefines`; the grid
            // content is left as it is.
            _formShowContent = formShowContent;
            #region 表格标签内容的显示方式
            // Before `load` has added tabs, the count is zero, so the call only records the mode
            // for later.
            if (tabControl_form.TabCount > 0)
            {
                if (_formShowContent == FormShowContent.fsc_Code)
                {
                    for (int i = 0; i < tabControl_form.TabCount; i++)
                    {
                        tabControl_form.TabPages[i].Text = _formDefines[i].Code;
                    }
                }
                else if (_formShowContent == FormShowContent.fsc_Title)
                {
                    for (int i = 0; i < tabControl_form.TabCount; i++)
                    {
                        tabControl_form.TabPages[i].Text = _formDefines[i].Title;
                    }
                }
                else if (_formShowContent == FormShowContent.fsc_CodeAndTitle)
                {
                    for (int i = 0; i < tabControl_form.TabCount; i++)
                    {
                        tabControl_form.TabPages[i].Text = "[" + _formDefines[i].Code + "] " + _formDefines[i].Title;
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// 设置格子中显示方式
        /// </summary>
        /// <param name="fieldShowMode"></param>
        public void SetFieldShowMode(FieldShowMode fieldShowMode)
        {
            // The grid cells are relabelled in place from the current links and fields; the grid
            // data is not loaded again.
            _fieldShowMode = fieldShowMode;
            FillFieldsInAxJQGridView();
        }
        /// <summary>
        /// 列0是否显示控制
        /// </summary>
        /// <param name="flag"></param>
        public void SetColZeroVisible(bool flag)
        {
            // Takes effect at the next `FillAxJQGridView`, which happens on the next tab change.
            _ifShowColZero = flag;
        }
        /// <summary>
        /// 行0是否显示控制
        /// </summary>
        /// <param name="flag"></param>
        public void SetRowZeroVisible(bool flag)
        {
            _ifShowRowZero = flag;
        }

        /// <summary>
        /// 获取当前选中的字段
        /// </summary>
        /// <returns></returns>
        public List<ReturnFieldsInfo> GetCellsSelectedInfo()
        {
            #region 格子中的全部字段有哪些
            // The same list instance is cleared and returned on every call, so a list returned
            // earlier changes with the next call.
            if (_selectedFieldsInfo != null)
            {
                _selectedFieldsInfo.Clear();
            }
            // Each selected field is a rectangle; every cell from Top to Bottom and from Left to
            // Right is visited. `GetCell` takes the column first, then the row.
            int count = GV_Form.GetSelectedFieldCount();
            GridField tempGridField = new GridField();
            JQGridCell tempCell = new JQGridCellClass();
            for (int i = 0; i < count; i++)
            {
                tempGridField = GV_Form.GetSelectedField(i);
                for (int j = tempGridField.Top; j <= tempGridField.Bottom; j++)
                {
                    for (int k = tempGridField.Left; k <= tempGridField.Right; k++)
                    {
                        tempCell = GV_Form.GridData.GetCell(k, j);
                        if (tempCell.CellScript != null)
                        {
                            // Only cells tagged by `FillFieldsInAxJQGridView` carry a two-part
                            // script. A cell that lies in two overlapping selected rectangles is
                            // added twice.
                            string[] tempCellScriptMess = tempCell.CellScript.Split(',');
                            if (tempCellScriptMess.Length == 2)
                            {
                                if (tempCellScriptMess[0].Equals("Field"))
                                {
                                    int tempFieldId = Convert.ToInt32(tempCellScriptMess[1]);
                                    ReturnFieldsInfo fieldsInfo = new ReturnFieldsInfo();
                                    setFieldInfo(fieldsInfo, tempFieldId, tempCell.CellData, tempCell.ColNum, tempCell.RowNum);
                                    _selectedFieldsInfo.Add(fieldsInfo);
                                }
                                if (tempCellScriptMess[0].Equals("Link"))
                                {
                                    int tempLinkDefineId = Convert.ToInt32(tempCellScriptMess[1]);
                                    ReturnFieldsInfo fieldsInfo = new ReturnFieldsInfo();
                                    // For a link cell, the number after the comma is the link's
                                    // index in `_dataLinkDefinesInCurrentForm`, not a database id,
                                    // so it stays valid only while that list is unchanged.
                                    setLinkInfo(fieldsInfo, tempLinkDefineId, tempCell.CellData, tempCell.ColNum, tempCell.RowNum);
                                    _selectedFieldsInfo.Add(fieldsInfo);
                                }
                            }
                        }
                    }
                }
            }
            #endregion
            return _selectedFieldsInfo;
        }

        /// <summary>
        /// 获取表格中的全部格子控件及说明
        /// </summary>
        /// <returns></returns>
        public List<ReturnFieldsInfo> GetAllCellsInfo()
        {
            #region 获取表格中的全部格子控件及说明
            // Produces one entry per link of the current form, in link order, even when the cell
            // has no script. In that case the entry is left as a fresh `ReturnFieldsInfo`.
            _allFieldsInfo.Clear();
            for (int i = 0; i < _dataLinkDefinesInCurrentForm.Count; i++)
            {
                ReturnFieldsInfo fieldsInfo = new ReturnFieldsInfo();
                // Link positions are (column, row), matching how `FillFieldsInAxJQGridView`
                // addressed the same cells when it tagged them.
                string cellData = GV_Form.GridData.GetCell(_dataLinkDefinesInCurrentForm[i].PosX, _dataLinkDefinesInCurrentForm[i].PosY).CellData;
                string cellScript = GV_Form.GridData.GetCell(_dataLinkDefinesInCurrentForm[i].PosX, _dataLinkDefinesInCurrentForm[i].PosY).CellScript;
                if (cellScript != null)
                {
                    string[] tempCellScriptMess = cellScript.Split(',');
                    if (tempCellScriptMess.Length == 2)
                    {
                        if (tempCellScriptMess[0].Equals("Field"))
                        {
                            int tempFieldId = Convert.ToInt32(tempCellScriptMess[1]);
                            setFieldInfo(fieldsInfo, tempFieldId, cellData, _dataLinkDefinesInCurrentForm[i].PosX, _dataLinkDefinesInCurrentForm[i].PosY);
                        }
                        if (tempCellScriptMess[0].Equals("Link"))
                        {
                            int tempLinkDefineId = Convert.ToInt32(tempCellScriptMess[1]);
                            setLinkInfo(fieldsInfo, tempLinkDefineId, cellData, _dataLinkDefinesInCurrentForm[i].PosX, _dataLinkDefinesInCurrentForm[i].PosY);
                        }
                    }
                }
                _allFieldsInfo.Add(fieldsInfo);
            }
            #endregion
            return _allFieldsInfo;
        }

        /// <summary>
        /// 选择表格
        /// </summary>
        /// <param name="index"></param>
        public void ChooseForm(int index)
        {
            // An out-of-range index is ignored. A valid one changes `SelectedIndex`, which raises
            // `SelectedIndexChanged` and refills the grid through the tab-change handler.
            if (index >= 0 && tabControl_form.TabCount > index)
            {
                tabControl_form.SelectedIndex = index;
            }
        }
        #region 私有方法
        #region 给格子赋值及初始化相应格子
        /// <summary>
        /// 格子的初始化
        /// </summary>
        /// <param name="currentFormDefine">格子定义类</param>
        private void FillAxJQGridView(FormDefine currentFormDefine)
        {
            // Without the field callback, nothing is loaded and the grid keeps its previous
            // content.
            if (GetAllFieldsInForm != null)
            {
                List<FieldDefine> fieldDefinesInCurrentForm = GetAllFieldsInForm(currentFormDefine.ID);
                Dictionary<int, FieldDefine> dicFields = new Dictionary<int, FieldDefine>();
                foreach (FieldDefine fieldDefine in fieldDefinesInCurrentForm)
                {
                    // Field definitions are keyed by ID so that numeric link expressions can be
                    // looked up; `Dictionary.Add` throws if two definitions share an ID.
                    dicFields.Add(fieldDefine.ID, fieldDefine);
                }
                //获取表单中字段列表
                try
                {
                    _dataLinkDefinesInCurrentForm = GetAllLinksInForm(currentFormDefine.ID);
                    for (int i = 0; i < _dataLinkDefinesInCurrentForm.Count; i++)
                    {
                        // Links placed in row 0 or column 0 are dropped, so the lists used for
                        // labelling and for `GetAllCellsInfo` cover only body cells; the index
                        // steps back after each removal.
                        if (_dataLinkDefinesInCurrentForm[i].PosX == 0 || _dataLinkDefinesInCurrentForm[i].PosY == 0)
                        {
                            _dataLinkDefinesInCurrentForm.RemoveAt(i);
                            i--;
                        }
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }

                // Grid data is requested only when the definition does not already hold it.
                if (currentFormDefine.BinaryData == null)
                {
                    if (GetReportDataFromForm != null)
                    {
                        string rs = GetReportDataFromForm(currentFormDefine.ID);

                        if (string.IsNullOrEmpty(rs))
                        {                            
                            // Null or empty report data ends the method early: the grid is not
                            // reloaded and the current cell is not moved.
                            return;
                        }
                        else if (rs != null)
                        {
                            // The decoded bytes are cached on the definition, so revisiting the
                            // tab reuses them without calling `GetReportDataFromForm` again.
                            currentFormDefine.BinaryData = Convert.FromBase64String(rs);
                        }
                    }
                }
                
                //开始填充格子
                if (currentFormDefine.BinaryData != null)
                {
                    // `BeginUpdate`/`EndUpdate` bracket the reload and relabelling so the grid
                    // does not redraw part-way through.
                    GV_Form.BeginUpdate();    
                    // `SetWebGrid` takes a Base64 string, so the cached bytes are encoded again
                    // before loading.
                    GV_Form.SetWebGrid(Convert.ToBase64String(currentFormDefine.BinaryData));
                    // The field map is rebuilt for each form and holds only fields that some link
                    // of this form refers to.
                    _fieldDefinesInCurrentForm.Clear();
                    string sl = "";
                    for (int i = 0; i < _dataLinkDefinesInCurrentForm.Count; i++)
                    {
                        int tempInt;
                        // Only a link expression that parses as an integer is treated as a field
                        // ID; other expressions are formula links and are handled only when
                        // labelling.
                        if (Int32.TryParse(_dataLinkDefinesInCurrentForm[i].LinkExpression, out tempInt))
                        {
                            try
                            {
                                FieldDefine tempFieldDefine = new FieldDefine();
                                try
                                {
                                    // A field ID missing from `dicFields`, or one already added
                                    // for an earlier link, throws here and is caught just below.
                                    // The map therefore keeps each field once, and the cell's
                                    // position is recorded in text form.
                                    tempFieldDefine = dicFields[tempInt];
                                    _fieldDefinesInCurrentForm.Add(tempFieldDefine.ID, tempFieldDefine);
                                }
                                catch (Exception)
                                {
                                    sl = sl + "[" + _dataLinkDefinesInCurrentForm[i].PosX.ToString() + "," + _dataLinkDefinesInCurrentForm[i].PosY.ToString() + "]";
                                }
                            }
                            catch (Exception ex)
                            {
                                CommonMsgDlg.ErrorDlg("出错", ex.Message);
                            }
                        }
                    }
                    // Row 0 and column 0 are shown or hidden on every fill according to the flags,
                    // so a change to the flags applies when the next form is loaded.
                    if (!_ifShowColZero)
                    {
                        GV_Form.set_ColVisible(0, false);
                    }
                    else
                    {
                        GV_Form.set_ColVisible(0, true);
                    }
                    if (!_ifShowRowZero)
                    {
                        GV_Form.set_RowVisible(0, false);
                    }
                    else
                    {
                        GV_Form.set_RowVisible(0, true);
                    }

                    // Cells are labelled only after the field map has been rebuilt, because
                    // labelling looks fields up in it.
                    FillFieldsInAxJQGridView();
                    GV_Form.EndUpdate();
                }
                // Runs after the labelling, so a fill started by a tab change ends with cell (1,1)
                // current, even though `FillFieldsInAxJQGridView` moved to the first link's cell.
                GV_Form.SetCurrent(1, 1);
            }
        }
        /// <summary>
        /// 填充格子
        /// </summary>
        private void FillFieldsInAxJQGridView()
        {
            //开始读取字段及填充格子
            if (_fieldDefinesInCurrentForm != null && _dataLinkDefinesInCurrentForm != null)
            {
                // Before the first fill, both collections can be null; the null check above turns
                // the call into a no-op.
                JQGridCell tempJQGridCell = new JQGridCellClass();
                #region 格子中显示内容为字段任意标识和名称
                // Each mode walks every link and writes the cell's display text. Field cells get
                // the script "Field,<id>" and formula links get "Link,<index>"; when the
                // expression names no known field, only the text is cleared.
                if (_fieldShowMode == FieldShowMode.fsm_CodeOrTitle)
                {
                    for (int i = 0; i < _dataLinkDefinesInCurrentForm.Count; i++)
                    {
                        tempJQGridCell = GV_Form.GridData.GetCell(_dataLinkDefinesInCurrentForm[i].PosX, _dataLinkDefinesInCurrentForm[i].PosY);
                        int tempFieldInt = 0;
                        if (Int32.TryParse(_dataLinkDefinesInCurrentForm[i].LinkExpression, out tempFieldInt))
                        {
                            if (_fieldDefinesInCurrentForm.ContainsKey(tempFieldInt))//有这个字段定义
                            {
                                // When the link has nonzero ColNum and RowNum, the cell shows
                                // "[row,col]"; for example RowNum 3 and ColNum 5 give "[3,5]".
                                // Otherwise the field code is shown, for example "[A01]".
                                if (_dataLinkDefinesInCurrentForm[i].ColNum != 0 && _dataLinkDefinesInCurrentForm[i].RowNum != 0)
                                {
                                    tempJQGridCell.CellData = "[" + _dataLinkDefinesInCurrentForm[i].RowNum.ToString() + "," + _dataLinkDefinesInCurrentForm[i].ColNum.ToString() + "]";
                                }
                                else
                                {
                                    tempJQGridCell.CellData = "[" + _fieldDefinesInCurrentForm[tempFieldInt].Code + "]";
                                }
                                // The tag stores the field ID. `GetCellsSelectedInfo`,
                                // `GetAllCellsInfo` and the selection handlers read it back to
                                // find the definition.
                                tempJQGridCell.CellScript = "Field," + tempFieldInt.ToString();
                            }
                            else
                            {
                                tempJQGridCell.CellData = "";
                            }
                        }
                        else if (!String.IsNullOrEmpty(_dataLinkDefinesInCurrentForm[i].LinkExpression))
                        {
                            if (!_dataLinkDefinesInCurrentForm[i].LinkExpression.Equals(FilterString))
                            {
                                tempJQGridCell.CellData = "[" + _dataLinkDefinesInCurrentForm[i].LinkExpression + "]";
                                // The tag stores the loop index i, so `setLinkInfo` reads this
                                // link from `_dataLinkDefinesInCurrentForm` at that position.
                                tempJQGridCell.CellScript = "Link," + i.ToString();
                            }
                        }
                        else
                        {
                            tempJQGridCell.CellData = "";
                        }
                    }
                }
                #endregion
                #region 格子中显示内容为字段任意标识
                else if (_fieldShowMode == FieldShowMode.fsm_Code)
                {
                    for (int i = 0; i < _dataLinkDefinesInCurrentForm.Count; i++)
                    {
                        tempJQGridCell = GV_Form.GridData.GetCell(_dataLinkDefinesInCurrentForm[i].PosX, _dataLinkDefinesInCurrentForm[i].PosY);
                        int tempFieldInt = 0;
                        if (Int32.TryParse(_dataLinkDefinesInCurrentForm[i].LinkExpression, out tempFieldInt))
                        {
                            if (_fieldDefinesInCurrentForm.ContainsKey(tempFieldInt))//有这个字段定义
                            {
                                // Example: link expression "12" naming a field with Code "A01"
                                // gives the cell text "[A01]" and the script "Field,12".
                                tempJQGridCell.CellData = "[" + _fieldDefinesInCurrentForm[tempFieldInt].Code + "]";
                                tempJQGridCell.CellScript = "Field," + tempFieldInt.ToString();
                            }
                            else
                            {
                                tempJQGridCell.CellData = "";
                            }
                        }
                        else if (!String.IsNullOrEmpty(_dataLinkDefinesInCurrentForm[i].LinkExpression))
                        {
                            if (!_dataLinkDefinesInCurrentForm[i].LinkExpression.Equals(FilterString))
                            {
                                tempJQGridCell.CellData = "[" + _dataLinkDefinesInCurrentForm[i].LinkExpression + "]";
                                tempJQGridCell.CellScript = "Link," + i.ToString();
                            }
                        }
                        else
                        {
                            tempJQGridCell.CellData = "";
                        }
                    }
                }
                #endregion
                #region 格子中显示内容为字段名称
                else if (_fieldShowMode == FieldShowMode.fsm_Title)
                {
                    for (int i = 0; i < _dataLinkDefinesInCurrentForm.Count; i++)
                    {
                        tempJQGridCell = GV_Form.GridData.GetCell(_dataLinkDefinesInCurrentForm[i].PosX, _dataLinkDefinesInCurrentForm[i].PosY);
                        int tempFieldInt = 0;
                        if (Int32.TryParse(_dataLinkDefinesInCurrentForm[i].LinkExpression, out tempFieldInt))
                        {
                            if (_fieldDefinesInCurrentForm.ContainsKey(tempFieldInt))//有这个字段定义
                            {
                                // In this mode the field title is shown without brackets.
                                tempJQGridCell.CellData = _fieldDefinesInCurrentForm[tempFieldInt].Title;
                                tempJQGridCell.CellScript = "Field," + tempFieldInt.ToString();
                            }
                            else
                            {
                                tempJQGridCell.CellData = "";
                            }
                        }
                        else if (!String.IsNullOrEmpty(_dataLinkDefinesInCurrentForm[i].LinkExpression))
                        {
                            if (!_dataLinkDefinesInCurrentForm[i].LinkExpression.Equals(FilterString))
                            {
                                tempJQGridCell.CellData = "[" + _dataLinkDefinesInCurrentForm[i].LinkExpression + "]";
                                tempJQGridCell.CellScript = "Link," + i.ToString();
                            }
                        }
                        else
                        {
                            tempJQGridCell.CellData = "";
                        }
                    }
                }
                #endregion
                // Moves to the first link's cell only when the form has at least one field. When
                // called from `SetFieldShowMode`, this remains the final current cell.
                if (_fieldDefinesInCurrentForm.Count > 0)
                {
                    GV_Form.SetCurrent(_dataLinkDefinesInCurrentForm[0].PosX, _dataLinkDefinesInCurrentForm[0].PosY);
                }
            }
        }
        #endregion
        /// <summary>
        /// 将格子设为只读
        /// </summary>
        private void SetAllReadOnly()
        {
            // Clears only the edit bit: for example, options of 2304 (256 | 2048) become 2048, and
            // the other bits stay as they were.
            GV_Form.ActOptions = GV_Form.ActOptions & ~ActEditData;
        }
        /// <summary>
        /// 设置行列可调整大小
        /// </summary>
        private void SetAllCanReSize()
        {
            // Sets the row-resize and column-resize bits; bits already set are unaffected.
            GV_Form.ActOptions = GV_Form.ActOptions | ActSelRowScale;
            GV_Form.ActOptions = GV_Form.ActOptions | ActSelColScale;
        }
        /// <summary>
        /// 判断是不是数字
        /// </summary>
        /// <param name="itemValue"></param>
        /// <returns></returns>
        private bool IsNumber(string itemValue)
        {
            if (string.IsNullOrEmpty(itemValue))
            {
                return false;
            }
            return IsRegEx("^[0-9]\\d*$",
                        itemValue);
        }
        /// <summary>
        /// 判断正则表达式是够匹配
        /// </summary>
        /// <param name="regExValue"></param>
        /// <param name="itemValue"></param>
        /// <returns></returns>
        private bool IsRegEx(string regExValue, string itemValue)
        {
            try
            {
                Regex rex = new Regex(regExValue);
                if (rex.IsMatch(itemValue))
                    return true;
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 设置数据区颜色及边框
        /// </summary>
        private void SetDataRegion()
        {
            foreach (DataRegionDefine tempDataRegionDefine in _dataRegionDefinesInCurrentForm)
            {
                #region 表尾空间
                if (tempDataRegionDefine.RegionKind == DataRegionKind.drTail)
                {
                    GV_Form.GridData.GetCell(0, tempDataRegionDefine.RegionBottom).FontColor = colorToUint(Color.Red);
                    GV_Form.GridData.GetCell(0, tempDataRegionDefine.RegionBottom).FontBold = true;
                    GV_Form.GridData.GetCell(0, tempDataRegionDefine.RegionBottom).FontUnderLine = true;
                }
                #endregion
            }
        }
        /// <summary>
        /// 假的转换颜色值的方法
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        private uint colorToUint(Color c)
        {
            // Packs red into the low byte, green into the next byte and blue into the third.
            // Color.Red (255,0,0) gives 255, and pure blue (0,0,255) gives 255 << 16 = 16711680.
            uint u1 = (uint)c.R;
            uint u2 = (uint)c.G << 8;
            uint u3 = (uint)c.B << 16;
            return u1 + u2 + u3;
        }
        #endregion

        #region 对应表格的方法
        /// <summary>
        /// The handler is checked for null first, so the event is raised only when a subscriber
        /// exists.
        /// </summary>
        protected virtual void OnCellDoubleClick(EventArgs e)
        {
            if (this.CellDoubleClick != null)
            {
                this.CellDoubleClick(this, e);
            }
        }

        protected virtual void OnAfterSelectCell(EventArgs e)
        {
            if (this.AfterSelectCell != null)
            {
                this.AfterSelectCell(this, e);
            }
        }

        /// <summary>
        /// Both flags are reset first, so after a double click at most one is true.
        /// `CellDoubleClick` is raised only for tagged field or link cells, after the matching flag
        /// is set, so handlers can read it.
        /// </summary>
        private void axJQGridView1_OnDblClick(object sender, EventArgs e)
        {
            IfFieldCell = false;
            IfLinkCell = false;
            JQGridCell tempJQGridCell = new JQGridCellClass();
            tempJQGridCell = GV_Form.GridData.GetCell(GV_Form.CurCol, GV_Form.CurRow);
            if (tempJQGridCell.CellScript != null)
            {
                string[] tempCellScriptMess = tempJQGridCell.CellScript.Split(',');
                if (tempCellScriptMess.Length == 2)
                {
                    if (tempCellScriptMess[0].Equals("Field"))
                    {
                        int tempFieldId = Convert.ToInt32(tempCellScriptMess[1]);
                        IfFieldCell = true;
                        OnCellDoubleClick(new EventArgs());
                    }
                    if (tempCellScriptMess[0].Equals("Link"))
                    {
                        int tempLinkDefineId = Convert.ToInt32(tempCellScriptMess[1]);
                        IfLinkCell = true;
                        OnCellDoubleClick(new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// `AfterSelectCell` is raised for every selection. `CurFieldInfo` is refilled only for
        /// field cells; for a link cell or an untagged cell, it keeps the values from the last
        /// field cell.
        /// </summary>
        private void axJQGridView1_AfterSelectCell(object sender, IJQGridViewEvents_AfterSelectCellEvent e)
        {
            IfFieldCell = false;
            IfLinkCell = false;
            JQGridCell tempJQGridCell = new JQGridCellClass();
            tempJQGridCell = GV_Form.GridData.GetCell(e.colNum, e.rowNum);
            if (tempJQGridCell.CellScript != null)
            {
                string[] tempCellScriptMess = tempJQGridCell.CellScript.Split(',');
                if (tempCellScriptMess.Length == 2)
                {
                    if (tempCellScriptMess[0].Equals("Field"))
                    {
                        int tempFieldId = Convert.ToInt32(tempCellScriptMess[1]);
                        IfFieldCell = true;
                        setFieldInfo(CurFieldInfo, tempFieldId, tempJQGridCell.CellData, tempJQGridCell.ColNum, tempJQGridCell.RowNum);
                    }
                    if (tempCellScriptMess[0].Equals("Link"))
                    {
                        int tempLinkDefineId = Convert.ToInt32(tempCellScriptMess[1]);
                        IfLinkCell = true;
                    }
                }
            }
            OnAfterSelectCell(new EventArgs());
        }

        /// <summary>
        /// Fills the result from the current form's field map and the tab now selected.
        /// `FieldCodeStr` is built as "{" + form code + cell text + "}"; for example form "B1" and
        /// cell "[A01]" give "{B1[A01]}".
        /// </summary>
        private void setFieldInfo(ReturnFieldsInfo fieldsInfo, int i, string cellData, int PosX, int PosY)
        {
            if (_fieldDefinesInCurrentForm[i] != null)
            {
                fieldsInfo.FieldCode = _fieldDefinesInCurrentForm[i].Code;
                fieldsInfo.FieldId = _fieldDefinesInCurrentForm[i].ID;
                fieldsInfo.FieldName = _fieldDefinesInCurrentForm[i].Title;
                fieldsInfo.Field = _fieldDefinesInCurrentForm[i] as FieldDefine;

                fieldsInfo.FieldCodeStr = "{";
                // The owner form is taken from the selected tab's index, which matches the grid's
                // content only because each fill follows the tab selection.
                fieldsInfo.FieldCodeStr += _formDefines[tabControl_form.SelectedIndex].Code; ;
                fieldsInfo.FieldCodeStr += cellData;
                fieldsInfo.FieldCodeStr += "}";
                fieldsInfo.FieldOwner = FieldsOwnerType.fot_Form;
                fieldsInfo.OwnerCode = _formDefines[tabControl_form.SelectedIndex].Code;
                fieldsInfo.OwnerId = _formDefines[tabControl_form.SelectedIndex].ID;
                fieldsInfo.OwnerName = _formDefines[tabControl_form.SelectedIndex].Title;
            }
        }

        /// <summary>
        /// `i` is a position in `_dataLinkDefinesInCurrentForm`, as stored in the
        /// "Link,&lt;index&gt;" script. `Field` is set to null, since a link has no field
        /// definition.
        /// </summary>
        private void setLinkInfo(ReturnFieldsInfo fieldsInfo, int i, string cellData, int PosX, int PosY)
        {
            if (_dataLinkDefinesInCurrentForm[i] != null)
            {
                fieldsInfo.FieldCode = _dataLinkDefinesInCurrentForm[i].LinkExpression;
                fieldsInfo.FieldId = _dataLinkDefinesInCurrentForm[i].ID;
                fieldsInfo.FieldName = _dataLinkDefinesInCurrentForm[i].Title;
                fieldsInfo.Field = null;

                fieldsInfo.FieldCodeStr = "{";
                fieldsInfo.FieldCodeStr += _formDefines[tabControl_form.SelectedIndex].Code; ;
                fieldsInfo.FieldCodeStr += cellData;
                fieldsInfo.FieldCodeStr += "}";
                fieldsInfo.FieldOwner = FieldsOwnerType.fot_Form;
                fieldsInfo.OwnerCode = _formDefines[tabControl_form.SelectedIndex].Code;
                fieldsInfo.OwnerId = _formDefines[tabControl_form.SelectedIndex].ID;
                fieldsInfo.OwnerName = _formDefines[tabControl_form.SelectedIndex].Title;
            }
        }
        #endregion

        #region 对应界面Form的事件
        /// <summary>
        /// Switching tabs reloads the grid from the definition at the same index, using its cached
        /// bytes when present.
        /// </summary>
        private void tabControl_form_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillAxJQGridView(_formDefines[tabControl_form.SelectedIndex]);
        }

        private void button_chooseFirst_Click(object sender, EventArgs e)
        {
            if (tabControl_form.TabCount > 0)
            {
                tabControl_form.SelectedIndex=0;
            }
        }

        /// <summary>
        /// Opens the form list as a modal dialog owned by this window, passing the shared
        /// definition list.
        /// </summary>
        private void button_chooseOneForm_Click(object sender, EventArgs e)
        {
            FormListFrm formListFrm = new FormListFrm(_formDefines);
            formListFrm.Owner = this;
            formListFrm.ShowDialog();
        }

        private void button_chooseLast_Click(object sender, EventArgs e)
        {
            if (tabControl_form.TabCount > 0)
            {
                tabControl_form.SelectedIndex = tabControl_form.TabCount - 1;
            }
        }

        /// <summary>
        /// Only the right button opens the context menu, at the screen position of the cursor.
        /// </summary>
        private void GV_Form_OnMouseDown(object sender, IJQGridViewEvents_OnMouseDownEvent e)
        {
            if (e.button == TxMouseButton.mouseRight)
            {              
                CMS_GridLeft.Show(Cursor.Position);
            }
        }
        #endregion

        /// <summary>
        /// Makes every row and column from 1 up to the counts visible. Row 0 and column 0 are not
        /// touched, so their visibility stays as the zero-row and zero-column flags set it.
        /// </summary>
        private void 显示隐藏行列ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            for (int i = 1; i <= GV_Form.RowCount;i++ )
            {
                GV_Form.set_RowVisible(i,true);
            }
            for (int i = 1; i <= GV_Form.ColCount; i++)
            {
                GV_Form.set_ColVisible(i, true);
            }

        }

    }
}
