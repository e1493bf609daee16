/*
 * Runs a find-and-replace dialog over an AxJQGridView grid. It scans grid cells for the search
 * text and caches the matching cell positions in searchedList. It then uses that cache to step
 * through matches with Find Next, to replace at the current cell, or to replace every cached
 * match. The cache is built lazily by LoadCache or by the quick-search scan, and it counts as
 * valid only while firstUse is false. Every change to the search text, the match options, the
 * range or the mode sets firstUse back to true and clears the list, so the next action rescans;
 * _currIndex is the cursor into the cache and wraps to the first match after the last. The
 * SearchMode property switches the same controls between a find layout and a replace layout, and
 * CellDataChenged reports whether any cell text was written.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using CaltaFen.CommonControl;
using AxJQGridViewControl;
using JQGridViewControl;

namespace CaltaFen.GridViewComm
{
    public partial class SearchNReplaceDlg : Form
    {
        /// <summary>
        /// Static, so it is shared by every instance of the dialog. True means searchedList is
        /// stale and must be rebuilt before the next find or replace. Load sets it back to true
        /// each time a dialog opens.
        /// </summary>
        private static bool firstUse = true;
        /// <summary>
        /// Last text a scan was run for. It is static, so the next dialog opened starts with this
        /// text in the search box.
        /// </summary>
        private static string searchSrr = String.Empty;
        /// <summary>
        /// Static list whose entries are added to the search box's dropdown when the dialog loads.
        /// </summary>
        private static List<string> searchHistory = new List<string>();
        /// <summary>
        /// Cache of matched cells, each with X as the column and Y as the row, plus the cell text
        /// found there. It is built by LoadCache or btnSearch_Click and cleared whenever the search
        /// criteria or the mode change.
        /// </summary>
        private SearchHistory searchedList;
        AxJQGridView _aXJQGridView;

        /// <summary>
        /// Index into searchedList of the next match to visit. After a match is shown it points one
        /// past that match. Any value at or beyond Count makes the next step wrap to entry 0.
        /// </summary>
        int _currIndex;
        bool _searchMode;
        /// <summary>
        /// Set once any replace writes a cell and never cleared. It is read through
        /// CellDataChenged.
        /// </summary>
        bool cellDataChanged;

        /// <summary>
        /// The grid must be non-null, because Load and every handler dereference it without
        /// checking.
        /// </summary>
        public SearchNReplaceDlg(AxJQGridView aXJQGridView)
        {
            InitializeComponent();
            _aXJQGridView = aXJQGridView;
        }

        /// <summary>
        /// The order of steps here matters. searchedList is created first because setting the
        /// search text, the range index and SearchMode can each fire handlers that call
        /// searchedList.Clear(). Setting SearchMode to true opens every dialog in the find layout
        /// with an empty cache.
        /// </summary>
        private void SearchNReplaceDlg_Load(object sender, EventArgs e)
        {
            if (searchedList == null)
            {
                searchedList = new SearchHistory();
            }

            comboBoxString.Text = searchSrr;
            comboBoxString.Items.AddRange(searchHistory.ToArray());
            // Index 0 is the whole-table range and index 1 the selected area, matching the checks
            // in LoadCache and the Replace handler.
            comboBoxRange.SelectedIndex = 0;
            SearchMode = true;
            firstUse = true;
            _aXJQGridView.Editing = false;
        }
        
        /// <summary>
        /// Find Next. The first click while the cache is stale rescans through LoadCache and shows
        /// entry 0; later clicks show the entry at _currIndex and advance it. With three matches,
        /// four clicks show entries 0, 1, 2, then wrap because _currIndex is 3, show entry 0 and
        /// leave _currIndex at 1. An empty search text does nothing, and an empty cache brings up a
        /// not-found message.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(comboBoxString.Text))
            {
                return;
            }
            if (firstUse)
            {
                LoadCache();
                LocateCell();
            }
            else
            {
                // Same stepping as LocateCell, written inline: select the match at the cursor, or
                // wrap to entry 0, or leave the cursor at 0 when nothing was found.
                if (_currIndex < searchedList.Count)
                {
                    Point cellPoint = new Point(searchedList.Items[_currIndex].X, searchedList.Items[_currIndex].Y);
                    _aXJQGridView.Select();
                    _aXJQGridView.SetCurrent(cellPoint.X, cellPoint.Y);
                }
                else if (searchedList.Count > 0)
                {
                    Point cellPoint = new Point(searchedList.Items[0].X, searchedList.Items[0].Y);
                    _aXJQGridView.Select();
                    _aXJQGridView.SetCurrent(cellPoint.X, cellPoint.Y);
                    _currIndex = 0;
                }
                else
                {
                    _currIndex = 0;
                }
                // The increment always runs, so with no matches _currIndex ends at 1, and the else
                // branch resets it to 0 on the next click.
                _currIndex++;
            }
            // Checked after both paths, so the message also appears on later clicks while the
            // cache is empty.
            if (searchedList.Count == 0)
            {
                MessageBox.Show(this, String.Format("未能找到以下指定文本：        {0}{1}{2}", Environment.NewLine, Environment.NewLine, comboBoxString.Text), "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Moves the grid's current cell to the match at _currIndex, falling back to entry 0 when
        /// the cursor is outside the list, and then advances the cursor. Select() gives the grid
        /// focus before SetCurrent(column, row) is called.
        /// </summary>
        private void LocateCell()
        {
            if (_currIndex >= 0 && _currIndex < searchedList.Count)
            {
                Point cellPoint = new Point(searchedList.Items[_currIndex].X, searchedList.Items[_currIndex].Y);
                _aXJQGridView.Select();
                _aXJQGridView.SetCurrent(cellPoint.X, cellPoint.Y);
            }
            else if (searchedList.Count > 0)
            {
                Point cellPoint = new Point(searchedList.Items[0].X, searchedList.Items[0].Y);
                _aXJQGridView.Select();
                _aXJQGridView.SetCurrent(cellPoint.X, cellPoint.Y);
                _currIndex = 0;
            }
            else
            {
                _currIndex = 0;
            }
            _currIndex++;
        }

        /// <summary>
        /// Any edit of the search text makes the cache stale, so the next action rescans.
        /// </summary>
        private void comboBoxString_TextChanged(object sender, EventArgs e)
        {
            firstUse = true;
            searchedList.Clear();
        }

        /// <summary>
        /// Quick-search toolbar button. Setting SearchMode first switches to the find layout, and
        /// its setter clears the cache and sets firstUse, so the scan below always runs when the
        /// text is non-empty. This scan does not read the case, whole-word or range options: it
        /// uses case-sensitive Contains, visits rows from 0 upward and columns from 1, and moves
        /// the current cell to each match in turn, leaving the last match current. _currIndex is
        /// not touched, so the next Find Next continues from its old value.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            SearchMode = true;
            if (String.IsNullOrEmpty(comboBoxString.Text))
            {
                return;
            }

            if (firstUse)
            {
                searchedList.Clear();
                for (int j = 0; j < _aXJQGridView.RowCount; j++)
                {
                    for (int i = 1; i < _aXJQGridView.ColCount; i++)
                    {
                        String cellContent = _aXJQGridView.GridData.get_CellData(i, j);
                        if (cellContent != null &&
                            cellContent.Contains(comboBoxString.Text))
                        {
                            searchedList.Insert(new Point(i, j), cellContent);
                            _aXJQGridView.Select();
                            _aXJQGridView.SetCurrent(i, j);
                        }
                    }
                }
                // Marks the cache as built, so Find Next and Replace use it instead of calling
                // LoadCache.
                searchSrr = comboBoxString.Text;
                firstUse = false;
            }
        }

        /// <summary>
        /// Whole-word matching changes which cells qualify, so the cache is dropped and the next
        /// action rescans.
        /// </summary>
        private void checkBoxAllFit_CheckedChanged(object sender, EventArgs e)
        {
            firstUse = true;
            searchedList.Clear();
        }

        /// <summary>
        /// Computes the replacement text for one cell value without touching the grid; callers
        /// write the result themselves. With caseSenstive set, it uses ordinal String.Replace in
        /// substring mode and String.Equals in whole-cell mode. Without it, matching runs on
        /// lowercased copies, while text outside the matches keeps its original letters. A value
        /// with no match comes back unchanged.
        /// </summary>
        private string ReplaceFoundContext(bool caseSenstive, bool allFit, string oldValue)
        {
            // Named constant that gives the switch on allFit its true case label.
            const bool enable = true;

            String newValue = String.Empty;
            String searchStr = comboBoxString.Text;

            if (caseSenstive)
            {
                if (!oldValue.Contains(searchStr))
                {
                    newValue = oldValue;
                }
                else
                {
                    switch (allFit)
                    {
                        case false:
                            newValue = oldValue.Replace(searchStr, comboBoxToReplaceStr.Text);
                            break;
                        case enable:
                            // Whole-word mode here means the entire cell must equal the search
                            // text; a match inside longer text is left as it is.
                            if (String.Equals(oldValue, searchStr))
                            {
                                newValue = comboBoxToReplaceStr.Text;
                            }
                            else
                            {
                                newValue = oldValue;
                            }
                            break;
                    }
                }
            }
            else
            {//不区分大小写
                // From here on, searchStr is lowercase. matchedSubstr keeps the actual letters of
                // the first occurrence in the cell, so that the case-sensitive String.Replace can
                // find it.
                searchStr = searchStr.ToLower();
                if (oldValue.ToLower().Contains(searchStr))
                {
                    int index = oldValue.ToLower().IndexOf(searchStr);
                    string matchedSubstr = oldValue.Substring(index, searchStr.Length);
                    switch (allFit)
                    {
                        case false://包含关键字
                            // When the replacement does not itself contain the search text, two
                            // Replace passes are used: one for the first match's exact spelling
                            // and one for its all-lowercase spelling. Example: cell 'ABcab',
                            // search 'ab', replacement 'X': matchedSubstr is 'AB', which gives
                            // 'Xcab' and then 'XcX'.
                            if (!comboBoxToReplaceStr.Text.ToLower().Contains(searchStr))
                            {
                                newValue = oldValue.Replace(matchedSubstr, comboBoxToReplaceStr.Text);
                                newValue = newValue.Replace(matchedSubstr.ToLower(), comboBoxToReplaceStr.Text);
                            }
                            else
                            {//替换字符串中也包含关键字，则需要分段处理
                                String subStr = String.Empty;
                                // Each pass cuts off the prefix that ends at the first remaining
                                // match, replaces that match once, appends the result to newValue
                                // and continues only in the untouched rest, so inserted
                                // replacement text is never searched again. Example: cell 'aXA',
                                // search 'a', replacement 'ab': 'a' becomes 'ab'; the rest 'XA'
                                // matches at 1 with spelling 'A' and becomes 'Xab'; the rest is
                                // then empty and the result is 'abXab'.
                                while (index >= 0)
                                {
                                    // Because index is the first occurrence in the remainder, this
                                    // prefix holds exactly one copy of matchedSubstr, at its end.
                                    subStr = oldValue.Substring(0, index + matchedSubstr.Length);
                                    newValue += subStr.Replace(matchedSubstr, comboBoxToReplaceStr.Text);
                                    oldValue = oldValue.Substring(index + matchedSubstr.Length, oldValue.Length - index - matchedSubstr.Length);
                                    index = oldValue.ToLower().IndexOf(searchStr);
                                    if (index >= 0)
                                    {
                                        matchedSubstr = oldValue.Substring(index, searchStr.Length);
                                    }
                                }
                                if (oldValue.Length > 0)
                                {
                                    newValue += oldValue;
                                }
                            }
                            break;
                        case enable://全字比较
                            if (String.Equals(oldValue.ToLower(), searchStr.ToLower()))
                            {
                                newValue = comboBoxToReplaceStr.Text;
                            }
                            else
                            {
                                newValue = oldValue;
                            }
                            break;
                    }
                }
                else
                {
                    newValue = oldValue;
                }
            }

            return newValue;
        }

        /// <summary>
        /// Serves both Exit and Replace. In find mode it closes the dialog; in replace mode it
        /// replaces at the current grid cell. If the current cell is in the cache, _currIndex is
        /// set to its position, the new text is computed, the grid moves on to the next match, and
        /// only then is the text written. If the current cell is not a match, nothing is replaced
        /// and the grid moves to the first match, so the next click does the replacement.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            if (SearchMode)
            {
                this.Close();
                return;
            }

            if (String.IsNullOrEmpty(comboBoxString.Text))
            {
                return;
            }

            if (firstUse)
            {
                LoadCache();
            }

            try
            {
                Point cellPoint = new Point(_aXJQGridView.CurCol, _aXJQGridView.CurRow);
                if (searchedList.Contains(cellPoint))
                {
                    _currIndex = searchedList.IndexOf(cellPoint);
                    JQGridCell cell = _aXJQGridView.GridData.GetCell(_aXJQGridView.CurCol, _aXJQGridView.CurRow);
                    // A read-only or empty cell ends the click without replacing anything and
                    // without moving the current cell.
                    if (!cell.CanModify || cell.CellData == null)
                    {
                        return;
                    }
                    String oldValue = cell.CellData;
                    String newValue = ReplaceFoundContext(checkBoxCaseSensitive.Checked, checkBoxAllFit.Checked, oldValue);

                    //替换后指针跳转到下一处
                    _currIndex++;
                    if (_currIndex < searchedList.Count)
                    {
                        // The grid moves to the next match only in the whole-table range; with the
                        // selected-area range the current cell stays put. Wrapping past the last
                        // match, handled below, still moves to entry 0 in either range.
                        if (comboBoxRange.SelectedIndex == 0)
                        {
                            Point newPoint = new Point(searchedList.Items[_currIndex].X, searchedList.Items[_currIndex].Y);
                            _aXJQGridView.Select();
                            _aXJQGridView.SetCurrent(newPoint.X, newPoint.Y);
                        }
                    }
                    else if (searchedList.Count > 0)
                    {
                        _currIndex = 0;
                        Point newPoint = new Point(searchedList.Items[_currIndex].X, searchedList.Items[_currIndex].Y);
                        _aXJQGridView.Select();
                        _aXJQGridView.SetCurrent(newPoint.X, newPoint.Y);
                    }
                    
                    // The write uses the cell object fetched before the current cell moved, so the
                    // cell that changes is the one that matched.
                    cell.CellData = newValue;
                    cellDataChanged = true;
                }
                else //定位到第一处
                {
                    // The current cell is not a cached match, so the cursor is reset to entry 0
                    // and, in the whole-table range, the grid moves there without replacing
                    // anything.
                    _currIndex = 0;
                    if (_currIndex < searchedList.Count)
                    {
                        if (comboBoxRange.SelectedIndex == 0)
                        {
                            Point newPoint = new Point(searchedList.Items[_currIndex].X, searchedList.Items[_currIndex].Y);
                            _aXJQGridView.Select();
                            _aXJQGridView.SetCurrent(newPoint.X, newPoint.Y);
                        }
                    }
                    else if (searchedList.Count > 0)
                    {
                        _currIndex = 0;
                        Point newPoint = new Point(searchedList.Items[_currIndex].X, searchedList.Items[_currIndex].Y);
                        _aXJQGridView.Select();
                        _aXJQGridView.SetCurrent(newPoint.X, newPoint.Y);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the grid calls or from the replacement is shown in a message
                // box, and the dialog stays open.
                MessageBox.Show(String.Format("进行替换过程中出错，错误信息为{0}{1}", Environment.NewLine+Environment.NewLine, ex.Message), "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void checkBoxCaseSensitive_CheckedChanged(object sender, EventArgs e)
        {
            firstUse = true;
            searchedList.Clear();
        }

        private void SearchNReplaceDlg_Deactivate(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Quick-replace toolbar button. It switches to the replace layout, which also clears the
        /// cache.
        /// </summary>
        private void toolStripButtonQuickReplace_Click(object sender, EventArgs e)
        {
            SearchMode = false;
        }


        /// <summary>
        /// Switches the dialog between the find and replace layouts. The table's controls are
        /// cleared and re-added at new row indexes, and RowStyles is replaced so that its count
        /// matches RowCount. Find mode has five rows (toolbar, search text, range, options,
        /// buttons); replace mode has six, with the replacement-text panel at row 2. The form
        /// height changes with them, 255 for find and 300 for replace.
        /// </summary>
        bool SearchMode
        {
            get { return _searchMode; }
            set 
            {
                _searchMode = value;
                if (value)
                {
                    toolStripButtonQuickSearch.Checked = true;
                    toolStripButtonQuickReplace.Checked = false;
                    lblSearchOrReplaceRange.Text = "查找范围(&L):";
                    groupBoxCheckOption.Text = "查找选项(&O)";
                    btnClose.Text = "退出(&C)";
                    // In find mode the button is Exit: the Cancel DialogResult and CancelButton
                    // make it close the dialog and respond to Escape.
                    btnClose.DialogResult = DialogResult.Cancel;
                    this.CancelButton = btnClose;
                    btnReplaceAll.Visible = false;
                    
                    tableLayoutPanelMain.Controls.Clear();
                    tableLayoutPanelMain.Controls.Add(this.palTools, 0, 4);
                    tableLayoutPanelMain.Controls.Add(this.palSearchContent, 0, 1);
                    tableLayoutPanelMain.Controls.Add(this.palSearchRange, 0, 2);
                    tableLayoutPanelMain.Controls.Add(this.palCheckOption, 0, 3);
                    tableLayoutPanelMain.Controls.Add(this.panelTools, 0, 0);

                    // The options row takes the remaining height, and every other row has a fixed
                    // height.
                    tableLayoutPanelMain.RowStyles.Clear();
                    tableLayoutPanelMain.RowCount = 5;
                    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28f));
                    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 43f));
                    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 45f));
                    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
                    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36f));
                    
                    this.Size = new Size(389, 255);
                }
                else
                {
                    toolStripButtonQuickSearch.Checked = false;
                    toolStripButtonQuickReplace.Checked = true;
                    lblSearchOrReplaceRange.Text = "替换范围(&L):";
                    groupBoxCheckOption.Text = "替换选项(&O)";
                    btnClose.Text = "替换(&R)";
                    // In replace mode the same button becomes Replace, so it must not close the
                    // form. With CancelButton set to null, Escape is handled by
                    // SearchNReplaceDlg_KeyDown instead.
                    btnClose.DialogResult = DialogResult.None;
                    this.CancelButton = null;
                    btnReplaceAll.Visible = true;

                    tableLayoutPanelMain.Controls.Clear();
                    tableLayoutPanelMain.Controls.Add(this.palTools, 0, 5);
                    tableLayoutPanelMain.Controls.Add(this.palSearchContent, 0, 1);
                    tableLayoutPanelMain.Controls.Add(this.palSearchRange, 0, 3);
                    tableLayoutPanelMain.Controls.Add(this.palCheckOption, 0, 4);
                    tableLayoutPanelMain.Controls.Add(this.panelTools, 0, 0);
                    tableLayoutPanelMain.Controls.Add(this.panelReplaceText, 0, 2);

                    tableLayoutPanelMain.RowStyles.Clear();
                    tableLayoutPanelMain.RowCount = 6;                    
                    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28f));
                    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 43f));
                    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 45f));
                    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 45f));
                    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));                    
                    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
                    
                    this.Size = new Size(389, 300);
                }
                // Every mode switch, including a repeat of the current mode, leaves an empty
                // cache. The setter dereferences searchedList, so it can only run after Load has
                // created it.
                firstUse = true;
                searchedList.Clear();
            }
        }

        /// <summary>
        /// Rebuilds searchedList from the grid using the current options and adds the search text
        /// to this dialog's dropdown if it is new. It then stores the text in searchSrr, marks the
        /// cache valid and resets _currIndex to 0. Callers check firstUse and call it only when the
        /// cache is stale. Positions already in the list are skipped, so each cell is listed at
        /// most once.
        /// </summary>
        private void LoadCache()
        {
            Cursor.Current = Cursors.WaitCursor;
            if (!comboBoxString.Items.Contains(comboBoxString.Text))
            {
                comboBoxString.Items.Add(comboBoxString.Text);
            }
            if (comboBoxRange.SelectedIndex == 0)
            {
                // Rows run from the last one down to row 1, because the loop stops before row 0.
                // Columns run from the last one down to 0.
                for (int j = _aXJQGridView.RowCount - 1; j > 0; j--) //注意： 从后往前， 这样查找替换完成后， 默认的定位处在第一处
                {
                    for (int i = _aXJQGridView.ColCount - 1; i >= 0; i--)
                    {
                        // Four match tests are used: whole cell equal, or substring contained,
                        // each either exact or on lowercased copies. The same four branches appear
                        // again in the selected-area loop below, so any change to matching must be
                        // made in all eight places.
                        if (checkBoxAllFit.Checked)
                        {
                            if (checkBoxCaseSensitive.Checked)
                            {
                                string cellContent = _aXJQGridView.GridData.get_CellData(i, j);
                                if (cellContent != null &&
                                    cellContent.Equals(comboBoxString.Text))
                                {
                                    Point cellPoint = new Point(i, j);
                                    if (!searchedList.Contains(cellPoint))
                                    {
                                        searchedList.Insert(cellPoint, cellContent); 
                                    }
                                }
                            }
                            else
                            {
                                string cellContent = _aXJQGridView.GridData.get_CellData(i, j);
                                if (cellContent != null &&
                                    cellContent.ToLower().Equals(comboBoxString.Text.ToLower()))
                                {
                                    Point cellPoint = new Point(i, j);
                                    if (!searchedList.Contains(cellPoint))
                                    {
                                        searchedList.Insert(cellPoint, cellContent);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (checkBoxCaseSensitive.Checked)
                            {
                                string cellContent = _aXJQGridView.GridData.get_CellData(i, j);
                                if (cellContent != null &&
                                    cellContent.Contains(comboBoxString.Text))
                                {
                                    Point cellPoint = new Point(i, j);
                                    if (!searchedList.Contains(cellPoint))
                                    {
                                        searchedList.Insert(cellPoint, cellContent);
                                    }
                                }
                            }
                            else
                            {
                                string cellContent = _aXJQGridView.GridData.get_CellData(i, j);
                                if (cellContent != null &&
                                    cellContent.ToLower().Contains(comboBoxString.Text.ToLower()))
                                {
                                    Point cellPoint = new Point(i, j);
                                    if (!searchedList.Contains(cellPoint))
                                    {
                                        searchedList.Insert(cellPoint, cellContent);
                                    }
                                }
                            }
                        }

                    }
                }
            }
            else if (comboBoxRange.SelectedIndex == 1)
            {
                {
                    // Selected-area range. It walks each selected field's rectangle in forward
                    // order, with inclusive Top..Bottom rows and Left..Right columns. A cell
                    // covered by two fields is listed once because of the Contains check.
                    int selectFieldCount = _aXJQGridView.GetSelectedFieldCount();
                    GridField selectField;
                    for (int fieldIndex = 0; fieldIndex < selectFieldCount; fieldIndex++)
                    {
                        selectField = _aXJQGridView.GetSelectedField(fieldIndex);

                        for (int j = selectField.Top; j <= selectField.Bottom; j++)
                        {
                            for (int i = selectField.Left; i <= selectField.Right; i++)
                            {
                                if (checkBoxAllFit.Checked)
                                {
                                    if (checkBoxCaseSensitive.Checked)
                                    {
                                        string cellContent = _aXJQGridView.GridData.get_CellData(i, j);
                                        if (cellContent != null &&
                                            cellContent.Equals(comboBoxString.Text))
                                        {
                                            Point cellPoint = new Point(i, j);
                                            if (!searchedList.Contains(cellPoint))
                                            {
                                                searchedList.Insert(cellPoint, cellContent);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        string cellContent = _aXJQGridView.GridData.get_CellData(i, j);
                                        if (cellContent != null &&
                                            cellContent.ToLower().Equals(comboBoxString.Text.ToLower()))
                                        {
                                            Point cellPoint = new Point(i, j);
                                            if (!searchedList.Contains(cellPoint))
                                            {
                                                searchedList.Insert(cellPoint, cellContent);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (checkBoxCaseSensitive.Checked)
                                    {
                                        string cellContent = _aXJQGridView.GridData.get_CellData(i, j);
                                        if (cellContent != null &&
                                            cellContent.Contains(comboBoxString.Text))
                                        {
                                            Point cellPoint = new Point(i, j);
                                            if (!searchedList.Contains(cellPoint))
                                            {
                                                searchedList.Insert(cellPoint, cellContent);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        string cellContent = _aXJQGridView.GridData.get_CellData(i, j);
                                        if (cellContent != null &&
                                            cellContent.ToLower().Contains(comboBoxString.Text.ToLower()))
                                        {
                                            Point cellPoint = new Point(i, j);
                                            if (!searchedList.Contains(cellPoint))
                                            {
                                                searchedList.Insert(cellPoint, cellContent);
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
            searchSrr = comboBoxString.Text;
            firstUse = false;
            _currIndex = 0;
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Replace All. It rebuilds the cache if it is stale, then takes searchedList.Count steps
        /// starting at _currIndex and wrapping to entry 0, so each cached match is rewritten once.
        /// With three matches and _currIndex left at 1 by an earlier Find Next, the steps handle
        /// entries 1 and 2, then wrap and handle 0. A read-only or empty cell returns at once,
        /// leaving later matches unreplaced and _currIndex not reset; a full pass ends with
        /// _currIndex at 0.
        /// </summary>
        private void btnReplaceAll_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(comboBoxString.Text))
            {
                return;
            }

            if (firstUse)
            {
                LoadCache();
            }

            JQGridCell cell;
            String searchStr = comboBoxString.Text;
            // searchStr is read only in the wrap branch, where it is lowered again for a
            // case-insensitive presence check before ReplaceFoundContext is called.
            if (!checkBoxCaseSensitive.Checked)
            {
                searchStr = searchStr.ToUpper();
            }

            // ptStrs itself is never read: the loop only supplies Count iterations, and _currIndex
            // picks the entry.
            foreach (PointStringSet ptStrs in searchedList.Items)
            {
                if (_currIndex < searchedList.Count)
                {
                    Point cellPoint = new Point(searchedList.Items[_currIndex].X, searchedList.Items[_currIndex].Y);
                    cell = _aXJQGridView.GridData.GetCell(cellPoint.X, cellPoint.Y);
                    if (!cell.CanModify || cell.CellData == null)
                    {
                        return;
                    }
                    String oldValue = cell.CellData;
                    String newValue = ReplaceFoundContext(checkBoxCaseSensitive.Checked, checkBoxAllFit.Checked, oldValue);
                    cell.CellData = newValue;
                    cellDataChanged = true;
                }
                else if (searchedList.Count > 0)
                {
                    _currIndex = 0;
                    Point cellPoint = new Point(searchedList.Items[0].X, searchedList.Items[0].Y);
                    cell = _aXJQGridView.GridData.GetCell(cellPoint.X, cellPoint.Y);
                    if (!cell.CanModify || cell.CellData == null)
                    {
                        return;
                    }
                    String oldValue = cell.CellData;
                    int index = oldValue.ToLower().IndexOf(searchStr.ToLower());
                    
                    if (index >= 0)
                    {
                        String newValue = ReplaceFoundContext(checkBoxCaseSensitive.Checked, checkBoxAllFit.Checked, oldValue);
                        cell.CellData = newValue;
                        cellDataChanged = true;
                    }
                }
                else
                {
                    _currIndex = 0;
                }
                _currIndex++;
            }
            _currIndex = 0;
        }

        /// <summary>
        /// True once any Replace or Replace All has written a cell through this dialog instance; it
        /// is never reset.
        /// </summary>
        public bool CellDataChenged
        {
            get { return cellDataChanged; }
        }

        /// <summary>
        /// Escape closes the dialog here only in replace mode; in find mode the form's CancelButton
        /// already handles Escape.
        /// </summary>
        private void SearchNReplaceDlg_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                if (!SearchMode)
                {
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Switching between the whole table and the selection changes which cells are searched, so
        /// the cache is dropped.
        /// </summary>
        private void comboBoxRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            firstUse = true;
            searchedList.Clear();
        }
    }
}
