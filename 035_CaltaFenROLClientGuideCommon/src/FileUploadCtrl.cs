/*
 * Uploads a local file in blocks through this form's model action and shows the progress in a
 * small dialog. On Load, the path passed in FileName is opened, TotalStep and Guid are set, and a
 * thread is started that only posts UploadFile back to the UI thread. UploadFile reads each block
 * into Data, runs the Upload action, and reads the outcome from AlertMsg, retrying a failed block
 * up to retryCount times. RefreshProcessFun redraws the bar and text, message boxes close
 * themselves after a timeout, and closing the form releases the stream.
 */
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.FmlRun.CS.GuideCommon;
using CaltaFen.ROL.UI.Window;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;

namespace CaltaFen.ROL.Client.GuideCommon
{
    public partial class FileUploadCtrl : UIForm
    {
        /// <summary>
        /// Byte thresholds RefreshProcessFun uses to pick the display unit; 1GB is 1073741824,
        /// which still fits in an int.
        /// </summary>
        private const int Const_1KB = 1024;
        private const int Const_1MB = 1024 * 1024;
        private const int Const_1GB = 1024 * 1024 * 1024;

        /// <summary>
        /// Opened in Load, read in order by UploadFile, and closed in FormClosed.
        /// </summary>
        private FileStream fileStream;
        /// <summary>
        /// Extra Upload attempts allowed for a block whose first attempt reports failure; 0 means a
        /// failure is final.
        /// </summary>
        public int retryCount;
        /// <summary>
        /// Text that replaces FileName once Load has taken the path out of it.
        /// </summary>
        public string Title;

        #region 属性
        /// <summary>
        /// On entry this holds the local file path; Load then overwrites it with Title, so later
        /// readers see the title.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Block count; this and the other bound properties are exposed to the model through the
        /// providerSource bindings.
        /// </summary>
        public int TotalStep { get; set; }

        /// <summary>
        /// One-based index of the block being sent.
        /// </summary>
        public int CurStep { get; set; }

        public long FileSize { get; set; }

        public string Guid { get; set; }

        public bool UseCache { get; set; }

        /// <summary>
        /// Buffer for the current block, allocated each step at the block's exact size.
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// Outcome of the last Upload action, compared against the failed, succeeded and completed
        /// strings.
        /// </summary>
        public string AlertMsg { get; set; }
        #endregion
        public FileUploadCtrl()
        {
            InitializeComponent();
            // Re-created in UploadFile if it is ever null.
            this.Invoke_RefreshProcess = new RefreshProcessHandler(this.RefreshProcessFun);
        }

        private void FileUploadCtrl_Load(object sender, EventArgs e)
        {
            try
            {
                // The path must be read before FileName is replaced by Title.
                string path = this.FileName;
                this.FileName = this.Title;
                //打开要传送的文件，并获取文件大小
                fileStream = System.IO.File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                this.TotalStep = 1;
                this.FileSize = fileStream.Length;
                // A file that fits in one block takes 1 step, an empty one included; otherwise
                // floor(size/block)+1, e.g. 2.5 blocks gives 2+1 = 3 steps.
                if (this.FileSize > FileUploadConst.PerTransferSize)
                {

                    this.TotalStep = Convert.ToInt32(this.FileSize / FileUploadConst.PerTransferSize) + 1;
                }

                // A caller-supplied Guid is kept; otherwise a new one gives this upload an
                // identifier.
                if (string.IsNullOrEmpty(this.Guid))
                {
                    this.Guid = System.Guid.NewGuid().ToString();
                }

                // The thread does no transfer itself: UploadFile sees InvokeRequired and posts
                // itself to the UI thread, so Load returns before the loop starts.
                Thread mythread = new Thread(UploadFile);
                mythread.Start();

            }
            catch (Exception msg)
            {
                // A failure to open the file is shown for about one second and the dialog closes.
                ShowMessageBoxTimeout("上传文件失败：" + msg.Message, "提示", MessageBoxButtons.OK,
                                           MessageBoxIcon.Warning, 1000);
                this.Close();
                return;
            }
        }

        public delegate void RefreshProcessHandler(int curStep, int fileCount);
        private RefreshProcessHandler Invoke_RefreshProcess;
        /// <summary>
        /// The bar is CurStep/TotalStep as a percentage, e.g. step 3 of 4 gives 75; the unit
        /// follows FileSize and fileCount is bytes sent so far, e.g. 1536 bytes shows as 1.5KB.
        /// </summary>
        private void RefreshProcessFun(int curStep, int fileCount)
        {
            progressBar1.Value = Convert.ToInt32((((double)this.CurStep) / ((double)this.TotalStep)) * 100);
            if (FileSize >= Const_1GB)
            {
                this.lblText.Text = string.Format("文件大小为{0}GB，当前已上传{1}GB，已上传{2}%", ((float)FileSize / (float)Const_1GB).ToString("#.##"), ((float)fileCount / (float)Const_1GB).ToString("#.##"), progressBar1.Value);
            }
            else if (FileSize >= Const_1MB)
            {
                this.lblText.Text = string.Format("文件大小为{0}MB，当前已上传{1}MB，已上传{2}%", ((float)FileSize / (float)Const_1MB).ToString("#.##"), ((float)fileCount / (float)Const_1MB).ToString("#.##"), progressBar1.Value);
            }
            else if (FileSize >= Const_1KB)
            {
                this.lblText.Text = string.Format("文件大小为{0}KB，当前已上传{1}KB，已上传{2}%", ((float)FileSize / (float)Const_1KB).ToString("#.##"), ((float)fileCount / (float)Const_1KB).ToString("#.##"), progressBar1.Value);
            }
            else if (FileSize < Const_1KB)
            {
                this.lblText.Text = string.Format("文件大小为{0}B，当前已上传{1}B，已上传{2}%", FileSize, fileCount, progressBar1.Value);
            }
            // The upload loop runs on the UI thread, so DoEvents is what lets the form repaint
            // between blocks.
            Application.DoEvents();
        }

        public delegate void UploadFileEventHandler();
        private void UploadFile()
        {
            // Reached from the worker thread, this re-posts the call; only the else branch does
            // the upload.
            if (this.InvokeRequired)
            {
                UploadFileEventHandler App = new UploadFileEventHandler(UploadFile);
                this.BeginInvoke(App);
            }
            else
            {
                try
                {
                    // Blocks are read in order from offset 0.
                    fileStream.Position = 0;
                    for (int i = 0; i < this.TotalStep; i++)
                    {
                        this.CurStep = i + 1;
                        // Remaining bytes capped at PerTransferSize, with the offset multiplied in
                        // long; for a 2.5-block file, step 3 gets the last half block.
                        int FileBlockSize = (int)Math.Min(this.FileSize - ((long)(this.CurStep - 1) * FileUploadConst.PerTransferSize), FileUploadConst.PerTransferSize);
                        this.Data = (FileBlockSize < FileUploadConst.PerTransferSize) ? new byte[FileBlockSize] : new byte[FileUploadConst.PerTransferSize];

                        //读取文件并传送
                        fileStream.Read(this.Data, 0, this.Data.Length);


                        // The action works on the bound properties, including Data, and reports
                        // through AlertMsg.
                        this.Action("ModelNFileUploadCtrl.Upload");
                        if (AlertMsg != "上传失败")
                        {
                            if (this.Invoke_RefreshProcess == null)
                                this.Invoke_RefreshProcess = new RefreshProcessHandler(this.RefreshProcessFun);
                            // Bytes sent so far are this block plus all full blocks before it.
                            this.Invoke_RefreshProcess(this.CurStep, this.Data.Count() + ((this.CurStep - 1) * FileUploadConst.PerTransferSize));
                            // "上传完成" (upload complete) ends the loop with DialogResult OK.
                            if (AlertMsg == "上传完成")
                            {
                                ShowMessageBoxTimeout("上传完成！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information, 1000);
                                this.DialogResult = DialogResult.OK;
                                break;
                            }
                        }
                        else
                        {
                            // On "上传失败" (upload failed), Data is unchanged, so the same block is
                            // resent until a success or completion.
                            for (int k = 1; k <= retryCount; k++)
                            {
                                this.Action("ModelNFileUploadCtrl.Upload");
                                if (AlertMsg == "上传成功" || AlertMsg == "上传完成")
                                {
                                    if (this.Invoke_RefreshProcess == null)
                                        this.Invoke_RefreshProcess = new RefreshProcessHandler(this.RefreshProcessFun);
                                    this.Invoke_RefreshProcess(this.CurStep, this.Data.Count() * this.CurStep);
                                    break;
                                }
                            }
                            if (AlertMsg == "上传完成")
                            {
                                ShowMessageBoxTimeout("上传完成！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information, 1000);
                                this.DialogResult = DialogResult.OK;
                                break;
                            }
                        }

                        // Still failed after the retries: report it, set Cancel and stop.
                        if (AlertMsg == "上传失败")
                        {
                            ShowMessageBoxTimeout(AlertMsg, "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning, 1000);
                            this.DialogResult = DialogResult.Cancel;
                            break;
                        }
                    }
                }
                finally
                {

                    // Runs on every exit from the loop, including exceptions, so FormClosed always
                    // gets to release the stream.
                    this.Close();
                }
            }
        }

        #region 自动关闭MessageBox


        /// <summary>
        /// The closer is queued before Show because Show blocks until the box is dismissed; after
        /// timeout ms it ends the dialog found by caption.
        /// </summary>
        public void ShowMessageBoxTimeout(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icons, int timeout)
        {
            ThreadPool.QueueUserWorkItem(CloseMessageBox, new CloseState(caption, timeout));
            MessageBox.Show(text, caption, buttons, icons);
        }

        private void CloseMessageBox(object state)
        {
            CloseState closestate = state as CloseState;
            if (closestate != null)
            {
                Thread.Sleep(closestate.Timeout);
                // The window is looked up by title alone, so the caption must match the shown box.
                IntPtr hWnd = FindWindow(null, closestate.Caption);
                if (hWnd != IntPtr.Zero)
                {
                    IntPtr result;
                    EndDialog(hWnd, out result);
                }
            }
        }

        /// <summary>
        /// Read-only caption and timeout handed to the pool thread as its state object.
        /// </summary>
        private class CloseState
        {
            private int _Timeout;

            public int Timeout
            {
                get { return _Timeout; }
            }

            private string _Caption;

            public string Caption
            {
                get { return _Caption; }
            }


            public CloseState(string caption, int timeout)
            {
                _Timeout = timeout;
                _Caption = caption;
            }
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        private static extern bool EndDialog(IntPtr hDlg, out IntPtr nResult);
        #endregion

        /// <summary>
        /// The null check covers a Load that failed before the file was opened.
        /// </summary>
        private void FileUploadCtrl_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (fileStream != null)
            {
                fileStream.Close();
            }
        }
    }
}
