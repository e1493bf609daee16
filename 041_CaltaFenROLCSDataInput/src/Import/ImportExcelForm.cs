/*
 * Collects an .xls path from the user, uploads the file through a FileUploadCtrl dialog, then runs
 * the Submit action of the model that InitializeComponent registers. That model's provider is
 * bound to this form's TaskId, Period, AreaCode, EntityKeyData, FormId, IsAppend, FileGuid,
 * AlertMsg and FileName properties. TaskId through FormId are never set in this class, so they
 * must already hold their values before Submit is clicked. Browsing fills FileName, and a
 * successful upload fills FileGuid and IsAppend before the action runs.
 */
using System;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;
using CaltaFen.CommonControl;
using CaltaFen.ROL.Client.GuideCommon;

namespace CaltaFen.ROL.CS.DataInput.Import
{
    /// <summary>
    /// Excel导入多个表单页
    /// </summary>
    public partial class ImportExcelForm : UIForm
    {        
        /// <summary>
        /// Created anew on each Submit click; after an OK result, its Guid is copied into FileGuid.
        /// </summary>
        private FileUploadCtrl _fileUploadCtrl;

        /// <summary>
        /// Excel导入多个表单页构造函数
        /// </summary>
        /// <param name="entityTitle">实体标题</param>
        /// <param name="formTitle">表单标题</param>
        /// <param name="isAppendVisible">追加模式是否可见</param>
        public ImportExcelForm(string entityTitle,string formTitle,bool isAppendVisible)
        {            
            InitializeComponent();
            
            this.lblEntityTitle.Text = entityTitle;
            this.lblFormTitle.Text = formTitle;

            // Hiding the checkbox also keeps append mode off, because btnSumbit_Click ANDs Visible
            // with Checked.
            this.chkAppend.Visible = isAppendVisible;
        }

        /// <summary>
        /// 任务编号
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// 参考关键字
        /// </summary>
        public string Period { get; set; }

        /// <summary>
        /// 地区代码
        /// </summary>
        public string AreaCode { get; set; }

        /// <summary>
        /// 单位编号
        /// </summary>
        public string EntityKeyData { get; set; }

        /// <summary>
        /// 表单编号
        /// </summary>
        public int FormId { get; set; }

        /// <summary>
        /// 是否追加模式
        /// </summary>
        public bool IsAppend { get; set; }

        /// <summary>
        /// 文件GUID
        /// </summary>
        public string FileGuid { get; set; }

        /// <summary>
        /// 提示信息
        /// </summary>
        public string AlertMsg { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }

        private void btnBrowser_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();            
            // This filter offers only .xls files.
            openFileDialog.Filter = "Excel文件(*.xls)|*.xls";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The text box keeps the full path, which is what gets uploaded. FileName keeps
                // only the name and extension, which becomes the upload dialog's title.
                this.txtFileName.Text = openFileDialog.FileName;
                this.FileName = openFileDialog.SafeFileName;
            }
        }
        
        private void btnCancle_Click(object sender, EventArgs e)
        {            
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btnSumbit_Click(object sender, EventArgs e)
        {            
            string fileName =  this.txtFileName.Text.Trim();
            // Because of Trim, a whitespace-only path is also rejected. The text box is read-only,
            // so it stays empty until a file is browsed.
            if (string.IsNullOrEmpty(fileName))
            {                
                CommonMsgDlg.MsgDlg("文件为空！");
                return;
            }
            
            _fileUploadCtrl = new FileUploadCtrl();
            _fileUploadCtrl.UseCache = true;
            _fileUploadCtrl.Title = FileName;
            _fileUploadCtrl.FileName = fileName;
            _fileUploadCtrl.StartPosition = FormStartPosition.CenterScreen;
            // If the upload dialog closes without OK, nothing is submitted and this form stays
            // open.
            if (_fileUploadCtrl.ShowDialog() == DialogResult.OK)
            {                
                Application.DoEvents();

                FileGuid = _fileUploadCtrl.Guid;
                IsAppend = this.chkAppend.Visible && this.chkAppend.Checked;
                // Cleared before the action, so any message found afterwards was set during this
                // submission.
                AlertMsg = string.Empty;
                // Invokes Submit on the model named in InitializeComponent. AlertMsg, one of the
                // bound properties, is then checked for a warning.
                Action("ModelNImportExcelForm.Submit");
                if (!String.IsNullOrEmpty(AlertMsg))
                {
                    CommonMsgDlg.WarnDlg(AlertMsg);
                    AlertMsg = string.Empty;
                }                                               
                // The form closes with OK even after a warning has been shown.
                this.DialogResult = DialogResult.OK;
                this.Close();

                Application.DoEvents();
            }
        }
    }
}
