/*
 * Lets the user pick a task, period and data area and pair each file in Files with a unit code in
 * a grid. Load runs the model action, then fills the task list. Selecting the first task loads the
 * period and data-area lists and sets the entity view id, and only after that is the grid built.
 * The grid does not store the unit column itself: OnGetCellData reads _entityKeyDataBuffer,
 * OnSetCellData writes user edits back into it, and OnConvertShowText turns stored codes into
 * display text. SubmitBasicSetting checks the choices and publishes TaskInfo, EntityKeyData and
 * IsAppendMode for the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.ROL.Client;
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.Client.Cache.UI;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Portal.Modules.ImportFromExcel.CS;
using JQGridViewControl;
using CaltaFen.CommonControl;

namespace CaltaFen.ROL.CS.ImportFromExcel
{
    public partial class ConfigureDlg : UIControl
    {
        /// <summary>
        /// These six properties are the members listed in the designer's provider bindings.
        /// PeriodItems and DataAreaItems are keyed by the integer task id parsed from a task item's
        /// Key.
        /// </summary>
        public HashSet<KeyValue> TaskItems { get; set; }
        public Dictionary<int, HashSet<KeyValue>> PeriodItems { get; set; }
        public Dictionary<int, HashSet<KeyValue>> DataAreaItems { get; set; }
        public string[] Files { get; set; }
        public string FolderName { get; set; }
        public String AlertMessage { get; set; }

        /// <summary>
        /// TaskId starts at 0 and changes only in cbTask_SelectedIndexChanged. The four properties
        /// from here down are outputs that SubmitBasicSetting fills.
        /// </summary>
        public int TaskId { get; private set; }
        public List<KeyValue> EntityKeyData { get; private set; }
        public TaskInfoItem TaskInfo { get; private set; }
        public bool IsAppendMode { get; private set; }

        /// <summary>
        /// Set on each task change and passed to every editor and version-list lookup, so editors
        /// built before a task change use the old view.
        /// </summary>
        private int _entityViewId;
        /// <summary>
        /// Counts open sections that write to the grid from code; OnSetCellData ignores edits while
        /// it is above zero. It is a counter, not a flag, so a nested section's finally does not
        /// clear the guard an outer section still needs.
        /// </summary>
        private int _inited = 0;

        public ConfigureDlg()
        {
            InitializeComponent();
            InitEvent();

            // Sets a static field shared by every user of StaticTreeClass before any tree editor
            // is generated here.
            StaticTreeClass.Operation = 1;
        }

        /// <summary>
        /// Entry i pairs Files[i] (Key) with its unit code (Value) and backs grid row i + 2. Only
        /// Load adds entries; later code overwrites values by index.
        /// </summary>
        private List<KeyValue> _entityKeyDataBuffer = new List<KeyValue>();
        /// <summary>
        /// One editor per file row. An empty list tells ResetEntityKeyData that the grid has not
        /// been built yet.
        /// </summary>
        private List<TreeEditor> _editorList = new List<TreeEditor>();

        private void ConfigureDlg_Load(object sender, EventArgs e)
        {
            // Raised for the whole load, so grid setup and editor creation below do not reach the
            // buffer through OnSetCellData.
            _inited++;
            try
            {

                Cursor.Current = Cursors.WaitCursor;
                ShowGIFProc.Start("", "系统正在处理当前请求，请稍候");

                // Runs the action on the ModelNConfigureDlg model, whose provider source binds
                // Files, TaskItems and the other bound properties read below.
                Action("ModelNConfigureDlg.GetAllFiles");
                //绑定数据
                InitTaskInfo();

                // With no files the grid is never set up and _editorList stays empty.
                if (Files != null && Files.Count() != 0)
                {
                    // Column 0 and row 0 are hidden, row 1 is the header, and file i sits in row i
                    // + 2. Two files give 4 rows, with files in rows 2 and 3. Cells are addressed
                    // as (column, row).
                    axJQGridView.GridData.Reset(3, Files.Count() + 2);
                    axJQGridView.set_RowVisible(0, false);
                    axJQGridView.set_ColVisible(0, false);

                    JQGridCell cellNo = axJQGridView.GridData.GetCell(1, 1);
                    cellNo.CellData = "文件名";
                    cellNo.CanInput = false;
                    cellNo.HorzAlign = TxCellTextAlign.taCenter;
                    cellNo = axJQGridView.GridData.GetCell(2, 1);
                    cellNo.CellData = "单位";
                    cellNo.CanInput = false;
                    cellNo.HorzAlign = TxCellTextAlign.taCenter;

                    axJQGridView.LockHead(1, 1);

                    axJQGridView.GridData.set_ColWidths(1, 250);
                    axJQGridView.GridData.set_ColWidths(2, 350);

                    // Marks the whole header row, from column 0 to the last column, as a head row.
                    axJQGridView.GridData.GetCells(0, 1, axJQGridView.ColCount - 1, 1).SilverHead = true;
                    axJQGridView.GridData.GetCell(1, 1).CanSelect = false;
                    axJQGridView.GridData.GetCell(2, 1).CanSelect = false;

                    for (Int32 i = 0; i < Files.Count(); i++)
                    {
                        JQGridCell cell = axJQGridView.GridData.GetCell(1, i + 2);
                        // File names are read-only. Only column 2 gets an editor.
                        cell.CanModify = false;
                        bool openedFlag = false;
                        TreeEditor newEditor = StaticTreeClass.GenerateTreeEditor(axJQGridView, 2, i + 2, _entityViewId,
                            DataLinkEnumStyle.Instance, true, ref openedFlag) as TreeEditor;
                        _editorList.Add(newEditor);

                        String VersionName = null;
                        HashList<String, String> versionNodes = StaticTreeClass.GetVersionHashList(_entityViewId, true);
                        {
                            // Uses the text before the first dot, so "1001.xls" gives "1001" and
                            // "a.b.xls" gives "a".
                            var name = Files[i].Split('.')[0];
                            VersionName = name;
                            // If the name matches a value in the version list, its key is stored.
                            // If it already is a key, it is kept. Otherwise null is stored. When
                            // there is no list, the raw name is kept.
                            if (versionNodes != null)
                            {
                                if (!String.IsNullOrEmpty(name) && versionNodes.ContainsValue(name))
                                {
                                    VersionName = versionNodes.KeyOf(name);
                                }
                                else if (String.IsNullOrEmpty(name) || !versionNodes.ContainsKey(name))
                                {
                                    VersionName = null;
                                }
                            }
                        }

                        _entityKeyDataBuffer.Add(new KeyValue(Files[i], VersionName));
                    }
                }
            }
            finally
            {
                _inited--;
                Cursor.Current = Cursors.Arrow;
                ShowGIFProc.End();
            }
        }

        /// <summary>
        /// Adds every task, then selects index 0, which raises cbTask_SelectedIndexChanged.
        /// BeginUpdate and EndUpdate wrap the filling, and the finally makes sure EndUpdate always
        /// runs.
        /// </summary>
        private void InitTaskInfo()
        {
            cbTask.BeginUpdate();
            try
            {
                if (TaskItems != null && TaskItems.Count > 0)
                {
                    int width = cbTask.Width;
                    int height = 0;
                    var font = new Font(cbTask.Font.FontFamily, cbTask.Font.Size);
                    foreach (var item in TaskItems)
                    {
                        cbTask.Items.Add(item);
                        Size size = TextRenderer.MeasureText(item.Value, font);
                        // The drop-down widens only for text at least as wide as the box. A
                        // 158-pixel box with a 180-pixel item becomes 230 wide.
                        if (size.Width >= width)
                        {
                            width = size.Width + 50;
                        }
                        height += size.Height;
                    }
                    cbTask.SelectedIndex = 0;
                    cbTask.DropDownWidth = width;
                    // The height is the sum of the item heights plus 50, so three 12-pixel items
                    // give 86.
                    cbTask.DropDownHeight = height + 50;
                }
            }
            finally
            {
                cbTask.EndUpdate();
            }
        }

        private void InitEvent()
        {
            // The designer also attaches this handler, so each task change calls it twice. The
            // TaskId comparison in the handler makes the second call return early.
            cbTask.SelectedIndexChanged += new EventHandler(cbTask_SelectedIndexChanged);
            axJQGridView.OnSetCellData += new AxJQGridViewControl.IJQGridViewEvents_OnSetCellDataEventHandler(axJQGridView_OnSetCellData);
            axJQGridView.OnGetCellData += new AxJQGridViewControl.IJQGridViewEvents_OnGetCellDataEventHandler(axJQGridView_OnGetCellData);
            axJQGridView.OnGetEditData += new AxJQGridViewControl.IJQGridViewEvents_OnGetEditDataEventHandler(axJQGridView_OnGetEditData);
            axJQGridView.OnConvertShowText += new AxJQGridViewControl.IJQGridViewEvents_OnConvertShowTextEventHandler(
                axJQGridView_OnConvertShowText);
        }

        private void axJQGridView_OnGetEditData(object sender, AxJQGridViewControl.IJQGridViewEvents_OnGetEditDataEvent e)
        {

        }

        private string axJQGridView_OnGetCellData(object sender, AxJQGridViewControl.IJQGridViewEvents_OnGetCellDataEvent e)
        {
            // Only columns 1 and 2 of data rows are served from the buffer. Setting handled marks
            // the returned text as the cell value. Other cells return null and are left to the
            // grid.
            if (e.colNum == 1 || e.colNum == 2)
            {
                if (e.rowNum >= 2 && _entityKeyDataBuffer.Count > 0)//表头为二
                {
                    e.handled = true;
                    return e.colNum == 1 ? _entityKeyDataBuffer[e.rowNum - 2].Key : _entityKeyDataBuffer[e.rowNum - 2].Value;
                }
            }
            return null;
        }

        private void axJQGridView_OnConvertShowText(object sender, AxJQGridViewControl.IJQGridViewEvents_OnConvertShowTextEvent e)
        {
            // Only unit cells in data rows are converted.
            if (e.col != 2 || e.row < 2)//表头为二
            {
                return;
            }
            HashList<String, String> versionNodes = StaticTreeClass.GetVersionHashList(_entityViewId, false);
            if (!String.IsNullOrEmpty(e.data))
            {
                // Stored codes that are keys in the version list are shown as their mapped value.
                // Unknown text is shown as it stands, and empty data shows nothing.
                if (versionNodes != null && versionNodes.ContainsKey(e.data))
                {
                    e.show = versionNodes.ValueOf(e.data);
                    return;
                }
                else
                {
                    e.show = e.data;
                }
            }
            else
            {
                e.show = null;
            }
        }

        private void axJQGridView_OnSetCellData(object sender, AxJQGridViewControl.IJQGridViewEvents_OnSetCellDataEvent e)
        {
            // Ignores writes made while Load or ResetEntityKeyData is running.
            if (_inited != 0)
            {
                return;
            }
            if (e.colNum != 2 || e.rowNum < 2)//表头为二
            {
                return;
            }
            HashList<String, String> versionNodes = StaticTreeClass.GetVersionHashList(_entityViewId, false);
            // Keeps only the text before the first '|', trimmed, so "1001 | Unit" becomes "1001".
            var code = (string.IsNullOrEmpty(e.data) ? null : e.data.Split('|')[0].Trim());
            // The value maps as in Load. The buffer is updated and the write marked handled only
            // when a version list exists.
            if (versionNodes != null)
            {
                if (!String.IsNullOrEmpty(code) && versionNodes.ContainsValue(code))
                {
                    code = versionNodes.KeyOf(code);
                }
                else if (String.IsNullOrEmpty(code) || !versionNodes.ContainsKey(code))
                {
                    code = null;
                }

                _entityKeyDataBuffer[e.rowNum - 2].Value = code;
                e.handled = true;
            }
        }

        private void ResetEntityKeyData()
        {
            // Does nothing until Load has built editors, but the grid is refreshed either way.
            if (_editorList.Count > 0)
            {
                _editorList.Clear();
                // Guards the cell writes below against OnSetCellData, the same way Load does.
                _inited++;
                try
                {
                    // Assumes the buffer still has one entry per file, as Load created.
                    for (Int32 i = 0; i < Files.Count(); i++)
                    {
                        axJQGridView.GridData.set_CellData(1, i + 2, Files[i]);
                        bool openedFlag = false;
                        TreeEditor newEditor = StaticTreeClass.GenerateTreeEditor(axJQGridView, 2, i + 2, _entityViewId,
                            DataLinkEnumStyle.Instance, true, ref openedFlag) as TreeEditor;
                        _editorList.Add(newEditor);

                        String VersionName = null;
                        HashList<String, String> versionNodes = StaticTreeClass.GetVersionHashList(_entityViewId, true);
                        {
                            var name = Files[i].Split('.')[0];
                            VersionName = name;
                            if (versionNodes != null)
                            {
                                if (!String.IsNullOrEmpty(name) && versionNodes.ContainsValue(name))
                                {
                                    VersionName = versionNodes.KeyOf(name);
                                }
                                else if (String.IsNullOrEmpty(name) || !versionNodes.ContainsKey(name))
                                {
                                    VersionName = null;
                                }
                                // Unlike Load, a missing version list leaves the previous code in
                                // place instead of writing the raw name.
                                _entityKeyDataBuffer[i].Value = VersionName;
                            }

                        }
                    }
                }
                finally
                {
                    _inited--;
                }
            }
            axJQGridView.Refresh();
        }

        /// <summary>
        /// Rebuilds the combo from the items for taskId, or leaves it empty if the task has no
        /// entry. It selects the first item and sizes the drop-down the same way InitTaskInfo does.
        /// </summary>
        private void InitTaskRelationInfo(ComboBox comboBox, Dictionary<int, HashSet<KeyValue>> dictItems, int taskId)
        {
            comboBox.BeginUpdate();
            try
            {
                comboBox.Items.Clear();
                if (dictItems.ContainsKey(taskId))
                {
                    var items = dictItems[taskId];
                    if (items.Count > 0)
                    {
                        int width = comboBox.Width;
                        int height = 0;
                        var font = new Font(comboBox.Font.FontFamily, comboBox.Font.Size);
                        foreach (var item in items)
                        {
                            comboBox.Items.Add(item);
                            Size size = TextRenderer.MeasureText(item.Value, font);
                            if (size.Width >= width)
                            {
                                width = size.Width + 50;
                            }
                            height += size.Height;
                        }
                        comboBox.SelectedIndex = 0;
                        // Runs for both combos. cbPeriod is filled first in the task handler, so
                        // by this point it already has the period that sets
                        // StaticTreeClass.CurPeriod.
                        if (cbPeriod.SelectedItem != null && cbPeriod.SelectedItem is KeyValue)
                        {
                            StaticTreeClass.CurPeriod = (cbPeriod.SelectedItem as KeyValue).Key;
                        }
                        comboBox.DropDownWidth = width;
                        comboBox.DropDownHeight = height + 50;
                    }
                }
            }
            finally
            {
                comboBox.EndUpdate();
            }
        }

        private void cbTask_SelectedIndexChanged(object sender, EventArgs e)
        {
            var item = cbTask.SelectedItem as KeyValue;
            int taskId;
            // Task keys must parse as integers; anything else shows a warning and changes nothing.
            if (item == null || String.IsNullOrEmpty(item.Key) || !Int32.TryParse(item.Key, out taskId))
            {
                CommonMsgDlg.WarnDlg("获取任务信息失败。");
                return;
            }
            var oldTaskId = TaskId;
            // Makes the repeated call for the same selection a no-op.
            if (oldTaskId == taskId)
            {
                return;
            }
            TaskId = taskId; //cbTask_SelectedIndexChanged会触发两次，这行代码需保留。
            _entityViewId = CacheMgr.PeriodCache.GetEntityViewIdOfEntity(TaskId);
            // Order matters. The view id and the period and data-area lists must be current before
            // ResetEntityKeyData regenerates editors and codes.
            InitTaskRelationInfo(cbPeriod, PeriodItems, TaskId);
            InitTaskRelationInfo(cbDataArea, DataAreaItems, TaskId);
            ResetEntityKeyData();
        }

        public bool SubmitBasicSetting()
        {
            // TaskInfo is replaced before validation, so after a false return it may hold a task
            // id without a period or data area.
            TaskInfo = new TaskInfoItem();
            TaskInfo.TaskId = TaskId;
            var periodKeyValue = cbPeriod.SelectedItem as KeyValue;
            var dataAreaKeyValue = cbDataArea.SelectedItem as KeyValue;
            if (periodKeyValue == null)
            {
                CommonMsgDlg.WarnDlg("获取时期信息失败。");
                return false;
            }
            if (dataAreaKeyValue == null)
            {
                CommonMsgDlg.WarnDlg("获取数据分区信息失败。");
                return false;
            }
            TaskInfo.Period = periodKeyValue.Key;
            TaskInfo.DataAreaCode = dataAreaKeyValue.Key;

            EntityKeyData = new List<KeyValue>();
            for (int i = 0; Files != null && i < Files.Count(); i++)
            {
                // Reads the unit column of each file row. The warning numbers rows from 1 among
                // the files, so grid row 2 is reported as row 1.
                var entityVersionCode = axJQGridView.GridData.get_CellData(2, i + 2);
                if (String.IsNullOrEmpty(entityVersionCode))
                {
                    CommonMsgDlg.WarnDlg(String.Format("第{0}行的文件没有与单位关联。", (i + 1).ToString()));
                    return false;
                }
                EntityKeyData.Add(new KeyValue(Files[i], entityVersionCode));
            }
            // Reached only when Files is empty or missing, since the loop adds one entry per file or returns.
            if (EntityKeyData.Count <= 0)
            {
                CommonMsgDlg.WarnDlg("请先将文件与单位关联。");
                return false;
            }

            // Set only when every check passes.
            IsAppendMode = this.checkBox1.Checked;
            return true;
        }

        private void cbPeriod_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbPeriod.SelectedItem != null && cbPeriod.SelectedItem is KeyValue)
            {
                String Period = (cbPeriod.SelectedItem as KeyValue).Key;
                if (String.IsNullOrEmpty(StaticTreeClass.CurPeriod) ||
                    (!String.IsNullOrEmpty(StaticTreeClass.CurPeriod) && !StaticTreeClass.CurPeriod.Equals(Period)))
                {
                    StaticTreeClass.CurPeriod = Period;
                    ResetEntityKeyData();
                }
            }
        }
    }

}
