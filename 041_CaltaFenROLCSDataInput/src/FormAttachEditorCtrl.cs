/*
 * Shows a form's attached files in a list view and asks the user to confirm deleting the selected
 * ones. DoLoadData reads the "Files" array from the form data, creates the list view through
 * InitListView on first use, and adds one row per file with name, modify time, description and
 * type columns plus an icon index. Each selection change is stored as row indexes in FileIndexs,
 * which IsDeleteFile reads to build its confirmation message, so data must be loaded before any
 * selection or delete check. The grid-oriented members required by the base class do nothing or
 * return null or false.
 */
namespace CaltaFen.ROL.CS.DataInput
{
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.Windows.Forms;
    using global::System;
    using global::System.Lib;
    using global::CaltaFen.ROL.UI.Controls.Grid;
    using global::CaltaFen.ROL.UI.DataInput.Plugin;
    using global::CaltaFen.ROL.UI.Model.Types;
    using global::System.Collections;
    using global::System.Text;
    using global::System.IO;
    using global::System.Diagnostics;
    using global::System.Drawing;
    using global::CaltaFen.CommonControl;
    public class FormAttachEditorCtrl : FormEditorCtrlBase, IAttachmentsFormEditor, IPFSFormEditor
    {
        /// <summary>
        /// Stays null until the first DoLoadData or an explicit InitListView call, which is why
        /// IsDeleteFile checks it for null.
        /// </summary>
        private AttachViewCtrl _attachListView;
        private IContainer components;

        public FormAttachEditorCtrl()
        {
            this.InitializeComponent();
        }

        public override void DoClearData()
        {
        }

        public void InitListView()
        {
            // The view is created in code rather than in InitializeComponent, so it fills the
            // control with Dock Fill and is the only thing that raises selection changes here.
            _attachListView = new AttachViewCtrl();
            this.Controls.Add(_attachListView);
            _attachListView.Dock = DockStyle.Fill;
            _attachListView.ListViewSelectedChanged += new EventHandler(FileSelectChanged);
        }

        void FileSelectChanged(object sender, EventArgs e)
        {
            var listSelectItems = _attachListView.listView.SelectedItems;
            // When the selection becomes empty FileIndexs is cleared, so IsDeleteFile does not
            // see rows the user has already deselected.
            if (listSelectItems == null || listSelectItems.Count == 0)
            {
                FileIndexs = null;
                return;
            }
            // Indexes are taken from the selected items in collection order, so selecting rows 1
            // and 3 gives FileIndexs = [1, 3].
            int[] selectIndex = new int[_attachListView.listView.SelectedItems.Count];
            int j = 0;
            foreach (ListViewItem item in _attachListView.listView.SelectedItems)
            {
                selectIndex[j++] = item.Index;
            }
            FileIndexs = selectIndex;
        }

        /// <summary>
        /// Holds row positions in the list view, not file names, so it is only valid until the rows
        /// are rebuilt.
        /// </summary>
        public int[]  FileIndexs {get;set;}

        /// <summary>
        /// Reading this property is not side-effect free. It shows a notice dialog when nothing is
        /// selected and otherwise a yes/no/cancel dialog. It returns true only when the user
        /// answers Yes, and false for No, Cancel or an empty list.
        /// </summary>
        public bool IsDeleteFile
        {
            get
            {
                if (FileIndexs == null || FileIndexs.Length == 0)
                {
                    CommonMsgDlg.MsgDlg("提示", "请选择要删除的文件");
                    return false;
                }
                if (_attachListView == null || _attachListView.listView.Items == null || _attachListView.listView.Items.Count == 0)
                {
                    return false;
                }
                // For FileIndexs [0, 2] the message gets the header followed by two indented
                // lines, one per file name from the first column of each row.
                StringBuilder msg = new StringBuilder(200);
                msg.Append("是否删除文件： ");
                string strFileName = string.Empty;
                foreach (var index in FileIndexs)
                {
                    msg.AppendLine().Append("  ");
                    // Each index was taken from the same list view when the selection changed.
                    // FileIndexs is cleared when the list is reloaded, so an old index is not
                    // used against the new rows.
                    strFileName = _attachListView.listView.Items[index].SubItems[0].Text;
                    msg.Append(strFileName);
                }

                if (CommonMsgDlg.YesNoCancelDlg("删除文件", msg.ToString()) == DialogResult.Yes)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Collects the distinct file names seen in the last load that had files. DoLoadData
        /// returns before resetting it when "Files" is missing or empty, so it then keeps the
        /// previous load's names.
        /// </summary>
        public HashSet<string> AttachData { get; private set; }
        public int FileIndex { get; set; }

        /// <summary>
        /// A null formData leaves the current rows and selection untouched. Any other call first
        /// empties the view and selection, so a form without files shows an empty list.
        /// </summary>
        public override void DoLoadData(FormData formData)
        {
            if (formData == null)
            {
                return;
            }
            if (_attachListView == null)
            {
                this.InitListView();
            }
            _attachListView.ListViewItems.Clear();
            FileIndexs = null;
            // FormData is treated as a string-keyed dictionary whose "Files" entry is a JsonArray
            // of per-file dictionaries. Entries that are not dictionaries are skipped.
            Dictionary<string, object> data = (Dictionary<string, object>)formData;
            if (data == null)
            {
                return;
            }
            if (!data.ContainsKey("Files"))
            {
                return;
            }
            JsonArray jsonArray = data["Files"] as JsonArray;
            if (jsonArray == null || jsonArray.Count == 0)
            {
                return;
            }
            if (AttachData == null)
            {
                AttachData = new HashSet<string>();
            }
            AttachData.Clear();
            foreach (var item in jsonArray)
            {
                var file = item as Dictionary<string, object>;
                if (file != null)
                {
                    ListViewItem listItem = new ListViewItem();
                    listItem.SubItems.Clear();
                    // Every file entry must carry "FileName" and "ModifyTime", because these two
                    // are read without a ContainsKey check. Description and DataType fall back to
                    // an empty string.
                    string strFileName = file["FileName"].ToString();
                    listItem.SubItems[0].Text = strFileName;
                    if (!AttachData.Contains(strFileName))
                    {
                        AttachData.Add(strFileName);
                    }
                    string strModifyTime = file["ModifyTime"].ToString();
                    string strDescription = file.ContainsKey("Description") && file["Description"] != null ? file["Description"].ToString() : string.Empty;
                    string strDataType = file.ContainsKey("DataType") && file["DataType"] != null ? file["DataType"].ToString() : string.Empty;
                    // With no DataType the extension of the name is used, dot included. For
                    // example "report.doc" gives ".doc" and icon 1, while "notes" has no
                    // extension, keeps an empty type and gets icon 5.
                    if (string.IsNullOrEmpty(strDataType))
                    {
                        string tempDataType = Path.GetExtension((file["FileName"].ToString()));
                        if (!string.IsNullOrEmpty(tempDataType))
                        {
                            strDataType = tempDataType;
                        }
                        
                    }
                    listItem.SubItems.Add(strModifyTime);
                    listItem.SubItems.Add(strDescription);
                    listItem.SubItems.Add(strDataType);
                    // 显示ListItem的图片
                    // 0 表示 txt
                    // 1 表示 doc
                    // 2 表示 xls
                    // 3 表示 ppt
                    // .png .JPG .gif .bmp为数字4
                    // .rar为数字6
                    // 其他的类型为数字5
                    int ImageIndex = -1;
                    // Matching is exact and case-sensitive, so a value must equal a case label
                    // character for character to get its specific icon.
                    switch (strDataType)
                    {
                        case ".txt":
                            ImageIndex = 0;
                            break;
                        case ".doc":
                            ImageIndex = 1;
                            break;
                        case ".xls":
                            ImageIndex = 2;
                            break;
                        case ".ppt":
                            ImageIndex = 3;
                            break;
                        case ".png":
                        case ".JPG":
                        case ".gif":
                        case ".bmp":
                            ImageIndex = 4;
                            break;
                        case ".rar":
                            ImageIndex = 6;
                            break;
                        default:
                            ImageIndex = 5;
                            break;
                    }
                    listItem.ImageIndex = ImageIndex;
                    _attachListView.ListViewItems.Add(listItem);
                }
            }
        }

        /// <summary>
        /// Only forwards to the base property. Loading rows happens in DoLoadData, not in this
        /// setter.
        /// </summary>
        public override FormData FormData
        {
            get {
                return base.FormData;
            }
            set {
                base.FormData = value;
            }
        }

        /// <summary>
        /// Kept as a plain auto property. Nothing in this class reads it.
        /// </summary>
        public override EnterDirection EnterDirection { get; set; }

        /// <summary>
        /// This editor has no cells, rows or regions, so these selection queries return null for
        /// callers to handle.
        /// </summary>
        public override ICellInfo[] GetSelectCellInfos()
        {
            return null;
        }

        public override string[] GetSelectedColTitles()
        {
            return null;
        }

        public override string[] GetSelectedData()
        {
            return null;
        }

        public override FormDataFloadRegionData[] GetSelectedFloadDatas()
        {
            return null;
        }

        public override string[] GetSelectedRowTitles()
        {
            return null;
        }

        public override void InsertRec(int count, bool after)
        {
           
        }
        /// <summary>
        /// Reports no single selected region, with -1 as the out value.
        /// </summary>
        public override bool IsOnlySelectedOneRegion(out int regionId)
        {
            regionId = -1;
            return false;
        }

        public override void Lock()
        {
        }
        /// <summary>
        /// Always reports false, whatever the alert flag.
        /// </summary>
        public override bool OnSaveConfirm(bool alert)
        {
            return false;
        }

        public override void SetDataWritable(bool value)
        {
        }
        public override void UnLock()
        {
        }

        public override void SetSelectedCell(int col, int row)
        {
        }

        /// <summary>
        /// Standard disposal: the designer container is disposed only on the managed path, then the
        /// base class releases the rest.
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
        /// Sets font-based autoscaling from a 6x12 base size. The attachment list itself is added
        /// later by InitListView.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "FormAttachEditorCtrl";
            this.ResumeLayout(false);
        }

    }
}
