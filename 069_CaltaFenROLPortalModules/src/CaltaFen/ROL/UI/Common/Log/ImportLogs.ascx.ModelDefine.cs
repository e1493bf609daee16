/*
 * Backs the import-log popup with two models that talk only through messages. ShowImportLogModel
 * looks up the ILogWindowInfo registered under the provider's WindowLogInfoFlag and fills in the
 * operator, start time and button settings. It then sends MsgTimer to start LogUpdateTimerModel's
 * timer and reads the log once. Each MsgRefreshLog from the timer model makes it read the log text
 * again. When the operation reports finished, it sets the alert, enables the other-file button,
 * sends an end MsgTimer that sets the timer interval to -1, and may set DownLoadFileUrl.
 */
using System;
using System.Web;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common.DownLoad;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Util;
using Portal.API;
using System.Threading;

namespace CaltaFen.ROL.UI.Common.Log
{
    public partial class ImportLogs
    {
 

        #region 导入日志弹出窗口控件Model和Provider

        /// <summary>
        /// 导入日志弹出窗口提供者
        /// </summary>
        public class ShowImportLogProvider : WebFromProvider, IShowImportLogProvider
        {
            /// <summary>
            /// 操作人
            /// </summary>
            public string User { get; set; }

            /// <summary>
            /// 操作开始时间
            /// </summary>
            public string OperStartTime { get; set; }

            /// <summary>
            /// 日志信息
            /// </summary>
            public string OperLogInfos { get; set; }


            ////以下是按钮
            #region 按钮

            public string OtherBtnTitle { get; set; }
            /// <summary>
            /// 是否可用
            /// </summary>
            public bool OtherFileBtnDownEnable { get; set; }

            /// <summary>
            /// Set to true in OnLoad only when the window definition has an other-file download
            /// button; the models here only ever set it to true.
            /// </summary>
            public bool OtherFileBtnDownShow { get; set; }

            /// <summary>
            /// 日志按钮标题
            /// </summary>
            public string LogBtnTitle { get; set; }

            /// <summary>
            /// 是否可用
            /// </summary>
            public bool LogBtnEnable { get; set; }

            /// <summary>
            /// Turned on in OnLoad together with LogBtnTitle when the definition's
            /// HasLogFileDownBtn is set.
            /// </summary>
            public bool LogBtnShow { get; set; }

            #endregion

            /// <summary>
            /// 是否返回到默认页面
            /// </summary>
            public bool IsReturnDefaultPage { get; set; }

            /// <summary>
            /// Filled by ReadLog from OperFinishMsg once IsOperFinished reports true; it stays
            /// unset while the operation runs.
            /// </summary>
            public string AlertMessage { get; set; }

            /// <summary>
            /// 关闭后跳转到的默认岗位页面
            /// </summary>
            public string ReturnDefaultUrl { get; set; }

            /// <summary>
            /// 弹出日志窗口标志
            /// </summary>
            public string WindowLogInfoFlag { get; set; }

            /// <summary>
            /// 文件下载地址
            /// </summary>
            public string DownLoadFileUrl { get; set; }

            /// <summary>
            /// Raw parameter string from the window URL; GetWindowUrlParams parses it on every
            /// call.
            /// </summary>
            public string UrlKeyValues { get; set; }
        }

        /// <summary>
        /// 导入日志弹出窗口控件模型
        /// </summary>
        [Model]
        public class ShowImportLogModel : WebForm<IShowImportLogProvider>
        {
            public ShowImportLogModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }

            /// <summary>
            /// 获取窗口url中传递的参数对象
            /// </summary>
            /// <returns></returns>
            private WindowUrlParams GetWindowUrlParams()
            {
                // Parses again on each call and caches nothing, so ReadLog parses once and reuses
                // the result for all of its service calls.
                return WindowUrlParams.GetUrlParamsByStr(Provider.UrlKeyValues);
            }

            /// <summary>
            /// The MsgRefreshLog handler is registered on every load, postbacks included, so timer
            /// ticks reach ReadLog; the provider is filled in only on the first load.
            /// </summary>
            public override void OnLoad(HttpContext context)
            {
                Register<MsgRefreshLog>(OnTimerReload);

                if (!IsPostBack)
                {
                    try
                    {
                        // Throws ArgumentException when no window is registered for the flag; the
                        // catch below logs it, and the popup keeps whatever fields were already
                        // set.
                        ILogWindowInfo logWindowInfo = GetLogWindowInfo();

                        // Uses a 24-hour clock, so a start at 3:05:09 in the afternoon shows
                        // 15:05:09 after the date.
                        Provider.OperStartTime = logWindowInfo.OperStartTime(Context, GetWindowUrlParams()).ToString("yyyy-MM-dd HH:mm:ss");
                        string userName = logWindowInfo.GetUserName(Context, GetWindowUrlParams());
                        // The service may return null or empty; in that case the current ROL
                        // context user name is shown.
                        if (string.IsNullOrEmpty(userName))
                        {
                            Provider.User = Nep.Context.GetRolContext(Context).UserName;
                        }
                        else
                        {
                            Provider.User = userName;
                        }

                        // Button visibility and titles come from the registered window definition;
                        // a button whose flag is off keeps the provider defaults.
                        if (logWindowInfo.LogWindowDef.HasOtherFileDownBtn)
                        {
                            Provider.OtherFileBtnDownShow = true;
                            Provider.OtherBtnTitle = logWindowInfo.LogWindowDef.OtherFileBtnTitle;
                        }
                        if (logWindowInfo.LogWindowDef.HasLogFileDownBtn)
                        {
                            Provider.LogBtnShow = true;
                            Provider.LogBtnTitle = logWindowInfo.LogWindowDef.LogFileDownTitle;
                        }
                        if (logWindowInfo.LogWindowDef.IsReturnDefaultPageAfterClosed)
                        {
                            // The return target after closing is taken from the portal single
                            // sign-on configuration.
                            Provider.ReturnDefaultUrl = global::Portal.API.Config.SSOGetDefultPageUrl();
                            Provider.IsReturnDefaultPage = true;
                        }

                        // An interval message whose end flag is false makes LogUpdateTimerModel
                        // set its Interval to RefreshLogTime, which starts the periodic refreshes.
                        SendMessage(new MsgTimer(logWindowInfo.LogWindowDef.RefreshLogTime, false));
                        // Reads once right away instead of waiting for the first tick; if the
                        // operation has already finished, this call also stops the timer that was
                        // just started.
                        ReadLog(logWindowInfo);
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are logged outside the transaction as LogKind.Exception, with
                        // the message, stack trace and current user ID, and are not rethrown.
                        Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Exception, ex.Message, ex.StackTrace, Nep.Context.GetRolContext(Context).UserID, "日志窗口"));
                    }
                }             
            }

            

            /// <summary>
            /// 读取日志
            /// </summary>
            /// <param name="logInfos"></param>
            private void ReadLog(ILogWindowInfo logInfos)
            {
                WindowUrlParams windowUrlParams = GetWindowUrlParams();
                // The log text is replaced on every read, before the finished check, so the latest
                // text is shown even when the finish steps are skipped below.
                Provider.OperLogInfos = logInfos.GetOperLogInfos(Context, windowUrlParams);
                if (logInfos.IsOperFinished(Context, windowUrlParams))
                {
                    // TryEnter does not wait: if another thread holds the shared lock, this read
                    // returns without the finish steps and without stopping the timer, so a later
                    // tick or Refresh runs them.
                    if (!Monitor.TryEnter(_lockFinishedObj))
                    {
                        return;
                    }
                    try
                    {
                        Provider.AlertMessage = logInfos.OperFinishMsg(Context, windowUrlParams);
                        Provider.OtherFileBtnDownEnable = true;
                        // Interval 0 with the end flag true makes LogUpdateTimerModel set its
                        // Interval to -1, which stops further MsgRefreshLog messages.
                        SendMessage(new MsgTimer(0, true));
                        if (logInfos.LogWindowDef.HasOtherFileDownBtn)
                        {
                            // Prepares the other-file download automatically on completion; the
                            // overload checks the definition flag again.
                            DownLoadOtherFile(logInfos.OtherFileDownLoadInfo(Context, windowUrlParams));
                        }
                    }
                    finally
                    {
                        // Released in finally, so an exception from a service call cannot leave
                        // the lock held for every other instance.
                        Monitor.Exit(_lockFinishedObj);
                    }
                }
            }

            /// <summary>
            /// 导出其他的文件
            /// </summary>
            public void DownLoadOtherFile()
            {
                // Public entry for the other-file button; it gets the download info itself and
                // goes through the same flag check as the automatic download in ReadLog.
                ILogWindowInfo logWindowInfo = GetLogWindowInfo();

                DownLoadOtherFile(logWindowInfo.OtherFileDownLoadInfo(Context, GetWindowUrlParams()));
            }

            /// <summary>
            /// 导出日志
            /// </summary>
            public void DownLoadLogFile()
            {
                ILogWindowInfo logWindowInfo = GetLogWindowInfo();
                if (logWindowInfo.LogWindowDef.HasLogFileDownBtn)
                {
                    // Builds the download URL from the log download info and resolves it for the
                    // client; without HasLogFileDownBtn the URL is left unchanged.
                    Provider.DownLoadFileUrl = ResolveUrl(DownLoadConst.GetDownLoadUrl(logWindowInfo.LogDownLoadInfo(Context, GetWindowUrlParams()), HttpContext.Current));
                }
            }

            /// <summary>
            /// 导出其他的文件
            /// </summary>
            /// <param name="otherFileDownLoadInfo">导出下载的地址信息</param>
            private void DownLoadOtherFile(DownloadUrlInfo otherFileDownLoadInfo)
            {
                ILogWindowInfo logWindowInfo = GetLogWindowInfo();

                if (logWindowInfo.LogWindowDef.HasOtherFileDownBtn)
                {
                    Provider.DownLoadFileUrl = ResolveUrl(DownLoadConst.GetDownLoadUrl(otherFileDownLoadInfo, HttpContext.Current));
                }
            }

            /// <summary>
            /// 获取日志窗口的描述类
            /// </summary>
            /// <returns></returns>
            private ILogWindowInfo GetLogWindowInfo()
            {
                // Looks up the registration for the provider's flag on every call; a missing one
                // becomes an ArgumentException naming the flag, and only OnLoad catches it.
                ILogWindowInfo logWindowInfo = LogWindowInfoService.GetWindowLogInfo(Provider.WindowLogInfoFlag);
                if (logWindowInfo == null)
                {
                    throw new ArgumentException(string.Format("没有注册{0}的日志窗口。", Provider.WindowLogInfoFlag));
                }
                return logWindowInfo;
            }

            /// <summary>
            /// 接收消息后的处理
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="msg"></param>
            private void OnTimerReload(object sender, MsgRefreshLog msg)
            {
                // Runs for each MsgRefreshLog sent by LogUpdateTimerModel.Interval.
                ReadLog(GetLogWindowInfo());
            }

            /// <summary>
            /// 手动刷新重新读取日志
            /// </summary>
            public void Refresh()
            {
                // Reads the log again by the same path as a timer tick; if the operation is
                // finished, it repeats the finish steps, including the alert and the download URL.
                ReadLog(GetLogWindowInfo());
            }

            #region 方法

            /// <summary>
            /// Static, so one lock is shared by every ShowImportLogModel instance; among concurrent
            /// reads that find the operation finished, only the one holding the lock runs the
            /// finish steps.
            /// </summary>
            private static object _lockFinishedObj = new object();
            #endregion
        }

        /// <summary>
        /// 日志显示时间定时刷新用Provider
        /// </summary>
        public class LogUpdateTimerProvider : TimerProvider, ILogUpdateTimerProvider
        {
            /// <summary>
            /// On the client this goes through loadTimeInterval and saveTimeInterval, per the
            /// interface attributes; the client setter saves only truthy values, so 0 is never
            /// saved.
            /// </summary>
            public int TimeInterval { get; set; }
        }

        /// <summary>
        /// 日志显示时间定时刷新用Model
        /// </summary>
        [Model]
        public class LogUpdateTimerModel : Model<ILogUpdateTimerProvider>
        {
            /// <summary>
            /// Registers for MsgTimer on every load, postbacks included, before running the base
            /// load.
            /// </summary>
            public override void OnLoad(HttpContext context)
            {
                Register<MsgTimer>(OnTimerStartEnd);
                base.OnLoad(context);
            }

            /// <summary>
            /// 定时器开始或者停止
            /// </summary>
            protected void OnTimerStartEnd(object sender, MsgTimer msg)
            {
                // The end flag wins over the interval: MsgTimer(0, true) gives -1 and stops the
                // timer, while MsgTimer(5, false) sets Interval to 5.
                if (msg.IsEnd)
                {
                    Provider.Interval = -1;
                }
                else
                {
                    Provider.Interval = msg.Interval;
                }
            }

            /// <summary>
            /// Each call sends MsgRefreshLog, which ShowImportLogModel handles by reading the log
            /// again.
            /// </summary>
            public void Interval()
            {
                SendMessage(new MsgRefreshLog());
            }
        }

        /// <summary>
        /// 日志显示时间定时刷新的Provider接口
        /// </summary>
        [ModelProvider(typeof(LogUpdateTimerProvider))]
        public interface ILogUpdateTimerProvider : ITimerProvider
        {
            /// <summary>
            /// 时间间隔
            /// </summary>
            [ModelScriptGetter("return this.loadTimeInterval();")]
            [ModelScriptSetter("if(value) this.saveTimeInterval(value);")]
            int TimeInterval { get; set; }
        }

        /// <summary>
        /// 导入日志弹出窗口的Provider接口
        /// </summary>
        [ModelProvider(typeof(ShowImportLogProvider))]
        public interface IShowImportLogProvider : IWebFormProvider
        {
            /// <summary>
            /// 操作人
            /// </summary>
            string User { set; }

            /// <summary>
            /// 操作开始时间
            /// </summary>
            string OperStartTime { set; }

            /// <summary>
            /// 日志信息
            /// </summary>
            string OperLogInfos { set; }

            string OtherBtnTitle { set; }

            /// <summary>
            /// Set to true by ReadLog only after the operation reports finished.
            /// </summary>
            bool OtherFileBtnDownEnable { set; }

            bool OtherFileBtnDownShow { set; }

            /// <summary>
            /// 日志按钮标题
            /// </summary>
            string LogBtnTitle { set; }

            bool LogBtnEnable { set; }

            bool LogBtnShow { set; }

            /// <summary>
            /// 是否返回到默认页面
            /// </summary>
            bool IsReturnDefaultPage { set; }

            /// <summary>
            /// Receives OperFinishMsg once the operation is finished.
            /// </summary>
            string AlertMessage { set; }

            /// <summary>
            /// 关闭后跳转到的默认岗位页面
            /// </summary>
            string ReturnDefaultUrl { set; }

            /// <summary>
            /// 弹出日志窗口标志
            /// </summary>
            string WindowLogInfoFlag { get; }

            /// <summary>
            /// 文件下载地址
            /// </summary>
            string DownLoadFileUrl { set; }

            /// <summary>
            /// Read-only for the model; parsed into WindowUrlParams before service calls.
            /// </summary>
            string UrlKeyValues { get; }
        }

        #endregion


    }
}
