/*
 * Startup window that shows a status line above a marquee bar while client files are refreshed and
 * login runs. The caller shows it with BeginActive and reports steps with AddProgress.
 * LoadFileFromServer hands AddProgress and SetVisible to a LoadDllFile loader, so the loader can
 * report text and hide or show this window. The caller finishes with EndProgress to hide it, or
 * DisposProgress to close it.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CaltaFen.ROL.Client.WinMain.Common;

namespace CaltaFen.ROL.Client.WinMain
{
    /// <summary>
    /// 启动时更新客户端文件、登录的进度窗体。
    /// </summary>
    public class UpProgressForm : Form
    {
        private Label lblProgress;
        private ProgressBar progressBar;

        public UpProgressForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 显示进度窗体
        /// </summary>
        public void BeginActive()
        {
            Show();
            // Pumps pending messages so the window paints before the caller carries on with
            // blocking work on the same thread.
            Application.DoEvents();
        }

        /// <summary>
        /// 显示当前进度
        /// </summary>
        public void AddProgress(string text)
        {
            // Calls from another thread are re-run on the UI thread. Invoke waits until the label
            // has been updated.
            if (lblProgress.InvokeRequired)
            {
                lblProgress.Invoke(new SetTextCallback(AddProgress), text);
                return;
            }
            lblProgress.Text = text;
            // Lets the new text repaint immediately even though the UI thread is busy.
            Application.DoEvents();
        }

        /// <summary>
        /// 从服务端更新 DllDirectory 中的文件；有文件更新时抛出“程序已经更新”的异常
        /// </summary>
        public void LoadFileFromServer()
        {
            // Files are loaded into the DllDirectory folder under the application's startup path.
            LoadDllFile loader = new LoadDllFile(Path.Combine(Application.StartupPath, MainFormConst.DllDirectory));
            loader.AddProgress = AddProgress;
            loader.SetAttrdelegate = SetVisible;
            loader.LoadFileFromServer();
        }

        /// <summary>
        /// 结束进度
        /// </summary>
        public void EndProgress(string text)
        {
            AddProgress(text);
            // Hides without disposing, so the same window can be shown again.
            Hide();
        }

        /// <summary>
        /// 关闭并释放进度窗体
        /// </summary>
        public void DisposProgress()
        {
            // After Close and Dispose, the window must not be used again.
            Close();
            Dispose();
        }

        private void SetVisible(bool isVisible)
        {
            if (InvokeRequired)
            {
                // Re-runs on the UI thread so the loader may toggle visibility from any thread.
                Invoke(new SetProgDlgAttr(SetVisible), isVisible);
                return;
            }
            Visible = isVisible;
        }

        private void InitializeComponent()
        {
            this.lblProgress = new Label();
            this.progressBar = new ProgressBar();
            this.SuspendLayout();
            this.lblProgress.Location = new System.Drawing.Point(12, 12);
            this.lblProgress.Size = new System.Drawing.Size(336, 20);
            this.lblProgress.Name = "lblProgress";
            this.progressBar.Location = new System.Drawing.Point(12, 40);
            this.progressBar.Size = new System.Drawing.Size(336, 18);
            this.progressBar.Style = ProgressBarStyle.Marquee;
            this.progressBar.Name = "progressBar";
            this.ClientSize = new System.Drawing.Size(360, 72);
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "正在启动";
            this.Name = "UpProgressForm";
            this.ResumeLayout(false);
        }
    }
}
