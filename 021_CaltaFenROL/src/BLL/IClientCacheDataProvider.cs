using System.Collections.Generic;
using System.Web;
using CaltaFen.Nep;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// Serves data that a client may cache, keyed by a version ID so the client can tell when its
    /// copy is stale.
    /// </summary>
    public interface IClientCacheDataProvider
    {
        /// <summary>
        /// Identifies this provider among other providers.
        /// </summary>
        string DataProviderKey { get; }
        /// <summary>
        /// When false, the data should not be kept by the client.
        /// </summary>
        bool IsCacheData { get; }
        /// <summary>
        /// 获得指定参数的数据版本号
        /// </summary>
        /// <param name="dicParameter"></param>
        /// <returns></returns>
        string GetVersionID(Dictionary<string, object> dicParameter);

        /// <summary>
        /// 获得指定参数的数据
        /// </summary>
        /// <param name="context"></param>
        /// <param name="httpContext"></param>
        /// <param name="dicParameter"></param>
        /// <param name="contentType">返回的内容类型</param>
        /// <returns></returns>
        byte[] GetData(IContext context, HttpContext httpContext, Dictionary<string, object> dicParameter, out string contentType);
    }
}
