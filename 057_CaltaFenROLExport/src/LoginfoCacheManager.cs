/*
 * LoginfoCache holds the text of a log and the settings for one log window. It builds the URLs of
 * the log control window and the download page, both keyed by LogInfoGuid. LoginfoCacheManager is
 * a lazily created singleton. It stores entries in the ASP.NET cache of HttpContext.Current, using
 * the guid string as the key and a sliding expiration. AddCache must run before Get, RemoveCache
 * or any URL built from the guid is used. AddCache is what gives an entry with an empty guid its
 * key.
 */
using System;
using System.Web;
using System.Web.Caching;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.Export
{
    //写缓存类的时候  为了和通用类重复 所以在类名前加了一个Loginfo; 详见FileDownLoadCacheManager Url 和注释
    [Serializable]
    public class LoginfoCache : ILoginfoCache
    {
        public const string LogInfoUrl = "LogInfo.ascx";

        //设置缓存的持续时间 单位:秒
        public int CacheSpanInSecs
        {
            get;
            set;
        }

        public DateTime StartTime
        {
            get;
            set;
        }

        public string ShowLogWindowTilte
        {
            get;
            set;
        }

        public string ShowLogDescription
        {
            get;
            set;
        }

        //最终生成的文件的内容
        public string LogContent
        {
            get;
            set;
        }

        private string outPutDownLoadFileOutPutName;
        //这个属性是一个给用户查看的属性  指明了该缓存文件的内容
        public string OutPutDownLoadFileOutPutName
        {
            get { return outPutDownLoadFileOutPutName; }
            set
            {
                // Checks case-insensitively for ".TXT" at any position after the first character.
                // "report" becomes "report.txt" and "a." becomes "a.txt". "a.txt.bak" is kept
                // unchanged, while ".txt" (found at index 0) becomes ".txt.txt". A null value
                // throws.
                if (value.ToUpper().IndexOf(".TXT") <= 0)
                {
                    if (value.LastIndexOf(".") == value.Length - 1) // 就一个点   比如  c:\qqq.  那么应先给它附加上txt的情况
                    {
                        outPutDownLoadFileOutPutName = value + "txt";
                    }
                    else
                        outPutDownLoadFileOutPutName = value + ".txt";
                }
                else
                {
                    outPutDownLoadFileOutPutName = value;
                }
            }
        }

        //loginfoguid和filedownload中的fileguid不一样 
        //fileguid确定的是文件名 而loginfoguid确定的是带缓存的绑定的控件
        //再解释一下 由于在用多用户同时下载多个带缓存日志文件的时候 和文件下载不同的是 需要给文件名与用户一一对应
        public Guid LogInfoGuid
        {
            get;
            set;
        }



        //用context的话 最后生成的控件有一点问题
        private string ResolveUrl(HttpContext context, string url)
        {
            // The context argument is not used. The URL is resolved only through ModelPage.
            return  ModelPage.ResolveUrl(url);
        }

        /// <summary>
        /// 为什么要单独定义一个ResolveControlUrl 因为 载入控件的时候 需要给它附加 ~\Modules\DataExchange\DataImportExport\LogInfoModel
        /// 如果是aspx文件 需要用到的是 应该是  url = "LogInfoModel/DownLoadLog.aspx",的形式
        /// </summary>
        public string ResolveControlUrl(HttpContext context, string url)
        {
            return    ModelPage.ResolveControlUrl(url);

        }

        public WebWindowDefine GetWindowDefine(HttpContext context, string Domains)
        {
            // The guid and Domains are appended to the resolved control URL. The separator depends
            // on whether the URL already has a query string.
            string url = ResolveControlUrl(context, "~/Modules/DataExchange/DataImportExport/LogInfoModel/LogInfo.ascx");
            if (url.IndexOf("?") != -1)
            {
                url = url + "&guid=" + LogInfoGuid + "&Domains=" + Domains;
            }
            else
            {
                url = url + "?guid=" + LogInfoGuid + "&Domains=" + Domains;
            }
            // Opens a 900 by 500 window titled ShowLogWindowTilte that closes on Escape.
            return new WebWindowDefine(ShowLogWindowTilte, url, true)
            {

                Height = 500,
                Width = 900,
                CloseOnEscape = true,

            };
        }

        public string GetDownLoadUrl(HttpContext context)
        {
            // The download page finds this entry through the same guid string that AddCache uses
            // as the cache key.
            return ResolveUrl(context, "~/Modules/DataExchange/DataImportExport/LogInfoModel/DownLoadLog.aspx?guid=" + LogInfoGuid);
        }
    }

   

    public class LoginfoCacheManager
    {
        /// <summary>
        /// Default sliding expiration in seconds, used when an entry's own CacheSpanInSecs is 0.
        /// </summary>
        private readonly int CacheSpanInSecs = 200;

        private readonly object locker = new object();
        private readonly string CacheName = "DownLoadFileCacheManagerCache";
        //自己定义的cachemanager访问的url
        public const string LoginfoLogUrl = "~/Modules/DataExchange/DataImportExport/LogInfoModel/LogInfo.ascx";
        public const string LoginfoDownLoadUrl = "~/Modules/DataExchange/DataImportExport/LogInfoModel/DownLoadLog.aspx";
        #region Singleton 模式
        private LoginfoCacheManager()
        {

        }
        private static volatile LoginfoCacheManager _instance = null;
        private static readonly Object lockHelper = new Object();
        /// <summary>
        /// Double-checked locking. The volatile field means a thread that skips the lock still sees
        /// a fully built instance.
        /// </summary>
        public static LoginfoCacheManager CreateInstance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = new LoginfoCacheManager();
                    }
                }
            }
            return _instance;
        }
        #endregion
        public void AddCache(ILoginfoCache cache)
        {
            lock (locker)
            {
                // Assigns the guid on the passed object itself, so the caller can read the key
                // back after the call.
                if (cache.LogInfoGuid == Guid.Empty)
                {
                    cache.LogInfoGuid = Guid.NewGuid();
                }
                int cacheSpanInSecs = CacheSpanInSecs;
                if (cache.CacheSpanInSecs != 0)//如果传过来的cache.CacheSpanInSecs 这个值是0 也就表示没有设定缓存的有效时间 那么就用默认的CacheSpanInSecs
                {
                    cacheSpanInSecs = cache.CacheSpanInSecs;
                }
                try
                {
                    // Sliding expiration means each read restarts the timer. Insert replaces any
                    // entry that already has the same guid key.
                    HttpContext.Current.Cache.Insert(cache.LogInfoGuid.ToString(), cache, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromSeconds(cacheSpanInSecs), CacheItemPriority.Normal, new CacheItemRemovedCallback(RemovedCallback));
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }



        public void RemoveCache(ILoginfoCache cache)
        {
            lock (locker)
            {
                // The key is the guid in its default string form. That is the same form AddCache
                // uses and the form Get expects.
                HttpContext.Current.Cache.Remove(cache.LogInfoGuid.ToString());
            }
        }

        public ILoginfoCache Get(string key)
        {
            lock (locker)
            {
                try
                {
                    // A missing key gives null. A wrong stored type, or no HttpContext.Current,
                    // throws inside the try and also returns null.
                    return (ILoginfoCache)HttpContext.Current.Cache.Get(key);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Required by the Cache.Insert signature, and does nothing when an entry expires or is
        /// removed.
        /// </summary>
        public void RemovedCallback(string key, Object value, CacheItemRemovedReason callbackreason)
        {
            //do nothing
        }
    }
}
