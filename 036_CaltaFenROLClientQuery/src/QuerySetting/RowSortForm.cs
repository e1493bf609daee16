/*
 * Edits the row-number, column-number and ranking settings of a query block and stores them as a
 * nested dictionary under the "ExtendSetting" key of the block's Tag. The caller sets
 * CurrentBlockItem before the form loads. OnLoad then reads any existing settings into the
 * controls through private properties that turn check boxes into 1/0 integers and radio buttons
 * into tag strings. The browse button opens a sort-field dialog; its result string is kept in
 * SortString and shown as readable text by InitSortSetText. On OK the numeric fields and format
 * strings are checked, a new settings dictionary is built from the same properties and written
 * back, and the dialog closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.CommonControl;
using CaltaFen.ROL.BM.BusinessInterface;

namespace CaltaFen.ROL.Client.Query.QuerySetting
{
    public partial class RowSortForm : UIForm
    {
        /// <summary>
        /// Only settable from outside. It must be set before the form loads, because OnLoad,
        /// InitSortSetText and buttonBrowse_Click use it without a null check.
        /// </summary>
        public QueryBlockItem CurrentBlockItem
        {
            private get;
            set;
        }

        /// <summary>
        /// After OnLoad with a non-empty Tag, this refers to the same dictionary as
        /// CurrentBlockItem.Tag, so the Clear and Add in buttonOK_Click change the block's Tag in
        /// place. Otherwise it stays the separate dictionary created here.
        /// </summary>
        public Dictionary<string, object> BlockTagItem = new Dictionary<string, object>();
        /// <summary>
        /// One popup is shared by both format combo boxes. Its hosted picker is added once in the
        /// constructor and pointed at the row or the column box in each DropDown handler.
        /// </summary>
        private ToolStripDropDown dropDown = new ToolStripDropDown();
        private SelectFormatDropDownMenu ucItem = new SelectFormatDropDownMenu();

        public RowSortForm()
        {
            InitializeComponent();

            // Wraps the picker control so it can be shown as a ToolStrip drop-down item. Zero
            // margin and padding make the popup fit the control exactly.
            ToolStripControlHost toolStripFrmContainer = new ToolStripControlHost(ucItem);
            toolStripFrmContainer.Margin = Padding.Empty;
            toolStripFrmContainer.Padding = Padding.Empty;
            dropDown.Items.Clear();
            dropDown.Items.Add(toolStripFrmContainer);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;

            // Settings are read only when Tag is a non-empty dictionary; a Tag of another type
            // makes the cast throw. Every key read below must be present and each integer entry
            // must be a boxed int, otherwise the indexer or the unboxing throws.
            if (CurrentBlockItem.Tag != null && ((Dictionary<string, object>)CurrentBlockItem.Tag).Count != 0)
            {
                try
                {
                    BlockTagItem = (Dictionary<string, object>)CurrentBlockItem.Tag;
                    if (BlockTagItem["ExtendSetting"] != null)
                    {
                        Dictionary<string, object> settings = (Dictionary<string, object>)BlockTagItem["ExtendSetting"];
                        this.RowSet = (int)settings["UseRowNum"];
                        this.RowName = settings["RowName"].ToString();
                        this.RowPosition = settings["RowPosition"].ToString();
                        this.RowStart = settings["RowStart"].ToString();
                        this.RowInterval = settings["RowDistance"].ToString();
                        this.RowFormate = settings["RowStyle"].ToString();
                        this.RowContain = (int)settings["RowNumHasSum"];

                        this.ColumnSet = (int)settings["UseColNum"];
                        this.ColumnName = settings["ColName"].ToString();
                        this.ColumnPosition = settings["ColPosition"].ToString();
                        this.ColumnStart = settings["ColStart"].ToString();
                        this.ColumnInterval = settings["ColDistance"].ToString();
                        this.ColumnFormate = settings["ColStyle"].ToString();
                        this.ColumnContain = (int)settings["ColNumHasSum"];

                        this.SortUsingSet = (int)settings["UseSortNo"];
                        this.SortName = settings["SortNoName"].ToString();
                        // Runs before SortMode is set. It also stores the raw sort string in
                        // SortString, so a later OK saves it unchanged unless the browse dialog
                        // replaces it.
                        this.InitSortSetText(settings["SortNoFlag"]);
                        this.SortMode = settings["SortNoType"].ToString();
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        //检查字符串是否为正整数
        private void textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Shared by all six numeric text boxes. Any typed character outside '0'–'9' (codes
            // 48–57) is swallowed unless it is backspace (8), so a minus sign or decimal point
            // cannot be typed.
            if (System.Convert.ToInt32(e.KeyChar) < 48 || System.Convert.ToInt32(e.KeyChar) > 57)
            {
                if (e.KeyChar != 8)//8为退格键的ascll
                {
                    e.Handled = true;
                }
            }
        }

        private string RowName
        {
            get { return comboBoxRowName.Text; }
            set { comboBoxRowName.Text = value; }
        }

        private string RowPosition
        {
            get { return textBoxRowPosition.Text; }
            set { textBoxRowPosition.Text = value; }
        }

        private string RowStart
        {
            get { return textBoxRowStart.Text; }
            set { textBoxRowStart.Text = value; }
        }

        private string RowInterval
        {
            get { return textBoxRowInterval.Text; }
            set { textBoxRowInterval.Text = value; }
        }

        private string RowFormate
        {
            get { return comboBoxRowFormate.Text; }
            set { comboBoxRowFormate.Text = value; }
        }

        /// <summary>
        /// Maps the check box to 1/0 for storage. The setter checks the box only for exactly 1, so
        /// any other stored value shows as unchecked.
        /// </summary>
        private int RowContain
        {
            get { return checkBoxContainRow.Checked ? 1 : 0; }
            set { 
                checkBoxContainRow.Checked = value == 1 ? true : false;
            }
        }

        //是否启用行次设置
        private int RowSet
        {
            get { return checkBoxRowSet.Checked ? 1 : 0; }
            set {
                checkBoxRowSet.Checked = value == 1 ? true : false;
            }
        }



        private string ColumnName
        {
            get { return comboBoxColumnName.Text; }
            set { comboBoxColumnName.Text = value; }
        }

        private string ColumnPosition
        {
            get { return textBoxColumnPosition.Text; }
            set { textBoxColumnPosition.Text = value; }
        }

        private string ColumnStart
        {
            get { return textBoxColumnStart.Text; }
            set { textBoxColumnStart.Text = value; }
        }

        private string ColumnInterval
        {
            get { return textBoxColumnInterval.Text; }
            set { textBoxColumnInterval.Text = value; }
        }

        private string ColumnFormate
        {
            get { return comboBoxColumnFormate.Text; }
            set { comboBoxColumnFormate.Text = value; }
        }

        private int ColumnContain
        {
            get { return checkBoxContainColumn.Checked ? 1 : 0; }
            set
            {
                checkBoxContainColumn.Checked = value == 1 ? true : false;
            }
        }

        private int ColumnSet
        {
            get { return checkBoxColumnSet.Checked ? 1 : 0; }
            set {
                checkBoxColumnSet.Checked = value == 1 ? true : false;
            }
        }

        private string SortName
        {
            get { return textBoxSortName.Text; }
            set { textBoxSortName.Text = value; }
        }

        /// <summary>
        /// Only settable: the displayed text is always derived from SortString and is never read
        /// back.
        /// </summary>
        private string SortSet
        {
            set { textBoxSortSet.Text = value; }
        }

        /// <summary>
        /// The raw sort specification, saved as SortNoFlag. It stays null when no existing setting
        /// and no browse result has supplied one.
        /// </summary>
        public string SortString { get; set; }
        
        private int SortUsingSet
        {
            get { return checkBoxSortUsingSet.Checked ? 1 : 0; }
            set {
                checkBoxSortUsingSet.Checked = value == 1 ? true : false;
            }
        }

        /// <summary>
        /// The getter scans the radio buttons in groupBoxSortSub and returns the Tag of the checked
        /// one, or "3" if none is checked. With the designer's three buttons the result is "1", "2"
        /// or "3".
        /// </summary>
        private string SortMode
        {
            get
            {
                int count = groupBoxSortSub.Controls.Count;
                string result = "3";
                for (int i = 0; i < count; i++)
                {
                    if (groupBoxSortSub.Controls[i] is RadioButton)
                    {
                        if (((RadioButton)groupBoxSortSub.Controls[i]).Checked)
                        {
                            result = ((RadioButton)groupBoxSortSub.Controls[i]).Tag.ToString();
                        }
                    }
                }
                return result; 
            }
            set
            {
                // A value that matches no button's Tag changes nothing, so the previous selection
                // stays; at startup that is the button tagged "3", which the designer checks.
                int count = groupBoxSortSub.Controls.Count;
                for (int i = 0; i < count; i++)
                {
                    if (groupBoxSortSub.Controls[i] is RadioButton)
                    {
                        if (((RadioButton)groupBoxSortSub.Controls[i]).Tag.ToString() == value)
                        {
                            ((RadioButton)groupBoxSortSub.Controls[i]).Checked = true;
                        }
                    }
                }
            }
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {//调用排名设置
            // IsSort and CurrentBlockItem are set before InitSortFields is called, because that
            // call fills the SortFields list that the empty check below relies on.
            QuerySortSettingForm querySortSettings = new QuerySortSettingForm();
            querySortSettings.IsSort = false;
            querySortSettings.CurrentBlockItem = this.CurrentBlockItem;
            querySortSettings.InitSortFields();
            if (querySortSettings.SortFields.Count == 0)
            {
                CaltaFen.CommonControl.CommonMsgDlg.MsgDlg("查询块不包含指标项，无法进行排序设置。");
                return;
            }

            // Only an OK result replaces the sort string; cancelling keeps the previous SortString
            // and its display text.
            if (querySortSettings.ShowDialog()==DialogResult.OK)
            {
                string sortString = querySortSettings.SortString;

                this.InitSortSetText(sortString);
            }
        }

        /// <summary>
        /// Turns a ';'-separated list of field codes, each ending in a direction sign, into display
        /// text by looking up each code among the select items of every QueryDrag in the block. For
        /// "A1+;B2-", where A1 has title X and B2 has title Y, the result is "X-升序;Y-降序;". Entries
        /// without '+' or '-' are skipped, such as the empty piece after a trailing ';', and codes
        /// with no matching item add nothing.
        /// </summary>
        private void InitSortSetText(object sortString)
        {
            string sortSetText = string.Empty;

            // A null input clears the display text but leaves SortString as it was.
            if (sortString == null)
            {
                this.SortSet = sortSetText;
                return;
            }
            this.SortString = sortString.ToString();
            string[] values = sortString.ToString().Split(';');
            foreach (string value in values)
            {
                if (value.Contains("+") || value.Contains("-"))
                {
                    // Drops the last character, which is read as the direction: an entry ending in
                    // '+' is labelled ascending, and any other ending is labelled descending.
                    string indCode = value.Substring(0, value.Length - 1);
                    for (int i = 0; i < CurrentBlockItem.QueryDrags.Length; i++)
                    {
                        QuerySelectItem[] selectItems = CurrentBlockItem.QueryDrags[i].SelectItems;
                        if (selectItems != null)
                        {
                            for (int j = 0; j < selectItems.Length; j++)
                            {
                                if (indCode.Equals(selectItems[j].Code))
                                {
                                    // A code found in several drags or items is appended once per
                                    // match.
                                    sortSetText = sortSetText + selectItems[j].Title + "-" + (value.EndsWith("+") ? "升序" : "降序") + ";";
                                }
                            }
                        }
                    }
                }
            }

            this.SortSet = sortSetText;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            try
            {
				// Both names must be non-blank after trimming; otherwise the method returns before
				// anything is saved.
				if( string.IsNullOrEmpty(RowName.Trim()) || string.IsNullOrEmpty(ColumnName.Trim()) )
				{
					CommonMsgDlg.MsgDlg("提示","内容不能为空");
					return;
				}
				
                // The parsed values are discarded. Each Parse only throws on empty, non-numeric or
                // out-of-range text, which the catch below reports as a format error; a value such
                // as "0" passes.
                int.Parse(RowPosition);
                int.Parse(RowStart);
                int.Parse(RowInterval);

                int.Parse(ColumnPosition);
                int.Parse(ColumnStart);
                int.Parse(ColumnInterval);
                // Both formats must contain the "{0}" placeholder, as the default "{0}." does.
                if (!comboBoxRowFormate.Text.Contains("{0}") || !comboBoxColumnFormate.Text.Contains("{0}"))
                {
                    CommonMsgDlg.MsgDlg("提示", "请检查格式是否包含\"{0}\"");
                    return;
                }
            }
            catch (Exception)
            {
                CommonMsgDlg.MsgDlg("提示", "数据格式不正确");
                return ;
            }

            // Replaces the whole dictionary content with a single "ExtendSetting" entry, dropping
            // any other keys it held. The keys and value types written here match those OnLoad
            // reads.
            this.BlockTagItem.Clear();
            Dictionary<string, object> extendSetting = new Dictionary<string, object>();
            extendSetting["UseRowNum"] = this.RowSet;//是否启用行次设置
            extendSetting["RowName"] = this.RowName;
            extendSetting["RowPosition"] = this.RowPosition;
            extendSetting["RowStart"] = this.RowStart;
            extendSetting["RowDistance"] = this.RowInterval;
            extendSetting["RowStyle"] = this.RowFormate;
            extendSetting["RowNumHasSum"] = this.RowContain; ;//是否包含合计行/栏

            extendSetting["UseColNum"] = this.ColumnSet;//是否启用栏次设置
            extendSetting["ColName"] = this.ColumnName;
            extendSetting["ColPosition"] = this.ColumnPosition;
            extendSetting["ColStart"] = this.ColumnStart;
            extendSetting["ColDistance"] = this.ColumnInterval;
            extendSetting["ColStyle"] = this.ColumnFormate;
            extendSetting["ColNumHasSum"] = this.ColumnContain;//是否包含合计行/栏

            extendSetting["UseSortNo"] = this.SortUsingSet;//是否启用排名设置
            extendSetting["SortNoName"] = this.SortName;
            extendSetting["SortNoFlag"] = this.SortString;
            extendSetting["SortNoType"] = this.SortMode;

            BlockTagItem.Add("ExtendSetting", extendSetting);
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Shows or clears an error icon beside the control depending on whether its text parses as
        /// an int; empty text fails. The icon does not block OK, and buttonOK_Click repeats the
        /// check.
        /// </summary>
        private void contentValidated(Control sender, string context)
        {
            try
            {
                int.Parse(context);
                errorProvider1.SetError(sender, "");
            }
            catch(Exception)
            {
                errorProvider1.SetError(sender, "请填写数字格式的内容");
            }
        }
        private void comboBoxRowName_Validated(object sender, EventArgs e)
        {
			// Only empty text fails here. Whitespace-only names pass this check but are rejected
			// by buttonOK_Click, which trims.
			if( string.IsNullOrEmpty(comboBoxRowName.Text) )
			{
				errorProvider1.SetError(comboBoxRowName,"名字不能为空");
				return;
			}
			errorProvider1.SetError(comboBoxRowName,"");
        }

        private void textBoxRowPosition_Validated(object sender, EventArgs e)
        {
            contentValidated(sender as Control,textBoxRowPosition.Text);
        }

        private void textBoxRowStart_Validated(object sender, EventArgs e)
        {
            contentValidated(sender as Control, textBoxRowStart.Text);
        }

        private void textBoxRowInterval_Validated(object sender, EventArgs e)
        {
            contentValidated(sender as Control, textBoxRowInterval.Text);
        }

        /// <summary>
        /// Column position and column start are validated on every text change, while the other
        /// numeric boxes are validated when focus leaves them.
        /// </summary>
        private void textBoxColumnPosition_TextChanged(object sender, EventArgs e)
        {
            contentValidated(sender as Control, textBoxColumnPosition.Text);
        }

        private void textBoxColumnStart_TextChanged(object sender, EventArgs e)
        {
            contentValidated(sender as Control, textBoxColumnStart.Text);
        }

        private void textBoxColumnInterval_Validated(object sender, EventArgs e)
        {
            contentValidated(sender as Control, textBoxColumnInterval.Text);
        }

        private void comboBoxColumnName_Validated(object sender, EventArgs e)
        {
			if( string.IsNullOrEmpty(comboBoxColumnName.Text) )
			{
				errorProvider1.SetError(comboBoxColumnName,"名字不能为空");
				return;
			}
			errorProvider1.SetError(comboBoxColumnName,"");
        }

        private void comboBoxRowFormate_Validated(object sender, EventArgs e)
        {
           // Marks the box while its text lacks the "{0}" placeholder, the same condition that
           // buttonOK_Click rejects.
           if(! (comboBoxRowFormate.Text.Contains("{0}")))
           {
			   errorProvider1.SetError(comboBoxRowFormate,"请检查是否包含{0}");
           }
           else
           {
			   errorProvider1.SetError(comboBoxRowFormate,"");
           }
        }

        private void comboBoxColumnFormate_Validated(object sender, EventArgs e)
        {
            if(! (comboBoxColumnFormate.Text.Contains("{0}")))
			{
				errorProvider1.SetError(comboBoxColumnFormate,"请检查是否包含{0}");
			}
			else
			{
				errorProvider1.SetError(comboBoxColumnFormate,"");
			}
        }

       
        private void textBoxRowPosition_Click(object sender, EventArgs e)
        {
            // Selecting all the text on click lets the user replace the old number simply by
            // typing.
            this.textBoxRowPosition.SelectAll();
        }

        private void textBoxRowInterval_Click(object sender, EventArgs e)
        {
            this.textBoxRowInterval.SelectAll();
        }

        private void textBoxRowStart_Click(object sender, EventArgs e)
        {
            this.textBoxRowStart.SelectAll();
        }

        private void textBoxColumnPosition_Click(object sender, EventArgs e)
        {
            this.textBoxColumnPosition.SelectAll();
        }

        private void textBoxColumnStart_Click(object sender, EventArgs e)
        {
            this.textBoxColumnStart.SelectAll();
        }

        private void textBoxColumnInterval_Click(object sender, EventArgs e)
        {
            this.textBoxColumnInterval.SelectAll();
        }


        /// <summary>
        /// Callback handed to the shared picker for the row box: it writes the chosen format and
        /// closes the shared popup.
        /// </summary>
        private void ClickRowFormateItem(string str)
        {
            comboBoxRowFormate.Text = str;
            dropDown.Close();
        }

        private void ClickColumnFormateItem(string str)
        {
            comboBoxColumnFormate.Text = str;
            dropDown.Close();
        }

        private void comboBoxRowFormate_DropDown(object sender, EventArgs e)
        {

            // The callback and the row/column mode are reassigned before each showing, because one
            // picker serves both combo boxes. The designer sets the combo box's drop-down height
            // to 1, so this popup, placed just below the box, stands in for its own list.
            ucItem.OnClickItem = ClickRowFormateItem;
            ucItem.IsRowFormat(true);
            dropDown.Show(this.comboBoxRowFormate, 0, this.comboBoxRowFormate.Height);
            dropDown.Focus();
        }

        private void comboBoxColumnFormate_DropDown(object sender, EventArgs e)
        {
            // Same as the row handler, but the chosen format goes to the column box and the picker
            // is put in column mode.
            ucItem.OnClickItem = ClickColumnFormateItem;
            ucItem.IsRowFormat(false);
            dropDown.Show(this.comboBoxColumnFormate, 0, this.comboBoxColumnFormate.Height);
            dropDown.Focus();
        }

    }
}
