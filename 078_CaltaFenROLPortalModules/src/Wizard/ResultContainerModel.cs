/*
 * Server-side model of the result page for a data pickup. On first load it fetches the log text
 * stored under LogInfo and sends it, or success when empty, to the client along with a trimmed
 * default page URL. When the client issues OnOk, it reads the log back, writes it as a text file
 * under Data/PickUpFolder and sends the browser to DownLoad.ashx with the file name.
 */
using System;
using System.Collections.Generic;
using System.Web;
using CaltaFen.ROL.Definitions.Basic;
using CaltaFen.ROL.UI.EntityTree;
using Portal;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Binding;
using CaltaFen.ROL.UI.Model.Events;
using CaltaFen.ROL.UI.Model.Transport;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.BasicBizServices.FieldFilter;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Common.CommData;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Model.Base;
using CaltaFen.ROL.UI.Model.Json;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.UI.DataInput.Export;
using CaltaFen.ROL.UI.DataInput.ExportExcel;
using CaltaFen.ROL.UI.DataInput.ExportExcel.Power;
using CaltaFen.ROL.UI.DataInput.ExportExcel.Power.Model;
using CaltaFen.ROL.Portal.Modules.PastDataQuery;

namespace CaltaFen.ROL.Portal.Modules.Wizard
{
    [UI.Model.Common.Model]
    public class ResultContainerModel : WebForm<IResultContainerProvider>, CaltaFen.ROL.UI.Controls.Actions.ICommand
    {
        public ResultContainerModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        /// <summary>
        /// 模型载入。
        /// </summary>
        /// <param name="context"></param>
        public override void OnLoad(HttpContext context)
        {
            if (!IsPostBack)
            {
                string logInfo = string.Empty;
                object tmp;

                // Domain.UserState is checked first. IPFSServices.UserData is tried only when
                // UserState has no LogInfo key.
                if (!Domain.UserState.TryGetValue("LogInfo", out tmp))
                {
                    var pfsServices = Domain.FindModel<IPFSServices>();
                    if (!pfsServices.UserData.TryGetValue("LogInfo", out tmp))
                    {
                        // Thrown when neither store has the key. A key present with a null value
                        // is accepted and leaves logInfo empty.
                        throw new ApplicationException("没有传入日志信息");
                    }
                    if (tmp != null)
                    {
                        logInfo = tmp.ToString();
                    }
                }
                else if (tmp != null)
                {
                    logInfo = tmp.ToString();
                }

                if (string.IsNullOrEmpty(logInfo))
                {
                    // An empty log is sent as success, so the client gets a non-empty value.
                    Provider.LogInfo = "success";
                }
                else
                {
                    Provider.LogInfo = logInfo;
                }
                var basePath = global::Portal.API.Config.GetDefultPageUrl();
                var len = basePath.Length;
                // Drops the first 22 and last 2 characters: for a 40-character URL, Remove leaves
                // 18 and Substring(0, 16) keeps characters 22 to 37. URLs shorter than 24
                // characters throw.
                Provider.MainUrl = global::Portal.API.Config.GetDefultPageUrl().Remove(0, 22).Substring(0,len-24);
            }
        }

        public override void Command()
        {
            // Only OnOk does anything; other command names are ignored.
            switch (Provider.CommandName)
            {
                case "OnOk":
                    DownLoadFile();
                    break;
                default:
                    break;
            }
        }
        protected void DownLoadFile()
        {
            string logInfo = Provider.ReturnLogInfo;
            // Normalizes line breaks to CRLF: a\nb\r\nc becomes a\r\nb\r\nc. The first Replace
            // keeps existing CRLF pairs from doubling.
            logInfo = logInfo.Replace("\r\n", "\n").Replace("\n", "\r\n");
            // For an empty log or the exact text 数据提取成功, no file is written and the client gets an
            // alert.
            if (string.IsNullOrEmpty(logInfo)||logInfo.Equals("数据提取成功"))
            {
                Provider.AlertMsg = "日志内容为空！";
                return;
            }
            string dataPath = string.Format("{0}{1}",
                    System.Web.HttpContext.Current.Request.PhysicalApplicationPath,
                    "Data");
            string tempFolder = string.Format("{0}{1}{2}", dataPath, System.IO.Path.DirectorySeparatorChar, "PickUpFolder");
            if (!System.IO.Directory.Exists(tempFolder))
            {
                System.IO.Directory.CreateDirectory(tempFolder);
            }
            // Static, so it holds the folder of the latest DownLoadFile call in this process.
            _tempFolder = tempFolder;
            string fileName = string.Format("{0}.txt", com.miletra.util.OrderGenerator.NewStringOrder());
            string tmpFile = string.Format("{0}{1}{2}", tempFolder, System.IO.Path.DirectorySeparatorChar, fileName);
            // Encoding.Default is the system's active code page under .NET Framework, not UTF-8.
            System.IO.File.WriteAllText(tmpFile, logInfo, System.Text.Encoding.Default);
            string FileAddress = ResolveUrl(string.Format("~/Data/PickUpFolder/{0}", fileName));
            string newDownLoadUrl = "~/Modules/DataInput/PastDataQuery/DownLoad.ashx?";
            // At the site root the ~ is dropped, giving /Modules/...; under an application path
            // such as /app it becomes /app/Modules/....
            newDownLoadUrl = System.Web.HttpContext.Current.Request.ApplicationPath == "/" ? newDownLoadUrl.Replace("~", "") : newDownLoadUrl.Replace("~", System.Web.HttpContext.Current.Request.ApplicationPath);
            // Only the file name, not its folder, goes into the FileAddress query value.
            Domain.AfterScript = string.Format("window.location='{0}FileAddress={1}';", newDownLoadUrl, fileName);
        }

        private static string _tempFolder;

        /// <summary>
        /// Returns null until DownLoadFile has run once in this process.
        /// </summary>
        public static string TempFolder()
        {
            return _tempFolder;
        }
    }
}
