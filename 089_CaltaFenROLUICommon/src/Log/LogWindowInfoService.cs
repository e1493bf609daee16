/*
 * Keeps a process-wide registry of log window extensions keyed by their flag string, and builds
 * and reads the query string of the page that shows them. The framework's extension mechanism
 * calls Register and UnRegister with an attribute. Only LogWindowExtension attributes reach the
 * shared dictionary, and every read and write of it happens under a lock on the dictionary itself.
 * GetWindowLogInfo turns a flag into a new ILogWindowInfo from the matching extension.
 * GetLogInfoUrl writes the domain id, the URL-encoded flag and the serialized parameters into the
 * query string, and GetDomainIdByRequest, GetWindowLogInfoFlag and GetUrlParams read them back by
 * the same keys.
 */
using CaltaFen.ROL.UI.Common;
using CaltaFen.Framework.Asm;
using System.Collections.Generic;
using System.Reflection;

namespace CaltaFen.ROL.UI.Common.Log
{
    /// <summary>
    /// 自定义消息窗口定义
    /// </summary>
    public class LogWindowInfoService : ExtensionPoint
    {
        /// <summary>
        /// 表达URL中URL参数的变量名
        /// </summary>
        private const string UrlParamsKey = "LogInfoUrlParams";

        /// <summary>
        /// 用于表示自定义的窗口日志类型的键值
        /// </summary>
        private const string WindowLogInfoFlag = "WindowLogInfoFlag";

        /// <summary>
        /// 域ID的表达式
        /// </summary>
        private const string DomainIdKey = "DomainId";


        /// <summary>
        /// Shared by every instance of the service, so an extension registered through one instance
        /// is visible to the static lookups; the dictionary object also serves as the lock object
        /// for all access.
        /// </summary>
        private static readonly Dictionary<string, LogWindowExtension> LogWindowInfoExes = new Dictionary<string, LogWindowExtension>();

        /// <summary>
        /// 注册日志窗口扩展
        /// </summary>
        /// <param name="assembly"></param>
        public override void Register(Assembly assembly, ExtensionAttribute attribute)
        {
            // Attributes of any other type are ignored silently, so the registry holds only
            // LogWindowExtension entries.
            LogWindowExtension define = attribute as LogWindowExtension;
            if (define != null)
            {
                Register(define);
            }
        }

        /// <summary>
        /// 注销日志窗口扩展
        /// </summary>
        /// <param name="assembly"></param>
        public override void UnRegister(Assembly assembly, ExtensionAttribute attribute)
        {
            // Mirrors Register: only a LogWindowExtension attribute removes an entry, and the
            // entry is found by its LogWindowInfoFlag.
            LogWindowExtension define = attribute as LogWindowExtension;
            if (define != null)
            {
                UnRegister(define);
            }
        }


        /***********************************************************************/

        #region 获取某一种消息窗口日志的接口

        /// <summary>
        /// 获取某一种消息窗口日志的接口
        /// </summary>
        /// <param name="logWindowInfoFlag"></param>
        /// <returns></returns>
        public static ILogWindowInfo GetWindowLogInfo(string logWindowInfoFlag)
        {
            lock (LogWindowInfoExes)
            {
                LogWindowExtension exDefine = null;
                // An unknown flag yields null rather than an exception; a null flag makes
                // Dictionary.TryGetValue throw ArgumentNullException.
                if (!LogWindowInfoExes.TryGetValue(logWindowInfoFlag, out exDefine))
                    return null;

                // Each call asks the extension for a new object, passing it the same flag it was
                // found under; creation runs while the lock is held.
                return exDefine.NewLogWindowInfo(logWindowInfoFlag);
            }
        }

        internal static bool IsLogWinInfoRegister(string logWindowInfoFlag)
        {
            lock (LogWindowInfoExes)
            {
                return LogWindowInfoExes.ContainsKey(logWindowInfoFlag);
            }
        }

        #endregion

        #region 注册服务

        /// <summary>
        /// <para>[*Asm中调用，隐藏]</para>
        /// <para>注册窗体扩展点</para>
        /// </summary>
        /// <param name="logWindowExtension">窗体扩展定义</param>
        private void Register(LogWindowExtension logWindowExtension)
        {
            lock (LogWindowInfoExes)
            {
                // The first extension registered for a flag wins; a later one with the same flag
                // is ignored rather than replacing it or throwing.
                if (LogWindowInfoExes != null && !LogWindowInfoExes.ContainsKey(logWindowExtension.LogWindowInfoFlag))
                    LogWindowInfoExes.Add(logWindowExtension.LogWindowInfoFlag, logWindowExtension);
            }
        }

        /// <summary>
        /// <para>[*Asm中调用，隐藏]</para>
        /// <para>注销窗体扩展点</para>
        /// </summary>
        /// <param name="formChooseExDefine">窗体扩展定义</param>
        private void UnRegister(LogWindowExtension formChooseExDefine)
        {
            lock (LogWindowInfoExes)
            {
                // Removal goes by flag only, so unregistering any extension with that flag removes
                // whichever one was stored for it.
                if (LogWindowInfoExes != null && LogWindowInfoExes.ContainsKey(formChooseExDefine.LogWindowInfoFlag))
                    LogWindowInfoExes.Remove(formChooseExDefine.LogWindowInfoFlag);
            }
        }
        #endregion

        #region  接口与URl、domainId以及参数

        /// <summary>
        /// 获取ImportLogs.ascx的URl
        /// </summary>
        /// <param name="domainId">域ID</param>
        /// <param name="logWindowInfoFlag">用于识别日志记录器，在IFlagBean中的FlagStr；</param>
        /// <param name="urlParams">用于IFlagBean对象中特殊的方法使用的参数</param>
        /// <returns>返回相对Web根目录的地址：~/Modules/Common/LogWindowForm/ImportLogs.ascx</returns>
        public static string GetLogInfoUrl(string domainId, string logWindowInfoFlag, WindowUrlParams urlParams)
        {
            // Only the flag is URL-encoded here; the domain id is inserted as given and the
            // parameters as WindowUrlParams.GetUrlStr produced them. For example domainId "d1" and
            // flag "a b" give
            // ...ImportLogs.ascx?DomainId=d1&WindowLogInfoFlag=a+b&LogInfoUrlParams=....
            string url = @"~/Modules/Common/LogWindowForm/ImportLogs.ascx"
                     + "?" + DomainIdKey + "=" + domainId
                     + "&" + WindowLogInfoFlag + "=" + System.Web.HttpUtility.UrlEncode(logWindowInfoFlag)
                     + "&" + UrlParamsKey + "=" + WindowUrlParams.GetUrlStr(urlParams);
            return url;
        }

        /// <summary>
        /// 从HttpRequest中获取域ID
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static string GetDomainIdByRequest(System.Web.HttpRequest request)
        {
            // HttpRequest's indexer searches the query string, form, cookies and server variables
            // for the key, and returns null when it is absent.
            return request[DomainIdKey];
        }

        /// <summary>
        /// 从HttpRequest中获取在注册消息时WindowLogInfoFlag
        /// </summary>
        /// <param name="request"></param>
        /// <returns>返回解码的用于获取自定义的消息窗口的键</returns>
        public static string GetWindowLogInfoFlag(System.Web.HttpRequest request)
        {
            // Reverses the UrlEncode applied to the flag in GetLogInfoUrl, so the result can be
            // passed straight to GetWindowLogInfo.
            return System.Web.HttpUtility.UrlDecode(request[WindowLogInfoFlag]);
        }

        /// <summary>
        /// 从HttpRequest中获取URL参数
        /// </summary>
        /// <param name="request"></param>
        /// <returns>返回URL参数的字符串</returns>
        public static string GetUrlParams(System.Web.HttpRequest request)
        {
            // Returns the string that WindowUrlParams.GetUrlStr produced, without decoding;
            // turning it back into parameters is left to the caller.
            return request[UrlParamsKey];
        }
        #endregion
    }
}
