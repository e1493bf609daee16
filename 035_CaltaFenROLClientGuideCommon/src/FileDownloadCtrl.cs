/*
 * Shows a small progress window that fetches a file from the model layer in fixed-size pieces,
 * checks the result and lets the user save it to disk. Init stores the guid, name, filter and
 * retry count, then runs the "InitParm" action, after which the form reads FileSize and TotalStep
 * through the properties bound to providerFileDownloadCtrl. When the form loads, a worker thread
 * calls DownloadFile, which re-posts itself to the UI thread. There it runs the "Download" action
 * once per step, appends each accepted piece to FileData and refreshes the bar and label. When the
 * byte count matches FileSize, a save dialog writes the buffer, and the try block closes the form
 * however the loop ends.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using CaltaFen.ROL.UI.Window;
using com.miletra.util;
using CaltaFen.ROL.UI.Window.DataBind;
using CaltaFen.ROL.UI.Window.Core;
using System.Threading;
using System.IO;
using CaltaFen.ROL.FmlRun.CS.GuideCommon;

namespace CaltaFen.ROL.Client.GuideCommon
{
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;
    /// <summary>
    /// 文件下载界面
    /// </summary>
    public class FileDownloadCtrl : UIForm
    {
        //
        //一些常量
        //
        const int Const_1KB = 1024;
        /// <summary>
        /// With Const_1KB, these thresholds choose the unit that RefreshProcessFun shows in the
        /// label.
        /// </summary>
        const int Const_1MB = 1048576;
        const int Const_1GB = 1073741824;
        //
        //最大重试次数
        //
        private int ReTryCount;
        //
        //保存文件的名字
        //
        private string FileName;
        //
        //下载文件类型
        //
        private string FileFilter;
        //
        //下载的文件数据信息
        //
        private List<byte> FileData;

        /// <summary>
        /// Holds providerFileDownloadCtrl, which is created with this container, and is disposed in
        /// Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ProgressBar progressBar;
        /// <summary>
        /// The model definition built in InitializeComponent names this provider, and its bindings
        /// list Guid, FileSize, Data, TotalStep, CurStep, AlertMsg and UseCache.
        /// </summary>
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerFileDownloadCtrl;
        private System.Windows.Forms.Label lblText;

        #region Properties
        /// <summary>
        /// 文件guid主键
        /// </summary>
        public string Guid { get; set; }
        /// <summary>
        /// 文件大小
        /// </summary>
        public long FileSize { get; set; }
        /// <summary>
        /// 文件数据
        /// </summary>
        public byte[] Data { get; set; }
        /// <summary>
        /// 总步数
        /// </summary>
        public int TotalStep { get; set; }
        /// <summary>
        /// 当前步数
        /// </summary>
        public int CurStep { get; set; }
        /// <summary>
        /// 是否创建新的InoutStream
        /// </summary>
        public bool UseCache { get; set; }
        /// <summary>
        /// 警告信息
        /// </summary>
        public string AlertMsg { get; set; }
        #endregion

        //
        //刷新进度条的委托
        //
        public delegate void RefreshProcessHandler(int curStep,int fileCount);
        /// <summary>
        /// Signature used to re-post DownloadFile to the UI thread through BeginInvoke.
        /// </summary>
        public delegate void DownloadFileEventHandler();
        /// <summary>
        /// Called directly rather than through Invoke, because by the time DownloadFile uses it, it
        /// is already running on the UI thread.
        /// </summary>
        private RefreshProcessHandler Invoke_RefreshProcess;

        /// <summary>
        /// 构造函数
        /// </summary>
        public FileDownloadCtrl()
        {
            this.InitializeComponent();
            Invoke_RefreshProcess = new RefreshProcessHandler(RefreshProcessFun);
        }

        /// <summary>
        /// 初始化下载文件参数
        /// </summary>
        /// <param name="guid">文件的guid</param>
        /// <param name="fileName">要生成的下载文件名</param>
        /// <param name="fileFilter">文件的类型</param>
        /// <returns></returns>
        public bool Init(string guid, string fileName, string fileFilter)
        {
            // Defaults to three retries per step.
            return Init(guid, fileName, fileFilter, 3);
        }

        public bool Init(string guid, string fileName, string fileFilter,int reTryCount)
        {
            // An empty filter returns false before any state is stored or any action is run.
            if (string.IsNullOrEmpty(fileFilter))
            {
                CommonMsgDlg.MsgDlg("请确定文件下载类型。");
                return false;
            }
            ReTryCount = reTryCount;
            FileName = fileName;
            FileFilter = fileFilter;
            this.Guid = guid;
            // OnLoad starts the download that reads FileSize and TotalStep, so Init has to be
            // called before the form loads.
            this.Action("ModelNFileDownloadCtrl.InitParm");
            // A non-empty AlertMsg skips resetting the bar and label, but the method still returns
            // true.
            if (string.IsNullOrEmpty(AlertMsg))
            {
                this.progressBar.Step = TotalStep;
                progressBar.Value = CurStep = 0;
                // Integer division is used here, so a FileSize of 1500 shows as 1KB.
                this.lblText.Text = string.Format("文件大小为{0}KB，当前已下载{1}KB，已下载{2}%", this.FileSize / Const_1KB, 0, 0);
            }
            return true;
        }

        /// <summary>
        /// 刷新进度条
        /// </summary>
        /// <param name="curStep"></param>
        /// <param name="fileCount"></param>
        private void RefreshProcessFun(int curStep, int fileCount)
        {
            // Uses the CurStep property, not the curStep argument, against the bar's default 0–100
            // range. For example, CurStep 2 of TotalStep 3 gives 66.67, which Convert.ToInt32
            // rounds to 67.
            this.progressBar.Value = Convert.ToInt32((CurStep * 1.0 / TotalStep) * 100);
            // The largest threshold FileSize reaches picks the unit. For example, FileSize 1572864
            // with fileCount 524288 shows 1.5MB total and .5MB downloaded, since "#.##" drops
            // leading zeros and renders zero as empty.
            if (FileSize >= Const_1GB)
            {
                this.lblText.Text = string.Format("文件大小为{0}GB，当前已下载{1}GB，已下载{2}%", ((FileSize * 1.0F) / Const_1GB).ToString("#.##"),
                    ((fileCount * 1.0F) / Const_1GB).ToString("#.##"), this.progressBar.Value);
            }
            else if (FileSize >= Const_1MB)
            {
                this.lblText.Text = string.Format("文件大小为{0}MB，当前已下载{1}MB，已下载{2}%", ((FileSize * 1.0F) / Const_1MB).ToString("#.##"),
                    ((fileCount * 1.0F) / Const_1MB).ToString("#.##"), this.progressBar.Value);
            }
            else if (FileSize >= Const_1KB)
            {
                this.lblText.Text = string.Format("文件大小为{0}KB，当前已下载{1}KB，已下载{2}%", ((FileSize * 1.0F) / Const_1KB).ToString("#.##"),
                    ((fileCount * 1.0F) / Const_1KB).ToString("#.##"), this.progressBar.Value);
            }
            else if (FileSize < Const_1KB)
            {
                // Below 1KB, raw byte counts are shown without formatting.
                this.lblText.Text = string.Format("文件大小为{0}B，当前已下载{1}B，已下载{2}%", FileSize, fileCount, this.progressBar.Value);
            }
            // Pumps pending messages so the label and bar repaint while the download loop keeps
            // the UI thread busy.
            Application.DoEvents();
        }

        /// <summary>
        /// 分步下载文件
        /// </summary>
        public void DownloadFile()
        {
            // When called from the worker thread started in OnLoad, this only posts the method to
            // the UI thread and returns, so the whole download and the save dialog run on the UI
            // thread.
            if (InvokeRequired)
            {
                DownloadFileEventHandler delg = new DownloadFileEventHandler(DownloadFile);
                this.BeginInvoke(delg);
                return;
            }
            try
            {

                // Each call starts a fresh buffer, and pieces are appended in step order.
                FileData = new List<byte>();
                //
                //分步下载到本地
                //
                for (int i = 0; i < TotalStep; i++)
                {
                    CurStep = i+1;
                    // Data and AlertMsg are cleared before each action so that a piece or message
                    // left over from the previous step cannot be accepted.
                    Data = new byte[0];
                    AlertMsg = string.Empty;
                    bool loaded = false;
                    //
                    //加载数据
                    //
                    this.Action("ModelNFileDownloadCtrl.Download");
                    // Non-final steps must return exactly PerTransferSize bytes, and the last step
                    // must return the remainder. If PerTransferSize were 1000 and FileSize 2500
                    // with TotalStep 3, step 3 would need 2500 - 2*1000 = 500 bytes. A piece of
                    // the right length is still rejected if AlertMsg is set.
                    if ((Data.Length == FileDownloadConst.PerTransferSize && CurStep < TotalStep) ||
                        (Data.Length == (int)FileSize - (CurStep -1 )* FileDownloadConst.PerTransferSize && CurStep == TotalStep))//保证返回数据长度正确
                    {
                        if (string.IsNullOrEmpty(AlertMsg))
                        {
                            FileData.AddRange(Data);
                            loaded = true;
                        }
                    }
                    if (!loaded)
                    {
                        int j;
                        // Counts down from ReTryCount. Success resets j to ReTryCount before
                        // breaking, while using up every retry leaves j at 0, so the check below
                        // can tell the two outcomes apart.
                        for (j = ReTryCount; j > 0; j--)
                        {
                            Data = new byte[0];
                            AlertMsg = string.Empty;
                            //
                            //加载数据
                            //
                            this.Action("ModelNFileDownloadCtrl.Download");
                            // Like the first attempt, a retry accepts a piece only if its length
                            // is right and AlertMsg is empty.
                            if (string.IsNullOrEmpty(AlertMsg) && ((Data.Length == FileDownloadConst.PerTransferSize && CurStep < TotalStep) ||
                                (Data.Length == (int)FileSize - (CurStep - 1) * FileDownloadConst.PerTransferSize && CurStep == TotalStep)))//保证返回数据长度正确
                            {
                                FileData.AddRange(Data);
                                j = ReTryCount;
                                break;
                            }
                        }
                        // On failure the method returns before refreshing progress, and the
                        // finally block still runs.
                        if (!Equals(j, ReTryCount))
                        {
                            CommonMsgDlg.MsgDlg("下载文件失败，请确认网络连接情况。");
                            this.Close();
                            return;
                        }
                    }

                    // Re-created if it is null so the refresh call below always has a delegate to
                    // invoke.
                    if (Invoke_RefreshProcess == null)
                    {
                        Invoke_RefreshProcess = new RefreshProcessHandler(RefreshProcessFun);
                    }
                    Invoke_RefreshProcess(CurStep, FileData.Count);
                }
                // Final check on the total byte count; a mismatch shows a message and leaves
                // without saving, and the finally block closes the form.
                if (FileData.Count != FileSize)
                {
                    CommonMsgDlg.MsgDlg("下载文件过程出现错误，请重新尝试下载。");
                    return;
                }
                #region 保存文件到本地
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = FileFilter;
                // When no file name is given, the default comes from
                // OrderGenerator.NewStringOrder().
                saveFileDialog.FileName = string.IsNullOrEmpty(FileName) ? OrderGenerator.NewStringOrder() : FileName;
                if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // FileMode.Create replaces any existing file with the chosen name.
                    using (FileStream fs = new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                    {
                        fs.Write(FileData.ToArray(), 0, FileData.Count);
                        fs.Flush();
                    }
                }
                #endregion
            }
            finally
            {
                // Runs on every exit from the try block, including when the save dialog is
                // cancelled.
                this.Close();
            }
        }

        /// <summary>
        /// The thread only hands DownloadFile back to the UI thread, so it finishes almost at once.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            //启动一个线程下载文件方法
            Thread thread = new Thread(new ThreadStart(DownloadFile));
            thread.Start();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the container that holds providerFileDownloadCtrl.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.providerFileDownloadCtrl = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);

            #region Data Binding

            //
            // Property binding of providerFileDownloadCtrl
            //
            PropertyBinding provider0 = new PropertyBinding();
            provider0.Control = this;
            provider0.Member = "Guid";
            provider0.Name = "Guid";
            PropertyBinding provider1 = new PropertyBinding();
            provider1.Control = this;
            provider1.Member = "FileSize";
            provider1.Name = "FileSize";
            PropertyBinding provider2 = new PropertyBinding();
            provider2.Control = this;
            provider2.Member = "Data";
            provider2.Name = "Data";
            PropertyBinding provider3 = new PropertyBinding();

            provider3.Control = this;
            provider3.Member = "TotalStep";
            provider3.Name = "TotalStep";
            PropertyBinding provider4 = new PropertyBinding();
            provider4.Control = this;
            provider4.Member = "CurStep";
            provider4.Name = "CurStep";
            PropertyBinding provider5 = new PropertyBinding();
            provider5.Control = this;
            provider5.Member = "AlertMsg";
            provider5.Name = "AlertMsg";
            PropertyBinding provider6 = new PropertyBinding();
            provider6.Control = this;
            provider6.Member = "UseCache";
            provider6.Name = "UseCache";

            this.providerFileDownloadCtrl.Bindings.Add(provider0);
            this.providerFileDownloadCtrl.Bindings.Add(provider1);
            this.providerFileDownloadCtrl.Bindings.Add(provider2);
            this.providerFileDownloadCtrl.Bindings.Add(provider3);
            this.providerFileDownloadCtrl.Bindings.Add(provider4);
            this.providerFileDownloadCtrl.Bindings.Add(provider5);
            this.providerFileDownloadCtrl.Bindings.Add(provider6);

            this.providerFileDownloadCtrl.CanSetNull = false;


            #endregion
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.lblText = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(47, 48);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(447, 23);
            this.progressBar.TabIndex = 0;
            // 
            // lblText
            // 
            this.lblText.AutoSize = true;
            this.lblText.Location = new System.Drawing.Point(47, 27);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(0, 12);
            this.lblText.TabIndex = 1;
            // 
            // FileDownloadCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(540, 119);
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.progressBar);
            this.MaximizeBox = false;
            #region Model Source Bingding
            //
            // Bindings of ModelNFileDownloadCtrl
            //
            ModelDefine define1 = new ModelDefine();
            define1.IsPostBack = false;
            define1.ModelType = "ModelTFileDownloadCtrl";
            define1.Name = "ModelNFileDownloadCtrl";
            define1.Provider = this.providerFileDownloadCtrl;
            define1.ProviderType = "Client.GuideCommon.FileDownloadCtrl.Provider";
            define1.References = null;
            define1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Vanish;

            this.Models.Add(define1);
            #endregion
            this.Name = "FileDownloadCtrl";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "正在下载文件";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
