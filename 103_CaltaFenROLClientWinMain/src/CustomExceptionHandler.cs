/*
 * Installs application-wide handlers for exceptions that no code caught: the constructor
 * subscribes to the AppDomain UnhandledException event and the WinForms ThreadException event. An
 * unhandled domain exception shows an Abort/Retry/Ignore box, and Abort exits the application.
 * UI-thread exceptions are sorted by type and message. A remoting or socket failure starts a
 * silent re-login through the web service, then the shared Engine reconnects and a hidden
 * LoginControl logs in again; other errors are logged and shown. Engine must be assigned before
 * any reconnect path runs, since both OnThreadException and ReConnectionServer dereference it.
 */
using System;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Threading;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using CaltaFen.ROL.Client.WinMain.Common;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.Client.Cache;
using CaltaFen.ROL.Client.Cache.UI;
namespace CaltaFen.ROL.Client.WinMain
{
    /// <summary>
    /// 错误机制类：当没有任何控制执行异常机制（try catch）时，可以在 UncaughtException 事件中进行相应处理（如向用户报告友好的错误信息）。   
    /// 使用方法如下：在 static void Main() 开始时注册
    /// </summary>
    [Serializable]
    public class CustomExceptionHandler
    {
        private AppDomain _domain;

        /// <summary>
        /// Set by the owner after construction; the reconnect paths call ReConnect and
        /// ReNewUIEngine on it and throw a NullReferenceException if it is still null.
        /// </summary>
        public UIEngine Engine = null;
        /// <summary>
        /// Both handlers are subscribed immediately, so construct this once at startup before the
        /// message loop; a second instance registers the handlers a second time.
        /// </summary>
        public CustomExceptionHandler(AppDomain domain, bool isConsole)
        {
            domain.UnhandledException += OnUnhandledException;
            System.Windows.Forms.Application.ThreadException += OnThreadException;
            _domain = domain;
        }

        public void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Convert.ToString renders the exception object's ToString text as the dialog body;
            // only Abort ends the application, while Retry and Ignore just dismiss the box.
            if (System.Windows.Forms.DialogResult.Abort == System.Windows.Forms.MessageBox.Show(Convert.ToString(e.ExceptionObject), "应用程序错误！", MessageBoxButtons.AbortRetryIgnore, System.Windows.Forms.MessageBoxIcon.Hand))
            {
                System.Windows.Forms.Application.Exit();
            }
        }
        public void OnThreadException(object sender, ThreadExceptionEventArgs e)
        {
            System.Windows.Forms.DialogResult result = System.Windows.Forms.DialogResult.Cancel;

            try
            {
                // An exception carrying exactly this message is swallowed with no log entry and no
                // dialog.
                if (e.Exception.Message == "Oops,something wrong!")
                {
                    return;
                }
                // Thread aborts are logged and get no dialog.
                if (e.Exception.GetType() == typeof(ThreadAbortException))
                {
                    ErrorLog.SaveErrLog(e.Exception.Message);
                    return;
                }
                // GetType equality matches these two types exactly, not subclasses. A lost
                // connection runs the same re-login sequence as ReConnectionServer, but reports
                // failures with dialogs instead of a return value.
                if (e.Exception.GetType() == typeof(RemotingException) ||
                    e.Exception.GetType() == typeof(System.Net.Sockets.SocketException))
                {
                    // The progress animation stays up for the whole reconnect; the finally block
                    // below ends it on every exit path, including the early returns.
                    CaltaFen.CommonControl.ShowGIFProc.Start("", "与服务器端连接已断开，正在连接，请稍候");
                    LoginControl loginCtl = null;
                    try
                    {
                        string userName;
                        string passWord;
                        string serverUrl;
                        // Reuses the user name, password and server URL recorded at login.
                        LoginInfoMgr.GetCurInfo(out userName, out passWord, out serverUrl);
                        LoginWSImpl login = new LoginWSImpl(serverUrl);
                        string strOtherInfo = string.Empty;
                        ErrorLog.SaveErrLog(e.Exception.Message);
                        // The web-service login is checked first; if it fails, the engine is not
                        // touched and the user is told to log in again.
                        if (!login.LoginByWebService(userName, passWord, out strOtherInfo))
                        {
                            System.Windows.Forms.MessageBox.Show("无法连接服务器，请重新登录！", "警告",
                               MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            return;
                        }
                        // The engine is reconnected and rebuilt only after the web-service login
                        // has succeeded.
                        this.Engine.ReConnect();
                        Engine.ReNewUIEngine();

                        loginCtl = new LoginControl(userName, passWord, serverUrl);

                        loginCtl.Visible = false;
                        try
                        {
                            // Exceptions from LoginServer are discarded; the outcome is read from
                            // IsLogined below instead.
                            loginCtl.LoginServer();
                        }
                        catch (Exception)
                        {
                        }
                        if (!loginCtl.IsLogined)
                        {
                            System.Windows.Forms.MessageBox.Show("无法连接服务器，请重新登录！", "警告",
                               MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            return;
                        }
                    }
                    finally
                    {
                        CaltaFen.CommonControl.ShowGIFProc.End();
                    }
                    // Even after a successful reconnect the failed operation is not repeated, so
                    // the user is asked to retry it.
                    System.Windows.Forms.MessageBox.Show("连接服务器出现问题，所做操作没有起作用，请重试！", "警告",
                       MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }
                string progerr = "程序运行出错，请联系管理员:\n\n";
                progerr += e.Exception.Message;

                string errMsg = e.Exception.Message;

                //保存错误日志
                ErrorLog.SaveErrLog(e.Exception.Message);

                // A connection-refused text is replaced with a shorter message for the dialog,
                // while the log entry above keeps the original.
                if (errMsg.IndexOf("由于目标机器积极拒绝，无法连接！") >= 0)
                {
                    errMsg = "无法连接到远程服务器！";
                }
                // The update-restart text thrown by LoadDllFile is not shown here; a new Exception
                // with that text is thrown and leaves through the catch below.
                if (errMsg.IndexOf("程序已经更新，稍后将自动重启！") >= 0)
                {
                    throw new Exception("程序已经更新，稍后将自动重启！");
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(errMsg, "警告",
                        MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
            }
            catch (Exception ex)
            {
                // Any failure during handling, including the restart exception, is logged and then
                // rethrown out of the ThreadException event.
                ErrorLog.SaveErrLog(ex.Message);
                throw;
            }
            if (result == DialogResult.Abort)
            {
                System.Windows.Forms.Application.Exit();
            }
        }

        /// <summary>
        /// 当为断线的时后，重新登录连接
        /// </summary>
        public bool ReConnectionServer() {
            // Returns false when the web-service login fails, when LoginServer returns false, or
            // when IsLogined stays false. It returns true only after the engine has reconnected
            // and the hidden control has logged in. The finally block ends the progress animation
            // on every path.
            CaltaFen.CommonControl.ShowGIFProc.Start("", "与服务器端连接已断开，正在连接，请稍候");
            LoginControl loginCtl = null;
            try
            {
            string userName;
            string passWord;
            string serverUrl;
            LoginInfoMgr.GetCurInfo(out userName, out passWord, out serverUrl);
            LoginWSImpl login = new LoginWSImpl(serverUrl);
            string strOtherInfo = string.Empty;
            if (!login.LoginByWebService(userName, passWord, out strOtherInfo))
            {                
                return false;
            }
            this.Engine.ReConnect();
            Engine.ReNewUIEngine();

            loginCtl = new LoginControl(userName, passWord, serverUrl);
            loginCtl.Visible = false;

            try
            {
                // A false return exits early; an exception is swallowed and the code falls through
                // to the IsLogined check.
                if (!loginCtl.LoginServer())
                    return false;
            }
            catch (Exception)
            {
            }
            if (!loginCtl.IsLogined)
            {
                return false;
            }
            }
            finally
            {
                CaltaFen.CommonControl.ShowGIFProc.End();
            }
            return true;
        }
    }
}
