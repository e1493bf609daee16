/*
 * User control showing a cached export log in a window. Page_Load takes the cache guid and domain
 * list from the query string and passes them to the client form as an options attribute.
 * WebFormModel loads title, description and content from the log cache and handles the export and
 * cancel commands. The provider interface binds several setters to client scripts, so setting
 * Info, Confirm, ExportUrl, closeflag or ExportMsg on the server triggers the matching client
 * call. The page and the model look up the same cache entry by guid, and the model closes the
 * window when the entry has expired.
 */
using CaltaFen.ROL.Export;
using CaltaFen.ROL.UI;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System;
using System.Web;
using System.Web.Script.Serialization;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.LogInfoModel
{
    [UsingModels(typeof(WebFormModel))]
    public class LogInfo : ModelUserControl
    {
        protected WebFormControl WebLogInfoForm1;

        public string LogInfoCacheGuid { get; set; }

        public string Domains { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["guid"] != null)
            {
                // The guid is copied into the provider so the model's OnLoad and Command can look
                // up the cache entry.
                LogInfoCacheGuid = Server.UrlDecode(Request.QueryString["guid"]) ?? "";
                ((WebFormModel)Models[0]).Provider.CacheGuid = LogInfoCacheGuid;
            }
            if (Request.QueryString["Domains"] != null)
            {
                Domains = Server.UrlDecode(Request.QueryString["Domains"]) ?? "";
            }
            var serializer = new JavaScriptSerializer();
            // Domains is normalised to a JSON array: a plain value such as main becomes ["main"],
            // while a value already starting with [" is parsed and re-serialised.
            if (!Domains.StartsWith("[\""))
            {
                Domains = serializer.Serialize(new[] { Domains });
            }
            else
            {
                Domains = serializer.Serialize(serializer.Deserialize<string[]>(Domains));
            }
            // Domains is already serializer output. The guid is JavaScript-string-encoded because
            // it sits inside single quotes in the options literal, and the doubled braces are
            // literal braces for string.Format.
            WebLogInfoForm1.Attributes.Add("opt", string.Format("{{options:{{ Domains:{0},ModelName:'WebLogInfoForm',LogInfoCacheGuid:'{1}'}}}}"
                , Domains, HttpUtility.JavaScriptStringEncode(LogInfoCacheGuid)));
        }

        /// <summary>
        /// Plain property bag behind IMyWebFormProvider; any client script behaviour comes from the
        /// interface's attributes.
        /// </summary>
        public class WebFormProvider : WebFromProvider, IMyWebFormProvider
        {
            public string Info { get; set; }

            public string[] Confirm { get; set; }

            public string ExportUrl { get; set; }
            public string ExportMsg { get; set; }
            public string PeriodView { get; set; }
            public string CacheGuid { get; set; }
            public string Title { get; set; }
            public string Description { get; set; }

            public string LogContent { get; set; }

            public string closeflag { get; set; }
        }

        [Model]
        public class WebFormModel : WebForm<IMyWebFormProvider>
        {
            public WebFormModel(string name, Model.ScopeCode scope)
                : base(name, scope) { }

            public override void OnLoad(System.Web.HttpContext context)
            {
                // The cache is read only on the first load, not on postbacks.
                if (!IsPostBack)
                {
                    var theMager = LoginfoCacheManager.CreateInstance();
                    var theCache = theMager.Get(Provider.CacheGuid);
                    if (theCache == null)
                    {
                        Provider.Info = "日志缓存过期!";
                        Provider.closeflag = "close";//标志关闭窗口,在Ascx中注册关闭窗口的客户端操作
                        // The close message carries the guid of the log window being closed.
                        SendMessage(new MsgOnLoginfoWindowClose { CacheGuid = Provider.CacheGuid });
                        return;
                    }
                    Provider.Title = theCache.ShowLogWindowTilte;
                    Provider.Description = theCache.ShowLogDescription;
                    Provider.LogContent = theCache.LogContent;
                }
            }

            public override void Command()
            {
                if (Provider.CommandName == "Input_Export")
                {
                    var theMager = LoginfoCacheManager.CreateInstance();
                    var theCache = theMager.Get(Provider.CacheGuid);
                    // Theme Get returns null once the cache expires, which is reported to the user.
                    if (theCache == null)
                    {
                        Provider.Info = "日志缓存过期!";
                        return;
                    }
                    // The cache entry builds the download URL from the current request context.
                    var sDownLoadUrl = theCache.GetDownLoadUrl(this.HttpContext);

                    // The ?? keeps any BeforeScript already set, and in that case no redirect to
                    // the download is added.
                    Domain.BeforeScript = Domain.BeforeScript ?? "window.location='" + sDownLoadUrl + "';";
                }
                else if (Provider.CommandName == "Cancel")
                {
                    // Cancel sends the same close message used when the cache has expired.
                    SendMessage(new MsgOnLoginfoWindowClose { CacheGuid = Provider.CacheGuid });
                }

            }
        }

        /// <summary>
        /// Setters marked with ModelScriptSetter carry a client script fragment that receives the
        /// assigned value; the other members have no such script.
        /// </summary>
        [ModelProvider(typeof(WebFormProvider))]
        public interface IMyWebFormProvider : IWebFormProvider
        {
            [ModelScriptSetter("this.onAlert(value);")]
            string Info { set; }

            [ModelScriptSetter("this.onComfirm(value);")]
            string[] Confirm { set; }

            [ModelScriptSetter("this.onExport(value);")]
            string ExportUrl { set; }

            [ModelScriptSetter("this.onCloseWindow(value);")]
            string closeflag { get; set; }

            [ModelScriptSetter("if(value){jAlert(value,'提示',null);}")]
            string ExportMsg { get; set; }
            string PeriodView { get; set; }

            string CacheGuid { get; set; }

            string Title { get; set; }
            string Description { get; set; }

            string LogContent { get; set; }

        }
    }
}
