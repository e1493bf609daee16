/*
 * Supplies the log window for a data export. Each query takes the export guid from the window URL
 * parameters and asks ExportState for the start time, finished status, log messages or file
 * locations. LogWindowDef describes the window, and the two download methods return the log file
 * and the exported file as DownloadUrlInfo objects.
 */
using CaltaFen.ROL.Export;
using CaltaFen.ROL.UI.Common.DownLoad;
using DownloadUrlInfo = CaltaFen.ROL.UI.Common.DownLoad.DownloadUrlInfo;
using DeleteType = CaltaFen.ROL.UI.Common.DownLoad.DeleteType;
using CaltaFen.ROL.UI.Common.Log;
using CaltaFen.Nep;
using System;
using System.IO;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass
{
    public class ExportLogInfo : ILogWindowInfo
    {
        #region OperLogInfoManager interface

        private Guid GetGuidByUrlParam(WindowUrlParams urlParams)
        {
            // The ExportGuid parameter must hold a GUID string, or the Guid constructor throws.
            return new Guid(urlParams[ExportGuid]);
        }

        /// <summary>
        /// 取操作人名
        /// </summary>
        /// <param name="context"></param>
        /// <param name="urlParams"></param>
        /// <returns></returns>
        public string GetUserName(IContext context, WindowUrlParams urlParams)
        {
            // The user name comes from the current ROL context, not from the URL parameters.
            return Context.GetRolContext(context).UserName;
        }

        public DateTime OperStartTime(IContext context, WindowUrlParams urlParams)
        {
            return ExportState.GetExportStartTime(GetGuidByUrlParam(urlParams));
        }

        public bool IsOperFinished(IContext context, WindowUrlParams urlParams)
        {
            return ExportState.IsExportFinished(GetGuidByUrlParam(urlParams));
        }

        public string OperFinishMsg(IContext context, WindowUrlParams urlParams)
        {
            // No guid is passed here, so the message does not depend on which export is shown.
            return ExportState.GetExportFinishedMsg();
        }

        #endregion OperLogInfoManager interface

        #region 日志界面接口

        public LogWindowDefine LogWindowDef
        {
            get
            {
                // A new definition is built on each read.
                return new LogWindowDefine("数据导出", true, true, "下载", true);
            }
        }

        /// <summary>
        /// 日志内容
        /// </summary>
        /// <param name="context"></param>
        /// <param name="urlParams"></param>
        /// <returns></returns>
        public string GetOperLogInfos(IContext context, WindowUrlParams urlParams)
        {
            return ExportState.QueryExportMessage(GetGuidByUrlParam(urlParams));
        }

        /// <summary>
        /// 下载日志信息
        /// </summary>
        /// <param name="context"></param>
        /// <param name="urlParams"></param>
        /// <returns></returns>
        public DownloadUrlInfo LogDownLoadInfo(IContext context, WindowUrlParams urlParams)
        {
            var pathFileName = ExportState.GetLogFilePath(GetGuidByUrlParam(urlParams));
            // When no log file exists on disk, a temporary one is created from the export state
            // and returned with DeleteType.One. An existing file is returned without a delete
            // type.
            if (!File.Exists(pathFileName))
            {
                pathFileName = ExportState.CreateTempLogFile(GetGuidByUrlParam(urlParams));
                return new DownloadUrlInfo(pathFileName, "log.txt", DeleteType.One);
            }
            return new DownloadUrlInfo(pathFileName, "log.txt");
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="context"></param>
        /// <param name="urlParams"></param>
        /// <returns></returns>
        public DownloadUrlInfo OtherFileDownLoadInfo(IContext context, WindowUrlParams urlParams)
        {
            string pathFileName, downLoadFileName;
            // ExportState fills in both the server path and the name offered to the browser.
            ExportState.GetDownLoadInfo(GetGuidByUrlParam(urlParams), out pathFileName, out downLoadFileName);
            return new DownloadUrlInfo(pathFileName, downLoadFileName);          
        }

        #endregion 日志界面接口

        #region 其他

        internal const string ExportLogFlag = "ExcelExport";
        /// <summary>
        /// URL parameter key read by GetGuidByUrlParam.
        /// </summary>
        internal const string ExportGuid = "ExportGuidUrlParam";
        #endregion
    }
}
