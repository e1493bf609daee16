/*
 * Shows a ProgressToolBar dialog for a job guid, either modally on the caller's thread or on a new
 * thread. The dialog, thread, guid and mode live in static fields, so each call replaces the
 * previous call's state.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using CaltaFen.ROL.UI.Window.Core;

namespace CaltaFen.ROL.Client.GuideCommon
{
    /// <summary>
    /// 进度条通用控件支持类
    /// </summary>
    public static class ProgressDlg
    {
        private static Thread m_ThreadStart;
        private static ProgressToolBar m_Progress;
        private static string JobGuid;
        private static bool Sync;

        /// <summary>
        /// 启动进度过程
        /// </summary>
        /// <param name="jobGuid">jobGuid</param>
        /// <param name="sync">是否同步</param>
        /// <param name="formTitle">窗体标题</param>
        /// <param name="dlgText">文本</param>
        /// <returns>成功或者失败</returns>
        public static bool RunProgress(string jobGuid, bool sync, string formTitle, string dlgText)
        {
            return RunProgress(jobGuid, sync, formTitle, dlgText, null);
        }

        /// <summary>
        /// 启动进度过程
        /// </summary>
        /// <param name="jobGuid">jobGuid</param>
        /// <param name="sync">是否同步</param>
        /// <param name="formTitle">窗体标题</param>
        /// <param name="dlgText">文本</param>
        /// <param name="window">父窗体</param>
        /// <returns></returns>
        public static bool RunProgress(string jobGuid, bool sync, string formTitle, string dlgText, IWindow window)
        {
            JobGuid = jobGuid;
            Sync = sync;
            m_Progress = new ProgressToolBar();
            if (window != null)
            {
                m_Progress.SetParentWindow(window);
            }
            if (String.IsNullOrEmpty(formTitle))
            {
                formTitle = "进度条提示";
            }
            m_Progress.FormTitle = formTitle;
            m_Progress.DlgText = dlgText;
            // With sync, ShowDialog blocks the caller until the dialog closes; otherwise the
            // dialog runs on a new thread and this method returns at once, so the result is true
            // in both cases.
            if (Sync)
            {
                m_Progress.JobGuid = JobGuid;
                m_Progress.StartPosition = FormStartPosition.CenterScreen;
                m_Progress.ShowDialog();
            }
            else
            {
                // The caller waits 100 ms between creating and starting the thread; the new thread
                // reads m_Progress and JobGuid from the static fields set above.
                m_ThreadStart = new Thread(new ThreadStart(ShowProgress));
                Thread.Sleep(100);
                m_ThreadStart.Start();
            }
            return true;
        }

        private static void ShowProgress()
        {
            try
            {
                m_Progress.JobGuid = JobGuid;
                m_Progress.StartPosition = FormStartPosition.CenterScreen;
                m_Progress.ShowDialog();//异步时使用该方法
                m_Progress = null;
                // m_ThreadStart is the thread running this method, so it is alive here and Abort
                // raises ThreadAbortException at once; the null assignment below is skipped, and
                // the catch cancels the abort with ResetAbort so the thread ends normally.
                if (m_ThreadStart != null && m_ThreadStart.IsAlive)
                {
                    m_ThreadStart.Abort();
                    m_ThreadStart = null;
                }
            }
            catch (ThreadAbortException)
            {
                Thread.Sleep(200);
                Thread.ResetAbort();
            }
        }
    }
}
