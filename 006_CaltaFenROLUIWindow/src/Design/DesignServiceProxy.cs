/*
 * Forwards design-service calls by method name to an IObjectProxy. By default this is the object
 * stored in the current AppDomain's "DesignService" data slot. Without a proxy, each call falls
 * back: Config reports false and the selectors return the value they were given.
 */
using System;
using CaltaFen.Addin.Gac;

namespace CaltaFen.ROL.UI.Window.Design
{
    /// <summary>
    ///设计时访问 IDesignService 的代理。
    /// </summary>
    public class DesignServiceProxy : IDesignService
    {
        private readonly IObjectProxy _service;
        /// <summary>构造 DesignServiceProxy</summary>
        public DesignServiceProxy()
            : this((IObjectProxy)AppDomain.CurrentDomain.GetData("DesignService"))
        {
        }
        /// <summary>构造 DesignServiceProxy</summary>
        /// <param name="serivce"></param>
        public DesignServiceProxy(IObjectProxy serivce)
        {
            _service = serivce;
        }
        /// <summary>设计加载或退出</summary>
        /// <param name="config">或者退出设计模式</param>
        /// <returns>操作是否成功</returns>
        public bool Config(bool config)
        {
            if (_service != null)
            {
                // The result is unboxed directly, so a null or non-bool return from the proxy
                // throws.
                return (bool)_service.Invoke("Config", new Type[] { typeof(bool) }, new object[] { config });
            }
            return false;
        }

        /// <summary>数据提供器类型选择</summary>
        /// <param name="value">类型名</param>
        public string ProviderTypeSelector(string value)
        {
            if (_service != null)
            {
                // The method name and parameter types select the target overload, and a null
                // result is passed back as null.
                return (string)_service.Invoke("ProviderTypeSelector", new Type[] { typeof(string) }, new object[] { value });
            }
            return value;
        }

        /// <summary>模型类型选择</summary>
        /// <param name="value">类型名称</param>
        public string ModelTypeSelector(string value)
        {
            if (_service != null)
            {
                return (string)_service.Invoke("ModelTypeSelector", new Type[] { typeof(string) }, new object[] { value });
            }
            return value;
        }
    }
}
