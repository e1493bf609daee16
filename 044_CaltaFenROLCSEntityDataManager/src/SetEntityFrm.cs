/*
 * Builds a dialog that lays out one label and text box per field definition inside the scrolling
 * panel, fills them from per-field value dictionaries, and on OK turns them back into code/value
 * pairs that the caller reads from public fields. The four-argument constructor always runs
 * NewInitLabels in add mode, and the six-argument one runs InitLabels with the given mode. A field
 * that refers to another gets a "..." button whose Name is copied onto its text box, so
 * Button_Click can find that box and fill it from an entity picker or from a tree in a drop-down,
 * written back by tv_AfterSelect. B_OK_Click reads the Labels and TextBoxs lists by the same
 * index, so the two lists must stay aligned.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.ROL.CS.Cache;
using CaltaFen.ROL.Definitions;
using System.Text.RegularExpressions;
using System.Drawing;
using CaltaFen.CommonControl;

namespace CaltaFen.ROL.CS.EntityDataManager
{
    /// <summary>
    /// 新增或修改实体数据 
    /// </summary>
    public partial class SetEntityFrm : Form
    {
        /// <summary>
        /// Accepts only one or more ASCII letters or digits, so an empty string fails as well, e.g.
        /// "A01" passes and "A-01" or "" fails.
        /// </summary>
        const string pattern = @"^[A-Za-z0-9]+$";
        /// <summary>
        /// True means add and false means modify; it decides which branch B_OK_Click takes and
        /// whether the SJDW box and button are disabled.
        /// </summary>
        private bool _curMode;
        private readonly List<FieldDefine> _allFields;
        /// <summary>
        /// Each dictionary describes one field and is read through the keys "Code", "Value",
        /// "Title" and "Readonly", where a Readonly value is cast to Boolean and so must hold a
        /// bool.
        /// </summary>
        private readonly List<Dictionary<string, object>> _fieldsValue;
        private ToolStripDropDown dropDown;
        private TreeView _treeView;
        private string entityID;
        /// <summary>
        /// Labels and TextBoxs are filled in step, so index n in both belongs to the same field,
        /// and each label's Name carries the field code that B_OK_Click reports.
        /// </summary>
        private List<Label> Labels = new List<Label>();
        private List<TextBox> TextBoxs = new List<TextBox>();
        /// <summary>
        /// In InitLabels this has one entry per field (hidden when unused), while in NewInitLabels
        /// it holds only the visible picker buttons, so it is then searched by Name rather than by
        /// index.
        /// </summary>
        private List<Button> Buttons = new List<Button>();
        /// <summary>
        /// Maps a field id, parsed from a picker button's Name, to the key handed to
        /// StaticEntityTree.GenerateTree.
        /// </summary>
        private Dictionary<int, string> _jSDic;
        /// <summary>
        /// The text box that the most recent picker button belongs to; both tv_AfterSelect and the
        /// entity picker write into it.
        /// </summary>
        private TextBox _textBox;
        /// <summary>
        /// Set and cleared only by ValidateText, so it reflects the last check made on
        /// ValidateTextBox.
        /// </summary>
        bool _hasError = false;
        /// <summary>
        /// Output filled by B_OK_Click with one two-element array per text box, [0] the field code
        /// and [1] the value.
        /// </summary>
        public string[][] GetFieldsValue;
        /// <summary>
        /// Passed to EntitySelectFrm when the SJDW picker is opened.
        /// </summary>
        public string TimeString;
        public string OldEntityKey;
        public string OldParentKey;
        public string NewParentKey;
        public string NewCaption;
        /// <summary>
        /// Set by InitLabels when the SJDW entry has no Title or its Title equals the fixed marker
        /// text compared there.
        /// </summary>
        public bool bad = false;
        /// <summary>
        /// The DWDM text box, assigned only in NewInitLabels; while it stays null B_OK_Click skips
        /// validation.
        /// </summary>
        private TextBox ValidateTextBox;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="allFields"> 所有字段集合</param>
        /// <param name="fieldsValue"> 字段对应的值</param>
        /// <param name="entityId">实体ID</param>
        /// <param name="jSDic">脚手架字典</param>
        public SetEntityFrm(List<FieldDefine> allFields, List<Dictionary<string, object>> fieldsValue, string entityId, Dictionary<int, string> jSDic)
        {
            // The designer controls must exist before the layout routine adds rows to
            // P_EditControl and resizes the form.
            InitializeComponent();
            _curMode = true;
            _allFields = allFields;
            _fieldsValue = fieldsValue;
            entityID = entityId;
            _jSDic = jSDic;
            // This path hides three system fields and checks the DWDM code; _curMode is fixed to
            // true, so the dialog always acts as an add dialog.
            NewInitLabels();
            // The tree is hosted in a borderless drop-down so that a picker button can pop it up
            // beside the field; it is filled only when a button is clicked.
            _treeView = new TreeView();
            _treeView.AfterSelect += tv_AfterSelect;
            dropDown = new ToolStripDropDown();
            dropDown.Margin = Padding.Empty;
            dropDown.Padding = Padding.Empty;
            ToolStripControlHost tscHost = new ToolStripControlHost(_treeView);
            tscHost.Margin = Padding.Empty;
            tscHost.Padding = Padding.Empty;
            dropDown.Items.Add(tscHost);
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="allFields">所有字段</param>
        /// <param name="fieldsValue">字段对应的值</param>
        /// <param name="entityId">实体Id</param>
        /// <param name="jSDic">脚手架字典</param>
        /// <param name="mode">true：新增 false：修改</param>
        public SetEntityFrm(List<FieldDefine> allFields, List<Dictionary<string, object>> fieldsValue, string entityId, Dictionary<int, string> jSDic, Boolean mode, Boolean isEntity)
        {
            InitializeComponent();
            _curMode = mode;
            _allFields = allFields;
            _fieldsValue = fieldsValue;
            entityID = entityId;
            _jSDic = jSDic;
            // Unlike the other constructor, every field definition gets a row here and the form
            // height is capped.
            InitLabels();

            _treeView = new TreeView();
            _treeView.AfterSelect += tv_AfterSelect;
            dropDown = new ToolStripDropDown();
            dropDown.Margin = Padding.Empty;
            dropDown.Padding = Padding.Empty;
            // Fixes the drop-down and its host at 100 by 80 pixels, a size the other constructor
            // leaves unset.
            dropDown.Height = 80;
            dropDown.Width = 100;
            ToolStripControlHost tscHost = new ToolStripControlHost(_treeView);
            tscHost.Margin = Padding.Empty;
            tscHost.Padding = Padding.Empty;
            tscHost.Height = 80;
            tscHost.Width = 100;
            dropDown.Items.Add(tscHost);
        }
        /// <summary>
        /// 实体的选择事件选项事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tv_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Copies the whole node text into the box that Button_Click last chose, so that box
            // must have been set before any selection.
            _textBox.Text = _treeView.SelectedNode.Text;
            // Only the first character of the node text is kept as the key, e.g. node text "3
            // something" gives Tag "3".
            _textBox.Tag = _treeView.SelectedNode.Text.Substring(0, 1);
        }
        
        /// <summary>
        /// Runs two passes: the first creates one row per field definition, the second walks
        /// _fieldsValue and fills the rows in order, so the n-th dictionary with a "Code" key fills
        /// the n-th row.
        /// </summary>
        private void InitLabels()
        {
            var i = 0;
            var j = 0;
            foreach (var fieldDefine in _allFields)
            {
                #region 创建动态label
                // Rows are spaced 40 pixels apart, with labels at x=33 and text boxes at x=200,
                // e.g. the third row has its label at y=107 and its box at y=105.
                Labels.Insert(i, new Label());
                TextBoxs.Insert(i, new TextBox());
                Labels[i].Text = fieldDefine.Title; 
                if (i == 0)
                {
                    Labels[i].Location = new Point(33, 27);
                    TextBoxs[i].Location = new Point(200, 25);
                }
                else
                {
                    Labels[i].Location = new Point(33, Labels[i - 1].Location.Y + 40);
                    TextBoxs[i].Location = new Point(200, TextBoxs[i - 1].Location.Y + 40);
                }
                if (fieldDefine.ReferField > 0)
                {
                    // Buttons are created at index i as well, so Buttons[j] in the value pass
                    // lines up with TextBoxs[j].
                    Buttons.Insert(i, new Button());
                    Buttons[i].Text = "...";
                    //实体上级单位特殊处理
                    if (fieldDefine.Code == "SJDW")
                    {
                        // The entity id sits after the full-width colon and is split back out in
                        // Button_Click; the "EntityViewID" part is what routes the click to the
                        // entity picker.
                        Buttons[i].Name = "EntityViewID：" + entityID;
                    }
                    else
                    {
                        Buttons[i].Name = fieldDefine.ReferField.ToString();
                    }
                    Buttons[i].Location = new Point(TextBoxs[i].Location.X + 150, TextBoxs[i].Location.Y);
                    Buttons[i].Height = TextBoxs[i].Height;
                    Buttons[i].Width = 25;
                    Buttons[i].Click += Button_Click;
                    P_EditControl.Controls.Add(Buttons[i]);
                    Buttons[i].Show();
                    // The text box takes the button's Name so Button_Click can find it; it is made
                    // read-only so values come only from a picker.
                    TextBoxs[i].Name = Buttons[i].Name;
                    TextBoxs[i].ReadOnly = true;
                }
                else
                {
                    // A hidden placeholder keeps Buttons the same length as TextBoxs so that
                    // index-based access in the value pass stays in range.
                    Buttons.Insert(i, new Button());
                    Buttons[i].Visible = false;
                }
                if (fieldDefine.Code == "DWDM")
                {
                    // Turns off the input method so the DWDM code is typed directly.
                    TextBoxs[i].ImeMode = ImeMode.Disable;
                }
                //CtrName的属性传入,为了保存时区分是哪个属性,和缓存中的字段名统一
                Labels[i].Name = fieldDefine.Code;
                Labels[i].AutoSize = true;
                TextBoxs[i].Size = new Size(140, 21);
                P_EditControl.Controls.Add(Labels[i]);
                P_EditControl.Controls.Add(TextBoxs[i]);
                Labels[i].Show();
                TextBoxs[i].Show();
                #endregion
                i++;
            }
            //设置每个标签的值
            foreach (var dictionary in _fieldsValue)
            {
                Object name;
                // Entries without a "Code" key are skipped and do not advance j.
                if (dictionary.TryGetValue("Code", out name))
                {
                    if (name.ToString() == "SJDW")
                    {
                        //上级单位还要特殊处理，要显示上级单位的名称
                        object title;
                        if (!dictionary.TryGetValue("Title", out title))
                        {
                            bad = true;
                        }
                        else
                        {
                            // A Title equal to this marker still gets displayed, but bad is
                            // raised.
                            if (title.ToString() == "找不到父结点")
                            {
                                bad = true;
                            }
                            TextBoxs[j].Text = title.ToString();
                        }
                        object value;
                        if (dictionary.TryGetValue("Value", out value))
                        {
                            if (value != null)
                            {
                                // The parent key goes into Tag, while the text shows the title;
                                // B_OK_Click reports Tag for SJDW.
                                TextBoxs[j].Tag = value;
                                OldParentKey = value.ToString();
                            }
                        }
                        Object flag;
                        dictionary.TryGetValue("Readonly", out flag);
                        if (flag != null)
                        {
                            // In add mode the SJDW box is disabled whenever a Readonly flag is
                            // present, whatever its value; otherwise the flag decides.
                            if (_curMode == true)
                            {
                                TextBoxs[j].Enabled = false;
                            }
                            else
                            {
                                TextBoxs[j].Enabled = !(Boolean)flag;
                            }
                        }
                        //串码只读优先级最高
                        if (_curMode == true)
                        {
                            // In add mode the SJDW picker button is always disabled; otherwise it
                            // is enabled when no flag is given or the flag is false.
                            Buttons[j].Enabled = false;
                        }
                        else
                        {
                            Buttons[j].Enabled = flag == null || !(Boolean)flag;
                        }
                    }
                    else if (name.ToString() == "DWLX" || name.ToString() == "BBLX")
                    {
                        object title, value;
                        if (dictionary.TryGetValue("Title", out title)
                            && dictionary.TryGetValue("Value", out value))
                        {
                            if (title != null && value != null)
                                TextBoxs[j].Text = string.Format("{0}|{1}", value, title);
                        }
                        object flag;
                        dictionary.TryGetValue("Readonly", out flag);
                        if (flag != null)
                        {
                            TextBoxs[j].Enabled = !(Boolean)flag;
                        }
                        //串码只读优先级最高
                        Buttons[j].Enabled = flag == null || !(Boolean)flag;
                    }
                    else if (name.ToString() == "DWZDM")
                    {
                        object value;
                        if (dictionary.TryGetValue("Value", out value))
                        {
                            if (value != null)
                            {
                                TextBoxs[j].Text = value.ToString();
                                // Keeps the value loaded for DWZDM so the caller can compare it
                                // with the edited one.
                                OldEntityKey = value.ToString();
                            }
                        }
                        object flag;
                        dictionary.TryGetValue("Readonly", out flag);
                        if (flag != null)
                        {
                            TextBoxs[j].Enabled = !(Boolean)flag;
                        }
                        //串码只读优先级最高
                        Buttons[j].Enabled = flag == null || !(Boolean)flag;

                    }
                    else
                    {
                        object value;
                        if (dictionary.TryGetValue("Value", out value))
                        {
                            // A null value shows as empty text; a missing "Value" key leaves the
                            // box unchanged.
                            TextBoxs[j].Text = value == null ? string.Empty : value.ToString();
                        }
                        object flag;
                        dictionary.TryGetValue("Readonly", out flag);
                        if (flag != null)
                        {
                            TextBoxs[j].Enabled = !(Boolean)flag;
                        }
                        //串码只读优先级最高
                        Buttons[j].Enabled = flag == null || !(Boolean)flag;
                    }

                    j++;
                }
            }    
            //多余一行的滚动条
            if (Height + ((i - 1) * 40) > 800)
            {
                Height = 600;
                P_EditControl.Height = 520;
            }
            else
            {
                // With no fields i is 0, so the adjustment is -40 and both heights shrink.
                Height += (i - 1) * 40;
                P_EditControl.Height = P_EditControl.Height + (i - 1) * 40;
            }
        }
        /// <summary>
        /// On a mismatch the text is cleared and the box turns yellow; on a match the flag is
        /// cleared and a yellow box goes back to the window color.
        /// </summary>
        private void ValidateText(TextBox box)
        {
            var isMatch = Regex.IsMatch(box.Text, pattern);
            if (!isMatch)
            {
                _hasError = true;
                box.Text = string.Empty;
                box.BackColor = Color.Yellow;
            }
            else
            {
                _hasError = false;
                if (box.BackColor == Color.Yellow)
                {
                    box.BackColor = SystemColors.Window;
                }
            }
        }

        /// <summary>
        /// Creates rows only for fields other than DWORDER, SYS_VER_BEGIN and SYS_VER_END, then
        /// fills them from _fieldsValue, skipping the same codes so the row index k stays in step
        /// with i.
        /// </summary>
        private void NewInitLabels()
        {
            var i = 0;
            var j = 0;
            var k = 0;
            foreach (var fieldDefine in _allFields)
            {
                #region 创建动态label
                // The same three codes are skipped in the value pass; dropping one list but not
                // the other would shift every later row.
                if (fieldDefine.Code == "DWORDER" || fieldDefine.Code == "SYS_VER_BEGIN" ||
                    fieldDefine.Code == "SYS_VER_END")
                {
                    continue;
                }
                Labels.Insert(i, new Label());
                TextBoxs.Insert(i, new TextBox());
                Labels[i].Text = fieldDefine.Title;
                if (i == 0)
                {
                    Labels[i].Location = new Point(33, 27);
                    // Text boxes sit at x=170 here instead of 200, with the button 150 pixels
                    // further right at x=320.
                    TextBoxs[i].Location = new Point(170, 25);
                }
                else
                {
                    Labels[i].Location = new Point(33, Labels[i - 1].Location.Y + 40);
                    TextBoxs[i].Location = new Point(170, TextBoxs[i - 1].Location.Y + 40);
                }
                if (fieldDefine.ReferField > 0)
                {
                    // Buttons exist only for fields that refer to another field, indexed by their
                    // own counter j, so the value pass finds a button through its Name.
                    Buttons.Insert(j, new Button());
                    Buttons[j].Text = "...";
                    //实体上级单位特殊处理
                    if (fieldDefine.Code == "SJDW")
                    {
                        Buttons[j].Name = "EntityViewID：" + entityID;
                    }
                    else
                    {
                        Buttons[j].Name = fieldDefine.ReferField.ToString();
                    }
                    Buttons[j].Location = new Point(TextBoxs[i].Location.X + 150, TextBoxs[i].Location.Y);
                    Buttons[j].Height = TextBoxs[i].Height;
                    Buttons[j].Width = 25;
                    Buttons[j].Click += Button_Click;
                    P_EditControl.Controls.Add(Buttons[j]);
                    Buttons[j].Show();
                    TextBoxs[i].Name = Buttons[j].Name;
                    TextBoxs[i].ReadOnly = true;
                    j++;
                }
                if (fieldDefine.Code == "DWDM")
                {
                    TextBoxs[i].ImeMode = ImeMode.Disable;
                    // Remembered so that B_OK_Click can check the unit code against the pattern
                    // before accepting.
                    ValidateTextBox = TextBoxs[i];
                }
                //CtrName的属性传入,为了保存时区分是哪个属性,和缓存中的字段名统一
                Labels[i].Name = fieldDefine.Code;
                Labels[i].AutoSize = true;
                TextBoxs[i].Size = new Size(140, 21);
                P_EditControl.Controls.Add(Labels[i]);
                P_EditControl.Controls.Add(TextBoxs[i]);
                Labels[i].Show();
                TextBoxs[i].Show();
                #endregion
                i++;
            }

            //修改上级单位的样式，只能修改
            object code, parentValue;
            // Declared outside the loop so that a DWMC value seen earlier carries over to the SJDW
            // row; if SJDW comes before DWMC, the SJDW box shows empty text.
            object parentName = null;
            Object parentKey = null;
            var tempCode = string.Empty;
            object xvalue;
            string tempVar;
            object readonlyFlag;
            {
               
                
                //设置每个标签的值
                foreach (var dictionary in _fieldsValue)
                {
                    if (dictionary.TryGetValue("Code", out code))
                    {
                        if (code.ToString() == "DWZDM")
                        {
                            // Scans ahead for the DWZDM value and stores it as the SJDW key; the
                            // scan stops at the first DWZDM entry.
                            dictionary.TryGetValue("Value", out parentKey);
                            break;
                        }
                    }
                }
                //设置每个标签的值
                foreach (var dictionary in _fieldsValue)
                {
                    if (dictionary.TryGetValue("Code", out code))
                    {
                        if (code.ToString() == "DWORDER" || code.ToString() == "SYS_VER_BEGIN" ||
                            code.ToString() == "SYS_VER_END")
                        {
                            continue;
                        }
                        if (code.ToString() == "DWMC")
                        {
                            // Only records the name; the DWMC row itself is filled further down by
                            // the general branch.
                            dictionary.TryGetValue("Value", out parentName);
                        }
                        if (code.ToString() == "SJDW")
                        {
                            //上级单位还要特殊处理，要显示上级单位的名称
                            TextBoxs[k].Text = parentName == null ? string.Empty : parentName.ToString();
                            // The SJDW box shows the DWMC value as its text and carries the DWZDM
                            // value as its Tag, which B_OK_Click reports for SJDW.
                            TextBoxs[k].Tag = parentKey;
                            dictionary.TryGetValue("Readonly", out readonlyFlag);
                            if (readonlyFlag != null)
                            {
                                if (_curMode == true)
                                {
                                    TextBoxs[k].Enabled = false;
                                }
                                else
                                {
                                    TextBoxs[k].Enabled = !(Boolean) readonlyFlag;
                                }
                            }
                            //串码只读优先级最高
                            tempCode = TextBoxs[k].Name;
                            // Every button whose Name equals the box's Name is updated, so several
                            // fields referring to the same id share the same enabled state.
                            foreach (var button in Buttons)
                            {
                                if (button.Name == tempCode)
                                {
                                    if (_curMode == true)
                                    {
                                        button.Enabled = false;
                                    }
                                    else
                                    {
                                        button.Enabled = !(Boolean) readonlyFlag;
                                    }
                                }
                            }
                        }
                        else if (code.ToString() == "DWLX" || code.ToString() == "BBLX")
                        {
                            dictionary.TryGetValue("Title", out parentValue);
                            dictionary.TryGetValue("Value", out xvalue);
                            if (parentValue != null && xvalue != null)
                                TextBoxs[k].Text = string.Format("{0}|{1}", xvalue, parentValue);
                            dictionary.TryGetValue("Readonly", out readonlyFlag);
                            if (readonlyFlag != null)
                            {
                                TextBoxs[k].Enabled = !(Boolean) readonlyFlag;
                            }
                            //串码只读优先级最高
                            tempVar = TextBoxs[k].Name;
                            foreach (var button in Buttons)
                            {
                                if (button.Name == tempVar)
                                {
                                    button.Enabled = readonlyFlag == null || !(Boolean) readonlyFlag;
                                }
                            }
                        }
                        else if (code.ToString() == "DWZDM")
                        {
                            dictionary.TryGetValue("Value", out parentValue);
                            if (parentValue != null)
                            {
                                TextBoxs[k].Text = parentValue.ToString();
                                // The DWZDM row has no matching button update here, only the box's
                                // own Enabled state.
                                OldEntityKey = parentValue.ToString();
                            }
                            dictionary.TryGetValue("Readonly", out readonlyFlag);
                            if (readonlyFlag != null)
                            {
                                TextBoxs[k].Enabled = !(Boolean) readonlyFlag;
                            }
                        }
                        else
                        {
                            // Unlike InitLabels, a null value leaves the box text unchanged
                            // instead of clearing it.
                            dictionary.TryGetValue("Value", out parentValue);
                            if (parentValue != null)
                            {
                                TextBoxs[k].Text = parentValue.ToString();
                            }
                            dictionary.TryGetValue("Readonly", out readonlyFlag);
                            if (readonlyFlag != null)
                            {
                                TextBoxs[k].Enabled = !(Boolean) readonlyFlag;
                            }
                            //串码只读优先级最高
                            tempVar = TextBoxs[k].Name;
                            foreach (var button in Buttons)
                            {
                                if (button.Name == tempVar)
                                {
                                    button.Enabled = readonlyFlag == null || !(Boolean) readonlyFlag;
                                }
                            }
                        }

                        k++;
                    }
                }
            }
            //多余一行的滚动条
            Height += (i - 1) * 40;
            P_EditControl.Height = P_EditControl.Height + (i - 1) * 40;
        }

        /// <summary>
        /// 确定事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void B_OK_Click(object sender, EventArgs e)
        {
            // Only dialogs built by NewInitLabels have a DWDM box to check; a failed check clears
            // it and keeps the dialog open.
            if (ValidateTextBox != null)
            {
                ValidateText(ValidateTextBox);
            }

            if (_hasError)
            {
                MessageBox.Show("单位代码输入有误，请重新输入。");
                return;
            }

            if (_curMode)
            {
                //增加实体数据
                GetFieldsValue = new string[TextBoxs.Count][];
                for (var i = 0; i < TextBoxs.Count; i++)
                {
                    GetFieldsValue[i] = new string[2];
                    //实体数据统一
                    if (Labels[i].Name == "SJDW")
                    {
                        GetFieldsValue[i][0] = Labels[i].Name;
                        // SJDW reports its Tag, the key set by the loader, a picker or the tree,
                        // not the displayed name.
                        GetFieldsValue[i][1] = TextBoxs[i].Tag.ToString();
                    }
                    else if (Labels[i].Name == "DWLX" || Labels[i].Name == "BBLX")
                    {
                        GetFieldsValue[i][0] = Labels[i].Name;
                        if (TextBoxs[i].Text == string.Empty)
                        {
                            // An empty DWLX or BBLX box is reported as "0"; otherwise the first
                            // character is taken, e.g. "2|X" gives "2".
                            GetFieldsValue[i][1] = "0";
                        }
                        else
                            GetFieldsValue[i][1] = TextBoxs[i].Text.Substring(0, 1);
                    }
                    else
                    {
                        GetFieldsValue[i][0] = Labels[i].Name;
                        GetFieldsValue[i][1] = TextBoxs[i].Text;
                    }
                }
                // Setting DialogResult lets a caller of ShowDialog tell an accepted close from a
                // cancelled one.
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                //修改实体数据
                GetFieldsValue = new string[TextBoxs.Count][];
                for (var i = 0; i < TextBoxs.Count; i++)
                {
                    GetFieldsValue[i] = new string[2];
                    if (Labels[i].Name == "DWLX" || Labels[i].Name == "BBLX")
                    {
                        GetFieldsValue[i][0] = Labels[i].Name;
                        if (TextBoxs[i].Text == string.Empty)
                        {
                            GetFieldsValue[i][1] = "0";
                        }
                        else
                            GetFieldsValue[i][1] = TextBoxs[i].Text.Substring(0, 1);
                    }
                    else if (Labels[i].Name == "SJDW")
                    {
                        GetFieldsValue[i][0] = Labels[i].Name;
                        GetFieldsValue[i][1] = TextBoxs[i].Tag.ToString();
                        // In modify mode the chosen parent key and the DWMC text are also kept
                        // apart, for comparison with OldParentKey and the loaded name.
                        NewParentKey = TextBoxs[i].Tag.ToString();
                    }
                    else if (Labels[i].Name == "DWMC")
                    {
                        GetFieldsValue[i][0] = Labels[i].Name;
                        GetFieldsValue[i][1] = TextBoxs[i].Text;
                        NewCaption = TextBoxs[i].Text;
                    }
                    else
                    {
                        GetFieldsValue[i][0] = Labels[i].Name;
                        GetFieldsValue[i][1] = TextBoxs[i].Text;
                    }
                }
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void B_Cancel_Click(object sender, EventArgs e)
        {
            // B_Cancel already carries DialogResult.Cancel from the designer, so the caller sees a
            // cancel after this close.
            Close();
        }
        /// <summary>
        /// 动态创建按钮的Click事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, EventArgs e)
        {
            //selecttimestring 选择时点的Guid字符串
            string key, selecttimestring, buttonName;
            // SJDW buttons are told apart by the "EntityViewID" prefix in their Name; all other
            // picker buttons carry a numeric field id.
            if (((Button)sender).Name.Contains("EntityViewID"))
            {
                var vieName = ((Button)sender).Name;
                // Takes the text after the full-width colon, which is the entity id appended when
                // the button was created.
                selecttimestring = vieName.Split('：')[1];
                buttonName = ((Button)sender).Name;
                // The loop does not stop at the first match, so when several boxes share the name
                // the last one becomes the target.
                foreach (TextBox textBox in TextBoxs)
                {
                    if (textBox.Name == buttonName)
                    {
                        _textBox = textBox;
                    }
                }
                EntitySelectFrm entitySelectFrm = new EntitySelectFrm(selecttimestring);
                entitySelectFrm.FormBorderStyle = FormBorderStyle.FixedSingle;
                entitySelectFrm.TimeString = TimeString;
                entitySelectFrm.StartPosition = FormStartPosition.CenterScreen;
                // On OK the picker's title is shown and its id goes into Tag, which B_OK_Click
                // then reports for SJDW; on any other result the box is left unchanged.
                if (FormUtil.ShowModalForm(ParentForm, entitySelectFrm) ==
                    DialogResult.OK)
                {
                    _textBox.Text = entitySelectFrm.EntityTitle;
                    _textBox.Tag = entitySelectFrm.EntityId;
                }
            }
            else
            {
                //上级单位和code分类类型选择的相应脚手架
                var fieldId = Convert.ToInt32(((Button)sender).Name);
                buttonName = ((Button)sender).Name;
                foreach (TextBox textBox in TextBoxs)
                {
                    if (textBox.Name == buttonName)
                    {
                        _textBox = textBox;
                    }
                }
                // Clears nodes from the previous click before the tree is rebuilt for this field.
                _treeView.Nodes.Clear();
                // When the id is not in the dictionary, key stays null and is passed on as is.
                _jSDic.TryGetValue(fieldId, out key);
                StaticEntityTree.GenerateTree(_treeView, key, DataLinkEnumStyle.NormalNoLinked, false);
                // Pops the tree up at the button's position, measured from the form's client area;
                // a node chosen there is written back by tv_AfterSelect.
                dropDown.Show(FindForm(), ((Button)sender).Location.X, ((Button)sender).Location.Y);
            }
        }
    }
}
