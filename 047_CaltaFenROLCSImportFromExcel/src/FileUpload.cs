/*
 * Lets the user pick an .xls or .zip file, uploads it through an upload dialog, runs a server
 * action, then opens a form-selection window and finally an import log. The full path lives in the
 * read-only text box and the bare file name in FileName, and the file dialog sets both together.
 * FileName, FolderName, FileGuid and AlertMessage are bound to the ModelNFileUpload model's
 * provider. A non-empty AlertMessage after the action stops the flow with a warning and leaves
 * this window open.
 */
using CaltaFen.CommonControl;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window.DataBind;
using CaltaFen.ROL.Client.GuideCommon;
using CaltaFen.ROL.UI.Window.Registory;

// 主界面"Excel导入"菜单(ImportFromExcel)打开的窗口
[assembly: Window("FileUpload", typeof(CaltaFen.ROL.CS.ImportFromExcel.FileUpload))]

namespace CaltaFen.ROL.CS.ImportFromExcel
{
	public class FileUpload : CaltaFen.ROL.UI.Window.UIForm
    {
        private IContainer components;
        private Label label1;
        private TextBox tbFilePath;
        private Button btnSearch;
        private Button btnImport;
        private Button btnCancel;
        private ProviderSource providerSource1;
        private FileUploadCtrl _fileUploadCtrl;
        public FileUpload()
        {
            this.InitializeComponent();
            this.AcceptButton = btnImport;
            this.CancelButton = btnCancel;
        }
        
        /// <summary>
        /// Holds the file name without its folder (SafeFileName), and an empty value blocks the
        /// import.
        /// </summary>
        public string FileName { get; set; }
        public string FolderName { get; set; }
        public string FileGuid { get; set; }
        public string AlertMessage { get; set; }
        
        private void button1_Click(object sender, EventArgs e)
        {
            this.SetImportFile();
        }
        
        /// <summary>
        /// The browse button and a double-click on the read-only path box both end here. A
        /// cancelled dialog leaves the previous path and name unchanged.
        /// </summary>
        private void SetImportFile()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Excel文件(*.xls)|*.xls|Zip文件(*.zip)|*.zip";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                tbFilePath.Text = openFileDialog.FileName;
                this.FileName = openFileDialog.SafeFileName;
            }
        }
        
        private void btnImport_Click(object sender, EventArgs e)
        {
            // Excel文件上传到服务器
            
            if (string.IsNullOrEmpty(this.FileName))
            {
                CommonMsgDlg.MsgDlg("文件为空!");
                return;
            }
            // The full path from the text box is what gets uploaded, while the bare name is only
            // used as the upload dialog's title.
            this._fileUploadCtrl = new FileUploadCtrl();
            this._fileUploadCtrl.Title = this.FileName;
            this._fileUploadCtrl.FileName = tbFilePath.Text;
            this._fileUploadCtrl.UseCache = true;
            this._fileUploadCtrl.StartPosition = FormStartPosition.CenterScreen;
            DialogResult result = this._fileUploadCtrl.ShowDialog();
            if (result == DialogResult.OK)
            {
                // FileGuid is taken from the upload dialog only on OK. Any other result skips
                // straight to closing this window.
                this.FileGuid = this._fileUploadCtrl.Guid;
                
                // Cleared before the action so that any message found afterwards comes from this
                // call. It is cleared again once it has been shown.
                this.AlertMessage = string.Empty;
                this.Action("ModelNFileUpload.FileUpload");
                
                if (!string.IsNullOrEmpty(this.AlertMessage))
                {
                    CommonMsgDlg.WarnDlg(this.AlertMessage);
                    this.AlertMessage = string.Empty;
                    return;
                }

                // Processes pending window messages so the closed upload dialog is repainted away
                // before the next modal form opens.
                Application.DoEvents();

                // 选择导入的表单信息
                ImportFromExcelForm selectForm = new ImportFromExcelForm(this.FolderName);
                selectForm.StartPosition = FormStartPosition.CenterScreen;
                DialogResult selectFormResult = FormUtil.ShowModalForm(this, selectForm);
                if (selectFormResult == DialogResult.OK)
                {
                    Application.DoEvents();

                    // 显示导入日志
                    ImportExcelLogForm logForm = new ImportExcelLogForm(selectForm.AlertMessage, selectForm.HasError, selectForm.ErrorMessage);
                    logForm.StartPosition = FormStartPosition.CenterScreen;
                    FormUtil.ShowModalForm(this, logForm);
                }
            }
            // Reached after the log form, after a cancelled selection or after an upload that did
            // not return OK. Only the alert path above keeps this window open.
            this.Close();
        }
        
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        
        private void FileUpload_Load(object sender, EventArgs e)
        {
            // Replaces the FixedDialog border set in InitializeComponent with FixedSingle once the
            // form loads.
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
        }
        
        private void tbFilePath_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.SetImportFile();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new Container();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding2 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding3 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding4 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerSource1 = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.label1 = new Label();
            this.tbFilePath = new TextBox();
            this.btnSearch = new Button();
            this.btnImport = new Button();
            this.btnCancel = new Button();
            base.SuspendLayout();
            propertyBinding.Control = this;
            propertyBinding.Member = "FileName";
            propertyBinding.Name = "FileName";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "FolderName";
            propertyBinding2.Name = "FolderName";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "FileGuid";
            propertyBinding3.Name = "FileGuid";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "AlertMessage";
            propertyBinding4.Name = "AlertMessage";
            this.providerSource1.Bindings.Add(propertyBinding);
            this.providerSource1.Bindings.Add(propertyBinding2);
            this.providerSource1.Bindings.Add(propertyBinding3);
            this.providerSource1.Bindings.Add(propertyBinding4);
            this.providerSource1.CanSetNull = false;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(15, 39);
            this.label1.Name = "label1";
            this.label1.Size = new Size(65, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "选择文件：";
            this.tbFilePath.Location = new Point(77, 34);
            this.tbFilePath.Name = "tbFilePath";
            this.tbFilePath.ReadOnly = true;
            this.tbFilePath.Size = new Size(255, 21);
            this.tbFilePath.TabIndex = 1;
            this.tbFilePath.MouseDoubleClick += this.tbFilePath_MouseDoubleClick;
            this.btnSearch.Location = new Point(339, 32);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new Size(63, 23);
            this.btnSearch.TabIndex = 2;
            this.btnSearch.Text = "浏览";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += this.button1_Click;
            this.btnImport.Location = new Point(125, 76);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new Size(75, 23);
            this.btnImport.TabIndex = 3;
            this.btnImport.Text = "导入(&I)";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += this.btnImport_Click;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(217, 76);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += this.btnCancel_Click;
            base.AcceptButton = this.btnImport;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.btnCancel;
            base.ClientSize = new Size(416, 110);
            base.Controls.Add(this.btnCancel);
            base.Controls.Add(this.btnImport);
            base.Controls.Add(this.btnSearch);
            base.Controls.Add(this.tbFilePath);
            base.Controls.Add(this.label1);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            modelDefine.IsPostBack = false;
            modelDefine.ModelType = "ModelTFileUpload";
            modelDefine.Name = "ModelNFileUpload";
            modelDefine.Provider = this.providerSource1;
            modelDefine.ProviderType = "UI.CS.FileUpload.Provider";
            modelDefine.References = null;
            modelDefine.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Default;
            base.Models.Add(modelDefine);
            base.Name = "FileUpload";
            this.Text = "Excel导入";
            base.Load += this.FileUpload_Load;
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
