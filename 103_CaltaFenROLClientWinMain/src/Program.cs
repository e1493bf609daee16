/*
 * Runs the client: it logs in, then runs an EngineAppDomain in a loop until the user quits or an
 * update is found. After each run it reads an Exception stored under "Error" in the current
 * AppDomain's data, and also looks at any exception thrown. From these it decides whether to show
 * the message and run again, start the update program and leave, or return when NeedLogin is
 * false. isRelogin makes later passes skip LoginUtil.Login. The finally block unloads the domain
 * before every next pass or exit.
 */
using System;
using System.Windows.Forms;
using CaltaFen.ROL.Client.WinMain.UI;
using CaltaFen.ROL.Client.WinMain.Login;
using CaltaFen.CommonControl;
using System.IO;
using CaltaFen.ROL.Client.WinMain;

namespace CaltaFen.ROL.Client.WinMain
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // UI-thread exceptions are routed to Application.ThreadException instead of ending the
            // process through the unhandled path.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // If the first Login returns false, Environment.Exit(0) ends the process before any
            // domain is built.
            bool isRelogin = false;
            while (true)
            {
                if (!isRelogin)
                {
                    if (LoginUtil.Login() == false)
                    {
                        Environment.Exit(0);
                    }
                }

                EngineAppDomain appDomain = null;
                try
                {
                    appDomain = new EngineAppDomain(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "App.config"));
                    appDomain.Run();

                    // The outcome comes from the domain data slot, not from a throw. Only a
                    // non-null Exception with a non-empty message is acted on.
                    object obj = AppDomain.CurrentDomain.GetData("Error");
                    if (obj != null && obj is Exception)
                    {
                        string msg = (obj as Exception).Message;
                        if (!string.IsNullOrEmpty(msg))
                        {
                            // The update-restart text shows a dialog, starts the updater and
                            // returns from Main. The finally block still unloads the domain, but
                            // Application.Exit is skipped.
                            if (msg.IndexOf("程序已经更新，稍后将自动重启！") >= 0)
                            {
                                CommonMsgDlg.MsgDlg(msg);

                                UpdateFiles(out msg);
                                return;
                            }
                            else if (msg.IndexOf("曾经运行该线程的应用程序域已卸载") < 0 && !string.IsNullOrEmpty(msg))
                            {
                                CommonMsgDlg.MsgDlg(msg);

                                continue;
                            }
                            else
                            {
                                // The domain-unloaded text only warns, then falls through to the
                                // NeedLogin check.
                                CommonMsgDlg.WarnDlg("程序发生异常：" + msg);
                            }


                        }

                    }

                    //如果程序已经准备退出，则无需重新登录，否则重新执行登录过程
                    if (appDomain.NeedLogin == false)
                    {
                        return;
                    }

                    // Because of this flag, the next pass builds a new domain without calling
                    // LoginUtil.Login.
                    isRelogin = true;
                }
                catch (Exception ex)
                {

                    // When the domain asks for login, the thrown exception is ignored and the loop
                    // runs again without a dialog.
                    if (appDomain != null && appDomain.NeedLogin == true)
                    {
                        isRelogin = true;
                        continue;
                    }


                    string msg = ex.Message;
                    if (!string.IsNullOrEmpty(msg))
                    {
                        // The update text is looked for both in the thrown message and in the
                        // stored "Error" exception, so either source starts the updater.
                        object obj = AppDomain.CurrentDomain.GetData("Error");
                        if (msg.IndexOf("程序已经更新，稍后将自动重启！") >= 0)
                        {
                            CommonMsgDlg.MsgDlg(msg);
                            UpdateFiles(out msg);
                            return;
                        }
                        else if (obj != null && obj is Exception && (obj as Exception).Message.IndexOf("程序已经更新，稍后将自动重启！") >= 0) {
                            CommonMsgDlg.MsgDlg("程序已经更新，稍后将自动重启！");
                            UpdateFiles(out msg);
                            return;
                        }
                        else if (msg.IndexOf("曾经运行该线程的应用程序域已卸载") < 0 && !string.IsNullOrEmpty(msg))
                        {
                            CommonMsgDlg.MsgDlg(msg);
                        }
                        else if (obj != null && obj is Exception)
                        {
                            CommonMsgDlg.WarnDlg("程序发生异常：" + (obj as Exception).Message);
                        }

                        // Every non-empty message leads to another pass. Only an empty message
                        // breaks out to Application.Exit.
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
                finally
                {
                    // Unload failures are swallowed so that they cannot replace the outcome chosen
                    // in try or catch.
                    try
                    {
                        if (appDomain != null)
                        {
                            appDomain.UnLoad();
                            appDomain = null;
                        }
                    }
                    catch { }
                }

            }

            Application.Exit();
        }

        /// <summary>
        /// msginfo is empty on success and holds the exception message on failure. Both callers
        /// ignore it.
        /// </summary>
        private static void UpdateFiles(out string msginfo)
        {
            System.Diagnostics.Process process = null;
            try
            {
                msginfo = string.Empty;

                string destPath = System.IO.Path.Combine(Application.StartupPath, "DllDirectory");
                string sourcePath = Application.StartupPath;
                string execfilepathfull = System.IO.Path.Combine(Application.StartupPath, "ROClient.exe");

                // The copy out of DllDirectory overwrites the updater in the startup folder. If
                // the copy fails, the existing copy there, if any, is started.
                try
                {
                    if (System.IO.File.Exists(System.IO.Path.Combine(destPath, "CaltaFen.ROL.Client.UpdateFilesProgram.exe")))
                    {
                        System.IO.File.Copy(System.IO.Path.Combine(destPath, "CaltaFen.ROL.Client.UpdateFilesProgram.exe"), System.IO.Path.Combine(sourcePath, "CaltaFen.ROL.Client.UpdateFilesProgram.exe"), true);
                    }
                }
                catch
                {
                }

                process = new System.Diagnostics.Process();
                process.StartInfo.FileName = System.IO.Path.Combine(Application.StartupPath, "CaltaFen.ROL.Client.UpdateFilesProgram.exe");

                // Five quoted arguments: the DllDirectory path, the startup folder, the full
                // ROClient.exe path, and two literal "true" values.
                process.StartInfo.Arguments = string.Format(
                "\"{0}\" \"{1}\" \"{2}\" \"{3}\" \"{4}\"",
                destPath,
                sourcePath,
                execfilepathfull,
                "true", "true");

                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.RedirectStandardOutput = true;
                // Redirecting standard input and output requires UseShellExecute to be false.
                process.StartInfo.UseShellExecute = false;

                process.Start();
            }
            catch (Exception ex)
            {
                msginfo = ex.Message;
            }
            finally
            {
                if (process != null)
                {
                    // Close and Dispose release only this Process object's resources. The started
                    // updater keeps running after Main returns.
                    process.Close();
                    process.Dispose();
                }
            }
        }
    }
}
