/*
 * Source of what a log window shows for one operation. Each query takes the context and the
 * window's URL parameters and returns one item: the user, start time, finished state, finish
 * message, log text, or download info for the log or another file.
 */
using System;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Common.DownLoad;

namespace CaltaFen.ROL.UI.Common.Log
{
    /// <summary>
    /// 日志窗口信息
    /// </summary>
    public interface ILogWindowInfo
    {
        string GetUserName(IContext context, WindowUrlParams urlParams);

        DateTime OperStartTime(IContext context, WindowUrlParams urlParams);

        bool IsOperFinished(IContext context, WindowUrlParams urlParams);

        string OperFinishMsg(IContext context, WindowUrlParams urlParams);

        LogWindowDefine LogWindowDef { get; }

        string GetOperLogInfos(IContext context, WindowUrlParams urlParams);

        DownloadUrlInfo LogDownLoadInfo(IContext context, WindowUrlParams urlParams);

        DownloadUrlInfo OtherFileDownLoadInfo(IContext context, WindowUrlParams urlParams);
    }
}
