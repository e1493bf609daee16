/*
 * Shows a dialog for listing, uploading, deleting and downloading the attachments of one form data
 * cell, and reports the outcome through its dialog result and the BlobFiles list. The constructor
 * stores the bound keys, then InitAttachedFiles runs the model's query action, merges in
 * attachments read from the cell's JSON value, and draws one grid row per file. Each FileItem
 * carries a state: uploads enter as Inserted, deleting an existing file turns Normal into Deleted
 * while deleting an upload removes it, and confirming turns edited descriptions into Modified.
 * Downloads run a model action expected to fill FileGuid, which is then handed to a download
 * dialog. The grid keeps each file's guid in hidden column 0, so clicks and descriptions are
 * matched to list entries by guid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.DataAccess.Blob;
using System.IO;
using CaltaFen.ROL.BLL.MultiDimInput;
using CaltaFen.ROL.Client.GuideCommon;
using CaltaFen.CommonControl;
using CaltaFen.ROL.UI.Common;

namespace CaltaFen.ROL.CS.DataInput.FormEditor
{
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;
    /// <summary>
    /// 附件管理界面
    /// </summary>
    public class AttachManageCtrl : UIForm
    {
        #region Constants

        /// <summary>
        /// Dictionary keys read by GetFileItem, alongside the BlobSection tags, when an attachment
        /// entry is parsed from the cell's JSON value.
        /// </summary>
        public const string FileStateTag = "FileState";
        public const string CreatedTimeTag = "CreatedTime";
        public const string BytesDataTag = "BytesData";

        #endregion

        #region Fields
        /// <summary>
        /// 是否有修改标记
        /// </summary>
        private bool _isModified;
        /// <summary>
        /// 是否能修改
        /// </summary>
        private bool _canModify;
        /// <summary>
        /// 单元格数据
        /// </summary>
        private FormDataCell _dataCell;

        /// <summary>
        /// Container for designer components; providerSource is created inside it and Dispose
        /// releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Panel pnlCenter;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.Button btnBrowser;
        private System.Windows.Forms.Button btnAllDelete;
        private System.Windows.Forms.Button btnAllDownload;
        private System.Windows.Forms.Button btnCancle;
        private System.Windows.Forms.Button btnSubmit;
        private AxJQGridViewControl.AxJQGridView axJQGridView;
        private ProviderSource providerSource;
        #endregion

        #region Property Members

        /// <summary>
        /// Each property below, including those marked ActionProperty, is registered by its name as
        /// a string in providerSource's bindings in InitializeComponent, so renaming one means
        /// renaming its binding Member too.
        /// </summary>
        [ProviderProperty]
        public int TaskId { get; set; }
        [ProviderProperty]
        public com.miletra.expression.common.NameValueSet EntityKeys { get; set; }
        [ProviderProperty]
        public String AreaCode { get; set; }
        [ProviderProperty]
        public int LinkId { get; set; }
        [ProviderProperty]
        public bool IsFixed { get; set; }
        [ProviderProperty]
        public string RowKeyData { get; set; }
        /// <summary>
        /// Working list of attachments. It can still be null when the initial query reports an
        /// alert, which is why the handlers check it. Entries marked Deleted stay in the list but
        /// have no grid row.
        /// </summary>
        [ProviderProperty]
        public List<FileItem> BlobFiles { get; set; }
        /// <summary>
        /// Set to the file being fetched just before the single-download action runs.
        /// </summary>
        [ActionProperty]
        public FileItem CurrentFile { get; set; }
        /// <summary>
        /// Cleared before the query action; any text left in it afterwards is shown as a warning
        /// and stops loading.
        /// </summary>
        [ActionProperty]
        public string AlertMsg { get; set; }
        /// <summary>
        /// Cleared before each download action so that only a value written by that action counts;
        /// an empty result is reported as a failure.
        /// </summary>
        [ActionProperty]
        public string FileGuid { get; set; }
        /// <summary>
        /// 多维数据集
        /// </summary>
        [ActionProperty]
        public List<MultiDimItem> MultiDimSet { get; set; }

        /// <summary>
        /// 是否是临时记录
        /// </summary>
        [ActionProperty]
        public Dictionary<int, bool> RegNewRecordMark { get; set; }

        #endregion

        /// <summary>
        /// 附件管理构造函数
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="entityKeys">实体Key</param>
        /// <param name="areaCode">区域代码</param>
        /// <param name="linkId">连接ID</param>
        /// <param name="isFixed">是否为固定表</param>
        /// <param name="rowKeyData">数据Key</param>
        /// <param name="canModify">是否可修改</param>
        /// <param name="dataCell">单元格数据</param>
        public AttachManageCtrl(int taskId, com.miletra.expression.common.NameValueSet entityKeys, string areaCode, int linkId, bool isFixed,
            string rowKeyData, bool canModify, FormDataCell dataCell, List<MultiDimItem> multiDimItems, Dictionary<int, bool> regNewRecord)
        {
            // Builds the grid control, the bindings and the model first, since everything below
            // uses them.
            InitializeComponent();

            // These are set before InitAttachedFiles because the query action runs on the model
            // whose provider is bound to these properties.
            this.TaskId = taskId;
            this.EntityKeys = entityKeys;
            this.AreaCode = areaCode;
            this.LinkId = linkId;
            this.IsFixed = isFixed;
            this.RowKeyData = rowKeyData;
            this.MultiDimSet = multiDimItems;
            this.RegNewRecordMark = regNewRecord;

            _isModified = false;
            _canModify = canModify;
            // Builds a new FormDataCell from the passed cell viewed as a dictionary;
            // CheckBlobFilesByDataCell reads its Value.
            _dataCell = new FormDataCell((Dictionary<string, object>)dataCell);

            // Loads and draws the attachments before the click and resize handlers are attached.
            InitAttachedFiles();

            // Read-only mode disables upload and delete-all; single deletes are blocked in the
            // cell-click handler and descriptions are locked through CanModify in InitGridData.
            if (!_canModify)
            {
                this.btnAllDelete.Enabled = false;
                this.btnBrowser.Enabled = false;
            }

            this.SizeChanged += new EventHandler(AttachManageCtrl_SizeChanged);
            this.axJQGridView.OnCellClick += new AxJQGridViewControl.IJQGridViewEvents_OnCellClickEventHandler(axJQGridView_OnCellClick);
        }

        #region Method

        /// <summary>
        /// 表格Cell点击事件 
        /// </summary>
        /// <param name="sender">事件发起者</param>
        /// <param name="e">表格Cell点击事件的数据集</param>
        void axJQGridView_OnCellClick(object sender, AxJQGridViewControl.IJQGridViewEvents_OnCellClickEvent e)
        {
            // Column 0 is the hidden guid column; row 0 is hidden and row 1 is the header, so only
            // rows from 2 on hold files.
            JQGridViewControl.JQGridCell guidCell = axJQGridView.GridData.GetCell(0, e.rowNum);
            string fileGuid = guidCell.CellData;

            // Header clicks and a null list stop here, which also keeps DeleteOneFile and
            // DownloadOneFile from looping over a null list.
            if (e.rowNum < 2 || BlobFiles == null)
            {
                return;
            }
            // 删除单个附件.
            if (e.colNum == 5)
            {
                if (_canModify)
                {
                    DeleteOneFile(e.rowNum, fileGuid);
                }
                // The default action is suppressed on the delete column even in read-only mode.
                e.doDefaultAction = false;
            }
            // 下载单个附件.
            if (e.colNum == 6)
            {
                // Column 6 holds the download icon.
                DownloadOneFile(fileGuid);
            }
        }

        private void AttachManageCtrl_SizeChanged(object sender, EventArgs e)
        {
            // Column 2 (file name) takes the width left over; for example a 654-pixel grid gives
            // 654 - 470 - 15 = 169. InitGridStyle uses the same formula.
            axJQGridView.GridData.set_ColWidths(2, this.axJQGridView.Width - 470 - 15);
        }

        /// <summary>
        /// 下载全部附件按钮点击事件.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAllDownload_Click(object sender, EventArgs e)
        {
            // Download-all needs at least one entry in Normal state; Inserted, Deleted and
            // Modified entries do not count.
            bool hasOldData = HasOldData();
            if (!hasOldData)
            {
                CommonMsgDlg.WarnDlg("无附件可供下载。");
                return;
            }

            // Cleared so that a guid left by an earlier download cannot pass the check below.
            FileGuid = string.Empty;
            string alerString = "正在获取附件信息，请稍候";
            ShowGIFProc.Start("", alerString);
            try
            {
                // Expected to set FileGuid through the binding.
                Action("ModelNAttachManage.DownloadAttachedFiles");
            }
            finally
            {
                // The form is reactivated and the progress display closed whether or not the
                // action throws.
                this.Activate();
                ShowGIFProc.End();
            }
            if (string.IsNullOrEmpty(FileGuid))
            {
                CommonMsgDlg.WarnDlg("获取附件信息失败，无法下载。");
                return;
            }

            // The fetched guid is offered as a single zip download under a fixed name.
            FileDownloadCtrl fileDownloadCtrl = new FileDownloadCtrl();
            fileDownloadCtrl.UseCache = false;
            fileDownloadCtrl.Init(FileGuid, "附件", "ZIP File(*.zip)|*.zip");

            fileDownloadCtrl.ShowDialog(this);
        }

        /// <summary>
        /// 删除全部附件按钮点击事件.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAllDelete_Click(object sender, EventArgs e)
        {
            // 执行删除全部附件.
            if (axJQGridView.RowCount > 2)
            {
                // Removes the data rows from row 2 on, leaving the hidden row and the header.
                axJQGridView.GridData.DeleteMultiRow(2, axJQGridView.RowCount);
            }
            if (BlobFiles == null)
            {
                return;
            }

            // 删除各个原始附件.
            for (int i = BlobFiles.Count - 1; i >= 0; i--)
            {
                // The loop runs backwards so RemoveAt does not shift entries not yet visited.
                // Files in Normal state stay in the list as Deleted and mark the dialog modified;
                // entries in any other state are removed from the list.
                FileItem blobFile = BlobFiles[i];
                // 原始附件.
                if (blobFile.FileState == FileItemState.Normal)
                {
                    blobFile.FileState = FileItemState.Deleted;
                    this._isModified = true;
                }
                // 新增的附件.
                else
                {
                    BlobFiles.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// 取消按钮点击事件.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancle_Click(object sender, EventArgs e)
        {
            // Closes reporting Cancel; nothing in BlobFiles is rolled back here.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// 确定按钮点击事件.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSubmit_Click(object sender, EventArgs e)
        {
            // Editing is switched off before the description cells in column 4 are read.
            axJQGridView.Editing = false;
            // 检查各个附件项的状态改变.
            if (BlobFiles != null)
            {
                for (int i = 0; i < BlobFiles.Count; i++)
                {
                    FileItem blobFile = BlobFiles[i];

                    // Uploads always count as a change; their grid description is taken only when
                    // non-empty, otherwise the empty string set at upload stays.
                    if (blobFile.FileState == FileItemState.Inserted)
                    {
                        this._isModified = true;
                        //取新增附件中的描述列的内容
                        JQGridViewControl.JQGridCell descCell = axJQGridView.GridData.GetCell(4, GetGridRowIndex(blobFile.FileGuid, i + 2));
                        // The row is found by guid; i + 2 is only a fallback that assumes list
                        // order equals row order.
                        string blobFileDescription = descCell.CellData;
                        if (!String.IsNullOrEmpty(blobFileDescription))
                        {
                            blobFile.Description = blobFileDescription;
                        }
                    }
                    // 原始已删除.
                    else if (blobFile.FileState == FileItemState.Deleted)
                    {
                        // Deleted entries count as a change without reading the grid, since their
                        // rows are gone.
                        this._isModified = true;
                    }
                    else
                    {
                        //原始未改变时，取修改后的描述列的内容，如果改变封装为修改对象
                        JQGridViewControl.JQGridCell descCell = axJQGridView.GridData.GetCell(4, GetGridRowIndex(blobFile.FileGuid, i + 2));
                        string blobFileGridDescription = descCell.CellData;
                        // A change is an empty grid text over a non-empty stored description, or a
                        // non-empty grid text that differs. Example: stored null and grid empty is
                        // no change; stored "a" and grid "" becomes Modified with an empty
                        // description.
                        if ((string.IsNullOrEmpty(blobFileGridDescription) && !string.IsNullOrEmpty(blobFile.Description))
                            || (!string.IsNullOrEmpty(blobFileGridDescription) && !blobFileGridDescription.Equals(blobFile.Description)))
                        {
                            this._isModified = true;
                            blobFile.Description = blobFileGridDescription != null ? blobFileGridDescription : string.Empty;
                            blobFile.FileState = FileItemState.Modified;
                        }
                    }
                }
            }
            // 根据附件改变情况，返回对话框结果.
            if (_isModified && _canModify)
            {
                // OK is returned only when something changed and editing is allowed; every other
                // case closes with Cancel.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
            }

        }

        /// <summary>
        /// 根据附件Guid查找表格中的行号
        /// </summary>
        /// <param name="fileGuid"></param>
        /// <param name="defaultRow"></param>
        /// <returns></returns>
        private int GetGridRowIndex(string fileGuid, int defaultRow)
        {
            // Linear scan of the hidden guid column over the data rows; returns defaultRow when no
            // row holds the guid.
            for (int row = 2; row < axJQGridView.RowCount; row++)
            {
                JQGridViewControl.JQGridCell guidCell = axJQGridView.GridData.GetCell(0, row);
                if (string.Equals(guidCell.CellData, fileGuid))
                {
                    return row;
                }
            }
            return defaultRow;
        }

        /// <summary>
        /// 上传附件.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBrowser_Click(object sender, EventArgs e)
        {
            OpenFileDialog OpenFDlg = new OpenFileDialog();
            OpenFDlg.Filter = "所有文件(*.*)|*.*";
            // One file per upload.
            OpenFDlg.Multiselect = false;
            // Extensions are lower-cased before comparison, so ".EXE" is matched by this list.
            List<String> unsippportList = new List<string> { ".exe", ".cmd", ".bat", ".vbs", ".js", ".inf", ".reg" };

            if (OpenFDlg.ShowDialog(this) == DialogResult.OK)
            {
                FileInfo file = new FileInfo(OpenFDlg.FileName);
                // Empty files are refused before any other check.
                if (file.Length == 0)
                {
                    CommonMsgDlg.WarnDlg("提示", "禁止上传空文件。");
                    return;
                }
                if (unsippportList.Contains(file.Extension.ToLowerInvariant()))
                {
                    // Remove(0, 1) drops the leading dot, so ".bat" is reported as "bat".
                    CommonMsgDlg.WarnDlg("提示", "禁止上传" + file.Extension.Remove(0, 1) + "类型的文件。");
                    return;
                }

                // The list may still be null when the initial query returned an alert.
                if (BlobFiles == null)
                {
                    BlobFiles = new List<FileItem>();
                }
                // Names are compared case-sensitively against every entry, Deleted ones included.
                foreach (FileItem item in BlobFiles)
                {
                    if (file.Name.Equals(item.FileName))
                    {
                        CommonMsgDlg.WarnDlg("提示", "已存在同名文件，请修改文件名后再上传。");
                        return;
                    }
                }
                FileItem blobFile = new FileItem();

                blobFile.FileName = file.Name;
                blobFile.Description = string.Empty;
                // New items start as Inserted with a fresh guid and empty BytesData;
                // FileUploadCtrl is given the file path together with that same guid.
                blobFile.FileState = FileItemState.Inserted;
                blobFile.FileGuid = Guid.NewGuid().ToString();
                blobFile.CreatedTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                blobFile.BytesData = new byte[] { };

                FileUploadCtrl fileUploadCtrl = new FileUploadCtrl();
                fileUploadCtrl.FileName = file.FullName;
                fileUploadCtrl.Title = file.Name;
                fileUploadCtrl.UseCache = false;
                fileUploadCtrl.Guid = blobFile.FileGuid;
                fileUploadCtrl.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;

                // The item is added to the list and drawn as a new row only when the upload dialog
                // returns OK; otherwise nothing changes.
                if (fileUploadCtrl.ShowDialog() == DialogResult.OK)
                {
                    BlobFiles.Add(blobFile);
                    InitGridData(new List<FileItem>() { blobFile });
                }
            }
        }

        /// <summary>
        /// 下载单个附件.
        /// </summary>
        /// <param name="fileGuid"></param>
        private void DownloadOneFile(string fileGuid)
        {
            // Rows without a guid are ignored.
            if (string.IsNullOrEmpty(fileGuid))
            {
                return;
            }

            for (int i = BlobFiles.Count - 1; i >= 0; i--)
            {
                FileItem blobFile = BlobFiles[i];
                if (fileGuid.Equals(blobFile.FileGuid))
                {
                    // Uploads not yet confirmed are not downloaded; InitGridData also gives their
                    // download cell no icon.
                    if (blobFile.FileState == FileItemState.Inserted)
                    {
                        break;
                    }
                    // CurrentFile is bound to the model, so it is set before the action runs;
                    // FileGuid is cleared so a stale value cannot pass the check.
                    this.CurrentFile = blobFile;
                    FileGuid = string.Empty;
                    string alerString = "正在获取附件信息，请稍候";
                    ShowGIFProc.Start("", alerString);
                    try
                    {
                        Action("ModelNAttachManage.DownloadOneFile");
                    }
                    finally
                    {
                        this.Activate();
                        ShowGIFProc.End();
                    }
                    if (string.IsNullOrEmpty(FileGuid))
                    {
                        CommonMsgDlg.WarnDlg("获取附件信息失败，无法下载。");
                        return;
                    }

                    FileDownloadCtrl fileDownloadCtrl = new FileDownloadCtrl();
                    fileDownloadCtrl.UseCache = false;
                    // Unlike download-all, the file's own name and an all-files filter are used.
                    fileDownloadCtrl.Init(FileGuid, blobFile.FileName, "所有文件(*.*)|*.*");

                    fileDownloadCtrl.ShowDialog(this);
                    break;
                }
            }
        }

        /// <summary>
        /// 删除单个附件.
        /// </summary>
        /// <param name="rowNum"></param>
        /// <param name="fileGuid"></param>
        private void DeleteOneFile(int rowNum, string fileGuid)
        {
            // When the guid is empty or not found in the list, only the grid row is removed.
            if (!string.IsNullOrEmpty(fileGuid))
            {
                for (int i = BlobFiles.Count - 1; i >= 0; i--)
                {
                    FileItem blobFile = BlobFiles[i];
                    if (fileGuid.Equals(blobFile.FileGuid))
                    {
                        // An upload is dropped from the list; an existing file is kept as Deleted
                        // so the confirm step reports it; entries in other states are left
                        // unchanged.
                        if (blobFile.FileState == FileItemState.Inserted)
                        {
                            BlobFiles.RemoveAt(i);
                            break;
                        }
                        else if (blobFile.FileState == FileItemState.Normal)
                        {
                            this.BlobFiles[i].FileState = FileItemState.Deleted;
                            break;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }

            // After the row is removed, serial numbers in column 1 from that row on are rewritten
            // as row - 1. Example: with files in rows 2 to 4, deleting row 3 moves the last file
            // up to row 3, which is renumbered 2.
            axJQGridView.GridData.DeleteRow(rowNum);
            for (int i = rowNum; i < axJQGridView.RowCount; i++)
            {
                JQGridViewControl.JQGridCell cell = axJQGridView.GridData.GetCell(1, i);
                cell.CellData = (i - 1).ToString();
            }
        }

        /// <summary>
        /// 初始化附件栏.
        /// </summary>
        private void InitAttachedFiles()
        {
            // Six visible titles; InitGridStyle adds the hidden guid column in front, giving seven
            // columns.
            List<string> colTitles = new List<string>() { "序号", "文件名", "修改时间", "描述", "删除", "下载" };

            this.InitGridStyle(colTitles);

            this.AlertMsg = string.Empty;
            string alerString = "正在获取附件信息，请稍候";
            ShowGIFProc.Start("", alerString);
            try
            {
                // Expected to fill BlobFiles through the binding, or set AlertMsg on failure.
                Action("ModelNAttachManage.QueryAttachedFiles");
            }
            finally
            {
                this.Activate();
                ShowGIFProc.End();
            }
            // On an alert the grid keeps only its header and the data cell is not parsed.
            if (!string.IsNullOrEmpty(AlertMsg))
            {
                CommonMsgDlg.WarnDlg(AlertMsg);
                return;
            }

            // Adds entries found in the cell's JSON value that the query did not return.
            BlobFiles = CheckBlobFilesByDataCell();
            // InitGridData appends rows, so it is called once here with the whole list.
            if (BlobFiles != null && BlobFiles.Count > 0)
            {
                InitGridData(BlobFiles);
            }
        }

        /// <summary>
        /// 从附件单元格中把附件解析出来添加到附件列表中
        /// </summary>
        /// <returns></returns>
        private List<FileItem> CheckBlobFilesByDataCell()
        {
            if (BlobFiles == null)
            {
                BlobFiles = new List<FileItem>();
            }
            // A null cell or empty value leaves the list as it is.
            if (_dataCell != null && !string.IsNullOrEmpty(_dataCell.Value))
            {
                try
                {
                    // Any failed cast or parse is caught below; because new entries are added only
                    // after the loop, a failure adds none of them, though descriptions already
                    // copied stay.
                    JsonArray jArray = (JsonArray)_dataCell.Value;
                    List<FileItem> addList = new List<FileItem>();
                    foreach (object blobFile in (List<object>)jArray)
                    {
                        FileItem fileItem = GetFileItem(blobFile);
                        // Entries that are not dictionaries or lack a guid are skipped.
                        if (fileItem != null && !string.IsNullOrEmpty(fileItem.FileGuid))
                        {
                            bool isExist = false;
                            // Matching is done only against entries present before this call;
                            // unmatched ones collect in addList.
                            foreach (FileItem innerFileItem in BlobFiles)
                            {
                                if (!string.IsNullOrEmpty(innerFileItem.FileGuid) && innerFileItem.FileGuid.Equals(fileItem.FileGuid))
                                {
                                    isExist = true;
                                    // The cell's description replaces the listed one whenever they
                                    // differ, except when both are empty.
                                    if ((string.IsNullOrEmpty(innerFileItem.Description) && !string.IsNullOrEmpty(fileItem.Description)) ||
                                        (!string.IsNullOrEmpty(innerFileItem.Description) && !innerFileItem.Description.Equals(fileItem.Description)))
                                    {
                                        innerFileItem.Description = fileItem.Description;
                                        //有变化不改变内部操作状态
                                    }
                                    break;
                                }
                            }
                            if (!isExist)
                            {
                                addList.Add(fileItem);
                            }
                        }
                    }
                    BlobFiles.AddRange(addList);
                }
                catch (Exception)
                {
                    //不解析出错，只说明_dataCell存储的不是附件
                }
            }
            return BlobFiles;
        }

        /// <summary>
        /// 通过附件Tag的dictionary获取File Item
        /// </summary>
        /// <param name="blobFile"></param>
        /// <returns></returns>
        private FileItem GetFileItem(object blobFile)
        {
            // Non-dictionary entries give null, which the caller skips.
            Dictionary<string, object> innerBlobFile = blobFile as Dictionary<string, object>;
            if (innerBlobFile == null)
            {
                return null;
            }
            // Keys that are missing or hold null leave the FileItem's default for that field.
            FileItem fileItem = new FileItem();
            if (innerBlobFile.ContainsKey(BlobSection.FileGuidTag) && innerBlobFile[BlobSection.FileGuidTag] != null)
            {
                fileItem.FileGuid = innerBlobFile[BlobSection.FileGuidTag].ToString();
            }
            if (innerBlobFile.ContainsKey(BlobSection.FileNameTag) && innerBlobFile[BlobSection.FileNameTag] != null)
            {
                fileItem.FileName = innerBlobFile[BlobSection.FileNameTag].ToString();
            }
            if (innerBlobFile.ContainsKey(BlobSection.DescriptionTag) && innerBlobFile[BlobSection.DescriptionTag] != null)
            {
                fileItem.Description = innerBlobFile[BlobSection.DescriptionTag].ToString();
            }
            if (innerBlobFile.ContainsKey(BlobSection.ModifyTimeTag) && innerBlobFile[BlobSection.ModifyTimeTag] != null)
            {
                fileItem.ModifiedTime = innerBlobFile[BlobSection.ModifyTimeTag].ToString();
            }
            if (innerBlobFile.ContainsKey(FileStateTag) && innerBlobFile[FileStateTag] != null)
            {
                // Enum.Parse throws for a name FileItemState does not define; the catch in
                // CheckBlobFilesByDataCell handles it.
                fileItem.FileState = (FileItemState)Enum.Parse(typeof(FileItemState), innerBlobFile[FileStateTag].ToString());
            }
            if (innerBlobFile.ContainsKey(CreatedTimeTag) && innerBlobFile[CreatedTimeTag] != null)
            {
                fileItem.CreatedTime = innerBlobFile[CreatedTimeTag].ToString();
            }
            if (innerBlobFile.ContainsKey(BytesDataTag) && innerBlobFile[BytesDataTag] != null)
            {
                // A value that is not a byte array yields null.
                fileItem.BytesData = innerBlobFile[BytesDataTag] as byte[];
            }
            return fileItem;
        }

        /// <summary>
        /// 初始化JQ的Grid的数据.
        /// </summary>
        /// <param name="blobFiles"></param>
        private void InitGridData(List<FileItem> blobFiles)
        {
            // Rows are appended after the existing ones, so the same method serves the initial
            // load and single uploads.
            int rowIndex = axJQGridView.RowCount;
            axJQGridView.GridData.InsertMultiRow(axJQGridView.RowCount, blobFiles.Count);
            for (int i = 0; i < blobFiles.Count; i++, rowIndex++)
            {
                FileItem blobFile = blobFiles[i];

                this.SetGridCellData(0, rowIndex, blobFile.FileGuid, JQGridViewControl.TxCellTextAlign.txVertCenter, JQGridViewControl.TxCellTextAlign.txHorzCenter);
                // The serial number is row - 1, so the first data row (row 2) shows 1;
                // DeleteOneFile keeps this rule.
                this.SetGridCellData(1, rowIndex, (rowIndex - 1).ToString(), JQGridViewControl.TxCellTextAlign.txHorzCenter, JQGridViewControl.TxCellTextAlign.txHorzCenter);
                // Column 3 shows the creation time.
                this.SetGridCellData(3, rowIndex, blobFile.CreatedTime, JQGridViewControl.TxCellTextAlign.txHorzCenter, JQGridViewControl.TxCellTextAlign.txHorzCenter);

                JQGridViewControl.JQGridCell cell = this.SetGridCellData(2, rowIndex, blobFile.FileName, JQGridViewControl.TxCellTextAlign.txVertCenter, JQGridViewControl.TxCellTextAlign.txHorzCenter);
                cell.FitFontSize = true;

                // The description is the only cell made editable, and only when _canModify;
                // SetGridCellData locks every cell it fills.
                cell = this.SetGridCellData(4, rowIndex, blobFile.Description, JQGridViewControl.TxCellTextAlign.txVertCenter, JQGridViewControl.TxCellTextAlign.txVertCenter);
                cell.CanModify = _canModify;
                cell.DataType = JQGridViewControl.TxCellDataType.txDataMemo;
                cell.WrapLine = true;
                cell.BackStyle = JQGridViewControl.TxCellBGStyle.txBackQuote;
                JQGridViewControl.JQGridTextCell textCell = cell.ConvertToText();
                textCell.AllowMultiLine = true;
                textCell.MultiLine = true;

                cell = this.SetGridCellData(5, rowIndex, string.Empty, JQGridViewControl.TxCellTextAlign.txHorzCenter, JQGridViewControl.TxCellTextAlign.txHorzCenter);
                cell.DataType = JQGridViewControl.TxCellDataType.txDataGraphic;
                JQGridViewControl.JQGridGraphicCell pictureCell = cell.ConvertToGraphic();
                // The icon file is written from the resources into the application directory the
                // first time it is missing, and the cell refers to it by path.
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Icon_Delete.gif");
                if (!File.Exists(path))
                {
                    Image img = ResourceManager.ResourceManage.GetImage("Icon_Delete");
                    img.Save(path, System.Drawing.Imaging.ImageFormat.Gif);
                }
                pictureCell.Reference = path;

                cell = this.SetGridCellData(6, rowIndex, string.Empty, JQGridViewControl.TxCellTextAlign.txHorzCenter, JQGridViewControl.TxCellTextAlign.txHorzCenter);
                // Only entries that are not fresh uploads get a download icon.
                if (blobFile.FileState != FileItemState.Inserted)
                {
                    cell.DataType = JQGridViewControl.TxCellDataType.txDataGraphic;
                    pictureCell = cell.ConvertToGraphic();
                    path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Icon_Download.gif");
                    if (!File.Exists(path))
                    {
                        Image img = ResourceManager.ResourceManage.GetImage("Icon_Download");
                        img.Save(path, System.Drawing.Imaging.ImageFormat.Gif);
                    }
                    pictureCell.Reference = path;
                }
                // Each data row is 50 pixels high.
                axJQGridView.GridData.set_RowHeights(rowIndex, 50);
            }
        }

        /// <summary>
        /// Fills one cell and resets it to a locked, non-header cell; callers adjust the returned
        /// cell further.
        /// </summary>
        private JQGridViewControl.JQGridCell SetGridCellData(int colIndex, int rowIndex, string cellData,
            JQGridViewControl.TxCellTextAlign horzAlign, JQGridViewControl.TxCellTextAlign vertAlign)
        {
            JQGridViewControl.JQGridCell gridCell = axJQGridView.GridData.GetCell(colIndex, rowIndex);
            gridCell.CellData = cellData;
            gridCell.HorzAlign = horzAlign;
            gridCell.VertAlign = vertAlign;
            gridCell.SilverHead = false;
            gridCell.CanModify = false;
            return gridCell;
        }

        /// <summary>
        /// 初始化JQ的Grid的样式.
        /// </summary>
        /// <param name="colTitles"></param>
        private void InitGridStyle(List<string> colTitles)
        {
            // Seven columns (hidden guid plus six titles) and two rows (hidden row 0 and header
            // row 1); data rows are appended later.
            axJQGridView.GridData.Reset(colTitles.Count + 1, 2);

            axJQGridView.set_ColVisible(0, false);
            axJQGridView.set_RowVisible(0, false);

            for (int i = 0; i < colTitles.Count; i++)
            {
                JQGridViewControl.JQGridCell cell = axJQGridView.GridData.GetCell(i + 1, 1);
                cell.CellData = colTitles[i];
                cell.SilverHead = true;
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzCenter;
            }
            axJQGridView.LockHead(1, 1);

            // Fixed widths for every column except the file name, which takes the rest.
            axJQGridView.GridData.set_ColWidths(1, 40);
            axJQGridView.GridData.set_ColWidths(2, this.axJQGridView.Width - 470 - 15);
            axJQGridView.GridData.set_ColWidths(3, 120);
            axJQGridView.GridData.set_ColWidths(4, 220);
            axJQGridView.GridData.set_ColWidths(5, 40);
            axJQGridView.GridData.set_ColWidths(6, 40);

            axJQGridView.ActOptions |= 4096;
            axJQGridView.ActOptions |= 2048;
        }

        /// <summary>
        /// 有没有原始数据
        /// </summary>
        /// <returns></returns>
        private bool HasOldData()
        {
            // Returns true as soon as one entry is in Normal state; a null list or one with no
            // Normal entries gives false.
            if (this.BlobFiles == null)
            {
                return false;
            }
            bool hasOldData = false;
            foreach (FileItem file in this.BlobFiles)
            {
                if (file.FileState == FileItemState.Normal)
                {
                    hasOldData = true;
                    break;
                }
            }
            return hasOldData;
        }
        #endregion

        #region Designer

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer components only on explicit disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: binds the twelve properties to providerSource by name, wires the
        /// buttons, makes the cancel button the form's CancelButton, and registers the model named
        /// ModelNAttachManage, whose name prefixes the action strings used above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            PropertyBinding taskIdBinding = new PropertyBinding();
            PropertyBinding entityKeysBinding = new PropertyBinding();
            PropertyBinding areaCodeBinding = new PropertyBinding();
            PropertyBinding linkIdBinding = new PropertyBinding();
            PropertyBinding isFixedBinding = new PropertyBinding();
            PropertyBinding rowKeyDataBinding = new PropertyBinding();
            PropertyBinding blobFilesBinding = new PropertyBinding();
            PropertyBinding currentFileBinding = new PropertyBinding();
            PropertyBinding alertMsgBinding = new PropertyBinding();
            PropertyBinding fileGuidBinding = new PropertyBinding();
            PropertyBinding multiDimSetBinding = new PropertyBinding();
            PropertyBinding regNewRecordMarkBinding = new PropertyBinding();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttachManageCtrl));
            ModelDefine attachManageModel = new ModelDefine();
            this.providerSource = new ProviderSource(this.components);
            this.pnlTop = new System.Windows.Forms.Panel();
            this.btnAllDelete = new System.Windows.Forms.Button();
            this.btnAllDownload = new System.Windows.Forms.Button();
            this.btnBrowser = new System.Windows.Forms.Button();
            this.pnlCenter = new System.Windows.Forms.Panel();
            this.axJQGridView = new AxJQGridViewControl.AxJQGridView();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.btnCancle = new System.Windows.Forms.Button();
            this.btnSubmit = new System.Windows.Forms.Button();
            this.pnlTop.SuspendLayout();
            this.pnlCenter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView)).BeginInit();
            this.pnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // providerSource
            // 
            taskIdBinding.Control = this;
            taskIdBinding.Member = "TaskId";
            taskIdBinding.Name = "TaskId";
            entityKeysBinding.Control = this;
            entityKeysBinding.Member = "EntityKeys";
            entityKeysBinding.Name = "EntityKeys";
            areaCodeBinding.Control = this;
            areaCodeBinding.Member = "AreaCode";
            areaCodeBinding.Name = "AreaCode";
            linkIdBinding.Control = this;
            linkIdBinding.Member = "LinkId";
            linkIdBinding.Name = "LinkId";
            isFixedBinding.Control = this;
            isFixedBinding.Member = "IsFixed";
            isFixedBinding.Name = "IsFixed";
            rowKeyDataBinding.Control = this;
            rowKeyDataBinding.Member = "RowKeyData";
            rowKeyDataBinding.Name = "RowKeyData";
            blobFilesBinding.Control = this;
            blobFilesBinding.Member = "BlobFiles";
            blobFilesBinding.Name = "BlobFiles";
            currentFileBinding.Control = this;
            currentFileBinding.Member = "CurrentFile";
            currentFileBinding.Name = "CurrentFile";
            alertMsgBinding.Control = this;
            alertMsgBinding.Member = "AlertMsg";
            alertMsgBinding.Name = "AlertMsg";
            fileGuidBinding.Control = this;
            fileGuidBinding.Member = "FileGuid";
            fileGuidBinding.Name = "FileGuid";
            multiDimSetBinding.Control = this;
            multiDimSetBinding.Member = "MultiDimSet";
            multiDimSetBinding.Name = "MultiDimSet";
            regNewRecordMarkBinding.Control = this;
            regNewRecordMarkBinding.Member = "RegNewRecordMark";
            regNewRecordMarkBinding.Name = "RegNewRecordMark";
            this.providerSource.Bindings.Add(taskIdBinding);
            this.providerSource.Bindings.Add(entityKeysBinding);
            this.providerSource.Bindings.Add(areaCodeBinding);
            this.providerSource.Bindings.Add(linkIdBinding);
            this.providerSource.Bindings.Add(isFixedBinding);
            this.providerSource.Bindings.Add(rowKeyDataBinding);
            this.providerSource.Bindings.Add(blobFilesBinding);
            this.providerSource.Bindings.Add(currentFileBinding);
            this.providerSource.Bindings.Add(alertMsgBinding);
            this.providerSource.Bindings.Add(fileGuidBinding);
            this.providerSource.Bindings.Add(multiDimSetBinding);
            this.providerSource.Bindings.Add(regNewRecordMarkBinding);
            this.providerSource.CanSetNull = false;
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.btnAllDelete);
            this.pnlTop.Controls.Add(this.btnAllDownload);
            this.pnlTop.Controls.Add(this.btnBrowser);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(15, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(654, 47);
            this.pnlTop.TabIndex = 0;
            // 
            // btnAllDelete
            // 
            this.btnAllDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAllDelete.Location = new System.Drawing.Point(578, 12);
            this.btnAllDelete.Name = "btnAllDelete";
            this.btnAllDelete.Size = new System.Drawing.Size(75, 23);
            this.btnAllDelete.TabIndex = 3;
            this.btnAllDelete.Text = "全部删除";
            this.btnAllDelete.UseVisualStyleBackColor = true;
            this.btnAllDelete.Click += new System.EventHandler(this.btnAllDelete_Click);
            // 
            // btnAllDownload
            // 
            this.btnAllDownload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAllDownload.Location = new System.Drawing.Point(488, 12);
            this.btnAllDownload.Name = "btnAllDownload";
            this.btnAllDownload.Size = new System.Drawing.Size(75, 23);
            this.btnAllDownload.TabIndex = 2;
            this.btnAllDownload.Text = "全部下载";
            this.btnAllDownload.UseVisualStyleBackColor = true;
            this.btnAllDownload.Click += new System.EventHandler(this.btnAllDownload_Click);
            // 
            // btnBrowser
            // 
            this.btnBrowser.Location = new System.Drawing.Point(398, 12);
            this.btnBrowser.Name = "btnBrowser";
            this.btnBrowser.Size = new System.Drawing.Size(75, 23);
            this.btnBrowser.TabIndex = 1;
            this.btnBrowser.Text = "上传";
            this.btnBrowser.UseVisualStyleBackColor = true;
            this.btnBrowser.Click += new System.EventHandler(this.btnBrowser_Click);
            // 
            // pnlCenter
            // 
            this.pnlCenter.Controls.Add(this.axJQGridView);
            this.pnlCenter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCenter.Location = new System.Drawing.Point(15, 47);
            this.pnlCenter.Name = "pnlCenter";
            this.pnlCenter.Size = new System.Drawing.Size(654, 393);
            this.pnlCenter.TabIndex = 1;
            // 
            // axJQGridView
            // 
            this.axJQGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axJQGridView.Location = new System.Drawing.Point(0, 0);
            this.axJQGridView.Name = "axJQGridView";
            this.axJQGridView.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axJQGridView.OcxState")));
            this.axJQGridView.Size = new System.Drawing.Size(654, 393);
            this.axJQGridView.TabIndex = 0;
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.btnCancle);
            this.pnlBottom.Controls.Add(this.btnSubmit);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(15, 440);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(654, 44);
            this.pnlBottom.TabIndex = 2;
            // 
            // btnCancle
            // 
            this.btnCancle.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancle.Location = new System.Drawing.Point(329, 11);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 1;
            this.btnCancle.Text = "取消(&C)";
            this.btnCancle.UseVisualStyleBackColor = true;
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // btnSubmit
            // 
            this.btnSubmit.Location = new System.Drawing.Point(241, 11);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.Size = new System.Drawing.Size(75, 23);
            this.btnSubmit.TabIndex = 0;
            this.btnSubmit.Text = "确定(&O)";
            this.btnSubmit.UseVisualStyleBackColor = true;
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            // 
            // AttachManageCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancle;
            this.ClientSize = new System.Drawing.Size(684, 484);
            this.Controls.Add(this.pnlCenter);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.pnlTop);
            attachManageModel.IsPostBack = false;
            attachManageModel.ModelType = "ModelTAttachManage";
            attachManageModel.Name = "ModelNAttachManage";
            attachManageModel.Provider = this.providerSource;
            attachManageModel.ProviderType = "CS.DataInput.AttachManageProvider";
            attachManageModel.References = null;
            attachManageModel.State = ModelStateCode.Normal;
            this.Models.Add(attachManageModel);
            this.Name = "AttachManageCtrl";
            this.Padding = new System.Windows.Forms.Padding(15, 0, 15, 0);
            this.Text = "附件管理";
            this.pnlTop.ResumeLayout(false);
            this.pnlCenter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView)).EndInit();
            this.pnlBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
