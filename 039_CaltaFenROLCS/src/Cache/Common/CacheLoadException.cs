/*
 * Exception raised when cached data fails to load; the parameterless form carries a fixed message
 * asking for the service to be restarted.
 */
using System;

namespace CaltaFen.ROL.CS.Cache.Common
{
    public class CacheLoadException : Exception
    {
        public CacheLoadException() : 
            base("参数缓存出现错误，请重启服务！")
        {
        }

        public CacheLoadException(String errMsg) 
            : base(errMsg)
        {
        }
    }
}
